using System;

namespace Evtaria.Models.Tenants
{
    /// <summary>
    /// ManualSet is set on top of Synchronized, giving 3 when both apply.
    /// </summary>
    [Flags]
    public enum TenantEntityOptions
    {
        None = 0,
        Synchronized = 1,
        ManualSet = 2, // additionally to the sync option, the value can be overwrritten during a synchronization
    }

    [Flags]
    public enum TenantOptions
    {
        None = 0,
    }

    public enum TenantTypes
    {
        Custom,
        BuildInDefault,
        Exclusive,
    }
}
