/*
 * Flags for role actions. Each is its own bit, so they combine into one value.
 */
using System;

namespace Evtaria.Web.UI.Roles
{
    [Flags]
    public enum RoleActions
    {
        None = 0,
        New = 1,
        Copy = 1 << 1,
        Delete = 1 << 2,
        SelectDefault = 1 << 3,
    }
}
