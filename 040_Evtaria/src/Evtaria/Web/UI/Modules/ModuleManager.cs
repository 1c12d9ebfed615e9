/*
 * Builds and caches, in application state, the list of configuration modules and the list of their
 * services for the web UI. GetModules merges module rows from the database with component status
 * from the ComponentManager and gives each module an initialization status. It then expands
 * connector-host and channel-host container modules into sub modules and stores the sorted result
 * under CONFIG_MODULES. Service lookups go through GetCachedModuleServices, which loads service
 * rows through LoadModuleServices, adds script, manual event provider and command line services
 * that are built another way, and stores them under CONFIG_MODULE_SERVICES. Two lock objects guard
 * the two cache entries. Activation, copying and deletion first refetch a service by config id
 * with refresh, so they act on the current database row.
 */
namespace Evtaria.Web.UI.Modules
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;

    using Evtaria.Configuration.Components;
    using Evtaria.Models.Modules;
    using Evtaria.Web.UI.Controls.ConfigurationControl;
    using Evtaria.Xml;
    using System.Reflection;
    using Evtaria.Common.Definitions;
    using Evtaria.Common.Definitions.EnterpriseAlert;
    using System.Web.UI.WebControls;
    using Resources;
    using Evtaria.Web.Http;
    using Evtaria.Modules;
    using Evtaria.Web.UI.Policies;
    using Evtaria.DataAccess.EA.Tenants;
    using Evtaria.DataAccess.EA.Database;


    /// <summary>
    /// Holds the current module status information, returned by the ComponentManager and some more calculated metadata for
    /// each module type
    /// </summary>
    public static class ModuleManager
    {
        /// <summary>
        /// Web portal descriptor built on first use by ModuleWebPortal. It carries no component
        /// information and no configuration, and GetModules never adds it to the list it builds.
        /// </summary>
        private static ModuleUIInfo m_moduleWebPortal;
        /// <summary>
        /// Id of the kernel instance row for this server, cached by GetLocalServerId after the
        /// first lookup that finds one. It stays null while no instance is found, so every later
        /// call repeats the database lookup until one succeeds.
        /// </summary>
        private static int? m_localServerId;
        public static ModuleUIInfo ModuleWebPortal
        {
            get
            {
                // Built on first access only. Later calls return the same object, so any change a
                // caller makes to it is seen by every later caller in the process.
                if(m_moduleWebPortal == null)
                {
                    // Status is fixed to Initialized and Options to None, because no component
                    // status is requested for this entry. The queue name and the negative Id are
                    // fixed values and are not read from the database.
                    m_moduleWebPortal = new ModuleUIInfo
                    {
                        ComponentInformation = null,
                        ConfigurationType = ConfigurationTypes.WebPortal,
                        ModuleName = "WebPortal",
                        Configuration = null,
                        DisplayName = StringTable.COMPONENT_DISPLAYNAME_WEBPORTAL,
                        Icon = "../images/modules/window_environment_16x16.png",
                        Id = -4,
                        InitializationStatus = ModuleInitializationStatuses.Initialized,
                        Options = ModuleUIOptions.None,
                        QueueName = "mmserver-cfg",
                        QueueServerSide = false
                    };
                }
                // Returns the shared instance, never a copy.
                return m_moduleWebPortal;
            }
        }
        /// <summary>
        /// Uses the size for both dimensions of the file name. For example, ("save", 16) gives
        /// ../images/menu/save_16x16.png.
        /// </summary>
        public static string GetModuleIconPath(string IconName, int IconSize)
        {
           return string.Format( "../images/menu/{0}_{1}x{2}.png" , IconName, IconSize,IconSize);
        }



        /// <summary>
        /// Uses the cached list when one exists and builds it on first use with the default 10
        /// second component timeout.
        /// </summary>
        public static List<ModuleUIInfo> GetModules()
        {
            return GetModules(false, null);
        }
        /// <summary>
        /// bRefresh forces a full rebuild from the database and the kernel, even when a cached list
        /// exists.
        /// </summary>
        public static List<ModuleUIInfo> GetModules(bool bRefresh)
        {
            return GetModules(bRefresh, null);
        }
        /// <summary>
        /// Returns the module list from application state. The list is rebuilt when it is missing
        /// or when bRefresh is set. Otherwise only container modules whose sub modules are older
        /// than one minute are refreshed. Callers receive the cached list instance itself, so any
        /// change they make to it is seen by every later caller until the next rebuild or refresh.
        /// </summary>
        public static List<ModuleUIInfo> GetModules(bool bRefresh, TimeSpan? tsTimeout)
        {
            //synchronize access to Get...
            lock(m_objGetModulesLock)
            {
                // The entry is shared by every request of the application. The lock above keeps
                // two requests from rebuilding it at the same time, and ClearCaches takes the same
                // lock.
                List<ModuleUIInfo> listModules = HttpContextManager.Application["CONFIG_MODULES"] as List<ModuleUIInfo>;
                // A null entry occurs on first use and after ClearCaches. Either one forces the
                // full rebuild, just like bRefresh.
                if(listModules == null || bRefresh)
                {
                    // The new list is filled locally and written to the cache only at the end. If
                    // any step below throws, the previous cache entry stays in place.
                    listModules = new List<ModuleUIInfo>();

                    // A missing timeout defaults to 10 seconds for the component query.
                    if(!tsTimeout.HasValue)
                    {
                        tsTimeout = new TimeSpan(0, 0, 10);
                    }

                    // A missing ComponentManager instance ends the rebuild with a
                    // ModuleConfigurationException before any query is made.
                    ComponentManager compMgr = ComponentManager.GetInstance();
                    if(compMgr == null)
                    {
                        throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerNull);
                    }


                    //get status from modules

                    Dictionary<string, ComponentInformation> dictAllComponents = compMgr.GetAllComponents(bRefresh, tsTimeout);

                    // LastError is checked after the call rather than through an exception. A
                    // timeout raises ComponentManagerTimeout, and any other recorded error raises
                    // ComponentManagerGeneralError.
                    if(!string.IsNullOrEmpty(compMgr.LastError))
                    {
                        if(compMgr.LastErrorType == ConfigManager.ErrorType.Timeout)
                        {
                            throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerTimeout);
                        }
                        else
                        {
                            throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerGeneralError);
                        }
                    }

                    // An empty answer is treated as an error as well. Without this check, every
                    // database module would be marked ComponentInformationNotReturnedFromKernel.
                    if(dictAllComponents == null || dictAllComponents.Count == 0)
                    {
                        throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerNoDataReturned);
                    }

                    // Skips modules whose Options value has the bit with value 8 set. A null
                    // Options counts as 0, so such a module is kept.
                    List<Evtaria.DataAccess.EA.Database.Module> modules = Evtaria.DataAccess.EA.Modules.ModuleDataManager.GetModules().Where(m => (m.Options.GetValueOrDefault() & 8) == 0).ToList();

                    // Each remaining database row becomes exactly one top-level entry, even when
                    // no component matches it.
                    foreach(Evtaria.DataAccess.EA.Database.Module dbModule in modules)
                    {
                        // Stays null when no component is found. The ModuleUIInfo is then built
                        // without component information.
                        ComponentInformation componentForModule = null;
                        ModuleInitializationStatuses status = ModuleInitializationStatuses.Undefined;

                        // The component dictionary is keyed by the database module name. The
                        // branches below retry with another key for three particular names that
                        // are not found directly.
                        string strComponentName = dbModule.ModuleName;

                        // For example, a module named WebService is found directly. A module named
                        // RestAPI that is not found falls through to the lookup of WebService.
                        bool bIsKnown = dictAllComponents.ContainsKey(strComponentName);

                        //special module handling:
                        if(!bIsKnown && strComponentName == "EventConnectorServer") 
                        {
                            // EventConnectorServer rows are told apart by queue. The row on queue
                            // mmhttpsvr looks up HttpServer, and a row on any other queue looks up
                            // HttpClient.
                            if(dbModule.QueueName == "mmhttpsvr")
                            {
                                //this is the HTTP Server:
                                //Falback to module "HTTPServer"
                                strComponentName = "HttpServer";
                            }
                            else
                            {
                                //this is the HTTP Client
                                //Falback to module!?!?! "HTTPClient"
                                strComponentName = "HttpClient";
                            }
                            // The key can still be missing after the fallback. The module is then
                            // marked ComponentInformationNotReturnedFromKernel below.
                            bIsKnown = dictAllComponents.ContainsKey(strComponentName);
                        }
                        else if(!bIsKnown && strComponentName == "EventProviderAPI") 
                        {
                            //Falblack Grapevienservice bzw. Editorservice?
                            strComponentName = "WebService";
                            // EventProviderAPI and RestAPI both fall back to the WebService key,
                            // so the two modules can share one ComponentInformation object.
                            bIsKnown = dictAllComponents.ContainsKey(strComponentName);
                        }

                        //RestService = Editorservice (=WebService)
                        else if(!bIsKnown && strComponentName == "RestAPI") 
                        {
                            //Falblack Editorservice (=WebService)
                            strComponentName = "WebService";
                            bIsKnown = dictAllComponents.ContainsKey(strComponentName);
                        }

                        // Status precedence is: missing component first, then not licensed, then
                        // not loaded, otherwise Initialized. For example, a component that is both
                        // unlicensed and not loaded is reported as NotLicensed.
                        if(!bIsKnown)
                        {
                            status = ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel;
                        }
                        else
                        {
                            // The key is known to exist at this point, so the indexer cannot throw
                            // KeyNotFoundException.
                            componentForModule = dictAllComponents[strComponentName];
                            if(!componentForModule.Licensed)
                            {
                                status = ModuleInitializationStatuses.NotLicensed;
                            }
                            else
                            {
                                if(!componentForModule.LoadComponent)
                                {
                                    status = ModuleInitializationStatuses.NotLoaded;
                                }
                                else status = ModuleInitializationStatuses.Initialized;
                            }
                        }
                        // No container module is passed here, unlike the sub module constructor
                        // call in RefreshSubModules. Sub modules are appended after this loop.
                        var moduleInfo = new ModuleUIInfo(dbModule, status, componentForModule, null);
                        // Database order is kept for now, because the list is sorted by display
                        // name only after sub modules are added.
                        listModules.Add(moduleInfo);
                    }

                    // The dictionary already fetched is reused, so no second component query is
                    // made. Sub modules are added before sorting, so they are ordered together
                    // with the top-level modules.
                    RefreshSubModules(dictAllComponents, listModules);
                    //order modules by display name:
                    listModules = listModules.OrderBy(m => m.DisplayName).ToList();
                    // The fresh list replaces the cache entry only after it has been fully built
                    // and sorted.
                    HttpContextManager.Application["CONFIG_MODULES"] = listModules;
                }
                else
                {
                    //refresh certain sub modules
                    var listModulesCopy = new List<ModuleUIInfo>(listModules);
                    // Refreshes a copy, so adding and removing sub modules does not change the
                    // cached list object itself. The ModuleUIInfo objects are shared by both
                    // lists, so updates to existing entries reach the cached list at once.
                    bool bRefreshned = RefreshSubModules(listModulesCopy, tsTimeout);
                    // A refresh that ran stores a newly sorted list. When nothing was due, the
                    // cached list is returned unchanged.
                    if(bRefreshned)
                    {
                        //order modules by display name:
                        listModules = listModulesCopy.OrderBy(m => m.DisplayName).ToList();
                        HttpContextManager.Application["CONFIG_MODULES"] = listModules;
                    }
                }
                // Returns either the freshly built list, the re-sorted refreshed list, or the
                // cached list as it was.
                return listModules;
            }
        }

        /// <summary>Refreshs the sub modules of the connector host and channel host modules.</summary>
        /// <param name="modules">The modules.</param>
        /// <param name="tsTimeout">The ts timeout.</param>
        /// <returns></returns>
        private static bool RefreshSubModules(List<ModuleUIInfo> modules, TimeSpan? tsTimeout)
        {
            // Only licensed and loaded ConnectorHost modules on mmconnectorhost and ChannelHost
            // modules on mmchannelhost qualify. They also must never have had their sub modules
            // refreshed, or the last refresh must be more than one minute old in UTC. For example,
            // a host refreshed 30 seconds ago is skipped, and one refreshed 90 seconds ago is
            // refreshed again.
            var containerModules = modules.Where(m => !m.IsSubModule && m.IsLicensedAndLoaded && (!m.SubModulesLastRefresh.HasValue || m.SubModulesLastRefresh.Value.AddMinutes(1) < DateTime.UtcNow) && ((m.QueueName == "mmconnectorhost" && m.ModuleName == "ConnectorHost") || (m.QueueName == "mmchannelhost" && m.ModuleName == "ChannelHost"))).ToList();
            // Returning before the component query means no kernel round trip is made and the
            // caller keeps its list as it is.
            if(!containerModules.Any())
            {
                return false;//no refresh needed
            }

            // The component query is made only when at least one host is due.
            ComponentManager compMgr = ComponentManager.GetInstance();
            if(compMgr == null)
            {
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerNull);
            }

            //get status from modules

            Dictionary<string, ComponentInformation> dictAllComponents = compMgr.GetAllComponents(false, tsTimeout);

            // The query above does not force a component refresh and uses the caller's timeout.
            // Its errors map to the same exception types as in GetModules.
            if(!string.IsNullOrEmpty(compMgr.LastError))
            {
                if(compMgr.LastErrorType == ConfigManager.ErrorType.Timeout)
                {
                    throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerTimeout);
                }
                else
                {
                    throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerGeneralError);
                }
            }

            if(dictAllComponents == null || dictAllComponents.Count == 0)
            {
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerNoDataReturned);
            }

            // Each qualifying host is refreshed against the same component snapshot. The list
            // passed in gets sub modules added, updated or removed.
            foreach(var module in containerModules)
            {
                RefreshSubModules(dictAllComponents, modules, module);
            }

            // True tells GetModules to re-sort the list and store it back in the cache.
            return true;
        }


        /// <summary>Refreshs the sub modules of the connector host and channel host modules.</summary>
        /// <returns></returns>
        private static bool RefreshSubModules(Dictionary<string, ComponentInformation> dictAllComponents, List<ModuleUIInfo> modules)
        {
            // Uses the same selection of due hosts as the overload above, but reuses a dictionary
            // the caller has already fetched instead of querying the kernel again.
            var containerModules = modules.Where(m => !m.IsSubModule && m.IsLicensedAndLoaded && (!m.SubModulesLastRefresh.HasValue || m.SubModulesLastRefresh.Value.AddMinutes(1) < DateTime.UtcNow) && ((m.QueueName == "mmconnectorhost" && m.ModuleName == "ConnectorHost") || (m.QueueName == "mmchannelhost" && m.ModuleName == "ChannelHost"))).ToList();
            if(!containerModules.Any())
            {
                return false;//no refresh needed
            }

            foreach(var module in containerModules)
            {
                RefreshSubModules(dictAllComponents, modules, module);
            }

            // The full rebuild in GetModules ignores this return value, because it sorts and
            // stores the list anyway.
            return true;
        }



        /// <summary>
        /// Brings one container's sub modules in line with the database rows for its queue.
        /// Existing entries are updated in place, new rows are added, and cached entries for that
        /// queue with no row are removed. The container is then stamped with the current UTC time,
        /// which blocks another refresh for one minute.
        /// </summary>
        private static void RefreshSubModules(Dictionary<string, ComponentInformation> dictAllComponents, List<ModuleUIInfo> modules, ModuleUIInfo containerModule)
        {
            // Sub module rows are read by the container's queue name. Cached sub modules are
            // matched to the container by that same queue name.
            var subModules = Evtaria.DataAccess.EA.Modules.ModuleDataManager.GetSubModules(containerModule.QueueName);
            // Starts as every cached sub module id on this queue. Each id seen in the database is
            // struck off, so the ids left at the end belong to sub modules that no longer exist.
            var subModuleIdsToRemove = modules.Where(m => m.IsSubModule && m.QueueName == containerModule.QueueName).Select(m => m.Id).ToList();

            foreach(var subModule in subModules)
            {
                // Always replaced by one of the four branches below.
                ModuleInitializationStatuses status = ModuleInitializationStatuses.Undefined;

                // Sub module components are keyed as the queue name and the module name joined by
                // an underscore. For example, queue mmconnectorhost and module Foo give the key
                // mmconnectorhost_Foo.
                string  strComponentName = subModule.QueueName + "_" + subModule.ModuleName;
                // When the kernel did not report the component, a ComponentInformation is built
                // from the database row, so the sub module still appears. Its location is
                // MessageQueues and its path is //q: followed by the queue name.
                if(!dictAllComponents.TryGetValue(strComponentName, out ComponentInformation componentForModule))
                {
                    //create an error info, component info not returned, use db infos
                    componentForModule = new ComponentInformation
                    {
                        ComponentLocation = ComponentInformation.ComponentLocations.MessageQueues,
                        Name = subModule.ModuleName,
                        ModuleName = subModule.ModuleName,
                        ModulePath = "//q:" + subModule.QueueName,
                        Description = subModule.DisplayName,
                        MediaType = Evtaria.Common.Definitions.MediaType.MediaTypesFromString(subModule.MediaTypes)
                    };
                }

                // The database status overrides what the kernel reported. Status 1 clears
                // LoadComponent, status 5 clears Licensed, and status 4000 marks the entry invalid
                // while keeping it in the list.
                var bValidModule = (subModule.Status != 4000);//deactivated
                componentForModule.LoadComponent = (subModule.Status != 1);//is initialized
                componentForModule.Licensed = (subModule.Status != 5);//is licensed

                // Status 3000 takes precedence over everything else, then not loaded, then not
                // licensed. This order differs from top-level modules, where licensing is checked
                // first. For example, status 1 gives NotLoaded, status 5 gives NotLicensed, and
                // status 4000 gives Initialized with IsValid false.
                if (subModule.Status == 3000)//error
                {
                    status = ModuleInitializationStatuses.Error;
                }
                else if(!componentForModule.LoadComponent)
                {
                    status = ModuleInitializationStatuses.NotLoaded;
                }
                else if(!componentForModule.Licensed)
                {
                    status = ModuleInitializationStatuses.NotLicensed;
                }
                else
                {
                    status = ModuleInitializationStatuses.Initialized;
                }

                // Matches by id across the whole list. An existing entry is therefore updated in
                // place and keeps its identity for any code that holds a reference to it.
                var moduleInfo = modules.FirstOrDefault(m => m.Id == subModule.ID);
                if(moduleInfo != null)
                {
                    moduleInfo.Update(subModule, status, componentForModule);
                    // IsValid is reapplied on every refresh, so a sub module that leaves status
                    // 4000 becomes valid again.
                    moduleInfo.IsValid = bValidModule;
                }
                else
                {
                    // New sub modules are linked to their container and appended to the end of the
                    // list. The caller sorts the list afterwards.
                    moduleInfo = new ModuleUIInfo(subModule, status, componentForModule, containerModule) { IsValid = bValidModule };
                    modules.Add(moduleInfo);
                }

                // Strikes this id off the removal list. For a newly added sub module the id is not
                // in the list, so the call changes nothing.
                subModuleIdsToRemove.Remove(subModule.ID);
            }

            //Remove the deleted sub modules.
            modules.RemoveAll(m => subModuleIdsToRemove.Contains(m.Id));
            // The timestamp is set only after a complete pass. If a database read above throws,
            // the host is still due and is retried on the next call.
            containerModule.SubModulesLastRefresh = DateTime.UtcNow;
        }




        /// <summary>
        /// Filters the cached modules of one configuration type down to those reported as loaded.
        /// </summary>
        public static List<ModuleUIInfo> GetLoadedModules(ConfigurationTypes configType)
        {
            return GetModules(configType).Where(m => m.IsLoaded).ToList();
        }
        /// <summary>
        /// Uses the cached list without forcing a rebuild.
        /// </summary>
        public static List<ModuleUIInfo> GetModules(ConfigurationTypes configType)
        {
            return GetModules(configType, false);
        }
        /// <summary>
        /// Filters into a new list, so the cached module list is not changed.
        /// </summary>
        public static List<ModuleUIInfo> GetModules(ConfigurationTypes configType, bool bRefresh)
        {
            return GetModules(bRefresh).Where(m => m.ConfigurationType == configType).ToList();
        }

        /// <summary>
        /// Gets the licensed modules.
        /// </summary>
        /// <param name="configType">Type of the configuration.</param>
        /// <returns></returns>
        public static List<ModuleUIInfo> GetLicensedModules(ConfigurationTypes configType)
        {
            // Uses the cached module list without forcing a rebuild.
            return GetLicensedModules(configType, false);
        }
        /// <summary>
        /// Matches the module name or the legacy name on any queue. The first match in display name
        /// order is returned.
        /// </summary>
        public static ModuleUIInfo GetLicensedModule(string strComponentName)
        {
            return GetLicensedModule(strComponentName, null);
        }
        public static ModuleUIInfo GetLicensedModule(string strComponentName, string strQueueName)
        {
            // Excludes only NotLicensed entries, so modules that are not loaded or are missing
            // from the kernel can still be returned. A null or empty queue name skips the queue
            // check.
            return GetModules().Where(m => (m.ModuleName == strComponentName || m.LegacyModuleName == strComponentName) && (string.IsNullOrEmpty(strQueueName) || m.QueueName == strQueueName) && m.InitializationStatus != ModuleInitializationStatuses.NotLicensed).FirstOrDefault();
        }
        /// <summary>
        /// Returns modules of one configuration type that are neither unlicensed nor unloaded. It
        /// throws when any of them is in a state counted as not initialized.
        /// </summary>
        public static List<ModuleUIInfo> GetLicensedModules(ConfigurationTypes configType, bool bRefresh)
        {
            //get modules
            List<ModuleUIInfo> modules = GetModules(bRefresh).Where(m => m.ConfigurationType == configType && m.InitializationStatus != ModuleInitializationStatuses.NotLicensed && m.InitializationStatus != ModuleInitializationStatuses.NotLoaded).ToList();

            //Check license status
            var badModules = modules.Where(m => m.InitializationStatus == ModuleInitializationStatuses.Undefined || m.InitializationStatus == ModuleInitializationStatuses.Error || m.InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel && !ExcludeModuleFromLicenseChecked(m));
            // Because && binds tighter than ||, the exemption list applies only to modules missing
            // from the kernel, while Undefined and Error always count. For example, a missing
            // Internal SMTP Manager passes and is dropped below, but any module with status Error
            // throws.
            if(badModules.Any())
            {
                //some config modules could not be correctly initialized:
                throw new ApplicationException("Some config modules could not be correctly initialized: " + string.Join(",", badModules.Select(m => m.ModuleName).ToArray()));
            }

            // Exempt modules that the kernel did not report are dropped here, so they neither
            // throw nor appear in the result.
            modules.RemoveAll(m => m.InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel);

            return modules;
        }

        /// <summary>
        /// Lists three module names exempt from the missing-kernel check. The comparison is exact
        /// and case-sensitive on ModuleName only, not on the legacy name.
        /// </summary>
        private static bool ExcludeModuleFromLicenseChecked(ModuleUIInfo moduleInfo)
        {
            var strModuleName = moduleInfo.ModuleName;
            return strModuleName == "Internal SMTP Manager" || strModuleName == "Internal File Interface Manager" || strModuleName == "Internal Redundancy Manager";
        }

        /// <summary>
        /// Gets the licensed modules.
        /// </summary>
        /// <param name="bRefresh">if set to <c>true</c> [b refresh].</param>
        /// <returns></returns>
        public static List<ModuleUIInfo> GetLicensedModules(bool bRefresh)
        {
            //get modules
            List<ModuleUIInfo> modules = GetModules(bRefresh).Where(m => m.InitializationStatus != ModuleInitializationStatuses.NotLicensed && m.InitializationStatus != ModuleInitializationStatuses.NotLoaded).ToList();

            //Check license status
            var badModules = modules.Where(m => m.InitializationStatus == ModuleInitializationStatuses.Undefined || m.InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel && !ExcludeModuleFromLicenseChecked(m));
            // Unlike the typed overload, Error is not counted here, so sub modules in error are
            // returned. Only Undefined modules, and modules missing from the kernel that are not
            // on the exemption list, cause the throw.
            if(badModules.Any())
            {
                //some config modules could not be correctly initialized:
                throw new ApplicationException("Some config modules could not be correctly initialized: " + string.Join(",", badModules.Select(m => m.ModuleName).ToArray()));
            }

            // As in the typed overload, exempt modules missing from the kernel are removed after
            // the check.
            modules.RemoveAll(m => m.InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel);

            return modules;
        }

        /// <summary>
        /// Returns the first match by name or legacy name on any queue. When several modules share
        /// a name, the one earliest in display name order is returned.
        /// </summary>
        public static ModuleUIInfo GetModule(string strModuleName)
        {
            return GetModules().FirstOrDefault(m => m.ModuleName == strModuleName || m.LegacyModuleName == strModuleName);
        }
        /// <summary>
        /// The queue must match exactly here. Unlike GetLicensedModule, an empty queue name is not
        /// treated as "any queue".
        /// </summary>
        public static ModuleUIInfo GetModule(string strModuleName, string strQueueName)
        {
            return GetModules(false).Where(m => (m.ModuleName == strModuleName || m.LegacyModuleName == strModuleName) && m.QueueName == strQueueName).FirstOrDefault();
        }
        /// <summary>
        /// Sub modules carry their container's queue name. This may therefore return the container
        /// or one of its sub modules, whichever sorts first by display name.
        /// </summary>
        public static ModuleUIInfo GetModuleByQueueName(string strQueueName)
        {
            return GetModules(false).Where(m => m.QueueName == strQueueName).FirstOrDefault();
        }
        /// <summary>
        /// Uses the most specific lookup the address allows: name and queue, then name only, then
        /// queue only. Returns null when both values are null or empty.
        /// </summary>
        public static ModuleUIInfo GetModule(ModuleServiceAddress serviceAddress)
        {
            if(!string.IsNullOrEmpty(serviceAddress.ModuleName) && !string.IsNullOrEmpty(serviceAddress.QueueName))
            {
                return GetModule(serviceAddress.ModuleName, serviceAddress.QueueName);
            }
            if(!string.IsNullOrEmpty(serviceAddress.ModuleName))
            {
                return GetModule(serviceAddress.ModuleName);
            }
            if(!string.IsNullOrEmpty(serviceAddress.QueueName))
            {
                return GetModuleByQueueName(serviceAddress.QueueName);
            }

            return null;
        }
        /// <summary>
        /// Looks up the id in the cached list, which includes sub modules. Returns null when no
        /// entry has that id.
        /// </summary>
        public static ModuleUIInfo GetModule(int nModuleId)
        {
            return GetModules().FirstOrDefault(m => m.Id == nModuleId);
        }

        /// <summary>
        /// Groups by the exact ModuleName. Modules that match only by legacy name are not merged,
        /// and each group keeps the order of the input list.
        /// </summary>
        public static Dictionary<string, List<ModuleUIInfo>> GroupModulesByName(List<ModuleUIInfo> listModules)
        {
            return listModules.GroupBy(a => a.ModuleName).ToDictionary(g => g.Key, g => g.Select(a => a).ToList());
        }


        /// <summary>
        /// Looks up the kernel instance for this machine by its name, and falls back to the active
        /// instance. The id is cached only when an instance is found.
        /// </summary>
        private static int? GetLocalServerId()
        {
            if(m_localServerId == null)
            {
                Evtaria.DataAccess.EA.Database.Instance instance = null;
                try
                {
                    // An InvalidOperationException is caught here so that the fallback below is
                    // still tried. Any other exception propagates to the caller.
                    instance = Evtaria.DataAccess.EA.Kernel.KernelInstanceDataManager.GetServerInstance(System.Environment.MachineName);
                }
                catch(InvalidOperationException)//no connection to database
                {
                    //ignore;
                }

                if(instance == null)
                {
                    // The fallback call sits outside the try, so a failure there reaches the
                    // caller.
                    instance = Evtaria.DataAccess.EA.Kernel.KernelInstanceDataManager.GetActiveInstance();
                }
                if(instance != null)
                {
                    // Once set, the id is never looked up again for the lifetime of the process.
                    m_localServerId = instance.ID;
                }
            }
            return m_localServerId;
        }


        /// <summary>
        /// Passes no configuration type, so services of every type are loaded and returned.
        /// </summary>
        private static List<ModuleServiceUIInfo> GetCachedModuleServices(List<ModuleUIInfo> listModules, bool bRefresh)
        {
            return GetCachedModuleServices(listModules, null, bRefresh);
        }

        /// <summary>
        /// Returns services from the CONFIG_MODULE_SERVICES entry. It loads them when the entry is
        /// empty and a module list is given, or when bRefresh is set. A typed refresh replaces only
        /// that type's entries, and an untyped refresh starts a new list. A typed request returns a
        /// filtered copy, while an untyped request returns the cached list itself.
        /// </summary>
        private static List<ModuleServiceUIInfo> GetCachedModuleServices(List<ModuleUIInfo> listModules, ConfigurationTypes? configType, bool bRefresh)
        {
            //synchronize access to Get...
            lock(m_objCachedModuleServicesLock)
            {
                List<ModuleServiceUIInfo> listModuleServices = HttpContextManager.Application["CONFIG_MODULE_SERVICES"] as List<ModuleServiceUIInfo>;
                // With a null module list and no refresh, nothing is loaded and the current cache
                // entry is used as it is.
                if((listModules != null && listModuleServices == null) || bRefresh)
                {
                    // For example, a refresh for Script on a filled cache removes only Script
                    // services and loads those anew, while a refresh with no type discards the
                    // whole list.
                    if(listModuleServices == null || (bRefresh && configType.HasValue == false))
                    {
                        listModuleServices = new List<ModuleServiceUIInfo>();
                    }
                    else if(configType.HasValue && listModuleServices != null)
                    {
                        // Changes the cached list in place. Sorting below then produces a new list
                        // object.
                        listModuleServices.RemoveAll(m => m.Module.ConfigurationType == configType.Value);
                    }


                    // Loading also adds each database-backed service to its module's Services list
                    // through NewModuleService.
                    List<ModuleServiceUIInfo> listNewModuleServices = LoadModuleServices(listModules, configType);

                    listModuleServices.AddRange(listNewModuleServices);

                    //order services by name:
                    listModuleServices = listModuleServices.OrderBy(c => c.Name).ToList();
                    // After a load, the cache holds a newly sorted list rather than the list
                    // changed above.
                    HttpContextManager.Application["CONFIG_MODULE_SERVICES"] = listModuleServices;
                }

                // An untyped call returns the cached list object itself, so later changes made by
                // callers reach the cache.
                if(!configType.HasValue)
                {
                    return listModuleServices;
                }

                // Filters a copy, so the cached list keeps the services of every type.
                List<ModuleServiceUIInfo> list = new List<ModuleServiceUIInfo>();
                list.AddRange(listModuleServices);
                list.RemoveAll(ms => ms.Module.ConfigurationType != configType.Value);

                return list;
            }
        }

        private static List<ModuleServiceUIInfo> LoadModuleServices(List<ModuleUIInfo> listModules)
        {
            return LoadModuleServices(listModules, null);
        }

        /// <summary>
        /// Builds service entries from the database rows of the given modules and skips rows whose
        /// module id is not in the list. It then adds three kinds built another way: script
        /// services read from the script module's configuration, manual event providers on
        /// EventProviderAPI, and the command line tool service.
        /// </summary>
        private static List<ModuleServiceUIInfo> LoadModuleServices(List<ModuleUIInfo> listModules, ConfigurationTypes? configType)
        {
            // Read once and passed to every NewModuleService call to mark which services run on
            // this server.
            int? nLocalServerId = GetLocalServerId();
            //get module and services info from DB
            List<ModuleServiceDetails> listModuleServices = (configType.HasValue ? Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServicesDetailsByConfigItems(configType.Value, null) : Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServicesDetailsByConfigItems());
            // Sorting rows by name fixes the order in which the services are appended.
            listModuleServices = listModuleServices.OrderBy(c => c.Name).ToList();
            List<ModuleServiceUIInfo> listNew = new List<ModuleServiceUIInfo>();

            foreach(var moduleItem in listModuleServices)
            {
                var module = listModules.FirstOrDefault(m => m.Id == moduleItem.ModuleID);
                if(module != null)
                {
                    ModuleServiceUIInfo moduleService = NewModuleService(moduleItem, module, nLocalServerId);
                    listNew.Add(moduleService);
                }
            }


            // A null type or Script adds script services. Only the first script module found in
            // the list is used.
            if(!configType.HasValue || configType.Value == ConfigurationTypes.Script)
            {
                //handle script module differently, it has no module services in DB, instead we read even triggered more different scripts
                ModuleUIInfo scriptModule = listModules.FirstOrDefault(m => m.ConfigurationType == ConfigurationTypes.Script);
                //read configuration:
                if(scriptModule != null && scriptModule.IsLicensedAndLoaded)
                {
                    // Services are taken from the first configuration item list of the script
                    // module. Each member's ServiceId yields a service unless one was already
                    // built from a database row. A ModuleConfigurationException raised here is
                    // reported to diagnostics and stops adding script services. Services already
                    // added stay, and loading goes on with the other kinds.
                    try
                    {
                        Dictionary<string, Evtaria.Configuration.Items.ConfigItemList> dictConfig = scriptModule.Configuration.ConfigurationItemsLists;

                        // An empty or missing configuration adds no script services.
                        if(dictConfig != null && dictConfig.Count > 0)
                        {
                            Evtaria.Configuration.Items.ConfigItemList list = dictConfig.Values.First();

                            foreach(Guid serviceId in list.Members.Values.Select(m => m.ServiceId))
                            {
                                if(!listNew.Any(ms => ms.Module == scriptModule && ms.ServiceId == serviceId))//take care for not created services, since we only created services for database rows
                                {
                                    var moduleServiceDetails = new ModuleServiceDetails { ServiceID = serviceId.ToString() };
                                    // Looks up the database id by module id and service id text.
                                    // Tenant ids are then read for that id as a ModuleService
                                    // entity.
                                    var moduleServiceId = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceID(scriptModule.Id, moduleServiceDetails.ServiceID);

                                    ModuleServiceUIInfo service = new ModuleServiceUIInfo(scriptModule, moduleServiceDetails, true)
                                    {
                                        ModuleServiceId = moduleServiceId,
                                        TenantIDs = TenantDataManager.GetTenantIdsOfEntity(moduleServiceId, EntityTypes.ModuleService).ToArray()
                                    };


                                    // The display name and active flag come from the script's
                                    // configuration item, because the details object built above
                                    // carries only the service id.
                                    Config cfg = new Config(service);
                                    service.Name = cfg.FieldName.Value;//for scripts the name is stored in the config item
                                    service.IsActive = cfg.IsActive;
                                    listNew.Add(service);
                                }
                            }
                        }
                    }
                    catch(ModuleConfigurationException ex)
                    {
                        //this happens if with script nodes, when a script node was added in two seperate adding processes,
                        //write something to windiag, but go ahead...
                        WebDiagnostics.Current.HandleException(ex);
                    }
                }
            }

            // A null type or EventProviders adds the manual event providers.
            if(!configType.HasValue || configType.Value == ConfigurationTypes.EventProviders)
            {
                //Add Manual Event Provider Module Service
                ModuleUIInfo eventProviderAPIModule = listModules.FirstOrDefault(m => m.QueueName == "mmwebservice" && m.ModuleName == "EventProviderAPI");
                // Only EventProviderManual providers that also have a module service row for this
                // module are added. Providers without a row are skipped.
                if(eventProviderAPIModule != null && eventProviderAPIModule.IsLicensedAndLoaded)
                {
                    var provs = Evtaria.Web.UI.Policies.EventProviderManager.GetEventProviders(EventProviderTypes.EventProviderManual);
                    var serviceInfos = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceInfos(eventProviderAPIModule.Id);

                    foreach(var prov in provs)
                    {
                        // Compares the Guid as text with the provider's ServiceID, so providers
                        // already built from database rows are not added twice.
                        if(!listNew.Any(ms => ms.Module == eventProviderAPIModule && ms.ServiceId.ToString() == prov.ServiceID))
                        {
                            var serviceInfo = serviceInfos.FirstOrDefault(si => si.ServiceID == prov.ServiceID);
                            if(serviceInfo != null)
                            {
                                // Name and tenants come from the provider and its service row.
                                // IsActive is always set to true here.
                                var moduleServiceDetails = new ModuleServiceDetails { ServiceID = prov.ServiceID, ModuleServiceID = serviceInfo?.ID, ModuleID = eventProviderAPIModule.Id, Name = prov.Name, IsActive = true, TenantIDs = serviceInfo.TenantIDs };

                                ModuleServiceUIInfo service = new ModuleServiceUIInfo(eventProviderAPIModule, moduleServiceDetails, true)
                                {
                                    Name = moduleServiceDetails.Name
                                };
                                listNew.Add(service);
                            }
                        }
                    }
                }
            }


            // A null type or EventConnectorAPI adds the command line tool service.
            if(!configType.HasValue || configType.Value == ConfigurationTypes.EventConnectorAPI)
            {
                //Fake Event Connector API Module Service
                ModuleUIInfo moduleCommandLine = listModules.FirstOrDefault(m => m.QueueName == "mmcmdline" && m.ModuleName == "Command line tool");
                // The command line tool gets a single service, taken from its row whose ServiceID
                // is the literal text "Command line tool". A null list of service infos yields
                // nothing.
                if(moduleCommandLine != null && moduleCommandLine.IsLicensedAndLoaded)
                {
                    var serviceInfos = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceInfos(moduleCommandLine.Id);

                    var serviceInfo = serviceInfos?.FirstOrDefault(ms => ms.ServiceID == "Command line tool");
                    if(serviceInfo != null)
                    {
                        // A service already built for this module with an empty ServiceId counts
                        // as present, so a second entry is not added.
                        if(!listNew.Any(ms => ms.Module == moduleCommandLine && ms.ServiceId == Guid.Empty))
                        {
                            // The service is named after the module, and IsActive is always true.
                            var moduleServiceDetails = new ModuleServiceDetails { ServiceID = serviceInfo.ServiceID, ModuleServiceID = serviceInfo.ID, ModuleID = moduleCommandLine.Id, Name = moduleCommandLine.ModuleName, IsActive = true, TenantIDs = serviceInfo.TenantIDs };

                            ModuleServiceUIInfo service = new ModuleServiceUIInfo(moduleCommandLine, moduleServiceDetails, true)
                            {
                                Name = moduleServiceDetails.Name
                            };
                            listNew.Add(service);
                        }
                    }
                }
            }

            // Only the new entries are returned. Merging them into the cache is left to the
            // caller.
            return listNew;
        }

        /// <summary>
        /// Wraps a service row for a module and marks it local only when its server id equals this
        /// server's id. For example, a local server 3 and a row on server 3 give true, while a null
        /// local id gives false. A missing module service id is filled in from the database. Any
        /// entry with the same config item id in the module's Services list is replaced.
        /// </summary>
        private static ModuleServiceUIInfo NewModuleService(ModuleServiceDetails moduleServiceInfo, ModuleUIInfo module, int? nLocalServerId)
        {
            ModuleServiceUIInfo moduleService = new ModuleServiceUIInfo(module, moduleServiceInfo, nLocalServerId.HasValue && nLocalServerId == moduleServiceInfo.ServerID);//Set true only if local

            //we must get the sub module service id from service id, because the is no config item for this service yet:
            if(moduleService.ModuleServiceId <= 0)
            {
                // The id is looked up only for a non-empty ServiceId. Otherwise it keeps the value
                // it already had.
                if(moduleService.ServiceId != null && !moduleService.ServiceId.Equals(Guid.Empty))
                {
                    moduleService.ModuleServiceId = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceID(module.Id, moduleService.ServiceId.ToString());
                }
            }

            //remove old entries first
            module.Services.RemoveAll(m => m.ConfigItemId == moduleService.ConfigItemId);

            // The removal above keeps at most one entry per config item id in the module's list.
            // Two entries whose config item id is null also count as equal and replace each other.
            module.Services.Add(moduleService);
            return moduleService;
        }

        /// <summary>
        /// Gets the module service.
        /// </summary>
        /// <param name="strServiceIdOrId">The string service identifier or identifier.</param>
        /// <returns></returns>
        public static ModuleServiceUIInfo GetModuleService(string strServiceIdOrId)
        {
            // Prefers a service on this server and falls back to any server. The argument matches
            // either the config item id or the service Guid as text.
            int? nServerId = GetLocalServerId();
            // Reads the cached services of every type and server without refreshing.
            List<ModuleServiceUIInfo> services = GetModuleServices(null, false, false);//cached or better dynamically refresh if main page was not loaded???
            var service = services.FirstOrDefault(m => m.ServerID == nServerId && (m.ConfigItemId?.ToString() == strServiceIdOrId || m.ServiceId.ToString() == strServiceIdOrId));

            if(service == null)//if not found maybe local flag is wrong get module service without server
            {
                service = services.FirstOrDefault(m => m.ConfigItemId?.ToString() == strServiceIdOrId || m.ServiceId.ToString() == strServiceIdOrId);
            }

            return service;
        }

        /// <summary>
        /// Gets the module service.
        /// </summary>
        /// <param name="moduleServiceId">The module service id.</param>
        /// <returns></returns>
        public static ModuleServiceUIInfo GetModuleService(int moduleServiceId)
        {
            // Prefers a service on this server and falls back to the first one with that module
            // service id on any server.
            int? nServerId = GetLocalServerId();
            List<ModuleServiceUIInfo> services = GetModuleServices(null, false, false);//cached or better dynamically refresh if main page was not loaded???
            var service = services.FirstOrDefault(m => m.ServerID == nServerId && m.ModuleServiceId == moduleServiceId);

            if(service == null)//if not found maybe local flag is wrong get module service without server
            {
                service = services.FirstOrDefault(m => m.ModuleServiceId == moduleServiceId);
            }

            return service;
        }


        /// <summary>
        /// Gets the module service by name in module description.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="localOnly"></param>
        /// <param name="refresh"></param>
        /// <returns></returns>
        public static ModuleServiceUIInfo GetModuleServiceByName(int moduleId, string serviceName, bool localOnly, bool refresh)
        {
            // Among the module's services with that name, takes the one with the highest config
            // item id. Entries with a null config item id sort last here, so they are picked only
            // when no other entry matches.
            var service = GetModuleServices(localOnly, refresh).Where(s => s.Module.Id == moduleId && s.Name == serviceName)
                .OrderByDescending(s => s.ConfigItemId).FirstOrDefault();


            return service; //various services may have same name;
        }

        /// <summary>
        /// Gets the module.
        /// </summary>
        /// <param name="nConfigId">The n configuration id.</param>
        /// <param name="bRefresh">if set to <c>true</c> [b refresh].</param>
        /// <returns></returns>
        /// <exception cref="ModuleConfigurationException">
        /// </exception>
        public static ModuleServiceUIInfo GetModuleServiceByConfigId(int nConfigId, bool bRefresh)
        {
            // Called only to make sure the cache is filled before the lock is taken, and its
            // result is not used. Because no module list is passed, an empty cache stays empty.
            var moduleServices = GetCachedModuleServices(null, false);

            //synchronize access to Get...
            lock(m_objCachedModuleServicesLock)
            {
                // With refresh, the row is reread from the database, wrapped again and swapped
                // into the cache. Without refresh, the service is read from the cache only.
                if(bRefresh)
                {
                    //1st get module service info from DB:
                    ModuleServiceDetails moduleServiceDetails = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceDetailsByConfigItem(nConfigId);
                    if(moduleServiceDetails == null)
                    {
                        // No database row for the config id throws
                        // ModuleConfigurationItemDoesNotExist.
                        throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, nConfigId);
                    }

                    // GetModule reads the cached module list. That read can itself start a sub
                    // module refresh.
                    ModuleUIInfo module = GetModule(moduleServiceDetails.ModuleID.Value);
                    int? nLocalServerId = GetLocalServerId();

                    // A row without a module service id gets one looked up from its service id
                    // before it is wrapped.
                    if (!moduleServiceDetails.ModuleServiceID.HasValue && !string.IsNullOrWhiteSpace(moduleServiceDetails.ServiceID))
                    {
                        moduleServiceDetails.ModuleServiceID = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceID(module.Id, moduleServiceDetails.ServiceID);
                    }

                    ModuleServiceUIInfo moduleService = NewModuleService(moduleServiceDetails, module, nLocalServerId);

                    //update cache:
                    List<ModuleServiceUIInfo> listModuleService = HttpContextManager.Application["CONFIG_MODULE_SERVICES"] as List<ModuleServiceUIInfo>;
                    // If the cache entry is empty, the fresh service is returned without being
                    // cached. It is still added to its module's Services list.
                    if(listModuleService != null)
                    {
                        listModuleService.RemoveAll(ms => ms.ConfigItemId == moduleService.ConfigItemId);
                        listModuleService.Add(moduleService);
                        //order services by name:
                        listModuleService = listModuleService.OrderBy(c => c.Name).ToList();

                        HttpContextManager.Application["CONFIG_MODULE_SERVICES"] = listModuleService;
                    }

                    return moduleService;
                }
                else
                {
                    // Searches the cache entry only. A config id that is not cached throws, even
                    // when its row exists in the database.
                    ModuleServiceUIInfo moduleService = (HttpContextManager.Application["CONFIG_MODULE_SERVICES"] as List<ModuleServiceUIInfo>).FirstOrDefault(ms => ms.ConfigItemId == nConfigId);
                    if(moduleService == null)
                    {
                        throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, nConfigId);
                    }
                    else return moduleService;
                }
            }
        }

        /// <summary>Gets the module service.</summary>
        /// <param name="serviceId">The string service identifier.</param>
        /// <param name="bRefresh">if set to <c>true</c> [b refresh].</param>
        /// <returns></returns>
        /// <exception cref="ModuleConfigurationException">
        /// </exception>
        public static ModuleServiceUIInfo GetModuleService(int moduleId, Guid serviceId, bool bRefresh)
        {
            // An empty Guid returns null without reading or changing any cache.
            if(serviceId == Guid.Empty)
            {
                return null;
            }

            //new behaviour always get services from DB, we use serviceId instead of configId if we look for UI services wich are not regarded as modules
            //if no module-service exists for it in database
            var moduleServices = GetCachedModuleServices(GetModules(), false);

            //synchronize access to Get...
            lock(m_objCachedModuleServicesLock)
            {
                // moduleServices is the untyped cached list read before the lock. The refresh path
                // edits it in place, sorts it again and stores the sorted list back.
                if(bRefresh)
                {
                    ModuleUIInfo module = null;
                    ModuleServiceUIInfo service = null;
                    //A special case for Script-Engine-Connector 7.0.1.0, where service is not part of service table => no serviceId => handle with configId:
                    if(moduleId > 0)
                    {
                        // Script and EventProviderAPI services are rebuilt through
                        // LoadModuleServices for this one module. A missing Guid then throws
                        // instead of falling through to the database lookup below. Other
                        // mmwebservice modules still fall through.
                        module = GetModule(moduleId);
                        if(module?.ConfigurationType == ConfigurationTypes.Script)
                        {
                            //special care for module Script:
                            List<ModuleServiceUIInfo> list = LoadModuleServices(new List<ModuleUIInfo> { module }, ConfigurationTypes.Script);
                            service = list.Where(s => s.ServiceId == serviceId).FirstOrDefault();
                            if(service == null)
                            {
                                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, serviceId);
                            }
                        }
                        else if(module?.QueueName == "mmwebservice")
                        {
                            if(module?.ModuleName == "EventProviderAPI")
                            {
                                List<ModuleServiceUIInfo> list = LoadModuleServices(new List<ModuleUIInfo> { module }, ConfigurationTypes.EventProviders);
                                service = list.Where(s => s.ServiceId == serviceId).FirstOrDefault();
                                if(service == null)
                                {
                                    throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, serviceId);
                                }
                            }
                        }
                    }

                    ModuleServiceDetails moduleServiceInfo;
                    // Every other case, including a module id of zero or less, reads the row by
                    // module id and service id.
                    if(service == null)
                    {
                        //find in DB
                        moduleServiceInfo = Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceDetailsByConfigItem(moduleId, serviceId);
                        if(moduleServiceInfo == null)
                        {
                            throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, serviceId);
                        }
                        // Takes the module from the row when none was found yet or when the row
                        // belongs to another module.
                        if(module == null || moduleServiceInfo.ModuleID != module.Id)
                        {
                            module = GetModule(moduleServiceInfo.ModuleID.Value);
                        }
                        int? nLocalServerId = GetLocalServerId();
                        service = NewModuleService(moduleServiceInfo, module, nLocalServerId);
                    }

                    //update cache:
                    if(service.ConfigItemId > 0)
                    {
                        // Services with a config item are replaced by their config item id. Those
                        // without one are replaced by module id and service id together.
                        moduleServices.RemoveAll(ms => ms.ConfigItemId == service.ConfigItemId);
                    }
                    else
                    {
                        moduleServices.RemoveAll(ms => ms.Module.Id == service.Module.Id && ms.ServiceId == service.ServiceId);
                    }
                    moduleServices.Add(service);
                    //order services by name:
                    moduleServices = moduleServices.OrderBy(c => c.Name).ToList();

                    HttpContextManager.Application["CONFIG_MODULE_SERVICES"] = moduleServices;
                    // Returns the same object that now sits in the cache and in its module's
                    // Services list.
                    return service;
                }
                else
                {
                    // Without refresh, returns the first cached service with this Guid, whatever
                    // its module id.
                    ModuleServiceUIInfo service = (from ms in moduleServices where ms.ServiceId == serviceId select ms).FirstOrDefault();
                    if(service == null)
                    {
                        throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, serviceId);
                    }
                    else return service;
                }
            }
        }

        /// <summary>
        /// Gets the module services (running).
        /// </summary>
        /// <param name="configType"> </param>
        /// <param name="bLocalOnly">if set to <c>true</c> [b local only].</param>
        /// <param name="bRefresh">if true, refetch services from the database</param>
        /// <returns>String List</returns>
        public static List<ModuleServiceUIInfo> GetAvailableModuleServices(ConfigurationTypes configType, bool bLocalOnly, bool bRefresh)
        {
            // Keeps services whose module is loaded or has an unknown status. It then applies the
            // same check as GetLicensedModules(bool): Undefined modules, and modules missing from
            // the kernel that are not exempt, throw. Exempt modules missing from the kernel are
            // removed.
            List<ModuleServiceUIInfo> listServices = GetModuleServices(configType, bLocalOnly, bRefresh).Where(m => m.Module.IsLoaded || m.Module.UnknownStatus).ToList();

            //Check license status
            var badServices = listServices.Where(m => m.Module.InitializationStatus == ModuleInitializationStatuses.Undefined || m.Module.InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel && !ExcludeModuleFromLicenseChecked(m.Module));
            if(badServices.Any())
            {
                //some config modules could not be correctly initialized:
                throw new ApplicationException("Some config modules could not be correctly initialized: " + string.Join(",", badServices.Select(s => s.Module.ModuleName).ToArray()));
            }

            listServices.RemoveAll(m => m.Module.InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel);

            return listServices;
        }

        /// <summary>
        /// Gets the module services (filtered)
        /// </summary>
        /// <param name="iModuleId"></param>
        /// <param name="bLocalOnly">if set to <c>true</c> [b local only].</param>
        /// <param name="bRefresh">if true, refetch services from the database</param>
        /// <returns>String List</returns>
        public static List<ModuleServiceUIInfo> GetModuleServices(int iModuleId, bool bLocalOnly, bool bRefresh)
        {
            // Filters by module id after the other filters, so the cache is read in full for every
            // type.
            return GetModuleServices(null, bLocalOnly, bRefresh).Where(m => m.Module.Id == iModuleId).ToList();
        }


        /// <summary>
        /// Gets the module services (all)
        /// </summary>
        /// <param name="bRefresh">if true, refetch services from the database</param>
        /// <returns>String List</returns>
        public static List<ModuleServiceUIInfo> GetModuleServices(bool bRefresh)
        {
            // Returns services of every type on every server.
            return GetModuleServices(null, false, bRefresh);
        }

        /// <summary>
        /// Gets the module services (all)
        /// </summary>
        /// <param name="bLocalOnly">if set to <c>true</c> [b local only].</param>
        /// <param name="bRefresh">if true, refetch services from the database</param>
        /// <returns>String List</returns>
        public static List<ModuleServiceUIInfo> GetModuleServices(bool bLocalOnly, bool bRefresh)
        {
            // Returns services of every type. bLocalOnly removes services that belong to other
            // servers.
            return GetModuleServices(null, bLocalOnly, bRefresh);
        }

        /// <summary>
        /// Gets the module services.
        /// </summary>
        /// <param name="bLocalOnly">if set to <c>true</c> [b local only].</param>
        /// <param name="bRefresh">if set to <c>true</c> [refresh existing cached services].</param>
        /// <returns></returns>
        public static List<ModuleServiceUIInfo> GetModuleServices(ConfigurationTypes? configType, bool bLocalOnly, bool bRefresh)
        {
            // GetModules runs first, so the module list, including any sub module refresh that is
            // due, is current before services are read.
            List<ModuleUIInfo> listModules = Evtaria.Web.UI.Modules.ModuleManager.GetModules();
            List<ModuleServiceUIInfo> listModuleServices = new List<ModuleServiceUIInfo>();
            // Copies the services, so removing other servers' services below does not change the
            // cache.
            listModuleServices.AddRange(GetCachedModuleServices(listModules, configType, bRefresh));

            if(bLocalOnly)
            {
                int? nServerId = GetLocalServerId();
                if(nServerId.HasValue)
                {
                    // Services with no server id are kept as local. If this server's id is
                    // unknown, nothing is filtered out.
                    listModuleServices.RemoveAll(c => c.ServerID.HasValue && c.ServerID != nServerId.Value);
                }
            }

            return listModuleServices;
        }

        /// <summary>
        /// Activates or deactivates a module (and all it sub services - script module only single service)
        /// </summary>
        /// <param name="ids"> The config item ids</param>
        /// <param name="bActivate"> Activate/deactivate</param>
        public static void ActivateOrDeactivateService(int[] ids, bool bActivate)
        {
            // Skips ids of zero or less. An exception for one id stops the loop, and earlier ids
            // stay changed.
            foreach(var id in ids)
            {
                if(id > 0)
                {
                    ActivateOrDeactivateService(id, bActivate);
                }
            }
        }

        /// <summary>
        ///  Copies the connection identified by the give identifier/creating a new one.
        /// </summary>
        /// <param name="nId">The base configuration identifier.</param>
        public static void CopyConnection(int nId)
        {
            // Rereads the service with refresh, so the copy starts from the current database
            // state.
            ModuleServiceUIInfo moduleService = GetModuleServiceByConfigId(nId, true);
            Config config = new Config(moduleService);
            config.Copy();
        }

        /// <summary>
        /// Activates or deactivates a module (and all it sub services - script module only single service)
        /// </summary>
        /// <param name="nId"> The config item id</param>
        /// <param name="bActivate"> Activate/deactivate</param>
        public static void ActivateOrDeactivateService(int nId, bool bActivate)
        {
            // Refreshing first makes Config work on the current database row.
            ModuleServiceUIInfo moduleService = GetModuleServiceByConfigId(nId, true);
            Config config = new Config(moduleService);
            if(bActivate)
            {
                config.Activate();
            }
            else
            {
                config.Deactivate();
            }

            // The cached flag is set only after Activate or Deactivate has returned without
            // throwing.
            moduleService.IsActive = bActivate;
        }

        /// <summary>
        /// Deletes a module (and all it sub services - script module only single service).
        /// </summary>
        /// <param name="ids">The ids.</param>
        public static void DeleteService(int[] ids)
        {
            // Skips ids of zero or less and handles each remaining id on its own.
            foreach(var id in ids)
            {
                if(id > 0)
                {
                    try
                    {
                        DeleteService(id);
                    }
                    catch(ModuleConfigurationException ex)
                    {
                        // ConfigSubServiceNotFound for one id falls back to deleting the
                        // configuration item directly. Any other ModuleConfigurationException
                        // stops the loop.
                        if(ex.ExceptionType == ModuleConfigurationException.ConfigExceptionTypes.ConfigSubServiceNotFound)
                        {
                            //deleting scripts with two opened windows can cause this problem, just delete module if it can not be finalized...
                            Evtaria.DataAccess.EA.Modules.ModuleDataManager.DeleteModuleConfigurationItem(id);
                        }
                        else throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a module (and all it sub services - script module only single service).
        /// </summary>
        /// <param name="nId"> The id</param>
        public static void DeleteService(int nId)
        {
            //Get it from cache:

            ModuleServiceUIInfo moduleService = GetModuleServiceByConfigId(nId, true);
            // The refresh above puts this exact object into the module's Services list and into
            // the cache. The removals below can therefore work by reference.
            Config config = new Config(moduleService);
            config.Delete();

            //remove module service from cache, object is not valid anymore!
            moduleService.Module.Services.Remove(moduleService);

            // Removes the service from the cached list under the services lock. If the cache entry
            // is empty, there is nothing to remove.
            lock(m_objCachedModuleServicesLock)
            {
                List<ModuleServiceUIInfo> listModuleService = HttpContextManager.Application["CONFIG_MODULE_SERVICES"] as List<ModuleServiceUIInfo>;
                if(listModuleService != null)
                {
                    listModuleService.Remove(moduleService);
                    HttpContextManager.Application["CONFIG_MODULE_SERVICES"] = listModuleService;
                }
            }
        }
        /// <summary>
        /// Clears the caches.
        /// </summary>
        public static void ClearCaches()
        {
            // Clears both cache entries and MODULE_SETS under the module lock only. The next
            // GetModules call rebuilds the module list, and the next call that passes a module
            // list reloads the services.
            lock(m_objGetModulesLock)
            {
                HttpContextManager.Application["CONFIG_MODULES"] = null;
                HttpContextManager.Application["CONFIG_MODULE_SERVICES"] = null;

                HttpContextManager.Application["MODULE_SETS"] = null;
            }
        }
        /// <summary>
        /// Guards the CONFIG_MODULES entry in GetModules and ClearCaches.
        /// </summary>
        private static object m_objGetModulesLock = new object();
        /// <summary>
        /// Guards the CONFIG_MODULE_SERVICES entry. The lookups by config id and by Guid take it
        /// again after GetCachedModuleServices has released it.
        /// </summary>
        private static object m_objCachedModuleServicesLock = new object();
    }
}
