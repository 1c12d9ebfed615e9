/*
 * Links the portal's cloud teams with an external team service and keeps the local records of
 * those links. SaveApiClientUser stores a signed-in user's API client settings in the web session.
 * GetApiClient and LinkCloudTeams read them back to build an HTTP client that carries that user's
 * access token, so LinkCloudTeams needs SaveApiClientUser to have run earlier in the same session.
 * Linking merges the submitted team list with the stored teams, makes sure each team has a usable
 * remote API key, encrypts that key once per server instance, and then saves teams and tenant
 * assignments. The other methods pass team CRUD and the remote actions attached to a team on to
 * the data managers.
 */
using Evtaria.Common.ExceptionHandling;
using Evtaria.Common.Helper;
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.CloudTeams;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.CloudTeams;
using Evtaria.Web.UI.Roles;
using Evtaria.Web.UI.Tenants;
using Evtaria.Net.Jalrolio;
using Evtaria.Net.Jalrolio.Models.ApiKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Tenants;
using Evtaria.Common.Definitions;
using Evtaria.Net.Jalrolio.Models.Teams;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Models.RemoteActions;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Models.Tags;

namespace Evtaria.Web.UI.CloudTeams
{
    public static class CloudTeamsManager
    {
        /// <summary>
        /// Session key for the ApiClientSettings object. SaveApiClientUser writes it,
        /// CleanApiClientSettings removes it, and GetApiClient and GetApiClientSettings read it.
        /// </summary>
        private const string SESSION_KEY_API_CLIENT_SETTINGS = "ApiClientSettings";

        public static CTraceLogger Logger
        {
            get
            {
                // Falls back to a new CTraceLogger when there is no WebDiagnostics context, so
                // logging calls in this class never dereference null.
                return WebDiagnostics.Current != null ? WebDiagnostics.Current.Logger : new CTraceLogger();
            }
        }

        /// <summary>
        /// Stores the user with the configured API root URL in the session and replaces any earlier
        /// entry. Throws ArgumentNullException when there is no HTTP context or session, or when
        /// user is null; the session check runs first.
        /// </summary>
        public static void SaveApiClientUser(ApiClientUser user)
        {
            var httpContext = Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext();
            if (httpContext?.Session == null) throw new ArgumentNullException("Session");
            if (user == null) throw new ArgumentNullException(nameof(user));
            httpContext.Session[SESSION_KEY_API_CLIENT_SETTINGS] = CreateApiClientSettings(user);
        }

        /// <summary>
        /// After removal, GetApiClient returns null and LinkCloudTeams throws until
        /// SaveApiClientUser is called again.
        /// </summary>
        public static void CleanApiClientSettings()
        {
            var httpContext = Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext();
            if (httpContext?.Session == null) throw new ArgumentNullException("Session");
            httpContext.Session.Remove(SESSION_KEY_API_CLIENT_SETTINGS);
        }

        /// <summary>
        /// Returns null instead of throwing when nothing has been saved, but a missing context or
        /// session still throws. Each call builds a new client from the stored settings.
        /// </summary>
        public static PublicApiClient GetApiClient()
        {
            var httpContext = Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext();
            if (httpContext?.Session == null) throw new ArgumentNullException("Session");

            var clientSettings = httpContext.Session[SESSION_KEY_API_CLIENT_SETTINGS] as ApiClientSettings;
            if (clientSettings == null)
                return null;

            return GetApiClient(clientSettings);
        }

        /// <summary>
        /// Same session lookup as GetApiClient, but returns the raw settings. LinkCloudTeams needs
        /// them to read the external user id as well as to build the client.
        /// </summary>
        private static ApiClientSettings GetApiClientSettings()
        {
            var httpContext = Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext();
            if (httpContext?.Session == null) throw new ArgumentNullException("Session");

            return httpContext.Session[SESSION_KEY_API_CLIENT_SETTINGS] as ApiClientSettings;
        }

