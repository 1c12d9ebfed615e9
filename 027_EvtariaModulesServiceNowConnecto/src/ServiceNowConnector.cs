/*
 * Connects to a ServiceNow instance and turns incidents changed since the last poll into Alert
 * objects, then writes alert status changes back to the matching incidents. A per-connection
 * incident cache is shared by GetAlerts and UpdateAlert: it is held in memory, keyed by ServiceNow
 * incident ID and mirrored to the database through ServiceNowDataManager. It records each
 * incident's last state, reassignment count and modification count after the connector's own
 * update. GetAlerts uses that cache to skip closures it never raised and changes the connector
 * made itself. Initialize should run first so the stored query timestamp and cache are loaded. Web
 * failures are mapped into ServiceConnectorException with status and code by
 * ToServiceConnectorException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Modules.ServiceNowConnector.Data;
using Evtaria.Modules.ServiceNowConnector.Exceptions;
using Evtaria.Modules.ServiceNowConnector.Models;
using Evtaria.Modules.ServiceNowConnector.Net;
using Evtaria.Net.Rest;
using String = System.String;

namespace Evtaria.Modules.ServiceNowConnector
{
    /// <summary>
    /// Keeps its state in private properties, so one instance serves one connection and its cache
    /// stays consistent only if calls on it do not overlap.
    /// </summary>
    public class ServiceNowConnector : ServiceConnector
    {
        /// <summary>
        /// Created once in the constructor with the configured URL and credentials and reused for
        /// every ServiceNow request.
        /// </summary>
        private ServiceNowClient WebServiceClient { get; set; }

        /// <summary>
        /// UTC upper bound of the last processed batch; GetAlerts queries for incidents modified
        /// after it and then advances it.
        /// </summary>
        private DateTime? LastQueryTimestamp { get; set; }
        /// <summary>
        /// Replaced wholesale on every RefreshAssignmentGroups call, including each health check.
        /// </summary>
        private List<AssignmentGroup> AssignmentGroups { get; set; }
        /// <summary>
        /// In-memory copy of the database cache keyed by incident ID; SetIncidentCacheEntry writes
        /// here before the database, so memory stays current even when a database write fails.
        /// </summary>
        private Dictionary<string, IncidentCacheEntry> IncidentCache { get; set; }

        /// <summary>
        /// Builds the REST client and the optional cookie header but does no network or database
        /// work; that is left to Initialize.
        /// </summary>
        public ServiceNowConnector(ServiceConnectorSettings settings, CTraceLogger logger)
            : base(settings, logger)
        {
            // WebServiceUrl is passed to the Uri constructor, so a malformed URL throws here and
            // construction fails.
            WebServiceClient =
                RestClient.Create<ServiceNowClient>(new Uri(settings.WebServiceUrl), settings.Username,
                    settings.Password);
            WebServiceClient.Logger = Logger;

            // The cookie setting holds Base64 text; it is decoded as UTF-8 and sent as the raw
            // Cookie header value.
            if (!string.IsNullOrWhiteSpace(settings.Cookie))
            {
                try
                {
                    // Invalid Base64 makes Convert.FromBase64String throw a FormatException, which
                    // the catch turns into a warning so the connector still starts without the
                    // cookie.
                    var cookie = Encoding.UTF8.GetString(Convert.FromBase64String(settings.Cookie));
                    WebServiceClient.Headers.Add(HttpRequestHeader.Cookie, cookie);
                }
                catch (Exception e)
                {
                    Logger.LogWarn("The configured cookie is no valid Base64 encrypted cookie. Requests will be done without the cookie attached.");
                    Logger.LogWarnFormat("Exception: {0}", Logger.FormatExceptionLogString(e));
                }
            }

            // Starts empty so cache lookups before Initialize find nothing instead of failing on
            // null; Initialize replaces it with the database contents.
            IncidentCache = new Dictionary<string, IncidentCacheEntry>();
        }

        /// <summary>
        /// Runs in a fixed order: load the stored timestamp, delete cache rows older than three
        /// months, load the remaining cache, then fetch assignment groups. Purging before loading
        /// keeps the stale rows out of memory. It returns the result of RefreshAssignmentGroups, so
        /// success means ServiceNow was reachable.
        /// </summary>
        public override async Task<bool> Initialize()
        {
            try
            {
                Logger.LogDebug("Initializing connection...");

                // Get Cached Information
                // Query Timestamp
                Logger.LogDebug("Getting last query timestamp from database...");
                // A null result leaves LastQueryTimestamp unset; GetAlerts then falls back to one
                // day before the current time.
                LastQueryTimestamp = ServiceNowDataManager.GetQueryTimestamp(Settings.ConnectionId);
                if (LastQueryTimestamp.HasValue)
                {
                    Logger.LogDebugFormat("Timestamp: {0}", LastQueryTimestamp.Value.ToString());
                }

                // Clear Incident Cache of outdated entries
                Logger.LogDebug("Cleaning incident cache in database...");
                // Entries whose last query is earlier than this cutoff are removed, for example a
                // poll at 15 June UTC removes entries last queried before 15 March.
                var tsThreshold = DateTime.UtcNow.AddMonths(-3);
                var intCntIncidentsDeleted = ServiceNowDataManager.CleanIncidentCache(Settings.ConnectionId, tsThreshold);
                if (intCntIncidentsDeleted > 0)
                {
                    Logger.LogDebugFormat("{0} incidents last queried before {1} removed from database cache.", 
                        intCntIncidentsDeleted, tsThreshold.ToString());
                }

                // Read Incident Cache
                Logger.LogDebug("Loading incident cache from database...");
                // Replaces the empty dictionary from the constructor, so anything cached in memory
                // before Initialize is dropped.
                IncidentCache = ServiceNowDataManager.GetIncidentCache(Settings.ConnectionId);

                // Query assignment groups
                Logger.LogDebug("Querying assignment groups from ServiceNow...");
                // WebExceptions from the group query are converted inside RefreshAssignmentGroups
                // without the initialization flag and arrive here already as
                // ServiceConnectorException.
                return await RefreshAssignmentGroups();
            }
            catch (ServiceConnectorException)
            {
                // Rethrown unchanged so the status and code set deeper down are kept instead of
                // being wrapped as ErrorUnknown.
                throw;
            }
            catch (WebException e)
            {
                // The initialization flag makes ToServiceConnectorException pick its
                // initialization error codes, for example 20181 instead of 20162 for a 401
                // response.
                throw ToServiceConnectorException(e, "An error occured while initializing the connection to the Service Now instance.", true);
            }
            catch(Exception e)
            {
                throw new ServiceConnectorException("An unexpected error occurred while initializing the connection to the Service Now instance.", ServiceConnectorStatus.ErrorUnknown, 20184, e);
            }
        }

        /// <summary>
        /// Health is judged only by whether the assignment group list can be fetched; as a side
        /// effect the cached list is refreshed.
        /// </summary>
        public override async Task<bool> IsHealthy()
        {
            try
            {
                // RefreshAssignmentGroups returns true or throws, so a false result does not come
                // from this path.
                return await RefreshAssignmentGroups();
            }
            catch (ServiceConnectorException)
            {
                throw;
            }
            catch (WebException e)
            {
                throw ToServiceConnectorException(e, "An error occurred while checking connection health.");
            }
            catch (Exception e)
            {
                throw new ServiceConnectorException("An unexpected error occurred while checking connection health.", ServiceConnectorStatus.ErrorUnknown, 20141, e);
            }
        }

        /// <summary>
        /// Fetches the full assignment group list and replaces the cached copy; any failure
        /// surfaces as ServiceConnectorException and the previous list is kept.
        /// </summary>
        protected async Task<bool> RefreshAssignmentGroups()
        {
            try
            {
                Logger.LogDebug("REFRESH ASSIGNMENT GROUPS START");

                Logger.LogDebug("Querying assignment groups...");
                // If the client returned null, the Count access below would throw and the generic
                // catch would report it as ErrorUnknown.
                AssignmentGroups = await WebServiceClient.GetAssignmentGroups();

                Logger.LogDebugFormat("{0} assignment groups received and cached.", AssignmentGroups.Count);

                return true;
            }
            catch (ServiceConnectorException)
            {
                throw;
            }
            catch (WebException e)
            {
                throw ToServiceConnectorException(e, "An error occurred while querying assignment groups.");
            }
            catch (Exception e)
            {
                throw new ServiceConnectorException("An unexpected error occurred while querying assignment groups.", ServiceConnectorStatus.ErrorUnknown, 20141, e);
            }
            finally
            {
                Logger.LogDebug("REFRESH ASSIGNMENT GROUPS END");
            }
        }

        /// <summary>
        /// Polls incidents modified after LastQueryTimestamp, advances and persists that timestamp,
        /// and filters each incident against the cache before converting it. It returns null rather
        /// than an empty list when ServiceNow sends nothing, and the cache is rewritten for every
        /// incident that yields an alert.
        /// </summary>
        public override async Task<List<Alert>> GetAlerts()
        {
            // Declared outside the try so the generic catch can log the raw response body that led
            // to the failure.
            string response = "";
            try
            {
                Logger.LogDebug("GET ALERTS START");

                // On a first run with no stored timestamp, only the last day of changes is
                // fetched; this fallback is persisted only once incidents arrive.
                if (!LastQueryTimestamp.HasValue)
                {
                    LastQueryTimestamp = DateTime.UtcNow.AddDays(-1);
                    Logger.LogDebugFormat("No previous query timestamp found. Timestamp set to: {0}", LastQueryTimestamp);
                }

                Logger.LogDebug("Querying incidents...");
                // The client returns a pair: Item1 is the parsed incident list and Item2 is the
                // raw response text kept for logging.
                var result = await WebServiceClient.GetIncidentsModifiedAfter(LastQueryTimestamp.Value, Settings.AdditionalSysparmQueryString);
                var incidents = result.Item1;
                response = result.Item2;
                // Returning here leaves LastQueryTimestamp unchanged, so the next poll repeats the
                // same window.
                if (incidents == null || incidents.Count == 0)
                {
                    Logger.LogDebug("No incidents returned. Response: \r\n" + response);
                    return null;
                }

                Logger.LogDebugFormat("{0} incidents returned.", incidents.Count);

                // The new bound is the newest UpdatedOn in the batch. Null incidents and null
                // dates are ignored by Max; if none carries a date the result is null, nothing is
                // persisted, and the next poll falls back to one day back.
                LastQueryTimestamp = incidents.Max(i => i?.UpdatedOn);
                Logger.LogDebugFormat("New query timestamp: {0}", LastQueryTimestamp);

                // update timestamp in the database
                if (LastQueryTimestamp.HasValue)
                {
                    // SetQueryTimestamp only logs database errors, so the in-memory timestamp
                    // advances even if the stored one does not.
                    SetQueryTimestamp(Settings.ConnectionId, LastQueryTimestamp.Value);
                }

                // Alerts are collected only for incidents that pass the filters below; skipped
                // incidents leave their cache entries untouched.
                var alerts = new List<Alert>();
                Logger.LogDebug("Converting incidents...");

                // Incidents are handled one after another and each conversion awaits extra
                // lookups, so a large batch costs several requests per incident.
                foreach (var incident in incidents)
                {
                    if (incident == null)
                    {
                        Logger.LogWarn("Incident in result is null. Response: \r\n" + response);
                        continue;
                    }

                    // The raw state string is parsed into the States enum with States.None passed
                    // as the default value.
                    var fIncidentState = EnumHelper.ParseToEnum(incident.State, States.None);

                    // Read from the database rather than memory so another process's writes are
                    // seen; a found entry also refreshes IncidentCache.
                    var cacheEntry = GetIncidentCacheEntryFromDB(Settings.ConnectionId, incident.Id);

                    // Ignore incidents with a final state that is unknown or already exists in the database.
                    if (Alert.IsFinalState(fIncidentState))
                    {
                        // A final state with no cache entry, or a cache entry whose state is
                        // None, means this connector never raised an alert for the incident, so
                        // nothing needs closing and the incident is skipped.
                        if (cacheEntry == null || cacheEntry.State == States.None)
                        {
                            // The incident might be from another installation using the same parameters (different buffer),
                            // sharing the same webservice proxy, so we simply ignore it.
                            Logger.LogInfo(string.Format("Skipping incident with ID {0} because the status is {1} and it is not a known incident in the buffer.", incident.Id, fIncidentState));
                            continue;
                        }

                        // Example: cached Active and incoming Resolved continue and produce the
                        // closing alert, while cached Resolved and incoming Resolved was already
                        // delivered and is skipped.
                        if (cacheEntry.State == fIncidentState)
                        {
                            Logger.LogInfo(string.Format("Skipping incident with ID {0} because the final status ({1}) is the same as the status of known incident in the buffer.", incident.Id, fIncidentState));
                            continue;
                        }
                    }

                    // If the incident was updated by this service connector, ignore this update.
                    if (cacheEntry != null)
                    {
                        // compare modified count
                        bool bIsUpdateByConnector = false;
                        // Any UpdateType not matched below leaves the flag false, so the incident
                        // is treated as a user change.
                        switch (Settings.UpdateType)
                        {
                            case UpdateTypes.ImportSet:

                                // compare status: if state = -2 -> Incident was updated by connector before and the update is not yet reflected into 
                                // the modification count of the incident got from ServiceNow. Accordingly, we assume that the incident update got
                                // ony by the incident creation and that the incident has not been touched otherwise by a user, unless its modification
                                // count has changed.
                                if (cacheEntry.ModifiedCountAfterEAUpdate == UPDATE_STATUS_IMPORT_SET_ALREADY_UPDATED)
                                {
                                    // The marker is consumed once: the real count replaces it
                                    // below, so later polls of this incident go through the normal
                                    // path.
                                    bIsUpdateByConnector = true;

                                    // we update the states and the modification count in the cache, because the connector received an update with the
                                    // incident from ServiceNow.
                                    cacheEntry.ModifiedCountAfterEAUpdate = incident.ModifiedCount ?? 0;
                                    cacheEntry.State = fIncidentState;
                                    // Persisted at once because the loop continues right after
                                    // this switch and skips the cache write at the end of the
                                    // iteration.
                                    SetIncidentCacheEntry(cacheEntry, Settings.ConnectionId, incident.Id);
                                }

                                break;

                            // Example: after the connector's update ServiceNow returned
                            // ModifiedCount 5 and the cache stored 5; an incoming count of 5 is
                            // skipped, while 6 means someone else edited the incident and it is
                            // processed. A null incoming count never equals the stored int.
                            case UpdateTypes.Direct:

                                // compare modified counter: if received modified counter and modified counter stored in cache are equal, we assume
                                // that the incident was updated by the connector before AND that no user changed incident afterwards.
                                if (incident.ModifiedCount == cacheEntry.ModifiedCountAfterEAUpdate)
                                {
                                    bIsUpdateByConnector = true;
                                }

                                break;

                        }

                        // Skipping here also skips the cache update below, so in Direct mode the
                        // stored count stays at the connector's own value.
                        if (bIsUpdateByConnector)
                        {
                            Logger.LogDebugFormat("Skipping incident with ID {0}. Received this incident because it was updated by this connector.", incident.Id);
                            continue;
                        }

                    }

                    // NOTE: Each incident received from ServiceNow is stored in its cache with the ID returned by ServiceNow. 
                    //       This ID is unique and will not be reused even in cases of restoring backups, etc. So no queries by number or time frame are necessary
                    //       for checking whether an incident is already known.
                    //       If someone decides to touch the database manually though, it is possible that an incident has equal ServiceNow IDs in the cache table.
                    //       This scenario is not handled.

                    // The assumption that a new incident got add to the incident cache is made, when one of these criteria is met:
                    //   a) The incident is not known (there is no cache entry)
                    //   a) OR there is a cache entry but its state is unknown (in this case all information got deleted, because incident reached a final state)
                    //
                    //   b) OR the modification count is zero (meaning that the Incident did not already go into production so far)
                    var bIsAlertNew = (cacheEntry == null || cacheEntry.State == States.None || incident.ModifiedCount == 0);

                    // Example: an entry cached as Acknowledged whose incident arrives with
                    // ModifiedCount 0 is still flagged new by the last clause of the condition
                    // above.
                    var alert = await IncidentToAlert(incident, bIsAlertNew);
                    // A blank entry is created only after the filters, so only incidents that
                    // produce an alert gain a cache row.
                    if (cacheEntry == null)
                    {
                        cacheEntry = new IncidentCacheEntry();
                    }

                    // Add to callback list
                    if (incident.ReassignmentCount > cacheEntry.ReassignmentCount)
                    {
                        // Example: cached reassignment count 1 and incoming 2 flag the change. A
                        // null incoming count makes the lifted comparison false, so nothing is
                        // flagged.
                        alert.AssignmentGroupChanged = true;
                    }
                    // The alert is added before the cache is updated; the cache afterwards
                    // reflects what was returned to the caller.
                    alerts.Add(alert);

                    // Set Alert State after add
                    cacheEntry.State = alert.State;

                    // Set Cache Information
                    if (incident.ReassignmentCount != null)
                    {
                        // A null count keeps the previous stored value, so a later non-null count
                        // is compared against that older value.
                        cacheEntry.ReassignmentCount = incident.ReassignmentCount.Value;
                    }
                    // alert.IncidentId was copied from incident.Id, so this key matches the one
                    // used for the database lookup above.
                    SetIncidentCacheEntry(cacheEntry, Settings.ConnectionId, alert.IncidentId);
                }

                Logger.LogDebugFormat("Returning {0} alerts...", alerts.Count);
                // The list can be empty when every incident was skipped, unlike the null returned
                // when ServiceNow sends no incidents.
                return alerts;
            }
            catch (ServiceConnectorException)
            {
                throw;
            }
            catch (WebException e)
            {
                // Converted without the initialization flag, so the runtime error codes apply.
                throw ToServiceConnectorException(e, "An error occurred while querying incidents.");
            }
            catch (Exception e)
            {
                // Logs the raw response text before wrapping, because parse or conversion errors
                // inside the loop carry no response details of their own.
                Logger.LogError("Unexpected Error: " + e.Message + ". Response: \r\n" + response);
                throw new ServiceConnectorException("An unexpected error occurred while querying incidents.", ServiceConnectorStatus.ErrorUnknown, 20141, e);
            }
            finally
            {
                Logger.LogDebug("GET ALERTS END");
            }
        }

        /// <summary>
        /// Processes alerts one at a time in input order. UpdateAlert catches its own errors and
        /// records them on the alert, so one failing incident does not stop the rest.
        /// </summary>
        public override async Task<IEnumerable<Alert>> UpdateAlerts(IEnumerable<Alert> alerts)
        {
            // A null input yields null, not an empty list.
            if (alerts == null)
            {
                return null;
            }

            try
            {
                Logger.LogDebug("UPDATE ALERTS START");
                var updatedAlerts = new List<Alert>();
                Logger.LogDebugFormat("Updating {0} alerts...", alerts.Count());

                foreach (var alert in alerts)
                {
                    // A null element makes UpdateAlert return null, so the result can hold null
                    // entries in the same positions.
                    updatedAlerts.Add(await UpdateAlert(alert));
                }

                return updatedAlerts;
            }
            catch (ServiceConnectorException)
            {
                throw;
            }
            catch (WebException e)
            {
                throw ToServiceConnectorException(e, "An error occurred while updating incidents.");
            }
            catch (Exception e)
            {
                // Reached mostly by failures while enumerating the input sequence, because
                // per-alert failures are absorbed by UpdateAlert.
                throw new ServiceConnectorException("An unexpected error occurred while updating incidents.", ServiceConnectorStatus.ErrorUnknown, 20171, e);
            }
            finally
            {
                Logger.LogDebug("UPDATE ALERTS END");
            }
        }

        /// <summary>
        /// Builds a partial IncidentResponse carrying only the fields to change, sends it only if
        /// something was set, and then records the result in the cache so the next GetAlerts poll
        /// can see the change came from this connector. Errors never propagate; they are written to
        /// AlertUpateStatus and AlertUpdateReason.
        /// </summary>
        protected async Task<Alert> UpdateAlert(Alert alert)
        {
            if (alert is null)
            {
                return null;
            }

            try
            {
                Logger.LogDebug("UPDATE ALERT START");
                Logger.LogDebugFormat("Unique Alert ID: {0} | Incident ID: {1}", alert.AlertUniqueId, alert.IncidentId);
                // Only the ID is preset; every other field stays unset unless a branch below fills
                // it.
                var updateIncident = new IncidentResponse { Id = alert.IncidentId };
                var blnUpdateRequired = false;
                // Statuses are matched by enum member name ignoring case, so "accepted" and
                // "ACCEPTED" both count as acknowledged.
                var bAcknowledged = string.Equals(alert.AlertStatus, nameof(AlertStatus.Accepted), StringComparison.OrdinalIgnoreCase);
                var bClosed = string.Equals(alert.AlertStatus, nameof(AlertStatus.Closed), StringComparison.OrdinalIgnoreCase);

                // Plain == on strings is an ordinal, case-sensitive match, unlike the status
                // checks above. Annotations take this branch alone and never change state or
                // assignee.
                if (alert.AlertNotificationType == "TicketAnnotation")
                {
                    if (string.IsNullOrWhiteSpace(alert.AlertAnnotationText))
                    {
                        Logger.LogWarnFormat("No annotation found for alert with ID {0} ...", alert.IncidentId);
                    }
                    else
                    {
                        string comment = alert.AlertAnnotationText;
                        if (!string.IsNullOrEmpty(alert.AlertAnnotationUser))
                        {
                            // Example: user "jdoe" with text "Checked logs" becomes the comment
                            // "jdoe: Checked logs".
                            comment = string.Format("{0}: {1}", alert.AlertAnnotationUser, alert.AlertAnnotationText);
                        }

                        updateIncident.Comments = comment;
                        blnUpdateRequired = true;
                    }
                }
                else
                {
                    // Assignment is only set on acknowledge or close and only when the alert names
                    // a user.
                    if (Settings.SetAssignedTo && (bAcknowledged || bClosed) && !string.IsNullOrWhiteSpace(alert.AlertUser))
                    {
                        Logger.LogDebug("Setting 'Assigned to'...");
                        Logger.LogDebugFormat("Querying user ID for name '{0}'...", alert.AlertUser);

                        // The name is resolved to a ServiceNow user record ID; the branch below
                        // decides what is sent when that fails.
                        var user = await WebServiceClient.GetUserByUserName(alert.AlertUser);
                        if (user != null && !string.IsNullOrWhiteSpace(user.Id))
                        {
                            updateIncident.AssignedTo = user.Id;
                        }
                        else
                        {
                            if (user != null)
                            {
                                Logger.LogWarn(string.Format("No user ID received, response status:{0}, error:{1}.", user.Status.ToString(), user.Error));

                            }

                            Logger.LogDebug("No user ID received, using EA user name instead.");
                            // Falls back to sending the alert's user name itself as the assignee
                            // value when no ID was found.
                            updateIncident.AssignedTo = alert.AlertUser;
                        }

                        Logger.LogDebugFormat("Assigned To: {0}", updateIncident.AssignedTo);
                        blnUpdateRequired = true;
                    }

                    if (Settings.SetAcknowledgedState && bAcknowledged)
                    {
                        Logger.LogDebug("Setting acknowledged 'State'...");
                        // The configured state number is sent as its string form.
                        updateIncident.State = Convert.ToString(Settings.StateAcknowledged);
                        // On acknowledge, Comments is overwritten with the alert message even if
                        // empty; work notes are only set when resolution text exists.
                        updateIncident.Comments = alert.AlertMessage;
                        if (!string.IsNullOrWhiteSpace(alert.AlertResolutionText))
                        {
                            updateIncident.WorkNotes = alert.AlertResolutionText;
                        }

                        Logger.LogDebugFormat("State: {0}", updateIncident.State);
                        blnUpdateRequired = true;
                    }

                    if (Settings.SetResolvedState && bClosed)
                    {
                        Logger.LogDebug("Setting closed 'State'...");
                        // Because this runs after the acknowledge block, the resolved state wins
                        // if both flags ever applied.
                        updateIncident.State = Convert.ToString(Settings.StateResolved);

                        // Optional
                        if (Settings.StateResolved >= 6)
                        {
                            updateIncident.CloseCode = "Solved Remotely (Permanently)";
                            // Blank resolution text is replaced by a fixed note so the close notes
                            // are never sent empty.
                            updateIncident.CloseNotes = string.IsNullOrWhiteSpace(alert.AlertResolutionText) ? "No notes provided." : alert.AlertResolutionText;
                        }

                        Logger.LogDebugFormat("State: {0} | Close Code: {1} | Close Notes: {2}", updateIncident.State, updateIncident.CloseCode, updateIncident.CloseNotes);
                        blnUpdateRequired = true;
                    }
                }

                // When nothing was set, no request is made and the cache is left alone.
                if (blnUpdateRequired)
                {
                    Logger.LogInfoFormat("Updating incident with ID '{0}' in ServiceNow...", updateIncident.Id);
                    // The same update type used here decides below how the connector's own change
                    // is recognised on the next poll.
                    var updatedIncident = await WebServiceClient.UpdateIncident(updateIncident, Settings.UpdateType);
                    // Taken from memory only; for an incident not in the cache this is a fresh
                    // blank entry, which the write below then stores.
                    var incidentCacheEntry = GetIncidentCacheEntry(alert.IncidentId);
                    switch (Settings.UpdateType)
                    {
                        case UpdateTypes.Direct:
                            {
                                // A null count from ServiceNow keeps the previously stored count
                                // for comparison.
                                if (updatedIncident.ModifiedCount != null)
                                {
                                    incidentCacheEntry.ModifiedCountAfterEAUpdate = updatedIncident.ModifiedCount.Value;
                                }

                                break;
                            }
                        case UpdateTypes.ImportSet:
                            // An import-set update returns no usable count here, so the marker
                            // makes GetAlerts skip the next echo of this incident and store its
                            // real count then.
                            incidentCacheEntry.ModifiedCountAfterEAUpdate = UPDATE_STATUS_IMPORT_SET_ALREADY_UPDATED;
                            break;
                    }
                    // The alert's own state is stored, so a later final state equal to it is
                    // skipped by GetAlerts.
                    incidentCacheEntry.State = alert.State;
                    SetIncidentCacheEntry(incidentCacheEntry, Settings.ConnectionId, alert.IncidentId);

                    // Reached only if the cache write did not throw; SetIncidentCacheEntry logs
                    // database failures instead of throwing.
                    alert.AlertUpateStatus = AlertUpateStatus.Success;
                }
                else
                {
                    Logger.LogDebug("No update required");
                    alert.AlertUpateStatus = AlertUpateStatus.NotRequired;
                }
            }
            catch (WebException eWeb)
            {
                // The exception is converted only to build a readable message; it is recorded on
                // the alert, not thrown.
                var eSci = ToServiceConnectorException(eWeb, string.Format("An error occurred while updating incident with ID {0}.", alert.IncidentId));

                Logger.LogErrorFormat("{0} | Exception: {1}", eSci.Message, Logger.FormatExceptionLogString(eWeb));
                alert.AlertUpateStatus = AlertUpateStatus.Error;
                alert.AlertUpdateReason = eSci.Message;
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("An unexpected error occurred while updating incident with ID {0}. | Exception: {1}", alert.IncidentId, Logger.FormatExceptionLogString(e));
                // Unwraps to the innermost exception so the stored reason names the root failure
                // rather than a wrapper.
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }

                alert.AlertUpateStatus = AlertUpateStatus.Error;
                alert.AlertUpdateReason = e.Message;
            }
            finally
            {
                Logger.LogDebug("UPDATE ALERT END");
            }

            // The same instance that was passed in is returned, now carrying its update status.
            return alert;
        }

        /// <summary>
        /// Sends the incident with the configured update type and converts the response back to an
        /// Incident; there is no try/catch, so any failure reaches the caller.
        /// </summary>
        public override async Task<Incident> CreateIncident(Incident incident)
        {
            Logger.LogDebugFormat("Create incident in ServiceNow: {0}...", incident.ShortDescription);
            return (await WebServiceClient.CreateIncident(incident, Settings.UpdateType)).ToIncident();
        }

        /// <summary>
        /// Looks only in memory and never touches the database. A missing key or null value yields
        /// a new blank entry that is not added to the dictionary.
        /// </summary>
        private IncidentCacheEntry GetIncidentCacheEntry(string strIncidentId)
        {
            IncidentCacheEntry cacheEntry = null;

            if (IncidentCache.ContainsKey(strIncidentId))
            {
                cacheEntry = IncidentCache[strIncidentId];
            }

            if (cacheEntry == null)
            {
                cacheEntry = new IncidentCacheEntry();
            }

            return cacheEntry;
        }

        /// <summary>
        /// The database copy is authoritative: a found entry replaces the in-memory one. When the
        /// database has nothing, null is returned and any in-memory entry stays as it was.
        /// </summary>
        private IncidentCacheEntry GetIncidentCacheEntryFromDB(string strConnectionId, string strIncidentId)
        {
            var cacheEntry = ServiceNowDataManager.GetIncidentCacheEntry(strConnectionId, strIncidentId);

            if (cacheEntry != null)
            {
                IncidentCache[strIncidentId] = cacheEntry;
            }

            return cacheEntry;
        }

        /// <summary>
        /// Writes the cache information for a given incident to the database and updates the internal incident cache object.
        /// </summary>
        /// <param name="cacheEntry">The incident cache information to be written to the database.</param>
        /// <param name="strConnectionId">The connection id to be used with database writing.</param>
        /// <param name="strIncidentId">The id of the incident, the cache information should be written for.</param>
        private void SetIncidentCacheEntry(IncidentCacheEntry cacheEntry, string strConnectionId, string strIncidentId)
        {
            // A null entry is ignored entirely, neither cached in memory nor written.
            if (cacheEntry == null)
            {
                return;
            }

            // Memory is updated first, so later reads in this run see the entry even if the
            // database write below fails.
            IncidentCache[strIncidentId] = cacheEntry;

            try
            {
                // Failures are logged and swallowed, so the caller carries on and the entry exists
                // only in memory until a restart.
                ServiceNowDataManager.SetIncidentCacheEntry(cacheEntry, strConnectionId, strIncidentId);
            }
            catch (Exception e)
            {
                Logger.LogWarnFormat("Error while saving cache info to for incident with ID {0} and connection with ID {1} the database. Cache information will be lost when the service gets restarted.",
                    strIncidentId, strConnectionId);
                Logger.LogWarnFormat("Exception: {0}", Logger.FormatExceptionLogString(e));

            }
        }

        /// <summary>
        /// Saves a query timestamp to the database corresponding to a given connection id.
        /// </summary>
        /// <param name="strConnectionId">The connection id to save the timestamp for.</param>
        /// <param name="dtTimestamp">The timestamp to be saved.</param>
        private void SetQueryTimestamp(string strConnectionId, DateTime dtTimestamp)
        {
            try
            {
                // Errors are logged and swallowed; the caller's in-memory timestamp is not rolled
                // back.
                ServiceNowDataManager.SetQueryTimestamp(strConnectionId, dtTimestamp);
            }
            catch (Exception e)
            {
                Logger.LogWarnFormat("Error while writing timestamp to database. Connection ID: {0}.", strConnectionId);
                Logger.LogWarnFormat("Exception: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Stored in ModifiedCountAfterEAUpdate after an import-set update; GetAlerts treats an
        /// entry holding it as changed by the connector and replaces it with the real count.
        /// </summary>
        private const int UPDATE_STATUS_IMPORT_SET_ALREADY_UPDATED = -2;

        /// <summary>
        /// Converts an incident got from ServiceNow into an Enterprise Alert.
        /// </summary>
        /// <param name="incident">The incident got from ServiceNow.</param>
        /// <param name="isAlertNew">Whether the alert is regarded as new.</param>
        /// <returns>The enterprise alert.</returns>
        internal async Task<Alert> IncidentToAlert(IncidentResponse incident, bool isAlertNew)
        {
            // Copies the incident fields, marks the dates as UTC, and then resolves referenced IDs
            // into display names with extra requests.
            if (incident == null)
            {
                return null;
            }

            Logger.LogDebugFormat("Converting incident with ID {0} to alert...", incident.Id);
            // CloseEAAlerts is true only when closing is enabled and a configured state's string
            // form exactly matches the raw incident state, for example a configured state printing
            // "7" against incident state "7".
            var alert = new Alert
            {
                IncidentId = incident.Id,
                Number = incident.Number,
                Description = incident.Description,
                ShortDescription = incident.ShortDescription,
                ModifiedCount = incident.ModifiedCount,
                IsAlertNew = isAlertNew,
                CloseEAAlerts = Settings.CloseAlerts && Settings.StatesForClosingAlerts.Any(s => s.ToString() == incident.State),
                AssignmentGroupId = incident.AssignmentGroupId,
                AssignedTo = incident.AssignedTo,
                OpenedBy = incident.OpenedBy,
                CallerId = incident.CallerId,
                ConfigurationItemId = incident.ConfigurationItemId,
                CreatedBy = incident.CreatedBy,
                UpdatedBy = incident.UpdatedBy,
                ResolvedBy = incident.ResolvedBy,
                ClosedBy = incident.ClosedBy,
                CreatedOn = incident.CreatedOn,
                OpenedAt = incident.OpenedAt,
                UpdatedOn = incident.UpdatedOn,
                ResolvedAt = incident.ResolvedAt,
                ClosedAt = incident.ClosedAt,
                Reopened = incident.Reopened,
                Impact = incident.Impact,
                Urgency = incident.Urgency,
                Priority = incident.Priority,
                Category = incident.Category,
                State = EnumHelper.ParseToEnum(incident.State, States.None),
                Escalated = incident.Escalated,
                ContactType = incident.ContactType,
                ProblemId = incident.ProblemId,
                Knowledge = incident.Knowledge,
                ReassignmentCount = incident.ReassignmentCount,
                CloseCode = incident.CloseCode
            };

            // Parse dates to UTC
            if (alert.CreatedOn.HasValue)
            {
                // SpecifyKind only relabels the value as UTC without shifting the clock time, so
                // the received values are taken to be UTC already.
                alert.CreatedOn = DateTime.SpecifyKind(alert.CreatedOn.Value, DateTimeKind.Utc);
            }
            if (alert.OpenedAt.HasValue)
            {
                alert.OpenedAt = DateTime.SpecifyKind(alert.OpenedAt.Value, DateTimeKind.Utc);
            }
            if (alert.UpdatedOn.HasValue)
            {
                alert.UpdatedOn = DateTime.SpecifyKind(alert.UpdatedOn.Value, DateTimeKind.Utc);
            }
            if (alert.ResolvedAt.HasValue)
            {
                alert.ResolvedAt = DateTime.SpecifyKind(alert.ResolvedAt.Value, DateTimeKind.Utc);
            }
            if (alert.ClosedAt.HasValue)
            {
                alert.ClosedAt = DateTime.SpecifyKind(alert.ClosedAt.Value, DateTimeKind.Utc);
            }

            // Query additional data from references
            if (!(String.IsNullOrEmpty(alert.AssignmentGroupId)))
            {
                AssignmentGroup assignmentGroup = null;
                if (assignmentGroup is null)
                {
                    Logger.LogDebugFormat("Querying additional information for assigment group with ID {0}...", alert.AssignmentGroupId);
                    // Looked up by ID for every incident that has a group; the name stays null
                    // when nothing is found.
                    assignmentGroup = await WebServiceClient.GetAssignmentGroupById(alert.AssignmentGroupId);
                }

                alert.AssignmentGroupName = assignmentGroup?.Name;
            }

            if (!String.IsNullOrEmpty(alert.AssignedTo))
            {
                Logger.LogDebugFormat("Querying additional information for 'Assigned To' user with ID {0}...", alert.AssignedTo);
                // Each non-empty reference costs one request, so an incident can trigger up to
                // four lookups; missing results leave the name fields null.
                var user = await WebServiceClient.GetUserById(alert.AssignedTo);
                if (user != null)
                {
                    alert.AssignedToName = user.Name;
                    alert.AssignedToUserName = user.UserName;
                }
            }

            if (!String.IsNullOrEmpty(alert.OpenedBy))
            {
                Logger.LogDebugFormat("Querying additional information for 'Opened By' user with ID {0}...", alert.OpenedBy);
                var user = await WebServiceClient.GetUserById(alert.OpenedBy);
                if (user != null)
                {
                    alert.OpenedByName = user.Name;
                    alert.OpenedByUserName = user.UserName;
                }
            }

            if (!String.IsNullOrEmpty(alert.CallerId))
            {
                Logger.LogDebugFormat("Querying additional information for 'Caller' user with ID {0}...", alert.CallerId);
                var user = await WebServiceClient.GetUserById(alert.CallerId);
                if (user != null)
                {
                    alert.CallerName = user.Name;
                    alert.CallerUserName = user.UserName;
                }
            }

            if (!String.IsNullOrEmpty(alert.ConfigurationItemId))
            {
                Logger.LogDebugFormat("Querying additional information for configuration item with ID {0}...", alert.ConfigurationItemId);
                var configurationItem = await WebServiceClient.GetConfigurationItemById(alert.ConfigurationItemId);
                if (configurationItem != null)
                {
                    alert.ConfigurationItemName = configurationItem.Name;
                }
            }

            // Reference lookups run outside any try here, so a failing lookup propagates to
            // GetAlerts and aborts the whole batch.
            return alert;
        }

        /// <summary>
        /// An HTTP response, when present, takes precedence and is classified by status code;
        /// otherwise the transport status is used. bIsInitialization switches each case to its
        /// initialization error code.
        /// </summary>
        protected ServiceConnectorException ToServiceConnectorException(WebException exWeb, string strError, bool bIsInitialization = false)
        {
            // Connection-level failures carry no HttpWebResponse, so the cast yields null and the
            // second switch handles them.
            var response = exWeb.Response as HttpWebResponse;
            if (response != null)
            {
                // Example: a 401 during Initialize becomes ErrorAuthentication with code 20181,
                // while the same response from a poll gets 20162.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        return new ServiceConnectorException(string.Format("{0} The user '{1}' could not be authenticated.",
                                strError, Settings.Username),
                            ServiceConnectorStatus.ErrorAuthentication, bIsInitialization ? 20181 : 20162, exWeb);

                    case HttpStatusCode.Forbidden:
                        return new ServiceConnectorException(string.Format("{0} The user '{1}' is not allowed to access the web service.",
                                strError, Settings.Username),
                            ServiceConnectorStatus.ErrorForbidden, bIsInitialization ? 20181 : 20162, exWeb);

                    case HttpStatusCode.NotFound:
                        return new ServiceConnectorException(string.Format("{0} No valid endpoint found at '{1}'.", strError,
                                Settings.WebServiceUrl), ServiceConnectorStatus.ErrorNotFound, bIsInitialization ? 20186 : 20163,
                            exWeb);

                    default:
                        return new ServiceConnectorException(
                            string.Format("{0} | HTTP Status: {1} ({2})", strError, (int)response.StatusCode, response.StatusCode),
                            ServiceConnectorStatus.ErrorConnection, bIsInitialization ? 20180 : 20161, exWeb);
                }
            }

            //Other WebEceptionStatus then response-based.
            switch (exWeb.Status)
            {
                // A DNS failure is reported as ErrorNotFound, the same status as an HTTP 404, but
                // its message shows the transport status instead of the URL.
                case WebExceptionStatus.NameResolutionFailure:
                    return new ServiceConnectorException(string.Format("{0} | Status: {1}", strError, exWeb.Status),
                        ServiceConnectorStatus.ErrorNotFound, bIsInitialization ? 20186 : 20163, exWeb);

                case WebExceptionStatus.Timeout:
                    return new ServiceConnectorException(string.Format("{0} A timeout occured. | Status: {1}", strError, exWeb.Status),
                        ServiceConnectorStatus.ErrorTimeout, bIsInitialization ? 20185 : 20164, exWeb);

                // Every other transport status, such as a refused connection, becomes
                // ErrorConnection with the same codes as unmatched HTTP statuses.
                default:
                    return new ServiceConnectorException(string.Format("{0} | Status: {1}", strError, exWeb.Status),
                        ServiceConnectorStatus.ErrorConnection, bIsInitialization ? 20180 : 20161, exWeb);
            }
        }
    }
}
