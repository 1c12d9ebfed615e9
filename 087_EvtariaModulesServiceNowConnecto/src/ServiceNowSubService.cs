/*
 * Connects a ServiceNow incident source to the Evtaria connector host. Initialize copies the
 * configuration properties into a settings object and builds the connector. The host then calls
 * the health check, polling and message-handling overrides, and each of them blocks on the
 * connector's tasks. Polled alerts are forwarded to the main module as XML messages. Incoming
 * alert updates are pushed to ServiceNow and answered with status messages. Errors are mapped onto
 * service health, written to the log, and reported as info messages.
 */
using Evtaria.Common;
using Evtaria.DataAccess.EA;
using Evtaria.Modules;
using Evtaria.Modules.EA;
using Evtaria.Modules.ServiceNowConnector.Common;
using Evtaria.Modules.ServiceNowConnector.Data;
using Evtaria.Modules.ServiceNowConnector.Exceptions;
using Evtaria.Modules.ServiceNowConnector.Models;
using Evtaria.Modules.ServiceNowConnector.Resources;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Evtaria.Modules.ServiceNowConnector
{
    /// <summary>
    /// Runs the ServiceNow connector inside the host's connector lifecycle, turning its task
    /// results into service health and host results.
    /// </summary>
    public class ServiceNowSubService : ConnectorSubServiceV2
    {
        #region Protected Members

        /// <summary>
        /// The three timeouts are in milliseconds, because they are passed straight to
        /// Task.Wait(int).
        /// </summary>
        protected const int TIMEOUT_INITIALIZE = 120000;
        protected const int TIMEOUT_HEALTH_CHECK = 60000;
        protected const int TIMEOUT_POLLING = 30000;

        /// <summary>
        /// Created in the constructor and never replaced. It is switched active only by a
        /// successful Initialize and inactive by Uninitialize.
        /// </summary>
        private JobExecutor m_jobExecutor;

        #endregion Protected Members

        #region Public Members

        public JobExecutor JobExecutor { get { return m_jobExecutor; } }

        /// <summary>
        /// Returns the same value that ForwardAlerts passes to ConvertToXml, taken from the main
        /// module for this instance.
        /// </summary>
        public string ModuleService
        {
            get
            {
                return ServiceNowModuleMain.Instance.GetServiceFrom(this);
            }
        }

        /// <summary>
        /// Assigned only in Initialize, so the health check, polling and message handling need
        /// Initialize to have run first.
        /// </summary>
        internal ServiceConnector ServiceConnector { get; private set; }

        /// <summary>
        /// In this class the configuration properties are read only when Initialize builds the
        /// connector settings, so later changes reach the connector only after another Initialize.
        /// </summary>
        [ConfigurationParam]
        public string WebServiceUrl { get; set; }
        [ConfigurationParam]
        public string AdditionalSysparmQueryString { get; set; }
        [ConfigurationParam]
        public UpdateTypes UpdateType { get; set; }
        [ConfigurationParam]
        public string Username { get; set; }
        [ConfigurationParam(Encrypt = true)]
        public string Password { get; set; }
        [ConfigurationParam]
        public string Cookie { get; set; }

        [ConfigurationParam]
        public bool SetAssignedTo { get; set; }

        [ConfigurationParam]
        public bool ChangeStateOnAcknowledged { get; set; }
        [ConfigurationParam]
        public int StateForAlertAcknowledged { get; set; }

        [ConfigurationParam]
        public bool ChangeStateOnResolved { get; set; }
        [ConfigurationParam]
        public int StateForAlertResolved { get; set; }

        [ConfigurationParam]
        public bool CloseEAAlertsOnIncidentStateChange { get; set; }
        [ConfigurationParam]
        public string[] IncidentStatesForClosingEAAlerts { get; set; }

        #endregion Public Members

        #region Constructors

        public ServiceNowSubService()
        {
            m_jobExecutor = new JobExecutor(this);
        }

        #endregion Constructors

        #region Event Architect Methods

        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            // Turns on third-party polling in normal mode for this service.
            return new ConnectorServiceSettings()
            {
                ThirdPartyPolling = true,
                ThirdPartyPollingMode = ConnectorPollingMode.Normal
            };
        }

        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                // The inner try unwraps task faults; the outer catches turn whatever comes out
                // into health, log and info-message updates.
                try
                {
                    SetServiceStatus(ServiceHealths.Starting);

                    // The state list is built from strings, and entries that are not whole numbers
                    // or are negative are dropped: {"6","x","-2","7"} parses to 6, -1, -2, 7 and
                    // ends up as {6, 7}.
                    ServiceConnectorSettings connectorSettings = new ServiceConnectorSettings()
                    {
                        WebServiceUrl = this.WebServiceUrl,
                        AdditionalSysparmQueryString = this.AdditionalSysparmQueryString,
                        UpdateType = this.UpdateType,
                        Username = this.Username,
                        Password = this.Password,
                        Cookie = this.Cookie,
                        SetAssignedTo = this.SetAssignedTo,
                        SetAcknowledgedState = this.ChangeStateOnAcknowledged,
                        StateAcknowledged = this.StateForAlertAcknowledged,
                        SetResolvedState = this.ChangeStateOnResolved,
                        StateResolved = this.StateForAlertResolved,
                        CloseAlerts = this.CloseEAAlertsOnIncidentStateChange,
                        StatesForClosingAlerts = IncidentStatesForClosingEAAlerts.Select(s => int.TryParse(s, out var n) ? n : -1).Where(n => n >= 0).ToArray(),
                        ConnectionId = Convert.ToString(ID)
                    };

                    ServiceConnector = new ServiceNowConnector(connectorSettings, Logger);

                    var task = ServiceConnector.Initialize();
                    // Wait returns false on timeout without cancelling the task; the status
                    // becomes Unknown instead of Error and the job executor stays inactive.
                    if (!task.Wait(TIMEOUT_INITIALIZE))
                    {
                        // The timeout is logged at info level, and the health status is set to
                        // Unknown on the next line.
                        Logger.LogInfoFormat("Initialization timed out. The initialization task did not complete within {0}ms.", TIMEOUT_INITIALIZE);
                        SetServiceStatus(ServiceHealths.Unknown, "SERVICE_STATUS_ERROR_TIMEOUT");
                        return new ConnectorServiceTaskResult { WasSuccessful = false };
                    }

                    // An unsuccessful result leaves health at Starting, because no error status is
                    // set on this path.
                    bool wasSuccessfull = task.Result;
                    // Health is set to OK and the executor is activated only when the task
                    // returns true.
                    if (wasSuccessfull)
                    {
                        SetServiceStatus(ServiceHealths.OK);
                        m_jobExecutor.IsActive = true;
                    }
                    return new ConnectorServiceTaskResult { WasSuccessful = wasSuccessfull };
                }
                catch (AggregateException e)
                {
                    if (e.InnerException != null)
                    {
                        // The first inner exception is rethrown so that the outer catches can map
                        // a ServiceConnectorException to its own status and error code.
                        throw e.InnerException;
                    }

                    if (e.InnerExceptions != null)
                    {
                        HandleException(e.Message, e, ServiceConnectorStatus.ErrorUnknown, 20184);
                        // Handle runs HandleInnerException on each inner exception, and it
                        // rethrows any inner exception for which that method returns false.
                        e.Handle(HandleInnerException);
                    }
                }
            }
            catch (ServiceConnectorException e)
            {
                // When an inner exception is present, the underlying cause is logged instead of
                // the wrapper.
                HandleException(e.Message, e.InnerException ?? e, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                HandleException("Unknown error while initializing the connection.", e, ServiceConnectorStatus.ErrorUnknown, 20184);
            }

            // Reached only after an exception has been handled; success and timeout return
            // earlier.
            return new ConnectorServiceTaskResult { WasSuccessful = false };
        }

        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            // Only the executor is deactivated; ServiceConnector stays assigned.
            m_jobExecutor.IsActive = false;
            return new ConnectorServiceTaskResult { WasSuccessful = true };
        }

        protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
        {
            try
            {
                try
                {
                    var task = ServiceConnector.IsHealthy();
                    // A task still running after the timeout counts as unhealthy.
                    bool isHealthy = task.Wait(TIMEOUT_HEALTH_CHECK) && task.Result;
                    // For example, a check that completes with true within 60000 ms succeeds,
                    // while one that completes with false, or is still running, reports failure
                    // without changing health.
                    return new ConnectorServiceTaskResult { WasSuccessful = isHealthy };
                }
                catch (AggregateException e)
                {
                    if (e.InnerException != null)
                    {
                        throw e.InnerException;
                    }

                    if (e.InnerExceptions != null)
                    {
                        HandleException(e.Message, e, ServiceConnectorStatus.ErrorUnknown, 20171);
                        e.Handle(HandleInnerException);
                    }
                }
            }
            catch (ServiceConnectorException e)
            {
                HandleException(e.Message, e.InnerException ?? e, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                HandleException("Unknown error while checking connection health.", e, ServiceConnectorStatus.ErrorUnknown, 20171);
            }

            return new ConnectorServiceTaskResult { WasSuccessful = false };
        }
        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            try
            {
                try
                {
                    var task = ServiceConnector.GetAlerts();
                    // Result blocks past the 30000 ms wait if the task is still running.
                    task.Wait(TIMEOUT_POLLING);

                    // If GetAlerts faulted, Result throws an AggregateException, and the catch
                    // below unwraps it.
                    List<Alert> listAlerts = task.Result;
                    List<Alert> listForwardedAlerts = ForwardAlerts(listAlerts);

                    // The result count is the number of alerts actually sent. Duplicates and
                    // failures are left out, and a null alert list counts as zero but still
                    // succeeds.
                    return new ConnectorServicePollingResult(listForwardedAlerts?.Count ?? 0) { WasSuccessful = true };
                }
                catch (AggregateException e)
                {
                    if (e.InnerException != null)
                    {
                        throw e.InnerException;
                    }

                    if (e.InnerExceptions != null)
                    {
                        HandleException(e.Message, e, ServiceConnectorStatus.ErrorUnknown, 20171);
                        e.Handle(HandleInnerException);
                    }
                }
            }
            catch (ServiceConnectorException e)
            {
                HandleException(e.Message, e.InnerException ?? e, e.Status, e.ErrorCode);
            }
            catch (Exception e)
            {
                HandleException("Unknown error while polling incidents.", e, ServiceConnectorStatus.ErrorUnknown, 20171);
            }

            return new ConnectorServicePollingResult(0) { WasSuccessful = false };
        }

        /// <summary>
        /// Sends each alert to the main module and returns only the alerts that were accepted. For
        /// example, three alerts that come back as sent, duplicate and error return a one-item
        /// list. A null input returns null.
        /// </summary>
        protected List<Alert> ForwardAlerts(List<Alert> listAlerts)
        {
            if (listAlerts == null)
            {
                return null;
            }

            var listForwardedAlerts = new List<Alert>();
            foreach (Alert alert in listAlerts)
            {
                CXMLMessage message = alert.ConvertToXml(ServiceNowModuleMain.Instance.GetServiceFrom(this));

                // Picks the wording used in every log line for this alert, depending on whether
                // the alert is new or an update.
                string step = alert.IsAlertNew ? Resources.StringTable.INFO_FORWARD_NEW : Resources.StringTable.INFO_FORWARD_UPDATE;

                // The header's sending service GUID is overwritten with this service's ID after
                // the XML conversion.
                message.PutNode(@"mm_message/mm_header/@service_from_guid", base.ServiceID.ToString());

                // The alert's last timestamp goes with the message, and the returned code decides
                // below whether the alert counts as forwarded.
                var iStatus = ServiceNowModuleMain.Instance.SendMessage(message, alert.LastTimestamp, "SendMessage");
                switch (iStatus)
                {
                    case MainModule.SendMessageStatusCodes.MessageSent:
                        Logger.LogInfo(string.Format(CultureInfo.CurrentCulture, Resources.StringTable.INFO_FORWARD_SUCCESSFUL, step, alert.IncidentId, alert.ShortDescription));
                        listForwardedAlerts.Add(alert);
                        break;
                    case MainModule.SendMessageStatusCodes.DuplicateDetected:
                        Logger.LogInfo(string.Format(CultureInfo.CurrentCulture, Resources.StringTable.INFO_FORWARD_DUPLICATE, step, alert.IncidentId, alert.ShortDescription));
                        break;
                    case MainModule.SendMessageStatusCodes.Error:
                        Logger.LogError(string.Format(CultureInfo.CurrentCulture, Resources.StringTable.INFO_FORWARD_FAILED, step, alert.IncidentId, alert.ShortDescription));
                        break;
                    default:
                        // Unrecognised codes are logged as errors with the raw status appended;
                        // the alert is not counted.
                        Logger.LogError(string.Format(CultureInfo.CurrentCulture, Resources.StringTable.INFO_FORWARD_UNKNOWN, step, alert.IncidentId, alert.ShortDescription, iStatus));
                        break;
                }
            }

            return listForwardedAlerts;
        }

        /// <summary>
        /// Every message that arrives through this single-message override is answered with a
        /// failed status and code -1.
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            // Send response to EA Server
            ServiceNowModuleMain.Instance.SendStatusMessage(xmlMessage, "failed", -1, "Not implemented.");
        }

        /// <summary>
        /// Turns each incoming message into an alert and sends the whole batch to ServiceNow in one
        /// update call. Each message then gets exactly one status reply: transmitted, failed or
        /// rejected.
        /// </summary>
        protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            var listNotHandledMessages = new List<CXMLMessage>();
            var alerts = new List<Alert>();

            // Add the messages to the list of not handled messages
            listNotHandledMessages.AddRange(arrayMessages);

            try
            {
                // Create a list of alert instances for each message
                foreach (CXMLMessage message in listNotHandledMessages)
                {
                    // Each message gets exactly one alert, so the alert list is empty only when
                    // the batch itself is empty.
                    var alert = new Alert();
                    alert.ParseFromXml(message);
                    // The processor keeps the source message on the alert, so that after the
                    // update the status reply can be routed back to that message.
                    alert.StatusMessageProcessor = new StatusMessageProcessor(message);
                    alerts.Add(alert);
                }

                // An empty batch returns success at once, without calling the connector.
                if (alerts.Count == 0)
                {
                    return new ConnectorServiceHandleResult<CXMLMessage>
                    {
                        HandledItems = arrayMessages,
                        WasSuccessful = arrayMessages.Length == 0
                    };
                }

                var updateTask = ServiceConnector.UpdateAlerts(alerts);
                // This Wait has no timeout, so the call blocks until the update finishes. A
                // faulted task surfaces here as an AggregateException, which the general catch
                // wraps.
                updateTask.Wait();

                var updatedAlerts = updateTask.Result;
                foreach (var alert in updatedAlerts)
                {
                    if (alert == null)
                    {
                        continue;
                    }

                    // Alerts that come back without a processor of this type cannot be answered
                    // here; the sweep below does not reach them either.
                    StatusMessageProcessor alertMessageProcessing = alert.StatusMessageProcessor as StatusMessageProcessor;
                    if (alertMessageProcessing == null)
                    {
                        continue;
                    }

                    string message;
                    // Success and NotRequired both reply transmitted with code 0; every other
                    // outcome replies failed with -1 and includes the update reason.
                    if (alert.AlertUpateStatus == AlertUpateStatus.Success)
                    {
                        message = string.Format(CultureInfo.CurrentCulture, Resources.StringTable.STATUS_MESSAGE_ALERT_UPDATE_SUCCESSFUL, alert.AlertUniqueId);
                        ServiceNowModuleMain.Instance.SendStatusMessage(alertMessageProcessing.Message, "transmitted", 0, message);
                    }
                    else if (alert.AlertUpateStatus == AlertUpateStatus.NotRequired)
                    {
                        message = $"Update of alert with unique ID {alert.AlertUniqueId} processed, but no update of the corresponding ServiceNow incident required.";
                        ServiceNowModuleMain.Instance.SendStatusMessage(alertMessageProcessing.Message, "transmitted", 0, message);
                    }
                    else
                    {
                        message = string.Format(CultureInfo.CurrentCulture, Resources.StringTable.STATUS_MESSAGE_ALERT_UPDATE_FAILED, alert.AlertUniqueId, alert.AlertUpdateReason);
                        ServiceNowModuleMain.Instance.SendStatusMessage(alertMessageProcessing.Message, "failed", -1, message);
                    }
                    Logger.LogInfo(message);
                    // Marking the processor keeps the sweep below from sending this message a
                    // second reply.
                    alertMessageProcessing.StatusMessageSent = true;
                }

                // The sweep runs over the original alerts, not the returned ones. For example,
                // three messages with only two updated alerts returned give two transmitted or
                // failed replies and one rejected reply.
                foreach (var status in alerts.Select(a => a.StatusMessageProcessor as StatusMessageProcessor).Where(s => s != null && !s.StatusMessageSent))
                {
                    ServiceNowModuleMain.Instance.SendStatusMessage(status.Message, "rejected", -1, Resources.StringTable.STATUS_MESSAGE_NOT_HANDLED);
                    Logger.LogDebug(string.Format(CultureInfo.CurrentCulture, Resources.StringTable.STATUS_MESSAGE_NOT_HANDLED, listNotHandledMessages.Count));
                }

                // HandledItems is the full input array, even when some messages were answered as
                // failed or rejected.
                return new ConnectorServiceHandleResult<CXMLMessage>
                {
                    HandledItems = arrayMessages,
                    WasSuccessful = true
                };
            }
            catch (ServiceConnectorException e)
            {
                SetServiceStatusByConnectorStatus(e.Status, e);
                // The connector exception is rethrown unchanged once its status has been applied
                // to health.
                throw;
            }
            catch (Exception e)
            {
                SetServiceStatusByConnectorStatus(ServiceConnectorStatus.ErrorUnknown, e);
                // Any other exception sets unknown-error health and is rethrown wrapped, with the
                // original exception kept as the inner exception.
                throw new ServiceConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_HANDLE_MESSAGES, ServiceConnectorStatus.ErrorUnknown, e);
            }
        }

        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            // Get the base configuration first
            NameValueCollection dynamicProperties = base.GetDynamicProperties(culture);

            // The current service status text, in the requested culture, is appended to the base
            // properties.
            dynamicProperties.Add("ServiceStatus", ServiceStatusToString(culture));

            return dynamicProperties;
        }

        #endregion

        #region Helper

        /// <summary>
        /// Used as the AggregateException.Handle callback. It logs the exception and returns true
        /// to mark it handled; if logging itself throws, it returns false, so Handle rethrows that
        /// exception.
        /// </summary>
        private bool HandleInnerException(Exception ex)
        {
            try
            {
                string message = ex.Message;
                if (string.IsNullOrEmpty(ex.Message))
                {
                    message = "An unexpected error occured.";
                }

                Logger.LogErrorFormat("Inner Exception: {0} | Exception: {1}", message, Logger.FormatExceptionLogString(ex));
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Sets health from the connector status, logs the message with its internal code and
        /// status, and sends an error info message to the main module. An empty message is replaced
        /// by a generic one, and a null exception leaves the info text's exception part empty.
        /// </summary>
        protected void HandleException(string strError, Exception exception, ServiceConnectorStatus connectorStatus, int nErrorCode)
        {
            if (string.IsNullOrEmpty(strError))
            {
                strError = "An unexpected error occured.";
            }

            SetServiceStatusByConnectorStatus(connectorStatus, exception);
            Logger.LogErrorFormat("{0} | Internal Error Code: {1} | Connector Status: {2} | Exception: {3}",
                strError, nErrorCode, connectorStatus.ToString(), Logger.FormatExceptionLogString(exception));
            ServiceNowModuleMain.Instance.SendInfoMessage(this, "error", string.Format("{0} | Exception: {1}", strError, exception?.Message), nErrorCode);
        }

        /// <summary>
        /// A null status leaves health unchanged; every other status sets Error and differs
        /// only in the resource key of the message.
        /// </summary>
        protected void SetServiceStatusByConnectorStatus(ServiceConnectorStatus? connectorStatus, Exception ex = null)
        {
            if (connectorStatus == null)
            {
                return;
            }

            switch(connectorStatus.Value)
            {
                case ServiceConnectorStatus.ErrorNotFound:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_NOT_FOUND");
                    break;
                case ServiceConnectorStatus.ErrorAuthentication:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_AUTHENTICATION");
                    break;
                case ServiceConnectorStatus.ErrorForbidden:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_FORBIDDEN");
                    break;
                case ServiceConnectorStatus.ErrorConnection:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_CONNECTION");
                    break;
                case ServiceConnectorStatus.ErrorUnknown:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_UNKNOWN");
                    break;
                case ServiceConnectorStatus.ErrorTimeout:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_TIMEOUT");
                    break;
                // Statuses without a case of their own use the same unknown-error key as
                // ErrorUnknown.
                default:
                    SetServiceStatus(ServiceHealths.Error, ex, "SERVICE_STATUS_ERROR_UNKNOWN");
                    break;
            };
        }

        #endregion
    }
}
