using System;

namespace Evtaria.DataAccess.EA.KeyValueCollectionKeys
{
    /// <summary>
    /// Aggregates all key values for the settings storing in the database using the 
    /// the <see cref="Evtaria.DataAccess.EA.Database.CommonSetting"/> class.
    /// </summary>
    public class CommonSettings
    {
        /// <summary>
        /// Represents client logging level key.
        /// </summary>
        public const string LoggingLevel = "LoggingLevel";

        /// <summary>
        /// Represents version key.
        /// </summary>
        public const string Version = "Version";

        /// <summary>
        /// Represents texts version key.
        /// </summary>
        public const string TextsVersion = "TextsVersion";

        /// <summary>
        /// Represents password complexity rule activation key.
        /// </summary>
        public const string PWComplexityRuleActivated = "PWComplexityRuleActivated";

        /// <summary>
        /// Represents password complexity rule regex expression key.
        /// </summary>
        public const string PWComplexityRuleRegex = "PWComplexityRuleRegex";

        /// <summary>
        /// Represents password complexity rule description key.
        /// </summary>
        public const string PWComplexityRuleUserDescriptionKey = "PWComplexityRuleUserDescriptionKey";

        /// <summary>
        /// Represents password complexity rule tooltip key.
        /// </summary>
        public const string PWComplexityRuleUserDescriptionTooltipKey = "PWComplexityRuleUserDescriptionTooltipKey";

        /// <summary>
        /// Represents whether public access to Who is on call is enabled.
        /// </summary>
        public const string WhoIsOnCallPublicAccess = "WhoIsOnCallPublicAccess";

        /// <summary>
        /// Represents the sms provider domains key.
        /// </summary>
        public const string SMSProviderDomains = "SMSProviderDomains";

        /// <summary>
        /// Represents whether language selection is enabled or disabled.
        /// </summary>
        public const string LanguageSelection = "LanguageSelection";

        /// <summary>
        /// Represents whether the database is upgraded once.
        /// </summary>
        public const string UTCUpgraded = "UTCUpgraded";

        /// <summary>
        /// Represents the maximum id of the 4 messaging tables to upgrade.
        /// </summary>
        public const string UTCMaxId = "UTCMaxId";

        /// <summary>
        /// Represents managed hosting portal heartbeat.
        /// </summary>
        public const string UTCHeartbeat = "UTCHeartbeat";

        /// <summary>
        /// Represents the first login
        /// </summary>
        public const string FirstLogin = "FirstLogin";

        /// <summary>
        /// Used for communication with portal.
        /// </summary>
        public const string DNPostfix = "DNPostfix";

        /// <summary>
        /// If the all default endpoints are set.
        /// </summary>
        public const string DefaultEndpointsSet = "DefaultEndpointsSet";

        /// <summary>
        /// If the public DNS action has been already triggered.
        /// If requests get lost, this setting will not be cleared and prevent the only action.
        /// And DefaultEndpointsSet will not be set then and will force another action.
        /// </summary>
        public const string PublicDNSActionPending = "PublicDNSActionPending";

        /// <summary>
        /// Used for communication with portal.
        /// </summary>
        public const string EAPortalUrl = "EAPortalUrl";

        /// <summary>
        /// Name for Public DN
        /// </summary>
        public const string PublicDNS = "PublicDNS";

        /// <summary>
        /// If the public DNS is manually set and it should not be overwritten.
        /// </summary>
        public const string PublicDNSSet = "PublicDNSSet";

        /// <summary>
        /// Whether the app links have been updated once.
        /// </summary>
        public const string AppLinkUpdated = "AppLinkUpdated";

        /// <summary>
        /// Represents the system ID key.
        /// </summary>
        public const string SystemID = "SystemID";
    }
}
