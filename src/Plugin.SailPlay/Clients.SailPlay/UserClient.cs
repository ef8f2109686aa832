/*
 * Wraps RestSharp calls to the SailPlay users API. Each public method sends a request to
 * users/{method}/ carrying one parameter per identifier, and returns the raw response with Data
 * deserialized into the model. The constructor adds token and store_department_id to every
 * request.
 */
using Clients.SailPlay.Models;
using Clients.SailPlay.Params;
using RestSharp;

namespace Clients.SailPlay;

public class UserClient
{
    private readonly RestClient _client;

    public UserClient(string baseUrl, string token, string storeDepartmentId)
    {
        _client = new RestClient(baseUrl);
        _client.AddDefaultParameter("token", token);
        _client.AddDefaultParameter("store_department_id", storeDepartmentId);
    }

    public IRestResponse<UserData> GetUserInfo(KeyValuePair<UserIdParam, object> userId) => Execute<UserData>("info", Param(userId.Key, userId.Value));

    public IRestResponse<UserData> CreateUser(Dictionary<UserIdParam, object> userIds) =>
        Execute<UserData>("add", userIds.Select(p => Param(p.Key, p.Value)).ToArray());

    public IRestResponse<UserData> MergeUsers(KeyValuePair<FromUserParam, object> fromUser, KeyValuePair<ToUserParam, object> toUser) =>
        Execute<UserData>("merge", Param(fromUser.Key, fromUser.Value, "from_"), Param(toUser.Key, toUser.Value, "to_"));

    public IRestResponse<SmsCodeData> SendSmsCode(string phone) => Execute<SmsCodeData>("sms-code", Param(UserIdParam.Phone, phone));

    /// <summary>
    /// The name depends only on the member's text, so Phone from any of the three enums gives
    /// user_phone and UserId gives origin_user_id. For example, a merge from UserId "5" to Phone
    /// "79990000001" sends from_origin_user_id=5 and to_user_phone=79990000001.
    /// </summary>
    private static Parameter Param(Enum key, object value, string prefix = "") =>
        new(prefix + (key.ToString() == "Phone" ? "user_phone" : "origin_user_id"), value, ParameterType.GetOrPost);

    private IRestResponse<T> Execute<T>(string method, params Parameter[] parameters) where T : new() =>
        _client.Execute<T>(new RestRequest($"users/{method}/").AddOrUpdateParameters(parameters));
}
