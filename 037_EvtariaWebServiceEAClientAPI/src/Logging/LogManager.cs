using Evtaria.Common.Logging;

namespace Evtaria.WebService.EAClientAPI.Logging
{
    /// <summary>
    /// The logger that the client API's static helpers write to. ClientAPIMain sets it to the
    /// module's logger when it starts; until then a logger that writes nothing is used.
    /// </summary>
    public static class LogManager
    {
        private static CTraceLogger m_logger = new CTraceLogger() { EnableLogging = false, LoggingLevel = CTraceLogger.ELoggingLevel.OFF, EnableTrace = false };

        public static CTraceLogger Logger
        {
            get { return m_logger; }
            set { m_logger = value; }
        }
    }
}
