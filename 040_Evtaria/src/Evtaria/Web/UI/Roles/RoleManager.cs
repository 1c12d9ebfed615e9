using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.DataAccess.EA.Feeds;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.Schedules;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using EntityTypes = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes;

namespace Evtaria.Web.UI.Roles
{
    /// <summary>
    /// The portal's permission checks: a user's granted scope of a permission, loaded through
    /// RoleDataManager, and whether an object lies within it; and the role pages' operations.
    /// </summary>
    public static class RoleManager
    {
        /// <summary>
        /// Every scope that grants something; No and None grant nothing.
        /// </summary>
        public const ScopeTypes ANY_POSITIVE_SCOPE = ScopeTypes.Self | ScopeTypes.Owner | ScopeTypes.Team | ScopeTypes.Site | ScopeTypes.Tenant | ScopeTypes.System | ScopeTypes.Yes | ScopeTypes.Public;

        #region Scopes

        /// <summary>
        /// Null for a null user and for a user who lacks the permission.
        /// </summary>
        public static ScopeTypes? GetPermissionScope(UserInfo userInfo, PermissionTypes permissionType, bool bForceRefresh = false)
        {
            if (userInfo == null)
                return null;

            var permission = GetPermissions(userInfo, bForceRefresh)?.FirstOrDefault(p => p.Permission == permissionType);
            return permission == null ? (ScopeTypes?)null : permission.ScopeType;
        }

        /// <summary>
        /// The granted scope, or defaultScope when the permission is not granted.
        /// </summary>
        public static ScopeTypes GetPermissionScope(UserInfo userInfo, PermissionTypes permissionType, ScopeTypes defaultScope, bool bForceRefresh)
        {
            return GetPermissionScope(userInfo, permissionType, bForceRefresh) ?? defaultScope;
        }

        /// <summary>
        /// The granted scope, None when the permission is not granted.
        /// </summary>
        public static ScopeTypes GetUserScope(UserInfo userInfo, PermissionTypes permissionType)
        {
            return GetPermissionScope(userInfo, permissionType) ?? ScopeTypes.None;
        }

        /// <summary>
        /// The scope granted to the user of the ID, None when it is not granted.
        /// </summary>
        public static ScopeTypes GetUserScope(int nUserId, PermissionTypes permissionType)
        {
            var permission = RoleDataManager.GetUserPermissions(nUserId, false)?.FirstOrDefault(p => p.Permission == permissionType);
            return permission == null ? ScopeTypes.None : permission.ScopeType;
        }

        public static bool HasPositiveScope(ScopeTypes? scope)
        {
            return scope.HasValue && (scope.Value & ANY_POSITIVE_SCOPE) != 0;
        }

        public static bool HasPositiveScope(UserInfo userInfo, PermissionTypes permissionType)
        {
            return HasPositiveScope(GetPermissionScope(userInfo, permissionType));
        }

        /// <summary>
        /// The narrowest of the given scopes (RoleDataManager's order); None when none grants
        /// anything.
        /// </summary>
        public static ScopeTypes GetHighestScope(params ScopeTypes?[] scopes)
        {
            ScopeTypes combined = Combine(scopes);
            return combined == ScopeTypes.None ? ScopeTypes.None : RoleDataManager.GetHighestScope(combined);
        }

        /// <summary>
        /// The widest of the given scopes (RoleDataManager's order); None when none grants
        /// anything.
        /// </summary>
        public static ScopeTypes GetLowestScope(params ScopeTypes?[] scopes)
        {
            ScopeTypes combined = Combine(scopes);
            return combined == ScopeTypes.None ? ScopeTypes.None : RoleDataManager.GetLowestScope(combined);
        }

        private static ScopeTypes Combine(IEnumerable<ScopeTypes?> scopes)
        {
            ScopeTypes combined = ScopeTypes.None;
            foreach (var scope in scopes ?? new ScopeTypes?[0])
            {
                if (HasPositiveScope(scope))
                    combined |= scope.Value & ANY_POSITIVE_SCOPE;
            }
            return combined;
        }

        #endregion

        #region Requirements

        public static List<PermissionInfo> GetPermissions(UserInfo userInfo, bool bForceRefresh = false)
        {
            return RoleDataManager.GetUserPermissions(userInfo, bForceRefresh);
        }

