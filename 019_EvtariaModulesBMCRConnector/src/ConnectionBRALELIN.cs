/*
 * Connects to a help desk web service and polls it for incidents, turning them into new, modified
 * or closed events for Enterprise Alert. Connect builds and authenticates the SOAP client, tries
 * date-format detection and then runs IsConnectionHealthy. PullNewIncidents pages through records
 * changed after a given date and compares each one with the incidents stored by EventDataManager
 * under the sub-service name. It forwards the resulting events through the base class and
 * registers, updates or removes the stored incidents. The GMT mode flag is set while formatting
 * query dates and read back when parsing returned dates, so formatting has to come before parsing.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCRConnector.Data;
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.Extensions;
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using Evtaria.Modules.BMCRConnector.Incidents;
using Evtaria.Modules.BMCRConnector.Models;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Modules.BMCRConnector
{
    /// <summary>
    /// Polls the incident interface only: updating alerts in Remedy and creating incidents are not
    /// supported.
    /// </summary>
    public class ConnectionBRALELIN : Connection
    {
        #region Vars
        /// <summary>
        /// Key under which this connection's incidents are stored in, read from and removed from
        /// EventDataManager.
        /// </summary>
        private string strSubServiceName = string.Empty;
        /// <summary>
        /// Set whenever FormatQueryDate formats with a pattern containing "GMT" (any case);
        /// GetParsedDateTime reads it to choose how returned dates are parsed.
        /// </summary>
        private bool GMTPollingMode = false;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the service.
        /// </summary>
        /// <value>The service.</value>
        public IXDALIN_HPD_IncidentInterface_EvtariaService Service { get; set; }

        /// <summary>
        /// Milliseconds to wait after each PullBaseIncidents query; stays 0 unless the first
        /// date-format detection in Connect fails, which sets it to 1000.
        /// </summary>
        private int SleepAfterPoll { get; set; } = 0;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionBRALELIN" /> class.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="SubServiceName"></param>
        /// <param name="logger"></param>
        public ConnectionBRALELIN(ConnectionSettings settings, string SubServiceName, CTraceLogger logger) : base(settings)
        {
            // A null logger falls back to the default trace logger, so Logger is never null after
            // construction.
            Logger = logger ?? CTraceLogger.GetDefaultLogger();
            strSubServiceName = SubServiceName;
        }

        #endregion

        /// <summary>
        /// Connects this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            // Replaces any earlier client, so each Connect call starts with fresh credentials and
            // URL taken from Settings.
            Service = new IXDALIN_HPD_IncidentInterface_EvtariaService();
            Service.AuthenticationInfoValue = new AuthenticationInfo();
            Service.AuthenticationInfoValue.userName = Settings.Username;
            Service.AuthenticationInfoValue.password = Settings.Password;
            // The configured URL has its last "&" parameter removed and the incident interface web
            // service name appended; a URL "a?server=x&webService=y" turns into
            // "a?server=x&webService=" plus the interface name.
            Service.Url = GetTrimmedServiceUrl(Settings.WebServiceUrl) + "&webService=" + InterfaceUrls.IncidentInterface;

            // When SSL warnings are ignored, certificate errors are accepted only for requests
            // whose host equals the service host (case-insensitive); requests to any other host
            // must still pass with no policy errors.
            if (Settings.IgnoreSSLWarnings)
            {
                // If the URL cannot be parsed as absolute, serviceHost stays null and the callback
                // accepts only certificates without errors.
                string serviceHost = Uri.TryCreate(Service.Url, UriKind.Absolute, out Uri serviceUri) ? serviceUri.Host : null;
                Service.ServerCertificateValidationCallback = (sender, certificate, chain, error) =>
                    (serviceHost != null && sender is HttpWebRequest request && string.Equals(request.RequestUri.Host, serviceHost, StringComparison.OrdinalIgnoreCase))
                        ? IgnoreCertificate(sender, certificate, chain, error)
                        : error == SslPolicyErrors.None;
            }
            else
            {
                // Clearing the callback leaves certificate checks to the default validation.
                Service.ServerCertificateValidationCallback = null;
            }

            // Set before date-format detection runs, so detection and later pulls work with
            // local-time results.
            PullResultDateTimeKind = DateTimeKind.Local;
            
            
            // Detection is tried twice: a failure logs an error, turns on a one-second pause after
            // each base-incident poll and retries once; a second failure is swallowed and the
            // health check below decides the result.
            try
            {
                AutoDetectDateFormat();
            }
            catch
            {
                Logger.LogError("Error detecting dateformat. Retrying with Sleep = 1000...");
                SleepAfterPoll = 1000;

                try
                {
                    AutoDetectDateFormat();
                }
                catch
                {
                }
            }

            // Connect reports true only if the test query succeeds or returns error 302; every
            // other failure throws a ConnectionException from IsConnectionHealthy.
            return IsConnectionHealthy();
        }


        /// <summary>
        /// Determines whether the connection is healthy.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exceptions.ConnectionException">
        /// SSL Error.
        /// or
        /// Connection Timeout.
        /// or
        /// Connection to web service failed.
        /// or
        /// Authentication failed.
        /// or
        /// Failed to connect to web service. Invalid date format.
        /// or
        /// Connection to web service failed.
        /// </exception>
        public override bool IsConnectionHealthy()
        {
            var innerException = new Exception();
            Logger.LogDebug("Using client with ID BRALELIN.");

            try
            {
                Logger.LogDebug("Trying configured date format: " + Settings.QueryDateFormat);
                // A fixed date is formatted with the configured format, which also sets
                // GMTPollingMode; formatting failures end up in the general catch below as a
                // connection error.
                var now = new DateTime(2000, 05, 21, 15, 00, 0, 0, DateTimeKind.Utc);
                var testDate = FormatQueryDate(now);
                String GMTPollingModeText = GMTPollingMode ? "enabled" : "disabled";
                Logger.LogDebug("Polling with GMT modifier " + GMTPollingModeText + ".");
                Logger.LogDebug("Trying formatted date " + testDate);

                Logger.LogDebug("Trying with Qualification:");
                Logger.LogDebug("'Reported Date' < \"" + testDate + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"");

                // The qualification asks for two different statuses at the same time and requests
                // 0 records from start "", so the call checks reachability, credentials and date
                // parsing by the server.
                Service.HelpDesk_Query_List( 
                    "'Reported Date' < \"" + testDate + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\""
                    , ""
                    , "0");

            }
            catch (WebException ex)
            {
                // Trust and secure-channel failures map to code 18001, a timeout to 18002, and
                // every other WebException to 18000.
                if ((ex.Status == WebExceptionStatus.TrustFailure) || ex.Status == WebExceptionStatus.SecureChannelFailure)
                {
                    Logger.LogError("Failed to connect to web service. SSL error. " + Logger.FormatExceptionLogString(ex));
                    throw new ConnectionException("SSL Error.", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18001, "SERVICE_STATUS_ERROR_SSL");
                }
                else
                {
                    if (ex.Status == WebExceptionStatus.Timeout)
                    {
                        Logger.LogError("Failed to connect to web service. Timeout.");
                        throw new ConnectionException("Connection Timeout.", connectionStatus: ConnectionStatusCodes.ErrorTimeout, 18002, "SERVICE_STATUS_ERROR_TIMEOUT");
                    }
                    else
                    {
                        Logger.LogError($"Failed to connect to web service : " + Service.Url + ". " + Logger.FormatExceptionLogString(ex));
                        throw new ConnectionException("Connection to web service failed. ", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
                    }
                }
            }
            catch (Exception ex)
            {
                // If an error 302 occurs the service is OK. Only the user has not read access to some incidents.
                // In this case not all incidents are capable of being read.
                if (ex.Message.Contains("ERROR (302)"))
                {
                    // Error 302 in the message counts as a healthy connection.
                    return true;
                }
                else if (ex.Message.Contains("ARERR [623]"))
                {
                    // Server message ARERR [623] maps to an authentication failure, code 18010.
                    Logger.LogError("Connection to web service failed. Authentication failed.");
                    throw new ConnectionException("Authentication failed. ", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18010, "SERVICE_STATUS_ERROR_AUTHENTICATION");
                }
                else if (ex.Message.Contains("ERROR (8957)") || ex.Message.Contains("ERROR (313)"))
                {
                    // Errors 8957 and 313 mean the server rejected the formatted date, code 18020.
                    Logger.LogError("Failed to connect to web service. Invalid date format. " + Logger.FormatExceptionLogString(innerException));
                    throw new ConnectionException("Failed to connect to web service. Invalid date format. ", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
                }
                else
                {
                    // Any other failure is logged with the service URL and reported as a general
                    // connection error, code 18000.
                    Logger.LogError($"Connection to web service: " + Service.Url + " failed. " + Logger.FormatExceptionLogString(ex));
                    throw new ConnectionException("Connection to web service failed. ", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
                }
            }

            return true;
        }

        /// <summary>
        /// Pulls all incidents
        /// </summary>
        /// <param name="nMaxRecords"></param>
        /// <returns></returns>
        protected override List<BaseIncident> PullBaseIncidents(int nMaxRecords, 
                                string dateFilter1 = null, string dateOperator1 = null,
                                string dateFilter2 = null, string dateOperator2 = null)
        {
            try
            {
                // Stays empty when no first filter is given, and the query then runs without a
                // qualification.
                var sDateQualification = "";

                if (!string.IsNullOrEmpty(dateFilter1) && !string.IsNullOrEmpty(dateOperator1))
                {
                    // Both the value and the operator must be present; with ">" and "X" the text
                    // is $Last Modified Date$ > "X".
                    sDateQualification = "$Last Modified Date$ " + dateOperator1 + " \"" + dateFilter1 + "\"";
                    if (!string.IsNullOrEmpty(dateFilter2) && !string.IsNullOrEmpty(dateOperator2))
                    {
                        // A second pair is used only together with the first; with "<" and "Y" the
                        // result is ($Last Modified Date$ > "X" AND $Last Modified Date$ < "Y").
                        sDateQualification = "(" + sDateQualification + " AND $Last Modified Date$ " + dateOperator2 + " \"" + dateFilter2 + "\")";
                    }                        
                }

                if (string.IsNullOrEmpty(sDateQualification))
                {
                    Logger.LogDebug(this, "PullBaseIncidents", "", $"Polling {nMaxRecords} Incident(s) without any Qualification.");
                }
                else
                {
                    Logger.LogDebug(this, "PullBaseIncidents", "", $"Polling {nMaxRecords} Incident(s) with Qualification: {sDateQualification}");
                }

                // Start record is "" and the record count is nMaxRecords, so only the first page
                // is read.
                var result = Service.HelpDesk_Query_List(
                    sDateQualification
                    , ""
                    , nMaxRecords.ToString());

                // The pause set after a failed date detection in Connect throttles every later
                // base poll.
                if (SleepAfterPoll > 0)
                {
                    Thread.Sleep(SleepAfterPoll);
                }

                // A null result gives null, not an empty list; records with an empty modified date
                // are left out, and the rest are parsed under the current GMT mode.
                return result?.Where(i => !string.IsNullOrEmpty(i.Last_Modified_Date)).Select(i => new BaseIncident
                {
                    Id = i.Incident_Number,
                    Timestamp = GetParsedDateTime(i.Last_Modified_Date)
                }).ToList();
            }
            catch (Exception ex)
            {
                // If an error 302 occurs there are no incidents older than the query.
                if (ex.Message.Contains("ERROR (302)"))
                {
                    // Error 302 is read as no matching incidents and gives an empty list.
                    return new List<BaseIncident>();
                }
                else if (ex.Message.Contains("ERROR (8957)") || ex.Message.Contains("ERROR (313)"))
                {
                    // Errors 8957 and 313 become the date-format ConnectionException (18020); any
                    // other exception is rethrown unchanged.
                    throw new ConnectionException("Third party pulling failed. Invalid date format. ", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
                }

                throw;
            }
        }

        /// <summary>
        /// Formats date-time into Tracker date/time-format
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        protected override string FormatQueryDate(DateTime dateTime, string format)
        {
           // Side effect: records whether the pattern uses GMT, which every later
           // GetParsedDateTime call depends on.
           GMTPollingMode = format.IndexOf("GMT", 0, StringComparison.CurrentCultureIgnoreCase) > -1;

            // The base class does the actual formatting; this override only adds the time-zone
            // suffix.
            string formattedQueryDate = base.FormatQueryDate(dateTime, format);

            // CEST workaround for HPD:IncidentInterface service, as it doesn't accept the CEST modifier
            if (!GMTPollingMode && TimeZoneInfo.Local.IsDaylightSavingTime(dateTime) && !format.EndsWith("z"))
            {
                // Added only without GMT mode, when the date falls in local daylight saving time
                // and the pattern does not end in "z".
                formattedQueryDate += " CEST";
            }

            return formattedQueryDate;
        }

        /// <summary>
        /// Pulls the new incidents.
        /// </summary>
        /// <param name="nMaxRecords">The n maximum records.</param>
        /// <param name="newestReportedDate">The newest reported date.</param>
        /// <returns></returns>
        /// <exception cref="Exceptions.ConnectionException">
        /// Third party pulling failed.
        /// </exception>
        public override PullResult PullNewIncidents(int nMaxRecords, DateTime newestReportedDate)
        {
            List<QueryItemEA> NewIncidentEvents = new List<QueryItemEA>();
            List<QueryItemEA> ModifiedIncidentEvents = new List<QueryItemEA>();
            // Formatted once before the paging loop, so every page uses the same lower bound, and
            // before any parsing so GMT mode is already set.
            string formattedQueryDate = FormatQueryDate(newestReportedDate);
            List<OutputMapping1GetListValues> incidentList = new List<OutputMapping1GetListValues>();

            Logger.LogDebug("ThreadId of thread handling polling Incidents: " + Thread.CurrentThread.ManagedThreadId);

            // Connect has to run first; without a client the pull returns the unchanged date and a
            // count of 0 instead of throwing.
            if (Service == null)
            {
                Logger.LogError("Failed to pull modified Incidents. Service-Client is null.");
                return new PullResult(newestReportedDate, 0); 
            }

            try
            {
                List<Evtaria.Modules.BMCRConnector.Events.TrackedEvent> registeredEvents = null;
                try
                {
                    // A failure here, including a null list whose Count throws, aborts the pull
                    // with the unchanged date and a count of 0.
                    registeredEvents = EventDataManager.GetRegisteredEvents(strSubServiceName);
                    Logger.LogDebug("Tracked incident count: " + registeredEvents.Count);
                }
                catch (Exception ex)
                {
                    Logger.LogError("Failed to retrieve modified Incidents from EA DB. " + Logger.FormatExceptionLogString(ex));
                    return new PullResult(newestReportedDate, 0);
                }

                // The loop runs until a short page breaks out, error 302 arrives, or non-web
                // errors exhaust their retries; despite its name, this flag is cleared in both of
                // the last two cases.
                var incidentsPulledSuccessfully = true;
                // Retries count consecutive failures, because iRetryCount is reset after each
                // successful page; the fourth failure in a row is the one that gives up.
                var MAX_RETRIES = 3;
                var iRetryCount = 0;
                // Zero-based start record, advanced by the page size after each page so that pages
                // follow each other.
                var iOffset = 0;

                do
                {
                    try
                    {
                        var QueryString = "$Last Modified Date$ > \"" + formattedQueryDate + "\"";
                    
                        Logger.LogDebug("Polling max. " + nMaxRecords.ToString() + " Incidents with Qualification: ");
                        Logger.LogDebug(QueryString);

                        // Start record and page size are sent as strings; with nMaxRecords 50 the
                        // offsets run 0, 50, 100 and so on.
                        var currentChunk = Service.HelpDesk_Query_List(QueryString, iOffset.ToString(), nMaxRecords.ToString());

                        if (currentChunk != null)
                        {
                            Logger.LogDebug("ResultCount: " + currentChunk.Length + "| Adding to existing in list: " + incidentList.Count);
                            incidentList.AddRange(currentChunk);

                            // A page shorter than the requested size is the last one; with page
                            // size 1 that means an empty page.
                            if (currentChunk.Length < nMaxRecords)
                            {
                                // No further iterations needed
                                break;
                            }
                        }
                        else
                        {
                            // A null page is only logged: the code below still resets the retries
                            // and moves to the next offset, so it counts as an empty full page.
                            Logger.LogWarn("Result of getting incidents for current chunk was null.");
                        }

                        // Prepare next iteration
                        iRetryCount = 0;
                        // Reached only when the page was full or null.
                        iOffset += nMaxRecords;
                    }
                    catch (WebException ex)
                    {
                        // Web failures retry at the same offset without waiting.
                        iRetryCount += 1;
                        var wEx = Logger.FormatExceptionLogString(ex);

                        Logger.LogError("Error while getting incidents. RetryCount:" + iRetryCount + "| Ex: " + wEx);
                        if (ex.Status == WebExceptionStatus.Timeout)
                        {
                            Logger.LogError("Failed to retrieve incidents. Request timed out.");
                        }
                        else
                        {
                            // Writes the message bytes as hex, so every byte of the text,
                            // including ones that do not print, shows up in the log.
                            var sHex = BitConverter.ToString(System.Text.Encoding.Default.GetBytes(wEx)).Replace("-", "");
                            Logger.LogError("Formatted error as Hex: " + sHex);
                        }

                        // With MAX_RETRIES 3, counts 1 to 3 retry and count 4 throws; the
                        // exception leaves the loop and reaches the outer handlers at the end of
                        // the method.
                        if (iRetryCount > MAX_RETRIES)
                        {                                
                            Logger.LogDebug("RetryCount > maximum retries. Throwing exception...");
                            // The formatted web exception text is appended to the message on a new
                            // line.
                            throw new ConnectionException("Polling failed." + Environment.NewLine + wEx, connectionStatus: ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
                        }
                        else
                        {
                            Logger.LogDebug("Polling of mod. incidents failed with web-exception. Retrying...");
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        var sEx = Logger.FormatExceptionLogString(ex);
                        var sHex = BitConverter.ToString(System.Text.Encoding.Default.GetBytes(sEx)).Replace("-", "");

                        Logger.LogError("Polling failed due to an XML parser error: " + sEx);
                        Logger.LogError("Formatted error as Hex: " + sHex);

                        // The first parse failure drops the page size to 1 for the rest of the
                        // pull, so the same offset is read again one record at a time.
                        if (nMaxRecords > 1)
                        {
                            // Parameter is changed in place; the later short-page test and offset
                            // steps use 1 from here on.
                            nMaxRecords = 1;
                            Logger.LogError("Polling failed due to an XML parser error, trying to poll alerts one by one...");
                        }
                        else
                        {
                            // With size 1 already in use, the failing record is skipped: at offset
                            // 100, a bad record 100 moves the next read to 101. Parse failures do
                            // not change iRetryCount.
                            iOffset += 1;
                            Logger.LogError(String.Format("Polling failed due to an XML parser error, trying to skip the problematic alert by increasing the start record by one to {0}...", iOffset));
                        }
                    }
                    catch (Exception ex)
                    {
                        // If error 302 occurs there are no more incidents because in hierarchy, we're done
                        if (ex.Message.Contains("ERROR (302)"))
                        {
                            // Error 302 ends paging; pages read so far are kept and processed.
                            Logger.LogDebug("No more incidents.");
                            incidentsPulledSuccessfully = false;
                        }
                        else
                        {
                            iRetryCount += 1;
                            var wEx = Logger.FormatExceptionLogString(ex);
                            var sHex = BitConverter.ToString(System.Text.Encoding.Default.GetBytes(wEx)).Replace("-", "");

                            Logger.LogError("Error while getting incidents. RetryCount:" + iRetryCount + "| Ex: " + wEx);
                            Logger.LogError("Formatted error as Hex: " + sHex);

                            // Unlike web failures, exhausting retries here does not throw; the
                            // loop ends and the incidents gathered so far are still processed.
                            if (iRetryCount > MAX_RETRIES)
                            {
                                incidentsPulledSuccessfully = false;
                                Logger.LogDebug("Failed to pull mincidents. All retries failed. " + wEx);
                            }
                            else
                            {
                                Logger.LogDebug("Polling of incidents failed with exception. Retrying...");
                            }
                        }
                    }
                }
                while (incidentsPulledSuccessfully);

                if (incidentList.Any())
                {
                    Logger.LogDebug($"Processing {incidentList.Count} polled incidents...");
                }

                // Every incident is handled on its own: a failure is logged by the catch at the
                // end of the body and the loop moves on.
                foreach (var incident in incidentList)
                {
                    if (incident == null)
                    {
                        Logger.LogWarn("Incident is null. Skipping..");
                        continue;
                    }

                    try
                    {
                        // Without a modified date the incident can neither be parsed nor advance
                        // the watermark, so it is skipped.
                        if (string.IsNullOrEmpty(incident.Last_Modified_Date))
                        {
                            Logger.LogWarn("Incident modified date is null or empty. Skipping..");
                            continue;
                        }

                        // Parsed according to the GMT mode set by FormatQueryDate at the start of
                        // this method.
                        var modifiedDate = GetParsedDateTime(incident.Last_Modified_Date);
                        Logger.LogDebug("Parsed modified date: " + modifiedDate + ". Kind: " + modifiedDate.Kind);

                        // Keeps the newest modified date seen; it becomes the date in the returned
                        // PullResult.
                        if (modifiedDate > newestReportedDate)
                        {
                            newestReportedDate = modifiedDate;
                        }

                        // Matched by exact, case-sensitive string equality between stored
                        // IncidentID and Incident_Number.
                        Events.TrackedEvent updatedEvent = registeredEvents.FirstOrDefault(inc => String.Equals(inc.IncidentID, incident.Incident_Number));
                        // Built before the branch, so the change flags below are added to this
                        // same dictionary.
                        var properties = GetIncidentPropertiesAsDict(incident);

                        // If incident is on our list...
                        if (updatedEvent != null)
                        {
                            Logger.LogDebug("Processing modified incident " + updatedEvent.IncidentID + "...");

                            // Closed is detected by comparing the status name with the configured
                            // closed status; such incidents get no change flags and are taken out
                            // of tracking.
                            if (incident.Status.ToString() == Settings.MapEAClosedToIncidentStatus)
                            {
                                ModifiedIncidentEvents.Add(new QueryItemEA
                                {
                                    EventId = updatedEvent.IncidentID,
                                    ChangeType = AlertChangeType.Closed,
                                    EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                                    DictParams = properties
                                });

                                Logger.LogDebug("Removing closed incident " + updatedEvent.IncidentID + " from database...");
                                EventDataManager.RemoveRegisteredEvent(updatedEvent.IncidentID, strSubServiceName);
                            }
                            else if (CheckIncidentForUpdate(incident, updatedEvent, properties) || !Settings.ConditionalUpdateEventsEnabled)
                                // Incident has different properties AND we enabled conditional incident updates OR we have deactivated conditional update events
                            {
                                // Add updated incident to modified list
                                ModifiedIncidentEvents.Add(new QueryItemEA
                                {
                                    EventId = updatedEvent.IncidentID,
                                    EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                                    ChangeType = AlertChangeType.Modified,
                                    DictParams = properties
                                });

                                // Because CheckIncidentForUpdate is evaluated first in the
                                // condition, its six change flags are always added, even when
                                // conditional updates are turned off and every polled tracked
                                // incident is reported as modified.
                                Logger.LogDebug("Updating modified incident " + updatedEvent.IncidentID + " in database...");
                                EventDataManager.UpdateRegisteredIncident(Extensions.TrackedEvent.FromExternalIncident(incident, strSubServiceName));
                            }
                        }
                        else
                        {
                            // Untracked incidents become new events only in Assigned, InProgress
                            // or Pending; others are logged and ignored without being tracked.
                            if (incident.Status == StatusType.Assigned 
                                || incident.Status == StatusType.InProgress 
                                || incident.Status == StatusType.Pending)
                            {
                                Logger.LogDebug("Processing new incident " + incident.Incident_Number + " with status " + incident.Status.ToString() + "...");

                                // All six change flags are set false, so new events carry the same
                                // parameter keys as modified ones.
                                properties.Add("SupportGroupChanged", false);
                                properties.Add("Impact_Changed", false);
                                properties.Add("Service_Type_Changed", false);
                                properties.Add("Status_Changed", false);
                                properties.Add("Urgency_Changed", false);
                                properties.Add("Priority_Changed", false);

                                NewIncidentEvents.Add(new QueryItemEA
                                {
                                    EventId = incident.Incident_Number,
                                    EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                                    ChangeType = AlertChangeType.New,
                                    DictParams = properties
                                });

                                // Add new incident to incident hash list
                                try
                                {
                                    // Stores the values that CheckIncidentForUpdate compares
                                    // against on later polls; nullable fields are kept as null
                                    // strings when absent.
                                    EventDataManager.RegisterNewEvent(new Events.TrackedEvent {
                                        ServiceName = strSubServiceName,
                                        IncidentID = incident.Incident_Number, 
                                        Impact = incident.Impact?.ToString(),
                                        Priority = incident.Priority?.ToString(),
                                        ServiceType = incident.Service_Type?.ToString(),
                                        Status = incident.Status.ToString(),
                                        SupportGroup = incident.Assigned_Group,
                                        Urgency = incident.Urgency?.ToString(),
                                        InsertTimestamp = DateTime.UtcNow
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // A storage failure is only logged; the new event has already
                                    // been queued and is still forwarded.
                                    Logger.LogError("Failed to track new incident " + incident.Incident_Number + " in database. " + Logger.FormatExceptionLogString(ex));
                                }
                            }
                            else
                            {
                                Logger.LogDebug("Ignoring new incident " + incident.Incident_Number + " with status " + incident.Status.ToString() + "...");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The incident is dropped from the events, but a watermark already
                        // advanced above stays advanced.
                        Logger.LogError("Failed to process Incident " + incident.Incident_Number + ". " + Logger.FormatExceptionLogString(ex));
                    }
                }

                // New events and modified or closed events are forwarded in two separate batches,
                // new ones first, and only when they are not empty.
                if (NewIncidentEvents.Any())
                {
                    Logger.LogInfo($"Forwarding {NewIncidentEvents.Count} new incidents to Enterprise Alert...");
                    base.OnEventsReceived(NewIncidentEvents);
                }

                if (ModifiedIncidentEvents.Any())
                {
                    Logger.LogInfo($"Forwarding {ModifiedIncidentEvents.Count} modified incidents to Enterprise Alert...");
                    base.OnEventsReceived(ModifiedIncidentEvents);
                }

                // The count is every polled record, including null and skipped ones, not the
                // number of forwarded events.
                return new PullResult(newestReportedDate, incidentList.Count);
            }
            catch (InvalidOperationException ex)
            {
                // Parse errors not handled inside the loop, for example from processing, are
                // passed on to the caller.
                throw ex;
            }
            catch (Exception ex)
            {
                // If an error 302 occurs there are no incidents younger then the query date.
                if (ex.Message.Contains("ERROR (302)"))
                {
                    // Error 302 outside the loop gives a count of 0 with the date as it stands at
                    // that point.
                    return new PullResult(newestReportedDate, 0);
                }
                else if (ex.Message.Contains("ERROR (8957)"))
                {
                    // Only 8957 is treated here as a date-format error (18020).
                    Logger.LogError("Failed to pull incidents. Invalid Date format." + Logger.FormatExceptionLogString(ex));
                    throw new ConnectionException("Third party pulling failed. Invalid date format. ", connectionStatus: ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
                }

                // Any other failure, including the ConnectionException thrown after web retries
                // run out, is wrapped again with its formatted text as code 18000.
                var thrownEx = Logger.FormatExceptionLogString(ex);
                throw new ConnectionException("Third party pulling failed. " + thrownEx, connectionStatus: ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
            }
        }

        #region Alert Workflow Methods

        /// <summary>
        /// Updates an alert in the Remedy system.
        /// </summary>
        /// <param name="kernelMessage">
        /// An alert message containing information about the alert.
        /// </param>
        /// <returns>
        /// The <paramref name="kernelMessage"/> that was sent.
        /// </returns>
        public override Task<CXMLMessage> UpdateAlert(CXMLMessage kernelMessage)
        {
            // Nothing is sent; the same message is returned as an already completed task after
            // logging an error.
            Logger.LogError("Updating an incident in Remedy is not supported by this connector client.");
            return Task.FromResult(kernelMessage);
        }

        public override Task<string> CreateIncident(BMCRConnector.Incidents.IncidentEntity newIncident, string EAUserName)
        {
            // Always throws, with the unsupported-operation job status and code 18030.
            throw new JobException("Failed to create new incident. Creation of a new Incident is not supported by this webservice client.", JobStatusCodes.ErrorUnsupportedOperation, 18030, "TASK_STATUS_INCIDENT_ERROR_UNKNOWN_OPERATION");
        }
        #endregion

        /// <summary>
        /// Ignores the certificate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="chain">The chain.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        private static bool IgnoreCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors error)
        {
            // Accepts any certificate; the callback set in Connect calls it only for the service
            // host.
            return true;
        }

        private Dictionary<string, dynamic> GetIncidentPropertiesAsDict(OutputMapping1GetListValues incident)
        {
            // Keys are the property names of the incident type; only non-null values are added.
            Dictionary<string, dynamic> dict = new Dictionary<string, dynamic>();

            // Every public property of the incident type is read through reflection.
            foreach (PropertyInfo prop in typeof(OutputMapping1GetListValues).GetProperties())
            {
                try
                {
                    // Each property is read in its own try block, so one failing getter only drops
                    // that key and logs an error.
                    if (prop.GetValue(incident) != null)
                    {
                        // Urgency and Impact are stored as display strings from the helper
                        // methods; all other values are stored as the raw property value.
                        if (prop.Name == Slots.Urgency)
                        {
                            dict.Add(prop.Name, GetUrgencyString((UrgencyType)prop.GetValue(incident)));
                        }
                        else if (prop.Name == Slots.Impact)
                        {
                            dict.Add(prop.Name, GetImpactString((ImpactType)prop.GetValue(incident)));
                        }
                        else
                        {
                            dict.Add(prop.Name, prop.GetValue(incident));
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (prop != null)
                    {
                        Logger.LogError("Failed to read property " + prop.Name + ". " + Logger.FormatExceptionLogString(ex));
                    }
                    else
                    {
                        Logger.LogError("Failed to read property. " + Logger.FormatExceptionLogString(ex));
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Returns, depending on the DB datetime-string encoding (UTC vs. local, and if a TZ modifier exists), its DateTime value.
        /// </summary>
        /// <param name="dateTimeString"></param>
        /// <returns></returns>
        private DateTime GetParsedDateTime(string dateTimeString)
        {
            // Without GMT mode the text is parsed with the current culture.
            if (!GMTPollingMode)
            {
                return DateTime.Parse(dateTimeString);
            }

            // In GMT mode the text is parsed with the invariant culture and the AdjustToUniversal
            // style, so the result is given in UTC.
            return DateTime.Parse(dateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        private AlertSeverities? IncidentSeverityToEASeverity(PriorityType? priority)
        {
            // A missing priority gives no severity.
            if (priority == null || (priority == null && !priority.HasValue))
            {
                return null;
            }

            // Matching works on the enum name compared with the Severities constants.
            var prio = priority.ToString();
            if (string.IsNullOrEmpty(prio))
            {
                return null;
            }

            // LOW maps to Low, MEDIUM to Major, and both HIGH and CRITICAL to Critical; any other
            // name gives null.
            if (string.Equals(prio, Severities.LOW))
            {
                return AlertSeverities.Low;
            }
            else if (string.Equals(prio, Severities.MEDIUM))
            {
                return AlertSeverities.Major;
            }
            else if (string.Equals(prio, Severities.HIGH))
            {
                return AlertSeverities.Critical;
            }
            else if (string.Equals(prio, Severities.CRITICAL))
            {
                return AlertSeverities.Critical;
            }

            return null;
        }

        /// <summary>
        /// Gets the urgency string.
        /// </summary>
        /// <param name="urgency">The urgency.</param>
        /// <returns></returns>
        private string GetUrgencyString(UrgencyType? urgency)
        {
            // A missing urgency gives null, which GetIncidentPropertiesAsDict stores as the value.
            if (urgency == null || (urgency == null && !urgency.HasValue))
            {
                return null;
            }

            var urg = urgency.ToString();
            if (string.IsNullOrEmpty(urg))
            {
                return null;
            }

            // The four urgency values map in order Item4Low, Item3Medium, Item2High and
            // Item1Critical to LOW, MEDIUM, HIGH and CRITICAL; any other value gives null.
            if (urgency == UrgencyType.Item4Low)
            {
                return Urgencies.LOW;
            }
            else if (urgency == UrgencyType.Item3Medium)
            {
                return Urgencies.MEDIUM;
            }
            else if (urgency == UrgencyType.Item2High)
            {
                return Urgencies.HIGH;
            }
            else if (urgency == UrgencyType.Item1Critical)
            {
                return Urgencies.CRITICAL;
            }

            return null;
        }

        /// <summary>
        /// Gets the impact string.
        /// </summary>
        /// <param name="impact">The impact.</param>
        /// <returns></returns>
        private string GetImpactString(ImpactType? impact)
        {
            // A missing impact gives null.
            if (impact == null || (impact == null && !impact.HasValue))
            {
                return null;
            }

            var imp = impact.ToString();
            if (string.IsNullOrEmpty(imp))
            {
                return null;
            }

            // Item4 to Item1 map to Minor, Moderate, Significant and Extensive; any other value
            // gives null.
            if (impact == ImpactType.Item4MinorLocalized)
            {
                return Impacts.Minor;
            }
            else if (impact == ImpactType.Item3ModerateLimited)
            {
                return Impacts.Moderate;
            }
            else if (impact == ImpactType.Item2SignificantLarge)
            {
                return Impacts.Significant;
            }
            else if (impact == ImpactType.Item1ExtensiveWidespread)
            {
                return Impacts.Extensive;
            }

            return null;
        }

        /// <summary>
        /// Gets the trimmed service URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        private string GetTrimmedServiceUrl(string url)
        {
            // Removes the text from the last "&" onward: "a?x=1&y=2" becomes "a?x=1".
            int index = url.LastIndexOf("&");

            // An "&" at position 0, or no "&" at all, leaves the URL unchanged.
            if (index > 0)
            {
                return url.Substring(0, index);
            }

            return url;
        }

        private bool CheckIncidentForUpdate(OutputMapping1GetListValues incident, Events.TrackedEvent trackedEvent, Dictionary<string, dynamic> properties)
        {
            // Compares six fields as strings against the stored incident; result is true if any of
            // them differs.
            var result = false;

            // Each comparison treats null on both sides as equal, but null against an empty string
            // counts as a change.
            var groupChanged = incident.Assigned_Group != trackedEvent.SupportGroup;
            result = groupChanged ? true : result;
            properties.Add("SupportGroupChanged", groupChanged);

            // Nullable enums are compared through ToString, matching how RegisterNewEvent and the
            // stored incident keep them.
            var impactChanged = incident.Impact?.ToString() != trackedEvent.Impact;
            result = impactChanged ? true : result;
            properties.Add("Impact_Changed", impactChanged);

            var serTypeChanged = incident.Service_Type?.ToString() != trackedEvent.ServiceType;
            result = serTypeChanged ? true : result;
            properties.Add("Service_Type_Changed", serTypeChanged);

            var statusChanged = incident.Status.ToString() != trackedEvent.Status;
            result = statusChanged ? true : result;
            properties.Add("Status_Changed", statusChanged);

            var urgencyChanged = incident.Urgency?.ToString() != trackedEvent.Urgency;
            result = urgencyChanged ? true : result;
            properties.Add("Urgency_Changed", urgencyChanged);

            var prioChanged = incident.Priority?.ToString() != trackedEvent.Priority;
            result = prioChanged ? true : result;
            properties.Add("Priority_Changed", prioChanged);

            // Adds the six flag keys to properties, so it has to be called at most once per
            // dictionary, or Add throws on duplicate keys.
            return result;
        }
    }
}
