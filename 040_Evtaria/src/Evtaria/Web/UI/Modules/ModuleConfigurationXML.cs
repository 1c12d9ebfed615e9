/*
 * Reads and writes a module's configuration through a ConfigManager obtained from ComponentManager
 * for the module's configuration queue. RequestConfig refreshes the ConfigManager, caches its
 * global items and lists, and injects event parameters from services whose provider uses
 * CustomXmlFormat into the "Services" list. Update moves edited event parameters back to those
 * providers and persists them, strips the injected parameters, and sends the configuration back;
 * on failure it may request the configuration again before rethrowing. Both methods temporarily
 * override ConfigManager.RequestTimeout and put the previous value back on their error paths.
 * Failures are turned into ModuleConfigurationException according to the ConfigManager's last
 * error state.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Evtaria.Models.Events;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Policies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Evtaria.Web.UI.Modules
{
    public class ModuleConfigurationXml : ModuleConfigurationBase
    {
        public ConfigItemList _ConfigSubListEventParameters;

        /// <summary>
        /// Set once RequestConfig succeeds; nothing in this class resets it, so after the first
        /// load the accessors below do not request again.
        /// </summary>
        private bool ConfigRequested { get; set; }

        public override bool ConfigIsUpToDate
        {
            get
            {
                return ConfigRequested;
            }
        }

        public ConfigManager ConfigManager { get; }

        public ModuleConfigurationXml(ModuleUIInfo module) : base(module)
        {
            var componentManagerRequestTimeout = new TimeSpan(0, 0, 30);

            if (Module.IsLoaded)
            {
                // The queue name gets a "-cfg" suffix unless it already has one: "alerts" becomes
                // "alerts-cfg", while "alerts-cfg" stays as is. When the module is not loaded,
                // ConfigManager stays null and RequestConfig throws before using it.
                ConfigManager = ComponentManager.GetConfigManager(module.ModuleName, !module.QueueName.EndsWith("-cfg") ? module.QueueName + "-cfg" : module.QueueName, module.QueueServerSide, componentManagerRequestTimeout);
            }
        }

        public override Dictionary<string, ConfigItemGlobal> ConfigurationItemsGlobal
        {
            get
            {
                if (!ConfigIsUpToDate)
                {
                    RequestConfig();
                }

                // Returns the ConfigManager's current items on each access rather than the copy
                // stored by RequestConfig.
                return ConfigManager.GetConfigGlobalItems(Module.ModuleName, false);
            }
        }

        public override Dictionary<string, ConfigItemList> ConfigurationItemsLists
        {
            get
            {
                if (!ConfigIsUpToDate)
                {
                    RequestConfig();
                }

                return ConfigManager.GetConfigItemLists(Module.ModuleName, false);
            }
        }

        public override void RequestConfig(TimeSpan? tsTimeout)
        {
            if (!Module.IsLoaded)
            {
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleNotInitialized, Module);
            }

            // The caller's timeout applies only to this refresh; the previous value is put back on
            // both the failure and the success path.
            TimeSpan previousTimeout = ConfigManager.RequestTimeout;

            if (tsTimeout.HasValue)
            {
                ConfigManager.RequestTimeout = tsTimeout.Value;
            }

            if (!ConfigManager.RefreshConfiguration())
            {
                ConfigManager.RequestTimeout = previousTimeout;
                throw GetExceptionFromConfigManager();
            }

            ConfigManager.RequestTimeout = previousTimeout;

            m_dictConfigurationItemsGlobal = ConfigManager.GetConfigGlobalItems(Module.ModuleName, false);
            m_dictConfigurationItemsLists = ConfigManager.GetConfigItemLists(Module.ModuleName, false);

            // Event parameters are added only when a "Services" list exists and at least one
            // service's provider has the CustomXmlFormat flag; services without a provider fail
            // the ?. check and are skipped.
            if (m_dictConfigurationItemsLists.TryGetValue("Services", out var serviceConfig))
            {
                List<EventProviderInfo> eventProviders = Module.Services.Where(s => s.Provider?.Options.HasFlag(EventProviderOptions.CustomXmlFormat) == true).Select(s => s.Provider).ToList();
                
                if (eventProviders.Any())
                {
                    serviceConfig.AddEventParameters(eventProviders);
                }
            }

            ConfigLanguage = Thread.CurrentThread.CurrentCulture;
            ConfigRequested = true;
        }

        public override void Update(bool bUpdateAndRefresh, TimeSpan? requestTimeout = null, TimeSpan? updateTimeout = null)
        {
            if (!ConfigIsUpToDate)
            {
                RequestConfig(requestTimeout);
            }

            // Writing uses updateTimeout, while requestTimeout governs the configuration requests
            // made from Update.
            TimeSpan previousTimeout = ConfigManager.RequestTimeout;

            if (updateTimeout.HasValue)
            {
                ConfigManager.RequestTimeout = updateTimeout.Value;
            }
            
            if (m_dictConfigurationItemsLists.TryGetValue("Services", out var serviceConfigList))
            {
                IEnumerable<ModuleServiceUIInfo> services = Module.Services.Where(s => s.Provider?.Options.HasFlag(EventProviderOptions.CustomXmlFormat) == true);
                List<EventProviderInfo> modifiedProviders = new List<EventProviderInfo>();

                if (services.Any())
                {
                    List<EventProviderInfo> eventProviders = services.Select(s => s.Provider).ToList();
                    // Only providers whose parameters were edited come back, and only those are
                    // saved and have their service's provider reset.
                    modifiedProviders = serviceConfigList.SetModifiedEventParametersToProviders(eventProviders);
                }

                foreach (EventProviderInfo provider in modifiedProviders)
                {
                    EventProviderManager.AddOrUpdateEventProvider(provider);

                    ModuleServiceUIInfo service = services.FirstOrDefault(s => s.Provider == provider);

                    service?.ResetEventProvider();
                }

                // The injected event parameters are removed from the list before
                // UpdateConfiguration sends it.
                serviceConfigList.RemoveEventParameters();
            }

            if (!ConfigManager.UpdateConfiguration(Module.ModuleName, false))
            {
                ConfigManager.RequestTimeout = previousTimeout;
                ModuleConfigurationException exception = GetExceptionFromConfigManager();

                try
                {
                    // After a failure that is not a timeout, the configuration is requested again;
                    // an exception from that request is swallowed, so the caller receives the
                    // original update error.
                    if (exception.ExceptionType != ModuleConfigurationException.ConfigExceptionTypes.ConfigTimeout && exception.ExceptionType != ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerTimeout)
                    {
                        RequestConfig(requestTimeout);
                    }
                }
                catch (ModuleConfigurationException) { }

                throw exception;
            }

            if (bUpdateAndRefresh)
            {
                ConfigManager.RequestTimeout = previousTimeout;
                RequestConfig(requestTimeout);
            }
        }

        private ModuleConfigurationException GetExceptionFromConfigManager()
        {
            // A timeout maps to ConfigTimeout whatever the message; otherwise an empty LastError
            // gives the unspecified type, and a non-empty one is passed along as the message.
            if (ConfigManager.LastErrorType == ConfigManager.ErrorType.Timeout)
            {
                return new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigTimeout, Module);
            }
            else if (string.IsNullOrEmpty(ConfigManager.LastError))
            {
                return new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigUnspecifiedGeneralError, Module);
            }

            return new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigGeneralError, Module, ConfigManager.LastError);
        }
    }
}
