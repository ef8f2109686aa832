/*
 * Saves check-in data on an order as a JSON string under CheckinData.Key, the key
 * OrderGuestInfoView reads back from ExternalData.
 */
using Plugin.SailPlay.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using RestSharp;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay;

internal static class OrderExtensions
{
    public static void SetCheckinData(this IOrder order, CheckinData checkinData, IOperationService operationService) =>
        operationService.AddOrderExternalData(order, CheckinData.Key, SimpleJson.SerializeObject(checkinData));
}
