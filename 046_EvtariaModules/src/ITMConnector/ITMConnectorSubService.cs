/*
 * Connector sub-service for ITM: it queues incoming event messages and polls the ITM side through
 * an ITMEventController. ConnectorSource_Initialize must run before any poll or connectivity
 * check, because it creates the controller that those calls use. Uninitialize cleans up the
 * controller and drops it. Each call turns its outcome into an internal ServiceStatuses value, and
 * SetStatus maps that value to a framework health value and a resource key. Failed polls are
 * logged and reported. When ReduceLoggingOnSameException is set, runs of the same innermost
 * exception are counted so that only the first ExceptionReductionLimit of them are logged.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;
using Evtaria.Modules.ITMConnector.Core;
using Evtaria.Modules.ITMConnector.Core.Exceptions;
using System.Collections.Generic;


namespace Evtaria.Modules.ITMConnector
{
    public sealed class ITMConnectorSubService : ConnectorSubService
    {
        #region Fields and Properties

        /// <summary>
        /// Values 0 to 4 are lifecycle states and map to plain health values. From 5 up they are
        /// error states, each reported as Error with its own resource key.
        /// UnknownError has no case of its own and falls to the default key.
        /// </summary>
        public enum ServiceStatuses : int
        {
            Unitialized = 0,
            Inactive = 1,
            OK = 2,
            UnknownError = 3,
            Starting = 4,

            ConnectionError = 5,
            AuthenticationError = 6,
            DatabaseAccess = 7,
            DatabaseConnection = 8,
            ArgumentNull = 9,
            EnpointAccessError = 10,
            ErrorHandleMessage = 11,
            ErrorHubAlias = 12,
            ErrorInitializing = 13,
            ErrorIO = 14,
            ErrorMemory = 15,
            ErrorProtocol = 16,
            ErrorSecurity = 17,
            ErrorUnknownXMLFile = 18,
            ErrorURI = 19,
            ErrorXMLParser = 20,
            ErrorXMLFile = 21,
            ErrorNoEventSources = 22,
            ErrorInvalidEventSources = 23,
            ErrorServerInternal = 24,
            ErrorPrivileges = 25,
            ErrorHttp = 26
        }

        [ConfigurationParam()]
        public string TivoliServer { get; set; }

        [ConfigurationParam()]
        public string RemoteHub { get; set; }

        [ConfigurationParam()]
        public string Username { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }

        [ConfigurationParam()]
        public int UnassociatedEvents { get; set; }

        [ConfigurationParam()]
        public string ValidEventSources { get; set; }

        [ConfigurationParam()]
        public int StatusCheck { get; set; }

        [ConfigurationParam()]
        public int EventExpirationTime1 { get; set; }

        [ConfigurationParam()]
        public int EventExpirationTime2 { get; set; }

        [ConfigurationParam()]
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// When true, PullThirdPartyItems groups repeated poll failures; when false, every failure
        /// is logged and reported.
        /// </summary>
        [ConfigurationParam()]
        public bool ReduceLoggingOnSameException { get; set; }

        /// <summary>
        /// The largest run of identical consecutive poll failures that is still logged. With a
        /// value of 0, grouped failures are never logged.
        /// </summary>
        [ConfigurationParam()]
        public int ExceptionReductionLimit { get; set; }

        [ConfigurationParam()]
        public int TimeToCheckForEventNonExistence { get; set; }

        [ConfigurationParam()]
        public int UnassociatedEventsCloseTime { get; set; }


        #endregion

        #region Fields


        private ITMEventController m_itmEventController;

        /// <summary>
        /// Length of the current run of consecutive poll failures whose innermost exception matches
        /// m_pollingLastException in type and message.
        /// </summary>
        private int m_pollingExceptionCount;
        /// <summary>
        /// Innermost exception of the most recent grouped poll failure; it is compared by type and
        /// message, not by reference.
        /// </summary>
        private Exception m_pollingLastException;

        /// <summary>
        /// Created on the first initialization and kept across later ones. Event messages are
        /// appended while holding a lock on this list instance, so other readers must lock the same
        /// object.
        /// </summary>
        public List<CXMLMessage> ListMessages { get; private set; }

        #endregion

        #region Properties

        [ConfigurationParam()]
        public int NumberEventsUsedForAgentAndDefinitionRequest { get; set; }

        [ConfigurationParam()]
        public int NumberEventsUsedForResolvedRequest { get; set; }

        [ConfigurationParam()]
        public bool LogSoapRequestAndResponse { get; set; }

        #endregion

        #region Helper

        ServiceStatuses Status
        {
            get { return m_Status; }
        }

        ServiceStatuses m_Status;

        /// <summary>
        /// Stores the status and then reports the matching health. Lifecycle states map to plain
        /// healths, and error states map to Error plus a resource key. Only ErrorHttp forwards
        /// args, for example SetStatus(ErrorHttp, 503) reports Error with SERVICE_STATUS_HTTP_ERROR
        /// and the argument 503. UnknownError has no case, so it falls to the default key.
        /// </summary>
        void SetStatus(ServiceStatuses status, params object[] args)
        {
            m_Status = status;

            // An inactive sub-service always reports Inactive, whatever status was requested, so
            // even an error raised while inactive is shown as Inactive.
            if (!IsActive) m_Status = ServiceStatuses.Inactive;

            switch (Status)
            {
                case ServiceStatuses.OK: SetServiceStatus(ServiceHealths.OK); break;
                case ServiceStatuses.Inactive: SetServiceStatus(ServiceHealths.Inactive); break;
                case ServiceStatuses.Starting: SetServiceStatus(ServiceHealths.Starting); break;
                case ServiceStatuses.Unitialized: SetServiceStatus(ServiceHealths.Unknown); break;
                //
                case ServiceStatuses.ConnectionError: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_CONNECTION_ERROR"); break;
                case ServiceStatuses.AuthenticationError: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_AUTHENTICATION"); break;

                case ServiceStatuses.DatabaseAccess: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_DATABASE"); break;
                case ServiceStatuses.DatabaseConnection: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SQL"); break;
                case ServiceStatuses.ArgumentNull: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_ARGUMENT_NULL"); break;
                case ServiceStatuses.EnpointAccessError: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_ENDPOINT"); break;
                case ServiceStatuses.ErrorHandleMessage: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_HANDLEMESSAGE"); break;
                case ServiceStatuses.ErrorHubAlias: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_HUB_ALIAS"); break;
                case ServiceStatuses.ErrorIO: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_IO"); break;
                case ServiceStatuses.ErrorInitializing: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INITIALIZED"); break;
                case ServiceStatuses.ErrorMemory: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_MEMORY"); break;
                case ServiceStatuses.ErrorProtocol: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_PROTOCOL"); break;
                case ServiceStatuses.ErrorSecurity: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SECURITY"); break;
                case ServiceStatuses.ErrorUnknownXMLFile: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN_XMLFILE"); break;
                case ServiceStatuses.ErrorURI: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_URI"); break;
                case ServiceStatuses.ErrorXMLParser: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_XML_PARSER"); break;
                case ServiceStatuses.ErrorXMLFile: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_XMLFILE"); break;
                case ServiceStatuses.ErrorNoEventSources: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_NO_EVENT_SOURCES"); break;
                case ServiceStatuses.ErrorInvalidEventSources: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_EVENT_SOURCES"); break;
                case ServiceStatuses.ErrorServerInternal: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_INTERNAL_SERVER"); break;
                case ServiceStatuses.ErrorPrivileges: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_MISSING_PRIVILEGES"); break;
                case ServiceStatuses.ErrorHttp: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_HTTP_ERROR", args); break;
                default: SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN"); break;
            }
        }

        /// <summary>
        /// Adds a ServiceStatus entry with the base's health text, rendered in the requested
        /// culture, to the base collection.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            NameValueCollection col = base.GetDynamicProperties(culture);

            col["ServiceStatus"] = base.ServiceStatusToString(culture);

            return col;
        }

        #endregion

        #region Properties & Fields

        /// <summary>
        /// Looks the main module up through the WindowsService instance on every access instead of
        /// caching it.
        /// </summary>
        private ITMConnectorMainModule ITMConnector { get { return WindowsService.GetInstance().GetModule<ITMConnectorMainModule>(); } }

        #endregion

        #region Connector Implementation

        /// <summary>
        /// Asks the connector base for third-party polling in normal mode, and that polling calls
        /// ConnectorSource_PullThirdPartyItems.
        /// </summary>
        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            return new ConnectorServiceSettings()
            {
                ThirdPartyPolling = true,
                ThirdPartyPollingMode = ConnectorPollingMode.Normal
            };
        }

        /// <summary>
        /// Switches to Starting only from OK, Unitialized or Inactive. An existing error status
        /// stays until a poll succeeds. Each call builds and initializes a new controller. An
        /// ITMServiceException sets its own status and is rethrown, and any other exception becomes
        /// UnknownError and is wrapped.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                if (Status == ServiceStatuses.OK || Status == ServiceStatuses.Unitialized || Status == ServiceStatuses.Inactive) SetStatus(ServiceStatuses.Starting);

                if (ListMessages == null) ListMessages = new List<CXMLMessage>();

                m_itmEventController = new ITMEventController(this);
                m_itmEventController.Initialize();

                return new ConnectorServiceTaskResult(true);
            }
            catch (ITMServiceException e)
            {
                SetStatus(e.ServiceStatus);
                throw;
            }
            catch (Exception ex)
            {
                SetStatus(ServiceStatuses.UnknownError);
                throw new ITMServiceException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTORSETUP, ServiceStatuses.UnknownError, ex);
            }
        }

        /// <summary>
        /// Leaves the status untouched. After the first cleanup the field is null, so a second call
        /// simply returns success.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            try
            {
                if (m_itmEventController != null)
                {
                    m_itmEventController.CleanUp();
                    m_itmEventController = null;
                }
                return new ConnectorServiceTaskResult(true);
            }
            catch (ITMServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ITMServiceException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOREXIT, ServiceStatuses.UnknownError, ex);
            }
        }

        /// <summary>
        /// Queues only messages whose header type is exactly "event" (case-sensitive) and
        /// acknowledges each one as "transmitted" while still holding the list lock. Messages of
        /// any other type are skipped, yet the whole input array is returned as HandledItems. A
        /// non-ITM exception sets UnknownError and is rethrown wrapped and tagged
        /// ErrorHandleMessage.
        /// </summary>
        protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            try
            {
                foreach (CXMLMessage msg in arrayMessages)
                {
                    string strMessageType = msg.GetNodeValue("mm_message/mm_header/@type");

                    if (!string.IsNullOrEmpty(strMessageType) && strMessageType.Equals("event"))
                    {
                        lock (ListMessages)
                        {
                            ListMessages.Add(msg);
                            ITMConnector.SendStatusMessage(msg, "transmitted", 0, string.Empty);
                        }
                    }
                }
                return new ConnectorServiceHandleResult<CXMLMessage>() { HandledItems = arrayMessages, WasSuccessful = true };
            }
            catch (ITMServiceException ex)
            {
                SetStatus(ex.ServiceStatus, ex.ServiceStatusArgs);
                throw;
            }
            catch (Exception ex)
            {
                SetStatus(ServiceStatuses.UnknownError);
                throw new ITMServiceException(StringTable.LOG_ERROR_GENERIC_ISSUE_HANDLEMESSAGE, ServiceStatuses.ErrorHandleMessage, ex);
            }
        }

        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            // A single message takes the same path as a batch.
            ConnectorSource_HandleMessages(new CXMLMessage[] { xmlMessage });
        }

        /// <summary>
        /// Because of this, every connectivity check also processes pending events and can change
        /// the status.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity()
        {
            // The ITM system does not offer an availability check, so a poll is used instead
            return ConnectorSource_PullThirdPartyItems();
        }

        /// <summary>
        /// Returns the number of processed events with success. The inner block turns each failure
        /// into an ITMServiceException after setting the status, and the outer block decides
        /// whether that failure is logged; a failure always returns 0 with failure and is never
        /// rethrown.
        /// </summary>
        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            try
            {
                try
                {
                    int processedEvents = m_itmEventController.ProcessEvents();

                    // Only the first success after a non-OK status sets OK and writes the init log
                    // entry, so steady successful polls log nothing.
                    if (Status != ServiceStatuses.OK)
                    {
                        SetStatus(ServiceStatuses.OK);
                        Logger.LogInfo(this, "Init", string.Empty, StringTable.LOG_INFO_INIT);
                    }

                    return new ConnectorServicePollingResult(processedEvents, true);
                }
                catch (ITMServiceException rfce)
                {
                    SetStatus(rfce.ServiceStatus, rfce.ServiceStatusArgs);
                    throw;
                }
                catch (Exception ex)
                {
                    SetStatus(ServiceStatuses.UnknownError);
                    throw new ITMServiceException(StringTable.LOG_ERROR_GENERIC_ISSUE_POLL_EVENTS, ServiceStatuses.UnknownError, ex);
                }
            }
            catch (ITMServiceException fce)
            {
                //Handle Exceptions

                if (!ReduceLoggingOnSameException)
                {
                    SetStatus(fce.ServiceStatus, fce.ServiceStatusArgs);
                    Logger.LogError(fce.InfoMessage);
                    ITMConnector.HandleException(fce, ExceptionLevel.Error, ExceptionFlags.None, fce.ErrorCode, this);
                    return new ConnectorServicePollingResult(0, false);
                }

                // reduce logging and group similar exception information

                Exception tmpException = fce;

                while (tmpException.InnerException != null) tmpException = tmpException.InnerException;

                // The exception is unwrapped to its innermost cause first, so two wrappers around
                // the same timeout count as a repeat. Example with a limit of 3: five identical
                // failures give counts 1 to 5, the first three are logged, and the last two are
                // only counted. A different failure resets the count to 1.
                if (m_pollingLastException != null && tmpException.GetType().Equals(m_pollingLastException.GetType()) && tmpException.Message.Equals(m_pollingLastException.Message))
                {
                    m_pollingExceptionCount++;
                }
                else
                {
                    m_pollingExceptionCount = 1;
                }
                m_pollingLastException = tmpException;

                // Failures above the limit skip this block. Their status was already set by the
                // inner catch, so the health stays current without new log entries.
                if (m_pollingExceptionCount <= ExceptionReductionLimit)
                {
                    SetStatus(fce.ServiceStatus, fce.ServiceStatusArgs);
                    Logger.LogError(fce.InfoMessage);
                    ITMConnector.HandleException(fce, ExceptionLevel.Error, ExceptionFlags.None, fce.ErrorCode, this);
                }
            }
            return new ConnectorServicePollingResult(0, false);
        }
        #endregion
    }
}
