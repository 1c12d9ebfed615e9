using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Configuration;
using System.Xml;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using Evtaria.Common.Conversion;

namespace Evtaria.Common.Logging
{
    //===========================================================================

    public class CTraceLogger : IConfigurationSectionHandler
    {

        //========================================================================
        #region StaticData
        //========================================================================

        public static DateTime LoggerLogTime
        {
            get
            {
                return System.DateTime.Now;
            }
        }

        /// <summary>
        /// Logging Level
        /// </summary>
        public enum ELoggingLevel
        {
            OFF, DEBUG, INFO, WARN, ERROR, FATAL
        }

        #endregion
        //========================================================================
        #region Data
        //========================================================================
        public const string DEFAULT_LOG_FORMAT = "%D; %T; %L; %C; %F(); [%S]; %M\r\n";

        /// <summary>
        /// Enable Type and Method Name Logging
        /// </summary>
        private bool m_bEnableTypeAndMethodNameLogging = true;

        /// <summary>
        /// set the format of the log entry
        /// </summary>
        private string m_strLogFormat = DEFAULT_LOG_FORMAT;

        /// <summary>
        /// enables logging
        /// </summary>
        private bool m_bEnableLogging = true;

        /// <summary>
        /// enables log file rotation e.g. inclusion of date in file name
        /// </summary>
        private bool m_bEnableLogFileRotation;

        /// <summary>
        /// path of log file
        /// </summary>        
        private string m_strLogFilePath;

        /// <summary>
        /// logging level
        /// </summary>
        private ELoggingLevel m_LoggingLevel = ELoggingLevel.DEBUG;

        /// <summary>
        /// enables debug trace in development mode
        /// </summary>
        private bool m_bEnableTrace = false;
        /// <summary>
        /// If larger than  zero buffers log entries if WriteToLog fails (because of unaccessible logfiles)
        /// </summary>
        private int _MaxLogEntriesBufferForWriteErrors = 0;

        /// <summary>
        /// List used as a buffer
        /// </summary>
        private List<string> _LogEntriesBufferForWriteErrors = null;


        private static CTraceLogger m_defaultLogger = null;

        #endregion
        //========================================================================
        #region Properties
        //========================================================================

        public bool EnableTypeAndMethodNameLogging { get { return m_bEnableTypeAndMethodNameLogging; } set { m_bEnableTypeAndMethodNameLogging = value; } }

        public string LogFormat { get { return m_strLogFormat; } set { m_strLogFormat = value; } }

        public bool EnableLogging { get { return m_bEnableLogging; } set { m_bEnableLogging = value; } }

        public bool EnableLogFileRotation { get { return m_bEnableLogFileRotation; } set { m_bEnableLogFileRotation = value; } }

        public string LogFilePath { get { return m_strLogFilePath; } set { m_strLogFilePath = value; } }

        public string CurrentLogFileName
        {
            get
            {
                // An empty path yields an empty name, and WriteToLog treats that as a failed
                // write.
                if (m_strLogFilePath == "")
                    return "";

                string strLogFileName = LogFileName;

                if (!m_bEnableLogFileRotation)
                    return strLogFileName;

                // Rotation puts the local date in front of the name, so "app.log" becomes
                // "2000-01-31_app.log".
                return LoggerLogTime.ToString("yyyy-MM-dd") + "_" + strLogFileName;
            }
        }

        public ELoggingLevel LoggingLevel { get { return m_LoggingLevel; } set { m_LoggingLevel = value; } }

        public bool EnableTrace { get { return m_bEnableTrace; } set { m_bEnableTrace = value; } }

        public string LoggingDir
        {
            get
            {
                if (String.IsNullOrEmpty(m_strLogFilePath)) return "";
                try
                {
                    FileInfo file = new FileInfo(m_strLogFilePath);
                    string path = file.Directory.FullName;
                    // A trailing separator is ensured so that callers can simply append a file
                    // name.
                    if (!path.EndsWith(Path.DirectorySeparatorChar.ToString())) path += Path.DirectorySeparatorChar;
                    return path;
                }
                catch (Exception ex)
                {
                    return "";
                }
            }
        }


