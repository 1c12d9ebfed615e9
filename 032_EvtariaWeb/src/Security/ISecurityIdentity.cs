/*
 * Gives the permissions for a named web item, plus a default permission set.
 */
using System.Security.Principal;

namespace Evtaria.Web.Security
{
    public interface ISecurityIdentity
    {
        ISecurityPermission DefaultItemPermissions { get; }
        ISecurityPermission GetPermissionsForWebItem(string strWebItemName);
    }
}
