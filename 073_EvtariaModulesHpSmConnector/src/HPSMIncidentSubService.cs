/*
 * Synchronises incidents in an HPSM service with EA alerts in both directions, using a database
 * table of tracking entries as shared state. PullEntityEvents queries the incident service for
 * recently updated incidents plus every tracked one, classifies each as new, modified or closed
 * against its tracking entry, updates the table, forwards the events through ForwardEntitiesToEA
 * and undoes table changes for events that were not forwarded. HandleMessagesFromEA goes the other
 * way: it parses each EA message, applies annotation, assignee, status or closure to the incident
 * through HandleMessageFromEA, and reports each outcome via
 * SendStatusMessagesForHandledMessagesFromEA. Both directions hold m_lockClientActivity, and
 * Initialize must run first, since the incident manager is reached through the web client it
 * creates.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.HPSM;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Incident-specific sub service whose configuration parameters drive both polling and the
    /// handling of EA updates; it works through the web client's incident manager and through
    /// HPSMDataManager for tracking entries.
    /// </summary>
    public class HPSMIncidentSubService : HPSMSubService
    {
        /// <summary>
        /// Created in Initialize and set to null in Uninitialize; IncidentManager reads through it,
        /// so any incident call outside that window throws a NullReferenceException.
        /// </summary>
        private HPSMIncidentWebClient m_webClient;
        public HPSMIncidentWebClient WebClient { get => m_webClient; }

        [ConfigurationParam]
        public bool Authenticate { get; set; }

        [ConfigurationParam]
        public string ServiceUrl { get; set; }

        [ConfigurationParam]
        public string ServiceUser { get; set; }

        [ConfigurationParam(Encrypt = true)]
        public string ServicePassword { get; set; }

        /// <summary>
        /// Date format for the poll query's cut-off time; every "mm" in it is turned into "MM"
        /// before use, so "yyyy-mm-dd" formats as a four-digit year, month and day.
        /// </summary>
        [ConfigurationParam]
        public string QueryDateFormat { get; set; }

        /// <summary>
        /// Number of days the poll looks back for updated incidents; zero or a negative value falls
        /// back to 2 days.
        /// </summary>
        [ConfigurationParam]
        public int QueryOpenIncidentThreshold { get; set; }

        /// <summary>
        /// HPSM status set when EA reports an alert as open; left empty, open alerts change no
        /// incident status.
        /// </summary>
        [ConfigurationParam]
        public string MapIncidentStatusEAOpen { get; set; }

        /// <summary>
        /// HPSM status set when EA reports an alert as acknowledged; left empty, no status change
        /// is made for that state.
        /// </summary>
        [ConfigurationParam]
        public string MapIncidentStatusEAAcknowledged { get; set; }

        /// <summary>
        /// HPSM status set for resolved alerts, used only when CloseIncidents is off, because
        /// otherwise resolved alerts close the incident instead.
        /// </summary>
        [ConfigurationParam]
        public string MapIncidentStatusEAResolved { get; set; }

        /// <summary>
        /// Semicolon or comma separated HPSM statuses that close a tracked alert during polling,
        /// matched case-insensitively; an empty or blank-only list falls back to "Closed".
        /// </summary>
        [ConfigurationParam]
        public string MapEACloseAlertForIncidentStatus { get; set; }

        [ConfigurationParam]
        public bool AnnotateIncidents { get; set; }

        /// <summary>
        /// When on, an EA alert resolved by someone other than this integration closes or resolves
        /// the incident and removes its tracking entry.
        /// </summary>
        [ConfigurationParam]
        public bool CloseIncidents { get; set; }

        [ConfigurationParam]
        public bool ResolveIncidentsInsteadOfClose { get; set; }

        /// <summary>
        /// When set, replaces any closure code taken from the alert message on closing.
        /// </summary>
        [ConfigurationParam]
        public string ClosureCode { get; set; }

        [ConfigurationParam]
        public bool UpdateAssignee { get; set; }

        /// <summary>
        /// When assigning to the EA user fails, assigns the incident to ServiceUser instead.
        /// </summary>
        [ConfigurationParam]
        public bool FallbackToServiceUser { get; set; }

        /// <summary>
        /// Flags choosing which close fields receive alert text: JournalUpdate and ClosureCode take
        /// the alert message, Solution takes the resolution text.
        /// </summary>
        [ConfigurationParam]
        public AnnotationFields AnnotationFieldUsedOnClose { get; set; }

        public IIncidentManager IncidentManager { get => m_webClient.IncidentManager; }

        /// <summary>
        /// Only passes the sub service to the base; no client exists until Initialize runs.
        /// </summary>
        public HPSMIncidentSubService(HpConnectorSubService subService) : base(subService)
        {
        }

        public override void Initialize()
        {
            // The base is initialised before the web client is built from SubService, so the
            // client sees an initialised sub service.
            base.Initialize();

            m_webClient = new HPSMIncidentWebClient(SubService);
            m_webClient.Initialize();
        }

        public override void Uninitialize()
        {
            // Dropping the client before the base tears down makes any later incident call fail
            // fast instead of using a half-shut connection.
            m_webClient = null;
            base.Uninitialize();
        }

        public override bool IsConnectionHealthy
        {
            get
            {
                // Returns true without contacting the incident service.
                return true;
            }
        }

        public override IEnumerable<ConnectorEntity> PullEntityEvents()
        {
            IEnumerable<ConnectorEntity> listHandledEvents;
            // The same lock is taken by HandleMessageFromEA, so a poll and an inbound EA update
            // never touch incidents or tracking entries at the same time.
            lock (m_lockClientActivity)
            {
                int iModuleServiceID = SubService.Processing.ModuleServiceID;
                // Example: a threshold of 0 becomes 2, so the query asks for incidents updated
                // since the current UTC time minus two days.
                int iThreshold = (QueryOpenIncidentThreshold <= 0) ? 2 : QueryOpenIncidentThreshold;
                // An "IncidentQuery" app setting must carry a {0} placeholder for the cut-off
                // date; without it, the default "update.time>'{0}'" is used.
                string strQuery = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["IncidentQuery"]) ? "update.time>'{0}'" : ConfigurationManager.AppSettings["IncidentQuery"];
                // The cut-off is formatted with the invariant culture, so the query text does not
                // change with the server's regional settings.
                strQuery = string.Format(strQuery, (DateTime.UtcNow.Subtract(new TimeSpan(iThreshold, 0, 0, 0))).ToString(QueryDateFormat.Replace("mm", "MM"), CultureInfo.InvariantCulture));
                List<string> listIncidentIds = IncidentManager.GetIncidentIdsForQuery(strQuery);

                Logger.LogDebugFormat("{0} incident IDs by query {1} retrieved.", listIncidentIds.Count, strQuery);

                // Get list of all objects from the database
                var bufferedTrackingEntryObjects = HPSMDataManager.GetObjectsForType((byte)UIDatabaseObjectType.HPSMIncident, iModuleServiceID);
                
                // Put incident Ids of these objects into another list
                List<string> listTrackedBufferedObjectIncidentIds = new List<string>();
                // Collects tracked incidents that the date query did not return, so every tracked
                // incident is fetched and checked even when it has not been updated recently.
                foreach (var hpsmObject in bufferedTrackingEntryObjects)
                    if (!listIncidentIds.Contains(hpsmObject.ObjectID))
                        listTrackedBufferedObjectIncidentIds.Add(hpsmObject.ObjectID);

                // Add this list to the main list, because we want to check status of all tracked incidents.
                listIncidentIds.AddRange(listTrackedBufferedObjectIncidentIds);
                if (listTrackedBufferedObjectIncidentIds.Count > 0)
                    Logger.LogDebugFormat("Adding {0} buffered incident IDs for status check to list: {1}.", listTrackedBufferedObjectIncidentIds.Count, string.Join(", ", listTrackedBufferedObjectIncidentIds));

                // Nothing returned by the query and nothing tracked means no server call and an
                // empty result; the lock is released by the return.
                if (listIncidentIds.Count == 0)
                {
                    Logger.LogDebug("No updated incidents available or incidents to track.");
                    return new List<ConnectorEntity>();
                }

                // read EA Close configuration
                List<string> strlEACloseStatus = new List<string>();
                // Splitting on both ';' and ',' with empty entries removed lets "Closed;Cancelled"
                // and "Closed,Cancelled" mean the same.
                if (!string.IsNullOrEmpty(MapEACloseAlertForIncidentStatus))
                    strlEACloseStatus = MapEACloseAlertForIncidentStatus.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (strlEACloseStatus.Count == 0)
                    strlEACloseStatus.Add("Closed");

                // Events found in this poll, in incident order; this list is both forwarded and
                // returned.
                var listHandledEventsLocal = new List<ConnectorEntity>();
                // Undo actions for tracking entries changed in this poll, run if forwarding fails.
                var dictRevert = new Dictionary<ConnectorEntity, Action>();

                // One request fetches all queried and tracked incidents; entries can be null or
                // lack an ID and are skipped below.
                var retrievedIncidents = IncidentManager.GetIncidents(listIncidentIds);

                Logger.LogDebugFormat("{0} incidents by {1} IDs retrieved.", retrievedIncidents.Count, listIncidentIds.Count);

                foreach (IncidentEntity incidentEntity in retrievedIncidents)
                {
                    if (incidentEntity == null)
                    {
                        Logger.LogWarn("Cannot process retrieved incident. Item is null.");
                        continue;
                    }
                    if (string.IsNullOrEmpty(incidentEntity.IncidentID))
                    {
                        Logger.LogWarn("Cannot process retrieved incident. Incident ID of item is null.");
                        continue;
                    }
                
                    // What remains in this list after the loop is exactly the tracked incidents
                    // the server did not return, which are purged afterwards.
                    if (listTrackedBufferedObjectIncidentIds.Contains(incidentEntity.IncidentID))
                    {
                        // remove incident Ids retrieved from the server from list of incident Ids,
                        // that we are tracking.
                        listTrackedBufferedObjectIncidentIds.Remove(incidentEntity.IncidentID);
                    }

                    // Get corresponding HPSM object for the incident
                    var hpsmObject = bufferedTrackingEntryObjects.FirstOrDefault((i) => { return i.ObjectID.Equals(incidentEntity.IncidentID); });

                    // on close:
                    if ((hpsmObject != null) && (!string.IsNullOrEmpty(incidentEntity.Status)) && strlEACloseStatus.FindIndex(delegate (string s) { return s.Equals(incidentEntity.Status, StringComparison.InvariantCultureIgnoreCase); }) > -1)
                    {
                        // Reached only for a tracked incident whose status is in the close list,
                        // compared ignoring case, so "closed" matches "Closed". The tracking entry
                        // is deleted at once and no undo action is registered, so the deletion
                        // stays even if forwarding fails.
                        incidentEntity.EAChangeType = AlertChangeType.Closed;
                        listHandledEventsLocal.Add(incidentEntity);
                        Logger.LogDebug(string.Format("Removing tracking entry for incident '{0}' because it was resolved ({1}).", incidentEntity.IncidentID, incidentEntity.Status));
                        try
                        {
                            HPSMDataManager.Delete(hpsmObject.ID);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(string.Format("Error while removing tracking entry for incident '{0}'. Exception: {1}", incidentEntity.IncidentID, Logger.FormatExceptionLogString(ex)));
                        }
                        continue;
                    }

                    // A tracked incident that is not closed produces at most a Modified event; it
                    // never reaches the new-incident branch below.
                    if (hpsmObject != null)
                    {
                        // Check if incident has changed
                        if (incidentEntity.UpdatedTime != hpsmObject.UpdateTime)
                        {
                            // Change is detected only by comparing the incident's update time with
                            // the stored one; any other difference is not seen.
                            incidentEntity.EAChangeType = AlertChangeType.Modified;
                            listHandledEventsLocal.Add(incidentEntity);
                            Logger.LogDebug(string.Format("Incident '{0}' has changed. Forwarding as modified event.", incidentEntity.IncidentID));
                            try
                            {
                                var previousUpdateTime = hpsmObject.UpdateTime;
                                hpsmObject.UpdateTime = incidentEntity.UpdatedTime;
                                hpsmObject.ModuleServiceID = iModuleServiceID;
                                HPSMDataManager.Update(hpsmObject);
                                // The undo action is registered only after the update succeeded;
                                // it puts the old time back so the next poll sees the difference
                                // again and re-forwards the change.
                                dictRevert[incidentEntity] = () => { hpsmObject.UpdateTime = previousUpdateTime; HPSMDataManager.Update(hpsmObject); };
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(string.Format("Error while updating entry for incident '{0}'. Exception: {1}", incidentEntity.IncidentID, Logger.FormatExceptionLogString(ex)));
                            }
                        }
                        else
                        {
                            Logger.LogDebug(string.Format("Skipping incident '{0}', because it has not changed.", incidentEntity.IncidentID));
                            // An unchanged entry with no module service ID is stamped with this
                            // one, so later lookups by ID and module service can find it.
                            if (!hpsmObject.ModuleServiceID.HasValue)
                            {
                                hpsmObject.ModuleServiceID = iModuleServiceID;
                                HPSMDataManager.Update(hpsmObject);
                            }
                        }
                        continue;
                    }
                    else
                    {
                        // New alert event are new incidents:
                        string[] strNewStatuses = null;
                        // The "NewIncidentStatuses" app setting is read on every new incident,
                        // split on ';' and ',' with empties removed; blank or empty results fall
                        // back to "Open".
                        if (!string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["NewIncidentStatuses"]))
                        {
                            strNewStatuses = ConfigurationManager.AppSettings["NewIncidentStatuses"].Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        }
                        else
                        {
                            Logger.LogWarn("AppSettings: NewIncidentStatuses is empty. Using default value 'Open'");
                        }
                        if ((strNewStatuses == null) || ((strNewStatuses != null) && (strNewStatuses.Length == 0)))
                            strNewStatuses = new string[] { "Open" };
                        // Array Contains compares with exact, case-sensitive equality, so status
                        // "open" does not match "Open"; a null status is never treated as new.
                        if (incidentEntity.Status != null && strNewStatuses.Contains(incidentEntity.Status))
                        {
                            // Only untracked incidents in a new status create a tracking entry;
                            // the entry stores the incident's update time so later polls can
                            // detect changes.
                            incidentEntity.EAChangeType = AlertChangeType.New;
                            listHandledEventsLocal.Add(incidentEntity);
                            Logger.LogDebug(string.Format("Tracking new incident '{0}'.", incidentEntity.IncidentID));
                            try
                            {
                                hpsmObject = new HPSMObject()
                                {
                                    ObjectType = (byte)UIDatabaseObjectType.HPSMIncident,
                                    ObjectID = incidentEntity.IncidentID,
                                    NewEventTime = DateTime.Now,
                                    UpdateTime = incidentEntity.UpdatedTime,
                                    Options = 0,
                                    ModuleServiceID = iModuleServiceID
                                };
                                HPSMDataManager.Insert(hpsmObject);
                                // The undo action looks the entry up again by incident ID and
                                // module service, since the inserted object may not carry its
                                // database ID, and deletes it if found.
                                dictRevert[incidentEntity] = () =>
                                {
                                    var storedObject = HPSMDataManager.GetByObjectID(incidentEntity.IncidentID, iModuleServiceID);
                                    if (storedObject != null)
                                        HPSMDataManager.Delete(storedObject.ID);
                                };
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(string.Format("Error while inserting entry for incident '{0}'. Exception: {1}", incidentEntity.IncidentID, Logger.FormatExceptionLogString(ex)));
                            }
                            continue;
                        }
                        else
                        {
                            // An untracked incident that is not in a new status produces no event
                            // and no tracking entry.
                            Logger.LogDebug(string.Format("Skipping incident '{0}', because it's status is not '{1}'. The status is '{2}'.", incidentEntity.IncidentID, string.Join(", ", strNewStatuses), incidentEntity.Status));
                        }
                    }
                }

                // Delete buffered objects that we don't get the corresponding incidents from the server for.
                foreach (string strId in listTrackedBufferedObjectIncidentIds)
                {
                    // Tracked incidents missing from the server response are deleted from the
                    // table and from the in-memory list, so the age check below does not visit
                    // them again.
                    var hpsmObject = bufferedTrackingEntryObjects.FirstOrDefault((i) => { return i.ObjectID.Equals(strId); });
                    if (hpsmObject != null)
                    {
                        Logger.LogWarn(string.Format("Buffered tracking entry with incident id '{0}' not retrieved from Server. Deleting entry from the buffer...", strId));
                        try
                        {
                            HPSMDataManager.Delete(hpsmObject.ID);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(string.Format("Error while removing tracking entry for incident '{0}'. Exception: {1}", hpsmObject.ObjectID, Logger.FormatExceptionLogString(ex)));
                        }
                        bufferedTrackingEntryObjects.Remove(hpsmObject);
                    }
                }

                // Buffered objects that are older than a month are poison in the buffer.
                foreach (var hpsmObject in bufferedTrackingEntryObjects)
                {
                    // Age is measured from the last stored update time, or from the creation time
                    // when none was stored.
                    var dtLastStatusUpdate = (hpsmObject.UpdateTime == null) ? hpsmObject.NewEventTime : (DateTime)hpsmObject.UpdateTime;
                    // Example: last update on 10 March; the entry is deleted on the first poll
                    // after 10 April, regardless of its status.
                    if (dtLastStatusUpdate.AddMonths(1) < DateTime.UtcNow)
                    {
                        Logger.LogWarn(string.Format("Last status update of buffered tracking entry with incident id '{0}' is older than one month. Deleting entry from the buffer...", hpsmObject.ObjectID));
                        try
                        {
                            HPSMDataManager.Delete(hpsmObject.ID);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(string.Format("Error while removing tracking entry for incident '{0}'. Exception: {1}", hpsmObject.ObjectID, Logger.FormatExceptionLogString(ex)));
                        }
                    }
                }

                // Database changes are made before forwarding. For an event that was not forwarded,
                // its tracking entry change is undone so it is picked up again on the next poll.
                if (listHandledEventsLocal.Count > 0)
                {
                    // Entities that were not forwarded and have an undo action get their tracking
                    // change reverted, so they are found again on the next poll; reverting errors
                    // are only logged.
                    var forwardedEntities = ForwardEntitiesToEA(listHandledEventsLocal);
                    foreach (var entity in listHandledEventsLocal)
                    {
                        if (forwardedEntities.Contains(entity) || !dictRevert.ContainsKey(entity))
                            continue;
                        try
                        {
                            dictRevert[entity]();
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(string.Format("Error while restoring tracking entry for incident '{0}'. Exception: {1}", ((IncidentEntity)entity).IncidentID, Logger.FormatExceptionLogString(ex)));
                        }
                    }
                }
                // Copied out inside the lock so the return happens after the lock is released.
                listHandledEvents = listHandledEventsLocal;
            }

            return listHandledEvents;
        }

        public override List<MessageFromEAProcessingResult> HandleMessagesFromEA(List<CXMLMessage> messages)
        {
            var result = new List<MessageFromEAProcessingResult>();
            // A null batch yields an empty result and sends no status messages.
            if (messages == null)
            {
                return result;
            }

            foreach (CXMLMessage message in messages)
            {
                // Prepare processing result object
                var messageProcessingResult = new MessageFromEAProcessingResult
                {
                    Message = message
                };
                // The result is added before parsing, so every input message has a result entry,
                // including those that fail to parse.
                result.Add(messageProcessingResult);

                try
                {
                    var entity = new IncidentEntity();
                    // If parsing throws, Entity stays null, and
                    // SendStatusMessagesForHandledMessagesFromEA then skips this message.
                    entity.ParseFromXml(message);
                    messageProcessingResult.Entity = entity;
                }
                catch (Exception ex)
                {
                    // The innermost exception's message becomes the failure reason, since wrapping
                    // exceptions usually carry a less specific message.
                    Exception currentException = ex;
                    while (currentException.InnerException != null)
                    {
                        currentException = currentException.InnerException;
                    }
                    messageProcessingResult.FailureReason = currentException.Message;
                    continue;
                }

                try
                {
                    // Exceptions from the incident update, including the last error
                    // HandleMessageFromEA rethrows, become this message's failure reason.
                    HandleMessageFromEA(messageProcessingResult.Entity as IncidentEntity);
                }
                catch (Exception ex)
                {
                    Exception currentException = ex;
                    while (currentException.InnerException != null)
                    {
                        currentException = currentException.InnerException;
                    }
                    messageProcessingResult.FailureReason = currentException.Message;
                }
            }

            // Status messages are sent only after the whole batch has been processed, one per
            // message that has a parsed entity.
            SendStatusMessagesForHandledMessagesFromEA(result);

            return result;
        }

        /// <summary>
        /// Applies one EA update to its incident in a fixed order: annotation, assignee, then
        /// status or closure, then removal of the tracking entry. Individual step failures are
        /// logged and the last one is rethrown at the end, so one failure does not stop the later
        /// steps.
        /// </summary>
        private void HandleMessageFromEA(IncidentEntity incidentToUpdate)
        {
            if (incidentToUpdate == null)
            {
                return;
            }

            // Changes made by this integration itself are not sent back to the incident.
            if (incidentToUpdate.EAResolvedBy == SubService.MainModule.GetServiceFrom(SubService, true))
            {
                return;
            }

            // The client lock is taken before the update lock; other code holding both must take
            // them in this same order to avoid a deadlock.
            lock (m_lockClientActivity)
            {
                lock (m_lockUpdate)
                {
                    Exception lastException = null;

                    // Annotation-only messages return after adding the note and make no assignee,
                    // status or tracking changes.
                    if (incidentToUpdate.AlertNotificationType == "TicketAnnotation")
                    {
                        if (!string.IsNullOrWhiteSpace(incidentToUpdate.AlertAnnotationText))
                        {
                            var displayNamePart = string.Empty;

                            if (!string.IsNullOrEmpty(incidentToUpdate.AlertAnnotationUser))
                            {
                                // Example: user "Jane" and text "Checked" give the annotation
                                // "Jane: Checked"; without a user only "Checked" is sent.
                                displayNamePart = string.Format("{0}: ", incidentToUpdate.AlertAnnotationUser);
                            }
                    
                            string annotation = string.Format("{0}{1}", displayNamePart, incidentToUpdate.AlertAnnotationText);

                            if (AnnotateIncidents)
                            {
                                SubService.Logger.LogInfoFormat("Annotating Incident '{0}' with '{1}'...", incidentToUpdate.ToString(), annotation);
                                try
                                {
                                    IncidentManager.UpdateAnnotation(incidentToUpdate.IncidentID, annotation);
                                }
                                catch (Exception ex)
                                {
                                    SubService.Logger.LogErrorFormat("Annotation of Incident '{0}' failed: {1}", incidentToUpdate.ToString(), SubService.Logger.FormatExceptionLogString(ex));
                                    lastException = ex;
                                }
                            }
                        }
                        else
                        {
                            Logger.LogWarnFormat("No annotation found for alert with ID {0} ...", incidentToUpdate.IncidentID);
                        }

                        return;
                    }
                    // The status is translated from its internal form once here; all later checks
                    // compare against the lower-case names "open", "acknowledged" and "resolved".
                    incidentToUpdate.EAAlertStatus = Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(incidentToUpdate.EAAlertStatus);
                
                    // The current incident is needed for its closed flag and its status; a missing
                    // incident throws, and the caller turns that into the message's failure
                    // reason.
                    var incident = IncidentManager.GetIncidentWithoutJournalUpdates(incidentToUpdate.IncidentID);
                    if (incident == null)
                    {
                        throw new Exception(string.Format(StringTable.ERROR_NO_INCIDENT_RECEIVED, incidentToUpdate.IncidentID));
                    }

                    //
                    // Annotations
                    //
                    if (AnnotateIncidents)
                    {
                        // The alert message is added as an annotation on every update when
                        // annotating is enabled; an empty message adds nothing.
                        string annotation = incidentToUpdate.EAAlertMessage ?? string.Empty;
                        if (!string.IsNullOrEmpty(annotation))
                        {
                            SubService.Logger.LogInfoFormat("Annotating Incident '{0}' with '{1}'...", incidentToUpdate.ToString(), annotation);
                            try
                            {
                                IncidentManager.UpdateAnnotation(incidentToUpdate.IncidentID, annotation);
                            }
                            catch (Exception ex)
                            {
                                SubService.Logger.LogErrorFormat("Annotation of Incident '{0}' failed: {1}", incidentToUpdate.ToString(), SubService.Logger.FormatExceptionLogString(ex));
                                lastException = ex;
                            }
                        }
                    }

                    //
                    // Assignee
                    //
                    if (UpdateAssignee && !incident.IsClosed)
                    {
                        // Assignment happens only on acknowledgement of an open incident, to the
                        // EA user who acknowledged it, and is skipped when that user, ignoring
                        // case, is already the assignee.
                        if (incidentToUpdate.EAAlertStatus == "acknowledged")
                        {
                            if (incidentToUpdate.Assignee == null || !incidentToUpdate.Assignee.Equals(incidentToUpdate.EAResolvedBy, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // SetAssignee logs and returns false instead of throwing, so an
                                // assignment failure is never rethrown as this message's failure.
                                if (!SetAssignee(incidentToUpdate, incidentToUpdate.EAResolvedBy))
                                {
                                    if (FallbackToServiceUser)
                                    {
                                        if (incidentToUpdate.Assignee != null && incidentToUpdate.Assignee.Equals(ServiceUser, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            SubService.Logger.LogDebugFormat("Incident '{0}' is already assigned to '{1}'...", incidentToUpdate.ToString(), ServiceUser);
                                        }
                                        else
                                        {
                                            SetAssignee(incidentToUpdate, ServiceUser);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                SubService.Logger.LogDebugFormat("Incident '{0}' is already assigned to '{1}'...", incidentToUpdate.ToString(), incidentToUpdate.EAResolvedBy);
                            }
                        }
                    }

                    //
                    // Status
                    //
                    bool bResolved = incidentToUpdate.EAAlertStatus.Equals("resolved");
                    // Closing applies only when the status is exactly "resolved" and
                    // CloseIncidents is on; otherwise a resolved alert goes through the status map
                    // below.
                    if (bResolved && CloseIncidents)
                    {
                        // Close incident
                        try
                        {
                            SubService.Logger.LogInfoFormat("Closing incident '{0}'.", incidentToUpdate.ToString());
                            string annotation = incidentToUpdate.EAAlertMessage ?? string.Empty;
                            string strJournalUpdate = null;
                            string strClosureCode = null;
                            string strSolution = null;
                            if (!String.IsNullOrEmpty(annotation))
                            {
                                // Example: flags JournalUpdate|ClosureCode with message "Done" and
                                // ClosureCode "Auto" send journal "Done", closure code "Auto" and
                                // no solution.
                                if ((AnnotationFieldUsedOnClose & AnnotationFields.JournalUpdate) == AnnotationFields.JournalUpdate)
                                    strJournalUpdate = annotation;
                                if ((AnnotationFieldUsedOnClose & AnnotationFields.ClosureCode) == AnnotationFields.ClosureCode)
                                    strClosureCode = annotation;
                            }
                            var strAlertResolutionText = incidentToUpdate.EAAlertResolutionText;
                            if (!String.IsNullOrWhiteSpace(strAlertResolutionText) && ((AnnotationFieldUsedOnClose & AnnotationFields.Solution) == AnnotationFields.Solution))
                            {
                                strSolution = strAlertResolutionText;
                            }
                            if (!string.IsNullOrWhiteSpace(ClosureCode))
                                strClosureCode = ClosureCode;
                            // The same field values go to either call; the setting only decides
                            // whether the incident ends resolved or closed.
                            if (ResolveIncidentsInsteadOfClose)
                                IncidentManager.ResolveIncident(incidentToUpdate.IncidentID, strJournalUpdate, strClosureCode, strSolution);
                            else
                                IncidentManager.CloseIncident(incidentToUpdate.IncidentID, strJournalUpdate, strClosureCode, strSolution);
                        }
                        catch (Exception ex)
                        {
                            SubService.Logger.LogErrorFormat("Error closing incident '{0}'. Error: {1}", incidentToUpdate.ToString(), SubService.Logger.FormatExceptionLogString(ex));
                            lastException = ex;
                        }
                    }
                    else
                    {
                        // or update status
                        var mapStatus = new Dictionary<string, string>();
                        // The keys match the translated EA status names, so any other status finds
                        // no entry and maps to an empty string.
                        mapStatus.Add("resolved", MapIncidentStatusEAResolved);
                        mapStatus.Add("open", MapIncidentStatusEAOpen);
                        mapStatus.Add("acknowledged", MapIncidentStatusEAAcknowledged);

                        string strNewStatus = mapStatus.ContainsKey(incidentToUpdate.EAAlertStatus) ? mapStatus[incidentToUpdate.EAAlertStatus] : string.Empty;
                        // An empty mapping or a status the incident already has (exact comparison)
                        // leads to no update call.
                        if (!string.IsNullOrWhiteSpace(strNewStatus) && !incident.Status.Equals(strNewStatus))
                        {
                            SubService.Logger.LogInfoFormat("Updating status of incident '{0}' to '{1}'...", incidentToUpdate.ToString(), strNewStatus);
                            try
                            {
                                IncidentManager.UpdateStatus(incidentToUpdate.IncidentID, strNewStatus);
                            }
                            catch (Exception ex)
                            {
                                SubService.Logger.LogErrorFormat("Updating status of incident '{0}' to '{1}' failed: {2}", incidentToUpdate.ToString(), strNewStatus, SubService.Logger.FormatExceptionLogString(ex));
                                lastException = ex;
                            }
                        }
                        else
                        {
                            SubService.Logger.LogDebugFormat("Status of incident '{0}' not changed.", incidentToUpdate.ToString());
                        }
                    }

                    //
                    // Delete from database
                    //

                    // Remove incident tracking entry from database if we have closed the incident
                    if (bResolved && CloseIncidents)
                    {
                        try
                        {
                            HPSMObject hpsmObject = HPSMDataManager.GetByObjectID(incidentToUpdate.IncidentID, SubService.Processing.ModuleServiceID);
                            if (hpsmObject == null)
                            {
                                SubService.Logger.LogInfoFormat("Incident '{0}' is no longer in the database.", incidentToUpdate.ToString());
                            }
                            else
                            {
                                HPSMDataManager.Delete(hpsmObject.ID);
                            }
                        }
                        catch (Exception ex)
                        {
                            SubService.Logger.LogErrorFormat("Error deleting incident '{0}' from the database: {1}", incidentToUpdate.ToString(), SubService.Logger.FormatExceptionLogString(ex));
                            lastException = ex;
                        }
                    }
                    // Only the last recorded error is rethrown; earlier step failures appear only
                    // in the log.
                    if (lastException != null)
                    {
                        throw lastException;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the assignment call succeeded and false when it threw, letting the
        /// caller try a fallback user.
        /// </summary>
        private bool SetAssignee(IncidentEntity incidentToUpdate, string strUserToAssign)
        {
            SubService.Logger.LogInfoFormat("Assigning Incident '{0}' to '{1}'...", incidentToUpdate.ToString(), strUserToAssign);
            try
            {
                IncidentManager.UpdateAssignee(incidentToUpdate.IncidentID, strUserToAssign);
                return true;
            }
            catch (Exception ex)
            {
                SubService.Logger.LogErrorFormat("Assigning Incident '{0}' to '{1}' failed: {2}", incidentToUpdate.ToString(), strUserToAssign, SubService.Logger.FormatExceptionLogString(ex));
                return false;
            }
        }

        /// <summary>
        /// Serializes the incident entities and forwards them to the <see cref="Modules.EA"/>.
        /// </summary>
        /// <param name="listEntities">A list of incident entities that shall be forwarded by the <see cref="Modules.EA"/>.</param>
        /// <returns>The successfully forwarded <see cref="IncidentEntity"/> objects.</returns>
        protected IEnumerable<ConnectorEntity> ForwardEntitiesToEA(IEnumerable<ConnectorEntity> listEntities)
        {
            // A null input returns null rather than an empty list.
            if (listEntities == null)
            {
                return null;
            }

            List<ConnectorEntity> listSuccess = new List<ConnectorEntity>();

            foreach (ConnectorEntity entity in listEntities)
            {
                // Each entity must be an IncidentEntity; the cast throws for any other
                // ConnectorEntity.
                CXMLMessage messageXml = ((IncidentEntity)entity).ConvertToXml(this.MainModule.GetServiceFrom(SubService));

                // alert event -> MM_MESSAGE
                string strInfo = ((IncidentEntity)entity).EAChangeType == AlertChangeType.New ? StringTable.INFO_FORWARD_NEW : StringTable.INFO_FORWARD_UPDATE;
                // The header's service GUID is set after conversion, so the message names this sub
                // service as its sender.
                messageXml.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());
                // The entity's last timestamp is passed along with the message, and the returned
                // status code decides whether it counts as forwarded.
                MainModule.SendMessageStatusCodes status = this.MainModule.SendMessage(messageXml, (entity).LastTimestamp, "SendMessage");
                switch (status)
                {
                    case Modules.MainModule.SendMessageStatusCodes.MessageSent:
                        Logger.LogInfo(string.Format(CultureInfo.CurrentCulture, StringTable.INFO_FORWARD_SUCCESSFUL, strInfo, ((IncidentEntity)entity).EAExternalId, ((IncidentEntity)entity).EAEntityTitle));
                        listSuccess.Add(entity);
                        break;

                    // A duplicate is sent by another server, so it counts as forwarded. Failures
                    // are logged only and are not included in the returned successes.
                    case Modules.MainModule.SendMessageStatusCodes.DuplicateDetected:
                        Logger.LogInfo(string.Format(CultureInfo.CurrentCulture, StringTable.INFO_FORWARD_DUPLICATE, strInfo, ((IncidentEntity)entity).EAExternalId, ((IncidentEntity)entity).EAEntityTitle));
                        listSuccess.Add(entity);
                        break;

                    // Errors and unknown codes are only logged; the entity is left out of the
                    // result, so PullEntityEvents reverts its tracking change.
                    case Modules.MainModule.SendMessageStatusCodes.Error:
                        Logger.LogError(string.Format(CultureInfo.CurrentCulture, StringTable.INFO_FORWARD_FAILED, strInfo, ((IncidentEntity)entity).EAExternalId, ((IncidentEntity)entity).EAEntityTitle));
                        break;

                    default:
                        Logger.LogError(string.Format(CultureInfo.CurrentCulture, StringTable.INFO_FORWARD_UNKNOWN, strInfo, ((IncidentEntity)entity).EAExternalId, ((IncidentEntity)entity).EAEntityTitle, status));
                        break;
                }
            }

            return listSuccess;
        }

        /// <summary>
        /// This method sends each message to its corresponding MessageService a status message to indicate EA
        /// if update of alert succeeded or failed. Message is only sent, if the information is available.
        /// </summary>
        /// <param name="messageProcessingResults">Provides processing status and optional error message for each message</param>
        protected void SendStatusMessagesForHandledMessagesFromEA(List<MessageFromEAProcessingResult> messageProcessingResults)
        {
            // Results without a parsed entity are skipped and get no status message and no sent
            // mark.
            foreach (MessageFromEAProcessingResult messageProcessingResult in messageProcessingResults)
            {
                // Check preconditions
                if (messageProcessingResult == null || messageProcessingResult.Entity == null)
                {
                    continue;
                }

                // Prepare status message
                string statusMessage;
                if (string.IsNullOrEmpty(messageProcessingResult.FailureReason))
                {
                    statusMessage = string.Format(CultureInfo.CurrentCulture, StringTable.STATUS_ALERT_UPDATE_SUCCESSFUL, messageProcessingResult.Entity.EAExternalId);
                    // Success is reported as "transmitted" with code 0, failure as "failed" with
                    // code -1 and the recorded failure reason in the text.
                    SubService.MainModule.SendStatusMessage(messageProcessingResult.Message, "transmitted", 0, statusMessage);
                }
                else
                {
                    statusMessage = string.Format(CultureInfo.CurrentCulture, StringTable.STATUS_ALERT_UPDATE_FAILED, messageProcessingResult.Entity.EAExternalId, messageProcessingResult.FailureReason);
                    SubService.MainModule.SendStatusMessage(messageProcessingResult.Message, "failed", -1, statusMessage);
                }
                this.Logger.LogInfo(statusMessage);

                // Mark message as status message sent for this message
                messageProcessingResult.StatusMessageSent = true;
            }
        }

        /// <summary>
        /// Passes the incident straight to the incident manager, so it needs Initialize to have
        /// run.
        /// </summary>
        public IncidentEntity CreateIncident(IncidentEntity incident)
        {
            return IncidentManager.CreateIncident(incident);
        }
    }
}
