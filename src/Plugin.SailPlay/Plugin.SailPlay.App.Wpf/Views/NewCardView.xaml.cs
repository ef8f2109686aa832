/*
 * Code-behind for the new-card form. On every model property change, Generator re-checks whether
 * Registration is enabled, via the view's dispatcher because changes can come from pool threads.
 * Call invokes the public parameterless model method named in the clicked element's Tag.
 */
using System.Windows;
using Plugin.SailPlay.App.Wpf.Models;
using Resto.Front.Api;
using Resto.Front.Api.UI;

namespace Plugin.SailPlay.App.Wpf.Views;

public partial class NewCardView
{
    public NewCardView()
    {
        InitializeComponent();
    }

    public static NewCardView Generator(Guid? orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
    {
        var model = new NewCardModel(orderId, viewManager, onError, operationService);
        var view = new NewCardView { DataContext = model };
        model.PropertyChanged += (s, e) => view.Dispatcher.BeginInvoke(new Action(() =>
            view.Registration.IsEnabled = model.CanNewCardRegistration()));
        return view;
    }

    private void Call(object sender, RoutedEventArgs e) =>
        DataContext.GetType().GetMethod((string)((FrameworkElement)sender).Tag).Invoke(DataContext, null);
}
