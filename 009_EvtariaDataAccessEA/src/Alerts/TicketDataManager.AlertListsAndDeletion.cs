/*
 * Filters, lists, counts and deletes alert tickets through LINQ to SQL queries on a data context.
 * A search string becomes a numeric ID match, a date or date-range match on ticket times, or a
 * text match on names, tags, subject and alert text. The list methods build GetAlertsParameters,
 * get a base query from GetAlertInfoBase, order it by descending ID and materialize it through
 * GetAlertList inside ExecuteNonTableLocking. The deletion and count methods treat a ticket as
 * closed when its status is none of open, accepted or none.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;
using Evtaria.Models.AccessControl;
using System;
using Evtaria.Models;

namespace Evtaria.DataAccess.EA.Alerts
{
    public partial class TicketDataManager : BaseDataManager
    {
        /// <summary>
        /// A string that parses as an int is matched only against ID and ShortID. Otherwise a date
        /// range is tried first, then a single date, and the text branch is used when neither
        /// parses. Date matches join to MMTICKETs and test creation, accepted and closing times.
        /// </summary>
        internal static IQueryable<TicketDataManager.AlertsQuery> SetAlertQueryForSearch(IQueryable<TicketDataManager.AlertsQuery> query, MMEADataContext context, string strSearchText)
        {
            int iNum;
            bool bIsNum = int.TryParse(strSearchText, out iNum);

            DateTime? dateTime;
            dateTime = null;

            DateTime? dtFrom;
            dtFrom = null;

            DateTime? dtTo;
            dtTo = null;

            // Short-circuiting matters here: for numeric text neither date parser runs, so dtFrom,
            // dtTo and dateTime all stay null and control falls to the text branch.
            if (!bIsNum && !ParseDateRangeForSearch(strSearchText, out dtFrom, out dtTo))
            {
                dateTime = ParseDateForSearch(strSearchText);
            }

            if (dateTime.HasValue || (dtFrom.HasValue && dtTo.HasValue))
            {
                //remove ms for ==
                if (dateTime.HasValue)
                {
                    dateTime = DateTimeHelper.RemoveMilliseconds(dateTime);
                }

                if (dtFrom.HasValue)
                {
                    dtFrom = DateTimeHelper.RemoveMilliseconds(dtFrom);
                }

                if (dtTo.HasValue)
                {
                    dtTo = DateTimeHelper.RemoveMilliseconds(dtTo);
                }

                // A single date with a time other than midnight needs an exact match on one of the
                // three times. A full range, or a single date at exactly 00:00:00, takes the
                // inclusive range branch below.
                if ((!(dtFrom.HasValue && dtTo.HasValue)) && !(dateTime.HasValue && dateTime.Value.Hour == 0 && dateTime.Value.Minute == 0 && dateTime.Value.Second == 0))
                {
                    query =
                        from q in query
                        join t in context.MMTICKETs on q.ID equals t.ID
                        where t.CREATIONTIME == dateTime || t.ACCEPTEDTIME == dateTime || t.CLOSINGTIME == dateTime
                        select q;
                }
                else
                {
                    DateTime dtStart;
                    DateTime dtEnd;
                    if (dtFrom.HasValue && dtTo.HasValue)
                    {
                        dtStart = dtFrom.Value;
                        dtEnd = dtTo.Value;
                    }
                    else
                    {
                        dtStart = dateTime.Value;
                        // A bare date is widened to cover its whole day: a start at 00:00:00 gives
                        // an end at 23:59:59 of the same day, and both bounds are compared
                        // inclusively.
                        dtEnd = dtStart.AddDays(1).AddSeconds(-1);
                    }

                    query = from q in query
                                 join t in context.MMTICKETs on q.ID equals t.ID
                                 where ((t.CREATIONTIME >= dtStart && t.CREATIONTIME <= dtEnd) || (t.ACCEPTEDTIME >= dtStart && t.ACCEPTEDTIME <= dtEnd) || (t.CLOSINGTIME >= dtStart && t.CLOSINGTIME <= dtEnd))
                                 select q;
                }
            }
            else
            {
                // Pairs each row with a flag that is true when the destination type is null, team,
                // schedule, feed or cloud team. Only those rows may match on status-change or
                // currently-notifying names.
                var q = from y in query
                        select new
                        {
                            q = y,
                            isMultiDest = (y.DestinationType == null || y.DestinationType == (int)EntityTypes.Team ||
                                           y.DestinationType == (int)EntityTypes.Schedule || y.DestinationType == (int)EntityTypes.Feed ||
                                           y.DestinationType == (int)EntityTypes.CloudTeam)
                        };
                // A row matches on any one of these: the numeric ID or ShortID, or destination
                // name or display name. For flagged rows it can also match status-change names
                // when Status is not 1, or currently-notifying names when Status is 1. Tags,
                // subject and alert text are also checked. Null columns are tested before
                // Contains, and Contains is a substring match on the raw search text.
                query =
                    from q1 in q
                    where ((bIsNum && (q1.q.ID == iNum || q1.q.ShortID == iNum)) ||
                    (q1.q.DestinationID != null && ((q1.q.DestinationName != null &&
                                                     q1.q.DestinationName.Contains(strSearchText)) ||
                                                    (q1.q.DestinationDisplayName != null &&
                                                     q1.q.DestinationDisplayName.Contains(strSearchText))))
                    || (q1.isMultiDest && q1.q.StatusChangeID != null && q1.q.Status != 1 &&
                        ((q1.q.StatusChangeName != null && q1.q.StatusChangeName.Contains(strSearchText)) ||
                         (q1.q.StatusChangeDisplayName != null &&
                          q1.q.StatusChangeDisplayName.Contains(strSearchText))))
                    || (q1.isMultiDest && q1.q.CurrentlyNotifyingID != null && q1.q.Status == 1 &&
                        ((q1.q.CurrentlyNotifyingName != null && q1.q.CurrentlyNotifyingName.Contains(strSearchText)) ||
                         (q1.q.CurrentlyNotifyingDisplayName != null &&
                          q1.q.CurrentlyNotifyingDisplayName.Contains(strSearchText))))
                    || (q1.q.Tags != null && q1.q.Tags.Contains(strSearchText))
                    || (q1.q.Subject != null && q1.q.Subject.Contains(strSearchText))
                    || (q1.q.AlertText != null && q1.q.AlertText.Contains(strSearchText))
                    )
                    select q1.q;
            }
            return query;
        }
        private static IQueryable<AlertDetail> FilterQueryByUserTenants(MMEADataContext context, int userId, IQueryable<AlertDetail> query)
        {
            // Restricts the query to the tenants of the given user, passing the user entity type.
            return FilterQueryByTenants(context, userId, EntityTypes.User, query);
        }

        /// <summary>
        /// Maps a scope to a base query. None and No always give no rows, and Self, Team and Tenant
        /// give no rows when userInfo is null. For Self and Team, a non-GSA caller gets the
        /// tenant-combined variant and a GSA caller gets the plain one. System needs no user, and
        /// any other value throws UnsupportedScopeException.
        /// </summary>
        public static IQueryable<AlertDetail> GetAlertsQuery(MMEADataContext context, UserInfo userInfo, ScopeTypes scope, bool isGSA)
        {
            // An always-false filter keeps the result a composable IQueryable, so callers can
            // chain further operators instead of handling null.
            var emptyQuery = context.AlertDetails.Where(t => false);

            switch (scope)
            {
                case ScopeTypes.None:
                case ScopeTypes.No:
                    return emptyQuery;
                case ScopeTypes.Self:
                    if (userInfo != null)
                    {
                        if (isGSA == false)
                            return GetAlertDetailsQuerySelfAndTenant(context, userInfo.Id);
                        else
                            return GetAlertDetailsQuerySelf(context, userInfo.Id);
                    }
                    return emptyQuery;
                case ScopeTypes.Team:
                    if (userInfo != null)
                    {
                        if (isGSA == false)
                            return GetAlertDetailsQueryTeamAndTenant(context, userInfo.Id);
                        else
                            return GetAlertDetailsQueryTeam(context, userInfo.Id);
                    }
                    return emptyQuery;
                case ScopeTypes.Tenant:
                    if (userInfo != null)
                        return GetAlertDetailsQueryTenant(context, userInfo.Id, EntityTypes.User);

                    return emptyQuery;
                case ScopeTypes.System:
                    return GetAlertDetailsQuerySystem(context);
                default:
                    throw new UnsupportedScopeException(scope);
            }
        }

        /// <summary>
        /// Picks one status for a ticket by priority: answered, then acknowledged, then closed,
        /// and unknown when there are no notifications or none of those statuses.
        /// </summary>
        public static int? GetRelevantTicketMessageStatus(IQueryable<AlertNotificationDetail> notificationDetails)
        {
            // Materializes the notifications once, so the three priority checks run in memory over
            // the same list instead of querying three times. An empty list falls through to
            // Unknown.
            List<AlertNotificationDetail> liMessageNotifications = notificationDetails.ToList();
            if (liMessageNotifications.Any(d => d.Status == (int)TicketMessageStatus.Answered))
            {
                return (int)TicketMessageStatus.Answered;
            }

            if (liMessageNotifications.Any(d => d.Status == (int)TicketMessageStatus.Acknowledged))
            {
                return (int)TicketMessageStatus.Acknowledged;
            }

            if (liMessageNotifications.Any(d => d.Status == (int)TicketMessageStatus.Closed))
            {
                return (int)TicketMessageStatus.Closed;
            }

            return (int)TicketMessageStatus.Unknown;
        }

        /// <summary>
        /// Same as the overload below with no search text.
        /// </summary>
        public static List<Alert> GetAlertInfos(UserInfo userInfo, ScopeTypes scope, bool isGSA, AlertStatusViews? status, AlertSeverities? severity,
                                                EntityFilter entityFilter, int? nSkip, int? nTake)
        {
            return GetAlertInfos(userInfo, scope, isGSA, status, severity, entityFilter, nSkip, nTake, null);
        }

        public static List<Alert> GetAlertInfos(UserInfo userInfo, ScopeTypes scope, bool isGSA, AlertStatusViews? status, AlertSeverities? severity,
                                                EntityFilter entityFilter, int? nSkip, int? nTake, string strSearchText)
        {
            return
                ExecuteNonTableLocking(180,
    context =>
    {
        var parameters = new GetAlertsParameters(scope, userInfo, isGSA)
        {
            Status = status,
            Severity = severity,
            EntityFilter = entityFilter,
            Search = strSearchText,
            LoadProfileInfos = true
        };

        IQueryable<AlertsQuery> query = GetAlertInfoBase(context, parameters);

        // Ordering comes before Skip and Take so pages are stable: highest IDs first. A null, zero
        // or negative nSkip skips nothing, and a null nTake returns every remaining row.
        query = query.OrderByDescending(q => q.ID);

        //paging
        if (nSkip != null && nSkip.Value > 0)
            query = query.Skip(nSkip.Value);

        if (nTake != null)
            query = query.Take(nTake.Value);

        return GetAlertList(context, query, true);
    });
        }

        /// <summary>
        /// Returns all active alerts, meaning open or accepted, followed by closed alerts capped at
        /// nMaxFinalAlerts. Each part is ordered by descending ID. For example, 5 active and 50
        /// closed alerts with a cap of 20 give 25 alerts, with the 5 active ones first.
        /// </summary>
        public static List<Alert> GetAlertInfosForMobile(UserInfo userInfo, ScopeTypes scope, bool isGSA, AlertStatusViews? status, AlertSeverities? severity, EntityFilter entityFilter, int? nSkip, int? nTake, string strSearchText, int? nMaxFinalAlerts)
        {
            return ExecuteNonTableLocking(180, (context) =>
            {
                var parameters = new GetAlertsParameters(scope, userInfo, isGSA)
                {
                    Status = status,
                    Severity = severity,
                    EntityFilter = entityFilter,
                    Search = strSearchText,
                    LoadProfileInfos = true
                };

                IQueryable<AlertsQuery> query = GetAlertInfoBase(context, parameters);

                query = query.OrderByDescending(q => q.ID);

                //Split Active and Closed Alerts
                IQueryable<AlertsQuery> queryActive = query.Where(a => (a.Status == (int)AlertStatus.Open || a.Status == (int)AlertStatus.Accepted));
                IQueryable<AlertsQuery> queryClosed = query.Where(a => (a.Status != (int)AlertStatus.Open && a.Status != (int)AlertStatus.Accepted));

                // Only the closed part is capped. A null cap returns every closed alert that
                // passes the filters.
                if (nMaxFinalAlerts != null)
                    queryClosed = queryClosed.Take(nMaxFinalAlerts.Value);

                List<Alert> ticketInfos = new List<Alert>();
                // Each part is materialized by its own GetAlertList call, so the active/closed
                // order of the result comes from these two AddRange calls.
                ticketInfos.AddRange(GetAlertList(context, queryActive, true));
                ticketInfos.AddRange(GetAlertList(context, queryClosed, true));

                return ticketInfos;
            });
        }

        /// <summary>
        /// Inserts one delayed alert in its own data context and returns the alert's ID as read
        /// after SubmitChanges.
        /// </summary>
        public static int InsertDelayedAlert(DelayedAlert alert)
        {
            using (MMEADataContext dataContext = GetDataContext())
            {
                //Submit the alert to Database
                dataContext.DelayedAlerts.InsertOnSubmit(alert);

                dataContext.SubmitChanges();

                return alert.ID;
            }
        }

        public static void DeleteInStages(DateTime? dtOlderThan)
        {
            // Raw SQL clause selecting closed tickets by their status text. It mirrors the
            // open/accepted/none exclusion used by the count methods below.
            string whereClause = " WHERE STATUS <> 'open' AND STATUS <> 'accepted' AND STATUS <> 'none' ";

            if (dtOlderThan != null)
            {
                // The optional cutoff is formatted with SQL_DATE_TIME_FORMAT and quoted into the
                // clause. A null dtOlderThan removes closed tickets of any age.
                whereClause += string.Format(" AND CREATIONTIME < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));
            }

            // Staged deletion of MMTICKETS is delegated to the table-name overload with the built
            // clause.
            DeleteInStages("MMTICKETS", whereClause);
        }

        /// <summary>
        /// Builds the same closed-ticket clause and optional cutoff as DeleteInStages, but hands
        /// them to DeleteAll instead.
        /// </summary>
        public static void DeleteAll(DateTime? dtOlderThan)
        {
            string whereClause = " WHERE STATUS <> 'open' AND STATUS <> 'accepted' AND STATUS <> 'none' ";

            if (dtOlderThan != null)
            {
                whereClause += string.Format(" AND CREATIONTIME < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));
            }

            DeleteAll("MMTICKETS", whereClause);
        }

        public static int GetClosedAlertsCount()
        {
            // Counts tickets whose status is not open, accepted or none, the same closed set the
            // deletion clause targets.
            return ExecuteNonTableLocking(30, (context) => context.AlertDetails.Where(t => t.Status != (int)AlertStatus.Open && t.Status != (int)AlertStatus.Accepted && t.Status != (int)AlertStatus.None).Count());
        }

        public static int GetClosedAlertMessagesCount()
        {
            // Counts notification details whose message status is anything other than none.
            return ExecuteNonTableLocking(30, context => context.AlertNotificationDetails.Where(d => d.MessageStatus != (int)MessageStatuses.none).Count());
        }

        public static DateTime? GetOldestClosedTimeStamp()
        {
            // Takes the closed ticket with the lowest ID as the oldest and returns its TimeStamp.
            // FirstOrDefault yields null when no closed ticket exists.
            return ExecuteNonTableLocking(30, (context) => context.AlertDetails.Where(t => t.Status != (int)AlertStatus.Open && t.Status != (int)AlertStatus.Accepted && t.Status != (int)AlertStatus.None)
                            .OrderBy(t => t.ID).Select(t => t.TimeStamp).FirstOrDefault());
        }
    }
}
