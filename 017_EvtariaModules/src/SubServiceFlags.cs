using System;

namespace Evtaria.Modules
{
    /// <summary>
    /// SubServiceFlags allow to configure certain aspects of the underling
    /// SubModule implementations.
    /// </summary>
    [Flags]
    public enum SubServiceFlags
    {
        /// <summary>
        /// No flags set means the sub service creates its own logger and updates its log file path
        /// on startup.
        /// </summary>
        None = 0,

        /// <summary>
        /// Specifies that the module should use the MainModule logger instead
        /// of creating an own dedicated logger instance.
        /// </summary>
        UseMainModuleLogger = 1, 

        /// By default sub services would update the log file path while 
        /// reading the configuration. In the case that the mainmodule received
        /// a configuration rebuild message, this flag prevents that the logfile
        /// path would be updated. 
        /// If this flag has not been set the log file would be automatically
        /// updated while startup. If this flag is set the log file may be updated
        /// asynchronously when the module would be restarted (due to <see cref="MainModuleFlags.KeepSubServicesRunningOnConfigFromOtherServer"/>).
        DontUpdateLogFilePath = 2, 

        /// <summary>
        /// The sub service has properties of its own.
        /// </summary>
        HasProperties = 4,

        /// <summary>
        /// The sub service stands as one instance at least, configured or not (a predefined
        /// service).
        /// </summary>
        AT_LEAST_ONE_INSTANCE = 8,
    }
}
