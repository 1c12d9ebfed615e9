/*
 * Hosts one notification channel as a communication sub-module. On init it loads the channel
 * described by the context's ChannelType, either by creating a type from an assembly or by
 * wrapping a Node.js manifest, and it sets the license type from the manifest's integrity check.
 * The loaded channel serves as a template: each new sub-service gets its own instance built from
 * it, and the template is reloaded first once it is older than 30 seconds. Status reporting
 * combines the base health with script signature checks. Module info is filled from the channel
 * type and the channel definition.
 */
using Evtaria.Common;
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Modules.Channels;
using Evtaria.Modules.ChannelHost.ChannelTypes;
using Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS;
using Evtaria.Modules.EA.Communication;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;

namespace Evtaria.Modules.ChannelHost.SubModule
{
    public class ChannelHostSubModuleMain : CommunicationModuleMain
    {
        /// <summary>
        /// Template channel that per-sub-service instances are built from; null until LoadChannel
        /// succeeds.
        /// </summary>
        IChannel Channel { get; set; }
        ChannelTypeInfo ChannelType { get; set; }
        /// <summary>
        /// UTC time of the last successful load, used by GetNewSubService to decide when to reload.
        /// </summary>
        DateTime ChannelLoadedAt { get; set; }

        public override ResourceManager ResourceManager => StringTable.ResourceManager;
        /// <summary>
        /// Configuration parameter texts come from the channel definition's resources when it has
        /// them, otherwise from this module's own string table.
        /// </summary>
        public override ResourceManager ResourceManagerConfigParams => Channel?.Definition?.ResourceManager ?? StringTable.ResourceManager;

        #region Init

        /// <summary>
        /// The channel is not loaded here; OnInitSubModule loads it from the context's ChannelType.
        /// </summary>
        public ChannelHostSubModuleMain() : base(false)
        {
            IsActive = false;
            m_nMaxAllowedSubServices = -1;
            m_nMaxHandleMessagesAtOnce = 10;
        }

        protected override bool OnInitSubModule()
        {
            // Init fails exactly when the channel cannot be loaded.
            return LoadChannel();
        }

