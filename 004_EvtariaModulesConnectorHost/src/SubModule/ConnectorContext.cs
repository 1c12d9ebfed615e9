/*
 * Lets a connector raise events through its owning sub-service. The context reads the provider
 * description from that sub-service and may register the event's parameters with it. It then
 * stamps the message header with the sender and forwards the message to the main module.
 */
using System;
using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Modules.Connectors;
using Evtaria.Modules.ConnectorHost;
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;
using Evtaria.Models.Events;

namespace Evtaria.Modules.ConnectorHost.SubModule
{
    class ConnectorContext : SubModuleServiceContext, IConnectorContext
    {
        /// <summary>
        /// Null if the base sub-service is not a ConnectorHostSubService, and then the members
        /// below throw.
        /// </summary>
        private ConnectorHostSubService ConnectorSubService { get { return this.SubService as ConnectorHostSubService; } }
        public Models.Events.EventProviderInfo EventProvider { get { return ConnectorSubService.EventProvider; } }
        
        public ConnectorContext(ConnectorHostSubService subService)
            : base(subService)
        {
        }

        public MainModule.SendMessageResult RaiseEvent(EventMessage eventMessage, DateTime? timestampForDuplicateCheck)
        {
            if (EventProvider.Options.HasFlag(EventProviderOptions.CanAddParameters) && !eventMessage.Flags.HasFlag(EventMessageFlags.DontRegisterParameters))
            {
                // Parameters are registered only when the provider has none yet or none of them
                // has a non-empty path. For example, a provider whose parameters all have empty
                // paths still gets this message's parameters.
                if (EventProvider.EventParameters == null || !EventProvider.EventParameters.Any(p => !string.IsNullOrEmpty(p.Path)))
                {
                    ConnectorSubService.RegisterEventParameters(eventMessage.GetParameters());
                }
            }

            CXMLMessage xml = eventMessage.XmlMessage;
            xml.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService, true));
            xml.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());

            return SubService.MainModule.SendMessage(xml, timestampForDuplicateCheck, SubService, "SendMessage", true);
        }
    }
}
