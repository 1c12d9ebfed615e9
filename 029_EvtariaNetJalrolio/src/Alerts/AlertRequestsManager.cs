/*
 * Wraps the alert endpoints of a REST API, covering both the legacy routes and the v2 routes. Each
 * public method first checks the arguments it needs. It then fills one of the path templates below
 * with string.Format and passes the HTTP verb, any request body, the path and the cancellation
 * token to Client.RequestApi, returning that call's ApiResult unchanged. The class holds no state
 * of its own beyond the client handed to the constructor, so calls are independent and can be made
 * in any order.
 */
using Evtaria.Net.Jalrolio.Models.Alerts;
using Evtaria.Net.Jalrolio.Models.Results;
using Evtaria.Net.Jalrolio.Models.V2.Alerts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ChangeAlertStatusBySystemRequestInfo = Evtaria.Net.Jalrolio.Models.V2.Alerts.ChangeAlertStatusBySystemRequestInfo;
using AlertInfo = Evtaria.Net.Jalrolio.Models.Alerts.AlertInfo;
using AlertAnnotationInfo = Evtaria.Net.Jalrolio.Models.Alerts.AlertAnnotationInfo;

namespace Evtaria.Net.Jalrolio.Alerts
{
    /// <summary>
    /// Request helper for alerts; callers reach it through the IAlertRequestsManager interface,
    /// while the class itself stays internal to the assembly.
    /// </summary>
    internal class AlertRequestsManager : RequestManagerBase, IAlertRequestsManager
    {
        /// <summary>
        /// The given client goes to the base class, and every method below sends its request
        /// through Client.
        /// </summary>
        public AlertRequestsManager(ApiClientBase client)
            : base(client)
        {
        }

        #region Paths

        // Legacy API
        const string PathAlert = "api/alerts/{0}";
        /// <summary>
        /// Templates with {0} and {1} are filled positionally by string.Format, for example
        /// PathAlertAck with "a1" gives "api/alerts/a1/acknowledge".
        /// </summary>
        const string PathAlertAck = "api/alerts/{0}/acknowledge";
        const string PathAlertAnnotate = "api/alerts/{0}/annotate";
        const string PathAlertAnnotations = "api/alerts/{0}/annotations";
        const string PathAlertAttachment = "/api/alerts/{0}/attachments/{1}";
        const string PathAlertAttachmentInfos = "/api/alerts/{0}/attachments";
        const string PathAlertClose = "api/alerts/{0}/close";
        const string PathAlerts = "api/alerts";
        /// <summary>
        /// The user ID is placed in the query string by string.Format, and the filter travels
        /// separately in the request body.
        /// </summary>
        const string PathAlertsAckAll = "api/alerts/acknowledgeAll?userId={0}";
        const string PathAlertsAckMultiple = "api/alerts/acknowledgeMultiple";
        const string PathAlertsCloseAll = "api/alerts/closeAll?userId={0}";
        const string PathAlertsCloseMultiple = "api/alerts/closeMultiple";
        /// <summary>
        /// maxResults is formatted straight into the query, so 50 yields
        /// "api/alerts/paged?maxResults=50"; no range check is made on it here.
        /// </summary>
        const string PathAlertsPaged = "api/alerts/paged?maxResults={0}";
        const string PathAlertsPagedForUser = "api/alerts/paged?maxResults={0}&userId={1}";
        const string PathAlertUndoAcknowledgement = "api/alerts/{0}/undoAcknowledge";
        const string PathAlertUndoAcknowledgementMultiple = "api/alerts/undoAcknowledgeMultiple";
        const string PathAlertUndoClose = "api/alerts/{0}/undoClose";
        const string PathAlertUndoCloseMultiple = "api/alerts/undoCloseMultiple/";
        const string PathOverviewAlert = "api/alerts/{0}/overview";

