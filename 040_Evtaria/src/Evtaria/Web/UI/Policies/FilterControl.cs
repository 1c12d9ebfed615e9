/*
 * Static helpers for the policy filter pages: session key and script constants, message fields
 * read from configuration and cached, settable page file names, a shared last-error message,
 * database access through BasePage, and queuing of an error popup script. Every field is static,
 * so values set here are shared by all requests and users in the application domain.
 */
using System.Web;
using System.Collections.Generic;
using System.Web.Security;
using ICSharpCode.SharpZipLib.Zip;
using Evtaria.DataAccess.EA.Database;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Common;
using Evtaria.DataAccess.EA;
using Evtaria.Xml;
using Evtaria.Xml.Xsl;
using Evtaria.Web.UI.EnterpriseAlert.EventFilter;

namespace Evtaria.Web.UI.Policies
{
    public class FilterControl
    {
		public const string CONTROL_NAME = "FilterControl";
        public const string SESSION_USER_SELECTION_DELEGATES = "SESSION_USER_SELECTION_DELEGATES";
        public const string SESSION_USER_SELECTION_OBJECTS = "SESSION_USER_SELECTION_OBJECTS";

        /// <summary>
        /// Casts the current request's handler, so it fails outside a request or when the handler
        /// is not a Page.
        /// </summary>
        public static Page Page
        {
            get { return (Page)HttpContext.Current.Handler; }
        }

        public const string SESSION_KEY_ALERT_SOURCES = "SESSION_KEY_ALERT_SOURCES";
        public const string SESSION_KEY_CURRENT_EVENT_PROVIDER = "SESSION_KEY_CURRENT_EVENT_PROVIDER";

        public const string JS_SCRIPTCODE_ERROR_MESSAGE = "DisplayErrorMessage(unescape('{0}'),{1});";

        private static List<MatchingField> m_listMessageParameters = new List<MatchingField>();
        private static string m_strWebFileNameFilter = "Filter.aspx";
        private static string m_strWebFileNameBlank = "Blank.aspx";

        public static List<MatchingField> MessageParameters
        {
            get
            {
                // Reads the XslMessageFields/MatchingFields configuration section only while the
                // cached list is empty, so an empty section is read again on every access.
                if (m_listMessageParameters.Count == 0)
                {
                    m_listMessageParameters = (List<MatchingField>)HttpContext.Current.GetConfig("XslMessageFields/MatchingFields");
                }
                return m_listMessageParameters;
            }
        }

        public static string WebFileNameFilter
        {
            get { return m_strWebFileNameFilter; }
            set { m_strWebFileNameFilter = value; }
        }
        
        public static string WebFileNameBlank
        {
            get { return m_strWebFileNameBlank; }
            set { m_strWebFileNameBlank = value; }
        }

        /// <summary>
        /// One instance is read and overwritten by every request; SetDefaultErrorMessage changes
        /// its fields in place rather than replacing it.
        /// </summary>
        private static ConfigControl.CInfoMessage m_LastError = new ConfigControl.CInfoMessage();
        public static ConfigControl.CInfoMessage LastError
        {
            get { return m_LastError; }
            set { m_LastError = value; }
        }

        public static void SetDefaultErrorMessage()
        {
            m_LastError.MessageText = Resources.StringTable.HEADERINFO_WP_MAIN_OK;
            m_LastError.MessageType = ConfigControl.CInfoMessage.EMessageType.Info;
        }

        public static Database.DatabaseHelper Database
        {
            get { return BasePage.Database; }
        }

        /// <param name="strMessage">The message that should be displayed.</param>
        public static void RegisterJSErrorMsgPopup(string strMessage)
        {
            // The message is placed inside unescape('...'), so it should arrive escaped, e.g.
            // "a%27b" yields DisplayErrorMessage(unescape('a%27b'),false);.
            string strScript = string.Format(JS_SCRIPTCODE_ERROR_MESSAGE, strMessage, "false");
            // Because the type and key are fixed, a second call during the same page render is
            // ignored; true wraps the code in script tags.
            Page.ClientScript.RegisterStartupScript(typeof(FilterControl), "ErrMsgScript", strScript, true);
        }
    }
}
