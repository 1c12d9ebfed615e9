/*
 * Collects string keys in three groups: custom incident attribute names and value-type labels
 * under Cia, incident parameter names under EAEventIncidentParameters, and general event parameter
 * names under EAEventParameters in the parent Connectors namespace. The incident parameter names
 * are mostly PascalCase counterparts of the camelCase field names in Incident. The Raw variants
 * and NodeGroups have no counterpart there.
 */
namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class Cia
    {
        /// <summary>
        /// Custom incident attribute names; one of these strings can be passed as strName to
        /// IncidentsFilter.CreateExpression_MatchCIA to match incidents that carry that attribute
        /// with a given value.
        /// </summary>
        internal static class Keys
        {
            internal const string UpdateID = "EAUpdateID";
            internal const string EAAlertStatus = "EAAlertStatus";
            internal const string IncidentStatusKnown = "EAIncidentStatusKnown";
            internal const string IncidentLastModifiedKnown = "EAIncidentLastModifiedKnown";
        }

        /// <summary>
        /// Upper-case labels for a custom attribute's value type: four concrete types plus UNKNOWN.
        /// </summary>
        internal static class Types
        {
            internal const string Unknown = "UNKNOWN";
            internal const string Integer = "INTEGER";
            internal const string String = "STRING";
            internal const string Boolean = "BOOLEAN";
            internal const string Double = "DOUBLE";
        }
    }

    /// <summary>
    /// Each value spells the member's own name, apart from NumberOfCIAs; values with a Raw suffix
    /// sit beside their plain forms as separate keys.
    /// </summary>
    internal static class EAEventIncidentParameters {
        internal const string Uuid = "IncidentUuid";
        internal const string SourceName = "SourceName";
        internal const string SourceUuid = "SourceUuid";
        internal const string SourceType = "SourceType";
        internal const string SourceTypeRaw = "SourceTypeRaw";
        internal const string SourceNodeName = "SourceNodeName";
        internal const string SourceNodeUuid = "SourceNodeUuid";
        internal const string Name = "Name";
        internal const string Severity = "Severity";
        internal const string Priority = "Priority";
        internal const string PriorityRaw = "PriorityRaw";
        internal const string LifecycleStateRaw = "LifecycleStateRaw";
        internal const string AssignedTo = "AssignedTo";
        internal const string Category = "Category";
        internal const string CategoryRaw = "CategoryRaw";
        internal const string Family = "Family";
        internal const string FamilyRaw = "FamilyRaw";
        internal const string Nature = "Nature";
        internal const string Origin = "Origin";
        internal const string DuplicateCount = "DuplicateCount";
        internal const string FormattedMessage = "FormattedMessage";
        internal const string Notes = "Notes";
        internal const string RCAActive = "RCAActive";
        internal const string OriginOccurrenceTime = "OriginOccurrenceTime";
        internal const string FirstOccurrenceTime = "FirstOccurrenceTime";
        internal const string LastOccurrenceTime = "LastOccurrenceTime";
        internal const string Created = "Created";
        internal const string Modified = "Modified";
        /// <summary>
        /// The string is NumberOfCIA, which differs from both this member's name and the
        /// Incident.NumberOfCIAs value cianum, so match on the string itself.
        /// </summary>
        internal const string NumberOfCIAs = "NumberOfCIA";
        internal const string NodeGroups = "NodeGroups";
    }
}

namespace Evtaria.Modules.HpNnmConnector.Connectors
{
    /// <summary>
    /// Declared in the Connectors namespace rather than NNM9, so code there reaches these names
    /// without importing the NNM9 namespace.
    /// </summary>
    internal static class EAEventParameters {
		 internal const string TicketId = "TicketId";
        internal const string TimeLastModified = "TimeLastModified";
        internal const string TimeRaised = "TimeRaised";
        internal const string TimeReceived = "TimeReceived";
        internal const string Title = "Title";
        internal const string Type = "Type";
        internal const string LifecycleState = "LifecycleState";
        internal const string IncidentId = "IncidentId";
        internal const string Description = "Description";
        internal const string ChangeType = "ChangeType";
    }
}
