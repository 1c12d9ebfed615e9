/*
 * Kinds of user entry in an alert history, numbered 0 to 8; Unspecific is the zero default.
 */
namespace Evtaria.Net.Jalrolio.Models.Alerts
{
    public enum AlertHistoryInfoUserEntryType
    {
        Unspecific = 0,
        AlertOpened = 1,
        AlertAcknowledged = 2,
        AlertClosed = 3,
        AlertOverdue = 4,
        AlertBreached = 5,
        AlertAcknowledgeUndo = 6,
        AlertCloseUndo = 7,
        Annotation = 8,
    }
}
