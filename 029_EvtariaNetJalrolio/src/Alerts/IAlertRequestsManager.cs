using Evtaria.Net.Jalrolio.Models.Alerts;
using Evtaria.Net.Jalrolio.Models.Results;
using Evtaria.Net.Jalrolio.Models.V2.Alerts;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio.Alerts
{
    /// <summary>
    /// Exposes methods to get data from and insert data into JALROLIO
    /// </summary>
    public interface IAlertRequestsManager
    {
        /// <summary>
        /// Gets an alert by using the alert id
        /// </summary>
        /// <param name="alertId">Id of the alert to be get</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<Evtaria.Net.Jalrolio.Models.Alerts.AlertInfo>> GetAlert(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets an alert by using the alert id
        /// </summary>
        /// <param name="alertId">Id of the alert to be get</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<AlertDetails>> GetAlertDetails(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets an alert by using the alert id
        /// </summary>
        /// <param name="alertId">Id of the alert to be get</param>
        /// <param name="userId">User ID to be used for localization. Otherwise english will be used.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<AlertDetails>> GetAlertDetails(string alertId, string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a limited list of alerts matching your parameters.
        /// The maximum number of alerts returned is always limited to 100. Consider using this method using continuation tokens and segmented queries.
        /// </summary>
        /// <param name="maxResults">Max results to return. Will never return more than 100 (hardlimit). Recommeded: 10</param>
        /// <param name="alertFilter">Filter for the Alerts</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<PagedResultsPublic<OverviewAlert>>> GetAlertsPaged(int maxResults, AlertFilterPublic alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a limited list of alerts matching your parameters.
        /// The maximum number of alerts returned is always limited to 100. Consider using this method using continuation tokens and segmented queries.
        /// </summary>
        /// <param name="maxResults">Max results to return. Will never return more than 100 (hardlimit). Recommeded: 10</param>
        /// <param name="userId">User ID to be used for localization. Otherwise english will be used.</param>
        /// <param name="alertFilter">Filter for the Alerts</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<PagedResultsPublic<OverviewAlert>>> GetAlertsPaged(int maxResults, string userId, AlertFilterPublic alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a limited list of alerts matching your parameters.
        /// The maximum number of alerts returned is always limited to 100. Consider using this method using continuation tokens and segmented queries.
        /// </summary>
        /// <param name="maxResults">Max results to return. Will never return more than 100 (hardlimit). Recommeded: 10</param>
        /// <param name="alertFilter">Filter for the Alerts</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<PagedResultsPublic<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertInfo>>> GetAlertsPagedV2(int maxResults, AlertFilterRequestInfo alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a limited list of alerts matching your parameters.
        /// The maximum number of alerts returned is always limited to 100. Consider using this method using continuation tokens and segmented queries.
        /// </summary>
        /// <param name="maxResults">Max results to return. Will never return more than 100 (hardlimit). Recommeded: 10</param>
        /// <param name="userId">User ID to be used for localization. Otherwise english will be used.</param>
        /// <param name="alertFilter">Filter for the Alerts</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<PagedResultsPublic<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertInfo>>> GetAlertsPagedV2(int maxResults, string userId, AlertFilterRequestInfo alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the alert with the given alertId
        /// </summary>
        /// <param name="alertId">The id of the alert to get</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<OverviewAlert>> GetOverViewAlert(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets an alert to be raised and notifies the configured users
        /// </summary>
        /// <param name="raiseAlertInfo">Required information to create the alert</param>
        /// <param name="cancellationToken"></param>
        /// <returns>
        /// The success rate as integer value.It represents if the alert has been successfully setted.
        /// <list type="table">
        /// <item>
        /// <term>1</term>
        /// <description>The alert could be created and the users are notified</description>
        /// </item>
        /// <item>
        /// <term>OkNoOneOnDuty</term>
        /// <description>the alert could be created but no one was currently on duty</description>
        /// </item>
        /// <item>
        /// <term>OkInformationOnly</term>
        /// <description>no one was configured to be notified at all. Although the alert was created already.</description>
        /// </item>
        /// <item>
        /// <term>Failed</term>
        /// <description>the alert could not be created</description>
        /// </item>
        /// </list>
        /// </returns>
        Task<ApiResult<Evtaria.Net.Jalrolio.Models.Alerts.AlertInfo>> RaiseAlert(RaiseAlertInfo raiseAlertInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets an alert to be raised and notifies the configured users
        /// </summary>
        /// <param name="raiseAlertInfo">Required information to create the alert</param>
        /// <param name="cancellationToken"></param>
        /// <returns>
        /// The success rate as integer value.It represents if the alert has been successfully setted.
        /// <list type="table">
        /// <item>
        /// <term>1</term>
        /// <description>The alert could be created and the users are notified</description>
        /// </item>
        /// <item>
        /// <term>OkNoOneOnDuty</term>
        /// <description>the alert could be created but no one was currently on duty</description>
        /// </item>
        /// <item>
        /// <term>OkInformationOnly</term>
        /// <description>no one was configured to be notified at all. Although the alert was created already.</description>
        /// </item>
        /// <item>
        /// <term>Failed</term>
        /// <description>the alert could not be created</description>
        /// </item>
        /// </list>
        /// </returns>
        Task<ApiResult<AlertDetails>> RaiseAlertV2(RaiseAlertRequestInfo raiseAlertInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges an alert which was previously closed.
        /// </summary>
        /// <param name="alertId">The alert to be acknowledged.</param>
        /// <param name="acknowledgeInfo">The email of the user who acknowledges the alert and a message.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>The updated alert which is to be acknowledged if successfull. Otherwise an error message will be returned</returns>
        Task<ApiResult<OverviewAlert>> AcknowledgeAlert(string alertId, ChangeAlertStatusInfo acknowledgeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges an alert which was previously closed.
        /// </summary>
        /// <param name="alertId">The alert to be acknowledged.</param>
        /// <param name="acknowledgeInfo"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>The updated alert which is to be acknowledged if successfull. Otherwise an error message will be returned</returns>
        Task<ApiResult<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertInfo>> AcknowledgeAlertBySystem(string alertId, ChangeAlertStatusBySystemRequestInfo acknowledgeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges an alert which was previously closed.
        /// </summary>
        /// <param name="acknowledgeInfo">The email of the user who acknowledges the alert and a message. Additionally the ids of the alerts to acknowledge.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>If the action could be executed or if the requested alerts are not from the same team as the ApiKey is connected to it will return the http code for an internal error.</returns>
        Task<ApiResult> AcknowledgeAlerts(ChangeAlertStatusMultipleInfo acknowledgeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges all open alerts of the specified user and scope
        /// </summary>
        /// <param name="userId">Email or ID of the user whos alerts should get closed</param>
        /// <param name="scope">What alerts to close</param>
        /// <param name="teamIds">The IDs of the teams on which all alerts should get closed</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult> AcknowledgeAllAlerts(string userId, StatusChangeScope scope = StatusChangeScope.Default, System.Collections.Generic.IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes an alert
        /// </summary>
        /// <param name="alertId">The alert to be acknowledged.</param>
        /// <param name="closeInfo">The email of the user who closes the alert and a message.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>If the action could be executed or if the requested alerts are not from the same team as the ApiKey is connected to it will return the http code for an internal error.</returns>
        Task<ApiResult<OverviewAlert>> CloseAlert(string alertId, ChangeAlertStatusInfo closeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes an alert
        /// </summary>
        /// <param name="alertId">The alert to be acknowledged.</param>
        /// <param name="closeInfo"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>If the action could be executed or if the requested alerts are not from the same team as the ApiKey is connected to it will return the http code for an internal error.</returns>
        Task<ApiResult<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertInfo>> CloseAlertBySystem(string alertId, ChangeAlertStatusBySystemRequestInfo closeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes an alert
        /// </summary>
        /// <param name="closeInfo">The email of the user who closes the alert and a message. Additionally the ids of the alerts to close.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>If the action could be executed or if the requested alerts are not from the same team as the ApiKey is connected to it will return the http code for an internal error.</returns>
        Task<ApiResult> CloseAlerts(ChangeAlertStatusMultipleInfo closeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges all open alerts of the specified user and scope
        /// </summary>
        /// <param name="userId">Email or ID of the user whos alerts should get closed</param>
        /// <param name="scope">What alerts to close</param>
        /// <param name="teamIds">The IDs of the teams on which all alerts should get closed</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult> CloseAllAlerts(string userId, StatusChangeScope scope = StatusChangeScope.Default, System.Collections.Generic.IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Undoes an acknowledge
        /// </summary>
        /// <param name="alertId">The id of the alert which should be undone.</param>
        /// <param name="undoInfo">The User information who undoes the action and a message.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>the alert which is to be acknowledged if successfull. Otherwise an error message will be returned</returns>
        Task<ApiResult<OverviewAlert>> UndoAcknowledge(string alertId, ChangeAlertStatusInfo undoInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Undoes an acknowledge for an array of alerts
        /// </summary>
        /// <param name="undoInfo">The User information who undoes the action and a message. Additionally the ids of the alerts should get unacknowledged.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>If the action could be executed or if the requested alerts are not from the same team as the ApiKey is connected to it will return the http code for an internal error</returns>
        Task<ApiResult> UndoAcknowledgeMultiple(ChangeAlertStatusMultipleInfo undoInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Undoes an close
        /// </summary>
        /// <param name="alertId">The id of the alert which should be undone.</param>
        /// <param name="undoInfo"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult<OverviewAlert>> UndoClose(string alertId, ChangeAlertStatusInfo undoInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Undoes a close for an array of alerts
        /// </summary>
        /// <param name="undoInfo">The User information who undoes the action and a message. Additionally the ids of the alerts should get unclosed.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<ApiResult> UndoCloseMultiple(ChangeAlertStatusMultipleInfo undoInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get a list of the attachments of one alert.
        /// </summary>
        /// <param name="alertId">The id of the alert to get the attachments from.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>A list of attachments for the alert.</returns>
        Task<ApiResult<System.Collections.Generic.List<AlertAttachmentInfo>>> GetAlertAttachmentInfos(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get one attachment of an alert.
        /// </summary>
        /// <param name="alertId">The id of the alert to get the attachment from.</param>
        /// <param name="attachmentId">The id of the attachment to get.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>The requested attachment</returns>
        Task<ApiResult<AlertAttachment>> GetAttachment(string alertId, string attachmentId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Add an annotation to an existing alert. If user emailaddress is defined as ApiInfo EventSource/Organization, validation of emailaddress is skipped. Use reservecharacter "~" for newlines in message.
        /// </summary>
        /// <param name="alertId">The id of the alert to annotate.</param>
        /// <param name="annotationInfo"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Return </returns>
        Task<ApiResult<Evtaria.Net.Jalrolio.Models.Alerts.AlertAnnotationInfo>> AnnotateAlert(string alertId, Evtaria.Net.Jalrolio.Models.Alerts.AlertAnnotationInfo annotationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Add an annotation to an existing alert. If user emailaddress is defined as ApiInfo EventSource/Organization, validation of emailaddress is skipped. Use reservecharacter "~" for newlines in message.
        /// </summary>
        /// <param name="alertId">The id of the alert to annotate.</param>
        /// <param name="annotationInfo"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>The created annotation info</returns>
        Task<ApiResult<AlertAnnotationDetails>> AnnotateAlertV2(string alertId, Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertAnnotationInfo annotationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get all the annotations for an alert. AlertId is required. Use reservecharacter "~" for newlines in message.
        /// </summary>
        /// <param name="alertId">The id of the alert to get etc annotations for.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>The list of annotations for the alert</returns>
        Task<ApiResult<System.Collections.Generic.List<Evtaria.Net.Jalrolio.Models.Alerts.AlertAnnotationInfo>>> GetAlertAnnotations(string alertId, CancellationToken cancellationToken = default);

    }
}
