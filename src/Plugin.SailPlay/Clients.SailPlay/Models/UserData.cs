/*
 * Reply shapes that UserClient deserializes SailPlay answers into: UserData for user calls and
 * SmsCodeData for sms-code. CheckinData.Parse turns a UserData into order check-in data.
 */
using Clients.SailPlay.Enums;

namespace Clients.SailPlay.Models;

public class UserData
{
    public ResponceStatus Status { get; set; }
    public string Phone { get; set; }
    public string OriginUserId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MiddleName { get; set; }
}

public class SmsCodeData
{
    public string SmsCode { get; set; }
}