        private static PublicApiClient GetApiClient(ApiClientSettings clientSettings)
        {
            // The handler attaches the saved user's access token, so every call through this
            // client acts as that user. ApiRootUrl must be an absolute URL or the Uri constructor
            // throws.
            return new PublicApiClient(new HttpClient(new ApiClientHttpHandlerAccessToken(clientSettings.User.AccessToken)) { BaseAddress = new Uri(clientSettings.ApiRootUrl) });
        }

        private static ApiClientSettings CreateApiClientSettings(ApiClientUser user)
        {
            // The root URL is read from application settings when the user is saved, so it stays
            // fixed for the life of that session entry.
            return new ApiClientSettings { User = user, ApiRootUrl = ApplicationSettings.Signl4ApiRootUrl };
        }

        public static CloudTeamInfo GetCloudTeam(int id)
        {
            return CloudTeamsDataManager.GetCloudTeam(id);
        }

        public static bool UpdateCloudTeam(CloudTeamInfo cloudTeam)
        {
            return CloudTeamsDataManager.UpdateCloudTeam(cloudTeam);
        }

        public static bool DeleteCloudTeam(int teamId)
        {
            return CloudTeamsDataManager.MarkCloudTeamAsDeleted(teamId);
        }

        public static bool CloudTeamNameExists(string teamName, int? excludeTeamId)
        {
            return CloudTeamsDataManager.CloudTeamNameExists(teamName, excludeTeamId);
        }

        public static void DeleteCloudTeams(List<int> teamIds)
        {
            CloudTeamsDataManager.MarkCloudTeamsAsDeleted(teamIds);
        }

        public static List<CloudTeamInfo> GetLinkedCloudTeams()
        {
            return CloudTeamsDataManager.GetCloudTeams();
        }

        public static List<CloudTeamLocalInfo> GetLinkedLocalCloudTeams()
        {
            // Filters by the id of the current server instance, unlike GetLinkedCloudTeams, which
            // calls the overload without a filter.
            return CloudTeamsDataManager.GetCloudTeams(KernelInstanceDataManager.GetCurrentServerInstance().ID);
        }

        public static List<CloudTeamUIOverviewInfo> GetCloudTeamOverviewInfos()
        {
            return GetLinkedLocalCloudTeams().Select(t => t.ToCloudTeamUIOverviewInfo()).OrderBy(t => t.Name).ToList();
        }

        /// <summary>
        /// Teams from the external service are listed first, and each local team linked on this
        /// instance is then matched to them by ExternalId. A local team not found in s4Teams is
        /// added from its stored data; a match gets IsLinked set to the inverse of its Deleted
        /// flag. Example: remote X and Y, local Y (not deleted) and Z gives X as converted, Y
        /// linked, and Z from local data, all sorted by name. A null s4Teams yields only the local
        /// teams.
        /// </summary>
        public static List<CloudTeamExternalInfo> GetCloudTeamExternalInfos(List<TeamInfo> s4Teams)
        {
            var linkedTeams = GetLinkedLocalCloudTeams();
            var teams = new List<CloudTeamExternalInfo>();

            if (s4Teams != null)
                teams.AddRange(s4Teams.Select(t => t.ToCloudTeamExternalInfo()));

            foreach (var linkedTeam in linkedTeams)
            {
                var team = teams.FirstOrDefault(t => t.Id == linkedTeam.ExternalId);
                if (team == null)
                {
                    team = linkedTeam.ToCloudTeamExternalInfo();
                    teams.Add(team);
                }
                else
                {
                    team.IsLinked = !linkedTeam.Deleted;
                }

                // Tenants are looked up by the local record id, so only teams with a local record
                // get tenant data here. Remote-only teams keep whatever the conversion gave them.
                team.Tenants = TenantDataManager.GetTenantsOfEntity(linkedTeam.Id, EntityTypes.CloudTeam);
            }

            return teams.OrderBy(t => t.Name).ToList();
        }

