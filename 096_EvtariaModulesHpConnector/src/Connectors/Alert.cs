/*
 * Defines the change kinds and lifecycle states an alert can carry, plus an abstract Alert that
 * holds ticket, incident and timing data and moves it to and from a CXMLMessage event.
 * ConvertToXml builds an outbound "ConnectorEvent" message from the properties. ParseFromXml fills
 * the same properties from an incoming message and returns the instance. ChangeType and Lifecycle
 * are stored as lowercase text, so values read from message parameters go straight into the
 * backing fields. The static helpers at the end convert that text to and from the enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Models;

using Evtaria.Common.Definitions;
using Evtaria.Common.Logging;

using Evtaria.Xml;


namespace Evtaria.Modules.HpConnector.Connectors {
    /// <summary>
    /// GetAlertType matches these member names case-insensitively, and the ChangeType setter stores
    /// the lowercased name, so renaming a member changes the text both written and accepted.
    /// </summary>
    public enum AlertChangeType {
        Created,
        New,
        Closed,
        Updated,
        KeepAlive,
        StatusChanged,
        Annotation,
        Modified,
        PendingDelete,
        NoChange,
        Reopened
    }

    /// <summary>
    /// Each member has a fixed text form ("open", "work in progress", "closed") in
    /// GetLifecycleState and GetLifecycleStateAsString; a new member needs a case in both or it
    /// converts to null.
    /// </summary>
    public enum LifecycleState {
        Open,

        WorkInProgress,
        Closed
    }

    public abstract class Alert {
        public string TicketId { get; set; }
        public string TicketStatus { get; set; }
        public string TicketStatusOld { get; set; }
        public string TicketMember { get; set; }
        public string TicketMessage { get; set; }
        public string TicketResolutionText { get; set; }

        public string IncidentId { get; set; }
        public Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities? EventSeverity { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }

        public string AlertAnnotationText { get; set; }
        public string AlertAnnotationUser { get; set; }
        public string AlertNotificationType { get; set; }

        private string _changeType;
        /// <summary>
        /// The getter applies GetValueOrDefault, so it never yields null: missing or unmatched text
        /// reads as Created, the first member. Setting null stores "", which also reads back as
        /// Created.
        /// </summary>
        public AlertChangeType? ChangeType {
            get { return GetAlertType(_changeType).GetValueOrDefault(); }
            set { _changeType = value.ToString().ToLower(); }
        }

        private string _lifecycleState;
        /// <summary>
        /// As with ChangeType, the getter never yields null; missing or unrecognised text reads as
        /// Open.
        /// </summary>
        public LifecycleState? Lifecycle {
            get { return GetLifecycleState(_lifecycleState).GetValueOrDefault(); }
            set { _lifecycleState = GetLifecycleStateAsString(value); }
        }

        /// <summary>
        /// The setter is protected, so outside subclasses this is filled only by ParseFromXml; the
        /// same holds for TimeLastModified.
        /// </summary>
        public DateTime? TimeRaised { get; protected set; }
        public DateTime? TimeReceived { get; set; }
        public DateTime? TimeLastModified { get; protected set; }

        internal string FailureReason { get; set; }

        /// <summary>
        /// Static, so one value is shared by every Alert instance.
        /// </summary>
        internal static string ServiceHost { get; set; }

        public object StatusMessageProcessor { get; set; }
        public MainModule.SendMessageStatusCodes EventProcessingResult { get; set; }

        /// <summary>
        /// Takes the latest of the set timestamps, e.g. raised 10:00, received 10:05, modified
        /// unset gives 10:05. With none set it returns the current UTC time, so the value changes
        /// from one read to the next.
        /// </summary>
        public DateTime LastTimestamp {
            get {
                return new[] {TimeLastModified, TimeReceived, TimeRaised}.Where(dt => dt.HasValue)
                    .Select(dt => dt.Value).DefaultIfEmpty(DateTime.UtcNow).Max();
            }
        }

        /// <summary>
        /// strServiceFrom becomes the sender of the event message; the other creation arguments are
        /// left empty or zero.
        /// </summary>
        public virtual CXMLMessage ConvertToXml(string strServiceFrom) {
            var xmlMessage =
                CXMLMessage.CreateEventMessage(strServiceFrom, String.Empty, "ConnectorEvent", "NewConnectorEvent", 0,
                    string.Empty, string.Empty, string.Empty);

            xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");

            xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", IncidentId);

            // A new alert is sent as NewAlert; every other change, Closed included, updates the
            // alert it was sent as.
            switch (ChangeType) {
                case AlertChangeType.New:

                    xmlMessage.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                    xmlMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value",
                        "1");
                    break;

                default:

                    xmlMessage.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                    xmlMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value",
                        "1");
                    break;
            }

            // Either signal is enough to mark the ticket closed, so an update whose lifecycle is
            // closed is also flagged even when its change type is not Closed.
            if (ChangeType == AlertChangeType.Closed ||
                (Lifecycle == LifecycleState.Closed)) {

                xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value",
                    "closed");
            }

            // A DateTime of kind Utc passes unchanged, while Local and Unspecified values are
            // converted as if they were local time.
            xmlMessage.SetTimestamp(LastTimestamp.ToUniversalTime());

            // Severity goes out as the enum's numeric value, not its name.
            if (EventSeverity != null) {
                xmlMessage.PutMetaItem("EAEventSeverity",
                    ((int) EventSeverity).ToString());
            }
            xmlMessage.PutMetaItem("EventType", "HPOM");

            var paramCollection = new XmlEventParameterCollection();
            paramCollection.SetParamIfNotEmpty("IncidentId", IncidentId);
            paramCollection.SetParamIfNotEmpty("Title", Title);
            paramCollection.SetParamIfNotEmpty("Description", Description);

            // The ChangeType and Lifecycle getters never return null, so these two parameters
            // always carry a value.
            paramCollection.SetParamIfHasValue("ChangeType", ChangeType);
            paramCollection.SetParamIfHasValue("LifecycleState", Lifecycle);

            paramCollection.SetParamIfHasValue("TimeRaised", TimeRaised);
            paramCollection.SetParamIfHasValue("TimeReceived", TimeReceived);
            paramCollection.SetParamIfHasValue("TimeLastModified", TimeLastModified);

            xmlMessage.PutEventParameters(paramCollection, true);

            return xmlMessage;
        }

        /// <summary>
        /// Returns this so the call can be chained after GetNewAlertObject.
        /// </summary>
        public virtual Alert ParseFromXml(CXMLMessage xmlMessage) {
            TicketId = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketID\"]/value");
            TicketStatus = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");
            TicketStatusOld = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketStatusOld\"]/value");
            TicketMember = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            TicketResolutionText = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EAResolutionText\"]/value");
            TicketMessage = GetNodeValue(xmlMessage, "mm_message/mm_body");

            var paramCollection = xmlMessage.GetEventParameters2();
            var metaItems = xmlMessage.GetMetaItems2();

            // The ExternalTicketID meta item takes precedence; the IncidentId event parameter is
            // used only when that item is missing or empty.
            IncidentId = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value");
            IncidentId = !String.IsNullOrEmpty(IncidentId) ? IncidentId : paramCollection.GetParamValue("IncidentId");

            Title = paramCollection.GetParamValue("Title");
            Description = paramCollection.GetParamValue("Description");

            EventSeverity = paramCollection.GetParamEnumValue<Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities>("EAEventSeverity");

            // The raw text goes into the backing fields rather than through the setters.
            // Lowercasing matters for the lifecycle, whose lookup matches exact lowercase strings,
            // e.g. "Closed" becomes "closed" and maps to Closed.
            _changeType = paramCollection.GetParamValue("ChangeType");
            _changeType = !String.IsNullOrEmpty(_changeType) ? _changeType.ToLower() : _changeType;

            _lifecycleState = paramCollection.GetParamValue("LifecycleState");
            _lifecycleState = !String.IsNullOrEmpty(_lifecycleState) ? _lifecycleState.ToLower() : _lifecycleState;

            TimeRaised = paramCollection.GetParamDateTimeValue("TimeRaised");
            TimeReceived = paramCollection.GetParamDateTimeValue("TimeReceived");
            TimeLastModified = paramCollection.GetParamDateTimeValue("TimeLastModified");

            AlertNotificationType = metaItems.GetParamValue("EANotificationType");
            // Annotations carry text and user in meta items; any other notification takes the text
            // from the message body, or from EAResolutionText when the body is empty.
            if(AlertNotificationType == "TicketAnnotation") {
                AlertAnnotationText = metaItems.GetParamValue("EAAnnotationText");
                AlertAnnotationUser = metaItems.GetParamValue("EAAnnotationUser");
            } else {
                AlertAnnotationText = xmlMessage.GetNodeValue("mm_message/mm_body");
                if (String.IsNullOrEmpty(AlertAnnotationText)) {
                    AlertAnnotationText = metaItems.GetParamValue("EAResolutionText");
                }
            }
            return this;
        }

        /// <summary>
        /// Any exception from the lookup becomes null, so a missing node leaves the property null
        /// instead of stopping the parse.
        /// </summary>
        protected static string GetNodeValue(CXMLMessage xmlMessage, string strXPath) {
            try {
                return xmlMessage.GetNodeValue(strXPath);
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Compares against every member name ignoring case, e.g. "keepalive" gives KeepAlive;
        /// empty or unmatched text gives null.
        /// </summary>
        protected static AlertChangeType? GetAlertType(string strValue) {
            if (!String.IsNullOrEmpty(strValue)) {
                foreach (AlertChangeType eType in Enum.GetValues(typeof (AlertChangeType))) {
                    if (strValue.Equals(eType.ToString(), StringComparison.InvariantCultureIgnoreCase)) {
                        return eType;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetAlertType this match is case-sensitive, so "Open" returns null.
        /// </summary>
        protected static LifecycleState? GetLifecycleState(string strValue) {
            if(String.IsNullOrEmpty(strValue)) return null;

            switch (strValue) {
                case "open":
                    return LifecycleState.Open;
                case "work in progress":
                    return LifecycleState.WorkInProgress;
                case "closed":
                    return LifecycleState.Closed;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Inverse of GetLifecycleState; null or an unknown value gives null.
        /// </summary>
        protected static string GetLifecycleStateAsString(LifecycleState? lifecycleState) {
            if (lifecycleState == null) return null;

            switch (lifecycleState) {
                case LifecycleState.Open:
                    return "open";
                case LifecycleState.WorkInProgress:
                    return "work in progress";
                case LifecycleState.Closed:
                    return "closed";
                default:
                    return null;
            }
        }
    }
}
