/*
 * Runs count and list queries over alert tickets and their messages through LINQ to SQL. Every
 * method opens its own context from GetDataContext, builds one query, counts or materializes it
 * inside the using block and then disposes the context, so calls share no state and need no order.
 * Several ticket queries drop tickets whose OPTIONS carry the InternalFFTicket flag, treating a
 * null OPTIONS as no flags, and the visible-only variants also drop tickets flagged
 * DontDisplayInOverdueTable.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using ContactAddress = Evtaria.DataAccess.EA.Database.ProfileContactAddress;
using UserInfo = Evtaria.Models.Profiles.UserInfo;
using System.Data.Linq.SqlClient;
using System.Linq.Expressions;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.ActiveDirectory;

namespace Evtaria.DataAccess.EA.Alerts
{
    public partial class TicketDataManager : BaseDataManager
    {
        /// <summary>
        /// Get the number of alerts per time interval, starting at the specified date.
        /// </summary>
        /// <param name="dtStart">Start Date.</param>
        /// <param name="scope">Get alert in the scope. If <code>null</code>, all alerts are retrieved.</param>
        /// <param name="userInfo">Get alert for the specific user in the role.</param>
        /// <param name="isGSA">isGSA.</param>
        /// <param name="severity">The severity of the alerts.</param>
        /// <param name="entityFilter">Alert entity filter.</param>
        /// <param name="strSearchText">Search text.</param>
        /// <param name="iMinutesInterval">Statistics time interval.</param>
        /// <returns>The alert count for each interval index.</returns>
        public Dictionary<int, int> GetAlertBuildup(DateTime dtStart, ScopeTypes scope, UserInfo userInfo, bool isGSA, AlertSeverities? severity, EntityFilter entityFilter, string strSearchText, int iMinutesInterval)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Takes the highest alert ID stamped before dtStart so the alert query can be
                // bounded by ID; FirstOrDefault yields 0 when no alert precedes the start.
                int lastAlertIdBeforeStart = context.AlertDetails.OrderByDescending(a => a.ID).Where(a => a.TimeStamp < dtStart).Select(a => a.ID).FirstOrDefault();

                // For example, a last ID of 500 sets the minimum to 501, while 0 leaves
                // MinimumAlertID null, so no ID bound applies.
                GetAlertsParameters parameters = new GetAlertsParameters(scope, userInfo, isGSA)
                {
                    Severity = severity,
                    EntityFilter = entityFilter,
                    Search = strSearchText,
                    MinimumAlertID = lastAlertIdBeforeStart > 0 ? lastAlertIdBeforeStart + 1 : (int?)null
                };

                // Groups each alert by whole minutes since dtStart, integer-divided by the
                // interval; with a 15 minute interval an alert 37 minutes after start lands in
                // index 2, so iMinutesInterval must be positive.
                var intervals = from q in GetAlertInfoBase(context, parameters)
                                group q by SqlMethods.DateDiffMinute(dtStart, q.TimeStamp) / iMinutesInterval into grpTable
                                select new { IntervalIndex = grpTable.Key, Count = grpTable.Count() };

                // Only intervals that hold at least one alert get a key, so callers must read a
                // missing index as zero.
                return intervals.ToDictionary(k => k.IntervalIndex, v => v.Count);
            }
        }

        /// <summary>
        /// Get the count of the tickets in the specified status.
        /// </summary>
        /// <param name="strStatus">The ticket status.</param>
        /// <param name="bVisibleOnly">Whether hidden tickets are excluded.</param>
        /// <returns>The count of the matching tickets.</returns>
        public long GetNewEntriesCountFromQueue(string strStatus, bool bVisibleOnly)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // A null OPTIONS keeps the ticket; the status must match strStatus exactly as
                // stored.
                var query = context.MMTICKETs.Where(t => ((t.OPTIONS == null || (t.OPTIONS.Value & (int)AlertOptions.InternalFFTicket) == 0) && t.STATUS == strStatus));
                if (bVisibleOnly)
                {
                    // Drops tickets whose options include the DontDisplayInOverdueTable bit,
                    // whatever other bits are set.
                    query = query.Where(t => (t.OPTIONS & (int)AlertOptions.DontDisplayInOverdueTable) != (int)AlertOptions.DontDisplayInOverdueTable);
                }
                // Runs as a single COUNT on the server rather than loading tickets.
                return query.Count();
            }
        }

        public List<MMTICKET> GetAlertList(string strUsername, bool bVisibleOnly)
        {
            using (MMEADataContext context = GetDataContext())
            {
            	// Keeps non-internal tickets in one of the seven listed statuses where the user is
            	// involved: for non-group tickets the newest message with MSGINDEX above zero, by
            	// sending time, must be the user's; for SGroup and Group tickets any message by
            	// the user is enough.
            	IQueryable<MMTICKET> matchingTickets =
                	from t in context.MMTICKETs
			where (t.STATUS == "accepted" || t.STATUS == "notaccepted" || t.STATUS == "unanswered" || t.STATUS == "failed" || t.STATUS == "closed" || t.STATUS == "canceled" || t.STATUS == "open") &&
                	(t.OPTIONS == null || (t.OPTIONS.Value & (int)AlertOptions.InternalFFTicket) == 0) &&
                (
                     (t.TYPE != (int)AlertTypes.SGroup && t.TYPE != (int)AlertTypes.Group && t.MMTICKETMESSAGEs.Count > 0 && t.MMTICKETMESSAGEs.Where(m => m.MSGINDEX > 0).OrderByDescending(m => m.SENDINGTIME).First().PROFNAME == strUsername)  ||
                     ((t.TYPE == (int)AlertTypes.SGroup || t.TYPE == (int)AlertTypes.Group) && t.MMTICKETMESSAGEs.Where(m => m.PROFNAME == strUsername).Count() > 0)
               	)
                select t;

            	if (bVisibleOnly)
				{
                    // Applies the same hidden-ticket filter as GetNewEntriesCountFromQueue before
                    // the list is loaded.
                    matchingTickets = matchingTickets.Where(t => (t.OPTIONS & (int)AlertOptions.DontDisplayInOverdueTable) != (int)AlertOptions.DontDisplayInOverdueTable);
				}

                return matchingTickets.ToList<MMTICKET>();
            }
        }

        /// <summary>
        /// Get the message which need to be notified or reminded for the specific user and device.
        /// </summary>
        /// <param name="userId">User id.</param>
        /// <param name="deviceType">Device type.</param>
        /// <param name="openStatus">The status which message's status is equal to.</param>
        public List<MMTICKETMESSAGE> GetOpenRequestFromQueue(int userId, string deviceType, string openStatus)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Selects the user's contact addresses for the given device type; with none, the
                // join below yields no messages.
                var contacts = context.ProfileContactAddresses.Where(a => a.ProfileID == userId && a.Device == deviceType);
                // Joins on profile ID only, so every matching contact pairs with every message of
                // that profile and a message repeats once per contact.
                var conts = contacts.Join(context.MMTICKETMESSAGEs, a => a.ProfileID, m => m.PROFID, (a, m) => new { a = a, m = m });
                // Keeps messages in openStatus whose ticket is open or accepted, by lowercased
                // enum name, or is a group ticket whose timeout has not yet passed in UTC;
                // Distinct removes the repeats from the join.
                return conts.Where(h => h.m.STATUS == openStatus &&
                  (h.m.MMTICKET.STATUS == AlertStatus.Open.ToString().ToLower() || h.m.MMTICKET.STATUS == AlertStatus.Accepted.ToString().ToLower() || (((h.m.MMTICKET.TYPE == (int)AlertTypes.SGroup) || (h.m.MMTICKET.TYPE == (int)AlertTypes.Group))
                        && h.m.MMTICKET.TICKETTIMEOUT.HasValue && h.m.MMTICKET.TICKETTIMEOUT.Value >= DateTime.UtcNow))).Select(h => h.m).Distinct().ToList();
            }
        }

        public int GetMessageCountFromQueue(string strProfileName, string strDevice, string strMediaTypeTo)
        {
            // Fallback lower bound on sending time, used when no profile, statistic or last
            // refresh is found.
            DateTime dtLastRefresh = new DateTime(2000, 1, 1);

            using (MMEADataContext context = GetDataContext())
            {
                // An unknown profile name leaves the fallback bound in place and still runs the
                // count below.
                MMPROFILE profile = context.MMPROFILEs.FirstOrDefault(p => p.PROFNAME == strProfileName);

                if (profile != null)
                {
                    // Looks up the refresh record for this profile and device; its LastRefresh,
                    // when set, narrows the count to newer messages.
                    UserNotificationStatistic statistic = context.UserNotificationStatistics.FirstOrDefault(s => s.ProfileID == profile.ID && s.Device == strDevice);
                    if (statistic != null)
                    {
                        if (statistic.LastRefresh.HasValue)
                        {
                            dtLastRefresh = statistic.LastRefresh.Value;
                        }
                    }
                }

                // With no target media type given, the routing service for the web portal on this
                // device is used.
                if (string.IsNullOrEmpty(strMediaTypeTo))
                {
                    strMediaTypeTo = MediaType.GetRoutingService(MediaType.MediaTypes.WebPortal, strDevice);
                }

                // Counts the profile's non-internal messages sent over that medium between the
                // last refresh and now whose status is Open, Withheld or Buffered, compared by the
                // enum names as written.
                return context.MMTICKETMESSAGEs.Where(m => m.PROFNAME == strProfileName && m.SENDINGMEDIUM == strMediaTypeTo &&
                    m.SENDINGTIME <= DateTime.UtcNow && m.SENDINGTIME >= dtLastRefresh &&
                        ((m.MMTICKET.OPTIONS == null || (m.MMTICKET.OPTIONS.Value & (int)AlertOptions.InternalFFTicket) == 0)) &&
                            (m.STATUS == TicketMessageStatus.Open.ToString() || m.STATUS == TicketMessageStatus.Withheld.ToString() || m.STATUS == TicketMessageStatus.Buffered.ToString()))
                    .Count();
            }
        }
        /// <summary>
        /// Get the count of own unaccepted messages for specific user.
        /// </summary>
        /// <param name="strProfileName">Profile name.</param>
        public int GetMessageCountFromOwnInbox(string strProfileName)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Counts every message of the profile that has a sending medium and whose status
                // is none of NotAccepted, Unanswered, Closed, Omitted or Forwarded, compared by
                // enum name.
                return context.MMTICKETMESSAGEs.Where(m => m.PROFNAME == strProfileName &&
                    m.STATUS != TicketMessageStatus.NotAccepted.ToString() && m.STATUS != TicketMessageStatus.Unanswered.ToString() &&
                        m.STATUS != TicketMessageStatus.Closed.ToString() && m.STATUS != TicketMessageStatus.Omitted.ToString() && m.STATUS != TicketMessageStatus.Forwarded.ToString() && !String.IsNullOrEmpty(m.SENDINGMEDIUM))
                    .Count();
            }
        }
    }
}
