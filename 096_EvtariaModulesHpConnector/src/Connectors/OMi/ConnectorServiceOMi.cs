/*
 * Connects the alerting subservice to an OMi event source through a REST client. Initialize builds
 * the client from the configuration properties and tests it. PullAlerts then pages through events
 * changed since a stored timestamp, sorts each into new, modified or closed by checking a
 * synchronization table reached through Processing, raises AlertsReceived, and records what the
 * handlers accepted. UpdateAlerts works in the other direction: it turns alert updates into OMi
 * annotations, state changes and user assignments, then stores the refreshed event timestamp.
 * Every remote call goes through CallWebService, which lets only one call run at a time and turns
 * failures into ServiceException. PullAlerts and UpdateAlerts also share m_objActivityLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Evtaria.Modules.EA;
using Evtaria.Modules.HpConnector.Exceptions;

namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    public class ConnectorServiceOMi : ConnectorService
    {
        /// <summary>
        /// In this class it is taken only in Initialize, around building and configuring the client
        /// and the table cleanup call.
        /// </summary>
        protected object m_objLockWebService = new object();
        /// <summary>
        /// Taken once per page in PullAlerts and once per alert in UpdateAlerts, so the table reads
        /// and writes for a page of pulled events do not interleave with an outgoing update.
        /// </summary>
        protected object m_objActivityLock = new object();
        /// <summary>
        /// UTC time at which the last PullAlerts finished. It stays MinValue until the first pull,
        /// so the first pull always counts as stale and reloads the timestamp from the table.
        /// </summary>
        private DateTime m_dtLastPull = DateTime.MinValue;
        /// <summary>
        /// Has an initial count of 1, so only one web call from either CallWebService overload runs
        /// at a time across all threads. Both overloads release it in finally.
        /// </summary>
        private SemaphoreSlim m_lockWebService = new SemaphoreSlim(1);

        #region protected

        /// <summary>
        /// Property Processing.
        /// </summary>
        protected ConnectorServiceProcessManager Processing
        {
            get
            {
                // Casts the subservice to SubServiceEA on every access. A non-null subservice of
                // another type throws InvalidCastException here.
                return ((SubServiceEA)SubService).Processing;
            }
        }

        /// <summary>
        /// Assigned by Initialize or through Client. Every remote call dereferences it, so it must
        /// be set before PullAlerts, UpdateAlerts or IsConnectionHealthy is used.
        /// </summary>
        protected IOMiClient m_omiClient;

        /// <summary>
        /// OMi Web service client
        /// </summary>
        public IOMiClient Client
        {
            get { return m_omiClient; }
            // Assigning a client here replaces the one Initialize built. The new client does not
            // get the headers, timeout and logger that Initialize sets.
            set { m_omiClient = value; }
        }

        #endregion

        #region public

        #region configuration

        [ConfigurationParam]
        public string OMiServiceUrl { get; set; }

        [ConfigurationParam]
        public string OMiServiceUser { get; set; }

        /// <summary>
        /// Marked Encrypt for configuration storage. Initialize passes the property value to the
        /// client builder.
        /// </summary>
        [ConfigurationParam(Encrypt = true)]
        public string OMiServicePassword { get; set; }

        /// <summary>
        /// Page size sent to GetEventList in PullAlerts. A page that returns fewer events than this
        /// value is treated as the last page.
        /// </summary>
        [ConfigurationParam]
        public int OMiPageSize { get; set; }

        /// <summary>
        /// Cap on events per PullAlerts call, checked only after a whole page. For example, with
        /// page size 100 and a cap of 250, the loop reads three full pages, 300 events, before it
        /// stops.
        /// </summary>
        [ConfigurationParam]
        public int OMiMaxEventsToRetrieve { get; set; }

        /// <summary>
        /// Passed to Processing.GetLastTimestampUtc in both Initialize and PullAlerts. How it
        /// bounds the timestamp is decided inside that call.
        /// </summary>
        [ConfigurationParam]
        public int OMiMaxDaysRetrieve { get; set; }

        /// <summary>
        /// Flag set that PullAlerts turns into the four boolean arguments of GetEventList.
        /// TestConnection passes false for all four, whatever this holds.
        /// </summary>
        [ConfigurationParam]
        public EventRetrievalOptions OMiEventRetrievalOption { get; set; }

        /// <summary>
        /// The order column, the ascending flag and the additional query are passed unchanged to
        /// every GetEventList call, including the connection probe.
        /// </summary>
        [ConfigurationParam]
        public string OMiOrderByColumn { get; set; }

        [ConfigurationParam]
        public bool OMiOrderByColumnAscending { get; set; }

        [ConfigurationParam]
        public string OMiAdditionalQuery { get; set; }

        /// <summary>
        /// Values are powers of two so they can be combined. For example, 3 asks for closed events
        /// and relationships, and PullAlerts tests each bit with a mask.
        /// </summary>
        [Flags]
        public enum EventRetrievalOptions
        {
            Default = 0,
            IncludeClosedEvents = 1,
            IncludeRelationships = 2,
            IncludeHistory = 4,
            IncludeCI = 8
        }

        /// <summary>
        /// Copied to the client's Timeout only in Initialize. A change made after Initialize does
        /// not reach the existing client.
        /// </summary>
        [ConfigurationParam]
        public int OMiRequestTimeout { get; set; }

        /// <summary>
        /// When false, UpdateAlerts adds no annotations, neither for annotation notifications nor
        /// for ticket messages.
        /// </summary>
        [ConfigurationParam]
        public bool OMiAnnotateEvents { get; set; }

        /// <summary>
        /// When true, UpdateAlerts assigns an OMi user to the event when the alert's ticket status
        /// is acknowledged.
        /// </summary>
        [ConfigurationParam]
        public bool OMiAssignUser { get; set; }

        /// <summary>
        /// Null or empty means no fixed assignee. The ticket member or the service user is used
        /// instead.
        /// </summary>
        [ConfigurationParam]
        public string OMiAlternateAssignedUser { get; set; }

        /// <summary>
        /// Each ChangeState flag works with its MapEventStatus string. A state change is sent only
        /// if the flag is true, the mapping is non-empty and the normalized ticket status matches.
        /// </summary>
        [ConfigurationParam]
        public bool OMiChangeStateOnEAOpened { get; set; }

        [ConfigurationParam]
        public string OMiMapEventStatusOnEAOpen { get; set; }

        [ConfigurationParam]
        public bool OMiChangeStateOnEAAcknowledged { get; set; }

        [ConfigurationParam]
        public string OMiMapEventStatusOnEAAcknowledged { get; set; }

        [ConfigurationParam]
        public bool OMiChangeStateOnEAResolved { get; set; }

        [ConfigurationParam]
        public string OMiMapEventStatusOnEAResolved { get; set; }

        /// <summary>
        /// Semicolon- or comma-separated list of display states. An OMi event that is not in the
        /// table becomes a new alert only if its state is in this list.
        /// </summary>
        [ConfigurationParam]
        public string OMiEventStateForNewEAAlerts { get; set; }

        /// <summary>
        /// Holds the lowercase state tokens that are sent to OMi in ChangeState and compared,
        /// ignoring case, with event states. It also maps the display names from configuration to
        /// those tokens.
        /// </summary>
        public class LifecycleStates
        {
            public const string Open = "open";
            public const string Closed = "closed";
            public const string InProgress = "in_progress";
            public const string Resolved = "resolved";

            /// <summary>
            /// Splits on ';' or ',' and maps exact, case-sensitive display names to tokens; any
            /// other entry is kept trimmed as given. For example, "Open; In Progress,resolved"
            /// gives open, in_progress, resolved, the last one because it passes through unchanged.
            /// Null or blank input gives an empty list.
            /// </summary>
            public static List<string> TranslateToOMiState(string strStates)
            {
                var listStates = new List<string>();
                if (string.IsNullOrWhiteSpace(strStates))
                    return listStates;
                strStates = strStates.Trim();
                var arrStates = strStates.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Reached when the trimmed text contains only separators, such as ";,".
                if (arrStates.Length == 0)
                    return listStates;
                foreach (var strState in arrStates)
                {
                    // Each entry is trimmed on its own, so spaces around separators do not matter.
                    // An entry made only of spaces, as in "Open; ;Closed", survives
                    // RemoveEmptyEntries and is added as an empty string.
                    var strReturn = strState.Trim();
                    if (strReturn == "Open")
                        listStates.Add(Open);
                    else if (strReturn == "Closed")
                        listStates.Add(Closed);
                    else if (strReturn == "In Progress")
                        listStates.Add(InProgress);
                    else if (strReturn == "Resolved")
                        listStates.Add(Resolved);
                    else
                        listStates.Add(strReturn);
                }
                return listStates;
            }
        }

        /// <summary>
        /// Re-parses the configuration string on every read, so PullAlerts parses it again for each
        /// unknown event it checks.
        /// </summary>
        public List<string> OMiEventStateForNewEAAlertsStates
        {
            get
            {
                return LifecycleStates.TranslateToOMiState(OMiEventStateForNewEAAlerts);
            }
        }

        /// <summary>
        /// When true, an event state listed in OMiEventStateForClosingEAAlerts makes PullAlerts
        /// report a known event as closed.
        /// </summary>
        [ConfigurationParam]
        public bool OMiCloseEAAlertsOnOMiEventStateChange { get; set; }

        [ConfigurationParam]
        public string OMiEventStateForClosingEAAlerts { get; set; }

        public List<string> OMiEventStateForClosingEAAlertsStates
        {
            get
            {
                return LifecycleStates.TranslateToOMiState(OMiEventStateForClosingEAAlerts);
            }
        }

        #endregion

        /// <summary>
        /// Gets the Service URL.
        /// </summary>
        public string ServiceUrl
        {
            get
            {
                if (OMiServiceUrl.Contains("\\") || OMiServiceUrl.Contains("/"))
                    return OMiServiceUrl;
                if (OMiServiceUrl.Contains(":443"))
                    return string.Format("https://{0}/omi/opr-console/rest", OMiServiceUrl);
                if (OMiServiceUrl.Contains(":"))
                    return string.Format("http://{0}/omi/opr-console/rest", OMiServiceUrl);
                return string.Format("http://{0}/omi/opr-console/rest", OMiServiceUrl);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// PullAlerts raises this with each page's non-empty batch. After the handlers return, it
        /// reads EventProcessingResult and writes only events left at 0 to the synchronization
        /// table.
        /// </summary>
        internal override event AlertsReceivedEventHandler AlertsReceived;
        /// <summary>
        /// Raised once at the end of UpdateAlerts with the full input, including alerts that were
        /// skipped inside the loop.
        /// </summary>
        internal override event AlertsUpdatedEventHandler AlertsUpdated;

        #endregion

        #region Plugin Members

        /// <summary>
        /// Gets general info about this connector instance.
        /// </summary>
        public override string ClientInfo
        {
            get { return "ClientInfo"; }
        }

        /// <summary>
        /// Flag that indicates if the connection to the event source is healthy.
        /// </summary>
        public override bool IsConnectionHealthy
        {
            // Runs a live one-event query on every read, so a health check costs a web call and
            // waits on the shared semaphore.
            get { return TestConnection(false); }
        }

        /// <summary>
        /// Initializes a previously constructed ConnectorService object.
        /// </summary>
        public override void Initialize()
        {
            // Initialize Web service client
            lock (m_objLockWebService)
            {
                // ServiceUrl is evaluated here, so a later change to OMiServiceUrl or the
                // credentials takes effect only after another Initialize.
                m_omiClient = OMiClientBuilder.GetOMiClient(ServiceUrl, OMiServiceUser, OMiServicePassword, ((SubService)SubService).MainModule.ModuleSettings.Language);
                m_omiClient.AdditionalHeaders = GetAdditionalHttpHeaders();
                m_omiClient.Timeout = OMiRequestTimeout;
                m_omiClient.Logger = Logger;

                // Cleanup the synchronization table
                Processing.GetLastTimestampUtc(OMiMaxDaysRetrieve, true);
            }

            // Runs outside the lock with bThrowException true. A failed test therefore throws out
            // of Initialize after the client has already been assigned.
            TestConnection(true);
        }

        /// <summary>
        /// Probes the service by asking for one event (page size 1, index 1) with no optional data
        /// and ignores the result. CallWebService logs the error and rethrows, and this method then
        /// either rethrows or turns the failure into false.
        /// </summary>
        private bool TestConnection(bool bThrowException)
        {
            try
            {
                CallWebService<event_list_type>(() => m_omiClient.GetEventList(1, 1, DateTime.UtcNow, false, false, false, false, OMiOrderByColumn, OMiOrderByColumnAscending, OMiAdditionalQuery), true, "Error testing connection");
                return true;
            }
            catch
            {
                // Initialize passes true so a failure propagates. IsConnectionHealthy passes false
                // and gets false.
                if (bThrowException)
                    throw;

                return false;
            }
        }

        /// <summary>
        /// Uninitializes a previously initialized ConnectorService object.
        /// </summary>
        public override void Uninitialize()
        {
        }

        #endregion

        #region API

        /// <summary>
        /// Gets String which contains all params
        /// </summary>
        private string GetServiceParameters(int nIndex, DateTime dtLastTimestamp)
        {
            // Builds the diagnostic text appended to the warnings in PullAlerts. By the time those
            // warnings are written, nIndex has already moved past the current page.
            return string.Format("ServiceUrl: {0}, OMiPageSize: {1}, nIndex: {2}, dtLastTimestamp: {3}, OMiEventRetrievalOption: {4}, OMiOrderByColumn: {5}, OMiOrderByColumnAscending: {6}, OMiAdditionalQuery: {7}", ServiceUrl, OMiPageSize, nIndex, dtLastTimestamp, OMiEventRetrievalOption, OMiOrderByColumn, OMiOrderByColumnAscending, OMiAdditionalQuery);
        }

        /// <summary>
        /// Gets the timestamp of the last modifcation of an OMi event
        /// </summary>
        private DateTime GetEventTimestampEvt(event_type evt)
        {
            // Picks the first of time_changed, time_state_changed and time_created that is both
            // specified and not default(DateTime). If none qualifies it falls back to the current
            // UTC time, which in PullAlerts can raise the running maximum timestamp to now.
            return (evt.time_changedSpecified && evt.time_changed != new DateTime() ? evt.time_changed :
                (evt.time_state_changedSpecified && evt.time_state_changed != new DateTime() ? evt.time_state_changed :
                    (evt.time_createdSpecified && evt.time_created != new DateTime() ? evt.time_created : DateTime.UtcNow)));
        }

        /// <summary>
        /// Pull new OMi events
        /// </summary>
        public override int PullAlerts()
        {
            // The polling interval is read as milliseconds. The cached pull time counts as stale
            // after two intervals: with 30000 ms, a gap of more than 60 s since the last pull
            // makes GetLastTimestampUtc reload from the database.
            var bLastPullOld = m_dtLastPull.AddMilliseconds(SubService.IntervalsAndDelays.ThirdPartyPollingInterval * 2) < DateTime.UtcNow;
            if (bLastPullOld)
                Logger.LogDebug(string.Format("Last pull timestamp to old ({0}). Refreshing last timestamp from DB...", m_dtLastPull));

            var dtLastTimestamp = Processing.GetLastTimestampUtc(OMiMaxDaysRetrieve, bLastPullOld);
            // The lambda in the loop captures dtQueryTimestamp, which stays fixed for the whole
            // pull. Every page is therefore requested from the same starting time, while
            // dtLastTimestamp moves ahead with event timestamps.
            var dtQueryTimestamp = dtLastTimestamp;

            // nIndex is the 1-based start position sent to GetEventList. nPageNo is used only in
            // the debug log.
            var nIndex = 1;
            var nPageNo = 1;
            var nNumOfEventsRetrievedPage = 0;
            var nNumOfEventsRetrieved = 0;

            // Process
            long? nTotalEvents = null;

            // Counts events the handlers accepted and that were written to the table. It decides
            // below how the stored timestamp is advanced.
            var nNumUpdatedEventsProcessedSuccessfully = 0;
            // The loop continues only while the last page was full, the retrieval cap has not been
            // reached and, if the server reported a total, fewer events than that total have been
            // read. For example, with page size 50 and total 120, pages of 50, 50 and 20 are read,
            // and the short last page ends the loop.
            do
            {
                event_list_type evtlist;

                // Held across the request, the classification and the table writes for one page,
                // and released between pages.
                lock (m_objActivityLock)
                {
                    if (nPageNo > 1)
                        Logger.LogDebugFormat("Retrieving page {0}", nPageNo);

                    // Each option flag is isolated with a bitwise AND. Because bThrowException is
                    // true, a failed request ends PullAlerts with a ServiceException before the
                    // timestamp is saved or m_dtLastPull is updated.
                    evtlist = CallWebService<event_list_type>(() => m_omiClient.GetEventList(OMiPageSize, nIndex, dtQueryTimestamp, (OMiEventRetrievalOption & EventRetrievalOptions.IncludeClosedEvents) == EventRetrievalOptions.IncludeClosedEvents, (OMiEventRetrievalOption & EventRetrievalOptions.IncludeRelationships) == EventRetrievalOptions.IncludeRelationships, (OMiEventRetrievalOption & EventRetrievalOptions.IncludeHistory) == EventRetrievalOptions.IncludeHistory, (OMiEventRetrievalOption & EventRetrievalOptions.IncludeCI) == EventRetrievalOptions.IncludeCI, OMiOrderByColumn, OMiOrderByColumnAscending, OMiAdditionalQuery), true, "Error retrieving events from OMi");

                    // A null list or a null event array counts as an empty page, which breaks out
                    // of the loop before evtlist is used further.
                    nNumOfEventsRetrievedPage = (evtlist == null || evtlist.@event == null) ? 0 : evtlist.@event.Length;
                    nNumOfEventsRetrieved += nNumOfEventsRetrievedPage;

                    nPageNo++;

                    Logger.LogDebug(string.Format("Number events retrieved: {0}", nNumOfEventsRetrievedPage));

                    // The break skips the while condition, so an empty page always ends the pull.
                    if (nNumOfEventsRetrievedPage == 0)
                        break;

                    // total_size may change between pages. The latest value replaces the earlier
                    // one and limits the loop through the while condition.
                    if (evtlist.total_sizeSpecified)
                    {
                        Logger.LogDebug(string.Format("Number of total events: {0}", evtlist.total_size));

                        if (nTotalEvents == null)
                        {
                            nTotalEvents = evtlist.total_size;
                        }
                        else if (nTotalEvents.Value != evtlist.total_size)
                        {
                            Logger.LogDebug(string.Format("Number of total events changed from {0} to {1}.", nTotalEvents.Value, evtlist.total_size));
                            nTotalEvents = evtlist.total_size;
                        }
                    }
                    else
                        Logger.LogDebug("Number of total events not specified.");
                    // Advanced by the raw page count, including events skipped below, so the next
                    // request starts right after this page.
                    nIndex += nNumOfEventsRetrievedPage;

                    // Convert evens to internal event structure
                    var listEvents = new List<OMiEvent>();

                    foreach(var evt in evtlist.@event)
                    {
                        // Events without an id or a state are skipped but still counted in nIndex
                        // and in the returned total.
                        if (string.IsNullOrEmpty(evt.id))
                        {
                            Logger.LogWarnFormat("An event returned from the OMi Web service does not have an ID and cannot be processed. {0}", GetServiceParameters(nIndex, dtLastTimestamp));
                            continue;
                        }

                        if (string.IsNullOrEmpty(evt.state))
                        {
                            Logger.LogWarnFormat("An event returned from the OMi Web service does not have a state cannot be processed. {0}", GetServiceParameters(nIndex, dtLastTimestamp));
                            continue;
                        }

                        // dtEventTS is used both for the change check against the stored
                        // ExternalTimestamp and for the running maximum. The maximum is raised
                        // even for events later skipped as closed or unchanged.
                        var dtEventTS = GetEventTimestampEvt(evt);
                        // Null means the id is not in the synchronization table.
                        var oEventLast = Processing.GetServiceEvent(evt.id);

                        // Get the latest timestamp
                        if (dtEventTS > dtLastTimestamp)
                            dtLastTimestamp = dtEventTS;

                        // Create the new event
                        AlertChangeType? alertChangeType = null;

                        // Check if this is new
                        if (oEventLast == null && OMiEventStateForNewEAAlertsStates.Any(q => q.Equals(evt.state, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            // An unknown event becomes New only if its state is in the configured
                            // list. An unknown event in any other state falls through the branches
                            // below and is skipped with a log message.
                            alertChangeType = AlertChangeType.New;
                        }
                        else
                        {
                            // An event whose table entry is in the Closed state is skipped even if
                            // OMi changed it.
                            if (oEventLast != null && oEventLast.State == (byte)AlertChangeType.Closed)
                            {
                                Logger.LogDebugFormat("Event {0} was closed by EA and will not be processed.", evt.id);
                                continue;
                            }

                            else if (oEventLast != null && OMiCloseEAAlertsOnOMiEventStateChange && OMiEventStateForClosingEAAlertsStates.Any(q => q.Equals(evt.state, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                // This is checked before the timestamp comparison, so a closing
                                // state wins even when the timestamp did not move.
                                alertChangeType = AlertChangeType.Closed;
                            }
                            // Check if this event changed
                            else if (oEventLast != null && Math.Abs(dtEventTS.Subtract(oEventLast.ExternalTimestamp).TotalMilliseconds) >= 1000)
                            {
                                // Timestamps within 1000 ms of the stored one count as unchanged.
                                // A stored T and an event at T+0.8 s are skipped; T+1.0 s is
                                // Modified.
                                alertChangeType = AlertChangeType.Modified;
                            }

                            else
                            {
                                if (oEventLast == null)
                                    Logger.LogDebugFormat("Event {0} will not be processed, because it does not qualify as a new event", evt.id);
                                else
                                    Logger.LogDebugFormat("Event {0} will not be processed, because it has not changed", evt.id);
                                continue;
                            }
                        }

                        // ChangeType and Timestamp are set here because the table step below reads
                        // both through .Value.
                        var omiEventCls = OMiEventFactory.Create(evt);
                        omiEventCls.ChangeType = alertChangeType;
                        omiEventCls.Timestamp = dtEventTS;

                        listEvents.Add(omiEventCls);
                    }

                    // Notify subservice
                    if (AlertsReceived != null && listEvents.Count > 0)
                        AlertsReceived(listEvents);

                    // Runs after AlertsReceived returns. Events with a non-zero
                    // EventProcessingResult are neither written to the table nor counted.
                    foreach (var eventEA in listEvents)
                    {
                        // Ignore this event if it was not processed successfully
                        if (eventEA.EventProcessingResult != 0)
                            continue;

                        // Synchronize the modified event
                        switch (eventEA.ChangeType.Value)
                        {
                            // New inserts the row with the event timestamp and Modified updates
                            // it. Closed deletes the row, so the id counts as unknown on later
                            // pulls.
                            case AlertChangeType.New:
                                {
                                    Processing.InsertServiceEvent(eventEA.Id, (byte)eventEA.ChangeType.Value, eventEA.Timestamp.Value, DateTime.UtcNow);
                                    break;
                                }
                            case AlertChangeType.Modified:
                                {
                                    Processing.UpdateServiceEvent(eventEA.Id, (byte)eventEA.ChangeType.Value, eventEA.Timestamp.Value, DateTime.UtcNow);
                                    break;
                                }
                            case AlertChangeType.Closed:
                                {
                                    Processing.DeleteServiceEvent(eventEA.Id);
                                }
                                break;
                        }
                        // Counted for every accepted event, including Closed deletions.
                        nNumUpdatedEventsProcessedSuccessfully += 1;
                    }
                }
            } while (nNumOfEventsRetrievedPage == OMiPageSize
                  && nNumOfEventsRetrieved < OMiMaxEventsToRetrieve
                  && (nTotalEvents == null || nNumOfEventsRetrieved < nTotalEvents.Value)
                  );

            // When at least one event was accepted, the highest event timestamp seen is saved.
            // Otherwise, if more than a second has passed since the previous pull, that timestamp
            // plus one second is saved; for example, T becomes T+1 s. The first pull always
            // qualifies, because m_dtLastPull starts at MinValue.
            if (nNumUpdatedEventsProcessedSuccessfully > 0)
            {
                Processing.SetLastTimestamp(dtLastTimestamp);
            }
            else if (DateTime.UtcNow.Subtract(m_dtLastPull).TotalSeconds > 1)
            {
                dtLastTimestamp = dtLastTimestamp.AddSeconds(1);
                Processing.SetLastTimestamp(dtLastTimestamp);
            }

            // Runs on every completed pull and purges Closed entries with a cutoff five minutes
            // before now.
            Processing.DeleteServiceEvents((byte)AlertChangeType.Closed, DateTime.UtcNow.AddMinutes(-5));

            // Set only when the pull completes. After an exception the old value stays, which can
            // make the next pull count as stale.
            m_dtLastPull = DateTime.UtcNow;
            // Returns the raw number of events fetched, including skipped ones, not the number
            // accepted.
            return nNumOfEventsRetrieved;
        }

        /// <summary>
        /// Gets an Alert object.
        /// Must be overriden by inheriting connector Services.
        /// </summary>
        public override Alert GetNewAlertObject()
        {
            // Returns a blank OMiEvent; no fields are set here.
            return new OMiEvent();
        }

        /// <summary>
        /// Updates Alert(s) from TAS.
        /// Must be overriden by inheriting connector Services.
        /// </summary>
        public override void UpdateAlerts(IEnumerable<Alert> updatedAlerts)
        {
            // ToList performs the cast for every alert before any is processed. An alert of
            // another type throws InvalidCastException, and nothing is sent.
            var arrEvents = updatedAlerts.Select(a => (OMiEvent)a).ToList();
            foreach (OMiEvent evt in arrEvents)
            {
                // The lock is taken per alert, so a pull page can run between two alerts of the
                // same batch.
                lock (m_objActivityLock)
                {
                    // Process annotation
                    evt.TicketStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(evt.TicketStatus);
                    // A null ticket message becomes empty, which turns off the ticket annotation
                    // in the non-annotation branch.
                    String strAnnotationText = (evt.TicketMessage == null ? String.Empty : evt.TicketMessage);

                    // Stays NoChange unless a remote action is attempted below. It is set even
                    // when a non-throwing call failed and was only logged. Only Modified and
                    // PendingDelete trigger the event refresh at the end.
                    var alertChangeType = AlertChangeType.NoChange;

                    // Ignore alert updates created by this service
                    if (!String.IsNullOrEmpty(evt.TicketMember) && ((SubService)SubService).Name.Equals(Evtaria.Xml.CXMLMessage.GetServiceName(evt.TicketMember)))
                    {
                        Logger.LogDebug("Ignoring alert update since this service is the source of the alert update.");
                        continue;
                    }

                    // Annotation notifications only add an annotation. They never change the state
                    // or the assignment.
                    if (evt.AlertNotificationType == "TicketAnnotation")
                    {
                        // Validate the event
                        if (string.IsNullOrWhiteSpace(evt.AlertAnnotationText))
                        {
                            Logger.LogWarnFormat("No annotation found for event '{0}' ...", evt.ToString());
                            continue;
                        }
                        var strAnnotation = evt.AlertAnnotationText;
                        if (!string.IsNullOrEmpty(evt.AlertAnnotationUser))
                        {
                            // For example, user "ops" and text "restarted" give "ops: restarted".
                            strAnnotation = string.Format("{0}: {1}", evt.AlertAnnotationUser, evt.AlertAnnotationText);
                        }

                        if (OMiAnnotateEvents)
                        {
                            // The author falls back to the configured service user when no
                            // annotation user is given. The user prefix also stays in the text.
                            var strAuthor = string.IsNullOrEmpty(evt.AlertAnnotationUser) ? OMiServiceUser : evt.AlertAnnotationUser;
                            Logger.LogDebugFormat("Annotation received. Adding annotation from '{0}' to event '{1}'", evt.AlertAnnotationUser, evt.ToString());
                            // Uses bThrowException false: a failed annotation is logged, returns
                            // null, and the alert is still marked Modified.
                            CallWebService<annotation_type>(() => m_omiClient.AddAnnotation(evt.Id, strAuthor, strAnnotation), false, string.Format("Error adding annotation for author '{0}' to event '{1}'", strAuthor, evt.ToString()));
                            alertChangeType = AlertChangeType.Modified;
                        }
                    }
                    else
                    {
                        // Add annotation
                        if (OMiAnnotateEvents && !String.IsNullOrEmpty(strAnnotationText))
                        {
                            var strAuthor = string.IsNullOrEmpty(evt.TicketMember)  ? OMiServiceUser : evt.TicketMember;
                            Logger.LogDebugFormat("Alert update received. Adding annotation for author '{0}' to event '{1}'", strAuthor, evt.ToString());
                            CallWebService<annotation_type>(() => m_omiClient.AddAnnotation(evt.Id, strAuthor, strAnnotationText), false, string.Format("Error adding annotation for author '{0}' to event '{1}'", strAuthor, evt.ToString()));
                            alertChangeType = AlertChangeType.Modified;
                        }

                        // Event state update
                        if (OMiChangeStateOnEAOpened && !String.IsNullOrEmpty(OMiMapEventStatusOnEAOpen) && evt.TicketStatus == "open")
                        {
                            // Only the first mapped entry is sent after translation, so "In
                            // Progress;Resolved" sends in_progress. The three state branches
                            // exclude each other, one per ticket status.
                            var strNewState = LifecycleStates.TranslateToOMiState(OMiMapEventStatusOnEAOpen)[0];
                            Logger.LogDebugFormat("Alert opened. Changing event state to '{0}' for '{1}'.", strNewState, evt.ToString());
                            // Unlike annotation and assignment, a failed state change throws. The
                            // rest of the batch is then left unprocessed and AlertsUpdated is not
                            // raised.
                            CallWebService<event_type>(() => m_omiClient.ChangeState(evt.Id, strNewState), true, string.Format("Error changing event state '{0}' for '{1}' in OMi", strNewState, evt.ToString()));
                            alertChangeType = AlertChangeType.Modified;
                        }
                        else if (OMiChangeStateOnEAAcknowledged && !String.IsNullOrEmpty(OMiMapEventStatusOnEAAcknowledged) && evt.TicketStatus == "acknowledged")
                        {
                            var strNewState = LifecycleStates.TranslateToOMiState(OMiMapEventStatusOnEAAcknowledged)[0];
                            Logger.LogDebugFormat("Alert acknowledged. Changing event state to '{0}' for '{1}'.", strNewState, evt.ToString());
                            CallWebService<event_type>(() => m_omiClient.ChangeState(evt.Id, strNewState), true, string.Format("Error changing event state '{0}' for '{1}' in OMi", strNewState, evt.ToString()));
                            alertChangeType = AlertChangeType.Modified;
                        }
                        else if (OMiChangeStateOnEAResolved && !String.IsNullOrEmpty(OMiMapEventStatusOnEAResolved) && evt.TicketStatus == "resolved")
                        {
                            var strNewState = LifecycleStates.TranslateToOMiState(OMiMapEventStatusOnEAResolved)[0];
                            Logger.LogDebugFormat("Alert closed. Changing event state to '{0}' for '{1}'.", strNewState, evt.ToString());
                            CallWebService<event_type>(() => m_omiClient.ChangeState(evt.Id, strNewState), true, string.Format("Error changing event state '{0}' for '{1}' in OMi", strNewState, evt.ToString()));
                            // Resolved sets PendingDelete instead of Modified, and this value is
                            // stored as the state byte in the table below.
                            alertChangeType = AlertChangeType.PendingDelete;
                        }

                        // Event assignment
                        if (OMiAssignUser && evt.TicketStatus == "acknowledged")
                        {
                            // The assignee is OMiAlternateAssignedUser if set, then the ticket
                            // member, then the service user.
                            var strUserToAssign = !String.IsNullOrEmpty(OMiAlternateAssignedUser) ? OMiAlternateAssignedUser :
                                (!String.IsNullOrEmpty(evt.TicketMember) ? evt.TicketMember : OMiServiceUser);
                            Logger.LogDebugFormat("Alert acknowledged. Assigning user '{0}' to event '{1}'", strUserToAssign, evt.ToString());
                            // Runs in addition to any acknowledged state change above, because
                            // both test the same status.
                            CallWebService<event_type>(() => m_omiClient.AssignUser(evt.Id, strUserToAssign), false, string.Format("Error assigning user '{0}' to event '{1}'", strUserToAssign, evt.ToString()));
                            alertChangeType = AlertChangeType.Modified;
                        }
                    }

                    // Mark the event as updated if the change isn't new
                    if (alertChangeType == AlertChangeType.Modified || alertChangeType == AlertChangeType.PendingDelete)
                    {
                        // Rereads the event so the stored timestamp matches OMi after this
                        // service's own change. Otherwise the next pull would see a newer
                        // timestamp and report the event as modified.
                        var evtUpdated = CallWebService<event_type>(() => m_omiClient.GetEvent(evt.Id), false, string.Format("Error retrieving event '{0}' from OMi", evt.ToString()));
                        if (evtUpdated != null)
                        {
                            var dtTimestamp = GetEventTimestampEvt(evtUpdated);
                            // Stores the alert change type as the state byte with the reread
                            // timestamp as the external timestamp.
                            Processing.UpdateServiceEvent(evt.Id, (byte)alertChangeType, dtTimestamp, DateTime.UtcNow);
                        }
                        else
                        {
                            Logger.LogWarnFormat("The updated event could not be retrieved for {0}. This may result in new / update EA events.", evt.ToString());
                        }
                    }
                }
            }
            if (AlertsUpdated != null)
                AlertsUpdated(updatedAlerts);
        }

        /// <summary>
        /// Synchronize PollingInterval
        /// </summary>
        /// <param name="nPollingInterval"></param>
        public override void SynchPollingInterval(int nPollingInterval)
        {
        }

        #endregion

        #region protected

        /// <summary>
        /// Calls a web service method synchronously and converts exceptions into internal exceptions
        /// </summary>
        /// <typeparam name="T">Return typr of the web method</typeparam>
        /// <param name="task"></param>
        /// <returns></returns>
        protected T CallWebService<T>(Func<System.Threading.Tasks.Task<T>> task, bool bThrowException, string strError)
        {
            // Waits on the one-slot semaphore without a timeout, so every other caller waits until
            // the current call finishes or fails.
            m_lockWebService.Wait();
            try
            {
                try
                {
                    // Task.Run starts the task factory on the thread pool, and .Result blocks
                    // until it completes. Failures then arrive wrapped in AggregateException,
                    // which the handler below unwraps.
                    return System.Threading.Tasks.Task.Run(task).Result;
                }
                catch (System.ServiceModel.EndpointNotFoundException exEndpoint)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, exEndpoint);
                }
                catch (System.ServiceModel.Security.MessageSecurityException exSecurity)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, exSecurity);
                }
                catch (System.ServiceModel.FaultException exSoapFault)
                {
                    // The SOAP fault's sub-code is both formatted into the message and passed in
                    // the argument array.
                    throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, exSoapFault.Code.SubCode, exSoapFault.Message), HpConnectorSubService.ServiceStatuses.Soap, new string[] { exSoapFault.Code.SubCode.ToString() }, exSoapFault);
                }
                catch (System.TimeoutException exTimeout)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, exTimeout);
                }
                catch (System.AggregateException aggr)
                {
                    // Unwraps one extra level of nesting, so
                    // AggregateException(AggregateException(WebException)) still reaches the
                    // WebException case. Deeper nesting falls through to the unknown-error case.
                    if (aggr.InnerException is System.AggregateException)
                        aggr = aggr.InnerException as AggregateException;

                    if (aggr.InnerException is ServiceException)
                    {
                        // A ServiceException raised inside the task is rethrown with its own
                        // status kept.
                        throw aggr.InnerException;
                    }

                    if (aggr.InnerException is WebException)
                    {
                        // The WebException status is mapped to a service status by
                        // GetServiceException.
                        throw GetServiceException(aggr.InnerException as WebException);
                    }

                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, aggr);
                }
                catch (ServiceException)
                {
                    // Listed before the general catch so that a ServiceException from the try body
                    // is not wrapped again as an unknown error.
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
                }
            }
            catch (ServiceException ex)
            {
                // Logs every ServiceException, converted or passed through, under strError. It
                // then rethrows or returns default(T), which callers such as the event refresh in
                // UpdateAlerts test for null.
                Logger.LogErrorFormat("{0}. Details: {1}", strError, Logger.FormatExceptionLogString(ex));
                if (bThrowException)
                    throw;
                return default(T);
            }
            finally
            {
                // Released in finally on every path, including rethrows.
                m_lockWebService.Release();
            }
        }

        /// <summary>
        /// Calls a web service method asynchronously and converts exceptions into internal exceptions
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        protected async void CallWebService(Func<System.Threading.Tasks.Task> task, bool bThrowException, string strError)
        {
            // Awaits the semaphore instead of blocking, so this overload obeys the same
            // one-call-at-a-time rule as the generic one.
            await m_lockWebService.WaitAsync();
            try
            {
                try
                {
                    // Awaiting rethrows the task's first exception directly rather than an
                    // AggregateException, so the specific catches below see task failures.
                    await task();
                }
                catch (System.ServiceModel.EndpointNotFoundException exEndpoint)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, exEndpoint);
                }
                catch (System.ServiceModel.Security.MessageSecurityException exSecurity)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, exSecurity);
                }
                catch (System.ServiceModel.FaultException exSoapFault)
                {
                    throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, exSoapFault.Code.SubCode, exSoapFault.Message), HpConnectorSubService.ServiceStatuses.Soap, new string[] { exSoapFault.Code.SubCode.ToString() }, exSoapFault);
                }
                catch (System.TimeoutException exTimeout)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, exTimeout);
                }
                catch (System.AggregateException aggr)
                {
                    if (aggr.InnerException is System.AggregateException)
                        aggr = aggr.InnerException as AggregateException;

                    if (aggr.InnerException is ServiceException)
                    {
                        throw aggr.InnerException;
                    }

                    if (aggr.InnerException is WebException)
                    {
                        throw GetServiceException(aggr.InnerException as WebException);
                    }

                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, aggr);
                }
                catch (ServiceException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
                }
            }
            catch (ServiceException serviceEx)
            {
                // There is no value to return, so with bThrowException false the error is only
                // logged.
                Logger.LogErrorFormat("{0}. Details: {1}", strError, Logger.FormatExceptionLogString(serviceEx));
                if (bThrowException)
                    throw;
            }
            finally
            {
                m_lockWebService.Release();
            }
        }

        /// <summary>
        /// Converts web exceptions into internal exceptions
        /// </summary>
        /// <param name="webEx"></param>
        /// <returns></returns>
        protected ServiceException GetServiceException(WebException webEx)
        {
            // Name-resolution and connection failures map to ConnectionError, and Timeout maps to
            // Timeout. The listed transport and protocol statuses, including ProtocolError for
            // HTTP error responses, map to Soap. The remaining statuses, Success and UnknownError,
            // fall through to UnknownError.
            switch (webEx.Status)
            {
                case System.Net.WebExceptionStatus.NameResolutionFailure:
                case System.Net.WebExceptionStatus.ConnectFailure:
                case System.Net.WebExceptionStatus.ConnectionClosed:
                case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                    return new ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.ConnectionError, webEx);
                case System.Net.WebExceptionStatus.Timeout:
                    return new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, webEx);
                case System.Net.WebExceptionStatus.RequestCanceled:
                case System.Net.WebExceptionStatus.KeepAliveFailure:
                case System.Net.WebExceptionStatus.MessageLengthLimitExceeded:
                case System.Net.WebExceptionStatus.Pending:
                case System.Net.WebExceptionStatus.PipelineFailure:
                case System.Net.WebExceptionStatus.ProtocolError:
                case System.Net.WebExceptionStatus.ReceiveFailure:
                case System.Net.WebExceptionStatus.SecureChannelFailure:
                case System.Net.WebExceptionStatus.SendFailure:
                case System.Net.WebExceptionStatus.ServerProtocolViolation:
                case System.Net.WebExceptionStatus.TrustFailure:
                case System.Net.WebExceptionStatus.RequestProhibitedByCachePolicy:
                case System.Net.WebExceptionStatus.RequestProhibitedByProxy:
                case System.Net.WebExceptionStatus.CacheEntryNotFound:
                    // Only the status decides the mapping. The web exception, with any HTTP
                    // response, is kept only as the inner exception.
                    return new ServiceException(StringTable.LOG_ERROR_SERVICE_SOAP, HpConnectorSubService.ServiceStatuses.Soap, webEx);
            }
            return new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, webEx);
        }

        #endregion
    }
}
