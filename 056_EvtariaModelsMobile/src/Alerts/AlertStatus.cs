/*
 * Alert status codes with explicit values 0 to 11, used by both status fields of AlertInfo.
 */
namespace Evtaria.Models.Mobile.Alerts
{
    public enum AlertStatus
    {
        None = 0,
        Open = 1,
        Accepted = 2,
        Closed = 3,
        Failed = 4,
        Error = 5,
        NotAccepted = 6,
        Unanswered = 7,
        Canceled = 8,
        Canceling = 9,
        Forwarded = 10,
        Escalated = 11
    }
}
