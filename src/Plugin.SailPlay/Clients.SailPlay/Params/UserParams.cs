/*
 * Identifier keys for UserClient calls; Param sends Phone as user_phone and any other key as
 * origin_user_id.
 */
namespace Clients.SailPlay.Params;

public enum UserIdParam
{
    UserId,
    Phone
}

public enum FromUserParam
{
    UserId
}

public enum ToUserParam
{
    Phone
}
