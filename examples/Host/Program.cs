// Пример хоста на заглушках; нужен WPF.
using Plugin.SailPlay.App;
using Resto.Front.Api;
using SailPlay.Server;

new SailPlayServer("http://localhost:8085/api/v2/");
var host = new FrontHost();
new SailPlayPlugin(host);
// Invokes the callback registered through AddButtonToOrderEditScreen, as a button press would.
host.Button(host.CreateOrder(), host);
// Ждёт закрытия окна
