/*
 * Builds module sets, caches them in application state and turns them into a tree for a popup
 * selector. GetModuleSets rebuilds the cache from ModuleManager when it is absent or a refresh is
 * requested: it adds the current web portal, groups modules by name with internal kernel and
 * other-type modules under the kernel set id, and sorts the sets by Display. The lookup helpers
 * search the cached list with the web portal included. PopulateModulesAndServices adds one
 * non-selectable node per category holding its module sets; sets with sub-services get an "all"
 * node plus one node per service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Helper;
using Evtaria.Models;
using Evtaria.Models.Modules;
using Evtaria.Web.Http;
using Evtaria.Web.UI.Controls.PopupSelection;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Provides methods to handle ModuleSet instances.
    /// </summary>
    public class ModuleSetManager
    {
        /// <summary>
        /// Serializes the read, rebuild and store of the application-state list within this
        /// process. Callers then use the returned list outside the lock.
        /// </summary>
        private static object m_objGetModuleSetsLock = new object();

        #region Populate Methods
        /// <summary>
        /// Populates the popup module selector.
        /// </summary>
        /// <param name="popupModulesAndServices">the popup control to populate</param>
        public static void PopulateModulesAndServices(PopupControl popupModulesAndServices)
        {
            // Uses the cached sets without the web portal.
            Dictionary<ModuleSetTypes, List<ModuleSet>> dictModuleSets = GetModuleSetsByType(false, false);

            // The order of these calls sets the order of the category nodes in the popup.
            PopulateModulesAndServicesForType(popupModulesAndServices, ModuleSetTypes.CoreServices, dictModuleSets);
            PopulateModulesAndServicesForType(popupModulesAndServices, ModuleSetTypes.NotificationChannels, dictModuleSets);
            PopulateModulesAndServicesForType(popupModulesAndServices, ModuleSetTypes.EventSources, dictModuleSets);
            PopulateModulesAndServicesForType(popupModulesAndServices, ModuleSetTypes.ITAutomation, dictModuleSets);
        }
        private static void PopulateModulesAndServicesForType(PopupControl popupModulesAndServices, ModuleSetTypes type, Dictionary<ModuleSetTypes, List<ModuleSet>> dictModuleSets)
        {
            // None is never shown, so sets whose Type is None never appear in the popup.
            if (type == ModuleSetTypes.None)
            {
                return;
            }

            if (!dictModuleSets.ContainsKey(type))
            {
                return;
            }

            List<ModuleSet> listModuleSets = dictModuleSets[type];

            if (listModuleSets.Count == 0)
            {
                return;
            }

            TreeListItem tliType = new TreeListItem()
            {
                Text = GetModuleSetTypeDisplay(type),
                Value = type.ToString(),
                ImageUrl = GetModuleSetTypeImageUrl(type),
                Expanded = false,
                Expandable = true,
                Selectable = false,
            };
            popupModulesAndServices.Items.Add(tliType);

            foreach (ModuleSet moduleSet in listModuleSets)
            {
                // Sub-module event sources use the plain icon and everything else the colour
                // variant. Example: Icon "disk" gives "../images/menu/disk_color_16x16.png" for a
                // core service.
                string strModuleImageUrl = type == ModuleSetTypes.EventSources && moduleSet.DefaultModule.IsSubModule ?
                     $"../images/menu/{moduleSet.Icon}_16x16.png" :
                     $"../images/menu/{moduleSet.Icon}_color_16x16.png";

                string strValue = moduleSet.SetId;
                if (moduleSet.DefaultModule.SupportsSubServices)
                {
                    // Expandable parents get a "Parent_" value so it differs from their "all"
                    // child, which carries the plain SetId. GetModuleOrServiceSet compares SetId
                    // exactly, so a "Parent_" value does not match any set id there.
                    strValue = "Parent_" + moduleSet.SetId;
                }

                // Create a tree list item for the module
                TreeListItem tliModule = new TreeListItem()
                {
                    Text = moduleSet.Display,
                    Value = strValue,
                    ImageUrl = strModuleImageUrl,
                    Tag = moduleSet,
                };
                tliType.Items.Add(tliModule);

                // if this module supports sub-services, create additional tree list items for each service defined in that module
                if (moduleSet.DefaultModule.SupportsSubServices)
                {
                    tliModule.Expandable = true;
                    tliModule.Expanded = false;
                    tliModule.Selectable = false;

                    // Choosing "all" selects the whole set by SetId. The selected text and image
                    // then show the module set rather than "all".
                    TreeListItem tliAll = new TreeListItem()
                    {
                        Text = Resources.StringTable.ALERT_POLICY_PROVIDER_ALL,
                        Value = moduleSet.SetId,
                        Tag = moduleSet,
                        ImageUrl = "../images/general/element_16x16.png",
                        SelectedImageUrl = strModuleImageUrl,
                        SelectedText = moduleSet.Display,
                    };
                    tliModule.Items.Add(tliAll);

                    foreach (ModuleServiceSet service in moduleSet.Services)
                    {
                        // The service node's value is the service Id as a string, which
                        // GetModuleOrServiceSet resolves in its second search.
                        TreeListItem tliService = new TreeListItem()
                        {
                            Text = service.Name,
                            Value = service.Id.ToString(),
                            Tag = service,
                            ImageUrl = "../images/general/element_16x16.png",
                            SelectedImageUrl = strModuleImageUrl,
                        };
                        tliModule.Items.Add(tliService);
                    }
                }
            }
        }

        /// <summary>
        /// Types without their own image, including None, give an empty string.
        /// </summary>
        public static string GetModuleSetTypeImageUrl(ModuleSetTypes type)
        {
            switch (type)
            {
                case ModuleSetTypes.CoreServices:
                    return "../images/modules/server_connection_16x16.png";
                case ModuleSetTypes.EventSources:
                    return "../images/Alarm/document_pulse.png";
                case ModuleSetTypes.NotificationChannels:
                    return "../images/alarm/mail_yellow_reset.png";
                case ModuleSetTypes.ITAutomation:
                    return "../images/modules/server_gear_16x16.png";
            }
            return string.Empty;
        }
        /// <summary>
        /// Types without their own text, including None, give an empty string.
        /// </summary>
        public static string GetModuleSetTypeDisplay(ModuleSetTypes type)
        {
            switch (type)
            {
                case ModuleSetTypes.CoreServices:
                    return Resources.StringTable.CONFIG_GENERAL_FILE_LOGGING_CORE;
                case ModuleSetTypes.EventSources:
                    return Resources.StringTable.CONFIG_GENERAL_FILE_LOGGING_ES;
                case ModuleSetTypes.NotificationChannels:
                    return Resources.StringTable.CONFIG_GENERAL_FILE_LOGGING_NC;
                case ModuleSetTypes.ITAutomation:
                    return Resources.StringTable.CONFIG_GENERAL_FILE_LOGGING_IT_AUTOMATION;
            }
            return string.Empty;
        }
        #endregion

        #region Handle ModuleSets
        /// <summary>
        /// Searches the ModuleSets for a ModuleSet Or ModuleServiceSet with the specified string.
        /// </summary>
        /// <param name="strValue">the string to use for lookup</param>
        /// <returns>a module set or a module-service set</returns>
        public static object GetModuleOrServiceSet(string strValue)
        {
            // Null or empty input gives null without touching the cache.
            if (string.IsNullOrEmpty(strValue))
            {
                return null;
            }

            // Set ids are searched before service ids, so a service id equal to some SetId
            // resolves to the module set.
            List<ModuleSet> listMS = GetModuleSets(false, true);

            ModuleSet moduleSet = listMS.FirstOrDefault(ms => ms.SetId == strValue);

            if (moduleSet != null)
            {
                return moduleSet;
            }

            // Services with a null Id are skipped; the rest are compared by their string form.
            ModuleServiceSet msSet = GetModuleServiceSets(listMS).FirstOrDefault(s => s.Id != null && s.Id.ToString() == strValue);

            if (msSet != null)
            {
                return msSet;
            }
            return null;
        }

        /// <summary>
        /// Reading ms.Services builds and caches each set's service list if this is its first read.
        /// </summary>
        public static List<ModuleServiceSet> GetModuleServiceSets(List<ModuleSet> listModules)
        {
            List<ModuleServiceSet> listResult = new List<ModuleServiceSet>();

            foreach (ModuleSet ms in listModules)
            {
                listResult.AddRange(ms.Services);
            }
            return listResult;
        }

        /// <summary>
        /// Matches the current or legacy name of any member module. Sets are searched in Display
        /// order, and the first match is returned, or null if none matches.
        /// </summary>
        public static ModuleSet GetModuleSetByModuleName(string strModuleName)
        {
            return GetModuleSets(false, true).FirstOrDefault(

                ms => ms.Modules.FirstOrDefault(
                    m => m.ModuleName == strModuleName ||
                        m.LegacyModuleName == strModuleName) != null);
        }
        public static ModuleSet GetModuleSet(string strSetId)
        {
            return GetModuleSets(false, true).FirstOrDefault(ms => ms.SetId == strSetId);
        }
        public static List<ModuleSet> GetModuleSets(bool bRefresh, bool bIncludeWebPortal)
        {
            lock (m_objGetModuleSetsLock)
            {
                // The "MODULE_SETS" entry is shared by all requests of the application.
                List<ModuleSet> listModuleSets = HttpContextManager.Application[
                        "MODULE_SETS"] as List<ModuleSet>;

            if (listModuleSets == null || bRefresh)
            {
                List<ModuleUIInfo> listModules = new List<ModuleUIInfo>();
                // bRefresh is passed on, so a refresh here also reaches ModuleManager's module
                // list.
                listModules.AddRange(ModuleManager.GetModules(bRefresh));

                // Add the current webportal too
                listModules.Add(ModuleManager.ModuleWebPortal);

                    // Create a dictionary out of those modules, with the modules grouped by name
                    Dictionary<string, List<ModuleUIInfo>> dictModuleGroups = new Dictionary<string, List<ModuleUIInfo>>();
                    // Example: "InternalLogManager" with type Kernel goes to the "Kernel" set;
                    // "internalFoo" with type EventSource keeps its own name. The prefix test
                    // ignores case.
                    foreach (var module in listModules)
                    {
                        // internal core modules belong to the kernel set
                        var moduleName = module.ModuleName.StartsWith("Internal", StringComparison.InvariantCultureIgnoreCase)
                                         && (module.ConfigurationType == ConfigurationTypes.Kernel || module.ConfigurationType == ConfigurationTypes.Other)
                            ? ModuleSet.SET_ID_EA_SERVER
                            : module.ModuleName;
                    if(!dictModuleGroups.ContainsKey(moduleName))
                        dictModuleGroups.Add(moduleName, new List<ModuleUIInfo>());
                    dictModuleGroups[moduleName].Add(module);
                }


                // Sorting reads Display, which picks each set's default module. Sets whose Display
                // is null sort first.
                listModuleSets = dictModuleGroups.Select(m => new ModuleSet(m.Key, m.Value)).OrderBy(m => m.Display).ToList();

                // Replaces the cached list. Lists returned earlier keep their old contents.
                HttpContextManager.Application["MODULE_SETS"] = listModuleSets;
            }

            // Works on a copy so the cached list keeps the portal. The set whose default module is
            // the portal object itself is removed; if no such set exists, Remove(null) leaves the
            // copy unchanged.
            if (!bIncludeWebPortal)
            {
                List<ModuleSet> result = new List<ModuleSet>();
                result.AddRange(listModuleSets);
                ModuleSet webPortalModuleSet = result.FirstOrDefault(ms => ms.DefaultModule == ModuleManager.ModuleWebPortal);
                result.Remove(webPortalModuleSet);
                return result;
            }
            return listModuleSets;
        }
        }
        /// <summary>
        /// Groups the sets by their Type, including None. Each list keeps GetModuleSets' Display
        /// order.
        /// </summary>
        public static Dictionary<ModuleSetTypes, List<ModuleSet>> GetModuleSetsByType(bool bRefresh, bool bIncludeWebPortal)
        {
            Dictionary<ModuleSetTypes, List<ModuleSet>> resultDictionary = new Dictionary<ModuleSetTypes, List<ModuleSet>>();

            foreach (ModuleSet moduleSet in GetModuleSets(bRefresh, bIncludeWebPortal))
            {
                if (!resultDictionary.ContainsKey(moduleSet.Type))
                {
                    resultDictionary.Add(moduleSet.Type, new List<ModuleSet>());
                }
                resultDictionary[moduleSet.Type].Add(moduleSet);
            }
            return resultDictionary;
        }
        #endregion
    }
}
