using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.ServiceModel;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.BMCBPPMConnector.Resources;
using Evtaria.Modules.BMCBPPMConnector.Service;
using Evtaria.Modules.EA;

namespace Evtaria.Modules.BMCBPPMConnector
{
    /// <summary>
    /// The BMC BPPM connector's main module: one sub service per configured web service, each
    /// polling its event managers.
    /// </summary>
    public class BMCBPPMModuleMain : ConnectorModuleMain
    {
        private static BMCBPPMModuleMain m_Instance = null;

        private BMCBPPMModuleMain() : base(true)
        {
            string sMSMQName = "mmbmcbppmconnector";
            m_strMSMQName = sMSMQName;
            m_strMSMQHost = ".";
            m_strMSMQConfigName = sMSMQName + "-cfg";
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            m_nMaxHandleMessagesAtOnce = 10;

            BaseDataManager.Logger = Logger;
        }

        public static BMCBPPMModuleMain Instance
        {
            get { return m_Instance ?? (m_Instance = new BMCBPPMModuleMain()); }
        }

        public override bool JobAndActionManagerEnabled => true;

        public override string MMServiceName => "BMCBPPMConnector";

        public override string NTServiceName
        {
            get { return StringTable.SERVICE_NAME; }
        }

        public override ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        protected override string ConfigFilePath => Path.Combine(BaseDirectory, "BMCBPPMConnector.xml");

        /// <summary>
        /// The sub service whose ServiceID is the given id; null when none has it.
        /// </summary>
        public BMCBPPMSubService FindSubService(string strServiceID)
        {
            lock (SubServices)
            {
                foreach (SubService subService in SubServices)
                {
                    if (string.Equals(subService.ServiceID.ToString(), strServiceID, StringComparison.OrdinalIgnoreCase))
                        return subService as BMCBPPMSubService;
                }
            }
            return null;
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            StringTable.Culture = culture;
            base.CultureChanged(culture);
        }

        /// <summary>
        /// Hosts the portal's service, its address and binding from the configuration file.
        /// </summary>
        protected override ServiceHost CreateWCFServiceHost()
        {
            return new ServiceHost(new BppmHostedService(this));
        }

        protected override SubService GetNewSubService()
        {
            return new BMCBPPMSubService();
        }

        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            if (!base.OnNewModuleSettings(moduleSettings))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);
                Logger.LogInfo("Received database connection settings.");
            }

            return true;
        }
    }
}
