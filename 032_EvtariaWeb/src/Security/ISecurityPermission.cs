/*
 * Queries a permission set with a Permissions value. Overloads also report the permissions really
 * set and take a bMustHaveAllPermissions switch, and four shortcuts cover read, edit, add and
 * delete.
 */
using Evtaria.Common.Definitions;

namespace Evtaria.Web.Security
{
    public interface ISecurityPermission
    {
        bool IsPermissionSet(Permissions permissionsToCheck);
        bool IsPermissionSet(Permissions permissionsToCheck, out Permissions permissionsReallySet);
        bool IsPermissionSet(Permissions permissionsToCheck, out Permissions permissionsReallySet, bool bMustHaveAllPermissions);

        bool IsReadPermissionGranted();
        bool IsEditPermissionGranted();
        bool IsAddPermissionGranted();
        bool IsDeletePermissionGranted();
    }
}
