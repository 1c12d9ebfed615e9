using System;
using System.IO;
using System.Resources;
using Evtaria.Common.Constants;
using Evtaria.Common.Logging;
using Evtaria.Modules.Communication;
using Evtaria.Modules.PushNotifications.Services;
using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications
{
    /// <summary>
    /// The push notification module: one sub service per push device type; it holds the settings
    /// that all of them share (the iOS certificates and environments, the app's logging level).
    /// </summary>
    public class PushNotificationsModuleMain : MainModule
    {
        private static PushNotificationsModuleMain _instance;

        /// <summary>
        /// Created on first access; the private constructor makes this the only way to get the
        /// module.
        /// </summary>
        public static PushNotificationsModuleMain Instance => _instance ?? (_instance = new PushNotificationsModuleMain());

        private PushNotificationsModuleMain() : base(true)
        {
            m_strMSMQName = "mmpushnotifications";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmpushnotifications-cfg";
            m_strMSMQConfigHost = ".";
            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            ModuleCommunicator = (ModuleCommunicatorBase) new ModuleCommunicator2(this, true);
        }

        #region Global configuration

        /// <summary>
        /// The APNs certificates of the two iOS apps, relative to the module's directory.
        /// </summary>
        public string iOSPushCertificatePath { get; set; }

        public string iOSPushCertificatePathV2 { get; set; }

        /// <summary>
        /// The password of both APNs certificates' private keys.
        /// </summary>
        public string iOSPushCertificatePassword { get; set; }

        /// <summary>
        /// 0 is the APNs sandbox, anything else production.
        /// </summary>
        public int iOSServerEnvironment { get; set; }

        public int iOSServerEnvironmentV2 { get; set; }

        /// <summary>
        /// The logging level the mobile apps are told to use.
        /// </summary>
        public int AppLoggingLevel { get; set; }

        /// <summary>
        /// True while the module starts, when the sub services are configured for the first time.
        /// </summary>
        public bool ServiceStarting { get; private set; }

        #endregion

        protected override SubService GetNewSubService()
        {
            return new PushNotificationsSubService();
        }

        protected override void Start()
        {
            ServiceStarting = true;
            try
            {
                base.Start();
            }
            finally
            {
                ServiceStarting = false;
            }
        }

        protected override bool GlobalPropertiesFromMessage(ref CXMLMessage message)
        {
            int nValue;
            if (int.TryParse(message.GetConfigParamString("LoggingLevel"), out nValue))
                Logger.LoggingLevel = (CTraceLogger.ELoggingLevel)nValue;
            if (int.TryParse(message.GetConfigParamString("AppLoggingLevel"), out nValue))
                AppLoggingLevel = nValue;
            if (int.TryParse(message.GetConfigParamString("iOSServerEnvironment"), out nValue))
                iOSServerEnvironment = nValue;
            if (int.TryParse(message.GetConfigParamString("iOSServerEnvironmentV2"), out nValue))
                iOSServerEnvironmentV2 = nValue;
            iOSPushCertificatePath = message.GetConfigParamString("iOSPushCertificatePath") ?? string.Empty;
            iOSPushCertificatePathV2 = message.GetConfigParamString("iOSPushCertificatePathV2") ?? string.Empty;
            iOSPushCertificatePassword = message.GetConfigParamString("iOSPushCertificatePassword") ?? "YOUR_CERTIFICATE_PASSWORD";

            return base.GlobalPropertiesFromMessage(ref message);
        }

        protected override bool GlobalPropertiesToMessage(ref CXMLMessage message)
        {
            message.SetConfigParamString("LoggingLevel", Convert.ToInt32(Logger.LoggingLevel).ToString());
            message.SetConfigParamString("AppLoggingLevel", AppLoggingLevel.ToString());
            message.SetConfigParamString("iOSPushCertificatePath", iOSPushCertificatePath);
            message.SetConfigParamString("iOSPushCertificatePathV2", iOSPushCertificatePathV2);
            message.SetConfigParamString("iOSPushCertificatePassword", iOSPushCertificatePassword);
            message.SetConfigParamString("iOSServerEnvironment", iOSServerEnvironment.ToString());
            message.SetConfigParamString("iOSServerEnvironmentV2", iOSServerEnvironmentV2.ToString());

            return base.GlobalPropertiesToMessage(ref message);
        }

        protected override string ConfigFilePath => Path.Combine(BaseDirectory, "PushNotificationsModule.xml");

        protected override string LogFilePath => Path.Combine(BaseDirectory, "PushNotificationsModule.log");

        public override string MMServiceName => ComponentNames.PUSH_NOTIFICATIONS;

        public override string NTServiceName => StringTable.SERVICE_NAME;

        public override ResourceManager ResourceManager => StringTable.ResourceManager;

        public override string LogFormat => "%I; %D; %T; %L; %C::%F(); %M\r\n";
    }
}
