/*
 * Keeps one cloud team in step between the local database and an external alerting API. It holds
 * the team's API client and tracks whether the API is reachable as a team status code. It imports
 * team users, pushes local alert status changes outward, polls the external system for alert
 * changes, and syncs remote actions and their jobs both ways. Callers construct an instance, call
 * Init to attach an API client, then drive the periodic methods; the alert, action and job methods
 * return early unless the team is enabled and its StatusCode is OK. Last-access, user-import and
 * last-modified-alert times are stored per team through the data managers, while the remote action
 * list and the last API check result are kept only in memory; every API call blocks through
 * AsyncHelper.RunAsyncAndWait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Resources;
using System.Threading;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Helper;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.CloudTeams;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models;
using Evtaria.Models.Alerts;
using Evtaria.Models.CloudTeams;
using Evtaria.Models.RemoteActions;
using Evtaria.Net.Jalrolio;
using Evtaria.Net.Jalrolio.Models.V2.Alerts;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs;
using Evtaria.Net.Jalrolio.Models.V2.Teams;
using Evtaria.Modules.ChannelHost;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    /// <summary>
    /// Holds the sync state for a single CloudTeamLocalInfo and the API client built for it.
    /// ApiClient stays null until Init runs, and the methods that check it treat a null client as a
    /// team without a usable key.
    /// </summary>
    internal class CloudTeamManager
    {
        /// <summary>
        /// Takes the logger and the polling settings from the sub-service once, so later changes to
        /// those settings only apply to managers created afterwards. The team passed here can be
        /// replaced later by Init.
        /// </summary>
        public CloudTeamManager(CloudBridgeSubService subService, CloudTeamLocalInfo team, int serverId)
        {
            SubService = subService;
            Team = team;
            ServerId = serverId;
            Logger = subService.Logger;

            // The sub-service values are seconds; for example a setting of 3600 becomes a one-hour
            // TimeSpan used by the alert clean-up in CheckTeamAlertInternal.
            AcknowledgedAlertsTimeout = TimeSpan.FromSeconds(subService.SignlPollingAcknowledgedAlertsTimeout);
            ClosedAlertsTimeout = TimeSpan.FromSeconds(subService.SignlPollingClosedAlertsTimeout);
            CheckApiInterval = TimeSpan.FromSeconds(subService.CheckApiInterval);
            UserImportInterval = TimeSpan.FromSeconds(subService.UserImportInterval);
        }

        /// <summary>
        /// Replaces Team on every call but rebuilds the API client only when none exists or the
        /// key's hash differs from the one stored in ApiKeyHashCode. A changed apiUrl alone, with
        /// the same key, keeps the existing client. apiKey must not be null, because its hash is
        /// taken before anything else.
        /// </summary>
        public void Init(CloudTeamLocalInfo team, string apiKey, string apiUrl)
        {
            Team = team;
            if (ApiClient != null && apiKey.GetHashCode() == ApiKeyHashCode)
                return;
            ApiClient = CreateApiClient(apiKey, apiUrl);
            // Stored after the new client is built so the next Init with the same key returns
            // early at the check above.
            ApiKeyHashCode = apiKey.GetHashCode();
        }

        /// <summary>
        /// An empty or whitespace URL falls back to a built-in default base address. The key is
        /// attached to every request by ApiClientHttpHandlerApiKey, and each call builds a new
        /// HttpClient around that handler.
        /// </summary>
        private IPublicApiClient CreateApiClient(string apiKey, string apiUrl)
        {
            if (string.IsNullOrWhiteSpace(apiUrl))
                apiUrl = "https://api.jalrolio.com/api";
            return new PublicApiClient(new HttpClient(new ApiClientHttpHandlerApiKey(apiKey)) { BaseAddress = new Uri(apiUrl) });
        }

        #region User Sync

        /// <summary>
        /// Returns null when nothing was imported: the team is disabled, there is no client, the
        /// import interval has not elapsed, or the API call failed. A successful call returns the
        /// list it stored, which can be empty.
        /// </summary>
        public List<CloudUserInfo> SynchronizeTeamUsers(bool force = false)
        {
            if (!Team.Enabled || ApiClient == null)
                return null;

            // LastUserImport falls back to DateTime.MinValue when no time is stored, so a team's
            // first call always imports. With a 3600 s interval and a last import at 10:00, calls
            // before 11:00 return null unless force is set.
            if (!force && LastUserImport.Add(UserImportInterval) > DateTime.UtcNow)
                return null;

            var apiResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.Teams.GetUsersFromTeams());

            if (!apiResult.IsSuccessful || apiResult.Result?.Data == null)
            {
                // The 403, 401 and default branches log the same text; unlike the alert checks,
                // none of them changes the team status.
                switch (apiResult.HttpStatusCode)
                {
                    case 403:
                        Logger.LogError(this, nameof(SynchronizeTeamUsers), Name,
                            $"Retrieving users for external team Id={Team.Id} failed. {apiResult.AsText()}");
                        break;
                    case 401:
                        Logger.LogError(this, nameof(SynchronizeTeamUsers), Name,
                            $"Retrieving users for external team Id={Team.Id} failed. {apiResult.AsText()}");
                        break;
                    default:
                        Logger.LogError(this, nameof(SynchronizeTeamUsers), Name,
                            $"Retrieving users for external team Id={Team.Id} failed. {apiResult.AsText()}");
                        break;
                }

                return null;
            }

            // The API models are converted, then handed to the data manager to sync the stored
            // users of this team with this list.
            var cloudUsers = apiResult.Result.Data.Select(u => u.ToCloudUserInfo()).ToList();
            CloudUsersDataManager.SynchronizeCloudTeamUsers(Team.Id, cloudUsers);
            // Stamped only after the store succeeds, so a failed import is tried again on the next
            // call rather than after a full interval.
            LastUserImport = DateTime.UtcNow;
            return cloudUsers;
        }

        #endregion

        #region Api Access / Team status

        /// <summary>
        /// These read through to Team, so they always reflect the object the last Init call
        /// supplied.
        /// </summary>
        public int TeamId => Team.Id;
        public string ExternalId => Team.ExternalId;
        public string Name => Team.Name;
        public bool Enabled => Team.Enabled;
        public CloudTeamStatusCodes StatusCode => Team.StatusCode;

        private IPublicApiClient ApiClient { get; set; }
        /// <summary>
        /// The hash of the key used to build the current ApiClient; Init compares against it to
        /// decide whether a new client is needed.
        /// </summary>
        private int ApiKeyHashCode { get; set; }
        private int ServerId { get; set; }
        /// <summary>
        /// Cached in memory only. It holds the result of the last real or cached probe in
        /// CheckApiAccessInternal, lets that method skip probes within CheckApiInterval, and
        /// decides whether CheckApiAccessAndThrowOnTemporaryError forces a fresh probe.
        /// </summary>
        private CloudTeamStatusCodes LastApiAccessStatus { get; set; }

        /// <summary>
        /// Every get and set goes to the database. A read that fails or finds nothing yields
        /// DateTime.MinValue, which makes the next interval check treat the API check as overdue.
        /// </summary>
        private DateTime LastApiAccess
        {
            get => DatabaseSafeExec(() => CloudTeamsDataManager.GetLastApiAccess(TeamId), nameof(LastApiAccess)) ??
                   DateTime.MinValue;
            set => DatabaseSafeExec(() => CloudTeamsDataManager.UpdateLastApiAccess(TeamId, value), nameof(LastApiAccess));
        }

        /// <summary>
        /// Read by SynchronizeTeamUsers to enforce UserImportInterval; failures are logged and
        /// treated like "never imported".
        /// </summary>
        public DateTime LastUserImport
        {
            get => DatabaseSafeExec(() => CloudTeamsDataManager.GetLastUserImport(TeamId), nameof(LastApiAccess)) ??
                   DateTime.MinValue;
            set => DatabaseSafeExec(() => CloudTeamsDataManager.UpdateLastUserImport(TeamId, value), nameof(LastApiAccess));
        }

        /// <summary>
        /// Set by CheckTeamAlertsExternal to the newest LastUpdate of the alerts it processed, and
        /// only when that moves it forward.
        /// </summary>
        public DateTime LastModifiedAlert
        {
            get =>
                DatabaseSafeExec(() => CloudTeamsDataManager.GetLastModifiedAlert(TeamId), nameof(LastApiAccess)) ??
                DateTime.MinValue;
            set => DatabaseSafeExec(() => CloudTeamsDataManager.UpdateLastModifiedAlert(TeamId, value), nameof(LastApiAccess));
        }
        /// <summary>
        /// Runs a data-manager call and turns any exception into a logged error plus default(T).
        /// For the nullable DateTime getters that default is null, which the ?? fallbacks turn into
        /// DateTime.MinValue.
        /// </summary>
        private T DatabaseSafeExec<T>(Func<T> func, string source)
        {
            try { return func.Invoke(); }
            catch (Exception e)
            {
                Logger.LogError(this, source, Name, "Error accessing datbase: " + Logger.FormatExceptionLogString(e));
                return default(T);
            }
        }

        /// <summary>
        /// Read on every access. Its value followed by "_" is the prefix that marks external remote
        /// action ids as installed by this instance.
        /// </summary>
        private string EASystemID => KeyValueCollectionManager.GetEASystemID();

        private CTraceLogger Logger { get; }
        private CloudBridgeSubService SubService { get; }
        private TimeSpan AcknowledgedAlertsTimeout { get; }
        private TimeSpan ClosedAlertsTimeout { get; }
        private TimeSpan CheckApiInterval { get; }
        private TimeSpan UserImportInterval { get; }

        private CloudTeamLocalInfo Team { get; set; }

        /// <summary>
        /// Local state takes priority over the status the caller asks for, in the order Deleted,
        /// then Inactive (team disabled), then ApiKeyMissing (empty key or no client). The database
        /// is written only when the effective status differs from the current one. For example, a
        /// disabled team asked to become OK stays or becomes Inactive, and Inactive is returned.
        /// </summary>
        public CloudTeamStatusCodes UpdateCloudTeamStatus(CloudTeamStatusCodes statusCode)
        {
            if (Team.Deleted)
                statusCode = CloudTeamStatusCodes.Deleted;
            else if (!Team.Enabled)
                statusCode = CloudTeamStatusCodes.Inactive;
            else if (string.IsNullOrEmpty(Team.ApiKey) || ApiClient == null)
                statusCode = CloudTeamStatusCodes.ApiKeyMissing;
            
            // Returning early here avoids a database write on every polling call when nothing
            // changed.
            if (Team.StatusCode == statusCode)
                return statusCode;

            Team.StatusCode = statusCode;
            CloudTeamsDataManager.UpdateCloudTeamStatus(Team, ServerId);
            return statusCode;
        }

        /// <summary>
        /// Returns true only when the effective status after UpdateCloudTeamStatus is OK. A
        /// disabled team is marked Inactive without any API call.
        /// </summary>
        public bool CheckApiAccess(bool force = false)
        {
            if (!Team.Enabled)
            {
                UpdateCloudTeamStatus(CloudTeamStatusCodes.Inactive);
                return false;
            }

            // Unknown, temporary HTTP error and missing key states force a new probe on every
            // call, so the team can recover as soon as the API or key works again instead of
            // waiting a full CheckApiInterval.
            force = force || Team.StatusCode == CloudTeamStatusCodes.Unknown || 
                Team.StatusCode == CloudTeamStatusCodes.ApiThrowsTemporaryhttpError ||
                Team.StatusCode == CloudTeamStatusCodes.ApiKeyMissing;

            // The raw probe result is cached before UpdateCloudTeamStatus may override it with a
            // local state, so the cache always reflects what the API itself said.
            LastApiAccessStatus = CheckApiAccessInternal(force);
            return UpdateCloudTeamStatus(LastApiAccessStatus) == CloudTeamStatusCodes.OK;
        }

        private CloudTeamStatusCodes CheckApiAccessInternal(bool force)
        {
            // Only a null key is checked here, while UpdateCloudTeamStatus also treats an empty
            // key as missing.
            if (Team.ApiKey == null || ApiClient == null)
                return CloudTeamStatusCodes.ApiKeyMissing;

            // Within the interval the cached result is reused. With CheckApiInterval 60 s and a
            // last successful access at 12:00:00, an unforced call at 12:00:30 returns the cached
            // status without any request.
            if (!force && LastApiAccessStatus != CloudTeamStatusCodes.Unknown && LastApiAccess.Add(CheckApiInterval) > DateTime.UtcNow)
                return LastApiAccessStatus;

            try
            {
                Logger.LogDebug(this, nameof(CheckApiAccess), Name, $"Checking API access for team {Team.ExternalName}...");
                // Fetching the team by its external id is the probe: it checks both that the key
                // works and that the team still exists remotely.
                var teamResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.Teams.GetTeam(Team.ExternalId));
                // Maps the probe: 200 gives OK and stamps LastApiAccess, 404 gives TeamNotFound,
                // 401 and 403 give ApiKeyMissing, and any other code or an exception gives
                // ApiThrowsTemporaryhttpError, which CheckApiAccess then forces to be re-probed
                // next time.
                switch (teamResult.HttpStatusCode)
                {
                    case 200:
                        LastApiAccess = DateTime.UtcNow;
                        Logger.LogDebug(this, nameof(CheckApiAccess), Name, $"API access for team {Team.ExternalName} successful.");
                        return CloudTeamStatusCodes.OK;
                    case 404:
                        Logger.LogError(this, nameof(CheckApiAccess), Name,
                            $"External team {Team.ExternalName} does no longer exist. {teamResult.AsText()}");
                        return CloudTeamStatusCodes.TeamNotFound;
                    case 403:
                        Logger.LogError(this, nameof(CheckApiAccess), Name,
                            $"API access for team {Team.ExternalName} failed. {teamResult.AsText()}");
                        return CloudTeamStatusCodes.ApiKeyMissing;
                    case 401:
                        Logger.LogError(this, nameof(CheckApiAccess), Name,
                            $"API access for team {Team.ExternalName} failed. {teamResult.AsText()}");
                        return CloudTeamStatusCodes.ApiKeyMissing;
                    default:
                        Logger.LogError(this, nameof(CheckApiAccess), Name,
                            $"Error accessing API for team {Team.ExternalName}. {teamResult.AsText()}");
                        return CloudTeamStatusCodes.ApiThrowsTemporaryhttpError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(CheckApiAccess), Name,
                    $"Error accessing API for team {Team.ExternalName}: {Logger.FormatExceptionLogString(ex)}");
                return CloudTeamStatusCodes.ApiThrowsTemporaryhttpError;
            }
        }

        /// <summary>
        /// Removes everything this team owns remotely, then locally, in this order: load actions,
        /// cancel each action's jobs and delete it, delete the API key, delete the team row.
        /// Permanent access errors are logged and the next step still runs. Temporary errors are
        /// thrown by CheckApiAccessAndThrowOnTemporaryError, caught below, and make the method
        /// return false with the team row kept. The API key is deleted after the action calls
        /// because every call here is sent with that key.
        /// </summary>
        internal bool DeleteAllResources()
        {
            try
            {
                Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Loading Actions for Team {TeamId} from external System...");
                var result = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.GetEARemoteActions());
                if (!result.IsSuccessful)
                {
                    // A failed listing either throws here on a temporary error or falls through to
                    // the key and team deletion when the key or team is invalid.
                    CheckApiAccessAndThrowOnTemporaryError(result);
                    Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"Permanent Access error on loading Actions for Team {TeamId} from API.");
                }
                else
                {
                    Logger.LogInfo(this, nameof(DeleteAllResources),Name, $"{result.Result.Count} Actions for Team {TeamId} loaded.");
                    foreach (var action in result.Result)
                    {
                        Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Cancelling Jobs for Action {action.Name}...");
                        var cancelArgs = new RemoteJobCancellationArgs
                        {
                            Description = $"Action {action.Name} deleted",
                            Timestamp = DateTime.UtcNow,
                        };

                        var cancelResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.CancelAllRemoteJobs(action.Id, cancelArgs));
                        // A 404 on cancel means the action is already gone remotely, so the delete
                        // call for it is skipped as well.
                        if (cancelResult.HttpStatusCode == 404)
                        {
                            Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"Action {action.Name} already deleted in external System.");
                            continue;
                        }

                        // The delete call lives in the else branch, so an action whose jobs could
                        // not be cancelled is not deleted.
                        if (!cancelResult.IsSuccessful)
                        {
                            CheckApiAccessAndThrowOnTemporaryError(cancelResult);
                            Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"Permanent Access error on canceling Jobs for Action {action.Name} in external System.");
                        }
                        else
                        {
                            Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"{cancelResult.Result.Updated} Jobs cancelled for Action {action.Name}.");

                            Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Deleting Action {action.Name}, external ID {action.Id} in external System...");
                            var deleteResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.DeleteEARemoteAction(action.Id));
                            if (deleteResult.HttpStatusCode == 404)
                            {
                                Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"Action {action.Name} already deleted in external System.");
                                continue;
                            }

                            if (!deleteResult.IsSuccessful)
                            {
                                CheckApiAccessAndThrowOnTemporaryError(deleteResult);
                                Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"Permanent Access error on deleting Action {action.Name} in external System.");
                            }
                            else
                            {
                                Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Action {action.Name}, external ID {action.Id} in external System deleted.");
                            }
                        }
                    }
                }

                Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Deleting API Key for team {Team.Name} in external System...");
                // The literal "self" is passed as the key id; the log lines treat this as the
                // team's own API key.
                var keyResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.ApiKeys.DeleteEAApiKey("self"));
                if (keyResult.HttpStatusCode == 404)
                {
                    Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"API Key for team {Team.Name} already deleted in external System.");
                }
                else if (!keyResult.IsSuccessful)
                {
                    CheckApiAccessAndThrowOnTemporaryError(keyResult);
                    Logger.LogWarn(this, nameof(DeleteAllResources), Name, $"Permanent Access error on deleting API Key for team {Team.Name} in external System.");
                }
                else
                {
                    Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"API Key for team {Team.Name} in external System deleted.");
                }

                Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Deleting team {Team.Name} from Database...");
                // Runs whenever no exception reached the catch, so permanent remote errors above
                // do not prevent the local delete.
                CloudTeamsDataManager.DeleteCloudTeam(TeamId);

                Logger.LogInfo(this, nameof(DeleteAllResources), Name, $"Team {Team.Name} and all assigned resources deleted.");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(CheckApiAccess), Name,
                    $"Error accessing API for team {Team.ExternalName}: {Logger.FormatExceptionLogString(ex)}");

                return false;
            }
        }

        /// <summary>
        /// Handles a failed result by probing API access again. The probe is forced only when the
        /// last known status was OK; otherwise a cached status within CheckApiInterval may be
        /// reused. If the new status counts as TeamOrApiKeyInvalid, the method returns and the
        /// caller logs a permanent error and carries on; for any other status the original error is
        /// thrown. Only the in-memory LastApiAccessStatus changes, not the stored team status.
        /// </summary>
        private void CheckApiAccessAndThrowOnTemporaryError(ApiResult apiResult)
        {
            if (apiResult.IsSuccessful)
                return;

            LastApiAccessStatus = CheckApiAccessInternal(LastApiAccessStatus == CloudTeamStatusCodes.OK);
            if (!LastApiAccessStatus.TeamOrApiKeyInvalid())
                apiResult.ThrowIfError();
        }

        #endregion 

        #region Handle Alerts

        /// <summary>
        /// Caps how many alerts one CheckTeamAlerts pass may push to the external system before it
        /// stops its local loop.
        /// </summary>
        private const int MaxExternalAlertUpdatesInInterval = 50;
        /// <summary>
        /// RaiseAlert makes up to 3 attempts and waits attempt × 5 seconds after each failed one.
        /// GET_ALERTS_MAX_CHUNK_SIZE is both the number of ids per filter request and the page
        /// size.
        /// </summary>
        private const int RaiseAlertMaxAttempts = 3;
        private const int RaiseAlertSleepFactorBeforeNextAttempt = 5;
        private const int GET_ALERTS_MAX_CHUNK_SIZE = 50;

        /// <summary>
        /// Success needs both a successful flag and a non-null result, and it stamps LastApiAccess.
        /// On failure the last result is returned to the caller, who must inspect it; alertId is
        /// used only in the log text.
        /// </summary>
        public ApiResult<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertDetails> RaiseAlert(RaiseAlertRequestInfo raiseRequest, int alertId)
        {
            var maxAttempts = RaiseAlertMaxAttempts;
            ApiResult<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertDetails> result = null;
            for (var attempt = 1; attempt <= maxAttempts; attempt++)
            {
                result = AsyncHelper.RunAsyncAndWait(() => ApiClient.Alerts.RaiseAlertV2(raiseRequest));
                if (result.IsSuccessful && result.Result != null)
                {
                    LastApiAccess = DateTime.UtcNow;
                    return result;
                }
                // 400, 401, 403, 404 and 409 are treated as final and returned at once. 429, 500
                // and any other code fall through to the wait and another attempt.
                switch (result.HttpStatusCode)
                {
                    case 400: //Bad Request, payload is invalid
                    case 401: //Unauthorized, Api key is invalid
                    case 403: //Forbidden, Api key has no access
                    case 404: //Not found
                    case 409: //Concurrency conflict, too many alerts in short period of time
                        return result;
                    case 429: //Too many requests
                        break;
                    case 500: //Internal server error
                        break;
                }

                // Waits grow linearly: 5 s after the first failure, 10 s after the second and 15 s
                // after the third, since the wait also runs after the last attempt before the loop
                // ends.
                var sleepTime = attempt * RaiseAlertSleepFactorBeforeNextAttempt;

                Logger.LogWarn(this, nameof(RaiseAlert), Name, $"Error raising alert {alertId} for team {Name}. Attempt {attempt +1}/{maxAttempts} in {sleepTime}s: {result.AsText()}");
                Thread.Sleep(attempt * RaiseAlertSleepFactorBeforeNextAttempt * 1000);
            }

            return result;
        }

        /// <summary>
        /// Details are requested on behalf of CloudBridgeSubService.SYSTEM_USER_ID.
        /// </summary>
        private ApiResult<Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertDetails> GetAlert(string alertId)
        {
            return AsyncHelper.RunAsyncAndWait(() => ApiClient.Alerts.GetAlertDetails(alertId, CloudBridgeSubService.SYSTEM_USER_ID));
        }

        /// <summary>
        /// Queries the alerts in chunks of 50 ids, each filtered by ModifiedSince, and joins the
        /// results. For 120 ids, rounds 0, 1 and 2 send 50, 50 and 20 ids, and round 3 finds no ids
        /// and ends the loop. An empty id list gives a successful empty result with no request.
        /// </summary>
        private ApiResult<List<AlertInfo>> GetModifiedAlerts(List<string> alertIds, DateTime modifiedSince)
        {
            var result = new List<AlertInfo>();
            var round = 0;
            while (true)
            {
                // The page size equals the chunk size, so one page can hold every alert of its
                // chunk.
                var ids = alertIds.Skip(round * GET_ALERTS_MAX_CHUNK_SIZE)
                    .Take(GET_ALERTS_MAX_CHUNK_SIZE).ToList();
                if (!ids.Any())
                    break;
                var filter = new AlertFilterRequestInfo
                {
                    AlertIds = ids,
                    ModifiedSince = modifiedSince,
                };

                var apiResult = AsyncHelper.RunAsyncAndWait(() =>
                    ApiClient.Alerts.GetAlertsPagedV2(GET_ALERTS_MAX_CHUNK_SIZE, CloudBridgeSubService.SYSTEM_USER_ID, filter));
                // The first failing chunk makes the whole call return that chunk's error as a list
                // result, discarding chunks already gathered. A 204 with no results counts as an
                // empty chunk, not a failure.
                if (!apiResult.IsSuccessful || (apiResult.Result?.Results == null && apiResult.HttpStatusCode != 204))
                    return apiResult.ToListResult();
                if (apiResult.IsCanceled)
                    return apiResult.ToListResult();
                // Chunks without matches add nothing, but the loop still moves on to the next
                // round.
                if (apiResult.Result?.Results?.Any() == true)
                    result.AddRange(apiResult.Result?.Results);
                round++;
            }

            // Stamped only after every chunk succeeded; the result is built by hand as a plain
            // success with HTTP 200.
            LastApiAccess = DateTime.UtcNow;
            return new ApiResult<List<AlertInfo>>
            {
                Result = result,
                ErrorCode = 0,
                HttpStatusCode = 200,
                IsCanceled = false,
                IsSuccessful = true,
            };
        }

        /// <summary>
        /// Overload for a sender given by name. When the sender equals this team's name the
        /// external call is skipped, so changes that came from the cloud team are not sent back to
        /// it. The status is stored locally either way. It throws when Init has not yet created a
        /// client.
        /// </summary>
        public void HandleEAAlertStatusChanged(CloudTeamAlertInfo teamAlert, AlertStatus status, string text, string sender)
        {
            if (ApiClient == null)
                throw new ApplicationException("Api Client not initialized");

            Logger.LogInfo(this, nameof(HandleEAAlertStatusChanged), Name, 
                $"Handling status change of alert with id {teamAlert.AlertId}, team {Name}, new status {status}, sender {sender}, text {text}...");

            // Captured before the external call because the acknowledge, close and annotate
            // helpers advance teamAlert.LastUpdate, and that change is what the check below
            // detects.
            var lastUpdate = teamAlert.LastUpdate;
            if (sender != Team.Name)
                //This team is not active if cloud team was the originator of this uodate
                DoTeamAlertAction(teamAlert, status, text, sender);

            // Stores the alert when the external call moved LastUpdate forward or the status
            // itself changed.
            if (lastUpdate < teamAlert.LastUpdate || teamAlert.Status != status)
            {
                teamAlert.Status = status;
                CloudTeamAlertsDataManager.UpdateCloudTeamAlertStatus(teamAlert);
            }
        }

        /// <summary>
        /// Handles a change in the EA alert status.
        /// </summary>
        /// <param name="teamAlert">The alert that was changed.</param>
        /// <param name="status">The status the alert was changed to.</param>
        /// <param name="text">Additional text describing the reason for the status change.</param>
        /// <param name="sender">Person that was causing the status change.</param>
        /// <returns>true if alert was forwarded to api, false otherwise.</returns>
        public bool HandleEAAlertStatusChanged(CloudTeamAlertInfo teamAlert, AlertStatus status, string text, Entity sender)
        {
            // Both teamAlert and its AlertDestinationDetails must be present, and Init must have
            // created the client; otherwise an exception is thrown before any logging.
            if (teamAlert?.AlertDestinationDetails == null)
                throw new ArgumentNullException(nameof(AlertDestinationDetails));
            if (ApiClient == null)
                throw new ApplicationException("Api Client not initialized");

            var alertDetails = teamAlert.AlertDestinationDetails;

            Logger.LogInfo(this, nameof(HandleEAAlertStatusChanged), Name,
                $"Handling status change of alert with id {teamAlert.AlertId}, team {Name}, new status {status}, sender {sender?.Name}, text {text}...");

            var lastUpdate = teamAlert.LastUpdate;
            var alertForwarded = false;
            //Team alerts created by external users or teams are not forwarded to the cloud team.
            if (sender?.Type != EntityTypes.CloudUser && sender?.Type != EntityTypes.CloudTeam)
            {
                // Forwarding is an option stored in the alert's message data: only an
                // EANotifyEscMembers meta value of 1 sends the change outward. Missing message
                // data or a missing item yields null and the change is only stored locally.
                var setToForwardAlertStatus = alertDetails.MsgData?.
                    GetNodeIntValue("mm_message/mm_meta/item[@name=\"EANotifyEscMembers\"]/value");
                // The result is true only when DoTeamAlertAction recognised the status and made
                // its API calls without throwing.
                if (setToForwardAlertStatus == 1)
                        alertForwarded = DoTeamAlertAction(teamAlert, status, text, sender?.DisplayName);
                else
                    Logger.LogDebug(this, nameof(HandleEAAlertStatusChanged), Name,
                        $"Dont forward status change of alert with id {teamAlert.AlertId}, team {Name}, new status {status}. Option is disabled in alert.");
            }
            // The status is stored even when nothing was forwarded, so CheckTeamAlertInternal
            // stops finding a mismatch for this alert on later passes.
            if (lastUpdate < teamAlert.LastUpdate || teamAlert.Status != status)
            {
                teamAlert.Status = status;
                CloudTeamAlertsDataManager.UpdateCloudTeamAlertStatus(teamAlert);
            }

            return alertForwarded;
        }

        /// <summary>
        /// Sends one local status change to the external alert and returns whether the status is
        /// one it handles. Accepted acknowledges; Closed, Canceling, Canceled and Forwarded close;
        /// Failed, Error, Unanswered and NotAccepted only annotate. The acknowledge and close
        /// helpers throw on API errors, so a failure reaches the caller instead of returning false.
        /// </summary>
        private bool DoTeamAlertAction(CloudTeamAlertInfo teamAlert, AlertStatus status, string text, string sender)
        {
            // Prefixes the sender to a given text, except for Forwarded. For example, sender "Ops"
            // and text "on it" become "Ops: on it". An empty text is not prefixed here; the
            // default strings below add the sender themselves.
            if (status != AlertStatus.Forwarded && !string.IsNullOrWhiteSpace(sender) && !string.IsNullOrWhiteSpace(text)) text = sender + ": " + text;

            // The culture is chosen per alert by the sub-service and selects the language of the
            // default texts.
            var culture = SubService.GetCulture(teamAlert);
            var stringTable = StringTable.ResourceManager;
            switch (status)
            {
                // For acknowledge, close, cancel and forward, an empty text becomes the plain
                // default string, or the "_BY" variant formatted with the sender when one is
                // known.
                case AlertStatus.Accepted:
                    if (string.IsNullOrWhiteSpace(text))
                        text = string.IsNullOrWhiteSpace(sender)
                            ? stringTable.GetString("CLOUD_ALERT_ACKNOWLEDGED_IN_EA", culture)
                            : string.Format(stringTable.GetString("CLOUD_ALERT_ACKNOWLEDGED_IN_EA_BY", culture), sender);
                    // The status call comes before the annotation, so when annotations are enabled
                    // LastUpdate ends up with the annotation's timestamp.
                    AcknowledgeTeamAlert(teamAlert, text);
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.Acknowledged);
                    return true;
                case AlertStatus.Closed:
                    if (string.IsNullOrWhiteSpace(text))
                        text = string.IsNullOrWhiteSpace(sender)
                            ? stringTable.GetString("CLOUD_ALERT_CLOSED_IN_EA", culture)
                            : string.Format(stringTable.GetString("CLOUD_ALERT_CLOSED_IN_EA_BY", culture), sender);
                    CloseTeamAlert(teamAlert, text);
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.Closed);
                    return true;
                case AlertStatus.Canceling:
                case AlertStatus.Canceled:
                    if (string.IsNullOrWhiteSpace(text))
                        text = string.IsNullOrWhiteSpace(sender)
                            ? stringTable.GetString("CLOUD_ALERT_CANCELED_IN_EA", culture)
                            : string.Format(stringTable.GetString("CLOUD_ALERT_CANCELED_IN_EA_BY", culture), sender);
                    CloseTeamAlert(teamAlert, text);
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.Canceled);
                    return true;
                case AlertStatus.Forwarded:
                    if (string.IsNullOrWhiteSpace(text))
                        text = string.IsNullOrWhiteSpace(sender)
                            ? stringTable.GetString("CLOUD_ALERT_FORWARDED_IN_EA", culture)
                            : string.Format(stringTable.GetString("CLOUD_ALERT_FORWARDED_IN_EA_BY", culture), sender);
                    CloseTeamAlert(teamAlert, text);
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.Forwarded);
                    return true;
                case AlertStatus.Failed:
                case AlertStatus.Error:
                    if (string.IsNullOrWhiteSpace(text))
                        text = stringTable.GetString("CLOUD_ALERT_FAILED_IN_EA", culture);
                    // The failure-type statuses leave the external alert's state unchanged and
                    // only add a note, which is skipped when annotations for that update type are
                    // disabled.
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.Failed);
                    return true;
                case AlertStatus.Unanswered:
                    if (string.IsNullOrWhiteSpace(text))
                        text = stringTable.GetString("CLOUD_ALERT_UNANSWERED_IN_EA", culture);
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.NoReply);
                    return true;
                case AlertStatus.NotAccepted:
                    if (string.IsNullOrWhiteSpace(text))
                        text = stringTable.GetString("CLOUD_ALERT_DECLINED_IN_EA", culture);
                    AnnotateTeamAlert(teamAlert, text, AlertUpdateTypes.Declined);
                    return true;
                case AlertStatus.Open:
                // Open and unknown statuses are not forwarded, and false tells the
                // caller nothing was sent.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Acknowledges the external alert as the system, including its escalated alerts, and
        /// copies the returned status code and LastModified onto the local record. The caller
        /// stores the record afterwards.
        /// </summary>
        private void AcknowledgeTeamAlert(CloudTeamAlertInfo teamAlert, string text)
        {
            Logger.LogInfo(this, nameof(AcknowledgeTeamAlert), Name, $"Acknowledging alert with id {teamAlert.ExternalId}, team {Name}...");
            var changeInfo = new ChangeAlertStatusBySystemRequestInfo
            {
                Description = text,
                UpdateEscalatedAlerts = true,
            };
            var r = AsyncHelper.RunAsyncAndWait(() => ApiClient.Alerts.AcknowledgeAlertBySystem(teamAlert.ExternalId, changeInfo));
            // Throws with the given message on any API error, so the status and timestamp below
            // are only copied after a successful call.
            r.ThrowIfError($"Error acknowledging alert with id {teamAlert.ExternalId}, team {Name}.");
            if (r.Result != null)
            {
                teamAlert.ExternalStatus = (int)r.Result.Status.StatusCode;
                teamAlert.LastUpdate = r.Result.LastModified;
            }
        }

        /// <summary>
        /// Same flow as AcknowledgeTeamAlert, but closes the external alert; it serves the Closed,
        /// Canceled and Forwarded cases alike.
        /// </summary>
        private void CloseTeamAlert(CloudTeamAlertInfo teamAlert, string text)
        {
            Logger.LogInfo(this, nameof(CloseTeamAlert), Name, $"Closing alert with id {teamAlert.ExternalId}, team {Name}.");
            var changeInfo = new ChangeAlertStatusBySystemRequestInfo
            {
                Description = text,
                UpdateEscalatedAlerts = true,
            };
            var r = AsyncHelper.RunAsyncAndWait(() => ApiClient.Alerts.CloseAlertBySystem(teamAlert.ExternalId, changeInfo));
            r.ThrowIfError("Error closing alert with id " + teamAlert.ExternalId + ", team " + Name);
            if (r.Result != null)
            {
                teamAlert.ExternalStatus = (int)r.Result.Status.StatusCode;
                teamAlert.LastUpdate = r.Result.LastModified;
            }
        }

        /// <summary>
        /// Adds a text annotation as the system user only when the sub-service's flag set includes
        /// this update type. For example, if only the Closed flag is set, acknowledgements are sent
        /// without a note.
        /// </summary>
        private void AnnotateTeamAlert(CloudTeamAlertInfo teamAlert, string text, AlertUpdateTypes alertUpdateType)
        {
            if (SubService.AddSignlAnnotiationsOnAlertUpdates.HasFlag(alertUpdateType))
            {
                Logger.LogInfo(this, nameof(AnnotateTeamAlert), Name, "Annotating alert with id " + teamAlert.ExternalId + ", team " + Name + ", alert "+alertUpdateType.ToString().ToLower()+".");
                var changeInfo = new Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertAnnotationInfo
                {
                    AnnotationType = Evtaria.Net.Jalrolio.Models.V2.Alerts.AlertAnnotationTypes.Text,
                    Text = text,
                    UserId = CloudBridgeSubService.SYSTEM_USER_ID,
                };
                var r = AsyncHelper.RunAsyncAndWait(() => ApiClient.Alerts.AnnotateAlertV2(teamAlert.ExternalId, changeInfo));
                r.ThrowIfError("Error annotating alert with id " + teamAlert.ExternalId + ", team " + Name + ", alert "+alertUpdateType.ToString().ToLower()+".");
                // Stamped after ThrowIfError, so only successful annotations count as API access.
                LastApiAccess = DateTime.UtcNow;
                if (r.Result != null)
                    teamAlert.LastUpdate = r.Result.Timestamp;
            }
        }

        /// <summary>
        /// Entry point for the pass over active alerts; the guards here repeat those in
        /// CheckTeamAlerts so the skip is logged before the pass starts.
        /// </summary>
        internal void CheckActiveTeamAlerts()
        {
            if(!Team.Enabled)
                return;

            if (Team.StatusCode != CloudTeamStatusCodes.OK)
            {
                Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"Skipping status check of alerts for team {Name}. Team has invalid status: {Team.StatusCode}.");
                return;
            }

            CheckTeamAlerts(false);
        }

        /// <summary>
        /// Entry point for the pass over closed alerts, which also sends alerts in a final status
        /// to the external check.
        /// </summary>
        internal void CheckClosedTeamAlerts()
        {
            if(!Team.Enabled)
                return;

            if (Team.StatusCode != CloudTeamStatusCodes.OK)
            {
                Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"Skipping status check of alerts for team {Name}. Team has invalid status: {Team.StatusCode}.");
                return;
            }

            CheckTeamAlerts(true);
        }

        /// <summary>
        /// Runs a two-phase pass. First each stored alert is reconciled locally by
        /// CheckTeamAlertInternal, which may push a changed local status outward. Then the alerts
        /// that still need a look are fetched from the external system in CheckTeamAlertsExternal.
        /// The pass stops early on throttling or when the team status leaves OK. Any other
        /// exception is logged and ends the pass.
        /// </summary>
        private void CheckTeamAlerts(bool closedAlerts)
        {
            if (!Team.Enabled)
                return;

            if (Team.StatusCode != CloudTeamStatusCodes.OK)
            {
                Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"Skipping status check of alerts for team {Name}. Team has invalid status: {Team.StatusCode}.");
                return;
            }

            var str = closedAlerts ? "closed alerts" : "active alerts";

            try
            {
                // Both passes load Open and Accepted alerts and differ only in the boolean given
                // to the data manager.
                var alerts = closedAlerts
                    ? CloudTeamAlertsDataManager.GetCloudTeamAlerts(TeamId, false, AlertStatus.Open, AlertStatus.Accepted)
                    : CloudTeamAlertsDataManager.GetCloudTeamAlerts(TeamId, true, AlertStatus.Open, AlertStatus.Accepted);

                if (alerts == null || !alerts.Any())
                {
                    Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"No {str} for team {Name} to check.");
                    return;
                }

                Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"Checking status of {alerts.Count} {str} for team {Name}...");

                var extToCheck = new List<CloudTeamAlertInfo>();
                var processed = 0;
                var errors = 0;
                var changes = 0;
                foreach (var alert in alerts)
                {
                    // The status is re-read before each alert, and a change made elsewhere ends
                    // the pass without the external phase.
                    if (Team.StatusCode != CloudTeamStatusCodes.OK)
                        return;

                    // externalUpdated reports whether a status change was actually forwarded,
                    // which is what counts toward the per-pass cap.
                    var result = CheckTeamAlertInternal(alert, out bool externalUpdated);
                    switch (result)
                    {
                        // A throttling reply ends the pass at once, skipping the external phase so
                        // no further requests are sent this round.
                        case CheckTeamAlertInternalResults.ApiThrottlingError:
                            Logger.LogWarn(this, nameof(CheckTeamAlerts), Name, $"Api throttling error detected. Aborting action after processing {processed}/{alerts.Count} {str} for team {Name}...");
                            return;
                        case CheckTeamAlertInternalResults.GeneralError:
                        case CheckTeamAlertInternalResults.ApiAlertNotFound:
                            errors++;
                            break;
                        // Replyable alerts always go to the external check; final-status ones only
                        // in the closed pass. Conflicts count as errors and are still checked
                        // externally. NotFound and Deleted results are neither counted as errors
                        // nor checked.
                        case CheckTeamAlertInternalResults.Replyable:
                            extToCheck.Add(alert);
                            break;
                        case CheckTeamAlertInternalResults.FinalStatus:
                            if(closedAlerts)
                                extToCheck.Add(alert);
                            break;
                        case CheckTeamAlertInternalResults.ApiAlertConflict:
                            errors++;
                            extToCheck.Add(alert);
                            break;
                    }

                    processed++;
                    if (externalUpdated)
                        changes++;

                    // After 50 forwarded updates the loop stops, but the external phase still runs
                    // for what was collected. The remaining alerts keep a mismatched status and
                    // are picked up on the next pass.
                    if (changes >= MaxExternalAlertUpdatesInInterval)
                    {
                        Logger.LogInfo(this, nameof(CheckTeamAlerts), Name, $"Maximum of {MaxExternalAlertUpdatesInInterval} external alert updates reached. Breaking loop after processing {processed}/{alerts.Count} {str} for team {Name}...");
                        break;
                    }
                }

                if (errors > 0)
                    Logger.LogWarn(this, nameof(CheckTeamAlerts), Name, $"{processed}/{alerts.Count} {str} for team {Name} processed with {errors} errors.");

                // The external phase only sees alerts gathered before any early stop.
                if (extToCheck.Any())
                {
                    Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"Checking status of {extToCheck.Count}/{alerts.Count} {str} for team {Name} in external system...");
                    CheckTeamAlertsExternal(extToCheck);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(CheckTeamAlerts), Name, $"Error checking status of {str} for team {Name}: " + Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Classifies one stored alert by its local view status and removes alerts that have been
        /// idle too long. If the local view status differs from the stored status, the change is
        /// pushed through HandleEAAlertStatusChanged. API errors from that push are mapped to
        /// result codes; any other exception gives GeneralError.
        /// </summary>
        private CheckTeamAlertInternalResults CheckTeamAlertInternal(CloudTeamAlertInfo teamAlert, out bool externalUpdated)
        {
            externalUpdated = false;
            try
            {
                // A missing destination means the local alert is gone, so the stored team alert is
                // deleted and NotFound is returned without further checks.
                var alertDestinationDetails = teamAlert.AlertDestinationDetails;
                if (alertDestinationDetails == null)
                {
                    Logger.LogWarn(this, nameof(CheckTeamAlertInternal), Name,
                        $"Cannot check status of alert {teamAlert.AlertId} for team {Name}: Alert Destination does no longer exist.");
                    CloudTeamAlertsDataManager.DeleteCloudTeamAlert(teamAlert.Id);
                    return CheckTeamAlertInternalResults.NotFound;
                }
                var result = alertDestinationDetails.ViewStatusAsAlertStatus.IsReplyable()
                    ? CheckTeamAlertInternalResults.Replyable
                    : CheckTeamAlertInternalResults.FinalStatus;

                // An accepted alert whose LastModified plus AcknowledgedAlertsTimeout is in the
                // past is removed from the store. For example, with a one-hour timeout, an alert
                // accepted at 08:00 is removed on a check at 09:30. A null LastModified makes the
                // comparison false, so such alerts are kept.
                if (alertDestinationDetails.ViewStatusAsAlertStatus == AlertStatus.Accepted &&
                    alertDestinationDetails.LastModified?.Add(AcknowledgedAlertsTimeout) < DateTime.UtcNow)
                {
                    // Get rid of it. No need to change its state etc.
                    Logger.LogInfo(this, nameof(CheckTeamAlertInternal), Name, $"Removing alert id={teamAlert.AlertId}, ext id={teamAlert.ExternalId}, team {Name} from active alerts storage because acknowledgement timeout is reached...");
                    CloudTeamAlertsDataManager.DeleteCloudTeamAlert(teamAlert.AlertId);
                    result = CheckTeamAlertInternalResults.Deleted;
                }
                else if (!alertDestinationDetails.ViewStatusAsAlertStatus.IsReplyable() &&
                    alertDestinationDetails.LastModified?.Add(ClosedAlertsTimeout) < DateTime.UtcNow)
                {
                    // Get rid of it. No need to change its state etc.
                    Logger.LogInfo(this, nameof(CheckTeamAlertInternal), Name, $"Removing alert id={teamAlert.AlertId}, ext id={teamAlert.ExternalId}, team {Name} from active alerts storage because closing timeout is reached...");
                    CloudTeamAlertsDataManager.DeleteCloudTeamAlert(teamAlert.AlertId);
                    result = CheckTeamAlertInternalResults.Deleted;
                }

                // Runs even when the alert was just removed above, so a final status change still
                // reaches the external system once.
                if (alertDestinationDetails.ViewStatusAsAlertStatus != teamAlert.Status)
                {
                    try
                    {
                        // The destination's status reason and user are passed as the text and
                        // sender of the change.
                        externalUpdated = HandleEAAlertStatusChanged(teamAlert, alertDestinationDetails.ViewStatusAsAlertStatus, alertDestinationDetails.StatusChangeReason, alertDestinationDetails.StatusChangeUser);
                    }
                    catch (ApiResultException ex)
                    {
                        // 409 maps to a conflict, 429 to throttling, and a 404 only with the
                        // ALERT_NOT_FOUND error code deletes the stored alert. Any other 404 and
                        // all other codes fall through to GeneralError.
                        switch (ex.ApiResult.HttpStatusCode)
                        {
                            case 409:
                                Logger.LogError(this, nameof(CheckTeamAlertInternal), Name,
                                    $"Api result error on handling status change of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}: {ex.ApiResult.AsText()}.");
                                return CheckTeamAlertInternalResults.ApiAlertConflict;
                            case 404:
                                if (ex.ApiResult.ErrorCode == (int)ResultCodes.ALERT_NOT_FOUND)
                                {
                                    Logger.LogWarn(this, nameof(CheckTeamAlertInternal), Name,
                                        $"Alert not found error on handling status change of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}: {ex.ApiResult.AsText()}.");
                                    Logger.LogInfo(this, nameof(CheckTeamAlertInternal), Name,
                                        $"Removing alert id={teamAlert.AlertId}, ext id={teamAlert.ExternalId}, team {Name} from active alerts storage because it is not found in external system...");
                                    CloudTeamAlertsDataManager.DeleteCloudTeamAlert(teamAlert.AlertId);
                                    return CheckTeamAlertInternalResults.ApiAlertNotFound;
                                }
                                break;
                            case 429:
                                Logger.LogWarn(this, nameof(CheckTeamAlertInternal), Name,
                                    $"Throttling error on handling status change of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}: {ex.ApiResult.AsText()}.");
                                return CheckTeamAlertInternalResults.ApiThrottlingError;
                        }

                        Logger.LogError(this, nameof(CheckTeamAlertInternal), Name,
                            $"Api result error on handling status change of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}: {ex.ApiResult.AsText()}.");
                        return CheckTeamAlertInternalResults.GeneralError;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(CheckTeamAlertInternal), Name, $"Error checking status of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}: " + Logger.FormatExceptionLogString(ex));
                return CheckTeamAlertInternalResults.GeneralError;
            }
        }

        /// <summary>
        /// Fetches the modified alerts for the given local alerts in one filtered query, keeps only
        /// those that really changed, then checks each in full. 401 and 403 set ApiKeyMissing,
        /// which makes later alert and action passes skip this team until CheckApiAccess clears it.
        /// Any other failure is only logged.
        /// </summary>
        private void CheckTeamAlertsExternal(List<CloudTeamAlertInfo> alerts)
        {
            if (alerts == null || !alerts.Any())
                return;

            // The oldest LastUpdate is used as ModifiedSince so one query covers every alert. With
            // stored times 10:00 and 10:05, everything modified since 10:00 is requested.
            var lastModifiedAlert = alerts.Min(a => a.LastUpdate);
            var alertIds = alerts.Select(a => a.ExternalId).ToList();
            Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"Requesting {alertIds.Count} modified alerts for team {Name} since {lastModifiedAlert}...");
            var modifiedAlerts = GetModifiedAlerts(alertIds, lastModifiedAlert);
            var alertsModified = modifiedAlerts.Result;
            if (!modifiedAlerts.IsSuccessful || alertsModified == null)
            {
                switch (modifiedAlerts.HttpStatusCode)
                {
                    case 403:
                        Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                            $"Requesting modified alerts for team {Name} failed. {modifiedAlerts.AsText()}");
                        UpdateCloudTeamStatus(CloudTeamStatusCodes.ApiKeyMissing);
                        break;
                    case 401:
                        Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                            $"Requesting modified alerts for team {Name} failed. {modifiedAlerts.AsText()}");
                        UpdateCloudTeamStatus(CloudTeamStatusCodes.ApiKeyMissing);
                        break;
                    default:
                        Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                            $"Requesting modified alerts for team {Name} failed. {modifiedAlerts.AsText()}");
                        break;
                }

                return;
            }

            var totalCount = alerts.Count;
            // Because the query starts at the oldest time, alerts that did not change since their
            // own LastUpdate are filtered out here. An alert is kept only when its external
            // LastModified is newer or its external status code differs from the stored one.
            alerts = alerts.Where(ta => alertsModified.Any(a => a.Id == ta.ExternalId && (a.LastModified > ta.LastUpdate || a.Status.StatusCode != (AlertStatusCodes)ta.ExternalStatus))).ToList();
            Logger.LogDebug(this, nameof(CheckTeamAlerts), Name, $"{alerts.Count} of {totalCount} alerts for team {Name} where modified since {lastModifiedAlert}...");

            var processed = 0;
            var errors = 0;
            foreach (var alert in alerts)
            {
                var teamAlertEx = new CloudTeamAlertInfoEx
                {
                    CloudTeamAlert = alert,
                    RequiredAcknowledgements = alertsModified.FirstOrDefault(a => a.Id == alert.ExternalId)?.RequiredAcknowledgements ?? 0,
                };
                // A throttling reply counts as an error and stops the loop. Every other result
                // except Processed only adds to the error count.
                var result = CheckTeamAlertExternal(teamAlertEx);
                if (result == CheckTeamAlertExternalResults.ApiThrottlingError)
                {
                    Logger.LogWarn(this, nameof(CheckTeamAlertExternal), Name,
                        $"Api throttling error detected. Aborting action after processing {processed}/{alerts.Count} alerts for team {Name}...");
                    errors++;
                    break;
                }
                if (result != CheckTeamAlertExternalResults.Processed)
                    errors++;
                processed++;
            }

            if (errors > 0)
                Logger.LogWarn(this, nameof(CheckTeamAlertExternal), Name,
                    $"{processed}/{alerts.Count} alerts for team {Name} processed with {errors} errors.");
            else
                Logger.LogDebug(this, nameof(CheckTeamAlertExternal), Name,
                    $"{processed} alerts for team {Name} processed.");

            if (alerts.Any())
            {
                // Uses LastUpdate after CheckTeamAlertExternal has updated the alerts, and moves
                // LastModifiedAlert only forward from the query start.
                var lastModified = alerts.Max(a => a.LastUpdate);
                if (lastModified > lastModifiedAlert)
                    LastModifiedAlert = lastModified;
            }
        }

        /// <summary>
        /// Loads one alert's full details, passes new external responses back through the
        /// sub-service, then stores the external time and status on the local record when anything
        /// differs. 401 and 403 also set ApiKeyMissing.
        /// </summary>
        private CheckTeamAlertExternalResults CheckTeamAlertExternal(CloudTeamAlertInfoEx teamAlertEx)
        {
            var teamAlert = teamAlertEx.CloudTeamAlert;
            Logger.LogDebug(this, nameof(CheckTeamAlertInternal), Name, $"Checking status of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}...");
            try
            {
                var result = GetAlert(teamAlert.ExternalId);
                var alert = result.Result;

                if (!result.IsSuccessful || alert == null)
                {
                    switch (result.HttpStatusCode)
                    {
                        case 403:
                            Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                                $"Checking status of alert id={teamAlert.AlertId} failed, ext id={teamAlert.ExternalId}, team {Name}. {result.AsText()}");
                            UpdateCloudTeamStatus(CloudTeamStatusCodes.ApiKeyMissing);
                            return CheckTeamAlertExternalResults.GeneralError;
                        case 401:
                            Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                                $"Checking status of alert id={teamAlert.AlertId} failed, ext id={teamAlert.ExternalId}, team {Name}. {result.AsText()}");
                            UpdateCloudTeamStatus(CloudTeamStatusCodes.ApiKeyMissing);
                            return CheckTeamAlertExternalResults.GeneralError;
                        // Unlike the other failures, 404 breaks out of the switch and reaches the
                        // not-found handling below.
                        case 404:
                            Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                                $"Checking status of alert id={teamAlert.AlertId} failed, ext id={teamAlert.ExternalId}, team {Name}. Alert not found in external system. {result.AsText()}");
                            break;
                        case 429:
                            return CheckTeamAlertExternalResults.ApiThrottlingError;
                        default:
                            Logger.LogError(this, nameof(CheckTeamAlertExternal), Name,
                                $"Checking status of alert id={teamAlert.AlertId} failed, ext id={teamAlert.ExternalId}, team {Name}. {result.AsText()}");
                            return CheckTeamAlertExternalResults.GeneralError;
                    }
                }

                // Only reached on a 404, since every other failure returned above.
                if (alert == null)
                {
                    // A missing external alert is reported back as an error response while the
                    // local alert can still be answered; otherwise the stored record is simply
                    // removed.
                    if (teamAlert.Status.IsReplyable())
                        SubService.SendAlertResponse(Team, teamAlert, DateTime.UtcNow, Constants.TicketMessageStatus.Error, "Alert does not exist in external system.", null);
                    else
                        CloudTeamAlertsDataManager.DeleteCloudTeamAlert(teamAlert.AlertId);

                    return CheckTeamAlertExternalResults.NotFound;
                }

                // Runs before the change check, so responses are forwarded even when the record
                // itself needs no update.
                SubService.SendNewAlertResponses(Team, teamAlertEx, alert);

                if (alert.LastModified > teamAlert.LastUpdate || 
                    teamAlert.Status != teamAlert.AlertDestinationDetails.ViewStatusAsAlertStatus ||
                    teamAlert.ExternalStatus != (int)alert.Status.StatusCode)
                {
                    // The stored status is taken from the local destination view, while the time
                    // and status code come from the external alert, so the next pass compares
                    // against both sides.
                    teamAlert.Status = teamAlert.AlertDestinationDetails.ViewStatusAsAlertStatus;
                    teamAlert.LastUpdate = alert.LastModified;
                    teamAlert.ExternalStatus = (int)alert.Status.StatusCode;
                    CloudTeamAlertsDataManager.UpdateCloudTeamAlertStatus(teamAlert);
                }

                return CheckTeamAlertExternalResults.Processed;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(CheckTeamAlertExternal), Name, $"Error checking status of alert {teamAlert.AlertId}, ext id={teamAlert.ExternalId} for team {Name}: " + Logger.FormatExceptionLogString(ex));
                return CheckTeamAlertExternalResults.GeneralError;
            }
        }

        /// <summary>
        /// Results of the local check; NotFound means the local destination is gone, while
        /// ApiAlertNotFound means the external system reported the alert missing.
        /// </summary>
        private enum CheckTeamAlertInternalResults
        {
            NotFound,
            Deleted,
            Replyable,
            FinalStatus,
            GeneralError,
            ApiThrottlingError,
            ApiAlertNotFound,
            ApiAlertConflict
        }

        /// <summary>
        /// Results of the external check; CheckTeamAlertsExternal stops its loop on
        /// ApiThrottlingError and counts anything other than Processed as an error.
        /// </summary>
        private enum CheckTeamAlertExternalResults
        {
            NotFound,
            Processed,
            GeneralError,
            ApiThrottlingError
        }

        #endregion

        #region Handle RemoteActions and RemoteJobs

        /// <summary>
        /// Cached list of this team's remote action records. It is null until the first full load,
        /// shared with SynchronizeRemoteJobs, and kept current by the create, update and delete
        /// handlers.
        /// </summary>
        private List<CloudTeamRemoteActionInfo> RemoteActions { get; set; }

        /// <summary>
        /// Loads the actions that need work and dispatches each by CrudStatus; actions whose status
        /// is none of New, Modified or Deleted are ignored. An unforced call escalates to a full
        /// reload when the cache is still empty.
        /// </summary>
        internal void SynchronizeRemoteActions(bool fullSynch = false)
        {
            if (!Team.Enabled)
                return;

            if (Team.StatusCode != CloudTeamStatusCodes.OK)
            {
                Logger.LogDebug(this, nameof(SynchronizeRemoteActions), Name, $"Skipping synchronization of Remote Actions for team {Name}. Team has invalid status: {Team.StatusCode}.");
                return;
            }

            // When the first load returns nothing the method ends before the escalation below, so
            // an empty incremental result never triggers a full reload.
            var modifiedActions = LoadModifiedRemoteActions(fullSynch);

            if (modifiedActions?.Any() != true)
                return;

            if (!fullSynch && RemoteActions?.Any() != true)
                modifiedActions = LoadModifiedRemoteActions(true);

            if (modifiedActions?.Any() != true)
                return;

            foreach (var action in modifiedActions)
            {
                switch (action.CrudStatus)
                {
                    case CloudTeamRemoteActionCrudStatus.New:
                        HandleNewRemoteAction(action);
                        break;
                    case CloudTeamRemoteActionCrudStatus.Modified:
                        HandleModifiedRemoteAction(action);
                        break;
                    case CloudTeamRemoteActionCrudStatus.Deleted:
                        HandleDeletedRemoteAction(action);
                        break;
                }
            }
        }

        /// <summary>
        /// In the full path, the external action list is compared with the stored local actions and
        /// the work list is built from both sides. The incremental path only reads the changed
        /// records from the database. Any exception, including an API error thrown by ThrowIfError,
        /// is logged and gives null, which callers treat as nothing to do.
        /// </summary>
        private List<CloudTeamRemoteActionInfo> LoadModifiedRemoteActions(bool reloadAll)
        {
            try
            {
                if (RemoteActions == null || reloadAll)
                {
                    //Get RemoteActions from external system
                    var spResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.GetEARemoteActions());
                    // Throws on API error before RemoteActions is replaced, so a failed full load
                    // leaves the old cache intact.
                    spResult.ThrowIfError();
                    
                    //Get RemoteActions from Enterprise Alert
                    RemoteActions = CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteActions(Team.Id, false);
                    // Local records without a RemoteActionId are marked for deletion.
                    foreach (var a in RemoteActions.Where(ra => ra.RemoteActionId == null))
                        a.CrudStatus = CloudTeamRemoteActionCrudStatus.Deleted;

                    var externalActions = spResult.Result;

                    // External ids not starting with this instance's system id and "_" belong to
                    // another instance. If this team has no local actions, those foreign actions
                    // are left in place and the empty local list is returned; otherwise they end
                    // up queued for deletion below.
                    if (externalActions.Any(ra => !ra.ExternalId.StartsWith(EASystemID + "_", StringComparison.OrdinalIgnoreCase)))
                    {
                        Logger.LogWarn(this, nameof(LoadModifiedRemoteActions), Name, 
                            $"Cloud team {Team.Name} ({Team.Id}) has already Remote Actions installed by other Enterprise Alert instance.");
                        if (!RemoteActions.Any())
                        {
                            Logger.LogWarn(this, nameof(LoadModifiedRemoteActions), Name, 
                                $"No Remote Actions selected for linking with {Team.Name} ({Team.Id}). Keep existing Actions from other Enterprise Alert instance in external System.");
                            return RemoteActions;
                        }
                        Logger.LogWarn(this, nameof(LoadModifiedRemoteActions), Name,
                            $"All existing Remote Actions in Cloud team {Team.Name} ({Team.Id}) installed by other Enterprise Alert instance will be deleted and local Remote Actions will be installed in external System...");
                    }

                    //actions deleted in SP
                    foreach (var a in RemoteActions.Where(a =>
                            a.RemoteActionId != null && !externalActions.Any(ex => ex.ExternalId == a.RemoteActionIdToApiExternalId(EASystemID)))
                        .Where(a => a.CrudStatus != CloudTeamRemoteActionCrudStatus.New  && a.CrudStatus != CloudTeamRemoteActionCrudStatus.Deleted))
                    {
                        if (externalActions.Any(ex => ex.Id == a.ExternalId))
                        {
                            a.CrudStatus = CloudTeamRemoteActionCrudStatus.Modified;
                        }
                        else
                        {
                            Logger.LogWarn(this, nameof(SynchronizeRemoteActions), Name, $"Action {a.Name} with Id {a.RemoteActionId} not registered in external system. Changing modified flag to New...");
                            a.CrudStatus = CloudTeamRemoteActionCrudStatus.New;
                        }
                    }

                    // Taken before the external-only entries are added; those are appended to this
                    // same list afterwards.
                    var modifiedActions = RemoteActions.Where(a => a.CrudStatus != CloudTeamRemoteActionCrudStatus.None).ToList();

                    //add actions not created by this EA instance
                    foreach (var eaAction in externalActions.Where(ex => 
                        !RemoteActions.Any(ra => 
                        ra.RemoteActionIdToApiExternalId(EASystemID) == ex.ExternalId || 
                        ra.ExternalId == ex.Id || !ra.RemoteActionId.HasValue)))
                    {
                        var actionId = eaAction.ExternalId;
                        var systemId = string.Empty;
                        // Splits the external id at underscores only for the log text. "ABC_42"
                        // gives system id "ABC" and action id "42"; an id without an underscore
                        // leaves the system id empty and the whole string as the action id.
                        var flds = eaAction.ExternalId.Split('_');
                        if (flds.Length > 1 && !string.IsNullOrWhiteSpace(flds[1]))
                        {
                            systemId = flds[0].Trim();
                            actionId = flds[1].Trim();
                        }

                        if(EASystemID.Equals(systemId, StringComparison.OrdinalIgnoreCase))
                            Logger.LogWarn(this, nameof(LoadModifiedRemoteActions), Name, $"Action {eaAction.Name} with Id {actionId} no more existing in Enterprise Alert. Changing modified flag to Delete...");
                        else
                            Logger.LogWarn(this, nameof(LoadModifiedRemoteActions), Name, $"Action {eaAction.Name} with Id {actionId} was installed by another Enterprise Alert instance with System ID {systemId}. Action will be deleted...");

                        // Id 0 marks a placeholder with no local row, so HandleDeletedRemoteAction
                        // only deletes it remotely and skips the database and cache.
                        var externalAction = new CloudTeamRemoteActionInfo
                        {
                            ExternalId = eaAction.Id,
                            Id = 0,
                            Name = eaAction.Name,
                            CrudStatus = CloudTeamRemoteActionCrudStatus.Deleted,
                        };
                        modifiedActions.Add(externalAction);
                    }
                    return modifiedActions;
                }
                
                // The incremental path asks the data manager for changed records only;
                // RemoteActions itself is not refreshed here.
                var actions = CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteActions(Team.Id, true);
                foreach (var a in actions.Where(ra => ra.RemoteActionId == null))
                    a.CrudStatus = CloudTeamRemoteActionCrudStatus.Deleted;

                return actions;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(LoadModifiedRemoteActions), Name, FormatExceptionLog("Error on loading remote actions", ex));
                return null;
            }
        }

        /// <summary>
        /// Creates the action remotely with an external id built from the team and this instance's
        /// system id. On success it stores the API id, clears CrudStatus, saves the record and
        /// caches it. Errors are only logged, and the record is not saved.
        /// </summary>
        private void HandleNewRemoteAction(CloudTeamRemoteActionInfo action)
        {
            if (action == null)
                return;

            var actionLogName = $"Creating new Remote Action for Team ID {Team.Id}, Action {action.Name}, ID {action.RemoteActionId}";

            try
            {
                Logger.LogInfo(this, nameof(HandleNewRemoteAction), Name, $"{actionLogName}...");

                var extAction = action.RemoteAction.ToApiCreateOrUpdate(Team.ExternalId, EASystemID);
                var result = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.CreateEARemoteAction(extAction));
                // 409 means an action with this external id already exists remotely, so it is
                // looked up by that id and updated instead of created.
                if (result.HttpStatusCode == 409)
                {
                    Logger.LogWarn(this, nameof(HandleNewRemoteAction), Name, $"Remote action already exists. Try to load from API and update...");
                    var r = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.GetEARemoteActions(extAction.ExternalId));
                    r.ThrowIfError();
                    var eaAction = r.Result?.FirstOrDefault();
                    if(eaAction == null)
                    {
                        Logger.LogError(this, nameof(HandleNewRemoteAction), Name, $"Remote action with external Id not found in external system.");
                        return;
                    }

                    // The found API id is taken over before the update, so
                    // HandleModifiedRemoteAction addresses the existing remote action.
                    action.ExternalId = eaAction.Id;
                    HandleModifiedRemoteAction(action);
                    return;
                }

                result.ThrowIfError();
                action.ExternalId = result.Result.Id;
                action.CrudStatus = CloudTeamRemoteActionCrudStatus.None;
                CloudTeamRemoteActionsDataManager.AddOrUpdateCloudTeamRemoteAction(action);

                // Contains compares the list entries with this object, so an action that came from
                // the cache is not added twice.
                if (!RemoteActions.Contains(action))
                    RemoteActions.Add(action);

                Logger.LogInfo(this, nameof(HandleNewRemoteAction), Name, $"{actionLogName} successful.");
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(HandleNewRemoteAction), Name, FormatExceptionLog($"Error on {actionLogName}", ex));
            }
        }

        /// <summary>
        /// Updates the remote action by its API id and saves it with CrudStatus cleared. Without an
        /// API id, or on a 404, the action is created instead through HandleNewRemoteAction.
        /// </summary>
        private void HandleModifiedRemoteAction(CloudTeamRemoteActionInfo action)
        {
            if (action == null)
                return;

            var actionLogName = $"Updating Remote Action for Team ID {Team.Id}, Action {action.Name}, ID {action.RemoteActionId}, ext. ID {action.ExternalId}";

            try
            {
                Logger.LogInfo(this, nameof(HandleModifiedRemoteAction), Name, $"{actionLogName}...");
                if (string.IsNullOrEmpty(action.ExternalId))
                {
                    Logger.LogWarn(this, nameof(HandleModifiedRemoteAction), Name, $"Remote action {action.Name} does not have an external ID. Trying to add the action to external system...");
                    HandleNewRemoteAction(action);
                    return;
                }

                var extAction = action.RemoteAction.ToApiCreateOrUpdate(Team.ExternalId, EASystemID);

                var result = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.UpdateEARemoteAction(action.ExternalId, extAction));
                if (result.HttpStatusCode == 404)
                {
                    Logger.LogWarn(this, nameof(HandleModifiedRemoteAction), Name, $"Remote action {action.Name} not found. Trying to add the action to external system...");
                    HandleNewRemoteAction(action);
                    return;
                }

                result.ThrowIfError();
                action.CrudStatus = CloudTeamRemoteActionCrudStatus.None;
                CloudTeamRemoteActionsDataManager.AddOrUpdateCloudTeamRemoteAction(action);

                // When a different object with the same Id is cached, it is replaced by this one
                // so the cache holds the saved version.
                if (!RemoteActions.Contains(action))
                {
                    RemoteActions.RemoveAll(a => a.Id == action.Id);
                    RemoteActions.Add(action);
                }

                Logger.LogInfo(this, nameof(HandleModifiedRemoteAction), Name, $"{actionLogName} successful.");
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(HandleModifiedRemoteAction), Name, FormatExceptionLog($"Error on {actionLogName}", ex));
            }
        }

        /// <summary>
        /// With an API id, the action's jobs are cancelled and the action is then deleted remotely.
        /// A 404 on either step counts as already deleted, and the delete is tried even when
        /// cancelling failed permanently. Temporary errors throw from
        /// CheckApiAccessAndThrowOnTemporaryError and are logged, leaving the local row in place.
        /// </summary>
        private void HandleDeletedRemoteAction(CloudTeamRemoteActionInfo action)
        {
            if (action == null)
                return;

            var actionLogName = $"Deleting Remote Action for Team ID {Team.Id}, Action {action.Name}, external ID {action.ExternalId}";

            try
            {
                Logger.LogInfo(this, nameof(HandleDeletedRemoteAction), Name, $"{actionLogName}...");
                if (!string.IsNullOrEmpty(action.ExternalId))
                {
                    Logger.LogInfo(this, nameof(HandleDeletedRemoteAction), Name, $"Cancelling Jobs for Action {action.Name}...");
                    var cancelArgs = new RemoteJobCancellationArgs
                    {
                        Description = $"Action {action.Name} will be deleted",
                        Timestamp = DateTime.UtcNow,
                    };

                    var cancelResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.CancelAllRemoteJobs(action.ExternalId, cancelArgs));
                    if(cancelResult.HttpStatusCode == 404)
                    {
                        Logger.LogWarn(this, nameof(HandleDeletedRemoteAction), Name, $"Action {action.Name} already deleted in external System.");
                    } 
                    else if (!cancelResult.IsSuccessful)
                    {
                        CheckApiAccessAndThrowOnTemporaryError(cancelResult);
                        Logger.LogWarn(this, nameof(HandleDeletedRemoteAction), Name, $"Permanent Access error on canceling Jobs for Action {action.Name} in external System.");
                    }
                    else
                    {
                        Logger.LogInfo(this, nameof(HandleDeletedRemoteAction), Name, $"{cancelResult.Result.Updated} Jobs cancelled for Action {action.Name}.");
                    }

                    Logger.LogInfo(this, nameof(HandleDeletedRemoteAction), Name, $"Deleting Action {action.Name}, external ID {action.ExternalId} in external System...");
                    var result = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.DeleteEARemoteAction(action.ExternalId));
                    if (result.HttpStatusCode == 404)
                    {
                        Logger.LogWarn(this, nameof(HandleDeletedRemoteAction), Name, $"Action {action.Name} already deleted in external System.");
                    }
                    else if (!result.IsSuccessful)
                    {
                        CheckApiAccessAndThrowOnTemporaryError(result);
                        Logger.LogWarn(this, nameof(HandleDeletedRemoteAction), Name, $"Permanent Access error on deleting Action {action.Name} in external System.");
                    }
                    else
                    {
                        Logger.LogInfo(this, nameof(HandleDeletedRemoteAction), Name, $"Action {action.Name} deleted in external System.");
                    }
                } 
                else
                {
                    Logger.LogWarn(this, nameof(HandleDeletedRemoteAction), Name, $"Action {action.Name} was never installed in external System. (external ID is null)");
                }

                // Only real rows (Id above 0) are deleted from the database and the cache;
                // placeholders from LoadModifiedRemoteActions have Id 0.
                if (action.Id > 0)
                {
                    CloudTeamRemoteActionsDataManager.DeleteCloudTeamRemoteAction(action.Id);
                    RemoteActions.Remove(action);
                }

                Logger.LogInfo(this, nameof(HandleDeletedRemoteAction), Name, $"{actionLogName} successful.");
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(HandleDeletedRemoteAction), Name, FormatExceptionLog($"Error on {actionLogName}", ex));
            }
        }

        /// <summary>
        /// Returns an error CallResult carrying the HTTP status when the action list could not be
        /// read. Otherwise Data is true when any external action id lacks this instance's prefix,
        /// compared without case. For example, with system id "X1", "x1_7" is own and "Y2_7" is
        /// foreign, so the result is true.
        /// </summary>
        public Evtaria.Models.CallResult<bool> HasRemoteActionsFromOtherEAInstance()
        {
            var eaSystemId = KeyValueCollectionManager.GetEASystemID();

            var spResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.GetEARemoteActions());
            if (spResult.Result == null)
            {
                Logger.LogError(this, "HasRemoteActionsFromOtherEAInstance", Name, "ERROR at Loading Remote Actions");
                Logger.LogError(this, "HasRemoteActionsFromOtherEAInstance", Name, $"Http Status: {spResult.HttpStatusCode}, {spResult.ErrorMessage} {spResult.ErrorDetails} Code: {spResult.ErrorCode}");
                var res = new Evtaria.Models.CallResult<bool>(Evtaria.Models.CallStatuses.Error, StringTable.ResourceManager, "ERROR_API_REQUEST_FAILED");
                res.StatusCode = spResult.HttpStatusCode;
                return res;
            }

            var ret = spResult.Result.Any(ra => !ra.ExternalId.StartsWith(eaSystemId + "_", StringComparison.OrdinalIgnoreCase));
            return new Evtaria.Models.CallResult<bool>(ret);
        }

        /// <summary>
        /// First pulls new jobs for each cached action, then pushes locally changed job statuses
        /// back to the external system. The cache is loaded from the database if needed, and an
        /// empty cache ends the call.
        /// </summary>
        internal void SynchronizeRemoteJobs()
        {
            if (!Team.Enabled)
                return;

            if (Team.StatusCode != CloudTeamStatusCodes.OK)
            {
                Logger.LogDebug(this, nameof(SynchronizeRemoteJobs), Name, $"Skipping synchronization of Remote Jobs for team {Name}. Team has invalid status: {Team.StatusCode}.");
                return;
            }

            if (RemoteActions == null)
                RemoteActions = CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteActions(Team.Id, false);

            if(RemoteActions?.Any() != true)
                return;

            //Check for new jobs to execute
            foreach (var action in RemoteActions)
            {
                HandleNewJobsToExecute(action);
            }

            //Check for changed job statuses
            Logger.LogDebug(this, nameof(SynchronizeRemoteJobs), Name, $"Loading jobs with changed status for Team {Name}...");
            // Jobs whose local status changed are loaded after the pull above, so jobs created
            // during this call can already be included.
            var jobs = CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteJobsForTeam(Team.Id, true);
            if (!jobs.Any())
            {
                Logger.LogDebug(this, nameof(SynchronizeRemoteJobs), Name, $"No jobs with changed status for Team {Name}.");
                return;
            }

            foreach (var job in jobs)
            {
                HandleNewJobStatus(job);
            }
        }

        /// <summary>
        /// Pulls up to 100 pending jobs for one active action and creates them locally. Actions
        /// without a local RemoteAction or not Active are skipped, and any exception is logged.
        /// </summary>
        private void HandleNewJobsToExecute(CloudTeamRemoteActionInfo action)
        {
            if (action.RemoteAction == null)
            {
                Logger.LogWarn(this, nameof(HandleNewJobsToExecute), Name, $"Skipping synchronization of Remote Jobs for team {Name}, Action {action.Name}. Remote Action not found.");
                return;
            }

            if (action.RemoteAction.Status != Evtaria.Models.RemoteActions.RemoteActionStatus.Active)
            {
                Logger.LogDebug(this, nameof(HandleNewJobsToExecute), Name, $"Skipping synchronization of Remote Jobs for team {Name}, Action {action.Name}, status: {action.RemoteAction.Status}.");
                return;
            }

            try
            {
                Logger.LogDebug(this, nameof(HandleNewJobsToExecute), Name, $"Retrieving next jobs to execute for Action {action.Name}, external Id {action.ExternalId}...");
                var spResult = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.GetRemoteJobsToExecute(action.ExternalId, 100));
                // A 404 means the action is missing remotely. If another instance owns this team's
                // actions the call stops; otherwise a full action sync reinstalls ours.
                // ThrowIfError below still throws for this 404, so jobs are fetched on a later
                // pass.
                if (spResult.HttpStatusCode == 404)
                {
                    if (this.HasRemoteActionsFromOtherEAInstance()?.Data == true)
                    {
                        Logger.LogError(this, nameof(HandleNewJobsToExecute), Name, $"Skipping synchronization of Remote Jobs for team {Name}, Remote Action {action.Name} not found in external system and other Enterprise Alert has installed its Remote Actions for that Team.");
                        return;
                    }

                    //Must RemoteActions for this Enterprise Alert Instance
                    SynchronizeRemoteActions(true);
                }
                spResult.ThrowIfError();
                var extJobs = spResult.Result;
                if (!extJobs.Any())
                {
                    Logger.LogDebug(this, nameof(SynchronizeRemoteJobs), Name, $"No new jobs to execute for Action {action.Name}, external Id {action.ExternalId}.");
                    return;
                }

                foreach (var j in extJobs)
                {
                    // Each external job is converted against its action and handed over with its
                    // creator so the local profile name can be set.
                    var job = j.ToEA(action);
                    HandleNewJobToExecute(action, job, j.Creator);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(HandleNewJobsToExecute), Name, FormatExceptionLog($"Error retrieving next jobs to execute for Action {action.Name}, external Id {action.ExternalId}", ex));
            }
        }

        /// <summary>
        /// Creates one external job locally unless it is already known. For a known job whose
        /// stored status differs from the external one, the stored status is pushed instead. Any
        /// exception is logged.
        /// </summary>
        private void HandleNewJobToExecute(CloudTeamRemoteActionInfo action, CloudTeamRemoteJobInfo job, RemoteJobCreatorDetails creator)
        {
            try
            {
                var currentState = CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteJobByExternalId(action.Id, job.ExternalId);
                if (currentState != null)
                {
                    if (currentState.Status != job.ExternalStatus)
                    {
                        HandleNewJobStatus(currentState);
                    }
                    return;
                }

                Logger.LogInfo(this, nameof(HandleNewJobToExecute), Name, $"Creating new Remote job for Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}...");

                string profileName = null;
                if (creator != null)
                {
                    // User creators use the reference name or the resolved team user's name. API
                    // key creators get "Api Key", with the reference name appended when present.
                    // Any other creator type leaves the profile name null.
                    if (creator.Type == RemoteJobCreatorType.User)
                    {
                        profileName = string.IsNullOrEmpty(creator.ReferenceName)
                            ? SubService.ResolveExternalUser(Team, creator.ReferenceId)?.Name
                            : creator.ReferenceName;
                    }
                    else if (creator.Type == RemoteJobCreatorType.ApiKey)
                    {
                        profileName = string.IsNullOrEmpty(creator.ReferenceName)
                            ? "Api Key"
                            : ("Api Key: " + creator.ReferenceName);
                    }
                    else if (creator.Type == RemoteJobCreatorType.ApiKey)
                    {
                        //If no EA user is mapped in EA Cloud, we use the cloud user name if provided
                        var cloudUserName = string.IsNullOrEmpty(creator.ReferenceName)
                            ? SubService.ResolveExternalUser(Team, creator.ReferenceId)?.Name
                            : creator.ReferenceName;
                        profileName = cloudUserName ?? "System";
                    }
                }

                job.RemoteJob.Status = Evtaria.Models.RemoteActions.RemoteJobStatus.Ready;
                job.RemoteJob.Options = Evtaria.Models.RemoteActions.RemoteJobOptions.CreatedFromCloudTeam;
                job.RemoteJob.ProfileName = profileName;

                //Let EA insert the job
                var invalidParams = job.RemoteJob.Parameters?.Where(p => !p.ActionParameterId.HasValue).ToList();
                // Parameters without an ActionParameterId are dropped before the insert, with
                // their names logged.
                if (invalidParams?.Any() == true)
                {
                    Logger.LogWarn(this, nameof(HandleNewJobToExecute), Name, $"Ignoring invalid parameters of new Job for Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}: {string.Join(", ", invalidParams.Select(p => p.Name))}.");
                    job.RemoteJob.Parameters.RemoveAll(p => invalidParams.Contains(p));
                }
                // The local insert returns the new job id, which is used below both in the link
                // record and as the external status's ExternalId.
                job.RemoteJobId = ActionDataManager.InsertJob(job.RemoteJob);

                Logger.LogInfo(this, nameof(HandleNewJobToExecute), Name, $"Setting Status to Ready of new Remote job {job.RemoteJobId} for Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}...");
                job.RemoteJob.Status = Evtaria.Models.RemoteActions.RemoteJobStatus.Ready;
                ActionDataManager.UpdateJobStatus(job.RemoteJob);

                //Store reference to external job
                Logger.LogInfo(this, nameof(HandleNewJobToExecute), Name, $"Saving Cloud Remote Job of Job {job.RemoteJobId} for Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}...");
                // The link to the external job is saved after the local job exists, so it can hold
                // the new RemoteJobId.
                CloudTeamRemoteActionsDataManager.CreateCloudTeamRemoteJob(job);

                //Let Evtaria Cloud know we are on it
                Logger.LogInfo(this, nameof(HandleNewJobToExecute), Name, $"Updating job status in external system. Job ID: {job.RemoteJobId}...");
                // Reports Running to the external system with the local job id, so the remote job
                // shows it was taken over.
                var status = new Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs.RemoteJobStatus
                {
                    StatusCode = RemoteJobStatusCodes.Running,
                    ExternalId = job.RemoteJobId.ToString(),
                    Description = job.RemoteJob.StatusDescription,
                    Timestamp = job.LastUpdate,
                };
                var r = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.UpdateRemoteJobStatus(action.ExternalId, job.ExternalId, status));
                r.ThrowIfError();
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(HandleNewJobToExecute), Name, FormatExceptionLog($"Error creating job for Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}", ex));
            }
        }

        /// <summary>
        /// Pushes the job's local status, mapped by GetApiStatus, to the external job. A 404 or a
        /// final status (Inactive or Executed) deletes the link record. Otherwise the sent status
        /// is saved as ExternalStatus with the current time. Any exception is logged.
        /// </summary>
        private void HandleNewJobStatus(CloudTeamRemoteJobInfo job)
        {
            var action = job.CloudTeamRemoteAction;
            try
            {
                var status = job.RemoteJob.GetApiStatus();

                Logger.LogInfo(this, nameof(HandleNewJobStatus), Name, $"Updating Status {job.RemoteJob.Status} for Job with external Id {job.ExternalId}, Action {action.Name} in external System...");
                var r = AsyncHelper.RunAsyncAndWait(() => ApiClient.RemoteActions.UpdateRemoteJobStatus(action.ExternalId, job.ExternalId, status));
                if (r.HttpStatusCode == 404)
                {
                    Logger.LogError(this, nameof(HandleNewJobStatus), Name, $"Remote job {job.RemoteJobId} no longer exists in external system. Deleting from CloudTeamRemoteJobs table. Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}...");
                    CloudTeamRemoteActionsDataManager.DeleteCloudTeamRemoteJob(job.Id);
                    return;
                }
                r.ThrowIfError();
                Logger.LogInfo(this, nameof(HandleNewJobStatus), Name, $"Status {job.RemoteJob.Status} for Job with external Id {job.ExternalId}, Action {action.Name} in external System updated.");

                if (job.RemoteJob.Status == Evtaria.Models.RemoteActions.RemoteJobStatus.Inactive ||
                    job.RemoteJob.Status == Evtaria.Models.RemoteActions.RemoteJobStatus.Executed)
                {
                    Logger.LogInfo(this, nameof(HandleNewJobStatus), Name, $"Deleting Remote job {job.RemoteJobId} with final status {job.RemoteJob.Status} from CloudTeamRemoteJobs table. Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}...");
                    CloudTeamRemoteActionsDataManager.DeleteCloudTeamRemoteJob(job.Id);
                    return;
                }

                // Saving the sent status as ExternalStatus makes the stored pair match again until
                // the local status next changes.
                job.ExternalStatus = job.Status;
                job.LastUpdate = DateTime.UtcNow;
                CloudTeamRemoteActionsDataManager.UpdateCloudTeamRemoteJobExternalStatus(job);
            }
            catch(Exception ex)
            {
                Logger.LogError(this, nameof(HandleNewJobStatus), Name, FormatExceptionLog($"Error handling new job status {job.Status} for Action {action.Name}, Id {action.Id}, External Job Id: {job.ExternalId}", ex));
            }
        }


        /// <summary>
        /// API errors are logged with the API result's text; any other exception uses the logger's
        /// standard exception format.
        /// </summary>
        private string FormatExceptionLog(string message, Exception ex)
        {
            if (ex is ApiResultException apiEx)
                return message + ": " + apiEx.ApiResult.AsText();

            return message + ": " + Logger.FormatExceptionLogString(ex);
        }

        #endregion
    }
}
