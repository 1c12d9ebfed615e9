/*
 * Dimensions that message statistics can split series by, from Total (0) to Keywords (9),
 * explicitly numbered.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    public enum StatisticSeriesType
    {
        Total = 0,
        MessageState = 1,
        User = 2,
        CostCenter = 3,
        Department = 4,
        MessageType = 5,
        Originator = 6,
        Destination = 7,
        Subject = 8,
        Keywords = 9,
    }
}