        /// <summary>
        /// Treats cloudTeamsUI as the full desired set of links. Stored teams that match an entry
        /// are refreshed or created, and stored teams missing from it are marked deleted at the
        /// end.
        /// </summary>
        public static void LinkCloudTeams(List<CloudTeamExternalInfo> cloudTeamsUI)
        {
            var userId = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.Current?.UserInfo?.Id;

            ApiClientSettings apiClientSettings = GetApiClientSettings();

            var apiClient = apiClientSettings != null ? GetApiClient(apiClientSettings) : null;
            // Fails before any work when the session holds no client settings.
            if (apiClient == null)
                throw new ApplicationException("Api Client not initilized");

            // Uses the overload without a filter, so matching by ExternalId checks every stored
            // team, not only those returned by GetLinkedLocalCloudTeams.
            var linkedTeams = GetLinkedCloudTeams();
            foreach (var cloudTeamUI in cloudTeamsUI)
            {
                var linkedTeam = linkedTeams.FirstOrDefault(t => t.ExternalId == cloudTeamUI.Id);
                if (linkedTeam == null)
                {
                    // New entries are appended to linkedTeams so that the save and tenant steps
                    // below include them. Existing entries are refreshed from the UI data only
                    // when the team still exists externally.
                    linkedTeam = cloudTeamUI.ToCloudTeamInfo();
                    linkedTeams.Add(linkedTeam);
                }
                else if (cloudTeamUI.ExternalExists)
                {
                    linkedTeam.Update(cloudTeamUI);
                }

                if (cloudTeamUI.ExternalExists)
                {
                    // Runs inside the loop, before the save below. A key failure for any team
                    // throws and ends the call without reaching AddOrUpdateCloudTeams for the
                    // batch.
                    if (!CheckAndUpdateApiKey(apiClient, linkedTeam))
                    {
                        throw new WebPortalException(string.Format(Resources.UserMessages.ERROR_LINK_CLOUD_TEAM_CREATE_API_KEY, linkedTeam.ExternalName), Resources.UserMessages.ERROR_TITLE_LINK_CLOUD_TEAM);
                    }

                    // Owner is the current portal user (null without an identity) together with
                    // the external user whose token checked or created the key.
                    linkedTeam.OwnerId = userId;
                    linkedTeam.OwnerExternalId = apiClientSettings.User.Id;
                }
            }


            if (linkedTeams.Any())
            {
                // linkedTeams still holds stored teams that are absent from the submission, so
                // they are saved here before being marked deleted below.
                CloudTeamsDataManager.AddOrUpdateCloudTeams(linkedTeams);

                foreach (var linkedTeam in linkedTeams)
                {
                    var cloudTeamUI = cloudTeamsUI.FirstOrDefault(t => t.Id == linkedTeam.ExternalId);
                    if (cloudTeamUI != null)
                    {
                        // A UI item with null Tenants becomes an empty id list, which is passed to
                        // SetTenantsOfEntity like any other list.
                        var tenantIds = (cloudTeamUI.Tenants?.Select(t => t.ID) ?? new int[0]).AsEnumerable();
                        TenantDataManager.SetTenantsOfEntity(linkedTeam.Id, EntityTypes.CloudTeam, tenantIds);
                    }
                }
            }

            // Lazy query over linkedTeams; Any and Select each evaluate it after the save.
            // Example: stored A and B with submitted A and C adds C, refreshes A, and sends B's Id
            // to MarkCloudTeamsAsDeleted.
            var deletedLinkedTeams = linkedTeams.Where(t => !cloudTeamsUI.Any(tui => tui.Id == t.ExternalId));
            if (deletedLinkedTeams.Any())
            {
                CloudTeamsDataManager.MarkCloudTeamsAsDeleted(deletedLinkedTeams.Select(t => t.Id).ToList());
            }
        }