        // New API
        const string PathV2Alerts = "api/v2/alerts";
        /// <summary>
        /// The v2 paged routes mirror the legacy ones but return v2 AlertInfo items instead of
        /// OverviewAlert.
        /// </summary>
        const string PathV2AlertsPaged = "api/v2/alerts/paged?maxResults={0}";
        const string PathV2AlertsPagedForUser = "api/v2/alerts/paged?maxResults={0}&userId={1}";
        const string PathV2AlertDetails = "api/v2/alerts/{0}/details";
        const string PathV2AlertDetailsForUser = "api/v2/alerts/{0}/details?userId={1}";
        const string PathV2AlertAckBySystem = "api/v2/alerts/{0}/acknowledgeBySystem";
        const string PathV2AlertCloseBySystem = "api/v2/alerts/{0}/closeBySystem";
        const string PathV2AlertAnnotate = "api/v2/alerts/{0}/annotate";
        #endregion Paths

        #region Public API V1 implementation

        #region GetAlert

        /// <summary>
        /// Acknowledges one alert on behalf of a user via the legacy route and returns the server's
        /// updated OverviewAlert.
        /// </summary>
        public async Task<ApiResult<OverviewAlert>> AcknowledgeAlert(string alertId, ChangeAlertStatusInfo acknowledgeInfo, CancellationToken cancellationToken = default)
        {
            // IsNullOrWhiteSpace rejects "   " as well as null and "", and all of these raise
            // ArgumentNullException rather than ArgumentException.
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            if (acknowledgeInfo == null)
            {
                throw new ArgumentNullException(nameof(acknowledgeInfo), "Acknowledge Info must not be null or empty.");
            }

            // The legacy acknowledge requires a user on the body; nameof(acknowledgeInfo.UserId)
            // reports the parameter name as just "UserId".
            if (string.IsNullOrWhiteSpace(acknowledgeInfo.UserId))
            {
                throw new ArgumentNullException(nameof(acknowledgeInfo.UserId), "User ID must not be null or empty.");
            }

            var path = string.Format(PathAlertAck, alertId);

            return await Client.RequestApi<ChangeAlertStatusInfo, OverviewAlert>(HttpMethod.Post, acknowledgeInfo, path, cancellationToken);
        }

        /// <summary>
        /// System-side acknowledge on the v2 route; unlike AcknowledgeAlert, no UserId is demanded,
        /// only a non-blank ID and a non-null body.
        /// </summary>
        public async Task<ApiResult<Models.V2.Alerts.AlertInfo>> AcknowledgeAlertBySystem(string alertId, ChangeAlertStatusBySystemRequestInfo acknowledgeInfo, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            if (acknowledgeInfo == null)
            {
                throw new ArgumentNullException(nameof(acknowledgeInfo), "Acknowledge Info must not be null or empty.");
            }

            // For alertId "a1" this gives "api/v2/alerts/a1/acknowledgeBySystem".
            var path = string.Format(PathV2AlertAckBySystem, alertId);

            return await Client.RequestApi<ChangeAlertStatusBySystemRequestInfo, Models.V2.Alerts.AlertInfo>(HttpMethod.Post, acknowledgeInfo, path, cancellationToken);
        }

        /// <summary>
        /// Sends the whole multiple-alert body without any local check; the response is read as
        /// object and only the non-generic ApiResult is exposed.
        /// </summary>
        public async Task<ApiResult> AcknowledgeAlerts(ChangeAlertStatusMultipleInfo acknowledgeInfo, CancellationToken cancellationToken = default)
        {
            var path = PathAlertsAckMultiple;

            return await Client.RequestApi<ChangeAlertStatusMultipleInfo, object>(HttpMethod.Post, acknowledgeInfo, path, cancellationToken);
        }

        /// <summary>
        /// Acknowledges every alert for a user, optionally narrowed by scope; the user ID goes into
        /// the query and the scope goes into the body.
        /// </summary>
        public async Task<ApiResult> AcknowledgeAllAlerts(string userId, StatusChangeScope scope = StatusChangeScope.Default, IEnumerable<string> teamIds = null,
            CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentNullException(nameof(userId), "User ID must not be null or empty.");
            }

            var path = string.Format(PathAlertsAckAll, userId);

            // TeamIds is sent only for SpecificTeams: scope SpecificTeams with ["t1","t2"] sends
            // that list, any other scope sends null even when teams are passed, and a null teamIds
            // with SpecificTeams also sends null.
            var requestInfo = new ChangeAlertStatusFilterInfo
            {
                Scope = scope,
                TeamIds = scope == StatusChangeScope.SpecificTeams ? teamIds?.ToList() : null
            };

