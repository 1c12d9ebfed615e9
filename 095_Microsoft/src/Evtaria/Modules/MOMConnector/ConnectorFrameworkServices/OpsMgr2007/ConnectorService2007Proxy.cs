/*
 * Wraps a WCF connector-framework client for an Operations Manager management group. It installs
 * and initializes a connector, pulls its pending alerts, sorts them into new and updated sets
 * using the SCOMDataManager tracking store, passes each set to caller callbacks and then
 * acknowledges what those callbacks return. It also writes alert changes back one history entry at
 * a time. A single client instance lives in m_cfWebService; the CFWebService getter rebuilds it
 * when it is missing or faulted, and CloseConnection discards it, optionally re-running
 * Uninitialize and Initialize. Web service calls in the pull, acknowledge, install and update
 * paths are serialized by m_lockClientActivity. m_lockObjectAlertAcknowledgement keeps a pull's
 * forward-and-acknowledge step from interleaving with a whole update pass. Settings.ConnectorId
 * must be set, by InstallConnector or by the caller, before Initialize, PullAlerts or UpdateAlerts
 * are used.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.ServiceModel;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Evtaria.Modules.MOMConnector;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Exceptions;
using Evtaria.Modules.MOMConnector.Data;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2007
{
    /// <summary>
    /// Each instance owns one client channel and one recycle timestamp, so a separate proxy should
    /// be used for each connector ID.
    /// </summary>
    public class ConnectorService2007Proxy
    {
        #region Properties

        /// <summary>
        /// Backing field for Logger; the getter fills it on first read when no logger was assigned.
        /// </summary>
        private CTraceLogger m_logger;
        /// <summary>
        /// Supplies the endpoint, identity, connector ID and tuning values read throughout the
        /// class. InstallConnector writes ConnectorId back into this object, so the caller's
        /// settings instance sees the new ID.
        /// </summary>
        public ConnectorService2007Settings Settings
        {
            get;
            set;
        }

        public CTraceLogger Logger
        {
            // The default logger is created once, on first read, and reused afterwards.
            get
            {
                if (m_logger == null)
                    m_logger = new CTraceLogger();
                return m_logger;
            }
            set { m_logger = value; }
        }
        private ConnectorFrameworkClient m_cfWebService;
        /// <summary>
        /// Every service call goes through this getter rather than m_cfWebService, so a faulted or
        /// closing channel is replaced transparently before use. The getter itself takes no lock;
        /// callers serialize access with m_lockClientActivity where they need to.
        /// </summary>
        private ConnectorFrameworkClient CFWebService
        {
            get
            {
                if (m_cfWebService != null)
                {
                    // A faulted WCF channel cannot be reused, so it is aborted and dropped here,
                    // and the null check below builds a replacement.
                    if (m_cfWebService.State == CommunicationState.Faulted || m_cfWebService.State == CommunicationState.Closing)
                    {
                        Logger.LogDebug("Closing faulty/closing connection. State: " + m_cfWebService.State.ToString());
                        m_cfWebService.Abort();
                        m_cfWebService.Close();
                        m_cfWebService = null;
                    }
                    else
                    {
                        try
                        {
                            // Open is called on a client that is still usable and not yet opened. If Open throws, the
                            // client is discarded so a fresh one is created below instead of
                            // returning a broken channel.
                            if (m_cfWebService.State == CommunicationState.Created)
                                m_cfWebService.Open();
                        }
                        catch
                        {
                            m_cfWebService.Abort();
                            m_cfWebService.Close();
                            m_cfWebService = null;
                        }
                    }
                }

                // "Main" selects a named client endpoint from configuration; only the address and
                // identity are overridden from Settings.
                if (m_cfWebService == null)
                {
                    m_cfWebService = new ConnectorFrameworkClient("Main");
                    // An SPN identity is the default. When a non-empty WebServiceUPN is
                    // configured, it replaces the SPN identity.
                    EndpointIdentity endpointIdentity = EndpointIdentity.CreateSpnIdentity(Settings.WebServiceSPN);

                    if (!string.IsNullOrEmpty(Settings.WebServiceUPN))
                    {
                        endpointIdentity = EndpointIdentity.CreateUpnIdentity(Settings.WebServiceUPN);
                    }

                    // new Uri throws UriFormatException for a malformed WebServiceURL. Inside the
                    // public methods, that exception is wrapped by their generic catch.
                    m_cfWebService.Endpoint.Address = new EndpointAddress(new Uri(Settings.WebServiceURL), endpointIdentity);
                }

                return m_cfWebService;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the settings; no channel is created until the first CFWebService access.
        /// </summary>
        public ConnectorService2007Proxy(ConnectorService2007Settings settings)
        {
            Settings = settings;
        }

        #endregion

        #region Methods

        #region public methods

        /// <summary>
        /// This method initialized the communication with OpsMgr (Re-Initialize connector)
        /// </summary>
        public void Initialize()
        {
            // Initialize can be reached from CloseConnection when ReinitializeConnectionOnClose is
            // set, and in that case CloseConnection swallows its exceptions.
            try
            {
                Logger.LogInfo("(Re)Initializing connector service...");
                Logger.LogDebugFormat("Connector ID: {0}", Settings.ConnectorId);

                // An Active connector needs no further work, so repeated calls are cheap. Only a
                // connector in any other state gets the Initialize call.
                ConnectorState connectorCurrentState = CFWebService.GetConnectorState(Settings.ConnectorId);
                Logger.LogDebugFormat("Connector State: {0}", connectorCurrentState);
                if (connectorCurrentState == ConnectorState.Active)
                {
                    return;
                }

                Logger.LogDebug("Initializing connector web service...");
                CFWebService.Initialize(Settings.ConnectorId);

                Logger.LogInfo("Connector service successfully initialized.");
            }
            catch (EndpointNotFoundException eEx)
            {
                Logger.LogError(eEx.Message);
                throw new ConnectorInitializationException("No endpoint found while initializing the connector service.",
                    ServiceStatuses.InvalidUrl, eEx);
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException nmiEx)
            {
                Logger.LogError(nmiEx.Message);
                throw new ConnectorInitializationException("Authentication failed while initializing the connector service.",
                    ServiceStatuses.AuthenticationError, nmiEx);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                throw new ConnectorInitializationException("An unexpected error occurred while initializing the connector service.", ex);
            }
        }

        /// <summary>
        /// This method uninitialized the communication with OpsMgr and container
        /// </summary>
        public void Uninitialize()
        {
            try
            {
                Logger.LogInfo("Uninitializing connector service...");
                // The channel is closed and the field nulled only after a successful Uninitialize.
                // If the call throws, the existing client stays in place and is checked again by
                // the getter on its next use.
                CFWebService.Uninitialize(Settings.ConnectorId);
                CFWebService.Close();
                // Clearing the field makes the next CFWebService access build a fresh client.
                m_cfWebService = null;
                Logger.LogInfo("Connector service successfully uninitialized.");
            }
            catch (EndpointNotFoundException eEx)
            {
                Logger.LogError(eEx.Message);
                throw new ConnectorInitializationException("No endpoint found while uninitializing the connector service.",
                    ServiceStatuses.InvalidUrl, eEx);
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException nmiEx)
            {
                Logger.LogError(nmiEx.Message);
                throw new ConnectorInitializationException("Authentication failed while uninitializing the connector service.",
                    ServiceStatuses.AuthenticationError, nmiEx);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                throw new ConnectorInitializationException("An unexpected error occurred while uninitializing the connector service.", ex);
            }
        }

        /// <summary>
        /// This method installs the connector this Windows service contains in OpsMgr
        /// It does not perform any checks, if the connector is already installed or not.
        /// </summary>
        public Guid InstallConnector(string strConnectorName)
        {
            try
            {
                Logger.LogInfo("Installing product connector...");

                // The same name is used for both Name and DisplayName. Setup does not check for an
                // existing connector, so calling this twice may register two connectors.
                ConnectorInfo connectorInfo = new ConnectorInfo();
                connectorInfo.Name = strConnectorName;
                connectorInfo.DisplayName = strConnectorName;
                connectorInfo.Description = StringTable.CONNECTOR_DESCRIPTION;

                lock (m_lockClientActivity)
                {
                    // The returned ID is stored directly in Settings, so an empty result also
                    // overwrites any earlier ID before the check below.
                    Settings.ConnectorId = CFWebService.Setup(connectorInfo);
                }
                if (Settings.ConnectorId == Guid.Empty)
                {
                    throw new ConnectorInstallationException("The received GUID from the MCF was empty.", ServiceStatuses.EmptyGuid, null);
                }

                Logger.LogDebugFormat("Connector ID: {0}", Settings.ConnectorId);
                Logger.LogInfo("Product connector successfully installed.");

                return Settings.ConnectorId;
            }
            catch (ConnectorInstallationException)
            {
                throw;
            }
            catch (EndpointNotFoundException eEx)
            {
                Logger.LogError(eEx.Message);
                throw new ConnectorInstallationException("No endpoint found while installing the product connector.",
                    ServiceStatuses.EmptyGuid, eEx);
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException nmiEx)
            {
                Logger.LogError(nmiEx.Message);
                throw new ConnectorInstallationException("Authentication failed while installing the product connector.",
                    ServiceStatuses.AuthenticationError, nmiEx);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                throw new ConnectorInstallationException("An unexpected error occurred while installing the product connector.", ex);
            }
        }

        /// <summary>
        /// This method pulls new alerts from OpsMgr for this connector and... 
        /// ...forwards new alerts via onForwardNewAlerts and acknowledges them afterwards
        /// ...forwards updated alerts via onForwardUpdatedAlerts and acknowledges them afterwards
        /// Supported Alert Types: New alerts, Resolved alerts, Updated/Modified alerts
        /// </summary>
        public int PullAlerts(ref ConnectorService.EventForwardAlerts onForwardNewAlerts, ref ConnectorService.EventForwardAlerts onForwardUpdatedAlerts)
        {
            // Returns the number of alerts received from the service, not the number the callbacks
            // accepted; it stays 0 when nothing was retrieved.
            int alertCount = 0;
            ConnectorMonitoringAlert[] monitoringAlertsFromSCOM = null;

            try
            {
                lock (m_lockClientActivity)
                {
                    Logger.LogDebug("Attempting to pull new alerts now..");
                    // A BatchSize of -1 requests all pending alerts; any other value is passed on
                    // as the batch limit.
                    if (Settings.BatchSize == -1)
                        monitoringAlertsFromSCOM = CFWebService.GetMonitoringAlerts(Settings.ConnectorId, Settings.LanguageCodes);
                    else
                        monitoringAlertsFromSCOM = CFWebService.GetMonitoringAlertsWithBatchSize(Settings.ConnectorId, Settings.LanguageCodes, Settings.BatchSize);
                }

                // A null or empty result returns early, so RecycleConnection is not called on
                // empty pulls.
                if (monitoringAlertsFromSCOM == null || monitoringAlertsFromSCOM.Length == 0)
                {
                    Logger.LogDebug("Alerts pulled but nothing retrieved from the SCOM-CFWebService.");
                    return alertCount;
                }

                Logger.LogInfo(String.Format("Alerts pulled. Retrieved alerts: {0}", monitoringAlertsFromSCOM.Length));
                LogAlerts(monitoringAlertsFromSCOM);
                alertCount = monitoringAlertsFromSCOM.Length;

                List<AlertOpsMgr2007> newAlerts = new List<AlertOpsMgr2007>();
                List<AlertOpsMgr2007> updatedAlerts = new List<AlertOpsMgr2007>();
                // Each received alert is converted, given a usable TimeLastModified, classified
                // through the tracking store, and then added to at most one of the two lists.
                foreach (ConnectorMonitoringAlert alertExternal in monitoringAlertsFromSCOM)
                {
                    AlertOpsMgr2007 newAlert = new AlertOpsMgr2007();
                    newAlert.ParseFromAlertObject<Microsoft.EnterpriseManagement.Common.Internal.AlertGenerated>(alertExternal.alertGenerated);
                    newAlert.ManagementGroupId = alertExternal.managementGroupId;
                    newAlert.ManagementGroupName = alertExternal.managementGroupName;
                    newAlert.Parameters = alertExternal.parameters;
                    newAlert.DisplayString = alertExternal.displayString;

                    // TimeLastModified must be set because AcknowledgeAlerts uses the largest
                    // value as its bookmark. The fallback is TimeRaised, then the current UTC
                    // time. For example, an alert with neither value set gets DateTime.UtcNow.
                    if (newAlert.TimeLastModified.Equals(DateTime.MinValue))
                    {
                        Logger.LogDebugFormat("Following alert has no 'TimeLastModified' {0}; setting value to TimeRaised ({1})", newAlert.AlertId, newAlert.TimeRaised);
                        newAlert.TimeLastModified = newAlert.TimeRaised;
                        if (newAlert.TimeLastModified.Equals(DateTime.MinValue))
                        {
                            Logger.LogDebugFormat("Following alert has no 'TimeLastModified' {0}; setting value to DateTime.UtcNow ({1})", newAlert.AlertId, DateTime.UtcNow);
                            newAlert.TimeLastModified = DateTime.UtcNow;
                        }
                    }

                    Logger.LogDebugFormat("New alert's 'TimeLastModified': {0}", newAlert.TimeLastModified);

                    // The alert defaults to new. If TrackAlert throws, the error is only logged
                    // and the alert is forwarded as new, so a tracking failure never drops an
                    // alert.
                    bool isNew = true;
                    Logger.LogDebug(String.Format("Checking for existing tracking entry to determine type of alert '{0}'.", newAlert.AlertId));
                    if (newAlert != null)
                    {
                        try
                        {
                            // The third argument is true for alerts that are still open, so the
                            // tracking store learns the alert's open state along with its
                            // modification time.
                            isNew = SCOMDataManager.TrackAlert(newAlert.AlertId, newAlert.TimeLastModified, !newAlert.IsResolved);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(String.Format("Error while checking tracking entry for alert '{0}'. Exception: {1}", newAlert.AlertId, Logger.FormatExceptionLogString(ex)));
                        }
                    }

                    if (isNew)
                    {
                        newAlert.AlertType = AlertOpsMgr.AlertTypes.New;
                        newAlerts.Add(newAlert);
                        Logger.LogDebug(String.Format("The alert will be processed as a new alert: {0}", alertExternal.alertGenerated.id));
                    }
                    else
                    {
                        newAlert.AlertType = AlertOpsMgr.AlertTypes.Update;

                        // Updates whose latest change came from this connector's own write action
                        // are left out of the updated list. They are still classified as updates,
                        // and their tracking entry is still removed below if they are resolved.
                        if (IsCFWriteActionInfoAfterOwnUpdate(newAlert) == false)
                            updatedAlerts.Add(newAlert);

                        Logger.LogDebug(String.Format("The alert will be processed as an old alert: {0}", alertExternal.alertGenerated.id));
                        // Only alerts already known to the tracking store lose their entry on
                        // resolution; an alert that arrives already resolved and new keeps the
                        // entry TrackAlert created.
                        if (newAlert != null && newAlert.IsResolved)
                        {
                            Logger.LogDebug(String.Format("Removing tracking entry for alert '{0}' because it was resolved.", newAlert.AlertId));
                            try
                            {
                                SCOMDataManager.RemoveAlert(newAlert.AlertId);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(String.Format("Error while removing tracking entry for alert '{0}'. Exception: {1}", newAlert.AlertId, Logger.FormatExceptionLogString(ex)));
                            }
                        }
                    }
                }

                // This lock keeps UpdateAlerts from running between a forward and its
                // acknowledgement. New alerts are forwarded and acknowledged before updated ones.
                lock (m_lockObjectAlertAcknowledgement)
                {
                    if (onForwardNewAlerts != null && newAlerts.Count > 0)
                    {
                        // The callback returns the alerts it accepted, and only those feed the
                        // acknowledgement bookmark. If it returns an empty array,
                        // AcknowledgeAlerts throws, and the generic catch below closes the
                        // connection and rethrows.
                        AlertOpsMgr2007[] arrayValidatedAlerts = (AlertOpsMgr2007[])onForwardNewAlerts(newAlerts.ToArray());
                        AcknowledgeAlerts(arrayValidatedAlerts);
                    }

                    if (onForwardUpdatedAlerts != null && updatedAlerts.Count > 0)
                    {
                        AlertOpsMgr2007[] arrayValidatedAlerts = (AlertOpsMgr2007[])onForwardUpdatedAlerts(updatedAlerts.ToArray());
                        AcknowledgeAlerts(arrayValidatedAlerts);
                    }
                }

                // Recycling runs only after a fully successful, non-empty pull.
                RecycleConnection();
            }
            catch (EndpointNotFoundException eEx)
            {
                CloseConnection();
                throw new ConnectorServiceOperationException("No endpoint found while attempting to pull alerts from SCOM.",
                    ServiceStatuses.InvalidUrl, eEx);
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException nmiEx)
            {
                CloseConnection();
                throw new ConnectorServiceOperationException("Authentication failed while attempting to pull alerts from SCOM.",
                    ServiceStatuses.AuthenticationError, nmiEx);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new ConnectorServiceOperationException("Unexpected error while attempting to pull alerts from SCOM, please evaluate the inner exception.", ex);
            }

            return alertCount;
        }

        /// <summary>
        /// This method updates one or more alerts in OpsMgr 2007 database.
        /// </summary>
        public void UpdateAlerts(AlertOpsMgr[] arrayAlerts, ref ConnectorService.EventHandlerAlertUpdateResultHandler onAlertUpdateSuccessful, ref ConnectorService.EventHandlerAlertUpdateResultHandler onAlertUpdateFailed)
        {
            // Writes each alert's history entries back to the service. It then reports per-alert
            // success or failure through the callbacks and clears tracking entries for alerts that
            // resolved successfully.
            try
            {
                if (arrayAlerts == null || arrayAlerts.Length == 0)
                {
                    Logger.LogDebug("No alerts to update.");
                    return;
                }

                Logger.LogInfo(String.Format("Attempting to update {0} alert(s).", arrayAlerts.Length));
                // The whole update pass, including the retrying fetch, holds this lock, so a
                // concurrent PullAlerts waits before forwarding or acknowledging.
                lock (m_lockObjectAlertAcknowledgement)
                {
                    // The cast succeeds only when the runtime array is an AlertOpsMgr2007[].
                    // Otherwise the InvalidCastException is wrapped by the generic catch.
                    AlertOpsMgr2007[] alertsToUpdate = (AlertOpsMgr2007[])arrayAlerts;

                    List<Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlertUpdateFailure> arrayUpdateFailures = new List<ConnectorMonitoringAlertUpdateFailure>();
                    // Fresh server copies are needed because the write-back must carry the
                    // server's current lastModified and lock object. The fetch retries while the
                    // service returns nothing.
                    ConnectorMonitoringAlert[] arrayCurrentExternalalerts = GetMonitoringAlertsByIds(AlertOpsMgr.ConvertToGuidArray(arrayAlerts));
                    if (arrayCurrentExternalalerts == null || arrayCurrentExternalalerts.Length == 0)
                    {
                        throw new ConnectorServiceAlertUpdateException("The alerts which should be updated could not be retrievd from OpsMgr. This is neccessary to gather some current alert values before updating the alert.");
                    }

                    foreach (AlertOpsMgr2007 alertInternal in alertsToUpdate)
                    {
                        ConnectorMonitoringAlert alertExternalToUpdate = new ConnectorMonitoringAlert();
                        alertExternalToUpdate.alertGenerated = alertInternal.ConvertToAlertObject<Microsoft.EnterpriseManagement.Common.Internal.AlertGenerated>();

                        // get the current external alert
                        ConnectorMonitoringAlert alertExternalCurrent = GetExternalAlertById(arrayCurrentExternalalerts, alertExternalToUpdate.alertGenerated.id);
                        // An alert missing from the fetched set aborts the whole pass, including
                        // alerts not yet written.
                        if (alertExternalCurrent == null)
                            throw new ConnectorServiceAlertUpdateException("Internal error, couldn't get external current alert by Id.");
                        // An existing ticket ID on the server is kept. The internal TicketId is
                        // applied only when the server has none.
                        string currentTicketId = alertExternalCurrent.alertGenerated.ticketId;

                        // the update only works if valid (external) values are set
                        alertExternalToUpdate.parameters = alertExternalCurrent.parameters;
                        alertExternalToUpdate.managementGroupId = alertExternalCurrent.managementGroupId;
                        alertExternalToUpdate.managementGroupName = alertExternalCurrent.managementGroupName;
                        alertExternalToUpdate.displayString = alertExternalCurrent.displayString;
                        alertExternalToUpdate.category = alertExternalCurrent.category;

                        // the update only works with the current 'lastModified' attribute value
                        alertExternalToUpdate.alertGenerated.lastModified = alertExternalCurrent.alertGenerated.lastModified;

                        // apply the current LockObject
                        alertExternalToUpdate.lockObject = alertExternalCurrent.lockObject;

                        // set the connector status
                        alertExternalToUpdate.alertGenerated.connectorStatus = Microsoft.EnterpriseManagement.Monitoring.MonitoringAlertConnectorStatus.SuccessfullyForwarded;

                        // set the ticket ID (if no value for current update set and one was provided in the solution)
                        if (String.IsNullOrEmpty(currentTicketId) && !string.IsNullOrEmpty(alertInternal.TicketId))
                        {
                            alertExternalToUpdate.alertGenerated.ticketId = alertInternal.TicketId;
                        }

                        // The same one-element array is sent once per history entry. Each call
                        // reuses the lastModified value captured above.
                        ConnectorMonitoringAlert[] arrayExternalAlerts = new ConnectorMonitoringAlert[] { alertExternalToUpdate };

                        // update alert for each history history
                        foreach (AlertHistoryEntry historyEntry in alertInternal.AlertHistory)
                        {
                            Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlertUpdateFailure[] updateFailures = null;
                            lock (m_lockClientActivity)
                            {
                                // The connector ID is stamped under the client lock just before
                                // sending, which marks the change as coming from this connector.
                                foreach (ConnectorMonitoringAlert externalAlert in arrayExternalAlerts)
                                    externalAlert.alertGenerated.connectorId = Settings.ConnectorId;

                                string strComment = historyEntry.Comment;
                                // Comments longer than MaxAnnotationLength are cut to fit, with
                                // "..." included in the limit. For example, a limit of 10 and a
                                // 15-character comment give the first 7 characters plus "...".
                                if (strComment.Length > Settings.MaxAnnotationLength)
                                {
                                    if (strComment.Length > 3)
                                        strComment = string.Format("{0}...", strComment.Substring(0, Settings.MaxAnnotationLength - 3));
                                    else
                                        strComment = String.Format("{0}", strComment.Substring(0, Settings.MaxAnnotationLength));
                                }

                                // An alert with no history entries makes no service call at all,
                                // and below it is treated as successfully updated.
                                updateFailures = CFWebService.UpdateMonitoringAlerts(Settings.ConnectorId, strComment, arrayExternalAlerts);
                            }
                            arrayUpdateFailures.AddRange(updateFailures);
                        }//end foreach
                    }//end foreach

                    // Starts from every alert and removes each one that has a reported failure. An
                    // alert with several failing history entries gets the failure callback once
                    // per failure.
                    List<AlertOpsMgr2007> listAlertsSuccessfullyUpdated = new List<AlertOpsMgr2007>(alertsToUpdate);
                    foreach (ConnectorMonitoringAlertUpdateFailure updateFailure in arrayUpdateFailures)
                    {
                        AlertOpsMgr2007 failedAlert = AlertOpsMgr2007.GetAlertById(alertsToUpdate, updateFailure.MonitoringAlertId);
                        if (onAlertUpdateFailed != null)
                        {
                            onAlertUpdateFailed(failedAlert, updateFailure.Message);
                        }
                        listAlertsSuccessfullyUpdated.Remove(failedAlert);
                    }

                    foreach (AlertOpsMgr2007 alert in listAlertsSuccessfullyUpdated)
                    {
                        if (onAlertUpdateSuccessful != null)
                        {
                            // Successful updates are reported with an empty message.
                            onAlertUpdateSuccessful(alert, "");
                        }

                        // Resolved alerts that updated successfully lose their tracking entry. A
                        // removal error is only logged, so it never turns a success into a
                        // failure.
                        if (alert.IsResolved)
                        {
                            Logger.LogDebug(String.Format("Removing tracking entry for alert '{0}' because it was resolved.", alert.AlertId));
                            try
                            {
                                SCOMDataManager.RemoveAlert(alert.AlertId);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(String.Format("Error while checking removing entry for alert '{0}'. Exception: {1}", alert.AlertId, Logger.FormatExceptionLogString(ex)));
                            }
                        }
                    }
                }
            }
            catch (EndpointNotFoundException eEx)
            {
                CloseConnection();
                throw new ConnectorServiceOperationException("No endpoint found while attempting to update alerts in SCOM.",
                    ServiceStatuses.InvalidUrl, eEx);
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException nmiEx)
            {
                CloseConnection();
                throw new ConnectorServiceOperationException("Authentication failed while attempting to update alerts in SCOM.",
                    ServiceStatuses.AuthenticationError, nmiEx);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new ConnectorServiceOperationException("Unexpected error while attempting to update alerts in SCOM, please evaluate the inner exception.", ex);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// This method acknowledges alerts in OpsMgr. It prevents, that the next PullAlerts returns the same alert again.
        /// It uses the largest TimeLastModified value of the given alerts as bookmark.
        /// </summary>
        private void AcknowledgeAlerts(AlertOpsMgr2007[] arrayAlertsToAcknowledge)
        {
            // The service treats the bookmark as a point in time, so acknowledging the newest
            // modification time covers every forwarded alert at or before it. For example, alerts
            // modified at 10:00 and 10:05 give a 10:05 bookmark.
            try
            {
                Logger.LogDebugFormat("Acknowledging {0} alerts...", arrayAlertsToAcknowledge.Length);
                DateTime maxTimeLastModified = DateTime.MinValue;
                foreach (AlertOpsMgr2007 alert in arrayAlertsToAcknowledge)
                {
                    if (DateTime.Compare(alert.TimeLastModified, maxTimeLastModified) > 0)
                    {
                        maxTimeLastModified = alert.TimeLastModified;
                    }
                }

                // MinValue remains only when the array is empty, because PullAlerts replaces a
                // MinValue TimeLastModified before forwarding. No acknowledgement is sent in that
                // case.
                if (maxTimeLastModified == DateTime.MinValue)
                {
                    throw new ConnectorServiceAlertAcknowledgementException("Error calculating the bookmark time for alert acknowledgement.");
                }
                lock (m_lockClientActivity)
                {
                    CFWebService.AcknowledgeMonitoringAlerts(Settings.ConnectorId, maxTimeLastModified);
                }
            }
            catch (EndpointNotFoundException eEx)
            {
                throw new ConnectorServiceAlertAcknowledgementException("No endpoint found while acknowledging alerts in SCOM.",
                    ServiceStatuses.InvalidUrl, eEx);
            }
            catch (System.ServiceModel.Security.SecurityNegotiationException nmiEx)
            {
                throw new ConnectorServiceAlertAcknowledgementException("Authentication failed while acknowledging alerts in SCOM.",
                    ServiceStatuses.AuthenticationError, nmiEx);
            }
            catch (FaultException fEx)
            {
                throw new ConnectorServiceAlertAcknowledgementException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, fEx.ToString()), fEx);
            }
            catch (ConnectorServiceAlertAcknowledgementException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ConnectorServiceAlertAcknowledgementException("An unknown error occured while acknowledging alerts in SCOM, please evaluate InnerException", ex);
            }
        }

        /// <summary>
        /// This method checks if it is time to recycle the connection and closes the connection if required.
        /// </summary>
        private void RecycleConnection()
        {
            // An interval of 0 or less turns recycling off. Otherwise the channel is closed once
            // more than that many minutes have passed since construction or since the last
            // recycle.
            if (Settings.RecycleConnectionInterval > 0
                && DateTime.UtcNow > m_dtLastRecycled.AddMinutes(Settings.RecycleConnectionInterval))
            {
                Logger.LogDebug("Recycling connection...");
                CloseConnection();
                // Only the recycle timestamp is reset here. The next CFWebService access creates
                // the replacement client.
                m_dtLastRecycled = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Closes connection and sets webservice null
        /// </summary>
        private void CloseConnection()
        {
            // Abort and Close are each guarded separately, so a failure in one does not keep the
            // other from running or leave the field set.
            if (m_cfWebService != null)
            {
                Logger.LogDebug("Closing connection. State: " + m_cfWebService.State.ToString());
                try
                {
                    m_cfWebService.Abort();
                }
                catch { }

                try
                {
                    m_cfWebService.Close();
                }
                catch { }

                m_cfWebService = null;
            }

            // Re-registration is optional and best effort. Uninitialize uses the getter, so it
            // opens a new channel, closes it again, and Initialize then opens another. Every
            // exception is swallowed so the caller's original error is what gets reported.
            if (Settings.ReinitializeConnectionOnClose)
            {
                try
                {
                    Uninitialize();
                }
                catch { }
                try
                {
                    Initialize();
                }
                catch { }
            }
        }

        /// <summary>
        /// This method is called after pulling alerts from OpsMgr 2007 data warehouse.
        /// It takes all alerts from the retrieved array and logs them into the TraceSource with additional information.
        /// </summary>
        private void LogAlerts(ConnectorMonitoringAlert[] alerts)
        {
            try
            {
                // Serializing every alert to XML is costly, so it happens only with verbose
                // logging.
                if (!Settings.VerboseLogging)
                    return;
                if (alerts == null)
                    return;

                // The zero-based index ties each logged XML dump to its position in the pulled
                // batch.
                int i = 0;
                foreach (ConnectorMonitoringAlert monitoringAlert in alerts)
                {
                    System.IO.StringWriter strWriter = new System.IO.StringWriter();

                    System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(monitoringAlert.GetType());
                    xmlSerializer.Serialize(strWriter, monitoringAlert);

                    Logger.LogDebugFormat("Alert received ({0}): {1}", i, strWriter.ToString());
                    i++;
                }
            }
            catch
            {
                //Never mind if traceoutput is unexpectedly interrupted. 
                //If the SCOM Service runs out of resources because of this, we have a serious problem.
            }
        }

        /// <summary>
        /// This method retries multiple times to retrieve a list of alerts from OpsMgr 2007 with a specified list of GUIDs
        /// It returns null if nothing found
        /// </summary>
        private ConnectorMonitoringAlert[] GetMonitoringAlertsByIds(Guid[] arrayIds)
        {
            try
            {
                ConnectorMonitoringAlert[] arrayAlerts = null;
                // Makes up to AlertUpdateTolerance calls with an 800 ms pause after each empty
                // result. A tolerance of 3 means at most 3 calls and about 2.4 seconds of waiting.
                // A tolerance of 0 or less makes no call and returns null, which UpdateAlerts
                // treats as a failure.
                for (int i = 0; i < Settings.AlertUpdateTolerance; i++)
                {
                    lock (m_lockClientActivity)
                    {
                        arrayAlerts = CFWebService.GetMonitoringAlertsByIds(Settings.ConnectorId, arrayIds, Settings.LanguageCodes);
                    }
                    if (arrayAlerts != null && arrayAlerts.Length > 0)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(800);
                }
                return arrayAlerts;
            }
            catch (FaultException fEx)
            {
                throw new MOMConnectorException(String.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, fEx.ToString()), fEx);
            }
        }

        /// <summary>
        /// This method returns a matching ConnectorMonitoringAlert object from a retrieved ConnectorMonitoringAlert array
        /// It is used to apply some current values to the alert in OpsMgr (e.g. LockObject or LastModified) before doing an update operation
        /// It returns null if nothing found
        /// </summary>
        private ConnectorMonitoringAlert GetExternalAlertById(ConnectorMonitoringAlert[] arrayExternalAlerts, Guid alertId)
        {
            // A linear search that returns the first alert whose generated ID matches.
            foreach (ConnectorMonitoringAlert externalAlert in arrayExternalAlerts)
            {
                if (externalAlert.alertGenerated.id == alertId)
                {
                    return externalAlert;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the alert's LastModifiedBy and its last history entry's
        /// ModifiedBy both equal the connector-framework write-action name, and that entry's
        /// connector ID equals Settings.ConnectorId. PullAlerts uses this to keep the alert out of
        /// the updated list.
        /// </summary>
        private bool IsCFWriteActionInfoAfterOwnUpdate(AlertOpsMgr2007 alertInternal)
        {
            string owner = "Connector Framework Alert Write Action";

            // no history no owner!
            if (alertInternal.AlertHistory.Length == 0)
            {
                return false;
            }

            // Has the last modifier 'Connector Framework Alert Write Action'?
            //
            // use the last one only, cause this is the top most history entry; 
            // all other entries must have been already processed to get up to 
            // this point.
            string strLastModificationHistoryModifiedBy = alertInternal.AlertHistory[alertInternal.AlertHistory.Length-1].ModifiedBy;

            Guid? lastModificationConnectorId = alertInternal.AlertHistory[alertInternal.AlertHistory.Length-1].ConnectorId;
            // An entry without a connector ID cannot belong to this connector, so it counts as not
            // self-made.
            if (lastModificationConnectorId == null)
                return false;

            if (alertInternal.LastModifiedBy == owner && strLastModificationHistoryModifiedBy == owner && lastModificationConnectorId.Value ==  Settings.ConnectorId)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true only when exactly one history entry carries this connector's ID. Zero
        /// entries, or two or more, give false.
        /// </summary>
        private bool IsFirstForward(Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated[] arrayHistoryEntriesOfAlert)
        {
            int countHistoryEntriesInConnectorId = 0;
            foreach (Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated historyEntry in arrayHistoryEntriesOfAlert)
            {
                Guid? entryConnectorId;
                if ((entryConnectorId = historyEntry.connectorId) != null && entryConnectorId.HasValue && (Guid)entryConnectorId == Settings.ConnectorId)
                {
                    countHistoryEntriesInConnectorId++;
                }
            }

            if (countHistoryEntriesInConnectorId == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private string AssembleHistoryEntry(string strModifiedBy, string strComment)
        {
            // Builds the modifier name followed by a colon and two CR LF line breaks, then the
            // modifier name again and a final CR LF. Character codes 13 and 10 are the ASCII
            // carriage return and line feed.
            StringBuilder sb = new StringBuilder(strModifiedBy);
            sb.Append(":");
            sb.Append(Convert.ToChar(13));
            sb.Append(Convert.ToChar(10));
            sb.Append(Convert.ToChar(13));
            sb.Append(Convert.ToChar(10));
            sb.Append(strModifiedBy);
            sb.Append(Convert.ToChar(13));
            sb.Append(Convert.ToChar(10));
            return sb.ToString();
        }

        /// <summary>
        /// Collects the history records whose alertId matches, keeping the input order; the result
        /// is an empty array when none match.
        /// </summary>
        private Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated[] GetExternalHistoryEntries(Microsoft.EnterpriseManagement.Monitoring.MonitoringAlertHistory[] arrayExternalHistories, Guid alertId)
        {
            List<Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated> historyEntriesOfAlert = new List<Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated>();
            foreach (Microsoft.EnterpriseManagement.Monitoring.MonitoringAlertHistory externalHistory in arrayExternalHistories)
            {
                if (externalHistory.alertHistoryGenerated.alertId == alertId)
                {
                    historyEntriesOfAlert.Add(externalHistory.alertHistoryGenerated);
                }
            }
            return historyEntriesOfAlert.ToArray();
        }

        /// <summary>
        /// Projects the alerts' generated IDs in input order, one per alert, duplicates included.
        /// </summary>
        private Guid[] GetAlertIdArrayByExternalAlertArray(ConnectorMonitoringAlert[] arrayExternalAlerts)
        {
            List<Guid> listGuid = new List<Guid>();
            foreach (ConnectorMonitoringAlert aler in arrayExternalAlerts)
            {
                listGuid.Add(aler.alertGenerated.id);
            }
            return listGuid.ToArray();
        }

        #region locking objects

        /// <summary>
        /// Held around forwarding plus acknowledgement in PullAlerts and around the whole of
        /// UpdateAlerts.
        /// </summary>
        private object m_lockObjectAlertAcknowledgement = new object();
        private object m_lockConnectionClient = new object();
        /// <summary>
        /// Held around individual service calls, so it is taken and released many times inside a
        /// single pull or update.
        /// </summary>
        private object m_lockClientActivity = new object();

        #endregion

        #endregion

        #endregion

        #region Member

        /// <summary>
        /// Starts at construction time, so the first recycle can happen no sooner than one interval
        /// after the proxy is created.
        /// </summary>
        DateTime m_dtLastRecycled = DateTime.UtcNow;

        #endregion
    }
}
