/*
 * Status of one notification message, numbered 0 to 10 with no gaps; Failed, Transmitted,
 * Delivered and Protected carry the same numbers as in AlertDeliveryStatusCodes, but 1 is Rejected
 * here and Open there.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertNotificationInfoMessageStatus
    {
        None                    = 0,
        Rejected                = 1,
        Failed                  = 2,
        Queued                  = 3,
        Transmitted             = 4,
        Buffered                = 5,
        Delivered               = 6,
        Canceled                = 7,
        Protected               = 8,
        AbuseProtected          = 9,
        Delayed                 = 10
    }
}
