/*
 * Reads and writes cloud users through a LINQ to SQL context from GetDataContext, with each method
 * opening and disposing its own context. Reads map rows to CloudUserInfo through ToCloudUserInfo.
 * The sync method upserts a batch of users keyed by external id and writes their database ids back
 * into the passed models; when given a team id, it also removes that team's memberships for users
 * no longer listed. Update and delete look a user up by internal id and return false when none
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Transactions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models;
using Evtaria.Models.CloudTeams;

namespace Evtaria.DataAccess.EA.CloudTeams
{
    /// <summary>
    /// Cloud Users Data Manager.
    /// </summary>
    public class CloudUsersDataManager : BaseDataManager
    {
        /// <summary>
        /// Gets cloud users.
        /// </summary>
        public static List<CloudUserInfo> GetCloudUsers()
        {
            using (var ctx = GetDataContext())
                return ctx.CloudUsers.Select(c => c.ToCloudUserInfo()).ToList();
        }

        /// <summary>
        /// Gets cloud users.
        /// </summary>
        public static List<CloudUserInfo> GetCloudUsers(int teamId)
        {
            // Follows the team's CloudTeamUsers membership rows to their CloudUser; a team with no
            // members yields an empty list.
            using (var ctx = GetDataContext())
                return ctx.CloudTeamUsers.Where(tu => tu.TeamID == teamId).Select(tu => tu.CloudUser.ToCloudUserInfo()).ToList();
        }

        /// <summary>
        /// Gets the cloud user.
        /// </summary>
        /// <param name="id">User internal Id.</param>
        public static CloudUserInfo GetCloudUser(int id)
        {
            // Returns null when no user has this id.
            using (var ctx = GetDataContext())
                return ctx.CloudUsers.Where(c => c.ID == id).Select(c => c.ToCloudUserInfo()).FirstOrDefault();
        }

        /// <summary>
        /// Gets the cloud user.
        /// </summary>
        /// <param name="extId">User external Id.</param>
        public static CloudUserInfo GetCloudUser(string extId)
        {
            // Returns null when no user has this external id; if several match, only the first is
            // returned.
            using (var ctx = GetDataContext())
                return ctx.CloudUsers.Where(c => c.ExternalID == extId).Select(c => c.ToCloudUserInfo()).FirstOrDefault();
        }

        /// <summary>
        /// Synchronizes users.
        /// </summary>
        /// <param name="teamId">The cloud team identifier.</param>
        /// <param name="cloudUserInfos">The cloud user informations.</param>
        public static void SynchronizeCloudTeamUsers(int? teamId, List<CloudUserInfo> cloudUserInfos)
        {
            // A null list throws. An empty list still runs and, with a teamId, removes every
            // membership of that team, since no user id is left to keep.
            if (cloudUserInfos == null)
                throw new ArgumentNullException(nameof(cloudUserInfos));

            using (var ctx = GetDataContext())
            {
                // All users are loaded once and matched in memory by ExternalID, instead of
                // querying once per incoming user.
                List<CloudUser> dbUsers = ctx.CloudUsers.Select(c => c).ToList();
                var insertedUsers = new List<CloudUser>();

                foreach (var cloudUserInfo in cloudUserInfos)
                {
                    CloudUser dbUser = dbUsers.FirstOrDefault(t => t.ExternalID == cloudUserInfo.ExternalId);
                    if (dbUser != null)
                    {
                        // An existing user is updated in place and its ID copied onto the model
                        // right away. New users get their IDs only after SubmitChanges.
                        dbUser.Update(cloudUserInfo);
                        cloudUserInfo.Id = dbUser.ID;
                    }
                    else
                    {
                        dbUser = cloudUserInfo.ToCloudUser();
                        ctx.CloudUsers.InsertOnSubmit(dbUser);
                        insertedUsers.Add(dbUser);
                    }
                }

                // One SubmitChanges writes all updates and inserts together. The loop below then
                // reads each inserted row's ID back into the model with the same external id.
                ctx.SubmitChanges();

                foreach (var insertedUser in insertedUsers)
                {
                    CloudUserInfo cloudUserInfo = cloudUserInfos.FirstOrDefault(t => t.ExternalId == insertedUser.ExternalID);
                    if (cloudUserInfo != null)
                        cloudUserInfo.Id = insertedUser.ID;
                }

                // Membership cleanup runs only with a teamId and never adds memberships. Example:
                // a team with members 4, 5 and 6 and a list resolving to ids 4 and 6 loses its
                // membership for 5, while user 5's row itself stays.
                if (teamId != null)
                {
                    var userIds = cloudUserInfos.Select(u => u.Id).ToList();
                    List<CloudTeamUser> removedTeamUsers = ctx.CloudTeamUsers.Where(c => c.TeamID == teamId && !userIds.Contains(c.UserID)).ToList();

                    // The second SubmitChanges is skipped when no membership needs removing.
                    if (removedTeamUsers.Any())
                    {
                        ctx.CloudTeamUsers.DeleteAllOnSubmit(removedTeamUsers);
                        ctx.SubmitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the cloud user.
        /// </summary>
        /// <param name="cloudUserInfo">The cloud user informations.</param>
        public static bool UpdateCloudUser(CloudUserInfo cloudUserInfo)
        {
            using (var ctx = GetDataContext())
            {
                // Returns false without writing anything when no user has this id. Update also
                // stamps LastUpdate with the current UTC time.
                CloudUser dbUser = ctx.CloudUsers.Where(c => c.ID == cloudUserInfo.Id).FirstOrDefault();

                if (dbUser == null)
                    return false;

                dbUser.Update(cloudUserInfo);
                ctx.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        /// Deletes the cloud user.
        /// </summary>
        /// <param name="userId">The user internal Id.</param>
        public static bool DeleteCloudUser(int userId)
        {
            using (var ctx = GetDataContext())
            {
                // Only the CloudUser row is deleted here; CloudTeamUsers rows are not touched by
                // this method.
                CloudUser dbUser = ctx.CloudUsers.Where(c => c.ID == userId).FirstOrDefault();

                if (dbUser == null)
                    return false;

                ctx.CloudUsers.DeleteOnSubmit(dbUser);
                ctx.SubmitChanges();

                return true;
            }
        }
    }
}