        public string LogFileName
        {
            get
            {
                try
                {
                    FileInfo file = new FileInfo(m_strLogFilePath);
                    return file.Name;
                }
                catch (Exception ex)
                {
                    return "";
                }
            }
        }

        public bool IsDebugLogging
        {
            get
            {
                return LoggingLevel == ELoggingLevel.DEBUG;
            }
        }

        #endregion
        //========================================================================
        #region Logging Level

        public void SetLoggingLevel(int nLoggingLevel)
        {
            // The level is parsed as a string holding the number, and the current level is kept if
            // parsing fails. A value of 0 or less leaves the level unchanged and only turns
            // logging off.
            if (nLoggingLevel > 0)
            {
                LoggingLevel = (ELoggingLevel)EnumHelper.ParseToEnum(typeof(ELoggingLevel), nLoggingLevel.ToString(), LoggingLevel);
            }
            EnableLogging = nLoggingLevel > 0;
            // Trace follows the level, so it is set after the level change above.
            EnableTrace = LoggingLevel == ELoggingLevel.DEBUG;
        }

        #endregion
        //========================================================================
        #region Public Methods
        //========================================================================

        public void EnableBufferForWriteErrors(int maxLogEntries)
        {
            _MaxLogEntriesBufferForWriteErrors = maxLogEntries;
            // A value of 0 or less turns buffering off, and any entries already buffered are
            // discarded.
            _LogEntriesBufferForWriteErrors = _MaxLogEntriesBufferForWriteErrors > 0 ? new List<string>() : null;
        }


        #endregion

        #region Constructors
        public CTraceLogger()
        {
        }


        /// <summary>
        /// Standard c'tor 
        /// </summary>
        /// <param name="strLogFilePath">name &amp; path or URI of the file to be opened</param>
        public CTraceLogger(string strLogFilePath, bool bEnableLogFileRotation)
        {
            SetLogFilePath(strLogFilePath, bEnableLogFileRotation);
        }


        //------------------------------------------------------------------------
        #endregion
        //========================================================================
        #region Methods
        //========================================================================

        public static CTraceLogger GetDefaultLogger()
        {
            // The default logger is created lazily and the check is not synchronized, so
            // concurrent first calls can each build an instance.
            if (m_defaultLogger == null)
            {
                m_defaultLogger = (CTraceLogger)System.Configuration.ConfigurationManager.GetSection("Evtaria/CTraceLogger");
                if (m_defaultLogger == null)
                {
                    // Without a config section, file logging is off but trace stays on. Because of
                    // the condition in Log, every call still formats an entry.
                    m_defaultLogger = new CTraceLogger();
                    m_defaultLogger.EnableLogging = false;
                    m_defaultLogger.EnableTrace = true;
                }
            }

            return m_defaultLogger;

        }

        /// <summary>
        /// This Method gets the default logger from the config file,
        /// it doesnt matter if this Logger is used before
        /// </summary>
        /// <returns></returns>
        public static CTraceLogger CreateNewDefaultLogger()
        {
            // Unlike GetDefaultLogger, this always returns a fresh instance and does not replace
            // the cached default.
            CTraceLogger Logger;
            Logger = (CTraceLogger)System.Configuration.ConfigurationManager.GetSection("Evtaria/CTraceLogger");
            if (Logger == null)
            {
                Logger = new CTraceLogger();
                Logger.EnableLogging = false;
                Logger.EnableTrace = true;
            }

            return Logger;
        }


