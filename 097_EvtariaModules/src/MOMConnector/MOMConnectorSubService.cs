/*
 * Connects the event server's XML messages to an OpsMgr connector service and forwards OpsMgr
 * alerts back to the server. Setting OpsMgrVersion creates the connector service by reflection,
 * and nothing else works until it exists. Initialization hooks this class's callbacks into that
 * service, then runs Setup and Initialize. Incoming batches are parsed into alert objects,
 * inserted or updated in OpsMgr, and answered with status messages. Polling pulls alerts, and the
 * forwarding callbacks send them on and return the ones sent. Every failure is turned into a
 * service status by SetStatus, which maps it to a health value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using Evtaria.Modules;
using Evtaria.Models;
using Evtaria.Modules.EA;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices;

using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Exceptions;

using Evtaria.Xml;


namespace Evtaria.Modules.MOMConnector
{
    public class MOMConnectorSubService : ConnectorSubServiceV2
    {
        #region Attributes
        #region Member Variables
        /// <summary>
        /// Stays null until OpsMgrVersion is set to a value whose class the executing assembly can
        /// create. Almost every method dereferences it without a check.
        /// </summary>
        private ConnectorService m_ConnectorService = null;
        /// <summary>
        /// These five fields cache the callback delegates so each event always gets the same
        /// delegate instance, built from the bound instance methods on first use.
        /// </summary>
        private ConnectorService.EventConnectorIDReceivedHandler m_EventHandlerConnectorIDReceived;
        private ConnectorService.EventForwardAlerts m_EventHandlerForwardNewAlerts;
        private ConnectorService.EventForwardAlerts m_EventHandlerForwardUpdatedAlerts;
        private ConnectorService.EventHandlerAlertUpdateResultHandler m_EventHandlerSuccessfulAlertUpdate;
        private ConnectorService.EventHandlerAlertUpdateResultHandler m_EventHandlerFailedAlertUpdate;
        private int m_nSCDataAccessRunAsAccountType = 1;

        /// <summary>
        /// Last status passed to SetStatus, stored as Inactive whenever the sub-service is
        /// inactive. Initialization reads it back to see whether Setup or Initialize changed it.
        /// </summary>
        private ServiceStatuses m_Status;
        private string m_strMonitoringToolName = String.Empty;
        #endregion

        #region Config Settings
        /// <summary>
        /// Both flags are read from app settings on every access and match only the exact,
        /// case-sensitive text "true". A value of "True" or "1" reads as false.
        /// </summary>
        public bool AlwaysAcknowledgeSCOMAlerts { get { return (ConfigurationManager.AppSettings["AlwaysAcknowledgeSCOMAlerts"] == "true"); } }
        public bool LogWholeXMLMessage { get { return (ConfigurationManager.AppSettings["LogWholeXMLMessage"] == "true"); } }

        [ConfigurationParam]
        public int SCDataAccessRunAsAccountType
        {
            get
            {
                return m_nSCDataAccessRunAsAccountType;
            }
            set
            {
                m_nSCDataAccessRunAsAccountType = value;
            }
        }

        [ConfigurationParam]
        public string MonitoringToolName
        {
            get
            {
                return m_strMonitoringToolName;
            }

            set
            {
                m_strMonitoringToolName = value;
            }
        }

        /// <summary>
        /// Selects which connector service implementation is used, by mapping the enum value to a
        /// class name in this assembly.
        /// </summary>
        [ConfigurationParam]
        public ConnectorService.ConnectorServices OpsMgrVersion
        {
            get
            {
                // The getter works backwards from the runtime class name of the connector service.
                // It throws if no service exists or if its class name is not a member of the enum.
                return (ConnectorService.ConnectorServices)(System.Enum.Parse(typeof(ConnectorService.ConnectorServices), this.m_ConnectorService.GetType().Name));
            }

            set
            {
                // Assembly.CreateInstance returns null when no such type exists, so an unknown
                // version leaves the connector service null.
                this.m_ConnectorService = (ConnectorService)(Assembly.GetExecutingAssembly().CreateInstance( ConnectorService.GetAssembledClassName(value) ));

                // The created service gets a back reference to this sub-service only when creation
                // succeeded.
                if (this.m_ConnectorService != null)
                    this.m_ConnectorService.SubService = this;
            }
        }

        /// <summary>
        /// The property has only a getter, so the instance can be replaced only through
        /// OpsMgrVersion.
        /// </summary>
        [ConfigurationObject]
        public ConnectorService ConnectorService
        {
            get
            {
                return m_ConnectorService;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Looked up from the service singleton on each access, not cached, so it reflects the
        /// module registered at the time of the call.
        /// </summary>
        private MOMConnectorMainModule MOMConnector
        {
            get
            {
                return WindowsService.GetInstance().GetModule<MOMConnectorMainModule>();
            }
        }

        /// <summary>
        /// Lazy getter: the first read builds the delegate and stores it, and later reads return
        /// that same delegate.
        /// </summary>
        private ConnectorService.EventConnectorIDReceivedHandler EventHandlerConnectorIDReceived
        {
            get
            {
                return this.m_EventHandlerConnectorIDReceived ?? (this.m_EventHandlerConnectorIDReceived = this.OnConnectorIDReceived);
            }
        }

        private ConnectorService.EventForwardAlerts EventHandlerForwardNewAlerts
        {
            get
            {
                return this.m_EventHandlerForwardNewAlerts ?? (this.m_EventHandlerForwardNewAlerts = this.OnForwardNewAlerts);
            }
        }

        private ConnectorService.EventForwardAlerts EventHandlerForwardUpdatedAlerts
        {
            get
            {
                return this.m_EventHandlerForwardUpdatedAlerts ?? (this.m_EventHandlerForwardUpdatedAlerts = this.OnForwardUpdatedAlerts);
            }
        }

        private ConnectorService.EventHandlerAlertUpdateResultHandler EventHandlerSuccessfulAlertUpdate
        {
            get
            {
                return this.m_EventHandlerSuccessfulAlertUpdate ?? (this.m_EventHandlerSuccessfulAlertUpdate = this.OnSuccessfulAlertUpdate);
            }
        }

        private ConnectorService.EventHandlerAlertUpdateResultHandler EventHandlerFailedAlertUpdate
        {
            get
            {
                return this.m_EventHandlerFailedAlertUpdate ?? (this.m_EventHandlerFailedAlertUpdate = this.OnFailedAlertUpdate);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Asks the framework for third-party polling in normal mode. That polling is what reaches
        /// ConnectorSource_PullThirdPartyItems and, through it, the health check.
        /// </summary>
        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            return new Evtaria.Modules.EA.ConnectorServiceSettings()
            {
                ThirdPartyPolling = true,
                ThirdPartyPollingMode = Evtaria.Modules.EA.ConnectorPollingMode.Normal,
            };
        }

        #region ConnectorService Wrappers
        // Retrieves the service status
        private ServiceStatuses Status
        {
            get
            {
                return this.m_Status;
            }
        }

        // Sets status of service in different scenarios
        private void SetStatus(ServiceStatuses status, params object[] args)
        {
            // The requested status is stored first. If the sub-service is inactive, it is
            // overwritten, so an inactive service always reports Inactive whatever was requested.
            this.m_Status = status;

            if (IsActive == false)
                this.m_Status = ServiceStatuses.Inactive;

            // Maps each status to a health value and, for errors, to a resource key. For example,
            // SetStatus(AuthenticationError) on an active service reports Error with the
            // authentication key.
            switch (this.Status)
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

                case ServiceStatuses.NotInstalled:
                    SetServiceStatus(ServiceHealths.Warning);
                    break;

                case ServiceStatuses.AuthenticationError:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTHENTICATION");
                    break;

                // Only this case passes the extra arguments on, so the SDK-missing text can
                // include the service display name given by the caller.
                case ServiceStatuses.SDKMissing:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SDK_MISSING", args);
                    break;

                case ServiceStatuses.ResolutionStateAlreadyExists:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_RESOLUTION_STATE_ALREADY_EXISTS");
                    break;

                case ServiceStatuses.Unsupported_Version:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNSUPPORTED_VERSION");
                    break;

                case ServiceStatuses.InvalidGuid:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_GUID");
                    break;

                case ServiceStatuses.InvalidStatus:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_STATUS");
                    break;

                case ServiceStatuses.InvalidUrl:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_URL");
                    break;

                case ServiceStatuses.ConnectorInstallError:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTOR_INSTALL");
                    break;

                case ServiceStatuses.SDKServiceNotRunning:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SDK_SERVICE_NOT_RUNNING");
                    break;

                case ServiceStatuses.SDKErrorDueToInstalledSCSMConsole:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SDK_SCSM_CONSOLE_INSTALLED");
                    break;

                case ServiceStatuses.EmptyGuid:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_EMPTY_GUID");
                    break;

                // Statuses without a case of their own, such as UnknownError, end here with the
                // generic unknown-error key.
                default:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
                    break;
            }
        }

        /// <summary>
        /// Use to Subscribe our local handler to our connector's events.
        /// </summary>
        protected override Evtaria.Modules.EA.ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            // Every failure path below sets a status and then throws a MOMConnectorException. The
            // caller never sees the original exception type except as the inner exception.
            try
            {
                // Initial Status: Intializing....
                SetStatus(ServiceStatuses.Starting);

                // Adding local handlers to connector events...

                ConnectorService.OnConnectorIDReceived = null;
                // Each event property is assigned, not combined, so running initialization again
                // leaves exactly one handler per event rather than stacking duplicates.
                ConnectorService.OnConnectorIDReceived = this.EventHandlerConnectorIDReceived; 

                ConnectorService.OnForwardNewAlerts = null;
                ConnectorService.OnForwardNewAlerts = this.EventHandlerForwardNewAlerts;

                ConnectorService.OnForwardUpdatedAlerts = null;
                ConnectorService.OnForwardUpdatedAlerts = EventHandlerForwardUpdatedAlerts;

                ConnectorService.OnAlertUpdateSuccessful = null;
                ConnectorService.OnAlertUpdateSuccessful = this.EventHandlerSuccessfulAlertUpdate;

                ConnectorService.OnAlertUpdateFailed = null;
                ConnectorService.OnAlertUpdateFailed = this.EventHandlerFailedAlertUpdate;

                // Setup runs before Initialize. The debug line after Setup prints the ConnectorID,
                // so the ID is read once Setup has finished.
                Logger.LogDebug(this, "Init", string.Empty, "Trying to setup the Product Connector in OpsMgr...");
                // Setup and initialize our connector...
                ConnectorService.Setup();

                Logger.LogDebug(this, "Init", string.Empty, "Trying to initialize the Product Connector with the following GUID: " + ConnectorService.ConnectorID.ToString());
                ConnectorService.Initialize();

                // If the status is still Starting, nothing during Setup or Initialize changed it,
                // so it moves to OK. Otherwise the status already set is kept, and only a debug
                // entry is written.
                if (this.Status == ServiceStatuses.Starting)
                {
                    SetStatus(ServiceStatuses.OK);
                    Logger.LogInfo(this, "Init", string.Empty, "Product Connector successfully initialized in OpsMgr.");
                }
                else
                {
                    Logger.LogDebug(this, "Init", string.Empty, "Product Connector successfully initialized in OpsMgr.");
                }

                return new Evtaria.Modules.EA.ConnectorServiceTaskResult(true);
            }
            catch (FileNotFoundException exc)
            {
                // A missing file whose message names the Microsoft.EnterpriseManagement SDK
                // assemblies is reported as SDK missing, with an info message to the main module.
                // Any other missing file is rethrown unchanged.
                if (exc.Message.Contains("Microsoft.EnterpriseManagement"))
                {
                    SetStatus(ServiceStatuses.SDKMissing, StringTable.SERVICE_DISPLAY_NAME);

                    string strErrorMessage = string.Format(StringTable.LOG_ERROR_SDK_MISSING, StringTable.SERVICE_DISPLAY_NAME);
                    MainModule.SendInfoMessage(this, "error", strErrorMessage, Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ServiceInitError);

                    throw new MOMConnectorException(strErrorMessage, exc); // Re-Throw new Exception
                }
                else
                {
                    throw exc;
                }
            }
            catch (ResolutionStateExistsException exc)
            {
                SetStatus(ServiceStatuses.ResolutionStateAlreadyExists);

                throw new MOMConnectorException(string.Format(StringTable.LOG_ERROR_RESOLUTIONSTATE_EXISTS, exc.ResolutionState), exc); // Re-Throw new Exception
            }
            catch (InvalidConnectorIDException exc)
            {
                // Connector exceptions carry their own status, and it is applied as given. This
                // lets the thrower choose between statuses such as InvalidGuid and EmptyGuid.
                SetStatus(exc.ServiceStatus);

                throw new MOMConnectorException(string.Format(StringTable.LOG_ERROR_CONNECTORID_MISSING, ConnectorService.ConnectorID), exc); // Re-Throw new Exception
            }
            catch (UnsupportedOpsMgrVersion exc)
            {
                SetStatus(ServiceStatuses.Unsupported_Version);

                // Builds "major.minor" strings for both versions, for example 6 and 1 give "6.1",
                // so the log text can show supported against found.
                string strSupportedVersion = string.Format("{0}.{1}", exc.SupportedOpsMgrMajorVersion, exc.SupportedOpsMgrMinorVersion);
                string strAvailableVersion = string.Format("{0}.{1}", exc.AvailableOpsMgrMajorVersion, exc.AvailableOpsMgrMinorVersion);

                throw new MOMConnectorException(string.Format(StringTable.LOG_ERROR_UNSUPPORTED_MOM_VERSION, strSupportedVersion, strAvailableVersion), exc); // Re-Throw new Exception
            }
            catch (ConnectorInstallationException exc)
            {
                SetStatus(exc.ServiceStatus);

                throw new MOMConnectorException(StringTable.LOG_ERROR_CONNECTORID_EMPTY, exc);
            }
            catch (ConnectorServiceSetupException exc)
            {
                SetStatus(exc.ServiceStatus);

                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTORSETUP, exc); // Re-Throw new Exception
            }
            catch (ConnectorServiceException exc)
            {
                SetStatus(exc.ServiceStatus);

                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTORSETUP, exc); // Re-Throw new Exception
            }
            catch (Exception exc)
            {
                SetStatus(ServiceStatuses.UnknownError);

                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTORSETUP, exc); // Re-Throw new Exception
            }
        }

        /// <summary>
        /// Use to Remove local event handlers from our connector and calls Uninitialize() to disconnect from SCOM.
        /// </summary>
        protected override Evtaria.Modules.EA.ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            // Handlers are detached before Uninitialize, so no callback reaches this sub-service
            // while or after the connector service shuts down.
            try
            {
                // Removing event handlers from connector events...
                ConnectorService.OnConnectorIDReceived = null;
                ConnectorService.OnForwardNewAlerts = null;
                ConnectorService.OnForwardUpdatedAlerts = null;
                ConnectorService.OnAlertUpdateSuccessful = null;
                ConnectorService.OnAlertUpdateFailed = null;

                ConnectorService.Uninitialize();

                return new Evtaria.Modules.EA.ConnectorServiceTaskResult(true);
            }
            catch (ConnectorServiceException exc)
            {
                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOREXIT, exc); // Re-Throw new Exception
            }
            catch (Exception exc)
            {
                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOREXIT, exc); // Re-Throw new Exception
            }
        }

        protected override Evtaria.Modules.EA.ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
        {
            // Parsed alerts are split by type into inserts and updates. Messages whose type is
            // neither New nor Update end up in neither list and get no status message.
            List<AlertOpsMgr> lstInsertedAlerts = new List<AlertOpsMgr>();
            List<AlertOpsMgr> lstUpdatedAlerts = new List<AlertOpsMgr>();
            List<CXMLMessage> lstReceivedXMLMessages = new List<CXMLMessage>();

            lstReceivedXMLMessages.AddRange(arrayMessages);
            try
            {
                foreach (CXMLMessage xmlMessage in lstReceivedXMLMessages)
                {
                    try
                    {
                        // Creating AlertOpsMgr object...
                        AlertOpsMgr newAlertObject = this.ConnectorService.GetNewAlertObject();
                        newAlertObject.ParseFromXml(xmlMessage, ConnectorService.ConnectorName, ConnectorService.ResolutionState);
                        // The processor keeps the source message with the alert, so the success
                        // and failure callbacks can answer that exact message. Its
                        // StatusMessageSent flag records whether they did.
                        newAlertObject.CustomProperty = new StatusMessageProcessor(xmlMessage); 

                        // List it in the proper list
                        switch (newAlertObject.AlertType)
                        {
                            case AlertOpsMgr.AlertTypes.New:
                                lstInsertedAlerts.Add(newAlertObject);
                                break;

                            case AlertOpsMgr.AlertTypes.Update:
                                lstUpdatedAlerts.Add(newAlertObject);
                                break;
                        }
                    }
                    catch (InvalidAlertException exc)
                    {
                        Logger.LogError("The received message from EA Server is invalid. Message will be discarded: " + Logger.FormatExceptionLogString(exc));
                        Logger.LogError("XML: " + xmlMessage.ToString());
                    }
                }

                // Inserting Alerts...
                Type alertObjectType = this.ConnectorService.GetNewAlertObject().GetType();
                AlertOpsMgr[] arrayInsertedMessages = (AlertOpsMgr[])Array.CreateInstance(alertObjectType, lstInsertedAlerts.Count);
                AlertOpsMgr[] arrayUpdatedMessages = (AlertOpsMgr[])Array.CreateInstance(alertObjectType, lstUpdatedAlerts.Count);
                for (int i = 0; i < arrayInsertedMessages.Length; i++)
                    arrayInsertedMessages[i] = lstInsertedAlerts[i];

                for (int i = 0; i < arrayUpdatedMessages.Length; i++)
                    arrayUpdatedMessages[i] = lstUpdatedAlerts[i];

                // Inserts run before updates. Each call is skipped when its list is empty, so an
                // all-invalid batch makes no OpsMgr call.
                if (lstInsertedAlerts.Count > 0)
                    this.ConnectorService.InsertAlerts(arrayInsertedMessages);

                // Updating Alerts...
                if (lstUpdatedAlerts.Count > 0)
                    this.ConnectorService.UpdateAlerts(arrayUpdatedMessages);

                // Send Status Messages
                List<AlertOpsMgr> lstAllProcessedAlerts = new List<AlertOpsMgr>();
                lstAllProcessedAlerts.AddRange(lstInsertedAlerts);
                lstAllProcessedAlerts.AddRange(lstUpdatedAlerts);
                // Any alert whose update callback did not mark the status as sent is answered as
                // "rejected" with code -1. Every parsed message therefore gets some status reply.
                foreach (AlertOpsMgr itAlert in lstAllProcessedAlerts)
                {
                    // This check can only fail if an alert lost the processor set during parsing;
                    // the whole batch then fails through the generic catch below.
                    if (itAlert.CustomProperty is StatusMessageProcessor == false)
                        throw new ApplicationException("Internal error, StatusMessageProcessor is missing.");

                    StatusMessageProcessor itStatusMessageProcessor = (StatusMessageProcessor)itAlert.CustomProperty;
                    if (itStatusMessageProcessor.StatusMessageSent == false)
                        this.MOMConnector.SendStatusMessage(itStatusMessageProcessor.Message, "rejected", -1, StringTable.STATUS_MESSAGE_HANDLING_UNKNOWN);
                }

                // HandledItems is the full input array, including messages discarded as invalid,
                // so the framework treats the whole batch as handled.
                return new Evtaria.Modules.EA.ConnectorServiceHandleResult<CXMLMessage>
                {
                    HandledItems = arrayMessages,
                    WasSuccessful = true
                };
            }
            catch (ConnectorServiceAlertUpdateException exc)
            {
                SetStatus(exc.ServiceStatus);

                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_UPDATEALERTS, exc); // Re-Throw new Exception
            }
            catch (ConnectorServiceException exc)
            {
                SetStatus(exc.ServiceStatus);

                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOREXIT, exc); // Re-Throw new Exception
            }
            catch (Exception exc)
            {
                SetStatus(ServiceStatuses.UnknownError);

                throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_HANDLEMESSAGE, exc); // Re-Throw new Exception
            }
        }

        /// <summary>
        /// The batch result is discarded here. Errors still surface, because the batch method
        /// throws rather than returning failure.
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            // A single message takes the same path as a batch.
            ConnectorSource_HandleMessages(new CXMLMessage[] { xmlMessage });
        }

        protected override Evtaria.Modules.EA.ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
        {
            // The health check runs a full poll, so checking health also pulls and forwards
            // alerts. Any failure in the poll shows up here as an unsuccessful result.
            ConnectorServicePollingResult result = ConnectorSource_PullThirdPartyItems();
            // The poll method catches its own errors and returns (0, false), so health is false on
            // any failure. The null check only guards the result itself.
            return new Evtaria.Modules.EA.ConnectorServiceTaskResult() { WasSuccessful = (result != null && result.WasSuccessful) };
        }

        /// <summary>
        /// Use to read alert objects from SCOM and send them back to SC.
        /// </summary>
        protected override Evtaria.Modules.EA.ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            try
            {
                #region Original Code
                int intPulledAlerts;
                try
                {
                    // Getting active alerts...
                    intPulledAlerts = ConnectorService.PullAlerts();

                    if (!StringTable.SERVICE_STATUS_OK.Equals(StringComparison.OrdinalIgnoreCase))
                        SetStatus(ServiceStatuses.OK);

                    // A successful pull reports its count with success true.
                    return new ConnectorServicePollingResult(intPulledAlerts, true);
                }
                catch (InvalidConnectorIDException exc)
                {
                    SetStatus(exc.ServiceStatus);
                    throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, exc); // Re-Throw new Exception
                }
                catch (ConnectorServiceAlertAcknowledgementException exc)
                {
                    SetStatus(exc.ServiceStatus);
                    throw new MOMConnectorException(StringTable.LOG_ERROR_ALERT_ACK, exc); // Re-Throw new Exception
                }
                catch (ConnectorServiceInvalidStatusException exc)
                {
                    SetStatus(exc.ServiceStatus);
                    throw new MOMConnectorException(StringTable.LOG_ERROR_PULLALERTS_INVALID_STATUS, exc); // Re-Throw new Exception
                }
                catch (ConnectorServiceOperationException exc)
                {
                    SetStatus(exc.ServiceStatus);
                    throw new MOMConnectorException(string.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, exc), exc);
                }
                catch (ConnectorServiceException exc)
                {
                    SetStatus(exc.ServiceStatus);
                    throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, exc); // Re-Throw new Exception
                }
                catch (Exception exc)
                {
                    SetStatus(ServiceStatuses.UnknownError);
                    throw new MOMConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, exc); // Re-Throw new Exception
                }
                #endregion
            }
            catch (MOMConnectorException exc)
            {
                Logger.LogError(Logger.FormatExceptionLogString(exc));
            }

            // Reached only after a caught failure. The zero count and false flag are what
            // ConnectorSource_CheckConnectionHealth reads as unhealthy.
            return new ConnectorServicePollingResult(0, false);
        }
        #endregion

        #region ConnectorService Events
        /// <summary>
        /// Use to Receive and Save our ConnectorID we read earlier.
        /// </summary>
        /// <param name="guidConnectorID">Received ConnectorID.</param>
        public void OnConnectorIDReceived(Guid guidConnectorID)
        {
            // A failed save is not thrown. It is reported three ways: the log, the Windows event
            // log and an info message with a config error code.
            if (MOMConnector.SaveModuleConfiguration() == false)
            {
                string strMessage = StringTable.INFO_ERROR_SAVE_CONFIGURATION;
                Logger.LogError(this, "OnConnectorIDReceived", string.Empty, strMessage);
                MOMConnector.WriteEventLogEntry(strMessage, EventLogEntryType.Error);
                MOMConnector.SendInfoMessage(this, "error", strMessage, Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ConfigError);
            }
        }

        public AlertOpsMgr[] OnForwardNewAlerts(AlertOpsMgr[] arrayAlerts)
        {
            // A null array comes back as null and an empty array as itself, without creating a
            // result array.
            if (arrayAlerts == null || arrayAlerts.Length == 0)
            {
                return arrayAlerts;
            }

            // We cannot simply write to a list as this list might be modified from different threads at the same time.
            ConcurrentBag<AlertOpsMgr> successfulAlerts = new ConcurrentBag<AlertOpsMgr>();
        
            // This is a loop with ~5 seconds waiting time for each message determined by the SC server. 
            // therefore we use Task Parallel from .NET to parallelize this.
            Parallel.ForEach(arrayAlerts, alert =>
            {
                // Alerts already resolved are not sent. They still count as successful, so the
                // connector service treats them as handled.
                if (alert.IsResolved)
                {
                    // Excluding this alert from the forwarding since it is already resolved in SCOM (Grooming), so no need to send it to SC
                    Logger.LogInfo(string.Format("This new alert has been EXCLUDED FROM FORWARDING as it is already resolved in SCOM -> {0}", GetAlertSummaryString(alert)));
                    
                    // Including the alert to the succeeded alerts as doesn't need processing, so it is pulled from the ProductConnector.
                    successfulAlerts.Add(alert);
                    return;
                }

                // The message's event name and the sender's service GUID are overwritten after
                // conversion, which marks it as a new alert from this sub-service.
                CXMLMessage newMessage = alert.ConvertToXml(MOMConnector.GetServiceFrom(this), MonitoringToolName);

                newMessage.PutNode("mm_message/mm_event/@name", "NewAlert");
                newMessage.PutNode("mm_message/mm_header/@service_from_guid", ServiceID.ToString());

                // The send uses the alert's last-modified time converted to local time.
                MainModule.SendMessageStatusCodes sendMessageCode = MOMConnector.SendMessage(newMessage, alert.TimeLastModified.ToLocalTime());

                // The full XML is logged only when the setting is on and the send failed, and this
                // check runs before any override.
                if (LogWholeXMLMessage && sendMessageCode == MainModule.SendMessageStatusCodes.Error)
                    Logger.LogError(string.Format("Unable to transmit following alert {0}", newMessage.GetXml()));

                // With the override on, a failed send is treated as sent. The alert then joins the
                // successful set and is not retried.
                if (AlwaysAcknowledgeSCOMAlerts && sendMessageCode == MainModule.SendMessageStatusCodes.Error)
                {
                    sendMessageCode = MainModule.SendMessageStatusCodes.MessageSent;
                    Logger.LogError(string.Format("The new alert with unique event id \"{0}\" COULD NOT BE FORWARDED to MMEA. Alert acknowledge override used. -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }

                // Only MessageSent adds the alert to the result. Errors, duplicates handled by
                // another HA server and unknown codes leave it out, so the connector service can
                // treat those alerts as not forwarded.
                if (sendMessageCode == MainModule.SendMessageStatusCodes.Error)
                {
                    Logger.LogError(string.Format("The new alert with unique event id \"{0}\" COULD NOT BE FORWARDED to MMEA -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }
                else if (sendMessageCode == MainModule.SendMessageStatusCodes.DuplicateDetected)
                {
                    Logger.LogInfo(string.Format("The new alert with unique event id \"{0}\" has been recognised as DUPLICATE event and will be processed by the connector on other HA Server -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }
                else if (sendMessageCode == MainModule.SendMessageStatusCodes.MessageSent)
                {
                    Logger.LogInfo(string.Format("The new alert with unique event id \"{0}\" has been SUCCESSFULLY FORWARDED to MMEA -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                    successfulAlerts.Add(alert);
                }
                else
                {
                    Logger.LogWarn("Unknown status received when attempting to send a message to the queue: " + sendMessageCode.ToString());
                    Logger.LogWarn(string.Format("The new alert with unique event id \"{0}\" has POSSIBLY NOT BEEN FORWARDED to MMEA -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }
            });

            // The result array takes the element type of the input array, so a caller passing a
            // derived-type array gets the same type back. Its order follows the bag, not the
            // input.
            AlertOpsMgr[] arrResult = (AlertOpsMgr[])Array.CreateInstance(arrayAlerts.GetType().GetElementType(), successfulAlerts.Count);
            successfulAlerts.CopyTo(arrResult, 0);
            return arrResult;
        }

        public AlertOpsMgr[] OnForwardUpdatedAlerts(AlertOpsMgr[] arrayAlerts)
        {
            // Same empty-input rule as for new alerts: null or empty input is returned unchanged.
            if (arrayAlerts == null || arrayAlerts.Length == 0)
            {
                return arrayAlerts;
            }

            // We cannot simply write to a list as this list might be modified from different threads at the same time.
            ConcurrentBag<AlertOpsMgr> successfulAlerts = new ConcurrentBag<AlertOpsMgr>();

            // This is a loop with ~5 seconds waiting time for each message determined by the SC server.
            // therefore we use Task Parallel from .NET to parallelize this.
            Parallel.ForEach(arrayAlerts, alert =>
            {
                // The event name is set to AlertUpdate here, so the receiver can tell updates from
                // new alerts.
                CXMLMessage newMessage = alert.ConvertToXml(MOMConnector.GetServiceFrom(this), MonitoringToolName);

                newMessage.PutNode("mm_message/mm_event/@name", "AlertUpdate");
                newMessage.PutNode("mm_message/mm_header/@service_from_guid", ServiceID.ToString());

                MainModule.SendMessageStatusCodes sendMessageCode = MOMConnector.SendMessage(newMessage, alert.TimeLastModified.ToLocalTime());

                if (LogWholeXMLMessage && sendMessageCode == MainModule.SendMessageStatusCodes.Error)
                    Logger.LogError(string.Format("Unable to transmit following alert {0}", newMessage.GetXml()));

                // The override works as it does for new alerts: with AlwaysAcknowledgeSCOMAlerts
                // on, a failed send is counted as sent.
                if (AlwaysAcknowledgeSCOMAlerts && sendMessageCode == MainModule.SendMessageStatusCodes.Error)
                {
                    sendMessageCode = MainModule.SendMessageStatusCodes.MessageSent;
                    Logger.LogError(string.Format("The alert update with unique event id \"{0}\" COULD NOT BE FORWARDED to MMEA. Alert acknowledge override used. -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }

                if (sendMessageCode == MainModule.SendMessageStatusCodes.Error)
                {
                    Logger.LogError(string.Format("The alert update with unique event id \"{0}\" COULD NOT BE FORWARDED to MMEA -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }
                else if (sendMessageCode == MainModule.SendMessageStatusCodes.DuplicateDetected)
                {
                    Logger.LogInfo(string.Format("The alert update with unique event id \"{0}\" has been recognised as DUPLICATE event and will be processed by the connector on other HA Server -> {1}",
                        newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }
                else if (sendMessageCode == MainModule.SendMessageStatusCodes.MessageSent)
                {
                    Logger.LogInfo(string.Format("The alert update with unique event id \"{0}\" has been SUCCESSFULLY FORWARDED to MMEA -> {1}",
                       newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                    successfulAlerts.Add(alert);
                }
                else
                {
                    Logger.LogWarn("Unknown Status received when attempting to send a message to the queue: " + sendMessageCode.ToString());
                    Logger.LogWarn(string.Format("The alert update with unique event id \"{0}\" has POSSIBLY NOT BEEN FORWARDED to MMEA -> {1}",
                       newMessage.GetNodeValue("mm_message/mm_header/@timestamp"), GetAlertSummaryString(alert)));
                }

            });

            // The result array takes the input array's element type, and its order follows the
            // bag.
            AlertOpsMgr[] arrResult = (AlertOpsMgr[])Array.CreateInstance(arrayAlerts.GetType().GetElementType(), successfulAlerts.Count);
            successfulAlerts.CopyTo(arrResult, 0);
            return arrResult;
        }

        /// <summary>
        /// Sends a status message for the successfully updated alert.
        /// </summary>
        public void OnSuccessfulAlertUpdate(AlertOpsMgr successfulUpdatedAlert, string strError)
        {
            // Only alerts built by ConnectorSource_HandleMessages carry the processor. An alert
            // from anywhere else makes this callback throw.
            if (successfulUpdatedAlert.CustomProperty is StatusMessageProcessor == false)
                throw new ApplicationException("Internal error, StatusMessageProcessor is missing.");

            StatusMessageProcessor statusMessageProcessor = (StatusMessageProcessor)successfulUpdatedAlert.CustomProperty;
            
            string returnedMessage = (string.Format(StringTable.STATUS_ALERT_UPDATE_SUCCESSFUL, successfulUpdatedAlert.AlertId.ToString()));
            Logger.LogInfo(this, "OnSuccessfulAlertUpdate", string.Empty, returnedMessage);
            // Replies to the source message as "transmitted" with code 0, then sets the flag. That
            // stops ConnectorSource_HandleMessages from also sending "rejected" for this alert.
            MOMConnector.SendStatusMessage(statusMessageProcessor.Message, "transmitted", 0, returnedMessage);
            statusMessageProcessor.StatusMessageSent = true;
        }

        /// <summary>
        /// Sends a status message containing the failed alert message.
        /// </summary>
        public void OnFailedAlertUpdate(AlertOpsMgr failedUpdatedAlert, string strError)
        {
            if (failedUpdatedAlert.CustomProperty is StatusMessageProcessor == false)
                throw new ApplicationException("Internal error, StatusMessageProcessor is missing.");

            // A null or empty error becomes an empty string, so the formatted failure text never
            // contains a null argument.
            string strErrorMessage = string.Empty;
            if (!string.IsNullOrEmpty(strError))
                strErrorMessage = strError; ;

            StatusMessageProcessor statusMessageProcessor = (StatusMessageProcessor)failedUpdatedAlert.CustomProperty;
            string returnedMessage = (string.Format(StringTable.STATUS_ALERT_UPDATE_FAILED,
                failedUpdatedAlert.AlertId.ToString(),
                strErrorMessage));
            Logger.LogInfo(this, "OnFailedAlertUpdate", string.Empty, returnedMessage);
            // Replies "failed" with code -1 and marks the status as sent, which suppresses the
            // later "rejected" reply for this alert.
            MOMConnector.SendStatusMessage(statusMessageProcessor.Message, "failed", -1, returnedMessage);
            statusMessageProcessor.StatusMessageSent = true;
        }
        #endregion

        #region Helper methods

        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            NameValueCollection properties = base.GetDynamicProperties(culture);
            // Adds a ServiceStatus entry in the requested culture. Inactive services use the
            // inactive resource text instead of the formatted current status.
            properties.Add("ServiceStatus", IsActive ? ServiceStatusToString(culture) : StringTable.ResourceManager.GetString("SERVICE_STATUS_INACTIVE", culture));
            return properties;
        }

        #region ICultureAware
        public void CultureChanged(CultureInfo newCulture)
        {
            // Passes the new culture straight to the connector service and keeps no culture of its
            // own.
            ConnectorService.CultureChanged(newCulture);
        }
        #endregion


        /// <summary>
        /// Returns a summary of AlertOpsMgr as String.
        /// </summary>
        /// <param name="alert">An object of AlertOpsMgr.</param>
        /// <returns>Alert Summary.</returns>
        public string GetAlertSummaryString(AlertOpsMgr alert)
        {
            string strMonitoringObjectFullName = string.Empty;
            // Only the 2007 alert type has a monitoring object full name; for other alert types
            // the summary gets an empty string in its place.
            if (alert is AlertOpsMgr2007)
            {
                strMonitoringObjectFullName = (alert as AlertOpsMgr2007).MonitoringObjectFullName;
            }

            // The connector service formats the summary from the alert ID, description, raise time
            // and object name, so the log format is set by the selected version.
            return ConnectorService.GetAlertSummaryString(alert.AlertId, alert.Description, alert.TimeRaised, strMonitoringObjectFullName);
        }

        #endregion
    }
}
