// Заглушка API iikoFront: только вызываемое плагином.
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface IOperationService
    {
        IOrder GetOrderById(Guid orderId);
        void AddErrorMessage(string message, string source);
        void AddNotificationMessage(string message, string source);
        void AddOrderExternalData(IOrder order, string key, string value);
        void AddButtonToOrderEditScreen(string caption, Action<IOrder, IViewManager> callback);
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder
    {
        Guid Id { get; }
        IReadOnlyDictionary<string, string> ExternalData { get; }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        // null - отмена
        string ShowKeyboard(string title, string text, int maxLength);
    }
}
