/*
 * Entry kinds in a user's alert history; the members after AlertOpened take the implicit values 2
 * through 7.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    public enum AlertHistoryInfoUserEntryType
    {
        Unspecific      = 0,
        AlertOpened     = 1,
        AlertAcknowledged,
        AlertClosed,
        AlertOverdue,
        AlertBreached,
        AlertAcknowledgeUndo,
        AlertCloseUndo
    }
}
