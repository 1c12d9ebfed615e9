/*
 * Holds the name, display texts and resource manager that describe one outbound webhook type.
 */
using Evtaria.Modules.Connectors;
using System.Resources;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    public class OutboundWebhookDefinition
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string DescriptionLong { get; set; }
        public ResourceManager ResourceManager { get; set; }
    }
}
