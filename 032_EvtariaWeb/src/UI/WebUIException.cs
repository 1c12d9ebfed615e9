/*
 * Exception type for the web portal that carries an MMErrors code, maps that code to a user
 * message and logs itself when it is constructed. Message is routed through ToString, so callers
 * see the UserMessages text for the code, or the constructor message when the code is NoSpecific.
 * Logging needs the WebInterfaceLoggingLevel app setting and the current HTTP request: the level
 * and log path are resolved, then a fresh CTraceLogger writes the entry. When there is an inner
 * exception, an event log entry is also written. ErrorType survives binary serialization as an
 * int.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Common.Logging;
using System.Diagnostics;
using System.IO;
using System.Configuration;
using System.Web;

namespace Evtaria.Web.UI
{
    [Serializable]
    public class WebUIException : Exception
    {
        #region constants

        /// <summary>
        /// App setting holding a CTraceLogger.ELoggingLevel name; when it is absent, empty or
        /// unparseable, nothing is logged.
        /// </summary>
        public const string APP_CONFIG_ITEM_WEB_INTERFACAE_LOG_ENABLED = "WebInterfaceLoggingLevel";

        /// <summary>
        /// Source name passed to EventLog.WriteEntry for event log output.
        /// </summary>
        public const string EVENT_LOG_SOURCE = "message master";
        public const string EVENT_LOG_CATEGORY = "Web portal";
        #endregion

        #region enums

        /// <summary>
        /// Serialized as its int value, so reordering or inserting members changes how stored
        /// exceptions are read back. NoSpecific is 0, which is also the code for constructors that
        /// take none.
        /// </summary>
        public enum MMErrors
        {
            NoSpecific = 0,
            DatabaseGeneric,
            DatabaseReadFailed,
            DatabaseInsertFailed,
            DatabaseUpdateFailed,
            DatabaseDeleteFailed,
            InternalError,
            InvalidRequest,
            NameNotUnique,
            NameIsEmpty,
            SecurityError,
            ManagerDeleteOwn,
            MediaChainEmpty,
            InvalidPassword,
            MessageMasterNotResponding,
            FileOperationError,
            ADErrorGeneric,
            ADErrorNoGroups,
            NoAdmin
        }

        [Flags]
        private enum LogMedias
        {
            File = 0x00,
            WindowsEventLog = 0x01
        } 
       
        #endregion

        #region members declarations

        private MMErrors m_errorType; 
		#endregion

        #region properties

        /// <summary>
        /// For NoSpecific, ToString returns base.Message, which reads the stored text and does not
        /// call back into this override.
        /// </summary>
        public override string Message
        {
            get
            {
                return ToString();
            }
        }

        public MMErrors ErrorType
        {
            get 
            { 
                return m_errorType; 
            }
            // Settable only from derived types and from the deserialization constructor.
            protected set 
            { 
                m_errorType = value; 
            }
        } 

		#endregion

        #region constructor/destructor

        /// <summary>
        /// Every constructor except the parameterless and serialization ones logs, so an exception
        /// that is created but never thrown is still logged.
        /// </summary>
        public WebUIException(MMErrors errorType, Exception innerException)
            : base("", innerException)
        {
            m_errorType = errorType;
            Log();
        }
        public WebUIException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
            Log();
        }

        public WebUIException(string strMessage)
            : base(strMessage)
        {
            Log();
        }

        public WebUIException(MMErrors errorType)
        {
            m_errorType = errorType;
            Log();
        }


        public WebUIException(MMErrors errorType, string strMessage) : base(strMessage)
        {
            m_errorType = errorType;
            Log();
        }

        /// <summary>
        /// The only public constructor that does not log.
        /// </summary>
        public WebUIException()
        {
        }

        #endregion

        /// <summary>
        /// Reads back the code that GetObjectData stored under the "ErrorType" key.
        /// </summary>
        protected WebUIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // base constructor already checks for info
            if (info != null)
            {
                ErrorType = (MMErrors)info.GetInt32("ErrorType");
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            if (info != null)
            {
                info.AddValue("ErrorType", (int)ErrorType);
            }
        }

        /// <summary>
        /// Self-check that serializes an ADErrorGeneric exception with BinaryFormatter, reads it
        /// back and throws if the code was lost. Constructing the exception also runs the logging
        /// path.
        /// </summary>
        public static void Test()
        {
            WebUIException wex = new WebUIException(MMErrors.ADErrorGeneric);

            using (Stream stream = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, wex);

                stream.Position = 0;
                wex = (WebUIException)formatter.Deserialize(stream);
            }

            if (wex.ErrorType != MMErrors.ADErrorGeneric)
            {
                throw new Exception("ErrorType not equal");
            }
        }

        private void Log()
        {
            // Logging level is read from web.config.
            LogWebInterface(LogMedias.WindowsEventLog);
        }

        private void LogWebInterface(LogMedias mediasToLog)
        {
            string strValue = ConfigurationManager.AppSettings[APP_CONFIG_ITEM_WEB_INTERFACAE_LOG_ENABLED];

            // Take no action in case of missing configuration item or empty configuration item.
            if (string.IsNullOrEmpty(strValue))
            {
                return;
            }

            // Try getting a logging level from configuration item.
            CTraceLogger.ELoggingLevel error = CTraceLogger.ELoggingLevel.ERROR;

            try
            {
                // Enum.Parse is case-sensitive here, so the setting must match a member name such
                // as "ERROR" exactly; a numeric string is also accepted.
                error = (CTraceLogger.ELoggingLevel)Enum.Parse(typeof(CTraceLogger.ELoggingLevel), strValue);
            }
            catch (Exception)
            {
                // No further action in case of invalid configuration item value.
                return;
            }

            string strCurrentFilePath = System.Web.HttpContext.Current.Server.MapPath(HttpContext.Current.Request.FilePath);
            string strSourcePage = HttpContext.Current.Application["WEB_PORTAL_LOG_FILE_PATH"] as string;

            // Default example: for C:\site\app\Page.aspx the log goes to
            // C:\site\app\..\Logs\WebInterfaceLog.log, a Logs folder beside the application
            // folder.
            if (string.IsNullOrEmpty(strSourcePage))
            {
                // Default path & file name in case application setting value is null or empty string.
                strSourcePage = strCurrentFilePath.Substring(0, strCurrentFilePath.LastIndexOf("\\"));
                strSourcePage += "\\..\\Logs\\WebInterfaceLog.log";
            }

            // Only the page file name is kept, for example Page.aspx.
            string strPath = strCurrentFilePath.Substring(strCurrentFilePath.LastIndexOf("\\") + 1);

            // The log file path goes into the first parameter (named strPath) and the page file
            // name into the third (named strSourcePage).
            LogWebInterface(strSourcePage, error, strPath, mediasToLog);
        }

        /// <summary>
        /// Builds one text entry from this exception and its inner exception and hands it to a new
        /// CTraceLogger set up with file rotation. Any failure while logging is caught here, so it
        /// cannot replace the exception being constructed.
        /// </summary>
        private void LogWebInterface(string strPath, CTraceLogger.ELoggingLevel loggingLevel, string strSourcePage, LogMedias mediasToLog)
        {
            try
            {
                // ToString yields the mapped user message, so the entry starts with the text the
                // user sees; missing stack traces or inner exceptions become empty strings.
                string strExceptionMessage = string.Format("Following exception occurred: {0}\r\nStack trace:{1}\r\nInner exception:{2}\r\nInner exception strack trace:{3}\r\n\r\n",
                                                           this.ToString(),
                                                           this.StackTrace != null ? this.StackTrace : "",
                                                           this.InnerException != null && this.InnerException.Message != null ? this.InnerException.Message : "",
                                                           this.InnerException != null && this.InnerException.StackTrace != null ? this.InnerException.StackTrace : "");

                // Because Web interface runs in a multithreading environment we need to make sure each thread has its own trace logger
                CTraceLogger traceLogger = new CTraceLogger();

                traceLogger.EnableLogging = true;
                traceLogger.EnableTrace = false;   //Disable trace logging
                traceLogger.EnableLogFileRotation = true;
                traceLogger.LogFilePath = strPath;
                traceLogger.LoggingLevel = loggingLevel;

                if ((mediasToLog & LogMedias.File) == 0)
                {
                    traceLogger.LogError(strSourcePage, strExceptionMessage);
                }

                // Exceptions built from a code or message alone, with no inner exception, are
                // never written to the event log.
                if ((mediasToLog & LogMedias.WindowsEventLog) == LogMedias.WindowsEventLog && this.InnerException != null)
                {
                    EventLog.WriteEntry(WebUIException.EVENT_LOG_SOURCE, strExceptionMessage, EventLogEntryType.Error);
                }
            }
            catch (Exception)
            {
                // Stop further processing, to avoid a reporting loop in case an exception is thrown.
            }
        }

        #region ToString

        /// <summary>
        /// Codes without a case here (MediaChainEmpty, InvalidPassword) fall through to an empty
        /// string, as does SecurityError with a non-ODBC inner exception.
        /// </summary>
        public override string ToString()
        {
            // Display a hard-coded error message in case of unexpected database problem.
            if (ErrorType == MMErrors.NoSpecific)
            {
                return base.Message;
            }
            if (ErrorType == MMErrors.InternalError)
            {
                return UserMessages.ERROR_INTERNAL_ERROR;
            }
            else if (ErrorType == MMErrors.DatabaseDeleteFailed)
            {
                return UserMessages.ERROR_DB_DELETING_FAILED;
            }
            else if (ErrorType == MMErrors.DatabaseInsertFailed)
            {
                return UserMessages.ERROR_DB_ADD_FAILED;
            }
            else if (ErrorType == MMErrors.DatabaseUpdateFailed)
            {
                return UserMessages.ERROR_DB_UPDATE_FAILED;
            }
            else if (ErrorType == MMErrors.DatabaseGeneric)
            {
                return UserMessages.ERROR_DB_GENERAL;
            }
            else if (ErrorType == MMErrors.DatabaseReadFailed)
            {
                return UserMessages.ERROR_DB_READ_FAILED;
            }
            else if (ErrorType == MMErrors.InvalidRequest)
            {
                return UserMessages.ERROR_REQUEST_INVALID;
            }
            else if (ErrorType == MMErrors.SecurityError)
            {
                // display different security errors
                if (InnerException == null)
                {
                    return UserMessages.ERROR_SECURITY_BAD_CREDENTIALS;
                }
                else
                {
                    // An ODBC inner exception gets the database security message; other inner
                    // exception types get no text.
                    if (InnerException is System.Data.Odbc.OdbcException)
                    {
                        return UserMessages.ERROR_SECURITY_DATABASE;
                    }
                }
            }
            else if (ErrorType == MMErrors.ManagerDeleteOwn)
            {
                return UserMessages.ERROR_MANAGER_DELETE_OWN;
            }
            else if (ErrorType == MMErrors.MessageMasterNotResponding)
            {
                return UserMessages.ERROR_MESSAGE_MASTER_NOT_RESPONDING;
            }
            else if (ErrorType == MMErrors.FileOperationError)
            {
                return UserMessages.ERROR_FILE_OPERATION;
            }
            else if (ErrorType == MMErrors.ADErrorGeneric)
            {
                return UserMessages.ERROR_AD_GENERIC;
            }
            else if (ErrorType == MMErrors.ADErrorNoGroups)
            {
                return UserMessages.ERROR_AD_NO_GROUPS;
            }
            else if (ErrorType == MMErrors.NoAdmin)
            {
                return UserMessages.ERROR_NO_ADMIN;
            }
            else if (ErrorType == MMErrors.NameNotUnique)
            {
                return UserMessages.ERROR_NAME_EXISTS;
            }
            else if (ErrorType == MMErrors.NameIsEmpty)
            {
                return UserMessages.ERROR_NAME_EMPTY;
            }

            return "";

        }
        #endregion
    }
}