        /// <summary>
        /// Every requirement must be granted; a null list passes, a null user fails.
        /// </summary>
        public static bool ValidatePermissions(UserInfo userInfo, params PermissionRequirement[] permissionRequirements)
        {
            return ValidatePermissions(userInfo, permissionRequirements, RequirementOperation.And);
        }

        public static bool ValidatePermissions(UserInfo userInfo, IEnumerable<PermissionRequirement> permissionRequirements, RequirementOperation operation)
        {
            if (permissionRequirements == null)
                return true;
            if (userInfo == null)
                return false;
            return ValidatePermissions(GetPermissions(userInfo), permissionRequirements, operation);
        }

        /// <summary>
        /// A grant meets a requirement when its scope shares a bit with the required one, or is
        /// System where Tenant is required (the system holds every tenant: the code gives a global
        /// administrator System where it gives others Tenant). An empty list passes under And and
        /// fails under Or.
        /// </summary>
        public static bool ValidatePermissions(IEnumerable<PermissionInfo> grantedPermissions, IEnumerable<PermissionRequirement> permissionRequirements, RequirementOperation operation)
        {
            if (grantedPermissions == null)
                return false;
            if (permissionRequirements == null)
                return true;

            Func<PermissionRequirement, bool> isGranted = r => grantedPermissions.Any(p => p.Permission == r.Type && ((p.ScopeType & r.Scope) != 0 || (p.ScopeType == ScopeTypes.System && (r.Scope & ScopeTypes.Tenant) != 0)));
            return operation == RequirementOperation.Or ? permissionRequirements.Any(isGranted) : permissionRequirements.All(isGranted);
        }

        #endregion

        #region Administrators

        public static bool IsGlobalAdmin(UserInfo userInfo)
        {
            return userInfo != null && RoleDataManager.IsGlobalAdmin(userInfo);
        }

        public static bool IsGlobalAdmin(int nUserId)
        {
            return RoleDataManager.IsGlobalAdmin(nUserId);
        }

        public static bool IsGlobalAdmin(IEnumerable<int> roleIDs)
        {
            return RoleDataManager.IsGlobalAdmin(roleIDs);
        }

        #endregion

        #region Object checks

        /// <summary>
        /// No or negative scope refuses, System passes, any other scope asks the data layer
        /// whether the object lies within it for the user.
        /// </summary>
        private static bool IsWithinScope(UserInfo userInfo, ScopeTypes? scope, Func<ScopeTypes, bool, bool> isAvailable)
        {
            if (userInfo == null || !HasPositiveScope(scope))
                return false;
            bool isGSA = IsGlobalAdmin(userInfo);
            if (isGSA || (scope.Value & ScopeTypes.System) != 0)
                return true;
            return isAvailable(scope.Value, isGSA);
        }

        public static bool HasTeamPermissions(UserInfo userInfo, int nTeamId, ScopeTypes? scope)
        {
            return IsWithinScope(userInfo, scope, (s, isGSA) => ServiceTeamDataManager.IsTeamAvailableFor(userInfo.Id, s, isGSA, nTeamId));
        }

        public static bool HasEditTeamPermissions(UserInfo userInfo, int nTeamId)
        {
            return HasTeamPermissions(userInfo, nTeamId, GetPermissionScope(userInfo, PermissionTypes.EditTeam));
        }

        public static bool HasViewOnCallPermissions(UserInfo userInfo, int nTeamId)
        {
            return HasTeamPermissions(userInfo, nTeamId, GetPermissionScope(userInfo, PermissionTypes.ViewOnCallPlan));
        }

        public static bool HasEditOnCallPermissions(UserInfo userInfo, int nTeamId)
        {
            return HasTeamPermissions(userInfo, nTeamId, GetPermissionScope(userInfo, PermissionTypes.EditOnCallPlan));
        }

        public static bool HasEditOnCallOptionsPermissions(UserInfo userInfo, int nTeamId)
        {
            return HasTeamPermissions(userInfo, nTeamId, GetPermissionScope(userInfo, PermissionTypes.EditOnCallPlanOptions));
        }

        public static bool HasPermissionToAddTeams(UserInfo userInfo)
        {
            return HasPositiveScope(userInfo, PermissionTypes.CreateTeam);
        }

