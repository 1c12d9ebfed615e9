using System;

namespace Evtaria.Modules
{
    /// <summary>
    /// MainModuleFlags configure certain aspects of the MainModule class
    /// defining the internal workings.
    /// </summary>
    [Flags]
    public enum MainModuleFlags
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// Keeps the sub services running after a configuration rebuild message was handled.
        /// This may occur when a client application saved a new configuration. In this case the
        /// configuration would be rebuild and the new configuration sent as CMD_REBUILDCONFIGURATION
        /// message. This message would be handled by the MainModule class, which usually shuts down its
        /// sub services in order to reinitialize them. By using this flag the MainModule would keep the sub
        /// services running and update the sub servicesstatus instance with the received information.
        /// </summary>
        KeepSubServicesRunningOnConfigFromOtherServer = 1
    }
}
