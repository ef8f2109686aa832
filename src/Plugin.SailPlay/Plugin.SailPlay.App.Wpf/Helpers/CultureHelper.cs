/*
 * Looks up localized strings in the assembly's Strings resources, using the culture named by the
 * CultureKey setting and building a new CultureInfo on each lookup.
 */
using System.Globalization;
using System.Resources;

namespace Plugin.SailPlay.App.Helpers;

internal static class CultureHelper
{
    private static readonly ResourceManager Strings =
        new("Plugin.SailPlay.App.Wpf.Resources.Strings", typeof(CultureHelper).Assembly);

    public static string GetConfigCultureKey() => PluginContext.Settings["CultureKey"].Value;

    public static string GetCultureString(string key) => Strings.GetString(key, new CultureInfo(GetConfigCultureKey()));
}