        /// <summary>
        /// Makes sure the team has a remote API key and returns false instead of throwing on any
        /// failure. A key marked invalid for this instance is deleted and replaced. A stored id the
        /// service no longer knows is replaced by a new key. A found key only has its expiry and
        /// configuration statuses refreshed.
        /// </summary>
        private static bool CheckAndUpdateApiKey(PublicApiClient apiClient, CloudTeamInfo cloudTeam)
        {
            try
            {
                KeyInfo apiKeyInfo = null;

                if (!string.IsNullOrEmpty(cloudTeam.ApiKeyId))
                {
                    if (cloudTeam.IsApiKeyInvalid(KernelInstanceDataManager.GetCurrentServerInstance().ID))
                    {
                        Logger.LogWarn("JALROLIO API key invalid with Id=" + cloudTeam.ApiKeyId + " for team " + cloudTeam.ExternalName + ". Trying to delete and create new one...");
                        // apiKeyInfo stays null on this branch, so the creation block below always
                        // runs afterwards.
                        DeleteApiKey(apiClient, cloudTeam);
                    }
                    else
                    {
                        // Blocks on the async call. A null result means the service has no key
                        // with that id, which also falls through to creation.
                        apiKeyInfo = AsyncHelper.RunAsyncAndWait(() => apiClient.ApiKeys.GetEAApiKey(cloudTeam.ApiKeyId, CancellationToken.None)).Result;

                        if (apiKeyInfo == null)
                        {
                            Logger.LogWarn("Could not find JALROLIO API key with Id=" + cloudTeam.ApiKeyId + " for team " + cloudTeam.ExternalName + ". Trying to create new api key...");
                        }
                    }
                }

                if (apiKeyInfo == null)
                {
                    // TeamId is the team's external id, because the key is created on the external
                    // service.
                    var apiKeyCreateInfo = new KeyCreationInfo() { Name = "Enterprise Alert", TeamId = cloudTeam.ExternalId };
                    var apiKeyCreationResult = AsyncHelper.RunAsyncAndWait(() => apiClient.ApiKeys.CreateEAApiKey(apiKeyCreateInfo, CancellationToken.None));

                    if (apiKeyCreationResult.Result != null)
                    {
                        // Only the key id and expiry are kept as plain values. The unhashed key
                        // goes straight to EncryptApiKey and is stored only in encrypted form in
                        // the per-server configurations.
                        cloudTeam.ApiKeyId = apiKeyCreationResult.Result.KeyInfo.Id;
                        cloudTeam.ApiKeyExpires = apiKeyCreationResult.Result.KeyInfo.Expires;
                        EncryptApiKey(cloudTeam, apiKeyCreationResult.Result.KeyUnhashed);
                        return true;
                    }
                    else
                    {
                        Logger.LogError("Error creating API key for JALROLIO team " + cloudTeam.ExternalName + ".");
                        // Logs the HTTP status and error fields of the failed creation result
                        // before reporting false to LinkCloudTeams.
                        Logger.LogError($"Http Status: {apiKeyCreationResult.HttpStatusCode}, {apiKeyCreationResult.ErrorMessage} {apiKeyCreationResult.ErrorDetails} Code: {apiKeyCreationResult.ErrorCode}");
                        return false;
                    }
                }
                else
                {
                    // A found key keeps the stored encrypted values unchanged; only statuses and
                    // expiry are updated.
                    cloudTeam.ResetStatusForAllConfigurations();
                    cloudTeam.ApiKeyExpires = apiKeyInfo.Expires;
                    return true;
                }
            }
            catch (Exception e)
            {
                // Also catches the exception EncryptApiKey rethrows for the current instance, so
                // that failure becomes false as well.
                Logger.LogError("Could not create API key for JALROLIO team " + cloudTeam.ExternalName + ": " + Logger.FormatExceptionLogString(e));
                return false;
            }
        }

        /// <summary>
        /// Returns false without calling the service when no key id is stored.
        /// </summary>
        private static bool DeleteApiKey(PublicApiClient apiClient, CloudTeamInfo cloudTeam)
        {
            try
            {
                if (string.IsNullOrEmpty(cloudTeam.ApiKeyId)) return false;

                var result = AsyncHelper.RunAsyncAndWait(() => apiClient.ApiKeys.DeleteEAApiKey(cloudTeam.ApiKeyId, CancellationToken.None));

                if (result.IsSuccessful)
                {
                    Logger.LogInfo("API key " + cloudTeam.ApiKeyId + " deleted for JALROLIO team " + cloudTeam.ExternalName + ".");
                    return true;
                }
                else if (result.HttpStatusCode == 404)
                {
                    Logger.LogInfo("API key " + cloudTeam.ApiKeyId + " not found for JALROLIO team " + cloudTeam.ExternalName + ".");
                    return true;
                }

                Logger.LogWarn("API key " + cloudTeam.ApiKeyId + " deleting failed for JALROLIO team " + cloudTeam.ExternalName + ".");
                Logger.LogWarn($"Http Status: {result.HttpStatusCode}, {result.ErrorMessage} {result.ErrorDetails} Code: {result.ErrorCode}");
                return false;
            }
            catch (Exception e)
            {
                Logger.LogError("Could delete API key " + cloudTeam.ApiKeyId + " for JALROLIO team " + cloudTeam.ExternalName + ": " + Logger.FormatExceptionLogString(e));
                return false;
            }
        }

