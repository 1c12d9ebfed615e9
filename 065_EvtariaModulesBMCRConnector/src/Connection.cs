/*
 * Defines the shared base for connections that pull incidents from a BMCR web service and pass
 * received events to subscribers. Subclasses supply PullBaseIncidents and PullNewIncidents. The
 * base class builds query date strings from Settings.QueryDateFormat through FormatQueryDate. When
 * no fixed format is configured, AutoDetectDateFormat probes the server with each candidate format
 * and scores how precisely each one filters by date. It then writes the winner back into the
 * shared Settings object and PullResultDateTimeKind, so later pulls that format dates use the
 * detected values. Events reach listeners only through OnEventsReceived.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.Incidents;
using Evtaria.Xml;

namespace Evtaria.Modules.BMCRConnector
{
    /// <summary>
    /// Connect, IsConnectionHealthy, UpdateAlert, CreateIncident and PullModifiedIncidents have
    /// default bodies that return fixed results without contacting the server until a subclass
    /// overrides them.
    /// </summary>
    public abstract class Connection
    {
        /// <summary>
        /// ConnectionException.ErrorCode value that both catch filters treat as the server
        /// rejecting a query date format; a ConnectionException with any other code is not caught
        /// by them and propagates.
        /// </summary>
        private const int InvalidDateFormatErrorCode = 18020;

        /// <summary>
        /// Event handler that will get fired when new events have been received from the BMCR
        /// </summary>
        public event EventsReceivedEventHandler EventsReceived;
        public delegate void EventsReceivedEventHandler(IEnumerable<EAEvent> receivedEvents);

        /// <summary>
        /// Created in the constructor as the default trace logger and replaceable afterwards; every
        /// log call here uses it without a null check, so it must not be set to null.
        /// </summary>
        public CTraceLogger Logger { get; set; }
        /// <summary>
        /// Holds the instance passed to the constructor, not a copy, so the QueryDateFormat that
        /// AutoDetectDateFormat writes is seen by every other holder of the same settings object.
        /// </summary>
        public ConnectionSettings Settings { get; private set; }

        /// <summary>
        /// Starts as DateTimeKind.Unspecified unless a subclass sets it. It decides whether the
        /// first probe in AutoDetectDateFormat uses UtcNow or Now, and it is replaced by the kind
        /// that detection picks.
        /// </summary>
        public DateTimeKind PullResultDateTimeKind { get; protected set; }

        public Connection(ConnectionSettings settings)
        {
            Settings = settings;
            Logger = CTraceLogger.CreateNewDefaultLogger();
        }

        public virtual bool IsConnectionHealthy() { return true; }
        public virtual bool Connect() { return true; }
        /// <summary>
        /// Callers here pass a date string plus comparison operator as the first condition and
        /// leave dateFilter2 null when one condition is enough; detection expects a rejected format
        /// to surface as ConnectionException with the invalid-date code or as SoapException.
        /// </summary>
        protected abstract List<BaseIncident> PullBaseIncidents(int nMaxRecords, string dateFilter1 = null, string dateOperator1 = "=", string dateFilter2 = null, string dateOperator2 = ">");

        /// <summary>
        /// Used only for the first probe of each format: a date-format rejection or any
        /// SoapException is logged and turned into null, which the caller handles like an empty
        /// result and moves on; all other exceptions propagate.
        /// </summary>
        private List<BaseIncident> PullInitialIncidents(int nMaxRecords, string dateFilter1 = null, string dateOperator1 = "=", string dateFilter2 = null, string dateOperator2 = ">")
        {
            try
            {
                return PullBaseIncidents(nMaxRecords, dateFilter1, dateOperator1, dateFilter2, dateOperator2);
            }
            catch (ConnectionException ex) when (ex.ErrorCode == InvalidDateFormatErrorCode)
            {
                Logger.LogDebug("Error polling initial incidents: " + ex.Message);
            }
            catch (SoapException soapException)
            {
                Logger.LogDebug("Error polling initial incidents: " + soapException.Message);
            }
            return null;
        }

        public abstract PullResult PullNewIncidents(int nMaxRecords, DateTime lastIncidentPull);

        /// <summary>
        /// Returns null unless overridden, so callers have to handle a null PullResult.
        /// </summary>
        public virtual PullResult PullModifiedIncidents(int nMaxRecords, DateTime? newestReportedDate)
        {
            return null;
        }

        /// <summary>
        /// Each attempt gets a level. 0 means no initial incident was found. 1 means the later-than
        /// query still returned that incident. 3 means a one-second window around its timestamp
        /// missed it. 5 means the exact-date query missed it, and 6 means it hit. Levels 2 and 4
        /// are passing states that always end at 5 or 6. The highest level wins, an earlier format
        /// keeps a tie because comparisons are strict, and level 6 ends the search.
        /// </summary>
        protected void AutoDetectDateFormat()
        {
            // A configured format that lacks the word Auto in any case is kept and detection is
            // skipped; a null, empty or Auto-containing format starts detection.
            if (!string.IsNullOrEmpty(Settings.QueryDateFormat) && Settings.QueryDateFormat.IndexOf("Auto", StringComparison.InvariantCultureIgnoreCase) < 0)
            {
                // Date format configured by user
                return;
            }

            Logger.LogInfo(this, MethodBase.GetCurrentMethod().Name, "", "Auto detecting date format...");

            List<string> dateFormats = new List<string>();
            // Entries containing Auto are dropped so the marker itself is never tried as a format.
            if (Settings.AutoDetectQueryDateFormats?.Any() == true)
            {
                dateFormats.AddRange(Settings.AutoDetectQueryDateFormats.Where(f => f.IndexOf("Auto", StringComparison.InvariantCultureIgnoreCase) < 0));
            }

            // With no candidates left, detection stops and Settings stays unchanged.
            if (!dateFormats.Any())
            {
                Logger.LogError(this, MethodBase.GetCurrentMethod().Name, "", "Cannot auto detect date format. No list of date formats to tests.");
                return;
            }

            try
            {
                // dateFormat, level and dateTimeKind describe the attempt in progress, and the
                // best* variables hold the top-scoring attempt so far. An attempt is compared with
                // the best one only at the top of the next inner or outer pass and once after the
                // loop, just before the in-progress values are overwritten.
                string bestDateFormat = "";
                int bestLevel = 0;
                string dateFormat = "";
                DateTimeKind dateTimeKind = PullResultDateTimeKind;
                int level = 0;
                DateTimeKind bestDateFormatDateTimeKind = dateTimeKind;

                // Add additional date formats without z at the end at the END of the date format list - since the 'z' format specifier is buggy
                dateFormats.AddRange(dateFormats.Where(f => f.EndsWith("z")).Select(f => f.TrimEnd('z')).ToList());

                // Candidates run in list order, so trimmed copies come last; for example
                // "yyyy-MM-ddTHH:mm:sszzz" also yields "yyyy-MM-ddTHH:mm:ss", since TrimEnd
                // removes every trailing z.
                foreach (string df in dateFormats)
                {
                    // Records the previous format's score. For example, if the first format ends
                    // at 3 and the second at 5, the second is recorded at the third pass, while a
                    // second format that also ended at 3 would not replace the first.
                    if (level > bestLevel)
                    {
                        bestLevel = level;
                        bestDateFormat = dateFormat;
                        bestDateFormatDateTimeKind = dateTimeKind;
                    }

                    dateFormat = df;
                    level = 0;
                    // A rejected format, meaning the invalid-date code or any SoapException, moves
                    // on to the next candidate and keeps the level already reached; other
                    // exceptions go to the outer catch.
                    try
                    {
                        Logger.LogDebug(this, MethodBase.GetCurrentMethod().Name, "", "Polling initial incidents with date format: " + dateFormat + "...");
                        // The first probe asks for one incident dated before now, in the best kind
                        // known so far, to obtain a real timestamp to test against.
                        DateTime dateTime = bestDateFormatDateTimeKind == DateTimeKind.Utc ? DateTime.UtcNow : DateTime.Now;
                        string queryDate = FormatQueryDate(dateTime, dateFormat);
                        var incidents = PullInitialIncidents(1, queryDate, "<");
                        var initialIncident = incidents?.FirstOrDefault();
                        // If nothing comes back, the fallback asks for one incident dated after a
                        // month ago, computed from local time whatever the kind.
                        if (initialIncident == null)
                        {
                            Logger.LogDebug(this, MethodBase.GetCurrentMethod().Name, "", "No Incident retrieved with date < now.");
                            dateTime = DateTime.Now.AddMonths(-1);
                            queryDate = FormatQueryDate(dateTime, dateFormat);
                            incidents = PullInitialIncidents(1, queryDate, ">");
                            initialIncident = incidents?.FirstOrDefault();
                            if (initialIncident == null)
                            {
                                Logger.LogWarn(this, MethodBase.GetCurrentMethod().Name, "", "No Incident retrieved with date > one month in the past. Trying next date format...");
                                continue; // Try next date format
                            }
                        }

                        // From here on the incident's own timestamp, not the clock, is the
                        // reference that each following query brackets.
                        dateTime = initialIncident.Timestamp;

                        Logger.LogDebug(this, MethodBase.GetCurrentMethod().Name, "", $"Initial incident polled with timestamp {dateTime}.");

                        // A timestamp whose Kind is known is tested only in that kind. An
                        // Unspecified one is tried as Local and then as Utc, because
                        // FormatQueryDate gives Local and Unspecified values the machine offset
                        // and Utc values offset zero.
                        foreach (var newDateTimeKind in dateTime.Kind != DateTimeKind.Unspecified ? new DateTimeKind[] { dateTime.Kind } : new DateTimeKind[] { DateTimeKind.Local, DateTimeKind.Utc })
                        {
                            // Scores the kind tried in the previous pass before dateTimeKind moves
                            // on to the next.
                            if (level > bestLevel)
                            {
                                bestLevel = level;
                                bestDateFormat = dateFormat;
                                bestDateFormatDateTimeKind = dateTimeKind;
                            }
                            dateTimeKind = newDateTimeKind;
                            Logger.LogInfo(this, MethodBase.GetCurrentMethod().Name, "", $"Trying Date Time Kind {dateTimeKind}...");
                            if (dateTimeKind != dateTime.Kind)
                            {
                                // SpecifyKind relabels the same clock reading without converting
                                // it, so both passes send identical digits and differ only in a
                                // printed offset.
                                dateTime = DateTime.SpecifyKind(dateTime, dateTimeKind);
                            }

                            // Asks for up to three incidents later than the timestamp plus one
                            // second; with a working format the initial incident must be absent.
                            queryDate = FormatQueryDate(dateTime.AddSeconds(1), dateFormat);
                            incidents = PullBaseIncidents(3, queryDate, ">");

                            level = 1;
                            // An empty answer becomes level 2 and goes straight to the exact-date
                            // test. An answer that still contains the initial incident means the
                            // filter did not apply, so this kind is abandoned at level 1.
                            if (!incidents.Any())
                            {
                                level = 2; // No results. Most probably wrong date-format!
                                Logger.LogDebug("No results -> Level 2.");
                            }
                            else if (incidents.Any(i => i.Id == initialIncident.Id))
                            {
                                Logger.LogDebug(this, MethodBase.GetCurrentMethod().Name, "", $"Same incident polled -> Wrong date format, continue...");
                                continue;
                            }
                            else
                            {
                                level = 3;
                                Logger.LogDebug("Initial incident not in list -> Level 3.");
                                // The window from one second before to one second after the
                                // timestamp must contain the incident; if it does not, this kind
                                // stops at level 3.
                                string queryStartDate = FormatQueryDate(dateTime.Subtract(TimeSpan.FromSeconds(1)), dateFormat);
                                string queryEndDate = FormatQueryDate(dateTime.AddSeconds(1), dateFormat);
                                incidents = PullBaseIncidents(10, queryStartDate, ">", queryEndDate, "<");
                                if (!incidents.Any(i => i.Id == initialIncident.Id))
                                {
                                    Logger.LogDebug("Initial incident not in list -> Wrong date format, continue...");
                                    continue;
                                }

                                level = 4;
                                Logger.LogDebug("Initial incident in list -> Level 4.");
                            }

                            // The last test uses the default "=" operator on the exact timestamp.
                            // Reaching it always sets level 5, and a hit is recorded directly as 6
                            // because the break skips the usual comparison.
                            queryDate = FormatQueryDate(dateTime, dateFormat);
                            incidents = PullBaseIncidents(10, queryDate);
                            level = 5;
                            if (!incidents.Any(i => i.Id == initialIncident.Id))
                            {
                                Logger.LogDebug("Initial incident not in list -> Wrong date format, continue...");
                            }
                            else
                            {
                                Logger.LogDebug("Initial incident in list -> Level 6.");
                                bestLevel = 6;
                                bestDateFormat = dateFormat;
                                bestDateFormatDateTimeKind = dateTimeKind;
                                break; // Best possible level found
                            }
                        }

                        if (bestLevel == 6)
                        {
                            break; // Best possible level found - leave loop!
                        }
                    }
                    catch (ConnectionException ex) when (ex.ErrorCode == InvalidDateFormatErrorCode)
                    {
                        // Server has responded with 'Invalid date format' - try next date format!
                        Logger.LogDebug("Error polling with date format " + dateFormat + ". Server responded with Invalid date format.");
                    }
                    catch (SoapException soapException)
                    {
                        // Non-date related error - try next date format!
                        Logger.LogDebug("Error polling with date format " + dateFormat + ": " + soapException.Message);
                    }
                }

                // Scores the final attempt, which no later pass would check; after a level 6 break
                // this does nothing, since level is then 5 and bestLevel 6.
                if (level > bestLevel)
                {
                    bestLevel = level;
                    bestDateFormat = dateFormat;
                    bestDateFormatDateTimeKind = dateTimeKind;
                }

                // We leave loop either if we tried all date formats or if we found the best possible level 6

                if (string.IsNullOrEmpty(bestDateFormat))
                {
                    // Empty only when no candidate got past level 0; Settings and
                    // PullResultDateTimeKind then keep their old values.
                    Logger.LogWarn(this, MethodBase.GetCurrentMethod().Name, "", "Could not find any working date format. Using configured format: " + Settings.QueryDateFormat);
                    return;
                }
                // A partial score still replaces the configured format; level 6 and lower scores
                // differ only in how they are logged.
                Settings.QueryDateFormat = bestDateFormat;
                PullResultDateTimeKind = bestDateFormatDateTimeKind;
                if (bestLevel < 6)
                {
                    Logger.LogWarn(this, MethodBase.GetCurrentMethod().Name, "", $"Could not find perfect working date format. Best matching level is {bestLevel}. Using date format: {bestDateFormat}, Kind of polling result: {bestDateFormatDateTimeKind}");
                }
                else
                {
                    Logger.LogInfo(this, MethodBase.GetCurrentMethod().Name, "", $"Working date format found: {bestDateFormat}, Kind of polling result: {bestDateFormatDateTimeKind}");
                }
            }
            catch (Exception ex)
            {
                // Errors not handled per format are logged and rethrown before Settings is
                // written, so the old format stays in place and the caller sees the failure.
                Logger.LogError("Error detecting dateformat: " + Logger.FormatExceptionLogString(ex));
                throw;
            }
        }

        /// <summary>
        /// Reads QueryDateFormat on each call, so output changes once AutoDetectDateFormat has
        /// stored a new format.
        /// </summary>
        protected string FormatQueryDate(DateTime dateTime)
        {
            return FormatQueryDate(dateTime, Settings.QueryDateFormat);
        }

        /// <summary>
        /// Goes through DateTimeOffset so offset specifiers such as zzz have a value: Utc times
        /// print +00:00, while Local and Unspecified times print the machine offset. The invariant
        /// culture keeps separators fixed regardless of machine settings.
        /// </summary>
        protected virtual string FormatQueryDate(DateTime dateTime, string format)
        {
            DateTimeOffset dateTimeOffset = new DateTimeOffset(dateTime);
            return dateTimeOffset.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Default returns a new empty message without contacting the server.
        /// </summary>
        public virtual async Task<CXMLMessage> UpdateAlert(CXMLMessage kernelMessage)
        {
            return await Task.FromResult(new CXMLMessage());
        }

        /// <summary>
        /// Default returns an empty string without creating anything.
        /// </summary>
        public virtual async Task<string> CreateIncident(IncidentEntity newIncident, string EAUserName)
        {
            return await Task.FromResult("");
        }

        /// <summary>
        /// A null sequence is dropped silently; otherwise the same sequence goes to every
        /// EventsReceived subscriber, one after another on the caller's thread.
        /// </summary>
        protected void OnEventsReceived(IEnumerable<EAEvent> receivedEvents)
        {
            if (receivedEvents == null)
            {
                return;
            }

            // Raise event!
            if (EventsReceived != null)
            {
                EventsReceived(receivedEvents);
            }
        }
    }

    /// <summary>
    /// Outcome of a pull: a nullable newest date, so a count can be reported without a date, plus
    /// the number of incidents.
    /// </summary>
    public class PullResult
    {
        public PullResult(DateTime? newestDate, int incidentCount)
        {
            NewestDate = newestDate;
            IncidentCount = incidentCount;
        }

        public DateTime? NewestDate { get; set; }
        public int IncidentCount { get; set; }

    }
}
