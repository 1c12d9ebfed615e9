/*
 * Reads and updates alert data: ticket info from a stored procedure, alert responses, per-device
 * notification refresh times, per-tag open and acknowledged counts, alert counts by status, and an
 * alert permission check. Most methods hand a lambda over the MMEADataContext to
 * ExecuteNonTableLocking and call ToList or Count inside it, so results come back already
 * evaluated. SetNotificationRefreshTime and HasAlertPermission open their own context instead.
 * Status counts come from GetAlertsByStatus, which narrows MMTICKET rows to one status and, when a
 * profile is given, to tickets aimed at that profile or at its teams, schedules or feed
 * subscriptions. Static query delegates hold reusable filters over alert details, tags and
 * membership ids.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Policies;
using Evtaria.Models.Profiles;
using Evtaria.Models.Reports;
using Evtaria.Models.Schedules;

namespace Evtaria.DataAccess.EA.Alerts
{
    public partial class TicketDataManager : BaseDataManager
    {
        /// <summary>
        /// Filter set for alert list queries; nullable members such as Status, Severity,
        /// MinimumAlertID and AlertAge stand for filters that can be left unset.
        /// </summary>
        protected internal class GetAlertsParameters : QueryListParameters
        {
            public GetAlertsParameters(ScopeTypes scope, UserInfo userInfo, bool isGSA) : base(userInfo, scope, isGSA)
            {
            }

            public string Search { get; set; }
            public AlertStatusViews? Status { get; set; }
            public AlertSeverities? Severity { get; set; }                       
            public EntityFilter EntityFilter { get; set; }
            public bool LoadProfileInfos { get; set; }
            public int? MinimumAlertID { get; set; }

            public DateTimeOffset? LastModified { get; set; }
            public int? AlertAge { get; set; }
            
        }

        public static List<sp_GetTicketsForAPIResult> GetTicketInfos(string strProfileName, bool bPersonalTickets, bool bTeamTickets, bool bVisibleOnly, int iTopResolved, int iTopOverdue)
        {
            // ToList runs the stored-procedure call inside the delegate, so callers get a filled
            // list rather than a deferred query.
            return ExecuteNonTableLocking(30,
                context => context.GetTicketInfos(strProfileName, bPersonalTickets, bTeamTickets, bVisibleOnly, iTopResolved, iTopOverdue).ToList());
        }

        public static void SetNotificationRefreshTime(int nProfiledId, string strDevice, DateTime dtLastRefresh)
        {
            // Keeps one UserNotificationStatistic row per profile and device pair, inserting it on
            // first use and updating LastRefresh after that.
            using (var dataContext = GetDataContext())
            {
                var pStatistic = dataContext.UserNotificationStatistics.FirstOrDefault(s => s.ProfileID == nProfiledId && s.Device.Equals(strDevice));

                if (pStatistic == null)
                {
                    dataContext.UserNotificationStatistics.InsertOnSubmit(new UserNotificationStatistic { ProfileID = nProfiledId, Device = strDevice, LastRefresh = dtLastRefresh });
                }
                else
                {
                    pStatistic.LastRefresh = dtLastRefresh;
                }                

                // The new row and the changed LastRefresh both sit in the context only until
                // SubmitChanges writes them.
                dataContext.SubmitChanges();                
            }
        }

        public static List<AlertResponse> GetAlertResponses(int nAlertID)
        {
            return ExecuteNonTableLocking(30,
                context => context.AlertResponses.Where(r => r.AlertID == nAlertID).ToList());
        }

        /// <summary>
        /// All three of alert id, profile name and media type must match exactly.
        /// </summary>
        public static List<AlertResponse> GetAlertResponses(int nAlertID, string strUser, string strMedia)
        {
            return ExecuteNonTableLocking(30,
                context => context.AlertResponses.Where(r => r.AlertID == nAlertID && r.ProfileName == strUser && r.MediaType == strMedia).ToList());
        }

        /// <summary>
        /// Flat projection of an alert row; the destination, status-change and currently-notifying
        /// groups each carry an id, type, name, display name and entity id, all nullable.
        /// </summary>
        protected internal class AlertsQuery
        {
            public int ID { get; set; }
            public int ShortID { get; set; }
            public byte ViewStatus { get; set; }
            public byte Type { get; set; }
            public byte Severity { get; set; }
            public byte Status { get; set; }
            public int? DestinationID { get; set; }
            public int? DestinationType { get; set; }
            public string DestinationName { get; set; }
            public string DestinationDisplayName { get; set; }
            public int? NextDestinationID { get; set; }
            public DateTime? TimeOut { get; set; }
            public int? StatusChangeID { get; set; }
            public int? StatusChangeType { get; set; }
            public string StatusChangeName { get; set; }
            public string StatusChangeDisplayName { get; set; }
            public int? CurrentlyNotifyingID { get; set; }
            public int? CurrentlyNotifyingType { get; set; }
            public string CurrentlyNotifyingName { get; set; }
            public string CurrentlyNotifyingDisplayName { get; set; }
            public int[] EscalationDestinationIds { get; set; }
            public string Tags { get; set; }
            public string Subject { get; set; }
            public string AlertText { get; set; }
            public DateTime TimeStamp { get; set; }
            public byte? AlertingTimes { get; set; }
            public int? Options { get; set; }
            public int? PolicyID { get; set; }
            public int? MessageStatus { get; set; }
            public int AcknowledgementsRequired { get; set; }
            public int Acknowledgements { get; set; }
            public int DeliveriesRequired { get; set; }
            public int Deliveries { get; set; }

            public int? DestinationEntityID { get; set; }
            public int? StatusChangeEntityID { get; set; }
            public int? CurrentlyNotifyingEntityID { get; set; }
        }


        private static readonly Func<MMEADataContext, IQueryable<AlertDetail>> GetAlertDetailsQuerySystem =
            context => context.AlertDetails;
        
        /// <summary>
        /// Keeps alert details linked to the team through a group-scope row whose GroupScopes
        /// equals the alert ID and where either the scope source or the alert's source type is 1.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<AlertDetail>> GetAlertDetailsQueryTeam = (context, teamId) =>
            context.AlertDetails.Where(a => context.ProfilesGroupsGroupScopes.Any(g => g.GroupID == teamId && g.GroupScopes == a.ID && (g.Source == 1 || a.SourceType == 1)));

        /// <summary>
        /// Adds to the team results the alerts scoped directly to this id with both source values
        /// 0; Concat appends without removing an alert that both parts return.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<AlertDetail>> GetAlertDetailsQuerySelf = (context, userId) =>
            GetAlertDetailsQueryTeam(context, userId).Concat(context.AlertDetails.Where(a => context.ProfilesGroupsGroupScopes.Any(g => g.GroupID == userId && g.GroupScopes == a.ID && g.Source == 0 && a.SourceType == 0)));


        private static readonly Func<MMEADataContext, int, EntityTypes, IQueryable<AlertDetail>> GetAlertDetailsQueryTenant =
            (context, entityId, entityType) => FilterQueryByTenants(context, entityId, entityType, context.AlertDetails);

        /// <summary>
        /// Same as the team query, then narrowed by FilterQueryByUserTenants for that user id.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<AlertDetail>> GetAlertDetailsQueryTeamAndTenant =
            (context, userId) => FilterQueryByUserTenants(context, userId, GetAlertDetailsQueryTeam(context, userId));

        private static readonly Func<MMEADataContext, int, IQueryable<AlertDetail>> GetAlertDetailsQuerySelfAndTenant =
            (context, userId) => FilterQueryByUserTenants(context, userId, GetAlertDetailsQuerySelf(context, userId));

        /// <summary>
        /// Only Open and Accepted count as active statuses.
        /// </summary>
        internal static readonly List<int> AlertStatusActive = new List<int>
        {
            (int)AlertStatus.Open,
            (int)AlertStatus.Accepted
        };

        /// <summary>
        /// Nullable so Contains can be applied to the nullable TYPE column in GetAlertsByStatus.
        /// </summary>
        private static readonly List<int?> ALERT_TYPES_USER = new List<int?>
        {
            (int)AlertTypes.User
        };

        private static readonly List<int?> ALERT_TYPES_TEAM = new List<int?>
        {
           (int)AlertTypes.Team, (int)AlertTypes.STeam
        };

        private static readonly List<int?> ALERT_TYPES_SCHEDULE = new List<int?>
        {
            (int) AlertTypes.Group, (int)AlertTypes.SGroup
        };

        private static readonly List<int?> ALERT_TYPES_SUBSCRIPTION = new List<int?>
        {
            (int)AlertTypes.Feed
        };

        /// <summary>
        /// Per-tag result of GetAlertTagInfos, holding the counts of alerts in the Open and
        /// Acknowledged views.
        /// </summary>
        public class AlertTagInfo
        {
            public int? Id { get; set; }
            public string Name { get; set; }
            public int Open { get; set; }
            public int Acknowledged { get; set; }
        }

        /// <summary>
        /// One row per tag and view status with its count, the shape GetAlertTagInfos reads and
        /// folds into AlertTagInfo.
        /// </summary>
        private class AlertTagInfoItem
        {
            public int? Id { get; set; }
            public string Tag { get; set; }
            public byte? ViewStatus { get; set; }
            public int Count { get; set; }
        }

        private class GetTeamIdsArgs
        {
            public int ProfileId { get; set; }
            public string ProfileName { get; set; }
        }

        /// <summary>
        /// Tags that appear in at least one policy-tag link; Distinct drops the repeats caused by a
        /// tag used in several policies.
        /// </summary>
        private static readonly Func<MMEADataContext, IQueryable<Tag>> GetAlertTagIdMapping =
            dataContext => dataContext.PolicyTags.Join(dataContext.Tags, p => p.TagID, t => t.ID, (p, t) => t).Distinct();

        public static int GetAlertTagsActiveCount(UserInfo userInfo, ScopeTypes scopeAlerts,
            ScopeTypes scopePolicies, bool isGSA)
        {
            return ExecuteNonTableLocking(180,
                context =>
                    GetAlertTagInfosQuery(context, userInfo, scopeAlerts, scopePolicies, isGSA).Where(t => t.Id != null && (int?)t.ViewStatus == (int)AlertStatusViews.Open || (int?)t.ViewStatus == (int)AlertStatusViews.Acknowledged).Count());
        }
        

        public static Dictionary<string, AlertTagInfo> GetAlertTagInfos(UserInfo userInfo, ScopeTypes scopeAlerts,
            ScopeTypes scopePolicies, bool isGSA)
        {
            var results = new Dictionary<string, AlertTagInfo>();

            return ExecuteNonTableLocking(30,
                context =>
                {
                    var items = GetAlertTagInfosQuery(context, userInfo, scopeAlerts, scopePolicies, isGSA).ToList();
                    // Rows with an empty tag name are skipped because the name is the dictionary
                    // key.
                    foreach (var item in items.Where(i => i != null && !string.IsNullOrEmpty(i.Tag)))
                    {
                        // Counts are looked up by Id, so rows (5,"db",Open,3) and
                        // (5,"db",Acknowledged,2) give results["db"] = {Id 5, Open 3, Acknowledged
                        // 2}. A missing status yields 0, and a later row with the same tag name
                        // overwrites the earlier entry.
                        results[item.Tag] = new AlertTagInfo
                        {
                            Id = item.Id,
                            Name = item.Tag,
                            Open = items.Where(t => t.Id == item.Id && (int?) t.ViewStatus == (int) AlertStatusViews.Open)
                                .Select(t => t.Count).FirstOrDefault(),
                            Acknowledged = items.Where(t => t.Id == item.Id && (int?) t.ViewStatus == (int) AlertStatusViews.Acknowledged)
                                .Select(t => t.Count).FirstOrDefault()
                        };
                    }

                    return results;
                });
        }

        [Obsolete("Use scope variant instead!")]
        public static Dictionary<string, int> GetAlertStatusCounts(int? nProfileId, string strProfileName)
        {
            return ExecuteNonTableLocking(30, context =>
            {
                // GetAlertsByStatus compares the status's ToString() text with the STATUS column;
                // an open alert that is acknowledged is told apart by its messages below.
                var activeAlerts = GetAlertsByStatus(context, nProfileId, strProfileName,
                    AlertStatus.Open);

                // An active alert counts as Acknowledged when any of its messages has an
                // acknowledged status; otherwise it counts as Open.
                var mapped = activeAlerts.Select<MMTICKET, AlertStatusViews>(t =>
                        t.MMTICKETMESSAGEs.Any(tm => tm.STATUS == "acknowledged")
                            ? AlertStatusViews.Acknowledged
                            : AlertStatusViews.Open).ToList();

                // Keys are the numeric enum values as strings, and both keys are present even when
                // a count is 0. Accepted alerts are not fetched and so are not counted.
                return new Dictionary<string, int>
                {
                    {((int) AlertStatusViews.Open).ToString(), mapped.Count(s => s == AlertStatusViews.Open)},
                    {
                        ((int) AlertStatusViews.Acknowledged).ToString(),
                        mapped.Count(s => s == AlertStatusViews.Acknowledged)
                    }
                };
            });
        }

        /// <summary>
        /// A null nProfileId returns every ticket with the status; otherwise tickets must also
        /// target the profile or one of its teams, schedules or subscriptions.
        /// </summary>
        private static IQueryable<MMTICKET> GetAlertsByStatus(MMEADataContext context, int? nProfileId, string strProfileName, AlertStatus alertStatus)
        {
            if (nProfileId != null)
            {
                // The three id lists are loaded into memory with ToList first, so the main query
                // can test membership with Contains against plain lists.
                var teamIds = GetTeamIdsQuery(context, new GetTeamIdsArgs{ProfileId = nProfileId.Value, ProfileName=strProfileName})
                    .Distinct().ToList();
                var scheduleIds = GetScheduleIdsQuery(context, nProfileId.Value).Distinct().ToList();
                var feedIds = GetSubscriptionIdsQuery(context, nProfileId.Value).Distinct().ToList();

                return context.MMTICKETs
                    .Where(a =>
                        (a.OPTIONS == null || (a.OPTIONS & (int) AlertOptions.InternalFFTicket) == 0)
                        && alertStatus.ToString() == a.STATUS
                        && ((ALERT_TYPES_USER.Contains(a.TYPE) && a.DESTINATIONID == nProfileId.Value)
                            || (ALERT_TYPES_TEAM.Contains(a.TYPE) && a.DESTINATIONID != null &&   teamIds.Contains(a.DESTINATIONID.Value))
                            || (ALERT_TYPES_SCHEDULE.Contains(a.TYPE) && a.DESTINATIONID != null && scheduleIds.Contains(a.DESTINATIONID.Value))
                            || (ALERT_TYPES_SUBSCRIPTION.Contains(a.TYPE) && a.DESTINATIONID != null && feedIds.Contains(a.DESTINATIONID.Value))));
            }

            return context.MMTICKETs.Where(a =>
                (a.OPTIONS == null || (a.OPTIONS & (int) AlertOptions.InternalFFTicket) == 0)
                && alertStatus.ToString() == a.STATUS);
        }

        public static int GetAlertCountByStatus(int? nProfileId, string strProfileName, AlertStatus alertStatus)
        {
            return ExecuteNonTableLocking(30,
                context => GetAlertsByStatus(context, nProfileId, strProfileName, alertStatus).Count());
        }

        /// <summary>
        /// The profile name "sa" gets every profile group id; any other profile gets only the
        /// groups it belongs to.
        /// </summary>
        private static readonly Func<MMEADataContext, TicketDataManager.GetTeamIdsArgs, System.Linq.IQueryable<int>> GetTeamIdsQuery = (dataContext, args) => args.ProfileName == "sa" ?  dataContext.MMPROFILEGROUPs.Select(g => g.IDPROFILEGROUP) : dataContext.MMPROFILEGROUPMEMBERs.Where(upg => upg.IDPROFILE == args.ProfileId).Select(pg => pg.IDPROFILEGROUP);


        /// <summary>
        /// The subscription tag ids of the profile, compared with the destination id of feed
        /// tickets.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<int>> GetSubscriptionIdsQuery =
            (dataContext, nProfileId) =>
                dataContext.Subscriptions.Where(s => s.MMPROFILEID == nProfileId)
                    .Select(s => s.SubscriptionTagID);

        /// <summary>
        /// The escalation group ids that list the profile as a member, compared with the
        /// destination id of group and SGroup tickets.
        /// </summary>
        private static readonly Func<MMEADataContext, int, IQueryable<int>> GetScheduleIdsQuery =
            (dataContext, nProfileId) =>
                dataContext.MMESCSGROUPUSERs.Where(s => s.IDPROFILE == nProfileId)
                    .Select(s => s.IDESCSGROUP);


        public static bool HasAlertPermission(int nEntityId, EntityTypes entityType, PermissionTypes permission,
            int nAlertId)
        {
            using (var context = GetDataContext())
            {
                // Evaluates the fn_PermissionHasPermissionAlerts database function for this
                // entity, entity type, permission and alert.
                var result = context.fn_PermissionHasPermissionAlerts(nEntityId, (int) entityType, (int) permission, nAlertId);
                // If the function yields a nullable value, comparing with true turns a null result
                // into false.
                return result == true;
            }
        }


    }
}
