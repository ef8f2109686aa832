// Заглушка iikoFront: простой хост в памяти.
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;

namespace Resto.Front.Api;

public class FrontHost : IOperationService, IViewManager
{
    private readonly List<Order> _orders = new();

    public List<string> Messages { get; } = new();
    public Action<IOrder, IViewManager> Button { get; private set; }

    public IOrder CreateOrder()
    {
        _orders.Add(new Order());
        return _orders.Last();
    }

    public IOrder GetOrderById(Guid orderId) => _orders.Find(o => o.Id == orderId);

    public void AddErrorMessage(string message, string source) => AddNotificationMessage("Ошибка: " + message, source);

    public void AddNotificationMessage(string message, string source)
    {
        Messages.Add($"{source}: {message}");
        Console.WriteLine(Messages.Last());
    }

    public void AddOrderExternalData(IOrder order, string key, string value) => ((Order)order).Data[key] = value;

    /// <summary>
    /// Ignores the caption and keeps one callback; iikoFront shows a captioned button.
    /// </summary>
    public void AddButtonToOrderEditScreen(string caption, Action<IOrder, IViewManager> callback) => Button = callback;

    public string ShowKeyboard(string title, string text, int maxLength)
    {
        Console.Write($"{title} [{text}]: ");
        var line = Console.ReadLine();
        return line == "" ? null : line;
    }

    private class Order : IOrder
    {
        public Guid Id { get; } = Guid.NewGuid();
        public Dictionary<string, string> Data { get; } = new();
        public IReadOnlyDictionary<string, string> ExternalData => Data;
    }
}