        /// <summary>
        /// Returns true whenever a channel type is present and neither load branch fails. For a
        /// load type other than Assemby or NodeJS, Channel keeps its previous value, but the type,
        /// folder and load time are still recorded.
        /// </summary>
        private bool LoadChannel()
        {
            string strFunc = "LoadChannel";
            var channelType = (SubModuleContext as ChannelHostSubModuleContext).ChannelType;
            if (channelType != null)
            {
                // The folder holding the assembly or manifest becomes the module's BaseDirectory
                // at the end.
                string strBaseFolder = Path.GetDirectoryName(channelType.FilePath);
                if (channelType.LoadType == ChannelLoadTypes.Assemby)
                {
                    Logger.LogInfo(this, strFunc, MMServiceName, "Loading channel of type " + channelType.TypeName + "...");
                    DynamicObjectManager objMgr = new DynamicObjectManager(Logger, strBaseFolder, null);
                    // Both the type name and the file path are needed to locate the type in the
                    // assembly.
                    if (string.IsNullOrEmpty(channelType.TypeName) || string.IsNullOrEmpty(channelType.FilePath))
                    {
                        Logger.LogError(this, strFunc, MMServiceName, "No channel with definition name {0} found", SubModuleContext.ModuleName);
                        return false;
                    }
                    IChannel loadedChannel = objMgr.LoadDynamicObjectFromAssembly<IChannel>(SubModuleContext.ModuleName, channelType.TypeName, channelType.FilePath);
                    if (loadedChannel == null)
                    {
                        Logger.LogError(this, strFunc, MMServiceName, "Could not load channel of type {0} from {1}.", channelType.TypeName, channelType.FilePath);
                        return false;
                    }
                    Channel = loadedChannel;
                    Logger.LogInfo(this, strFunc, MMServiceName, "Channel of type  " + channelType.TypeName + " loaded.");
                }
                else if (channelType.LoadType == ChannelLoadTypes.NodeJS)
                {
                    Logger.LogInfo(this, strFunc, MMServiceName, "Loading channel of type " + channelType.TypeName + "...");
                    // Time zones are converted on the manifest before the integrity check and
                    // before NodeJSChannel wraps it, so the channel sees the converted values.
                    ModuleManifest manifest = ModuleManifest.FromJsonFile(channelType.FilePath);
                    manifest.ConfigTimeZonesToWindows();
                    strBaseFolder = Path.GetDirectoryName(channelType.FilePath);
                    // Only a Valid signature keeps the licensing the channel type asks for, either
                    // a specific server license or none. Every other outcome sets Custom. For
                    // example, a LicenseRequired type whose signature is Invalid logs a warning
                    // and runs as Custom.
                    var integrityState = NodeJSManager.CheckIntegrity(manifest);
                    if (integrityState == IntegrityStates.Valid)
                    {
                        Logger.LogInfo(this, strFunc, MMServiceName, "Channel of type " + channelType.TypeName + " has valid signature.");
                        SubModuleContext.LicenseType = channelType.LicenseRequired ? SubModuleLicenseTypes.SpecificServerLicenseRequired : SubModuleLicenseTypes.NoLicenseRequired;
                    }
                    else if (integrityState == IntegrityStates.Invalid)
                    {
                        if(channelType.LicenseRequired)
                        {
                            Logger.LogWarn(this, strFunc, MMServiceName, "Channel of type " + channelType.TypeName + " has invalid signature. Server license check will be skipped to run script as custom if allowed.");
                            SubModuleContext.LicenseType = SubModuleLicenseTypes.Custom;
                        }
                        else
                        {
                            Logger.LogWarn(this, strFunc, MMServiceName, "Channel of type " + channelType.TypeName + " has invalid signature.");
                            SubModuleContext.LicenseType = SubModuleLicenseTypes.Custom;
                        }
                    }
                    else // missing
                    {
                        // Reached for any state other than Valid or Invalid; the warning is logged
                        // only when a license would have been required, but the type becomes
                        // Custom either way.
                        if (channelType.LicenseRequired)
                        {
                            Logger.LogWarn(this, strFunc, MMServiceName, "Channel of type " + channelType.TypeName + " does not have a signature. Server license check will be skipped to run script as custom if allowed.");
                        }
                        SubModuleContext.LicenseType = SubModuleLicenseTypes.Custom;
                    }
                    // The channel is created whatever the integrity state; the state only affects
                    // licensing and, later, the reported status.
                    Channel = new NodeJSChannel(manifest);
                    Logger.LogInfo(this, strFunc, MMServiceName, "Channel of type  " + channelType.TypeName + " loaded.");
                }
                // These three values are recorded only on the success path, so a failed reload
                // leaves the previous type, folder and load time in place.
                ChannelType = channelType;
                this.BaseDirectory = strBaseFolder;
                ChannelLoadedAt = DateTime.UtcNow;
                return true;
            }
            else
            {
                // A missing channel type leaves Channel unset, which GetChannelHostSubModuleStatus
                // reports as an invalid channel.
                Logger.LogError(this, strFunc, SubModuleContext.ModuleName, "No channel with definition name {0} found", SubModuleContext.ModuleName);
            }

            return false;
        }

        /// <summary>
        /// Only Node.js channels can rebuild their configuration: a fresh XML template is filled
        /// from the manifest and saved to ConfigFilePath. Assembly channels return false.
        /// </summary>
        protected override bool RestoreConfigurationFile(string filePath)
        {
            var nodeChannel = Channel as NodeJSChannel;
            if(nodeChannel != null)
            {
                CXMLMessage xmlMessage = CommunicationModuleMain.GetXmlConfigurationTemplate();
                nodeChannel.Manifest.ConfigTimeZonesToWindows();
                nodeChannel.Manifest.FillXmlConfig(xmlMessage);
                return xmlMessage.SaveToFile(this.ConfigFilePath);
            }
            return false;
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);
            // Keeps this module's string table in the same culture as the base, so resource-based
            // texts are localized alike.
            StringTable.Culture = culture;
        }

