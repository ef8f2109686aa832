/*
 * Sends an SMS code through PluginContext.UserClient and keeps the returned code for checking. It
 * then blocks resending for 60 seconds, reporting the seconds left to the callback on each
 * one-second timer tick.
 */
namespace Plugin.SailPlay.App.Helpers;

internal class SailPlaySmsHelper : IDisposable
{
    private readonly Action<int> _onSecondsLeft;
    private readonly Timer _timer;
    private string _smsCode;
    private int _secondsLeft;

    public SailPlaySmsHelper(Action<int> onSecondsLeft)
    {
        _onSecondsLeft = onSecondsLeft;
        _timer = new Timer(_ =>
        {
            if (--_secondsLeft <= 0)
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _onSecondsLeft(_secondsLeft);
        });
    }

    public void SendAndGetSmsCode(string phone)
    {
        // A reply without a code leaves _smsCode null and starts no countdown, so every check
        // fails until a later send succeeds.
        if (_secondsLeft <= 0 && (_smsCode = PluginContext.UserClient.SendSmsCode(phone).Data?.SmsCode) != null)
        {
            _onSecondsLeft(_secondsLeft = 60);
            _timer.Change(1000, 1000);
        }
    }

    public bool SmsCodeCheck(string code) => _smsCode != null && _smsCode == code;

    public void Dispose() => _timer.Dispose();
}