        /// <summary>
        /// Encrypts the plain key with each kernel instance's own public key, so every server gets
        /// its own ciphertext in its own configuration entry.
        /// </summary>
        private static void EncryptApiKey(CloudTeamInfo cloudTeam, string apiKey)
        {
            foreach (var instance in KernelInstanceDataManager.GetKernelInstances())
            {
                try
                {
                    if (string.IsNullOrEmpty(instance?.PublicKey)) throw new ApplicationException("Configuration public key could not be loaded.");

                    // The stored value is base64 of two byte blocks joined together and split at
                    // offset 148. Example: 276 decoded bytes give part 1 from bytes 0 to 147 and
                    // part 2 from the remaining 128 bytes. Fewer than 148 bytes makes
                    // ToBase64String throw ArgumentOutOfRangeException, which the catch below
                    // handles.
                    var publicKeyConcatenated = Convert.FromBase64String(instance.PublicKey);
                    var publicKeyPart1 = Convert.ToBase64String(publicKeyConcatenated, 0, 148);
                    var publicKeyPart2 = Convert.ToBase64String(publicKeyConcatenated, 148, publicKeyConcatenated.Length - 148);

                    var cryptHelper = new CryptHelper();

                    // Used only as the first argument of the signature check on the next line.
                    const string STATIC_SIGNING_KEY = "BgIAAAAkAABSU0ExAAIAAAEAAQDZWTC57jTjor3C87Oxx4H5Allc+bFX123DCL3YKPfJbexfGkJ1AmEiB7XcPLhRLMIE8FT7noVmGlDfFoxoQEup";

                    if (!cryptHelper.VerifySignature(STATIC_SIGNING_KEY, publicKeyPart1, publicKeyPart2)) throw new ApplicationException("Signature could not be verified.");

                    // Part 1 becomes the RSA key only after the check with part 2 and the constant
                    // has passed.
                    var rsa = cryptHelper.GetRSAKeys(publicKeyPart1);
                    if (rsa == null) throw new CryptographicException("Could not create RSA Provider from public key.");

                    string encryptedApiKey = cryptHelper.EncryptTextToBase64RSA(rsa, apiKey);
                    // Creates the list when it is null, so teams built from UI data can still
                    // receive configurations.
                    if (cloudTeam.Configurations == null) cloudTeam.Configurations = new List<CloudTeamConfigInfo>();

                    // One configuration per server instance, matched by ServerId. A missing one is
                    // added with the team's current Id.
                    var configuration = cloudTeam.Configurations.FirstOrDefault(c => c.ServerId == instance.ID);
                    if (configuration == null)
                    {
                        configuration = new CloudTeamConfigInfo
                        {
                            ServerId = instance.ID,
                            TeamId = cloudTeam.Id
                        };

                        cloudTeam.Configurations.Add(configuration);
                    }

                    // A disabled team still gets the new key, but its status is set to Inactive
                    // instead of OK.
                    configuration.StatusCode = cloudTeam.Enabled ? CloudTeamStatusCodes.OK : CloudTeamStatusCodes.Inactive;
                    configuration.ApiKey = encryptedApiKey;
                    configuration.LastUpdate = DateTime.UtcNow;
                }
                catch (Exception e)
                {
                    // A failure for the current instance is rethrown, so the caller reports the
                    // key as not created. Failures for other instances are only logged, and their
                    // configuration is left as it was.
                    if (KernelInstanceDataManager.GetCurrentServerInstance().ID == instance.ID)
                    {
                        throw;
                    }

                    Logger.LogError("Could not create API key for server " + instance.HostName + ", JALROLIO team " + cloudTeam.ExternalName + ": " + Logger.FormatExceptionLogString(e));
                }
            }
        }

