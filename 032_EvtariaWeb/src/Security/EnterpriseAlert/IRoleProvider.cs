/*
 * Adds EnterpriseAlert lookups to the base role provider: a SystemRoles value by ID, and the
 * image-capable users in a named role.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Web.UI.EnterpriseAlert;

namespace Evtaria.Web.Security.EnterpriseAlert
{
    public interface IRoleProvider: Evtaria.Web.Security.IRoleProvider
    {
        SystemRoles GetSystemRoleByID(int nID);
        IImageConvertableUser[] GetMMUsersInRole(string strRoleName);
    }
}
