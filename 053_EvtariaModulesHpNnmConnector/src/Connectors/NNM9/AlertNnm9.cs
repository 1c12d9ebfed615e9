/*
 * Holds one incident from the NNM incident web service as an Enterprise Alert `Alert` and converts
 * it between three forms. ParseFromIncident fills the properties from a service `incident`,
 * turning each `*Specified` flag into a nullable value. ConvertToXml writes the properties, the
 * custom attributes, the node groups and the node details into the XML event parameters of a
 * message. ParseFromXml reads them back from such a message. CreateIncident goes the other way and
 * builds a service `incident` on top of the defaults from CreateDefaultIncident. NodeGroups and
 * Nodes are not filled by any parsing method, so the connector must assign them before
 * ConvertToXml if they are to appear in the message.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Modules.EA;
using Evtaria.Modules.HpConnector.Connectors;
using Evtaria.Modules.HpNnmConnector.IncidentBeanWebService;
using Evtaria.Modules.HpNnmConnector.NodeBeanWebService;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    using AlertChangeType = Evtaria.Modules.HpConnector.Connectors.AlertChangeType;

    /// <summary>
    /// Most properties have private setters, so they are filled only by ParseFromXml or
    /// ParseFromIncident. AssignedTo, LifecycleState, Notes, NodeGroups, Nodes and CleanCias can
    /// also be set from outside.
    /// </summary>
    public class AlertNnm9 : Alert
    {
        public string AssignedTo { get; set; }
        public string Category { get; private set; }
        /// <summary>
        /// Custom incident attributes. ConvertToXml writes each one as a parameter named "Cia:"
        /// plus its name, and ParseFromXml rebuilds the array from those names. After ParseFromXml
        /// the array is empty rather than null when no such parameter exists.
        /// </summary>
        public cia[] Cias { get; private set; }
        public DateTime? Created { get; private set; }
        /// <summary>
        /// Stays 0 when the XML message has no readable "DuplicateCount", because ParseFromXml uses
        /// GetValueOrDefault.
        /// </summary>
        public int DuplicateCount { get; private set; }
        public string Family { get; private set; }
        public DateTime? FirstOccurrenceTime { get; private set; }
        public string FormattedMessage { get; private set; }
        public string ID { get; private set; }
        public DateTime? LastOccurrenceTime { get; private set; }
        /// <summary>
        /// Keeps the full dotted value as received. ConvertToXml also emits a shortened copy that
        /// holds only its last segment.
        /// </summary>
        public string LifecycleState { get; set; }
        /// <summary>
        /// Set only by ParseFromIncident, and only when the last segment of the lifecycle state
        /// parses as a member name. On a failed parse it keeps its previous value.
        /// </summary>
        public LifecycleStatesEnum State { get; private set; }
        public DateTime? Modified { get; private set; }
        public string Name { get; private set; }
        public nature? Nature { get; private set; }
        public string Notes { get; set; }
        public origin? Origin { get; private set; }
        public DateTime? OriginOccurrenceTime { get; private set; }
        public string Priority { get; private set; }
        public bool RCAActive { get; private set; }
        public severity? Severity { get; private set; }
        public string SourceName { get; private set; }
        public string SourceNodeName { get; private set; }
        public string SourceNodeUuid { get; private set; }
        //fields need to be set manually by connector
        public string[] NodeGroups { get; set; }
        public string SourceType { get; private set; }
        public string SourceUuid { get; private set; }
        public string Uuid { get; private set; }

        /// <summary>
        /// ParseFromXml never reads these back, so they exist only on the way out to XML.
        /// </summary>
        public NodeNnm9[] Nodes { get; set; }

        /// <summary>
        /// Cia params have to contain CHARACTER not allowed inside XML Parameter names like &lt;.
        /// It is used by AXL to include path to parameter.
        /// Those characters will be removed from all Cia params.
        /// </summary>
        public bool CleanCias { get; set; }

        /// <summary>
        /// Starts from the base message and then adds the incident parameters. For Priority,
        /// Category, Family, SourceType and LifecycleState, two parameters are written: "...Raw"
        /// holds the stored value and the plain name holds the value cut by CutNamespace. For
        /// example, "com.hp.nms.incident.priority.None" goes out as PriorityRaw and "None" goes out
        /// as Priority. ParseFromXml reads back only the Raw forms, so the original values survive
        /// a round trip.
        /// </summary>
        public override Evtaria.Xml.CXMLMessage ConvertToXml(string strServiceFrom)
        {
            Xml.CXMLMessage xml = base.ConvertToXml(strServiceFrom);
            var xmlCollection = new Xml.XmlEventParameterCollection();

            xmlCollection.SetParamIfNotEmpty("IncidentUuid", Uuid, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("LifecycleStateRaw", LifecycleState, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("LifecycleState", CutNamespace(LifecycleState), XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("FormattedMessage", FormattedMessage, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("AssignedTo", AssignedTo, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfHasValue("Created", Created, XmlEventParameterTypes.DateTime);
            xmlCollection.SetParamIfHasValue("FirstOccurrenceTime", FirstOccurrenceTime, XmlEventParameterTypes.DateTime);
            xmlCollection.SetParamIfHasValue("LastOccurrenceTime", LastOccurrenceTime, XmlEventParameterTypes.DateTime);
            xmlCollection.SetParamIfHasValue("Modified", Modified, XmlEventParameterTypes.DateTime);
            xmlCollection.SetParamIfNotEmpty("PriorityRaw", Priority, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("Priority", CutNamespace(Priority), XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("CategoryRaw", Category, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("Category", CutNamespace(Category), XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("FamilyRaw", Family, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("Family", CutNamespace(Family), XmlEventParameterTypes.String);
            // DuplicateCount and RCAActive are written unconditionally, so 0 and false still
            // appear. bool.ToString gives "True" or "False" here, with a capital letter, unlike
            // the lowercased node flags.
            xmlCollection.SetParam("DuplicateCount", DuplicateCount.ToString());
            xmlCollection.SetParamIfHasValue("Severity", Severity);
            xmlCollection.SetParamIfHasValue("Nature", Nature);
            xmlCollection.SetParamIfHasValue("Origin", Origin);
            xmlCollection.SetParamIfHasValue("OriginOccurrenceTime", OriginOccurrenceTime, XmlEventParameterTypes.DateTime);
            xmlCollection.SetParam("RCAActive", RCAActive.ToString());
            xmlCollection.SetParamIfNotEmpty("SourceName", SourceName, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("SourceNodeName", SourceNodeName, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("SourceNodeUuid", SourceNodeUuid, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("SourceTypeRaw", SourceType, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("SourceType", CutNamespace(SourceType), XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("SourceUuid", SourceUuid, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("IncidentUuid", Uuid, XmlEventParameterTypes.String);
            xmlCollection.SetParamIfNotEmpty("Notes", Notes, XmlEventParameterTypes.String);

            //Each custom incident attribute placed inside its own XML param
            if (Cias != null)
            {
                foreach (cia cia in Cias)
                {
                    // A name such as "EAUpdateID" becomes the parameter "Cia:EAUpdateID".
                    // ParseFromXml removes those four prefix characters again.
                    xmlCollection.SetParamIfNotEmpty("Cia:" + cia.name, cia.value);
                }
            }

            //Node groups placed inside one XML param, but divided by ';'
            if (NodeGroups != null)
            {
                // For example, {"A","B"} joins to "A;B" and is then wrapped as ";A;B;". A search
                // for ";A;" then matches only a whole group name. ParseFromXml drops the outer
                // separators through RemoveEmptyEntries.
                string strNodeGroups = string.Join(";", NodeGroups);
                // A null or empty array, or one whose entries join to an empty string such as
                // {""}, writes no NodeGroups parameter at all.
                if (!string.IsNullOrEmpty(strNodeGroups))
                {
                    strNodeGroups = ";" + strNodeGroups + ";";
                    xmlCollection.SetParamIfNotEmpty("NodeGroups", strNodeGroups);
                }
            }

            //Ugly but for diff js interface acceptance
            if (Nodes != null)
            {
                // Every node writes to the same "Node..." parameter names. The Merge calls in
                // MergeNodeToCollection decide how the values of several nodes are combined under
                // one name.
                foreach (var node in Nodes)
                {
                    MergeNodeToCollection(node, xmlCollection);
                }
            }

            xml.PutEventParameters(xmlCollection, true);
            return xml;
        }

        /// <summary>
        /// Adds the fields of one node to the collection, each under the prefix "Node". A custom
        /// attribute with key k becomes "NodeCa:" plus k. The node must not be null, because its
        /// members are read with no check.
        /// </summary>
        public void MergeNodeToCollection(NodeNnm9 node, Evtaria.Xml.XmlEventParameterCollection collection)
        {
            string prefix = "Node";

            collection.MergeParamIfHasValue(prefix + "Created", node.Created, XmlEventParameterTypes.DateTime);
            // Without this check a node with no custom attributes would throw on the Keys access.
            if (node.CustomAttributes != null)
                foreach (string key in node.CustomAttributes.Keys)
                    collection.MergeParamIfNotEmpty(prefix + "Ca:" + key, node.CustomAttributes[key]);
            collection.MergeParamIfNotEmpty(prefix + "DeviceCategory", node.DeviceCategory);
            collection.MergeParamIfNotEmpty(prefix + "DeviceDescription", node.DeviceDescription);
            collection.MergeParamIfNotEmpty(prefix + "DeviceFamily", node.DeviceFamily);
            collection.MergeParamIfNotEmpty(prefix + "DeviceModel", node.DeviceModel);
            collection.MergeParamIfNotEmpty(prefix + "DeviceVendor", node.DeviceVendor);
            collection.MergeParamIfHasValue(prefix + "DiscoveryState", node.DiscoveryState);
            // Booleans are lowercased, so true is stored as "true" rather than "True". EndNode,
            // IPv4Router, LanSwitch and SnmpSupported all follow this form.
            collection.MergeParamIfNotEmpty(prefix + "EndNode", node.EndNode.ToString().ToLower());
            collection.MergeParamIfNotEmpty(prefix + "IPv4Router", node.IPv4Router.ToString().ToLower());
            collection.MergeParamIfNotEmpty(prefix + "Id", node.ID);
            collection.MergeParamIfNotEmpty(prefix + "LanSwitch", node.LanSwitch.ToString().ToLower());
            collection.MergeParamIfNotEmpty(prefix + "LongName", node.LongName);
            collection.MergeParamIfHasValue(prefix + "ManagementMode", node.ManagementMode);
            collection.MergeParamIfNotEmpty(prefix + "Modified", node.Modified.ToString().ToLower());
            collection.MergeParamIfNotEmpty(prefix + "Name", node.Name);
            collection.MergeParamIfNotEmpty(prefix + "Notes", node.Notes);
            collection.MergeParamIfNotEmpty(prefix + "SnmpSupported", node.SnmpSupported.ToString().ToLower());
            collection.MergeParamIfNotEmpty(prefix + "SnmpVersion", node.SnmpVersion);
            collection.MergeParamIfHasValue(prefix + "Status", node.Status);
            collection.MergeParamIfNotEmpty(prefix + "SystemContact", node.SystemContact);
            collection.MergeParamIfNotEmpty(prefix + "SystemDescription", node.SystemDescription);
            collection.MergeParamIfNotEmpty(prefix + "SystemLocation", node.SystemLocation);
            collection.MergeParamIfNotEmpty(prefix + "SystemName", node.SystemName);
            collection.MergeParamIfNotEmpty(prefix + "SystemObjectId", node.SystemObjectId);
            collection.MergeParamIfNotEmpty(prefix + "Uuid", node.Uuid);
            collection.MergeParamIfNotEmpty(prefix + "Hostname", node.Hostname);
            collection.MergeParamIfNotEmpty(prefix + "ManagementAddress", node.ManagementAddress);
            // Numeric settings use the NotNull variant because they are not strings that could be
            // checked for emptiness.
            collection.MergeParamIfNotNull(prefix + "MsTimeout", node.MsTimeout);
            collection.MergeParamIfNotNull(prefix + "Retries", node.Retries);
            collection.MergeParamIfNotNull(prefix + "SnmpPort", node.SnmpPort);
            collection.MergeParamIfNotEmpty(prefix + "SnmpProxyAddress", node.SnmpProxyAddress);
            collection.MergeParamIfNotNull(prefix + "SnmpProxyPort", node.SnmpProxyPort);
            collection.MergeParamIfNotNull(prefix + "SnmpProxyTargetVarbindEnabled", node.SnmpProxyTargetVarbindEnabled, true);
        }

        /// <summary>
        /// Creates incident based on information given in this alert. Tries to copy all fields that can be copied.
        /// </summary>
        public incident CreateIncident()
        {
            // Each field is overwritten only when the alert has a value, so the defaults fill the
            // gaps. An empty Name keeps the generated name text, and an empty Uuid keeps the new
            // GUID made by CreateDefaultIncident.
            incident incToUpdate = CreateDefaultIncident();

            incToUpdate.id = String.IsNullOrEmpty(ID) ? incToUpdate.id : ID;
            incToUpdate.uuid = String.IsNullOrEmpty(Uuid) ? incToUpdate.uuid : Uuid;
            incToUpdate.name = String.IsNullOrEmpty(Name) ? incToUpdate.name : Name; //Not required but IMC needs a value

            incToUpdate.assignedTo = String.IsNullOrEmpty(AssignedTo) ? incToUpdate.assignedTo : AssignedTo;
            incToUpdate.category = String.IsNullOrEmpty(Category) ? incToUpdate.category : Category;
            incToUpdate.created = Created.HasValue ? Created.Value : incToUpdate.created;
            // The `*Specified` flags follow HasValue. When Created is null, createdSpecified
            // becomes false and the default created value is not marked as present.
            incToUpdate.createdSpecified = Created.HasValue;
            incToUpdate.firstOccurrenceTime = FirstOccurrenceTime.HasValue ? FirstOccurrenceTime.Value : incToUpdate.firstOccurrenceTime;
            incToUpdate.firstOccurrenceTimeSpecified = FirstOccurrenceTime.HasValue;
            incToUpdate.lastOccurrenceTime = LastOccurrenceTime.HasValue ? LastOccurrenceTime.Value : incToUpdate.lastOccurrenceTime;
            incToUpdate.lastOccurrenceTimeSpecified = LastOccurrenceTime.HasValue;
            incToUpdate.modified = Modified.HasValue ? Modified.Value : incToUpdate.modified;
            incToUpdate.modifiedSpecified = Modified.HasValue;
            incToUpdate.lifecycleState = String.IsNullOrEmpty(LifecycleState) ? incToUpdate.lifecycleState : LifecycleState;
            incToUpdate.formattedMessage = String.IsNullOrEmpty(FormattedMessage) ? incToUpdate.formattedMessage : FormattedMessage;
            incToUpdate.family = String.IsNullOrEmpty(Family) ? incToUpdate.family : Family;
            incToUpdate.notes = String.IsNullOrEmpty(Notes) ? incToUpdate.notes : Notes;
            incToUpdate.priority = String.IsNullOrEmpty(Priority) ? incToUpdate.priority : Priority;
            // Copied unconditionally, so 0 here replaces whatever the default held. rcaActive
            // below is handled the same way with false.
            incToUpdate.duplicateCount = DuplicateCount;
            incToUpdate.nature = Nature.HasValue ? Nature.Value : incToUpdate.nature;
            incToUpdate.natureSpecified = Nature.HasValue;
            incToUpdate.origin = Origin.HasValue ? Origin.Value : incToUpdate.origin;
            incToUpdate.originSpecified = Origin.HasValue;
            incToUpdate.originOccurrenceTime = OriginOccurrenceTime.HasValue ? OriginOccurrenceTime.Value : incToUpdate.originOccurrenceTime;
            incToUpdate.originOccurrenceTimeSpecified = OriginOccurrenceTime.HasValue;
            incToUpdate.severity = Severity.HasValue ? Severity.Value : incToUpdate.severity;
            // This replaces the true set by CreateDefaultIncident. With Severity null, severity
            // stays NORMAL but severitySpecified becomes false.
            incToUpdate.severitySpecified = Severity.HasValue;
            incToUpdate.rcaActive = RCAActive;
            incToUpdate.sourceName = String.IsNullOrEmpty(SourceName) ? incToUpdate.sourceName : SourceName;
            incToUpdate.sourceNodeName = String.IsNullOrEmpty(SourceNodeName) ? incToUpdate.sourceNodeName : SourceNodeName;
            incToUpdate.sourceNodeUuid = String.IsNullOrEmpty(SourceNodeUuid) ? incToUpdate.sourceNodeUuid : SourceNodeUuid;
            incToUpdate.sourceType = String.IsNullOrEmpty(SourceType) ? incToUpdate.sourceType : SourceType;
            incToUpdate.sourceUuid = String.IsNullOrEmpty(SourceUuid) ? incToUpdate.sourceUuid : SourceUuid;
            // Replaces the default cias array, including its EAUpdateID entry. When Cias is null,
            // the incident carries null.
            incToUpdate.cias = Cias;

            return incToUpdate;
        }

        /// <summary>
        /// Reads back what ConvertToXml wrote, taking the Raw forms of the dotted values. Name
        /// comes from the "Title" parameter and ID from "IncidentId".
        /// </summary>
        public override Alert ParseFromXml(CXMLMessage xmlMessage)
        {
            // Runs first because later steps read the inherited TicketStatus, TicketStatusOld and
            // EventSeverity. This method does not assign those from the incident parameters.
            base.ParseFromXml(xmlMessage);

            Xml.XmlEventParameterCollection collEventParameters = xmlMessage.GetEventParameters2();
            ID = collEventParameters.GetParamValue("IncidentId");
            Uuid = collEventParameters.GetParamValue("IncidentUuid");
            Name = collEventParameters.GetParamValue("Title");
            // The Raw parameter restores the full dotted value instead of the shortened copy.
            LifecycleState = collEventParameters.GetParamValue("LifecycleStateRaw");
            FormattedMessage = collEventParameters.GetParamValue("FormattedMessage");
            AssignedTo = collEventParameters.GetParamValue("AssignedTo");

            Created = collEventParameters.GetParamDateTimeValue("Created");
            FirstOccurrenceTime = collEventParameters.GetParamDateTimeValue("FirstOccurrenceTime");
            LastOccurrenceTime = collEventParameters.GetParamDateTimeValue("LastOccurrenceTime");
            Modified = collEventParameters.GetParamDateTimeValue("Modified");
            Priority = collEventParameters.GetParamValue("PriorityRaw");
            Category = collEventParameters.GetParamValue("CategoryRaw");
            Family = collEventParameters.GetParamValue("FamilyRaw");
            Notes = collEventParameters.GetParamValue("Notes");

            // A missing or unparsable value gives 0 for DuplicateCount and false for RCAActive.
            DuplicateCount = collEventParameters.GetParamIntValue("DuplicateCount").GetValueOrDefault();
            // These stay null when the parameter is absent or does not parse, and CreateIncident
            // then leaves the matching `*Specified` flags false.
            Severity = collEventParameters.GetParamEnumValue<severity>("Severity");
            Nature = collEventParameters.GetParamEnumValue<nature>("Nature");
            Origin = collEventParameters.GetParamEnumValue<origin>("Origin");
            OriginOccurrenceTime = collEventParameters.GetParamDateTimeValue("OriginOccurrenceTime");
            RCAActive = collEventParameters.GetParamBooleanValue("RCAActive").GetValueOrDefault();

            SourceName = collEventParameters.GetParamValue("SourceName");
            SourceNodeName = collEventParameters.GetParamValue("SourceNodeName");
            SourceNodeUuid = collEventParameters.GetParamValue("SourceNodeUuid");
            SourceType = collEventParameters.GetParamValue("SourceTypeRaw");
            SourceUuid = collEventParameters.GetParamValue("SourceUuid");

            // Every parameter whose name starts with "Cia:" becomes one attribute. For example,
            // "Cia:EAUpdateID" yields the name "EAUpdateID". The value is looked up again by the
            // full parameter name, and the attribute type is left unset.
            Cias = collEventParameters.Where(par => par.Name.StartsWith("Cia:")).Select(par => new cia()
            {
                name = par.Name.Substring(4),
                value = collEventParameters.GetParamValue(par.Name)
            }).ToArray();

            // The ticket id in the message meta item EATicketID wins. The "TicketId" event
            // parameter is used only when that item is missing or empty.
            TicketId = GetNodeValue(xmlMessage, "mm_message/mm_meta/item[@name=\"EATicketID\"]/value");
            TicketId = !String.IsNullOrEmpty(TicketId) ? TicketId : collEventParameters.GetParamValue("TicketId");

            // The server sends its ticket statuses in their internal form ("accepted", "closed");
            // the connector compares the readable ones.
            TicketStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(TicketStatus);
            TicketStatusOld = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(TicketStatusOld);

            string strNodeGroups = collEventParameters.GetParamValue("NodeGroups");
            // When the parameter is absent, NodeGroups keeps whatever it held before.
            if (!String.IsNullOrEmpty(strNodeGroups))
            {
                // For example, ";A;B;" splits into {"A","B"}, and the empty pieces at both ends
                // are removed.
                NodeGroups = strNodeGroups.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

            //Convert severity to common EA severity if not set
            if (EventSeverity == null)
            {
                EventSeverity = AlertNnmSeverityToEASeverity(Severity);
            }

            return this;
        }

        /// <summary>
        /// Copies every incident field and treats each false `*Specified` flag as null. For
        /// example, createdSpecified false gives Created null, whatever inc.created holds. It then
        /// fills the inherited alert fields from the copied values.
        /// </summary>
        internal Alert ParseFromIncident(incident inc)
        {
            //incident
            ID = inc.id;
            Uuid = inc.uuid;

            Name = inc.name;
            LifecycleState = inc.lifecycleState;
            FormattedMessage = inc.formattedMessage;
            AssignedTo = inc.assignedTo;

            Created = inc.createdSpecified ? (DateTime?)inc.created : null;
            FirstOccurrenceTime = inc.firstOccurrenceTimeSpecified ? (DateTime?)inc.firstOccurrenceTime : null;
            LastOccurrenceTime = inc.lastOccurrenceTimeSpecified ? (DateTime?)inc.lastOccurrenceTime : null;
            Modified = inc.modifiedSpecified ? (DateTime?)inc.modified : null;
            Priority = inc.priority;
            Category = inc.category;
            Family = inc.family;
            Notes = inc.notes;

            DuplicateCount = inc.duplicateCount;
            Severity = inc.severitySpecified ? (severity?)inc.severity : default(severity?);
            Nature = inc.natureSpecified ? (nature?)inc.nature : default(nature?);
            Origin = inc.originSpecified ? (origin?)inc.origin : default(origin?);
            OriginOccurrenceTime = inc.originOccurrenceTimeSpecified ? (DateTime?)inc.originOccurrenceTime : null;
            RCAActive = inc.rcaActive;

            SourceName = inc.sourceName;
            SourceNodeName = inc.sourceNodeName;
            SourceNodeUuid = inc.sourceNodeUuid;
            SourceType = inc.sourceType;
            SourceUuid = inc.sourceUuid;
            Cias = inc.cias;

            //EAAlert
            TimeRaised = LastOccurrenceTime;
            TimeReceived = LastOccurrenceTime;
            TimeLastModified = Modified;
            IncidentId = ID;
            Title = Name;
            Description = base.Description;

            LifecycleStatesEnum lcState;
            // The dotted lifecycle value is cut to its last segment before the case-sensitive enum
            // parse.
            if (Enum.TryParse<LifecycleStatesEnum>(CutNamespace(inc.lifecycleState), out lcState))
                State = lcState;

            // Unlike ParseFromXml, this always overwrites EventSeverity. Every incident read this
            // way is marked as a new change.
            EventSeverity = AlertNnmSeverityToEASeverity(Severity);
            ChangeType = AlertChangeType.New;
            return this;
        }

        /// <summary>
        /// Maps CRITICAL to Critical and MAJOR to Major. MINOR, NORMAL and WARNING all map to Low.
        /// Null or any other value returns null, so the caller gets no severity rather than a
        /// guess.
        /// </summary>
        private AlertSeverities? AlertNnmSeverityToEASeverity(severity? sev)
        {
            if (sev == null) return null;

            switch (sev.Value)
            {
                case severity.CRITICAL: return AlertSeverities.Critical;
                case severity.MAJOR: return AlertSeverities.Major;
                case severity.MINOR:
                case severity.NORMAL:
                case severity.WARNING: return AlertSeverities.Low;

                //should not occur
                default: return null;
            }
        }

        /// <summary>
        /// Returns the text after the last dot. For example, "com.hp.nms.incident.priority.None"
        /// becomes "None" and "abc" stays "abc". A value ending in a dot becomes the empty string,
        /// and null or empty input is returned unchanged.
        /// </summary>
        private string CutNamespace(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return strValue;
            }
            int lastpoint = strValue.LastIndexOf('.');
            if (lastpoint >= 0)
            {
                return strValue.Substring(lastpoint + 1);
            }
            return strValue;
        }

        /// <summary>
        /// Builds a new incident with a name, notes, severity NORMAL marked as specified, and a
        /// default priority. Each call draws two fresh GUIDs: one for uuid and one for the
        /// EAUpdateID attribute. CreateIncident then overrides these wherever the alert has its own
        /// values.
        /// </summary>
        private static incident CreateDefaultIncident()
        {
            incident incToUpdate = new incident();
            incToUpdate.name = "Incident generated by Enterprise Alert® (Micro Focus NNMi Connector)"; //Not required but IMC needs a value
            incToUpdate.severity = severity.NORMAL;
            incToUpdate.severitySpecified = true;
            incToUpdate.notes = "Incident generated by Enterprise Alert® (Micro Focus NNMi Connector)";
            incToUpdate.priority = "com.hp.nms.incident.priority.None"; //as needed by IMC
            incToUpdate.uuid = Guid.NewGuid().ToString();
            incToUpdate.cias = new cia[] { new cia() { name = "EAUpdateID", value = Guid.NewGuid().ToString(), type = "STRING" } }; //performance optimization; the state poller will know that this incident was updated by EA
            return incToUpdate;
        }

        /// <summary>
        /// LifecycleState appears here in its raw dotted form.
        /// </summary>
        public override string ToString()
        {
            return $"{IncidentId}, {Title}, {LifecycleState}";
        }
    }
}
