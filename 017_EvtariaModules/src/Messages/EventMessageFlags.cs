using System;

namespace Evtaria.Modules.Messages
{
    /// <summary>
    /// The EventMessageFlags enum collects flags which can be used for EventMessages.
    /// </summary>
    [Flags]
    public enum EventMessageFlags
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// Prevents that parameters are registered - any save 
        /// parameter-operation on the message will have no effect
        /// meaning the parameters are not persistent.
        /// </summary>
        DontRegisterParameters = 1,

        /// <summary>
        /// The event only carries data (a reset or a heartbeat) and raises no alert of its own.
        /// </summary>
        DataOnly = 2
    }
}
