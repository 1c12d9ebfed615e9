/*
 * Maps cloud team rows and their per-server configuration rows to and from the model types. A
 * CloudTeamLocalInfo flattens a team together with at most one configuration. That configuration
 * is either a database config passed in or the model configuration matching a server id, and
 * ApiKey, StatusCode, LastUpdate and Options are taken from it when it is present. ToCloudTeamInfo
 * instead carries every configuration as a list. Update writes a model back into a team row and
 * merges configurations by server id, editing existing rows and adding missing ones.
 */
using System;
using System.Linq;
using DatabaseCloudTeam=Evtaria.DataAccess.EA.Database.CloudTeam;
using DatabaseCloudTeamConfig=Evtaria.DataAccess.EA.Database.CloudTeamConfiguration;
using Evtaria.Common.Conversion;
using Evtaria.Models;
using Evtaria.Models.CloudTeams;

namespace Evtaria.DataAccess.EA.CloudTeams
{
    /// <summary>
    /// Extension methods for basic data manger operation
    /// </summary>
    public static class CloudTeamsExtensions
    {

        /// <summary>
        /// Translate to CloudTeamLocalInfo
        /// </summary>
        public static CloudTeamLocalInfo ToCloudTeamLocalInfo(this DatabaseCloudTeam cloudTeam, DatabaseCloudTeamConfig config)
        {
            // With a null config, ApiKey is null, StatusCode comes from ParseToEnum given a null
            // code, and LastUpdate and Options fall back to the team row's own values. The
            // comparison Deleted == true turns any value other than true into false.
            return new CloudTeamLocalInfo()
            {
                Id = cloudTeam.ID,
                ExternalId = cloudTeam.ExternalID,
                Name = cloudTeam.Name,
                ExternalName = cloudTeam.ExternalName,
                Description = cloudTeam.Description,
                ApiKeyId = cloudTeam.APIKeyID,
                ApiKeyExpires = cloudTeam.APIKeyExpires,
                Enabled = cloudTeam.Enabled,
                Deleted = cloudTeam.Deleted == true,
                OwnerId = cloudTeam.OwnerID,
                OwnerExternalId = cloudTeam.OwnerExternalID,
                ApiKey = config?.APIKey,
                StatusCode = EnumHelper.ParseToEnum<CloudTeamStatusCodes>(config?.StatusCode, default(CloudTeamStatusCodes)),
                LastUpdate = config?.LastUpdate ?? cloudTeam.LastUpdate,
                Options = config?.Options ?? cloudTeam.Options
            };
        }

        /// <summary>
        /// Translate to CloudTeamLocalInfo
        /// </summary>
        public static CloudTeamLocalInfo ToCloudTeamLocalInfo(this CloudTeamInfo cloudTeam, int serverId)
        {
            // Takes the first configuration whose ServerId matches. A null Configurations list or
            // no match leaves cfg null; for example, configurations for servers 1 and 2 with
            // serverId 3 give null.
            CloudTeamConfigInfo cfg = cloudTeam.Configurations?.FirstOrDefault(c => c.ServerId == serverId);

            // When cfg is null, StatusCode becomes CloudTeamStatusCodes.OK, not the enum default
            // passed by the database overload. In that case LastUpdate and Options come from the
            // team itself.
            return new CloudTeamLocalInfo()
            {
                Id = cloudTeam.Id,
                ExternalId = cloudTeam.ExternalId,
                Name = cloudTeam.Name,
                ExternalName = cloudTeam.ExternalName,
                Description = cloudTeam.Description,
                ApiKeyId = cloudTeam.ApiKeyId,
                ApiKeyExpires = cloudTeam.ApiKeyExpires,
                Enabled = cloudTeam.Enabled,
                Deleted = cloudTeam.Deleted,
                OwnerId = cloudTeam.OwnerId,
                OwnerExternalId = cloudTeam.OwnerExternalId,
                ApiKey = cfg?.ApiKey,
                StatusCode = cfg?.StatusCode ?? CloudTeamStatusCodes.OK,
                LastUpdate = cfg?.LastUpdate ?? cloudTeam.LastUpdate,
                Options = cfg?.Options ?? cloudTeam.Options
            };
        }

