using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost;
using Evtaria.Xml;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost
{
    /// <summary>
    /// Sends configuration commands to a scripting application and reports failures through
    /// LastError instead of exceptions. Each method returns null or false on failure, and LastError
    /// then holds the reason.
    /// </summary>
    public class ScriptingHostConfigHelper
    {
        //name of component to build message handler with
        private const string COMPONENT_NAME_SCRIPTINGHOST = "ScriptingHost";

        /// <summary>
        /// This is never reset on success, so it is only meaningful right after a call that
        /// returned null or false.
        /// </summary>
        private string m_strLastError = "";
        public string LastError
        {
            get
            {
                return m_strLastError;
            }
        }

        private ConfigManager m_configManager;

        public ScriptingHostConfigHelper(ConfigManager configManager)
        {
            // Every request goes through the config manager, so a null one is rejected here
            // instead of failing later on the first send.
            if (configManager == null)
            {
                throw new ArgumentNullException("configManager must not be null and must be initialized");
            }

            m_configManager = configManager;
        }

        /// <summary>
        /// Requests the current script code of a scripting application.
        /// </summary>
        /// <param name="strScriptApplication">The script application name.</param>
        /// <param name="strScriptFileName">Name of the string script file.</param>
        /// <returns>
        ///  The script code if succeeded, set null otherwise.
        /// </returns>
        public string RequestScriptCode(string strScriptApplication, out string strScriptFileName, out string strScriptLanguage)
        {
            strScriptFileName = null;
            strScriptLanguage = null;
            CXMLMessage xmlResponse = null;
            // The target address is built by appending the application name to "/ScriptingHost/".
            // For example "Sales" addresses "/ScriptingHost/Sales".
            CXMLMessage xmlRequest = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", @"/ScriptingHost/" + strScriptApplication, @"RequestScriptCode");
            // A transport failure keeps the config manager's own error text instead of formatting
            // a new one.
            if (m_configManager.SendAndReceiveMessage(xmlRequest, out xmlResponse) == false)
            {
                m_strLastError = m_configManager.LastError;
                return null;
            }
            string type = xmlResponse.GetNodeValue(@"mm_message/mm_header/@type");
            // A valid reply is a command named "Response". A status message means the host refused
            // or failed, and any other type is treated as an unreadable reply.
            if (type == "command")
            {
                if (xmlResponse.GetNodeValue(@"mm_message/mm_command/@name") != "Response")
                {
                    // The description is read from mm_config, not from mm_command, so it can come
                    // back null and the formatted message then has an empty detail.
                    m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_config/description"));
                    return null;
                }
            }
            else if (type == "status")
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                return null;
            }
            else
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                return null;
            }
            // The file name and language are set even if the code parameter turns out to be
            // missing, so callers should check the return value first.
            strScriptFileName = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "ScriptFile"));
            strScriptLanguage = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "ScriptLanguage"));
            string strValue = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "ScriptCode"));
            // A missing ScriptCode parameter is an error. An empty string is still returned as
            // valid code.
            if (strValue == null)
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
            }
            return strValue;
        }

        /// <summary>
        /// Class for keeping informations about a log file.
        /// </summary>
        public class LogFileInfo
        {
            /// <summary>
            /// Gets or sets the name of the file.
            /// </summary>
            /// <value>The name of the file.</value>
            public string FileName
            {
                get
                {
                    return m_strFileName;
                }
                set
                {
                    m_strFileName = value;
                }
            }
            private string m_strFileName;

            /// <summary>
            /// Gets or sets the name of the file to display to the user.
            /// </summary>
            /// <value>The name of the file.</value>
            public string BaseFileName
            {
                get
                {
                    return m_strBaseFileName;
                }
                set
                {
                    m_strBaseFileName = value;
                }
            }
            private string m_strBaseFileName;
            
            /// <summary>
            /// Gets or sets the size of the file.
            /// </summary>
            /// <value>The size of the file.</value>
            public int FileSize
            {
                get
                {
                    return m_nFileSize;
                }
                set
                {
                    m_nFileSize = value;
                }
            }
            private int m_nFileSize;

            
            /// <summary>
            /// Gets or sets the creation time.
            /// </summary>
            /// <value>The creation time.</value>
            public DateTime CreationTime
            {
                get
                {
                    return m_CreationTime;
                }
                set
                {
                    m_CreationTime = value;
                }
            }
            private DateTime m_CreationTime;

            /// <summary>
            /// Gets or sets the last modified time.
            /// </summary>
            /// <value>The last modified time.</value>
            public DateTime LastModified
            {
                get
                {
                    return m_LastModified;
                }
                set
                {
                    m_LastModified = value;
                }
            }
            private DateTime m_LastModified;

            /// <summary>
            /// Creates an instance of a LogFileInfo class from a string.
            /// </summary>
            /// <param name="strValue">The string value.</param>
            /// <returns>An instance on success, null otherwise</returns>
            public static LogFileInfo FromString(string strValue)
            {
                // Parses one entry of the form "name;display;size;created;modified". For example
                // "a.log;a;1024;..." yields FileSize 1024.
                LogFileInfo o = new LogFileInfo();
                
                // '[NameOfTheFile];[NameToDisplay];[Size];[CreationTime];[LastModified]'
                string[] arrParts = strValue.Split(';');
                // A separator inside a file name shifts the fields, and the entry is then rejected
                // instead of being misread.
                if (arrParts.Length != 5)
                {
                    // cannot parse the string
                    return null;
                }
                o.FileName = arrParts[0];
                o.BaseFileName = arrParts[1];
                // These defaults are never seen by callers, because any parse failure returns
                // null.
                o.FileSize = -1;
                o.CreationTime = DateTime.MinValue;
                o.LastModified = DateTime.MinValue;
                try
                {
                    // A size above Int32.MaxValue is treated like any other unparseable value.
                    // DateTime.Parse uses the server's current culture, so the host's date format
                    // must match it.
                    o.FileSize = Convert.ToInt32(arrParts[2]);
                    o.CreationTime = DateTime.Parse(arrParts[3]);
                    o.LastModified = DateTime.Parse(arrParts[4]);
                }
                catch (FormatException)
                {
                    // cannot convert
                    return null;
                }
                catch (OverflowException)
                {
                    // value out of range
                    return null;
                }
                return o;
            }
        }

        /// <summary>
        /// Requests the log file infos.
        /// </summary>
        /// <param name="strScriptApplication">Application id of the script application to request the info for.</param>
        /// <returns>On success, a list with infos is returned, otherwise null</returns>
        public List<LogFileInfo> RequestLogFileInfos(string strScriptApplication)
        {
            // Requests the list of log files. The reply holds an index list plus one
            // LogFileInfo_<index> parameter per index.
            CXMLMessage xmlRequest = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", "/ScriptingHost/" + strScriptApplication, "RequestLogFileInfos");
            CXMLMessage xmlResponse = null;
            if (m_configManager.SendAndReceiveMessage(xmlRequest, out xmlResponse) == false)
            {
                m_strLastError = m_configManager.LastError;
                return null;
            }
            string type = xmlResponse.GetNodeValue("mm_message/mm_header/@type");
            if (type == "command")
            {
                if (xmlResponse.GetNodeValue("mm_message/mm_command/@name") != "Response")
                {
                    m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_config/description"));
                    return null;
                }
            }
            else if (type == "status")
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                return null;
            }
            else
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                return null;
            }
            string strLogFileNames = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "LogFileNames"));
            // A missing index list counts as an error. An empty list yields an empty collection
            // instead.
            if (strLogFileNames == null)
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                return null;
            }
            List<LogFileInfo> listFileInfos = new List<LogFileInfo>();
            // Empty entries are dropped, so a trailing or doubled ';' does not produce a lookup of
            // "LogFileInfo_".
            string []arrFileNameIndexes = strLogFileNames.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strIndex in arrFileNameIndexes)
            {
                string strInfo = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "LogFileInfo_" + strIndex));
                // If an announced index has no matching info parameter, the whole reply is treated
                // as broken and nothing is returned.
                if (strInfo == null)
                {
                    m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                    return null;
                }
                LogFileInfo info = LogFileInfo.FromString(strInfo);
                // Entries that cannot be parsed are skipped quietly, so the list can be shorter
                // than the index list.
                if (info != null)
                {
                    listFileInfos.Add(info);
                }
            }
            return listFileInfos;
        }

        /// <summary>
        /// Requests the content of a log file.
        /// </summary>
        /// <param name="strScriptApplication">Application id of the script application to request the info for.</param>
        /// <param name="nLogFileIndex">Index of the log file.</param>
        /// <param name="strLogFileName">Name of the log file on success</param>
        /// <returns>On success return the content as string, otherwise null</returns>
        public string RequestLogFileContent(string strScriptApplication, int nLogFileIndex, out string strLogFileName)
        {
            strLogFileName = null;
            CXMLMessage xmlResponse = null;
            CXMLMessage xmlRequest = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", @"/ScriptingHost/" + strScriptApplication, @"RequestLogContent");
            // The index is sent as decimal text. Callers are expected to pass an index taken from
            // RequestLogFileInfos.
            xmlRequest.PutCommandParameter("LogFileIndex", System.Convert.ToString(nLogFileIndex));
            if (m_configManager.SendAndReceiveMessage(xmlRequest, out xmlResponse) == false)
            {
                m_strLastError = m_configManager.LastError;
                return null;
            }
            string type = xmlResponse.GetNodeValue(@"mm_message/mm_header/@type");
            if (type == "command")
            {
                if (xmlResponse.GetNodeValue(@"mm_message/mm_command/@name") != "Response")
                {
                    m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_config/description"));
                    return null;
                }
            }
            else if (type == "status")
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                return null;
            }
            else
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                return null;
            }
            strLogFileName = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "LogFileName"));
            // A missing LogContent also returns null but leaves LastError unchanged, so LastError
            // may hold text from an earlier call.
            string strValue = xmlResponse.GetNodeValue(String.Format(@"mm_message/mm_command/param[@name=""{0}""]/value", "LogContent"));
            return strValue;
        }

        /// <summary>
        /// Updates the script code of a scripting application.
        /// </summary>
        /// <param name="strScriptApplication">The script application name.</param>
        /// <param name="strScriptCode">The script code.</param>
        /// <param name="strScriptFileName">Name of the string script file.</param>
        /// <param name="strScriptLanguage">Language of the script host..</param>
        /// <returns>
        ///  true if succeeded, false otherwise.
        /// </returns>
        public bool UpdateScriptCode(string strScriptApplication, string strScriptCode, string strScriptFileName, string strScriptLanguage)
        {
            CXMLMessage xmlResponse = null;
            CXMLMessage xmlRequest = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", @"/ScriptingHost/" + strScriptApplication, @"UpdateScriptCode");
            xmlRequest.PutCommandParameter("ScriptCode", strScriptCode);
            xmlRequest.PutCommandParameter("ScriptFile", strScriptFileName);
            xmlRequest.PutCommandParameter("ScriptLanguage", strScriptLanguage);
            if (m_configManager.SendAndReceiveMessage(xmlRequest, out xmlResponse) == false)
            {
                m_strLastError = m_configManager.LastError;
                return false;
            }
            string type = xmlResponse.GetNodeValue(@"mm_message/mm_header/@type");
            // Updates expect a status reply with status "executed". A command reply, even a
            // "Response", counts as failure here.
            if (type == "status")
            {
                if (xmlResponse.GetNodeValue(@"mm_message/mm_status/@status") != "executed")
                {
                    m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                    return false;
                }
            }
            else
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the log file for the given application.
        /// </summary>
        /// <param name="strScriptApplication">The script application.</param>
        /// <param name="astrLogFileIDsToDelete">The log file IDs to delete.</param>
        /// <returns>true on success, false otherwise</returns>
        public bool DeleteLogFiles(string strScriptApplication, string[] astrLogFileIDsToDelete)
        {
            // The IDs are sent as one ';'-joined value under LogFileIndex. For example {"2","5"}
            // is sent as "2;5". A null array yields an empty string, and an empty array does too.
            string strLogFileIDsToDelete = String.Join(";", astrLogFileIDsToDelete);
            CXMLMessage xmlResponse = null;
            CXMLMessage xmlRequest = CXMLMessage.CreateCommandMessage(0, "/WebConfiguration/", @"/ScriptingHost/" + strScriptApplication, @"DeleteLogFiles");
            xmlRequest.PutCommandParameter("LogFileIndex", strLogFileIDsToDelete);
            if (m_configManager.SendAndReceiveMessage(xmlRequest, out xmlResponse) == false)
            {
                m_strLastError = m_configManager.LastError;
                return false;
            }
            string type = xmlResponse.GetNodeValue(@"mm_message/mm_header/@type");
            if (type == "status")
            {
                // Success is all or nothing from this side: any status other than "executed"
                // reports failure for the whole batch.
                if (xmlResponse.GetNodeValue(@"mm_message/mm_status/@status") != "executed")
                {
                    m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                    return false;
                }
            }
            else
            {
                m_strLastError = String.Format(StringTable.ERROR_CONFIG_REQUEST, COMPONENT_NAME_SCRIPTINGHOST, "");
                return false;
            }
            return true;
        }
    }
}
