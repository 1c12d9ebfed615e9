/*
 * Counts alerts per view state for the alert list and finds escalation group ids for a profile.
 * Both counting methods build a GetAlertsParameters object from the caller's filters and pass it
 * to GetAlertInfoBase, which supplies the shared filtered query. They then group that query by
 * ViewStatus into a dictionary. Each counting method opens its own data context and runs the query
 * with ToDictionary before the context is disposed.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;

using DB = Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA;
using System.Data.Entity;
using Evtaria.DataAccess.EA.Alerts;

#endregion

namespace Evtaria.DataAccess.EA.Alerts
{
    /// <summary>
    /// Data Access Layer for (EnterpriseAlert)Tickets.
    /// </summary>
    public partial class TicketDataManager : BaseDataManager
    {
        #region ALERT LIST

        /// <summary>
        /// Provides informations about stats of alert list.
        /// </summary>
        /// <param name="scope">Scope of request.</param>
        /// <param name="userInfo">UserInformation.</param>
        /// <param name="entityFilter">Filter to be respected.</param>
        /// <param name="strSearchText">Search string to filter severity/text/source/category.</param>
        /// <param name="isGSA">Is the user GSA.</param>
        /// <param name="severity">If severity filter is set.</param>
        /// <returns>Count of alerts per state.</returns>
        public Dictionary<AlertStatusViews, int> GetAlertsStats(ScopeTypes scope, UserInfo userInfo, bool isGSA, AlertSeverities? severity, EntityFilter entityFilter, string strSearchText)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Severity, entity filter and search text only travel in this object;
                // GetAlertInfoBase applies them.
                GetAlertsParameters parameters = new GetAlertsParameters(scope, userInfo, isGSA)
                {
                    Severity = severity,
                    EntityFilter = entityFilter,
                    Search = strSearchText
                };

                // Still a deferred query; nothing runs against the database until ToDictionary.
                IQueryable<AlertsQuery> result = GetAlertInfoBase(context, parameters);
                // A state with no alerts gets no key rather than a zero count, so callers must
                // handle missing keys. For example, three alerts in one state and one in another
                // give two entries, 3 and 1.
                return result.GroupBy(q => new { q.ViewStatus })
                    .Select(alertsGrouped => new { AlertStatusView = (AlertStatusViews)alertsGrouped.Key.ViewStatus, Count = alertsGrouped.Count() }).ToDictionary(k => k.AlertStatusView, k => k.Count);
            }
        }

        /// <summary>
        /// Counts, per state, the alerts below Closed whose TimeStamp falls in the window from
        /// dtStart to dtStart plus iMinutesInterval minutes.
        /// </summary>
        public Dictionary<AlertStatusViews, int> GetAlertNewLogLines(DateTime dtStart, int iMinutesInterval, ScopeTypes scope, UserInfo userInfo,
                              bool isGSA, AlertSeverities? severity, 
                              EntityFilter entityFilter, 
                              string strSearchText)
        {
            using (MMEADataContext context = GetDataContext())
            {
                GetAlertsParameters parameters = new GetAlertsParameters(scope, userInfo, isGSA)
                {
                    Severity = severity,
                    EntityFilter = entityFilter,
                    Search = strSearchText
                };
                // For example, dtStart 10:00 with an interval of 15 gives dtEnd 10:15. Zero or
                // negative minutes make the window empty, so the dictionary is empty.
                DateTime dtEnd = dtStart.AddMinutes(iMinutesInterval);
                // The window is half-open: an alert at exactly dtEnd falls into the next window.
                // Only alerts whose view state is below Closed are kept.
                IQueryable<AlertsQuery> result = GetAlertInfoBase(context, parameters)
                    .Where(q => q.ViewStatus < (byte)AlertStatusViews.Closed
                        && q.TimeStamp >= dtStart && q.TimeStamp < dtEnd );//select only those alerts with timefrom/timeto/message on given time interval

                #region Count only counts the amount of alerts per state

                // Only states below Closed can appear as keys, because of the filter above.
                return result.GroupBy(q => new { q.ViewStatus })
                    .Select(k => new { AlertStatusView = (AlertStatusViews)k.Key.ViewStatus, Count = k.Count() }).ToDictionary(k => k.AlertStatusView, k => k.Count);

                #endregion
            }
        }

        #region Team Ids

        /// <summary>
        /// Returns a deferred query bound to the caller's context, so it must be enumerated before
        /// that context is disposed.
        /// </summary>
        private IQueryable<int> GetTeamIds(MMEADataContext dataContext, GetTeamIdsArgs args)
        {
            // Uses args.ProfileName when set, otherwise looks up PROFNAME by ProfileId. It keeps
            // groups whose ESCGROUP appears in an escalation row naming that profile as RECIPIENT,
            // then selects their IDs.
            return from t in dataContext.MMESCGROUPs
                            where (from m in dataContext.MMESCALATIONs
                                   let profileName = args.ProfileName ?? dataContext.MMPROFILEs.Where(p => p.ID == args.ProfileId).Select(p => p.PROFNAME).FirstOrDefault()
                                   where m.RECIPIENT == profileName
                                   select m.ESCGROUP).Contains(t.ESCGROUP)
                            select t.ID;
        }

        #endregion

        #endregion
    }
}
