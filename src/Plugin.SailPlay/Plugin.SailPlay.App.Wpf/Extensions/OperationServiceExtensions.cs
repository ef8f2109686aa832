/*
 * Posts error and notification messages to the front with the source fixed to "SailPlay", so
 * callers pass only the text.
 */
using Resto.Front.Api;

namespace Plugin.SailPlay.App.Extensions;

internal static class OperationServiceExtensions
{
    public static void AddErrorMessage(this IOperationService operationService, string message) =>
        operationService.AddErrorMessage(message, "SailPlay");

    public static void AddNotificationMessage(this IOperationService operationService, string message) =>
        operationService.AddNotificationMessage(message, "SailPlay");
}
