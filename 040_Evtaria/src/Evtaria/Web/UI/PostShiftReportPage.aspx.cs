/*
 * Serves the post-shift report settings page through static page methods. Each public web method
 * wraps an internal handler in PerformWebMethodAction with a permission requirement. The handler
 * reads the current identity and its scope for the subscribe permission, then calls
 * AlertReportManager. It wraps the outcome in a PageMethodResult, and a thrown exception is logged
 * and returned as an ERROR status with a localized message. Returned settings pass through
 * ToPostShiftSettings, which adds per-user permission flags. The page itself refuses to initialize
 * unless a license exists, allows periodic alert reporting and does not disable ticketing.
 */
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Reports;
using Evtaria.Web.UI.Roles;
using Resources;
using System;
using System.Linq;
using System.Web;
using System.Web.Services;

namespace Evtaria.Web.UI
{
    public partial class PostShiftReportPage : BasePageSlim
    {
        public override bool DocumentEdgeModeEnabled => true;
        public override bool HideDefaultHeadline => false;

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetSettings()
        {
            // Administrators with All scope and subscribers with any grant may both read
            // the settings; the flags in the result tell the client which actions to offer.
            return PerformWebMethodAction(() => OnGetSettings(), RequirementOperation.Or, new PermissionRequirement(PermissionTypes.AdministratePostShiftReport, ScopeTypes.Yes), new PermissionRequirement(PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE));
        }

        /// <summary>
        /// Requires a subscribe grant of any positive scope; the handler subscribes the caller's
        /// own id, so no target id comes from the client.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult SubscribeMeToReport()
        {
            return PerformWebMethodAction(() => OnSubscribeMeToReport(), PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE);
        }

        /// <summary>
        /// Mirrors SubscribeMeToReport with the same permission check, removing only the caller's
        /// own subscription.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult UnsubscribeMeFromReport()
        {
            return PerformWebMethodAction(() => OnUnsubscribeMeFromReport(), PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE);
        }

        /// <summary>
        /// Accepts the same Or of administrate and subscribe grants as GetSettings; what actually
        /// gets saved is decided again inside OnUpdateSettings per permission.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult UpdateSettings(PostShiftSettings settings)
        {
            // Interval and Start are URL-decoded before the permission check and before
            // ValidateSettings, so validation and saving both see decoded text.
            settings.Report.Interval = HttpUtility.UrlDecode(settings.Report.Interval);
            settings.Report.Start = HttpUtility.UrlDecode(settings.Report.Start);
            return PerformWebMethodAction(() => OnUpdateSettings(settings), RequirementOperation.Or, new PermissionRequirement(PermissionTypes.AdministratePostShiftReport, ScopeTypes.Yes), new PermissionRequirement(PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE));
        }

        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
        public static PageMethodResult GetAvailableSubscribers(string strSearch)
        {
            // Any grant may search; the grant's scope limits which users are found (Self: only the caller).
            return PerformWebMethodAction(() => OnGetAvailableSubscribers(strSearch), PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE);
        }

        /// <summary>
        /// Looks up users matching strSearch that the caller may subscribe, limited by the caller's
        /// subscribe scope.
        /// </summary>
        internal static PageMethodResult OnGetAvailableSubscribers(string strSearch)
        {
            try
            {
                // The cache key is only the search text, and entries expire after 150 milliseconds
                // (TimeSpan days, hours, minutes, seconds, milliseconds). Only identical searches
                // repeated within that short window reuse the stored array.
                var subscribers = SessionCache.Get(strSearch) as PostShiftReportSubscriber[];
                if (subscribers == null)
                {
                    var userInfo = MMIdentity.Current?.UserInfo as UserBasicInfo;
                    var scope = RoleManager.GetUserScope(MMIdentity.Current.UserInfo, PermissionTypes.SubscribePostSiftReport);
                    subscribers = AlertReportManager.GetAvailableSubscribers(userInfo.Id, scope, strSearch, 20).ToArray();
                    // The array is cached after materializing with ToArray, so a later hit returns
                    // the same results without querying again.
                    SessionCache.Add(strSearch, subscribers, new TimeSpan(0, 0, 0, 0, 150));
                }

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = subscribers
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while updating post shift settings. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.POSTSHIFT_GET_ERROR
                };
            }
        }