        #endregion

        /// <summary>
        /// Builds a separate channel instance for each sub-service. If Channel is null, the
        /// sub-service is created with a null channel and the status computed at that moment, which
        /// is then the invalid-channel error.
        /// </summary>
        protected override SubService GetNewSubService()
        {
            IChannel newChannel = null;
            if(Channel != null)
            {
                // For example, a template loaded at 10:00:00 is reloaded by a request at 10:00:31.
                // The result of LoadChannel is ignored, so if the reload fails the previous
                // template is used.
                if(ChannelLoadedAt.AddSeconds(30) < DateTime.UtcNow)
                {
                    // Load new Channel object in case of updates
                    LoadChannel();
                }

                var nodeChannel = Channel as NodeJSChannel;
                if (nodeChannel != null)
                {
                    // Builds a fresh NodeJSChannel over the template's manifest rather than
                    // sharing the template instance.
                    newChannel = new NodeJSChannel(nodeChannel.Manifest); // clone
                }
                else if(ChannelType.LoadType == ChannelLoadTypes.Assemby)
                {
                    // Activator.CreateInstance needs a public parameterless constructor. The new
                    // instance starts from that constructor, so nothing set on the template is
                    // carried over.
                    newChannel = Activator.CreateInstance(Channel.GetType()) as IChannel;
                }
            }
            return new ChannelHostSubService(this, newChannel, GetChannelHostSubModuleStatus());
        }

        /// <summary>
        /// This method and the two below make the protected base handlers callable from outside the
        /// class, without changing their behavior.
        /// </summary>
        public Evtaria.MessageQueuing.MSMQ2.MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
        {
            return base.CheckReceivedMessage(message);
        }

        public void OnMessageReceiverNewIteration()
        {
            base.OnMessageReceiverNewIteration();
        }

        public void HandleXMLMessage(CXMLMessage xmlMessage)
        {
            base.HandleXMLMessage(xmlMessage);
        }

        public override SubModuleStatus GetSubModuleStatus()
        {
            return GetChannelHostSubModuleStatus().ToSubModuleStatus();
        }

        /// <summary>
        /// A null channel is always an error. For Node.js channels the base status is refined: OK
        /// with an Invalid signature becomes an error; OK with NotApplicable becomes a
        /// missing-signature error only when MaxAllowedSubServices is 0; Inactive with Invalid
        /// becomes a warning. In all other cases only the base status code is kept, and any message
        /// text from the base status is dropped. Message keys are resource names produced by
        /// nameof.
        /// </summary>
        internal ServiceStatus GetChannelHostSubModuleStatus()
        {
            if(Channel == null)
            {
                return new ServiceStatus(ServiceHealths.Error, nameof(StringTable.SERVICE_STATUS_ERROR_INVALID_CHANNEL));
            }

            SubModuleStatus status = base.GetSubModuleStatus();

            var nodeChannel = Channel as NodeJSChannel;
            if (nodeChannel != null)
            {
                var integrityState = NodeJSManager.CheckIntegrity(nodeChannel.Manifest);
                if (status.StatusCode == ServiceHealths.OK)
                {
                    if (integrityState == IntegrityStates.Invalid)
                    {
                        return new ServiceStatus(ServiceHealths.Error, nameof(StringTable.SERVICE_STATUS_ERROR_INVALID_SCRIPT_SIGNATURE));
                    }
                    else if (integrityState == IntegrityStates.NotApplicable && SubModuleContext.MaxAllowedSubServices == 0)
                    {
                        return new ServiceStatus(ServiceHealths.Error, nameof(StringTable.SERVICE_STATUS_ERROR_MISSING_SCRIPT_SIGNATURE));
                    }
                }
                else if (status.StatusCode == ServiceHealths.Inactive && integrityState == IntegrityStates.Invalid)
                {
                    return new ServiceStatus(ServiceHealths.Warning, nameof(StringTable.SERVICE_STATUS_WARN_INVALID_SCRIPT_SIGNATURE));
                }
            }
            return new ServiceStatus(status.StatusCode);
        }

