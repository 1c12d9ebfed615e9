/*
 * Holds one connector-side alert record and maps it to and from the CXMLMessage event format.
 * ConvertToXml builds an inbound ConnectorEvent message from the EA* properties. ParseFromXml
 * fills those properties back from a message's meta items, body and event parameters, then returns
 * the same instance so calls can chain. Subclasses can override the virtual members to carry their
 * own title, severity or external id.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using System;
using System.Collections.Specialized;

namespace Evtaria.Modules.HpSmConnector
{
    public abstract class ConnectorEntity
    {
        public string EAAlertId { get; set; }
        public string EAAlertStatus { get; set; }
        public string EAResolvedBy { get; set; }
        public virtual string EAExternalId { get; set; }
        public string EAAlertMessage { get; set; }
        public string EAAlertResolutionText { get; set; }
        public AlertChangeType? EAChangeType { get; set; }
        /// <summary>
        /// Only subclasses can set this; when it stays null, LastTimestamp supplies a fallback.
        /// </summary>
        public DateTime? EATimeStamp { get; protected set; }

        public virtual string EAEntityTitle { get; set; }
        public virtual AlertSeverities? EAEventSeverity { get; set; }

        /// <summary>
        /// Falls back to the current UTC time whenever EATimeStamp is null, so every built message
        /// gets a timestamp; the fallback is recomputed on each read.
        /// </summary>
        public DateTime LastTimestamp { get { return EATimeStamp ?? DateTime.UtcNow; } }

        public virtual CXMLMessage ConvertToXml(string strServiceFrom)
        {
            CXMLMessage xmlNewIncidentMessage = CXMLMessage.CreateEventMessage(
                strServiceFrom,
                string.Empty,//destination service name
                "ConnectorEvent",//module name
                "NewConnectorEvent",//event name
                0,
                string.Empty,
                string.Empty,
                string.Empty
                );
            xmlNewIncidentMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");

            xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", EAExternalId);

            // A null EAChangeType falls to the default branch, so an entity with no change type
            // goes out as NewAlert; Replace and Closed both become AlertUpdate.
            switch (EAChangeType)
            {
                case AlertChangeType.Replace:
                case AlertChangeType.Closed:
                    xmlNewIncidentMessage.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                    xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value", "1");
                    break;
                default:
                    xmlNewIncidentMessage.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                    xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value", "1");
                    break;
            }

            // Closed also sets the ticket status meta item to "closed", the same key ParseFromXml
            // reads into EAAlertStatus.
            if (EAChangeType == AlertChangeType.Closed)
            {
                xmlNewIncidentMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");
            }

            // For a null change type, Nullable ToString gives an empty string, so the ChangeType
            // param is still written, just with an empty value.
            xmlNewIncidentMessage.AddNodeRecursive(string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "ChangeType"), EAChangeType.ToString());

            // ToUniversalTime leaves a UTC value unchanged but treats an Unspecified-kind value as
            // local time and shifts it.
            xmlNewIncidentMessage.SetTimestamp(LastTimestamp.ToUniversalTime());

            if(EAEventSeverity.HasValue)
            {
                // Severity is written as the enum's integer value, e.g. a member whose value is 3
                // becomes "3"; a null severity adds no item.
                xmlNewIncidentMessage.PutMetaItem("EAEventSeverity", ((int)EAEventSeverity.Value).ToString());
            }

            return xmlNewIncidentMessage;
        }

        public virtual ConnectorEntity ParseFromXml(CXMLMessage xmlMessage)
        {
            // Each assignment replaces the earlier value; a lookup that throws yields null through
            // EventManager.GetNodeValue instead of stopping the parse.
            EAAlertId = EventManager.GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketID\"]/value");
            EAAlertStatus = EventManager.GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");
            EAResolvedBy = EventManager.GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            EAAlertResolutionText = EventManager.GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EAResolutionText\"]/value");
            EAAlertMessage = EventManager.GetNodeValue(xmlMessage, "mm_message/mm_body");
            XmlEventParameterCollection xmlEventParameterCollection = xmlMessage.GetEventParameters2();
            NameValueCollection xmlMetaCollection = xmlMessage.GetMetaItems();
            // ExternalTicketID is the same meta item ConvertToXml writes, so the external id
            // survives a round trip.
            EAExternalId = EventManager.GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");
            // Change type and severity come from the event parameters, not the meta items read
            // above.
            EAChangeType = xmlEventParameterCollection.GetParamEnumValue<AlertChangeType>("ChangeType");
            EAEventSeverity = xmlEventParameterCollection.GetParamEnumValue<AlertSeverities>("EAEventSeverity");
            return this;
        }
    }
}
