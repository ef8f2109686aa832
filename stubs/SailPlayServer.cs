// Заглушка сервера SailPlay на localhost, клиенты в памяти.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using RestSharp;

namespace SailPlay.Server;

public class SailPlayServer
{
    private readonly List<User> _users = new();

    public Dictionary<string, string> Sms { get; } = new();

    public SailPlayServer(string prefix)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                var answer = Answer(context.Request.Url.Segments.Last(), context.Request.QueryString);
                context.Response.ContentType = "application/json";
                context.Response.Close(Encoding.UTF8.GetBytes(SimpleJson.SerializeObject(answer)), false);
            }
        });
    }

    private object Answer(string method, NameValueCollection query)
    {
        var user = Find(query, "");
        switch (method)
        {
            case "add/":
                if (user != null)
                    return new { status = "error", message = "User exists" };
                _users.Add(user = new User { phone = query["user_phone"], origin_user_id = query["origin_user_id"] });
                break;
            case "merge/":
                var fromUser = Find(query, "from_");
                user = fromUser == null ? null : Find(query, "to_");
                if (user != null)
                {
                    user.origin_user_id = fromUser.origin_user_id;
                    _users.Remove(fromUser);
                }
                break;
            case "sms-code/":
                var code = new Random().Next(10000).ToString("D4");
                Console.WriteLine($"SMS {query["user_phone"]}: {code}");
                return new { status = "ok", sms_code = Sms[query["user_phone"]] = code };
        }
        return (object)user ?? new { status = "error", message = "User not found" };
    }

    private User Find(NameValueCollection query, string prefix) => _users.Find(u =>
        u.phone != null && u.phone == query[prefix + "user_phone"] || u.origin_user_id != null && u.origin_user_id == query[prefix + "origin_user_id"]);

    private class User
    {
        public string status = "ok";
        public string phone;
        public string origin_user_id;
    }
}
