/*
 * Exposes a remote flow server to the host's job system. Initialization copies the configuration
 * properties into a ServiceConnector10 and waits, with a timeout, for it to connect. Later job,
 * definition and status calls block on that connector's tasks and unwrap the AggregateException
 * from Wait. Failures go through HandleException, which sets service health, logs and sends an
 * info message. The connector is only created in ConnectorSource_Initialize, so the job methods
 * depend on that having run first.
 */
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.HPOOConnector.Exceptions;
using Evtaria.Xml;
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Evtaria.Modules.HPOOConnector
{
    public class HPOOSubService : ConnectorSubService, IJobExecutor
    {
        /// <summary>
        /// Given to Task.Wait as milliseconds, so 120 * 1000 = 120000 ms bounds how long
        /// ConnectorSource_Initialize waits for the connector.
        /// </summary>
        protected const int TIMEOUT_INITIALIZE = 120 * 1000; // 120 seconds
        /// <summary>
        /// Bounds the wait in ConnectorSource_CheckThirdPartySystemConnectivity, in milliseconds
        /// like the initialize timeout.
        /// </summary>
        protected const int TIMEOUT_HEALTH_CHECK = 60 * 1000; // 60 seconds

        /// <summary>
        /// Put into the connector settings in place of LibraryPath when that property is null.
        /// </summary>
        protected static readonly string DEFAULT_LIBRARY_ROOT = string.Empty;

        // Implement IJobExecutor
        public JobExecutorStatus Status { get; set; }
        /// <summary>
        /// The explicit interface members forward to the base SubService members, so the executor
        /// reports the same activity, name and identity as the service.
        /// </summary>
        bool IJobExecutor.Active
        {
            get { return this.IsActive; }
        }
        string IJobExecutor.Name
        {
            get { return this.Name; }
        }
        SubService IJobExecutor.SubService
        {
            get { return this; }
        }
        /// <summary>
        /// This executor declares only the HPOOFlow job type.
        /// </summary>
        public RemoteActionTypes JobTypeSupported
        {
            get { return RemoteActionTypes.HPOOFlow; }
        }
        public RemoteExecuteNextJobOptions ExecuteNextJobOptions
        {
            get { return RemoteExecuteNextJobOptions.None; }
        }
        /// <summary>
        /// Builds the key under which action definitions are stored. Example: with a non-empty
        /// ServiceID it is "{MMServiceName}/{ServiceID}". With Guid.Empty it falls back to
        /// ModuleServiceOld, "{MMServiceName}/{Name}". The cast is needed because MMServiceName is
        /// defined on HPOOModuleMain.
        /// </summary>
        public string ModuleService
        {
            get
            {
                if (System.Guid.Empty.Equals(this.ServiceID))
                {
                    return ModuleServiceOld;
                }

                return string.Format("{0}/{1}", ((HPOOModuleMain)HPOOModuleMain.Instance).MMServiceName, this.ServiceID);
            }
        }
        /// <summary>
        /// Name-based key that initialization rewrites to ModuleService in stored definitions. When
        /// ServiceID is empty the two keys are equal.
        /// </summary>
        public string ModuleServiceOld
        {
            get { return string.Format("{0}/{1}", ((HPOOModuleMain)HPOOModuleMain.Instance).MMServiceName, this.Name); }
        }
        int? IJobExecutor.ModuleID
        {
            get { return HPOOModuleMain.Instance.ModuleID; }
        }
        /// <summary>
        /// Guid.ToString() with no format gives the hyphenated "D" form.
        /// </summary>
        string IJobExecutor.ServiceID
        {
            get { return this.ServiceID.ToString(); }
        }

        // ServiceConnector
        internal ServiceConnector ServiceConnector { get; private set; }

        /// <summary>
        /// These configuration values are read only in ConnectorSource_Initialize. A change reaches
        /// the connector only when the service is initialized again.
        /// </summary>
        [ConfigurationParam]
        public string WebserviceUrl { get; set; }
        [ConfigurationParam]
        public bool UseAuthentication { get; set; }
        [ConfigurationParam]
        public string Username { get; set; }
        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }
        [ConfigurationParam]
        public string LibraryPath { get; set; }

        /// <summary>
        /// Blocks without a timeout until the connector finishes. Errors are not rethrown; each one
        /// becomes a JobExecutionStatus with Error status and a UTC timestamp.
        /// </summary>
        public JobExecutionStatus ExecuteJob(Job job)
        {
            try
            {
                try
                {
                    var task = this.ServiceConnector.ExecuteJob(job);
                    // Wait wraps a task fault in AggregateException. The inner exception is
                    // rethrown so the outer catch blocks can choose a handler by its type.
                    task.Wait();
                    return task.Result;
                }
                catch (AggregateException e)
                {
                    throw e.InnerException;
                }
            }
            catch (ServiceConnectorException e)
            {
                this.HandleException(e.Message, e.InnerException, e.Status, e.ErrorCode);
                return new JobExecutionStatus
                {
                    LastTimestamp = System.DateTime.UtcNow,
                    Status = RemoteJobStatus.Error,
                    StatusDescription = e.Message,
                };
            }
            catch (Exception e)
            {
                // 20171 is the error code used by the unknown-error paths here, except
                // initialization, which uses 20184.
                string msg = "Unknown error while executing job on the server";
                this.HandleException(msg, e, ServiceConnectorStatus.ErrorUnknown, 20171);
                return new JobExecutionStatus
                {
                    LastTimestamp = System.DateTime.UtcNow,
                    Status = RemoteJobStatus.Error,
                    StatusDescription = msg + ":" + e.Message,
                };
            }
           
        }

        /// <summary>
        /// Returns null on any handled failure, so callers must tell null apart from an empty list.
        /// </summary>
        public IEnumerable<ActionDefinition> GetActionDefinitions()
        {
            try
            {
                try
                {
                    var task = this.ServiceConnector.GetActionDefinitions();
                    task.Wait();
                    return task.Result;
                }
                catch (AggregateException e)
                {
                    throw e.InnerException;
                }
            }
            catch (ServiceConnectorException e)
            {
                this.HandleException(e.Message, e.InnerException, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                this.HandleException("Unknown error while getting flows from the server.", e, ServiceConnectorStatus.ErrorUnknown, 20171);
            }

            return null;
        }

        /// <summary>
        /// Same blocking and unwrapping pattern as ExecuteJob. A failure yields null instead of an
        /// Error status.
        /// </summary>
        public JobExecutionStatus GetJobStatus(Job job)
        {
            try
            {
                try
                {
                    var task = this.ServiceConnector.GetJobStatus(job);
                    task.Wait();
                    return task.Result;
                }
                catch (AggregateException e)
                {
                    throw e.InnerException;
                }
            }
            catch (ServiceConnectorException e)
            {
                this.HandleException(e.Message, e.InnerException, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                this.HandleException("Unknown error while getting flow execution status from the server.", e, ServiceConnectorStatus.ErrorUnknown, 20171);
            }
            
            return null;
        }

        // Overrides for ConnectorSubService
        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            // Polling of the third-party system is turned off.
            return new ConnectorServiceSettings()
            {
                ThirdPartyPolling = false,
            };
        }
        /// <summary>
        /// Reports success without handling any message, and HandledItems stays null.
        /// </summary>
        protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            return new ConnectorServiceHandleResult<CXMLMessage>()
            {
                WasSuccessful = true,
                HandledItems = null
            };
        }
        /// <summary>
        /// Order matters: status goes to Starting, stored definitions are migrated, settings are
        /// built, and a fresh connector is created and awaited. An exception before the timeout
        /// check ends with WasSuccessful false and a health status chosen by
        /// SetServiceStatusByConnectorStatus.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                try
                {
                    SetServiceStatus(ServiceHealths.Starting);

                    // breaking change 're module/config' from v9.5.25084.0: there was a service-name'd RemoteServiceId in the core model (which was
                    // called QueueName at this time; see EvtariaServicesModel.csdl) which provides a flow variable in the core model (e.g. used in 
                    // the JobEditor and the JobManager). The ModuleService should use now the Guid (instead of the Name)
                    try
                    {
                        // A failure in this migration is only logged; initialization continues
                        // with the connector.
                        ActionDataManager.UpdateModuleServiceInDefinitions(this.ModuleServiceOld, this.ModuleService);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(this, "ConnectorSource_Initialize", this.Name, "Error updating Module Service Definition in database: {0}", new object[] { Logger.FormatExceptionLogString(ex) });
                    }

                    var connectorsettings = new ServiceConnectorSettings()
                    {
                        WebserviceUrl = this.WebserviceUrl,
                        UseAuthentication = this.UseAuthentication,
                        Username = this.Username,
                        Password = this.Password,
                        LibraryPath = this.LibraryPath == null ? HPOOSubService.DEFAULT_LIBRARY_ROOT : this.LibraryPath
                    };

                    // Each initialize replaces the previous connector instance.
                    this.ServiceConnector = new ServiceConnector10(connectorsettings, Logger);

                    var task = this.ServiceConnector.Initialize();
                    // Wait(int) returns false on timeout without cancelling the task. The status
                    // is then set to the timeout error and the result reads as failed.
                    bool completedNoInterrupt = task.Wait(TIMEOUT_INITIALIZE);

                    if (!completedNoInterrupt)
                    {
                        Logger.LogInfoFormat("Initialization timed out. The initialization task did not complete within {0}ms.", TIMEOUT_INITIALIZE);
                        SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_TIMEOUT");
                        return new ConnectorServiceTaskResult() { WasSuccessful = false };
                    }

                    // A false result leaves the status this method set, Starting, while still
                    // returning WasSuccessful false.
                    bool successful = task.Result;
                    if (successful)
                    {
                        SetServiceStatus(ServiceHealths.OK);
                    }

                    return new ConnectorServiceTaskResult() { WasSuccessful = successful };
                }
                catch (AggregateException e)
                {
                    throw e.InnerException;
                }
            }
            catch (ServiceConnectorException e)
            {
                this.HandleException(e.Message, e.InnerException, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                // Unknown initialize failures carry 20184, unlike the 20171 used elsewhere.
                this.HandleException("Unknown error while initializing the connection.", e, ServiceConnectorStatus.ErrorUnknown, 20184);
            }

            return new ConnectorServiceTaskResult() { WasSuccessful = false };
        }
        /// <summary>
        /// Reports success without touching the connector.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            return new ConnectorServiceTaskResult() { WasSuccessful = true };
        }
        protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity()
        {
            try
            {
                try
                {
                    var task = this.ServiceConnector.IsHealthy();
                    // && short-circuits, so Result is read only after Wait returned true. A
                    // timeout yields false without calling HandleException, which leaves the
                    // health status unchanged.
                    bool successful = task.Wait(TIMEOUT_HEALTH_CHECK) && task.Result;
                    return new ConnectorServiceTaskResult() { WasSuccessful = successful };
                }
                catch (AggregateException e)
                {
                    throw e.InnerException;
                }
            }
            catch (ServiceConnectorException e)
            {
                this.HandleException(e.Message, e.InnerException, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                this.HandleException("Unknown error while checking connection health.", e, ServiceConnectorStatus.ErrorUnknown, 20171);
            }

            return new ConnectorServiceTaskResult() { WasSuccessful = false };
        }
        /// <summary>
        /// Each message is answered with a "failed" status, code -1 and "Not implemented.".
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            HPOOModuleMain.Instance.SendStatusMessage(xmlMessage, "failed", -1, "Not implemented.");
        }
        /// <summary>
        /// Adds the localized service status to the base properties.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            NameValueCollection dynamicProperties = base.GetDynamicProperties(culture);
            dynamicProperties.Add("ServiceStatus", this.ServiceStatusToString(culture));
            return dynamicProperties;
        }

        // own code
        protected void HandleException(string strError, Exception exception, ServiceConnectorStatus connectorStatus, int nErrorCode)
        {
            if (String.IsNullOrEmpty(strError))
            {
                strError = "An unexpected error occured.";
            }

            this.SetServiceStatusByConnectorStatus(connectorStatus, exception);
            this.Logger.LogErrorFormat("{0} | Internal Error Code: {1} | Connector Status: {2} | Exception: {3}", strError, nErrorCode, connectorStatus, this.Logger.FormatExceptionLogString(exception));
            HPOOModuleMain.Instance.SendInfoMessage(this, "error", string.Format("{0} | Exception: {1}", strError, exception.Message), nErrorCode);
        }

        /// <summary>
        /// A null status returns without changing health. Example: ErrorForbidden sets Error with
        /// "SERVICE_STATUS_ERROR_FORBIDDEN".
        /// </summary>
        protected void SetServiceStatusByConnectorStatus(ServiceConnectorStatus? connectorStatus, Exception ex = null)
        {
            if (!connectorStatus.HasValue)
            {
                return;
            }

            switch (connectorStatus.Value)
            {
                case ServiceConnectorStatus.ErrorNotFound:
                    this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_NOT_FOUND");
                    return;
                case ServiceConnectorStatus.ErrorAuthentication:
                    this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_AUTHENTICATION");
                    return;
                case ServiceConnectorStatus.ErrorForbidden:
                    this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_FORBIDDEN");
                    return;
                case ServiceConnectorStatus.ErrorConnection:
                    this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_CONNECTION");
                    return;
                case ServiceConnectorStatus.ErrorUnknown:
                    this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_UNKNOWN");
                    return;
                case ServiceConnectorStatus.ErrorTimeout:
                    this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_TIMEOUT");
                    return;
            }

            // Any ServiceConnectorStatus not listed in the switch is reported as an unknown error.
            this.SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_UNKNOWN");
        }
    }
}
