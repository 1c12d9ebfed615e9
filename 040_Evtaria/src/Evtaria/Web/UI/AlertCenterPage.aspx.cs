/*
 * Runs the alert center page. On its first load it reads the status, severity and entity filters
 * from the request, uses the class defaults in place of negative values, and shows any message
 * left in the session. It also exposes four static web methods that page script can call:
 * forwarding alerts, changing severities, changing status, and actions on a single alert's
 * details. Each public web method chooses a permission requirement and passes a worker, either an
 * internal method or a lambda, to PerformWebMethodAction. The workers call the alert and data
 * managers and turn a DbException or any other exception into an error PageMethodResult with a
 * user message. A Result array holds the ids of the alerts that were actually updated, and the
 * status text compares that count with the number requested.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Web.Script.Services;
using System.Web.UI.WebControls;
using System.Xml;

using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.AccessControl;

using Evtaria.Web.Security.EnterpriseAlert;

using PAGE_WEB_MESSAGES = Resources.UserMessages;
using PAGE_WEB_STRINGS = Resources.StringTable;

namespace Evtaria.Web.UI
{
    public partial class AlertCenterPage : BasePageSlim
    {
        /// <summary>
        /// OnPageLoad uses these filter defaults when the matching request parameter is negative;
        /// the default severity is the same value as ALERT_SEVERITY_ALL.
        /// </summary>
        public static readonly int ALERT_SEVERITY_ALL = 0x00000004;
        public static readonly int DEFAULT_ENTITY_TYPE = 917503;
        public static readonly int DEFAULT_STATUS = 1;
        public static readonly int DEFAULT_SEVERITY = AlertCenterPage.ALERT_SEVERITY_ALL;
        public static readonly int DEFAULT_PAGE_SIZE = 200;
        public static readonly int DEFAULT_AUTO_REFRESH_INTERVAL = 10000;

        /// <summary>
        /// Gives a typed view of the base Master; the cast throws InvalidCastException if the page
        /// runs under a master of any other type.
        /// </summary>
        public new global::MasterLayout Master
        {
            get { return (global::MasterLayout)base.Master; }
        }

        public int CurrentEntityType
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the request has no non-negative entity id; the other filters never stay unset
        /// on a first load, because they fall back to a default.
        /// </summary>
        public int? CurrentEntityId
        {
            get;
            set;
        }

        public int CurrentStatus
        {
            get;
            set;
        }

        public int CurrentSeverity
        {
            get;
            set;
        }

        public int CurrentPage
        {
            get;
            set;
        }

        public override bool DocumentEdgeModeEnabled
        {
            get { return true; }
        }

        #region Page Events

        /// <summary>
        /// This is the permission set for viewing the page; each web method below names its own
        /// requirement separately.
        /// </summary>
        protected override Roles.PermissionRequirement[] RequiredPermissions
        {
            get { return Roles.PermissionRequirements.ViewAlert; }
        }

        /// <summary>
        /// Runs at init, before load, so a license with ticketing disabled leads to
        /// RedirectForInsufficientLicense before any filter or session message is handled.
        /// </summary>
        protected override void OnPageInit(EventArgs e)
        {
            var restrictions = Evtaria.Web.UI.License.LicenseRestrictions.GetLicenseRestrictions();
            if (restrictions.IsTicketingDisabled)
            {
                RedirectForInsufficientLicense();
            }
        }

        protected override void OnPageLoad(object sender, EventArgs e)
        {
            // Filters are read only on the first request; on a postback these auto-properties are
            // not set here and keep their defaults, zero or null.
            if (!IsPostBack)
            {
                string strMessage = string.Empty;
                PageHeaderInfoType nType = PageHeaderInfoType.None;
                // Both values are filled by reference; a message is shown only when the type is
                // not None and the text is not empty.
                GetMessageFromSession(ref strMessage, ref nType);
                if (nType != PageHeaderInfoType.None && !string.IsNullOrEmpty(strMessage))
                {
                    // show the message stored in the session
                    m_header.SetHeader(strMessage, nType);
                    // Sets a client-side flag so the page script can tell that the header holds a
                    // session error.
                    string sScript = "errorInSession = true;";
                    // The key comes from the script's own hash, so a second registration of the
                    // same text reuses that key, and ClientScript ignores duplicate keys.
                    ClientScript.RegisterStartupScript(sScript.GetType(), sScript.GetHashCode().ToString(), sScript, true);
                }

                int nStatus = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Evtaria.Web.Helper.RequestParam.ReqParams.status);
                int nSeverity = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Evtaria.Web.Helper.RequestParam.ReqParams.severity);
                int nEntityType = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Evtaria.Web.Helper.RequestParam.ReqParams.EntityType);
                int nEntityId = Evtaria.Web.Helper.WebIOHelper.GetInstance().GetRequestParamInt(Evtaria.Web.Helper.RequestParam.ReqParams.EntityId);
                // For example, status -1 becomes DEFAULT_STATUS 1, while status 0 is kept as
                // given, because only negative values are replaced.
                CurrentStatus = (nStatus < 0) ? DEFAULT_STATUS : nStatus;
                CurrentSeverity = (nSeverity < 0) ? DEFAULT_SEVERITY : nSeverity;
                CurrentEntityType = (nEntityType < 0) ? DEFAULT_ENTITY_TYPE : nEntityType;
                // The cast to int? is needed so both branches of the conditional have the same
                // nullable type.
                CurrentEntityId = nEntityId < 0 ? null : (int?)nEntityId;
            }
        }

        protected override void OnPagePreRender(EventArgs e)
        {

        }
        #endregion

        #region Web Methods

        /// <summary>
        /// Forwards the selected alerts to a user or a group.
        /// </summary>
        /// <param name="alertIds">Alerts to be processed.</param>
        /// <returns>Status and number of alerts forwarded.</returns>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static global::PageMethodResult ForwardAlerts(int[] alertIds, int nFilterCategory,
                                                                int nDestinationEntityId)
        {
            // ForwardAlert is the requirement passed with the worker; PerformWebMethodAction
            // decides whether DoForwardAlerts runs.
            return PerformWebMethodAction(() => DoForwardAlerts(alertIds, nFilterCategory, nDestinationEntityId),
                                          Roles.PermissionRequirements.ForwardAlert);
        }

        /// <summary>
        /// nFilterCategory is cast to EntityTypes and, with nDestinationEntityId, loads the
        /// destination entity, a user or a group. That entity's Name becomes the forward target.
        /// </summary>
        internal static global::PageMethodResult DoForwardAlerts(int[] alertIds, int nFilterCategory,
                                                                    int nDestinationEntityId)
        {
            try
            {
                // A null or empty selection returns OK with no description and no Result, without
                // touching the data layer.
                if (alertIds == null || alertIds.Length == 0)
                {
                    return new global::PageMethodResult
                    {
                        Status = PAGE_METHOD_STATUS_OK
                    };
                }

                // Any integer is accepted here, because an enum cast does no range check; the
                // lookup below decides whether an entity exists.
                Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes eFilterCategory =
                    (Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes)nFilterCategory;

                // Load the responsible entity since it can be either a user / usergroup
                Evtaria.Models.Entity destinationEntity =
                    DataAccess.EA.EntityDataManager.GetEntity(eFilterCategory, nDestinationEntityId);
                // An unknown destination also returns a plain OK with nothing forwarded, so the
                // caller gets no error text.
                if (destinationEntity == null)
                {
                    return new global::PageMethodResult
                    {
                        Status = PAGE_METHOD_STATUS_OK
                    };
                }

                // Load Routing flags for message routing format
                Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options nRoutingOptions =
                    (Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options)0;
                // Only the Schedule category sets the Group routing flag; every other category
                // forwards with no routing options (0).
                if (eFilterCategory == Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Schedule)
                {
                    nRoutingOptions = nRoutingOptions | Evtaria.Xml.Commands.ProfileManager.TicketMessageResponse.Options.Group;
                }

                // The status is set to Forwarded for the current user, with the destination's
                // name; the returned array lists the alert ids that were updated.
                int[] result = Alerts.AlertManager.UpdateAlertStatus(MMIdentity.Current.Name, alertIds,
                    Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Forwarded, null,
                    destinationEntity.Name, nRoutingOptions);

                string resultString;
                if (alertIds.Length == 0)
                {
                    var userInfo = MMIdentity.Current.UserInfo;
                    var scope = Roles.RoleManager.GetPermissionScope(userInfo, Evtaria.Models.AccessControl.PermissionTypes.ViewAlert);
                    var ticket = DataAccess.EA.Alerts.TicketDataManager.GetAlert(userInfo, scope.Value, userInfo.IsGlobalAdmin(), alertIds[0]);
                    resultString = string.Format(
                        Resources.StringTable.ALERT_CENTER_ACTION_RESULT_FORWARD,
                        ticket.ShortId);
                }
                else
                {
                    // The format gets the updated count, then the requested count, then the action
                    // text; for example, 5 ids sent with 3 updated gives 3, 5 and the forwarded
                    // string.
                    resultString = string.Format(Resources.StringTable.ALERT_CENTER_ACTION_RESULT_FORMAT,
                        result != null ? result.Length : 0,
                        alertIds != null ? alertIds.Length : 0, Resources.StringTable.ALERT_CENTER_ACTION_RESULT_FORWARDED);
                }

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    StatusDescription = resultString,
                    Result = result
                };
            }
            catch (System.Data.Common.DbException exc)
            {
                Logger.LogErrorFormat("A database error occurred while forwarding alerts. Exception: {0}", Logger.FormatExceptionLogString(exc));

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    StatusDescription = PAGE_WEB_MESSAGES.ERROR_ALERT_CENTER_DATABASE
                };
            }
            catch (Exception exc)
            {
                Logger.LogErrorFormat("An unexpected error occurred while forwarding alerts. Exception: {0}", Logger.FormatExceptionLogString(exc));

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    StatusDescription = PAGE_WEB_MESSAGES.ERROR_ALERT_CENTER_UNKNOWN
                };
            }
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static global::PageMethodResult ChangeSeverities(int[] alertIds, int nSeverity)
        {
            // A null or empty list returns OK here, before PerformWebMethodAction, so that call
            // shape never reaches the permission handling.
            if (alertIds == null || alertIds.Length == 0)
            {
                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK
                };
            }

            return PerformWebMethodAction(() => ChangeSeveritiesAction(alertIds, nSeverity),
                                          Roles.PermissionRequirements.ChangeAlertSeverity);
        }

        /// <summary>
        /// Changes severity only within the caller's ChangeAlertSeverity scope; global admin status
        /// is passed so the data layer can widen the set of alerts it may change.
        /// </summary>
        internal static global::PageMethodResult ChangeSeveritiesAction(int[] alertIds, int nSeverity)
        {
            if (Logger.IsDebugLogging)
            {
                Logger.LogDebug("CHANGE ALERT SEVERITY START");
                Logger.LogDebugFormat("Severity: {0} | Alert IDs: {1}", nSeverity, alertIds);
            }

            try
            {
                var userInfo = MMIdentity.Current.UserInfo;
                var scope = Roles.RoleManager.GetPermissionScope(userInfo, Evtaria.Models.AccessControl.PermissionTypes.ChangeAlertSeverity);
                // With no scope, nothing is updated, yet the result is still OK with no
                // description.
                if (scope != null)
                {
                    // The byte cast keeps only the low 8 bits in an unchecked context: values 0 to
                    // 255 pass unchanged, while 260 would become 4.
                    Evtaria.DataAccess.EA.Alerts.TicketDataManager.ChangeSeverities(userInfo, scope.Value,
                        userInfo.IsGlobalAdmin(), alertIds, (byte)nSeverity);
                }

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK
                };
            }
            catch (System.Data.Common.DbException exc)
            {
                Logger.LogErrorFormat("A database error occurred while changing the alert severity. Exception: {0}", Logger.FormatExceptionLogString(exc));

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    StatusDescription = PAGE_WEB_MESSAGES.ERROR_ALERT_CENTER_DATABASE
                };
            }
            catch (Exception exc)
            {
                Logger.LogErrorFormat("An unexpected error occurred while changing the alert severity. Exception: {0}", Logger.FormatExceptionLogString(exc));

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    StatusDescription = PAGE_WEB_MESSAGES.ERROR_ALERT_CENTER_UNKNOWN
                };
            }
            finally
            {
                // The finally block writes the END marker on every path, including the early
                // return and both catch returns.
                Logger.LogDebug("CHANGE ALERT SEVERITY END");
            }
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static global::PageMethodResult DoAlertAction(short nStatus, int nAction, int[] alertIds)
        {
            // -1 is the fallback when nAction does not parse, and it falls through to ModifyAlert.
            // MoveToClosed, Cancel and Forward each map to their own requirement.
            Evtaria.Models.Alerts.AlertActions action = Common.Conversion.EnumHelper.ParseToEnum(nAction, (Evtaria.Models.Alerts.AlertActions)(-1));
            Roles.PermissionRequirement[] requiredPermissions =
                action == Evtaria.Models.Alerts.AlertActions.MoveToClosed ? Roles.PermissionRequirements.MoveAlertToClosed
                    : action == Evtaria.Models.Alerts.AlertActions.Cancel ? Roles.PermissionRequirements.CancelAlert
                    : action == Evtaria.Models.Alerts.AlertActions.Forward ? Roles.PermissionRequirements.ForwardAlert
                    : Roles.PermissionRequirements.ModifyAlert;
            return PerformWebMethodAction(() => DoAlertActionAction(nStatus, nAction, alertIds), requiredPermissions);
        }

        /// <summary>
        /// Maps the action to a target status string and a result label, checks the current page
        /// and identity, then updates the alerts through one of two manager calls.
        /// </summary>
        internal static global::PageMethodResult DoAlertActionAction(short nStatus, int nAction, int[] alertIds)
        {
            try
            {
                Logger.LogDebug("DO ALERT ACTION START");
                Logger.LogDebugFormat("Action: {0} | Alert Ids: {1}", nAction, alertIds);

                // The worker needs both the handler as an AlertCenterPage and an authenticated
                // MMIdentity; if any is missing, it returns the permissions error before any
                // update.
                var currentPage = HttpContext.Current.Handler as AlertCenterPage;
                var identity = MMIdentity.Current;
                if (currentPage == null || identity == null || !identity.IsAuthenticated)
                {
                    Logger.LogError("Security error while executing an alert action. Security context could not be evaluated.");
                    return new global::PageMethodResult
                    {
                        Status = PAGE_METHOD_STATUS_ERROR,
                        StatusDescription = PAGE_WEB_MESSAGES.ERROR_PAGE_PERMISSIONS
                    };
                }

                string targetStatus = null;
                string resultString = null;

                // The raw integer is cast directly here, not through ParseToEnum, so an unparsed
                // value matches no case below.
                Evtaria.Models.Alerts.AlertActions action = (Evtaria.Models.Alerts.AlertActions)nAction;
                // Only Accept, Decline, MoveToClosed and Cancel set a target status; any other
                // action, Forward included, leaves targetStatus null and is rejected below.
                switch (action)
                {
                    case Evtaria.Models.Alerts.AlertActions.Accept:
                        // Target statuses are passed as enum names from ToString, not as numbers.
                        targetStatus = (Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Acknowledged).ToString();
                        resultString = PAGE_WEB_STRINGS.ALERT_CENTER_ACTION_RESULT_ACKNOWLEDGED;
                        break;
                    case Evtaria.Models.Alerts.AlertActions.Decline:
                        targetStatus = (Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.NotAccepted).ToString();
                        resultString = PAGE_WEB_STRINGS.ALERT_CENTER_ACTION_RESULT_DECLINED;
                        break;
                    case Evtaria.Models.Alerts.AlertActions.MoveToClosed:
                        targetStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus.Closed.ToString();
                        resultString = PAGE_WEB_STRINGS.ALERT_CENTER_ACTION_RESULT_CLOSED;
                        break;
                    case Evtaria.Models.Alerts.AlertActions.Cancel:
                        // Cancel takes its status name from AlertStatus, while the other three use
                        // TicketMessageStatus.
                        targetStatus = (Common.Definitions.EnterpriseAlert.AlertStatus.Canceled).ToString();
                        resultString = PAGE_WEB_STRINGS.ALERT_CENTER_ACTION_RESULT_CANCELLED;
                        break;
                }

                // Cancel gets a second CancelAlert check against the identity's UserInfo inside
                // the worker; either a failed check or a missing target status returns
                // ERROR_INTERNAL_ERROR.
                if ((action == Evtaria.Models.Alerts.AlertActions.Cancel
                    && !ValidatePermissions(identity.UserInfo, Roles.PermissionRequirements.CancelAlert))
                    || targetStatus == null)
                {
                    Logger.LogErrorFormat("Error while executing an alert action. Unsupported action: '{0}'", nAction);
                    return new global::PageMethodResult
                    {
                        Status = PAGE_METHOD_STATUS_ERROR,
                        StatusDescription = PAGE_WEB_MESSAGES.ERROR_INTERNAL_ERROR
                    };
                }

                int[] result = null;
                // The overdue path runs only when nStatus is 3, the action is MoveToClosed and at
                // least one id was sent; it uses the MoveOverdueAlertToClosed scope and falls back
                // to Self when there is none.
                if (nStatus == 3 && action == Evtaria.Models.Alerts.AlertActions.MoveToClosed
                    && alertIds.Length > 0)
                {
                    var scope = Roles.RoleManager.GetPermissionScope(identity.UserInfo, Evtaria.Models.AccessControl.PermissionTypes.MoveOverdueAlertToClosed);
                    result = Alerts.AlertDetailsManager.RemoveFromOverdue(scope ?? Evtaria.Models.AccessControl.ScopeTypes.Self, identity.UserInfo, alertIds);
                }
                else
                {
                    // Every other accepted action sets the mapped status through AlertManager for
                    // the identity's name.
                    result = Alerts.AlertManager.UpdateAlertStatus(identity.Name, alertIds, targetStatus, null);
                }

                Logger.LogDebugFormat("Returning result...");

                // The description counts updated against requested alerts; for example, Result
                // holding 2 of 4 ids gives 2, 4 and the action label.
                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    StatusDescription = String.Format(PAGE_WEB_STRINGS.ALERT_CENTER_ACTION_RESULT_FORMAT,
                        result != null ? result.Length : 0,
                        alertIds != null ? alertIds.Length : 0, resultString),
                    Result = result
                };
            }
            catch (System.Data.Common.DbException exc)
            {
                Logger.LogErrorFormat("A database error occurred while executing an alert action. Exception: {0}", Logger.FormatExceptionLogString(exc));

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    StatusDescription = PAGE_WEB_MESSAGES.ERROR_ALERT_CENTER_ACTION_DATABASE
                };
            }
            catch (Exception exc)
            {
                Logger.LogErrorFormat("An unexpected error occurred while executing an alert action. Exception: {0}", Logger.FormatExceptionLogString(exc));

                return new global::PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_ERROR,
                    StatusDescription = PAGE_WEB_MESSAGES.ERROR_ALERT_CENTER_ACTION_UNKNOWN
                };
            }
            finally
            {
                Logger.LogDebug("DO ALERT ACTION END");
            }
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static global::PageMethodResult PerformAlertDetailsAction(int nAlert, string strAction)
        {
            // An unrecognised string parses to None. MoveFromOverdue, Cancel and Forward get their
            // own requirements, and everything else, None included, needs ModifyAlert.
            Alerts.AlertDetailsManager.UIAlertActions action = Common.Conversion.EnumHelper.ParseToEnum<Alerts.AlertDetailsManager.UIAlertActions>(strAction, Alerts.AlertDetailsManager.UIAlertActions.None);
            Roles.PermissionRequirement[] requiredPermissions =
                action == Alerts.AlertDetailsManager.UIAlertActions.MoveFromOverdue ? Roles.PermissionRequirements.MoveAlertToClosed
                    : action == Alerts.AlertDetailsManager.UIAlertActions.Cancel ? Roles.PermissionRequirements.CancelAlert
                    : action == Alerts.AlertDetailsManager.UIAlertActions.Forward ? Roles.PermissionRequirements.ForwardAlert
                    : Roles.PermissionRequirements.ModifyAlert;

            return PerformWebMethodAction(() =>
            {
                // The handler must be this page type, because its MMIdentity supplies the time
                // zone used further down.
                var currentPage = HttpContext.Current.Handler as AlertCenterPage;
                if (currentPage == null)
                {
                    Logger.LogError("Security error while executing an alert action. Security context could not be evaluated.");
                    return new global::PageMethodResult
                    {
                        Status = PAGE_METHOD_STATUS_ERROR,
                        StatusDescription = PAGE_WEB_MESSAGES.ERROR_PAGE_PERMISSIONS
                    };
                }

                var userInfo = MMIdentity.Current.UserInfo;
                var scope = Roles.RoleManager.GetPermissionScope(userInfo, Evtaria.Models.AccessControl.PermissionTypes.ViewAlert);

                // The action runs first and the alert is read afterwards, so the details sent back
                // include its effect.
                Alerts.AlertDetailsManager.PerformAlertDetailsAction(userInfo,
                    nAlert, action);

                // The details are read within the caller's ViewAlert scope; with no scope, alert
                // stays null and so does nonAlertActions.
                var alert = scope != null ? Evtaria.DataAccess.EA.Alerts.TicketDataManager.GetAlertDetails(userInfo, scope.Value,
                    userInfo.IsGlobalAdmin(), nAlert) : null;
                var nonAlertActions = alert != null ? Evtaria.DataAccess.Mobile.Alerts.AlertsDataManager.GetAlertTimelineNonAlertActions(alert) : null;

                // Timeline times are shown in the time zone of the page's identity.
                var alertDetailsManager = new Alerts.AlertDetailsManager(new Alerts.AlertDetailsManagerSettings
                {
                    TimeZoneDisplay = currentPage.MMIdentity.TimeZone
                });
                alertDetailsManager.AddTimelineToNotificationDetails(alert, nonAlertActions);
                // The timeline entries, alert actions plus the non-alert actions, are merged into
                // the details before they become the UI result that PerformWebMethodAction
                // returns.
                return alertDetailsManager.GetUIAlertDetails(alert, true);
            }, requiredPermissions);
        }
        #endregion
    }
}
