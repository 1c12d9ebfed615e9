using System;

namespace Evtaria.Modules
{
    /// <summary>
    /// ExceptionFlags define, what parts will be used when creating an exception notification.
    /// </summary>
    [Flags]
    public enum ExceptionFlags
    {
        /// <summary>
        /// Flags can be combined, so 3 both writes an event log entry and sends an info message.
        /// </summary>
        None = 0,
        WriteEventLogEntry = 1,
        SendInfoMessage = 2
    }
}
