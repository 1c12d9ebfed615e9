/*
 * Answers permission questions for a user. Granted permissions come from
 * RoleDataManager.GetUserPermissions and are matched against PermissionRequirement entries by type
 * and by overlap of scope bits. HasEditUserPermissions first resolves the user's EditUserProfiles
 * scope. It then decides on that scope alone where it can and otherwise asks UserDataManager
 * whether the target profile is within the user's scope.
 */
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;
using dda = Evtaria.DataAccess.EA;

namespace Evtaria.WebService.EAClientAPI.Security
{
    public static class RoleManager
    {
        public static bool HasEditUserPermissions(UserInfo info, int profileID)
        {
            if (info.IsSubscriptionUser)
                return false;
            var scope = GetPermissionScope(info, PermissionTypes.EditUserProfiles);
            return HasEditUserPermissions(info.Id, scope, profileID);
        }

        /// <summary>
        /// Checks run in order. For example, with scope Team, user 5 editing profile 5 gets true.
        /// The same user editing profile 7 is decided by IsUserAvailableFor(7, 5, Team). With scope
        /// Own, editing profile 7 returns false.
        /// </summary>
        public static bool HasEditUserPermissions(int userId, ScopeTypes? scope, int profileID)
        {
            // Users with no permissions should not have edit permissions
            if (!scope.HasValue || scope.Value == ScopeTypes.Disabled || scope.Value == ScopeTypes.Unknown)
                return false;

            // This is an equality test, so a scope that combines Global with other bits skips this
            // shortcut and goes on to the later checks.
            if (scope.Value == ScopeTypes.Global)
                return true;

            if (userId == profileID && ((int)scope.Value & (int)(ScopeTypes.Own | ScopeTypes.Team | ScopeTypes.Subservice)) > 0)
                return true;

            if (scope.Value == ScopeTypes.Own)
                return false;

            return dda.Profiles.UserDataManager.IsUserAvailableFor(profileID, userId, scope.Value);
        }

        public static bool HasEditOwnProfilePermissions(UserInfo info)
        {
            if (info == null || info.IsSubscriptionUser) 
                return false;

            // One entry accepts any of the four scopes, so a single EditUserProfiles grant at any
            // of them is enough.
            var requirements = new[] { new PermissionRequirement() { Type = PermissionTypes.EditUserProfiles, Scope = ScopeTypes.Own | ScopeTypes.Team | ScopeTypes.Subservice | ScopeTypes.Global } };
            return ValidatePermissions(info, requirements);
        }

        public static ScopeTypes? GetPermissionScope(UserInfo userInfo, PermissionTypes permissionType, bool bForceRefresh = false)
        {
            if (userInfo == null)
                return null;

            // If several grants share the type, only the first is used, and its scope decides.
            var permission = dda.AccessControl.RoleDataManager.GetUserPermissions(userInfo, bForceRefresh).FirstOrDefault(p => p.Permission == permissionType);

            if (permission == null)
                return null;

            return permission.ScopeType;
        }

        /// <summary>
        /// Null requirements pass before the user is checked. A null user fails. Otherwise every
        /// requirement must be met.
        /// </summary>
        public static bool ValidatePermissions(UserInfo userInfo, params PermissionRequirement[] permissionRequirements)
        {
            if (permissionRequirements == null)
                return true;

            if (userInfo == null)
                return false;

            return ValidatePermissions(dda.AccessControl.RoleDataManager.GetUserPermissions(userInfo, false), permissionRequirements, RequirementOperation.And);
        }

        /// <summary>
        /// A null granted list fails even when the requirements are null. With an empty requirement
        /// list, And returns true and Or returns false. An operation other than And or Or returns
        /// false.
        /// </summary>
        public static bool ValidatePermissions(IEnumerable<PermissionInfo> grantedPermissions, IEnumerable<PermissionRequirement> permissionRequirements, RequirementOperation operation)
        {
            if (grantedPermissions == null)
                return false;

            if (permissionRequirements == null)
                return true;

            if (operation == RequirementOperation.And)
            {
                foreach (var requirement in permissionRequirements)
                {
                    if (!grantedPermissions.Any(p => p.Permission == requirement.Type && (p.ScopeType & requirement.Scope) != 0))
                        return false;
                }
                return true;
            }
            else if (operation == RequirementOperation.Or)
            {
                foreach (var requirement in permissionRequirements)
                {
                    if (grantedPermissions.Any(p => p.Permission == requirement.Type && (p.ScopeType & requirement.Scope) != 0))
                        return true;
                }
                return false;
            }
            return false;
        }
    }
}
