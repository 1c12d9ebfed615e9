using System;
using System.Net;
using System.Diagnostics;
using System.Web.UI;
using System.IO;
using Error = WebPortalException;
using System.Data.Common;
using Evtaria.Common.Collections;
using Evtaria.Common.Logging;
using Evtaria.Web.Http;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.Modules;
using Resources;
using System.Web;

using Evtaria.Web.UI.Controls;
using Evtaria.Common;
using static Evtaria.Common.Logging.CTraceLogger;
using Evtaria.Common.ModuleSettings;

#pragma warning disable IDE1006 // disable naming rule violation check

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Provides audit and diagnostics functionality for the web portal
    /// </summary>
    public class WebDiagnostics
    {
        /// <summary>
        /// name for message master event log source
        /// </summary>
        public const string EVENT_LOG_SOURCE = "message master";

        #region fields
        /// <summary>
        /// <see cref="CTraceLogger"/> for logging debug output
        /// </summary>
        CTraceLogger m_Logger = new CTraceLogger();

        /// <summary>
        /// base directory of the web application
        /// </summary>
        string m_BaseDirectory = "";
        private WebLoggerTraceListener m_WebLoggerTraceListener;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="WebDiagnostics"/> class.
        /// </summary>
        public WebDiagnostics()
        {
            try
            {
                // A trailing separator is appended so callers can concatenate a folder name
                // directly, for example BaseDirectory + "Logs". If MapPath throws here, the base
                // directory stays the empty string.
                m_BaseDirectory = HttpContextManager.Server.MapPath("~") + Path.DirectorySeparatorChar;
            }
            catch { }
        }
        #endregion

        #region singleton
        /// <summary>
        /// The singleton is lazily created without a lock, so two first requests arriving together
        /// can each build and initialise their own instance.
        /// </summary>
        static WebDiagnostics m_instance = null;
        /// <summary>
        /// return singleton instance of <see cref="WebDiagnostics"/>.
        /// </summary>
        /// <value></value>
        public static WebDiagnostics Current
        {
            get
            {
                // Init runs right after construction, so the first access to Current also reads
                // the logging level from the application settings and may register the debug trace
                // listener.
                if (m_instance == null)
                {
                    m_instance = new WebDiagnostics();
                    m_instance.Init();
                }

                return m_instance;
            }
        }
        #endregion

        #region static methods
        public static void WriteEventLogEntry(string text, EventLogEntryType type)
        {
            try
            {
                EventLog.WriteEntry(EVENT_LOG_SOURCE, text, type);
            }
            catch (Exception ex)
            {
                // Failures while writing to the event log are routed into the file log, which
                // means the event log source must exist or every event entry quietly ends up there
                // instead.
                Current.HandleException(ex);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Sets the Debug loggings level & log file path using web portal settings.
        /// This method should be called when initializing the software.
        /// </summary>
        /// <param name="strPath">The str path.</param>
        /// <param name="iLoggingLevel">The i logging level.</param>
        public void SetLoggingSettings(string strPath, int iLoggingLevel)
        {
            try
            {
                // Path.GetDirectoryName returns null for a root path or an empty string, and
                // Directory.Exists treats null as missing, so CreateDirectory then throws and the
                // empty catch swallows every setting.
                string logDir = Path.GetDirectoryName(strPath);

                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }
                Logger.SetLoggingLevel(iLoggingLevel);
                // The path is stored in application state afterwards so that a later Init call on
                // a new instance picks up this file instead of the default one.
                Logger.SetLogFilePath(strPath, true);

                // save this information to the global web server "static" variable so that the write operation
                // gets properly recorded
                HttpContextManager.SetHttpObject(HttpContextManager.HttpStore.Application,
                    "WEB_PORTAL_LOG_FILE_PATH", strPath);

            }
            catch (Exception)
            {

            }
        }

        // Initialize logging settings here using web portal settings.
        // This method should be called exactly once - when initializing the software.

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Init()
        {
            
            // This creates a throwaway logger instance, separate from m_Logger, and nothing keeps
            // a reference to it.
            new CTraceLogger();
            // A path stored earlier by SetLoggingSettings or SetLogFormatAndLogDirectory takes
            // precedence over the default Logs\Webportal.log under the application root.
            string loggingFile = HttpContextManager.GetHttpObject(HttpContextManager.HttpStore.Application, "WEB_PORTAL_LOG_FILE_PATH") as string;
            if (string.IsNullOrEmpty(loggingFile))
            {
                loggingFile = Path.Combine(HttpContext.Current.Server.MapPath("~"), "Logs", "Webportal.log");
            }
            // The numeric argument is passed unchanged to the logger, which owns its meaning.
            Logger.EnableBufferForWriteErrors(1000);
            Logger.EnableLogging = true;
            Logger.EnableTrace = false;//log to trace.log
            Logger.EnableLogFileRotation = true;//log to special files
            Logger.LogFilePath = loggingFile;
            Logger.LoggingLevel = ApplicationSettings.LoggingLevel;
            // The trace listener is registered only at the Debug level, so Debug.Write output
            // reaches the web log only while debug logging is configured.
            if (Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
            {
                Logger.EnableTrace = false;
                m_WebLoggerTraceListener = new WebLoggerTraceListener(Logger);
                // Debug.Listeners is process-wide, so every additional Init call at Debug level
                // adds another listener and each trace line is written once per listener.
                System.Diagnostics.Debug.Listeners.Add(m_WebLoggerTraceListener);
            }
        }

        /// <summary>
        /// gets the <see cref="CTraceLogger"/>.
        /// </summary>
        /// <value>The logger.</value>
        public CTraceLogger Logger
        {
            get { return m_Logger; }
        }

        /// <summary>
        /// Gets the base directory.
        /// </summary>
        /// <value>The base directory.</value>
        public string BaseDirectory
        {
            get { return m_BaseDirectory; }
        }

        public bool UpdateLogFormatAndLogDirectory(ModuleSettings moduleSettings)
        {
            // An uninitialised settings object leaves both loggers unchanged and reports failure.
            if (moduleSettings.Initialized)
            {
                bool bSucceeded = true;
                // Webportal.log in Logger
                bSucceeded &= SetLogFormatAndLogDirectory(Logger , moduleSettings.LoggingDirectory , moduleSettings.LogFormat , "Webportal", "Webportal.log", BaseDirectory +  "Logs");
                // The trace listener gets its own relocation only when it wraps a different
                // logger. It is moved into the folder the main logger has just been given, so
                // Logger.LoggingDir must already hold the new value at this point.
                if(m_WebLoggerTraceListener != null && m_WebLoggerTraceListener.Logger != Logger)
                {
                    // log to Trace.log in m_WebLoggerTraceListener.Logger
                    bSucceeded &= SetLogFormatAndLogDirectory(m_WebLoggerTraceListener.Logger, Logger.LoggingDir, moduleSettings.LogFormat , "Traces", "Trace.log", BaseDirectory +  "Logs");
                }

                return bSucceeded;
            }
            return false;
        }

        /// <summary>
        /// Sets the log format and log directory.
        /// </summary>
        /// <param name="logger">The logger to configure.</param>
        /// <param name="strLoggingDir">The string logging dir.</param>
        /// <param name="strLogFormat">The string log format.</param>
        /// <param name="strLogFolder">The string log folder.</param>
        /// <param name="strLogFileName">Name of the string log file.</param>
        /// <param name="strDefaultLoggingDir">The default logging dir.</param>
        public static bool SetLogFormatAndLogDirectory(CTraceLogger logger, string strLoggingDir, string strLogFormat, string strLogFolder, string strLogFileName, string strDefaultLoggingDir)
        {
            // Logging is switched off while the format and path change and is restored afterwards,
            // so no line is written halfway through a relocation. Every exit path below sets
            // EnableLogging back to the value it had on entry.
            bool bEnableLogging = logger.EnableLogging;
            string loggingDir = logger.LoggingDir;

            // Disable logging
            logger.EnableLogging = false;

            if (!string.IsNullOrEmpty(strLogFormat))
            {
                logger.LogFormat = strLogFormat;
            }

            // A missing or nonexistent configured directory never replaces a directory the logger
            // already has. Only a logger without a directory falls back to the default.
            if (string.IsNullOrEmpty(strLoggingDir) || !Directory.Exists(strLoggingDir))
            {
                //If setting from database is incorrect or is not set we will use default folder
                if (!String.IsNullOrEmpty(loggingDir))
                {
                    //The logger already has a directory, keep the current path
                    logger.EnableLogging = bEnableLogging;
                    return true;
                }

                strLoggingDir = strDefaultLoggingDir;

                if (!Directory.Exists(strLoggingDir))
                {
                    try
                    {
                        Directory.CreateDirectory(strLoggingDir);
                    }
                    catch { }
                }
            }
            //Trim path and remove unnecessary backsalahes
            strLoggingDir = strLoggingDir.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + Path.DirectorySeparatorChar + strLogFolder;

            // A failure to create the folder is ignored here, because the SetLogFilePath result
            // below is what decides success.
            try
            {
                //Make sure that actual directory for logs exists, if corresponding paramenters is not empty
                if (!Directory.Exists(strLoggingDir))
                {
                    Directory.CreateDirectory(strLoggingDir);
                }
            }
            catch { }
            strLoggingDir = strLoggingDir + Path.DirectorySeparatorChar;

            bool bSucceeded = true;
            string strFilePath = strLoggingDir + strLogFileName;

            //First try to set logs to database path
            if (!logger.SetLogFilePath(strFilePath, true))
            {
                //if fail try to set to log folder from settings
                if (!string.IsNullOrEmpty(loggingDir))
                {
                    // The previous directory is used without the subfolder, because loggingDir
                    // already ends where the old file lived.
                    strFilePath = loggingDir + strLogFileName;
                    logger.SetLogFilePath(strFilePath, true);
                }
                else
                {
                    // In this branch strFilePath still names the path that failed, and that path
                    // is what gets stored in application state below.
                    strLoggingDir = strDefaultLoggingDir;

                    if (!Directory.Exists(strLoggingDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(strLoggingDir);
                        }
                        catch { }
                    }
                }
                // restore the EnableLogging value
                logger.EnableLogging = bEnableLogging;
                bSucceeded = false;
            }

            // Existing files are moved from the old directory into the new one even when setting
            // the new path failed.
            CTraceLogger.MoveLogFiles(loggingDir, strLoggingDir, false);
            HttpContextManager.SetHttpObject(HttpContextManager.HttpStore.Application,
                "WEB_PORTAL_LOG_FILE_PATH", strFilePath);

            // restore the EnableLogging value
            logger.EnableLogging = bEnableLogging;

            return bSucceeded;

        }

        /// <summary>
        /// Log requests url to log.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="function">The function.</param>
        /// <param name="request">The request.</param>
        [System.Diagnostics.Conditional("DEBUG_LOG_REQUEST_URL")]
        public void DebugLogRequestUri(object source, string function, HttpRequest request)
        {
            if (request == null)
                return;

            Logger.LogDebug(source, function, "", string.Format("Request: {0} {1}", request.HttpMethod, request.Url));
        }

        /// <summary>
        /// Logs the request content.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="function">The function.</param>
        /// <param name="request">The request.</param>
        [System.Diagnostics.Conditional("DEBUG_LOG_REQUEST_CONTENT")]
        public void DebugLogRequestContent(object source, string function, HttpRequest request)
        {
            if (request == null)
                return;

            try
            {
                foreach (var header in request.Headers.AllKeys)
                {
                    // Credential and cookie headers are masked so their values never reach the log
                    // file.
                    string headerValue = IsSensitiveHeader(header) ? "***" : request.Headers[header];
                    Logger.LogDebug(source, function, "", header + ": " + headerValue);
                }

                // Disposing the reader also closes the request input stream. The seek to the start
                // lets the whole body be read even if earlier code has already consumed part of
                // it.
                using (var reader = new StreamReader(request.InputStream))
                {
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    string body = reader.ReadToEnd();

                    Logger.LogDebug(source, function, "", "Body: " + body);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(Logger.FormatExceptionLogString(ex));
            }
        }

        private static bool IsSensitiveHeader(string header)
        {
            return string.Equals(header, "Authorization", StringComparison.OrdinalIgnoreCase)
                || string.Equals(header, "Proxy-Authorization", StringComparison.OrdinalIgnoreCase)
                || string.Equals(header, "Cookie", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// handles an exception with just an exception parameter, the other settings for
        /// exceptions are defaulted.
        /// </summary>
        public void HandleException(Exception ex)
        {
            HandleException(ex,
                WebExceptionLevel.Error,
                WebExceptionFlags.WriteToLog | WebExceptionFlags.DisplayError,
                -1,
                String.Empty);
        }

        /// <summary>
        /// handle exception with a title
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="strTitle"></param>
        public void HandleException(Exception ex, string strTitle)
        {
            // The title argument is not passed on, so this overload behaves exactly like
            // HandleException(ex).
            HandleException(ex,
                WebExceptionLevel.Error,
                WebExceptionFlags.WriteToLog | WebExceptionFlags.DisplayError,
                -1,
                String.Empty);
        }


        /// <summary>
        /// handles an exception as well as the level of the exception, which determines how the
        /// exception is reported or logged
        /// </summary>
        /// <param name="ex">exception to handle</param>
        /// <param name="exLevel">level of exception</param>
        public void HandleException(Exception ex, WebExceptionLevel exLevel)
        {
            HandleException(ex,
                exLevel,
                WebExceptionFlags.WriteToLog | WebExceptionFlags.DisplayError,
                -1,
                String.Empty);
        }

        /// <summary>
        /// Handles an exception, the exceptions level and flags indicating how the exception
        /// is handled.
        /// </summary>
        /// <param name="ex">exception to handle</param>
        /// <param name="exLevel">exceptin level</param>
        /// <param name="flags">
        /// handle execption flags
        /// </param>
        /// <seealso cref="WebExceptionFlags"/>		
        public void HandleException(Exception ex, WebExceptionLevel exLevel, WebExceptionFlags flags)
        {
            HandleException(ex, exLevel, flags, -1, String.Empty);
        }

        /// <summary>
        /// handles an exception, the exceptions level, flags indicating how the exception
        /// is handled, an error code and an object "source" which represents what just has happened
        /// when this exception has been raised.
        /// </summary>
        /// <param name="ex">exception to handle</param>
        /// <param name="exLevel">level of the exception</param>
        /// <param name="flags">
        /// exception handling flags
        /// </param>
        /// <seealso cref="WebExceptionFlags"/>
        /// <param name="nErrorCode">custom error code on which the web portal can act</param>
        /// <param name="source">object associated with this exception</param>
        public void HandleException(Exception ex, WebExceptionLevel exLevel, WebExceptionFlags flags, int nErrorCode, object source)
        {
            HandleException(ex, exLevel, flags, nErrorCode, source, null);
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="exLevel">The ex level.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="nErrorCode">The error code.</param>
        /// <param name="source">The source.</param>
        /// <param name="strMessage">An alternate message.</param>
        public void HandleException(Exception ex, WebExceptionLevel exLevel, WebExceptionFlags flags, int nErrorCode, object source, string strMessage)
        {
            try
            {
                var stringOfExceptionInformation = Logger.FormatExceptionLogString(ex, true, -1);
                // Calling source.ToString on a null source throws, and the catch below swallows
                // it. The default overloads pass String.Empty to avoid this.
                var sourceInformation = source.ToString();

                // Only the WriteToLog flag is acted on here. DisplayError and the error code have
                // no effect in this method, and levels other than Fatal, Error and Warning are
                // never logged.
                if ((flags & WebExceptionFlags.WriteToLog) == WebExceptionFlags.WriteToLog)
                {
                    if (Logger != null)
                    {
                        switch (exLevel)
                        {
                            case WebExceptionLevel.Fatal:
                                Logger.LogFatal(source, ex.Source, sourceInformation, stringOfExceptionInformation);
                                break;

                            case WebExceptionLevel.Error:
                                Logger.LogError(source, ex.Source, sourceInformation, stringOfExceptionInformation);
                                break;

                            case WebExceptionLevel.Warning:
                                Logger.LogWarn(source, ex.Source, sourceInformation, stringOfExceptionInformation);
                                break;

                            default: break;
                        }
                    }
                }

            }
            catch (Exception)
            {

               
            }
          }

        #endregion

        public static void HandlePageError(Page page)
        {
            Exception ex = HttpContext.Current.Server.GetLastError();
            CTraceLogger logger = Current.Logger;

            // The order of these checks matters: module configuration errors and database errors
            // get friendly messages, while portal exceptions are stored as they are. Anything
            // else, including a null error, becomes a generic internal error.
            if (ex as Evtaria.Web.UI.Modules.ModuleConfigurationException != null)
            {
                var configException = ex as Evtaria.Web.UI.Modules.ModuleConfigurationException;

                logger.LogErrorFormat("An unhandled module configuration error occurred. Exception: {0}", logger.FormatExceptionLogString(ex));

                Error error = new Error(configException.UserMessage, true, true);
                error.Title = configException.UserMessageTitle;

                // Save the error in the session
                page.Session["LAST_EXCEPTION"] = error;
            }
            else if (ex as DbException != null)
            {
                logger.LogErrorFormat("An unhandled database error occurred. Exception: {0}", logger.FormatExceptionLogString(ex));

                Error error = new Error(Resources.UserMessages.ERROR_DB_GENERAL, true, true);
                error.Title = Resources.StringTable.ERROR_DB_TITLE;

                // Save the error in the session
                page.Session["LAST_EXCEPTION"] = error;
            }
            else if (ex as Error != null || ex as WebUIException != null)
            {
                logger.LogErrorFormat("An unhandled web portal exception occurred. Exception: {0}", logger.FormatExceptionLogString(ex));

                // Save the error in the session
                page.Session["LAST_EXCEPTION"] = ex;
            }
            else
            {
                if (ex != null)
                    logger.LogErrorFormat("An unhandled exception occurred. Exception: {0}", logger.FormatExceptionLogString(ex));
                else
                    logger.LogError("An unhandled exception occurred. No further exception information available.");

                Error error = new Error(Resources.UserMessages.ERROR_INTERNAL_ERROR, true, true);

                // Save the error in the session
                page.Session["LAST_EXCEPTION"] = error;
            }

            // Clear the error, since we simply want the regular behaviour to continue.
            // All of the information needed to display an error is found in the session, 
            // scoped to the current request - so this works perfectly to ensure that
            // even if the session is lost we are able to show the correct error message. 
            HttpContext.Current.Server.ClearError();

            //clear old message before redirect to error page
            HeaderControl.ClearMessageInSession();

            // ensure a correct blank page redirect
            if (HttpContext.Current.Request.CurrentExecutionFilePath.Contains("Blank.aspx"))
            {
                // close blank popup window and redirect to the default page
                string strJSON = WebIOHelper.GetInstance().GetCompiledRequestUrl("CloseEverythingAndRedirectToPage", new object[] { new RequestParam[0] }, "Default.aspx", false);
                // Using the script text's hash code as the key means registering the same script
                // twice on one page has no effect.
                page.ClientScript.RegisterStartupScript(strJSON.GetType(), strJSON.GetHashCode().ToString(), strJSON, true);
            }
            else
            {
                // Otherwise, display the error using the normal mechanism
                UrlManager.RedirectToErrorPage();
            }
        }

        private const string APPLICATION_KEY_LAST_EXCEPTION = "APPLICATION_KEY_LAST_EXCEPTION";
        private const string APPLICATION_KEY_LAST_ERROR = "APPLICATION_KEY_LAST_ERROR";

        public static void HandleApplicationError(HttpApplicationState application, HttpServerUtility server)
        {
            // Get last error from the server
            Exception exLastError = server.GetLastError();

            // A second pass for an exception that was already saved clears the saved marker and
            // stops, which keeps the redirect to the error page from being logged or redirected
            // again.
            if (exLastError != null && GetLastApplicationException() == exLastError)
            {
                // This exception is already handled we are simply redirecting to Homepage:
                ClearLastApplicationException();
                return;
            }

            CTraceLogger logger = WebDiagnostics.Current.Logger;
            logger.LogErrorFormat("An unhandled application error occurred. Exception: {0}", exLastError == null ? "(null)" : logger.FormatExceptionLogString(exLastError));

            // In every case we don't want to see the standard .Net error, so simply clear the error
            server.ClearError();

            // Only compile errors and 404 errors are saved and redirected. Other errors are logged
            // and cleared, and the request then continues without a redirect.
            if (exLastError as HttpCompileException != null)
            {
                SaveApplicationException(application, exLastError);
                UrlManager.Redirect("~/pages/Error.aspx?Type=Compile");
            }
            else if (exLastError as HttpException != null)
            {
                HttpException exHttpException = exLastError as HttpException;

                if (exHttpException.GetHttpCode() == (int)HttpStatusCode.NotFound)
                {
                    SaveApplicationException(application, exHttpException);
                    // Clear the error, since we simply want the regular behaviour to continue.
                    server.ClearError();
                    UrlManager.Redirect("~/pages/Error.aspx");
                }
            }
        }
        public static void ClearLastApplicationException()
        {
            HttpContext.Current.Application[APPLICATION_KEY_LAST_EXCEPTION] = null;
        }
        public static Exception GetLastApplicationException()
        {
            return HttpContext.Current.Application[APPLICATION_KEY_LAST_EXCEPTION] as Exception;
        }
        /// <summary>
        /// The application state is shared by every user, so the exception saved last overwrites
        /// any earlier one across sessions.
        /// </summary>
        public static void SaveApplicationException(HttpApplicationState application, Exception ex)
        {
            application[APPLICATION_KEY_LAST_EXCEPTION] = ex;
        }

        public static void ClearLastApplicationError()
        {
            HttpContext.Current.Application[APPLICATION_KEY_LAST_ERROR] = null;
        }
        public static SiteHeaderInfo GetLastApplicationError()
        {
            return HttpContext.Current.Application[APPLICATION_KEY_LAST_ERROR] as SiteHeaderInfo;
        }
        /// <summary>
        /// Saves an application Error
        /// </summary>
        /// <param name="application"></param>
        /// <param name="strMessage"></param>
        /// <param name="strTitle"></param>
        public static void SaveApplicationError(HttpApplicationState application, string strMessage, string strTitle)
        {
            // The error is stored as header information with the Error type so the next page can
            // show it, and a new save replaces the previous one.
            SiteHeaderInfo error = new SiteHeaderInfo();
            error.Text = strMessage;
            error.InfoType = PageHeaderInfoType.Error;
            error.Title = strTitle;

            application[APPLICATION_KEY_LAST_ERROR] = error;
        }
    }
}
