/*
 * Connects to an incident web service through two SOAP clients and turns incident changes into
 * alert queue items. One client queries and modifies incidents; the other adds work-info entries.
 * Connect builds both clients and must run first: it detects the query date format, then probes
 * the service and maps fault text to typed connection errors. PullNewIncidents queries open
 * incidents reported after a date, registers each with EventDataManager under the sub-service name
 * and keeps the batch in lastPolledEvents. PullModifiedIncidents reads that batch to skip the same
 * incidents while comparing tracked records with recently modified ones. UpdateAlert carries
 * acknowledgements, closures and annotations back to the service, using ChangeIncidentStatus to
 * step an incident through its status transitions.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCRConnector.Data;
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.Extensions;
using Evtaria.Modules.BMCRConnector.Incidents;
using Evtaria.Modules.BMCRConnector.IncidentServiceInterface;
using Evtaria.Modules.BMCRConnector.Models;
using Evtaria.Modules.BMCRConnector.Standard_IncidentInterface;
using Evtaria.Xml;

namespace Evtaria.Modules.BMCRConnector
{
    /// <summary>
    /// Settings, Logger, EventDataManager, FormatQueryDate, AutoDetectDateFormat and
    /// OnEventsReceived are not declared here and come from Connection. The overrides below supply
    /// the behaviour for the standard incident interfaces.
    /// </summary>
    public class ConnectionStandardClient : Connection
    {
        /// <summary>
        /// Client for list queries, single-incident reads and modify calls. It is created in
        /// Connect, so it is null before the first Connect; PullModifiedIncidents checks for that
        /// before use.
        /// </summary>
        public HPD_IncidentInterface_WSService Service { get; set; }

        /// <summary>
        /// Second client, used here only for Add_WorkInfo calls: acknowledgement comments and
        /// annotations.
        /// </summary>
        public HPD_IncidentServiceInterfaceService IncidentService { get; set; }

        /// <summary>
        /// Every EventDataManager call in this class passes this value, so registered incidents are
        /// looked up, updated and removed per sub-service.
        /// </summary>
        private string strSubServiceName = string.Empty;
        /// <summary>
        /// Rows returned by the latest PullNewIncidents call. It is reset to an empty array at the
        /// start of each call and replaced only after the batch loop finishes. It stays null until
        /// PullNewIncidents has run once.
        /// </summary>
        private GetListOutputMapGetListValues[] lastPolledEvents;

        /// <summary>
        /// A null logger falls back to the default logger, so later Logger calls always have an
        /// instance.
        /// </summary>
        public ConnectionStandardClient(ConnectionSettings settings, string SubServiceName, CTraceLogger logger) : base(settings)
        {
            Logger = logger == null ? CTraceLogger.GetDefaultLogger() : logger;
            strSubServiceName = SubServiceName;
        }

        public override bool Connect()
        {
            // Fresh clients are built on every Connect, so a reconnect rebuilds URLs, credentials
            // and certificate handling from the current Settings.
            Service = new HPD_IncidentInterface_WSService();
            IncidentService = new HPD_IncidentServiceInterfaceService();
            // Both clients get the same credentials, but each interface namespace has its own
            // AuthenticationInfo type, so two separate objects are needed.
            Service.AuthenticationInfoValue = new Standard_IncidentInterface.AuthenticationInfo { userName = Settings.Username, password = Settings.Password };
            // The last "&..." argument is dropped so the interface name can be appended. For
            // example, "base?server=s&webService=Old" becomes "base?server=s", and each client
            // then gets "base?server=s&webService=" plus its own interface name.
            string baseUrl = GetTrimmedServiceUrl(Settings.WebServiceUrl);
            Service.Url = baseUrl + "&webService=" + InterfaceUrls.IncidentInterface;
            IncidentService.AuthenticationInfoValue = new IncidentServiceInterface.AuthenticationInfo { userName = Settings.Username, password = Settings.Password };
            IncidentService.Url = baseUrl + "&webService=" + InterfaceUrls.IncidentServiceInterface;
            if (Settings.IgnoreSSLWarnings)
            {
                // A base URL that does not parse leaves serviceUri null, and the callback below
                // then accepts only certificates without policy errors.
                Uri.TryCreate(baseUrl, UriKind.Absolute, out Uri serviceUri);
                // One delegate is shared by both clients. A certificate with policy errors passes
                // only when the request is an HttpWebRequest whose host equals the configured
                // host, compared case-insensitively. Requests to any other host still need an
                // error-free certificate.
                Service.ServerCertificateValidationCallback = IncidentService.ServerCertificateValidationCallback = (sender, certificate, chain, error) =>
                    error == SslPolicyErrors.None
                    || (serviceUri != null && sender is HttpWebRequest request
                        && string.Equals(request.RequestUri.Host, serviceUri.Host, StringComparison.OrdinalIgnoreCase)
                        && IgnoreCertificate(sender, certificate, chain, error));
            }
            else
            {
                // When IgnoreSSLWarnings is off, neither client gets a custom validation callback.
                Service.ServerCertificateValidationCallback = IncidentService.ServerCertificateValidationCallback = null;
            }

            // Timestamps from later pulls are treated as local time.
            PullResultDateTimeKind = DateTimeKind.Local;
            // Runs before the probe below, which formats its test date through FormatQueryDate.
            AutoDetectDateFormat();
            // Never returns false in practice: IsConnectionHealthy returns true or throws
            // ConnectionException, so callers must handle the exception.
            return IsConnectionHealthy();
        }

        /// <summary>
        /// Probes the service with a list query that cannot match any record, because it requires
        /// the status to equal both Pending and Resolved at once. The empty-result fault "ERROR
        /// (302)" counts as healthy. Other faults become ConnectionException with distinct codes,
        /// so the caller learns whether SSL, timeout, credentials or the date format failed.
        /// </summary>
        public override bool IsConnectionHealthy()
        {
            Logger.LogDebug("Using client for standard web service.");
            try
            {
                Logger.LogDebug("Trying configured date format: " + Settings.QueryDateFormat);
                // Only the formatted text of this fixed past date matters. A format the service
                // rejects surfaces below as a date-format fault.
                var date = new DateTime(2000, 5, 21, 15, 0, 0, DateTimeKind.Utc);
                string formattedDate = FormatQueryDate(date);
                Logger.LogDebug("Trying formatted date " + formattedDate);
                Logger.LogDebug("Trying with Qualification:");
                Logger.LogDebug("'Reported Date' < \"" + formattedDate + "\" AND 'Status' = \""
                    + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"");
                // The rows returned are ignored; the probe only checks whether the call throws.
                Service.HelpDesk_QueryList_Service("'Reported Date' < \"" + formattedDate + "\" AND 'Status' = \""
                    + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"", "",
                    "0");
            }
            catch (WebException ew)
            {
                // Transport failures map as follows: TrustFailure and SecureChannelFailure give
                // code 18001, Timeout gives 18002 with ErrorTimeout, and any other WebException
                // gives 18000.
                if (ew.Status == WebExceptionStatus.TrustFailure || ew.Status == WebExceptionStatus.SecureChannelFailure)
                {
                    Logger.LogError("Failed to connect to web service. SSL error. " + ew.Message);
                    throw new ConnectionException("SSL Error.", ConnectionStatusCodes.ErrorConnection, 18001, "SERVICE_STATUS_ERROR_SSL");
                }
                else if (ew.Status == WebExceptionStatus.Timeout)
                {
                    Logger.LogError("Failed to connect to web service. Timeout.");
                    throw new ConnectionException("Connection Timeout.", ConnectionStatusCodes.ErrorTimeout, 18002, "SERVICE_STATUS_ERROR_TIMEOUT");
                }
                else
                {
                    Logger.LogError($"Failed to connect to web service : " + Settings.WebServiceUrl + ". " + ew.Message);
                    throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
                }
            }
            catch (Exception ex)  // ERROR (302) is OK here. Result with 0 elements is OK.
            {
                // Faults are classified by text in the exception message. "ERROR (302)" is treated
                // as the query having run with no rows, which proves the connection works.
                if (ex.Message.Contains("ERROR (302)"))
                {
                    return true;
                }
                else if (ex.Message.Contains("ARERR [623]"))
                {
                    Logger.LogError(("Connection to web service failed. Authentication failed."));
                    throw new ConnectionException("Authentication failed. ", ConnectionStatusCodes.ErrorConnection, 18010, "SERVICE_STATUS_ERROR_AUTHENTICATION");
                }
                else if (ex.Message.Contains("ERROR (8957)") || ex.Message.Contains("ERROR (313)"))
                {
                    Logger.LogError("Failed to connect to web service. Invalid date format. " + ex.ToString());
                    throw new ConnectionException("Failed to connect to web service. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
                }
                else
                {
                    Logger.LogError(("Connection to web service: " + Settings.WebServiceUrl + " failed. " + ex.Message));
                    throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
                }
            }

           // Reached when the query returns normally, with or without rows.
           return true;
        }

        /// <summary>
        /// Lists incidents filtered only by Reported Date and reduces each to its number and
        /// timestamp. The second condition applies only together with the first. For example,
        /// ("&gt;=", "D1") plus ("&lt;", "D2") gives ('Reported Date' &gt;= "D1" AND 'Reported
        /// Date' &lt; "D2"). A second condition alone is ignored, and the query runs unfiltered.
        /// Date strings are inserted as given, so they must already be in the service's date
        /// format.
        /// </summary>
        protected override List<BaseIncident> PullBaseIncidents(int nMaxRecords, string dateFilter1 = null, string dateOperator1 = null, string dateFilter2 = null, string dateOperator2 = null)
        {
            try
            {
                var qualification = "";
                if (!string.IsNullOrEmpty(dateFilter1) && !string.IsNullOrEmpty(dateOperator1))
                {
                    qualification = "'Reported Date' " + dateOperator1 + " \"" + dateFilter1 + "\"";
                    if (!string.IsNullOrEmpty(dateFilter2) && !string.IsNullOrEmpty(dateOperator2))
                    {
                        qualification = "(" + qualification + " AND 'Reported Date' " + dateOperator2 + " \"" + dateFilter2 + "\")";
                    }
                }

                // An empty qualification means the query runs without any filter, limited only by
                // nMaxRecords.
                if (string.IsNullOrEmpty(qualification))
                {
                    Logger.LogDebug(this, nameof(PullBaseIncidents), "", $"Polling {nMaxRecords} Incident(s) without any Qualification.");
                }
                else
                {
                    Logger.LogDebug(this, nameof(PullBaseIncidents), "", $"Polling {nMaxRecords} Incident(s) with Qualification: {qualification}");
                }

                var allIncidents = Service.HelpDesk_QueryList_Service(
                   qualification,
                   "",
                   nMaxRecords.ToString());

                // A null result stays null here, while the "ERROR (302)" case below returns an
                // empty list, so callers must handle both.
                return allIncidents != null ? allIncidents.Select(i => new BaseIncident { Id = i.Incident_Number, Timestamp = i.Reported_Date }).ToList() : null;
            }
            catch (Exception ex) // ERROR (302) is OK here. Result with 0 elements is OK.
            {
                // An empty match comes back as a fault and is turned into an empty list.
                // Date-format markers become ConnectionException 18020, and any other exception is
                // rethrown.
                if (ex.Message.Contains("ERROR (302)"))
                {
                    return new List<BaseIncident>();
                }
                else if (ex.Message.Contains("ERROR (8957)") || ex.Message.Contains("ERROR (313)"))
                {
                    throw new ConnectionException("Third party pulling failed. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
                }
                else
                {
                    // The bare rethrow keeps the original exception and stack trace for the
                    // caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Polls open incidents reported after newestReportedDate, queues one New item per
        /// incident, and registers each unseen one for later change tracking. The returned date is
        /// the latest Reported_Date seen, or the input when nothing newer arrived. The count is the
        /// raw result length. An "ERROR (302)" fault yields count 0 with the input date.
        /// </summary>
        public override PullResult PullNewIncidents(int nMaxRecords, DateTime newestReportedDate)
        {
            Dictionary<string, object> incidentDict = new Dictionary<string, object>();
            List<QueryItemEA> qil = new List<QueryItemEA>();
            var props = typeof(GetListOutputMapGetListValues).GetProperties();
            var strNewestReportedDate = FormatQueryDate(newestReportedDate);
            // The reset happens before querying, so an early return leaves PullModifiedIncidents
            // with an empty skip list instead of the previous batch.
            lastPolledEvents = new GetListOutputMapGetListValues[0];
            try
            {
                GetListOutputMapGetListValues[] result;
                try
                {
                    Logger.LogDebug("Polling max. " + nMaxRecords.ToString() + " new Incidents with Qualification: ");
                    Logger.LogDebug($"'Reported Date' > \"{strNewestReportedDate}\" AND 'Status' = \"" + StatusType.Assigned + $"\" OR 'Reported Date' > \"{strNewestReportedDate}\" AND 'Status' = \"" + EnumConverter.StatusTypeToString(StatusType.InProgress) + $"\" OR 'Reported Date' > \"{strNewestReportedDate}\" AND 'Status' = \"" + StatusType.Pending + $"\"");
                    // Three clauses are joined by OR, each pairing the date bound with one status:
                    // Assigned, In Progress (written through EnumConverter rather than the enum
                    // name) and Pending. Incidents in any other status are not picked up as new.
                    result = Service.HelpDesk_QueryList_Service(
                        $"'Reported Date' > \"{strNewestReportedDate}\" AND 'Status' = \"" + StatusType.Assigned + $"\" OR 'Reported Date' > \"{strNewestReportedDate}\" AND 'Status' = \"" + EnumConverter.StatusTypeToString(StatusType.InProgress) + $"\" OR 'Reported Date' > \"{strNewestReportedDate}\" AND 'Status' = \"" + StatusType.Pending + $"\"",
                                                       "0",
                                                       nMaxRecords.ToString() ?? "");
                }
                catch (InvalidOperationException ex)  // XML Problem (if WS was changed manually).
                {
                    // The original exception text is appended to the message, and the status code
                    // is 18042.
                    throw new ConnectionException("Polling failed due to a XML mismatch. That's most " +
                        "likely caused by a modified Remedy web service. As a result the configured " +
                        "Client cannot be used for this web service." + Environment.NewLine + ex.ToString(), ConnectionStatusCodes.ErrorConnection,
                        18042, "SERVICE_STATUS_ERROR_INVALID_RESPONSE");
                }
                catch (Exception ex)  // ERROR (302) is OK here. Result with 0 elements is OK.
                {
                    // Only the empty-result fault ends the poll quietly here. Anything else is
                    // logged and rethrown to the outer handler, which maps it to a
                    // ConnectionException.
                    if (!ex.Message.Contains("ERROR (302)"))
                    {
                        Logger.LogDebug("QueryList failed" + ex.ToString());
                        throw;
                    }
                    // lastPolledEvents remains the empty array set above, so no incident is
                    // skipped by the next modified poll.
                    return new PullResult(newestReportedDate, 0);
                }

                // A null result counts as nothing polled and leaves lastPolledEvents empty.
                if (result == null)
                {
                    Logger.LogError("Failed to pull Incidents. Result is null.");
                    return new PullResult(newestReportedDate, 0);
                }

                // Each row is handled inside its own try blocks, so one bad record is logged and
                // the rest of the batch is still queued.
                foreach (GetListOutputMapGetListValues incident in result)
                {
                    // Null rows are skipped but still counted in the returned length.
                    if (incident == null)
                    {
                        Logger.LogDebug("Incident is null. Skipping..");
                        continue;
                    }

                    try
                    {
                        // Tracks the maximum. With input T0 and rows at T2 then T1 (T0 < T1 < T2),
                        // the result date is T2 whatever the row order.
                        if (incident.Reported_Date > newestReportedDate)
                            newestReportedDate = incident.Reported_Date;

                        // A fresh dictionary of the incident's non-null properties, keyed by
                        // property name.
                        incidentDict = GetIncidentPropertiesAsDict(incident);
                        try
                        {
                            // New items carry the same six change flags that
                            // CheckIncidentForUpdate adds for modified ones, all false, giving New
                            // and Modified items the same set of keys.
                            incidentDict.Add("SupportGroupChanged", false);
                            incidentDict.Add("Impact_Changed", false);
                            incidentDict.Add("Service_Type_Changed", false);
                            incidentDict.Add("Status_Changed", false);
                            incidentDict.Add("Urgency_Changed", false);
                            incidentDict.Add("Priority_Changed", false);
                            // The item is queued before registration is tried, so a registration
                            // failure below still leaves it in the batch. DictParams gets a copy
                            // because incidentDict is cleared after this row is handled.
                            qil.Add(new QueryItemEA()
                            {
                                EventId = incident.Incident_Number,
                                EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                                ChangeType = AlertChangeType.New,
                                DictParams = new Dictionary<string, object>(incidentDict),
                            });

                            try
                            {
                                // Registers only incidents not yet tracked for this sub-service.
                                // It stores impact, priority, service type, status, group and
                                // urgency as strings, which PullModifiedIncidents later compares
                                // to detect changes.
                                if (!(EventDataManager.IsEventRegistered(incident.Incident_Number, strSubServiceName)))
                                {
                                    EventDataManager.RegisterNewEvent(new Events.TrackedEvent
                                    {
                                        ServiceName = strSubServiceName,
                                        IncidentID = incident.Incident_Number,
                                        Impact = incident.Impact?.ToString(),
                                        Priority = incident.Priority?.ToString(),
                                        ServiceType = incident.Service_Type.ToString(),
                                        Status = incident.Status.ToString(),
                                        SupportGroup = incident.Assigned_Group,
                                        Urgency = incident.Urgency?.ToString(),
                                        InsertTimestamp = DateTime.UtcNow,
                                    });
                                }
                            }
                            catch (Exception epee)
                            {
                                // Registration errors are only logged; the incident is still
                                // reported as new.
                                Logger.LogError($"Failed to track the incident with the ID {incident.Incident_Number} in the EA Database. " + epee.ToString());
                            }
                        }
                        catch (Exception eptm)
                        {
                            Logger.LogError("Failed to add a new Incident. " + eptm.ToString());
                        }

                        // Without the copy made above, this Clear would also empty the parameters
                        // of the item just queued.
                        incidentDict.Clear();
                    }
                    catch (Exception e)
                    {
                        Logger.LogError("Failed to add a new Incident. " + e.ToString());
                    }
                }

                // Stored only after the whole batch has been processed, so PullModifiedIncidents
                // skips exactly the incidents seen in this poll.
                lastPolledEvents = result;
                // Raised even when qil is empty.
                OnEventsReceived(qil);
                return new PullResult(newestReportedDate, result.Length);
            }
            catch (Exception ex)
            {
                // Also receives the exceptions rethrown by the inner handler above.
                if (ex.Message.Contains("ERROR (302)"))
                {
                    return new PullResult(newestReportedDate, 0);
                }
                else if (ex.Message.Contains("ERROR (8957)"))
                {
                    Logger.LogError("Failed to pull incidents. " + ex.ToString());
                    throw new ConnectionException("Third party pulling failed. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
                }
                else
                {
                    Logger.LogError("Failed to pull incidents. " + ex.ToString());
                    throw new ConnectionException("Third party pulling failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
                }
            }
        }

        /// <summary>
        /// Compares incidents modified after newestModifyDate with this sub-service's tracked
        /// records and queues Closed or Modified items. The input date is returned unchanged on
        /// every path, and the count is the number of queued items. Exceptions raised inside are
        /// logged and end the call with count 0.
        /// </summary>
        public override PullResult PullModifiedIncidents(int nMaxRecords, DateTime? newestModifyDate)
        {
            List<QueryItemEA> qil = new List<QueryItemEA>();
            GetListOutputMapGetListValues[] result = new GetListOutputMapGetListValues[0];
            List<Events.TrackedEvent> registeredEvents = new List<Events.TrackedEvent>();

            // Guards against calls made before Connect has created the client.
            if (Service == null)
            {
                Logger.LogError("Failed to pull modified Incidents. Service-Client is null.");
                return new PullResult(newestModifyDate, 0);
            }

            try
            {
                try
                {
                    // The tracked list is loaded before querying, so a database failure ends the
                    // poll without contacting the service.
                    registeredEvents = EventDataManager.GetRegisteredEvents(strSubServiceName);
                }
                catch (Exception e)
                {
                    Logger.LogError("Failed to retrieve modified Incidents from EA DB. " + e.ToString());
                    return new PullResult(newestModifyDate, 0);
                }

                try
                {
                    // Without a date no lower bound can be built, so the poll is skipped.
                    if (newestModifyDate == null)
                    {
                        Logger.LogError("Failed to process modified Incidents. ModifyDate is null.");
                        return new PullResult(newestModifyDate, 0);
                    }

                    var strnewestReportedDate = FormatQueryDate(newestModifyDate.Value);
                    // Filters on Last Modified Date rather than Reported Date, so incidents
                    // changed after the bound are found here whenever they were reported.
                    result = Service.HelpDesk_QueryList_Service(
                        "'Last Modified Date' > \"" + strnewestReportedDate + "\"",
                        "",
                        nMaxRecords.ToString() ?? "");

                    if (result == null)
                    {
                        Logger.LogError("Failed to retrieve modified Incidents from Remedy. Results are null. ");
                        return new PullResult(newestModifyDate, 0);
                    }
                }
                catch (InvalidOperationException ex)  // XML Problem (if WS was changed manually).
                {
                    throw new ConnectionException("Polling failed due to a XML mismatch. That's most likely caused by a modified Remedy " +
                        "web service. As a result the configured Client cannot be used for this web service." + Environment.NewLine + ex.ToString(),
                        ConnectionStatusCodes.ErrorConnection, 18042, "SERVICE_STATUS_ERROR_INVALID_RESPONSE");
                }
                catch (Exception ex)  // ERROR (302) is OK here. Result with 0 elements is OK.
                {
                    // "ERROR (302)" means nothing was modified after the bound. All three branches
                    // return count 0 without throwing.
                    if (ex.Message.Contains("ERROR (302)"))
                    {
                        return new PullResult(newestModifyDate, 0);
                    }
                    else if (ex.Message.Contains("ERROR (8957)"))
                    {
                        Logger.LogError("Failed to pull incidents. Invalid date format: " + newestModifyDate.ToString() + ". " + ex.ToString());
                        return new PullResult(newestModifyDate, 0);
                    }
                    else
                    {
                        Logger.LogError("Failed to pull incidents. " + ex.ToString());
                        return new PullResult(newestModifyDate, 0);
                    }
                }

                try
                {
                    foreach (GetListOutputMapGetListValues pe in result)
                    {
                        try
                        {
                            if (pe == null)
                            {
                                Logger.LogError("Failed to handle a retrieved mod. incident because it is null.");
                                continue;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogError("Failed to handle a retrieved modified incident." + e.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError("Error while iterating through the polled incidents. " + e.ToString());
                    return new PullResult(newestModifyDate, 0);
                }

                try
                {
                    // The loop runs over the tracked list, not over the result, so modified
                    // incidents that were never registered are ignored.
                    foreach (var trackedEvent in registeredEvents)
                    {
                        if (trackedEvent is null)
                        {
                            Logger.LogError("Failed to handle a tracked incident because it is null.");
                            continue;
                        }

                        try
                        {
                            // Skips incidents reported as new by the latest PullNewIncidents, so a
                            // fresh incident is not also sent as modified in the same cycle.
                            // PullNewIncidents must have run first: while lastPolledEvents is
                            // still null, this lookup throws and each tracked event is logged and
                            // skipped.
                            if (!(lastPolledEvents.FirstOrDefault(inc => inc.Incident_Number == trackedEvent.IncidentID) is null))
                                continue;
                            // Tracked incidents missing from the modified set have not changed
                            // since the bound and are left alone.
                            GetListOutputMapGetListValues incident = result.FirstOrDefault(r => r.Incident_Number == trackedEvent.IncidentID);
                            if (incident is null)
                                continue;

                            // Built from the freshly polled row, so queued items carry the current
                            // values.
                            Dictionary<string, object> incidentDict = GetIncidentPropertiesAsDict(incident);
                            // Runs for every match, so Closed items also carry the six change
                            // flags.
                            bool hasChanges = CheckIncidentForUpdate(incident, trackedEvent, incidentDict);
                            // Closure is detected by comparing the status enum name with the
                            // configured mapping, ordinally and case-sensitively. A status named
                            // "Resolved" matches only a mapping written exactly "Resolved".
                            if (incident.Status.ToString() == Settings.MapEAClosedToIncidentStatus)
                            {
                                qil.Add(new QueryItemEA()
                                {
                                    EventId = trackedEvent.IncidentID,
                                    ChangeType = AlertChangeType.Closed,
                                    EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                                    DictParams = incidentDict
                                });
                                // Closed incidents stop being tracked, so later polls no longer
                                // report them.
                                EventDataManager.RemoveRegisteredEvent(trackedEvent.IncidentID, strSubServiceName);
                            }
                            else if (hasChanges || !Settings.ConditionalUpdateEventsEnabled)
                            {
                                qil.Add(new QueryItemEA()
                                {
                                    EventId = trackedEvent.IncidentID,
                                    EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                                    ChangeType = AlertChangeType.Modified,
                                    DictParams = incidentDict,
                                });
                                // Refreshes the stored snapshot, so the next poll compares against
                                // the values just reported.
                                var updatedEvent = Extensions.TrackedEvent.FromExternalIncident(incident, strSubServiceName);
                                EventDataManager.UpdateRegisteredIncident(updatedEvent);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogError("Failed process modified incidents. " + e.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError("Error while iterating through the tracked incidents. " + e.ToString());
                    return new PullResult(newestModifyDate, 0);
                }

                // Raised even when qil is empty; the returned count equals the number of items
                // raised.
                OnEventsReceived(qil);
                return new PullResult(newestModifyDate, qil.Count);
            }
            catch (Exception e)
            {
                Logger.LogError("Failed process modified incidents. " + e.ToString());
                return new PullResult(newestModifyDate, 0);
            }
        }

        /// <summary>
        /// Writes an alert change from the kernel message back to the incident and returns the same
        /// message on every path, whether the update succeeded, was skipped or failed. Only a
        /// TicketStatusUpdate with status "accepted" or "closed", or a TicketAnnotation with
        /// non-empty text, reaches the service.
        /// </summary>
        public override async Task<CXMLMessage> UpdateAlert(CXMLMessage kernelMessage)
        {
            try
            {
                XmlEventParameterCollection xmlParamsEventParams = kernelMessage.GetEventParameters2();
                XmlEventParameterCollection xmlParamsMetaItems = kernelMessage.GetMetaItems2();
                string serviceAddressTo = kernelMessage.GetServiceAddressTo().ToString();
                // Ticket fields come from the meta items; the incident number and group come from
                // the event parameters.
                string ticketId = xmlParamsMetaItems.GetParamValue("EATicketID");
                string incidentNumber = xmlParamsEventParams.GetParamValue("Incident_Number");
                string supportGroup = xmlParamsEventParams.GetParamValue("Assigned_Group");
                string resolutionText = xmlParamsMetaItems.GetParamValue("EAResolutionText");
                string resolvedBy = xmlParamsMetaItems.GetParamValue("EAResolvedBy");
                string ticketStatus = xmlParamsMetaItems.GetParamValue("EATicketStatus");
                string notificationType = xmlParamsMetaItems.GetParamValue("EANotificationType");
                string annotationText = xmlParamsMetaItems.GetParamValue("EAAnnotationText");
                string annotationUser = xmlParamsMetaItems.GetParamValue("EAAnnotationUser");

                // When the resolver equals the message's target service address, the change is
                // only logged and nothing is written to the incident.
                if (string.Equals(serviceAddressTo, resolvedBy, StringComparison.OrdinalIgnoreCase))
                {
                    Logger.LogDebug($"Alert with ID {ticketId} was closed externally.");
                    return kernelMessage;
                }

                //--Inform Remedy that the Alert was closed in case this Alert is handled.
                if (notificationType == "TicketStatusUpdate")
                {
                    // Status updates without a resolver are dropped.
                    if (string.IsNullOrEmpty(resolvedBy))
                    {
                        return kernelMessage;
                    }

                    var Acknowledger = resolvedBy;
                    switch (ticketStatus)
                    {
                        // Ticket statuses are compared exactly, so other spellings or casings fall
                        // through to default.
                        case "accepted":
                            try
                            {
                                // "accepted" maps to the configured acknowledged status. Errors
                                // are logged so the message is still returned.
                                await ChangeIncidentStatus(incidentNumber,
                                    "acknowledged",
                                    Settings.MapIncidentStatusEAAcknowledged,
                                    resolvedBy,
                                    Acknowledger,
                                    resolutionText);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError($"Failed to either set incident with ID {incidentNumber} in the remedy system" +
                                    $" to in progress or to add workinfo to that incident. " + ex.ToString());
                            }

                            break;
                        case "closed":
                            try
                            {
                                // Tracking is removed before the status call, so the incident
                                // stays untracked even if closing fails.
                                EventDataManager.RemoveRegisteredEvent(incidentNumber, strSubServiceName);
                                await ChangeIncidentStatus(incidentNumber,
                                    "closed",
                                    Settings.MapIncidentStatusEAResolved,
                                    resolvedBy,
                                    Acknowledger,
                                    resolutionText);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError($"Failed to close incident with ID {incidentNumber} in the remedy system. " + ex.ToString());
                            }

                            break;
                        default:
                            // Other ticket statuses leave the incident unchanged.
                            return kernelMessage;
                    }
                }
                else if (notificationType == "TicketAnnotation")
                {
                    if (!string.IsNullOrEmpty(annotationText))
                    {
                        if (string.IsNullOrEmpty(annotationUser))
                        {
                            annotationUser = "User";
                        }
                        // The synchronous SOAP call runs on the thread pool so it can be awaited.
                        // It adds an internal, general-information work-info entry with the
                        // annotation text.
                        await Task.Run(() =>
                        {
                            IncidentService.Add_WorkInfo(
                               Actioncodes.ADD_WORKINFO.ToString(),
                               ref incidentNumber,
                               annotationText,
                               IncidentServiceInterface.Work_Info_TypeType.GeneralInformation,
                               IncidentServiceInterface.Work_Info_SourceType.Other,
                               null,
                               IncidentServiceInterface.Work_Info_ViewAccessType.Internal,
                               null, null, 0, null);
                        });
                        Logger.LogInfo($"Added annotation from mobile app to incident {incidentNumber}");
                    }
                    else
                    {
                        Logger.LogError($"Failed to add annotation from mobile app to incident {incidentNumber}. Annotation is empty.");
                    }
                }

                return kernelMessage;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to handle alert status change. " + ex.ToString());
                return kernelMessage;
            }
        }

        /// <summary>
        /// Sets an incident to the status named by strNewIncidentStatus. It reads the whole
        /// incident, sends one or two modify calls built from the values just read, optionally adds
        /// the acknowledgement comment, then reads the incident again and logs if the status did
        /// not change. Every failure is logged inside, so the awaiting caller always completes
        /// normally.
        /// </summary>
        private async Task ChangeIncidentStatus(string strIncident_Number, string strNewEAAlertStatus, string strNewIncidentStatus,
            string strResolvedBy, string strFullName, string strResolutionText)
        {
            // These locals are filled by the out arguments of HelpDesk_Query_Service and passed
            // back to the modify calls, so fields the code does not set are sent back as read.
            Contact_SensitivityType? Contact_Sensitivity;
            PriorityType? Priority;
            int? Priority_Weight;
            bool Status_ReasonSpecified;
            VIPType? VIP;
            string Assigned_Group_Shift_Name = "";
            string Assigned_Support_Company = "";
            string Assigned_Support_Organization = "";
            string Assignee = "";
            string Categorization_Tier_1 = "";
            string Categorization_Tier_2 = "";
            string Categorization_Tier_3 = "";
            string City = "";
            string Closure_Manufacturer = "";
            string Closure_Product_Category_Tier1 = "";
            string Closure_Product_Category_Tier2 = "";
            string Closure_Product_Category_Tier3 = "";
            string Closure_Product_Model_Version = "";
            string Product_Name = "";
            string Company = "";
            string Contact_Company = "";
            string Country = "";
            string Department = "";
            string Summary = "";
            string Notes = "";
            string First_Name = "";
            string Last_Name = "";
            string Manufacturer = "";
            string Middle_Initial = "";
            string Organization = "";
            string Phone_Number = "";
            string Product_Categorization_Tier_1 = "";
            string Product_Categorization_Tier_2 = "";
            string Product_Categorization_Tier_3 = "";
            string Product_Model_Version = "";
            string Region = "";
            string Resolution = "";
            string Resolution_Category = "";
            string Resolution_Category_Tier_2 = "";
            string Resolution_Category_Tier_3 = "";
            string Site = "";
            string Site_Group = "";
            string ServiceCI = "";
            string ServiceCI_ReconID = "";
            string HPD_CI = "";
            string HPD_CI_ReconID = "";
            string HPD_CI_FormName = "";
            string z1D_CI_FormName = "";
            string Closure_Product_Name = "";

            // The query below assigns every out argument, so these initial values are replaced
            // before any modify call uses them.
            Status_ReasonType? Status_Reason = Status_ReasonType.NoFurtherActionRequired;
            Standard_IncidentInterface.Reported_SourceType? Reported_Source = Standard_IncidentInterface.Reported_SourceType.Other;
            Standard_IncidentInterface.ImpactType? Impact = Standard_IncidentInterface.ImpactType.Item3ModerateLimited;
            Service_TypeType? Service_Type = Standard_IncidentInterface.Service_TypeType.UserServiceRequest;
            StatusType Status = StatusType.New;
            Standard_IncidentInterface.UrgencyType? Urgency = Standard_IncidentInterface.UrgencyType.Item3Medium;

            // Captured before the default text is filled in below, so the acknowledgement comment
            // is sent only when the caller supplied a resolution text.
            string strAckComment = strResolutionText;
            var strWorkInfoSummary = "The incident was " + strNewEAAlertStatus + " in EA.";

            // fix strNewIncidentStatus, there seems to be a bug in the remedy web service, which does not want type InProgress but wants In Progress=with spaces
            strNewIncidentStatus = strNewIncidentStatus.Replace(" ", string.Empty);

            if (string.IsNullOrEmpty(strResolutionText))
            {
                // For example, a call from the "closed" branch with no text gets "The incident was
                // closed in EA.".
                strResolutionText = $"The incident was {strNewEAAlertStatus} in EA.";
            }

            // For example, a mapping "In Progress" becomes "InProgress" above and parses here to
            // StatusType.InProgress. The final check also compares the status against this
            // space-free text.
            StatusType? newIncidentStatus = EnumConverter.StringToStatusType(strNewIncidentStatus);

            try
            {
                // The lambda writes the captured locals through out, so after the await they hold
                // the incident's current values.
                await Task.Run(() =>
                    Service.HelpDesk_Query_Service(strIncident_Number,
                    out Assigned_Group_Shift_Name,
                    out Assigned_Support_Company,
                    out Assigned_Support_Organization,
                    out Assignee,
                    out Categorization_Tier_1,
                    out Categorization_Tier_2,
                    out Categorization_Tier_3,
                    out City,
                    out Closure_Manufacturer,
                    out Closure_Product_Category_Tier1,
                    out Closure_Product_Category_Tier2,
                    out Closure_Product_Category_Tier3,
                    out Closure_Product_Model_Version,
                    out Closure_Product_Name,
                    out Company,
                    out Contact_Company,
                    out Contact_Sensitivity,
                    out Country,
                    out Department,
                    out Summary,
                    out Notes,
                    out First_Name,
                    out Impact,
                    out Last_Name,
                    out Manufacturer,
                    out Middle_Initial,
                    out Organization,
                    out Phone_Number,
                    out Priority,
                    out Priority_Weight,
                    out Product_Categorization_Tier_1,
                    out Product_Categorization_Tier_2,
                    out Product_Categorization_Tier_3,
                    out Product_Model_Version,
                    out Product_Name,
                    out Region,
                    out Reported_Source,
                    out Resolution,
                    out Resolution_Category,
                    out Resolution_Category_Tier_2,
                    out Resolution_Category_Tier_3,
                    out Service_Type,
                    out Site,
                    out Site_Group,
                    out Status,
                    out Status_Reason,
                    out Status_ReasonSpecified,
                    out Urgency,
                    out VIP,
                    out ServiceCI,
                    out ServiceCI_ReconID,
                    out HPD_CI,
                    out HPD_CI_ReconID,
                    out HPD_CI_FormName,
                    out z1D_CI_FormName)
                );

                // Unassigned incidents are not modified; the method logs and returns without any
                // modify call.
                if (string.IsNullOrEmpty(Assignee))
                {
                    Logger.LogError("Modifying an Incident that has no Assignee is not supported without the Evtaria Remedy extension.");
                    return;
                }

                // find out how to respond to the incoming eventstatus and the standard set of incident Statusses
                // send a "HelpDesk_Modify_service" with the new status (translated to remedy logic)
                switch (newIncidentStatus)
                {
                    case StatusType.InProgress:
                        {
                            // A single SETINPROGRESS call. It sends the current status back with
                            // reason ClientActionRequired and uses the work-info summary for both
                            // texts. Unlike the other branches, it passes an empty byte array and
                            // true as its last arguments.
                            await Task.Run(() =>
                                Service.HelpDesk_Modify_Service(
                                    Categorization_Tier_1,
                                    Categorization_Tier_2,
                                    Categorization_Tier_3,
                                    Closure_Manufacturer,
                                    Closure_Product_Category_Tier1,
                                    Closure_Product_Category_Tier2,
                                    Closure_Product_Category_Tier3,
                                    Closure_Product_Model_Version,
                                    Closure_Product_Name,
                                    Company,
                                    Summary,
                                    Notes,
                                    Impact.Value,
                                    Manufacturer,
                                    Product_Categorization_Tier_1,
                                    Product_Categorization_Tier_2,
                                    Product_Categorization_Tier_3,
                                    Product_Model_Version,
                                    Product_Name,
                                    Standard_IncidentInterface.Reported_SourceType.Other, // Must always be Other.
                                    Resolution,
                                    Resolution_Category,
                                    Resolution_Category_Tier_2,
                                    Resolution_Category_Tier_3,
                                    Resolution,
                                    Service_Type.Value,
                                    Status,
                                    Urgency.Value,
                                    Actioncodes.SETINPROGRESS.ToString(),
                                    strWorkInfoSummary,
                                    strWorkInfoSummary,
                                    Standard_IncidentInterface.Work_Info_TypeType.GeneralInformation,
                                    DateTime.Now,
                                    Standard_IncidentInterface.Work_Info_SourceType.Other,
                                    VIPType.No,
                                    Work_Info_View_AccessType.Internal,
                                    strIncident_Number,
                                    Status_ReasonType.ClientActionRequired,
                                    ServiceCI,
                                    ServiceCI_ReconID,
                                    HPD_CI,
                                    HPD_CI_ReconID,
                                    HPD_CI_FormName,
                                    z1D_CI_FormName,
                                    "",
                                    new byte[0],
                                    0,
                                    true)
                            );
                            break;
                        }
                    case StatusType.Pending:
                        {
                            // Pending is reached through In Progress. An incident not already In
                            // Progress first gets a SETINPROGRESS call, then SETPENDING. For
                            // example, a current status of Assigned gives two calls, while
                            // InProgress gives one.
                            if (Status != StatusType.InProgress)
                            {
                                await Task.Run(() => { Service.HelpDesk_Modify_Service(
                                    Categorization_Tier_1,
                                    Categorization_Tier_2,
                                    Categorization_Tier_3,
                                    Closure_Manufacturer,
                                    Closure_Product_Category_Tier1,
                                    Closure_Product_Category_Tier2,
                                    Closure_Product_Category_Tier3,
                                    Closure_Product_Model_Version,
                                    Closure_Product_Name,
                                    Company,
                                    Summary,
                                    Notes,
                                    Impact.Value,
                                    Manufacturer,
                                    Product_Categorization_Tier_1,
                                    Product_Categorization_Tier_2,
                                    Product_Categorization_Tier_3,
                                    Product_Model_Version,
                                    Product_Name,
                                    Reported_Source.Value,
                                    Resolution,
                                    Resolution_Category, Resolution_Category_Tier_2,
                                    Resolution_Category_Tier_3,
                                    Resolution,
                                    Service_Type.Value,
                                    Status, Urgency.Value,
                                    Actioncodes.SETINPROGRESS.ToString(),
                                    strWorkInfoSummary,
                                    strWorkInfoSummary,
                                    Standard_IncidentInterface.Work_Info_TypeType.GeneralInformation,
                                    DateTime.Now,
                                    Standard_IncidentInterface.Work_Info_SourceType.Other,
                                    VIPType.No,
                                    Work_Info_View_AccessType.Internal,
                                    strIncident_Number,
                                    Status_ReasonType.ClientActionRequired,
                                    ServiceCI,
                                    ServiceCI_ReconID,
                                    HPD_CI,
                                    HPD_CI_ReconID,
                                    HPD_CI_FormName,
                                    z1D_CI_FormName,
                                    "",
                                    null,
                                    0,
                                    false);
                                });
                            }

                            // The status argument is still the value read before the first call;
                            // the SETPENDING action carries the change.
                            await Task.Run(() =>
                                Service.HelpDesk_Modify_Service(
                                    Categorization_Tier_1,
                                    Categorization_Tier_2,
                                    Categorization_Tier_3,
                                    Closure_Manufacturer,
                                    Closure_Product_Category_Tier1,
                                    Closure_Product_Category_Tier2,
                                    Closure_Product_Category_Tier3,
                                    Closure_Product_Model_Version,
                                    Closure_Product_Name,
                                    Company,
                                    Summary,
                                    Notes,
                                    Impact.Value,
                                    Manufacturer,
                                    Product_Categorization_Tier_1,
                                    Product_Categorization_Tier_2,
                                    Product_Categorization_Tier_3,
                                    Product_Model_Version,
                                    Product_Name,
                                    Reported_Source.Value,
                                    Resolution,
                                    Resolution_Category, Resolution_Category_Tier_2,
                                    Resolution_Category_Tier_3,
                                    Resolution,
                                    Service_Type.Value,
                                    Status, Urgency.Value,
                                    Actioncodes.SETPENDING.ToString(),
                                    strWorkInfoSummary,
                                    strWorkInfoSummary,
                                    Standard_IncidentInterface.Work_Info_TypeType.GeneralInformation,
                                    DateTime.Now,
                                    Standard_IncidentInterface.Work_Info_SourceType.Other,
                                    VIPType.No,
                                    Work_Info_View_AccessType.Internal,
                                    strIncident_Number,
                                    Status_ReasonType.ClientActionRequired,
                                    ServiceCI,
                                    ServiceCI_ReconID,
                                    HPD_CI,
                                    HPD_CI_ReconID,
                                    HPD_CI_FormName,
                                    z1D_CI_FormName,
                                    "",
                                    null,
                                    0,
                                    false)
                            );
                            break;
                        }
                    case StatusType.Resolved:
                        {
                            // Resolved is reached through In Progress unless the incident is
                            // already In Progress or Pending. For example, Assigned gives two
                            // calls, while Pending gives one.
                            if (Status != StatusType.InProgress && Status != StatusType.Pending)
                            {
                                await Task.Run(() => Service.HelpDesk_Modify_Service(
                                    Categorization_Tier_1,
                                    Categorization_Tier_2,
                                    Categorization_Tier_3,
                                    Closure_Manufacturer,
                                    Closure_Product_Category_Tier1,
                                    Closure_Product_Category_Tier2,
                                    Closure_Product_Category_Tier3,
                                    Closure_Product_Model_Version,
                                    Closure_Product_Name,
                                    Company,
                                    Summary,
                                    Notes,
                                    Impact.Value,
                                    Manufacturer,
                                    Product_Categorization_Tier_1,
                                    Product_Categorization_Tier_2,
                                    Product_Categorization_Tier_3,
                                    Product_Model_Version,
                                    Product_Name,
                                    Reported_Source.Value,
                                    Resolution,
                                    Resolution_Category,
                                    Resolution_Category_Tier_2,
                                    Resolution_Category_Tier_3,
                                    Resolution,
                                    Service_Type.Value,
                                    Status,
                                    Urgency.Value,
                                    Actioncodes.SETINPROGRESS.ToString(),
                                    strWorkInfoSummary,
                                    strWorkInfoSummary,
                                    Standard_IncidentInterface.Work_Info_TypeType.GeneralInformation,
                                    DateTime.Now,
                                    Standard_IncidentInterface.Work_Info_SourceType.Other,
                                    VIPType.No,
                                    Work_Info_View_AccessType.Internal,
                                    strIncident_Number,
                                    Status_ReasonType.ClientActionRequired,
                                    ServiceCI,
                                    ServiceCI_ReconID,
                                    HPD_CI,
                                    HPD_CI_ReconID,
                                    HPD_CI_FormName,
                                    z1D_CI_FormName,
                                    "",
                                    null,
                                    0,
                                    false)
                                );
                            }

                            // The resolving call writes the resolution text into the resolution
                            // field and both work-info texts. It sends status Resolved with reason
                            // NoFurtherActionRequired and passes an empty string where the other
                            // calls repeat the resolution.
                            await Task.Run(() => Service.HelpDesk_Modify_Service(
                                Categorization_Tier_1,
                                Categorization_Tier_2,
                                Categorization_Tier_3,
                                Closure_Manufacturer,
                                Closure_Product_Category_Tier1,
                                Closure_Product_Category_Tier2,
                                Closure_Product_Category_Tier3,
                                Closure_Product_Model_Version,
                                Closure_Product_Name,
                                Company,
                                Summary,
                                Notes,
                                Impact.Value,
                                Manufacturer,
                                Product_Categorization_Tier_1,
                                Product_Categorization_Tier_2,
                                Product_Categorization_Tier_3,
                                Product_Model_Version,
                                Product_Name,
                                Reported_Source.Value,
                                strResolutionText,
                                Resolution_Category,
                                Resolution_Category_Tier_2,
                                Resolution_Category_Tier_3,
                                "",
                                Service_Type.Value,
                                StatusType.Resolved,
                                Urgency.Value,
                                Actioncodes.SETRESOLVED.ToString(),
                                strResolutionText,
                                strResolutionText,
                                Standard_IncidentInterface.Work_Info_TypeType.GeneralInformation,
                                DateTime.Now,
                                Standard_IncidentInterface.Work_Info_SourceType.Other,
                                VIPType.No,
                                Work_Info_View_AccessType.Internal,
                                strIncident_Number,
                                Status_ReasonType.NoFurtherActionRequired,
                                ServiceCI,
                                ServiceCI_ReconID,
                                HPD_CI,
                                HPD_CI_ReconID,
                                HPD_CI_FormName,
                                z1D_CI_FormName,
                                "",
                                null,
                                0,
                                false)
                            );
                        }
                        break;
                    default:
                        // An empty mapping, after spaces are removed, only adds a comment through
                        // the ADDCOMMENT action. It then returns, skipping the acknowledgement
                        // comment and the final check.
                        if (strNewIncidentStatus == String.Empty)
                        {
                            await Task.Run(() => Service.HelpDesk_Modify_Service(
                                    Categorization_Tier_1,
                                    Categorization_Tier_2,
                                    Categorization_Tier_3,
                                    Closure_Manufacturer,
                                    Closure_Product_Category_Tier1,
                                    Closure_Product_Category_Tier2,
                                    Closure_Product_Category_Tier3,
                                    Closure_Product_Model_Version,
                                    Closure_Product_Name,
                                    Company,
                                    Summary,
                                    Notes,
                                    Impact.Value,
                                    Manufacturer,
                                    Product_Categorization_Tier_1,
                                    Product_Categorization_Tier_2,
                                    Product_Categorization_Tier_3,
                                    Product_Model_Version,
                                    Product_Name,
                                    Reported_Source.Value,
                                    Resolution,
                                    Resolution_Category,
                                    Resolution_Category_Tier_2,
                                    Resolution_Category_Tier_3,
                                    Resolution,
                                    Service_Type.Value,
                                    Status,
                                    Urgency.Value,
                                    Actioncodes.ADDCOMMENT.ToString(),
                                    "Changed to in progress",
                                    "TestNote",
                                    Standard_IncidentInterface.Work_Info_TypeType.GeneralInformation,
                                    DateTime.Now,
                                    Standard_IncidentInterface.Work_Info_SourceType.Other,
                                    VIPType.No,
                                    Work_Info_View_AccessType.Internal,
                                    strIncident_Number,
                                    Status_ReasonType.ClientActionRequired,
                                    ServiceCI,
                                    ServiceCI_ReconID,
                                    HPD_CI,
                                    HPD_CI_ReconID,
                                    HPD_CI_FormName,
                                    z1D_CI_FormName,
                                    "",
                                    null,
                                    0,
                                    false)
                                );

                            return;
                        }

                        // Any other target ends here with a log entry naming the alert status
                        // whose mapping to check. This includes statuses that parse but have no
                        // branch, and a null parse result.
                        Logger.LogError(
                            "Tried to update BMC Remedy incident status to the unsupported status '" +
                            strNewIncidentStatus +
                            "' . Check your mapping of " +
                            strNewEAAlertStatus + " alerts in the connector configuration");
                        return;
                }

                // Send AckComment
                if (!string.IsNullOrEmpty(strAckComment) && strNewEAAlertStatus == "acknowledged")
                {
                    await Task.Run(() => {
                        IncidentService.Add_WorkInfo(
                                Actioncodes.ADD_WORKINFO.ToString(),
                                ref strIncident_Number,
                                strAckComment,
                                IncidentServiceInterface.Work_Info_TypeType.GeneralInformation,
                                IncidentServiceInterface.Work_Info_SourceType.Other,
                                null,
                                IncidentServiceInterface.Work_Info_ViewAccessType.Internal,
                                null, null, 0, null);
                    });
                }

                // The second read fetches the status after the modify calls, for the check below.
                await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number,
                    out Assigned_Group_Shift_Name,
                    out Assigned_Support_Company,
                    out Assigned_Support_Organization,
                    out Assignee,
                    out Categorization_Tier_1,
                    out Categorization_Tier_2,
                    out Categorization_Tier_3,
                    out City,
                    out Closure_Manufacturer,
                    out Closure_Product_Category_Tier1,
                    out Closure_Product_Category_Tier2,
                    out Closure_Product_Category_Tier3,
                    out Closure_Product_Model_Version,
                    out Closure_Product_Name,
                    out Company,
                    out Contact_Company,
                    out Contact_Sensitivity,
                    out Country,
                    out Department,
                    out Summary,
                    out Notes,
                    out First_Name,
                    out Impact,
                    out Last_Name,
                    out Manufacturer,
                    out Middle_Initial,
                    out Organization,
                    out Phone_Number,
                    out Priority,
                    out Priority_Weight,
                    out Product_Categorization_Tier_1,
                    out Product_Categorization_Tier_2,
                    out Product_Categorization_Tier_3,
                    out Product_Model_Version,
                    out Product_Name,
                    out Region,
                    out Reported_Source,
                    out Resolution,
                    out Resolution_Category,
                    out Resolution_Category_Tier_2,
                    out Resolution_Category_Tier_3,
                    out Service_Type,
                    out Site,
                    out Site_Group,
                    out Status,
                    out Status_Reason,
                    out Status_ReasonSpecified,
                    out Urgency,
                    out VIP,
                    out ServiceCI,
                    out ServiceCI_ReconID,
                    out HPD_CI,
                    out HPD_CI_ReconID,
                    out HPD_CI_FormName,
                    out z1D_CI_FormName)
                );

                // The enum name is compared with the space-free target, so StatusType.Resolved
                // gives "Resolved" and matches "Resolved". A mismatch is only logged; there is no
                // retry.
                if (Status.ToString() != strNewIncidentStatus)
                {
                    Logger.LogError("Failed to change status of Incident: " + strIncident_Number + " to " + strNewIncidentStatus + " in the remedy system.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Service and conversion errors from any step end here and are only logged.
                Logger.LogError("Failed to change status of Incident: " + strIncident_Number + "to " + strNewIncidentStatus + " in the remedy system. " + ex.ToString());
            }
        }

        /// <summary>
        /// Always throws, because remote incident creation is not available through the standard
        /// interfaces.
        /// </summary>
        public override async Task<string> CreateIncident(IncidentEntity newIncident, string EAUserName)
        {
            throw new JobException("Remote-Creation of an Incident is not supported when using the standard client.",
                JobStatusCodes.ErrorUnsupportedOperation, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
        }

        /// <summary>
        /// Accepts any certificate. Connect consults it only after its host check has passed.
        /// </summary>
        private static bool IgnoreCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors error)
        {
            return true;
        }

        /// <summary>
        /// Reflects over all public properties of the list row and keeps the non-null ones under
        /// their property names. Urgency and Impact are converted to display strings by the helpers
        /// below; other values are stored as read. A property that fails to read is logged and left
        /// out, and the rest still fill the dictionary.
        /// </summary>
        private Dictionary<string, object> GetIncidentPropertiesAsDict(GetListOutputMapGetListValues incident)
        {
            Dictionary<string, object> incidentDict = new Dictionary<string, object>();
            var props = typeof(GetListOutputMapGetListValues).GetProperties();

            foreach (var p in props)
            {
                try
                {
                    if (p.GetValue(incident) != null)
                    {
                        // Slots constants are compared with property names, so they must match
                        // those names exactly for the conversion to apply.
                        if (p.Name == Slots.Urgency)
                        {
                            incidentDict.Add(p.Name, GetUrgencyString((Standard_IncidentInterface.UrgencyType)p.GetValue(incident))); // Convert to int is not working in standard client (Cast Error)
                        }
                        else if (p.Name == Slots.Impact)
                        {
                            incidentDict.Add(p.Name, GetImpactString((Standard_IncidentInterface.ImpactType)p.GetValue(incident))); // Convert to int is not working in standard client (Cast Error)
                        }
                        else
                        {
                            incidentDict.Add(p.Name, p.GetValue(incident));
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (p != null)
                    {
                        Logger.LogError("Failed to read property " + p.Name + ". " + ex.ToString());
                    }
                    else
                    {
                        Logger.LogError("Failed to read property. " + ex.ToString());
                    }
                }
            }

            return incidentDict;
        }

        /// <summary>
        /// Maps the priority enum name to an alert severity. A name equal to Severities.LOW gives
        /// Low and MEDIUM gives Major, while HIGH and CRITICAL both give Critical. Null, and names
        /// matching none of the four constants, give null, so the queued item has no severity.
        /// </summary>
        private AlertSeverities? IncidentSeverityToEASeverity(PriorityType? priority)
        {
            if (priority == null || !priority.HasValue)
            {
                return null;
            }
            string strSeverity = priority.Value.ToString();
            if (string.IsNullOrEmpty(strSeverity))
            {
                return null;
            }

            if (String.Equals(strSeverity, Severities.LOW))
            {
                return AlertSeverities.Low;
            }
            else if (String.Equals(strSeverity, Severities.MEDIUM))
            {
                return AlertSeverities.Major;
            }
            else if (String.Equals(strSeverity, Severities.HIGH))
            {
                return AlertSeverities.Critical;
            }
            else if (String.Equals(strSeverity, Severities.CRITICAL))
            {
                return AlertSeverities.Critical;
            }

            return null;
        }

        /// <summary>
        /// Maps the four urgency members to the Urgencies constants, from Item4Low to LOW up to
        /// Item1Critical to CRITICAL. Null or any other value gives null.
        /// </summary>
        private string GetUrgencyString(Standard_IncidentInterface.UrgencyType? urgency)
        {
            if (urgency == null || !urgency.HasValue)
            {
                return null;
            }

            if (string.IsNullOrEmpty(urgency.Value.ToString()))
            {
                // Liegt nicht in UrgencyType-Enum
                return null;
            }

            if (Equals(urgency, Standard_IncidentInterface.UrgencyType.Item4Low))
            {
                return Urgencies.LOW;
            }
            else if (Equals(urgency, Standard_IncidentInterface.UrgencyType.Item3Medium))
            {
                return Urgencies.MEDIUM;
            }
            else if (Equals(urgency, Standard_IncidentInterface.UrgencyType.Item2High))
            {
                return Urgencies.HIGH;
            }
            else if (Equals(urgency, Standard_IncidentInterface.UrgencyType.Item1Critical))
            {
                return Urgencies.CRITICAL;
            }

            return null;
        }

        /// <summary>
        /// Maps the four impact members to the Impacts constants, from Item4MinorLocalized to Minor
        /// up to Item1ExtensiveWidespread to Extensive. Null or any other value gives null.
        /// </summary>
        private string GetImpactString(Standard_IncidentInterface.ImpactType? impact)
        {
            if (impact == null || !impact.HasValue)
            {
                return null;
            }

            if (string.IsNullOrEmpty(impact.Value.ToString()))
            {
                return null;
            }

            if (Equals(impact, Standard_IncidentInterface.ImpactType.Item4MinorLocalized))
            {
                return Impacts.Minor;
            }
            else if (Equals(impact, Standard_IncidentInterface.ImpactType.Item3ModerateLimited))
            {
                return Impacts.Moderate;
            }
            else if (Equals(impact, Standard_IncidentInterface.ImpactType.Item2SignificantLarge))
            {
                return Impacts.Significant;
            }
            else if (Equals(impact, Standard_IncidentInterface.ImpactType.Item1ExtensiveWidespread))
            {
                return Impacts.Extensive;
            }

            return null; // Liegt in ImpactType-Enum aber nicht in ImpactConverter-Enum = Error.
        }

        /// <summary>
        /// Cuts only at the last "&amp;". A URL without "&amp;", or with "&amp;" only as its first
        /// character, is returned unchanged. For example, "a?x=1&amp;y=2&amp;z=3" becomes
        /// "a?x=1&amp;y=2".
        /// </summary>
        private string GetTrimmedServiceUrl(string url)
        {
            int indexOfArgument = url.LastIndexOf("&");
            if (indexOfArgument > 0)
            {
                return url.Substring(0, indexOfArgument);
            }
            else
            {
                return url;
            }
        }

        /// <summary>
        /// Compares six fields of the polled incident with the stored snapshot as strings and adds
        /// one boolean flag per field to properties. Returns true when any field differs.
        /// properties must not already hold these keys, since Add throws on duplicates. For
        /// example, stored urgency "Item3Medium" and polled Item2High set Urgency_Changed and the
        /// result to true.
        /// </summary>
        private bool CheckIncidentForUpdate(GetListOutputMapGetListValues incident, Events.TrackedEvent trackedEvent, Dictionary<string, object> properties)
        {
            bool hasChanged = false;

            // Group names are compared ordinally and case-sensitively, so a change only in casing
            // counts as a change.
            var scg = incident.Assigned_Group != trackedEvent.SupportGroup;
            hasChanged = (hasChanged || scg) ? true : false;
            properties.Add("SupportGroupChanged", scg);

            // Null fields compare as null, matching snapshots written with ?.ToString(). No impact
            // on either side therefore counts as unchanged.
            var ic = (incident.Impact != null ? incident.Impact.ToString() : null) != trackedEvent.Impact;
            hasChanged = (hasChanged || ic) ? true : false;
            properties.Add("Impact_Changed", ic);

            var sc = (incident.Service_Type != null ? incident.Service_Type.ToString() : null) != trackedEvent.ServiceType;
            hasChanged = (hasChanged || sc) ? true : false;
            properties.Add("Service_Type_Changed", sc);

            // Status is compared by its enum name, in the same form it was stored in at
            // registration.
            var st = incident.Status.ToString() != trackedEvent.Status;
            hasChanged = (hasChanged || st) ? true : false;
            properties.Add("Status_Changed", st);

            var uc = (incident.Urgency != null ? incident.Urgency.ToString() : null) != trackedEvent.Urgency;
            hasChanged = (hasChanged || uc) ? true : false;
            properties.Add("Urgency_Changed", uc);

            var pc = (incident.Priority != null ? incident.Priority.ToString() : null) != trackedEvent.Priority;
            hasChanged = (hasChanged || pc) ? true : false;
            properties.Add("Priority_Changed", pc);

            return hasChanged;
        }
    }
}
