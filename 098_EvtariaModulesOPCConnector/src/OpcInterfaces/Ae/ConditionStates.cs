using System;

namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Ae
{
    /// <summary>
    /// OPC server's condition states.
    /// </summary>
    [Flags]
    public enum ConditionStates
    {
        /// <summary>
        /// Flags combine. For example, Active | Acknowledged = 0x5. Undefined has no bits set.
        /// </summary>
        Undefined = 0x00000000,
        Active = 0x00000001,
        Enabled = 0x00000002,
        Acknowledged = 0x00000004,
    }
}
