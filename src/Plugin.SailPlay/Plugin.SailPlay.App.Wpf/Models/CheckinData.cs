/*
 * Check-in record for an order, built from a SailPlay user. OriginUserId becomes the card number,
 * and Name joins the last, first and middle names, so "B", "A", null gives "B A".
 */
using Clients.SailPlay.Models;

namespace Plugin.SailPlay.App.Models;

public class CheckinData
{
    public const string Key = "SailPlay.CheckinData";

    public string Phone { get; set; }
    public string CardNumber { get; set; }
    public string Name { get; set; }

    public static CheckinData Parse(UserData user) => new()
    {
        Phone = user.Phone,
        CardNumber = user.OriginUserId,
        Name = $"{user.LastName} {user.FirstName} {user.MiddleName}".Trim()
    };
}
