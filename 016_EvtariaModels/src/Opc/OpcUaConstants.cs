/*
 * Option bits for nodes and for their synchronization settings.
 */
using System;

namespace Evtaria.Models.Opc
{
    [Flags]
    public enum OpcUaNodeOptions
    {
        None            = 0,
        /// <summary>
        /// IsExternalEventId is bit 1 here, but IsExternalEventID is bit 64 in the synch options,
        /// so values cannot be cast between the two enums.
        /// </summary>
        IsExternalEventId = 1,
    }

    /// <summary>
    /// Each member is one bit, from 1 to 64, and All = 127 is their sum. A new bit is not part of
    /// All unless it is also added there.
    /// </summary>
    [Flags]
    public enum OpcUaNodeSynchOptions
    {
        None = 0,                               // TempOpcUaNodeSynchOptions.None              /*          0 */
        AutoCreated = 1,                        // TempOpcUaNodeSynchOptions.AutoCreated       /* 00 0000 1 */
        Deadband = 1 << 1,                      // TempOpcUaNodeSynchOptions.Deadband          /* 00 0001 0 */
        GenerateEvents = 1 << 2,                // TempOpcUaNodeSynchOptions.GenerateEvents    /* 00 0010 0 */
        Conditions = 1 << 3,                    // TempOpcUaNodeSynchOptions.Conditions        /* 00 0100 0 */
        EventParameter = 1 << 4,                // TempOpcUaNodeSynchOptions.EventParameter    /* 00 1000 0 */
        EventGroup = 1 << 5,                    // TempOpcUaNodeSynchOptions.EventGroup        /* 01 0000 0 */
        IsExternalEventID = 1 << 6,             // TempOpcUaNodeSynchOptions.IsExternalEventID /* 10 0000 0 */
        All = 1 + 2 + 4 + 8 + 16 + 32 + 64,     // TempOpcUaNodeSynchOptions.All
    }
}
