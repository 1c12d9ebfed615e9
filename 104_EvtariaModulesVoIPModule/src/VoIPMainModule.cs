using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Evtaria.Common.Security;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;
using Evtaria.Modules.VoIPModule.Common;

namespace Evtaria.Modules.VoIPModule
{
    /// <summary>
    /// The VoIP module: its services are SIP connections (a phone registered at a server, or a
    /// trunk) over which it calls the users the server alerts, plays the alerts and takes their
    /// answers, and answers the calls that come in.
    /// </summary>
    public class VoIPMainModule : MainModuleEA
    {
        private static VoIPMainModule m_Instance;

        /// <summary>
        /// The alert notifications handled lately, each until it is no longer valid.
        /// </summary>
        private readonly Dictionary<string, DateTime> m_dictAlertNotifications = new Dictionary<string, DateTime>();

        public static VoIPMainModule Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new VoIPMainModule();
                }
                return m_Instance;
            }
        }

        private VoIPMainModule()
        {
            m_strMSMQName = "mmvoipmodule";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmvoipmodule-cfg";
            m_strMSMQConfigHost = ".";
            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            ModuleCommunicator = new ModuleCommunicator2(this, true);
            CultureAlertTexts = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// The calls all connections of the module may hold at once; -1 for no limit.
        /// </summary>
        [ConfigurationParam]
        public int MaxParallelCalls { get; set; } = -1;

        /// <summary>
        /// Seconds a call waits for the server's answer to what the user entered; 0 or less waits
        /// without limit.
        /// </summary>
        [ConfigurationParam]
        public int KernelResponseTimeout { get; set; } = 30;

        /// <summary>
        /// The language of the alert texts the calls speak.
        /// </summary>
        public CultureInfo CultureAlertTexts { get; private set; }

        /// <summary>
        /// Conferences need the VoIPConference option of the module's licence.
        /// </summary>
        public bool VoipConferenceLicensed
        {
            get
            {
                long lValue;
                return ModuleLicense != null && ModuleLicense.Licensed
                    && ModuleLicense.GetRestrictionValueLogicalDisjunct("VoIPConference", out lValue) && lValue != 0;
            }
        }

        public string AttachmentsPath
        {
            get { return ModuleSettings.AttachmentDirectory; }
        }

        /// <summary>
        /// True while the calls of all connections stay below MaxParallelCalls.
        /// </summary>
        public bool IsNewCallAllowed()
        {
            if (MaxParallelCalls < 0)
            {
                return true;
            }
            int nCalls = 0;
            lock (m_ListSubServices)
            {
                foreach (VoIPSubService subService in m_ListSubServices.OfType<VoIPSubService>())
                {
                    nCalls += subService.NumberOfCurrentCalls;
                }
            }
            return nCalls < MaxParallelCalls;
        }

        /// <summary>
        /// The certificate whose friendly name the configuration gives, from the machine's
        /// personal store; null when there is none.
        /// </summary>
        public X509Certificate2 GetCertFromConfigDisplayName(string strDisplayName)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return null;
            }
            return CertificateManager.FindCertsByFriendlyName(StoreName.My, StoreLocation.LocalMachine, strDisplayName).FirstOrDefault();
        }

        /// <summary>
        /// The alert call to the destination that any connection of the module holds open.
        /// </summary>
        internal VoIPCall FindOpenAlertCallByDestination(string strTo)
        {
            lock (m_ListSubServices)
            {
                foreach (VoIPSubService subService in m_ListSubServices.OfType<VoIPSubService>())
                {
                    VoIPCall voipCall = subService.FindOpenAlertCallByDestination(strTo);
                    if (voipCall != null)
                    {
                        return voipCall;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True for a notification of the same alert, iteration, destination and user as one
        /// handled before and still valid; the first one is remembered until its validity ends.
        /// </summary>
        internal bool IsDuplicateAlertMessage(AlertNotificationInfo alertNotificationInfo)
        {
            string strKey = string.Join("/", alertNotificationInfo.AlertID, alertNotificationInfo.AlertIteration,
                alertNotificationInfo.AlertDestinationID, alertNotificationInfo.AlertDestinationIteration, alertNotificationInfo.UserID, alertNotificationInfo.Type);
            lock (m_dictAlertNotifications)
            {
                DateTime dtNow = DateTime.UtcNow;
                foreach (string strExpired in m_dictAlertNotifications.Where(e => e.Value < dtNow).Select(e => e.Key).ToList())
                {
                    m_dictAlertNotifications.Remove(strExpired);
                }
                if (m_dictAlertNotifications.ContainsKey(strKey))
                {
                    return true;
                }
                m_dictAlertNotifications.Add(strKey, alertNotificationInfo.ValidUntil);
                return false;
            }
        }

        /// <summary>
        /// Where the VoiceXML scripts are looked for: the customer's directory first, then the
        /// module's own.
        /// </summary>
        public IEnumerable<string> GetVoiceXmlDirectories()
        {
            return new string[] { Path.Combine(BaseDirectory, "custom_modules", "VoiceXml"), Path.Combine(BaseDirectory, "VoiceXml") };
        }

        protected override SubService GetNewSubService()
        {
            return new VoIPSubService();
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);
            StringTable.Culture = culture;
        }

        protected override string ConfigFilePath
        {
            get { return Path.Combine(BaseDirectory, "VoIPModule.xml"); }
        }

        public override string MMServiceName
        {
            get { return "VOIPModule"; }
        }

        public override string NTServiceName
        {
            get { return StringTable.SERVICE_NAME; }
        }

        public override ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }
    }
}
