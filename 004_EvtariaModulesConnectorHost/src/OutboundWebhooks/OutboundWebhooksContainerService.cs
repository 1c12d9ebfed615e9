/*
 * Predefined container service of the outbound webhook module that reports itself as not
 * configurable; all other behaviour comes from ContainerModuleService.
 */
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    internal class OutboundWebhooksContainerService : ContainerModuleService, ISubServicePredefined
    {
        public bool IsConfigurable => false;

        public OutboundWebhooksContainerService(OutboundWebhookModuleMain outboundWebhookModuleMain)
            : base(outboundWebhookModuleMain)
        {
        }
    }
}
