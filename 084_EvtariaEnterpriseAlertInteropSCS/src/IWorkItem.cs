using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework
{
    /// <summary>
    /// Minimal work item contract used inside this assembly; only the Id is required.
    /// </summary>
    public interface IWorkItem
    {
        Guid Id { get; }
    }
}
