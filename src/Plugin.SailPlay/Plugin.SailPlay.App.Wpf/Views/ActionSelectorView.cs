/*
 * Screens for the plugin window, built in code. Each Generator returns a UserControl holding a
 * Panel of a text line and buttons. Each button moves on by passing the next Generator to
 * ViewSession.ShowView, which builds that view on the UI thread. The selector opens the new-card
 * form or closes the window; the other two screens show a phone or the stored check-in JSON, with
 * a button back to the selector.
 */
using System.Windows.Controls;
using Plugin.SailPlay.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.UI;

namespace Plugin.SailPlay.App.Wpf.Views;

public class ActionSelectorView : UserControl
{
    public static ActionSelectorView Generator(Guid? orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService) => new()
    {
        Content = Panel(null,
            ("Новая карта", () => PluginContext.ViewSession.ShowView(() => NewCardView.Generator(orderId, viewManager, onError, operationService))),
            ("Закрыть", PluginContext.ViewSession.Close))
    };

    /// <summary>
    /// A null text leaves an empty TextBlock above the buttons, which are added in the order given.
    /// </summary>
    internal static StackPanel Panel(string text, params (string Text, Action Click)[] buttons)
    {
        var panel = new StackPanel { Children = { new TextBlock { Text = text } } };
        foreach (var (buttonText, click) in buttons)
        {
            var button = new Button { Content = buttonText };
            button.Click += (s, e) => click();
            panel.Children.Add(button);
        }
        return panel;
    }
}

public class GuestProfileView : UserControl
{
    public static GuestProfileView Generator(string phone, Guid? orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService) =>
        new() { Content = ActionSelectorView.Panel(phone, ("Назад", () => PluginContext.ViewSession.ShowView(() => ActionSelectorView.Generator(orderId, viewManager, onError, operationService)))) };
}

public class OrderGuestInfoView : UserControl
{
    /// <summary>
    /// The order must already hold check-in data under CheckinData.Key; the JSON string is shown
    /// unparsed.
    /// </summary>
    public static OrderGuestInfoView Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService) => new()
    {
        Content = ActionSelectorView.Panel(operationService.GetOrderById(orderId).ExternalData[CheckinData.Key],
            ("Назад", () => PluginContext.ViewSession.ShowView(() => ActionSelectorView.Generator(orderId, viewManager, onError, operationService))))
    };
}
