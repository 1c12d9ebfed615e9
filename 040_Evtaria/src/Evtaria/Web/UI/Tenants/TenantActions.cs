/*
 * Flags for tenant actions. Each is its own bit, so several can be set at once.
 */
using System;

namespace Evtaria.Web.UI.Tenants
{
    [Flags]
    public enum TenantActions
    {
        None = 0,
        New = 1,
        Copy = 1 << 1,
        Delete = 1 << 2,
        SelectDefault = 1 << 3,
    }
}
