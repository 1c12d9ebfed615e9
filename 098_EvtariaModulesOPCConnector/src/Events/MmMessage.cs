/*
 * Abstract base that holds the trace logger derived messages write to.
 */
using Evtaria.Common.Logging;

namespace Evtaria.Modules.OPCConnector.Events {

    public abstract class MmMessage {

        protected CTraceLogger Logger { get; private set; }

        public MmMessage(CTraceLogger logger) {
            this.Logger = logger;
        }
    }
}
