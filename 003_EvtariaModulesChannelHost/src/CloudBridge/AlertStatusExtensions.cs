using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    internal static class AlertStatusExtensions
    {
        /// <summary>
        /// An alert can still be answered while it is open or accepted; every other status is
        /// final.
        /// </summary>
        public static bool IsReplyable(this AlertStatus status)
        {
            return status == AlertStatus.Open || status == AlertStatus.Accepted;
        }
    }
}