        /// <summary>
        /// Determines class and method name of the caller at the given stack frame
        /// </summary>
        /// <param name="iStackFrame"></param>
        /// <param name="strClassName"></param>
        /// <param name="strMethodName"></param>
        public void GetCallerClassAndMethod(int iStackFrame, ref string strClassName, ref string strMethodName)
        {
            if (!m_bEnableTypeAndMethodNameLogging)
            {
                strClassName = string.Empty;
                strMethodName = string.Empty;
                return;
            }

            StackTrace st = new StackTrace();
            MethodBase methodBase;
            bool methodBaseOk = false;
            //this Loop prevents from going up in the Stack to the MoveNext() method
            //this is necessary to get the correct Class and Method Name (used for async methods, needs .Net 4.5) 
            if (iStackFrame >= st.FrameCount) iStackFrame = st.FrameCount - 1;
            // Compiler-generated async or iterator state machines show up as MoveNext frames.
            // Jumping two frames moves past them toward the user method.
            do
            {
                StackFrame sf = st.GetFrame(iStackFrame);

                if (sf == null)
                {
                    strClassName = string.Empty;
                    strMethodName = string.Empty;
                    return;
                }

                methodBase = sf.GetMethod();

                if (methodBase.Name.ToLower().Contains("movenext"))
                {
                    iStackFrame += 2;
                }
                else
                {
                    methodBaseOk = true;
                }

            } while (!methodBaseOk || iStackFrame >= st.FrameCount);



            strClassName = (methodBase.DeclaringType == null) ? string.Empty : methodBase.DeclaringType.Name;
            strMethodName = methodBase.Name;
        }

        /// <summary>
        /// reads/ assigns data from log configuration section defined in configuration file
        /// </summary>
        /// <param name="parent">parent configuration object</param>
        /// <param name="section">settings defined in .*.config file</param>
        /// <returns>fully initialized CTraceLogger instance</returns>
        public object Create(Object parent, Object configContext, XmlNode section)
        {
            CTraceLogger Logger = new CTraceLogger();
            try
            {
                // Each param node is required. A missing node throws a NullReferenceException and
                // a non-numeric level throws a FormatException, so the remaining settings are
                // skipped.
                Logger.LoggingLevel = (ELoggingLevel)int.Parse(section.SelectSingleNode("param[@name='LoggingLevel']").InnerText);
                string strLogFilePath = section.SelectSingleNode("param[@name='LoggingPath']").InnerText;
                bool bEnableLogFileRotation = (section.SelectSingleNode("param[@name='LogFileRotation']").InnerText.Equals("1"));
                Logger.SetLogFilePath(strLogFilePath, bEnableLogFileRotation);
                Logger.EnableTypeAndMethodNameLogging = section.SelectSingleNode("param[@name='TypeAndMethodNameLogging']").InnerText.Equals("1");
            }
            catch (Exception)
            {
                // A broken config section falls back to WARN. If the failure happened before
                // SetLogFilePath ran, no path is set and file writes return false.
                Logger.LoggingLevel = ELoggingLevel.WARN;
            }

            Logger.EnableTrace = Logger.LoggingLevel == ELoggingLevel.DEBUG;
            // Level 0 (OFF) turns logging off. Any other level turns it on.
            Logger.EnableLogging = ((int)Logger.LoggingLevel) > 0;

            return Logger;
        }


        /// <summary>
        /// logs debug message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogDebug(string strMessage)
        {
            return Log(ELoggingLevel.DEBUG, "", strMessage);
        }

        /// <summary>
        /// logs info message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogInfo(string strMessage)
        {
            return Log(ELoggingLevel.INFO, "", strMessage);
        }

        /// <summary>
        /// logs warning message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogWarn(string strMessage)
        {
            return Log(ELoggingLevel.WARN, "", strMessage);
        }

        /// <summary>
        /// logs error message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogError(string strMessage)
        {
            return Log(ELoggingLevel.ERROR, "", strMessage);
        }

        /// <summary>
        /// logs fatal message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogFatal(string strMessage)
        {
            return Log(ELoggingLevel.FATAL, "", strMessage);
        }

        /// <summary>
        /// logs debug message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogDebugFormat(string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.DEBUG, "", strMessage, args);
        }