        /// <summary>
        /// Loads the report visible to the caller under their subscribe scope and converts it with
        /// permission flags; a null report yields a null Result with OK status.
        /// </summary>
        internal static PageMethodResult OnGetSettings()
        {
            try
            {
                var userInfo = MMIdentity.Current?.UserInfo as UserBasicInfo;
                var scope = RoleManager.GetUserScope(MMIdentity.Current.UserInfo, PermissionTypes.SubscribePostSiftReport);
                var result = ToPostShiftSettings(AlertReportManager.GetPostShiftReport(userInfo.Id, scope));

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = result
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while updating post shift settings. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.POSTSHIFT_GET_ERROR
                };
            }
        }

        /// <summary>
        /// Returns whatever SubscribeToPostShiftReport reports, together with the success text, so
        /// the client shows the message only on the OK path.
        /// </summary>
        internal static PageMethodResult OnSubscribeMeToReport()
        {
            try
            {
                var userInfo = MMIdentity.Current?.UserInfo as UserBasicInfo;
                var scope = RoleManager.GetUserScope(MMIdentity.Current.UserInfo, PermissionTypes.SubscribePostSiftReport);
                // The caller's id is passed both as the acting user and as the subscriber, so this
                // only ever changes the caller's own subscription.
                var result = AlertReportManager.SubscribeToPostShiftReport(userInfo.Id, scope, userInfo.Id);

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = result,
                    StatusDescription = StringTable.POSTSHIFT_SUBSCRIBE_SUCCESS
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while subscribing to post shift report. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.POSTSHIFT_UPDATE_ERROR
                };
            }
        }

        internal static PageMethodResult OnUnsubscribeMeFromReport()
        {
            try
            {
                var userInfo = MMIdentity.Current?.UserInfo as UserBasicInfo;
                var scope = RoleManager.GetUserScope(MMIdentity.Current.UserInfo, PermissionTypes.SubscribePostSiftReport);
                // Same pattern as subscribing: the caller acts on their own id under their own
                // scope.
                var result = AlertReportManager.UnsubscribeFromPostShiftReport(userInfo.Id, scope, userInfo.Id);

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = result,
                    StatusDescription = StringTable.POSTSHIFT_UNSUBSCRIBE_SUCCESS
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while unsubscribing from post shift report. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.POSTSHIFT_UPDATE_ERROR
                };
            }
        }


        /// <summary>
        /// Validates first, then applies up to two independent changes, and finally rereads the
        /// report so the client receives the stored state rather than its own input.
        /// </summary>
        internal static PageMethodResult OnUpdateSettings(PostShiftSettings settings)
        {
            try
            {
                // On failure ValidateSettings has already filled result with ERROR and a message,
                // so it is returned unchanged without touching storage.
                if (!ValidateSettings(settings, out var result))
                {
                    return result;
                }

                var userInfo = MMIdentity.Current?.UserInfo as UserBasicInfo;
                var scope = RoleManager.GetUserScope(MMIdentity.Current.UserInfo, PermissionTypes.SubscribePostSiftReport);

                // Only holders of the administrate grant with Yes scope save the report
                // definition; for a subscribe-only caller the report fields sent by the client are
                // ignored.
                if (ValidatePermission(PermissionTypes.AdministratePostShiftReport, ScopeTypes.Yes))
                {
                    AlertReportManager.SavePostShiftReport(settings.Report);
                }

                if (ValidatePermission(PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE))
                {
                    // Status 1 marks ids to add and status 2 ids to remove; any other status is
                    // left alone. For example, entries (7,1), (8,2), (9,0) subscribe 7,
                    // unsubscribe 8 and skip 9.
                    var subscribersToAdd = settings.Report.Subscribers.Where(s => s.Status == 1).Select(s => s.Id).ToArray();
                    var subscribersToDelete = settings.Report.Subscribers.Where(s => s.Status == 2).Select(s => s.Id).ToArray();
                    // Additions run before removals, both under the caller's scope, which limits
                    // which of these ids are actually changed.
                    AlertReportManager.SubscribeToPostShiftReport(userInfo.Id, scope, subscribersToAdd);
                    AlertReportManager.UnsubscribeFromPostShiftReport(userInfo.Id, scope, subscribersToDelete);
                }

                // Rereading after both writes makes the returned flags and subscriber list reflect
                // the saved result.
                var resultSettings = ToPostShiftSettings(AlertReportManager.GetPostShiftReport(userInfo.Id, scope));

                return new PageMethodResult
                {
                    Status = PAGE_METHOD_STATUS_OK,
                    Result = resultSettings,
                    StatusDescription = StringTable.POSTSHIFT_UPDATE_SUCCESS
                };
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unexpected error while updating post shift settings. Exception: {0}", Logger.FormatExceptionLogString(ex));
                return new PageMethodResult
                {
                    Status = "ERROR",
                    Result = null,
                    StatusDescription = StringTable.POSTSHIFT_UPDATE_ERROR
                };
            }
        }

        /// <summary>
        /// Returns false with methodResult describing the error; on true, methodResult is an OK
        /// result with no payload. It also normalizes Start in place by trimming it.
        /// </summary>
        internal static bool ValidateSettings(PostShiftSettings settings, out PageMethodResult methodResult)
        {
            // Presetting ERROR means each early return carries an error status without repeating
            // it.
            methodResult = new PageMethodResult {Status = "ERROR", Result = null};

            if (settings == null)
            {
                Logger.LogError("Error while validating post shift settings. The provided settings object is null.");
                methodResult.StatusDescription = StringTable.USER_ROLES_DETAILS_VALIDATION_ERROR;

                return false;
            }

            // Trimming before the emptiness check makes a Start of only spaces become empty and be
            // rejected; the trimmed value is what gets saved later. Only Start is checked;
            // Interval is not validated here.
            if (settings.Report.Start != null) settings.Report.Start = settings.Report.Start.Trim();

            if (string.IsNullOrEmpty(settings.Report.Start))
            {
                Logger.LogDebug($"Settings not valid. The start time is empty.");
                methodResult.StatusDescription = StringTable.USER_ROLES_DETAILS_VALIDATION_EMPTY_NAME;

                return false;
            }

            methodResult.Status = PAGE_METHOD_STATUS_OK;
            methodResult.Result = null;

            return true;
        }

        /// <summary>
        /// A null report maps to null. Self-subscribe needs Self scope; managing subscribers needs
        /// any grant, whose scope limits the users it reaches.
        /// </summary>
        internal static PostShiftSettings ToPostShiftSettings(PostShiftReport reportInfo)
        {
            // IsSubscribed is false when the subscriber list is null, and otherwise true only if
            // some subscriber's Id equals the current identity's ID.
            return reportInfo == null
                ? null
                : new PostShiftSettings
                {
                    CanAdministrate = ValidatePermission(PermissionTypes.AdministratePostShiftReport, ScopeTypes.Yes),
                    CanSelfSubscribe = ValidatePermission(PermissionTypes.SubscribePostSiftReport, ScopeTypes.Self),
                    CanManageSubscriptions = ValidatePermission(PermissionTypes.SubscribePostSiftReport, RoleManager.ANY_POSITIVE_SCOPE),
                    IsSubscribed =
                        reportInfo.Subscribers != null && reportInfo.Subscribers.Any(s => s.Id == MMIdentity.Current.ID),
                    Report = reportInfo
                };
        }

		/// <summary>
		/// Licensing is checked on every page initialization. Each failure throws
		/// UnauthorizedAccessException, so the page never renders: no license at all, periodic
		/// alert reporting not enabled, or ticketing disabled.
		/// </summary>
		protected override void OnPageInit(EventArgs e)
		{
			LicenseRestrictions licenseRestrictions = LicenseRestrictions.GetLicenseRestrictions();
			// A missing license is treated like a restricted one, so a null here also throws.
			if (licenseRestrictions != null)
			{
				if (!licenseRestrictions.IsPeriodicAlertReportingEnabled)
				{
					throw new UnauthorizedAccessException("Periodic reporting not licensed!");
				}
				if (licenseRestrictions.IsTicketingDisabled)
				{
					throw new UnauthorizedAccessException("Ticketing is not licensed!");
				}
			}
			else
			{
				throw new UnauthorizedAccessException("No License available");
			}
		}

		/// <summary>
		/// Load and prerender do nothing; the page's data moves through the static page methods
		/// above.
		/// </summary>
		protected override void OnPageLoad(object sender, EventArgs e)
		{
		}

		protected override void OnPagePreRender(EventArgs e)
		{
		}
    }
}
