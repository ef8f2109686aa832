/*
 * Hides the plugin window while the front's keyboard is shown and shows it again even if that call
 * throws; a null result keeps the old text.
 */
using System.Windows;
using Resto.Front.Api.UI;

namespace Plugin.SailPlay.App.Helpers;

internal static class KeyboardHelper
{
    public static string ShowKeyboard(IViewManager viewManager, Window window, string title, string text, int maxLength)
    {
        window?.Hide();
        try
        {
            return viewManager.ShowKeyboard(title, text, maxLength) ?? text;
        }
        finally
        {
            window?.Show();
        }
    }
}
