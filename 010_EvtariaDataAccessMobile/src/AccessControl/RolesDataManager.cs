/*
 * Checks whether a user holds a permission in a scope by loading the user, fetching their
 * permission list and testing the scope flags of the first matching entry. A missing user, list or
 * permission gives false.
 */
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.Mobile.AccessControl
{
    public class RolesDataManager : RoleDataManager
    {
        public static bool CheckUserPermission(int userId, PermissionTypes permission, ScopeTypes scope)
        {
            //get user
            UserInfo user = UserDataManager.GetUserInfoById(userId);
            if (user == null)
            {
                return false;
            }

            //get perms
            List<PermissionInfo> perms = GetUserPermissions(user, false);
            if (perms == null)
            {
                return false;
            }
            // Only the first entry for this permission is checked, so scopes on later duplicates
            // are ignored. The result is true if its ScopeType shares any bit with the requested
            // scope, not only when all bits match.
            var perm = perms.FirstOrDefault(p => p.Permission == permission);

            //no perms found
            if (perm == null)
            {
                return false;
            }

            //found perms, check scope
            return (perm.ScopeType & scope) != 0;
        }
    }
}
