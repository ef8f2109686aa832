/*
 * Two-value status carried by UserData.Status in user responses.
 */
namespace Clients.SailPlay.Enums;

public enum ResponceStatus
{
    Ok,
    Error
}
