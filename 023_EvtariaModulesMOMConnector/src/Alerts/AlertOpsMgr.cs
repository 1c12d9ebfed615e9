/*
 * Holds one alert as a set of nullable fields and moves it between three shapes: the connector's
 * XML message, the external alert objects handled by subclasses, and arrays of history entries
 * copied by reflection. ParseFromXml sets AlertType from the header options and fills the scalar
 * fields through ParseFromEventXml or ParseFromUserXml, depending on whether the header type is
 * "event". It then rebuilds AlertHistory from the same message, which relies on that order because
 * its update-comment entry copies the fields just parsed. ConvertToXml goes the other way, writing
 * the scalar fields as event parameters and each history entry under a list_member indexed by its
 * array position. Reflection copies between AlertHistoryEntry and foreign types match properties
 * with IsAlertPropertyMatch and convert values with ConvertAlertPropertyType, and static helpers
 * build or search arrays of alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Evtaria.Xml;
using System.Xml;
using Evtaria.Modules.MOMConnector.Exceptions;
using Evtaria.Common.Reflection;
using Evtaria.Common.Definitions.EnterpriseAlert;
using System.Reflection;

namespace Evtaria.Modules.MOMConnector.Alerts
{
    /// <summary>
    /// Abstract base for an alert. Subclasses supply IsResolved and the conversions to and from a
    /// concrete alert object type, and the static collection helpers further down call those
    /// conversions once per array element.
    /// </summary>
    public abstract class AlertOpsMgr
    {
        /// <summary>
        /// Ticket status strings kept protected so subclasses can compare or assign TicketStatus.
        /// This class copies TicketStatus as raw text from the EATicketStatus meta item and does
        /// not check it against these values.
        /// </summary>
        protected const string MM_TICKET_STATUS_OPEN = "open";
        protected const string MM_TICKET_STATUS_ACCEPED = "accepted";
        protected const string MM_TICKET_STATUS_SHEDULED = "sheduled";
        protected const string MM_TICKET_STATUS_UNANSWERED = "unanswered";
        protected const string MM_TICKET_STATUS_CLOSED = "closed";

        /// <summary>
        /// Fallback stored when a time parameter is missing from a parsed message. It lies 1899
        /// years after DateTime.MinValue, so a time that was parsed but absent differs from the
        /// DateTime.MinValue the time getters return for a field that was never set.
        /// </summary>
        protected static readonly DateTime DEFAULT_TIMESTAMP = DateTime.MinValue.AddYears(1899);

        /// <summary>
        /// Opaque slot that callers can attach to the alert; this class only stores and returns it.
        /// </summary>
        private object m_CustomProperty = null;
        /// <summary>
        /// Defaults to New, the first enum member, until ParseFromXml or
        /// ParseFromAlertObjectCollection sets it. It decides where Description is read from and
        /// whether an update's body becomes a history entry.
        /// </summary>
        private AlertTypes m_AlertType;

        private string m_Name;

        private string m_Description;

        private string m_CustomField1;

        /// <summary>
        /// Protected so subclasses can reach the raw backing value directly instead of going
        /// through the property.
        /// </summary>
        protected string m_CustomField2;

        private string m_CustomField3;

        private string m_CustomField4;

        private string m_CustomField5;

        private string m_ComputerName;

        private string m_ComputerDomain;

        private string m_OwnerName;

        private string m_ResolvedBy;

        private Guid m_AlertId;

        private string m_LastModifiedBy;

        private string m_TicketId;

        private string m_TicketStatus;

        /// <summary>
        /// The nullable backing fields let the class tell "never set" from a default value. The
        /// public getters hide that by substituting 0, DateTime.MinValue, Guid.Empty or
        /// AlertSeverity.Unknown, so code that must know whether a value arrived reads the field,
        /// as ConvertToXml does with m_Severity.
        /// </summary>
        protected int? m_RepeatCount;

        /// <summary>
        /// After a parse through ParseFromXml, this field and the other three parsed time fields
        /// always hold a value, DEFAULT_TIMESTAMP at worst, because both parse paths assign them
        /// with a ?? fallback.
        /// </summary>
        private DateTime? m_TimeRaised;

        private DateTime? m_TimeAdded;

        private DateTime? m_TimeLastModified;

        private DateTime? m_TimeStateLastModified;

        /// <summary>
        /// Unlike the other times, this one stays nullable through its property, and neither the
        /// XML parse nor ConvertToXml in this class touches it.
        /// </summary>
        private DateTime? m_TimeResolved;

        private Guid? m_RuleId;

        protected byte? m_ResolutionState;

        protected AlertSeverity? m_Severity;

        /// <summary>
        /// Starts as an empty array and is only ever replaced by a ToArray result in this class, so
        /// AlertHistory is never null here and loops over its Length work before any parse.
        /// </summary>
        protected AlertHistoryEntry[] m_AlertHistory = new AlertHistoryEntry[0];

        public abstract bool IsResolved
        {
            get;
        }

        /// <summary>
        /// Subclasses fill the fields from an external alert object. ParseFromAlertObjectCollection
        /// calls this on a freshly created instance and overwrites AlertType afterwards, so a type
        /// set here does not survive that path.
        /// </summary>
        public abstract void ParseFromAlertObject<T>(T alertObject);

        /// <summary>
        /// Reverse of ParseFromAlertObject. ConvertToAlertObjectCollection calls it once per alert,
        /// in array order.
        /// </summary>
        public abstract T ConvertToAlertObject<T>();

        public object CustomProperty
        {
            get { return m_CustomProperty; }
            set { m_CustomProperty = value; }
        }

        /// <summary>
        /// Returns the stored array itself, so changes a caller makes to its elements show up in
        /// later ConvertToXml output. The array is replaced wholesale by ParseAlertHistoryFromXml
        /// or ParseAlertHistoryFromArray.
        /// </summary>
        public AlertHistoryEntry[] AlertHistory
        {
            get { return m_AlertHistory; }
        }

        public AlertTypes AlertType
        {
            get { return m_AlertType; }
            set { m_AlertType = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string CustomField1
        {
            get { return m_CustomField1; }
            set { m_CustomField1 = value; }
        }

        public string CustomField2
        {
            get { return m_CustomField2; }
            set { m_CustomField2 = value; }
        }

        public string CustomField3
        {
            get { return m_CustomField3; }
            set { m_CustomField3 = value; }
        }

        public string CustomField4
        {
            get { return m_CustomField4; }
            set { m_CustomField4 = value; }
        }

        public string CustomField5
        {
            get { return m_CustomField5; }
            set { m_CustomField5 = value; }
        }

        public string ComputerName
        {
            get { return m_ComputerName; }
            set { m_ComputerName = value; }
        }

        public string ComputerDomain
        {
            get { return m_ComputerDomain; }
            set { m_ComputerDomain = value; }
        }

        public string OwnerName
        {
            get { return m_OwnerName; }
            set { m_OwnerName = value; }
        }

        public string ResolvedBy
        {
            get { return m_ResolvedBy; }
            set { m_ResolvedBy = value; }
        }

        /// <summary>
        /// Set early in either XML parse path, or the parse throws before any other field of that
        /// path is read.
        /// </summary>
        public Guid AlertId
        {
            get { return m_AlertId; }
            set { m_AlertId = value; }
        }

        public string LastModifiedBy
        {
            get { return m_LastModifiedBy; }
            set { m_LastModifiedBy = value; }
        }

        public string TicketId
        {
            get { return m_TicketId; }
            set { m_TicketId = value; }
        }

        public string TicketStatus
        {
            get { return m_TicketStatus; }
            set { m_TicketStatus = value; }
        }

        /// <summary>
        /// An unset count reads as 0. The setter always stores a value, so after any assignment,
        /// including 0, the backing field counts as set.
        /// </summary>
        public int RepeatCount
        {
            get
            {
                if (m_RepeatCount.HasValue)
                    return m_RepeatCount.Value;
                else
                    return 0;
            }
            set
            {
                m_RepeatCount = value; 
            }
        }

        /// <summary>
        /// Unset times read as DateTime.MinValue, while the XML parse stores DEFAULT_TIMESTAMP for
        /// absent parameters, so the two cases yield different values. The other three non-nullable
        /// time properties below follow the same rule.
        /// </summary>
        public DateTime TimeRaised
        {
            get 
            {
                if (m_TimeRaised.HasValue)
                    return m_TimeRaised.Value;
                else
                    return DateTime.MinValue;
            }
            set
            {
                m_TimeRaised = value;
            }
        }

        public DateTime TimeAdded
        {
            get 
            {
                if (m_TimeAdded.HasValue)
                    return m_TimeAdded.Value;
                else
                    return DateTime.MinValue;
            }
            set
            {
                m_TimeAdded = value;
            }
        }

        public DateTime TimeLastModified
        {
            get 
            {
                if (m_TimeLastModified.HasValue)
                    return m_TimeLastModified.Value;
                else
                    return DateTime.MinValue;
            }
            set
            {
                m_TimeLastModified = value; 
            }
        }

        public DateTime TimeStateLastModified
        {
            get 
            {
                if (m_TimeStateLastModified.HasValue)
                    return m_TimeStateLastModified.Value;
                else
                    return DateTime.MinValue;
            }
            set
            {
                m_TimeStateLastModified = value;
            }
        }

        public DateTime? TimeResolved
        {
            get { return m_TimeResolved; }
            set { m_TimeResolved = value; }
        }

        /// <summary>
        /// Unset reads as Guid.Empty. A RuleID node that is missing or not a valid Guid leaves the
        /// previous value in place during an XML parse.
        /// </summary>
        public Guid RuleId
        {
            get 
            {
                if (m_RuleId.HasValue)
                    return m_RuleId.Value;
                else
                    return Guid.Empty;
            }
            set
            {
                m_RuleId = value;
            }
        }

        /// <summary>
        /// Unset reads as 0, and ConvertToXml passes that 0 on as a real state, since it reads this
        /// property and not the field.
        /// </summary>
        public byte ResolutionState
        {
            get 
            {
                if (m_ResolutionState.HasValue)
                    return m_ResolutionState.Value;
                else
                    return 0;
            }
            set
            {
                m_ResolutionState = value;
            }
        }

        /// <summary>
        /// ConvertToXml checks m_Severity rather than this getter. An unset severity therefore
        /// writes neither the Severity parameter nor the EAEventSeverity meta item, while an
        /// explicit Unknown writes the parameter but no meta item.
        /// </summary>
        public AlertSeverity Severity
        {
            get 
            {
                if (m_Severity.HasValue)
                    return m_Severity.Value;
                else
                    return AlertSeverity.Unknown;
            }
            set
            {
                m_Severity = value;
            }
        }


        /// <summary>
        /// Entry point for inbound messages. It resets AlertType to Update first, so an instance
        /// reused across messages does not keep New from an earlier one. A field not found in the
        /// message keeps whatever value the instance already had, because each read failure is
        /// swallowed, but an unusable alert id ends the parse with an exception.
        /// </summary>
        public virtual void ParseFromXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            AlertType = AlertTypes.Update;
            XMLMessageOptions msgOptions = 0;
            try
            {
                // Enum.Parse accepts a single name, a comma-separated list of flag names, or a
                // number. If the attribute is missing or cannot be parsed, the exception is
                // swallowed and msgOptions stays 0, which leaves the alert typed as Update.
                msgOptions = (XMLMessageOptions)Enum.Parse(typeof(XMLMessageOptions), xmlMessage.GetNodeValue("mm_message/mm_header/@msg_options"));
            }
            catch (Exception) { }
            // Only the CREATEALERTTICKET flag matters here. Other option bits set alongside it are
            // ignored.
            if ((msgOptions & XMLMessageOptions.CREATEALERTTICKET) == XMLMessageOptions.CREATEALERTTICKET)
            {
                // Set before the field parse, because both parse paths pick the Description source
                // from AlertType.
                AlertType = AlertTypes.New;
            }

            // The header type picks the layout: "event" messages, compared case-insensitively,
            // carry fields as mm_event params, and any other type carries them as mm_meta items.
            // Both branches must finish before ParseAlertHistoryFromXml, whose update-comment
            // entry copies the fields they set.
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type").Equals("event", StringComparison.InvariantCultureIgnoreCase))
            {
                ParseFromEventXml(xmlMessage, strConnectorName, resolutionState);
            }
            else
            {
                ParseFromUserXml(xmlMessage, strConnectorName, resolutionState);
            }
            ParseAlertHistoryFromXml(xmlMessage);
        }

        /// <summary>
        /// Reads each field from its own XPath inside a try/catch, so a missing or malformed node
        /// leaves that field as it was and the rest still parse. ResolvedBy and OwnerName use a
        /// three-step fallback chain, each step tried only while the result is still null or empty.
        /// </summary>
        private void ParseFromEventXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            string strXPathValue = string.Empty;
            try
            {
                // The ExternalTicketID meta item is tried first, then the AlertId event param. The
                // Guid constructor throws on null, empty or malformed text, which moves on to the
                // next source, and when both fail the parse aborts with InvalidAlertException.
                AlertId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value"));
            }
            catch
            {
                try
                {
                    AlertId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"AlertId\"]/value"));
                }
                catch
                {
                    throw new InvalidAlertException("XML Event Message does not contain an Alert ID or Alert ID is invalid.");
                }
            }

            try
            {
                // A message without a Name param leaves the previous Name untouched.
                Name = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"Name\"]/value");
            }
            catch (Exception) { }

            // For a New alert the message body is the description. For an update,
            // ParseAlertHistoryFromXml treats the body as a comment, so the description comes from
            // the Description param instead.
            strXPathValue = "mm_message/mm_event/param[@name=\"Description\"]/value";
            if (AlertType == AlertTypes.New)
            {
                strXPathValue = "mm_message/mm_body";
            }
            try
            {
                Description = xmlMessage.GetNodeValue(strXPathValue);
            }
            catch (Exception) { }

            try
            {
                // ResolvedBy is taken from the EAResolvedBy meta item, then the header username,
                // then the OwnerName param. For example, a message with no EAResolvedBy item but a
                // username attribute of "ops" yields ResolvedBy "ops".
                ResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(ResolvedBy))
            {
                try
                {
                    ResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
                }
                catch (Exception) { }
            }
            // The third source is reached only if both earlier reads gave null or empty text, or
            // failed and left the field empty.
            if (string.IsNullOrEmpty(ResolvedBy))
            {
                try
                {
                    ResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"OwnerName\"]/value");
                }
                catch (Exception) { }
            }

            try
            {
                // OwnerName is filled from the same three sources in the same order as ResolvedBy,
                // so on a fresh instance the two normally come out equal.
                OwnerName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(OwnerName))
            {
                try
                {
                    OwnerName = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
                }
                catch (Exception) { }
            }
            if (string.IsNullOrEmpty(OwnerName))
            {
                try
                {
                    OwnerName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"OwnerName\"]/value");
                }
                catch (Exception) { }
            }

            try
            {
                // The five custom fields map one to one onto same-named event params; each one
                // that is missing keeps its prior value.
                CustomField1 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"CustomField1\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField2 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"CustomField2\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField3 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"CustomField3\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField4 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"CustomField4\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField5 = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"CustomField5\"]/value");
            }
            catch (Exception) { }

            try
            {
                // LastModifiedBy is always the connector name passed in, not anything read from
                // the message.
                LastModifiedBy = strConnectorName;
            }
            catch (Exception) { }

            try
            {
                // The EATicketID meta item wins; the TicketId param is consulted only when that
                // yields null or empty text.
                TicketId = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketID\"]/value");
            }
            catch (Exception) { }

            if (string.IsNullOrEmpty(TicketId))
            {
                try
                {
                    TicketId = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"TicketId\"]/value");
                }
                catch (Exception) { }
            }

            try
            {
                // Copied as raw text with no check against the MM_TICKET_STATUS constants.
                TicketStatus = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");

            }
            catch (Exception) { }

            try
            {
                // This Enum.Parse overload is case-sensitive and takes either a member name such
                // as "Warning" or a number such as "30". A number with no named member, such as
                // "15", still parses and later maps to no EA severity. Anything else leaves
                // Severity unchanged.
                Severity = (AlertSeverity)Enum.Parse(typeof(AlertSeverity), xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"Severity\"]/value"));
            }
            catch (Exception) 
            {
            }

            try
            {
                ComputerName = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ComputerName\"]/value");
            }
            catch (Exception) { }

            try
            {
                ComputerDomain = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ComputerDomain\"]/value");
            }
            catch (Exception) { }


            try
            {
                // On any failure of the integer read, RepeatCount keeps its prior value rather
                // than dropping to 0.
                RepeatCount = xmlMessage.GetNodeIntValue("mm_message/mm_event/param[@name=\"RepeatCount\"]/value");
            }
            catch (Exception) { }

            try
            {
                // An empty or malformed RuleID makes the Guid constructor throw, and the catch
                // leaves RuleId as it was.
                RuleId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"RuleID\"]/value"));
            }
            catch (Exception) { }

            // times

            XmlEventParameterCollection parameters = xmlMessage.GetEventParameters2();
            // The four times come from the parsed event parameter collection rather than from
            // XPath reads. Unlike the fields above, they are always overwritten, so a missing
            // parameter becomes DEFAULT_TIMESTAMP, not the previous value. The collection call
            // sits outside any try, so a failure there propagates to the caller.
            m_TimeAdded = parameters.GetParamDateTimeValue(EAEventParameters.TimeAdded) ?? DEFAULT_TIMESTAMP;
            m_TimeLastModified = parameters.GetParamDateTimeValue(EAEventParameters.TimeLastModified) ?? DEFAULT_TIMESTAMP;
            m_TimeRaised = parameters.GetParamDateTimeValue(EAEventParameters.TimeRaised) ?? DEFAULT_TIMESTAMP;
            m_TimeStateLastModified = parameters.GetParamDateTimeValue(EAEventParameters.TimeResolutionStateLastModified) ?? DEFAULT_TIMESTAMP;
        }

        /// <summary>
        /// Mirrors ParseFromEventXml for non-event messages, reading the same fields and fallback
        /// chains from mm_meta items instead of mm_event params.
        /// </summary>
        private void ParseFromUserXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            string strXPathValue = "";
            try
            {
                // Tries ExternalTicketID first, then the AlertId meta item. The second attempt has
                // no catch, so an absent or malformed id propagates whatever GetNodeValue or the
                // Guid constructor raised, rather than InvalidAlertException.
                AlertId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value"));
            }
            catch (Exception)
            {
                AlertId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"AlertId\"]/value"));
            }

            try
            {
                // Same field-by-field pattern as the event path: a missing item keeps the field's
                // previous value.
                Name = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"Name\"]/value");
            }
            catch (Exception) { }

            // As on the event path, a New alert takes its description from the body, and an update
            // reads it from the Description meta item.
            strXPathValue = "mm_message/mm_meta/item[@name=\"Description\"]/value";
            if (AlertType == AlertTypes.New)
            {
                strXPathValue = "mm_message/mm_body";
            }
            try
            {
                Description = xmlMessage.GetNodeValue(strXPathValue);
            }
            catch (Exception) { }

            try
            {
                // The ResolvedBy chain here ends with the OwnerName meta item instead of the event
                // param.
                ResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(ResolvedBy))
            {
                try
                {
                    ResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
                }
                catch (Exception) { }
            }
            if (string.IsNullOrEmpty(ResolvedBy))
            {
                try
                {
                    ResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"OwnerName\"]/value");
                }
                catch (Exception) { }
            }

            try
            {
                OwnerName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(OwnerName))
            {
                try
                {
                    OwnerName = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
                }
                catch (Exception) { }
            }
            if (string.IsNullOrEmpty(OwnerName))
            {
                try
                {
                    OwnerName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"OwnerName\"]/value");
                }
                catch (Exception) { }
            }

            // Custom fields come from same-named meta items.
            try
            {
                CustomField1 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"CustomField1\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField2 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"CustomField2\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField3 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"CustomField3\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField4 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"CustomField4\"]/value");
            }
            catch (Exception) { }

            try
            {
                CustomField5 = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"CustomField5\"]/value");
            }
            catch (Exception) { }

            try
            {
                // The connector name is recorded as the last modifier regardless of message
                // content.
                LastModifiedBy = strConnectorName;
            }
            catch (Exception) { }

            try
            {
                TicketId = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketID\"]/value");
            }
            catch (Exception) { }

            // The TicketId meta item is a fallback for an empty EATicketID.
            if (string.IsNullOrEmpty(TicketId))
            {
                try
                {
                    TicketId = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TicketId\"]/value");
                }
                catch (Exception) { }
            }

            try
            {
                TicketStatus = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");
            }
            catch (Exception) { }

            try
            {
                // Same Enum.Parse rules as the event path: a case-sensitive name or any number.
                Severity = (AlertSeverity)Enum.Parse(typeof(AlertSeverity), xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"Severity\"]/value"));
            }
            catch (Exception) { }

            try
            {
                ComputerName = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ComputerName\"]/value");
            }
            catch (Exception) { }

            try
            {
                ComputerDomain = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ComputerDomain\"]/value");
            }
            catch (Exception) { }


            try
            {
                // RepeatCount from the meta item; a failed read keeps the prior count.
                RepeatCount = xmlMessage.GetNodeIntValue("mm_message/mm_meta/item[@name=\"RepeatCount\"]/value");
            }
            catch (Exception) { }

            try
            {
                RuleId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"RuleID\"]/value"));
            }
            catch (Exception) { }

            // times

            XmlEventParameterCollection parameters = xmlMessage.GetEventParameters2();
            // The times are still read through the event parameter collection, the same call the
            // event path uses. A user message therefore supplies them only if that collection
            // finds them; otherwise each becomes DEFAULT_TIMESTAMP.
            m_TimeAdded = parameters.GetParamDateTimeValue(EAEventParameters.TimeAdded) ?? DEFAULT_TIMESTAMP;
            m_TimeLastModified = parameters.GetParamDateTimeValue(EAEventParameters.TimeLastModified) ?? DEFAULT_TIMESTAMP;
            m_TimeRaised = parameters.GetParamDateTimeValue(EAEventParameters.TimeRaised) ?? DEFAULT_TIMESTAMP;
            m_TimeStateLastModified = parameters.GetParamDateTimeValue(EAEventParameters.TimeResolutionStateLastModified) ?? DEFAULT_TIMESTAMP;
        }



        /// <summary>
        /// Hook that does nothing here. ParseAlertHistoryFromXml calls it on the update-comment
        /// entry after copying the alert's fields and before adding it, so an override can adjust
        /// values; ref lets it also replace the entry outright.
        /// </summary>
        public virtual void SetAlertHistoryEntryValues(ref AlertHistoryEntry historyEntry)
        { 
        }


        /// <summary>
        /// Rebuilds AlertHistory in two steps: an optional entry made from an update's body
        /// comment, then the entries carried in the message's AlertHistory value. The result
        /// replaces the previous array, so entries absent from this message are dropped. If the
        /// embedded history XML fails to load, the method returns before the assignment, and the
        /// previous array stays in place without the comment entry.
        /// </summary>
        protected void ParseAlertHistoryFromXml(CXMLMessage xmlMessage)
        {
            string strXPathValue = null;
            string strValueTemplate = null;
            

            // Collects entries in message order, comment entry first; duplicates are kept as
            // separate entries.
            List<AlertHistoryEntry> lstOfEntries = new List<AlertHistoryEntry>();


            // Check if we have an update with a comment.
            string strComment = xmlMessage.GetNodeValue("mm_message/mm_body");
            // A body counts as a comment only on updates, because for a New alert the body has
            // already become the Description. The body read above sits outside any try, so a
            // failure there propagates.
            if (AlertType == AlertTypes.Update && !string.IsNullOrEmpty(strComment))
            {
                AlertHistoryEntry entry = new AlertHistoryEntry();
                // The entry snapshots the alert's current field values, which is why ParseFromXml
                // fills them first. Context and custom fields 6 to 10 stay unset on this entry.
                entry.AlertId = AlertId;
                entry.Comment = strComment;
                entry.CustomField1 = CustomField1;
                entry.CustomField2 = CustomField2;
                entry.CustomField3 = CustomField3;
                entry.CustomField4 = CustomField4;
                entry.CustomField5 = CustomField5;
                entry.ModifiedBy = LastModifiedBy;
                entry.OwnerName = OwnerName;
                entry.ResolutionState = ResolutionState;
                entry.TicketId = TicketId;
                // Times are copied only when the backing field holds a value. When called from
                // ParseFromXml they always do, possibly as DEFAULT_TIMESTAMP, which then lands in
                // the entry too.
                if (m_TimeAdded.HasValue)
                {
                    entry.TimeAdded = TimeAdded;
                }
                if (m_TimeLastModified.HasValue)
                {
                    entry.TimeModified = TimeLastModified;
                }
                if (m_TimeStateLastModified.HasValue)
                {
                    entry.TimeResolutionStateLastModified = TimeStateLastModified;
                }
                // The hook runs last, so an override sees every copied value and can overwrite any
                // of them.
                SetAlertHistoryEntryValues(ref entry);
                lstOfEntries.Add(entry);
            }



            // Get the Alert History Collection from the incoming message.
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type").Equals("event", StringComparison.InvariantCultureIgnoreCase))
            {
                // Try to retrieve our history collection ...
                string strNodeValueHistoryCollection = null;

                try
                {
                    // The history travels as an XML fragment inside the param value. GetXml
                    // returns it as text, which is loaded into its own XmlDocument so each
                    // list_member can be read with relative XPath. A missing node leaves the
                    // string null and skips the loop.
                    strNodeValueHistoryCollection = xmlMessage.GetXml("mm_message/mm_event/param[@name=\"AlertHistory\"]/value");
                }
                catch (Exception)
                { }

                if (!string.IsNullOrEmpty(strNodeValueHistoryCollection))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.LoadXml(strNodeValueHistoryCollection);
                    }
                    catch (Exception)
                    {
                        // A malformed fragment ends the whole method here, discarding any comment
                        // entry already built.
                        return;
                    }
                    // Walks only the direct children of the fragment's root element; nested
                    // list_members are not visited.
                    foreach (XmlNode nodeChild in xmlDoc.DocumentElement.ChildNodes)
                    {
                        // we want to skip the node with the "token" attribute ...
                        if (nodeChild.Name != "list_member")
                            continue;


                        // Attributes returns null for a missing attribute, so a list_member
                        // without an action is skipped rather than failing. Only the exact
                        // lowercase value "add" is accepted.
                        XmlAttribute attrAction = nodeChild.Attributes["action"];
                        if (attrAction != null && attrAction.InnerText == "add")
                        {
                            // just handle this entry in case ist is an "added" history entry
                            // the Standard EventAggregator will just allow adding of entries into the list.
                            // so this parameter will always contain only add actions by the EventAggregator.

                            AlertHistoryEntry entry = new AlertHistoryEntry();

                            try
                            {
                                // Each path is written as an absolute template and then stripped
                                // of its absolute prefix with Replace, leaving a path relative to
                                // the current list_member. For example, the AlertHistoryId
                                // template becomes item[@name="AlertHistoryId"]/value, which
                                // SelectSingleNode evaluates against nodeChild. The {0}
                                // placeholder is never formatted; it disappears with the prefix,
                                // so the template must start with exactly that prefix or the path
                                // finds nothing.
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertHistoryId\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // A missing node makes SelectSingleNode return null and the
                                // InnerText access throw. The catch leaves that entry field at its
                                // default and moves on, so partial entries are still added.
                                entry.AlertHistoryId = new Guid(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertId\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // The entry's own AlertId is read from the member and is not
                                // forced to match this alert's id.
                                entry.AlertId = new Guid(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Comment\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.Comment = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                // Context is only filled from embedded history; the update-comment
                                // entry never sets it.
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Context\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.Context = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField1\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField1 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField2\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField2 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField3\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField3 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField4\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField4 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField5\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField5 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                // History entries carry ten custom fields while the alert itself
                                // has five, so fields 6 to 10 exist only here.
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField6\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField6 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField7\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField7 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField8\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField8 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField9\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField9 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField10\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField10 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ModifiedBy\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.ModifiedBy = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"OwnerName\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.OwnerName = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ResolutionState\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // Byte.Parse rejects anything outside 0 to 255; for example "300"
                                // throws and leaves ResolutionState at its default.
                                entry.ResolutionState = Byte.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TicketId\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TicketId = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeAdded\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // DateTime.Parse uses the current culture for ambiguous text. A
                                // value carrying Z or an offset, as the "o" format written by
                                // ConvertToXml does, is converted to local time.
                                entry.TimeAdded = DateTime.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModified\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeModified = DateTime.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModifiedOffset\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // Offsets are plain integers; non-numeric text leaves the offset
                                // at its default.
                                entry.TimeModifiedOffset = Int32.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModified\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeResolutionStateLastModified = DateTime.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModifiedOffset\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeResolutionStateLastModifiedOffset = Int32.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            // The entry is added even if every field read failed, so a list_member
                            // with no readable items still yields an entry of defaults.
                            lstOfEntries.Add(entry);
                        }
                    }
                }
            }
            else
            {

                // Try to retrieve our history collection ...
                string strNodeValueHistoryCollection = null;

                try
                {
                    // Non-event messages carry the same history fragment as the AlertHistory meta
                    // item, and the parsing below repeats the event branch with the mm_meta
                    // prefix.
                    strNodeValueHistoryCollection = xmlMessage.GetXml("mm_message/mm_meta/item[@name=\"AlertHistory\"]/value");
                }
                catch (Exception)
                { }

                if (!string.IsNullOrEmpty(strNodeValueHistoryCollection))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.LoadXml(strNodeValueHistoryCollection);
                    }
                    catch (Exception)
                    {
                        // As in the event branch, an unloadable fragment leaves the previous
                        // history untouched.
                        return;
                    }
                    foreach (XmlNode nodeChild in xmlDoc.DocumentElement.ChildNodes)
                    {
                        // we want to skip the node with the "token" attribute ...
                        if (nodeChild.Name != "list_member")
                            continue;


                        XmlAttribute attrAction = nodeChild.Attributes["action"];
                        // Same filter as the event branch: only list_members whose action is
                        // exactly "add".
                        if (attrAction != null && attrAction.InnerText == "add")
                        {
                            // just handle this entry in case ist is an "added" history entry
                            // the Standard EventAggregator will just allow adding of entries into the list.
                            // so this parameter will always contain only add actions by the EventAggregator.

                            AlertHistoryEntry entry = new AlertHistoryEntry();

                            try
                            {
                                // Same prefix stripping as the event branch, but with the mm_meta
                                // prefix. The relative path left over is identical, so both
                                // branches read the same item names.
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertHistoryId\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.AlertHistoryId = new Guid(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertId\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.AlertId = new Guid(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Comment\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.Comment = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Context\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.Context = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField1\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField1 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField2\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField2 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField3\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField3 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField4\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField4 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField5\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField5 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField6\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField6 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField7\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField7 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField8\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField8 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField9\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField9 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField10\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.CustomField10 = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ModifiedBy\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.ModifiedBy = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"OwnerName\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.OwnerName = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ResolutionState\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // Values above 255 or non-numeric text leave ResolutionState at
                                // its default.
                                entry.ResolutionState = Byte.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TicketId\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TicketId = nodeChild.SelectSingleNode(strXPathValue).InnerText;
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeAdded\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                // Culture and time-zone handling match the event branch's
                                // DateTime.Parse calls.
                                entry.TimeAdded = DateTime.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModified\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeModified = DateTime.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModifiedOffset\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeModifiedOffset = Int32.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModified\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeResolutionStateLastModified = DateTime.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }
                            try
                            {
                                strValueTemplate = "mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModifiedOffset\"]/value";
                                strXPathValue = strValueTemplate.Replace("mm_message/mm_meta/item[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/", "");
                                entry.TimeResolutionStateLastModifiedOffset = Int32.Parse(nodeChild.SelectSingleNode(strXPathValue).InnerText);
                            }
                            catch (Exception)
                            { }

                            // Added regardless of how many item reads succeeded.
                            lstOfEntries.Add(entry);
                        }
                    }
                }
           }
            // Assigned once at the end, so the previous history remains visible until the whole
            // message has been read.
            m_AlertHistory = lstOfEntries.ToArray();
        }

        /// <summary>
        /// Reads one time from an XPath chosen by AlertType: strXPathRealTimeValue when the alert
        /// type equals alertTypeForRealTimeValue, otherwise strXPathMOMTimeProperty. For example,
        /// with AlertType New and New passed in, the real-time path is read. Null or empty text
        /// yields the current UTC time, and a failed read or unparsable text yields null.
        /// </summary>
        protected DateTime? TryParseDateTime(CXMLMessage xmlMessage, string strXPathMOMTimeProperty, string strXPathRealTimeValue, AlertTypes alertTypeForRealTimeValue)
        {
            DateTime? dtm = null;
            string strXPathValue = strXPathMOMTimeProperty;
            if (this.AlertType == alertTypeForRealTimeValue)
            {
                strXPathValue = strXPathRealTimeValue;
            }
            try
            {
                string strValue = xmlMessage.GetNodeValue(strXPathValue);
                if (string.IsNullOrEmpty(strValue))
                {
                    // UtcNow carries Kind Utc, while a parsed value without an offset comes back
                    // with Kind Unspecified, so results from the two branches differ in Kind.
                    dtm = DateTime.UtcNow;
                }
                else
                {
                    dtm = DateTime.Parse(strValue);
                }
            }
            catch (Exception) { }
            return dtm;
        }


        /// <summary>
        /// Builds a new event message with subtype "inbound", stamps it with TimeLastModified
        /// (DateTime.MinValue if unset), and writes the alert into it. The id goes to the
        /// ExternalTicketID meta item and the AlertId parameter, scalar fields become event
        /// parameters, and history goes under AlertHistory list_members. The instance is only read,
        /// so it can be converted repeatedly.
        /// </summary>
        public virtual CXMLMessage ConvertToXml(string strServiceFrom, string strMonitoringToolName)
        {
            string strXPathValue = string.Empty;
            CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage(string.Empty, string.Empty, "ConnectorEvent", "NewConnectorEvent", 0L, string.Empty, string.Empty, string.Empty);
            xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
            xmlMessage.PutNode("mm_message/mm_header/@service_from", strServiceFrom);
            // The message timestamp uses the getter, so an alert without a last-modified time is
            // stamped with DateTime.MinValue.
            xmlMessage.SetTimestamp(TimeLastModified);

            xmlMessage.AddNodeRecursive("mm_message/mm_event/param[@name=\"MonitoringToolName\"]/value", strMonitoringToolName);
            // Written as a meta item so that ParseFromXml, which looks for ExternalTicketID first,
            // finds this id again.
            xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", this.AlertId.ToString());

            // Exactly one of the two type markers is set to "1": ExternalAlertTypeIsUpdated for
            // Update, ExternalAlertTypeIsNew for New.
            strXPathValue = "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value";
            if (this.AlertType == AlertTypes.Update)
            {
                strXPathValue = "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value";
            }
            xmlMessage.AddNodeRecursive(strXPathValue, "1");

            // ConvertTimesToUtcOnSetParam is turned off for this collection, so the time values
            // below are handed over exactly as the properties return them.
            var parameters = new XmlEventParameterCollection() {ConvertTimesToUtcOnSetParam = false};
            // String fields go through SetParamIfNotEmpty and value-type fields through
            // SetParamIfNotNull. The value-type getters substitute 0 or Guid.Empty for unset
            // fields, so those arrive as real values rather than null; for example, an unset
            // RepeatCount is passed as 0.
            parameters.SetParamIfNotEmpty(EAEventParameters.Description, Description);
            parameters.SetParamIfNotNull(EAEventParameters.AlertId, AlertId);
            parameters.SetParamIfNotEmpty(EAEventParameters.ComputerDomain, ComputerDomain);
            parameters.SetParamIfNotEmpty(EAEventParameters.ComputerName, ComputerName);
            parameters.SetParamIfNotEmpty(EAEventParameters.CustomField1, CustomField1);
            parameters.SetParamIfNotEmpty(EAEventParameters.CustomField2, CustomField2);
            parameters.SetParamIfNotEmpty(EAEventParameters.CustomField3, CustomField3);
            parameters.SetParamIfNotEmpty(EAEventParameters.CustomField4, CustomField4);
            parameters.SetParamIfNotEmpty(EAEventParameters.CustomField5, CustomField5);
            parameters.SetParamIfNotEmpty(EAEventParameters.LastModifiedBy, LastModifiedBy);
            parameters.SetParamIfNotEmpty(EAEventParameters.Name, Name);
            parameters.SetParamIfNotEmpty(EAEventParameters.OwnerName, OwnerName);
            parameters.SetParamIfNotNull(EAEventParameters.RepeatCount, RepeatCount);
            parameters.SetParamIfNotNull(EAEventParameters.ResolutionState, ResolutionState);
            parameters.SetParamIfNotEmpty(EAEventParameters.ResolvedBy, ResolvedBy);
            parameters.SetParamIfNotNull(EAEventParameters.RuleID, RuleId);

            // Tests the backing field, not the getter, so an alert that never had a severity
            // writes neither the parameter nor the meta item.
            if (m_Severity.HasValue)
            {
                parameters.SetParamIfNotNull(EAEventParameters.Severity, Severity);
                // The meta item holds the integer value of the mapped severity. Unknown and
                // undefined numbers map to null, so no meta item is written; for example Warning
                // (30) maps to Major and Unknown writes nothing.
                var alertSeverity = AlertOpsMgrSeverityToEASeverity(m_Severity);
                if (alertSeverity.HasValue)
                    xmlMessage.PutMetaItem("EAEventSeverity", ((int)alertSeverity.Value).ToString());
            }
            // The getters never return null here, so each time is passed as a value,
            // DateTime.MinValue when unset.
            parameters.SetParamIfHasValue<DateTime>(EAEventParameters.TimeAdded, TimeAdded, XmlEventParameterTypes.DateTime);
            parameters.SetParamIfHasValue<DateTime>(EAEventParameters.TimeLastModified, TimeLastModified, XmlEventParameterTypes.DateTime);
            parameters.SetParamIfHasValue<DateTime>(EAEventParameters.TimeRaised, TimeRaised, XmlEventParameterTypes.DateTime);
            parameters.SetParamIfHasValue<DateTime>(EAEventParameters.TimeResolutionStateLastModified, TimeStateLastModified, XmlEventParameterTypes.DateTime);
            // The parameters are written in one call after the collection is complete; the history
            // nodes below are added to the message afterwards.
            xmlMessage.PutEventParameters(parameters, true);

            // History is always written under mm_event params, however the alert was parsed. The
            // list_member id is the array index, so a null entry is skipped but its index is not
            // reused: entries [a, null, b] produce ids 0 and 2.
            for (int i = 0; i < AlertHistory.Length; i++)
            {
                AlertHistoryEntry entry = AlertHistory[i];
                if (entry != null)
                {
                    // Each entry field is written only when the entry asks for it. The Specified
                    // flags gate ids, times and offsets, the UseExisting flags (inverted) gate
                    // fields meant to keep their current value, and null checks gate Context,
                    // ConnectorId and custom fields 6 to 10.
                    if (entry.AlertHistoryIdSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertHistoryId\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.AlertHistoryId.ToString());
                    }
                    if (entry.AlertIdSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"AlertId\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.AlertId.ToString());
                    }
                    // When CommentUseExisting is false the comment is written even if it is null
                    // or empty.
                    if (!entry.CommentUseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Comment\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.Comment);
                    }
                    if (entry.ConnectorId.HasValue)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ConnectorId\"]/value", i);
                        // ConnectorId is written here, though ParseAlertHistoryFromXml does not
                        // read it back into an entry.
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.ConnectorId.ToString());
                    }
                    if (entry.Context != null)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"Context\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.Context);
                    }
                    if (!entry.CustomField1UseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField1\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField1);
                    }
                    if (!entry.CustomField2UseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField2\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField2);
                    }
                    if (!entry.CustomField3UseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField3\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField3);
                    }
                    if (!entry.CustomField4UseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField4\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField4);
                    }
                    if (!entry.CustomField5UseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField5\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField5);
                    }
                    if (entry.CustomField6 != null)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField6\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField6);
                    }
                    if (entry.CustomField7 != null)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField7\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField7);
                    }
                    if (entry.CustomField8 != null)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField8\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField8);
                    }
                    if (entry.CustomField9 != null)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField9\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField9);
                    }
                    if (entry.CustomField10 != null)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"CustomField10\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.CustomField10);
                    }
                    if (!entry.ModifiedByUseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ModifiedBy\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.ModifiedBy);
                    }
                    if (!entry.OwnerNameUseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"OwnerName\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.OwnerName);
                    }
                    if (!entry.ResolutionStateUseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"ResolutionState\"]/value", i);
                        // The byte is written as decimal text, which Byte.Parse on the inbound
                        // side reads back.
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.ResolutionState.ToString());
                    }
                    if (!entry.TicketIdUseExisting)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TicketId\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.TicketId);
                    }
                    if (entry.TimeAddedSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeAdded\"]/value", i);
                        // The "o" round-trip format keeps full precision and the Kind marker, and
                        // DateTime.Parse on the inbound side accepts it.
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.TimeAdded.ToString("o"));
                    }
                    if (entry.TimeModifiedSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModified\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.TimeModified.ToString("o"));
                    }
                    if (entry.TimeModifiedOffsetSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeModifiedOffset\"]/value", i);
                        // Offsets are written as plain decimal integers, matching Int32.Parse on
                        // the inbound side.
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.TimeModifiedOffset.ToString());
                    }
                    if (entry.TimeResolutionStateLastModifiedSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModified\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.TimeResolutionStateLastModified.ToString("o"));
                    }
                    if (entry.TimeResolutionStateLastModifiedOffsetSpecified)
                    {
                        strXPathValue = string.Format("mm_message/mm_event/param[@name=\"AlertHistory\"]/list_member[@id=\"{0}\"]/item[@name=\"TimeResolutionStateLastModifiedOffset\"]/value", i);
                        xmlMessage.AddNodeRecursive(strXPathValue, entry.TimeResolutionStateLastModifiedOffset.ToString());
                    }
                }
            }

            // The returned message is new on every call; nothing is cached on the instance.
            return xmlMessage;
        }

        /// <summary>
        /// Copies each element of a foreign array into a new AlertHistoryEntry by matching
        /// properties, replacing AlertHistory. The property list comes from the array's element
        /// type, so properties declared only on subclasses of that type are not copied; an object[]
        /// array, for example, matches no properties, and each element becomes an entry of
        /// defaults.
        /// </summary>
        public virtual void ParseAlertHistoryFromArray(Array arrayAlertHistoryCollection)
        {
            List<AlertHistoryEntry> lstOfEntries = new List<AlertHistoryEntry>();

            Type typeAlertHistoryCollection = arrayAlertHistoryCollection.GetType().GetElementType();

            foreach (var appHistory in arrayAlertHistoryCollection)
            {
                AlertHistoryEntry entry = new AlertHistoryEntry();

                // Both property lists are the same for every element; they are looked up inside
                // the loop each time.
                PropertyInfo[] propertiesTypeAlertHistoryCollection = typeof(AlertHistoryEntry).GetProperties();
                PropertyInfo[] propertiesTypeEntry = typeAlertHistoryCollection.GetProperties();

                // Across this class the calls pass source properties, target properties, source
                // object and target object, followed by the name matcher and the value converter.
                ReflectionHelper.SetProperties<AlertHistoryEntry, Object>(
                    propertiesTypeEntry,
                    propertiesTypeAlertHistoryCollection,
                    appHistory,
                    entry,
                    new ReflectionHelper.IsPropertyMatchHandler(IsAlertPropertyMatch),
                    new ReflectionHelper.TypeConverterHandler(ConvertAlertPropertyType));

                lstOfEntries.Add(entry);
            }
            // Replaces any previous history, including entries from an earlier XML parse.
            m_AlertHistory = lstOfEntries.ToArray();
        }

    
        /// <summary>
        /// Creates one T per input object and fills it through the subclass's ParseFromAlertObject.
        /// Activator.CreateInstance needs a public parameterless constructor on T, and foreach over
        /// a null input array throws NullReferenceException. Output order follows input order.
        /// </summary>
        public static T[] ParseFromAlertObjectCollection<T, U>(U[] arrayAlertObjectCollection, AlertTypes alertType) where T : AlertOpsMgr
        {
            List<T> lstOfAlerts = new List<T>();

            foreach (var alert in arrayAlertObjectCollection)
            {
                T alertEntry = (T)Activator.CreateInstance(typeof(T));

                alertEntry.ParseFromAlertObject(alert);
                // Assigned after parsing so that the caller's choice of New or Update wins over
                // anything ParseFromAlertObject set.
                alertEntry.AlertType = alertType;
   
                lstOfAlerts.Add(alertEntry);
            }
            return lstOfAlerts.ToArray();
        }

        /// <summary>
        /// Creates a T per history entry, in order, and copies matching properties from the entry.
        /// T needs a public parameterless constructor, and properties without a name match are left
        /// at the defaults of that constructor.
        /// </summary>
        public virtual T[] ConvertAlertHistoryToArray<T>()
        {
            List<T> lstOfAlertHistoryEntries = new List<T>();

            foreach (var alertHistoryEntry in AlertHistory)
            {
                T alerthistory = (T)Activator.CreateInstance(typeof(T));

                // retrieve the properties of our types
                PropertyInfo[] propertiesTypeAlertHistoryCollection = typeof(AlertHistoryEntry).GetProperties();
                PropertyInfo[] propertiesTypeEntry = typeof(T).GetProperties();

                ReflectionHelper.SetProperties<T, AlertHistoryEntry>(
                    propertiesTypeAlertHistoryCollection,
                    propertiesTypeEntry,
                    alertHistoryEntry,
                    alerthistory,
                    new ReflectionHelper.IsPropertyMatchHandler(IsAlertPropertyMatch),
                    new ReflectionHelper.TypeConverterHandler(ConvertAlertPropertyType));

                lstOfAlertHistoryEntries.Add(alerthistory);
            }
            return lstOfAlertHistoryEntries.ToArray();
        }

        /// <summary>
        /// Untyped variant for when the target element type is only known at run time. It returns
        /// an Array of that type as object, so a caller can cast it to the exact array type an
        /// alert object expects.
        /// </summary>
        protected object ConvertAlertHistoryToArray(Type typeAlertHistoryEntry)
        {
            var objAlertHistoryCollection = Array.CreateInstance(typeAlertHistoryEntry, AlertHistory.Length);
            for (int i = 0; i < AlertHistory.Length; i++)
            {
                // Each slot is filled with a new instance before copying, because the copy reads
                // its target back out of the array.
                objAlertHistoryCollection.SetValue(Activator.CreateInstance(typeAlertHistoryEntry), i);

                // retrieve the properties of our types
                PropertyInfo[] propertiesTypeAlertHistoryCollection = typeof(AlertHistoryEntry).GetProperties();
                PropertyInfo[] propertiesTypeEntry = typeAlertHistoryEntry.GetProperties();

                ReflectionHelper.SetProperties<object, AlertHistoryEntry>(
                    propertiesTypeAlertHistoryCollection,
                    propertiesTypeEntry,
                    AlertHistory[i],
                    objAlertHistoryCollection.GetValue(i),
                    new ReflectionHelper.IsPropertyMatchHandler(IsAlertPropertyMatch),
                    new ReflectionHelper.TypeConverterHandler(ConvertAlertPropertyType));
            }
            return objAlertHistoryCollection;
        }

        /// <summary>
        /// Converts each alert through its subclass's ConvertToAlertObject, keeping input order.
        /// </summary>
        public static T[] ConvertToAlertObjectCollection<T, U>(U[] arrayAlertObjectCollection) where U : AlertOpsMgr
        {
            List<T> lstOfAlertObjectCollection = new List<T>();

            foreach (var alert in arrayAlertObjectCollection)
            {
                T alertObject = alert.ConvertToAlertObject<T>();

                lstOfAlertObjectCollection.Add(alertObject);
            }
            return lstOfAlertObjectCollection.ToArray();
        }

        /// <summary>
        /// Folds the nine AlertSeverity values into three EA levels. A null result means "no EA
        /// level", which ConvertToXml uses to skip the EAEventSeverity meta item.
        /// </summary>
        private AlertSeverities? AlertOpsMgrSeverityToEASeverity(AlertSeverity? sev)
        {
            if (sev == null)
                return null;
            var severity = sev.Value;
            switch (severity)
            {
                case AlertSeverity.Error:
                case AlertSeverity.CriticalError:
                    return AlertSeverities.Critical;
                case AlertSeverity.Warning:
                case AlertSeverity.SecurityIssue:
                case AlertSeverity.ServiceUnavailable:
                    return AlertSeverities.Major;
                case AlertSeverity.Success:
                case AlertSeverity.Information:
                case AlertSeverity.MatchMonitorHealth:
                    return AlertSeverities.Low;
                // A number that parsed into AlertSeverity without a named member also falls
                // through to default and gets no EA level.
                case AlertSeverity.Unknown:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keys used in the event parameter collection. The string value, not the constant's name,
        /// is what appears in the message: LastModifiedBy is written under "ModifiedBy", and every
        /// key here is written exactly as spelled in its value. Changing a value therefore changes
        /// the key that readers of the message must look for, including the time lookups in both
        /// parse paths.
        /// </summary>
        public class EAEventParameters
        {
            public const string AlertId = "AlertId";
            public const string ComputerDomain = "ComputerDomain";
            public const string ComputerName = "ComputerName";
            public const string CustomField1 = "CustomField1";
            public const string CustomField2 = "CustomField2";
            public const string CustomField3 = "CustomField3";
            public const string CustomField4 = "CustomField4";
            public const string CustomField5 = "CustomField5";
            public const string Description = "Description";
            public const string LastModifiedBy = "ModifiedBy";
            public const string Name = "Name";
            public const string OwnerName = "OwnerName";
            public const string RepeatCount = "RepeatCount";
            public const string ResolutionState = "ReolutionState";
            public const string ResolvedBy = "ResolvedBy";
            public const string RuleID = "RuleID";
            public const string Severity = "Severity";
            public const string TimeAdded = "TimeAdded";
            public const string TimeLastMaintenanceModeModified = "TimeLastMaintenanceModeModified";
            public const string TimeLastModified = "TimeLastModified";
            public const string TimeLastModifiedByNonConnector = "TimeLastModifiedByNonConnector";
            public const string TimeOfFirstEvent = "TimeOfFirstEvent";
            public const string TimeOfLastEvent = "TimeOfLastEvent";
            public const string TimeRaised = "TimeRaised";
            public const string TimeResolutionStateLastModified = "TimeResolutionStateLastModified";
        }

        /// <summary>
        /// Name comparison is case-insensitive under the current culture. Pairs whose names differ
        /// match only through the AlertPropertyMatchMap singleton, whose pairs are defined by that
        /// type.
        /// </summary>
        protected bool IsAlertPropertyMatch(PropertyInfo p1, PropertyInfo p2)
        {
            // Basic test, Property Names are identical?
            if (p1.Name.Equals(p2.Name, StringComparison.CurrentCultureIgnoreCase))
                return true;

            // Special Treament for specific AlertProperty Names.
            if (AlertPropertyMatchMap.GetInstance().IsPropertyMatch(p1.Name, p2.Name))
                return true;

            // No match means ReflectionHelper gets false for this pair of properties.
            return false;
        }

        /// <summary>
        /// Converter handed to ReflectionHelper.SetProperties. It checks a fixed set of type pairs
        /// in order, returns null for a null source, and throws NotImplementedException for any
        /// other pair; int to string, for example, throws.
        /// </summary>
        protected object ConvertAlertPropertyType(object sourceObject, Type targetType)
        {
            // Basic Checks.
            if (sourceObject == null)
                return null;

            // Basic Type Conversions.
            if (sourceObject.GetType() == typeof(Boolean) && targetType == typeof(Boolean))
                return sourceObject;

            // Guid to string uses the default hyphenated format.
            if (sourceObject.GetType() == typeof(Guid) && targetType == typeof(String))
                return sourceObject.ToString();

            // The Guid constructor throws FormatException on malformed text, and that exception
            // propagates out of the converter.
            if (sourceObject.GetType() == typeof(String) && targetType == typeof(Guid))
                return new Guid(sourceObject as String);

            // Wraps the source array without copying it, so later changes to the array show
            // through the collection.
            if (sourceObject.GetType() == typeof(String[]) && targetType == typeof(ReadOnlyCollection<String>))
                return new ReadOnlyCollection<String>(sourceObject as String[]);

            // Copies into a new string array, so the result is independent of the collection.
            if (sourceObject.GetType() == typeof(ReadOnlyCollection<String>) && targetType == typeof(String[]))
                return (sourceObject as ReadOnlyCollection<String>).ToList().ToArray();

            // A boxed DateTime can be assigned directly to a DateTime? property, so it passes
            // through unchanged.
            if (sourceObject.GetType() == typeof(DateTime) && targetType == typeof(Nullable<DateTime>))
                return sourceObject;

            if (sourceObject.GetType() == typeof(Nullable<DateTime>) && targetType == typeof(DateTime))
            {
                DateTime? dtm = ((Nullable<DateTime>)sourceObject);
                if (dtm.HasValue)
                    return dtm.Value;
                else
                    return DateTime.MinValue;
            }

            if (sourceObject.GetType() == typeof(Guid) && targetType == typeof(Nullable<Guid>))
                return sourceObject;

            if (sourceObject.GetType() == typeof(Nullable<Guid>) && targetType == typeof(Guid))
            {
                Guid? guid = (sourceObject as Nullable<Guid>);
                if (guid.HasValue)
                    return guid.Value;
                else
                    return Guid.Empty;
            }

            if (sourceObject.GetType() == typeof(Boolean) && targetType == typeof(Nullable<Boolean>))
                return sourceObject;

            if (sourceObject.GetType() == typeof(Nullable<Boolean>) && targetType == typeof(Boolean))
            {
                Boolean? boolValue = (sourceObject as Nullable<Boolean>);
                if (boolValue.HasValue)
                    return boolValue.Value;
                else
                    return false;
            }

            // Enum-to-enum conversion goes through the name. For example, AlertSeverity.Warning
            // converts only if the target enum has a Warning member, and an undefined source
            // value's ToString is a number, which Enum.Parse then accepts as a number.
            if (sourceObject.GetType().IsEnum && targetType.IsEnum)
                return Enum.Parse(targetType, sourceObject.ToString());

            if (sourceObject.GetType().IsEnum && targetType == typeof(String))
                return sourceObject.ToString();

            // Case-sensitive name or numeric text; anything else makes Enum.Parse throw out of the
            // converter.
            if (sourceObject.GetType() == typeof(String) && targetType.IsEnum)
                return Enum.Parse(targetType, sourceObject.ToString());

            // Reached for every type pair not handled above.
            throw new NotImplementedException("The passed object cannot be converted into the desired type.");
        }

        /// <summary>
        /// Linear scan that returns the first alert whose id equals alertId, or null if none does.
        /// Duplicate ids resolve to the earliest one.
        /// </summary>
        public static T GetAlertById<T>(T[] arrayAlerts, Guid alertId) where T : AlertOpsMgr
        {
            foreach (T alert in arrayAlerts)
            {
                if (alert.AlertId == alertId)
                    return alert;
            }
            return null;
        }

        /// <summary>
        /// Keeps input order and duplicates; the cast always holds because of the type constraint.
        /// </summary>
        public static Guid[] ConvertToGuidArray<T>(T[] arrayAlerts) where T : AlertOpsMgr
        {
            List<Guid> lstOfGuids = new List<Guid>();

            foreach (T app in arrayAlerts)
            {
                AlertOpsMgr a = (AlertOpsMgr)app;
                lstOfGuids.Add(a.AlertId);
            }

            return lstOfGuids.ToArray();
        }

        /// <summary>
        /// New is member 0, so a fresh instance starts as New until a parse or caller changes it.
        /// </summary>
        public enum AlertTypes
        { 
            New,
            Update
        }

        /// <summary>
        /// These numbers are what Enum.Parse accepts as numeric input in the XML parse. Unknown is
        /// 0 and is therefore default(AlertSeverity), although MatchMonitorHealth is declared first
        /// with the value 5.
        /// </summary>
        public enum AlertSeverity
        { 
            MatchMonitorHealth = 5,
            Unknown = 0,
            Success = 10,
            Information = 20,
            Warning = 30,
            Error = 40,
            CriticalError = 50,
            SecurityIssue = 60,
            ServiceUnavailable = 70
        }
    }
}
