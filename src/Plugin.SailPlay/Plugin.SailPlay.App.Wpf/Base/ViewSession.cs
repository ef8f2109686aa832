/*
 * Hosts the plugin's single shared window on a private STA thread that runs a WPF dispatcher. The
 * thread starts on the first ShowView, and every action runs on it synchronously through its
 * SynchronizationContext, with exceptions carried back to the caller. Closing the window stops the
 * dispatcher, and the thread then disposes the model and clears the window and context, so the
 * next ShowView starts a new thread.
 */
using System.Windows;
using System.Windows.Threading;

namespace Plugin.SailPlay.App.Wpf.Base;

public static class ViewModel
{
    public static Window Window { get; set; }
}

// WPF-типы только в лямбдах UI-потока (Mono)
public class ViewSession
{
    private SynchronizationContext _context;

    public void ShowView(Func<object> generator) => Invoke(() =>
    {
        var view = generator();
        if (ViewModel.Window == null)
        {
            ViewModel.Window = new Window { Title = "SailPlay" };
            // The handler runs on the UI thread, so CurrentDispatcher is the one looping in
            // Dispatcher.Run, and shutting it down lets the cleanup after Run proceed.
            ViewModel.Window.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
            ViewModel.Window.Show();
        }
        DisposeModel();
        ViewModel.Window.Content = view;
    });

    public void Close() => _context?.Send(_ => ViewModel.Window?.Close(), null);

    private void Invoke(Action action)
    {
        Exception error = null;
        // The lock keeps concurrent callers from starting two UI threads.
        lock (this)
        {
            if (_context == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    error = Try(() =>
                    {
                        SynchronizationContext.SetSynchronizationContext(_context = new DispatcherSynchronizationContext());
                        ready.Set();
                        Dispatcher.Run();
                        DisposeModel();
                        ViewModel.Window = null;
                    });
                    // If startup threw before the first Set, this second Set wakes the waiting
                    // caller with a null context, and it then throws error.
                    _context = null;
                    ready.Set();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
        }
        (_context ?? throw error).Send(_ => error = Try(action), null);
        if (error != null)
            throw error;
    }

    private static Exception Try(Action action)
    {
        try
        {
            action();
            return null;
        }
        catch (Exception e)
        {
            return e;
        }
    }

    private static void DisposeModel() => ((ViewModel.Window?.Content as FrameworkElement)?.DataContext as IDisposable)?.Dispose();
}
