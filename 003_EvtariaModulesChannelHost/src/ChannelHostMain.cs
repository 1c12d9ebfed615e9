using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.ServiceModel;
using Evtaria.Modules.Communication;
using Evtaria.Modules.ChannelHost.ChannelTypes;
using Evtaria.Modules.ChannelHost.CloudBridge;
using Evtaria.Modules.ChannelHost.SubModule;
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.ChannelHost
{
    /// <summary>
    /// The channel host. Each configured service runs one channel as a sub-module; the service's
    /// name is the channel's definition name, and the channel is looked up among the assemblies
    /// and Node.js script manifests under the Channels folder beside the program.
    /// </summary>
    public class ChannelHostMain : ContainerModuleMain
    {
        private const string CHANNELS_DIRECTORY_NAME = "Channels";

        private static ChannelHostMain _instance;

        public static ChannelHostMain Instance => _instance ?? (_instance = new ChannelHostMain());

        private ChannelHostMain() : base(true)
        {
            m_strMSMQName = "mmchannelhost";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmchannelhost-cfg";
            m_strMSMQConfigHost = ".";
            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
            ModuleCommunicator = new ModuleCommunicator2(this, true);
        }

        public string ChannelsDirectory => Path.Combine(BaseDirectory, CHANNELS_DIRECTORY_NAME);

        /// <summary>
        /// The cloud bridge, a service of its own beside the channels; the WCF service asks it
        /// about the cloud teams.
        /// </summary>
        internal CloudBridgeSubService CloudBridge { get; private set; }

        protected override ISubServicePredefined[] GetPredefinedSubServices()
        {
            CloudBridge = new CloudBridgeSubService(this) { Name = "CloudBridge", IsActive = true };
            return new ISubServicePredefined[] { CloudBridge };
        }

        protected override ServiceHost CreateWCFServiceHost()
        {
            return new ServiceHost(new HostedService(this));
        }

        protected override ISubModuleMain GetNewSubModuleMain()
        {
            return new ChannelHostSubModuleMain();
        }

        /// <summary>
        /// The channel types are read anew for each service, so channels added to the folder are
        /// found without a restart. A name that no channel has leaves the type unset, and the
        /// sub-module reports that no channel was found.
        /// </summary>
        protected override SubModuleContext GetNewSubModuleContext(ContainerModuleService containerModuleService)
        {
            var typeManager = new ChannelTypeManager();
            typeManager.Init(LogFilePath, (int)Logger.LoggingLevel, MMServiceName);

            return new ChannelHostSubModuleContext(containerModuleService)
            {
                ChannelType = typeManager.GetChannels(ChannelsDirectory).FirstOrDefault(t => t.Name == containerModuleService.Name)
            };
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);
            StringTable.Culture = culture;
        }

        protected override string ConfigFilePath => Path.Combine(BaseDirectory, "ChannelHost.xml");

        protected override string LogFilePath => Path.Combine(BaseDirectory, "ChannelHost.log");

        public override string MMServiceName => "ChannelHost";

        public override string NTServiceName => StringTable.SERVICE_NAME;

        public override ResourceManager ResourceManager => StringTable.ResourceManager;

        public override string LogFormat => "%I; %D; %T; %L; %C::%F(); %M\r\n";
    }
}
