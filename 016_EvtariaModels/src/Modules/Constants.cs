using System;

namespace Evtaria.Models.Modules
{
    public enum ConfigurationTypes
    {
        Undefined            = 0,   // used in stg_AllAssociatedConfigurationTypesAndItems and stg_AllAssociatedConfigurationItems.
        NotificationChannel,        // used in stg_AllAssociatedConfigurationTypesAndItems and stg_AllAssociatedConfigurationItems.
        EventSource,                // used in stg_AllAssociatedConfigurationTypesAndItems and stg_AllAssociatedConfigurationItems.
        Kernel,                     // used in stg_AllAssociatedConfigurationTypesAndItems and stg_AllAssociatedConfigurationItems.
        ITAutomation,               // used in stg_AllAssociatedConfigurationTypesAndItems and stg_AllAssociatedConfigurationItems.
        Accounts,
        General,
        Internal,
        Script,
        IntegrationProvider,
        Routing,
        EventConnectorAPI = 14,
        EventConnectors = 15,
        EventProvider = 16,
        EventProviders = 17,
        External = 18,
        MSIN = 21,
        Other = 25,
        Service = 29,
        WebPortal = 33,
        Webservice = 34,
        XMLRule = 35,
    }

    /// <summary>
    /// The obsolete error flag makes any use of this enum fail to compile.
    /// </summary>
    [Obsolete("Use Evtaria.Modules.ModuleOptionsDB from DefinitionsCppShared", true)]
    [Flags]
    public enum ModuleOptions // THIS ENUM IS NOT USED FOR THE MOMENT (6/12/12), MAYBE LATER
    {
        None = 0,

        // Since a module can consist of more than one service, this flag indicates if the http ping needs to follow
        // the redirect in case the received state is "Inactive".
        SubServicesSupported = 1,

        ConfigurableViaHttp = 2,

        // Health check is disabled for this module.
        HealthCheckDisabled = 4,

        // This module is a sub-module
        IsSubModule = 8,
    }

    /// <summary>
    /// Starts at 1; default(ModuleServiceRelationTypes) is 0, which is not a named member.
    /// </summary>
    public enum ModuleServiceRelationTypes
    {
        ServerClient = 1,
    }

    public enum PushDevice
    {
        None = 0,
        BlackBerry,
        WindowsPhone,
        iOS,
        Android,
        CiscoIp
    }

    [Flags]
    public enum ServiceActionSynchOptions
    {
        None                    = 0,
        KeepReserveBeginOnRenewal = 1,
    }
}
