/*
 * Declares kernel options as bit flags, so callers can combine several with bitwise OR.
 */
#region using Directives

using System;

#endregion

namespace Evtaria.Common.Definitions
{
    [Flags]
    public enum KernelOptions
    {
        /// <summary>
        /// Zero is the value when no flag is set.
        /// </summary>
        IgnorePriorityOrKeepConnections = 0,
        DropConnections = 1,
        Priority = 2,
        UnmanagedMode = 4,
        ActiveActive = 8,
    }
}
