/*
 * Service status with an extra RestartRequired flag, set by the script host when script files
 * change and checked by the sub-service.
 */
using Evtaria.Modules;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    public class OutboundWebhookStatus : ServiceStatus
    {
        public bool RestartRequired { get; set; }

        public OutboundWebhookStatus(ServiceHealths serviceHealth, string strMessageStringTableKey = null, params object[] formatParameters)
            : base(serviceHealth, strMessageStringTableKey, formatParameters)
        {
        }
    }
}
