/*
 * Main module for outbound webhooks. Each sub-service has a folder under BaseDirectory, named
 * after the service, that holds its Node.js webhook script. The module loads webhooks from these
 * folders and creates missing ones by copying a template from _Templates. The Default template's
 * manifest is used to rebuild the configuration file and to supply the config string table. When a
 * service is renamed, its folder is copied before the change and the old folder is deleted after
 * it. The module also zips a service folder for the database, unpacks one back, and writes service
 * health to related modules' configuration items.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Resources;

using Evtaria.Common.Definitions;
using Evtaria.Common.Helper;
using Evtaria.Common.IO;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;
using Evtaria.Modules;
using Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS;
using Evtaria.Modules.ConnectorHost.OutboundWebhooks.NodeJS;
using Evtaria.Modules.EA.Communication;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;

namespace Evtaria.Modules.ConnectorHost.OutboundWebhooks
{
    public class OutboundWebhookModuleMain : CommunicationModuleMain
    {
        private const string OB_WEBHOOKS_TEMPLATES_DIRECTORY_NAME = "_Templates";
        private const string OB_WEBHOOKS_DEFAULT_TEMPLATE_DIRECTORY_NAME = "Default";
        private const string OB_WEBHOOKS_TEMP_DIRECTORY_NAME = "_Temp";

        #region Instance Fields
        /// <summary>
        /// Loaded lazily. A load failure is handled and the field stays null, as it does when no
        /// template is found, so every later access tries loading again.
        /// </summary>
        private IOutboundWebhook _OutboundWebhookDefaultTemplate;
        private IOutboundWebhook OutboundWebhookDefaultTemplate
        {
            get
            {
                if (_OutboundWebhookDefaultTemplate == null)
                {
                    try
                    {
                        _OutboundWebhookDefaultTemplate = LoadOutboundWebHookDefaultTemplate();
                    }
                    catch (Exception e)
                    {
                        HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                }

                return _OutboundWebhookDefaultTemplate;
            }
        }

        #endregion
        #region Overrides

        public override ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        public override ResourceManager ResourceManagerConfigParams
        {
            get
            {
                // Config parameter texts come from the default template's string table, with the
                // module's own table as the fallback when no template loads.
                return OutboundWebhookDefaultTemplate?.Definition?.ResourceManager ?? StringTable.ResourceManager;
            }
        }

        public OutboundWebhookModuleMain()
            : base(false)
        {
            IsActive = true;

            m_nMaxAllowedSubServices = -1;
            m_nMaxHandleMessagesAtOnce = 10;
        }

        protected override void CultureChanged(System.Globalization.CultureInfo culture)
        {
            base.CultureChanged(culture);

            // General Resource Culture
            StringTable.Culture = culture;
        }

        protected override SubService GetNewSubService()
        {
            return new OutboundWebhookSubService(this);
        }

        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            // Adds BaseDirectory as a Services config attribute of this module's service.
            xmlMessage.PutConfigParamAttribute(MMServiceName, "Services", "BaseDirectory", BaseDirectory);
        }

        /// <summary>
        /// Runs before a rename and copies the old service folder to the new name so that the
        /// renamed service finds its script. Nothing happens when either service is null, the name
        /// is unchanged, the old folder is missing, or a folder with the new name already exists;
        /// an existing new folder is left as it is.
        /// </summary>
        public override void BeforeModifyService(SubService oldService, SubService newService)
        {
            if ((oldService == null) || (newService == null))
            {
                return;
            }

            if (oldService.Name == newService.Name)
            {
                return;
            }

            var oldFolderName = Path.Combine(BaseDirectory, oldService.Name);
            var newFolderName = Path.Combine(BaseDirectory, newService.Name);

            if (!Directory.Exists(oldFolderName))
            {
                return;
            }

            if (Directory.Exists(newFolderName))
            {
                // Module already exists
                return;
            }

            // Copy old data directory to destination directory
            IOHelper.CopyDirectory(oldFolderName, newFolderName, CopyDirectoryFlags.Recursive);
        }

        /// <summary>
        /// Runs after a rename and deletes the old folder recursively. It does so even when
        /// BeforeModifyService skipped the copy because the new folder already existed.
        /// </summary>
        public override void AfterModifyService(SubService oldService, SubService newService)
        {
            if ((oldService == null) || (newService == null))
            {
                return;
            }

            if (oldService.Name == newService.Name)
            {
                return;
            }

            var oldFolderName = Path.Combine(BaseDirectory, oldService.Name);
            if (!Directory.Exists(oldFolderName))
            {
                return;
            }

            // Delete old directory
            Directory.Delete(oldFolderName, true);
        }

        /// <summary>
        /// Rebuilds the configuration file at filePath from the default template's manifest;
        /// returns false when there is no NodeJS default template.
        /// </summary>
        protected override bool RestoreConfigurationFile(string filePath)
        {
            // Save to file
            var xmlMessage = new CXMLMessage(StringTable.OutboundWebhooks);

            // Get predefined configuration from manifest and save to file
            var manifest = (OutboundWebhookDefaultTemplate as OutboundWebhookNodeJS)?.Manifest;
            if (manifest == null)
            {
                return false;
            }

            // Node uses Iana Timezones, so we revert to Window timezones for the module
            manifest.ConfigTimeZonesToWindows();

            // Fill config xml
            manifest.FillXmlConfig(xmlMessage);

            return xmlMessage.SaveToFile(filePath);
        }

        #endregion
        #region Custom

        public IOutboundWebhook LoadOutboundWebHookDefaultTemplate()
        {
            return LoadOutboundWebHookTemplate(OB_WEBHOOKS_DEFAULT_TEMPLATE_DIRECTORY_NAME);
        }

        public IOutboundWebhook LoadOutboundWebHookTemplate(string folderName)
        {
            // The template path stays relative because LoadOutboundWebHook prefixes BaseDirectory.
            var templateDirectory = Path.Combine(OB_WEBHOOKS_TEMPLATES_DIRECTORY_NAME, folderName);
            return LoadOutboundWebHook(templateDirectory);
        }

        /// <summary>
        /// Resolves folderName under BaseDirectory, for example _Templates\Default becomes
        /// BaseDirectory\_Templates\Default. Returns null when the folder is missing or holds no
        /// script manifest, and uses only the first manifest found.
        /// </summary>
        public IOutboundWebhook LoadOutboundWebHook(string folderName)
        {
            var directory = Path.Combine(BaseDirectory, folderName);
            if (!Directory.Exists(directory))
            {
                return null;
            }

            var manager = new NodeJSManager(Logger, directory);
            var manifest = manager.GetAllScriptManifests(directory)?.FirstOrDefault();

            if (manifest == null)
            {
                return null;
            }

            return new OutboundWebhookNodeJS(manifest);
        }

        public IOutboundWebhook CreateOutboundWebhookFromDefaultTemplate(string targetFolderName)
        {
            return CreateOutboundWebhookFromTemplate(OB_WEBHOOKS_DEFAULT_TEMPLATE_DIRECTORY_NAME, targetFolderName);
        }

        /// <summary>
        /// Copies a template folder to a service folder and loads the copy; returns null when the
        /// template folder is missing. LoadOutboundWebHook receives the combined path, and
        /// Path.Combine there returns it unchanged when it is rooted.
        /// </summary>
        public IOutboundWebhook CreateOutboundWebhookFromTemplate(string templateFolderName, string targetFolderName)
        {
            var templateDirectory = Path.Combine(BaseDirectory, OB_WEBHOOKS_TEMPLATES_DIRECTORY_NAME, templateFolderName);
            var targetDirectory = Path.Combine(BaseDirectory, targetFolderName);

            if (!Directory.Exists(templateDirectory))
            {
                return null;
            }

            if (Directory.Exists(targetDirectory))
            {
                Directory.Delete(targetDirectory);
            }

            IOHelper.CopyDirectory(templateDirectory, targetDirectory, default(CopyDirectoryFlags));

            return LoadOutboundWebHook(targetDirectory);
        }

        #region Initialization

        protected override bool OnInitSubModule()
        {
            // Set License Type
            if (SubModuleContext != null)
            {
                // Marks the sub-module as needing a server-specific license whenever a context
                // exists; initialization itself always reports success.
                SubModuleContext.LicenseType = SubModuleLicenseTypes.SpecificServerLicenseRequired;
            }

            return true;
        }

        /// <summary>
        /// Retrieves this <see cref="ISubModuleMain">module's</see> <see cref="T:Evtaria.Models.Modules.ModuleInfo"/>.
        /// </summary>
        /// <returns>
        /// This <see cref="ISubModuleMain">module's</see> <see cref="T:Evtaria.Models.Modules.ModuleInfo"/>
        /// or null.
        /// </returns>
        protected override ModuleInfo GetModuleInfo()
        {
            var info = base.GetModuleInfo();

            // Marks the configuration type as Internal on top of the base module info.
            info.ConfigurationType = ConfigurationTypes.Internal;

            return info;
        }

        #endregion

        #region Delete handling

        /// <summary>
        /// Writes this service's health to the configuration item of each module service linked to
        /// it by a ServerClient relation. Nothing happens without a ModuleServiceID or related
        /// services, and errors are only logged.
        /// </summary>
        internal void UpdateRelatedServiceStatus(SubService subService, ServiceStatus status)
        {
            try
            {
                var moduleServiceId = subService.ModuleServiceID;
                if (!moduleServiceId.HasValue)
                {
                    return;
                }

                var moduleServices = ModuleServiceDataManager.GetModuleServiceRelationInfos(moduleServiceId.Value, ModuleServiceRelationTypes.ServerClient, true);
                if (moduleServices == null || !moduleServices.Any())
                {
                    return;
                }

                // The queue status is the stored plus queued message count only while health is
                // OK, Starting or Warning, and -1 otherwise; for example, 3 stored and 2 queued
                // give 5.
                var queueStatus = -1;
                if (status.ServiceHealth == ServiceHealths.OK ||
                    status.ServiceHealth == ServiceHealths.Starting ||
                    status.ServiceHealth == ServiceHealths.Warning)
                {
                    queueStatus = subService.MessagesStored + subService.MessagesInQueue;
                }

                // NOTE: We update the ModuleConfigurationItem for all modules that are attached
                // to the OBWH Script. No status update is sent.
                foreach (var moduleService in moduleServices)
                {
                    var moduleId = moduleService.ModuleID;
                    var serviceId = moduleService.ServiceID;

                    ModuleDataManager.UpdateModuleConfigurationItemStatus(new ModuleConfigurationItem
                    {
                        ModuleID = moduleId,
                        ServerID = null,         // Global service status, valid for all servers and the config program
                        ServiceID = serviceId,
                        Status = status.ServiceHealth.ToString(),
                        StatusCode = (int)status.ServiceHealth,
                        ErrorCode = status.ErrorCode,
                        StatusDescription = status.ToString(ResourceManager, System.Globalization.CultureInfo.GetCultureInfo("en-US")),
                        StatusDescription_DE = status.ToString(ResourceManager, System.Globalization.CultureInfo.GetCultureInfo("de-DE")),
                        QueueStatus = queueStatus,
                        LastStatusUpdate = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                        Options = (int)ModuleConfigurationItemOptionFlags.None
                    });
                }
            }
            catch (Exception e)
            {
                Logger.LogError(this, nameof(UpdateRelatedServiceStatus), String.Empty, $"Error updating relates service Status: {Logger.FormatExceptionLogString(e)}");
            }
        }

        #endregion

        #endregion

        #region Custom Methods

        /// <summary>
        /// Zips the service folder into a temporary file in BaseDirectory, reads it into a
        /// FileContent and deletes the temporary file; returns null when the folder does not exist.
        /// The archive holds the folder's contents, not the folder itself, as its root.
        /// </summary>
        internal FileContent CreateOutboundWebhookPackage(string folderName)
        {
            var folder = Path.Combine(BaseDirectory, folderName);
            if (!Directory.Exists(folder))
            {
                return null;
            }

            // Create full path for zip
            var zipFileName = folderName + ".zip";
            var zipFilePath = Path.Combine(BaseDirectory, zipFileName);
            
            // Remove existing zip folder if exists (isn't expected to happen ever...)
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }

            // Zip folder
            ZipFile.CreateFromDirectory(folder, zipFilePath, CompressionLevel.Optimal, false);

            // Create FileContent to store in Database
            var fileContent = new FileContent
            {
                Name = zipFileName,
                Path = zipFileName,
                MimeType = "application/zip",
                Timestamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                Encoding = (int)ContentEncodingTypes.Binary,
                Type = (int)MediaObjectTypes.Persistent,
                Options = (int)FileContentOptionFlags.None,
                ContentBinary = File.ReadAllBytes(zipFilePath)
            };

            // Delete zip file
            try
            {
                // A failed delete of the temporary zip is ignored because its content is already
                // held in memory.
                File.Delete(zipFilePath);
            }
            catch
            {
            }

            return fileContent;
        }

        /// <summary>
        /// Replaces the service folder with the zip contents. Any earlier zip file and the whole
        /// existing folder are removed first, because ExtractToDirectory throws when a file it
        /// extracts already exists.
        /// </summary>
        internal void InstallOutboundWebhookPackage(string folderName, byte[] zipContent)
        {
            var zipFileName = folderName + ".zip";
            var zipFilePath = Path.Combine(BaseDirectory, zipFileName);

            // Ensure zip content file doesn't already exist
            // (Isn't expected to happen ever...)
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }

            var folderPath = Path.Combine(BaseDirectory, folderName);
            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath, true);    // Sub directories
            }

            // Save content to file
            File.WriteAllBytes(zipFilePath, zipContent);

            // Unzip content
            ZipFile.ExtractToDirectory(zipFilePath, folderPath);

            // Delete zip file
            File.Delete(zipFilePath);
        }

        #endregion
    }
}
