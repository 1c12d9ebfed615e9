/*
 * Adapts a CTraceLogger to the PushSharpOld.Core ILogger interface, so messages written through
 * that interface land in the wrapped logger. Its level is read from the wrapped logger on each
 * access, and every write forwards the format string and arguments to the matching formatted log
 * method.
 */
using Evtaria.Common.Logging;
using PushSharpOld.Core;
using System;

namespace Evtaria.Modules.PushNotifications.Services
{
    public class PushBrokerLogger : ILogger
    {
        public CTraceLogger Logger
        {
            get;
            private set;
        }

        public LogLevel LogLevel
        {
            get
            {
                // ERROR and FATAL both map to Error; any level not listed maps to None.
                switch (this.Logger.LoggingLevel)
                {
                    case CTraceLogger.ELoggingLevel.DEBUG: return PushSharpOld.Core.LogLevel.Debug;
                    case CTraceLogger.ELoggingLevel.INFO: return PushSharpOld.Core.LogLevel.Info;
                    case CTraceLogger.ELoggingLevel.WARN: return PushSharpOld.Core.LogLevel.Warning;
                    case CTraceLogger.ELoggingLevel.ERROR:
                    case CTraceLogger.ELoggingLevel.FATAL: return PushSharpOld.Core.LogLevel.Error;
                    default: return PushSharpOld.Core.LogLevel.None;
                }
            }
        }

        public PushBrokerLogger(CTraceLogger logger)
        {
            // Rejecting null here lets LogLevel and the write methods use Logger without checks.
            if (logger == null)
                throw new ArgumentNullException("logger", "Logger required.");

            this.Logger = logger;
        }

        public void Debug(string format, params object[] objs)
        {
            Logger.LogDebugFormat(format, objs);
        }

        public void Error(string format, params object[] objs)
        {
            Logger.LogErrorFormat(format, objs);
        }

        public void Info(string format, params object[] objs)
        {
            Logger.LogInfoFormat(format, objs);
        }
        public void Warning(string format, params object[] objs)
        {
            Logger.LogWarnFormat(format, objs);
        }
    }
}
