using System;

namespace Evtaria.Modules.OperationsModule
{
    /// <summary>
    /// Error options
    /// </summary>
    [Flags]
    public enum ExceptionOptions
    {
        /// <summary>
        /// No options
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Log exception
        /// </summary>
        LogExceptions = 0x01,
        /// <summary>
        /// Sends exception to kernel
        /// </summary>
        SendErrorInfosToKernel = 0x02,
    }
}
