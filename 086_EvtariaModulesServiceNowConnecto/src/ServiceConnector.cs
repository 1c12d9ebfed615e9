using System;
using System.Threading.Tasks;
using Evtaria.Common.Logging;
using Evtaria.Modules.ServiceNowConnector.Models;

namespace Evtaria.Modules.ServiceNowConnector
{
    /// <summary>
    /// ServiceConnector base class.
    /// </summary>
    public class ServiceConnector
    {
        /// <summary>
        /// Gets the settings of the Service Connector.
        /// </summary>
        public ServiceConnectorSettings Settings { get; private set; }

        /// <summary>
        /// Gets or sets the logger for the Service Connector.
        /// </summary>
        public CTraceLogger Logger { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceConnector"/> class.
        /// </summary>
        /// <param name="settings">The connector settings.</param>
        /// <param name="logger">The logger.</param>
        public ServiceConnector(ServiceConnectorSettings settings, CTraceLogger logger)
        {
            // Settings are mandatory because every derived connector reads them, while a missing
            // logger falls back to a default one, so Logger is never null after construction.
            if (settings == null)
            {
                // The parameter name passed here is "Settings", not the constructor's "settings"
                // argument name.
                throw new ArgumentNullException("Settings", "Service connector settings are required.");
            }
            Settings = settings;
            Logger = logger ?? CTraceLogger.CreateNewDefaultLogger();
        }


        /// <summary>
        /// Prepares/connects service connector etc.
        /// </summary>
        public virtual async Task<bool> Initialize()
        {
            // The base implementation always reports success; derived connectors override this to
            // connect or prepare.
            return await Task.Run(() => { return true; });
        }


        /// <summary>
        /// Checks whether the connector connection is OK.
        /// </summary>
        /// <returns>True, if the connection is OK, false otherwise.</returns>
        public virtual async Task<bool> IsHealthy()
        {
            // The base check always reports healthy, so a connector that does not override it
            // never signals a connection problem.
            return await Task.Run(() =>
            {
                return true;
            });
        }


        /// <summary>
        /// Gets the alerts.
        /// </summary>
        /// <returns>The alerts object collection.</returns>
        public virtual async Task<System.Collections.Generic.List<Alert>> GetAlerts()
        {
            return await Task.Run<System.Collections.Generic.List<Alert>>(() =>
            {
                // The base returns null rather than an empty list, so callers must handle null
                // from connectors that do not override this.
                return (System.Collections.Generic.List<Alert>)null;
            });
        }


        /// <summary>
        /// Updates the alerts.
        /// </summary>
        /// <returns>The alerts object collection.</returns>
        public virtual async Task<System.Collections.Generic.IEnumerable<Alert>> UpdateAlerts(System.Collections.Generic.IEnumerable<Alert> alerts)
        {
            // The base returns null and never reads the given alerts.
            return await Task.Run<System.Collections.Generic.List<Alert>>(() =>
            {
                return (System.Collections.Generic.List<Alert>)null;
            });
        }


        /// <summary>
        /// Creates the incident based on Alerts.
        /// </summary>
        public virtual async Task<Incident> CreateIncident(Incident alert)
        {
            return await Task.Run<Incident>(() =>
            {
                // The base returns null, which callers must treat as no incident created.
                return (Incident)null;
            });
        }
    }
}
