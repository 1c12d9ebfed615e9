/*
 * Base for events sent inward as connector messages. ConvertToXml builds an inbound event message
 * from the id, timestamp, change type and severity, then lets subclasses add event parameters
 * through AddParameterValues.
 */
using System;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;

namespace Evtaria.Modules.BMCRConnector.Events
{
    public class EAEvent
    {
        public virtual string EventId { get; set; }
        /// <summary>
        /// Returns the current UTC time on every read rather than a stored value, unless a subclass
        /// overrides it.
        /// </summary>
        public virtual DateTime? UtcTimestamp => DateTime.UtcNow;

        public AlertChangeType? ChangeType { get; set; }
        public AlertSeverities? EventSeverity { get; set; }

        public virtual CXMLMessage ConvertToXml(string strServiceFrom, string strServiceId)
        {
            // Create Event Message with minimum data
            CXMLMessage newMessage = CXMLMessage.CreateEventMessage(strServiceFrom, String.Empty,
                "ConnectorEvent", "NewConnectorEvent", 0, String.Empty, String.Empty, String.Empty);

            newMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
            if (!String.IsNullOrEmpty(strServiceId))
            {
                newMessage.PutNode("mm_message/mm_header/@service_from_guid", strServiceId);
            }

            // ExternalTicketID is added only when EventId is non-empty.
            string strExternalRecordId = EventId;
            if (!String.IsNullOrEmpty(strExternalRecordId))
            {
                newMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", strExternalRecordId);
            }
            DateTime? dtmTimestamp = UtcTimestamp;
            if (dtmTimestamp.HasValue)
            {
                newMessage.SetTimestamp(dtmTimestamp.Value);
            }

            // Modified and Closed both become AlertUpdate messages, and Closed also marks the
            // ticket status closed; any other value and a null ChangeType produce a NewAlert
            // message.
            if (ChangeType != null)
            {
                switch (ChangeType.Value)
                {
                    case AlertChangeType.Modified:
                        // EA message tells us: This is an update of an EA alert
                        newMessage.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                        newMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value", "1");
                        break;
                    case AlertChangeType.Closed:
                        // EA message tells us: Alert has been closed!
                        newMessage.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                        newMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value", "1");
                        newMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");
                        break;
                    default:
                        newMessage.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                        newMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value", "1");
                        break;
                }
            }
            else
            {
                newMessage.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                newMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value", "1");
            }

            // Parameters are written only if a subclass added at least one, while severity is
            // stored as a meta item whenever it is set.
            XmlEventParameterCollection xepc = new XmlEventParameterCollection();
            AddParameterValues(xepc);
            if (EventSeverity != null)
            {
                // Severity is written as the enum's integer value, not its name.
                newMessage.PutMetaItem("EAEventSeverity", ((int)EventSeverity.Value).ToString());
            }
            if (xepc.Count > 0)
            {
                newMessage.PutEventParameters(xepc, true);
            }

            return newMessage;
        }

        /// <summary>
        /// Empty here, so a plain EAEvent carries no event parameters.
        /// </summary>
        protected virtual void AddParameterValues(XmlEventParameterCollection parameters)
        {

        }
    }
}
