/*
 * Maps cloud user rows to and from CloudUserInfo, and turns a CloudUserInfo into a generic
 * Models.Entity lookup object. ToCloudUser builds a new row through Update. Update copies the
 * external id, name, email and options, and stamps LastUpdate with the current UTC time instead of
 * the model's value.
 */
using System;
using DatabaseCloudUser=Evtaria.DataAccess.EA.Database.CloudUser;
using Evtaria.Models;
using Evtaria.Models.CloudTeams;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.DataAccess.EA.CloudTeams
{
    /// <summary>
    /// Extension methods for basic data manger operation
    /// </summary>
    public static class CloudUsersExtensions
    {
        /// <summary>
        /// Translate to CloudUserInfo
        /// </summary>
        public static CloudUserInfo ToCloudUserInfo(this DatabaseCloudUser cloudUser)
        {
            return new CloudUserInfo()
            {
                Id = cloudUser.ID,
                ExternalId = cloudUser.ExternalID,
                Name = cloudUser.Name,
                Email = cloudUser.Email,
                LastUpdate = cloudUser.LastUpdate,
                Options = cloudUser.Options
            };
        }

        /// <summary>
        /// Translate to Database.CloudUser
        /// </summary>
        public static DatabaseCloudUser ToCloudUser(this CloudUserInfo cloudUserInfo)
        {
            DatabaseCloudUser cloudUser = new DatabaseCloudUser();
            // ID is never set, so the new row keeps its constructed ID until the database assigns
            // one.
            cloudUser.Update(cloudUserInfo);
            return cloudUser;
        }

        /// <summary>
        /// Updates EF entity
        /// </summary>
        public static void Update(this DatabaseCloudUser cloudUser, CloudUserInfo cloudUserInfo)
        {
            // ID is not copied, so the existing row keeps its key; SynchronizeCloudTeamUsers and
            // UpdateCloudUser rely on this when editing stored users.
            cloudUser.ExternalID = cloudUserInfo.ExternalId;
            cloudUser.Name = cloudUserInfo.Name;
            cloudUser.Email = cloudUserInfo.Email;
            cloudUser.LastUpdate = DateTime.UtcNow;
            cloudUser.Options = cloudUserInfo.Options;
        }

        /// <summary>
        /// To simple lookup entity object
        /// </summary>
        public static Models.Entity ToEntity(this Models.CloudTeams.CloudUserInfo cloudUserInfo)
        {
            // Name fills both Name and DisplayName, ExternalId becomes ReferenceID, and the type
            // is always EntityTypes.CloudUser.
            return new Models.Entity()
            {
                ID = cloudUserInfo.Id,
                Name = cloudUserInfo.Name,
                DisplayName = cloudUserInfo.Name,
                ReferenceID = cloudUserInfo.ExternalId,
                Type = EntityTypes.CloudUser
            };
        }

    }

}
