/*
 * Broadcast delivery states starting at 1; None is 3, and 0 has no name.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum BroadcastMessageStatus
    {
        Acknowledged = 1,
        Declined = 2,
        None = 3,
        Closed = 4,
        Notified = 5
    }
}
