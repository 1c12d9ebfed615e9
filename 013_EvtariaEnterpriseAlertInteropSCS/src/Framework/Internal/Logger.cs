/*
 * Writes diagnostic and error messages to a daily text file, the Windows Application event log and
 * Trace listeners. Every entry is prefixed with a UTC timestamp. LogDebug reaches the file only at
 * Debug level, while LogError always tries both the file and the event log. File failures fall
 * back to the event log, and event-log failures are caught and dropped.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.IO;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal
{
    internal class Logger
    {
        #region Member variables
        /// <summary>
        /// Defaults to the Windows system folder; set LogfileFolder to place the daily files
        /// elsewhere.
        /// </summary>
        private string m_strLogfileFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
        /// <summary>
        /// At this default, LogDebug still writes to Trace but not to the file.
        /// </summary>
        private LoggingLevels m_LoggingLevel = LoggingLevels.Error;
        #endregion

        #region Properties
        public string LogfileFolder
        {
            get
            {
                return this.m_strLogfileFolder;
            }
            set
            {
                this.m_strLogfileFolder = value;
            }
        }
        public LoggingLevels LoggingLevel
        {
            get
            {
                return this.m_LoggingLevel;
            }
            set
            {
                this.m_LoggingLevel = value;
            }
        }
        #endregion

        #region Private helper methods
        private string PreFormatLogEntry(string strMessage)
        {
            // The timestamp is in UTC, uses semicolons as field separators and a colon before the
            // milliseconds, and is followed by a space and the message.
            return String.Format("{0} {1}", DateTime.UtcNow.ToString("yyyy-MM-dd; HH:mm:ss:fff;"), strMessage);
        }
        #endregion

        #region Public methods
        public void LogDebug(string strMessage)
        {
            strMessage = this.PreFormatLogEntry(strMessage);

            // Only an exact match with Debug enables file output for debug messages.
            if (this.LoggingLevel == LoggingLevels.Debug)
            {
                this.TryLogToFile(strMessage);
            }

            Trace.WriteLine(strMessage);
        }
        public void LogError(string strMessage)
        {
            strMessage = this.PreFormatLogEntry(strMessage);

            // Error messages go to the file and the event log whatever LoggingLevel is.
            this.TryLogToFile(strMessage);
            this.TryLogToWindowsEventLog(strMessage);
            
            Trace.WriteLine(strMessage);
        }
        public void HandleException(Exception ex)
        {
            // Flattens the whole inner-exception chain into a single error entry.
            this.LogError(GetExceptionInformation(ex));
        }
        /// <summary>
        /// Builds one file per UTC day, e.g.
        /// "&lt;folder&gt;\Evtaria.EnterpriseAlert.Library_20240105.txt". The separator is added
        /// only when the folder lacks a trailing backslash.
        /// </summary>
        private void TryLogToFile(string strMessage)
        {
            StreamWriter streamWriter = null;
            FileStream fs = null;
            string strLogfile = "";

            try
            {
                string strAssemblyName = "Evtaria.EnterpriseAlert.Library";
                if (this.LogfileFolder.EndsWith("\\"))
                {
                    strLogfile = String.Format("{0}{1}_{2}.txt", this.LogfileFolder, strAssemblyName, DateTime.UtcNow.ToString("yyyyMMdd"));
                }
                else
                {
                    strLogfile = String.Format("{0}\\{1}_{2}.txt", this.LogfileFolder, strAssemblyName, DateTime.UtcNow.ToString("yyyyMMdd"));
                }

                // The folder is created on demand, so a missing folder does not stop the first
                // write.
                if (!Directory.Exists(this.LogfileFolder))
                {
                    Directory.CreateDirectory(this.LogfileFolder);
                }

                // An empty file is created and closed here before AppendText opens it for writing.
                if (!File.Exists(strLogfile))
                {
                    try
                    {
                        fs = File.Create(strLogfile);
                    }
                    finally
                    {
                        if (fs != null)
                        {
                            fs.Close();
                            fs.Dispose();
                        }
                    }
                }

                streamWriter = File.AppendText(strLogfile);
                streamWriter.WriteLine(strMessage);
            }
            catch (Exception ex)
            {
                // The event-log entry carries the exception details and the path tried; the path
                // is empty if the failure came before it was built.
                this.TryLogToWindowsEventLog(String.Format("{0}\r\n\r\nLog file path used: {1}", GetExceptionInformation(ex), strLogfile));
            }
            finally
            {
                // Flush and close are wrapped on their own, so an error while releasing the writer
                // is also sent to the event log instead of escaping the finally block.
                try
                {
                    if (streamWriter != null)
                    {
                        streamWriter.Flush();
                        streamWriter.Close();
                        streamWriter.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    this.TryLogToWindowsEventLog(String.Format("{0}\r\n\r\nLog file path used: {1}", GetExceptionInformation(ex), strLogfile));
                }
            }
        }
        /// <summary>
        /// Writes under the "Application" event source. Any failure is swallowed without a trace.
        /// </summary>
        private void TryLogToWindowsEventLog(string strMessage)
        {
            try
            {
                using (EventLog eventLog = new EventLog("Application"))
                {
                    eventLog.Source = "Application";
                    eventLog.WriteEntry(strMessage, EventLogEntryType.Error, 8710);
                }
            }
            catch
            {
            }
        }
        private string GetExceptionInformation(Exception ex)
        {
            StringBuilder sbException = new StringBuilder();
            // Walks from the outermost exception inward. Each level adds a block with type,
            // message and stack trace, each field framed by "***", and blocks are separated by a
            // blank line. An exception with one inner exception yields two blocks, outer first.
            for (Exception i = ex; i != null; i = i.InnerException)
            {
                sbException.Append("***");
                sbException.Append("EXCEPTION TYPE: ");
                sbException.Append(i.GetType().ToString());
                sbException.Append("***\r\n***");
                sbException.Append("EXCEPTION TEXT: ");
                sbException.Append(i.Message);
                sbException.Append("***\r\n***");
                sbException.Append("EXCEPTION STACKTRACE: ");
                sbException.Append(i.StackTrace);
                sbException.Append("***");
                sbException.Append("\r\n\r\n");
            }
            return sbException.ToString();
        }
        #endregion
    }
}
