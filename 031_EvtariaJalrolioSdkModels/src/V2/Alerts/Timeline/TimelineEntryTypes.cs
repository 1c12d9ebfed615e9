/*
 * Timeline entry kinds numbered 0 to 7; the numbers differ from AlertHistoryInfoUserEntryType
 * (AlertClosed is 5 here and 3 there), so convert by name.
 */
namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Timeline
{
    public enum TimelineEntryTypes
    {
        None                        = 0,
        AlertOpened                 = 1,
        AlertAcknowledged           = 2,
        Annotation                  = 3,
        AlertBreached               = 4,
        AlertClosed                 = 5,
        AlertAcknowledgeUndo        = 6,
        AlertCloseUndo              = 7
    }
}
