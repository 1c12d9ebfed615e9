/*
 * Ties an outbound webhook sub service to the shared sub-module service context, so the webhook
 * code can use the context's services.
 */
using Evtaria.Modules.SubModule;
using Evtaria.Xml;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    internal class OutboundWebhookContext : SubModuleServiceContext, IOutboundWebhookContext
    {
        private OutboundWebhookSubService OutboundWebhookSubService { get { return SubService as OutboundWebhookSubService; } }

        public OutboundWebhookContext(OutboundWebhookSubService subService): base(subService) { }
    }
}
