using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA.ActiveDirectory
{
    public partial class ActiveDirectoryDataManager
    {
        /// <summary>
        /// Whether a profile synchronized from the directory holds the administrator role, so
        /// that signing in with directory accounts alone still lets an administrator in.
        /// </summary>
        public static bool HasSynchedAdmins()
        {
            return ExecuteNonTableLocking(context =>
            {
                var adminRoleIds = context.Roles.Where(r => r.Type == (int)RoleTypes.Administrator).Select(r => r.ID);
                var adminProfileIds = context.ProfileRoles.Where(pr => adminRoleIds.Contains(pr.RoleID)).Select(pr => pr.ProfileID);
                return GetSyncedUsersQuery(context).Any(p => adminProfileIds.Contains(p.ID));
            }, 180);
        }
    }
}
