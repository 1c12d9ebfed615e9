using System;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    /// <summary>
    /// Alert Model.
    /// </summary>
    public class Alert
    {
        // --- Internal
        /// <summary>
        /// Gets or sets id of alert.
        /// </summary>
        public string AlertUniqueId { get; set; }

        /// <summary>
        /// Gets or sets the number of alert.
        /// </summary>
        public string AlertShortId { get; set; }

        /// <summary>
        /// Gets or sets the status of alert.
        /// </summary>
        public string AlertStatus { get; set; }

        /// <summary>
        /// Gets or sets the user of alert (resolved by).
        /// </summary>
        public string AlertUser { get; set; }

        /// <summary>
        /// Gets or sets the resolution text of the alert.
        /// </summary>
        public string AlertResolutionText { get; set; }

        /// <summary>
        /// Gets or sets the message of alert.
        /// </summary>
        public string AlertMessage { get; set; }
        /// <summary>
        /// Derived only from Urgency: 1 maps to Critical, 2 to Major, 3 to Low; null, 0 or any
        /// other value gives no severity, so no EAEventSeverity is written.
        /// </summary>
        public AlertSeverities? AlertSeverity
        {
            get => Urgency switch
            {
                1 => AlertSeverities.Critical,
                2 => AlertSeverities.Major,
                3 => AlertSeverities.Low,
                _ => (AlertSeverities?)null
            };
        }

        /// <summary>
        /// Gets or sets the incident id of incident
        /// </summary>
        public string IncidentId { get; set; }

        /// <summary>
        /// Gets or sets the number of incident.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the description of incident.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the short description of incident.
        /// </summary>
        public string ShortDescription { get; set; }

        /// <summary>
        /// Gets or sets the number of times an incident has been modified.
        /// </summary>
        public int? ModifiedCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Alert is new.
        /// </summary>
        public bool IsAlertNew { get; set; }

        /// <summary>
        /// When true, ConvertToXml marks the platform ticket status as "closed".
        /// </summary>
        public bool CloseEAAlerts { get; set; }

        /// <summary>
        /// Gets or sets the assignment group id.
        /// </summary>
        public string AssignmentGroupId { get; set; }

        /// <summary>
        /// Gets or sets the assignment group name
        /// </summary>
        public string AssignmentGroupName { get; set; }

        /// <summary>
        /// Gets or sets a value of assignment group changed status.
        /// </summary>
        public bool? AssignmentGroupChanged { get; set; }

        /// <summary>
        /// Gets or sets the user who the ticket has been assigned to.
        /// </summary>
        public string AssignedTo { get; set; }

        /// <summary>
        /// Gets or sets the userName of the user.
        /// </summary>
        public string AssignedToUserName { get; set; }

        /// <summary>
        /// Gets or sets the Name of the user.
        /// </summary>
        public string AssignedToName { get; set; }

        /// <summary>
        /// Gets or sets the user ID of the user who opened the form.
        /// </summary>
        public string OpenedBy { get; set; }

        /// <summary>
        /// Gets or sets the UserName of the user who opened the form.
        /// </summary>
        public string OpenedByUserName { get; set; }

        /// <summary>
        /// Gets or sets the Name of the user who opened the form.
        /// </summary>
        public string OpenedByName { get; set; }

        /// <summary>
        /// Gets or sets the user ID of the user who is affected by the event.
        /// </summary>
        public string CallerId { get; set; }

        /// <summary>
        /// Gets or sets the username of the user who is affected by the event.
        /// </summary>
        public string CallerUserName { get; set; }

        /// <summary>
        /// Gets or sets the user who is affected by the event.
        /// </summary>
        public string CallerName { get; set; }

        /// <summary>
        /// Gets or sets the configuration item id.
        /// </summary>
        public string ConfigurationItemId { get; set; }

        /// <summary>
        /// Gets or sets the configuration item details.
        /// </summary>
        public string ConfigurationItemName { get; set; }

        /// <summary>
        /// Gets or sets the user which created the record.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the user who last updated the record.
        /// </summary>
        public string UpdatedBy { get; set; }

        /// <summary>
        /// Gets or sets the user who resolved the ticket.
        /// </summary>
        public string ResolvedBy { get; set; }

        /// <summary>
        /// Gets or sets the user who closed the ticket.
        /// </summary>
        public string ClosedBy { get; set; }


        /// <summary>
        /// Gets or sets the date and time of when the record was created.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when the event was opened.
        /// </summary>
        public DateTime? OpenedAt { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when the record was last updated.
        /// </summary>
        public DateTime? UpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when the event was resolved.
        /// </summary>
        public DateTime? ResolvedAt { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when the event was closed.
        /// </summary>
        public DateTime? ClosedAt { get; set; }

        /// <summary>
        /// Gets or sets the number of repots this ticket has had.
        /// </summary>
        public int? Reopened { get; set; }

        /// <summary>
        /// Gets or sets the impact ID.
        /// </summary>
        public int? Impact { get; set; }

        /// <summary>
        /// Gets or sets the urgency ID.
        /// </summary>
        public int? Urgency { get; set; }

        /// <summary>
        /// Gets or sets the priority ID.
        /// </summary>
        public int? Priority { get; set; }

        /// <summary>
        /// Gets or sets the state ID.
        /// </summary>
        public States State { get; set; }

        /// <summary>
        /// Gets or sets the escalation level of the ticket.
        /// </summary>
        public int? Escalated { get; set; }

        /// <summary>
        /// Gets or sets the number of reassignment attempts on this record.
        /// </summary>
        public int? ReassignmentCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the notifications are shown or not.
        /// </summary>
        public bool? Knowledge { get; set; }


        /// <summary>
        /// Gets or sets the category of the event.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the way the user communicated the issue
        /// </summary>
        public string ContactType { get; set; }

        /// <summary>
        /// Gets or sets the problem record that was created when this incident was opened.
        /// </summary>
        public string ProblemId { get; set; }

        /// <summary>
        /// Gets or sets the resolution code.
        /// </summary>
        public string CloseCode { get; set; }

        /// <summary>
        /// Gets or sets the Status message processor object.
        /// </summary>
        public object StatusMessageProcessor { get; set; }


        /// <summary>
        /// Gets or sets the alert update status.
        /// </summary>
        public AlertUpateStatus AlertUpateStatus { get; set; }

        /// <summary>
        /// Gets or sets the alert update reason.
        /// </summary>
        public string AlertUpdateReason { get; set; }

        /// <summary>
        /// Gets or sets the alert annotation text.
        /// </summary>
        public string AlertAnnotationText { get; set; }

        /// <summary>
        /// Gets or sets the alert annotation user.
        /// </summary>
        public string AlertAnnotationUser { get; set; }

        /// <summary>
        /// Gets or sets the alert notification type.
        /// </summary>
        public string AlertNotificationType { get; set; }

        /// <summary>
        /// Gets the time stamp of  an alert.
        /// </summary>
        public DateTime LastTimestamp { get => ClosedAt ?? UpdatedOn ?? CreatedOn ?? DateTime.UtcNow; }


        /// <summary>
        /// Converts to XML.
        /// </summary>
        /// <param name="strServiceFrom">The String service from.</param>
        /// <returns>CXMLMessage.</returns>
        public CXMLMessage ConvertToXml(string strServiceFrom)
        {
            // Builds an inbound connector event; the node values below are written into this
            // message's header, meta and event sections.
            CXMLMessage oXmlMsg = CXMLMessage.CreateEventMessage(strServiceFrom, string.Empty, "ConnectorEvent", "NewConnectorEvent", 0, string.Empty, string.Empty, string.Empty);
            oXmlMsg.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
            oXmlMsg.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", IncidentId);
            // Exactly one of the two markers is written: NewAlert with ExternalAlertTypeIsNew, or
            // AlertUpdate with ExternalAlertTypeIsUpdated.
            if (IsAlertNew)
            {
                oXmlMsg.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                oXmlMsg.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value", "1");
            }
            else
            {
                oXmlMsg.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                oXmlMsg.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value", "1");
            }


            // The severity is written as its numeric enum value, not its name.
            if (AlertSeverity != null)
                oXmlMsg.PutMetaItem(
                    "EAEventSeverity",
                    Convert.ToInt32(AlertSeverity).ToString());

            if (CloseEAAlerts)
                oXmlMsg.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");

            // Uses ClosedAt, then UpdatedOn, then CreatedOn, and only falls back to the current
            // UTC time when all three are null.
            oXmlMsg.SetTimestamp(LastTimestamp);

            // Empty strings and null values are skipped, so the receiver sees only the fields that
            // were set.
            XmlEventParameterCollection param = new XmlEventParameterCollection();
            param.SetParamIfNotEmpty("IncidentId", IncidentId, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("Number", Number, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("Description", Description, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("ShortDescription", ShortDescription, XmlEventParameterTypes.Undefined);
            param.SetParamIfHasValue("ModifiedCount", ModifiedCount);
            param.SetParamIfNotEmpty("AssignmentGroupId", AssignmentGroupId, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("AssignmentGroupName", AssignmentGroupName, XmlEventParameterTypes.Undefined);
            // Written as "1" or "0" and left out entirely when the value is unknown.
            if (AssignmentGroupChanged.HasValue) param.SetParam("AssignmentGroupChanged", AssignmentGroupChanged.Value ? "1" : "0");
            param.SetParamIfNotEmpty("AssignedTo", AssignedTo, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("AssignedToName", AssignedToName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("AssignedToUserName", AssignedToUserName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("OpenedBy", OpenedBy, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("OpenedByName", OpenedByName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("OpenedByUserName", OpenedByUserName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("CallerId", CallerId, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("CallerName", CallerName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("CallerUserName", CallerUserName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("ConfigurationItemId", ConfigurationItemId, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("ConfigurationItemName", ConfigurationItemName, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("CreatedBy", CreatedBy, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("UpdatedBy", UpdatedBy, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("ResolvedBy", ResolvedBy, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("ClosedBy", ClosedBy, XmlEventParameterTypes.Undefined);
            param.SetParamIfHasValue("Impact", Impact);
            // The display parameters carry the enum form next to the raw number; a value with no
            // matching enum member yields no display parameter.
            param.SetParamIfHasValue("ImpactDisplay", EnumHelper.TryParseToEnum<Impact>(Impact));
            param.SetParamIfHasValue("Urgency", Urgency);
            param.SetParamIfHasValue("UrgencyDisplay", EnumHelper.TryParseToEnum<Urgency>(Urgency));
            param.SetParamIfHasValue("Priority", Priority);
            param.SetParamIfHasValue("PriorityDisplay", EnumHelper.TryParseToEnum<Priority>(Priority));
            // State is not nullable, so it is always written, with 0 when it is States.None.
            param.SetParamIfHasValue("State", (int?)(int)State);
            param.SetParamIfHasValue("StateDisplay", (States?)State);
            param.SetParamIfHasValue("Escalated", Escalated);
            param.SetParamIfHasValue("Reopened", Reopened);
            param.SetParamIfHasValue("ReassignmentCount", ReassignmentCount);
            param.SetParamIfNotEmpty("ContactType", ContactType, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("ProblemId", ProblemId, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("Category", Category, XmlEventParameterTypes.Undefined);
            param.SetParamIfNotEmpty("CloseCode", CloseCode, XmlEventParameterTypes.Undefined);
            param.SetParamIfHasValue("Knowledge", Knowledge);
            param.SetParamIfHasValue("CreatedOn", CreatedOn, XmlEventParameterTypes.DateTime);
            param.SetParamIfHasValue("OpenedAt", OpenedAt, XmlEventParameterTypes.DateTime);
            param.SetParamIfHasValue("UpdatedOn", UpdatedOn, XmlEventParameterTypes.DateTime);
            param.SetParamIfHasValue("ResolvedAt", ResolvedAt, XmlEventParameterTypes.DateTime);
            param.SetParamIfHasValue("ClosedAt", ClosedAt, XmlEventParameterTypes.DateTime);

            // The parameter collection is attached only after every field is set, so later
            // additions must come before this call.
            oXmlMsg.PutEventParameters(param, true);

            return oXmlMsg;
        }

        /// <summary>
        /// Parses from XML.
        /// </summary>
        /// <param name="xmlMessage">The XML message.</param>
        /// <returns>Models.Alert.</returns>
        public Alert ParseFromXml(CXMLMessage xmlMessage)
        {
            // Ticket identity and status come from the meta items, while incident fields come from
            // the event parameters.
            XmlEventParameterCollection meta = xmlMessage.GetMetaItems2();
            XmlEventParameterCollection param = xmlMessage.GetEventParameters2();

            AlertUniqueId = GetEventParameterstring(meta, "EAUniqueTicketID");
            AlertShortId = GetEventParameterstring(meta, "EATicketID");
            AlertStatus = GetEventParameterstring(meta, "EATicketStatus");
            AlertUser = GetEventParameterstring(meta, "EAResolvedBy");
            AlertResolutionText = GetEventParameterstring(meta, "EAResolutionText");
            // A missing body node gives null here instead of an exception.
            AlertMessage = Alert.GetNodeValuestring(xmlMessage, "mm_message/mm_body");

            IncidentId = param.GetParamValue("IncidentId");
            Number = param.GetParamValue("Number");
            Description = param.GetParamValue("Description");
            ShortDescription = param.GetParamValue("ShortDescription");
            ModifiedCount = param.GetParamIntValue("ModifiedCount");
            AssignmentGroupId = param.GetParamValue("AssignmentGroupId");
            AssignmentGroupName = param.GetParamValue("AssignmentGroupName");
            // Only the ids are read back; the name and username fields written by ConvertToXml are
            // not restored here.
            AssignedTo = param.GetParamValue("AssignedTo");
            OpenedBy = param.GetParamValue("OpenedBy");
            CreatedBy = param.GetParamValue("CreatedBy");
            UpdatedBy = param.GetParamValue("UpdatedBy");
            ResolvedBy = param.GetParamValue("ResolvedBy");
            ClosedBy = param.GetParamValue("ClosedBy");
            Reopened = param.GetParamIntValue("Reopened");
            Impact = param.GetParamIntValue("Impact");
            Urgency = param.GetParamIntValue("Urgency");
            Priority = param.GetParamIntValue("Priority");
            ReassignmentCount = param.GetParamIntValue("ReassignmentCount");
            // A missing or unknown state number becomes States.None.
            State = EnumHelper.ParseToEnum(param.GetParamIntValue("State"), States.None);
            Escalated = param.GetParamIntValue("Escalated");
            ContactType = param.GetParamValue("ContactType");
            ProblemId = param.GetParamValue("ProblemId");
            Category = param.GetParamValue("Category");
            CloseCode = param.GetParamValue("CloseCode");
            Knowledge = param.GetParamBooleanValue("Knowledge");
            CreatedOn = param.GetParamDateTimeValue("CreatedOn");
            OpenedAt = param.GetParamDateTimeValue("OpenedAt");
            UpdatedOn = param.GetParamDateTimeValue("UpdatedOn");
            ResolvedAt = param.GetParamDateTimeValue("ResolvedAt");
            ClosedAt = param.GetParamDateTimeValue("ClosedAt");

            AlertNotificationType = meta.GetParamValue("EANotificationType");
            // Annotation notifications carry their text and user in meta items; for other types
            // the body is used, falling back to the resolution text when the body is empty.
            if (AlertNotificationType == "TicketAnnotation")
            {
                AlertAnnotationText = meta.GetParamValue("EAAnnotationText");
                AlertAnnotationUser = meta.GetParamValue("EAAnnotationUser");
            }
            else
            {
                AlertAnnotationText = Alert.GetNodeValuestring(xmlMessage, "mm_message/mm_body");
                if (string.IsNullOrEmpty(AlertAnnotationText))
                    AlertAnnotationText = meta.GetParamValue("EAResolutionText");
            }

            // Fills this instance in place and returns it, so calls can be chained.
            return this;
        }

        /// <summary>
        /// Gets the node string value message.
        /// </summary>
        /// <param name="xmlMessage">The XML event message.</param>
        /// <param name="strXPath">The string x path.</param>
        /// <returns>String value of the selected node.</returns>
        protected static string GetNodeValuestring(CXMLMessage xmlMessage, string strXPath)
        {
            try
            {
                return xmlMessage.GetNodeValue(strXPath);
            }
            catch (Exception)
            {
                // Any failure reading the node is reported as null.
                return null;
            }
        }

        /// <summary>
        /// Gets the event param string value from XML message.
        /// </summary>
        /// <param name="collEventParameters">The collection of event parameters.</param>
        /// <param name="strParameterName">Name of the string parameter.</param>
        /// <returns>String.</returns>
        protected static string GetEventParameterstring(XmlEventParameterCollection collEventParameters, string strParameterName)
            => collEventParameters.GetParamValue(strParameterName);

        /// <summary>
        /// Gets the event param string value from string collection.
        /// </summary>
        /// <param name="collEventParameters">The collection of event parameters.</param>
        /// <param name="strParameterName">Name of the string parameter.</param>
        /// <returns>String.</returns>
        protected static string GetEventParameterstring(System.Collections.Specialized.NameValueCollection collEventParameters, string strParameterName)
        {
            string[] strValues = collEventParameters.GetValues(strParameterName);
            // Only the first value is taken when a name occurs more than once; a missing name
            // gives null.
            return strValues == null ? null : strValues.FirstOrDefault();
        }

        public bool IsStateFinal => IsFinalState(State);

        /// <summary>
        /// Resolved, Closed and Canceled count as final; every other state, including None, does
        /// not.
        /// </summary>
        public static bool IsFinalState(States state)
        {
            switch (state)
            {
                case States.Resolved:
                case States.Closed:
                case States.Canceled:
                    return true;
                default:
                    return false;
            }
        }
    }
}
