using System;
using System.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Maintenance;
using Evtaria.Models.AccessControl;
using Evtaria.Models.MaintenanceWindows;
using Evtaria.Models.Profiles;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Xunit;

namespace BackEnd.Tests.DataAccess
{
    /// <summary>
    /// Scopes of entities and sites of users, which decide what an administrator of a tenant or
    /// site may see and edit.
    /// </summary>
    public class AccessControlScopeTests
    {
        static AccessControlScopeTests()
        {
            DataAccessDatabase.Connect();
        }

        [Fact]
        public void AScopeIsAddedOncePerEntityScopeAndType()
        {
            int nPolicyId = DataAccessDatabase.NewId();
            int nTeamId = DataAccessDatabase.NewId();
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(nPolicyId, ScopeTypes.Team, nTeamId));
                context.SubmitChanges();
                EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(nPolicyId, ScopeTypes.Team, nTeamId));
                EntityScopeDataManager.AddScope<PolicyScope>(context, new EntityScope(nPolicyId, ScopeTypes.Site, nTeamId));
                context.SubmitChanges();
            }
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                Assert.Equal(2, EntityScopeDataManager.GetScopes<PolicyScope>(context, nPolicyId).Count());
                PolicyScope teamScope = EntityScopeDataManager.GetScopes<PolicyScope>(context, nPolicyId, ScopeTypes.Team).Single();
                Assert.Equal(nTeamId, teamScope.ScopeID);
                Assert.Empty(EntityScopeDataManager.GetScopes<PolicyScope>(context, nPolicyId, ScopeTypes.Tenant));
            }
        }

        [Fact]
        public void ASiteAdministratorSeesOnlyRoleMembersOfHisSites()
        {
            int nSiteId = DataAccessDatabase.NewId();
            int nOtherSiteId = DataAccessDatabase.NewId();
            int nRoleId, nAdminId, nSameSiteId, nOtherSiteUserId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var role = new Role { Name = "Operators", Enabled = true, Type = 0 };
                var admin = new MMPROFILE { PROFNAME = "admin" + nSiteId, ADRNAME = "Admin" };
                var sameSite = new MMPROFILE { PROFNAME = "same" + nSiteId, ADRNAME = "A same site" };
                var otherSite = new MMPROFILE { PROFNAME = "other" + nSiteId, ADRNAME = "B other site" };
                context.Roles.InsertOnSubmit(role);
                context.MMPROFILEs.InsertAllOnSubmit(new[] { admin, sameSite, otherSite });
                context.SubmitChanges();
                nRoleId = role.ID; nAdminId = admin.ID; nSameSiteId = sameSite.ID; nOtherSiteUserId = otherSite.ID;

                EntityScopeDataManager.AddScope<ProfileScope>(context, new EntityScope(nAdminId, ScopeTypes.Site, nSiteId));
                EntityScopeDataManager.AddScope<ProfileScope>(context, new EntityScope(nSameSiteId, ScopeTypes.Site, nSiteId));
                EntityScopeDataManager.AddScope<ProfileScope>(context, new EntityScope(nOtherSiteUserId, ScopeTypes.Site, nOtherSiteId));
                context.SubmitChanges();
                // A membership set by the directory synchronization is marked as such.
                RoleDataManager.SetRolesForUser(context, nSameSiteId, true, nRoleId);
                RoleDataManager.SetRolesForUser(context, nOtherSiteUserId, nRoleId);
            }

            Assert.Equal(new[] { nSameSiteId }, RoleDataManager.GetRoleMembersTenant(nRoleId, nAdminId).Select(m => m.Id));
            var members = RoleDataManager.GetRoleMembers(nRoleId);
            Assert.Equal(new[] { nSameSiteId, nOtherSiteUserId }, members.Select(m => m.Id));
            Assert.Equal(new[] { true, false }, members.Select(m => m.IsSynchronized));
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                Assert.Equal(nOtherSiteId, RoleDataManager.GetUserSiteID(context, nOtherSiteUserId));
            }
        }

        [Fact]
        public void AMaintenanceWindowTakesOnlyATagGroupOfThePoliciesInTheUsersScope()
        {
            int nUserId = DataAccessDatabase.NewId(), nColleagueId = DataAccessDatabase.NewId();
            int nOwnTagId, nOtherTagId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var own = new Policy { Name = "Own", Active = true, OwnerID = nUserId };
                var other = new Policy { Name = "Colleague's", Active = true, OwnerID = nColleagueId };
                var ownTag = new Tag { Name = "own" + nUserId };
                var otherTag = new Tag { Name = "other" + nUserId };
                context.Policies.InsertAllOnSubmit(new[] { own, other });
                context.Tags.InsertAllOnSubmit(new[] { ownTag, otherTag });
                context.SubmitChanges();
                nOwnTagId = ownTag.ID; nOtherTagId = otherTag.ID;
                context.PolicyTags.InsertAllOnSubmit(new[] { new PolicyTag { PolicyID = own.ID, TagID = nOwnTagId }, new PolicyTag { PolicyID = other.ID, TagID = nOtherTagId } });
                context.SubmitChanges();
            }

            Func<int, int> windowsAfterCreatingWith = nTagId =>
            {
                MaintenanceWindowDataManager.CreateMaintenanceWindow(nUserId, ScopeTypes.Owner, true, DateTime.UtcNow, DateTime.UtcNow.AddHours(1), MaintenanceWindowItemType.Tag, nTagId);
                using (MMEADataContext context = BaseDataManager.GetDataContext())
                    return context.MaintenanceWindows.Count(w => w.ProfileID == nUserId && w.MaintenanceWindowTags.Any(t => t.TagID == nTagId));
            };
            Assert.Equal(0, windowsAfterCreatingWith(nOtherTagId));
            Assert.Equal(1, windowsAfterCreatingWith(nOwnTagId));
        }

        [Fact]
        public void AnInternalSubscriptionUserLeavesOtherSubscriptionUsersTheirRoleScopes()
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
                foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-portal.sql"))
                    context.ExecuteCommand(strStatement);
            var internalUser = new UserInfo { EntityType = EntityTypes.SubscriptionUser };
            internalUser.ActiveDirectory.Guid = "internal";

            Assert.Equal(ScopeTypes.No, RoleDataManager.GetUserPermissions(internalUser, true).Single(p => p.Permission == PermissionTypes.ViewRole).ScopeType);
            Assert.Equal(ScopeTypes.Site, RoleDataManager.GetUserPermissions(new UserInfo { EntityType = EntityTypes.SubscriptionUser }).Single(p => p.Permission == PermissionTypes.ViewRole).ScopeType);
        }

        [Fact]
        public void AnItemSavedForAllItemsOfAWindowOutsideAnySeriesGoesToThatWindowAlone()
        {
            int nUserId = DataAccessDatabase.NewId();
            int nPolicyId;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                var policy = new Policy { Name = "Backup", Active = true, OwnerID = nUserId };
                context.Policies.InsertOnSubmit(policy);
                context.MaintenanceWindows.InsertAllOnSubmit(new[] { DateTime.UtcNow, DateTime.UtcNow.AddDays(1) }.Select(dt => new MaintenanceWindow { Start = dt, End = dt.AddHours(1), ProfileID = nUserId, Enabled = true, Options = 0 }));
                context.SubmitChanges();
                nPolicyId = policy.ID;
            }
            int[] windowIds;
            using (MMEADataContext context = BaseDataManager.GetDataContext())
                windowIds = context.MaintenanceWindows.Where(w => w.ProfileID == nUserId).Select(w => w.ID).OrderBy(n => n).ToArray();

            MaintenanceWindowDataManager.AddItemToMaintenanceWindow(windowIds[0], MaintenanceWindowItemType.Policy, nPolicyId, true);
            using (MMEADataContext context = BaseDataManager.GetDataContext())
                Assert.Equal(new[] { windowIds[0] }, context.MaintenanceWindowPolicies.Where(p => p.PolicyID == nPolicyId).Select(p => p.MaintenanceWindowID));
        }
    }
}
