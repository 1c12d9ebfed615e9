/*
 * Abstract base for alarm and event messages; it only passes the logger to the shared
 * event-message base.
 */
using Opc.Ae;
using Evtaria.Modules.OPCConnector.OpcInterfaces.Ae;
using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Modules.OPCConnector.Events
{
    public abstract class AeEventMessage : OpcEventMessage
    {
        public AeEventMessage(CTraceLogger logger) : base(logger) {}
    }
}
