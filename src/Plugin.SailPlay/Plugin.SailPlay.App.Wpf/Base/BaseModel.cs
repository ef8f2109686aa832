/*
 * Base for view models that run slow work off the UI thread and expose a busy flag.
 * RunLoadingOperation sets IsLoading, runs the action on the thread pool and clears the flag
 * afterwards. Each change raises PropertyChanged with a null name, meaning all properties,
 * possibly on a pool thread.
 */
using System.ComponentModel;

namespace Plugin.SailPlay.App.Wpf.Base;

public abstract class BaseModel : INotifyPropertyChanged, IDisposable
{
    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsLoading { get; private set; }

    public string LoadingMessage { get; private set; }

    public void Dispose() => Dispose(true);

    protected virtual void Dispose(bool disposing)
    {
    }

    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected void RunLoadingOperation(Action operation)
    {
        SetLoading(true, LoadingMessage);
        // ContinueWith runs whether the action finished or threw, so IsLoading returns to false
        // after a failure too.
        Task.Run(operation).ContinueWith(_ => SetLoading(false, LoadingMessage));
    }

    protected void SetLoadingMessage(string message) => SetLoading(IsLoading, message);

    private void SetLoading(bool isLoading, string message)
    {
        IsLoading = isLoading;
        LoadingMessage = message;
        OnPropertyChanged(null);
    }
}
