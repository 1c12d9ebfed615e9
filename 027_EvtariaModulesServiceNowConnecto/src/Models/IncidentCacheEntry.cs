/*
 * Cached incident data used by ServiceNowDataManager: the incident State and two counters. The
 * constructor sets both counters to -1. When a stored row is loaded, the object initializer runs
 * after the constructor and replaces both counters with the stored values.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class IncidentCacheEntry
    {
        #region Public Constructors

        public IncidentCacheEntry()
        {
            ModifiedCountAfterEAUpdate = -1;
            ReassignmentCount = -1;
        }

        #endregion Public Constructors

        #region Public Properties

        public States State { get; set; }

        public int ModifiedCountAfterEAUpdate { get; set; }

        public int ReassignmentCount { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
