/*
 * Turns an incoming XML message into an event. ParseFromXml keeps the message, then reads meta
 * items to fill either the annotation fields or the resolution fields, depending on the
 * notification type. It copies every child of mm_event into EventParameters, then reads the body,
 * resolver, resolution text and ticket status from fixed paths. The properties stay unset until
 * ParseFromXml has run.
 */
using System.Xml;
using System.Xml.Serialization;
using Evtaria.Modules.SCSMConnector;
using Evtaria.Xml;
using SCSM = Evtaria.EnterpriseAlert.Interop.SCSM75;


namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012
{
    public class EventFromEA : Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012.Event, IInteropItemFromEA
    {
        Evtaria.Xml.CXMLMessage m_XmlMessage;
        /// <summary>
        /// Gets the Xml-Message which is used to create this object.
        /// </summary>
        public CXMLMessage XmlMessage
        {
            get { return m_XmlMessage; }
        }

        /// <summary>
        /// Gets the username who resolves the incident.
        /// </summary>
        public string EAResolvedBy { get; protected set; }

        /// <summary>
        /// Gets the resolution description.
        /// </summary>
        public string EAResolutionText { get; protected set; }

        /// <summary>
        /// Gets the EA-Event-Text which is the main body of an outgoing E-Mail/SMS-Message.
        /// </summary>
        public string CommonEventText { get; protected set; }

        /// <summary>
        /// Gets the type of the connector task.
        /// </summary>
        public ConnectorTasks ConnectorTask
        { 
            // Every instance reports this task, whatever the parsed message contains.
            get { return ConnectorTasks.SynchronizeLifecycleStatus; }
        }

        public void ParseFromXml(CXMLMessage xmlMessage)
        {
            m_XmlMessage = xmlMessage;
            xmlMessage.GetEventParameters2();
            var metaItems = xmlMessage.GetMetaItems2();

            this.TicketNotificationType = metaItems.GetParamValue("EANotificationType");
            // Annotation notifications take their text and user from meta items. Any other type
            // reads the resolver and uses the message body as text, falling back to the
            // EAResolutionText meta item when the body is null or empty.
            if (this.TicketNotificationType == "TicketAnnotation")
            {
                this.TicketAnnotationText = metaItems.GetParamValue("EAAnnotationText");
                this.TicketAnnotationUser = metaItems.GetParamValue("EAAnnotationUser");
            }
            else
            {
                this.EAResolvedBy = metaItems.GetParamValue("EAResolvedBy");
                this.TicketAnnotationText = xmlMessage.GetNodeValue("mm_message/mm_body");
                if (string.IsNullOrEmpty(this.TicketAnnotationText))
                    this.TicketAnnotationText = metaItems.GetParamValue("EAResolutionText");
            }

            this.ExternalTicketId = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");

            // Clearing first stops parameters from an earlier parse mixing with this message. Add
            // keeps repeated names as extra values under one key rather than replacing them.
            this.EventParameters.Clear();
            foreach (XmlNode node in xmlMessage.XmlDocument.SelectSingleNode("mm_message/mm_event").ChildNodes)
            {
                // Each child of mm_event is expected to carry a name attribute.
                string name = node.Attributes["name"].InnerText;
                string value = node.InnerText;
                this.EventParameters.Add(name, value);
            }

            this.CommonEventText = xmlMessage.GetNodeValue("mm_message/mm_body");
            // This runs after the branch above, so EAResolvedBy ends up with the value from this
            // meta path.
            this.EAResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            this.EAResolutionText = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolutionText\"]/value");
            this.EATicketStatus = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");
        }
    }
}
