/*
 * Connects the module to a Service Manager server through ClientFramework and moves work in both
 * directions. Initialize builds connection settings from the configuration properties, hooks the
 * framework's callbacks for the portal URL and management pack file paths, and connects.
 * PullThirdPartyItems then polls incidents, turns each entry of their AutomationTasks property
 * into an alert, and hands the alerts to the forwarding handlers. It clears or annotates the
 * incidents that were forwarded. PerformConnectorTasks applies status changes, analyst comments
 * and new incidents received from EA, and the pull, task and metadata calls rely on IsInitialized
 * set by Initialize.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012SP1
{
    /// <summary>
    /// Connector
    /// </summary>
    public class ConnectorService2012SP1 : ConnectorService
    {

        /// <summary>
        /// Every method of this class that touches Framework, directly or through the private
        /// incident helpers, runs inside a lock on this object, so polling, task handling, setup
        /// and teardown never overlap.
        /// </summary>
        object m_lockSDKAccess = new object();

        ClientFramework m_Framework;

        int m_nAlertUpdateHourOffset = -1;
        [ConfigurationParam]
        public int AlertUpdateHourOffset
        {
            get { return m_nAlertUpdateHourOffset; }
            set { m_nAlertUpdateHourOffset = value; }
        }

        string m_strLanguageCode = "";
        [ConfigurationParam]
        public string LanguageCode
        {
            get { return m_strLanguageCode; }
            set { m_strLanguageCode = value; }
        }

        bool m_bDisplayMMEAPortalInSCSMConsole = true;
        [ConfigurationParam]
        public bool DisplayMMEAPortalInSCSMConsole
        {
            get { return m_bDisplayMMEAPortalInSCSMConsole; }
            set { m_bDisplayMMEAPortalInSCSMConsole = value; }
        }

        string m_strMMEAPortalUrl = "";
        [ConfigurationParam]
        public string MMEAPortalUrl
        {
            get { return m_strMMEAPortalUrl; }
            set { m_strMMEAPortalUrl = value; }
        }

        string m_strServiceManagerServer = "";
        [ConfigurationParam]
        public string ServiceManagerServer
        {
            get { return m_strServiceManagerServer; }
            set { m_strServiceManagerServer = value; }
        }

        /// <summary>
        /// Creates the ClientFramework on first access and returns the same instance after that;
        /// the null check has no lock of its own and relies on every caller already holding
        /// m_lockSDKAccess.
        /// </summary>
        ClientFramework Framework
        {
            get
            {
                if (m_Framework == null)
                {
                    m_Framework = new ClientFramework();
                }
                return m_Framework;
            }
        }

        bool m_bAnnotateInterchangeMessages = true;
        [ConfigurationParam]
        public bool AnnotateInterchangeMessages
        {
            get { return m_bAnnotateInterchangeMessages; }
            set { m_bAnnotateInterchangeMessages = value; }
        }

        public ConnectorService2012SP1()
        {
        }

        //==
        //== Override methods
        //==

        public override void Initialize()
        {
            lock (m_lockSDKAccess)
            {
                ConnectionSettings connSettings = new ConnectionSettings();
                connSettings.ServerName = this.ServiceManagerServer;
                // The string table has no culture of its own until the server sends a language;
                // it then reads in the current UI culture.
                connSettings.ThreeLetterWindowsLanguageName = (StringTable.Culture ?? System.Globalization.CultureInfo.CurrentUICulture).ThreeLetterWindowsLanguageName;
                connSettings.ConnectorDisplayName = ConnectorName;
                connSettings.DisplayEAWunderbar = DisplayMMEAPortalInSCSMConsole;

                // With the Windows service run-as account the domain, user name and password stay
                // unset; any other credentials type copies them from the configured access
                // credentials.
                if (AccessCredentialsType != AccessCredentialsTypes.WindowsServiceRunAsAccount)
                {
                    connSettings.Domain = AccessCredentialsDomain;
                    connSettings.Username = AccessCredentialsUsername;
                    connSettings.Password = AccessCredentialsPassword;
                }

                // Both callbacks are subscribed before Connect, so they are already in place if
                // the framework asks for the portal URL or a management pack path while
                // connecting.
                Framework.OnMMEAPortalUrlRequired += new ClientFramework.MMEAPortalUrlHandler(Framework_OnMMEAPortalUrlRequired);
                Framework.OnMPFilePathRequired += new ClientFramework.MPFilePathRequired(Framework_OnMPFilePathRequired);

                // Framework logging is Debug unless the sub-service's own logger is switched off,
                // in which case only errors are logged.
                LoggingLevels logLevel = LoggingLevels.Debug;
                if (SubService.Logger.LoggingLevel == Evtaria.Common.Logging.CTraceLogger.ELoggingLevel.OFF)
                {
                    logLevel = LoggingLevels.Error;
                }
                // The directory is joined by plain concatenation, so any separator must come from
                // LoggingDir; for example "D:\Logs\" and a sub-service named "Sm1" give
                // "D:\Logs\Sm1".
                string logDir = SubService.Logger.LoggingDir + SubService.Name;
                this.Framework.SetLoggingOptions(logLevel, logDir);
                Framework.Connect(connSettings);
                // Set only after Connect returns; if Connect throws the flag is left as it was, so
                // on a first start the pull throws and the metadata getters return empty arrays.
                IsInitialized = true;
            }
        }

        public override void Uninitialize()
        {
            lock (m_lockSDKAccess)
            {
                // A new delegate for the same instance method compares equal to the subscribed
                // one, so these lines detach the handlers added in Initialize.
                Framework.OnMMEAPortalUrlRequired -= new ClientFramework.MMEAPortalUrlHandler(Framework_OnMMEAPortalUrlRequired);
                Framework.OnMPFilePathRequired -= new ClientFramework.MPFilePathRequired(Framework_OnMPFilePathRequired);
                Framework.Dispose();
                IsInitialized = false;
            }
        }

        public override void Remove()
        {
            lock (m_lockSDKAccess)
            {
                Framework.Cleanup();
            }
        }

        private string Framework_OnMPFilePathRequired(ManagementPackMeta mpMetaInfo)
        {
            // The as-cast requires the main module to be a SCSMConnectorMainModule; for any other
            // type it yields null and the call throws a NullReferenceException.
            string txtMpDir = (SubService.MainModule as SCSMConnectorMainModule).GetModuleDirectory();
            // Builds "<module dir>EvtariaMP\<version>\<name>.mp" for sealed packs and ".mpb" for
            // every other type, with the platform's separators.
            return System.IO.Path.Combine(txtMpDir, "EvtariaMP", mpMetaInfo.Version, string.Format("{0}.{1}", mpMetaInfo.Name, mpMetaInfo.MPType == ManagementPackMeta.MPTypes.MP_sealed ? "mp" : "mpb"));
        }

        private string Framework_OnMMEAPortalUrlRequired()
        {
            // Gives the framework the configured portal URL each time it raises
            // OnMMEAPortalUrlRequired.
            return MMEAPortalUrl;
        }

        /// <summary>
        /// Returns the number of incidents the query returned, not the number of alerts built from
        /// them; one incident can yield several alerts or none.
        /// </summary>
        public override int PullThirdPartyItems()
        {
            int nIncidents = 0;

            lock (m_lockSDKAccess)
            {
                nIncidents = 0;
                // Throws before touching the framework when Initialize has not completed.
                if (IsInitialized == false) { throw new System.ApplicationException("The service is not initialized."); }

                //create the list with the transformed events
                System.Collections.Generic.List<IInteropItemToEA> newEvenToForward = new System.Collections.Generic.List<IInteropItemToEA>();
                System.Collections.Generic.List<IInteropItemToEA> updateEventToForward = new System.Collections.Generic.List<IInteropItemToEA>();
                System.Collections.Generic.List<IInteropItemToEA> alreadyForwardedEventsToBeRemoved = new System.Collections.Generic.List<IInteropItemToEA>();

                QueryResult queryResult = Framework.QueryWorkItems();
                //query the incidents from SM
                Incident[] arrIncidents = queryResult.IncidentManagement.GetAllIncidents();
                nIncidents = arrIncidents.Length;
                foreach (Incident incident in arrIncidents)
                {
                    string strAutomationTasks = incident.Properties["AutomationTasks"];
                    // An incident with no AutomationTasks has nothing to forward, so its
                    // relationship is removed and it is acknowledged at once without reaching EA.
                    if (string.IsNullOrEmpty(strAutomationTasks))
                    {
                        Framework.RemoveRelationship(incident);
                        queryResult.IncidentManagement.AcknowledgeEmo(incident);
                        continue;
                    }

                    // Each ';'-separated entry becomes one alert and empty entries are dropped, so
                    // "a;b;" yields two alerts for the same incident.
                    foreach (string eaAlertAttributes in strAutomationTasks.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        EventToEA alert = new EventToEA();
                        alert.Parse(incident, eaAlertAttributes);

                        // Parse decides whether an entry is new or an update, and the two kinds go
                        // to different forwarding handlers.
                        if (alert.IsNewEvent == true)
                        {
                            newEvenToForward.Add(alert);
                            continue;
                        }
                        updateEventToForward.Add(alert);
                    }

                }

                //Forward only if there is any new events
                if (OnForwardNewItemsToEA != null && newEvenToForward.Count > 0)
                {
                    //forward the new events into EA and get the list with the successfully forwared events
                    alreadyForwardedEventsToBeRemoved.AddRange(OnForwardNewItemsToEA(newEvenToForward.ToArray()));
                }

                //Forward only if there is any updated events
                if (OnForwardUpdatedItemsToEA != null && updateEventToForward.Count > 0)
                {
                    //forward the updated events into EA and get the list with the successfully forwared events
                    alreadyForwardedEventsToBeRemoved.AddRange(OnForwardUpdatedItemsToEA(updateEventToForward.ToArray()));
                }

                //remove every automation task which is already forwarded into EA (just the successfully forwarded ones are removed from SCSM)
                foreach (IInteropItemToEA forwardedItem in alreadyForwardedEventsToBeRemoved)
                {
                    // Single throws unless exactly one queried incident has the GUID held in
                    // ExternalId, so every forwarded item must point back to an incident from this
                    // poll; an ExternalId that is not a GUID throws a FormatException.
                    Incident forwardedIncident = arrIncidents.Single(p => p.Id.Equals(new Guid(forwardedItem.ExternalId)));
                    // An incident is cleared only when the handlers report all of its tasks as
                    // forwarded. Otherwise it keeps its relationship and its tasks, and all of them
                    // are picked up again on the next poll.
                    if (newEvenToForward.Concat(updateEventToForward).Any(p => p.ExternalId == forwardedItem.ExternalId && !alreadyForwardedEventsToBeRemoved.Contains(p)))
                    {
                        continue;
                    }
                    Framework.RemoveRelationship(forwardedIncident);
                    queryResult.IncidentManagement.AcknowledgeEmo(forwardedIncident);
                }

                // Annotation runs after the clearing loop and adds one note per forwarded item, so
                // an incident with three forwarded tasks gets three notes, including incidents
                // that the loop above skipped.
                if (AnnotateInterchangeMessages == true)
                {
                    foreach (IInteropItemToEA forwardedItem in alreadyForwardedEventsToBeRemoved)
                    {
                        Incident forwardedIncident = arrIncidents.Single(p => p.Id.Equals(new Guid(forwardedItem.ExternalId)));
                        UpdateableIncident uIncident = Framework.GetUpdateableIncident(forwardedIncident.Id);
                        Annotation annotation = new Annotation();
                        // The text is formatted with the incident's "Id" property from Properties,
                        // not with the GUID Id used for the lookup.
                        annotation.Text = string.Format(StringTable.WORKITEM_ANNOTATION_FORWARDED_TEXT, forwardedIncident.Properties["Id"]);
                        annotation.Title = StringTable.WORKITEM_ANNOTATION_FORWARDED_TITLE;                    
                        uIncident.Annotate(annotation);
                    }
                }

                newEvenToForward.Clear();
                updateEventToForward.Clear();
                alreadyForwardedEventsToBeRemoved.Clear();
            }

            return nIncidents;
        }

        /// <summary>
        /// Handles items in array order under the lock; an exception from any helper ends the loop
        /// and leaves the later items unprocessed.
        /// </summary>
        public override void PerformConnectorTasks(IInteropItemFromEA[] arrayAlerts)
        {

            lock (m_lockSDKAccess)
            {
                foreach (IInteropItemFromEA item in arrayAlerts)
                {
                    if (item is EventFromEA)
                    {
                        EventFromEA eaEvent = (EventFromEA)item;
                        // Only events carrying one of the four workflow parameters change the
                        // incident; other lifecycle events are skipped.
                        if (eaEvent.IsIncidentRelatedEvent == true)
                        {
                            Incident_UpdateLifecycleStatus(eaEvent);
                        }
                        continue;
                    }
                    if (item is IncidentAnalystComment)
                    {
                        IncidentAnalystComment ica = (IncidentAnalystComment)item;
                        Incident_AddAnalystComments(ica);
                        continue;
                    }
                    // Items of any other type match none of the checks and are ignored.
                    if (item is IncidentCreate)
                    {
                        IncidentCreate newIncident = (IncidentCreate)item;
                        Incident_Create(newIncident);
                    }
                }
            }
        }

        void Incident_UpdateLifecycleStatus(EventFromEA eaEvent)
        {
            // ExternalTicketId must be a GUID string, otherwise the Guid constructor throws before
            // the incident is fetched.
            Guid incidentGuid = new Guid(eaEvent.ExternalTicketId);
            UpdateableIncident uIncident = Framework.GetUpdateableIncident(incidentGuid);

            // The resolution data is built lazily from the captured event, only when the incident
            // raises OnIncidentResolutionDataRequired, so the classification GUID from the
            // synchronization settings is also parsed only then.
            uIncident.OnIncidentResolutionDataRequired += new UpdateableIncidentBase.IncidentResDataRequiredHandler(delegate()
            {
                IncidentResolutionData riClose = new IncidentResolutionData();
                ResolutionInformation resolutionInfo = new ResolutionInformation();
                resolutionInfo.Description = eaEvent.EAResolutionText;
                resolutionInfo.ResolvedBy = eaEvent.EAResolvedBy;
                resolutionInfo.ClassificationGUID = new Guid(SynchronizationSettings.IncidentResolutionClassificationGUID);

                Annotation resolutionAnnotation = new Annotation();
                resolutionAnnotation.EnteredBy = eaEvent.EAResolvedBy;
                resolutionAnnotation.Text = eaEvent.CommonEventText;
                riClose.ResolutionInformation = resolutionInfo;
                riClose.Annotation = resolutionAnnotation;
                return riClose;
            });

            // An empty or missing status leaves the incident unchanged, and statuses other than
            // open, accepted and closed, such as sheduled or unanswered, match no case.
            if (string.IsNullOrEmpty(eaEvent.EATicketStatus) == false)
            {
                switch (eaEvent.EATicketStatus)
                {
                    case Event.MM_TICKET_STATUS_OPEN: 
                        // A reopen only adds a workflow-started note, only when the
                        // analyst-assignment parameter is present and annotation is enabled; the
                        // status is not changed.
                        if (eaEvent.EventParameters.AllKeys.Contains(Event.WORKFLOW_INCIDENT_ASSIGNANALYST) && AnnotateInterchangeMessages == true)
                        {
                            Annotation reopenAnnotation = new Annotation();
                            reopenAnnotation.Text = eaEvent.CommonEventText;
                            reopenAnnotation.Title = StringTable.WORKITEM_ANNOTATION_WORKFLOWSTARTED_TITLE;                        
                            uIncident.Annotate(reopenAnnotation);
                        }
                        break;
                    case Event.MM_TICKET_STATUS_ACCEPED:
                        // Assignment here does not depend on AnnotateInterchangeMessages, and the
                        // acknowledged status is set whether or not an assignment took place.
                        if (eaEvent.EventParameters.AllKeys.Contains(Event.WORKFLOW_INCIDENT_ASSIGNANALYST) )                     
                        {
                            Annotation analystAssignmentAnnotation = new Annotation();
                            analystAssignmentAnnotation.EnteredBy = eaEvent.EAResolvedBy;
                            analystAssignmentAnnotation.Text = eaEvent.CommonEventText;                            
                            uIncident.AssignToAnalyst(eaEvent.EAResolvedBy, analystAssignmentAnnotation);
                        }
                        uIncident.SetStatus(new Guid(SynchronizationSettings.IncidentStatusForTicketAcknowledgedGUID));
                        break;
                    case Event.MM_TICKET_STATUS_CLOSED:
                        uIncident.SetStatus(new Guid(SynchronizationSettings.IncidentStatusForTicketResolvedGUID));
                        break;
                }

            }
        }

        void Incident_AddAnalystComments(IncidentAnalystComment analystComment)
        {
            UpdateableIncident uIncident = Framework.GetUpdateableIncident(analystComment.IncidentId);
            uIncident.AddAnalystComment(analystComment.Username, analystComment.Comment, analystComment.IsPrivate);
        }

        void Incident_Create(IncidentCreate newIncident)
        {
            CreateableIncident cIncident = Framework.GetCreateableIncident();

            cIncident.IncidentTemplateId = newIncident.IncidentTemplateId;
            cIncident.Title = newIncident.Title;
            cIncident.Description = newIncident.Description;
            cIncident.CreatedBy = newIncident.CreatedBy;
            cIncident.Annotation.Text = StringTable.WORKITEM_ANNOTATION_CREATED_TEXT;

            // Success is reported only after Create returns; if Create throws, no result is sent
            // and the exception leaves PerformConnectorTasks.
            cIncident.Create();

            if (OnConnectorTaskResult != null)
            {
                ConnectorTaskResult taskResult = new ConnectorTaskResult(ConnectorTaskResult.TaskResults.Success);
                OnConnectorTaskResult(newIncident, taskResult);
            }

        }

        /// <summary>
        /// Returns an empty item of the type the given task expects, for the caller to fill; it
        /// takes no lock and touches no framework state, and tasks without a case get null.
        /// </summary>
        public override IInteropItemFromEA GetNewInteropObject(ConnectorTasks task)
        {
            switch (task)
            {
                case ConnectorTasks.SynchronizeLifecycleStatus:
                    return new EventFromEA();
                case ConnectorTasks.IncidentAddAnalystComment:
                    return new IncidentAnalystComment();
                case ConnectorTasks.IncidentCreate:
                    return new IncidentCreate();
            }
            return null;
        }

        public override System.Collections.Generic.KeyValuePair<Guid, string>[] GetAvailableResolutionClassifications()
        {
            lock (m_lockSDKAccess)
            {
                // The three metadata getters return an empty array instead of throwing when the
                // connector is not initialized, unlike PullThirdPartyItems.
                if (IsInitialized == false) { return new KeyValuePair<Guid, string>[] { }; }
                return Framework.MetaDataProvider.GetIncidentResolutionClassifications();
            }
        }

        public override System.Collections.Generic.KeyValuePair<Guid, string>[] GetAvailableIncidentTemplates()
        {
            lock (m_lockSDKAccess)
            {
                if (IsInitialized == false) { return new KeyValuePair<Guid, string>[] { }; }
                return Framework.MetaDataProvider.GetIncidentTemplates();
            }
        }

        public override System.Collections.Generic.KeyValuePair<Guid, string>[] GetAvailableIncidentStatus()
        {
            lock (m_lockSDKAccess)
            {
                if (IsInitialized == false) { return new KeyValuePair<Guid, string>[] { }; }
                return Framework.MetaDataProvider.GetIncidentStatuses();
            }
        }
    }
}