        protected override Models.Modules.ModuleInfo GetModuleInfo()
        {
            Models.Modules.ModuleInfo moduleInfo = base.GetModuleInfo();
            // The channel type's display name is applied first; a non-blank display name in the
            // channel definition overrides it in PopupateModuleTexts.
            if(!string.IsNullOrEmpty(ChannelType?.DisplayName))
            {
                moduleInfo.DisplayName = ChannelType.DisplayName;
            }

            moduleInfo.ConfigurationType = Models.Modules.ConfigurationTypes.NotificationChannel;
            ChannelDefinition definition = Channel?.Definition;
            if (definition != null)
            {
                moduleInfo.MediaTypes = definition.MediaTypes;
                moduleInfo.Icon = definition.Icon;
                if (string.IsNullOrWhiteSpace(moduleInfo.Icon))
                {
                    // Falls back to an icon chosen from the supported media types when the
                    // definition gives none or a blank one.
                    moduleInfo.Icon = GetIconByMedia(definition.MediaTypes);
                }

                PopupateModuleTexts(moduleInfo, definition);
            }

            return moduleInfo;

        }

        /// <summary>
        /// Enum.GetValues returns the values in ascending numeric order, and the loop stops at the
        /// first one that shares a bit with mediaType. If that value has no case here, the result
        /// is an empty string, even when a later flag would have had an icon.
        /// </summary>
        private string GetIconByMedia(Common.Definitions.MediaType.MediaTypes mediaType)
        {
            foreach(Common.Definitions.MediaType.MediaTypes type in Enum.GetValues(typeof(Common.Definitions.MediaType.MediaTypes)))
            {
                if((type & mediaType) > 0)
                {
                    switch (type)
                    {
                        case Common.Definitions.MediaType.MediaTypes.Sms:
                        case Common.Definitions.MediaType.MediaTypes.Mms:
                            return "sms";
                        case Common.Definitions.MediaType.MediaTypes.Email:
                            return "mail2";
                        case Common.Definitions.MediaType.MediaTypes.Fax:
                            return "fax_machine";
                        case Common.Definitions.MediaType.MediaTypes.Pager:
                            return "pager";
                        case Common.Definitions.MediaType.MediaTypes.Other:
                            return "server";
                        case Common.Definitions.MediaType.MediaTypes.VTS:
                            return "telephone";
                        case Common.Definitions.MediaType.MediaTypes.PushIP:
                        case Common.Definitions.MediaType.MediaTypes.Push:
                            return "smartphone_cloud";
                    }
                    break; // Use first matching value of enum
                }
            }
            return "";
        }

        /// <summary>
        /// Only non-blank definition values overwrite what the module info already holds, and tags
        /// are joined with commas. The base overload runs last, with the definition's resource
        /// manager.
        /// </summary>
        private void PopupateModuleTexts(Models.Modules.ModuleInfo moduleInfo, ChannelDefinition definition)
        {
            if(definition == null)
            {
                return;
            }
            if(!string.IsNullOrWhiteSpace(definition.DisplayName))
            {
                moduleInfo.DisplayName = definition.DisplayName;
            }
            if(!string.IsNullOrWhiteSpace(definition.Description))
            {
                moduleInfo.Description = definition.Description;
            }
            if (!string.IsNullOrWhiteSpace(definition.DescriptionLong))
            {
                moduleInfo.DescriptionLong = definition.DescriptionLong;
            }
            if(definition.Tags?.Any() == true)
            {
                moduleInfo.Tags = string.Join(",", definition.Tags);
            }
            base.PopupateModuleTexts(moduleInfo, definition.ResourceManager);
        }
    }
}
