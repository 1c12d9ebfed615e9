/*
 * Internal contract that exposes the permission requirements an implementing type needs, as an
 * array.
 */
using Evtaria.Web.UI.Roles;

namespace Evtaria.Web.UI
{
    internal interface IPermissionRequirementsProvider
    {
        PermissionRequirement[] RequiredPermissions { get; }
    }
}
