using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.ITSM
{
    /// <summary>
    /// Defines the result of a query.
    /// </summary>
    public interface IQueryResult
    {
        /// <summary>
        /// Gets the entry point into Incident Management.
        /// </summary>
        IIncidentManagementController IncidentManagement { get; }

        /// <summary>
        /// Retrieves the work items of this result.
        /// </summary>
        /// <returns>An array of work items.</returns>
        IWorkItem[] GetWorkItems();
    }
}
