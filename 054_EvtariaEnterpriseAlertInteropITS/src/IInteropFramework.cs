using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.ITSM
{
    /// <summary>
    /// Defines the Interop Framework.
    /// </summary>
    public interface IInteropFramework
    {
        /// <summary>
        /// Queries for work items.
        /// </summary>
        /// <returns>The result of the query.</returns>
        IQueryResult QueryWorkItems();

        /// <summary>
        /// Gets an updatable incident.
        /// </summary>
        /// <param name="referenceId">The reference identifier of the incident.</param>
        /// <returns>The updateable incident.</returns>
        IUpdateableIncident GetUpdateableIncident(object referenceId);

        /// <summary>
        /// Gets a creatable incident to create one.
        /// </summary>
        /// <returns>A createable incident.</returns>
        ICreateableIncident GetCreateableIncident();
    }
}
