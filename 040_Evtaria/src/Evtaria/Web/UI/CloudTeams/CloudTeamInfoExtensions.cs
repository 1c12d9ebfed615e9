/*
 * Converts team records between the external service's TeamInfo, the locally stored
 * CloudTeamLocalInfo and CloudTeamInfo, and the CloudTeamExternalInfo and CloudTeamUIOverviewInfo
 * view models. Linking a team goes ToCloudTeamInfo then Update, which copies the external id and
 * name and marks the team enabled and not deleted. Status handling maps CloudTeamStatusCodes to an
 * error flag and a localized text, and ResetStatusForAllConfigurations recomputes per-server
 * configuration codes from the team's Deleted and Enabled flags.
 */
using Evtaria.Models.CloudTeams;
using Evtaria.Net.Jalrolio.Models.Teams;
using System;
using Resources;
using System.Linq;

namespace Evtaria.Web.UI.CloudTeams
{
    public static class CloudTeamInfoExtensions
    {
        /// <summary>
        /// A blank or missing external name becomes "Team", and a null MemberIds list counts as 0
        /// members.
        /// </summary>
        public static CloudTeamExternalInfo ToCloudTeamExternalInfo(this TeamInfo teamInfo)
        {
            return new CloudTeamExternalInfo
            {
                Id = teamInfo.Id,
                Name = string.IsNullOrWhiteSpace(teamInfo.Name) ? "Team" : teamInfo.Name,
                ExternalExists = true,
                MemberCount = teamInfo.MemberIds?.Count ?? 0,
            };
        }

        /// <summary>
        /// Marks the team as linked unless it is deleted; ExternalExists is false and MemberCount
        /// -1 because only local data is available here.
        /// </summary>
        public static CloudTeamExternalInfo ToCloudTeamExternalInfo(this CloudTeamLocalInfo teamInfo)
        {
            return new CloudTeamExternalInfo
            {
                Id = teamInfo.ExternalId,
                Name = teamInfo.ExternalName,
                IsLinked = !teamInfo.Deleted,
                ExternalExists = false,
                MemberCount = -1
            };
        }

        /// <summary>
        /// Enabled is also set by Update, so a new team ends up enabled, not deleted, and stamped
        /// with the current UTC time.
        /// </summary>
        public static CloudTeamInfo ToCloudTeamInfo(this CloudTeamExternalInfo teamUIInfo)
        {
            var teamInfo = new CloudTeamInfo
            {
                Enabled = true
            };
            teamInfo.Update(teamUIInfo);
            return teamInfo;
        }

        public static void Update(this CloudTeamInfo teamInfo, CloudTeamExternalInfo teamUIInfo)
        {
            teamInfo.ExternalId = teamUIInfo.Id;

            // A local name is kept if the user changed it; it is only replaced when empty or still
            // equal to the old external name, e.g. Name "Ops" with ExternalName "Ops" becomes the
            // new external name "Ops 2".
            if (string.IsNullOrWhiteSpace(teamInfo.Name) || teamInfo.Name == teamInfo.ExternalName)
            {
                teamInfo.Name = teamUIInfo.Name;
            }
            // Must run after the name check above, which compares against the previous external
            // name.
            teamInfo.ExternalName = teamUIInfo.Name;
            teamInfo.Enabled = true;
            teamInfo.Deleted = false;
            teamInfo.LastUpdate = DateTime.UtcNow;
        }

        public static CloudTeamUIOverviewInfo ToCloudTeamUIOverviewInfo(this CloudTeamLocalInfo teamInfo)
        {
            // This writes the derived status back onto the passed-in object, so the caller's
            // StatusCode changes too; Deleted takes priority over Inactive.
            if (teamInfo.Deleted)
                teamInfo.StatusCode = CloudTeamStatusCodes.Deleted;
            else if (!teamInfo.Enabled)
                teamInfo.StatusCode = CloudTeamStatusCodes.Inactive;

            return new CloudTeamUIOverviewInfo()
            {
                Id = teamInfo.Id,
                Name = teamInfo.Name,
                Description = teamInfo.Description,
                Enabled = teamInfo.Enabled && !teamInfo.Deleted,
                Icon = "users",
                Error = teamInfo.StatusCode.IsError(),
                ErrorText = teamInfo.StatusCode.AsText(),
            };
        }

        /// <summary>
        /// Returns null both for a null team and when no configuration (or no configuration list)
        /// matches the server id.
        /// </summary>
        public static CloudTeamConfigInfo GetLocalConfig(this CloudTeamInfo teamInfo, int serverId)
        {
            if (teamInfo is null)
                return null;

            return teamInfo.Configurations?.FirstOrDefault(c => c.ServerId == serverId);
        }

        /// <summary>
        /// Deleted wins over disabled; for an active team an OK code is kept and any other code,
        /// including errors, becomes Unknown.
        /// </summary>
        public static void ResetStatusForAllConfigurations(this CloudTeamInfo cloudTeam)
        {
            if (cloudTeam.Configurations == null)
                return;

            foreach (var configs in cloudTeam.Configurations)
            {
                if (cloudTeam.Deleted)
                    configs.StatusCode = CloudTeamStatusCodes.Deleted;
                else if (!cloudTeam.Enabled)
                    configs.StatusCode = CloudTeamStatusCodes.Inactive;
                else if (configs.StatusCode != CloudTeamStatusCodes.OK)
                    configs.StatusCode = CloudTeamStatusCodes.Unknown;
            }
        }

        public static bool IsApiKeyInvalid(this CloudTeamInfo teamInfo, int serverId)
        {
            var localConfig = teamInfo.GetLocalConfig(serverId);
            // A missing configuration, a null key, or a stored ApiKeyInvalid status all count as
            // invalid.
            return localConfig?.ApiKey is null || localConfig.StatusCode == CloudTeamStatusCodes.ApiKeyInvalid;
        }

        public static bool IsError(this CloudTeamStatusCodes statusCode)
        {
            switch (statusCode)
            {
                case CloudTeamStatusCodes.Unknown:
                case CloudTeamStatusCodes.Inactive:
                case CloudTeamStatusCodes.Deleted:
                case CloudTeamStatusCodes.OK:
                    return false;
                case CloudTeamStatusCodes.GeneralError:
                case CloudTeamStatusCodes.ApiKeyInvalid:
                case CloudTeamStatusCodes.TeamNotFound:
                // Enum values not listed here fall to the default and are treated as errors.
                default:
                    return true;
            }
        }

        public static string AsText(this CloudTeamStatusCodes statusCode)
        {
            switch (statusCode)
            {
                case CloudTeamStatusCodes.Unknown:
                    return StringTable.CLOUD_TEAM_STATUS_UNKNOWN;
                case CloudTeamStatusCodes.Inactive:
                    return StringTable.CLOUD_TEAM_STATUS_INACTIVE;
                case CloudTeamStatusCodes.Deleted:
                    return StringTable.CLOUD_TEAM_STATUS_DELETED;
                case CloudTeamStatusCodes.OK:
                    return StringTable.CLOUD_TEAM_STATUS_OK;
                case CloudTeamStatusCodes.GeneralError:
                    return StringTable.CLOUD_TEAM_STATUS_ERROR;
                case CloudTeamStatusCodes.ApiKeyInvalid:
                    return StringTable.CLOUD_TEAM_STATUS_API_KEY_INVALID;
                case CloudTeamStatusCodes.TeamNotFound:
                    return StringTable.CLOUD_TEAM_STATUS_TEAM_NOT_FOUND;
                // Codes without a mapped text produce an empty string rather than throwing.
                default:
                    return string.Empty;
            }
        }
    }
}
