/*
 * Collects the text keys for alert fields as internal compile-time constants, so code in this
 * assembly shares one spelling per field. Because they are const, each value is fixed when
 * compiled and can serve as a switch case or attribute argument. Dotted values such as
 * "EmittingNode.Address" hold a prefix and a field name in a single string.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
    internal static class Filters
    {
        /// <summary>
        /// AffectedCI and EmittingCI each have an Id and a Name key, in prefix.Field form.
        /// </summary>
        internal const string AffectedCIId = "AffectedCI.Id";
        internal const string AffectedCIName = "AffectedCI.Name";
        internal const string Application = "Application";
        internal const string AssignedOperator = "AssignedOperator";
        internal const string AutomaticActionStatus = "AutomaticActionStatus";
        internal const string Category = "Category";
        internal const string ChangeType = "ChangeType";
        internal const string CollaborationMode = "CollaborationMode";
        internal const string ConditionMatched = "ConditionMatched";
        internal const string CorrelationKey = "CorrelationKey";
        internal const string Description = "Description";
        internal const string EmittingCIId = "EmittingCI.Id";
        internal const string EmittingCIName = "EmittingCI.Name";
        /// <summary>
        /// The four EmittingNode keys share one prefix and differ only after the dot: Address, Dns,
        /// Id and Name.
        /// </summary>
        internal const string EmittingNodeAddress = "EmittingNode.Address";
        internal const string EmittingNodeDns = "EmittingNode.Dns";
        internal const string EmittingNodeId = "EmittingNode.Id";
        internal const string EmittingNodeName = "EmittingNode.Name";
        internal const string EscalationStatus = "EscalationStatus";
        internal const string ForwardToNotification = "ForwardToNotification";
        internal const string ForwardToTroubleTicket = "ForwardToTroubleTicket";
        internal const string Group = "Group";
        internal const string IncidentId = "IncidentId";
        /// <summary>
        /// From here on the identifiers are upper case, yet each value keeps mixed case:
        /// LIFECYCLESTATE holds "LifecycleState" and TIMERAISED holds "TimeRaised".
        /// </summary>
        internal const string LIFECYCLESTATE = "LifecycleState";
        internal const string NUMBEROFANNOTATIONS = "NumberOfAnnotations";
        internal const string NUMBEROFDUPLICATES = "NumberOfDuplicates";
        internal const string OBJECT = "Object";
        internal const string OPERATORACTIONSTATUS = "OperatorActionStatus";
        internal const string ORIGINALEVENT = "OriginalEvent";
        internal const string PROBLEMTYPE = "ProblemType";
        internal const string PRODUCTTYPE = "ProductType";
        internal const string SEVERITY = "Severity";
        internal const string SOLUTION = "Solution";
        internal const string SOURCE = "Source";
        internal const string SUBCATEGORY = "SubCategory";
        internal const string TICKETID = "TicketId";
        internal const string TIMELASTMODIFIED = "TimeLastModified";
        internal const string TIMERAISED = "TimeRaised";
        internal const string TIMERECEIVED = "TimeReceived";
        internal const string TITLE = "Title";
        internal const string TYPE = "Type";
    }
}
