/*
 * Holds the extra fields of an operations-manager alert and moves them between three forms: an
 * mm_message XML document, an arbitrary alert object read by reflection, and its own properties.
 * ParseFromXml picks the event path or the user/service path from the header type, fills the
 * nullable fields from event params or meta items, maps a ticket status to resolution and problem
 * states, and then calls the base parser. ConvertToXml works the other way, starting from the base
 * output and writing only the fields that hold a value. Most fields are nullable so that "not set"
 * can be told apart from a default, and the Specified and UseExisting flags read and clear that
 * state.
 */
using System;
using System.Data;
using Evtaria.Xml;

namespace Evtaria.Modules.MOMConnector.Alerts
{
    /// <summary>
    /// Several members used below are not declared in this class and are inherited:
    /// ResolutionState, AlertType, TimeResolved, CustomField1 to CustomField5, the
    /// m_ResolutionState, m_RepeatCount, m_Severity and m_CustomField2 fields, and the
    /// MM_TICKET_STATUS constants.
    /// </summary>
    public class AlertOpsMgr2005 : Evtaria.Modules.MOMConnector.Alerts.AlertOpsMgr
    {

        /// <summary>
        /// The numeric values matter because the parsers use Enum.Parse, which accepts either a
        /// name or a number, so both "2" and "Active" give Active.
        /// </summary>
        public enum ProblemStates
        {
            Investigate = 0,
            Inactive = 1,
            Active = 2,
        }

        /// <summary>
        /// Resolution state codes are bytes. NEW (0) is also the value that ParseResolutionState
        /// stores for an unrecognised ticket status, and IsResolved tests only for RESOLVED (255).
        /// </summary>
        public const byte RESOLUTION_STATE_NEW = 0;
        public const byte RESOLUTION_STATE_ACKNOWLEDGED = 85;
        public const byte RESOLUTION_STATE_LEVEL1 = 170;
        public const byte RESOLUTION_STATE_LEVEL2 = 180;
        public const byte RESOLUTION_STATE_LEVEL3 = 190;
        public const byte RESOLUTION_STATE_LEVEL4 = 200;
        public const byte RESOLUTION_STATE_RESOLVED = 255;

        #region Member

        /// <summary>
        /// Plain Guid, not nullable, so it has no Specified flag and starts as Guid.Empty. It is
        /// read only by GetAckIdArray.
        /// </summary>
        private Guid m_AckId;
        private string m_Component;
        private string m_ComponentInstance;
        /// <summary>
        /// In these nullable fields, null means "not set". The getters turn null into Guid.Empty,
        /// DateTime.MinValue or Active, and ConvertToXml skips null fields entirely.
        /// </summary>
        private Guid? m_ComputerId;
        private ProblemStates? m_ProblemState;
        private string m_ServerRole;
        private string m_ServerRoleInstance;
        private string m_Source;
        private DateTime? m_TimeOfFirstEvent;
        private DateTime? m_TimeOfLastEvent;
        private string m_Url;

        /// <summary>
        /// These three are filled by the parsers. ConvertToXml writes RuleGroupId and RelatedId
        /// back out but does not write TimeSnapshot.
        /// </summary>
        private Guid? m_RuleGroupId;
        private Guid? m_RelatedId;
        private DateTime? m_TimeSnapshot;

        #endregion

        public Guid AckId
        {
            get
            {
                return this.m_AckId;
            }
            set
            {
                this.m_AckId = value;
            }
        }
        public string Component
        {
            get
            {
                return this.m_Component;
            }
            set
            {
                this.m_Component = value;
            }
        }
        public string ComponentInstance
        {
            get
            {
                return this.m_ComponentInstance;
            }
            set
            {
                this.m_ComponentInstance = value;
            }
        }
        /// <summary>
        /// Returns Guid.Empty when unset. Assigning any value, even Guid.Empty, makes
        /// ComputerIdSpecified true.
        /// </summary>
        public Guid ComputerId
        {
            get
            {
                if (m_ComputerId.HasValue)
                    return this.m_ComputerId.Value;
                return Guid.Empty;
            }
            set
            {
                this.m_ComputerId = value;
            }
        }

