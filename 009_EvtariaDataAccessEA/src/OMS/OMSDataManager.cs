/*
 * Keeps one last-timestamp value per pair of service id and query id in the OMSQueries table, and
 * each call opens and disposes its own data context. GetLastTimestamp reads the LastTimestamp of
 * the first matching row, and UpdateLastTimestamp writes it back.
 */
using System;
using System.Linq;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.DataAccess.EA.OMS
{
    public class OMSDataManager :BaseDataManager
    {
        public static DateTime? GetLastTimestamp(string strServiceId, string strQueryId)
        {
            using (var context = GetDataContext())
            {
                return
                    context.OMSQueries.Where(o => o.ServiceId == strServiceId && o.QueryId == strQueryId)
                        .Select(o => o.LastTimestamp)
                        .FirstOrDefault();
            }
        }

        public static void UpdateLastTimestamp(string strServiceId, string strQueryId, DateTime dtTimestampUtc)
        {
            using (var context = GetDataContext())
            {
                var query =
                context.OMSQueries.Where(o => o.ServiceId == strServiceId && o.QueryId == strQueryId).FirstOrDefault();
                // An existing row only has its timestamp overwritten. With no matching row, a new
                // one is inserted with Options 0. If there are duplicates, only the first match is
                // changed.
                if(query != null)
                {
                    query.LastTimestamp = dtTimestampUtc;
                    context.SubmitChanges();
                }
                else
                {
                    var newQuery = new OMSQuery { ServiceId = strServiceId, QueryId = strQueryId, LastTimestamp = dtTimestampUtc , Options = 0};
                    context.OMSQueries.InsertOnSubmit(newQuery);
                    context.SubmitChanges();
                }
            }
        }
    }
}
