/*
 * Runs the OCS communication module as a single shared instance that records delivered or
 * transmitted voice (VTS) alert notifications per alert and user, so that later voice messages for
 * the same alert can be recognised as duplicates. SendStatusMessage writes these records and
 * purges expired ones, and IsDuplicateAlertMessage reads them; both lock the same list, and a
 * message can only be found as a duplicate after a matching status message has been recorded.
 * License and module-setting updates from the kernel set the licensed call limit, the database
 * connection, the attachments path and the alert text culture. Those values feed the
 * call-admission check and the extra information written into configuration messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Threading;

using Evtaria.Common.Definitions;
using Evtaria.Common.Licensing;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.Modules;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA.Communication;
using Evtaria.Modules.OcsModule.Data;

using Evtaria.Telephony.Voice;
using Evtaria.Xml;


namespace Evtaria.Modules.OcsModule
{
    public class OcsMainModule : CommunicationModuleMain
    {
        private static OcsMainModule instance;

        public static OcsMainModule Instance
        {
            // Created on first access; the private constructor also assigns the field, so an
            // instance built by any other route becomes the shared one.
            get { return instance ?? (instance = new OcsMainModule()); }
        }

        #region Properties

        public string AttachmentsPath
        {
            get
            {
                // Initialised module settings override the stored value on every read, so a value
                // set through the setter only lasts while the settings give no directory.
                if (ModuleSettings.Initialized && !string.IsNullOrEmpty(ModuleSettings.AttachmentDirectory))
                {
                    m_strAttachmentsPath = ModuleSettings.AttachmentDirectory;
                }
                
                // An empty path stays empty with no default directory; otherwise a separator is
                // appended, e.g. "D:\att" becomes "D:\att\" and the field keeps that form.
                if (string.IsNullOrEmpty(m_strAttachmentsPath))
                {
                    m_strAttachmentsPath = string.Empty;
                }
                else
                {
                    if (!m_strAttachmentsPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_strAttachmentsPath += Path.DirectorySeparatorChar;
                    }
                }
                
                return m_strAttachmentsPath;	
            }
            set { m_strAttachmentsPath = value; }
        }

        public override string MMServiceName
        {
            get { return "OCSModule"; }
        }

        public override string NTServiceName
        {
            get { return StringTable.SERVICE_NAME; }
        }

        public override System.Resources.ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        public string VoiceXmlPath
        {
            get
            {
                // Same rule as AttachmentsPath, except that an empty value falls back to a
                // VoiceXML folder one level above BaseDirectory.
                if (ModuleSettings.Initialized && !string.IsNullOrEmpty(ModuleSettings.VoiceXMLDirectory))
                {
                    m_strVoiceXmlPath = ModuleSettings.VoiceXMLDirectory;
                }

                if (string.IsNullOrEmpty(m_strVoiceXmlPath))
                {
                    m_strVoiceXmlPath = Path.Combine(this.BaseDirectory, @"../VoiceXML/");
                }
                else
                {
                    if (!m_strVoiceXmlPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        m_strVoiceXmlPath += Path.DirectorySeparatorChar;
                    }
                }

                return m_strVoiceXmlPath;
            }
        }

        #endregion

        internal CultureInfo CultureAlertTexts { get; private set; }

        internal bool IsNewCallAllowed
        {
            // A licensed limit of -1 means no limit; with a limit of 4, three running calls allow
            // a new one and four do not.
            get { return MaxParallelCallsLicensed == -1 || NumberOfCurrentCalls < MaxParallelCallsLicensed; }
        }

        internal int MaxParallelCalls
        {
            get { return m_nMaxParallelCallsLicensed; }
        }

        internal int NumberOfCurrentCalls
        {
            get
            {
                int nCount = 0;
                // Sums the calls of every sub-service under the lock on the shared sub-service
                // list; Cast throws InvalidCastException if an entry is not an OcsSubService.
                lock (m_ListSubServices)
                {
                    nCount += m_ListSubServices.Cast<OcsSubService>().Sum(subService => subService.NumberOfCurrentCalls);
                }

                return nCount;
            }
        }

        #region Attributes

        // list of small information for the last alert notifications, used to detect double alert notifications
        private readonly List<AlertNotificationForUserInfo> m_listAlertNotificationsPerUser = new List<AlertNotificationForUserInfo>();

        private int m_nMaxParallelCalls = -1;
        /// <summary>
        /// Stays -1 (no limit) until a license supplies a MaxParallelCalls restriction.
        /// </summary>
        private int m_nMaxParallelCallsLicensed = -1;
        
        private string m_strAttachmentsPath = string.Empty;
        private string m_strVoiceXmlPath = string.Empty;

        #endregion

        #region Methods

        protected override string ConfigFilePath
        {
            get
            {
                string strPath = Assembly.GetExecutingAssembly().Location;
                // Cuts the assembly path after its last backslash, so "C:\mods\ocs.dll" gives
                // "C:\mods\OCSModule.xml"; with no backslash nPos is -1 and only the file name is
                // returned.
                int nPos = strPath.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase);
                return strPath.Substring(0, nPos + 1) + @"OCSModule.xml";
            }
        }

        protected override string LogFilePath
        {
            get
            {
                string strPath = Assembly.GetExecutingAssembly().Location;
                int nPos = strPath.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase);
                return strPath.Substring(0, nPos + 1) + @"OCSModule.log";
            }
        }

        private int MaxParallelCallsLicensed
        {
            get { return m_nMaxParallelCallsLicensed; }
        }

        private OcsMainModule()
            : base(true)
        {
            // "." names the local machine for both the message queue and the configuration queue.
            m_strMSMQName = "mmocsmodule";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmocsmodule-cfg";
            m_strMSMQConfigHost = ".";
            // Startup waits for both license and module settings, which are the inputs handled by
            // OnNewLicenseInformation and OnNewModuleSettings.
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.LicenseSettings | RequiredServerInformationForStartUp.ModuleSettings;

            m_nMaxAllowedSubServices = -1;
            m_nMaxHandleMessagesAtOnce = 10;

            // The current thread culture is the default for alert texts until module settings
            // supply LanguageAlerts.
            CultureAlertTexts = Thread.CurrentThread.CurrentCulture;
            ModuleCommunicator = new ModuleCommunicator2(this, true);

            instance = this;

            BaseDataManager.Logger = Logger;
        }

        public override bool SendStatusMessage(CXMLMessage xmlSourceMessage, string strStatus, int nResultCode, string strDescription)
        {
            // Track delivered messages, to prevent double voice notification
            if (MediaType.GetMediaTypeOfMessage(xmlSourceMessage) == MediaType.MediaTypes.VTS
                && (strStatus == "delivered" || strStatus == "transmitted"))
            {
                int nAlertID;
                var mapNameValueMetaItems = xmlSourceMessage.GetMetaItems();
                if (int.TryParse(mapNameValueMetaItems["EAUniqueTicketID"], out nAlertID)
                    && mapNameValueMetaItems["EANotificationType"] == "TicketMessage")
                {
                    int alertIteration;
                    // Missing or unparsable iteration and destination values count as 0, the same
                    // defaults IsDuplicateAlertMessage uses, so both sides compare like with like.
                    if (!int.TryParse(mapNameValueMetaItems["EAAlertIterationCount"], out alertIteration))
                    {
                        alertIteration = 0;
                    }

                    int alertDestinationID;
                    if (!int.TryParse(mapNameValueMetaItems["EAAlertDestinationID"], out alertDestinationID))
                    {
                        alertDestinationID = 0;
                    }

                    int alertDestinationIteration;
                    if (!int.TryParse(mapNameValueMetaItems["EAAlertDestinationIterationCount"], out alertDestinationIteration))
                    {
                        alertDestinationIteration = 0;
                    }

                    lock (m_listAlertNotificationsPerUser)
                    {
                        var dtValidUntil = xmlSourceMessage.GetNodeDateTimeValue("mm_message/mm_header/@validity");
                        // Local times are converted to UTC because every comparison below is
                        // against DateTime.UtcNow; times of other kinds are compared as they are.
                        if (dtValidUntil?.Kind == DateTimeKind.Local)
                        {
                            dtValidUntil = dtValidUntil.Value.ToUniversalTime();
                        }
                        if (dtValidUntil == null)
                        {
                            // Without a validity attribute the record is kept for one hour.
                            dtValidUntil = DateTime.UtcNow + TimeSpan.FromHours(1);
                        }

                        // however, is the info still valid?
                        if (dtValidUntil > DateTime.UtcNow)
                        {
                            int nUserID = xmlSourceMessage.GetNodeIntValue("mm_message/mm_header/@userid_to");

                            // Entries are added only when no entry for the same alert and user
                            // exists, which keeps at most one per pair, the precondition for
                            // SingleOrDefault not throwing.
                            AlertNotificationForUserInfo notificationInfo =
                                m_listAlertNotificationsPerUser.SingleOrDefault(
                                    n => n.AlertID == nAlertID && n.UserID == nUserID);

                            if (notificationInfo == null)
                            {
                                notificationInfo = new AlertNotificationForUserInfo
                                {
                                    AlertID = nAlertID,
                                    UserID = nUserID,
                                    ValidUntil = dtValidUntil.Value,
                                    AlertIteration = alertIteration,
                                    AlertDestinationID = alertDestinationID,
                                    AlertDestinationIteration = alertDestinationIteration
                                };
                                m_listAlertNotificationsPerUser.Add(notificationInfo);
                            }
                            else
                            {
                                // A repeated delivery replaces the iteration values but only ever
                                // extends the expiry, never shortens it.
                                notificationInfo.AlertIteration = alertIteration;
                                notificationInfo.AlertDestinationID = alertDestinationID;
                                notificationInfo.AlertDestinationIteration = alertDestinationIteration;

                                if (dtValidUntil.Value > notificationInfo.ValidUntil) notificationInfo.ValidUntil = dtValidUntil.Value;
                            }
                        }

                        // Runs on every matching status message, even one whose own validity has
                        // already passed, and is the only place where expired entries are removed.
                        m_listAlertNotificationsPerUser.RemoveAll(n => n.ValidUntil < DateTime.UtcNow);
                    }
                }
            }

            return base.SendStatusMessage(xmlSourceMessage, strStatus, nResultCode, strDescription);
        }

        internal bool IsDuplicateAlertMessage(CXMLMessage xmlMessage)
        {
            // Returns true only for VTS ticket messages that match a recorded delivery; any other
            // message is never a duplicate.
            if (MediaType.GetMediaTypeOfMessage(xmlMessage) == MediaType.MediaTypes.VTS)
            {
                var mapNameValueMetaItems = xmlMessage.GetMetaItems();

                int nAlertID;
                if (int.TryParse(mapNameValueMetaItems["EAUniqueTicketID"], out nAlertID)
                    && mapNameValueMetaItems["EANotificationType"] == "TicketMessage")
                {
                    int alertIteration;
                    if (!int.TryParse(mapNameValueMetaItems["EAAlertIterationCount"], out alertIteration))
                    {
                        alertIteration = 0;
                    }

                    int alertDestinationID;
                    if (!int.TryParse(mapNameValueMetaItems["EAAlertDestinationID"], out alertDestinationID))
                    {
                        alertDestinationID = 0;
                    }

                    int alertDestinationIteration;
                    if (!int.TryParse(mapNameValueMetaItems["EAAlertDestinationIterationCount"], out alertDestinationIteration))
                    {
                        alertDestinationIteration = 0;
                    }

                    lock (m_listAlertNotificationsPerUser)
                    {
                        // A duplicate needs the same alert, user and destination, with both
                        // recorded iterations at least as high as the incoming ones; e.g. recorded
                        // alert iteration 2 and destination iteration 1 match incoming 2 and 1,
                        // but incoming alert iteration 3 does not. Expiry is not checked here.
                        bool bIsDuplicate = m_listAlertNotificationsPerUser.Exists(n => n.AlertID == nAlertID
                                                                                     && n.UserID == xmlMessage.GetNodeIntValue("mm_message/mm_header/@userid_to")
                                                                                     && n.AlertIteration >= alertIteration
                                                                                     && n.AlertDestinationID == alertDestinationID
                                                                                     && !(n.AlertDestinationIteration < alertDestinationIteration));
                        return bIsDuplicate;
                    }
                }
            }

            return false;
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);

            // Keeps the module's string resources in the same culture as the base class.
            StringTable.Culture = culture;
        }

        protected override SubService GetNewSubService()
        {
            return new OcsSubService();
        }

        protected override bool OnNewLicenseInformation(LicenseInfo licenseInfo, ModuleLicense moduleLicense)
        {
            // When the base class rejects the license, the previous call limit stays unchanged.
            if (!base.OnNewLicenseInformation(licenseInfo, moduleLicense))
                return false;

            long nMaxParallelCallsLicensed;
            // The limit is the sum of all MaxParallelCalls restriction values; if the license has
            // none, the earlier value, initially -1, is kept.
            if (moduleLicense.GetRestrictionValueSum("MaxParallelCalls", out nMaxParallelCallsLicensed))
            {
                m_nMaxParallelCallsLicensed = (int)nMaxParallelCallsLicensed;
            }

            Logger.LogDebug("New License Information from the kernel were received and processed.");
            return true;
        }

        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            if (!base.OnNewModuleSettings(moduleSettings))
                return false;

            // The attachments path is only taken over together with a non-empty database
            // connection string.
            if (moduleSettings.Initialized && !string.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                DataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);

                AttachmentsPath = moduleSettings.AttachmentDirectory;
            }

            if (moduleSettings.Initialized && !string.IsNullOrEmpty(moduleSettings.LanguageAlerts))
            {
                try
                {
                    // An unknown culture name throws; the exception goes to HandleException at
                    // Fatal level, the previous culture is kept, and the method still returns
                    // true.
                    CultureAlertTexts = new CultureInfo(moduleSettings.LanguageAlerts);
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, null);
                }
            }

            Logger.LogDebug("New module settings from the kernel were received, processed and saved to the configuration file.");
            return true;
        }


        protected override void Start()
        {
            base.Start();

            // Logs the installed voice report once the base start-up has run.
            Logger.LogInfo(VoiceManager.GetInstalledVoicesReport());
        }

        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            base.AddSpecialConfigInformation(xmlMessage);

            // Fills the selectable values of the TtsEngine parameter with the installed voices, or
            // an empty string if loading them failed.
            xmlMessage.AddAttribute("mm_message/mm_config/param[@name=\"Services\"]/value/list_descriptor/param[@name=\"TtsEngine\"]", "values", GetAllTTSEngines());

            string strMaxParallelCalls = StringTable.UNLIMITED;
            // Shows the numeric limit when one is licensed, otherwise the localised UNLIMITED
            // text.
            if (MaxParallelCallsLicensed >= 0)
            {
                strMaxParallelCalls = MaxParallelCallsLicensed.ToString();
            }

            xmlMessage.SetConfigParamString("MaxParallelCallsLicensed", strMaxParallelCalls);
            
            string strNumberOfCurrentCalls = NumberOfCurrentCalls.ToString();
            if (MaxParallelCallsLicensed >= 0)
            {
                // With a limit the value reads like "3/4", without one just "3"; the call count is
                // summed again here under a second lock.
                strNumberOfCurrentCalls = string.Format("{0}/{1}", NumberOfCurrentCalls, MaxParallelCalls);
            }

            xmlMessage.SetConfigParamString("NumberOfCurrentCalls", strNumberOfCurrentCalls);
        }

        private string GetAllTTSEngines()
        {
            try
            {
                return VoiceManager.GetInstalledVoices();
            }
            catch (Exception ex)
            {
                // A failed voice query is logged and sent as a warning, and the empty result lets
                // the configuration message still be built.
                Logger.LogError(StringTable.ERROR_TTS_ENGINE_LOAD, ex.Message);
                SendInfoMessage("warning", StringTable.ERROR_TTS_ENGINE_LOAD, -1);
            }

            return string.Empty;
        }

        #endregion

        public static String ModuleDirectory
        {
            get
            {
                String strPath = Assembly.GetExecutingAssembly().Location;
                int nPos = strPath.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase);
                // Returns the assembly folder with its trailing backslash, by the same cut as
                // ConfigFilePath.
                return strPath.Substring(0, nPos + 1);
            }
        }

        #region Nested type: AlertNotificationForUserInfo

        /// <summary>
        /// One record per alert and user pair, holding the latest iteration values and the latest
        /// expiry seen for that pair.
        /// </summary>
        private class AlertNotificationForUserInfo
        {
            public int AlertID { get; set; }
            public int UserID { get; set; }
            public DateTime ValidUntil { get; set; }
            public int AlertIteration { get; set; }
            public int AlertDestinationID { get; set; }
            public int AlertDestinationIteration { get; set; }
        }

        #endregion
    }
}
