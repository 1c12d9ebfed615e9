namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    /// <summary>
    /// Incident field names used in filter conditions and constraints.
    /// </summary>
    internal static class Incident
    {
        //Incindet
        internal const string ID = "id";
        internal const string Uuid = "uuid";

        internal const string SourceName = "sourceName"; // this is incident.source.name
        internal const string SourceUuid = "sourceUuid"; // this is incident.source.uuid

        // [ObjectHandle, Interface, Node, HMCObjectHandle, IPAddress, OSPFInterface, VLAN, StpInterface, 
        // RMONInterface, VRRPInterface, VRRPGroup, GenericNetConnection, H3CObjectHandle, FCNode, 
        // FCEndNode, Board, RackUnit, FCPort, FCPSU, ChassisFan, LCN, LCEventDetails, UnknownObject, FORE_SWITCH_NODE]
        internal const string SourceType = "sourceType"; // this is incident.source.type, enum type of objects listed above.

        internal const string SourceNodeName = "sourceNodeName"; // incident.source.node.name
        internal const string SourceNodeUuid = "sourceNodeUuid"; // incident.source.node.uuid

        internal const string Name = "name";

        internal const string Severity = "severity"; // enum: Normal, Warning, Minor, Major, Critical        
        internal const string Priority = "priority"; // enum: com.hp.nms.incident.priority.<priorityVal>, priorityVal = [None, High, Low, Medium, Top]
        internal const string LifecycleState = "lifecycleState"; // enum: com.hp.nms.incident.lifecycle.<lifecycleVal>> [Registered, InProgress, Completed, Closed]

        internal const string AssignedTo = "assignedTo"; // any user name.
        internal const string Category = "category"; // enum, all above
        internal const string Family = "family"; // enum, all above

        // Note that incident categories & families in detail side have an implied hierarchy and these are defined in each incident

        internal const string Nature = "nature"; // enum, ROOTCAUSE, SECONDARYROOTCAUSE, SYMPTOM, 
        // SERVICEIMPACT?, STREAMCORRELATION, INFO?, NONE
        internal const string Origin = "origin"; // enum, MANAGEMENTSOFTWARE, MANUALLYCREATED, REMOTELYGENERATED, SNMPTRAP, SYSLOG, OTHER

        // correlation.correlated with above, so type = enum of correlationTypes
        internal const string DuplicateCount = "duplicateCount";
        internal const string FormattedMessage = "formattedMessage";

        internal const string Notes = "notes"; // long notes string

        internal const string RCAActive = "rcaActive"; // bool: whether or not the RCA is active for this incident

        internal const string OriginOccurrenceTime = "originOccurrenceTime"; // date seen by NNM
        internal const string FirstOccurrenceTime = "firstOccurrenceTime"; // date
        internal const string LastOccurrenceTime = "lastOccurrenceTime"; // date

        internal const string Created = "created"; // created date in NNMi
        internal const string Modified = "modified"; // modified date in NNMi

        /// <summary>
        /// The field name "cianum" does not match the constant's name.
        /// </summary>
        internal const string NumberOfCIAs = "cianum"; // int: number of custom incident attributes associated with this incident
    }
}
