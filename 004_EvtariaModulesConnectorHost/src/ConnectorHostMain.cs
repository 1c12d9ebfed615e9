using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using Evtaria.Modules.Communication;
using Evtaria.Modules.ConnectorHost.ConnectorTypes;
using Evtaria.Modules.ConnectorHost.OutboundWebhooks;
using Evtaria.Modules.ConnectorHost.SubModule;
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.ConnectorHost
{
    /// <summary>
    /// The connector host. Each configured service runs one connector as a sub-module; the
    /// service's name is the connector's definition name, and the connector is looked up among
    /// the assemblies and Node.js script manifests under the Connectors folder beside the
    /// program. The outbound webhooks run beside them as one service that is not configured.
    /// </summary>
    public class ConnectorHostMain : ContainerModuleMain
    {
        private const string CONNECTORS_DIRECTORY_NAME = "Connectors";
        private const string OUTBOUND_WEBHOOKS_DIRECTORY_NAME = "OutboundWebhooks";

        private static ConnectorHostMain _instance;

        public static ConnectorHostMain Instance => _instance ?? (_instance = new ConnectorHostMain());

        private ConnectorHostMain() : base(true)
        {
            m_strMSMQName = "mmconnectorhost";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmconnectorhost-cfg";
            m_strMSMQConfigHost = ".";
            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            ModuleCommunicator = new ModuleCommunicator2(this, true);
        }

        public string ConnectorsDirectory => Path.Combine(BaseDirectory, CONNECTORS_DIRECTORY_NAME);

        protected override ISubModuleMain GetNewSubModuleMain()
        {
            return new ConnectorHostSubModuleMain();
        }

        /// <summary>
        /// The connector types are read anew for each service, so connectors added to the folder
        /// are found without a restart. A name that no connector has leaves the type unset, and
        /// the sub-module reports that no connector was found.
        /// </summary>
        protected override SubModuleContext GetNewSubModuleContext(ContainerModuleService containerModuleService)
        {
            if (containerModuleService is OutboundWebhooksContainerService)
                return base.GetNewSubModuleContext(containerModuleService);

            var typeManager = new ConnectorTypeManager();
            typeManager.Init(LogFilePath, (int)Logger.LoggingLevel, MMServiceName);

            return new ConnectorHostSubModuleContext(containerModuleService)
            {
                ConnectorType = typeManager.GetConnectors(ConnectorsDirectory).FirstOrDefault(t => t.Name == containerModuleService.Name)
            };
        }

        protected override ISubServicePredefined[] GetPredefinedSubServices()
        {
            var outboundWebhookModuleMain = new OutboundWebhookModuleMain();
            outboundWebhookModuleMain.BaseDirectory = Directory.CreateDirectory(Path.Combine(BaseDirectory, OUTBOUND_WEBHOOKS_DIRECTORY_NAME)).FullName;

            return new ISubServicePredefined[]
            {
                new OutboundWebhooksContainerService(outboundWebhookModuleMain) { Name = StringTable.OutboundWebhooks, IsActive = true }
            };
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);
            StringTable.Culture = culture;
        }

        protected override string ConfigFilePath => Path.Combine(BaseDirectory, "ConnectorHost.xml");

        protected override string LogFilePath => Path.Combine(BaseDirectory, "ConnectorHost.log");

        public override string MMServiceName => "ConnectorHost";

        public override string NTServiceName => StringTable.SERVICE_NAME;

        public override ResourceManager ResourceManager => StringTable.ResourceManager;

        public override string LogFormat => "%I; %D; %T; %L; %C::%F(); %M\r\n";
    }
}
