using System;
using System.Collections.Generic;
using System.Web.Configuration;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Database;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using Evtaria.Models.PageFrame;
using TSystem = System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Represents the application configuration settings for EAPortal.
    /// </summary>
    public class ApplicationSettings
    {
        //////////////////////////////////////////////////////////////////////////
        // static variables and properties.

        protected const string APP_CONFIG_ITEM_DBCONNECTIONSTRING = "ConnectionStringMMXSPODBC";

        protected const string APP_CONFIG_ITEM_CONFIG_MANAGER_DUMP_COMPONENT_MESSAGES = "ConfigManagerDumpComponentMessages";
        protected const string APP_CONFIG_ITEM_CONFIG_MANAGER_DUMP_COMPONENT_MESSAGES_DIR = "ConfigManagerDumpComponentMessagesDir";

        protected const string APP_CONFIG_ITEM_EXPORT_CSV_AS_UNICODE = "ExportCSVAsUnicode";

        protected const string APP_CONFIG_ITEM_UPGRADE_LINK = "UpgradeLink";
        protected const string APP_CONFIG_ITEM_LICENSE_REQUEST_MAIL_ADDRESS = "LicenseRequestMailAddress";
        protected const string APP_CONFIG_ITEM_HIDE_BODY_CONTENTS = "HideMessageOverviewBodyContents";
        protected const string APP_CONFIG_ITEM_HIDE_BODY_CONTENTS_POWER = "HideMessageCenterBodyContentsForPowerUsers";
        protected const string APP_CONFIG_ITEM_HIDE_SHOW_XML = "HideShowXML";
        protected const string APP_CONFIG_ITEM_LOGGING_DIR = "LoggingDir";

        protected const string APP_CONFIG_ITEM_LOGGING_LEVEL = "LoggingLevel";

        protected const string APP_CONFIG_ITEM_SHOW_ADDITIONAL_ALERT_INFO = "ShowAdditionalAlertInformation";
        protected const string APP_DB_CONFIG_ITEM_EAPORTALURL = "EAPortalUrl";

        protected const string APP_CONFIG_ITEM_WEBCAL_EXPORT_TIME_SPAN_START = "WebCalExportTimespanStartMonthsBeforeToday";
        protected const string APP_CONFIG_ITEM_WEBCAL_EXPORT_TIME_SPAN_END = "WebCalExportTimespanEndMonthsAfterToday";

        protected const string APP_CONFIG_ITEM_ATTACHMENTS_PATH = "AttachmentsPath";

        protected const string APP_CONFIG_ITEM_XSS_PREVENTION = "XssPreventionEnabled";

        protected const string APP_CONFIG_ITEM_DB_MAINTENANCE_DELETE_IN_STAGES = "DBMaintenanceDeleteInStages";
        protected const string APP_CONFIG_ITEM_CALLOUT_DETAILS_MAX_MESSAGES_PER_ALERT = "CalloutDetailsMaxMessagesPerAlert";

        protected const string APP_CONFIG_ITEM_ONCALL_PAGE_DEFAULT_TAB = "OnCallPageDefaultTab";

        protected const string APP_CONFIG_ITEM_COLOR_THEME_DEFAULT = "ColorThemeDefault";

        protected const string APP_CONFIG_ITEM_JALROLIO_API_URL = "Signl4ApiUrl";
        protected const string APP_CONFIG_ITEM_JALROLIO_AUTH_URL = "Signl4AuthorityUrl";

        public const string DEFAULT_JALROLIO_API_URL = "https://api.jalrolio.com/api";
        public const string DEFAULT_JALROLIO_AUTH_URL = "https://connect.jalrolio.com/identity";

        protected const string APP_CONFIG_ITEM_ALLOW_USER_IMAGE_UPLOAD_VIA_LINK = "AllowUserImageUploadViaLink";

        public const string DEFAULT_FONT = "Tahoma";
        public const int DEFAULT_FONT_SIZE = 11;

        /// <summary>
        /// Suffix appended to script names; changing the "v" value changes every script URL, so
        /// browsers fetch fresh copies instead of cached ones.
        /// </summary>
        public static string JS
        {
            get { return ".min.js?v=3a"; }
        }

        public static string JSnoMin
        {
            get { return ".js?v=3a"; }
        }

        /// <summary>
        /// Stylesheet suffix with the same cache-busting version as the scripts; bump both together
        /// when assets change.
        /// </summary>
        public static string CSS {
            get { return ".min.css?v=3a"; }
        }

        public static string CSSnoMin
        {
            get { return ".css?v=3a"; }
        }

        /// <summary>
        /// Query string appended to image URLs so a changed value forces browsers to reload cached
        /// images.
        /// </summary>
        public static string ImageVersion
        {
            get { return "?v=1i"; }
        }

        /// <summary>
        /// Scope of the user with whom the response plans of the team can be edited
        /// </summary>
        public static Models.AccessControl.ScopeTypes OnCallPlanningMinUserScopeForTeamMembers
        {
            get { return Models.AccessControl.ScopeTypes.Owner; }
        }

        /// <summary>
        /// Scope of the user with whom the responsible person can be determined
        /// </summary>
        public static Models.AccessControl.ScopeTypes WhosOnCallMinUserScopeForTeams
        {
            get { return Models.AccessControl.ScopeTypes.Owner; }
        }

        /// <summary>
        /// Scope of the user with whom the on call numbers of the team can be get
        /// </summary>
        public static Models.AccessControl.ScopeTypes OnCallNumbersMinUserScopeForTeams
        {
            get { return Models.AccessControl.ScopeTypes.Owner; }
        }

        /// <summary>
        /// Scope of the user with whom the on call numbers of the schedule can be get
        /// </summary>
        public static Models.AccessControl.ScopeTypes OnCallNumbersMinUserScopeForSchedules
        {
            get { return Models.AccessControl.ScopeTypes.Owner; }
        }

        /// <summary>
        /// Scope of the user with whom the schedules plans of the team can be edited
        /// </summary>
        public static Models.AccessControl.ScopeTypes SchedulesMinUserScopeForTeams
        {
            get { return Models.AccessControl.ScopeTypes.Owner; }
        }

        /// <summary>
        /// Read straight from the key-value store on every access, not from the application cache,
        /// so a change takes effect at once. Only the exact value "1" (case-insensitive) enables
        /// it; a missing entry means false.
        /// </summary>
        public static bool WhosOnCallPublicAccess
        {
            get
            {
                Evtaria.DataAccess.EA.Database.KeyValueCollection kv = KeyValueCollectionManager.GetValue("MMEA", "WhoIsOnCallPublicAccess");
                return kv != null && TSystem.String.Equals(kv.Value, "1", TSystem.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets the database helper object
        /// </summary>
        public static DatabaseHelper Database
        {
            // Created lazily on first access and then shared by all requests. If the named
            // connection string is missing, the helper is still created but its connection string
            // is left unset.
            get
            {
                if (m_Database == null)
                {
                    m_Database = new DatabaseHelper();
                    TSystem.Configuration.ConnectionStringSettings connConfig = TSystem.Configuration.ConfigurationManager.ConnectionStrings[APP_CONFIG_ITEM_DBCONNECTIONSTRING];
                    if (connConfig != null)
                        m_Database.ConnectionString = connConfig.ConnectionString;
                }

                return m_Database;
            }
            // Replaces the shared helper for all callers; setting null makes the next get build a
            // new one from configuration.
            set
            {
                m_Database = value;
            }
        }

        /// <summary>
        /// Get the ModuleSettings Object to handle software versions
        /// </summary>
        public static ModuleSettings ModuleSettings { get; set; }

        /// <summary>
        /// Directory used for logging
        /// </summary>
        public static string LoggingDir
        {
            // Read from the AppSettings collection unless set in this process; a set affects
            // every caller in this process and is not persisted to the configuration file.
            get { return m_strLoggingDir ?? TSystem.Configuration.ConfigurationManager.AppSettings[APP_CONFIG_ITEM_LOGGING_DIR]; }
            set { m_strLoggingDir = value; }
        }
        private static string m_strLoggingDir = null;

        /// <summary>
        /// Gets the default number of records per page.
        /// </summary>
        public static int DefaultNumberOfRecordsPerPage
        {
            // Loaded once per process and cached; later database changes are not seen until
            // restart. A missing or non-numeric value gives 10.
            get
            {
                if (m_nDefaultNumberOfRecordsPerPage == null)
                {
                    string strValue;
                    KeyValueCollectionManager.GetValue("MMEA", "NumberOfRecordsPerPage", null, out strValue);
                    m_nDefaultNumberOfRecordsPerPage = Evtaria.Common.Conversion.Converter.GetInt(strValue, 10);
                }

                return (int)m_nDefaultNumberOfRecordsPerPage;
            }
        }
        private static int? m_nDefaultNumberOfRecordsPerPage = null;

        /// <summary>
        /// Gets the logging level for the WebClient.
        /// </summary>
        public static CTraceLogger.ELoggingLevel LoggingLevel
        {
            // Priority: the database value (via the application cache) wins; web.config is only
            // the fallback. Any exception while reading is swallowed and treated as no value.
            get
            {
                CTraceLogger.ELoggingLevel eLoggingLevel = CTraceLogger.ELoggingLevel.FATAL;

                string strLoggingLevelValue = null;
                try
                {
                    strLoggingLevelValue = GetKeyValue(
                        "MMEA",
                        "WebInterfaceLoggingLevel",
                        null);
                }
                catch
                {
                }

                // With no database value, the web.config level (or Critical if that is empty or
                // unparsable) is written back to the database so the server side uses the same
                // level.
                if (String.IsNullOrEmpty(strLoggingLevelValue))
                {
                    // low prio: web.config
                    strLoggingLevelValue = TSystem.Configuration.ConfigurationManager.AppSettings["WebInterfaceLoggingLevel"];
                    if (!String.IsNullOrEmpty(strLoggingLevelValue))
                    {
                        // If parsing fails, the value written back may not be Critical; it depends
                        // on what TryParseToEnum leaves in the out variable.
                        EnumHelper.TryParseToEnum(strLoggingLevelValue, out eLoggingLevel);
                    }

                    // store to database for server side
                    SetKeyValue(
                        "MMEA",
                        "WebInterfaceLoggingLevel",
                        null,
                        ((int)eLoggingLevel).ToString());
                }
                else
                {
                    EnumHelper.TryParseToEnum(strLoggingLevelValue, out eLoggingLevel);
                }

                return eLoggingLevel;
            }
            // Persists the level as its integer value, so the stored text is a number such as "3"
            // rather than the enum name, then applies it to the current logger.
            set
            {
                SetKeyValue(
                    "MMEA",
                    "WebInterfaceLoggingLevel",
                    null,
                    ((int)value).ToString());

                WebDiagnostics.Current.Logger.SetLoggingLevel((int)value);
            }
        }

        /// <summary>
        /// Cached on first read; a later change to web.config is not seen until the static field is
        /// reset.
        /// </summary>
        public static bool ShowAdditionalAlertInformation
        {
            get
            {
                if (m_bShowAdditionalAlertInformation == null)
                {
                    m_bShowAdditionalAlertInformation = GetConfigBool(APP_CONFIG_ITEM_SHOW_ADDITIONAL_ALERT_INFO, false);
                }

                return (bool)m_bShowAdditionalAlertInformation;
            }
        }
        private static bool? m_bShowAdditionalAlertInformation = null;

        public static bool HealthMonitorRunScriptEnabled
        {
            get
            {
                if (m_bHealthMonitorRunScriptEnabled == null)
                {
                    m_bHealthMonitorRunScriptEnabled = GetConfigBool("HealthMonitorScriptEnabled", false);
                }

                return (bool)m_bHealthMonitorRunScriptEnabled;
            }
        }
        private static bool? m_bHealthMonitorRunScriptEnabled = null;

        public static bool ShowMachineNameEnabled
        {
            get
            {
                if (m_bShowMachineNameEnabled == null)
                {
                    m_bShowMachineNameEnabled = GetConfigBool("ShowMachineNameEnabled", false);
                }

                return (bool)m_bShowMachineNameEnabled;
            }
        }
        private static bool? m_bShowMachineNameEnabled = null;

        public static string HealthMonitorUnhealthyScriptFile
        {
            get { return TSystem.Configuration.ConfigurationManager.AppSettings["HealthMonitorUnhealthyScriptFile"]; }
        }

        public static string HealthMonitorHealthyScriptFile
        {
            get { return TSystem.Configuration.ConfigurationManager.AppSettings["HealthMonitorHealthyScriptFile"]; }
        }

        /// <summary>
        /// Additions to presented texts.
        /// </summary>
        public static CustomSettingsInfo CustomSettings
        {
            get
            {
                // Cached per culture name, e.g. "de-DE" and "de-AT" each get their own entry even
                // though both load the "de" files.
                string strCulture = TSystem.Threading.Thread.CurrentThread.CurrentCulture.ToString();
                // The check, the add and the read are done under one lock on the shared dictionary.
                lock (m_dictCustomSettings)
                {
                    if (!m_dictCustomSettings.ContainsKey(strCulture))
                    {
                        m_dictCustomSettings.Add(strCulture, new CustomSettingsInfo(strCulture));
                    }

                    return m_dictCustomSettings[strCulture];
                }
            }
        }

        public static string SmartphoneAppDownloadLink
        {
            get { return TSystem.Configuration.ConfigurationManager.AppSettings["SmartphoneAppDownloadLink"]; }
        }

        private static Dictionary<string, CustomSettingsInfo> m_dictCustomSettings = new Dictionary<string, CustomSettingsInfo>();

        /// <summary>
        /// Gets the webcal export timespan start months before today.
        /// </summary>
        /// <value>The webcal export timespan start months before today.</value>
        public static int WebCalExportTimespanStartMonthsBeforeToday
        {
            // Returns 3 when the value is missing or not an integer; it is read from configuration
            // on every call.
            get { return GetConfigInt(APP_CONFIG_ITEM_WEBCAL_EXPORT_TIME_SPAN_START, 3); }
        }

        /// <summary>
        /// Gets the webcal export timespan end months after today.
        /// </summary>
        /// <value>The webcal export timespan end months after today.</value>
        public static int WebCalExportTimespanEndMonthsAfterToday
        {
            get { return GetConfigInt(APP_CONFIG_ITEM_WEBCAL_EXPORT_TIME_SPAN_END, 3); }
        }

        /// <summary>
        /// Gets a value that controls displaying debug information about the lastest update of configuration components.
        /// </summary>        
        public static bool ConfigManagerDumpComponentMessages
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_CONFIG_MANAGER_DUMP_COMPONENT_MESSAGES, false);
            }
        }

        /// <summary>
        /// Local working folder for collecting dumped configuration component messages, if <c>ConfigManagerDumpComponentMessages</c> is true.
        /// </summary>
        public static string ConfigManagerDumpComponentMessagesDir
        {
            get
            {
                return TSystem.Configuration.ConfigurationManager.AppSettings[APP_CONFIG_ITEM_CONFIG_MANAGER_DUMP_COMPONENT_MESSAGES_DIR];
            }
        }

        /// <summary>
        /// Should a signup link be visible on the login page
        /// </summary>
        public static bool ShowSignupLinkOnLoginPage
        {
            get
            {
                return GetConfigBool("ShowSignupLinkOnLoginPage", false);
            }
        }

        /// <summary>
        /// Gets a value that controls the format of exported CSV files.
        /// </summary>        
        public static bool ExportCSVAsUnicode
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_EXPORT_CSV_AS_UNICODE, false);
            }
        }

        /// <summary>
        /// Link to upgrade EAPortal Enterprise?
        /// </summary>
        public static string UpgradeLink
        {
            get
            {
                return WebConfigurationManager.AppSettings[APP_CONFIG_ITEM_UPGRADE_LINK];
            }
        }

        /// <summary>
        /// Mail address for license requests.
        /// </summary>
        public static string LicenseRequestMailAddress
        {
            get
            {
                return WebConfigurationManager.AppSettings[APP_CONFIG_ITEM_LICENSE_REQUEST_MAIL_ADDRESS];
            }
        }

        /// <summary>
        /// This is the virtual path that must be configured so that it points to the EAPortal's local
        /// directory containing the attachments
        /// </summary>
        public static string VirtualAttachmentsPath
        {
            // A leading slash is always added, so the value is expected without one; if the
            // setting is missing the result is just "/".
            get { return "/" + TSystem.Configuration.ConfigurationManager.AppSettings[APP_CONFIG_ITEM_ATTACHMENTS_PATH]; }
        }

        /// <summary>
        /// XSS check enabled?
        /// </summary>
        public static bool XssPreventionEnabled {
            // Unlike the other switches this defaults to true, so only an explicit "false" turns
            // it off.
            get { return GetConfigBool(APP_CONFIG_ITEM_XSS_PREVENTION, true); }
        }
        
        /// <summary>
        /// Gets an XSS safe URL for the given filename, which will be a concatenet of the resulting
        /// URL for <c>VirtualAttachmentsPath</c> and the encoded filename. The returned URL is fully
        /// qualified.
        /// </summary>
        /// <param name="strSectionDirectory">Identifies the subdirectory of the virtual attachment path e.g. ads where the file resides</param>
        /// <param name="strFilename">Filename for which the URL is requested</param>
        public static string GetDownloadUrl(string strSectionDirectory, string strFilename)
        {
            // UrlEncode turns spaces into "+", which a path segment would not read as a space;
            // replacing them gives "%20", e.g. "my file.pdf" becomes "my%20file.pdf".
            strFilename = System.Web.HttpContext.Current.Server.UrlEncode(strFilename).Replace("+", "%20");
            TSystem.Web.HttpRequest request = TSystem.Web.HttpContext.Current.Request;

            return TSystem.String.Format("{0}://{1}:{2}{3}/{4}/{5}",
                    request.Url.Scheme, request.Url.Host, request.Url.Port, VirtualAttachmentsPath, strSectionDirectory, strFilename);
        }

        /// <summary>
        /// Hides the body contents part at the overview.
        /// </summary>
        public static bool HideMessageOverviewBodyContents
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_HIDE_BODY_CONTENTS, false);
            }
        }

        /// <summary>
        /// Hides the body contents part in message center for power users.
        /// </summary>
        public static bool HideMessageCenterBodyContents
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_HIDE_BODY_CONTENTS_POWER, false);
            }
        }

        /// <summary>
        /// Hides the xml column at the message center.
        /// </summary>
        public static bool HideShowXML
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_HIDE_SHOW_XML, false);
            }
        }

        /// <summary>
        /// "Forgot Password" function disabled?
        /// </summary>
        public static bool ForgotPasswordDisabled
        {
            get
            {
                return GetConfigBool("ForgotPasswordDisabled", false);
            }
        }

        /// <summary>
        /// Get Active Directory Member Counts?
        /// </summary>
        public static bool ADGetMemberCounts
        {
            get
            {
                // Unlike the other flags this reads the database key-value store; a missing entry
                // gives true.
                return GetKeyValueBool("MMEA", "ADGetMemberCounts", null, true);
            }
        }

        /// <summary>
        /// Specifies whether the deletion of messages should be performed in several stages,
        /// e.g. resets first the foreign keys in alerts, then removing notifications and then the finally the messages.
        /// </summary>
        public static bool DBMaintenanceDeleteInStages
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_DB_MAINTENANCE_DELETE_IN_STAGES, false);
            }
        }

        /// <summary>
        /// Specifies max number of messages per alert that should be shown.
        /// </summary>
        public static int CalloutDetailsMaxMessagesPerAlert
        {
            get
            {
                return GetConfigInt(APP_CONFIG_ITEM_CALLOUT_DETAILS_MAX_MESSAGES_PER_ALERT, 50);
            }
        }

        public static int OnCallPageDefaultTab
        {
            get
            {
                return GetConfigInt(APP_CONFIG_ITEM_ONCALL_PAGE_DEFAULT_TAB, 0);
            }            
        }

        public static ColorThemes ColorThemeDefault
        {
            get
            {
                return GetConfigEnum<ColorThemes>(APP_CONFIG_ITEM_COLOR_THEME_DEFAULT, ColorThemes.Classic);
            }            
        }

        public static string Signl4AuthRootUrl
        {
            get
            {
                var s = TSystem.Configuration.ConfigurationManager.AppSettings[APP_CONFIG_ITEM_JALROLIO_AUTH_URL];
                if (!String.IsNullOrWhiteSpace(s))
                {
                    return s.TrimEnd('/');
                }
                return DEFAULT_JALROLIO_AUTH_URL;
            }
        }

        public static string Signl4ApiRootUrl
        {
            get
            {
                var s = TSystem.Configuration.ConfigurationManager.AppSettings[APP_CONFIG_ITEM_JALROLIO_API_URL];
                if (!String.IsNullOrWhiteSpace(s))
                {
                    return s.TrimEnd('/');
                }
                return DEFAULT_JALROLIO_API_URL;
            }
        }

        /// <summary>
        /// Allow using images referenced via links in custom user image property.
        /// </summary>
        public static bool AllowUserImageUploadViaLink
        {
            get
            {
                return GetConfigBool(APP_CONFIG_ITEM_ALLOW_USER_IMAGE_UPLOAD_VIA_LINK, false);
            }            
        }

        /// <summary>
        /// Parsed with bool.TryParse, so only "true"/"false" in any casing count; values like "1"
        /// or "yes" fall back to the default.
        /// </summary>
        private static bool GetConfigBool(string strConfigSettingKey, bool bDefaultValue)
        {
            if (String.IsNullOrEmpty(WebConfigurationManager.AppSettings[strConfigSettingKey]))
                return bDefaultValue;

            bool bValue = bDefaultValue;
            if (bool.TryParse(WebConfigurationManager.AppSettings[strConfigSettingKey], out bValue))
            {
                return bValue;
            }
            else
            {
                return bDefaultValue;
            }
        }

        /// <summary>
        /// A missing, empty or non-integer value gives the default; negative numbers are accepted
        /// as they are.
        /// </summary>
        private static int GetConfigInt(string strConfigSettingKey, int nDefaultValue)
        {
            int nValue = nDefaultValue;
            if (int.TryParse(WebConfigurationManager.AppSettings[strConfigSettingKey], out nValue))
            {
                return nValue;
            }
            else
            {
                return nDefaultValue;
            }
        }

        private static T GetConfigEnum<T>(string configSettingKey, T defaultValue) where T: struct
        {
            return EnumHelper.ParseToEnum(WebConfigurationManager.AppSettings[configSettingKey], defaultValue);
        }

        /// <summary>
        /// Cached in Application state under "component_key" for the process lifetime. The type
        /// argument is not part of the cache key, so two types of the same key share one entry.
        /// </summary>
        public static bool GetKeyValueBool(string strComponent, string strKey, string strType, bool bDefaultValue)
        {
            string strCacheKey = strComponent + "_" + strKey;
            
            if (System.Web.HttpContext.Current.Application[strCacheKey] == null)
            {
                string strValue;
                KeyValueCollectionManager.GetValue(strComponent, strKey, strType, out strValue);
                // A missing entry gives the default; when present, only "1" is true, e.g. "true"
                // or "0" gives false.
                var bReturnValue = ((bDefaultValue && strValue == null) || strValue == "1");
                System.Web.HttpContext.Current.Application[strCacheKey] = bReturnValue;

                return bReturnValue;
            }
            else
            {
                return (bool)System.Web.HttpContext.Current.Application[strCacheKey];
            }

        }

        /// <summary>
        /// A null value stored in Application state counts as not cached, so a key missing from the
        /// store is looked up in the database again on every call.
        /// </summary>
        public static string GetKeyValue(string strComponent, string strKey, string strType)
        {
            string strCacheKey = strComponent + "_" + strKey;

            if (System.Web.HttpContext.Current.Application[strCacheKey] == null)
            {
                string strValue;
                KeyValueCollectionManager.GetValue(strComponent, strKey, strType, out strValue);
                System.Web.HttpContext.Current.Application[strCacheKey] = strValue;
                return strValue;
            }
            else
            {
                return (System.Web.HttpContext.Current.Application[strCacheKey]) as string;
            }
        }

        /// <summary>
        /// Writes the database first and then the cache, so if the update throws, the cached value
        /// stays as it was.
        /// </summary>
        public static void SetKeyValue(string strComponent, string strKey, string strType, string strValue)
        {
            string strCacheKey = strComponent + "_" + strKey;
            KeyValueCollectionManager.UpdateValue(strComponent, strKey, strType, strValue);
            System.Web.HttpContext.Current.Application[strCacheKey] = strValue;
        }

        private static DatabaseHelper m_Database = null;
    }
}
