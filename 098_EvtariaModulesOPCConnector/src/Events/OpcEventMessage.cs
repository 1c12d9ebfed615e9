/*
 * Abstract message type that adds nothing to MmMessage beyond passing the logger on.
 */
using Evtaria.Common.Logging;

namespace Evtaria.Modules.OPCConnector.Events {

    public abstract class OpcEventMessage : MmMessage {

        public OpcEventMessage(CTraceLogger logger)
          : base(logger) {
        }
    }
}
