/*
 * Writes diagnostic messages with a UTC timestamp to a daily text file, the Windows Application
 * event log and the trace listeners. Debug messages always go to Trace and reach the file only
 * when LoggingLevel is Debug; error messages go to the file, the event log and Trace.
 * HandleException turns an exception and all of its inner exceptions into one error entry.
 * Failures while writing the file fall back to the event log, and failures while writing the event
 * log are caught and discarded.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal
{
    internal class Logger
    {
        /// <summary>
        /// Defaults to the Windows system directory; set LogfileFolder before the first write to
        /// log elsewhere.
        /// </summary>
        private string m_strLogfileFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
        /// <summary>
        /// At the default Error level, LogDebug writes only to Trace.
        /// </summary>
        private LoggingLevels m_LoggingLevel = LoggingLevels.Error;

        public string LogfileFolder { get => m_strLogfileFolder; set => m_strLogfileFolder = value; }
        public LoggingLevels LoggingLevel { get => m_LoggingLevel; set => m_LoggingLevel = value; }


        private string PreFormatLogEntry(string strMessage)
        {
            // Prefixes the message with a UTC timestamp in the pattern "yyyy-MM-dd; HH:mm:ss:fff;"
            // followed by a space.
            return string.Format("{0} {1}", System.DateTime.UtcNow.ToString("yyyy-MM-dd; HH:mm:ss:fff;"), strMessage);
        }

        /// <summary>
        /// Zeitstempel hinzufügen und Logeintrag der finalen Loggingstrategie übergeben
        /// </summary>
        /// <param name="strMessage">Logging-Message</param>
        public void LogDebug(string strMessage)
        {
            strMessage = PreFormatLogEntry(strMessage);

            if (this.LoggingLevel == LoggingLevels.Debug)
            {
                // Only the file honours the level; the Trace line below is written at every level.
                TryLogToFile(strMessage);
            }

            System.Diagnostics.Trace.WriteLine(strMessage);
        }

        /// <summary>
        /// Zeitstempel hinzufügen und Logeintrag der finalen Loggingstrategie übergeben
        /// </summary>
        /// <param name="strMessage">Logging-Message</param>
        public void LogError(string strMessage)
        {
            strMessage = PreFormatLogEntry(strMessage);
            TryLogToFile(strMessage);
            TryLogToWindowsEventLog(strMessage);

            System.Diagnostics.Trace.WriteLine(strMessage);
        }

        /// <summary>
        /// Loggt einen Exceptioneintrag mit allen zugehörigen Informationen
        /// </summary>
        public void HandleException(System.Exception ex)
        {
            this.LogError(GetExceptionInformation(ex));
        }

        /// <summary>
        /// Eintrag in das Logfile schreiben
        /// </summary>
        /// <param name="strMessage">LogMessage</param>
        private void TryLogToFile(string strMessage)
        {
            StreamWriter swLogFile = null;
            FileStream fsLogFile = null;
            string strLogFilePath = "";

            try
            {
                string strLogfileName = "Evtaria.EnterpriseAlert.Library";

                //Pfad für das Logfile zusammensetzen
                if (this.LogfileFolder.EndsWith("\\"))
                {
                    strLogFilePath = string.Format("{0}{1}_{2}.txt", this.LogfileFolder, strLogfileName, System.DateTime.UtcNow.ToString("yyyyMMdd"));
                }
                else
                {
                    strLogFilePath = string.Format(@"{0}\{1}_{2}.txt", this.LogfileFolder, strLogfileName, System.DateTime.UtcNow.ToString("yyyyMMdd"));
                }

                //ggf. Logdatei anlegen
                if (!System.IO.Directory.Exists(this.LogfileFolder))
                {
                    // CreateDirectory also creates any missing parent folders.
                    System.IO.Directory.CreateDirectory(this.LogfileFolder);
                }

                if (!System.IO.File.Exists(strLogFilePath))
                {
                    try
                    {
                        fsLogFile = System.IO.File.Create(strLogFilePath);
                    }
                    finally
                    {
                        fsLogFile.Close();
                        fsLogFile.Dispose();
                    }
                }

                //Eintrag in das Logfile schreiben
                swLogFile = System.IO.File.AppendText(strLogFilePath);
                swLogFile.WriteLine(strMessage);
            }
            catch (System.Exception ex)
            {
                // The failure goes to the event log with the path tried, which is still empty if
                // the error came before the path was built.
                TryLogToWindowsEventLog(string.Format("{0}\r\n\r\nLog file path used: {1}", GetExceptionInformation(ex), strLogFilePath));
            }
            finally
            {
                // Flush and close have their own try, so an error while releasing the writer is
                // also routed to the event log instead of escaping.
                try
                {
                    //Ressourcen freigeben
                    swLogFile.Flush();
                    swLogFile.Close();
                    swLogFile.Dispose();
                }
                catch (System.Exception ex)
                {
                    TryLogToWindowsEventLog(string.Format("{0}\r\n\r\nLog file path used: {1}", GetExceptionInformation(ex), strLogFilePath));
                }
            }
        }

        /// <summary>
        /// Eintrag in das Eventlog schreiben
        /// </summary>
        /// <param name="strMessage">LogMessage</param>
        private void TryLogToWindowsEventLog(string strMessage)
        {
            try
            {
                // Writes to the Application log under the source name Application as an Error
                // entry with a fixed event id; any exception here is caught and discarded.
                EventLog objEventLog = new EventLog("Application");
                objEventLog.Source = "Application";
                objEventLog.WriteEntry(strMessage, System.Diagnostics.EventLogEntryType.Error, 8710);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Informationen zur übergebenen Exception zusammenstellen
        /// </summary>
        /// <param name="ex">Exception</param>
        private string GetExceptionInformation(System.Exception ex)
        {
            StringBuilder sbDetaillierteExceptionmeldung = new StringBuilder();

            //Exceptioninformationen zusammenstellen
            for (System.Exception exCurrent = ex; exCurrent != null; exCurrent = exCurrent.InnerException)
            {
                sbDetaillierteExceptionmeldung.Append("***");   //Begin Exceptioninformationsblock
                sbDetaillierteExceptionmeldung.Append("EXCEPTION TYPE: ");
                sbDetaillierteExceptionmeldung.Append(exCurrent.GetType().ToString());
                sbDetaillierteExceptionmeldung.Append("***\r\n***");    //Close Exceptioninformationsblock / Open new Exceptioninformationsblock
                sbDetaillierteExceptionmeldung.Append("EXCEPTION TEXT: ");
                sbDetaillierteExceptionmeldung.Append(exCurrent.Message);
                sbDetaillierteExceptionmeldung.Append("***\r\n***");    //Close Exceptioninformationsblock / Open new Exceptioninformationsblock
                sbDetaillierteExceptionmeldung.Append("EXCEPTION STACKTRACE: ");
                sbDetaillierteExceptionmeldung.Append(exCurrent.StackTrace);
                sbDetaillierteExceptionmeldung.Append("***");   //Close Exceptioninformationen
                sbDetaillierteExceptionmeldung.Append("\r\n\r\n");
            }

            return sbDetaillierteExceptionmeldung.ToString();
        }
    }
}
