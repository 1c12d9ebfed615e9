/*
 * Reads, counts and deletes rows of the MMEVENTS system-log table through LINQ to SQL data
 * contexts obtained from BaseDataManager. The delete methods take an optional cutoff timestamp and
 * turn it into a text condition. GetCount with criteria and GetData share GetQuery, which adds
 * optional filters from SystemLogSearchCriteria to a newest-first query and applies paging last.
 * GetData and GetById can attach triggered-policy information from PolicyDataManager to each entry
 * through LoadDetails, using the data context that loaded the entries.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;

using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.DataAccess.EA.Text;
using Evtaria.Models.Profiles;
using Evtaria.Xml.Events;

namespace Evtaria.DataAccess.EA.SystemLog
{
    public class SystemLogDataManager : BaseDataManager
    {
        /// <summary>
        /// With no cutoff the condition stays empty, so BaseDataManager.DeleteInStages gets no
        /// WHERE clause; with a cutoff, only rows whose MSGTIMESTAMP is earlier than it are
        /// targeted.
        /// </summary>
        public static void DeleteInStages(DateTime? dtOlderThan)
        {
            string strCondition = "";
            if (dtOlderThan.HasValue == true)
            {
                // The cutoff is formatted with SQL_DATE_TIME_FORMAT and embedded as a quoted
                // literal in the condition text.
                strCondition = string.Format(" WHERE MSGTIMESTAMP < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));
            }
            BaseDataManager.DeleteInStages("MMEVENTS", strCondition);
        }
        /// <summary>
        /// Builds the condition exactly as DeleteInStages does, but hands it to
        /// BaseDataManager.DeleteAll.
        /// </summary>
        public static void DeleteAll(DateTime? dtOlderThan)
        {
            string strCondition = "";
            if (dtOlderThan.HasValue == true)
            {
                strCondition = string.Format(" WHERE MSGTIMESTAMP < '{0}' ", dtOlderThan.Value.ToString(SQL_DATE_TIME_FORMAT));
            }
            BaseDataManager.DeleteAll("MMEVENTS", strCondition);
        }
        public static DateTime? GetOldestTimeStamp()
        {
            var result = BaseDataManager.ExecuteNonTableLocking(
                    (dc) =>
                    {
                        dc.CommandTimeout = 180;
                        // Takes the timestamp of the row with the smallest ID, treating the lowest
                        // ID as the oldest entry; an empty table yields FirstOrDefault's default.
                        return dc.MMEVENTs.OrderBy(t => t.ID).Select(t => t.MSGTIMESTAMP).FirstOrDefault();
                    }, 180);
            return result;
        }

        public static List<string> GetAllServiceFrom()
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // Distinct runs inside the query, so each SERVICEFROM value comes back once.
                return context.MMEVENTs.Select(logEntry => logEntry.SERVICEFROM)
                    .Distinct().ToList();
            }
        }
        public static long GetCount()
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                // Reads the total from the stored procedure's first result row instead of counting
                // rows, so unlike the other overload it ignores user and search criteria.
                return context.sp_StatsGetSimpleTableCount("MMEVENTS").FirstOrDefault().Cnt;
            }
        }
        /// <summary>
        /// Applies the same filters as GetData but no paging, so the result is the total number of
        /// matching rows across all pages.
        /// </summary>
        public static int GetCount(UserInfo user, bool isGSA, SystemLogSearchCriteria searchCriteria = null)
        {
            var result = BaseDataManager.ExecuteNonTableLocking(
                    (dc) =>
                    {
                        dc.CommandTimeout = 180;
                        return GetQuery(dc, user, isGSA, searchCriteria).Count();
                    }, 180);
            return result;
        }

        public static List<MMEVENT> GetData(UserInfo user, bool isGSA, SystemLogSearchCriteria searchCriteria = null, int? nSkip = null, int? nTake = null, bool bLoadDetails = false)
        {
            using (MMEADataContext dataContext = BaseDataManager.GetDataContext())
            {
                // ToList runs the query here, so paging is applied before any details are loaded
                // and only the returned page gets details.
                var logEntries = GetQuery(dataContext, user, isGSA, searchCriteria, nSkip, nTake).ToList();
                if (bLoadDetails == true)
                {
                    // One batched call fetches triggered policies for every loaded ID; user must
                    // be non-null on this path because user.Id is read.
                    var querytriggerInfos = PolicyDataManager
                        .GetTriggeredPolicies(user.Id, isGSA,
                                              logEntries.Select(m => m.ID).ToArray(),
                                              EventSourceTypes.SystemEvent);
                    foreach (var logEntry in logEntries)
                    {
                        // Splits the batch per entry in memory; an entry with no triggered policy
                        // gets an empty list.
                        List<PolicyTriggerInfo> trackingInformation = querytriggerInfos.Where(p => p.EventId == logEntry.ID).ToList();

                        // LoadDetails receives the context while the using block still keeps it
                        // open.
                        logEntry.LoadDetails(dataContext, trackingInformation);
                    }
                }
                return logEntries;
            }
        }
        public static MMEVENT GetById(int nID, int userId, bool isGSA)
        {
            using (MMEADataContext dataContext = BaseDataManager.GetDataContext())
            {
                // Returns null when no row has this ID, and details are loaded only for a found
                // entry.
                var logEntry = dataContext.MMEVENTs.FirstOrDefault(e => e.ID == nID);
                if (logEntry != null)
                {
                    var tracking = Policies.PolicyDataManager.GetTriggeredPolicies(userId, isGSA,logEntry.ID, EventSourceTypes.SystemEvent);
                    logEntry.LoadDetails(dataContext,tracking);
                }
                return logEntry;
            }
        }
        /// <summary>
        /// Builds the query without executing it; each filter adds a Where, so all supplied
        /// criteria must hold together.
        /// </summary>
        private static IQueryable<MMEVENT> GetQuery(
            MMEADataContext dataContext,
            UserInfo user,
            bool isGSA,
            SystemLogSearchCriteria searchCriteria,
            int? nSkip = null, int? nTake = null)
        {
            // Ordering by descending ID comes before Skip and Take, so pages run newest first; for
            // example nSkip 50 and nTake 25 give rows 51 to 75 in that order.
            IQueryable<MMEVENT> query = dataContext.MMEVENTs.OrderByDescending(q => q.ID);

            if (searchCriteria != null)
            {
                // Both timestamp bounds are inclusive.
                if (searchCriteria.TimestampMin != null)
                    query = query.Where(q => q.MSGTIMESTAMP >= searchCriteria.TimestampMin.Value);

                if (searchCriteria.TimestampMax != null)
                    query = query.Where(q => q.MSGTIMESTAMP <= searchCriteria.TimestampMax.Value);

                if (string.IsNullOrEmpty(searchCriteria.ServiceFromContains) == false)
                {
                    string strComponent = null;
                    string strConnection = null;
                    // Splits the search text into a component part and a connection part; either
                    // may come back empty, which picks one of the branches below.
                    QueryManager.SplitServiceAddressParts(searchCriteria.ServiceFromContains, out strComponent, out strConnection);
                    // Stays null when no component is given; only branches that require a
                    // component use it.
                    IQueryable<Database.Text> queryAddress = null;
                    if (string.IsNullOrEmpty(strComponent) == false)
                    {
                        //查找text表的组件
                        queryAddress = dataContext.Texts.Where(addr =>
                                                        addr.Language == (int)TextDataManager.CurrentLanguage &&
                                                        addr.Type == (int)TextTypes.Service &&
                                                        addr.TextValue.Contains(strComponent));
                    }
                    if (string.IsNullOrEmpty(strComponent) == false && string.IsNullOrEmpty(strConnection) ==false)
                    {
                        // Both parts are given. An entry qualifies when its SERVICEFROM starts
                        // with the Key of some address text whose value contains the component,
                        // and SERVICEFROM also contains the connection. The address test uses Any,
                        // so each entry appears at most once.
                        query = from e in query
                                where e.SERVICEFROM.Length > 0 && e.SERVICEFROM.Contains(strConnection) && queryAddress.Any(addrInner => SqlMethods.Like(e.SERVICEFROM, addrInner.Key + "%"))
                                select e;
                    }
                    else if (string.IsNullOrEmpty(strComponent) == false)
                    {
                        query = from e in query
                                where e.SERVICEFROM.Length > 0 && e.SERVICEFROM.Contains(searchCriteria.ServiceFromContains) || queryAddress.Any(addrInner => SqlMethods.Like(e.SERVICEFROM, addrInner.Key + "%"))
                                select e;
                    }
                    else //No component, only connection
                    {
                        // Without a component, the match is a plain substring test of the
                        // connection against SERVICEFROM.
                        query = query.Where(e => e.SERVICEFROM.Length > 0 && e.SERVICEFROM.Contains(strConnection));
                    }
                }
                // Contains is translated by LINQ to SQL into a LIKE pattern with wildcards on both
                // sides.
                if (string.IsNullOrEmpty(searchCriteria.MessageTextContains) == false)
                    query = query.Where(e => e.MSGTEXT.Contains(searchCriteria.MessageTextContains));

                if (searchCriteria.Types != null && searchCriteria.Types.Count > 0)
                {
                    // Starting from False and OR-ing one equality per type makes an entry match
                    // when ALERTTYPE equals any listed type; Types {"A", "B"} yields ALERTTYPE ==
                    // "A" || ALERTTYPE == "B".
                    Expression<Func<MMEVENT, bool>> predicate = PredicateBuilder.False<MMEVENT>();

                    foreach (string strType in searchCriteria.Types)
                    {
                        // Each lambda captures strTemp, a local declared inside the loop body, so
                        // each predicate keeps its own type value.
                        string strTemp = strType;
                        if (strTemp == string.Empty)
                        {
                            predicate = predicate.Or(p => p.ALERTTYPE == strTemp);
                        }
                        else
                        {
                            predicate = predicate.Or(p => p.ALERTTYPE == strTemp);
                        }
                    }
                    query = query.Where(predicate);
                }

                if (string.IsNullOrEmpty(searchCriteria.TriggeredPolicies) == false)
                {
                    // Limits the candidate policies to those returned for this user, scope and
                    // isGSA flag.
                    var queryPolicies = Policies.PolicyDataManager.GetPoliciesQuery(dataContext, user.Id, searchCriteria.TriggeredPoliciesScope, isGSA);
                    // Keeps an entry only when its ID is among the EventIDs journaled for
                    // system-event executions of those policies whose name contains the given
                    // text; the pairing with js is translated into a subquery, not run per row in
                    // memory.
                    query = from e in query
                            select new
                            {
                                e = e,
                                js = (from j in dataContext.PolicyExecutionJournals
                                      join p in queryPolicies on j.PolicyID equals p.ID
                                      where j.EventType == (int)EventSourceTypes.SystemEvent &&
                                            p.Name.Contains(searchCriteria.TriggeredPolicies)
                                      select j.EventID),
                            }
                            into qq
                            where qq.js.Contains(qq.e.ID)
                            select qq.e;
                }
            }
            // Skip comes before Take so the page offset is counted from the start of the ordered,
            // filtered rows; a null value leaves that step out.
            if (nSkip != null)
            {
                query = query.Skip(nSkip.Value);
            }
            if (nTake != null)
            {
                query = query.Take(nTake.Value);
            }
            return query;
        }
    }
}
