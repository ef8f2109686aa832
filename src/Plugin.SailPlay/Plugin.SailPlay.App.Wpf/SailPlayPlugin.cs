/*
 * Plugin entry point. The constructor fills the static PluginContext from the settings and the
 * operation service, then registers an order-edit button that opens the action selector for that
 * order in the shared ViewSession. View errors are logged through Serilog, and Dispose closes the
 * window.
 */
using System.Configuration;
using Clients.SailPlay;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Serilog;

namespace Plugin.SailPlay.App;

public class SailPlayPlugin : IFrontPlugin
{
    public SailPlayPlugin(IOperationService operations)
    {
        var settings = PluginContext.Settings;
        PluginContext.Operations = operations;
        PluginContext.UserClient = new(settings["SailPlayUrl"].Value, settings["Token"].Value, settings["StoreDepartmentId"].Value);
        PluginContext.ViewSession = new();
        operations.AddButtonToOrderEditScreen("SailPlay", (order, viewManager) => PluginContext.ViewSession.ShowView(() =>
            ActionSelectorView.Generator(order.Id, viewManager, e => Log.Error(e, e.Message), operations)));
    }

    public void Dispose() => PluginContext.ViewSession.Close();
}

internal static class PluginContext
{
    public static IOperationService Operations { get; set; }
    public static UserClient UserClient { get; set; }
    public static ViewSession ViewSession { get; set; }
    /// <summary>
    /// Read from the plugin assembly's own .config file, once, when PluginContext is initialized.
    /// </summary>
    public static KeyValueConfigurationCollection Settings { get; } =
        ConfigurationManager.OpenExeConfiguration(typeof(PluginContext).Assembly.Location).AppSettings.Settings;
}
