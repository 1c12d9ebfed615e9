using System.Diagnostics;
using System.Text;
using Evtaria.Common.Logging;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Trace listener that writes to a <c>Evtaria.Common.Logging.CTraceLogger</c>
    /// </summary>
    public class WebLoggerTraceListener : TraceListener
    {
        /// <summary>
        /// Service EventLog Name
        /// </summary>
        public const string EVENT_LOG_SOURCE = "message master";

        /// <summary>
        /// Service EventLog Category
        /// </summary>
        public const string EVENT_LOG_CATEGORY = "Web portal";

        /// <summary>
        /// Evtaria CTraceLogger logger instance
        /// </summary>
        private CTraceLogger m_Logger;
        public CTraceLogger Logger
        {
            set { m_Logger = value; }
            get { return m_Logger; }
        }

        private StringBuilder m_sbBuffer = new StringBuilder();

        public WebLoggerTraceListener(CTraceLogger logger)
        {
            m_Logger = logger;
        }

        /// <summary>
        /// Adds something to the trace log without adding a related application message.
        /// The message will be added to a stringbuilder.
        /// WriteLine is called with this string to log the whole line to the log.
        /// </summary>
        public override void Write(string strMessage)
        {
            // Frame 2 is assumed to be the caller of Debug.Write. If that caller belongs to
            // CTraceLogger, the text is written straight through, so log output routed through
            // Debug is not buffered a second time.
            StackTrace trace = new StackTrace();
            StackFrame frame = trace.GetFrame(2);
            if (frame.GetMethod().DeclaringType == typeof(CTraceLogger))
            {
                // called from LogXXX-method
                m_Logger.WriteToLog(strMessage);
                return;
            }

            // just read all texts to the buffer and call WriteLine at end
            m_sbBuffer.Append(strMessage);
        }

        /// <summary>
        /// Takes a completed string and puts it into the trace log.
        /// Leading and trailing line breaks are trimmed from the message.
        /// </summary>
        public override void WriteLine(string message)
        {
            // The buffered Write fragments are emitted together with this line as one Debug entry,
            // and the buffer is then reset. The buffer is not locked, so concurrent tracing can
            // interleave fragments.
            message = message.Trim(new char[] { '\r', '\n' });
            m_sbBuffer.Append(message);

            string strCallerClassName = "";
            string strCallerMethodName = "";
            // Depth 3 is meant to skip the listener and the Debug plumbing so that the original
            // caller's class and method are reported.
            m_Logger.GetCallerClassAndMethod(3, ref strCallerClassName, ref strCallerMethodName);

            // must call Log-method for log rotation...
            m_Logger.Log(CTraceLogger.ELoggingLevel.DEBUG, strCallerClassName, strCallerMethodName, "", m_sbBuffer.ToString());

            m_sbBuffer = new StringBuilder();
        }

        private void LogText(string strText)
        {
            lock (this)
            {
                m_Logger.LogDebug(strText);

            }
        }
    }
}
