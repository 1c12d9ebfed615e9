/*
 * Exposes the connector's service operation that checks a caller-supplied web service address and
 * returns the available event managers. The blocking operation waits on the task-returning one,
 * which optionally resolves a sub-service through the main module, opens a connection, then
 * queries it. Sub-service, connect and query failures are returned as error results with a numeric
 * code and localized descriptions from the main module's resource manager instead of being thrown.
 */
using Evtaria.Modules.BMCBPPMConnector.Common;
using Evtaria.Modules.BMCBPPMConnector.Config;
using Evtaria.ServiceModel.BMCBPPM;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Evtaria.Modules.BMCBPPMConnector.Service
{
    /// <summary>
    /// With single instance and concurrency modes, one object serves all clients and WCF dispatches
    /// calls to it one at a time.
    /// </summary>
    [ServiceBehavior(Name = "BMCBPPMConnector", ConfigurationName = "BMCBPPMConnector", ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class BppmHostedService : IBMCBPPMConnector
    {
        /// <summary>
        /// Resolved from the main module on every access rather than stored.
        /// </summary>
        protected Evtaria.Common.Logging.CTraceLogger Logger { get { return this.Main.Logger; } }

        protected BMCBPPMModuleMain Main { get; }

        public BppmHostedService(BMCBPPMModuleMain mainModule)
        {
            // The main module is required because the logger, resource manager and sub-service
            // lookup all go through it.
            Main = mainModule ?? throw new ArgumentNullException(nameof(mainModule));
        }

        /// <summary>
        /// Returns exactly two descriptions, en-US and de-DE; a missing or empty German text falls
        /// back to the en-US text via StringResourceManager.GetString.
        /// </summary>
        private List<Evtaria.Models.BMCBPPM.StatusDescription> GetStatusDescriptions(string strKey)
        {
            return new List<Evtaria.Models.BMCBPPM.StatusDescription>
            {
                // Default-Resources
                new Evtaria.Models.BMCBPPM.StatusDescription
                {
                    CultureCode = StringResourceManager.CULTURE_DEFAULT.Name,
                    Description = StringResourceManager.GetString(this.Main.ResourceManager, strKey, StringResourceManager.CULTURE_DEFAULT)
                },
                // German-Resources
                new Evtaria.Models.BMCBPPM.StatusDescription
                {
                    CultureCode = StringResourceManager.CULTURE_DE_DE.Name,
                    Description = StringResourceManager.GetString(this.Main.ResourceManager, strKey, StringResourceManager.CULTURE_DE_DE)
                }
            };
        }

        #region ISMAXEventManager

        /// <summary>
        /// Synchronous entry point: blocks until the task-based variant finishes and returns its
        /// CallResult.
        /// </summary>
        public Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>> ValidateConnectionAndGetEventManager(Evtaria.Models.BMCBPPM.ConnectionSettings connectionSettings)
        {
            Task<Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>> retVal = OnValidateConnectionAndGetEventManager(connectionSettings);
            retVal.Wait();
            return retVal.Result;
        }

        /// <summary>
        /// connectionSettings must be non-null, since SubServiceId is read without a check.
        /// </summary>
        public async Task<Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>> OnValidateConnectionAndGetEventManager(Evtaria.Models.BMCBPPM.ConnectionSettings connectionSettings)
        {
            BMCBPPMSubService subService = null;
            // If there is no subservice specified, we are using the main webservice address
            if (!string.IsNullOrEmpty(connectionSettings.SubServiceId))
            {
                // But we need to check, if the specified subservice exist, because the client doesnt read the actual configuration values
                subService = this.Main.FindSubService(connectionSettings.SubServiceId);
                // An unknown id stops before any connection is attempted and returns status code
                // 7.
                if (subService == null)
                {
                    // Cant find subservice with the id this.Settings.SubService
                    return new Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>
                    {
                        Status = Evtaria.Models.BMCBPPM.CallStatuses.Error,
                        StatusCode = 7,
                        StatusDescriptions = this.GetStatusDescriptions("ERROR_SUB_SERVICE_NOT_FOUND")
                    };
                }
            }

            // Only the service URL is carried over into the connection settings.
            ConnectionSettings bmcBPPMConnectionSettings = new ConnectionSettings
            {
                WebServiceUrl = connectionSettings.ServiceUrl
            };
            // Without a sub-service the connection is given an empty name instead of a sub-service
            // name.
            ConnectionV1 connection = (subService != null) ? new ConnectionV1(bmcBPPMConnectionSettings, subService.Name, Logger) : new ConnectionV1(bmcBPPMConnectionSettings, "", Logger);
            try
            {
                // Connecting has its own try so connect failures and query failures get distinct
                // default codes, 19000 versus 19001.
                connection.Connect();
            }
            catch (Exception eConnect)
            {
                // Default-Error
                int errorCode = 19000;
                string errorTrace = "SERVICE_STATUS_ERROR_CONNECTION";
                // Connection-Exception
                if (eConnect.InnerException is Exceptions.ConnectionException eConnection)
                {
                    // Only the inner exception is inspected: if it is a ConnectionException, its
                    // code and string key replace the defaults. For example, a connect failure
                    // with any other inner exception yields StatusCode 19000 and descriptions for
                    // SERVICE_STATUS_ERROR_CONNECTION.
                    errorCode = eConnection.ErrorCode;
                    errorTrace = eConnection.ErrorStringKey;
                }
                // Return
                return new Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>
                {
                    Status = Evtaria.Models.BMCBPPM.CallStatuses.Error,
                    StatusDescriptions = this.GetStatusDescriptions(errorTrace),
                    StatusCode = errorCode
                };
            }

            try
            {
                // On success Status is OK and Data holds the query result; StatusCode and
                // StatusDescriptions are left unset.
                var callResult = connection.GetEventManager();
                return new Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>
                {
                    Status = Evtaria.Models.BMCBPPM.CallStatuses.OK,
                    Data = callResult
                };
            }
            catch (Exception eQuery)
            {
                // Default-Error
                int errorCode = 19001;
                // Same mapping as the connect step, but the default code is 19001; a
                // ConnectionException wrapped as inner exception still overrides it.
                string errorTrace = "SERVICE_STATUS_ERROR_CONNECTION";
                // Connection-Exception
                if (eQuery.InnerException is Exceptions.ConnectionException eConnection)
                {
                    errorCode = eConnection.ErrorCode;
                    errorTrace = eConnection.ErrorStringKey;
                }
                // Return
                return new Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>
                {
                    Status = Evtaria.Models.BMCBPPM.CallStatuses.Error,
                    StatusDescriptions = this.GetStatusDescriptions(errorTrace),
                    StatusCode = errorCode
                };
            }
        }
        #endregion
    }
}
