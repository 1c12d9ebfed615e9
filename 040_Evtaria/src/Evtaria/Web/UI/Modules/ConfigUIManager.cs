/*
 * Builds the data behind a configuration overview page. GetConfigOverview asks ModuleManager for
 * the module services of one configuration type. It wraps each service that has a config item id
 * in a ConfigOverviewItem, keys the items by that id, and returns them in a ConfigurationOverview
 * together with a list of keys sorted by name. With refresh set, active items whose status is
 * older than the threshold are marked as hanging, and each of their modules gets at most one new
 * status request; an error from that request rewrites the status text of all that module's marked
 * items. The other static methods return fixed UI strings, chosen per configuration type where one
 * is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Helper;
using Evtaria.Models;
using Evtaria.Models.Modules;
using Evtaria.Modules;
using ServiceHealths = Evtaria.Modules.ServiceHealths;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// One row of the overview, copied from a ModuleServiceUIInfo when built with that constructor.
    /// The allowed actions are worked out from the owning module's flags at that moment.
    /// </summary>
    [Serializable]
    public class ConfigOverviewItem
    {
        /// <summary>
        /// Gets or sets the Config Item's id.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets the service instance's id.
        /// </summary>
        public int ModuleId { get; set; }
        /// <summary>
        /// Gets or sets the service id.
        /// </summary>
        public string ServiceId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Icon { get; set; }
        public string StatusDescription { get; set; }
        public ServiceHealths StatusCode { get; set; }
        public DateTime LastStatusUpdate { get; set; }
        public string Url { get; set; }
        public InfoConfigAllowedActions AllowedActions { get; set; }

        /// <summary>
        /// Keeps the source info object out of JavaScriptSerializer output, so only the flat
        /// properties above reach the client. Server code still reads ConfigItem.Module, as
        /// GetConfigOverview does.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public ModuleServiceUIInfo ConfigItem { get; private set; }

        /// <summary>
        /// Leaves AllowedActions at its zero value and ConfigItem null, so code that reads
        /// ConfigItem.Module, as GetConfigOverview does, only works on items built with the other
        /// constructor.
        /// </summary>
        public ConfigOverviewItem()
        {
        }
        public ConfigOverviewItem(ModuleServiceUIInfo configItem)
        {
            // Items without a config item id are rejected. GetConfigOverview filters these out
            // before constructing, so there this throw is not reached.
            if (!configItem.ConfigItemId.HasValue)
            {
                throw new Exception("Config id may not be null: " + configItem.Name);
            }

            Id = configItem.ConfigItemId.Value;
            ModuleId = configItem.Module.Id;
            // The service id is kept as its string form, not as the original value.
            ServiceId = configItem.ServiceId.ToString();
            Name = configItem.Name;
            IsActive = configItem.IsActive;
            Icon = configItem.Icon;
            StatusCode = configItem.StatusCode;
            StatusDescription = configItem.StatusDescription;
            LastStatusUpdate = configItem.LastStatusUpdate;

            // determine allowed actions
            if (configItem.Module.SupportsSubServices)
            {
                // AllowedActions starts at its zero value and flags are OR-ed in. Example: a
                // module that supports sub-services, is not EventConnectorServer and is not
                // configurable via HTTP ends with Delete | CopyConnection | Activate; the same
                // module with ConfigurableViaHttp set gets only Delete | CopyConnection.
                AllowedActions |= InfoConfigAllowedActions.Delete;

                // string.Equals here is ordinal and case-sensitive, so only the exact name
                // "EventConnectorServer" loses CopyConnection.
                if (!configItem.Module.ModuleName.Equals("EventConnectorServer"))
                {
                    AllowedActions |= InfoConfigAllowedActions.CopyConnection;
                }
            }

            // Activate is granted only when the module is not configurable via HTTP, independently
            // of sub-service support.
            if (!configItem.Module.ConfigurableViaHttp)
            {
                AllowedActions |= InfoConfigAllowedActions.Activate;
            }

            ConfigItem = configItem;
        }
    }

    public static class ConfigUIManager
    {
        /// <summary>
        /// 5 minutes 30 seconds. It is used twice: as the maximum age of an item's status before
        /// the item counts as stale, and as the minimum gap between two config requests to one
        /// module.
        /// </summary>
        private static readonly TimeSpan MODULE_CONFIG_ITEM_STATUS_UPDATE_THRESHOLD = new TimeSpan(0, 5, 30);
        /// <summary>
        /// Passed to StartRequestConfig as the time allowed for a module to answer a status
        /// request.
        /// </summary>
        private static readonly TimeSpan MODULE_CONFIG_ITEM_STATUS_RESPONSE_TIMEOUT = TimeSpan.FromSeconds(30);

        public static ConfigurationOverview GetConfigOverview(ConfigurationTypes configType, bool bRefresh)
        {
            ComponentManagerProxy.Instance.GetAllComponents();

            ConfigurationOverview overview = new ConfigurationOverview();

            // Services without a config item id are dropped before construction. ToDictionary
            // throws if two items share an id, since the id string is the key.
            overview.ConfigItems = ModuleManager.GetAvailableModuleServices(configType, false, false)
                .Where(msInfo => msInfo.ConfigItemId.HasValue)
                .Select(msInfo => new ConfigOverviewItem(msInfo))
                .ToDictionary(k => k.Id.ToString(), k => k);
            overview.ConfigType = configType;

            if (bRefresh)
            {
                // Stale items grouped by module id, so that each module receives at most one
                // status request per call even when several of its items are stale.
                Dictionary<int, List<ConfigOverviewItem>> dictPotentialOfflineModules = new Dictionary<int, List<ConfigOverviewItem>>();

                // Iterates over a snapshot of the keys. Only item properties change inside the
                // loop; the dictionary itself is not restructured.
                foreach (string strConfigItemKey in overview.ConfigItems.Keys.ToArray())
                {
                    ConfigOverviewItem configItem = overview.ConfigItems[strConfigItemKey];

                    DateTime nowUTC = DateTime.UtcNow;

                    bool isUnspecific = ((int)configItem.ConfigItem.Module.Options & 2) != 0;

                    // Example: an active item updated 6 minutes ago, with a status other than
                    // Stopped or ServiceRestarting and the Options bit clear, exceeds 5:30 and is
                    // marked hanging. An item updated 5 minutes ago keeps its status.
                    // LastStatusUpdate is compared against UtcNow, so it must hold UTC.
                    if (configItem.IsActive &&
                        nowUTC - configItem.LastStatusUpdate > MODULE_CONFIG_ITEM_STATUS_UPDATE_THRESHOLD &&
                        configItem.StatusCode != ServiceHealths.Stopped &&
                        configItem.StatusCode != ServiceHealths.ServiceRestarting &&
                        !isUnspecific)
                    {
                        if (!dictPotentialOfflineModules.ContainsKey(configItem.ModuleId))
                        {
                            dictPotentialOfflineModules.Add(configItem.ModuleId, new List<ConfigOverviewItem>());
                        }
                        dictPotentialOfflineModules[configItem.ModuleId].Add(configItem);

                        // it is assumed that the configuration timed out. the code will be 
                        // reset if we receive a new status update
                        configItem.StatusCode = ServiceHealths.ServiceHanging;
                        // These writes change only this overview item. The ModuleServiceUIInfo it
                        // was built from keeps its own status.
                        configItem.StatusDescription = Resources.StringTable.CONFIG_ERROR_STATUS_NOTRESPONDING;

                        WebDiagnostics.Current.Logger.LogDebugFormat("Config status is too old. ModuleId: {0}, ModuleName: {1}, Name: {2}, UtcNow: {3}, LastStatusUpdate: {4}, StatusCode: {5}, StatusDescription: {6}.",
                            configItem.ModuleId, configItem.ConfigItem.Module.ModuleName, configItem.Name, DateTimeHelper.ToString(nowUTC, true),
                            DateTimeHelper.ToString(configItem.LastStatusUpdate, true), configItem.StatusCode, configItem.StatusDescription);
                    }
                }

                foreach (int nModuleId in dictPotentialOfflineModules.Keys)
                {
                    // if a module wasn't responding to the last sendStatus command
                    // send a new request

                    try
                    {
                        ModuleUIInfo module = ModuleManager.GetModule(nModuleId);

                        // send a status request only if one is not sent in the
                        // past few seconds
                        if (!module.Configuration.IsConfigRequestRunning &&
                            DateTime.UtcNow - module.Configuration.LastConfigRequest > MODULE_CONFIG_ITEM_STATUS_UPDATE_THRESHOLD)
                        {
                            // The "few seconds" in the comment above is in fact the 5:30
                            // threshold, and the request itself waits up to 30 seconds for an
                            // answer.
                            module.Configuration.StartRequestConfig(MODULE_CONFIG_ITEM_STATUS_RESPONSE_TIMEOUT);
                        }

                        // if the configuration is still running check whether an error is available
                        module.Configuration.ThrowLastConfigErrorIfAvailable();
                    }
                    catch (Exception ex)
                    {
                        // Reached by any failure from the module lookup, from starting the
                        // request, or from a stored config error. Only a
                        // ModuleConfigurationException of type ConfigTimeout produces the "not
                        // responding" text; every other exception produces the general error text.
                        bool bTimedOut = false;
                        if (ex is ModuleConfigurationException)
                        {
                            bTimedOut = ((ModuleConfigurationException)ex).ExceptionType == ModuleConfigurationException.ConfigExceptionTypes.ConfigTimeout;
                        }

                        // Every stale item of this module is overwritten, not only the one that
                        // triggered the request.
                        foreach (ConfigOverviewItem o in dictPotentialOfflineModules[nModuleId])
                        {
                            o.StatusCode = ServiceHealths.ServiceHanging;
                            o.StatusDescription = bTimedOut ?
                                Resources.StringTable.CONFIG_ERROR_STATUS_NOTRESPONDING :
                                Resources.StringTable.CONFIG_ERROR_STATUS_GENERAL;
                        }

                        // The exception is handed to the diagnostics handler and the loop goes on,
                        // so one failing module does not stop requests to the remaining modules.
                        WebDiagnostics.Current.HandleException(ex);
                    }
                }
            }

            // OverviewList fixes the display order as ids sorted by Name. Clients look up the
            // items in ConfigItems by these keys rather than relying on the dictionary's order.
            overview.OverviewList = overview.ConfigItems.Values.OrderBy(c => c.Name).Select(c => c.Id.ToString()).ToList();
            return overview;
        }

        /// <summary>
        /// ConfigurationTypes without their own case, such as Undefined, fall back to the generic
        /// "new connection" text.
        /// </summary>
        public static string GetNewItemText(ConfigurationTypes configType)
        {
            switch (configType)
            {
                case ConfigurationTypes.EventSource:
                    return Resources.StringTable.CONFIG_NEW_SOURCE;
                case ConfigurationTypes.NotificationChannel:
                    return Resources.StringTable.CONFIG_NEW_CHANNEL;
                case ConfigurationTypes.ITAutomation:
                    return Resources.StringTable.CONFIG_NEW_IT_AUTOMATION;
                case ConfigurationTypes.Script:
                    return Resources.StringTable.CONFIG_NEW_SCRIPT;
                default:
                    return Resources.StringTable.CONFIG_NEW_CONNECTION;
            }
        }
        /// <summary>
        /// Only EventSource and NotificationChannel have their own wizard text. ITAutomation,
        /// Script and all other types get the connection wizard text.
        /// </summary>
        public static string GetCreateItemText(ConfigurationTypes configType)
        {
            switch(configType)
            {
                case ConfigurationTypes.EventSource: return Resources.StringTable.CONFIG_NEW_SOURCE_WIZARD;
                case ConfigurationTypes.NotificationChannel: return Resources.StringTable.CONFIG_NEW_CHANNEL_WIZARD;
                default: return Resources.StringTable.CONFIG_NEW_CONNECTION_WIZARD;
            }
        }
        public static string GetContinueText()
        {
            return Resources.StringTable.CONFIG_CONTINUE_WIZARD;
        }
        public static string GetInvalidText()
        {
            return Resources.StringTable.CONFIG_INVALID_TEXT;
        }
        public static string GetInvalidBadge()
        {
            return Resources.StringTable.CONFIG_INVALID_BAGDE;
        }
        public static string GetUpgradeText()
        {
            return Resources.StringTable.CONFIG_UPGRADE;
        }
        public static string GetFilterTagAll()
        {
            return Resources.StringTable.CONFIG_FILTER_ALL;
        }
    }

    /// <summary>
    /// ConfigItems maps id strings to items. OverviewList holds the same keys in display order.
    /// </summary>
    [Serializable]
    public class ConfigurationOverview
    {
        public Dictionary<string, ConfigOverviewItem> ConfigItems { get; set; }
        public List<string> OverviewList { get; set; }
        public ConfigurationTypes ConfigType { get; set; }
    }
}
