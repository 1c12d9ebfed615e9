/*
 * Message statistic cases, with implicit values 0 to 4 in declaration order.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    public enum BusinessCaseType
    {
        AllInboundMessages,
        AllOutboundMessages,
        MessagesPerUser,
        MessagesPerCostCenter,
        MessagesPerDepartment
    }
}