        /// <summary>
        /// Setting true does nothing because there is no value to mark as present; only false
        /// changes state, by clearing the stored id.
        /// </summary>
        public bool ComputerIdSpecified
        {
            get
            {
                return this.m_ComputerId.HasValue;
            }
            set
            {
                if (!value)
                    this.m_ComputerId = null;
            }
        }
        /// <summary>
        /// Reads as Active when unset, so a caller cannot tell "unset" from a real Active by this
        /// getter alone; check ProblemStateSpecified or ProblemStateUseExisting.
        /// </summary>
        public ProblemStates ProblemState
        {
            get
            {
                if (this.m_ProblemState.HasValue)
                    return this.m_ProblemState.Value;
                return ProblemStates.Active;
            }
            set
            {
                this.m_ProblemState = value;
            }
        }

        /// <summary>
        /// Exact inverse of ProblemStateSpecified over the same field. Setting true clears the
        /// value; setting false is ignored.
        /// </summary>
        public bool ProblemStateUseExisting
        {
            get
            {
                return !this.m_ProblemState.HasValue;
            }
            set
            {
                if (value)
                    this.m_ProblemState = null;
            }
        }

        public bool ProblemStateSpecified
        {
            get
            {
                return this.m_ProblemState.HasValue;
            }
            set
            {
                if (!value)
                    this.m_ProblemState = null;
            }
        }
        public string ServerRole
        {
            get
            {
                return this.m_ServerRole;
            }
            set
            {
                this.m_ServerRole = value;
            }
        }
        public string ServerRoleInstance
        {
            get
            {
                return this.m_ServerRoleInstance;
            }
            set
            {
                this.m_ServerRoleInstance = value;
            }
        }
        public string Source
        {
            get
            {
                return this.m_Source;
            }
            set
            {
                this.m_Source = value;
            }
        }
        /// <summary>
        /// DateTime.MinValue stands for unset; TimeOfFirstEventUseExisting shows whether a real
        /// value is held.
        /// </summary>
        public DateTime TimeOfFirstEvent
        {
            get
            {
                if (this.m_TimeOfFirstEvent.HasValue)
                    return this.m_TimeOfFirstEvent.Value;
                return DateTime.MinValue;
            }
            set
            {
                this.m_TimeOfFirstEvent = value;
            }
        }

        /// <summary>
        /// True while no first-event time is stored. Setting true discards a parsed or assigned
        /// time, while setting false cannot invent one.
        /// </summary>
        public bool TimeOfFirstEventUseExisting
        {
            get
            {
                return !this.m_TimeOfFirstEvent.HasValue;
            }
            set
            {
                if (value)
                    this.m_TimeOfFirstEvent = null;
            }
        }
        public DateTime TimeOfLastEvent
        {
            get
            {
                if (this.m_TimeOfLastEvent.HasValue)
                    return this.m_TimeOfLastEvent.Value;
                return DateTime.MinValue;
            }
            set
            {
                this.m_TimeOfLastEvent = value;
            }
        }

        /// <summary>
        /// Same rule as the first-event flag, applied to the last-event time.
        /// </summary>
        public bool TimeOfLastEventUseExisting
        {
            get
            {
                return !this.m_TimeOfLastEvent.HasValue;
            }
            set
            {
                if (value)
                    this.m_TimeOfLastEvent = null;
            }
        }
        public string Url
        {
            get
            {
                return this.m_Url;
            }
            set
            {
                this.m_Url = value;
            }
        }

        /// <summary>
        /// Guid.Empty when unset. Both parsers can fill it from a RuleGroupID item, and a malformed
        /// id leaves the previous value.
        /// </summary>
        public Guid RuleGroupId
        {
            get
            {
                if (m_RuleGroupId.HasValue)
                    return this.m_RuleGroupId.Value;
                return Guid.Empty;
            }
            set
            {
                this.m_RuleGroupId = value;
            }
        }

        public bool RuleGroupIdSpecified
        {
            get
            {
                return this.m_RuleGroupId.HasValue;
            }
            set
            {
                if (!value)
                    this.m_RuleGroupId = null;
            }
        }


        /// <summary>
        /// Guid.Empty when unset. Filled from a RelatedID item; ConvertToXml writes it only when
        /// set.
        /// </summary>
        public Guid RelatedId
        {
            get
            {
                if (m_RelatedId.HasValue)
                    return this.m_RelatedId.Value;
                return Guid.Empty;
            }
            set
            {
                this.m_RelatedId = value;
            }
        }

        public bool RelatedIdSpecified
        {
            get
            {
                return this.m_RelatedId.HasValue;
            }
            set
            {
                if (!value)
                    this.m_RelatedId = null;
            }
        }


