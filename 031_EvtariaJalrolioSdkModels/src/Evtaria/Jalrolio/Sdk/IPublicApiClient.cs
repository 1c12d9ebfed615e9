using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evtaria.Jalrolio.Sdk.Models.Alerts;
using Evtaria.Jalrolio.Sdk.Models.ApiKeys;
using Evtaria.Jalrolio.Sdk.Models.Availability;
using Evtaria.Jalrolio.Sdk.Models.Branches;
using Evtaria.Jalrolio.Sdk.Models.Categories;
using Evtaria.Jalrolio.Sdk.Models.Duties;
using Evtaria.Jalrolio.Sdk.Models.EventSources;
using Evtaria.Jalrolio.Sdk.Models.Events;
using Evtaria.Jalrolio.Sdk.Models.Plans;
using Evtaria.Jalrolio.Sdk.Models.Prepaid;
using Evtaria.Jalrolio.Sdk.Models.Results;
using Evtaria.Jalrolio.Sdk.Models.Scripts;
using Evtaria.Jalrolio.Sdk.Models.Scripts.Instance;
using Evtaria.Jalrolio.Sdk.Models.Scripts.Parsed;
using Evtaria.Jalrolio.Sdk.Models.Subscriptions;
using Evtaria.Jalrolio.Sdk.Models.Teams;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Reports;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Requests;
using Evtaria.Jalrolio.Sdk.Models.V2.CallRouting;
using Evtaria.Jalrolio.Sdk.Models.V2.Duties;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;
using Evtaria.Jalrolio.Sdk.Models.V2.Teams;
using Evtaria.Jalrolio.Sdk.Models.V2.Teams.Memberships;
using Evtaria.Jalrolio.Sdk.Models.Users;
using Evtaria.Jalrolio.Sdk.Models.V2.Users;
using Microsoft.AspNetCore.Mvc;
using Evtaria.Net.Jalrolio;
using Evtaria.Jalrolio.Sdk.Models.Webhooks.Models.Webhooks;