            return await Client.RequestApi<ChangeAlertStatusFilterInfo, object>(HttpMethod.Post, requestInfo, path, cancellationToken);
        }

        /// <summary>
        /// No argument checks here, so a null alertId simply formats to "api/alerts//annotate" and
        /// the body is posted as given.
        /// </summary>
        public async Task<ApiResult<AlertAnnotationInfo>> AnnotateAlert(string alertId, AlertAnnotationInfo annotationInfo, CancellationToken cancellationToken = default)
        {
            var path = string.Format(PathAlertAnnotate, alertId);

            return await Client.RequestApi<AlertAnnotationInfo, AlertAnnotationInfo>(HttpMethod.Post, annotationInfo, path, cancellationToken);
        }

        /// <summary>
        /// Same shape as AnnotateAlert but uses the v2 body type and route, returning
        /// AlertAnnotationDetails.
        /// </summary>
        public async Task<ApiResult<AlertAnnotationDetails>> AnnotateAlertV2(string alertId, Models.V2.Alerts.AlertAnnotationInfo annotationInfo, CancellationToken cancellationToken = default)
        {
            var path = string.Format(PathV2AlertAnnotate, alertId);

            return await Client.RequestApi<Models.V2.Alerts.AlertAnnotationInfo, AlertAnnotationDetails>(HttpMethod.Post, annotationInfo, path, cancellationToken);
        }

        /// <summary>
        /// Legacy close for one alert; its checks match AcknowledgeAlert, with the user ID required
        /// on the body.
        /// </summary>
        public async Task<ApiResult<OverviewAlert>> CloseAlert(string alertId, ChangeAlertStatusInfo closeInfo, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            if (closeInfo == null)
            {
                throw new ArgumentNullException(nameof(closeInfo), "Close Info must not be null or empty.");
            }

            // Checked after closeInfo itself, so a null body yields the closeInfo error rather
            // than a NullReferenceException here.
            if (string.IsNullOrWhiteSpace(closeInfo.UserId))
            {
                throw new ArgumentNullException(nameof(closeInfo.UserId), "User ID must not be null or empty.");
            }

            var path = string.Format(PathAlertClose, alertId);

            return await Client.RequestApi<ChangeAlertStatusInfo, OverviewAlert>(HttpMethod.Post, closeInfo, path, cancellationToken);
        }

        /// <summary>
        /// v2 system close; no user ID is required, mirroring AcknowledgeAlertBySystem.
        /// </summary>
        public async Task<ApiResult<Models.V2.Alerts.AlertInfo>> CloseAlertBySystem(string alertId, ChangeAlertStatusBySystemRequestInfo closeInfo, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            if (closeInfo == null)
            {
                throw new ArgumentNullException(nameof(closeInfo), "Close Info must not be null or empty.");
            }

            var path = string.Format(PathV2AlertCloseBySystem, alertId);

            return await Client.RequestApi<ChangeAlertStatusBySystemRequestInfo, Models.V2.Alerts.AlertInfo>(HttpMethod.Post, closeInfo, path, cancellationToken);
        }

        /// <summary>
        /// Closes a set of alerts described by the body; nothing is validated before the POST.
        /// </summary>
        public async Task<ApiResult> CloseAlerts(ChangeAlertStatusMultipleInfo closeInfo, CancellationToken cancellationToken = default)
        {
            var path = PathAlertsCloseMultiple;

            return await Client.RequestApi<ChangeAlertStatusMultipleInfo, object>(HttpMethod.Post, closeInfo, path, cancellationToken);
        }

        /// <summary>
        /// Close counterpart of AcknowledgeAllAlerts, sharing the same user check and scope
        /// handling.
        /// </summary>
        public async Task<ApiResult> CloseAllAlerts(string userId, StatusChangeScope scope = StatusChangeScope.Default, IEnumerable<string> teamIds = null,
            CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentNullException(nameof(userId), "User ID must not be null or empty.");
            }

            var path = string.Format(PathAlertsCloseAll, userId);

            // As in AcknowledgeAllAlerts, team IDs are copied into a list only when scope is
            // SpecificTeams, and are null otherwise.
            var requestInfo = new ChangeAlertStatusFilterInfo
            {
                Scope = scope,
                TeamIds = scope == StatusChangeScope.SpecificTeams ? teamIds?.ToList() : null
            };

