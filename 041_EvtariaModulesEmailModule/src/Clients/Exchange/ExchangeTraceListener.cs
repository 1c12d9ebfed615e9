/*
 * Writes each EWS trace message to a timestamped file in a Traces subfolder of the logger's
 * directory, and creates that folder the first time it is needed. A headers trace and the body
 * trace that follows it share one file, with EwsRequestHttpHeaders pairing with EwsRequest and
 * EwsResponseHttpHeaders with EwsResponse. Write failures are logged, not thrown.
 */
using Evtaria.Common.Logging;
using Microsoft.Exchange.WebServices.Data;
using System;
using System.IO;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
    internal class ExchangeTraceListener : ITraceListener
    {
        private CTraceLogger Logger { get; }

        public ExchangeTraceListener(CTraceLogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// These fields are set by GetLogFilePath. _loggingDir is resolved only once, and the other
        /// two fields track the file for the current headers and body pair.
        /// </summary>
        string _loggingDir = null;
        string _lastTraceType = null;
        string _currentLogFileName = null;

        private string GetLogFilePath(string traceType)
        {
            // Header traces are named after their body type, so a request's headers and body both
            // go to a file named "<timestamp>_EwsRequest.log".
            var fileName = traceType == TraceFlags.EwsRequestHttpHeaders.ToString() ? TraceFlags.EwsRequest.ToString() :
                            traceType == TraceFlags.EwsResponseHttpHeaders.ToString() ? TraceFlags.EwsResponse.ToString() :
                            traceType;

            // The previous file is reused only when a headers trace is directly followed by its
            // matching body trace. Any other sequence starts a new file.
            if (!string.IsNullOrEmpty(_currentLogFileName) &&
                ((_lastTraceType == TraceFlags.EwsRequestHttpHeaders.ToString() && traceType == TraceFlags.EwsRequest.ToString()) ||
                (_lastTraceType == TraceFlags.EwsResponseHttpHeaders.ToString() && traceType == TraceFlags.EwsResponse.ToString())))
            {
                return Path.Combine(_loggingDir, _currentLogFileName);
            }

            _currentLogFileName = DateTime.Now.ToString("yyyy-MM-dd_HHmmssfff") + "_" + fileName + ".log";
            _lastTraceType = traceType;

            if (!string.IsNullOrEmpty(_loggingDir))
            {
                return Path.Combine(_loggingDir, _currentLogFileName);
            }
            else
            {
                // This runs only on the first call; the path is then cached in _loggingDir.
                string tracesDir = Path.Combine(this.Logger.LoggingDir, "Traces");

                if (!Directory.Exists(tracesDir))
                {
                    Directory.CreateDirectory(tracesDir);
                }

                _loggingDir = tracesDir;

                return Path.Combine(_loggingDir, _currentLogFileName);
            }
        }

        public void Trace(string traceType, string traceMessage)
        {
            WriteToLog(traceType, traceMessage.ToString());
        }

        private void WriteToLog(string traceType, string traceContent)
        {
            try
            {
                var path = GetLogFilePath(traceType);

                File.AppendAllText(path, traceContent);
            }
            catch (Exception exc)
            {
                // Failures such as an unwritable directory are logged through the logger instead
                // of being thrown back into the EWS call.
                this.Logger.LogError(this, "Trace", "", "Error writing Trace file: " + this.Logger.FormatExceptionLogString(exc));
            }
        }
    }
}