namespace Evtaria.Jalrolio.Sdk
{
    /// <summary>
    /// The public Api Interface
    /// </summary>
    public interface IPublicApiClient
    {
        /// <summary>
        /// Accept manager invitation by an accept code /api/v1.0/branches/accept/code. Accept operation 
        /// can be performed by anonymous users.
        /// </summary>
        /// <returns>On success the operation returned <see cref="ApiResult"/> will have <see cref="ApiResult.HttpCode"/> <c>AlreadyExists</c> in case
        /// the concrete user or subscription is already a manager or <c>OK</c> in case of success + LocationUrl will contain registration/login selection location</returns>
        /// <remarks>No authorization required! This endpoint can be invoked by anonymous users</remarks>
        /// <remarks>This endpoint doesn't throw an exception in all possible situations. Possible distinction has to be made on both, <see cref="ApiResult.HttpCode"/>
        /// of the result as well as <see cref="ApiResult.LocationUrl"/> if it exists. The flow of managers registrations is complex and JALROLIO
        /// front-end uses combination of those two properties in order to decide about actual behavior.
        /// </remarks>
        Task<ApiResult> AcceptManagerInvite(string acceptCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Accept adoption of a subscription
        /// </summary>
        /// <param name="acceptCode">Unique accept code of an adoption proposal</param>
        Task<ApiResult<SubscriptionInfo>> AcceptSubscriptionAdoption(string acceptCode);

        /// <summary>
        /// Acknowledges an alert.
        /// </summary>
        /// <param name="alertId">ID of alert to ack.</param>
        /// <param name="acknowledgeInfo">ack info.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Updated alert</returns>
        /// <remarks>User ID in the info has to represent the user which acks the alert!</remarks>
        Task<ApiResult<OverviewAlert>> AcknowledgeAlert(string alertId, ChangeAlertStatusInfo acknowledgeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges multiple alerts.
        /// </summary>
        /// <param name="acknowledgeInfo">Acknoledge information.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Acknowledge operation result.</returns>
        /// <remarks>User ID in the info has to represent the user which acks the alert!</remarks>
        Task<ApiResult> AcknowledgeAlerts(ChangeAlertStatusMultipleInfo acknowledgeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Acknowledges all alerts.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="userId">ID of a user who acknowledges the alerts.</param>
        /// <param name="scope">VIPs and affected are being determined depending on the passed scope.</param>
        /// <param name="teamIds">ids of teams which limit the acknowledge operation. To process all relevant teams - <c>null</c> can be passed.</param>
        /// <returns>Result of the acknowledge operation.</returns>
        Task<ApiResult> AcknowledgeAllAlerts(string userId, StatusChangeScope scope = StatusChangeScope.Default, IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Add specific user to the team. Email address is not being email, instead validated users id is
        /// being sent.
        /// </summary>
        /// <param name="teamId">Team unique identifier.</param>
        /// <param name="userId">Team unique identifier.</param>
        /// <param name="addTeamMembershipRequest">DTO containing additional specific parameters.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Team membership details.</returns>
        Task<ApiResult<TeamMembershipDetails>> AddUserToTeam(string teamId, string userId, AddTeamMembershipRequest addTeamMembershipRequest, CancellationToken cancellationToken = default);

        /// <summary>
        /// Adopt subscription
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        /// <param name="ownerEmail">Email address of the subscription owner</param>
        Task<ApiResult<SubscriptionInfo>> AdoptSubscription(string branchId, string ownerEmail);

        /// <summary>
        /// Annotate an <paramref name="alertId"/>
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="alertId">Unique alert id of the alert to be annotated.</param>
        /// <param name="annotationInfo">Annotation DTO.</param>
        /// <returns>Annotation operation result.</returns>
        /// <remarks>User ID in the info has to represent the user which annotate the alert!</remarks>
        Task<ApiResult<AlertAnnotationInfo>> AnnotateAlert(string alertId, AlertAnnotationInfo annotationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes an alert.
        /// </summary>
        /// <param name="alertId">ID of alert to close.</param>
        /// <param name="closeInfo">close info.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Updated alert</returns>
        /// <remarks>User ID in the info has to represent the user which closes the alert!</remarks>
        Task<ApiResult<OverviewAlert>> CloseAlert(string alertId, ChangeAlertStatusInfo closeInfo, CancellationToken cancellationToken = default);


        /// <summary>
        /// Closes multiple alerts.
        /// </summary>
        /// <param name="closeInfo">close info.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Close operation result.</returns>
        /// <remarks>User ID in the info has to represent the user which closes the alert!</remarks>
        Task<ApiResult> CloseAlerts(ChangeAlertStatusMultipleInfo closeInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes all alerts.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="userId">ID of a user who closes the alerts.</param>
        /// <param name="scope">VIPs and affected are being determined depending on the passed scope.</param>
        /// <param name="teamIds">ids of teams which limit the close operation.</param>
        /// <returns>Result of the close operation.</returns>
        Task<ApiResult> CloseAllAlerts(string userId, StatusChangeScope scope = StatusChangeScope.Default, IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates an API key
        /// </summary>
        /// <param name="creationInfo">Key creation DTO.</param>
        /// <param name="cancellationToken"></param>
        /// <returns><see cref="KeyCreationResult"/> instance.</returns>
        Task<ApiResult<KeyCreationResult>> CreateApiKey(KeyCreationInfo creationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create a file subscription for a branch
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        /// <param name="subscriptionName">Name of the subscription</param>
        /// <param name="ownerEmail">Email address of the subscription owner</param>
        /// <param name="language">Language of the subscription.</param>
        /// <param name="timezone">Timezone of the subscription.</param>
        Task<ApiResult<SubscriptionInfo>> CreateBranchSubscription(string branchId, string subscriptionName, string ownerEmail, string language = null, string timezone = null);

        /// <summary>
        /// Creates a voice inbound number for specific subscription.
        /// </summary>
        /// <param name="voiceInboundNumberCreateInfo">New number values.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>New number information</returns>
        Task<ApiResult<VoiceInboundNumberInfo>> CreateVoiceInboundNumber(VoiceInboundNumberCreateInfo voiceInboundNumberCreateInfo, CancellationToken cancellationToken);

        /// <summary>
        /// Create a specific category within provided teamId.
        /// </summary>
        /// <param name="teamId">Team unique identifier.</param>
        /// <param name="category">Category, that has to be created.</param>
        Task<ApiResult<CategoryInfo>> CreateCategory(string teamId, CategoryInfo category, CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a prepaid transaction.
        /// </summary>
        /// <param name="creationInfo">Prepaid transaction creation DTO.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Created prepaid transaction instance. <see cref="PrepaidTransactionInfo"/></returns>
        Task<ApiResult<PrepaidTransactionInfo>> CreateMyPrepaidTransaction(PrepaidTransactionCreationInfo creationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a prepaid transaction.
        /// </summary>
        /// <param name="subscriptionId">Subscription identifier.</param>
        /// <param name="creationInfo">Prepaid transaction creation DTO.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Created prepaid transaction instance. <see cref="PrepaidTransactionInfo"/></returns>
        Task<ApiResult<PrepaidTransactionInfo>> CreatePrepaidTransaction(string subscriptionId, PrepaidTransactionCreationInfo creationInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create a script instance.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="scriptInstanceInfo">Information about script instance.</param>
        /// <returns>Created script information.</returns>
        Task<ApiResult<ScriptInstanceDetails>> CreateScriptInstance(ScriptInstanceDetails scriptInstanceInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create a team under users subscription.
        /// </summary>
        /// <param name="newTeamInfo">Information about the new team.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Created team information.</returns>
        Task<ApiResult<TeamInfo>> CreateTeam(NewTeamInfo newTeamInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create user invitations for teams subscription.
        /// </summary>
        /// <param name="teamId">Unique team identification.</param>
        /// <param name="invitationInfos">Collection of values with which user will be invited and joined to the team.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Generated user invitation instances.</returns>
        Task<ApiResult<List<UserInvitationResult>>> CreateUserInvitations(string teamId, UsersInvitation invitationInfos, CancellationToken cancellationToken = default);

        /// <summary>
        /// Create webhook.
        /// </summary>
        /// <param name="webhookBaseInfo">Webhook config.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Created webhook id.</returns>
        Task<ApiResult<string>> CreateWebhook(WebhookBaseInfo webhookBaseInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete an API key
        /// </summary>
        /// <param name="keyId">Key identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Operation result.</returns>
        Task<ApiResult> DeleteApiKey(string keyId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Removes a manager from a branch
        /// </summary>
        Task<ApiResult<string>> DeleteBranchManager(string branchId, string managerId);

        /// <summary>
        /// Deletes an existing category from specific team.
        /// </summary>
        /// <param name="teamId">Team unique identifier.</param>
        /// <param name="categoryId">Category, that has to be deleted.</param>
        Task<ApiResult> DeleteCategory(string teamId, string categoryId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete script instance with provided id.
        /// </summary>
        /// <param name="instanceId">Instance id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Deleted script unique identifier.</returns>
        Task<ApiResult<string>> DeleteScriptInstance(string instanceId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete file subscription
        /// </summary>
        /// <param name="subscriptionId">Unique id of the subscription</param>
        Task<ApiResult<SubscriptionInfo>> DeleteSubscription(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Withdraw the adoption of a subscription if it was not yet accepted
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        /// <param name="ownerEmail">Email address of the subscription owner</param>
        Task<ApiResult<string>> DeleteSubscriptionAdoption(string branchId, string ownerEmail);

        /// <summary>
        /// Delete team specified by unique team ID.
        /// </summary>
        /// <param name="teamId">Team unique identification.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Operation result.</returns>
        Task<ApiResult> DeleteTeam(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes teams duties range within range range time.
        /// </summary>
        /// <param name="teamId">Team unique identification.</param>
        /// <param name="deleteRange">Information about range of existing duties, which has to be deleted.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of the schedules, that are within the time frame.</returns>
        Task<ApiResult<List<ScheduleInfo>>> DeleteTeamDutiesRange(string teamId, DeleteRangeInfo deleteRange,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete team duty by provided id.
        /// </summary>
        /// <param name="teamId"> Team unique identification.</param>
        /// <param name="dutyId">Unique duty identification.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Deleted duty id.</returns>
        Task<ApiResult<string>> DeleteTeamDuty(string teamId, string dutyId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete sent user invitation within provided team.
        /// </summary>
        /// <param name="teamId">Team unique identification.</param>
        /// <param name="invitationInfo">Information about invitation for user, that wasn't registered yet.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Deleted invitation user email.</returns>
        Task<ApiResult<string>> DeleteUserInvitation(string teamId, UserInvitationInfo invitationInfo,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete voice inbound number within specific user subscriptions.
        /// </summary>
        /// <param name="phoneId">Inbound voice number unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Deleted number unique identifier.</returns>
        Task<ApiResult<string>> DeleteVoiceInboundNumber(string phoneId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete webhook by provided id.
        /// </summary>
        /// <param name="webhookId">Webhook id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Deleted webhook id.</returns>
        Task<ApiResult<string>> DeleteWebhook(string webhookId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Disable script instance by id.
        /// </summary>
        /// <param name="scriptId">Script instance id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Disabled script instance id.</returns>
        Task<ApiResult<string>> DisableScriptInstance(string scriptId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Disable webhook.
        /// </summary>
        /// <param name="webhookId">Webhook id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Disabled webhook instance.</returns>
        Task<ApiResult<WebhookInfo>> DisableWebhook(string webhookId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Enable script instance by id.
        /// </summary>
        /// <param name="scriptId">Script instance id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Enabled script instance id.</returns>
        Task<ApiResult<string>> EnableScriptInstance(string scriptId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Enable disabled webhook.
        /// </summary>
        /// <param name="webhookId">Webhook id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Enabled webhook info.</returns>
        Task<ApiResult<WebhookInfo>> EnableWebhook(string webhookId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a specific alert.
        /// </summary>
        /// <param name="alertId">ID of the alert.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Retrieved alert.</returns>
        Task<ApiResult<Models.Alerts.AlertInfo>> GetAlert(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieve annotations of a specific alert.
        /// </summary>
        /// <param name="alertId">Alert id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>alert's annotation info.</returns>
        Task<ApiResult<List<AlertAnnotationInfo>>> GetAlertAnnotations(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get alert attachment infos.
        /// </summary>
        /// <param name="alertId">Alert id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Alert attachment info objects wrapped in result.</returns>
        Task<ApiResult<List<AlertAttachmentInfo>>> GetAlertAttachmentInfos(string alertId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get team alert audit report file.
        /// </summary>
        /// <param name="teamId">Team id.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Located at specific fileName audit report.</returns>
        Task<ApiResult<FileContentResult>> GetAlertAuditReportFile(string teamId, string fileName, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get team alert audit report file infos.
        /// </summary>
        /// <param name="teamId">Team id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Alert audit report file infos.</returns>
        Task<ApiResult<List<AlertAuditReportFileInfo>>> GetAlertAuditReportFileInfoList(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieve alert's notifications info.
        /// </summary>
        /// <param name="alertId">Alert id.'</param>
        /// <param name="cancellationToken"></param>
        /// <returns><see cref="AlertNotificationInfo"/></returns>
        Task<ApiResult<List<AlertNotificationInfo>>> GetAlertNotificationInfos(string alertId, CancellationToken cancellationToken);


        /// <summary>
        /// Gets alerts paged.
        /// </summary>
        /// <param name="maxResults">Maximum results</param>
        /// <param name="alertFilter">Alert filter</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Paged results.</returns>
        Task<ApiResult<PagedResultsPublic<OverviewAlert>>> GetAlertsPaged(int maxResults, AlertFilterPublic alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets alerts paged.
        /// </summary>
        /// <param name="maxResults">Maximum results</param>
        /// <param name="alertFilter">Alert filter</param>
        /// <param name="userId">user id</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Paged results.</returns>
        Task<ApiResult<PagedResultsPublic<OverviewAlert>>> GetAlertsPaged(int maxResults, string userId, AlertFilterPublic alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets alerts paged.
        /// </summary>
        /// <param name="maxResults">Maximum results</param>
        /// <param name="alertFilter">Alert filter</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Paged results.</returns>
        Task<ApiResult<PagedResultsPublic<Models.V2.Alerts.AlertInfo>>> GetAlertsPagedV2(int maxResults, AlertFilterRequestInfo alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets alerts paged.
        /// </summary>
        /// <param name="maxResults">Maximum results</param>
        /// <param name="alertFilter">Alert filter</param>
        /// <param name="userId">user id</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Paged results.</returns>
        Task<ApiResult<PagedResultsPublic<Models.V2.Alerts.AlertInfo>>> GetAlertsPagedV2(int maxResults, string userId, AlertFilterRequestInfo alertFilter, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get information about specific API key.
        /// </summary>
        /// <param name="keyId">Key identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Details <see cref="KeyInfo"/> for specific API key.</returns>
        Task<ApiResult<KeyInfo>> GetApiKey(string keyId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Provides list of all API keys, which current user has been assigned to.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>All API keys for the current user.</returns>
        Task<ApiResult<List<KeyInfo>>> GetApiKeys(CancellationToken cancellationToken = default);

        /// <summary>
        /// Provides list of all API keys, which current user has been assigned to.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="teamId">Requested team id.</param>
        /// <returns>All API keys for the current user.</returns>
        Task<ApiResult<List<KeyInfo>>> GetApiKeysFromTeam(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets an attachment for specific alert.
        /// </summary>
        /// <param name="alertId">ID of the alert wehere attachment belongs to.</param>
        /// <param name="attachmentId">ID of required attachment file.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Retrieved alert attachment.</returns>
        Task<ApiResult<AlertAttachment>> GetAttachment(string alertId, string attachmentId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets availability definitions.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>All vairable availability definitions.</returns>
        Task<ApiResult<AvailabilityDefinitions>> GetAvailabilityDefinitions(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets available countries
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>List of countries.</returns>
        Task<ApiResult<List<string>>> GetAvailableCountries(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a branch information
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        Task<ApiResult<BranchInfo>> GetBranch(string branchId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets features included in the subscription plans of a branch
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        /// <remarks>This endpoint has to be invoked by a user who is branch manager</remarks>
        Task<ApiResult<List<SubscriptionFeature>>> GetBranchFeatures(string branchId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all managers of a branch
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        Task<ApiResult<List<BranchManagerInformation>>> GetBranchManagers(string branchId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets information about subscriptions planned in a branch
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        /// <remarks>This endpoint has to be invoked by a user who is branch manager</remarks>
        Task<ApiResult<List<SubscriptionInfo>>> GetBranchSubscriptions(string branchId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all user licensing information for the specified branch.
        /// </summary>
        /// <param name="branchId">The branch to retrieve the user-licensing information for.</param>
        Task<ApiResult<List<UserLicenseInfo>>> GetBranchUserLicenses(string branchId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all voice inbound number licensing information for the specified branch.
        /// </summary>
        /// <param name="branchId">The branch to retrieve the user-licensing information for.</param>
        Task<ApiResult<List<VoiceInboundNumberLicenseInfo>>> GetBranchVoiceInboundNumberLicenses(string branchId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get a collection of all properties, which are available for the call routing values.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>A DTO containing know providers, greetings and redundancy types, which can be found within the app.</returns>
        Task<ApiResult<CallRoutingAvailabilities>> GetCallRoutingAvailabilities(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all categories of provided team.
        /// </summary>
        /// <param name="teamId">Team unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of all categories filtered by provided teamId.</returns>
        Task<ApiResult<List<CategoryInfo>>> GetCategories(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all categories image names.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of all categories image names.</returns>
        Task<ApiResult<List<string>>> GetCategoriesImageName(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets categories metrics including fired alerts and reaction times for each team.
        /// </summary>
        /// <param name="teamId">Team id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Categories metrics for all teams.</returns>
        Task<ApiResult<List<CategoryMetrics>>> GetCategoriesMetrics(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets specific category information from provided team.
        /// </summary>
        /// <param name="teamId">Team unique identifier.</param>
        /// <param name="categoryId">Category unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Category instance, for provided team and category id. <see cref="CategoryInfo"/></returns>
        Task<ApiResult<CategoryInfo>> GetCategory(string teamId, string categoryId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a specific category metrics including fired alerts and reaction times for a team.
        /// </summary>
        /// <param name="teamId">Team id.</param>
        /// <param name="categoryId">Category id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Metrics for specific category.</returns>
        Task<ApiResult<CategoryMetrics>> GetCategoryMetricsForCategory(string teamId, string categoryId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets category subscriptions filtered by provided team id and category id.
        /// </summary>
        Task<ApiResult<List<CategorySubscriptionInfo>>> GetCategorySubscriptions(string teamId, string categoryId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns the file wrapped in an ASP.NET Core MVC FileContentResult, so the caller gets
        /// the bytes together with their content type. It pairs with
        /// GetDutyAuditReportFileInfoList: that list supplies the file names this call accepts for
        /// the same team.
        /// </summary>
        Task<ApiResult<FileContentResult>> GetDutyAuditReportFile(string teamId, string fileName, CancellationToken cancellationToken = default);
        /// <summary>
        /// Lists the duty audit report files of one team. An entry's file name is what
        /// GetDutyAuditReportFile expects, so the list call comes first when a file name isn't
        /// already known.
        /// </summary>
        Task<ApiResult<List<DutyAuditReportFileInfo>>> GetDutyAuditReportFileInfoList(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a summary including desired information of all on-duty users of teams
        /// </summary>
        /// <param name="teamIds">List of team ids, if null or empty list is passed all teams of the subscription are included</param>
        /// <param name="lastTwoDuties"><c>True</c> includes two next upcoming on duties periods in the
        /// returned model, <c>false</c> only one</param>
        /// <param name="cancellationToken"></param>
        Task<ApiResult<MultiTeamResult<TeamDutySummaryInfo, TeamDutySummaryError>>> GetDutySummary(List<string> teamIds, bool lastTwoDuties = true, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns the parameters of one event as a list. The event id is the same id used by
        /// GetOverviewEvent.
        /// </summary>
        Task<ApiResult<List<EventParameterInfo>>> GetEventParameters(string eventId, CancellationToken cancellationToken = default);
        /// <summary>
        /// The cancellation token has no default here, unlike most members, so every caller must
        /// pass one explicitly, even if it is CancellationToken.None. maxResults caps the size of a
        /// single page of events, and the filter narrows which events are returned.
        /// </summary>
        Task<ApiResult<PagedResultsPublic<OverviewEvent>>> GetEventsPaged(int maxResults, EventFilter eventFilter, CancellationToken cancellationToken);
        /// <summary>
        /// Prices depend on both the plan code and the billing period. The annual flag selects
        /// annual rather than non-annual prices, so the same plan can yield two different price
        /// lists.
        /// </summary>
        Task<ApiResult<List<PriceInfo>>> GetVoiceInBoundNumberPrices(string planCode, bool annual, CancellationToken cancellationToken = default);
        /// <summary>
        /// The "My" variant takes no subscription id; the subscription is implied by the calling
        /// user. GetPrepaidBalance is the counterpart that addresses an explicit subscription.
        /// </summary>
        Task<ApiResult<PrepaidBalanceInfo>> GetMyPrepaidBalance(CancellationToken cancellationToken = default);
        /// <summary>
        /// The "My" variant resolves the subscription from the calling user. Use GetPrepaidSettings
        /// when a specific subscription id has to be targeted.
        /// </summary>
        Task<ApiResult<PrepaidSettingsInfo>> GetMyPrepaidSettings(CancellationToken cancellationToken = default);
        /// <summary>
        /// Looks up one transaction of the caller's own subscription, so only the transaction id is
        /// passed. GetPrepaidTransaction needs the subscription id as well.
        /// </summary>
        Task<ApiResult<PrepaidTransactionInfo>> GetMyPrepaidTransaction(string transactionId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Lists the transactions of the caller's own subscription. GetPrepaidTransactions is the
        /// explicit-subscription form.
        /// </summary>
        Task<ApiResult<List<PrepaidTransactionInfo>>> GetMyPrepaidTransactions(CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns the OverviewAlert shape, the same type the v1 status-change calls return.
        /// GetAlert returns the fuller AlertInfo for the same id.
        /// </summary>
        Task<ApiResult<OverviewAlert>> GetOverViewAlert(string alertId, CancellationToken cancellationToken = default);
        /// <summary>
        /// The cancellation token has no default here, so callers must pass one. Returns the
        /// overview shape of a single event, the same OverviewEvent type that GetEventsPaged
        /// returns in its pages.
        /// </summary>
        Task<ApiResult<OverviewEvent>> GetOverviewEvent(string eventId, CancellationToken cancellationToken);
        /// <summary>
        /// Returns one inventory script parsed for the given language. The script id refers to an
        /// entry from GetScriptsInventory.
        /// </summary>
        Task<ApiResult<ParsedInventoryScriptInfo>> GetParsedScriptInventory(string scriptId, string language, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns every inventory script parsed for the given language. It is the parsed
        /// counterpart of GetScriptsInventory.
        /// </summary>
        Task<ApiResult<List<ParsedInventoryScriptInfo>>> GetParsedScriptsInventory(string language, CancellationToken cancellationToken = default);

        /// <summary>
        /// The language argument selects the language of the returned plan information. It has no
        /// default, so callers must supply it.
        /// </summary>
        Task<ApiResult<PlanInfo>> GetPlan(string planCode, string language, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns channel prices for a plan code. GetSubscriptionChannelPrices returns the same
        /// ChannelPriceInfo type for a concrete subscription instead of a plan.
        /// </summary>
        Task<ApiResult<ChannelPriceInfo>> GetPlanChannelPrices(string planCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns all plans in the requested language. The plan codes taken from these entries are
        /// the ones accepted by GetPlan and the price calls.
        /// </summary>
        Task<ApiResult<List<PlanInfo>>> GetPlans(string language, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same shape as GetVoiceInBoundNumberPrices but for user prices. The annual flag again
        /// selects the billing period, so both arguments are needed to identify one price list.
        /// </summary>
        Task<ApiResult<List<PriceInfo>>> GetPlanUserPrices(string planCode, bool annual, CancellationToken cancellationToken = default);


        /// <summary>
        /// Get an ISO currency symbol, that is preferred within provided country.
        /// </summary>
        /// <param name="countryCode">ISO country code.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>An ISO currency symbol, that is preferred / commonly used within provided country code.</returns>
        Task<ApiResult<string>> GetPreferredCurrency(string countryCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get information about remaining prepaid balance for specific subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>prepaid balance remaining.</returns>
        Task<ApiResult<PrepaidBalanceInfo>> GetPrepaidBalance(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Provides a list of prepaid packages from which users can choose one to charge to their account balance.
        /// </summary>
        /// <param name="language">The user's language.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>List of available prepaid packages.</returns>
        Task<ApiResult<List<PrepaidPackageInfo>>> GetPrepaidPackages(string language, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get information about prepaid setting for specific subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Prepaid settings <see cref="PrepaidSettingsInfo"/></returns>
        Task<ApiResult<PrepaidSettingsInfo>> GetPrepaidSettings(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get specific prepaid transaction using its and subscription unique identifier.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique identifier.</param>
        /// <param name="transactionId">Transaction unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Transaction instance <see cref="PrepaidTransactionInfo"/> </returns>
        Task<ApiResult<PrepaidTransactionInfo>> GetPrepaidTransaction(string subscriptionId, string transactionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a list of transactions for a specific subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of transactions <see cref="PrepaidTransactionInfo"/></returns>
        Task<ApiResult<List<PrepaidTransactionInfo>>> GetPrepaidTransactions(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get specific stript instance by id.
        /// </summary>
        /// <param name="instanceId">Instance id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Retrieved script instance.</returns>
        Task<ApiResult<ScriptInstanceDetails>> GetScriptsInstance(string instanceId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get all scrip instances.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of scrip instances.</returns>
        Task<ApiResult<List<ScriptInstanceDetails>>> GetScriptsInstances(CancellationToken cancellationToken = default);

        /// <summary>
        /// Get all scrip instances for specific team.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="teamId">Team id.</param>
        /// <returns>All script instances of the team.</returns>
        Task<ApiResult<List<ScriptInstanceDetails>>> GetScriptsInstances(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get all available scripts inventory.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of scripts inventory.</returns>
        Task<ApiResult<List<InventoryScriptInfo>>> GetScriptsInventory(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets subscription information
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription</param>
        Task<ApiResult<SubscriptionInfo>> GetSubscription(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the channel prices of the current or upcoming pricing model of a subscription
        /// </summary>
        /// <param name="subscriptionId">ID of the subscription</param>
        Task<ApiResult<ChannelPriceInfo>> GetSubscriptionChannelPrices(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets current event sources for specific subscription filtered by given identifier.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique id.</param>
        /// <returns>Collection of event sources for specific subscription.</returns>
        Task<ApiResult<List<EventSourceEndpointInfo>>> GetSubscriptionEventSources(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the currently available subscription features for subscriber and client applications
        /// </summary>
        /// <param name="subscriptionId">Unique subscription id</param>
        /// <remarks>This endpoint has to be invoked by the user who owns the subscription. Managers who are users in the subscription do not have access as well as
        /// other users from a team who are part of same subscription.</remarks>
        Task<ApiResult<List<SubscriptionFeature>>> GetSubscriptionFeatures(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets information about subscriptions that current user has.
        /// </summary>
        /// <param name="cancellationToken"></param>
        Task<ApiResult<List<SubscriptionInfo>>> GetSubscriptions(CancellationToken cancellationToken = default);

        /// <summary>
        /// Get a specific user license information for the subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>User licensing information for specific subscription.</returns>
        Task<ApiResult<UserLicenseInfo>> GetSubscriptionUserLicenses(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get a specific voice number license information for the subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription unique id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Voice number licensing information for specific subscription.</returns>
        Task<ApiResult<VoiceInboundNumberLicenseInfo>> GetSubscriptionVoiceNumberLicenses(string subscriptionId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get team with provided team id.
        /// </summary>
        /// <param name="teamId">Team unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Team information.</returns>
        Task<ApiResult<TeamInfo>> GetTeam(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the alert report of the team.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Alert report.</returns>
        Task<ApiResult<AlertReport>> GetTeamAlertReport(CancellationToken cancellationToken = default);

        /// <summary>
        /// Get alert counts for a specific team for different periods.
        /// </summary>
        /// <param name="teamIds">Provided team ids to in order to filter specific teams. If not provided - operation will try
        /// to process all teams for the user.</param>
        /// <param name="cancellationToken"></param>
        Task<ApiResult<MultiTeamResult<AlertCountsDetails, AlertReportError>>> GetTeamAlertReportsV2(List<string> teamIds = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Get specific team alert settings.
        /// </summary>
        /// <param name="teamId">Teams unique identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Team care settings.</returns>
        Task<ApiResult<AlertSettings>> GetTeamAlertSettings(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get teams duty time schedules, which are withing receiving time.
        /// </summary>
        /// <param name="teamId">Team unique identification.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of team duty schedules.</returns>
        Task<ApiResult<List<ScheduleInfo>>> GetTeamDuties(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a summary about current and upcoming on duty users
        /// </summary>
        /// <param name="teamId">Identifier of the team</param>
        /// <param name="lastTwoDuties"><c>True</c> includes two next upcoming on duties periods in the
        /// returned model, <c>false</c> only one</param>
        Task<ApiResult<TeamDutySummaryInfo>> GetTeamDutySummaryInfo(string teamId, bool lastTwoDuties, CancellationToken cancellationToken);

        /// <summary>
        /// Get current event sources for specific team filtered by given identifier.
        /// </summary>
        /// <param name="teamId">Team unique id.</param>
        /// <returns>Collection of event sources for specific team.</returns>
        Task<ApiResult<List<EventSourceEndpointInfo>>> GetTeamEventSources(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get team membership for user.
        /// </summary>
        /// <param name="userId">User id.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>List of user team memberships.</returns>
        Task<ApiResult<List<TeamMembershipDetails>>> GetTeamMembershipForUser(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get all teams within a subscription.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of all teams for user subscription.</returns>
        Task<ApiResult<List<TeamInfo>>> GetTeams(CancellationToken cancellationToken = default);

        /// <summary>
        /// Get team information about specific team setup progress.
        /// </summary>
        /// <param name="teamId">Team unique identification.</param>
        /// <param name="cancellationToken"></param>
        /// <returns><see cref="TeamSetupProgress"/> instance which indicates if team has been fully configured.</returns>
        Task<ApiResult<TeamSetupProgress>> GetTeamSetupProgress(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get user profile information that is assigned to provided user ID.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="userId">Logged in user unique identifier.</param>
        /// <returns>User profile information by different identificator.</returns>
        Task<ApiResult<UserInfo>> GetUser(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get usre information for a specific user.
        /// </summary>
        /// <param name="userId">Unique user identifier.</param>
        /// <param name="cancellation"></param>
        /// <returns>Branch information of the user.</returns>
        Task<ApiResult<UserBranchInfo>> GetUserBranchInfo(string userId, CancellationToken cancellation = default);

        /// <summary>
        /// Get user duty status for teams.
        /// </summary>
        /// <param name="userId">User unique identification.</param>
        /// <param name="teamIds">Id's of teams. If not force - operation will try to match user duties for all teams.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>User duty status details for multiple teams.</returns>
        Task<ApiResult<MultiTeamResult<UserDutyDetails, DutyError>>> GetUserDutyStatus(string userId, List<string> teamIds = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Get users image in specific aspect ratio.
        /// </summary>
        /// <param name="userId">User unique identifier.</param>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Users image.</returns>
        Task<ApiResult<UserImage>> GetUserImage(string userId, int width, int height, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get invitations for teams subscription.
        /// </summary>
        /// <param name="teamId">Unique team identification.</param>
        /// <param name="cancellationToken"></param>
        Task<ApiResult<List<Models.Users.InvitedUserInfo>>> GetUserInvitations(string teamId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get information about specified user setup progress.
        /// </summary>
        /// <param name="userId">Unique user identification.</param>
        /// <param name="cancellationToken"></param>
        /// <returns><see cref="UserSetupProgress"/> instance that all values that are assigned to specific user.</returns>
        Task<ApiResult<UserSetupProgress>> GetUserSetupProgress(string userId, CancellationToken cancellationToken = default);
        /// <summary>
        ///  Get users information in a collection of teams
        /// </summary>
        /// <param name="teamIds">Team ids. Default is null(i.e. teams for the subscription).</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of users details for teams.</returns>
        Task<ApiResult<MultiTeamResult<UserDetails, TeamUserError>>> GetUsersFromTeams(IEnumerable<string> teamIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get teams in which specific superuser is a member.
        /// </summary>
        /// <param name="userId">Unique user identifier.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Collection of teams, that user is member of.</returns>
        Task<ApiResult<List<TeamInfo>>> GetUserTeams(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get user information about specific user.
        /// </summary>
        /// <param name="userId">Unique user identification.</param>
        /// <param name="cancellationToken"></param>
        /// <returns><see cref="UserDetails"/> instance with general info about user.</returns>
        Task<ApiResult<UserDetails>> GetUserV2(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Whether a country according to its code requires VAT.
        /// </summary>
        /// <param name="countryCode">ISO 3166 alpha-2 country code.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>True if a country requires VAT.</returns>
        Task<ApiResult<bool>> GetVatRequirement(string countryCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get inbound voice number with provided parameter.
        /// </summary>
        Task<ApiResult<VoiceInboundNumberInfo>> GetVoiceInboundNumber(string phoneId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Lists the voice inbound numbers visible to the caller. An entry's id is the phone id
        /// used by GetVoiceInboundNumber, UpdateVoiceInboundNumber and DeleteVoiceInboundNumber.
        /// </summary>
        Task<ApiResult<List<VoiceInboundNumberInfo>>> GetVoiceInboundNumbers(CancellationToken cancellationToken = default);
        /// <summary>
        /// Fetches one webhook by the id that CreateWebhook returns.
        /// </summary>
        Task<ApiResult<WebhookInfo>> GetWebhook(string webhookId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Lists the webhooks of one team. The ids in the result are the ones accepted by
        /// GetWebhook, UpdateWebhook, EnableWebhook, DisableWebhook and DeleteWebhook.
        /// </summary>
        Task<ApiResult<List<WebhookInfo>>> GetWebhooks(string teamId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Invites a manager to a branch and returns the resulting manager entry. The invited
        /// person completes the flow through AcceptManagerInvite with the accept code from the
        /// invitation.
        /// </summary>
        Task<ApiResult<BranchManagerInformation>> InviteNewBranchManager(string branchId, BranchManagerInviteInfos inviteInfos, CancellationToken cancellationToken = default);
        /// <summary>
        /// The v1 punch-in handles one user and returns a single UserDutyInfo. PunchInUserV2
        /// returns per-team results with per-team errors instead.
        /// </summary>
        Task<ApiResult<UserDutyInfo>> PunchInUser(string userId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Manager form of PunchInUserV2, taking the same request type. The result is a
        /// MultiTeamResult, so success in one team doesn't imply success in the others; check the
        /// error side for each team.
        /// </summary>
        Task<ApiResult<MultiTeamResult<UserDutyInfo, DutyChangeError>>> PunchInUserAsManagerV2(DutyChangeArgsRequest dutyChangeArgs, CancellationToken cancellationToken = default);
        /// <summary>
        /// The result is a MultiTeamResult, so one request can succeed for some teams and fail for
        /// others. Each failure comes back as a DutyChangeError rather than as a failure of the
        /// whole call.
        /// </summary>
        Task<ApiResult<MultiTeamResult<UserDutyInfo, DutyChangeError>>> PunchInUserV2(DutyChangeArgsRequest dutyChangeArgs, CancellationToken cancellationToken = default);
        /// <summary>
        /// The v1 punch-out handles one user and returns a single UserDutyInfo. PunchOutUserV2 is
        /// the multi-team form.
        /// </summary>
        Task<ApiResult<UserDutyInfo>> PunchOutUser(string userId, CancellationToken cancellationToken = default);
        /// <summary>
        /// The result is a MultiTeamResult of per-team outcomes and errors. Callers must inspect
        /// the errors per team rather than rely on the overall result.
        /// </summary>
        Task<ApiResult<MultiTeamResult<UserDutyInfo, DutyChangeError>>> PunchOutUserV2(DutyChangeArgsRequest dutyChangeArgs, CancellationToken cancellationToken = default);
        /// <summary>
        /// The v1 raise takes RaiseAlertInfo and returns AlertInfo. RaiseAlertV2 uses a different
        /// request type and returns AlertDetails, so the two request models can't be swapped.
        /// </summary>
        Task<ApiResult<Models.Alerts.AlertInfo>> RaiseAlert(RaiseAlertInfo raiseAlertInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// The v2 raise takes RaiseAlertRequestInfo and returns AlertDetails, a different shape
        /// from the v1 AlertInfo.
        /// </summary>
        Task<ApiResult<AlertDetails>> RaiseAlertV2(RaiseAlertRequestInfo raiseAlertInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a string result, unlike DeleteSubscription, which returns the SubscriptionInfo.
        /// </summary>
        Task<ApiResult<string>> RemoveBranchSubscription(string branchId, string subscriptionId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Removes a member from one team only, identified by the team id and member id. RemoveUser
        /// takes no team id.
        /// </summary>
        Task<ApiResult> RemoveTeamMember(string teamId, string memberId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes only a user id, with no team, unlike RemoveTeamMember.
        /// </summary>
        Task<ApiResult> RemoveUser(string userId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the same UserInvitationInfo type that DeleteUserInvitation uses, so one invitation
        /// entry can be either resent or deleted.
        /// </summary>
        Task<ApiResult> ResendUserInvitation(string teamId, UserInvitationInfo resendUserInvitationInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the full list of category subscription entries for one category in one team and
        /// returns a list of the same type.
        /// </summary>
        Task<ApiResult<List<CategorySubscriptionInfo>>> SetCategorySubscriptions(string teamId, string categoryId, List<CategorySubscriptionInfo> settings, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the whole AlertSettings object for the team and returns an AlertSettings.
        /// GetTeamAlertSettings is the matching read.
        /// </summary>
        Task<ApiResult<AlertSettings>> SetTeamAlertSettings(string teamId, AlertSettings settings, CancellationToken cancellationToken = default);
        /// <summary>
        /// overrideExisting has no default, so each caller must decide explicitly whether existing
        /// duties are to be overridden. The schedules use the same ScheduleInfo type that
        /// GetTeamDuties returns.
        /// </summary>
        Task<ApiResult<List<ScheduleInfo>>> SetTeamDuties(string teamId, List<ScheduleInfo> schedules,
            bool overrideExisting, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets a single duty for a team and returns one ScheduleInfo. SetTeamDuties is the list
        /// form with the overrideExisting choice.
        /// </summary>
        Task<ApiResult<ScheduleInfo>> SetTeamDuty(string teamId, ScheduleInfo duty, CancellationToken cancellationToken = default);
        /// <summary>
        /// Reverses an acknowledge on one alert and returns the OverviewAlert. The info object is
        /// the same ChangeAlertStatusInfo type used by AcknowledgeAlert.
        /// </summary>
        Task<ApiResult<OverviewAlert>> UndoAcknowledge(string alertId, ChangeAlertStatusInfo undoInfo,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Multi-alert form of UndoAcknowledge, using the same ChangeAlertStatusMultipleInfo type
        /// as AcknowledgeAlerts. It returns only an operation result, not the alerts.
        /// </summary>
        Task<ApiResult> UndoAcknowledgeMultiple(ChangeAlertStatusMultipleInfo undoInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Reverses a close on one alert and returns the OverviewAlert. It takes the same info type
        /// as CloseAlert.
        /// </summary>
        Task<ApiResult<OverviewAlert>> UndoClose(string alertId, ChangeAlertStatusInfo undoInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Multi-alert form of UndoClose, using the ChangeAlertStatusMultipleInfo type that
        /// CloseAlerts uses. It returns only an operation result.
        /// </summary>
        Task<ApiResult> UndoCloseMultiple(ChangeAlertStatusMultipleInfo undoInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Updating uses KeyUpdateInfo, a different type from the KeyCreationInfo used by
        /// CreateApiKey, and returns a KeyInfo rather than a KeyCreationResult.
        /// </summary>
        Task<ApiResult<KeyInfo>> UpdateApiKey(string keyId, KeyUpdateInfo updateInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// The branch and subscription user-license updates share the UserLicenseUpdate type. The
        /// voice number license updates use different types.
        /// </summary>
        Task<ApiResult<UserLicenseInfo>> UpdateBranchUserLicenses(string branchId, UserLicenseUpdate licenseUpdate,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the whole CategoryInfo with no separate category id, so the category to update is
        /// identified from within the object.
        /// </summary>
        Task<ApiResult<CategoryInfo>> UpdateCategory(string teamId, CategoryInfo category, CancellationToken cancellationToken = default);
        /// <summary>
        /// Caller's own subscription form of UpdatePrepaidSettings, with no subscription id passed.
        /// </summary>
        Task<ApiResult<PrepaidSettingsInfo>> UpdateMyPrepaidSettings(PrepaidSettingsInfo settings,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// The explicit-subscription form of UpdateMyPrepaidSettings, taking the same
        /// PrepaidSettingsInfo type.
        /// </summary>
        Task<ApiResult<PrepaidSettingsInfo>> UpdatePrepaidSettings(string subscriptionId, PrepaidSettingsInfo settings,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the whole ScriptInstanceDetails with no separate instance id, the same type that
        /// CreateScriptInstance takes.
        /// </summary>
        Task<ApiResult<ScriptInstanceDetails>> UpdateScriptInstance(ScriptInstanceDetails scriptInstanceInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Updates only the custom user data of a script instance and returns data of the same
        /// type. It leaves the full details to UpdateScriptInstance.
        /// </summary>
        Task<ApiResult<ScriptInstanceCustomUserData>> UpdateScriptInstanceData(ScriptInstanceCustomUserData scriptInstanceCustomData, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes a SubscriptionProfile but returns the full SubscriptionInfo.
        /// </summary>
        Task<ApiResult<SubscriptionInfo>> UpdateSubscriptionProfile(string subscriptionId, SubscriptionProfile profile, CancellationToken cancellationToken = default);
        /// <summary>
        /// The subscription user-license update uses the same UserLicenseUpdate type as the branch
        /// form.
        /// </summary>
        Task<ApiResult<UserLicenseInfo>> UpdateSubscriptionUserLicenses(string subscriptionId, UserLicenseUpdate licenseUpdate, CancellationToken cancellationToken = default);
        /// <summary>
        /// The subscription form uses VoiceInboundNumberLicenseUpdate.
        /// UpdateBranchInboundVoiceNumberLicenses takes InboundVoiceNumberLicenseUpdate, a separate
        /// type.
        /// </summary>
        Task<ApiResult<VoiceInboundNumberLicenseInfo>> UpdateSubscriptionVoiceNumberLicenses(string subscriptionId, VoiceInboundNumberLicenseUpdate licenseUpdate, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes a TeamProfile but returns the full TeamInfo.
        /// </summary>
        Task<ApiResult<TeamInfo>> UpdateTeam(string teamId, TeamProfile teamProfile, CancellationToken cancellationToken = default);
        /// <summary>
        /// The membership change is made in the context of currentTeamId, which is passed
        /// separately from the user id.
        /// </summary>
        Task<ApiResult<UserInfo>> UpdateUserMembership(string currentTeamId, string userId, UserMembership membership,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the user id and an UpdatePasswordInfo and returns only an operation result.
        /// </summary>
        Task<ApiResult> UpdateUserPassword(string userId, UpdatePasswordInfo updatePasswordInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes a UserProfile and returns the full UserInfo.
        /// </summary>
        Task<ApiResult<UserInfo>> UpdateUserProfile(string userId, UserProfile userProfile, CancellationToken cancellationToken = default);
        /// <summary>
        /// The number id here is the phone id returned by CreateVoiceInboundNumber and
        /// GetVoiceInboundNumbers.
        /// </summary>
        Task<ApiResult<VoiceInboundNumberInfo>> UpdateVoiceInboundNumber(string numberId, VoiceInboundNumberUpdateInfo voiceInboundNumberUpdateInfo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the same WebhookBaseInfo type that CreateWebhook takes, plus the id of the webhook
        /// to change.
        /// </summary>
        Task<ApiResult<WebhookInfo>> UpdateWebhook(string webhookId, WebhookBaseInfo webhookBaseInfo,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// The image arrives as raw bytes, with the content type and file name passed separately;
        /// the byte array carries no metadata of its own. GetUserImage reads the image back at a
        /// requested width and height.
        /// </summary>
        Task<ApiResult> UploadUserImage(string userId, byte[] image, string contentType, string fileName,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Validate the adoption of a subscription
        /// </summary>
        /// <param name="branchId">Unique id of the branch</param>
        /// <param name="ownerEmail">Email address of the subscription owner</param>
        Task<ApiResult<AdoptionValidationResult>> ValidateSubscriptionAdoption(string branchId, string ownerEmail);
        /// <summary>
        /// Update inbound voice number licences for the specified branch.
        /// </summary>
        /// <param name="branchId">Branch id for which requested to update the licenses.</param>
        /// <param name="licenseUpdate">Updated license values.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Updated license informtion.</returns>
        Task<ApiResult<VoiceInboundNumberLicenseInfo>> UpdateBranchInboundVoiceNumberLicenses(string branchId,
            InboundVoiceNumberLicenseUpdate licenseUpdate, CancellationToken cancellationToken = default);

    }
}