            return await Client.RequestApi<ChangeAlertStatusFilterInfo, object>(HttpMethod.Post, requestInfo, path, cancellationToken);
        }

        /// <summary>
        /// Returns the latest information about the given alert.
        /// </summary>
        /// <param name="alertId">The unique identifier of the alert.</param>
        /// <returns>The alert info object containing the latest alert information.</returns>
        public async Task<ApiResult<AlertInfo>> GetAlert(string alertId, CancellationToken cancellationToken = default)
        {
            // The ID is checked before any path is built, so no request is sent for a blank ID.
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "AlertId must not be null or empty.");
            }

            var path = string.Format(PathAlert, alertId);

            return await Client.RequestApi<AlertInfo>(HttpMethod.Get, path, cancellationToken);
        }

        /// <summary>
        /// Returns the latest information about the given alert.
        /// </summary>
        /// <param name="alertId">The unique identifier of the alert.</param>
        /// <returns>The alert info object containing the latest alert information.</returns>
        public async Task<ApiResult<AlertDetails>> GetAlertDetails(string alertId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            var path = string.Format(PathV2AlertDetails, alertId);

            // Only the detail calls supply a JsonConverter list, adding TimelineEntryConverter for
            // reading the AlertDetails response; the other GET calls here use the plain overload.
            return await Client.RequestApi<AlertDetails> (HttpMethod.Get, path, new Newtonsoft.Json.JsonConverter[] { new TimelineEntryConverter() }, cancellationToken);
        }

        /// <summary>
        /// User-scoped variant of GetAlertDetails: both IDs must be non-blank, and the user ID is
        /// added as a query parameter.
        /// </summary>
        public async Task<ApiResult<AlertDetails>> GetAlertDetails(string alertId, string userId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentNullException(nameof(userId), "User ID must not be null or empty.");
            }

            var path = string.Format(PathV2AlertDetailsForUser, alertId, userId);

            return await Client.RequestApi<AlertDetails>(HttpMethod.Get, path, new Newtonsoft.Json.JsonConverter[] { new TimelineEntryConverter() }, cancellationToken);
        }

        /// <summary>
        /// Reads the legacy annotation list for one alert; GET with no body.
        /// </summary>
        public async Task<ApiResult<List<AlertAnnotationInfo>>> GetAlertAnnotations(string alertId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "AlertId must not be null or empty.");
            }

            var path = string.Format(PathAlertAnnotations, alertId);

            return await Client.RequestApi<List<AlertAnnotationInfo>>(HttpMethod.Get, path, cancellationToken);
        }

        /// <summary>
        /// Returns the list of attachments provided with the alert. Attachments have an id and a MimeType but do not contain the payload.
        /// To get the complete attachment use <see cref="GetAttachment(string, string, CancellationToken)"/>."/>
        /// </summary>
        /// <param name="alertId">The unique identifier of the alert.</param>
        /// <returns></returns>
        public async Task<ApiResult<List<AlertAttachmentInfo>>> GetAlertAttachmentInfos(string alertId, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "AlertId must not be null or empty.");
            }

            // For alertId "a1" this gives "/api/alerts/a1/attachments", the only template family
            // here that begins with a slash.
            var path = string.Format(PathAlertAttachmentInfos, alertId);

            return await Client.RequestApi<List<AlertAttachmentInfo>>(HttpMethod.Get, path, cancellationToken);
        }

        /// <summary>
        /// Returns the current list of alerts of an organization. Default sort order is descending by sent time. Paging is enabled.
        /// </summary>
        /// <param name="maxResults">number of result values in one result page</param>
        /// <param name="alertFilter">filter criteria</param>
        /// <returns>List of Alerts</returns>
        public async Task<ApiResult<PagedResultsPublic<OverviewAlert>>> GetAlertsPaged(int maxResults, AlertFilterPublic alertFilter, CancellationToken cancellationToken = default)
        {
            // Filter criteria travel in a POST body even though this is a read; alertFilter is
            // passed on without a null check.
            var path = string.Format(PathAlertsPaged, maxResults);

            return await Client.RequestApi<AlertFilterPublic, PagedResultsPublic<OverviewAlert>>(HttpMethod.Post, alertFilter, path, cancellationToken);
        }

        /// <summary>
        /// Returns the current list of alerts for a user. Default sort order is descending by sent time. Paging is enabled.
        /// </summary>
        /// <param name="maxResults">number of result values in one result page</param>
        /// <param name="alertFilter">filter criteria</param>
        /// <returns>List of Alerts</returns>
        public async Task<ApiResult<PagedResultsPublic<OverviewAlert>>> GetAlertsPaged(int maxResults, string userId, AlertFilterPublic alertFilter, CancellationToken cancellationToken = default)
        {
            // userId is not validated here, so a null value formats to an empty "userId="
            // parameter.
            var path = string.Format(PathAlertsPagedForUser, maxResults, userId);

            return await Client.RequestApi<AlertFilterPublic, PagedResultsPublic<OverviewAlert>>(HttpMethod.Post, alertFilter, path, cancellationToken);
        }

        /// <summary>
        /// Returns the client's task directly instead of awaiting it; with no argument checks,
        /// nothing can throw here before RequestApi is called.
        /// </summary>
        public Task<ApiResult<PagedResultsPublic<Models.V2.Alerts.AlertInfo>>> GetAlertsPagedV2(int maxResults, AlertFilterRequestInfo alertFilter, CancellationToken cancellationToken = default)
        {
            var path = string.Format(PathV2AlertsPaged, maxResults);

            return Client.RequestApi<AlertFilterRequestInfo, PagedResultsPublic<Models.V2.Alerts.AlertInfo>>(HttpMethod.Post, alertFilter, path, cancellationToken);
        }

        /// <summary>
        /// User-scoped v2 paging; as with the legacy overload, userId goes into the query without a
        /// check.
        /// </summary>
        public Task<ApiResult<PagedResultsPublic<Models.V2.Alerts.AlertInfo>>> GetAlertsPagedV2(int maxResults, string userId, AlertFilterRequestInfo alertFilter, CancellationToken cancellationToken = default)
        {
            var path = string.Format(PathV2AlertsPagedForUser, maxResults, userId);

            return Client.RequestApi<AlertFilterRequestInfo, PagedResultsPublic<Models.V2.Alerts.AlertInfo>>(HttpMethod.Post, alertFilter, path, cancellationToken);
        }

        /// <summary>
        /// Returns the overview alert.
        /// </summary>
        /// <param name="alertId">The unique identifier of the alert.</param>
        /// <returns>The overview alert object containing the latest alert information.</returns>
        public async Task<ApiResult<OverviewAlert>> GetOverViewAlert(string alertId, CancellationToken cancellationToken = default)
        {
            // Fetches the legacy overview shape of an alert, the same type that the status-change
            // calls return.
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            var path = string.Format(PathOverviewAlert, alertId);

            return await Client.RequestApi<OverviewAlert>(HttpMethod.Get, path, cancellationToken);
        }

        /// <summary>
        /// Raise an alert to your existing alert inbox.
        /// </summary>
        /// <param name="raiseAlertInfo">The alert to be triggered</param>
        /// <returns>The alert.</returns>
        public async Task<ApiResult<AlertInfo>> RaiseAlert(RaiseAlertInfo raiseAlertInfo, CancellationToken cancellationToken = default)
        {
            // The null-conditional makes a null raiseAlertInfo fail this test as well, so it
            // throws ArgumentNullException named "Text" instead of a NullReferenceException.
            // IsNullOrEmpty lets whitespace-only text through.
            if (string.IsNullOrEmpty(raiseAlertInfo?.Text))
            {
                throw new ArgumentNullException(nameof(raiseAlertInfo.Text), "Alert Text must not be null or empty.");
            }
            
            var path = PathAlerts;

            return await Client.RequestApi<RaiseAlertInfo, AlertInfo>(HttpMethod.Post, raiseAlertInfo, path, cancellationToken);
        }

        /// <summary>
        /// v2 raise posts to the collection root and returns the full AlertDetails rather than
        /// AlertInfo.
        /// </summary>
        public async Task<ApiResult<AlertDetails>> RaiseAlertV2(RaiseAlertRequestInfo raiseAlertInfo, CancellationToken cancellationToken = default)
        {
            // Same text rule as RaiseAlert: null info or empty text throws, while whitespace text
            // is accepted.
            if (string.IsNullOrEmpty(raiseAlertInfo?.Text))
            {
                throw new ArgumentNullException(nameof(raiseAlertInfo.Text), "Alert Text must not be null or empty.");
            }

            var path = PathV2Alerts;

            return await Client.RequestApi<RaiseAlertRequestInfo, AlertDetails>(HttpMethod.Post, raiseAlertInfo, path, cancellationToken);
        }

        /// <summary>
        /// Only the alert ID is checked; undoInfo may be null, and no UserId is demanded, unlike
        /// AcknowledgeAlert.
        /// </summary>
        public async Task<ApiResult<OverviewAlert>> UndoAcknowledge(string alertId, ChangeAlertStatusInfo undoInfo, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            var path = string.Format(PathAlertUndoAcknowledgement, alertId);

            return await Client.RequestApi<ChangeAlertStatusInfo, OverviewAlert>(HttpMethod.Post, undoInfo, path, cancellationToken);
        }

        public async Task<ApiResult> UndoAcknowledgeMultiple(ChangeAlertStatusMultipleInfo undoInfo, CancellationToken cancellationToken = default)
        {
            // The template has no placeholders, so string.Format returns it unchanged.
            var path = string.Format(PathAlertUndoAcknowledgementMultiple);

            // The response is read as string but discarded behind the non-generic ApiResult.
            return await Client.RequestApi<ChangeAlertStatusMultipleInfo, string>(HttpMethod.Post, undoInfo, path, cancellationToken);
        }

        /// <summary>
        /// Mirrors UndoAcknowledge on the undoClose route, checking only the alert ID.
        /// </summary>
        public async Task<ApiResult<OverviewAlert>> UndoClose(string alertId, ChangeAlertStatusInfo undoInfo, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "Alert ID must not be null or empty.");
            }

            var path = string.Format(PathAlertUndoClose, alertId);

            return await Client.RequestApi<ChangeAlertStatusInfo, OverviewAlert>(HttpMethod.Post, undoInfo, path, cancellationToken);
        }

        public async Task<ApiResult> UndoCloseMultiple(ChangeAlertStatusMultipleInfo undoInfo, CancellationToken cancellationToken = default)
        {
            // As above, the format call leaves the constant unchanged, including its trailing
            // slash.
            var path = string.Format(PathAlertUndoCloseMultiple);

            return await Client.RequestApi<ChangeAlertStatusMultipleInfo, string>(HttpMethod.Post, undoInfo, path, cancellationToken);
        }

        #endregion GetAlert

        #endregion Public API V1

        #region AlertSink implementation

        /// <summary>
        /// Returns the list of attachments provided with the alert including the content of the attachment. Before you call this method you should know the alert id and attachment id.
        /// Alert and Attachment IDs can be queried by calling <see cref="GetAlert(string, CancellationToken)"/>
        /// which contains a list of <see cref="AlertAttachmentInfo"/> objects.
        /// </summary>
        /// <param name="alertId">The unique identifier of the alert.</param>
        /// <param name="attachmentId">The unique identifier of the attachment.</param>
        /// <returns>The attchment object containing the attachment including the content.</returns>
        public async Task<ApiResult<AlertAttachment>> GetAttachment(string alertId, string attachmentId, CancellationToken cancellationToken = default)
        {
            // Both IDs are required because both fill the two-slot attachment template.
            if (string.IsNullOrWhiteSpace(alertId))
            {
                throw new ArgumentNullException(nameof(alertId), "AlertId must not be null or empty.");
            }

            if (string.IsNullOrWhiteSpace(attachmentId))
            {
                throw new ArgumentNullException(nameof(attachmentId), "AttachmentId must not be null or empty.");
            }

            // For "a1" and "b2" this gives "/api/alerts/a1/attachments/b2", and the response
            // includes the attachment content.
            var path = string.Format(PathAlertAttachment, alertId, attachmentId);

            return await Client.RequestApi<AlertAttachment>(HttpMethod.Get, path, cancellationToken);
        }

        #endregion AlertSink implementation
    }
}
