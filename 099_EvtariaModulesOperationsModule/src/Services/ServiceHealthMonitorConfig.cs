/*
 * Keeps the web.config files of the local IIS applications that host the health probe handler in
 * line with the module settings and with a copy held in the database. LastConfiguration caches the
 * matching IIS mappings and is guarded by m_objOperationLock. Module-setting changes and OnStart
 * push the database connection settings into every cached mapping and ask the parent service for a
 * configuration update when one of them changed. The export side Base64-encodes the first
 * mapping's web.config and stores its ApplicationId in Path. The import side uses that Path to
 * find the local mapping, then copies a fixed set of settings from the stored file into it.
 */
using Evtaria.Common;
using Evtaria.Common.ModuleSettings;
using Database = Evtaria.DataAccess.EA.Database;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;

namespace Evtaria.Modules.OperationsModule.Services
{
    public class ServiceHealthMonitorConfig : ServiceBase
    {
        /// <summary>
        /// Cached value of the last IIS configuration.
        /// </summary>
        public List<Models.IIS.IISApplicationMapping> LastConfiguration { get; protected set; }

        protected ServiceHealthMonitorConfig(OperationsModuleSubService parentService)
            : base (parentService, "HealthMonitor")
        {
        }

        /// <summary>
        /// Reuses a single shared instance: the first call constructs it, and later calls only
        /// rebind it to the given parent service, so existing state such as LastConfiguration
        /// survives a re-creation of the parent.
        /// </summary>
        public static ServiceHealthMonitorConfig Create(OperationsModuleSubService parentService)
        {
            if(Instance == null)
            {
                Instance = new ServiceHealthMonitorConfig(parentService);
            }
            else
            {
                Instance.ParentService = parentService;
            }
            return Instance;
        }

        public static ServiceHealthMonitorConfig Instance { get; private set; }

        public override void OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            UpdateFromModuleSettings(moduleSettings);
        }

        /// <summary>
        /// Unlike the other paths, which only fill the cache when it is null, start always re-reads
        /// the IIS mappings before applying the current module settings to them.
        /// </summary>
        protected override void OnStart()
        {
            lock(m_objOperationLock)
            {
                LastConfiguration = GetIISMappings();
            }
            UpdateFromModuleSettings(ParentService.MainModule.ModuleSettings);
        }

        protected override List<Evtaria.DataAccess.EA.Database.FileContent> OnGetModuleConfigurationFiles()
        {
            lock (m_objOperationLock)
            {
                // Without a cached mapping there is nothing to export, so an empty list is
                // returned rather than null.
                if (LastConfiguration == null || LastConfiguration.Count == 0)
                    return new List<Evtaria.DataAccess.EA.Database.FileContent>();

                // Only the first cached mapping is exported, even when several applications match
                // the health probe filter.
                FileInfo webConfig = new FileInfo(LastConfiguration[0].WebConfigPath);
                // Path carries the ApplicationId so that OnSetModuleConfigurationFiles can map the
                // stored file back to a local application. The timestamp is the export time in
                // UTC, truncated to whole seconds.
                Evtaria.DataAccess.EA.Database.FileContent webConfigDB = new Evtaria.DataAccess.EA.Database.FileContent()
                {
                    Name = webConfig.Name,
                    Path = LastConfiguration[0].ApplicationId,
                    Timestamp = Evtaria.Common.Helper.DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                    Encoding = (int)Evtaria.Models.FileEncoding.Base64,
                    Type = (int)Evtaria.Models.FileType.None,
                    Options = (int)Evtaria.Common.Definitions.FileContentOptionFlags.None,
                    Content = Convert.ToBase64String(File.ReadAllBytes(webConfig.FullName))
                };

                List<Evtaria.DataAccess.EA.Database.FileContent> listFiles = new List<Evtaria.DataAccess.EA.Database.FileContent>();
                listFiles.Add(webConfigDB);
                return listFiles;
            }
        }