        /// <summary>
        /// DateTime.MinValue when unset. It is parsed from XML but never written back by
        /// ConvertToXml.
        /// </summary>
        public DateTime TimeSnapshot
        {
            get
            {
                if (this.m_TimeSnapshot.HasValue)
                    return this.m_TimeSnapshot.Value;
                return DateTime.MinValue;
            }
            set
            {
                this.m_TimeSnapshot = value;
            }
        }

        public bool TimeSnapshotSpecified
        {
            get
            {
                return this.m_TimeSnapshot.HasValue;
            }
            set
            {
                if (!value)
                    this.m_TimeSnapshot = null;
            }
        }

        /// <summary>
        /// Applies the same nullable "specified" pattern to the inherited repeat count.
        /// </summary>
        public bool RepeatCountSpecified
        {
            get
            {
                return this.m_RepeatCount.HasValue;
            }
            set
            {
                if(!value)
                    this.m_RepeatCount = null;
            }
        }

        /// <summary>
        /// A null string counts as "keep existing", while an empty string counts as a value, so ""
        /// makes this false. The same holds for each string-based UseExisting flag below.
        /// </summary>
        public bool CustomField1UseExisting
        {
            get
            {
                if (this.CustomField1 == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.CustomField1 = null;
            }
        }

        public bool CustomField2UseExisting
        {
            get
            {
                if (this.CustomField2 == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.CustomField2 = null;
            }
        }

        public bool CustomField3UseExisting
        {
            get
            {
                if (this.CustomField3 == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.CustomField3 = null;
            }
        }

        public bool CustomField4UseExisting
        {
            get
            {
                if (this.CustomField4 == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.CustomField4 = null;
            }
        }

        public bool CustomField5UseExisting
        {
            get
            {
                if (this.CustomField5 == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.CustomField5 = null;
            }
        }

        /// <summary>
        /// Null LastModifiedBy means "keep existing". Setting true nulls it, and setting false
        /// leaves it unchanged.
        /// </summary>
        public bool LastModifiedByUseExisting
        {
            get
            {
                if (this.LastModifiedBy == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.LastModifiedBy = null;
            }
        }

        public bool OwnerNameUseExisting
        {
            get
            {
                if (this.OwnerName == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.OwnerName = null;
            }
        }

        /// <summary>
        /// Inverse of RepeatCountSpecified over the same inherited field. Setting true clears it.
        /// </summary>
        public bool RepeatCountUseExisting
        {
            get
            {
                if (!this.m_RepeatCount.HasValue)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.m_RepeatCount = null;
            }
        }

        /// <summary>
        /// True when the inherited resolution state is unset. Setting true clears it, so a later
        /// parse or assignment must supply a new value.
        /// </summary>
        public bool ResolutionStateUseExisting
        {
            get
            {
                if (!this.m_ResolutionState.HasValue)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.m_ResolutionState = null;
            }
        }

        /// <summary>
        /// Works on the inherited nullable severity in the same way as the other value-type flags.
        /// </summary>
        public bool SeverityUseExisting
        {
            get
            {
                if (!this.m_Severity.HasValue)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.m_Severity = null;
            }
        }

        /// <summary>
        /// A null TicketId means "keep existing". Setting this flag to true clears the id.
        /// </summary>
        public bool TicketIdUseExisting
        {
            get
            {
                if (this.TicketId == null)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    this.TicketId = null;
            }
        }
        /// <summary>
        /// Only the exact value 255 counts; for example, LEVEL4 (200) and ACKNOWLEDGED (85) both
        /// give false.
        /// </summary>
        public override bool IsResolved
        {
            get
            {
                if (ResolutionState == RESOLUTION_STATE_RESOLVED) return true;
                return false;
            }
        }
    
        /// <summary>
        /// Fills this class's fields first and base fields second. Any inherited value read during
        /// the first step, such as AlertType, reflects the object's state before base.ParseFromXml
        /// runs for this message.
        /// </summary>
        public override void ParseFromXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            // The comparison ignores case, so "Event" and "EVENT" also take the event path; any
            // other header type takes the meta-item path.
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type").Equals("event", StringComparison.InvariantCultureIgnoreCase))
                ParseFromEventXml(xmlMessage, strConnectorName, resolutionState);
            else //user and servicemessage
                ParseFromUserXml(xmlMessage, strConnectorName, resolutionState);
            
            base.ParseFromXml(xmlMessage, strConnectorName, resolutionState);
        }

        /// <summary>
        /// Reads fields from mm_event param nodes. Each read has its own try block, so a missing or
        /// unparsable value only leaves that one field as it was and never stops the rest of the
        /// parse.
        /// </summary>
        private void ParseFromEventXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            try
            {
                // A present EATicketStatus item switches to status mapping, where the caller's
                // resolutionState is used only for the open and scheduled statuses.
                string strTicketStatus = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");//EA-message
                if (strTicketStatus != null)
                {
                    ParseResolutionState(strTicketStatus, resolutionState);
                    // Runs after ParseResolutionState so that it sees the new state; for example,
                    // a closed status stores 255, which this call turns into Inactive.
                    ParseProblemState(this.ResolutionState);
                }
                else //OM-message
                {
                    try
                    {
                        // The param is looked up by the exact name ReolutionState. A missing
                        // value, a non-number, or a number above 255 such as "300"
                        // (OverflowException) makes Byte.Parse throw, which leaves
                        // m_ResolutionState unchanged.
                        this.m_ResolutionState = Byte.Parse(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ReolutionState\"]/value"));
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        // Accepts "Inactive" or "1" alike. A missing or unknown name throws and
                        // leaves the previous problem state.
                        this.m_ProblemState = (ProblemStates)Enum.Parse(typeof(ProblemStates), xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ProblemState\"]/value"));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // Source comes from the message when present.
                this.m_Source = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"Source\"]/value");
            }
            catch (Exception)
            {
            }
            // The connector name is used when Source is still null after the read. If the read
            // threw, the previous value stays, and the fallback applies only if that value was
            // null.
            if (this.m_Source == null)
                this.m_Source = strConnectorName;

            try
            {
                this.m_Component = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"Component\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                // ComponentInstance is read twice from the same node; the second read sees the
                // same node, so it ends with the same result.
                this.m_ComponentInstance = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ComponentInstance\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ComponentInstance = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ComponentInstance\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                // new Guid throws on a null or malformed string, which keeps any previous
                // RelatedId.
                this.m_RelatedId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"RelatedID\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_RuleGroupId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"RuleGroupID\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ServerRole = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ServerRole\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ServerRoleInstance = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"ServerRoleInstance\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                // DateTime.Parse without a culture argument uses the current culture. Values
                // written by ConvertToXml in the round-trip "o" format parse back.
                this.m_TimeOfFirstEvent = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"TimeOfFirstEvent\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_TimeOfLastEvent = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"TimeOfLastEvent\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_TimeSnapshot = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"TimeSnapshot\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                // Takes the TimeResolved item inside the AlertHistory list. If that read or parse
                // fails and the state is 255, the current UTC time is used instead; otherwise
                // TimeResolved is left as it was.
                this.TimeResolved = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"AlertHistory\"]/value/list_member/item[@name=\"TimeResolved\"]/value"));
            }
            catch (Exception)
            {
                if (ResolutionState == RESOLUTION_STATE_RESOLVED)
                {
                    this.TimeResolved = DateTime.UtcNow;
                }
                    
            }

            // Only update alerts record the header username, and it goes into CustomField2; other
            // alert types leave CustomField2 untouched here.
            if (AlertType == AlertOpsMgr.AlertTypes.Update)
            {
                try
                {
                    this.m_CustomField2 = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Mirrors ParseFromEventXml step for step, but reads every field from mm_meta items
        /// instead of mm_event params, with the same per-field failure handling.
        /// </summary>
        private void ParseFromUserXml(CXMLMessage xmlMessage, string strConnectorName, byte resolutionState)
        {
            try
            {
                string strTicketStatus = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");//EA-message
                if (strTicketStatus != null)
                {
                    ParseResolutionState(strTicketStatus, resolutionState);
                    ParseProblemState(this.ResolutionState);
                }
                else //OM-message
                {
                    try
                    {
                        // The meta item is also named ReolutionState and follows the same
                        // parse-or-keep rule as the event path.
                        this.m_ResolutionState = Byte.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ReolutionState\"]/value"));
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        this.m_ProblemState = (ProblemStates)Enum.Parse(typeof(ProblemStates), xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ProblemState\"]/value"));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                this.m_Source = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"Source\"]/value");
            }
            catch (Exception)
            {
            }
            // Falls back to the connector name when no Source has been found.
            if (this.m_Source == null)
                this.m_Source = strConnectorName;

            try
            {
                this.m_Component = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"Component\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ComponentInstance = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ComponentInstance\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ComponentInstance = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ComponentInstance\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_RelatedId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"RelatedID\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_RuleGroupId = new Guid(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"RuleGroupID\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ServerRole = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ServerRole\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_ServerRoleInstance = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"ServerRoleInstance\"]/value");
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_TimeOfFirstEvent = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TimeOfFirstEvent\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_TimeOfLastEvent = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TimeOfLastEvent\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                this.m_TimeSnapshot = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"TimeSnapshot\"]/value"));
            }
            catch (Exception)
            {
            }
            try
            {
                // Uses the same AlertHistory lookup as the event path, with the same UTC fallback
                // for alerts at state 255.
                this.TimeResolved = DateTime.Parse(xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"AlertHistory\"]/value/list_member/item[@name=\"TimeResolved\"]/value"));
            }
            catch (Exception)
            {
                if (ResolutionState == RESOLUTION_STATE_RESOLVED)
                {
                    this.TimeResolved = DateTime.UtcNow;
                }

            }

            if (AlertType == AlertOpsMgr.AlertTypes.Update)
            {
                try
                {
                    // Update alerts copy the header username into CustomField2, just as on the
                    // event path.
                    this.m_CustomField2 = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Maps a ticket status to a resolution byte. ACCEPED gives 85, CLOSED gives 255, and
        /// SHEDULED and OPEN keep the caller's value (OPEN with 170 stores 170). Any other status
        /// falls through and stores 0.
        /// </summary>
        private void ParseResolutionState(string strTicketStatus, byte resolutionState)
        {
            byte iResolutionState = 0;
            switch (strTicketStatus)
            {
                case MM_TICKET_STATUS_ACCEPED:
                    iResolutionState = RESOLUTION_STATE_ACKNOWLEDGED;
                    break;
                case MM_TICKET_STATUS_SHEDULED:
                    iResolutionState = resolutionState;
                    break;
                case MM_TICKET_STATUS_OPEN:
                    iResolutionState = resolutionState;
                    break;
                case MM_TICKET_STATUS_CLOSED:
                    iResolutionState = RESOLUTION_STATE_RESOLVED;
                    break;          
            }
            this.m_ResolutionState = iResolutionState;
        }
        /// <summary>
        /// Turns a resolution byte into a problem state: 255 gives Inactive, 85 gives Investigate,
        /// and every other value, including 0 and 170 to 200, gives Active.
        /// </summary>
        private void ParseProblemState(byte resolutionState)
        {
            if (resolutionState == RESOLUTION_STATE_RESOLVED)
                this.m_ProblemState = ProblemStates.Inactive;
            else if (resolutionState == RESOLUTION_STATE_ACKNOWLEDGED)
                this.m_ProblemState = ProblemStates.Investigate;
            else
                this.m_ProblemState = ProblemStates.Active;
        }


        /// <summary>
        /// Adds this class's fields to the message built by the base class. All of them go under
        /// mm_event params, whichever path the alert was parsed from.
        /// </summary>
        public override CXMLMessage ConvertToXml(string strServiceFrom, string strMonitoringToolName)
        {
            CXMLMessage xmlMessage = base.ConvertToXml(strServiceFrom, strMonitoringToolName);

            // Each field below is written only when its backing value is set, so unset fields
            // produce no node at all.
            if (this.m_ComputerId.HasValue)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ComputerID""]/value", m_ComputerId.Value.ToString());
            if (this.Component != null)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""Component""]/value", Component);
            if (this.ComponentInstance != null)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ComponentInstance""]/value", ComponentInstance);
            // ToString writes the enum name, for example "Inactive", which Enum.Parse in the
            // parsers reads back.
            if (this.m_ProblemState.HasValue)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ProblemState""]/value", ProblemState.ToString());
            if (this.m_RelatedId.HasValue)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""RelatedID""]/value", RelatedId.ToString());
            if (this.m_RuleGroupId.HasValue)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""RuleGroupID""]/value", RuleGroupId.ToString());
            if (this.ServerRole != null)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ServerRole""]/value", ServerRole);
            if (this.ServerRoleInstance != null)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""ServerRoleInstance""]/value", ServerRoleInstance);

            if (this.Source != null)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""Source""]/value", Source);
            // The "o" round-trip format keeps full precision and the DateTimeKind marker, so the
            // parsers can read the value back.
            if (this.m_TimeOfFirstEvent.HasValue)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""TimeOfFirstEvent""]/value", TimeOfFirstEvent.ToString("o"));
            if (this.m_TimeOfLastEvent.HasValue)
                xmlMessage.AddNodeRecursive(@"mm_message/mm_event/param[@name=""TimeOfLastEvent""]/value", TimeOfLastEvent.ToString("o"));

            // The closed ticket status is written only for update alerts at state 255. No status
            // item is added here in any other case.
            if (this.IsResolved && this.AlertType == AlertOpsMgr.AlertTypes.Update)
            {
                xmlMessage.AddNodeRecursive(@"mm_message/mm_meta/item[@name=""EATicketStatus""]/value", MM_TICKET_STATUS_CLOSED);
            }
            return xmlMessage;
        }

        /// <summary>
        /// Copies matching public properties from any alert object onto this one through
        /// reflection. Property matching and type conversion are done by the IsAlertPropertyMatch
        /// and ConvertAlertPropertyType callbacks.
        /// </summary>
        public override void ParseFromAlertObject<T>(T alertObject)
        {
            System.Reflection.PropertyInfo[] threeSealsPropertyInfos = typeof(AlertOpsMgr2005).GetProperties();
            System.Reflection.PropertyInfo[] ticketingPropertyInfos = alertObject.GetType().GetProperties();

            //convert Properties
            Evtaria.Common.Reflection.ReflectionHelper.SetProperties<AlertOpsMgr2005, T>(ticketingPropertyInfos, threeSealsPropertyInfos, alertObject, this, this.IsAlertPropertyMatch, this.ConvertAlertPropertyType);

            //convert Lists
            foreach (System.Reflection.PropertyInfo ticketingPropertyInfo in ticketingPropertyInfos)
            {
                // Every array type derives directly from System.Array, so this picks out the
                // array-typed properties. The value of each one is passed to the history parser.
                if (ticketingPropertyInfo.PropertyType.BaseType == typeof(Array))
                {
                    Array objValue = (Array)ticketingPropertyInfo.GetValue(alertObject, null);
                    this.ParseAlertHistoryFromArray(objValue);

                }
            }
        }


        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on T; without one it
        /// throws MissingMethodException before any property is copied.
        /// </summary>
        public override T ConvertToAlertObject<T>()
        {
            T alertObject = (T)Activator.CreateInstance(typeof(T));
            System.Reflection.PropertyInfo[] threeSealsPropertyInfos = typeof(AlertOpsMgr2005).GetProperties();
            System.Reflection.PropertyInfo[] ticketingPropertyInfos = typeof(T).GetProperties();

            //convert Properties
            Evtaria.Common.Reflection.ReflectionHelper.SetProperties<T, AlertOpsMgr2005>(threeSealsPropertyInfos, ticketingPropertyInfos, this, alertObject, this.IsAlertPropertyMatch, this.ConvertAlertPropertyType);

            //convert Lists
            foreach (System.Reflection.PropertyInfo ticketingPropertyInfo in ticketingPropertyInfos)
            {
                if (ticketingPropertyInfo.PropertyType.BaseType == typeof(Array))
                {
                    // For a property of type Foo[], this gives Foo, which the history conversion
                    // uses to build elements of the right type.
                    Type ticketingAlertHistoryType = ticketingPropertyInfo.PropertyType.GetElementType();
                    object arrayTicketingAlertHistory = this.ConvertAlertHistoryToArray(ticketingAlertHistoryType);
                    // Every array-typed property of T receives the converted history, replacing
                    // whatever the constructor put there.
                    ticketingPropertyInfo.SetValue(alertObject, arrayTicketingAlertHistory, null);
                }
            }
            return alertObject;
        }
        /// <summary>
        /// Returns the ack ids in input order, one per alert, including Guid.Empty for any alert
        /// whose id was never set. An empty input gives an empty array, and a null input throws
        /// NullReferenceException in the foreach.
        /// </summary>
        public static Guid[] GetAckIdArray(AlertOpsMgr2005[] arrayAlerts)
        {
            System.Collections.Generic.List<Guid> listAckIds = new System.Collections.Generic.List<Guid>();
            foreach (var alertOpsMgr2005 in arrayAlerts)
            {
                listAckIds.Add(alertOpsMgr2005.AckId);
            }
            return listAckIds.ToArray();
        }
    }
}