        /// <summary>
        /// The team must lie within the user's scope of team memberships, seen through the
        /// tenants the new member is given (all teams when the member is a global administrator).
        /// </summary>
        public static bool CanAddUserToTeam(UserInfo userInfo, int nTeamId, int[] tenantIds, bool bIsGlobal)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.EditTeamMemberships),
                (s, isGSA) => ServiceTeamDataManager.IsTeamAvailableFor(userInfo.Id, s, isGSA, nTeamId, bIsGlobal ? null : tenantIds, bIsGlobal));
        }

        /// <summary>
        /// Subscription users never edit profiles; one's own profile passes at any positive scope.
        /// </summary>
        public static bool HasEditUserPermissions(UserInfo userInfo, int nProfileID)
        {
            if (userInfo == null || userInfo.IsSubscriptionUser)
                return false;
            ScopeTypes? scope = GetPermissionScope(userInfo, PermissionTypes.EditUser);
            if (HasPositiveScope(scope) && userInfo.Id == nProfileID)
                return true;
            return IsWithinScope(userInfo, scope, (s, isGSA) => UserDataManager.IsUserAvailableFor(nProfileID, userInfo.Id, s));
        }

        public static bool HasEditOwnProfilePermissions(UserInfo userInfo)
        {
            return userInfo != null && !userInfo.IsSubscriptionUser && HasPositiveScope(userInfo, PermissionTypes.EditUser);
        }

        public static bool HasEditOwnSubscriptionProfilePermissions(UserInfo userInfo)
        {
            return userInfo != null && userInfo.IsSubscriptionUser && HasPositiveScope(userInfo, PermissionTypes.EditSubscriptionUser);
        }

        public static bool HasEditSubscriptionUserPermissions(UserInfo userInfo, int nSubscriptionUserId)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.EditSubscriptionUser),
                (s, isGSA) => SubscriptionUserDataManager.IsSubscriptionUserAvailableFor(nSubscriptionUserId, userInfo.Id, s, userInfo.IsSubscriptionUser));
        }

        public static bool HasCreateUserRolePermissions(UserInfo userInfo)
        {
            return HasPositiveScope(userInfo, PermissionTypes.CreateRole);
        }

        public static bool HasCreateSchedulePermissions(UserInfo userInfo)
        {
            return HasPositiveScope(userInfo, PermissionTypes.CreateSchedule);
        }

        public static bool HasEditSchedulePermissions(UserInfo userInfo, int nScheduleId)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.EditSchedule),
                (s, isGSA) => ScheduleDataManager.IsScheduleAvailableFor(nScheduleId, userInfo.Id, s, isGSA));
        }

        public static bool HasEditPolicyPermissions(UserInfo userInfo, int nPolicyId)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.EditPolicy),
                (s, isGSA) => PolicyDataManager.IsPolicyAvailableFor(nPolicyId, userInfo.Id, s, isGSA));
        }

        /// <summary>
        /// Keeps in listPolicyIds only the policies the user may edit; false when the user may
        /// edit no policy at all.
        /// </summary>
        public static bool HasEditPoliciesPermissions(UserInfo userInfo, ref List<int> listPolicyIds)
        {
            if (!HasPositiveScope(userInfo, PermissionTypes.EditPolicy))
                return false;
            listPolicyIds = (listPolicyIds ?? new List<int>()).Where(id => HasEditPolicyPermissions(userInfo, id)).ToList();
            return true;
        }

        public static bool HasEditTriggeredPolicyPermissions(UserInfo userInfo, PolicyTriggerInfo triggeredPolicy)
        {
            return triggeredPolicy != null && HasEditPolicyPermissions(userInfo, triggeredPolicy.PolicyId);
        }

        public static bool HasEditRemoteActionPermissions(UserInfo userInfo, int nRemoteActionId)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.EditRemoteAction),
                (s, isGSA) => ActionDataManager.IsRemoteActionAvailableFor(nRemoteActionId, userInfo.Id, s, isGSA));
        }

        public static bool HasEditCalloutPermissions(UserInfo userInfo, int nCalloutId)
        {
            return HasCalloutPermissions(userInfo, nCalloutId, PermissionTypes.EditCallout);
        }

        public static bool HasChangeCalloutDestinationPermissions(UserInfo userInfo, int nCalloutId)
        {
            return HasCalloutPermissions(userInfo, nCalloutId, PermissionTypes.ChangeCalloutDestination);
        }

        public static bool HasChangeCalloutChannelPermissions(UserInfo userInfo, int nCalloutId)
        {
            return HasCalloutPermissions(userInfo, nCalloutId, PermissionTypes.ChangeCalloutChannel);
        }

        private static bool HasCalloutPermissions(UserInfo userInfo, int nCalloutId, PermissionTypes permissionType)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, permissionType),
                (s, isGSA) => CalloutDataManager.IsCalloutAvailableFor(nCalloutId, userInfo.Id, s, isGSA));
        }

        public static bool HasEditFeedPermissions(UserInfo userInfo, int nFeedId)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.EditFeed),
                (s, isGSA) => FeedDataManager.IsFeedAvailableForEdit(nFeedId, userInfo.Id, s, isGSA));
        }

        public static bool HasSubscribeFeedsPermissions(UserInfo userInfo)
        {
            return HasPositiveScope(userInfo, PermissionTypes.SubscribeFeed);
        }

        /// <summary>
        /// The feed must be one the subscriber may subscribe to, seen through its tenants.
        /// </summary>
        public static bool HasSubscribeToFeedPermissions(UserInfo userInfo, int nFeedId, EntityTypes entityType, int[] tenantIds, bool bIncludeNoneTenantFeeds)
        {
            return IsWithinScope(userInfo, GetPermissionScope(userInfo, PermissionTypes.SubscribeFeed),
                (s, isGSA) => FeedDataManager.IsFeedAvailableForSubscribe(nFeedId, userInfo.Id, s, isGSA, tenantIds, bIncludeNoneTenantFeeds));
        }

        public static bool HasEditSystemSettingsPermissions(UserInfo userInfo)
        {
            return HasPositiveScope(userInfo, PermissionTypes.EditSystemSettings);
        }

        public static bool HasEditCloudTeamsPermission(UserInfo userInfo)
        {
            return HasPositiveScope(userInfo, PermissionTypes.EditCloudTeams);
        }

        /// <summary>
        /// The current user's edit permission on an object of the type; types without an edit
        /// check are refused.
        /// </summary>
        public static bool HasEditEntityPermissions(int nEntityId, EntityTypes entityType)
        {
            UserInfo userInfo = MMIdentity.Current?.UserInfo;
            switch (entityType)
            {
                case EntityTypes.User:
                    return HasEditUserPermissions(userInfo, nEntityId);
                case EntityTypes.Team:
                    return HasEditTeamPermissions(userInfo, nEntityId);
                case EntityTypes.SubscriptionUser:
                    return HasEditSubscriptionUserPermissions(userInfo, nEntityId);
                case EntityTypes.Schedule:
                    return HasEditSchedulePermissions(userInfo, nEntityId);
                case EntityTypes.Feed:
                    return HasEditFeedPermissions(userInfo, nEntityId);
                case EntityTypes.Policy:
                    return HasEditPolicyPermissions(userInfo, nEntityId);
                case EntityTypes.RemoteAction:
                    return HasEditRemoteActionPermissions(userInfo, nEntityId);
                case EntityTypes.Callout:
                    return HasEditCalloutPermissions(userInfo, nEntityId);
                default:
                    return false;
            }
        }

        #endregion

        #region Roles

        /// <summary>
        /// The roles with their page link and the actions the current user may take on them.
        /// </summary>
        public static List<RoleData> GetUserRolesData(bool bForceRefresh = false)
        {
            UserInfo userInfo = MMIdentity.Current?.UserInfo;
            bool bCanCreate = HasCreateUserRolePermissions(userInfo);
            bool bCanEdit = HasPositiveScope(userInfo, PermissionTypes.EditRole);
            var roles = RoleData.CreateFromRole(RoleDataManager.GetRoles(bForceRefresh).Where(r => r.Type != RoleTypes.SubscriptionUser));
            foreach (var role in roles)
            {
                role.Url = "UserRolesDetails.aspx?id=" + role.ID;
                role.AllowedActions = RoleActions.None;
                if (bCanCreate)
                    role.AllowedActions |= RoleActions.New | RoleActions.Copy;
                if (bCanEdit && role.IsCustom)
                    role.AllowedActions |= RoleActions.Delete;
                if (bCanEdit && !role.IsDefaultRole)
                    role.AllowedActions |= RoleActions.SelectDefault;
            }
            return roles;
        }

        /// <summary>
        /// The portal users' roles (no subscription user roles): with bIncludeAdministratorRoles
        /// false the administrator roles are left out, with bAssignableOnly only the roles the
        /// current user may give (an administrator role only by a global administrator).
        /// </summary>
        public static List<RoleBasicInfo> GetRolesBasicInfos(bool bForceRefresh, bool bIncludeAdministratorRoles, bool bAssignableOnly)
        {
            bool bIsGlobalAdmin = IsGlobalAdmin(MMIdentity.Current?.UserInfo);
            return RoleDataManager.GetRoles(bForceRefresh)
                .Where(r => r.Type != RoleTypes.SubscriptionUser)
                .Where(r => r.Type != RoleTypes.Administrator || bIncludeAdministratorRoles || (bAssignableOnly && bIsGlobalAdmin))
                .Select(r => new RoleBasicInfo { ID = r.ID, Name = r.Name, Type = r.Type, Options = r.Options })
                .Cast<RoleBasicInfo>()
                .ToList();
        }

        public static RoleDetailsData GetRoleDetails(int? nRoleId)
        {
            // A new role starts from the blank permission list.
            RoleDetails details = nRoleId.HasValue ? RoleDataManager.GetRoleDetails(nRoleId.Value) : new RoleDetails { Type = RoleTypes.Custom, Enabled = true, Members = new List<UserRoleInfo>(), Permissions = RoleDataManager.GetBlankPermissions() };
            return details == null ? null : RoleDetailsData.CreateFromRoleDetails(details);
        }

        public static RoleDetailsData InsertRoleDetails(RoleDetailsData roleDetails)
        {
            return RoleDetailsData.CreateFromRoleDetails(RoleDataManager.InsertRoleDetails(roleDetails, MMIdentity.Current?.UserInfo?.Id));
        }

        public static RoleDetailsData UpdateRoleDetails(RoleDetailsData roleDetails)
        {
            return RoleDetailsData.CreateFromRoleDetails(RoleDataManager.UpdateRoleDetails(roleDetails));
        }

        public static bool RoleNameExists(string strRoleName, int? nRoleId)
        {
            return RoleDataManager.RoleNameExists(strRoleName, nRoleId);
        }

        public static bool SetDefaultRole(int nRoleId)
        {
            return RoleDataManager.SetDefaultRole(nRoleId);
        }

        public static void CopyRoles(IEnumerable<int> roleIds)
        {
            RoleDataManager.CopyRoles(roleIds.ToList(), Resources.StringTable.RULE_COPY_NAME_PREFIX + " {0}", MMIdentity.Current?.UserInfo?.Id);
        }

        public static bool DeleteRoles(IEnumerable<int> roleIds)
        {
            return RoleDataManager.DeleteRoles(roleIds.ToList());
        }

        public static List<UserRoleInfo> GetRoleMembers(int nRoleId)
        {
            return RoleDataManager.GetRoleMembers(nRoleId);
        }

        public static List<UserBasicInfo> GetRoleNonMembers(int nRoleId, string strSearch)
        {
            return RoleDataManager.GetRoleNonMembers(nRoleId, strSearch, null);
        }

        public static void AddRoleMember(int nRoleId, int nProfileId)
        {
            RoleDataManager.AddRoleMember(nRoleId, nProfileId);
        }

        public static bool RemoveRoleMember(int nRoleId, int nProfileId, int? nNewRoleId)
        {
            return RoleDataManager.RemoveRoleMember(nRoleId, nProfileId, nNewRoleId);
        }

        /// <summary>
        /// Gives each permission its display name from the string table (PERMISSION_ and the
        /// permission's name); a permission without one keeps its enum name.
        /// </summary>
        public static void SetPermissionNames(RoleDetailsData data)
        {
            if (data?.Permissions == null)
                return;
            foreach (var permission in data.Permissions)
                permission.PermissionName = Resources.StringTable.ResourceManager.GetString("PERMISSION_" + permission.Permission);
        }

        /// <summary>
        /// The text that explains the permission at the scope (PERMISSION_name_scope in the string
        /// table), else the permission's name and scope.
        /// </summary>
        public static string GetPermissionText(PermissionTypes permission, ScopeTypes scope)
        {
            return Resources.StringTable.ResourceManager.GetString("PERMISSION_" + permission + "_" + scope) ?? string.Format("{0}: {1}", permission, scope);
        }

        #endregion
    }
}