        public static List<CloudTeamRemoteActionBasic> GetCloudTeamRemoteActions(int teamId)
        {
            return CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteActionBasics(teamId);
        }

        public static int GetCloudTeamRemoteActionsCount(int teamId)
        {
            return CloudTeamRemoteActionsDataManager.GetValidCloudTeamRemoteActionsCount(teamId);
        }

        /// <summary>
        /// Syncs the team's stored remote actions with the submitted list and returns the list
        /// reloaded from storage. Stored entries whose Id is missing from actions are marked
        /// deleted, and submitted entries with Id 0 and a RemoteActionId are saved as new.
        /// </summary>
        public static List<CloudTeamRemoteActionBasic> UpdateCloudTeamRemoteActions(int teamId, List<CloudTeamRemoteActionBasic> actions)
        {
            var actionsCurrent = CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteActionBasics(teamId);

            var actionsToDelete = actionsCurrent.Where(c => !actions.Any(a => a.Id == c.Id)).Select(a => a.Id).ToList();
            if (actionsToDelete.Any())
            {
                CloudTeamRemoteActionsDataManager.MarkCloudTeamRemoteActionsAsDeleted(actionsToDelete);
            }

            // A new entry reuses the Id of a stored entry for the same remote action, or 0 if
            // there is none. Example: stored Id 5 for remote action 9 and submitted Id 0 for
            // action 9 means Id 5 is first marked deleted above, then the new entry is built with
            // Id 5.
            var actionsToAdd = actions.Where(a => a.Id == 0 && a.RemoteActionId != null).Select(a => new CloudTeamRemoteActionInfo()
            {
                Id = actionsCurrent.FirstOrDefault(c => c.RemoteActionId == a.RemoteActionId)?.Id ?? 0,
                TeamId = teamId,
                RemoteActionId = a.RemoteActionId,
                Name = a.Name,
                CrudStatus = CloudTeamRemoteActionCrudStatus.New,
                LastUpdate = DateTime.UtcNow,
                Options = 0,
            }).ToList();

            if (actionsToAdd.Any())
            {
                CloudTeamRemoteActionsDataManager.AddOrUpdateCloudTeamRemoteActions(actionsToAdd, true);
            }

            // Reloads only after both the delete and the add step, so the result reflects the
            // writes.
            return CloudTeamRemoteActionsDataManager.GetCloudTeamRemoteActionBasics(teamId);
        }

        public static List<RemoteActionBasic> GetRemoteActionsForCloudTeams(string search, int[] excludeActionIds, int maxItems = 20)
        {
            // The query scope is the higher of the user's execute and view scopes for remote
            // actions. The tenant filter is the session's cloud-team tenant selection and stays
            // null when there is no session or selection. Returns at most maxItems actions.
            var userInfo = MMIdentity.Current.UserInfo;

            // get max user scope to query
            var scope = RoleManager.GetHighestScope(
                RoleManager.GetUserScope(userInfo, PermissionTypes.ExecuteRemoteAction),
                RoleManager.GetUserScope(userInfo, PermissionTypes.ViewRemoteAction)
            );

            var parameters = new DataAccess.EA.RemoteActions.ActionDataManager.QueryRemoteActionsParameters(userInfo, scope, userInfo.IsGlobalAdmin())
            {
                TenantIds = TenantSelectionManager.GetSelectedTenantIDs(Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext()?.Session, EntityTypes.CloudTeam)?.ToArray(),
                Skip = 0,
                Take = maxItems,
                SearchText = search,
                ExcludeActionIds = excludeActionIds,
                ExecutorTypes = null,
            };

            return DataAccess.EA.RemoteActions.ActionDataManager.GetActionBasics(parameters);
        }

