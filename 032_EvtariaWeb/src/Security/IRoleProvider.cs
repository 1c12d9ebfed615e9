using Evtaria.Common.Definitions;
using Evtaria.Web.UI;

namespace Evtaria.Web.Security
{
    /// <summary>
    /// Role provider can determinate if certain roles are system roles (like 'Administrator' where it can not be deleted or renamed)
    /// </summary>
    public interface IRoleProvider
    {
        /// <summary>
        /// Converts between role names, ids and system roles, and says which shortcuts a system
        /// role gets.
        /// </summary>
        bool IsSystemRole(string strRoleName);
        int GetSystemRoleIDByName(string strRoleName);
        string GetSystemRoleName(int nRoleID);

        ShortCutTypes[] GetShortcutsBySystemRole(int nSystemRoleID);
    }
}
