namespace Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement
{
    /// <summary>
    /// Defines the entry point into Incident Management.
    /// </summary>
    public interface IIncidentManagementController
    {
        /// <summary>
        /// Gets all incidents in the system. Consider using the queries instead.
        /// </summary>
        /// <returns>An array of incidents.</returns>
        IIncident[] GetAllIncidents();
        /// <summary>
        /// Gets all incidents that aren't linked to a specific analyst in the system. Consider using the queries instead.
        /// </summary>
        /// <returns>An array of incidents.</returns>
        IIncident[] GetNonSpecificIncidents();
        /// <summary>
        /// Gets incidents in the system that require the assignment of an analyst.
        /// </summary>
        /// <returns>An array of incidents.</returns>
        IIncidentDemandingAnalystAssignment[] GetIncidentsDemandingAnalystAssignment();
        /// <summary>
        /// Gets incidents in the system that require the attention of an analyst.
        /// </summary>
        /// <returns>An array of incidents.</returns>
        IIncidentDemandingAnalystNotification[] GetIncidentsDemandingAnalystNotification();
        /// <summary>
        /// Gets incidents in the system that require the notification of an end user.
        /// </summary>
        /// <returns>An array of incidents.</returns>
        IIncidentDemandingEndUserNotification[] GetIncidentsDemandingEndUserNotification();
        /// <summary>
        /// Gets incidents that missed a deadline.
        /// </summary>
        /// <returns>An array of incidents.</returns>
        IIncidentBeachingSLA[] GetSLABreachingIncidents();
    }
}
