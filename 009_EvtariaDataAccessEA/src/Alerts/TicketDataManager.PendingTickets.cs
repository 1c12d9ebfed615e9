/*
 * Counts and lists MMTICKET rows for overview views. The first method counts tickets per status,
 * optionally only those addressed to a profile or to its teams, schedules and subscriptions. The
 * second counts overdue rows from GetAlertTagInfosQuery. The third lists tickets sent to groups
 * the profile administers. Both MMTICKET queries read the shared context field and drop tickets
 * whose OPTIONS has the value-2 bit set.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.Alerts
{
    public partial class TicketDataManager : BaseDataManager
    {
        #region Incidents Overview

        #region Incidents Open Count

        public Dictionary<string, int> GetPendingTicketsByStatus(int? nProfileId, string strProfileName, UserInfo userInfo, ScopeTypes? scopeAlerts, ScopeTypes? scopePolicies, bool isGSA)
        {
            // A null OPTIONS counts as no flags; OPTIONS 3 has the bit (3 & 2 = 2) and is dropped,
            // while OPTIONS 5 (5 & 2 = 0) is kept.
            var query = context.MMTICKETs.Where(a => a.OPTIONS == null || (a.OPTIONS & 2) == 0);

            // Without a profile id the counts cover every unflagged ticket; with one, only tickets
            // whose type and destination lead back to that profile.
            if (nProfileId != null)
            {
                // Get teams, schedules, feeds for the user.

                var teamIds = GetTeamIdsQuery.Invoke(context, new GetTeamIdsArgs() { ProfileId = nProfileId.Value, ProfileName = strProfileName }).Distinct().ToList();

                var scheduleIds = GetScheduleIdsQuery.Invoke(context, nProfileId.Value).Distinct().ToList();

                var feedIds = GetSubscriptionIdsQuery.Invoke(context, nProfileId.Value).Distinct().ToList();

                // Each ALERT_TYPES set is paired with its own id source; the DESTINATIONID null
                // checks keep .Value from being read on tickets without a destination.
                query = query
                                .Where(a => 
                                    (ALERT_TYPES_USER.Contains(a.TYPE) && a.DESTINATIONID == nProfileId)
                                        || (ALERT_TYPES_TEAM.Contains(a.TYPE) && a.DESTINATIONID!= null && teamIds.Contains(a.DESTINATIONID.Value))
                                        || (ALERT_TYPES_SCHEDULE.Contains(a.TYPE) && a.DESTINATIONID != null && scheduleIds.Contains(a.DESTINATIONID.Value))
                                        || (ALERT_TYPES_SUBSCRIPTION.Contains(a.TYPE) && a.DESTINATIONID != null && feedIds.Contains(a.DESTINATIONID.Value))
                                 );
                
            }

            // One pair comes back per distinct STATUS, holding the number of rows in that group.
            var statusCountPairs = query.GroupBy(a => a.STATUS)
                                        .Select(r => new KeyValuePair<string, int>(r.Key, r.Count()))
                                        .ToList();

            var ret = new Dictionary<string, int>();

            foreach (var item in statusCountPairs)
            {
                // Add throws on a repeated key, but the grouping yields each status once.
                ret.Add(item.Key, item.Value);
            }

            return ret;
        }


        public int GetPendingTicketCount(UserInfo userInfo, Models.AccessControl.ScopeTypes scopeAlerts, Models.AccessControl.ScopeTypes scopePolicies, bool isGSA)
        {
            // The caller's user, scopes and isGSA flag go into GetAlertTagInfosQuery, and this
            // method only filters the rows it returns.
            var query = GetAlertTagInfosQuery(this.context, userInfo, scopeAlerts, scopePolicies, isGSA);

            
            // A row counts only when its view status is overdue (unanswered) and its Count is positive.
            return query
                    .Where(q => q.ViewStatus == (int)AlertStatusViews.Overdue && q.Count > 0)
                    .Select(q => q.Id)
                    .Count();
        }

        #endregion

        #endregion

        /// <summary>
        /// Retrieves the non-test tickets with an active or finished status that are addressed to
        /// escalation groups or teams administered by the specified profile.
        /// </summary>
        public List<MMTICKET> GetTicketsOfAdministeredGroups(string strProfileName)
        {
            // A ticket needs one of seven statuses and a destination naming an escalation group
            // where the profile is a recipient with ADMINLEVEL 1, or a group where its membership
            // has ADMINLEVEL 1.
            return context.MMTICKETs
                    .Where(t =>
                        (t.STATUS == "accepted"
                            || t.STATUS == "notaccepted"
                            || t.STATUS == "unanswered"
                            || t.STATUS == "closed"
                            || t.STATUS == "failed"
                            || t.STATUS == "canceled"
                            || t.STATUS == "open")
                        && (t.OPTIONS == null || (t.OPTIONS & 2) == 0)
                        && (context.MMESCALATIONs.Where(e => e.RECIPIENT == strProfileName && e.ADMINLEVEL == 1).Select(e => e.ESCGROUP).Contains(t.DESTINATION)
                            || context.MMGROUPUSERs.Where(g => g.PROFNAME == strProfileName && g.ADMINLEVEL == 1).Select(g => g.GROUPNAME).Contains(t.DESTINATION)))
                    .ToList();
        }
    }
}
