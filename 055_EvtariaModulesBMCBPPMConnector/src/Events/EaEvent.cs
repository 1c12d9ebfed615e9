using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using System;

namespace Evtaria.Modules.BMCBPPMConnector.Events
{
    /// <summary>
    /// Base for events handed to the platform. Subclasses add their own fields through
    /// AddParameterValues and may override EventId and UtcTimestamp.
    /// </summary>
    public class EaEvent
    {
        /// <summary>
        /// Returns or sets the external id of the BMCBPPM event.
        /// </summary>
        public virtual string EventId { get; set; }

        /// <summary>
        /// Returns the UTC timestamp of the EA event.
        /// </summary>
        /// <returns>Returns the UTC timestamp as type <see cref="Nullable{DateTime}"/>.</returns>
        public virtual DateTime? UtcTimestamp => DateTime.UtcNow;

        /// <summary>
        /// Defines the <see cref="AlertSeverities"/> of an Enterprise Alert event.
        /// </summary>
        public AlertSeverities? EventSeverity { get; set; }

        /// <summary>
        /// Returns or sets the <see cref="AlertChangeType"/> of the event.
        /// </summary>
        public AlertChangeType? ChangeType { get; set; }





        /// <summary>
        /// Builds an inbound event message. Modified and Closed become AlertUpdate with the updated
        /// flag, and Closed also sets the ticket status to closed. New, null or any other value
        /// becomes NewAlert.
        /// </summary>
        public virtual CXMLMessage ConvertToXml(string strServiceFrom, string strServiceId)
        {
            // Create a MM event message and fill with relevant data.
            var mmMessage = CXMLMessage.CreateEventMessage(strServiceFrom: strServiceFrom,
                                                           strServiceTo: string.Empty,
                                                           strEventType: "ConnectorEvent",
                                                           strEventName: "NewConnectorEvent",	// new event
                                                           nSessionId: 0,
                                                           strStrRef: string.Empty,
                                                           strUsername: string.Empty,
                                                           strPassword: string.Empty);

            // Set mandatory fields.
            mmMessage.SetNodeValue(@"mm_message/mm_header/@subtype", "inbound");
            // With a null or empty id, the header gets no service_from_guid.
            if (!string.IsNullOrEmpty(strServiceId))
                mmMessage.PutNode("mm_message/mm_header/@service_from_guid", strServiceId);

            // Add the extern id of the event as meta item.
            var strEventId = EventId;
            // A null or empty EventId leaves out the ExternalTicketID meta item.
            if (!string.IsNullOrEmpty(strEventId))
            {
                mmMessage.AddNodeRecursive(@"mm_message/mm_meta/item[@name=""ExternalTicketID""]/value",
                    strEventId);
            }

            // The base property returns the current UTC time on every read, so it is read once
            // here to keep the checked and the stored value the same.
            var dtTimestamp = UtcTimestamp;
            if (dtTimestamp != null) mmMessage.SetTimestamp(dtTimestamp.Value);


            // A null ChangeType is handled exactly like New.
            if (ChangeType != null)
            {
                switch (ChangeType)
                {
                    case AlertChangeType.Modified:
                        // Edited event
                        mmMessage.SetNodeValue(@"mm_message/mm_event/@name", "AlertUpdate");
                        mmMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ExternalAlertTypeIsUpdated""]/value", "1");
                        break;
                    case AlertChangeType.Closed:
                        mmMessage.SetNodeValue(@"mm_message/mm_event/@name", "AlertUpdate");
                        mmMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ExternalAlertTypeIsUpdated""]/value", "1");
                        mmMessage.AddNodeRecursive(@"mm_message/mm_meta/item[@name=""EATicketStatus""]/value", "closed");
                        break;
                    // Catches New and any undefined value cast to the enum.
                    default:
                        // New event
                        mmMessage.SetNodeValue(@"mm_message/mm_event/@name", "NewAlert");
                        mmMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ExternalAlertTypeIsNew""]/value", "1");
                        break;
                }
            }
            else
            {
                // New event
                mmMessage.SetNodeValue(@"mm_message/mm_event/@name", "NewAlert");
                mmMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ExternalAlertTypeIsNew""]/value", "1");
            }

            var eventParameters = new XmlEventParameterCollection();

            // The base hook adds nothing, so a base EaEvent message carries no event parameters.
            AddParameterValues(eventParameters);

            // Severity is written as the enum's integer value in decimal text.
            if (EventSeverity.HasValue)
                mmMessage.PutMetaItem("EAEventSeverity", ((int)EventSeverity).ToString());

            // Pack all event parameters in their related nodes and skip existing fields.
            if (eventParameters.Count > 0) mmMessage.PutEventParameters(eventParameters, true);

            return mmMessage;
        }






        /// <summary>
        /// Override to add subclass fields. Whatever is added here is packed into the message after
        /// the header and meta items are set.
        /// </summary>
        protected virtual void AddParameterValues(XmlEventParameterCollection parameters)
        {
        }
    }
}
