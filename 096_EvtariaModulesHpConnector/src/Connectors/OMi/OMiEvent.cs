/*
 * Carries one OMi event as an Alert and converts it to and from the CXMLMessage format.
 * OMiEventFactory.Create fills the properties from a received event_type, including the flattened
 * nested fields and CustomAttributes. ConvertToXml then writes the header, the meta items and one
 * event parameter per property, plus one CA_ parameter per custom attribute. ParseFromXml goes the
 * other way: it runs the base parse first, then reads the ticket meta items, the timestamp and the
 * same named parameters back onto this instance. The parameter keys in both methods are string
 * literals equal to the property names, so a new property has to be added to both lists to survive
 * a round trip.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Evtaria.Xml;

namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    /// <summary>
    /// Properties with underscores in their names hold fields taken from nested OMi elements and
    /// flattened to one level by OMiEventFactory; for example AssignedUser_LoginName comes from
    /// assigned_user.login_name.
    /// </summary>
    public class OMiEvent : Alert
    {
        #region Parsed OMi attribute/element properties

        public string Application { get; set; }
        public string Category { get; set; }
        public string CloseKeyPattern { get; set; }
        /// <summary>
        /// Nullable so that a missing value can be told apart from false or zero; ParseFromXml
        /// fills these with the typed GetParamBooleanValue and GetParamIntValue readers.
        /// </summary>
        public bool? ControlTransferred { get; set; }
        public int? DuplicateCount { get; set; }
        public string EtiHint { get; set; }
        public string Id { get; set; }
        public bool? InstructionAvailable { get; set; }
        public string Key { get; set; }
        public string Object { get; set; }
        public string OriginalData { get; set; }
        public string OriginalId { get; set; }
        public string Priority { get; set; }
        public bool? ReceivedOnCiDowntime { get; set; }
        public string Severity { get; set; }
        public bool? SkipDuplicateSuppression { get; set; }
        public string Solution { get; set; }
        public string State { get; set; }
        public string SubCategory { get; set; }
        /// <summary>
        /// Each nullable time has a matching ...Label string, and the two are carried as separate
        /// parameters; TimeReceived itself is inherited from Alert, and only its label is declared
        /// here.
        /// </summary>
        public DateTime? TimeChanged { get; set; }
        public string TimeChangedLabel { get; set; }
        public DateTime? TimeCreated { get; set; }
        public string TimeCreatedLabel { get; set; }
        public DateTime? TimeFirstReceived { get; set; }
        public string TimeFirstReceivedLabel { get; set; }
        public string TimeReceivedLabel { get; set; }
        public DateTime? TimeStateChanged { get; set; }
        public string TimeStateChangedLabel { get; set; }
        public string Type { get; set; }
        public string AnnotationList_Annotation_Author { get; set; }
        public string AnnotationList_Annotation_Text { get; set; }
        public string AnnotationList_Annotation_TimeCreated { get; set; }
        public string AssignedGroup_Id { get; set; }
        public string AssignedGroup_Name { get; set; }
        public string AssignedUser_Id { get; set; }
        public string AssignedUser_LoginName { get; set; }
        public string AssignedUser_UserName { get; set; }
        public string ControlTransferredTo_DisplayLabel { get; set; }
        public string ControlTransferredTo_ExternalId { get; set; }
        public string ControlTransferredTo_InitiatedBy { get; set; }
        public string ControlTransferredTo_Name { get; set; }
        public string ControlTransferredTo_RuleName { get; set; }
        public string ControlTransferredTo_State { get; set; }
        public string MatchInfo_ConditionName { get; set; }
        public string MatchInfo_PolicyName { get; set; }
        public string MatchInfo_PolicyType { get; set; }
        public string OriginatingServer_DnsName { get; set; }
        public string OriginatingServer_IpAddress { get; set; }
        public string RelatedCi_ConfigurationItem_DisplayLabel { get; set; }
        public string RelatedCi_ConfigurationItem_Name { get; set; }
        public string SendingServer_DnsName { get; set; }
        public string SendingServer_IpAddress { get; set; }
        /// <summary>
        /// Only code in this assembly can assign these, as OMiEventFactory and ParseFromXml do;
        /// outside code can only read them.
        /// </summary>
        public string NodeHints_Node_DnsName { get; internal set; }
        public string NodeHints_Node_IpAddress { get; internal set; }
        /// <summary>
        /// Must hold a value before ConvertToXml runs, because that method reads Timestamp.Value
        /// and throws InvalidOperationException when it is null; ParseFromXml sets it from
        /// xmlMessage.GetTimestamp(), but OMiEventFactory.Create does not set it, so the caller has
        /// to.
        /// </summary>
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// Custom attributes by name; ConvertToXml iterates this without a null check, so it must
        /// be non-null before conversion, and OMiEventFactory.Create always assigns one, possibly
        /// empty.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection CustomAttributes { get; set; }

        #endregion

        public override string ToString()
        {
            // One-line summary "TimeReceived; Id; Title". "\r\n" is replaced before "\n" so that a
            // CRLF becomes one space: "Disk\r\nfull" gives "Disk full". In the other order the
            // "\r" would be left behind. A null Title gives an empty last part.
            return string.Format("{0}; {1}; {2}", TimeReceived, Id, Title != null ? Title.Replace("\r\n", " ").Replace("\n", " ").Trim() : "");
        }

        #region Overrides from Alert

        /// <summary>
        /// Builds a new event message from this alert; strServiceFrom is used only by
        /// CreateEventMessage. Timestamp and CustomAttributes must both be set. As a side effect it
        /// also sets IncidentId on this instance from Id.
        /// </summary>
        public override CXMLMessage ConvertToXml(string strServiceFrom)
        {
            CXMLMessage xmlMessage;
            xmlMessage = CXMLMessage.CreateEventMessage(strServiceFrom,
                                                            "", "ConnectorEvent", "NewConnectorEvent", 0, "",
                                                            "", "");

            xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
            // The OMi event Id doubles as the ExternalTicketID meta item; the same value is also
            // written as the Id parameter and copied to IncidentId below.
            xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", this.Id);

            // Only New produces NewAlert with the new flag; every other change type, Closed
            // included, is sent as AlertUpdate with the updated flag.
            if (ChangeType == AlertChangeType.New)
            {
                xmlMessage.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
                xmlMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value", "1");
            }
            else
            {
                xmlMessage.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
                xmlMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value", "1");
            }

            // Checked apart from the branch above, so a closed alert carries both the AlertUpdate
            // event name and EATicketStatus closed.
            if (ChangeType == AlertChangeType.Closed)
            {
                xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");
            }

            xmlMessage.SetTimestamp(Timestamp.Value);

            // A null Severity, or one that TryParseToEnum cannot turn into severity_type, writes
            // no EAEventSeverity meta item at all; the raw string is still sent as the Severity
            // parameter below.
            if (Severity != null)
            {
                severity_type severityType;
                if (Evtaria.Common.Conversion.EnumHelper.TryParseToEnum<severity_type>(Severity, out severityType, true))
                {
                    Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities alertSeverity;
                    // Example: Severity "major" parses to severity_type.major and maps to
                    // AlertSeverities.Major; "minor" maps to Low, the same level the default
                    // branch gives.
                    switch (severityType)
                    {
                        case severity_type.minor:
                            alertSeverity = Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Low;
                            break;
                        case severity_type.major:
                            alertSeverity = Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Major;
                            break;
                        case severity_type.critical:
                            alertSeverity = Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Critical;
                            break;
                        // Parsed values other than minor, major and critical, for example a normal
                        // or warning level if the enum defines them, are raised to Low.
                        default:
                            alertSeverity = Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Low;
                            break;
                    }
                    // The meta item holds the enum's integer value as text, not its name, so
                    // renumbering AlertSeverities changes what is sent.
                    xmlMessage.PutMetaItem("EAEventSeverity", ((int)alertSeverity).ToString());
                }
            }

            // Every message built here is tagged with event type HPOMi, whatever its content.
            xmlMessage.PutMetaItem("EventType", "HPOMi");

            // Parameters are gathered in this collection and attached in a single
            // PutEventParameters call at the end, after the custom attributes have been added.
            var eventParameters = new XmlEventParameterCollection();

            // Strings go through SetParamIfNotEmpty, nullable bools and ints through
            // SetParamIfNotNull, and times through SetParamIfValid with the DateTime type; these
            // match the typed readers used in ParseFromXml.
            eventParameters.SetParamIfNotEmpty("Application", Application);
            eventParameters.SetParamIfNotEmpty("Category", Category);
            eventParameters.SetParamIfNotEmpty("CloseKeyPattern", CloseKeyPattern);
            eventParameters.SetParamIfNotNull("ControlTransferred", ControlTransferred);
            // Description, TimeReceived and Title are inherited Alert properties and are written
            // among the OMi-specific ones.
            eventParameters.SetParamIfNotEmpty("Description", Description);
            eventParameters.SetParamIfNotNull("DuplicateCount", DuplicateCount);
            eventParameters.SetParamIfNotEmpty("EtiHint", EtiHint);
            eventParameters.SetParamIfNotEmpty("Id", Id);
            eventParameters.SetParamIfNotNull("InstructionAvailable", InstructionAvailable);
            eventParameters.SetParamIfNotEmpty("Key", Key);
            eventParameters.SetParamIfNotEmpty("Object", Object);
            eventParameters.SetParamIfNotEmpty("OriginalData", OriginalData);
            eventParameters.SetParamIfNotEmpty("OriginalId", OriginalId);
            eventParameters.SetParamIfNotEmpty("Priority", Priority);
            eventParameters.SetParamIfNotNull("ReceivedOnCiDowntime", ReceivedOnCiDowntime);
            eventParameters.SetParamIfNotEmpty("Severity", Severity);
            eventParameters.SetParamIfNotNull("SkipDuplicateSuppression", SkipDuplicateSuppression);
            eventParameters.SetParamIfNotEmpty("Solution", Solution);
            eventParameters.SetParamIfNotEmpty("State", State);
            eventParameters.SetParamIfNotEmpty("SubCategory", SubCategory);
            eventParameters.SetParamIfValid("TimeChanged", TimeChanged, XmlEventParameterTypes.DateTime);
            eventParameters.SetParamIfNotEmpty("TimeChangedLabel", TimeChangedLabel);
            eventParameters.SetParamIfValid("TimeCreated", TimeCreated, XmlEventParameterTypes.DateTime);
            eventParameters.SetParamIfNotEmpty("TimeCreatedLabel", TimeCreatedLabel);
            eventParameters.SetParamIfValid("TimeFirstReceived", TimeFirstReceived, XmlEventParameterTypes.DateTime);
            eventParameters.SetParamIfNotEmpty("TimeFirstReceivedLabel", TimeFirstReceivedLabel);
            eventParameters.SetParamIfValid("TimeReceived", TimeReceived, XmlEventParameterTypes.DateTime);
            eventParameters.SetParamIfNotEmpty("TimeReceivedLabel", TimeReceivedLabel);
            eventParameters.SetParamIfValid("TimeStateChanged", TimeStateChanged, XmlEventParameterTypes.DateTime);
            eventParameters.SetParamIfNotEmpty("TimeStateChangedLabel", TimeStateChangedLabel);
            eventParameters.SetParamIfNotEmpty("Title", Title);
            eventParameters.SetParamIfNotEmpty("Type", Type);
            eventParameters.SetParamIfNotEmpty("AnnotationList_Annotation_Author", AnnotationList_Annotation_Author);
            eventParameters.SetParamIfNotEmpty("AnnotationList_Annotation_Text", AnnotationList_Annotation_Text);
            eventParameters.SetParamIfNotEmpty("AnnotationList_Annotation_TimeCreated", AnnotationList_Annotation_TimeCreated);
            eventParameters.SetParamIfNotEmpty("AssignedGroup_Id", AssignedGroup_Id);
            eventParameters.SetParamIfNotEmpty("AssignedGroup_Name", AssignedGroup_Name);
            eventParameters.SetParamIfNotEmpty("AssignedUser_Id", AssignedUser_Id);
            eventParameters.SetParamIfNotEmpty("AssignedUser_LoginName", AssignedUser_LoginName);
            eventParameters.SetParamIfNotEmpty("AssignedUser_UserName", AssignedUser_UserName);
            eventParameters.SetParamIfNotEmpty("ControlTransferredTo_DisplayLabel", ControlTransferredTo_DisplayLabel);
            eventParameters.SetParamIfNotEmpty("ControlTransferredTo_ExternalId", ControlTransferredTo_ExternalId);
            eventParameters.SetParamIfNotEmpty("ControlTransferredTo_InitiatedBy", ControlTransferredTo_InitiatedBy);
            eventParameters.SetParamIfNotEmpty("ControlTransferredTo_Name", ControlTransferredTo_Name);
            eventParameters.SetParamIfNotEmpty("ControlTransferredTo_RuleName", ControlTransferredTo_RuleName);
            eventParameters.SetParamIfNotEmpty("ControlTransferredTo_State", ControlTransferredTo_State);
            eventParameters.SetParamIfNotEmpty("MatchInfo_ConditionName", MatchInfo_ConditionName);
            eventParameters.SetParamIfNotEmpty("MatchInfo_PolicyName", MatchInfo_PolicyName);
            eventParameters.SetParamIfNotEmpty("MatchInfo_PolicyType", MatchInfo_PolicyType);
            eventParameters.SetParamIfNotEmpty("OriginatingServer_DnsName", OriginatingServer_DnsName);
            eventParameters.SetParamIfNotEmpty("OriginatingServer_IpAddress", OriginatingServer_IpAddress);
            eventParameters.SetParamIfNotEmpty("RelatedCi_ConfigurationItem_DisplayLabel", RelatedCi_ConfigurationItem_DisplayLabel);
            eventParameters.SetParamIfNotEmpty("RelatedCi_ConfigurationItem_Name", RelatedCi_ConfigurationItem_Name);
            eventParameters.SetParamIfNotEmpty("SendingServer_DnsName", SendingServer_DnsName);
            eventParameters.SetParamIfNotEmpty("SendingServer_IpAddress", SendingServer_IpAddress);
            eventParameters.SetParamIfNotEmpty("NodeHints_Node_DnsName", NodeHints_Node_DnsName);
            eventParameters.SetParamIfNotEmpty("NodeHints_Node_IpAddress", NodeHints_Node_IpAddress);

            Title = this.Title;

            Description = this.Description;
            // Changes this instance and not only the returned message: after ConvertToXml,
            // IncidentId equals the OMi Id.
            IncidentId = this.Id;

            #region Append custom attributes to message

            // Each custom attribute becomes a parameter whose key is prefixed with CA_; for
            // example key Owner with value ops gives CA_Owner = ops. This loop throws
            // NullReferenceException if CustomAttributes is null.
            foreach(var strKey in CustomAttributes.AllKeys)
            {
                var strValue = CustomAttributes[strKey];
                eventParameters.SetParamIfNotEmpty("CA_" + strKey, strValue);
            }

            #endregion

            xmlMessage.PutEventParameters(eventParameters, true);

            return xmlMessage;
        }

        /// <summary>
        /// Restores this instance from a message, the reverse of ConvertToXml. It sets the base
        /// Alert fields, then the ticket meta items, Timestamp and the OMi parameters under the
        /// same keys. It changes and returns this same object rather than a new one.
        /// </summary>
        public override Alert ParseFromXml(CXMLMessage xmlMessage)
        {
            // Runs first, so for any property that both the base parse and the lines below set,
            // the value read here is the one kept.
            base.ParseFromXml(xmlMessage);

            // EATicketID, EAResolvedBy and EAResolutionText are read here but never written by
            // ConvertToXml; EATicketStatus is written there only for closed alerts.
            TicketId = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketID\"]/value");
            TicketStatus = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");
            TicketMember = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            TicketResolutionText = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EAResolutionText\"]/value");
            // TicketMessage takes the value of the whole mm_body node, not an event parameter.
            TicketMessage = GetNodeValue(xmlMessage, "mm_message/mm_body");

            Timestamp = xmlMessage.GetTimestamp();

            var eventParameters = xmlMessage.GetEventParameters2();

            Application = eventParameters.GetParamValue("Application");
            Category = eventParameters.GetParamValue("Category");
            CloseKeyPattern = eventParameters.GetParamValue("CloseKeyPattern");
            // Booleans, ints and times are read with typed getters, matching the typed setters
            // used in ConvertToXml; all other fields use GetParamValue.
            ControlTransferred = eventParameters.GetParamBooleanValue("ControlTransferred");
            Description = eventParameters.GetParamValue("Description");
            DuplicateCount = eventParameters.GetParamIntValue("DuplicateCount");
            EtiHint = eventParameters.GetParamValue("EtiHint");
            Id = eventParameters.GetParamValue("Id");
            InstructionAvailable = eventParameters.GetParamBooleanValue("InstructionAvailable");
            Key = eventParameters.GetParamValue("Key");
            Object = eventParameters.GetParamValue("Object");
            OriginalData = eventParameters.GetParamValue("OriginalData");
            OriginalId = eventParameters.GetParamValue("OriginalId");
            Priority = eventParameters.GetParamValue("Priority");
            ReceivedOnCiDowntime = eventParameters.GetParamBooleanValue("ReceivedOnCiDowntime");
            Severity = eventParameters.GetParamValue("Severity");
            SkipDuplicateSuppression = eventParameters.GetParamBooleanValue("SkipDuplicateSuppression");
            Solution = eventParameters.GetParamValue("Solution");
            State = eventParameters.GetParamValue("State");
            SubCategory = eventParameters.GetParamValue("SubCategory");
            TimeChanged = eventParameters.GetParamDateTimeValue("TimeChanged");
            TimeChangedLabel = eventParameters.GetParamValue("TimeChangedLabel");
            TimeCreated = eventParameters.GetParamDateTimeValue("TimeCreated");
            TimeCreatedLabel = eventParameters.GetParamValue("TimeCreatedLabel");
            TimeFirstReceived = eventParameters.GetParamDateTimeValue("TimeFirstReceived");
            TimeFirstReceivedLabel = eventParameters.GetParamValue("TimeFirstReceivedLabel");
            // Overwrites the inherited TimeReceived from the parameter of the same name.
            TimeReceived = eventParameters.GetParamDateTimeValue("TimeReceived");
            TimeReceivedLabel = eventParameters.GetParamValue("TimeReceivedLabel");
            TimeStateChanged = eventParameters.GetParamDateTimeValue("TimeStateChanged");
            TimeStateChangedLabel = eventParameters.GetParamValue("TimeStateChangedLabel");
            Title = eventParameters.GetParamValue("Title");
            Type = eventParameters.GetParamValue("Type");
            AnnotationList_Annotation_Author = eventParameters.GetParamValue("AnnotationList_Annotation_Author");
            AnnotationList_Annotation_Text = eventParameters.GetParamValue("AnnotationList_Annotation_Text");
            AnnotationList_Annotation_TimeCreated = eventParameters.GetParamValue("AnnotationList_Annotation_TimeCreated");
            AssignedGroup_Id = eventParameters.GetParamValue("AssignedGroup_Id");
            AssignedGroup_Name = eventParameters.GetParamValue("AssignedGroup_Name");
            AssignedUser_Id = eventParameters.GetParamValue("AssignedUser_Id");
            AssignedUser_LoginName = eventParameters.GetParamValue("AssignedUser_LoginName");
            AssignedUser_UserName = eventParameters.GetParamValue("AssignedUser_UserName");
            ControlTransferredTo_DisplayLabel = eventParameters.GetParamValue("ControlTransferredTo_DisplayLabel");
            ControlTransferredTo_ExternalId = eventParameters.GetParamValue("ControlTransferredTo_ExternalId");
            ControlTransferredTo_InitiatedBy = eventParameters.GetParamValue("ControlTransferredTo_InitiatedBy");
            ControlTransferredTo_Name = eventParameters.GetParamValue("ControlTransferredTo_Name");
            ControlTransferredTo_RuleName = eventParameters.GetParamValue("ControlTransferredTo_RuleName");
            ControlTransferredTo_State = eventParameters.GetParamValue("ControlTransferredTo_State");
            MatchInfo_ConditionName = eventParameters.GetParamValue("MatchInfo_ConditionName");
            MatchInfo_PolicyName = eventParameters.GetParamValue("MatchInfo_PolicyName");
            MatchInfo_PolicyType = eventParameters.GetParamValue("MatchInfo_PolicyType");
            OriginatingServer_DnsName = eventParameters.GetParamValue("OriginatingServer_DnsName");
            OriginatingServer_IpAddress = eventParameters.GetParamValue("OriginatingServer_IpAddress");
            RelatedCi_ConfigurationItem_DisplayLabel = eventParameters.GetParamValue("RelatedCi_ConfigurationItem_DisplayLabel");
            RelatedCi_ConfigurationItem_Name = eventParameters.GetParamValue("RelatedCi_ConfigurationItem_Name");
            SendingServer_DnsName = eventParameters.GetParamValue("SendingServer_DnsName");
            SendingServer_IpAddress = eventParameters.GetParamValue("SendingServer_IpAddress");
            NodeHints_Node_DnsName = eventParameters.GetParamValue("NodeHints_Node_DnsName");
            NodeHints_Node_IpAddress = eventParameters.GetParamValue("NodeHints_Node_IpAddress");

            // CustomAttributes is not touched here: CA_ parameters stay in the message, and any
            // collection already on this instance is kept as it was.
            return this;
        }

        #endregion
    }
}
