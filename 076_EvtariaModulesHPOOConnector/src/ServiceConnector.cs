/*
 * Provides a base connector whose virtual async operations return fixed defaults: true for
 * initialization and the health check, null for action definitions, job execution and job status.
 * Derived connectors override these operations. The connector holds required settings (web service
 * URL, an authentication flag, credentials and a library path) and a logger.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Common.Logging;
using Evtaria.Modules.HPOOConnector.Exceptions;

namespace Evtaria.Modules.HPOOConnector
{
    public class ServiceConnector
    {
        public ServiceConnectorSettings Settings { get; private set; }

        public CTraceLogger Logger { get; set; }

        /// <summary>
        /// Null settings throw ArgumentNullException; a null logger is accepted.
        /// </summary>
        public ServiceConnector(ServiceConnectorSettings settings, CTraceLogger logger)
        {
            if (settings == null) { throw new ArgumentNullException("Settings", "Service connector settings are required."); }
            this.Settings = settings;
            this.Logger = logger;
        }

        public virtual async Task<bool> Initialize()
        {
            // Task.Run produces the constant result on a thread-pool task, which is then awaited.
            return await Task.Run<bool>(() => { return true; });
        }

        public virtual async Task<List<ActionDefinition>> GetActionDefinitions()
        {
            return await Task.Run<List<ActionDefinition>>(() => { return (List<ActionDefinition>) null; });
        }

        public virtual async Task<JobExecutionStatus> ExecuteJob(Job job)
        {
            return await Task.Run<JobExecutionStatus>(() => { return (JobExecutionStatus) null; });
        }

        public virtual async Task<JobExecutionStatus> GetJobStatus(Job job)
        {
            return await Task.Run<JobExecutionStatus>(() => { return (JobExecutionStatus) null; });
        }

        public virtual async Task<bool> IsHealthy()
        {
            return await Task.Run<bool>(() => { return true; });
        }
    }

    public class ServiceConnectorSettings
    {
        public string WebserviceUrl { get; set; }

        public bool UseAuthentication { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string LibraryPath { get; set; }

        public ServiceConnectorSettings(){}
    }
}
