/*
 * Hands out one shared file logger for the web application. It writes to Logs/Proxy.Log under the
 * application root, with the level taken from the LoggingLevel setting. When there is no current
 * HttpContext, the Logs folder is missing, or setup throws, each call gets a fresh logger with
 * logging off. Nothing is stored in those cases, so a later call tries again.
 */
#region Using - Namespaces

using System;
using System.Configuration;
using System.IO;
using System.Web;

using Evtaria.Common.Logging;

#endregion

namespace Evtaria.WebService.Proxy
{
    public static class LogManager
    {
        private static CTraceLogger m_logger = null;

        private static CTraceLogger DefaultLogger
        {
            // A new disabled instance on every access, never stored in m_logger.
            get { return new CTraceLogger() { EnableLogging = false, LoggingLevel = CTraceLogger.ELoggingLevel.OFF, EnableTrace = false }; }
        }

        public static CTraceLogger Logger
        {
            get
            {
                // do not throw an exception if the web app currently does not have a running session, e.g. when a service is called
                if ((HttpContext.Current == null) || (HttpContext.Current.Server == null))
                {
                    return DefaultLogger;
                }

                //if we already created the logger, use it.
                if (m_logger == null)
                {
                    try
                    {
                        // MapPath needs a request context, which the check above ensures. The Logs
                        // folder is never created here.
                        string path = HttpContext.Current.Server.MapPath("~") + "/Logs/Proxy.Log";
                        if (!Directory.Exists(Path.GetDirectoryName(path)))
                        {
                            return DefaultLogger;
                        }
                        int loggingLevel = 0;
                        // The number is cast straight to ELoggingLevel. A missing or non-numeric
                        // setting instead stores a disabled logger, which then stays for the life
                        // of the process.
                        if (int.TryParse(ConfigurationManager.AppSettings["LoggingLevel"], out loggingLevel))
                        {
                            m_logger = new CTraceLogger(path, true);
                            m_logger.EnableLogging = true;
                            m_logger.EnableTrace = false;
                            m_logger.EnableLogFileRotation = true;
                            m_logger.EnableTypeAndMethodNameLogging = true;
                            m_logger.LoggingLevel = (CTraceLogger.ELoggingLevel)loggingLevel;
                        }
                        else
                        {
                            m_logger = new CTraceLogger();
                            m_logger.EnableLogging = false;
                            m_logger.LoggingLevel = CTraceLogger.ELoggingLevel.OFF;
                            m_logger.EnableTrace = false;
                        }
                    }
                    catch (Exception)
                    {
                        return DefaultLogger;
                    }
                }

                return m_logger;
            }
        }
    }
}
