/*
 * Gives the module layer its own MessagingProcessorMultiConnection type without adding behaviour;
 * each constructor only forwards to the matching base constructor.
 */
using Evtaria.MessageQueuing.MSMQ2;

namespace Evtaria.Modules.Communication
{
    /// <summary>
    /// Base class for module messaging processor.
    /// </summary>
    class ModuleMessagingProcessorMultiConnection : MessagingProcessorMultiConnection
    {
        public ModuleMessagingProcessorMultiConnection()
            : base()
        {
        }

        /// <summary>
        /// Hands the given processor straight to the base constructor.
        /// </summary>
        public ModuleMessagingProcessorMultiConnection(IMessagingProcessor processor)
            : base(processor)
        {
        }
    }
}
