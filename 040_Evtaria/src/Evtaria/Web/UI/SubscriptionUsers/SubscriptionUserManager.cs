/*
 * Removes subscription users for an acting user, either by deleting them outright or, at tenant
 * scope, by taking the acting user's tenants away from each subscription user and deleting only
 * those that would have no tenants left. Unless the scope is System, the candidate IDs are first
 * narrowed to those this user may act on. The returned count covers both deleted and re-tenanted
 * users.
 */
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Web.Security.EnterpriseAlert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Evtaria.Web.UI.SubscriptionUsers
{
    public static class SubscriptionUserManager
    {
        /// <summary>
        /// Returns zero when the input is null or empty, when filtering leaves nothing, or, at
        /// tenant scope, when the acting entity has no tenants. isSubUser decides whether the
        /// acting user's tenants are read as an AD object or as a team.
        /// </summary>
        internal static int UnassignTenantsOrDeleteSubscriptionUsers(int userId, ScopeTypes scope, bool isSubUser, IEnumerable<int> userIds)
        {
            if (userIds == null || !userIds.Any())
            {
                return 0;
            }

            // At System scope every passed ID is kept as given; other scopes ask the data layer
            // for the subset this user may act on, which can be empty.
            if (scope != ScopeTypes.System)
            {
                userIds = SubscriptionUserDataManager.GetSubscriptionUserIdsAvailableFor(userId, scope, isSubUser, userIds);
            }

            if (userIds == null || !userIds.Any())
            {
                return 0;
            }

            // Every scope other than Tenant deletes the whole filtered set and reports its size.
            if (scope != ScopeTypes.Tenant)
            {
                SubscriptionUserDataManager.DeleteSubscriptionUsers(userIds);

                return userIds.Count();
            }

            var tenantIDs = DataAccess.EA.Tenants.TenantDataManager.GetTenantIdsOfEntity(userId, isSubUser ? Common.Definitions.EnterpriseAlert.EntityTypes.ADObject : Common.Definitions.EnterpriseAlert.EntityTypes.Team);
            if (tenantIDs == null || !tenantIDs.Any())
            {
                return 0;
            }

            var assignedTeamTenants = DataAccess.EA.Tenants.TenantDataManager.GetTenantIdsOfEnties(userIds, Common.Definitions.EnterpriseAlert.EntityTypes.ADObject);

            // A subscription user whose tenants all lie within the acting user's tenants would end
            // up with none, so it is deleted instead; an empty tenant list also passes All and is
            // deleted. Example: acting tenants {1,2}, user A has {1} and user B has {1,3}: A is
            // deleted and B keeps {3}.
            var subUserIdsToDelete = assignedTeamTenants.Where(ut => ut.Value.All(t => tenantIDs.Contains(t))).Select(ut => ut.Key);
            var countRemoved = subUserIdsToDelete.Count();

            foreach (var uid in assignedTeamTenants.Keys.Where(uid => !subUserIdsToDelete.Contains(uid)))
            {
                var teamTenants = assignedTeamTenants[uid];
                var remainingTenants = teamTenants.Where(t => !tenantIDs.Contains(t)).ToList();
                // Only users that actually lose a tenant are rewritten, and each one counts only
                // when the save reports success.
                if (teamTenants.Count != remainingTenants.Count && DataAccess.EA.Tenants.TenantDataManager.SetTenantsOfEntity(uid, Common.Definitions.EnterpriseAlert.EntityTypes.ADObject, remainingTenants))
                {
                    countRemoved += 1;
                }
            }

            if (subUserIdsToDelete.Any())
            {
                SubscriptionUserDataManager.DeleteSubscriptionUsers(subUserIdsToDelete);
            }

            return countRemoved;
        }
    }
}