        public static List<TagInfo> GetRemoteActionTagsForCloudTeams(string search, int[] excludeActionIds, int maxItems = 20)
        {
            // Uses the same scope, tenant and search filters as GetRemoteActionsForCloudTeams, but
            // returns tags instead of actions.
            var userInfo = MMIdentity.Current.UserInfo;

            // get max user scope to query
            var scope = RoleManager.GetHighestScope(
                RoleManager.GetUserScope(userInfo, PermissionTypes.ExecuteRemoteAction),
                RoleManager.GetUserScope(userInfo, PermissionTypes.ViewRemoteAction)
            );

            var parameters = new DataAccess.EA.RemoteActions.ActionDataManager.QueryRemoteActionsParameters(userInfo, scope, userInfo.IsGlobalAdmin())
            {
                TenantIds = TenantSelectionManager.GetSelectedTenantIDs(Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext()?.Session, EntityTypes.CloudTeam)?.ToArray(),
                Skip = 0,
                Take = maxItems,
                SearchText = search,
                ExcludeActionIds = excludeActionIds,
                ExecutorTypes = null,
            };

            return DataAccess.EA.RemoteActions.ActionDataManager.GetRemoteActionTags(parameters);
        }

        public static List<Entity> GetRemoteActionsAndTagsForCloudTeams(string search, int[] excludeActionIds, int maxActions = 20, int maxTags = 20)
        {
            // Each query has its own limit, so the default call can return up to 40 entities.
            var actions = GetRemoteActionsForCloudTeams(search, excludeActionIds, maxActions);
            var tags = GetRemoteActionTagsForCloudTeams(search, excludeActionIds, maxTags);

            // Type tells actions and tags apart, since their IDs come from separate sets. Only
            // actions carry a Description. Both kinds are then sorted together by Name.
            var entities = actions.Select(a => new Entity() { ID = a.ID, Name = a.Name, DisplayName = a.Name, Description = a.Description, Type = EntityTypes.RemoteAction }).ToList();
            entities.AddRange(tags.Select(t => new Entity() { ID = t.Id, Name = t.Name, DisplayName = t.Name, Type = EntityTypes.Tag }));

            return entities.OrderBy(e => e.Name).ToList();
        }

        public static List<RemoteActionBasic> GetRemoteActionsByTag(string tag, int[] excludeActionIds)
        {
            var userInfo = MMIdentity.Current.UserInfo;

            // get max user scope to query
            var scope = RoleManager.GetHighestScope(
                RoleManager.GetUserScope(userInfo, PermissionTypes.ExecuteRemoteAction),
                RoleManager.GetUserScope(userInfo, PermissionTypes.ViewRemoteAction)
            );

            // No Skip or Take is set, so paging falls to the defaults of
            // QueryRemoteActionsParameters. The tag, not search text, selects the actions.
            var parameters = new DataAccess.EA.RemoteActions.ActionDataManager.QueryRemoteActionsParameters(userInfo, scope, userInfo.IsGlobalAdmin())
            {
                TenantIds = TenantSelectionManager.GetSelectedTenantIDs(Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext()?.Session, EntityTypes.CloudTeam)?.ToArray(),
                Tag = tag,
                ExcludeActionIds = excludeActionIds,
                ExecutorTypes = null,
            };

            return DataAccess.EA.RemoteActions.ActionDataManager.GetActionBasics(parameters);
        }

        public static bool CloudTeamHasRemoteActionsFromOtherEAInstance(CloudTeamInfo cloudTeam)
        {
            var result = ChannelHostClientManager.CloudTeamHasRemoteActionsFromOtherEAInstance(cloudTeam.Id);
            // Any status other than OK is logged and turned into an ApplicationException, so false
            // is returned only when the check itself succeeded.
            if (result.Status != CallStatuses.OK)
            {
                Logger.LogError($"Error checking Remote actions for team {cloudTeam.Name} ({cloudTeam.Name}): {result.StatusDescriptions} ({result.StatusCode})");
                throw new ApplicationException("Error checking cloud team remote actions.");
            }

            return result.Data;
        }
    }
}
