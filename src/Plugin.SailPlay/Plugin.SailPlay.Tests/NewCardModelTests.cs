/*
 * Integration tests that drive NewCardModel over HTTP against the in-memory SailPlay server, with
 * FrontHost recording messages and order data. Each test instance builds a new host and plugin,
 * replacing the static PluginContext, while the server and its users persist for the whole run.
 */
using Clients.SailPlay.Params;
using Plugin.SailPlay.App;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Models;
using Plugin.SailPlay.App.Wpf.Models;
using Resto.Front.Api;
using SailPlay.Server;
using Xunit;

namespace Plugin.SailPlay.Tests;

public class NewCardModelTests
{
    /// <summary>
    /// Static, so the listener starts once; as a result the cases use distinct phones and cards to
    /// keep users created earlier from matching.
    /// </summary>
    private static readonly SailPlayServer Server = new("http://localhost:8085/api/v2/");
    private readonly FrontHost _host = new();
    private readonly NewCardModel _model;

    public NewCardModelTests()
    {
        new SailPlayPlugin(_host);
        _model = new NewCardModel(_host.CreateOrder().Id, _host, null, _host);
    }

    [Theory]
    [InlineData("1", true, false, "string_new_card_registered")]
    [InlineData("2", false, false, "string_account_not_found_for_number")]
    [InlineData("3", true, true, "string_card_number_is_already_taken")]
    public void RegistrationMergesCardIntoKnownPhoneAndStoresGuestOnOrder(string card, bool phoneKnown, bool cardTaken, string message)
    {
        // Card "1" gives "9990000001", ten digits without the country code.
        _model.Phone = "999000000" + card;
        _model.CardNumber = card;
        if (phoneKnown)
            PluginContext.UserClient.CreateUser(new() { { UserIdParam.Phone, _model.Phone } });
        if (cardTaken)
            PluginContext.UserClient.CreateUser(new() { { UserIdParam.UserId, card } });
        _model.NewCardRegistration();
        Assert.True(SpinWait.SpinUntil(() => !_model.IsLoading, 10000));
        // The localized text is filled with the card when the card is taken and with the phone
        // otherwise.
        Assert.Contains(_host.Messages, m => m.EndsWith(string.Format(CultureHelper.GetCultureString(message), cardTaken ? card : _model.Phone)));
        // Only case "1", with a known phone and a free card, stores check-in data containing the
        // card.
        Assert.Equal(phoneKnown && !cardTaken, _host.GetOrderById(_model._orderId.Value).ExternalData.TryGetValue(CheckinData.Key, out var guest) && guest.Contains($"\"CardNumber\":\"{card}\""));
    }

    [Fact]
    public void GatePassesOnlySentCodeValidPhoneAndCardNumber()
    {
        _model.Phone = "9990000004";
        Assert.Equal("9990000004", PhoneHelper.GetPhoneWithoutCountryCode(_model.Phone, "ru-RU"));
        _model.SendSmsCode();
        Assert.NotEqual(CultureHelper.GetCultureString("string_send_sms_code"), _model.ResendButtonText);
        // The server keyed the code by the phone with the ru-RU code 7 in front.
        var code = _model.Code = Server.Sms["79990000004"];
        Assert.False(_model.CanNewCardRegistration());
        _model.CardNumber = "4";
        Assert.True(_model.CanNewCardRegistration());
        _model.Code += "1";
        Assert.False(_model.CanNewCardRegistration());
        // "999" fails the phone pattern, so restoring the right code does not reopen the gate.
        _model.Phone = "999";
        _model.Code = code;
        Assert.False(_model.CanNewCardRegistration());
    }
}
