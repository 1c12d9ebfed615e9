/*
 * Runs one connector sub service. It owns a JobExecutor and a lazily created
 * HPSMIncidentSubService, and passes the base connector's initialize, uninitialize, batch message
 * handling, connectivity check and polling calls on to that implementor. Each outcome sets a
 * ServiceStatuses value, which SetStatus maps to a service health and a status text key. When
 * SlowdownOnExceptions is on, repeated identical polling failures switch polling to a 55-second
 * interval. A later successful pull, a healthy connectivity check or a different failure puts back
 * the configured interval. PullThirdPartyItems, SlowDownPolling and ResetPolling share the failure
 * counter, the last exception and the slowed flag.
 */
using Evtaria.Common;
using Evtaria.Modules.EA;
using Evtaria.Modules.HpSmConnector.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Evtaria.Modules.HpSmConnector
{
    public sealed class HpConnectorSubService : ConnectorSubService
    {
        #region ServiceStatusValues

        // Must be ordered by severity
        public enum ServiceStatuses
        {
            Unitialized,
            Inactive,
            OK,
            UnknownError,
            Starting,
            ConnectionError,
            AuthenticationError,
            UriFormat,
            Endpoint,
            Security,
            Soap,
            Http,
            Protocol,
            Timeout
        }

        #endregion

        #region Monitoring queue reset	
        /// <summary>
        /// Counts consecutive polling failures whose innermost exception matches
        /// m_exPollingLastException in type and message. A different failure sets it to 1, and a
        /// successful ResetPolling sets it to 0.
        /// </summary>
        private int m_nPollingExceptionCount;
        private Exception m_exPollingLastException = null;
        /// <summary>
        /// True while polling runs at SlowDownPollingInterval. Successful initializes, successful
        /// pulls and healthy connectivity checks test it to put back the normal interval.
        /// </summary>
        private bool m_bPollingSlowed = false;

        #endregion Monitoring queue reset

        #region JobExecutor
        // JobExecutor interface
        private JobExecutor m_jobExecutor;
        public JobExecutor JobExecutor => m_jobExecutor;


        #endregion JobExecutor


        #region ConfigurationParams
        [ConfigurationParam]
        public bool SlowdownOnExceptions { get; set; }

        [ConfigurationParam]
        public bool FilterConnectorUpdates { get; set; }


        /// <summary>
        /// Created on first read with this sub service as owner, so the getter never returns null.
        /// </summary>
        [ConfigurationObject]
        public HPSMIncidentSubService SubServiceImplementor
        {
            get
            {
                if (m_subServiceImplementor == null)
                {
                    m_subServiceImplementor = new HPSMIncidentSubService(this);
                }
                return m_subServiceImplementor;
            }
        }
        private HPSMIncidentSubService m_subServiceImplementor;
        #endregion ConfigurationParams

        #region Constructor

        public HpConnectorSubService()
        {
            // One JobExecutor per sub service; Initialize sets its IsActive to true and
            // Uninitialize sets it back to false.
            m_jobExecutor = new JobExecutor(this);
        }
        #endregion Constructor

        #region Polling Behaviour

        /// <summary>
        /// Slow down polling in milliseconds when exceptions occur.
        /// </summary>
        private static int SlowDownPollingInterval
        {
            // 55 × 1000 = 55,000 ms, the interval used while polling is slowed.
            get { return 55 * 1000; }
        }

        /// <summary>
        /// Number of repeated exceptions after which polling is slowed down.
        /// </summary>
        private static int SlowDownExceptionLimit
        {
            // With a limit of 3, the third identical failure in a row triggers the slowdown, and
            // the first two are reported through HandleException.
            get { return 3; }
        }

        /// <summary>
        /// The sub service reaches its module through the static singleton, not through an owner
        /// reference.
        /// </summary>
        private static HpConnectorMainModule HpConnector
        {
            get
            {
                return (HpConnectorMainModule.Instance);
            }
        }
        #endregion Polling Behaviour

        #region Source Interface

        /// <summary>
        /// Asks for third-party polling in normal mode; a new settings object is built on each
        /// call.
        /// </summary>
        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            ConnectorServiceSettings settings = new ConnectorServiceSettings();
            settings.ThirdPartyPolling = true;
            settings.ThirdPartyPollingMode = ConnectorPollingMode.Normal;
            return settings;
        }
        #endregion

        #region Status
        enum Keys
        {
            ServiceStatus
        }

        private ServiceStatuses m_Status;

        private ServiceStatuses Status
        {
            get { return m_Status; }
        }
        /// <summary>
        /// When the service is not active, any requested status is replaced by Inactive. For
        /// example, SetStatus(OK) on an inactive service reports ServiceHealths.Inactive. Timeout
        /// maps to a warning rather than an error, and UnknownError falls to the default branch.
        /// </summary>
        private void SetStatus(ServiceStatuses status, params object[] args)
        {
            m_Status = status;

            if (!IsActive)
            {
                m_Status = ServiceStatuses.Inactive;
            }

            switch (Status)
            {
                case ServiceStatuses.OK:
                    SetServiceStatus(ServiceHealths.OK);
                    break;

                case ServiceStatuses.Inactive:
                    SetServiceStatus(ServiceHealths.Inactive);
                    break;

                case ServiceStatuses.Starting:
                    SetServiceStatus(ServiceHealths.Starting);
                    break;

                case ServiceStatuses.Unitialized:
                    SetServiceStatus(ServiceHealths.Unknown);
                    break;

                case ServiceStatuses.ConnectionError:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION");
                    break;

                case ServiceStatuses.AuthenticationError:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTHENTICATION");
                    break;

                case ServiceStatuses.UriFormat:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_URI");
                    break;

                case ServiceStatuses.Endpoint:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_ENDPOINT");
                    break;

                case ServiceStatuses.Security:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SECURITY");
                    break;

                case ServiceStatuses.Soap:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SOAP");
                    break;

                case ServiceStatuses.Http:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_HTTP");
                    break;

                case ServiceStatuses.Protocol:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_PROTOCOL");
                    break;

                case ServiceStatuses.Timeout:
                    SetServiceStatus(ServiceHealths.Warning, "SERVICE_STATUS_WARNING_TIMEOUT");
                    break;

                default:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
                    break;
            }
        }
        public override string ServiceStatusToString(CultureInfo culture)
        {
            return base.ServiceStatusToString(culture);
        }
        #endregion

        #region ConnectorServiceInterface

        /// <summary>
        /// The order matters here. Status goes to Starting, and if the health still reads Unknown,
        /// an OK health with the initializing key replaces it. The implementor is initialized
        /// before the executor is marked active, and polling is synced to the configured interval.
        /// If polling was still slowed, ResetPolling initializes the implementor again and puts
        /// back the normal interval.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                SetStatus(ServiceStatuses.Starting);
                if (ServiceStatus.ServiceHealth == ServiceHealths.Unknown)
                {
                    SetServiceStatus(ServiceHealths.OK, "SERVICE_STATUS_INITIALIZING");
                }
                Logger.LogDebug(StringTable.INFO_CONNECTOR_INITIALIZING);
                SubServiceImplementor.Initialize();
                m_jobExecutor.IsActive = true;
                SubServiceImplementor.SynchPollingInterval(IntervalsAndDelays.ThirdPartyPollingInterval);
                if (m_bPollingSlowed)
                    ResetPolling();
                return (new ConnectorServiceTaskResult(true));
            }
            catch (ServiceException seEx)
            {
                // A ServiceException carries its own status and arguments; the bare throw rethrows
                // it with its stack intact.
                SetStatus(seEx.ServiceStatus, seEx.ServiceStatusArgs);
                throw;
            }
            catch (Exception ex)
            {
                SetStatus(ServiceStatuses.UnknownError);
                throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOR_INIT, ex);
            }
        }
        /// <summary>
        /// The implementor is uninitialized before the executor is marked inactive; other
        /// exceptions are wrapped with the exit message.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            try
            {
                if (SubServiceImplementor != null)
                {
                    SubServiceImplementor.Uninitialize();
                }
                m_jobExecutor.IsActive = false;

                return (new ConnectorServiceTaskResult(true));
            }
            catch (ServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOR_EXIT, ex);
            }
        }

        /// <summary>
        /// Single messages are refused; messages arrive in batches through
        /// ConnectorSource_HandleMessages.
        /// </summary>
        protected override void HandleMessage(Xml.CXMLMessage xmlMessage)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The whole batch is reported as handled. Any result that did not send its own status
        /// message gets a "rejected" status message, so the sender still learns its outcome. The
        /// logged count is the batch size.
        /// </summary>
        protected override ConnectorServiceHandleResult<Xml.CXMLMessage> ConnectorSource_HandleMessages(Xml.CXMLMessage[] arrayMessages)
        {
            var handledXMLMessages = new List<Xml.CXMLMessage>();
            var handledEntries = new List<ConnectorEntity>();
            handledXMLMessages.AddRange(arrayMessages);

            try
            {
                var messageResults = SubServiceImplementor.HandleMessagesFromEA(arrayMessages.ToList());

                // If the message was not successfully handled somehow,
                // markt them as unhandled by sending a StatusMessage.
                foreach (var message in messageResults.Where(r => !r.StatusMessageSent))
                    HpConnector.SendStatusMessage(message.Message, "rejected", -1, StringTable.STATUS_MESSAGE_HANDLING_UNKNOWN);

                Logger.LogDebug(string.Format(CultureInfo.CurrentCulture,
                   StringTable.INFO_HANDLE_MESSAGES_PROCESSED, handledXMLMessages.Count));

                return (new ConnectorServiceHandleResult<Xml.CXMLMessage>() { HandledItems = arrayMessages, WasSuccessful = true });
            }
            catch (ServiceException se)
            {
                SetStatus(se.ServiceStatus, se.ServiceStatusArgs);
                throw se;
            }
            catch (Exception ex)
            {
                SetStatus(ServiceStatuses.UnknownError);
                throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_HANDLEMESSAGE, ex);
            }
        }

        /// <summary>
        /// Reports success only when the implementor says its connection is healthy; a healthy
        /// check while slowed puts back normal polling.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity()
        {
            bool bConnectionHealthy = SubServiceImplementor != null && SubServiceImplementor.IsConnectionHealthy;

            if (m_bPollingSlowed && bConnectionHealthy)
                ResetPolling();

            return (new ConnectorServiceTaskResult()
            {
                WasSuccessful = bConnectionHealthy
            });
        }
        /// <summary>
        /// The inner try turns every failure into a ConnectorException, so the outer catch only
        /// deals with one type. On success, the status becomes OK only if it was not OK already,
        /// and "initialized" is logged when it was Starting. The result count is the number of
        /// pulled entities.
        /// </summary>
        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            try
            {
                try
                {
                    List<ConnectorEntity> alerts = SubServiceImplementor.PullEntityEvents().ToList();

                    if (Status != ServiceStatuses.OK)
                    {
                        if (Status == ServiceStatuses.Starting) { Logger.LogInfo(StringTable.INFO_CONNECTOR_INITIALIZED); }
                        SetStatus(ServiceStatuses.OK);
                    }

                    if (m_bPollingSlowed)
                        ResetPolling();

                    return (new ConnectorServicePollingResult(alerts.Count, true));
                }
                catch (ServiceException seEx)
                {
                    SetStatus(seEx.ServiceStatus, seEx.ServiceStatusArgs);
                    // Rewraps the ServiceException as a ConnectorException, keeping its message,
                    // inner exception and error code.
                    var ex = new ConnectorException(seEx.Message, seEx.InnerException);
                    ex.ErrorCode = seEx.ErrorCode;
                    throw ex;
                }
                catch (Exception ex)
                {
                    SetStatus(ServiceStatuses.UnknownError);
                    throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, ex);
                }
            }
            catch (ConnectorException ex)
            {
                // Without slowdown, every failure is reported with its error code and the poll
                // returns zero items.
                if (!SlowdownOnExceptions)
                {
                    HpConnector.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, ex.ErrorCode, this);
                    return (new ConnectorServicePollingResult(0, false));
                }
                // Process the exception
                Exception exLast = ex;
                // Compares the innermost exception, so the wrappers added above do not hide
                // repeats. Example: three timeouts in a row with the same message give counts 1, 2
                // and 3, and the third triggers SlowDownPolling.
                while (exLast.InnerException != null)
                    exLast = exLast.InnerException;
                if (m_exPollingLastException != null && exLast.GetType().Equals(m_exPollingLastException.GetType()) && exLast.Message.Equals(m_exPollingLastException.Message))
                {
                    ++m_nPollingExceptionCount;
                }
                else
                {
                    // A different failure restarts the count at 1. If polling was slowed, a
                    // successful ResetPolling then sets the count to 0, so three more identical
                    // failures are needed to slow it again. An exception from ResetPolling here
                    // leaves this method.
                    m_nPollingExceptionCount = 1;
                    if (m_bPollingSlowed)
                        ResetPolling();
                }
                m_exPollingLastException = exLast;
                // While slowed, failures still update the count and the last exception but are not
                // reported.
                if (!m_bPollingSlowed)
                {
                    // After many occurences of the same exception
                    // reset the ThirdPartyInterval-Value to 55 seconds
                    if (m_nPollingExceptionCount >= SlowDownExceptionLimit)
                    {
                        SlowDownPolling();
                    }
                    else
                    {
                        // Log error about exception occurance
                        HpConnector.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, -1, this);
                    }
                }
            }

            // Every failure path ends here with zero items and no success.
            return (new ConnectorServicePollingResult(0, false));
        }


        /// <summary>
        /// With bResetSubscription true, the implementor is initialized again before the interval
        /// is set. Errors are reported, not thrown: ModuleException keeps its error code, anything
        /// else uses -1, and the method returns false.
        /// </summary>
        private bool SynchPollingInterval(int nPollingInterval, bool bResetSubscription)
        {
            try
            {
                if (bResetSubscription)
                {
                    SubServiceImplementor.Initialize();
                }
                SubServiceImplementor.SynchPollingInterval(nPollingInterval);

                return true;
            }
            catch (ModuleException me)
            {
                HpConnector.HandleException(me, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, me.ErrorCode, this);
            }
            catch (Exception ex)
            {
                HpConnector.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, -1, this);
            }
            return false;
        }

        /// <summary>
        /// State changes only when the interval sync succeeds. If it fails, the flag stays false,
        /// so the next identical failure (count 4, still at least 3) tries again.
        /// </summary>
        private void SlowDownPolling()
        {
            try
            {
                // Temporarily slow down polling if multiple exceptions occured
                if (SynchPollingInterval(SlowDownPollingInterval, false))
                {
                    IntervalsAndDelays.ThirdPartyAccessIntervalAfterError = SlowDownPollingInterval;
                    m_bPollingSlowed = true;
                    HpConnector.SendInfoMessage(this, "warning", string.Format(StringTable.STATUS_POLLING_SLOWED, Name), -1);
                    Logger.LogInfo(string.Format(StringTable.STATUS_POLLING_SLOWED, Name));
                }
            }
            catch (ServiceException seEx)
            {
                SetStatus(seEx.ServiceStatus, seEx.ServiceStatusArgs);
                var ex = new ConnectorException(seEx.Message, seEx.InnerException);
                ex.ErrorCode = seEx.ErrorCode;
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, ex);
            }
        }

        /// <summary>
        /// Reads the configured interval, initializes the implementor again, and on success clears
        /// the slowed flag and counter and announces the reset.
        /// </summary>
        private void ResetPolling()
        {
            try
            {
                int nPollingInterval = IntervalsAndDelays.ThirdPartyPollingInterval;
                if (SynchPollingInterval(nPollingInterval, true))
                {
                    IntervalsAndDelays.ThirdPartyAccessIntervalAfterError = nPollingInterval;
                    m_bPollingSlowed = false;
                    m_nPollingExceptionCount = 0;
                    HpConnector.SendInfoMessage(this, "information", string.Format(StringTable.STATUS_POLLING_RESET, Name), 0);
                    Logger.LogInfo(string.Format(StringTable.STATUS_POLLING_RESET, Name));
                }
            }
            catch (ServiceException seEx)
            {
                SetStatus(seEx.ServiceStatus, seEx.ServiceStatusArgs);
                var ex = new ConnectorException(seEx.Message, seEx.InnerException);
                ex.ErrorCode = seEx.ErrorCode;
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, ex);
            }
        }
        #endregion ConnectorServiceInterface
        #region DynamicProperties
        /// <summary>
        /// Adds the localized service status text under the key "ServiceStatus" to the base
        /// properties.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            NameValueCollection nvcDynamicProperties = base.GetDynamicProperties(culture);
            nvcDynamicProperties[Keys.ServiceStatus.ToString()] = ServiceStatusToString(culture);
            return (nvcDynamicProperties);
        }
        #endregion
    }
}
