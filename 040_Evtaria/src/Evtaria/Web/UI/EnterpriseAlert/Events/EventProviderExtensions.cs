/*
 * Classifies an EventProvider by its ProviderType. The three connector-module types count as
 * connector services. InternalConnectorModule is split between service and module, either by the
 * caller's ModuleUIInfo or, in the overload without one, by whether the provider has a ServiceID.
 * Only IsApplyOnceUntilAutoResetSupported accepts a null provider.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Modules;

using System;

namespace Evtaria.Web.UI.EnterpriseAlert.Events
{
    public static class EventProviderExtensions
    {
        /// <summary>
        /// For an internal connector module a sub-module counts as a service, so with the same
        /// module this returns the opposite of IsConnectorModule; module is required and checked
        /// only for that type.
        /// </summary>
        public static bool IsConnectorModuleService(this EventProvider provider, ModuleUIInfo module)
        {
            switch (provider.ProviderType)
            {
                case EventProviderTypes.ConnectorModuleService:
                case EventProviderTypes.ConnectorModuleDirectInput:
                case EventProviderTypes.ConnectorModuleApplyOnceUntilAutoReset:
                    return true;

                case EventProviderTypes.InternalConnectorModule:
                    if (module == null)
                    {
                        throw new ArgumentNullException("module");
                    }

                    return module.IsSubModule;
            }

            return false;

        }//end "IsConnectorModuleService"

        /// <summary>
        /// Without module information, an internal connector module counts as a service when it
        /// carries a non-empty ServiceID.
        /// </summary>
        public static bool IsConnectorModuleService(this EventProvider provider)
        {
            switch (provider.ProviderType)
            {
                case EventProviderTypes.ConnectorModuleService:
                case EventProviderTypes.ConnectorModuleDirectInput:
                case EventProviderTypes.ConnectorModuleApplyOnceUntilAutoReset:
                    return true;

                case EventProviderTypes.InternalConnectorModule:
                    return !string.IsNullOrEmpty(provider.ServiceID);
            }

            return false;

        }//end "IsConnectorModuleService"

        /// <summary>
        /// True only for an internal connector module that is not a sub-module; other types return
        /// false before module is checked, so null is accepted for them.
        /// </summary>
        public static bool IsConnectorModule(this EventProvider provider, ModuleUIInfo module)
        {
            if (provider.ProviderType != EventProviderTypes.InternalConnectorModule)
            {
                return false;
            }

            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            return !module.IsSubModule;

        }//end "IsConnectorModule"

        public static bool IsChannelType(this EventProvider provider)
        {
            return provider.ProviderType == EventProviderTypes.Channel;

        }//end "IsChannelType"

        /// <summary>
        /// Besides the two provider types, a provider named exactly OPCConnector, compared
        /// case-sensitively, qualifies whatever its type.
        /// </summary>
        public static bool IsApplyOnceUntilAutoResetSupported(this EventProvider provider)
        {
            if (provider == null)
            {
                return false;
            }

            return
                provider.ProviderType == EventProviderTypes.ConnectorModuleApplyOnceUntilAutoReset ||
                provider.ProviderType == EventProviderTypes.ConnectorModuleDirectInput ||
                provider.Name == "OPCConnector";

        }//end "IsApplyOnceUntilAutoResetSupported"
    }//end class

}//end "Core.UI.EnterpriseAlert.Events"
