/*
 * Reads, counts, pages and deletes rows of the EAEvents table through LINQ to SQL, and updates the
 * policy trigger records tied to an event. Most readers start from GetEventsQuery. Unless isGSA is
 * true, it limits events to the caller's tenant by joining on a table-valued function. It then
 * stacks the search-criteria filters as further Where clauses, so the whole filter runs as one SQL
 * statement when enumerated. Detail readers fetch the triggered policies for the found events and
 * hand both to LoadDetails on the same data context. Each public method opens and disposes its own
 * context, except GetLastTriggeringEventXml, which uses the caller's.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Xml.Events;
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Transactions;

namespace Evtaria.DataAccess.EA.Events
{
    public partial class EventsDataManager : BaseDataManager
    {
        /// <summary>
        /// Keeps events whose ModuleServiceID is among the entity ids fn_GetEntityIdsOfSameTenant
        /// returns for the user, and projects back to the event itself; an event appears once for
        /// each matching row the function yields.
        /// </summary>
        internal static readonly System.Func<global::Evtaria.DataAccess.EA.Database.MMEADataContext, int, global::System.Linq.IQueryable<global::Evtaria.DataAccess.EA.Database.EAEvent>> GetEventsQueryTenant = (global::Evtaria.DataAccess.EA.Database.MMEADataContext context, int userId) => global::System.Linq.Queryable.Join(context.EAEvents, context.fn_GetEntityIdsOfSameTenant(new int?(userId), new int?(1), new int?(8192)), (global::Evtaria.DataAccess.EA.Database.EAEvent e) => e.ModuleServiceID, (global::Evtaria.DataAccess.EA.Database.fn_GetEntityIdsOfSameTenantResult tms) => tms.EntityID, (global::Evtaria.DataAccess.EA.Database.EAEvent e, global::Evtaria.DataAccess.EA.Database.fn_GetEntityIdsOfSameTenantResult tms) => e);
        /// <summary>
        /// Base event set for a user: tenant-limited unless isGSA is true, in which case no tenant
        /// filter applies and userId is not used.
        /// </summary>
        private static IQueryable<EAEvent> GetEventsQuery(MMEADataContext context, int userId, bool isGSA)
        {
            if (!isGSA)
            {
                return GetEventsQueryTenant(context, userId);
            }

            return context.EAEvents;
        }

        /// <summary>
        /// The events the user sees, narrowed by the search criteria; null criteria or members
        /// filter nothing. EAEvents hold the incoming events only, so Direction narrows nothing.
        /// </summary>
        private static IQueryable<EAEvent> GetEventsQuery(MMEADataContext context, int userId, bool isGSA, EventsSearchCriteria searchCriteria)
        {
            // Each filter below adds a Where to the still-unexecuted query, so they combine with
            // AND, and nothing reaches the database until the caller enumerates.
            IQueryable<EAEvent> query = GetEventsQuery(context, userId, isGSA);
            if (searchCriteria == null)
                return query;

            if (!string.IsNullOrEmpty(searchCriteria.Username))
                query = query.Where(e => e.Username == searchCriteria.Username);
            // Substring match, translated to SQL LIKE; a null or empty value skips the filter.
            if (!string.IsNullOrEmpty(searchCriteria.ServiceFromContains))
                query = query.Where(e => e.ServiceFrom.Contains(searchCriteria.ServiceFromContains));
            // Both bounds are inclusive; with only one set, the range is open on the other side.
            if (searchCriteria.TimestampMin != null)
                query = query.Where(e => e.Timestamp >= searchCriteria.TimestampMin.Value);
            if (searchCriteria.TimestampMax != null)
                query = query.Where(e => e.Timestamp <= searchCriteria.TimestampMax.Value);

            // An empty list is treated like null, so no policy filter is applied rather than
            // matching no events.
            if (searchCriteria.TriggeredPolicyIds != null && searchCriteria.TriggeredPolicyIds.Count > 0)
            {
                var listPolicyIds = searchCriteria.TriggeredPolicyIds;
                // Event ids come from the journal and are limited to connector events, so journal
                // rows for other event types with the same id do not match; the query is nested
                // into the main SQL as a subquery.
                var eventIds = from j in context.PolicyExecutionJournals
                               where j.EventType == (int)EventSourceTypes.ConnectorEvent && listPolicyIds.Contains(j.PolicyID)
                               select j.EventID;
                query = query.Where(e => eventIds.Contains(e.ID));
            }

            // Matches policy names, but only among the policies GetPoliciesQuery returns for this
            // user, TriggeredPoliciesScope and isGSA; when both policy filters are set, an event
            // must pass both.
            if (!string.IsNullOrEmpty(searchCriteria.TriggeredPolicyContains))
            {
                var queryPolicies = PolicyDataManager.GetPoliciesQuery(context, userId, searchCriteria.TriggeredPoliciesScope, isGSA);
                var eventIds = from j in context.PolicyExecutionJournals
                               join p in queryPolicies on j.PolicyID equals p.ID
                               where j.EventType == (int)EventSourceTypes.ConnectorEvent && p.Name.Contains(searchCriteria.TriggeredPolicyContains)
                               select j.EventID;
                query = query.Where(e => eventIds.Contains(e.ID));
            }

            return query;
        }

        /// <summary>
        /// Builds a WHERE clause on Timestamp formatted with SQL_DATE_TIME_FORMAT; with null, an
        /// empty clause is passed to the base DeleteInStages for EAEvents.
        /// </summary>
        public static void DeleteInStages(DateTime? dtOlderThan)
        {
            var sqlFilterClause = "";
            if (dtOlderThan != null)
                sqlFilterClause = $" WHERE Timestamp < '{dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT)}' ";
            DeleteInStages("EAEvents", sqlFilterClause);
        }

        /// <summary>
        /// Same filter as DeleteInStages, handed to the base DeleteAll instead.
        /// </summary>
        public static void DeleteAll(DateTime? dtOlderThan)
        {
            var sqlFilterClause = "";
            if (dtOlderThan != null)
                sqlFilterClause = $" WHERE Timestamp < '{dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT)}' ";
            DeleteAll("EAEvents", sqlFilterClause);
        }

        public static void DeleteEvents(IList<int> listEventIds)
        {
            // The delete and SubmitChanges run inside one TransactionScope, so nothing is
            // committed unless Complete is reached before the scope is disposed.
            using (var dataContext = GetDataContext())
            using (var scope = new TransactionScope())
            {
                // Copying to an array gives LINQ to SQL a local collection to translate into an IN
                // list; the matching rows are loaded and then deleted one entity at a time on
                // submit.
                var arrayIds = listEventIds.ToArray();
                dataContext.EAEvents.DeleteAllOnSubmit(dataContext.EAEvents.Where(e => arrayIds.Contains(e.ID)));
                dataContext.SubmitChanges();
                scope.Complete();
            }
        }

        public static DateTime? GetOldestTimeStamp()
        {
            using (var dataContext = GetDataContext())
            {
                // Takes the Timestamp of the event with the lowest ID, not the smallest Timestamp;
                // an empty table gives null.
                return dataContext.EAEvents.OrderBy(t => t.ID).Select(t => t.Timestamp).FirstOrDefault();
            }
        }

        /// <summary>
        /// счет Событий
        /// </summary>
        /// <param name="searchCriteria"></param>
        /// <returns></returns>
        public static int GetEventsCount(int userId,bool isGSA, EventsSearchCriteria searchCriteria = null)
        {
            // The value 180 is passed both to ExecuteNonTableLocking and as the context's
            // CommandTimeout.
            return ExecuteNonTableLocking(context =>
            {
                context.CommandTimeout = 180;
                return GetEventsQuery(context,userId,isGSA, searchCriteria).Count();
            }, 180);
        }

        /// <summary>
        /// Counts across all tenants: isGSA true takes the unfiltered branch, so the user id 0 is
        /// never used.
        /// </summary>
        public static int GetEventsCount(EventsSearchCriteria searchCriteria = null)
        {
            return ExecuteNonTableLocking(context =>
            {
                context.CommandTimeout = 180;
                return GetEventsQuery(context, 0, true, searchCriteria).Count();
            }, 180);
        }


        /// <summary>
        /// получить число Событий за указанный период
        /// </summary>
        /// <param name="dtStart">начальное время получения числа Событий</param>
        /// <param name="iMinutesInterval">интервал в минутах. Числа Событий группируются в отсчетах</param>
        /// <param name="searchCriteria">критерии выборки</param>
        /// <returns>
        /// Словарь, в котором для каждого индекса интервала количество Событий за интервал в минутах.
        /// ключ = индекс интервала
        /// </returns>
        public static Dictionary<int, int> GetEventCounts(int userId, bool isGSA, DateTime dtStart, int iMinutesInterval = 30, EventsSearchCriteria searchCriteria = null)
        {
            // Groups by DateDiffMinute, the minute boundaries crossed since dtStart,
            // integer-divided by iMinutesInterval. With the default 30, an event 45 minutes after
            // dtStart lands in key 1 and one at 29 minutes in key 0. Intervals without events are
            // absent from the dictionary.
            return ExecuteNonTableLocking(context =>
            {
                return GetEventsQuery(context, userId, isGSA, searchCriteria)
                    .Where(q => q.Timestamp >= dtStart)
                    .GroupBy(q => SqlMethods.DateDiffMinute(dtStart, q.Timestamp) / iMinutesInterval)
                    .Select(grpTable => new { IntervalIndex = grpTable.Key, Count = grpTable.Count() })
                    .ToDictionary(k => k.IntervalIndex, v => v.Count);
            }, 180);
        }


        /// <summary>
        /// Получить список Событий по заранее заданым критериям.
        /// </summary>
        /// <param name="searchCriteria"></param>
        /// <param name="nSkip">количество записей,которые следует пропустить при получении данных</param>
        /// <param name="nTake">количество записей,которые следует получить</param>
        /// <returns></returns>
        public static List<EAEvent> GetEvents(int userId, bool isGSA, EventsSearchCriteria searchCriteria = null, int? nSkip = null, int? nTake = null)
        {
            using (var dataContext = GetDataContext())
            {
                try
                {
                    // Tracking is off because the entities are only read. The session is switched
                    // to READ UNCOMMITTED so the read does not wait on locks, and the finally
                    // block sets READ COMMITTED back because the setting stays on the connection.
                    dataContext.CommandTimeout = 180;
                    dataContext.ObjectTrackingEnabled = false;
                    dataContext.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;");
                    // Newest first by ID; the order comes before Skip and Take so that pages
                    // follow one fixed sequence.
                    var query = GetEventsQuery(dataContext, userId,isGSA, searchCriteria).OrderByDescending(e => e.ID);
                    IQueryable<EAEvent> pagedQuery = query;
                    if (nSkip != null)
                        pagedQuery = pagedQuery.Skip(nSkip.Value);
                    if (nTake != null)
                        pagedQuery = pagedQuery.Take(nTake.Value);
                    var listAccumEvents = pagedQuery.ToList();
                    // An empty page returns early, so no policy lookup is made.
                    if (listAccumEvents == null || !listAccumEvents.Any())
                    {
                        return new List<EAEvent>();
                    }

                    // Fetches the triggered policies for the whole page in one call, then splits
                    // them per event in memory.
                    var listTriggeredPolicies = PolicyDataManager.GetTriggeredPolicies(userId, isGSA, listAccumEvents.Select((m) => m.ID).ToArray(), EventSourceTypes.ConnectorEvent);
                    foreach (var eaEvent in listAccumEvents)
                    {
                        var listEventTriggeredPolicies = listTriggeredPolicies.Where((p) => p.EventId == eaEvent.ID).ToList();
                        // LoadDetails gets the still-open context, so it must run before the using
                        // block disposes it.
                        eaEvent.LoadDetails(dataContext, listEventTriggeredPolicies);
                    }

                    return listAccumEvents;
                }
                finally
                {
                    // Errors while restoring the isolation level are swallowed, so they do not
                    // replace the method's result or its original exception.
                    try
                    {
                        dataContext.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ COMMITTED;");
                    }
                    catch { }
                }
            }
        }

        public static bool CheckEventExists(int nEventID)
        {
            using (var dataContext = GetDataContext())
            {
                try
                {
                    // Any query error, such as a lost connection, is reported as false, so false
                    // alone does not show the event is absent.
                    return dataContext.EAEvents.Any(e => e.ID == nEventID);
                }
                catch
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Looks up by primary ID with no tenant filter, unlike GetEventDetailsById.
        /// </summary>
        public static EAEvent GetEventById(int iID)
        {
            using (var dataContext = GetDataContext())
            {
                return dataContext.EAEvents.Where(e => e.ID == iID).FirstOrDefault();
            }
        }

        public static List<string> GetAllEventSourcesDistinct()
        {
            using (var dataContext = GetDataContext())
            {
                // Distinct ServiceFrom values across every event, with no tenant limit.
                return dataContext.EAEvents.Select(events => events.ServiceFrom).Distinct().ToList();
            }
        }

        public static EAEvent GetEventDetailsById(int iID, int userId, bool isGSA)
        {
            using (var dataContext = GetDataContext())
            {
                // Tenant-limited lookup: an event outside the user's tenant returns null, the same
                // as a missing one.
                var accumEvent = GetEventsQuery(dataContext, userId, isGSA).Where(e => e.ID == iID).FirstOrDefault();
                if (accumEvent == null)
                    return null;

                var listTriggeredPolicies = PolicyDataManager.GetTriggeredPolicies(userId, isGSA, iID, EventSourceTypes.ConnectorEvent);

                accumEvent.LoadDetails(dataContext, listTriggeredPolicies);
                return accumEvent;
            }
        }

        public static EAEvent GetEventDetailsByEventID(int nEventID)
        {
            using (var dataContext = GetDataContext())
            {
                // Matches EventID, a column separate from the primary ID; the policy lookup then
                // uses the primary ID and passes no user or tenant.
                var accumEvent = dataContext.EAEvents.FirstOrDefault(e => e.EventID == nEventID);

                if (accumEvent != null)
                {
                    var listTriggeredPolicies = PolicyDataManager.GetTriggeredPolicies(accumEvent.ID, EventSourceTypes.ConnectorEvent);
                    accumEvent.LoadDetails(dataContext, listTriggeredPolicies);
                }

                return accumEvent;
            }
        }

        public static EAEvent GetEventDetailsByExternalID(string strExternalID, string strServiceFrom)
        {
            using (var dataContext = GetDataContext())
            {
                // ServiceFrom is a substring match, and only the NewAlert or NewConnectorEvent
                // names count; when several rows share the ExternalID, the highest ID wins.
                var accumEvent = dataContext.EAEvents
                    .Where(e => e.ExternalID == strExternalID && e.ServiceFrom.Contains(strServiceFrom) && (e.EventName == "NewAlert" || e.EventName == "NewConnectorEvent"))
                    .OrderByDescending(e => e.ID)
                    .FirstOrDefault();

                if (accumEvent != null)
                {
                    var listTriggeredPolicies = PolicyDataManager.GetTriggeredPolicies(accumEvent.ID, EventSourceTypes.ConnectorEvent);
                    accumEvent.LoadDetails(dataContext, listTriggeredPolicies);
                }

                return accumEvent;
            }
        }

        public static EAEvent GetEventDetailsByExternalID(string strExternalID, int eventProviderID)
        {
            using (var dataContext = GetDataContext())
            {
                // Same as the ServiceFrom overload, but the provider id must match exactly.
                var accumEvent = dataContext.EAEvents
                    .Where(e => e.ExternalID == strExternalID && e.EventProviderID == eventProviderID && (e.EventName == "NewAlert" || e.EventName == "NewConnectorEvent"))
                    .OrderByDescending(e => e.ID)
                    .FirstOrDefault();

                if (accumEvent != null)
                {
                    var listTriggeredPolicies = PolicyDataManager.GetTriggeredPolicies(accumEvent.ID, EventSourceTypes.ConnectorEvent);
                    accumEvent.LoadDetails(dataContext, listTriggeredPolicies);
                }

                return accumEvent;
            }
        }

        public static EAEvent GetEventByEventID(int iEventID)
        {
            using (var dataContext = GetDataContext())
            {
                // Matches EventID rather than the primary ID and loads no details.
                return dataContext.EAEvents.Where(e => e.EventID == iEventID).FirstOrDefault();
            }
        }

        public static EAEvent GetEventByExternalID(string strExternalID, string strServiceFrom)
        {
            using (var dataContext = GetDataContext())
            {
                // Unlike GetEventDetailsByExternalID, any EventName matches and no details are
                // loaded; the highest ID wins among duplicates.
                return dataContext.EAEvents
                    .Where(e => e.ExternalID == strExternalID && e.ServiceFrom.Contains(strServiceFrom))
                    .OrderByDescending(e => e.ID)
                    .FirstOrDefault();
            }
        }

        public static EAEvent GetEventByExternalID(string strExternalID, int eventProviderID)
        {
            using (var dataContext = GetDataContext())
            {
                return dataContext.EAEvents
                    .Where(e => e.ExternalID == strExternalID && e.EventProviderID == eventProviderID)
                    .OrderByDescending(e => e.ID)
                    .FirstOrDefault();
            }
        }

        public static List<int> GetNextEventIDs(int nEventID, int userId, bool isGSA, int nTake = 10, EventsSearchCriteria searchCriteria = null)
        {
            // A non-positive id or count returns null rather than an empty list.
            if (nEventID <= 0 || nTake <= 0) return null;
            using (var dataContext = GetDataContext())
            {
                var query = GetEventsQuery(dataContext, userId,isGSA, searchCriteria);
                // current looks up the starting event inside the same filtered query, so if the
                // filters exclude it, the result is empty. The list begins with the starting event
                // itself because <= includes it. For EventIDs 10, 8 and 7, with current at 8 and
                // nTake 2, it returns the IDs of the rows with EventID 8 and 7.
                return
                    (from e in query
                     let current = query.Where(x => x.ID == nEventID).FirstOrDefault()
                     where current != null && e.EventID <= current.EventID
                     orderby e.EventID descending
                     select e.ID).Take(nTake).ToList();
            }
        }

        public static List<int> GetPreviousEventIDs(int nEventID, int userId, bool isGSA, int nTake = 10, EventsSearchCriteria searchCriteria = null)
        {
            if (nEventID <= 0 || nTake <= 0) return null;
            using (var dataContext = GetDataContext())
            {
                var query = GetEventsQuery(dataContext, userId, isGSA, searchCriteria);
                // Walks upward from the starting event, including it, in ascending EventID order,
                // then reverses. For EventIDs 7, 8, 10 and 12, with current at 8 and nTake 3, it
                // takes 8, 10 and 12 and returns their IDs as 12, 10, 8.
                var value =
                    (from e in query
                     let current = query.Where(x => x.ID == nEventID).FirstOrDefault()
                     where current != null && e.EventID >= current.EventID
                     orderby e.EventID
                     select e.ID).Take(nTake).ToList();

                value.Reverse();

                return value;
            }
        }

        public static string GetLastTriggeringEventXml(MMEADataContext context, int nEventType, int nEventId)
        {
            // Chooses the table from the event type and returns that row's raw message text; a
            // missing row gives null.
            switch (nEventType)
            {
                case (int)EventSourceTypes.SystemEvent:
                    return context.MMEVENTs.Where(e => e.ID == nEventId).Select(e => e.MSGDATA).FirstOrDefault();
                case (int)EventSourceTypes.ConnectorEvent:
                    return context.EAEvents.Where(e => e.ID == nEventId).Select(e => e.MsgData).FirstOrDefault();
                case (int)EventSourceTypes.UserInboundEvent:
                    return context.MMINBOUNDs.Where(e => e.ID == nEventId).Select(e => e.MSGDATA).FirstOrDefault();
            }
            return null; // Unknown event type
        }

        public static void UpdateEventTriggerStatus(int nEventType, int nEventID, int nPolicyID, int nTriggerStatus, int nResultID, int nResultType)
        {
            using (var dataContext = GetDataContext())
            {
                // SingleOrDefault throws if more than one history row matches the event type,
                // event and policy; when no row matches, this update is skipped.
                var objPolicyExecutionHistory = dataContext.PolicyExecutionHistories.Where(p => p.EventType == nEventType && p.EventID == nEventID && p.PolicyID == nPolicyID)
                    .SingleOrDefault();

                if (objPolicyExecutionHistory != null)
                {
                    // The cast keeps only the low eight bits of nTriggerStatus.
                    objPolicyExecutionHistory.TriggerStatus = (byte)nTriggerStatus;
                    objPolicyExecutionHistory.ResultID = nResultID;
                    objPolicyExecutionHistory.ResultType = nResultType;
                }

                // The journal row gets the same three values, and both changes go out in the
                // single SubmitChanges; if neither row exists, nothing is written.
                var objPolicyExecutionJournal = dataContext.PolicyExecutionJournals.Where(p => p.EventType == nEventType && p.EventID == nEventID && p.PolicyID == nPolicyID)
                    .SingleOrDefault();

                if (objPolicyExecutionJournal != null)
                {
                    objPolicyExecutionJournal.TriggerStatus = (byte)nTriggerStatus;
                    objPolicyExecutionJournal.ResultID = nResultID;
                    objPolicyExecutionJournal.ResultType = nResultType;
                }

                dataContext.SubmitChanges();
            }
        }
    }
}