        protected override void OnSetModuleConfigurationFiles(List<Evtaria.DataAccess.EA.Database.FileContent> listFiles)
        {
            // The stored file is found by name, ignoring case, which matches the file name that
            // the export side takes from the web.config path.
            Evtaria.DataAccess.EA.Database.FileContent webConfig = listFiles.FirstOrDefault(f => f.Name.Equals("Web.config", StringComparison.InvariantCultureIgnoreCase));
            if(webConfig == null)
            {
                Logger.LogError("The Web.config file could not be found in the database to synchronize from. Synchronization aborted. ");
                return;
            }

            if (string.IsNullOrEmpty(webConfig.Path))
            {
                Logger.LogError("The Web.config file in the database does not have an Application Id specified in the path. Synchronization aborted. ");
                return;
            }

            lock (m_objOperationLock)
            {
                try
                {
                    // Only fills the cache when it is missing. Failures are logged here, and the
                    // lookup below still runs against whatever the cache holds.
                    if (LastConfiguration == null)
                    {
                        LastConfiguration = GetIISMappings();
                    }
                }
                catch(Exception e)
                {
                    Logger.LogErrorFormat("Unable to synchronize Web.config. Error: {0}", Logger.FormatExceptionLogString(e));
                }

                // string.Equals compares ordinally, so the stored ApplicationId must match the
                // local one exactly, including case.
                Models.IIS.IISApplicationMapping appMapping = LastConfiguration.FirstOrDefault(a => a.ApplicationId.Equals(webConfig.Path));
                if (appMapping == null)
                {
                    Logger.LogInfoFormat("There is no application with the id '{0}' located on this machine. No synchronization can therefore be performed.", webConfig.Path);
                    return;
                }

                System.Configuration.Configuration openedWebConfig = null;
                try
                {
                    // The local web.config is opened as a Configuration object so its settings can
                    // be changed and written back through Save.
                    openedWebConfig = ConfigManager.OpenWebConfig(appMapping.WebConfigPath, appMapping.ApplicationPath, appMapping.SiteName);
                }
                catch(Exception e)
                {
                    Logger.LogErrorFormat("The Web config '{0}' for application '{1}' and site '{2}' cannot be opened for the synchronization of settings. Synchronization aborted. Error: {3}", appMapping.WebConfigPath, appMapping.ApplicationPath, appMapping.SiteName, Logger.FormatExceptionLogString(e));
                    return;
                }

                // The stored content is Base64-encoded bytes, as produced by
                // OnGetModuleConfigurationFiles, and it is decoded before being parsed as XML.
                XmlDocument xmlDocWebConfig = new XmlDocument();
                try
                {
                    byte[] byContent = Convert.FromBase64String(webConfig.Content);
                    using (MemoryStream stContent = new MemoryStream(byContent))
                    {
                        stContent.Flush();
                        stContent.Position = 0;
                        xmlDocWebConfig.Load(stContent);
                    }
                }
                catch(Exception e)
                {
                    Logger.LogErrorFormat("The Web config from the database cannot be opened as an XML file. Synchronization aborted. Error: {0}", Logger.FormatExceptionLogString(e));
                    return;
                }

                // Only these four app settings and one connection string are taken from the stored
                // file. Everything else in the local web.config is left as it is.
                ConfigManager.GetAndUpdateAppSetting(openedWebConfig, xmlDocWebConfig, "mapi:AuthMode");
                ConfigManager.GetAndUpdateAppSetting(openedWebConfig, xmlDocWebConfig, "idserv:PublicOrigin");
                ConfigManager.GetAndUpdateAppSetting(openedWebConfig, xmlDocWebConfig, "idadfs:AuthorityEndpoint");
                ConfigManager.GetAndUpdateAppSetting(openedWebConfig, xmlDocWebConfig, "idserv:AdfsEnabled");
                ConfigManager.GetAndUpdateConnectionString(openedWebConfig, "mmea:DbConnectionString", xmlDocWebConfig);
                
                try
                {
                    // Nothing is written to disk until Save, so any failure before this point
                    // leaves the local file unchanged.
                    openedWebConfig.Save();
                }
                catch(Exception e)
                {
                    Logger.LogErrorFormat("The Web config '{0}' could not be saved. Synchronization aborted. Error: {1}", appMapping.WebConfigPath, Logger.FormatExceptionLogString(e));
                }
            }
        }

        /// <summary>
        /// Pushes the module settings into every cached IIS application and triggers a single
        /// parent configuration update if at least one mapping reports a change. An empty DB
        /// connection string returns before the cache is touched.
        /// </summary>
        protected void UpdateFromModuleSettings(ModuleSettings moduleSettings)
        {
            lock (m_objOperationLock)
            {
                bool boPerformConfigurationUpdate = false;

                if (string.IsNullOrWhiteSpace(moduleSettings.DBConnectionString))
                {
                    Logger.LogDebug("No connection string to update.");
                    return;
                }

                List<Models.IIS.IISApplicationMapping> listIISMappings = LastConfiguration;
                if (listIISMappings == null)
                {
                    // The fetched list is cached even when it is empty, so later calls do not
                    // query IIS again until the cache is replaced.
                    listIISMappings = LastConfiguration = GetIISMappings();
                }

                if (listIISMappings == null || listIISMappings.Count == 0)
                {
                    Logger.LogDebug("No configuration available to update.");
                    return;
                }

                foreach (Models.IIS.IISApplicationMapping entryMapping in listIISMappings)
                {
                    // The call sits on the left of ||, so it runs for every mapping even after an
                    // earlier mapping has already set the flag.
                    boPerformConfigurationUpdate = ConfigManager.UpdateFromModuleSettings(entryMapping, moduleSettings, Logger) || boPerformConfigurationUpdate;
                }

                if(boPerformConfigurationUpdate)
                    ParentService.PerformConfigurationUpdate();
            }
        }

        /// <summary>
        /// Gets a list of current configuration onIIS.
        /// </summary>
        protected List<Models.IIS.IISApplicationMapping> GetIISMappings()
        {
            // Keeps only the applications whose web.config app setting mmea:AppName equals
            // EAHealthProbeHandler. A missing setting yields null and is therefore excluded.
            return IISManager.GetIISMappings(webConfig => { return ConfigManager.GetAppSetting(webConfig, "mmea:AppName", null) == "EAHealthProbeHandler"; }, Logger);
        }
    }
}
