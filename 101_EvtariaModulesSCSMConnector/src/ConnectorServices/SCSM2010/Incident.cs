/*
 * Incident turns an incident object (an Emo holding Emso values plus related projection
 * properties) into a flat list of named EventParameter entries, and reads status, urgency, impact
 * and priority back out of that list by name. For the reverse direction, the base ParseFromXml
 * refills the list from a message. It then calls the two Handle overrides, which fill InsertInfo,
 * or ParseUpdateInfoFromEA, which fills UpdateInfo. CreateUpdateInfoForEA adds a closed ticket
 * status to outgoing messages. Every property reader uses the first entry with a matching name, so
 * later duplicates are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.EnterpriseAlert.Interop.SCSM;
using Evtaria.Xml;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.EnterpriseAlert.Interop.SCSM.FrameworkClient;
using System.Collections.Specialized;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2010
{
    /// <summary>
    /// The status, urgency, impact and priority readers all look only at the inherited Properties
    /// list, so they reflect whatever Parse or ParseFromXml last put there.
    /// </summary>
    public class Incident : WorkItem
    {
        /// <summary>
        /// Stays null until UpdateInfo is first read. It is never replaced afterwards, so one
        /// instance keeps accumulating changes.
        /// </summary>
        private WISCSMUpdateDelta m_UpdateInfo;
        private WISCSMInsertDelta m_InsertInfo;

        /// <summary>
        /// Created on first use. NameValueCollection.Add appends to an existing key, so parsing two
        /// updates into one instance would give "Status" two comma-joined values.
        /// </summary>
        public WISCSMUpdateDelta UpdateInfo
        {
            get
            {
                if (this.m_UpdateInfo == null)
                {
                    this.m_UpdateInfo = new WISCSMUpdateDelta();
                }
                return this.m_UpdateInfo;
            }
        }

        public WISCSMInsertDelta InsertInfo
        {
            get
            {
                if (this.m_InsertInfo == null)
                {
                    this.m_InsertInfo = new WISCSMInsertDelta();
                }
                return this.m_InsertInfo;
            }
        }

        /// <summary>
        /// Urgency and Impact parse by name, ignoring case, so "medium" gives Medium. Enum.TryParse
        /// also accepts any integer string, so "7" yields (Impacts)7 rather than null.
        /// </summary>
        public enum Impacts
        {
            Low = 1,
            Medium = 2,
            High = 3
        }

        /// <summary>
        /// An urgency outside 1..3 parses to an undefined value, and EventSeverity then falls
        /// through its switch and returns null.
        /// </summary>
        public enum Urgencies
        {
            Low = 1,
            Medium = 2,
            High = 3
        }

        /// <summary>
        /// True only when a Status entry exists and its first value matches
        /// "IncidentStatusEnum.Closed" exactly, case included. A missing Status gives false.
        /// </summary>
        public override bool IsClosed
        {
            get
            {
                if (this.Properties.Count(p => p.Name.Equals("Status")) > 0)
                {
                    if (this.Properties.First(p => p.Name.Equals("Status")).Value.Equals("IncidentStatusEnum.Closed"))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Closed and Resolved are separate values, so a closed incident reports IsResolved as
        /// false.
        /// </summary>
        public override bool IsResolved
        {
            get
            {
                if (this.Properties.Count(p => p.Name.Equals("Status")) > 0)
                {
                    if (this.Properties.First(p => p.Name.Equals("Status")).Value.Equals("IncidentStatusEnum.Resolved"))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Impact and Priority play no part here; urgency alone decides. Missing or undefined
        /// urgency gives null, and the base conversion then omits the EAEventSeverity meta item.
        /// </summary>
        public override AlertSeverities? EventSeverity
        {
            get
            {
                // Read once into a local because each Urgency access scans the property list.
                Incident.Urgencies? u = this.Urgency;
                if (u.HasValue)
                {
                    switch (u.Value)
                    {
                        case Incident.Urgencies.High:
                            return AlertSeverities.MAX_PRIORITY;
                        case Incident.Urgencies.Medium:
                            return AlertSeverities.DEF_PRIORITY;
                        case Incident.Urgencies.Low:
                            return AlertSeverities.MIN_PRIORITY;
                    }
                }
                return default(AlertSeverities?);
            }
        }

        /// <summary>
        /// Set only by Parse. It stops a previously forwarded incident from being treated as an
        /// update.
        /// </summary>
        public bool WasReActivated { get; private set; }

        public Incident.Urgencies? Urgency
        {
            get
            {
                Incident.Urgencies u2;
                // Count is checked first because First throws when no entry named "Urgency"
                // exists.
                if (this.Properties.Count(p => p.Name.Equals("Urgency")) > 0 && Enum.TryParse<Incident.Urgencies>(this.Properties.First(p => p.Name.Equals("Urgency")).Value, true, out u2))
                {
                    return new Incident.Urgencies?(u2);
                }
                return default(Incident.Urgencies?);
            }
        }

        public Incident.Impacts? Impact
        {
            get
            {
                Incident.Impacts u2;
                if (this.Properties.Count(p => p.Name.Equals("Impact")) > 0 && Enum.TryParse<Incident.Impacts>(this.Properties.First(p => p.Name.Equals("Impact")).Value, true, out u2))
                {
                    return new Incident.Impacts?(u2);
                }
                return default(Incident.Impacts?);
            }
        }

        /// <summary>
        /// Parsed with int.TryParse under the current culture; a non-numeric or empty value gives
        /// null.
        /// </summary>
        public int? Priority
        {
            get
            {
                int p2;
                if (this.Properties.Count(p => p.Name.Equals("Priority")) > 0 && int.TryParse(this.Properties.First(p => p.Name.Equals("Priority")).Value, out p2))
                {
                    return new int?(p2);
                }
                return default(int?);
            }
        }

        public Incident(ConnectorTasks task)
            : base(task)
        {
        }

        /// <summary>
        /// The task here is SynchronizeLifecycleStatus, so ConvertToXml builds a business event for
        /// incidents made this way.
        /// </summary>
        public Incident()
            : base(ConnectorTasks.SynchronizeLifecycleStatus)
        {

        }

        /// <summary>
        /// ParseFromXml calls this only when the message has an IncidentTemplateGUID parameter.
        /// That parameter is excluded from Properties, so InsertInfo is its only record.
        /// </summary>
        protected override void HandleIncdientTemplateId(string strTemplateId)
        {
            base.HandleIncdientTemplateId(strTemplateId);
            this.InsertInfo.IncidentTemplate = strTemplateId;
        }

        /// <summary>
        /// Reached only for New work items whose message header carries a non-empty username.
        /// </summary>
        protected override void HandleIncdientUserName(string strUserName)
        {
            base.HandleIncdientUserName(strUserName);
            this.InsertInfo.CreatedBy = strUserName;
        }

        /// <summary>
        /// The reactivation flag and the ForwardedToEnterpriseAlert value decide New versus Update.
        /// additionalProperties adds flattened entries for related users, work items, configuration
        /// items and service owners.
        /// </summary>
        public static Incident Parse(Emo emo, bool bWasReActivated, IncidentProjectionProperty[] additionalProperties)
        {
            Incident incident = new Incident(ConnectorTasks.SynchronizeLifecycleStatus);
            incident.Id = emo.Id;
            incident.WasReActivated = bWasReActivated;
            bool forwarded = false;
            // The object must carry exactly one value of this type name, since Single throws on
            // none or several. A null value counts as not forwarded.
            Emso emso = emo.Values.Single(p => p.TypeName.Equals("ForwardedToEnterpriseAlert"));
            if (emso.Value != null)
            {
                forwarded = (bool)emso.Value;
            }
            // Example: forwarded true and reactivated false gives Update. Forwarded false, or
            // reactivated true, leaves the default New, so a reactivated incident is announced as
            // a new event again.
            if (forwarded && !incident.WasReActivated)
            {
                incident.WorkItemType = WorkItem.WorkItemTypes.Update;
            }
            // Every value is copied, including ForwardedToEnterpriseAlert itself. Null entries and
            // entries without a type name are skipped, and a null value becomes an empty string.
            foreach (Emso emso2 in emo.Values)
            {
                if (emso2 == null)
                {
                    continue;
                }
                string s = string.Empty;
                if (emso2.TypeName == null)
                {
                    continue;
                }
                if (emso2.Value != null)
                {
                    if (emso2.Value is DateTime)
                    {
                        // Dates get a fixed year-month-day hour:minute:second layout with seconds
                        // precision, so fractional seconds are dropped.
                        s = ((DateTime?)emso2.Value).Value.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else
                    {
                        s = emso2.Value.ToString();
                    }
                }
                incident.Properties.Add(new EventParameter(emso2.TypeName, s, emso2.IsComplexType));
            }
            // Shared scratch variables, reassigned before each lookup below.
            object tmp = null;
            Emso emso3 = null;
            // The four type checks compare against different enum values, so each projection
            // property enters at most one branch. An unmatched type contributes nothing.
            foreach (IncidentProjectionProperty incidentProjectionProperty in additionalProperties)
            {
                if (incidentProjectionProperty.IncidentPropertyType == IncidentProjectionProperty.IncidentPropertyTypes.User)
                {
                    // Single throws unless the projection object has exactly one UserName value.
                    // The same holds for each lookup below.
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("UserName"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter(incidentProjectionProperty.Name, tmp.ToString(), emso3.IsComplexType, false, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("DisplayName"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            // The display name gets its own entry, named after the property plus
                            // "_DisplayName", next to the user name entry. The fourth constructor
                            // argument is true here but false for the user name entry.
                            incident.Properties.Add(new EventParameter(incidentProjectionProperty.Name + "_DisplayName", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                }
                if (incidentProjectionProperty.IncidentPropertyType == IncidentProjectionProperty.IncidentPropertyTypes.WorkItem)
                {
                    // The action log relationship is left out entirely, and every other work item
                    // relation contributes only its display name.
                    if (!incidentProjectionProperty.Name.Equals("System.WorkItem.TroubleTicketHasActionLog"))
                    {
                        emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("DisplayName"));
                        if (emso3 != null)
                        {
                            if ((tmp = emso3.Value) != null)
                            {
                                incident.Properties.Add(new EventParameter(incidentProjectionProperty.Name, tmp.ToString(), emso3.IsComplexType, false, true, incidentProjectionProperty.MultipleValuesPossible));
                            }
                        }
                    }
                }
                // Names are fixed, so several affected items produce repeated entries such as
                // AffectedServiceNames. The base AddEventParameterToXmlMessage later groups
                // entries by distinct name into one value listing per name.
                if (incidentProjectionProperty.IncidentPropertyType == IncidentProjectionProperty.IncidentPropertyTypes.AffectedConfigurationItems)
                {
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("DisplayName"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter("AffectedServiceNames", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("Priority"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter("AffectedServicePriorities", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("Status"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter("AffectedServiceStatuses", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("ObjectStatus"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter("AffectedServiceObjectStatuses", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("Classification"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter("AffectedServiceClassifications", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                }
                // Service owners contribute only their user name, again under one fixed name for
                // all owners.
                if (incidentProjectionProperty.IncidentPropertyType == IncidentProjectionProperty.IncidentPropertyTypes.AffectedServiceOwner)
                {
                    emso3 = incidentProjectionProperty.Property.Values.Single(p => p.TypeName.Equals("UserName"));
                    if (emso3 != null)
                    {
                        if ((tmp = emso3.Value) != null)
                        {
                            incident.Properties.Add(new EventParameter("AffectedServiceOwners", tmp.ToString(), emso3.IsComplexType, true, true, incidentProjectionProperty.MultipleValuesPossible));
                        }
                    }
                }
            }
            return incident;
        }

        /// <summary>
        /// Collects the changes to write back to the incident: status properties, annotations and
        /// resolution fields.
        /// </summary>
        public class WISCSMUpdateDelta
        {
            private IncidentStatusUpdateType m_UpdateType;
            private List<Annotation> m_listAnnotations;
            /// <summary>
            /// Created eagerly, unlike the annotation list, so Properties never returns null.
            /// </summary>
            private NameValueCollection m_Properties = new NameValueCollection();

            public string EAResolvedBy { get; set; }

            public string EAResolutionText { get; set; }

            public NameValueCollection Properties
            {
                get
                {
                    return this.m_Properties;
                }
                private set
                {
                    this.m_Properties = value;
                }
            }

            public IncidentStatusUpdateType UpdateType
            {
                get
                {
                    return this.m_UpdateType;
                }
                set
                {
                    this.m_UpdateType = value;
                }
            }

            /// <summary>
            /// Reading this creates an empty list. IsUpdateRequired checks the count, so a read
            /// alone does not count as an update.
            /// </summary>
            public List<Annotation> Annotations
            {
                get
                {
                    if (this.m_listAnnotations == null)
                    {
                        this.m_listAnnotations = new List<Annotation>();
                    }
                    return this.m_listAnnotations;
                }
                set
                {
                    this.m_listAnnotations = value;
                }
            }

            /// <summary>
            /// Example: a "closed" message with a configured resolved status and an empty body adds
            /// one property and no annotation, which gives true. With an empty configured status as
            /// well, nothing is added and the result is false.
            /// </summary>
            public bool IsUpdateRequired
            {
                get
                {
                    return (this.m_listAnnotations != null && this.m_listAnnotations.Count > 0) || (this.m_Properties != null && this.m_Properties.Count > 0);
                }
            }

            public enum EATicketStatuses
            {
                Acknowledged,
                Resolved
            }
        }

        public class WISCSMInsertDelta
        {
            public string IncidentTemplate { get; set; }

            public string CreatedBy { get; set; }
        }

        /// <summary>
        /// ParseFromXml calls this only for Update items, after it has cleared and refilled
        /// Properties from the same message.
        /// </summary>
        public override void ParseUpdateInfoFromEA(CXMLMessage xmlMessage, string strIncidentStatusForTicketAcknowledged, string strIncidentStatusForTicketResolved)
        {
            Annotation annotation = new Annotation();
            string strIncidentStatusToSend = "";
            string strValue = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value");
            // "closed" maps to the configured resolved status and "accepted" to the acknowledged
            // status. "open" only titles the annotation. Any other status, such as "sheduled" or
            // "unanswered", leaves the title unset and sends no status.
            if (strValue == WorkItem.MM_TICKET_STATUS_CLOSED)
            {
                strIncidentStatusToSend = strIncidentStatusForTicketResolved;
                this.UpdateInfo.UpdateType = IncidentStatusUpdateType.Resolved;
                annotation.Title = "Record Resolved";
            }
            else if (strValue == WorkItem.MM_TICKET_STATUS_ACCEPED)
            {
                strIncidentStatusToSend = strIncidentStatusForTicketAcknowledged;
                this.UpdateInfo.UpdateType = IncidentStatusUpdateType.Inprogress;
                annotation.Title = "Record Acknowledged";
            }
            else if (strValue == WorkItem.MM_TICKET_STATUS_OPEN)
            {
                annotation.Title = "Notification Workflow Started";
            }

            // An empty configured status string suppresses the Status change but still lets the
            // annotation through.
            if (!string.IsNullOrEmpty(strIncidentStatusToSend))
            {
                UpdateInfo.Properties.Add("Status", strIncidentStatusToSend);
            }

            string s = xmlMessage.GetNodeValue("mm_message/mm_body");
            // The annotation is kept only when the message body has text, whatever its title.
            if (!string.IsNullOrEmpty(s))
            {
                annotation.Text = s;
                this.UpdateInfo.Annotations.Add(annotation);
            }

            // The resolver is copied only when the incident's own EAWorkflowAnalystAssignment
            // entry reads "True", in any case. Properties comes from this same message's
            // parameters.
            if (this.Properties.Count(p => p.Name.Equals("EAWorkflowAnalystAssignment")) > 0 &&
                this.Properties.First(p => p.Name.Equals("EAWorkflowAnalystAssignment")).Value.Equals("True", StringComparison.OrdinalIgnoreCase))
            {
                this.UpdateInfo.EAResolvedBy = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolvedBy\"]/value");
            }

            // The resolution text is copied for every status, not only for closed tickets.
            this.UpdateInfo.EAResolutionText = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EAResolutionText\"]/value");
        }

        /// <summary>
        /// ConvertToXml_BusinessEvent calls this only for Update items, while
        /// ConvertToXml_PlainInboundEvent calls it every time. Both Closed and Resolved map to the
        /// single "closed" ticket status, and any other status adds nothing.
        /// </summary>
        public override void CreateUpdateInfoForEA(ref CXMLMessage xmlMessage)
        {
            if (this.Properties.Count(p => p.Name.Equals("Status")) > 0)
            {
                string strValue = this.Properties.First(p => p.Name.Equals("Status")).Value;
                if (strValue.Equals("IncidentStatusEnum.Closed") || strValue.Equals("IncidentStatusEnum.Resolved"))
                {
                    xmlMessage.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", WorkItem.MM_TICKET_STATUS_CLOSED);
                }
            }
        }
    }
}
