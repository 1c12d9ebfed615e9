/*
 * Dimensions that ticket statistics can group series by, explicitly numbered from Priority 0 to
 * Group 12 with no gaps, so stored numbers stay stable if members are reordered.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    public enum StatisticSeriesType
    {
        Priority = 0,
        FinalState = 1,
        Destination = 2,
        Medium = 3,
        TriggeredRule = 4,
        SourceService = 5,
        SourceUser = 6,
        FinalMsgState = 7,
        SendingMedium = 8,
        ReplyMedium = 9,
        FinalMsgDestination = 10,
        Escalation = 11,
        Group = 12
    }
}