        /// <summary>
        /// logs info message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogInfoFormat(string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.INFO, "", strMessage, args);
        }

        /// <summary>
        /// logs warning message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogWarnFormat(string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.WARN, "", strMessage, args);
        }

        /// <summary>
        /// logs error message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogErrorFormat(string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.ERROR, "", strMessage, args);
        }

        /// <summary>
        /// logs fatal message
        /// </summary>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogFatalFormat(string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.FATAL, "", strMessage, args);
        }

        /// <summary>
        /// logs debug message
        /// </summary>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogDebug(string strSource, string strMessage)
        {
            return Log(ELoggingLevel.DEBUG, strSource, strMessage);
        }

        /// <summary>
        /// logs info message
        /// </summary>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogInfo(string strSource, string strMessage)
        {
            return Log(ELoggingLevel.INFO, strSource, strMessage);
        }

        /// <summary>
        /// logs warning message
        /// </summary>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogWarn(string strSource, string strMessage)
        {
            return Log(ELoggingLevel.WARN, strSource, strMessage);
        }

        /// <summary>
        /// logs error message
        /// </summary>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogError(string strSource, string strMessage)
        {
            return Log(ELoggingLevel.ERROR, strSource, strMessage);
        }

        /// <summary>
        /// logs fatal message
        /// </summary>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogFatal(string strSource, string strMessage)
        {
            return Log(ELoggingLevel.FATAL, strSource, strMessage);
        }

        /// <summary>
        /// logs debug message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogDebug(object objSource, string strFunction, string strSource, string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.DEBUG, objSource.GetType().Name, strFunction, strSource, strMessage, args);
        }

        /// <summary>
        /// logs info message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogInfo(object objSource, string strFunction, string strSource, string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.INFO, objSource.GetType().Name, strFunction, strSource, strMessage, args);
        }

        /// <summary>
        /// logs warning message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogWarn(object objSource, string strFunction, string strSource, string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.WARN, objSource.GetType().Name, strFunction, strSource, strMessage, args);
        }

        /// <summary>
        /// logs error message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogError(object objSource, string strFunction, string strSource, string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.ERROR, objSource.GetType().Name, strFunction, strSource, strMessage, args);
        }

        /// <summary>
        /// logs fatal message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogFatal(object objSource, string strFunction, string strSource, string strMessage, params object[] args)
        {
            return Log(ELoggingLevel.FATAL, objSource.GetType().Name, strFunction, strSource, strMessage, args);
        }

        /// <summary>
        /// logs debug message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogDebug(object objSource, string strFunction, string strSource, string strMessage)
        {
            return Log(ELoggingLevel.DEBUG, objSource.GetType().Name, strFunction, strSource, strMessage);
        }

        /// <summary>
        /// logs info message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogInfo(object objSource, string strFunction, string strSource, string strMessage)
        {
            return Log(ELoggingLevel.INFO, objSource.GetType().Name, strFunction, strSource, strMessage);
        }

        /// <summary>
        /// logs warning message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogWarn(object objSource, string strFunction, string strSource, string strMessage)
        {
            return Log(ELoggingLevel.WARN, objSource.GetType().Name, strFunction, strSource, strMessage);
        }

        /// <summary>
        /// logs error message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogError(object objSource, string strFunction, string strSource, string strMessage)
        {
            return Log(ELoggingLevel.ERROR, objSource.GetType().Name, strFunction, strSource, strMessage);
        }

        /// <summary>
        /// logs fatal message
        /// </summary>
        /// <param name="objSource">object which did the logging (typeof(x) will be used for typename)</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool LogFatal(object objSource, string strFunction, string strSource, string strMessage)
        {
            return Log(ELoggingLevel.FATAL, objSource.GetType().Name, strFunction, strSource, strMessage);
        }

        /// <summary>
        /// generic logging method; does the logging (logs according to outputFormat to assigned log file 
        /// and does trace output if applicable)
        /// </summary>
        /// <param name="loggingLevel"></param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <param name="formatParameters"></param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool Log(ELoggingLevel loggingLevel, string strSource, string strMessage, params object[] formatParameters)
        {
            // Because && binds tighter than ||, tracing alone lets an entry through, even when
            // logging is off or the level is below the threshold.
            if (m_bEnableLogging && (int)loggingLevel >= (int)m_LoggingLevel || m_bEnableTrace)
            {
                string strClassName = null;
                string strMethodName = null;
                // Frame 3 skips this method, the level-specific wrapper such as LogDebug, and the
                // StackTrace construction inside GetCallerClassAndMethod, so it points at the
                // wrapper's caller. Calling this overload directly shifts the frame by one.
                GetCallerClassAndMethod(3, ref strClassName, ref strMethodName);
                return Log(loggingLevel, strClassName, strMethodName, strSource, strMessage, formatParameters);
            }

            return true;
        }

        /// <summary>
        /// generic logging method; does the logging (logs according to outputFormat to assigned log file 
        /// and does trace output if applicable)
        /// </summary>
        /// <param name="loggingLevel">Logging Level</param>
        /// <param name="strTypename">type of the source object</param>
        /// <param name="strFunction">function who did the logging</param>
        /// <param name="strSource">source of the message</param>
        /// <param name="strMessage">message that will be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool Log(ELoggingLevel loggingLevel, string strTypename, string strFunction, string strSource, string strMessage, params object[] formatParameters)
        {
            if (m_bEnableLogging && (int)loggingLevel >= (int)m_LoggingLevel || m_bEnableTrace)
            {
                // Without parameters the message is used as is, so braces in plain messages are
                // not parsed as format items.
                if (formatParameters != null && formatParameters.Length > 0)
                    strMessage = string.Format(strMessage, formatParameters);

                // create output string
                String strLogString = FormatLogString(loggingLevel, strTypename, strFunction, strSource, strMessage);

                // trace if in debugging
                Trace(strLogString);

                // log to file if entry is important enough to be logged
                if ((int)loggingLevel >= (int)m_LoggingLevel)
                    return WriteToLog(strLogString);
            }

            return true;
        }

        /// <summary>
        /// creates the log output string
        /// </summary>
        /// <param name="loggingLevel"></param>
        /// <param name="strTypename">name of type of object who tries to log something</param>
        /// <param name="strFunction">name of function which calls the method</param>
        /// <param name="strSource">name of the source of the message</param>
        /// <param name="strText">message that shall be logged</param>
        /// <returns>string with the log output</returns>
        protected string FormatLogString(ELoggingLevel loggingLevel, string strTypename, string strFunction, string strSource, string strText)
        {
            // first get the data
            DateTime now = LoggerLogTime;
            string strThreadId = System.Convert.ToString(System.Threading.Thread.CurrentThread.ManagedThreadId);

            // now format & return the string
            StringBuilder logText = new StringBuilder(m_strLogFormat);
            // Placeholders are replaced in this fixed order. Replacing %C, %F, %S and then %M
            // means a placeholder-like token inside the class, function or source values can
            // itself be replaced by a later step.
            logText.Replace("%D", now.ToString("yyyy-MM-dd"));
            logText.Replace("%T", now.ToString("HH:mm:ss"));
            logText.Replace("%L", loggingLevel.ToString());
            logText.Replace("%C", strTypename);
            logText.Replace("%F", strFunction);
            logText.Replace("%I", strThreadId);
            logText.Replace("%S", strSource);
            logText.Replace("%M", strText);

            return logText.ToString();
        }

        /// <summary>
        /// write message to current log file, assures thread-safe access to file
        /// </summary>
        /// <param name="strText">string that shall be logged</param>
        /// <returns>returns true if logging succeeds other way returns false</returns>
        public bool WriteToLog(string strText)
        {
            if (!m_bEnableLogging)
                return true;

            // Logging enabled but no path configured counts as a failed write.
            if (m_strLogFilePath == null || m_strLogFilePath == "")
                return false;

            // When rotation is on, the file name changes at local midnight through LoggerLogTime,
            // so a new dated file starts without any explicit rollover step.
            string strOutputFile = LoggingDir + CurrentLogFileName;

            if (strOutputFile == "" || strText == "")
                return false;

            // lock object so that write is synchronised
            lock (this)
            {
                try
                {
                    using (StreamWriter log = File.AppendText(strOutputFile))
                    {
                        // Entries buffered after earlier failed writes are flushed first, so the
                        // file keeps chronological order once access comes back.
                        if (_MaxLogEntriesBufferForWriteErrors > 0)
                        {
                            foreach (string bufferedEntry in _LogEntriesBufferForWriteErrors)
                            {
                                log.Write(bufferedEntry);
                            }
                            _LogEntriesBufferForWriteErrors.Clear();
                        }
                        log.Write(strText);
                        log.Close();
                    }

                    return true;
                }
                catch (Exception)
                {
                    // Add item to buffer if writing fails, so that previous log entries might be written to log after permission is given to LogFile
                    // e.g. for remote agents it may happen that we have no permission if the remote console accesses the log at the same time
                    if (_MaxLogEntriesBufferForWriteErrors > 0)
                    {
                        // The buffer acts as a bounded FIFO: when it is full, the oldest entry is
                        // dropped, so at most maxLogEntries failed writes are kept.
                        if (_LogEntriesBufferForWriteErrors.Count >= _MaxLogEntriesBufferForWriteErrors)
                        {
                            _LogEntriesBufferForWriteErrors.RemoveAt(0);
                        }
                        _LogEntriesBufferForWriteErrors.Add(strText);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// deletes input file from log folder
        /// </summary>
        /// <param name="strLogFileName">file to be deleted</param>
        /// <returns>status info if delete was successful</returns>
        public bool DeleteLogFile(string strLogFileName)
        {
            string strFullFileName = LoggingDir + strLogFileName;

            lock (this)
            {
                try
                {
                    File.Delete(strFullFileName);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// return the log file content of the current log file
        /// </summary>
        /// <returns>string with the content of the current log file</returns>
        public String GetCurrentLog()
        {
            return GetLog(CurrentLogFileName);
        }

        /// <summary>
        /// return the content of input log file as string, threadsafe
        /// </summary>
        /// <param name="strLogFileName">file to be returned</param>
        /// <returns>string with the content of input log file</returns>
        public String GetLog(String strLogFileName)
        {
            // A separator is added even though LoggingDir already ends with one, which gives a
            // doubled separator in the path.
            string strFullFileName = LoggingDir + @"/" + strLogFileName;

            lock (this)
            {
                try
                {
                    // we are not allowed to read the current log file while it is locked by IIS or appsrvxessrver
                    using (StreamReader sr = new StreamReader(File.Open(strFullFileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                        return sr.ReadToEnd();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// return FileInfo of input log file
        /// </summary>
        /// <param name="strLogFilePath">file to be returned</param>
        /// <returns>FileInfo with the content of input log file</returns>
        public FileInfo GetLogFileInfo(String strLogFilePath)
        {
            try
            {
                return new FileInfo(strLogFilePath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// sets the logfile - if the supplied logfile is not existent a new one is created
        /// </summary>
        /// <param name="strLogFilePath">name &amp; path or URI of the file to be opened</param>
        /// <returns>true if setting/creation succeeds, false if not</returns>
        /// <exception cref="ArgumentNullException">strLogFilePath must not be empty</exception>
        public bool SetLogFilePath(String strLogFilePath, bool bEnableLogFileRotation)
        {
            // Only an empty string is rejected here; a null path goes on into the try block and
            // fails there.
            if (strLogFilePath == "")
                throw new ArgumentNullException("strLogFilePath must not be empty");

            // lock object so that write is synchronised
            lock (this)
            {
                string strOldLogFilePath = m_strLogFilePath;

                m_strLogFilePath = strLogFilePath;
                m_bEnableLogFileRotation = bEnableLogFileRotation;
                try
                {
                    // Normalizes the stored path to a full directory with a trailing separator
                    // plus the file name, so later directory and name lookups are consistent.
                    m_strLogFilePath = LoggingDir + LogFileName;
                    string strCurrentLogFileName = CurrentLogFileName;

                    if (!Directory.Exists(LoggingDir))
                    {
                        Directory.CreateDirectory(LoggingDir);
                    }

                    bool bExists = File.Exists(LoggingDir + strCurrentLogFileName);

                    // A throwaway append checks that the file can be created and written. When the
                    // file did not exist before, it is removed again so that no empty log is left
                    // behind.
                    using (StreamWriter log = File.AppendText(LoggingDir + strCurrentLogFileName))
                    {
                        log.Close();
                    }

                    if (!bExists)
                    {
                        try
                        {
                            File.Delete(LoggingDir + strCurrentLogFileName);
                        }
                        catch
                        {
                        }
                    }

                    return true;
                }
                catch (Exception)
                {
                    // On any failure the previous path is restored, but the rotation flag keeps
                    // its new value.
                    m_strLogFilePath = strOldLogFilePath;
                    return false;
                }
            }
        }

        /// <summary>
        /// Formats a message from an exception
        /// </summary>
        /// <param name="ex">An exception to format the log string from. This param may be null resulting in a message 'Exception is null' </param>
        /// <returns></returns>
        public string FormatExceptionLogString(Exception ex)
        {
            return FormatExceptionLogString(ex, true, -1);
        }

        /// <summary>
        /// Formats a message from an exception
        /// </summary>
        /// <param name="ex">An exception to format the log string from. This param may be null resulting in a message 'Exception is null' </param>
        /// <param name="bAddStackTrace">defines whether the stacktrace ist appended to the exception message</param>
        /// <param name="nMaxInnerExceptions">maximum number of inner exceptions that shall be resolved</param>
        /// <returns></returns>
        public string FormatExceptionLogString(Exception ex, bool bAddStackTrace, int nMaxInnerExceptions)
        {
            // A null exception yields the fixed text instead of throwing, so LogException still
            // logs something.
            if (ex == null) return "Exception is null";

            StringBuilder sb = new StringBuilder(ex.Message == null ? "No Message" : ex.Message);
            sb.Append(Environment.NewLine);
            sb.AppendFormat("Type: {0}", ex.GetType());

            if (bAddStackTrace)
            {
                sb.Append(Environment.NewLine);
                try
                {
                    sb.Append(ex.StackTrace == null ? "No Stacktrace" : ex.StackTrace);
                }
                catch (Exception)
                {
                }
            }

            if (ex is System.Runtime.InteropServices.COMException)
            {
                System.Runtime.InteropServices.COMException comException = ex as System.Runtime.InteropServices.COMException;
                sb.Append(Environment.NewLine);
                sb.Append("COM Error code: ");
                sb.Append(comException.ErrorCode);
            }

            if (ex is System.IO.FileNotFoundException)
            {
                System.IO.FileNotFoundException fileNotFoundException = ex as System.IO.FileNotFoundException;
                string fileName = fileNotFoundException.FileName;
                if (fileName == null)
                    fileName = String.Empty;
                sb.Append(Environment.NewLine);
                sb.AppendFormat("File not found: {0}", fileName);
                if (fileNotFoundException.FusionLog != null)
                {
                    sb.Append(Environment.NewLine);
                    sb.AppendFormat("Fusion Log: {0}", fileNotFoundException.FusionLog);
                }
            }

            AggregateException aggEx = ex as AggregateException;
            if (aggEx != null)
            {
                int count = 1;

                // The count is copied for the lambda so that the decrement further down does not
                // change the limit each aggregate child receives.
                int maxInnerExceptionsCapture = nMaxInnerExceptions;
                // Handle goes through the flattened inner exceptions, and returning true marks
                // each one as handled so none is rethrown.
                aggEx.Handle(exception =>
                {
                    sb.AppendLine();
                    sb.Append(string.Format("Aggregate Inner Exception {0}: {1}", count++, FormatExceptionLogString(exception, bAddStackTrace, maxInnerExceptionsCapture)));
                    return true;
                });
            }

            // A negative limit means no limit: the decrement only happens when the limit is
            // positive, so -1 follows the whole inner chain. A limit of 0 stops the recursion.
            if (nMaxInnerExceptions != 0 && ex.InnerException != null)
            {
                if (nMaxInnerExceptions > 0)
                    nMaxInnerExceptions--;

                string innerMessage = FormatExceptionLogString(ex.InnerException, bAddStackTrace, nMaxInnerExceptions);
                sb.Append(Environment.NewLine);
                sb.Append("Inner exception: ");
                sb.Append(innerMessage);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The Trace overloads have empty bodies, so a trace-enabled call only costs the work of
        /// formatting the entry.
        /// </summary>
        public void Trace(CTraceLogger.ELoggingLevel loggingLevel, String strSource, String strMessage)
        {
        }

        public void Trace(CTraceLogger.ELoggingLevel loggingLevel, Object objSource, String strFunction, String strSource, String strMessage)
        {
        }

        public void Trace(CTraceLogger.ELoggingLevel loggingLevel, String strTypename, String strFunction, String strSource, String strMessage)
        {
        }

        public void Trace(String strMessage)
        {
        }

        #endregion "Methods"

        #region Static Methods
        /// <summary>
        /// Move log files from one folder to another. If there already exists a log file with same name, 
        /// the log entries will be appended to this log file in strDestFolder. The source file will be deleted.
        /// </summary>
        /// <param name="strSourceFolder">Path of folder to move all log files (*.log) from</param>
        /// <param name="strDestFolder">Path of an accessible folder to move all log files (*.log) to.</param>
        public static void MoveLogFiles(string strSourceFolder, string strDestFolder)
        {
            MoveLogFiles(strSourceFolder, strDestFolder, true);
        }

        /// <summary>
        /// Move log files from one folder to another. If there already exists a log file with same name, 
        /// the log entries will be appended to this log file in strDestFolder. The source file will be deleted.
        /// </summary>
        /// <param name="strSourceFolder">Path of folder to move all log files (*.log) from</param>
        /// <param name="strDestFolder">Path of an accessible folder to move all log files (*.log) to.</param>
        public static void MoveLogFiles(string strSourceFolder, string strDestFolder, bool bDeleteSourceDir)
        {
            if (string.IsNullOrEmpty(strSourceFolder) || string.IsNullOrEmpty(strDestFolder))
                return;

            // Trailing separators are trimmed so that "C:\a\" and "C:\a" count as the same folder
            // and are not moved onto themselves.
            strSourceFolder = strSourceFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            strDestFolder = strDestFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar);

            if (strSourceFolder == strDestFolder)
                return;

            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(strSourceFolder);
                if (dirInfo.Exists)
                {
                    foreach (FileInfo file in dirInfo.GetFiles("*.log", System.IO.SearchOption.TopDirectoryOnly))
                    {
                        try
                        {
                            if (!Directory.Exists(strDestFolder))
                                Directory.CreateDirectory(strDestFolder);

                            string strDestLog = strDestFolder + System.IO.Path.DirectorySeparatorChar + file.Name;
                            // If the target name already exists, the content is appended and the
                            // source is deleted; otherwise the file is moved.
                            if (File.Exists(strDestLog))// File with same name aready exists => append log text to existing file in destiniation folder
                            {
                                File.AppendAllText(strDestLog, File.ReadAllText(file.FullName));

                                file.Delete();
                            }
                            else// Log file with same name not existing --> simple move
                            {
                                file.MoveTo(strDestFolder + System.IO.Path.DirectorySeparatorChar + file.Name);
                            }
                        }
                        catch
                        {
                            try
                            {
                                file.Delete();
                            }
                            catch
                            {

                            }
                        }
                    }

                    foreach (DirectoryInfo dir in dirInfo.GetDirectories())
                    {
                        try
                        {
                            string strDestDir = strDestFolder + System.IO.Path.DirectorySeparatorChar + dir.Name;
                            // Subfolders are moved recursively through the two-argument overload,
                            // so they are always deleted even when bDeleteSourceDir is false.
                            MoveLogFiles(dir.FullName, strDestDir);
                        }
                        catch
                        {
                        }
                    }

                    // DirectoryInfo.Delete without recursion fails if anything is left in the
                    // folder, such as non-log files; the outer catch hides that failure.
                    if (bDeleteSourceDir)
                        dirInfo.Delete();
                }
            }
            catch
            {
            }
        }
        #endregion

        public bool LogException(Exception exception)
        {
            try
            {
                // At most two inner exception levels are expanded here, which keeps a long chain
                // from filling the log entry.
                string exceptionString = FormatExceptionLogString(exception, true, 2);
                return LogError(exceptionString);
            }
            catch
            {
                return false;
            }
        }
    }
}
