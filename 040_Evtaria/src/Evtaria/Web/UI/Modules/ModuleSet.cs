/*
 * Groups module infos under one set id and derives the set's display name, icon, module id,
 * configuration type and menu category from a default module, which is chosen lazily and then
 * cached. The default module is the first module in list order named "Internal Log Manager" or
 * with queue "mmhttpsvr" or "mmwebservice", or otherwise the first module. Services merges the
 * sub-services of all member modules by service name into ModuleServiceSet entries and caches the
 * result on first read. GetUnknownModuleSet creates a placeholder set with no modules and an
 * explicit display and icon.
 */
using System;
using System.Collections.Generic;
using Evtaria.Models.Modules;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// A module set instance defines a set of modules which display under a certain display name on various parts of the user interface.
    /// The ModuleSetManager manages all known ModuleSet instances.
    /// </summary>
    public class ModuleSet
    {
        /// <summary>
        /// Filled only by the constructor, but Modules hands out this list itself. A change made
        /// after DefaultModule or Services has been read is not reflected in their cached results.
        /// </summary>
        private List<ModuleUIInfo> m_listModules = new List<ModuleUIInfo>();
        
        public const string SET_ID_EA_SERVER = "Kernel";
        public const string SET_ID_UNKNOWN = "Unknown";

        /// <summary>
        /// Stays null for a set without modules, so for such a set the getter repeats its search on
        /// every read.
        /// </summary>
        private ModuleUIInfo m_defaultModule;
        private string m_strDisplay;
        private string m_strIcon;

        public List<ModuleUIInfo> Modules
        {
            get
            {
                return m_listModules;
            }
        }
        public ModuleUIInfo DefaultModule
        {
            get
            {
                if (m_defaultModule == null)
                {
                    // Runs before the scan, so the scan and the first-element fallback see the
                    // list as this call leaves it.
                    ModuleManager.GroupModulesByName(m_listModules);

                    // The first module in list order that passes any of the three tests wins.
                    // Example: with [A whose queue is "mmwebservice", B named "Internal Log
                    // Manager"], A is chosen because it comes first.
                    foreach (ModuleUIInfo module in m_listModules)
                    {
                        if (module.ModuleName == "Internal Log Manager")
                        {
                            m_defaultModule = module;
                            break;
                        }

                        if (module.QueueName == "mmhttpsvr")
                        {
                            m_defaultModule = module;
                            break;
                        }

                        if (module.QueueName == "mmwebservice")
                        {
                            m_defaultModule = module;
                            break;
                        }
                    }

                    // No preferred module was found, so the first module is used. An empty set
                    // keeps a null default.
                    if (m_defaultModule == null &&
                        m_listModules.Count > 0)
                    {
                        m_defaultModule = m_listModules[0];
                    }
                }

                return m_defaultModule;
            }
        }
        /// <summary>
        /// An explicitly set display wins. Otherwise the default module's display name is used,
        /// except for the "Internal Log Manager" default, which shows the kernel display text. A
        /// set with neither gives null.
        /// </summary>
        public string Display
        {
            get
            {
                if (m_strDisplay != null)
                {
                    return m_strDisplay;
                }

                ModuleUIInfo defModule = DefaultModule;

                if (defModule != null)
                {
                    if (defModule.ModuleName == "Internal Log Manager")
                    {
                        return Resources.StringTable.COMPONENT_DISPLAYNAME_KERNEL;
                    }
                    return defModule.DisplayName;
                }
                return null;
            }
            // Protected, so outside code cannot rename a set; GetUnknownModuleSet sets it from
            // inside the class.
            protected set { m_strDisplay = value; }
        }
        public string Icon
        {
            get
            {
                if (m_strIcon != null)
                {
                    return m_strIcon;
                }

                ModuleUIInfo defModule = DefaultModule;

                if (defModule != null)
                {
                    return defModule.Icon;
                }
                return null;
            }
            set { m_strIcon = value; }
        }
        /// <summary>
        /// Null when the set has no default module.
        /// </summary>
        public int? ModuleId
        {
            get
            {
                ModuleUIInfo defModule = DefaultModule;

                if (defModule != null)
                {
                    return defModule.Id;
                }
                return null;
            }
        }
        public ConfigurationTypes ConfigType
        {
            get
            {
                ModuleUIInfo defModule = DefaultModule;

                if (defModule != null)
                {
                    return defModule.ConfigurationType;
                }
                return ConfigurationTypes.Undefined;
            }
        }
        /// <summary>
        /// The checks run in this order, so the configuration type wins over the name. A
        /// ScriptingHost module with type EventSource is classed as EventSources, not CoreServices.
        /// Anything unmatched, including a set without modules, is None.
        /// </summary>
        public ModuleSetTypes Type
        {
            get
            {
                ModuleUIInfo defModule = DefaultModule;

                if (defModule != null)
                {
                    if (defModule.ConfigurationType == ConfigurationTypes.EventSource)
                    {
                        return ModuleSetTypes.EventSources;
                    }
                    if (defModule.ConfigurationType == ConfigurationTypes.NotificationChannel)
                    {
                        return ModuleSetTypes.NotificationChannels;
                    }
                    if (defModule.ModuleName == "ScriptingHost")
                    {
                        return ModuleSetTypes.CoreServices;
                    }
                    if (defModule.ModuleName == "Command line tool")
                    {
                        return ModuleSetTypes.EventSources;
                    }
                    if (defModule.ModuleName == "Internal Log Manager")
                    {
                        return ModuleSetTypes.CoreServices;
                    }
                    if (defModule.ModuleName == "WebPortal")
                    {
                        return ModuleSetTypes.CoreServices;
                    }
                    if (defModule.ModuleName == "ADSynchronizer")
                    {
                        return ModuleSetTypes.CoreServices;
                    }
                    if (defModule.ConfigurationType == ConfigurationTypes.ITAutomation)
                    {
                        return ModuleSetTypes.ITAutomation;
                    }
                }
                return ModuleSetTypes.None;
            }
        }
        public string SetId
        {
            get;
            private set;
        }

        /// <summary>
        /// Built on first read and cached. The result is empty when there is no default module or
        /// it lacks SupportsSubServices. Services with the same name in different modules are
        /// merged into one ModuleServiceSet; for example, two modules that each have "Main" give
        /// one set holding both services.
        /// </summary>
        public List<ModuleServiceSet> Services
        {
            get
            {
                if (m_listServices == null)
                {
                    m_listServices = new List<ModuleServiceSet>();

                    if (DefaultModule == null || !DefaultModule.SupportsSubServices)
                    {
                        return m_listServices;
                    }

                    Dictionary<string, List<ModuleServiceUIInfo>> dictServices = new Dictionary<string, List<ModuleServiceUIInfo>>(); 

                    foreach (ModuleUIInfo module in Modules)
                    {
                        foreach (ModuleServiceUIInfo service in module.Services)
                        {
                            if (!dictServices.ContainsKey(service.Name))
                            {
                                dictServices.Add(service.Name, new List<ModuleServiceUIInfo>());
                            }

                            dictServices[service.Name].Add(service);
                        }
                    }

                    foreach (KeyValuePair<string, List<ModuleServiceUIInfo>> kvp in dictServices)
                    {
                        ModuleServiceSet serviceSet = new ModuleServiceSet();
                        serviceSet.ModuleSet = this;
                        serviceSet.Services.AddRange(kvp.Value);

                        m_listServices.Add(serviceSet);
                    }
                }
                return m_listServices;
            }
        }
        private List<ModuleServiceSet> m_listServices;
        /// <summary>
        /// Builds a new list on every read, with one address per module, in module order, including
        /// duplicates.
        /// </summary>
        public List<ModuleServiceAddress> Addresses
        {
            get
            {
                List<ModuleServiceAddress> addresses = new List<ModuleServiceAddress>();

                foreach (ModuleUIInfo module in Modules)
                {
                    addresses.Add(module.ModuleAddress);
                }
                return addresses;
            }
        }

        public bool IsUnknown
        {
            get;
            private set;
        }

        /// <summary>
        /// Copies the entries into the set's own list, so later changes to listModules do not
        /// affect the set.
        /// </summary>
        public ModuleSet(string strSetId, List<ModuleUIInfo> listModules)
        {
            SetId = strSetId;
            m_listModules.AddRange(listModules);
        }
        /// <summary>
        /// Every unknown set shares the id SET_ID_UNKNOWN and has no modules, so ModuleId is null,
        /// Type is None, Services is empty, and Display and Icon come only from the values given
        /// here.
        /// </summary>
        public static ModuleSet GetUnknownModuleSet(string strModuleName)
        {
            return new ModuleSet(SET_ID_UNKNOWN, new List<ModuleUIInfo>())
            {
                IsUnknown = true,
                Display = strModuleName,
                Icon = "note_plain",
            };
        }
    }
}
