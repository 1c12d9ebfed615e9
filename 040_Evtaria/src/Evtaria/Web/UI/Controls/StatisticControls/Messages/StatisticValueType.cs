/*
 * Message statistic value kinds, inbound (0) or outbound (1), by declaration order.
 */
namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    public enum StatisticValueType
    {
        InboundMessages,
        OutboundMessages,
    }
}
