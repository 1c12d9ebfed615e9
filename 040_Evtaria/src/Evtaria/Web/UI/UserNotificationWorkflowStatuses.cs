/*
 * Per-user notification workflow states, explicitly numbered from Pending 0 to Unknown 14 without
 * gaps. Pending is therefore the default for an unset value.
 */
namespace Evtaria.Web.UI
{
    public enum UserNotificationWorkflowStatuses
    {
        Pending = 0,
        Notifying = 1,
        Waiting = 2,
        Declined = 3,
        Acknowledged = 4,
        Closed = 5,
        Unavailable = 6,
        Forwarded = 7,
        AcknowledgedDelivered = 8,
        Delivered = 9,
        NoReply = 10,
        Failed = 11,
        Error = 12,
        Unprocessed = 13,
        Unknown = 14
    }
}
