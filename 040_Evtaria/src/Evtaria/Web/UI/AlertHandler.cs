/*
 * Serves the alert center's AJAX page methods: alert counts, one page of alerts, entity filter
 * choices and the details of one alert. Each public web method only hands a lambda to
 * PerformWebMethodAction together with a permission requirement, and the internal action does the
 * work, so the actions can also be called without going through the web method layer. The actions
 * turn the raw integer arguments into enum filters, ask RoleManager for the caller's ViewAlert
 * scope, query the alert managers with that scope, and wrap the outcome in a PageMethodResult
 * whose Status is PAGE_METHOD_STATUS_OK or "ERROR". Alert lists and alert details are formatted
 * with the DateTimeManager of the page instance handling the request, which is created on first
 * use.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.SessionState;
using Evtaria.Models.Alerts;
using Evtaria.Web.UI.Alerts;
using Evtaria.Models.AccessControl;
using Evtaria.Web.UI.Roles;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Web.Security.EnterpriseAlert;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Declaring IReadOnlySessionState asks ASP.NET for read-only session access for requests
    /// handled by this page.
    /// </summary>
    public class AlertHandler : BasePageSlim, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// The page lifecycle hooks are left empty; requests to this page do their work in the
        /// static web methods below.
        /// </summary>
        protected override void OnPageInit(EventArgs e)
        {
        }

        protected override void OnPageLoad(object sender, EventArgs e)
        {
        }

        protected override void OnPagePreRender(EventArgs e)
        {
        }


        /// <summary>
        /// Sentinel severity value: when a request passes 4, no severity filter is applied at all,
        /// instead of the number being parsed into AlertSeverities.
        /// </summary>
        public static readonly int ALERT_SEVERITY_ALL = 4;
        public static readonly int DEFAULT_ENTITY_TYPE = 917503;
        public static readonly int DEFAULT_STATUS = 1;
        public static readonly int DEFAULT_SEVERITY = ALERT_SEVERITY_ALL;
        /// <summary>
        /// Rows per page, used by GetAlertsAction to compute the row bounds it hands to the alert
        /// manager.
        /// </summary>
        public static readonly int DEFAULT_PAGE_SIZE = 200;
        public static readonly int DEFAULT_AUTO_REFRESH_INTERVAL = 1000 * 10;

        #region Web Methods

        #region Alert Center
        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetAlertCounts(int nEntityType, int? nEntityId, int nSeverity, string strSearch, string /*ignored*/ strRequestId)
        {
            return PerformWebMethodAction(() => GetAlertCountsAction(nEntityType, nEntityId, nSeverity, strSearch), PermissionRequirements.ViewAlert);
        }

        internal static PageMethodResult GetAlertCountsAction(int nEntityType, int? nEntityId, int nSeverity, string strSearch)
        {
            try
            {
                // The argument dump is only formatted when debug logging is on, so normal requests
                // skip the string building.
                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebug("GET ALERT COUNTS START");
                    Logger.LogDebugFormat("Entity Type: {0} | Entity ID: {1} | | Severity: {2} | Search String: {3}", nEntityType, nEntityId.HasValue ? nEntityId.Value.ToString() : "None", nSeverity, strSearch);
                }

                // No entity id means no entity filter (null); with an id, the type number is
                // parsed with EntityTypes.All as the default given to ParseToEnum, so the filter
                // pairs the id with some type.
                EntityFilter entityFilter = !nEntityId.HasValue ? null : new EntityFilter
                {
                    Id = nEntityId.Value,
                    Type = nEntityType.ParseToEnum(EntityTypes.All)
                };

                AlertSeverities? alertSeverityFilter = null;

                // Example: nSeverity 4 leaves the filter null, meaning all severities; any other
                // value is parsed, with AlertSeverities.Low as the default handed to ParseToEnum.
                if (nSeverity != ALERT_SEVERITY_ALL)
                {
                    alertSeverityFilter = nSeverity.ParseToEnum(AlertSeverities.Low);
                }

                // A null or empty search becomes null so the manager sees no search; other text is
                // trimmed, and text of only spaces ends up as an empty string rather than null.
                strSearch = String.IsNullOrEmpty(strSearch) ? null : strSearch.Trim();

                Models.Profiles.UserInfo userInfo = MMIdentity.Current.UserInfo;

                // When GetPermissionScope returns null, no query runs and Counts is returned as
                // null with status OK, not as an error.
                var scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.ViewAlert);

                var alertCounts = scope != null ? Alerts.AlertManager.GetAlertStatusCounts(userInfo, scope.Value, userInfo.IsGlobalAdmin(), alertSeverityFilter, entityFilter, strSearch) : null;

                Logger.LogDebugFormat("Returning results...");

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = new AlertResult
                    {
                        Counts = alertCounts
                    }
                };
            }
            catch (DbException ex)
            {
                // Database failures get their own user message; DbException has to be caught
                // before the general Exception handler below.
                Logger.LogErrorFormat("A database error occurred while getting alert counts. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_ALERT_CENTER_DATABASE
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("An unexpected error occurred while getting alert counts. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_ALERT_CENTER_UNKNOWN
                };
            }
            finally
            {
                // The finally block writes the END line whether the action returned a result or an
                // error.
                Logger.LogDebug("GET ALERT COUNTS END");
            }
        }

        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetAlerts(int nEntityType, int? nEntityId, int nStatus, int nSeverity, int nPageIndex, bool bCurrentPageOnly, string strSearch, string /*ignored*/ strRequestId)
        {
            return PerformWebMethodAction(() => GetAlertsAction(nEntityType, nEntityId, nStatus, nSeverity, nPageIndex, bCurrentPageOnly, strSearch), PermissionRequirements.ViewAlert);
        }

        internal static PageMethodResult GetAlertsAction(int nEntityType, int? nEntityId, int nStatus, int nSeverity, int nPageIndex, bool bCurrentPageOnly, string strSearch)
        {
            try
            {
                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebug("GET ALERTS START");
                    Logger.LogDebugFormat("Entity Type: {0} | Entity ID: {1} | Status: {2} | Severity: {3} | Page Index: {4} | Current Page Only: {5} | Search String: {6}", nEntityType, nEntityId.HasValue ? nEntityId.Value.ToString() : "None", nStatus, nSeverity, nPageIndex, bCurrentPageOnly, strSearch);
                }

                var principal = MMIdentity.Current;
                string strUsername = principal.Name;
                // Row bounds for GetAlertInfos with DEFAULT_PAGE_SIZE 200. Current page only,
                // nPageIndex 2: nMaxRowIndex = 400 and nMinRowIndex = 200. Otherwise, nPageIndex
                // 2: nMaxRowIndex = 0 and nMinRowIndex = 600.
                int nMaxRowIndex = bCurrentPageOnly ? nPageIndex * DEFAULT_PAGE_SIZE : 0;
                int nMinRowIndex = bCurrentPageOnly ? DEFAULT_PAGE_SIZE : (nPageIndex + 1) * DEFAULT_PAGE_SIZE;

                // Status numbers are parsed with AlertStatusViews.AllVisible as the ParseToEnum
                // default.
                AlertStatusViews openState = nStatus.ParseToEnum(AlertStatusViews.AllVisible);
                EntityFilter entityFilter = !nEntityId.HasValue ? null : new EntityFilter
                {
                    Id = nEntityId.Value,
                    Type = nEntityType.ParseToEnum(EntityTypes.All)
                };

                AlertSeverities? alertSeverityFilter = null;

                if (nSeverity != ALERT_SEVERITY_ALL)
                {
                    alertSeverityFilter = nSeverity.ParseToEnum(AlertSeverities.Low);
                }

                strSearch = String.IsNullOrEmpty(strSearch) ? null : strSearch.Trim();

                Models.Profiles.UserInfo userInfo = principal.UserInfo;

                var scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.ViewAlert);

                // Same scope gate as the counts: a null scope skips the query and leaves alerts
                // null.
                var alerts = scope != null ? Alerts.AlertManager.GetAlertInfos(userInfo, scope.Value, userInfo.IsGlobalAdmin(), openState, alertSeverityFilter, entityFilter, nMaxRowIndex, nMinRowIndex, strSearch) : null;
                
                // A null list (no scope, or null from the manager) returns OK with a null Result,
                // so the client gets no Message either, unlike an empty list.
                if (alerts == null)
                {
                    Logger.LogDebugFormat("No alerts found.");

                    return new PageMethodResult
                    {
                        Status = PAGE_METHOD_STATUS_OK,
                        Result = null
                    };
                }

                Logger.LogDebugFormat("Alerts returned: {0}", alerts.Count);

                // The DateTimeManager belongs to the page instance serving this request, so the
                // static method reaches it through HttpContext; this relies on the current handler
                // being an AlertHandler.
                AlertHandler currentHandler = HttpContext.Current.CurrentHandler as AlertHandler;

                // Created lazily on first use within the request.
                if (currentHandler.DateTimeManager == null)
                {
                    currentHandler.InitDateTimeManager();                   
                }

                // Each alert's Time is overwritten with a display string derived from its
                // Timestamp before the list is serialized.
                alerts.ForEach(a =>
                {
                    a.Time = currentHandler.DateTimeManager.GetTimespanDisplayString(a.Timestamp);
                });

                Logger.LogDebugFormat("Returning results...");

                // An empty list is sent as null Alerts. The message is omitted only when
                // nPageIndex is 0 or 1 and alerts came back; page index 2 with 200 alerts still
                // carries the GetNoAlertsMessage text, as does page 0 with no alerts.
                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = new AlertResult
                    {
                        Alerts = alerts.Count > 0 ? alerts.ToArray() : null,
                        Message = nPageIndex <= 1 && alerts.Count > 0 ? null : Alerts.AlertManager.GetNoAlertsMessage(scope, nStatus, nSeverity, strSearch)
                    }
                };
            }
            catch (DbException ex)
            {
                Logger.LogErrorFormat("A database error occurred while getting alerts. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_ALERT_CENTER_DATABASE
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("An unexpected error occurred while getting alerts. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_ALERT_CENTER_UNKNOWN
                };
            }
            finally
            {
                Logger.LogDebug("GET ALERTS END");
            }
        }
        #endregion

        #region Filter Items
        [WebMethod(EnableSession = false)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetFilterItems(EntityTypes nEntityType, string strSearch)
        {
            // Unlike the other web methods this passes true instead of a PermissionRequirements
            // value, and the method runs with session disabled.
            return PerformWebMethodAction(() => GetFilterItemsAction(nEntityType, strSearch), true);
        }

        internal static PageMethodResult GetFilterItemsAction(EntityTypes entityType, string search)
        {
            // Here the START logging sits before the try, outside the error handling; the finally
            // still writes END.
            if (Logger.IsDebugLogging)
            {
                Logger.LogDebug("GET FILTER ITEMS START");
                Logger.LogDebugFormat("Entity Type: {0} | Search String: {1}", entityType, search);
            }

            try
            {
                var principal = MMIdentity.Current;
                Models.Profiles.UserInfo userInfo = principal.UserInfo;
                // Uses GetUserScope rather than GetPermissionScope, and the scope is passed on to
                // the entity query without a null check.
                var scope = RoleManager.GetUserScope(userInfo, PermissionTypes.ViewAlert);

                var entities = EntityManager.GetAlertCenterFilterEntities(userInfo, userInfo.IsGlobalAdmin(), entityType, scope, search);

                // A null or empty entity list yields a null Result rather than an empty list.
                List<AlertEntityInfo> alertCenterFilterInfos = entities != null && entities.Count > 0 ? AlertEntityInfo.FromEntities(entities) : null;

                Logger.LogDebugFormat("Returning results...");

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = alertCenterFilterInfos
                };
            }
            catch (DbException ex)
            {
                Logger.LogErrorFormat("A database error occurred while getting alerts. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_ALERT_CENTER_DATABASE
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("An unexpected error occurred while getting alerts. Exception: {0}", Logger.FormatExceptionLogString(ex));

                return new PageMethodResult
                {
                    Status = "ERROR",
                    StatusDescription = Resources.UserMessages.ERROR_ALERT_CENTER_UNKNOWN
                };
            }
            finally
            {
                Logger.LogDebug("GET FILTER ITEMS END");
            }
        }
        #endregion

        #region Alert Details
        [WebMethod(EnableSession = true)]
        [ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetAlertDetails(int nAlert, bool bChangesOnly)
        {
            // This action has no try/catch of its own, so any exception propagates to
            // PerformWebMethodAction.
            return PerformWebMethodAction(() =>
            {
                var currentHandler = HttpContext.Current.CurrentHandler as AlertHandler;

                // The DateTimeManager has to exist before its TimeZoneDisplay is read for the
                // manager settings below.
                if (currentHandler.DateTimeManager == null)
                {
                    currentHandler.InitDateTimeManager();
                }

                Models.Profiles.UserInfo userInfo = MMIdentity.Current.UserInfo;

                var scope = RoleManager.GetPermissionScope(userInfo, PermissionTypes.ViewAlert);

                // alert is null when there is no ViewAlert scope or GetAlertDetails returns null;
                // the timeline items then stay null.
                var alert = scope != null ? DataAccess.EA.Alerts.TicketDataManager.GetAlertDetails(userInfo, scope.Value, userInfo.IsGlobalAdmin(), nAlert) : null;

                List<Models.Mobile.Alerts.AlertTimelineItem> timelineItems = null;

                if (alert != null)
                {
                    timelineItems = DataAccess.Mobile.Alerts.AlertsDataManager.GetAlertTimelineNonAlertActions(alert);
                }

                var managerSettings = new Alerts.AlertDetailsManagerSettings
                {
                    TimeZoneDisplay = currentHandler.DateTimeManager.TimeZoneDisplay
                };

                // The manager is built and called even when alert is null; the timeline is
                // attached to the notification details before GetUIAlertDetails produces the
                // result, with bChangesOnly passed through.
                AlertDetailsManager manager = new AlertDetailsManager(managerSettings);
                manager.AddTimelineToNotificationDetails(alert, timelineItems);
                return manager.GetUIAlertDetails(alert, bChangesOnly);
            }, PermissionRequirements.ViewAlert);
        }
        #endregion

        #endregion
    }
}