        /// <summary>
        /// Translate to CloudTeamInfo
        /// </summary>
        public static CloudTeamInfo ToCloudTeamInfo(this DatabaseCloudTeam cloudTeam)
        {
            // Select is called directly on CloudTeamConfigurations, so that collection must not be
            // null. Every configuration row is converted, not only the one for a particular
            // server.
            return new CloudTeamInfo()
            {
                Id = cloudTeam.ID,
                ExternalId = cloudTeam.ExternalID,
                Name = cloudTeam.Name,
                ExternalName = cloudTeam.ExternalName,
                Description = cloudTeam.Description,
                ApiKeyId = cloudTeam.APIKeyID,
                ApiKeyExpires = cloudTeam.APIKeyExpires,
                Enabled = cloudTeam.Enabled,
                Deleted = cloudTeam.Deleted == true,
                OwnerId = cloudTeam.OwnerID,
                OwnerExternalId = cloudTeam.OwnerExternalID,
                Configurations = cloudTeam.CloudTeamConfigurations.Select(c => c.ToCloudTeamConfigInfo()).ToList()
            };
        }

        /// <summary>
        /// Translate to CloudTeamConfigInfo
        /// </summary>
        public static CloudTeamConfigInfo ToCloudTeamConfigInfo(this DatabaseCloudTeamConfig cfg)
        {
            // TeamId and ServerId are copied unchanged, and the stored integer status is parsed
            // with the enum's default as the second argument.
            return new CloudTeamConfigInfo()
            {
                TeamId = cfg.TeamID,
                ServerId = cfg.ServerID,
                ApiKey = cfg.APIKey,
                LastUpdate = cfg.LastUpdate,
                StatusCode = EnumHelper.ParseToEnum<CloudTeamStatusCodes>(cfg.StatusCode, default(CloudTeamStatusCodes)),
                Options = cfg.Options
            };
        }

        /// <summary>
        /// Translate to Database.CloudTeam
        /// </summary>
        public static DatabaseCloudTeam ToCloudTeam(this CloudTeamInfo cloudTeamInfo)
        {
            // Update sets LastUpdate to the current UTC time. Because a new team has no
            // configuration rows to match, it adds a configuration row for each model
            // configuration.
            DatabaseCloudTeam cloudTeam = new DatabaseCloudTeam();
            cloudTeam.Update(cloudTeamInfo);
            return cloudTeam;
        }

        /// <summary>
        /// Updates EF entity
        /// </summary>
        public static void Update(this DatabaseCloudTeam cloudTeam, CloudTeamInfo cloudTeamInfo)
        {
            // ID is not copied, so an existing row keeps its key and a new row keeps its
            // constructed ID.
            cloudTeam.ExternalID = cloudTeamInfo.ExternalId;
            cloudTeam.Name = cloudTeamInfo.Name;
            cloudTeam.ExternalName = cloudTeamInfo.ExternalName;
            cloudTeam.Description = cloudTeamInfo.Description;
            cloudTeam.APIKeyID = cloudTeamInfo.ApiKeyId;
            cloudTeam.APIKeyExpires = cloudTeamInfo.ApiKeyExpires;
            cloudTeam.Enabled = cloudTeamInfo.Enabled;
            cloudTeam.Deleted = cloudTeamInfo.Deleted;
            cloudTeam.OwnerID = cloudTeamInfo.OwnerId;
            cloudTeam.OwnerExternalID = cloudTeamInfo.OwnerExternalId;
            // LastUpdate records the time of this call; cloudTeamInfo has no LastUpdate value that
            // is used here.
            cloudTeam.LastUpdate = DateTime.UtcNow;
            cloudTeam.Options = cloudTeamInfo.Options;

            // A null Configurations list leaves the existing configuration rows as they are.
            // Configuration rows with no matching model entry are never removed either.
            if (cloudTeamInfo.Configurations != null)
            {
                foreach (var cfg in cloudTeamInfo.Configurations)
                {
                    // Rows are matched by ServerID alone, so a model configuration for an
                    // already-stored server edits that row instead of adding another.
                    DatabaseCloudTeamConfig dbCfg = cloudTeam.CloudTeamConfigurations.FirstOrDefault(c => c.ServerID == cfg.ServerId);

                    if (dbCfg == null)
                    {
                        dbCfg = new DatabaseCloudTeamConfig();
                        // The empty row is attached to the team's collection first and filled by
                        // the Update call below.
                        cloudTeam.CloudTeamConfigurations.Add(dbCfg);
                    }

                    dbCfg.Update(cfg);
                }
            }
        }

        /// <summary>
        /// Updates EF entity
        /// </summary>
        public static void Update(this DatabaseCloudTeamConfig config, CloudTeamConfigInfo configInfo)
        {
            // Unlike the team Update, LastUpdate is copied from the model rather than stamped with
            // the current time. StatusCode is stored as its integer value, the reverse of the
            // parse in ToCloudTeamConfigInfo.
            config.TeamID = configInfo.TeamId;
            config.ServerID = configInfo.ServerId;
            config.APIKey = configInfo.ApiKey;
            config.StatusCode = (int)configInfo.StatusCode;
            config.LastUpdate = configInfo.LastUpdate;
            config.Options = configInfo.Options;
        }
    }

}
