using System;
using Evtaria.Common;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Enumerates HPSM ticket's categories.
    /// </summary>
    [SerializableAttribute]
    [CustomMappingAttribute("Category")]
    public enum Categories
    {
        /// <summary>
        /// Empty fallback value.
        /// </summary>
        None = 0,

        /// <summary>
        /// Known environment issue.
        /// </summary>
        Infrastructure,

        /// <summary>
        /// Known data issue.
        /// </summary>
        Data,

        /// <summary>
        /// Unknown environment issue.
        /// </summary>
        [CustomMappingAttribute("Unknown Infrastructure Problem")]
        UnknownInfrastructureProblem,

        /// <summary>
        /// Unknown data issue.
        /// </summary>
        [CustomMappingAttribute("Unknown Data Problem")]
        UnknownDataProblem
    }

    /// <summary>
    /// Enumerates HPSM URGENCY_LEVEL_LIST values.
    /// </summary>
    /// <remarks>
    /// The numbered enum names must not be changed to make sure
    /// we are still XML compatible.
    /// </remarks>
    [SerializableAttribute]
    public enum Urgencies
    {
        /// <summary>
        /// Each value equals the 1-based position of its text in IncidentStringManager's urgency
        /// lists. GetUrgencyAsEnum and GetUrgencyText depend on it, so values and list order must
        /// change together.
        /// </summary>
        Critical = 1,

        High = 2,

        Average = 3,

        Low = 4
    }

    /// <summary>
    /// Enumerates HPSM ticket's statuses.
    /// </summary>
    [SerializableAttribute]
    public enum Statuses
    {
        /// <summary>
        /// The ticket has been resolved.
        /// </summary>
        Closed = 0,

        /// <summary>
        /// IncidentEntity.IsClosed compares the status text with "Closed", which is the name of
        /// Closed here.
        /// </summary>
        Pending = 1,

        /// <summary>
        /// The initial state of a new ticket when it has been opened. The default value.
        /// </summary>
        Open = 2,

        InProgress = 3
    }

    /// <summary>
    /// Enumerates HPSM service values.
    /// </summary>
    [SerializableAttribute]
    [CustomMappingAttribute("Service")]
    public enum Service
    {
        /// <summary>
        /// Implicitly 0, so it is the default of an uninitialised field.
        /// </summary>
        None,

        /// <summary>
        /// A ticket with this product category indicates that the ticket describes
        /// problems about infrastructure that comprises the hardware, software, network
        /// components, and facilities.
        /// </summary>
        Infrastructure,

        /// <summary>
        /// A ticket with this product category indicates that the ticket describes problems
        /// about a set of data whose presence in that environment supports a business application.
        /// </summary>
        Data
    }
}
