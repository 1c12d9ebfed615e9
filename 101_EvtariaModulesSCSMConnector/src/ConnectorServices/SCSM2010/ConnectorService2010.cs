/*
 * Connects a module to a Service Manager server through FrameworkClient and moves work items in
 * both directions. Setup checks the required management packs and the alert connector, and
 * installs or creates any that are missing. PullThirdPartyItems fetches incidents marked for
 * forwarding, sorts them into new and updated, passes each group to its OnForwardNewItemsToEA or
 * OnForwardUpdatedItemsToEA callback, and acknowledges the items that callback returns.
 * PerformConnectorTasks handles the other direction: creates, updates and analyst comments are
 * applied in that order, and each failing item is retried after a Reconnect. Pulls and writes all
 * take m_lockClientActivity, so they never run against the client at the same time.
 */
using Evtaria.EnterpriseAlert.Interop.SCSM;
using Evtaria.Modules.SCSMConnector.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceProcess;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2010
{
    /// <summary>
    /// Lookups return data only once IsInitialized is true, and IsInitialized is set only at the
    /// end of InitializeSCSMConnectivity.
    /// </summary>
    public class ConnectorService2010 : ConnectorService
    {
        /// <summary>
        /// Passed as the public key token for the two sealed packs; the resources pack is described
        /// without one.
        /// </summary>
        const string EVTARIA_MP_KEY_TOKEN = "2e109d131ff74bfd";

        object m_lockConnectionClient = new object();
        /// <summary>
        /// Held for a whole pull, including callbacks and acknowledgement, and for each insert,
        /// update and comment batch, so these never overlap on the shared client.
        /// </summary>
        object m_lockClientActivity = new object();
        object m_lockObjectAlertAcknowledgement = new object();

        /// <summary>
        /// Read only through the FrameworkClient property, which creates it when it is null.
        /// </summary>
        private FrameworkClient m_FrameworkClient;
        /// <summary>
        /// Copied into FrameworkClient.TimestampHourOffset during setup; a value set after setup
        /// has no effect until setup runs again.
        /// </summary>
        private int m_nAlertUpdateHourOffset = -1;

        [ConfigurationParam]
        public int AlertUpdateHourOffset { get { return m_nAlertUpdateHourOffset; } set { m_nAlertUpdateHourOffset = value; } }
        [ConfigurationParam]
        public string LanguageCode { get { return m_strLanguageCode; } set { m_strLanguageCode = value; } }
        /// <summary>
        /// Assigned to FrameworkClient.ServerName before the first InitMP call, so every check in
        /// setup goes to this server.
        /// </summary>
        [ConfigurationParam]
        public string ServiceManagerServer { get { return m_strServiceManagerServer; } set { m_strServiceManagerServer = value; } }

        string m_strLanguageCode = "";
        string m_strServiceManagerServer = "";
        /// <summary>
        /// The client is created on first use and kept; Uninitialize disposes it and clears the
        /// field, so later calls create a new instance.
        /// </summary>
        private FrameworkClient FrameworkClient
        {
            get
            {
                if (m_FrameworkClient == null)
                {
                    m_FrameworkClient = new FrameworkClient();
                }
                return m_FrameworkClient;
            }
        }

        public ConnectorService2010()
        {

        }

        /// <summary>
        /// Left empty; the connection is built by InitializeSCSMConnectivity, which
        /// PullThirdPartyItems calls when IsInitialized is false.
        /// </summary>
        public override void Initialize()
        {
           
        }

        /// <summary>
        /// Sets up connectivity with SCSM, checks if all required MPs are loaded and loads them if neccessary.
        /// </summary>
        public void InitializeSCSMConnectivity()
        {
            // Supplies the directory that MP file paths are built from, and receives any setup
            // failure through HandleModuleException.
            SCSMConnectorMainModule iMainModule = SubService.MainModule as SCSMConnectorMainModule;

            // Every failure in the inner block is wrapped as an SCSMConnectorException, so setup
            // errors go to HandleModuleException rather than to the caller, and IsInitialized is
            // not set.
            try
            {
                try
                {
                    // Packs are checked in list order, and a missing pack is installed and checked
                    // again before the next one is looked at.
                    List<ManagementPackMeta> lstRequiredMP = new List<ManagementPackMeta>();
                    //Add Evtaria MPs needed for further operations
                    lstRequiredMP.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0", ManagementPackMeta.MPTypes.Sealed, EVTARIA_MP_KEY_TOKEN));
                    lstRequiredMP.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Templates", "1.0.0.0", ManagementPackMeta.MPTypes.Sealed, EVTARIA_MP_KEY_TOKEN));
                    lstRequiredMP.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Resources", "1.0.0.0", ManagementPackMeta.MPTypes.Resources));

                    string strModuleDirectory = iMainModule.GetModuleDirectory();

                    SubService.Logger.LogInfo(this, "Setup", "", "Checking for availability of Evtaria MPs..");

                    FrameworkClient.ServerName = ServiceManagerServer;
                    FrameworkClient.ThreeLetterWindowsLanguageName = StringTable.Culture.ThreeLetterWindowsLanguageName;

                    foreach (var iMPMeta in lstRequiredMP)
                    {
                        try
                        {
                            SubService.Logger.LogInfo(this, "Setup", "", "Checking {0}, version {1}, token {2}", iMPMeta.Name, iMPMeta.Version, iMPMeta.PublicKeyToken);
                            // Only MPNotFoundException leads to an install. Any other exception
                            // leaves the loop and aborts setup through the outer catch.
                            FrameworkClient.InitMP(iMPMeta);
                        }
                        catch (MPNotFoundException)
                        {
                            SubService.Logger.LogInfo(this, "Setup", "", "MP not found, trying to install it.");
                            // Sealed packs load from a ".mp" file and other non-resource packs
                            // from ".xml", both through InstallMP. Resource packs load from a
                            // ".mpb" bundle through InstallMPB.
                            if (iMPMeta.MPType != ManagementPackMeta.MPTypes.Resources)
                            {
                                string strMPFilePath = String.Format("{0}EvtariaMP\\{1}\\{2}.{3}",
                                                                strModuleDirectory,
                                                                iMPMeta.Version,
                                                                iMPMeta.Name,
                                                                (iMPMeta.MPType == ManagementPackMeta.MPTypes.Sealed) ? "mp"
                                                                                                                      : "xml");
                                SubService.Logger.LogDebug(this, "Setup", "", "Trying to install MP from '{0}'..", strMPFilePath);
                                FrameworkClient.InstallMP(strMPFilePath);
                            }
                            else
                            {
                                string strMPFilePath = String.Format("{0}EvtariaMP\\{1}\\{2}.mpb",
                                                                strModuleDirectory,
                                                                iMPMeta.Version,
                                                                iMPMeta.Name);
                                SubService.Logger.LogDebug(this, "Setup", "", "Trying to install MPB from '{0}'..", strMPFilePath);
                                FrameworkClient.InstallMPB(strMPFilePath);
                            }

                            try
                            {
                                SubService.Logger.LogDebug(this, "Setup", "", "Installation successful, trying to init it again..");
                                // This second InitMP confirms the install. If it fails, the error
                                // names the pack and stops setup, so later packs in the list are
                                // not checked.
                                FrameworkClient.InitMP(iMPMeta);
                            }
                            catch (Exception exception)
                            {
                                throw new SCSMConnectorException(string.Format(StringTable.LOG_ERROR_MP, iMPMeta.Name), exception);
                            }
                        }
                    }

                    try
                    {
                        SubService.Logger.LogInfo(this, "Setup", "", "Checking for availability of Enterprise Alert Connector '{0}'..", ConnectorName);
                        // Uses the same find, create, then check again pattern as the packs, keyed
                        // by ConnectorName.
                        FrameworkClient.InitEnterpriseAlertConnector(ConnectorName);
                    }
                    catch (EAConnectorNotFoundException)
                    {
                        SubService.Logger.LogInfo(this, "Setup", "", "Connector '{0}' was not found, trying to create it..", ConnectorName);
                        FrameworkClient.CreateEnterpriseAlertConnector(ConnectorName);

                        try
                        {
                            FrameworkClient.InitEnterpriseAlertConnector(ConnectorName);
                        }
                        catch (Exception exception)
                        {
                            throw new SCSMConnectorException(string.Format(StringTable.LOG_ERROR_EACONNECTOR), exception);
                        }
                    }

                    // The hour offset is always set; client-side logging is set only at Debug level,
                    // otherwise the client keeps its own logging defaults.
                    FrameworkClient.TimestampHourOffset = AlertUpdateHourOffset;
                    if (SubService.Logger.LoggingLevel == Evtaria.Common.Logging.CTraceLogger.ELoggingLevel.Debug)
                    {
                        FrameworkClient.EnableLogging = true;

                        // The file lands in the logger's directory, named after the service; a
                        // sub-service called "A" gives "Evtaria.EnterpriseAlert.Library_A.txt".
                        FrameworkClient.LogFilePath = string.Format("{0}Evtaria.EnterpriseAlert.Library_{1}.txt",
                                                                    SubService.Logger.LoggingDir,
                                                                    SubService.Name);
                    }
                    // Reached only after every pack and the connector have initialized, so a true
                    // value means all of them were found or installed.
                    IsInitialized = true;
                }
                catch (Exception exc)
                {
                    // Exceptions already wrapped in the steps above are wrapped a second time, so
                    // the step error becomes the inner exception of the setup error.
                    throw new SCSMConnectorException(StringTable.LOG_ERROR_SETUP, exc);
                }
            }
            catch (SCSMConnectorException exception)
            {
                iMainModule.HandleModuleException(exception, SubService, SubService.Logger);
            }
        }

        public override void Uninitialize()
        {
            try
            {
                // Goes through the property, so a client is created first if none exists. Clearing
                // the field afterwards makes the next use build a new client.
                FrameworkClient.Dispose();
                m_FrameworkClient = null;
                IsInitialized = false;
            }
            catch (FaultException fault)
            {
                // If Dispose throws a FaultException, the field and IsInitialized keep their
                // previous values.
                throw new SCSMConnectorException(string.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, fault.ToString()), fault);
            }
        }

        /// <summary>
        /// Returns the number of incidents fetched from the server, whether or not any callback
        /// accepted or acknowledged them.
        /// </summary>
        public override int PullThirdPartyItems()
        {
            try
            {
                int nCount = 0;

                /// Check if the service is initialized.
                
                if (!IsInitialized)
                {
                    SubService.Logger.LogInfo(this, "PullAlerts", "", "SCSM Server Connectivity is not initialized, trying to initialize first..");
                    // Setup failures are handled inside InitializeSCSMConnectivity and are not
                    // thrown here.
                    InitializeSCSMConnectivity();
                }

                SubService.Logger.LogDebug(this, "PullAlerts", "", "Pull for new work items...");

                List<WorkItem> lstPotentialAlertsNew = new List<WorkItem>();
                List<WorkItem> lstPotentialAlertsUpdated = new List<WorkItem>();

                lock (m_lockClientActivity)
                {
                    SubService.Logger.LogDebug(this, "PullAlerts", "", "Retrieving objects in ObjectsToPull relationship...");
                    Emo[] colIncidents = FrameworkClient.GetIncidentsToForwardToEA();
                    nCount = colIncidents.Length;

                    foreach (Emo emoIncident in colIncidents)
                    {
                        // Each incident costs two more server calls before it is parsed: one for
                        // the extra projection properties and one for the reactivation flag.
                        IncidentProjectionProperty[] arrayAdditionalProperties = FrameworkClient.GetAdditionalIncidentProperties(emoIncident.Id);
                        bool bWasWorkItemReactivated = FrameworkClient.WasWorkItemReactivated(emoIncident.Id);
                        Incident incident = Incident.Parse(emoIncident, bWasWorkItemReactivated, arrayAdditionalProperties);

                        // Only IncidentCreate counts as new; every other WorkItemType goes to the
                        // updated list.
                        if (incident.WorkItemType == ConnectorTasks.IncidentCreate)
                            lstPotentialAlertsNew.Add(incident);
                        else
                            lstPotentialAlertsUpdated.Add(incident);
                    }

                    if (OnForwardNewItemsToEA != null &&
                        lstPotentialAlertsNew.Count > 0)
                    {
                        // The callback returns the items it accepted, and only those are
                        // acknowledged. Array.Copy casts each element to WorkItem, so every
                        // returned element must be a WorkItem.
                        IInteropItemToEA[] arrayAcknowledgedAlerts = OnForwardNewItemsToEA(lstPotentialAlertsNew.ToArray());
                        WorkItem[] arrayWorkItemsToAcknowledge = new WorkItem[arrayAcknowledgedAlerts.Length];
                        Array.Copy(arrayAcknowledgedAlerts, arrayWorkItemsToAcknowledge, arrayAcknowledgedAlerts.Length);
                        AcknowledgeAlerts(arrayWorkItemsToAcknowledge);
                    }
                    // Runs after the new-item group, with the same acknowledgement step; when a
                    // callback is null or its list is empty, that group is neither forwarded nor
                    // acknowledged.
                    if (OnForwardUpdatedItemsToEA != null &&
                        lstPotentialAlertsUpdated.Count > 0)
                    {
                        IInteropItemToEA[] arrayAcknowledgedAlerts = OnForwardUpdatedItemsToEA(lstPotentialAlertsUpdated.ToArray());
                        WorkItem[] arrayWorkItemsToAcknowledge = new WorkItem[arrayAcknowledgedAlerts.Length];
                        Array.Copy(arrayAcknowledgedAlerts, arrayWorkItemsToAcknowledge, arrayAcknowledgedAlerts.Length);
                        AcknowledgeAlerts(arrayWorkItemsToAcknowledge);
                    }
                }

                return nCount;
            }
            catch (FaultException fault)
            {
                // Server faults become SCSMConnectorException with the fault text; any other
                // exception is rethrown.
                throw new SCSMConnectorException(string.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, fault.ToString()), fault);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Cast&lt;Incident&gt; throws if any element is not an Incident, and this happens before
        /// the lock is taken.
        /// </summary>
        private void UpdateAlerts(WorkItem[] arrayAlerts)
        {
            if (arrayAlerts == null ||
                arrayAlerts.Length == 0)
                return;

            Incident[] arrayIncidents = arrayAlerts.Cast<Incident>().ToArray();

            lock (m_lockClientActivity)
            {
                Incident incident = null;
                int nAttempts = 0;
                // The inner catch logs the error, reconnects and rethrows, and the outer catch
                // decides whether to retry. Trace: the first failure sets nAttempts to 1 and i--
                // repeats the item, the second sets it to 2, and the third reaches nAttempts >= 2,
                // so the item is reported as an error after three tries.
                for (int i = 0; i < arrayIncidents.Count(); i++)
                {
                    try
                    {
                        try
                        {
                            incident = arrayIncidents[i];
                            // Incidents that need no update are skipped without any
                            // OnConnectorTaskResult call.
                            if (!incident.UpdateInfo.IsUpdateRequired)
                                continue;

                            // The first queued annotation, or an empty one when none is queued, is
                            // passed along with the status change; any further annotations go
                            // through the action log below.
                            if (incident.UpdateInfo.Properties.AllKeys.Contains("Status"))
                            {
                                // Additional annotation can only be added when updating the status of the incident.

                                var incidentAnnotation = incident.UpdateInfo.Annotations.Count > 0 ? incident.UpdateInfo.Annotations[0] : new Annotation();
                                // The status defaults to the acknowledged status from the
                                // settings; only the ResolveTicket update type switches it to the
                                // resolved status.
                                var statusId = SynchronizationSettings.IncidentStatusForTicketAcknowledgedGUID;

                                // Shall we set an "Resolved" status
                                if (incident.UpdateInfo.UpdateType == FrameworkClient.IncidentStatusUpdateType.ResolveTicket)
                                {
                                    statusId = SynchronizationSettings.IncidentStatusForTicketResolvedGUID;
                                }

                                // Resolver, resolution text and the configured resolution
                                // classification go along with the status, together with at most
                                // one annotation.
                                FrameworkClient.UpdateIncidentStatus(incident.Id, statusId, incident.UpdateInfo.EAResolvedBy, incident.UpdateInfo.EAResolutionText, SynchronizationSettings.IncidentResolutionClassificationGUID, incidentAnnotation, incident.UpdateInfo.UpdateType);
                                // Removing the annotation here keeps the loop below from writing
                                // it a second time through the action log.
                                incident.UpdateInfo.Annotations.Remove(incidentAnnotation);
                            }

                            // Status was written above, so UpdateIncident never receives it.
                            incident.UpdateInfo.Properties.Remove("Status");
                            // The remaining properties are written in one call; when only Status
                            // was queued, no call is made.
                            if (incident.UpdateInfo.Properties.Count > 0)
                            {
                                FrameworkClient.UpdateIncident(incident.Id, incident.UpdateInfo.Properties);
                            }

                            // Annotations left after the removal above are written one at a time.
                            foreach (var incidentAnnotation in incident.UpdateInfo.Annotations)
                            {
                                FrameworkClient.AnnotateWorkItemViaActionLog(incident.Id, incidentAnnotation);
                            }

                            /// If the task was successful, send back a success result.
                            if (OnConnectorTaskResult != null)
                            {
                                ConnectorTaskResult resultSuccess = new ConnectorTaskResult(ConnectorTaskResult.TaskResults.Success);
                                // On a retry the whole body runs again, but the Status key and the
                                // first annotation are removed once the status write succeeds. A
                                // failure after that point repeats only the property update and
                                // the annotations.
                                OnConnectorTaskResult(incident, resultSuccess);
                            }
                            // Reset attempts count
                            nAttempts = 0;
                        }

                        catch (Exception ex)
                        {
                            SubService.Logger.LogWarn("ServerDisconnectedException thrown while trying to update data in SCSM. Trying to recover now. Exception detail: " + ex.Message + "\r\n" + ex.StackTrace);
                            // If Reconnect itself throws, that exception reaches the outer catch
                            // instead and counts as a failed attempt.
                            FrameworkClient.Reconnect();
                            throw ex;
                        }
                    }
                    catch (Exception exRetry)
                    {
                        if (nAttempts >= 2)
                        {
                            SubService.Logger.LogError(string.Format("The update in SCSM for the following work item failed finally after {0} attempts: {1}", nAttempts, incident.Id));
                            if (OnConnectorTaskResult != null)
                            {
                                ConnectorTaskResult resultError = new ConnectorTaskResult(ConnectorTaskResult.TaskResults.Error, exRetry.Message);
                                OnConnectorTaskResult(incident, resultError);
                            }
                            // After the final failure the counter is reset, so the next
                            // incident starts with a full set of attempts.
                            nAttempts = 0;
                            continue;
                        }
                        // Stepping i back makes the loop run the same incident again after the
                        // reconnect; nAttempts is reset by a success or a final failure.
                        i--;
                        nAttempts++;
                    }
                }
            }
        }

        /// <summary>
        /// Fed with the IncidentCreate items from PerformConnectorTasks. A failing item is retried
        /// after a Reconnect until nAttempts reaches 2, and is then reported as an error and
        /// skipped.
        /// </summary>
        private void InsertAlerts(WorkItem[] arrayAlerts)
        {
            if (arrayAlerts == null ||
                arrayAlerts.Length == 0)
                return;

            Incident[] arrayIncidents = arrayAlerts.Cast<Incident>().ToArray();

            lock (m_lockClientActivity)
            {
                Incident incident = null;
                int nAttempts = 0;
                for (int i = 0; i < arrayIncidents.Count(); i++)
                {
                    try
                    {
                        try
                        {
                            incident = arrayIncidents[i];

                            // Compares exact types, so instances of classes derived from Incident
                            // are skipped without a result.
                            if (incident.GetType() != typeof(Incident))
                                continue;

                            // Single throws when the Title or Description property is missing or
                            // appears twice. That exception goes through the same reconnect and
                            // retry path as a server error.
                            FrameworkClient.CreateIncident(incident.Properties.Single(p => p.Name.Equals("Title")).Value, 
                                incident.Properties.Single(p => p.Name.Equals("Description")).Value, 
                                incident.InsertInfo.IncidentTemplate, 
                                incident.InsertInfo.CreatedBy);

                            /// If the task was successful, send back a success result.
                            if (OnConnectorTaskResult != null)
                            {
                                ConnectorTaskResult resultSuccess = new ConnectorTaskResult(ConnectorTaskResult.TaskResults.Success);
                                OnConnectorTaskResult(incident, resultSuccess);
                            }

                            // Reset attempts count
                            nAttempts = 0;
                        }
                        catch (Exception ex)
                        {
                            SubService.Logger.LogWarn("ServerDisconnectedException thrown while trying to insert data in SCSM. Trying to recover now. Exception detail: " + ex.Message + "\r\n" + ex.StackTrace);
                            FrameworkClient.Reconnect();
                            throw ex;
                        }
                    }
                    catch (Exception exRetry)
                    {
                        if (nAttempts >= 2)
                        {
                            SubService.Logger.LogError(string.Format("The insert in SCSM for the following work item failed finally after {0} attempts: {1}", nAttempts, incident.Id));
                            // Unlike the update path, the final failure also logs the exception
                            // message and stack trace.
                            SubService.Logger.LogError(string.Format("\r\nException: {0}\r\nStackTrace: {1}", exRetry.Message, exRetry.StackTrace));
                            if (OnConnectorTaskResult != null)
                            {
                                ConnectorTaskResult resultError = new ConnectorTaskResult(ConnectorTaskResult.TaskResults.Error, exRetry.Message);
                                OnConnectorTaskResult(incident, resultError);
                            }
                            continue;
                        }
                        i--;
                        nAttempts++;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same retry loop as the other writes, but no task result is reported; a comment
        /// that fails for good is only logged, and the loop moves on.
        /// </summary>
        public void Incident_AddAnalystComments(IncidentAnalystComment[] arrayComments)
        {
            if (arrayComments == null || arrayComments.Length == 0)
                return;

            lock (m_lockClientActivity)
            {
                IncidentAnalystComment analystComment = null;
                int nAttempts = 0;
                for (int i = 0; i < arrayComments.Count(); i++)
                {
                    try
                    {
                        try
                        {
                            analystComment = arrayComments[i];

                            // Each comment is written against its own IncidentId, with the author
                            // and the private flag taken from the comment.
                            FrameworkClient.AddAnalystCommentToIncident(analystComment.IncidentId, analystComment.Comment, analystComment.Username, analystComment.IsPrivate);

                            // Reset attempts count
                            nAttempts = 0;
                        }
                        catch (Exception ex)
                        {
                            SubService.Logger.LogWarn("ServerDisconnectedException thrown while trying to insert data in SCSM. Trying to recover now. Exception detail: " + ex.Message + "\r\n" + ex.StackTrace);
                            FrameworkClient.Reconnect();
                            throw ex;
                        }
                    }
                    catch (Exception exRetry)
                    {
                        if (nAttempts >= 2)
                        {
                            SubService.Logger.LogError(string.Format("Commenting the following incident in SCSM failed finally after {0} attempts: {1}", nAttempts, analystComment.IncidentId));
                            SubService.Logger.LogError(string.Format("\r\nException: {0}\r\nStackTrace: {1}", exRetry.Message, exRetry.StackTrace));
                            continue;
                        }
                        i--;
                        nAttempts++;
                    }
                }
            }
        }

        /// <summary>
        /// executes incident-tasks in scsm.
        /// </summary>
        public override void PerformConnectorTasks(IInteropItemFromEA[] arrayAlerts)
        {
            // Items are sorted by type and task. WorkItems with any task other than IncidentCreate
            // or IncidentUpdate, and items of other kinds, are not handled.
            List<WorkItem> lstPotentialAlertsNew = new List<WorkItem>();
            List<WorkItem> lstPotentialAlertsUpdated = new List<WorkItem>();
            List<IncidentAnalystComment> lstAnalystComments = new List<IncidentAnalystComment>();

            foreach (IInteropItemFromEA item in arrayAlerts)
            {
                if (item is WorkItem)
                {
                    WorkItem workItem = (WorkItem)item;

                    if (workItem.ConnectorTask == ConnectorTasks.IncidentCreate)
                        lstPotentialAlertsNew.Add(workItem);
                    else if (workItem.ConnectorTask == ConnectorTasks.IncidentUpdate)
                        lstPotentialAlertsUpdated.Add(workItem);
                }
                else if (item is IncidentAnalystComment)
                {
                    lstAnalystComments.Add(item as IncidentAnalystComment);
                }
            }
            // Inserts, then updates, then comments; each batch takes the client lock separately,
            // so a pull may run between them.
            InsertAlerts(lstPotentialAlertsNew.ToArray());
            UpdateAlerts(lstPotentialAlertsUpdated.ToArray());
            Incident_AddAnalystComments(lstAnalystComments.ToArray());
        }


        public override void Remove()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override IInteropItemFromEA GetNewInteropObject(ConnectorTasks task)
        {
            // Incident is the only interop type this service creates, whatever the task.
            return new Incident(task);
        }

        /// <summary>
        /// Called while PullThirdPartyItems holds the client lock. Only the ids the server reports
        /// as acknowledged get an action-log annotation.
        /// </summary>
        private void AcknowledgeAlerts(WorkItem[] arrayWorkItemsToAcknowledge)
        {
            try
            {
                List<Guid> lstWorkItemIds = new List<Guid>();
                foreach(var workItem in arrayWorkItemsToAcknowledge)
                {
                    lstWorkItemIds.Add(workItem.Id);
                }
                Guid[] arrayAcknowledgedWorkItems = FrameworkClient.AcknowledgeWorkItems(lstWorkItemIds.ToArray());
                string strAnnotationUser = "Forwarded to Enterprise Alert";
                foreach (var idWorkItem in arrayAcknowledgedWorkItems)
                {
                    // A null name becomes an empty string, which gives the text " has been
                    // forwarded to Enterprise Alert."
                    string strWorkItemName = FrameworkClient.GetEmoName(idWorkItem) ?? "";
                    string strAnnotationText = string.Format("{0} has been forwarded to Enterprise Alert.", strWorkItemName);
                    FrameworkClient.AnnotateWorkItemViaActionLog(idWorkItem,
                        new Annotation(strAnnotationText, strAnnotationUser));
                }
            }
            catch (FaultException fault)
            {
                // Server faults become SCSMConnectorException; acknowledgement exceptions pass
                // through unchanged, and anything else is wrapped as an acknowledgement exception.
                throw new SCSMConnectorException(string.Format(StringTable.LOG_ERROR_GENERIC_UNEXPECTED_SERVER, fault.ToString()), fault);
            }
            catch (ConnectorServiceAlertAcknowledgementException acknowledgementEx)
            {
                throw acknowledgementEx;
            }
            catch (Exception e)
            {
                throw new ConnectorServiceAlertAcknowledgementException("An unknown error occured, please evaluate InnerException", e);
            }
        }

        /// <summary>
        /// This lookup and the two below return an empty array before setup has completed, rather
        /// than using the client.
        /// </summary>
        public override KeyValuePair<Guid, string>[] GetAvailableResolutionClassifications()
        {
            if (!IsInitialized)
            {
                return new KeyValuePair<Guid, string>[0];
            }
            return FrameworkClient.GetIncidentResolutionClassifications();
        }

        public override KeyValuePair<Guid, string>[] GetAvailableIncidentTemplates()
        {
            if (!IsInitialized)
            {
                return new KeyValuePair<Guid, string>[0];
            }
            return FrameworkClient.GetAllIncidentTemplateDisplayNames();
        }

        public override KeyValuePair<Guid, string>[] GetAvailableIncidentStatus()
        {
            if (!IsInitialized)
            {
                return new KeyValuePair<Guid, string>[0];
            }
            return FrameworkClient.GetAllIncidentStatusDisplayNames();
        }
    }
}
