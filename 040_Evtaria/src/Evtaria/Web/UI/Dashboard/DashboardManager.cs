/*
 * Builds the data behind dashboard tiles: the color, icon, count, text and link for each tile a
 * user may see. Most per-feature tile methods pass a builder lambda to the private GetTileInfo.
 * That method first resolves the user's permission scope for one permission type and returns null
 * when there is none. Otherwise it either returns the session-cached tile for a definition id or
 * runs the lambda and caches a non-null result under that id. The cache is a dictionary from
 * definition id to tile, stored in the web session under one key and guarded by one static lock
 * shared by the get, set and clear methods. Separate paths build the sorted alert-tag tile list,
 * the lazily yielded on-call team tiles and the tag-keyed tiles, which skip both the permission
 * check and the cache.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.ActiveDirectory;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Help;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.Schedules;
using Evtaria.DataAccess.EA.SystemLog;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.AccessControl;
using Evtaria.Models.CloudTeams;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using TeamOptions = Evtaria.Models.Teams.TeamOptions;
using Evtaria.Web.Helper;
using static Evtaria.Web.Helper.RequestParam;
using Evtaria.Web.Http;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Alerts;
using Evtaria.Web.UI.Callouts;
using Evtaria.Web.UI.CloudTeams;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.OnCall;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Web.UI.Dashboard
{
    /// <summary>
    /// Holds no state of its own beyond the lock object; the cached tiles live in the current web
    /// session.
    /// </summary>
    public static class DashboardManager
    {
        /// <summary>
        /// Tag strings act as switch keys in GetTileInfo(identity, tag), and they are also copied
        /// into the tile's Tag property, so a tile can be rebuilt later from its tag alone.
        /// </summary>
        public const string TILE_TAG_ALERTS_ON_OFF = "TILE_TAG_ALERTS_ON_OFF";
        public const string TILE_TAG_INSIGHTS = "TILE_TAG_INSIGHTS";

        private static readonly TimeSpan TIMEOUT_GET_LICENSE_RECSTRICTIONS = new TimeSpan(0, 0, 2);

        private static readonly string ALERT_STATUS_OPEN = AlertStatus.Open.ToString().ToLower();
        private static readonly string ALERT_STATUS_ACKNOWLEDGED = AlertStatus.Accepted.ToString().ToLower();

        /// <summary>
        /// A single process-wide lock, so every read, write and clear of the session cache is
        /// serialized across all sessions, not per user.
        /// </summary>
        private static object m_objCacheLock = new object();

        /// <summary>
        /// Only Dashboards.AlertTags has a builder; any other value returns null. Callers therefore
        /// have to handle null as well as an empty list.
        /// </summary>
        public static List<DashboardTileInfo> GetDashboardTiles(Dashboards dashboard, MMIdentity identity)
        {
            switch (dashboard)
            {
                case Dashboards.AlertTags:
                    return GetAlertTagsDashboardTiles(identity);
            }

            return null;
        }

        /// <summary>
        /// Builds a tile from its tag instead of a definition id. There is no permission check and
        /// no caching here. A null identity or an unrecognized tag returns null.
        /// </summary>
        public static DashboardTileInfo GetTileInfo(MMIdentity identity, string strTag)
        {
            if (identity == null)
                return null;

            switch (strTag)
            {
                case TILE_TAG_ALERTS_ON_OFF:
                    // The user status is read fresh on every call. When the AlertingUnavailable
                    // flag is set, alerts count as off and the tile gets red, the off icon and the
                    // off text; otherwise it is green with the on variants. Url is left unset on
                    // this tile.
                    var userStatus = ProfileDataManager.GetUserStatus(identity.ID);
                    var bAlertsOff = userStatus.HasFlag(Evtaria.Common.Definitions.UserStatus.AlertingUnavailable);

                    return new DashboardTileInfo()
                    {
                        TileColor = bAlertsOff ? TileControlColors.Red : TileControlColors.Green,
                        Icon = bAlertsOff ? "~/images/stylized/alert_off.png" : "~/images/stylized/alert_on.png",
                        Text = bAlertsOff ? Resources.StringTable.DASHBOARD_ALERTS_OFF : Resources.StringTable.DASHBOARD_ALERTS_ON,
                        Tag = TILE_TAG_ALERTS_ON_OFF
                    };
                // The insights tile is fixed: blue, a constant icon and text, and a link to the
                // insights page, with no counts and no data lookup.
                case TILE_TAG_INSIGHTS:
                    return new DashboardTileInfo()
                    {
                        TileColor = TileControlColors.Blue,
                        Icon = "~/images/stylized/chart_column_48.png",
                        Text = Resources.StringTable.DASHBOARD_INSIGHTS,
                        Url = "~/pages/Insights.aspx",
                        Tag = TILE_TAG_INSIGHTS
                    };
            }

            return null;
        }

        /// <summary>
        /// Builds one tile per visible alert tag, ordered by tag name. A null identity returns
        /// null. A user with no ViewAlert scope, or a tag query that returns null, gets an empty
        /// list instead.
        /// </summary>
        private static List<DashboardTileInfo> GetAlertTagsDashboardTiles(MMIdentity identity)
        {
            if (identity == null)
                return null;

            var tiles = new List<DashboardTileInfo>();

            var user = identity.UserInfo;

            // A null scope from RoleManager is mapped to None, so the single early exit below
            // covers both "no permission" and "no scope returned".
            var permissionScopeTickets = RoleManager.GetPermissionScope(user, PermissionTypes.ViewAlert) ?? ScopeTypes.None;

            // Global admins filter tags at system scope and everyone else at team scope. The same
            // admin check is passed on to the tag query as its last argument.
            var alertTagFilterScope = user.IsGlobalAdmin() ? ScopeTypes.System : ScopeTypes.Team;

            if (permissionScopeTickets == ScopeTypes.None)
                return tiles;

            // Each entry's Value carries the tag's name, id and its open and acknowledged alert
            // counts.
            var tags = TicketDataManager.GetAlertTagInfos(user, permissionScopeTickets, alertTagFilterScope, user.IsGlobalAdmin());

            // if no alert tags are available, return not even the none available
            if (tags == null)
            {
                return tiles;
            }

            var url = "~/pages/AlertCenter.aspx";
            url = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.status, ((int)Evtaria.Models.Alerts.AlertStatusViews.Open).ToString(), url);
            url = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.AlertCenter_Filter, ((int)Evtaria.Models.Alerts.AlertStatusViews.Open).ToString(), url);

            foreach (var tag in tags)
            {
                // Entries whose Value is null produce no tile at all, rather than a placeholder.
                if (tag.Value != null)
                {
                    var strDetails = string.Empty;
                    // The description follows the counts. For example, Open=3 and Acknowledged=2
                    // gives "3 <open text><br/>2 <ack text>". Open=0 and Acknowledged=2 gives only
                    // "2 <ack text>". When both are zero it shows the "none" text. The br tag
                    // means Description is meant to be rendered as markup.
                    if (tag.Value.Open == 0 && tag.Value.Acknowledged == 0)
                    {
                        strDetails = Resources.StringTable.DASHBOARD_INSIGHTS_ALERT_TAGS_NONE;
                    }
                    else
                    {
                        if (tag.Value.Open > 0)
                        {
                            strDetails = String.Format("{0} {1}<br/>", tag.Value.Open, Resources.StringTable.DASHBOARD_INSIGHTS_ALERT_TAGS_OPEN);
                        }

                        if (tag.Value.Acknowledged > 0)
                        {
                            strDetails = String.Format("{0}{1} {2}", strDetails, tag.Value.Acknowledged, Resources.StringTable.DASHBOARD_INSIGHTS_ALERT_TAGS_ACKNOWLEDGED);
                        }
                    }

                    // The per-tile link is the shared base link plus this tag's id, so clicking a
                    // tile opens the alert center filtered to that tag.
                    var tileUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.id, tag.Value.Id.ToString(), url);

                    // Color and icon use the same order of precedence. Any open alert gives red
                    // with the alert icon. Acknowledged alerts alone give green with the user
                    // icon. With neither, the tile is gray with the check icon.
                    tiles.Add(new DashboardTileInfo()
                    {
                        TileColor = tag.Value.Open > 0 ? TileControlColors.Red : (tag.Value.Acknowledged > 0 ? TileControlColors.Green : TileControlColors.Gray),
                        Icon = tag.Value.Open > 0 ? "~/images/stylized/tile_status_alert_24.png" : (tag.Value.Acknowledged > 0 ? "~/images/stylized/tile_status_user_24.png": "~/images/stylized/tile_status_check_24.png"),
                        Url = tileUrl,
                        Text = tag.Value.Name,
                        Description = strDetails
                    });
                }
            }

            // Sorts by Text, which holds the tag name. OrderBy is a stable sort, so tags with the
            // same name keep the order the query returned them in.
            return tiles.OrderBy(i => i.Text).ToList();
        }

        /// <summary>
        /// Lazily yields one tile per on-call team, sorted by name. The team query and the sort run
        /// only when the sequence is first enumerated. The comparison uses string.Compare on TeamName,
        /// and the sort runs before the empty-name filter below.
        /// </summary>
        public static IEnumerable<DashboardTileInfo> GetOnCallDashboard(UserInfo user, ScopeTypes scope, bool managedOnly, bool plannedOnly)
        {
            // Sort is called on this collection, so it must be a list, and the list from
            // OnCallManager is reordered in place.
            var onCallTeams = OnCallManager.GetOnCallTeamInfos(user, scope, managedOnly, plannedOnly);

            // string.Compare places a null name before any non-null name, so teams with a null
            // name end up first in the order and are then dropped by the check below.
            onCallTeams.Sort(delegate (OnCallTeamInfo x, OnCallTeamInfo y)
            {
                return string.Compare(x.TeamName, y.TeamName);
            });

            // The current time is captured once, when enumeration starts, so every tile in one
            // pass is compared against the same UTC date.
            var now = DateTime.UtcNow;

            foreach (var onCallTeamInfo in onCallTeams)
            {
                if (!string.IsNullOrEmpty(onCallTeamInfo.TeamName))
                {
                    // These defaults stand when a team has no PlanEnd: a gray tile, the "none"
                    // icon and the "not planned" text.
                    var color = TileControlColors.Gray;
                    var icon = "~/images/stylized/tile_status_none_24.png";
                    var text = Resources.StringTable.DASHBOARD_ON_CALL_NOT_PLANNED;

                    if (onCallTeamInfo.PlanEnd.HasValue)
                    {
                        // A gap that starts before the plan end takes priority and turns the tile
                        // orange with the gap date. For example, PlanEnd on the 30th with
                        // PlanFirstGap on the 10th shows "gap on the 10th". A gap on or after the
                        // end date falls through to the end-date checks.
                        if (onCallTeamInfo.PlanFirstGap.HasValue && onCallTeamInfo.PlanFirstGap.Value < onCallTeamInfo.PlanEnd.Value)
                        {
                            color = TileControlColors.Orange;
                            text = string.Format(Resources.StringTable.DASHBOARD_ON_CALL_GAP_ON_FORMAT, onCallTeamInfo.PlanFirstGap.Value.ToLocalTime().ToShortDateString());
                            icon = "~/images/stylized/tile_status_error_24.png";
                        }
                        else if (onCallTeamInfo.PlanEnd.Value.Date < now.Date)
                        {
                            color = TileControlColors.Orange;
                            text = string.Format(Resources.StringTable.DASHBOARD_ON_CALL_PLANNED_UNTIL_FORMAT, onCallTeamInfo.PlanEnd.Value.ToLocalTime().ToShortDateString());
                            icon = "~/images/stylized/tile_status_error_24.png";
                        }
                        else
                        {
                            color = TileControlColors.Green;
                            text = string.Format(Resources.StringTable.DASHBOARD_ON_CALL_PLANNED_UNTIL_FORMAT, onCallTeamInfo.PlanEnd.Value.ToLocalTime().ToShortDateString());
                            icon = "~/images/stylized/tile_status_check_24.png";
                        }
                    }

                    var subText = string.Empty;

                    // The description wins over tags when its option is set and it is not blank.
                    // Tags are used only when their option is set and the list is non-null and
                    // non-empty; they are joined with ", ". Otherwise SubText stays empty.
                    if (onCallTeamInfo.TeamOptions.HasFlag(TeamOptions.ShowTeamDescriptionOnOnCallTile) && !string.IsNullOrWhiteSpace(onCallTeamInfo.TeamDescription))
                    {
                        subText = onCallTeamInfo.TeamDescription;
                    }
                    else if (onCallTeamInfo.TeamOptions.HasFlag(TeamOptions.ShowTeamTagsOnOnCallTile) && onCallTeamInfo.TeamTags?.Any() == true)
                    {
                        subText = string.Join(", ", onCallTeamInfo.TeamTags);
                    }

                    // Id carries the team id, and the planning-page link is built by string
                    // interpolation with teamId in the query, not through WebIOHelper.
                    yield return new DashboardTileInfo()
                    {
                        Id = onCallTeamInfo.TeamId,
                        TileColor = color,
                        Icon = icon,
                        Text = onCallTeamInfo.TeamName,
                        SubText = subText,
                        Description = text,
                        Url = $"~/pages/OnCallPlanning.aspx?teamId={onCallTeamInfo.TeamId}"
                    };
                }
            }
        }

        /// <summary>
        /// Returns the cached tile for a definition id. It returns null when the session holds no
        /// dictionary yet or the dictionary has no entry for that id.
        /// </summary>
        public static DashboardTileInfo GetCachedTileInfo(int iDefinitionId)
        {
            lock (m_objCacheLock)
            {
                var dict = HttpContextManager.Session["TILE_INFO"] as Dictionary<int, DashboardTileInfo>;

                if (dict == null)
                    return null;

                if (dict.ContainsKey(iDefinitionId))
                    return dict[iDefinitionId];

                return null;
            }
        }

        /// <summary>
        /// Clears every cached tile for the session at once by nulling the key. The next
        /// SetCachedTileInfo call creates a new dictionary. Nothing happens when no session is
        /// available.
        /// </summary>
        public static void ClearCache()
        {
            lock (m_objCacheLock)
            {
                if (HttpContextManager.Session != null)
                {
                    HttpContextManager.Session["TILE_INFO"] = null;
                }
            }
        }

        /// <summary>
        /// A null tileInfo removes the entry for the id; any other value adds or overwrites it. The
        /// dictionary is written back to the session on every call, so one created here on first
        /// use is stored. For example, the first call with id 5 stores {5: tile}.
        /// </summary>
        public static void SetCachedTileInfo(int iDefinitionId, DashboardTileInfo tileInfo)
        {
            lock (m_objCacheLock)
            {
                var dict = HttpContextManager.Session["TILE_INFO"] as Dictionary<int, DashboardTileInfo>;

                if (dict == null)
                    dict = new Dictionary<int, DashboardTileInfo>();

                if (tileInfo == null)
                {
                    dict.Remove(iDefinitionId);
                }
                else
                {
                    dict[iDefinitionId] = tileInfo;
                }

                HttpContextManager.Session["TILE_INFO"] = dict;
            }
        }

        /// <summary>
        /// The builder receives the already resolved scope. It returns null to mean "no tile for
        /// this user".
        /// </summary>
        private delegate DashboardTileInfo GetTileDelegate(ScopeTypes scope);

        /// <summary>
        /// This is the shared path for the definition-id tiles: a permission gate, then a cache
        /// read or a build, then a cache write.
        /// </summary>
        private static DashboardTileInfo GetTileInfo(int? nDefinitionId, UserInfo userInfo, PermissionTypes permission, bool bStateOnlyIfAvailable, GetTileDelegate getTileInfo)
        {
            var scope = RoleManager.GetPermissionScope(userInfo, permission);
            // A null scope, None or No stops here. The builder is not called and the cache is not
            // touched.
            if (!scope.HasValue || scope.Value == ScopeTypes.None || scope.Value == ScopeTypes.No)
            {
                return null;
            }

            // In state-only mode with an id, only the cache is consulted and nothing is built. A
            // cache miss therefore returns null even when the user has permission.
            if (bStateOnlyIfAvailable && nDefinitionId.HasValue)
            {
                return GetCachedTileInfo(nDefinitionId.Value);
            }

            // A non-null result is cached under the id. A null result leaves any earlier cached
            // entry in place. Without an id, the result is returned but never cached.
            var tileInfo = getTileInfo(scope.Value);
            if (tileInfo != null && nDefinitionId.HasValue)
            {
                SetCachedTileInfo(nDefinitionId.Value, tileInfo);
            }

            return tileInfo;
        }

        /// <summary>
        /// The builder returns null, so no tile and no cache entry, when restrictions is null or
        /// ticketing is disabled.
        /// </summary>
        public static DashboardTileInfo GetTileInfoAlertCenter(int? nDefinitionId, LicenseRestrictions restrictions, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            var userInfo = identity.UserInfo;

            return GetTileInfo(nDefinitionId, userInfo, PermissionTypes.ViewAlert, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        if (restrictions != null && restrictions.IsTicketingDisabled == false)
                        {
                            var stateCounts = AlertManager.GetAlertStatusCounts(userInfo, scope, userInfo.IsGlobalAdmin(), null, null);
                            // The count adds open, overdue and acknowledged alerts, and any
                            // nonzero total makes the tile red.
                            var iAlertCount = stateCounts.Open + stateCounts.Overdue + stateCounts.Acknowledged;

                            // determine color
                            var color = (int)(iAlertCount > 0 ? TileControlColors.Red : TileControlColors.Green);

                            // The link picks the first non-empty view in the order Open, Overdue,
                            // Acknowledged, and stays on Open when all are zero. For example,
                            // Open=0, Overdue=2 and Acknowledged=5 links to the Overdue view with
                            // a red count of 7. The URL is relative ("AlertCenter.aspx"), unlike
                            // the app-rooted paths used elsewhere.
                            var strStatus = ((int)Evtaria.Models.Alerts.AlertStatusViews.Open).ToString();

                            if (stateCounts.Open == 0)
                            {
                                if (stateCounts.Overdue > 0)
                                {
                                    strStatus = ((int)Evtaria.Models.Alerts.AlertStatusViews.Overdue).ToString();
                                }
                                else if (stateCounts.Acknowledged > 0)
                                {
                                    strStatus = ((int)Evtaria.Models.Alerts.AlertStatusViews.Acknowledged).ToString();
                                }
                            }

                            var url = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.status, strStatus, "AlertCenter.aspx");

                            return new DashboardTileInfo()
                            {
                                TileColor = (TileControlColors)color,
                                Url = url,
                                Count = iAlertCount
                            };
                        }

                        return null;
                    });
        }

        /// <summary>
        /// The tile is gated by ViewAlertReports, but the builder does not use the passed scope. It
        /// looks up the ViewAlert and ViewPolicy scopes itself.
        /// </summary>
        public static DashboardTileInfo GetTileInfoInsights(int? nDefinitionId, LicenseRestrictions restrictions, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            var userInfo = identity.UserInfo;

            return GetTileInfo(nDefinitionId, userInfo, PermissionTypes.ViewAlertReports, bStateOnlyIfAvailable,
                (scope) =>
                {
                    var ticketsScope = RoleManager.GetPermissionScope(identity.UserInfo, PermissionTypes.ViewAlert);
                    var alertTagsScope = RoleManager.GetPermissionScope(identity.UserInfo, PermissionTypes.ViewPolicy);

                    // The count is 0 when either of the two scopes is null. A None scope still has
                    // a value and is passed through to the query.
                    var iActiveTagCount = ticketsScope.HasValue && alertTagsScope.HasValue ? TicketDataManager.GetAlertTagsActiveCount(
                        userInfo, ticketsScope.Value, alertTagsScope.Value, userInfo.IsGlobalAdmin()) : 0;

                    return new DashboardTileInfo()
                    {
                        Count = iActiveTagCount,
                    };
                });
        }

        /// <summary>
        /// The event count is queried by user id, the global-admin flag and the incoming search
        /// criteria; the resolved scope is not passed on.
        /// </summary>
        public static DashboardTileInfo GetTileInfoIncomingEvents(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewEventsHistory, bStateOnlyIfAvailable,
                (scope) =>
                {
                    var iEventCount = EventsDataManager.GetEventsCount(identity.UserInfo.Id, identity.IsGlobalAdmin, EventsSearchCriteria.Incoming);

                    return new DashboardTileInfo()
                    {
                        Count = iEventCount,
                    };
                });
        }

        /// <summary>
        /// Builds incoming-direction search criteria for the identity taken from
        /// MMIdentity.Current, not from a parameter.
        /// </summary>
        private static EventsSearchCriteria GetEventSearchCriteria()
        {
            var identity = MMIdentity.Current;

            var oSearchCriteria = new EventsSearchCriteria();
            oSearchCriteria.Direction = EventDirection.Incoming;

            // check if user has a restriction
            if (RoleManager.ValidatePermissions(identity.UserInfo,
                new PermissionRequirement[] { new PermissionRequirement() { Type = PermissionTypes.ViewEventsHistory, Scope = ScopeTypes.Team } }))
            {
                oSearchCriteria.Username = identity.Name;
            }

            return oSearchCriteria;
        }

        public static DashboardTileInfo GetTileInfoAlertPolicies(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewPolicy, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // bMyOnly is true when the scope has the System or Team flag. In that case
                        // the tile gets DASHBOARD_ALERTS_POLICIES; otherwise it gets the _ME
                        // variant. The same pattern decides the titles of the team, feed and
                        // remote-action tiles.
                        bool bMyOnly = (scope & (ScopeTypes.System | ScopeTypes.Team)) > 0;

                        var count = PolicyDataManager.GetPoliciesCount(identity.ID, scope, identity.IsGlobalAdmin);

                        // The tile is green when at least one policy counts and red when none do.
                        return new DashboardTileInfo()
                        {
                            TileColor = count > 0 ? TileControlColors.Green : TileControlColors.Red,
                            Count = count,
                            Text = bMyOnly ? Resources.StringTable.DASHBOARD_ALERTS_POLICIES : Resources.StringTable.DASHBOARD_ALERTS_POLICIES_ME
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoMessages(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewMessage, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // One criteria object is reused for both queries. Direction is changed
                        // between the two calls, so this order yields the outbound count first,
                        // then the inbound one. The tile shows their sum.
                        var criteria = new MessageSearchCriteria();

                        var userInfo = identity.UserInfo;

                        criteria.Direction = MessageDirection.Outbound;
                        var outgoingMessageCount = MessageDataManager.GetMessageCount(scope, userInfo, userInfo.IsGlobalAdmin(), criteria);

                        criteria.Direction = MessageDirection.Inbound;
                        var incomingMessageCount = MessageDataManager.GetMessageCount(scope, userInfo, userInfo.IsGlobalAdmin(), criteria);

                        return new DashboardTileInfo()
                        {
                            Count = outgoingMessageCount + incomingMessageCount
                        };
                    });
        }


        public static DashboardTileInfo GetTileInfoCalloutPlans(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewCallout, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // The false argument separates this count from the raise tile's call,
                        // which passes true. A count of zero makes the tile red.
                        int iCount = CalloutManager.GetCount(identity.UserInfo, scope, false);
                        return new DashboardTileInfo()
                        {
                            TileColor = iCount == 0 ? TileControlColors.Red : TileControlColors.Green,
                            Count = iCount
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoCalloutsJournal(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewCalloutHistory, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // Both counts use the same parameters object. The first runs with its
                        // default states and supplies the displayed count. Setting States to
                        // Active afterwards changes that object for the second count only, which
                        // is why the order matters.
                        var queryParams = new CalloutDataManager.QueryInstancesParameters(identity.UserInfo, scope, identity.IsGlobalAdmin);

                        var iInstanceCount = CalloutDataManager.GetCalloutInstanceCount(queryParams);

                        queryParams.States = CalloutDataManager.InstanceStates.Active;

                        var iRaisedInstanceCount = CalloutDataManager.GetCalloutInstanceCount(queryParams);

                        // The color depends on active instances only: red while any are active,
                        // green otherwise. The number shown is the total from the first query.
                        return new DashboardTileInfo()
                        {
                            TileColor = iRaisedInstanceCount > 0 ? TileControlColors.Red : TileControlColors.Green,
                            Count = iInstanceCount
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoCalloutsRaise(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            // This tile shares the ViewCalloutHistory permission with the journal tile, but it
            // counts through CalloutManager with true. A count of zero makes it red.
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewCalloutHistory, bStateOnlyIfAvailable,
                (scope) =>
                {
                    var iCount = CalloutManager.GetCount(identity.UserInfo, scope, true);
                    return new DashboardTileInfo()
                    {
                        TileColor = iCount == 0 ? TileControlColors.Red : TileControlColors.Green,
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoUsers(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            // The users tile is gated by EditUser, not a view permission, and counts users by the
            // identity's id and scope.
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.EditUser, bStateOnlyIfAvailable,
                (scope) =>
                {
                    int iCount = UserDataManager.GetUserCount(identity.ID, scope);
                    return new DashboardTileInfo()
                    {
                        TileColor = iCount == 0 ? TileControlColors.Red : TileControlColors.Green,
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoUserRoles(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewRole, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // Counts all roles returned for the false argument, ignoring the resolved
                        // scope. A null list counts as 0, which makes the tile red.
                        var userRoles = RoleManager.GetUserRolesData(false);

                        var iCount = userRoles == null ? 0 : userRoles.Count;
                        return new DashboardTileInfo()
                        {
                            TileColor = iCount == 0 ? TileControlColors.Red : TileControlColors.Green,
                            Count = iCount
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoTenants(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.EditTenants, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // A null tenant list counts as 0, which makes the tile red.
                    var tenants = TenantManager.GetTenants();

                    var iCount = tenants == null ? 0 : tenants.Count;
                    return new DashboardTileInfo()
                    {
                        TileColor = iCount == 0 ? TileControlColors.Red : TileControlColors.Green,
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoTeams(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewTeam, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        bool bMyOnly = (scope & (ScopeTypes.System | ScopeTypes.Team)) > 0;

                        // The last argument to the team count is null, and the title follows the
                        // bMyOnly rule described for the policies tile.
                        int iCount = ServiceTeamDataManager.GetTeamsCount(identity.ID, scope, identity.IsGlobalAdmin, null);
                        return new DashboardTileInfo()
                        {
                            TileColor = iCount == 0 ? TileControlColors.Red : TileControlColors.Green,
                            Count = iCount,
                            Text = bMyOnly ? Resources.StringTable.DASHBOARD_TEAMS : Resources.StringTable.DASHBOARD_TEAMS_ME
                        };
                    });
        }


        public static DashboardTileInfo GetTileInfoFeeds(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewFeed, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        bool bMyOnly = (scope & (ScopeTypes.System | ScopeTypes.Team)) > 0;

                        // Feed tiles set no TileColor. Only the count and the scope-dependent
                        // title are filled.
                        int iCount = FeedDataManager.GetFeedCount(new QueryParameters(identity.UserInfo, scope, identity.IsGlobalAdmin), null, null);
                        return new DashboardTileInfo()
                        {
                            Count = iCount,
                            Text = bMyOnly ? Resources.StringTable.DASHBOARD_SUBSCRIPTION_FEEDS : Resources.StringTable.DASHBOARD_SUBSCRIPTION_FEEDS_ME
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoSubscriptionUsers(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewSubscriptionUser, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // The subscription-user count also takes the viewing user's own
                    // subscription-user flag.
                    int iCount = SubscriptionUserDataManager.GetCount(identity.ID, scope, identity.UserInfo.IsSubscriptionUser);
                    return new DashboardTileInfo()
                    {
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoAD(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ImportAD, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // The synced-team count ignores scope and user entirely; the tile is gated
                    // only by the ImportAD permission.
                    int iCount = ActiveDirectoryDataManager.GetSyncedTeamCount();
                    return new DashboardTileInfo()
                    {
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoCloudTeams(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.EditCloudTeams, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // The cloud-teams tile is always blue, whatever the count. A null list counts
                    // as 0.
                    var cloudTeams = CloudTeamsManager.GetLinkedLocalCloudTeams();

                    var iCount = cloudTeams == null ? 0 : cloudTeams.Count;
                    return new DashboardTileInfo()
                    {
                        TileColor = TileControlColors.Blue,
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoOnCallSchedules(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewOnCallPlan, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // Two separate queries are made: one checks for any team problem, which drives
                    // red or green, and the other counts teams, which is the number shown.
                    var bProblem = OnCallManager.AnyOnCallTeamProblems(identity.UserInfo, scope);
                    var iCount = OnCallManager.GetOnCallTeamCount(identity.UserInfo, scope);
                    return new DashboardTileInfo()
                    {
                        TileColor = bProblem ? TileControlColors.Red : TileControlColors.Green,
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoWhosOnCall(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewWhoIsOnCall, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // The scope here comes from GetUserScopeForWhosOnCallTeams, not from the
                    // resolved permission scope. DateTime.UtcNow is read twice, once for the
                    // parameters and once for the call, so the two values can differ slightly.
                    var counts = OnCallDataManager.GetCurrentOnCallCounts(new OnCallDataManager.GetOnCallInfosParams(OnCallManager.GetUserScopeForWhosOnCallTeams(identity.UserInfo),
                        identity.UserInfo, identity.IsGlobalAdmin)
                    {
                        PlannedOnly = true,
                        TeamsActive = true,
                        FilterScheduleTeamsNotInSchedule = true,
                        DateTime = DateTime.UtcNow
                    }, DateTime.UtcNow);

                    // A null unavailable count is treated as no problem. The tile turns red only
                    // when that count has a value above zero.
                    var problems = counts.CurrentUnavailableOnCallUserCount.HasValue && counts.CurrentUnavailableOnCallUserCount.Value > 0;

                    return new DashboardTileInfo()
                    {
                        TileColor = problems ? TileControlColors.Red : TileControlColors.Green,
                        Count = counts.CurrentOnCallUserCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoMultiTeamSchedules(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewSchedule, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // The schedule count passes null as its last filter argument, and the tile
                    // gets no color.
                    int iCount = ScheduleDataManager.GetScheduleCount(identity.ID, scope, identity.IsGlobalAdmin, null);
                    return new DashboardTileInfo()
                    {
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoRemoteActionPolicies(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewRemoteAction, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        bool bMyOnly = (scope & (ScopeTypes.System | ScopeTypes.Team)) > 0;

                        // The title follows the bMyOnly rule described for the policies tile. This
                        // tile sets no color.
                        int iCount = ActionDataManager.GetRemoteActionsCount(identity.ID, scope, identity.IsGlobalAdmin);
                        return new DashboardTileInfo()
                        {
                            Count = iCount,
                            Text = bMyOnly ? Resources.StringTable.DASHBOARD_REMOTE_ACTIONS : Resources.StringTable.DASHBOARD_REMOTE_ACTIONS_ME
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoRemoteActionsJournal(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewRemoteActionHistory, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        int iCount = ActionDataManager.GetJobHistoryCount(identity.ID, scope, identity.IsGlobalAdmin);
                        return new DashboardTileInfo()
                        {
                            Count = iCount,
                        };
                    });
        }

        public static DashboardTileInfo GetTileInfoSystemLog(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewSystemLog, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // The system-log count is read without scope or user and cast to int for
                    // Count.
                    int iCount = (int)SystemLogDataManager.GetCount();
                    return new DashboardTileInfo()
                    {
                        Count = iCount
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoLicensing(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.EditLicense, bStateOnlyIfAvailable,
                (scope) =>
                {
                    // These defaults apply when no license info is available: an orange tile with
                    // the "unknown" text and description.
                    var info = LicenseManager.GetLicenseInfo();

                    var strText = Resources.StringTable.DASHBOARD_LICENSE_UNKNOWN;
                    var strDescription = Resources.StringTable.DASHBOARD_LICENSE_UNKNOWN_DESCRIPTION;
                    var color = TileControlColors.Orange;

                    if (info != null)
                    {
                        strText = info.EditionMainShort;

                        if (info.IsValid)
                        {
                            var restrictions = LicenseRestrictions.GetLicenseRestrictions();

                            // A limited version takes priority over the expiry and CAL checks: the
                            // tile is orange with the upgrade text.
                            if (restrictions != null && restrictions.IsLimitedVersion)
                            {
                                color = TileControlColors.Orange;
                                strDescription = Resources.StringTable.DASHBOARD_LICENSE_UPGRADE;
                            }
                            else if (info.ExpiresIn.HasValue)
                            {
                                // More than 4 whole days left is green; 4 or fewer is red. For
                                // example, 3 days 5 hours is red and shows 3 days. 0 days 7 hours
                                // is red and shows 7 hours instead.
                                color = info.ExpiresIn.Value.Days > 4 ? TileControlColors.Green : TileControlColors.Red;
                                if (info.ExpiresIn.Value.Days > 0)
                                {
                                    strDescription = String.Format(Resources.StringTable.DASHBOARD_LICENSE_EXPIRES_IN, info.ExpiresIn.Value.Days);
                                }
                                else
                                {
                                    strDescription = String.Format(Resources.StringTable.DASHBOARD_LICENSE_EXPIRES_IN_HOURS, info.ExpiresIn.Value.Hours);
                                }
                            }
                            else
                            {
                                // Without an expiry, the remaining CAL share is computed with
                                // integer division. For example, 10 of 100 remaining gives 10%,
                                // which is red because it needs more than 10, while 11 gives
                                // green. Zero CALs gives 0% and red, with no division.
                                var iRemainingPercent = info.UserCALs == 0 ? 0 : ((info.UserCALsRemaining * 100) / info.UserCALs);
                                color = iRemainingPercent > 10 ? TileControlColors.Green : TileControlColors.Red;
                                strDescription = String.Format(Resources.StringTable.DASHBOARD_LICENSE_CALS_REMAINING, info.UserCALsRemaining);
                            }
                        }
                        else
                        {
                            // For an invalid license, the edition text is replaced by the validity
                            // status and its description, on orange.
                            color = TileControlColors.Orange;
                            strText = info.ValidityStatus;
                            strDescription = info.ValidityStatusDescription;
                        }
                    }

                    return new DashboardTileInfo()
                    {
                        TileColor = color,
                        Text = strText,
                        Description = strDescription
                    };
                });
        }

        public static DashboardTileInfo GetTileInfoMyProfile(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            // Gated by EditUser. The contact-address check goes to the subscription-user store for
            // subscription users and to the profile store for everyone else. The tile is green
            // when an address exists and has no count.
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.EditUser, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        bool bHasContactAddress;

                        if (!identity.UserInfo.IsSubscriptionUser)
                        {
                            bHasContactAddress = ProfileDataManager.HasContactAddress(identity.ID);
                            return new DashboardTileInfo()
                                       {
                                           TileColor = bHasContactAddress ? TileControlColors.Green : TileControlColors.Red,
                                       };
                        }
                        else
                        {
                            bHasContactAddress = SubscriptionUserDataManager.HasContactAddress(identity.ID);
                            return new DashboardTileInfo()
                                       {
                                           TileColor = bHasContactAddress ? TileControlColors.Green : TileControlColors.Red,
                                       };
                        }
                    });
        }

        public static DashboardTileInfo GetTileInfoMyFeeds(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewFeed, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // The tile is green when the user has at least one subscription.
                        var iSubscriptionsCount = SubscriptionsDataManager.GetSubscriptionsCountForUser(identity.ID, identity.UserInfo.IsSubscriptionUser);

                        return new DashboardTileInfo()
                                   {
                                       TileColor = iSubscriptionsCount > 0 ? TileControlColors.Green : TileControlColors.Red,
                                       Count = iSubscriptionsCount
                                   };
                    });
        }

        public static DashboardTileInfo GetTileInfoGetTheApp(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.RegisterSmartphone, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // Subscription users get null here, so no tile is shown and nothing is
                        // cached. Other users are green once a smartphone is registered.
                        if (!identity.UserInfo.IsSubscriptionUser)
                        {
                            var bHasRegisteredSmartphones = ProfileDataManager.HasRegisteredSmartphone(identity.ID);
                            return new DashboardTileInfo()
                            {
                                TileColor = bHasRegisteredSmartphones ? TileControlColors.Green : TileControlColors.Red,
                            };
                        }

                        return null;
                    });
        }

        public static DashboardTileInfo GetTileInfoFirstSteps(int? nDefinitionId, MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            return GetTileInfo(nDefinitionId, identity.UserInfo, PermissionTypes.ViewHelp, bStateOnlyIfAvailable,
                (scope) =>
                    {
                        // The count is the number of help steps returned for this user, computed
                        // with LINQ Count() over the returned sequence.
                        int iCount = HelpDataManager.GetStepsForUser(identity.UserInfo).Count();
                        return new DashboardTileInfo()
                        {
                            Count = iCount,
                        };
                    });
        }

        /// <summary>
        /// This overload takes no definition id. It has no permission check and no caching, and it
        /// builds the link itself.
        /// </summary>
        public static DashboardTileInfo GetTileInfoMyFeeds(MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            int iSubscriptionsCount = SubscriptionsDataManager.GetSubscriptionsCountForUser(identity.ID, identity.UserInfo.IsSubscriptionUser);
            string strLink;
            // Subscription users link to their own edit page on tab 2, while regular users link to
            // Users.aspx on tab 4. Both links then get the edit action, the user's id and sub-tab
            // 1, in that order.
            if (identity.UserInfo.IsSubscriptionUser)
            {
                strLink = "SubscriptionUsers.aspx";
                strLink = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.selectedTab, "2", strLink);
            }
            else
            {
                strLink = "Users.aspx";
                strLink = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.selectedTab, "4", strLink);
            }
            strLink = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.action, "edit", strLink);
            strLink = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.id, identity.ID.ToString(), strLink);
            strLink = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(ReqParams.CUR_SUBTAB_ID, "1", strLink);

            // Icon holds the short name "rss", not an image path as the tag-based tiles use.
            return new DashboardTileInfo()
            {
                TileColor = iSubscriptionsCount > 0 ? TileControlColors.Green : TileControlColors.Red,
                Icon = "rss",
                Url = strLink,
                Text = Resources.StringTable.DASHBOARD_SUBSCRIPTION_FEEDS_ME,
                Count = iSubscriptionsCount
            };
        }

        public static DashboardTileInfo GetTileInfoAlertsOnOff(MMIdentity identity, bool bStateOnlyIfAvailable)
        {
            // This repeats the alerts on/off logic of the tag-based tile, but uses short icon
            // names in place of image paths and sets no Url.
            var userStatus = ProfileDataManager.GetUserStatus(identity.ID);
            var bAlertsOff = userStatus.HasFlag(Evtaria.Common.Definitions.UserStatus.AlertingUnavailable);

            return new DashboardTileInfo()
            {
                TileColor = bAlertsOff ? TileControlColors.Red : TileControlColors.Green,
                Icon = bAlertsOff ? "alert_off" : "alert_on",
                Text = bAlertsOff ? Resources.StringTable.DASHBOARD_ALERTS_OFF : Resources.StringTable.DASHBOARD_ALERTS_ON,
                Tag = TILE_TAG_ALERTS_ON_OFF
            };
        }
    }
}
