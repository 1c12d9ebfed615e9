/*
 * Loads alert-related global settings for the "Internal Profile Manager" configuration through the
 * inherited configuration manager and exposes them as typed properties. The constructors call
 * InitializeData only when the base class reports it is initialized. InitializeData forces a
 * refresh when the last refresh is more than two minutes old, then fetches the global item
 * dictionary. On failure it only sets State and ErrorString; on success it maps named setting keys
 * to nullable ints and enums and rebuilds the alerting language list. For each minimum-requirement
 * pair, a "Type" setting decides whether the total-number key or the percent key supplies the
 * value.
 */
using Evtaria.Common.Conversion;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Resources;
using static Evtaria.Xml.Meta.EnterpriseAlert;

namespace Evtaria.Web.UI
{
    public class AlertSettings : ConfigSettings
    {
        #region Properties

        /// <summary>
        /// Assigned only after a non-null fetch, so it stays null if the first load failed and
        /// keeps the earlier data if a later load fails.
        /// </summary>
        private Dictionary<string, ConfigItemGlobal> m_configData;

        public int? DuplicateEventSuppressionPeriod { get; set; }

        public int? AcknowledgementTimeout { get; set; }

        public int? EscInterval { get; set; }

        public int? NotificationDeliveryTimeout { get; set; }
        /// <summary>
        /// Chooses which key feeds BroadcastMinRequiredDeliveries; Percentage is passed to
        /// EnumHelper.ParseToEnum as the fallback.
        /// </summary>
        public BroadcastRequirements BroadcastMinRequiredDeliveriesType { get; set; }

        public int? BroadcastMinRequiredDeliveries { get; set; }

        public BroadcastRequirements BroadcastMinRequiredAcknowledgementsType { get; set; }

        public int? BroadcastMinRequiredAcknowledgements { get; set; }

        public int? FeedMinRequiredDeliveries { get; set; }

        public BroadcastRequirements FeedMinRequiredDeliveriesType { get; set; }

        /// <summary>
        /// Starts empty so it is never null; InitializeData clears it before refilling, so repeated
        /// loads do not duplicate entries.
        /// </summary>
        public List<AlertingLanguage> AlertingLanguages { get; set; } = new List<AlertingLanguage>();

        public EAAlertNotificationRecipientTypes NotifyOnAlertStatusChanges { get; set; }

        /// <summary>
        /// Code of the selected language, taken from the Value of the LanguageOfAlertStrings item,
        /// while AlertingLanguages is built from that item's Values list.
        /// </summary>
        public string AlertingLanguage { get; set; }
        #endregion Properties

        #region Constructors

        public AlertSettings() : this(false)
        {
        }

        /// <summary>
        /// If the base reports it is not initialized, the object keeps its defaults: null ints, an
        /// empty language list and default enum values.
        /// </summary>
        public AlertSettings(bool bRefresh) : base("Internal Profile Manager", false)
        {
            if (!IsInitialized)
            {
                return;
            }
            InitializeData(bRefresh);
        }

        #endregion Constructors

        #region Methods

        protected override void InitializeData(bool bRefresh)
        {
            DateTime? dateConfigLastRefresh = m_configManager.GetConfigurationLastRefresh("Internal Profile Manager");

            if (dateConfigLastRefresh != null)
            {
                // Example: the last refresh was at 10:00 UTC and it is now 10:03, so 10:02 < 10:03
                // and a refresh is forced even if the caller passed false; a caller's true is
                // never turned off.
                if (dateConfigLastRefresh.Value.AddMinutes(2) < DateTime.UtcNow)
                {
                    bRefresh = true;
                }
            }

            Dictionary<string, ConfigItemGlobal> colGlobalItems = m_configManager.GetConfigGlobalItems("Internal Profile Manager", bRefresh);
            // A null result means the fetch failed; a timeout gets its own message and state, and
            // any other error passes on the manager's LastError text.
            if (colGlobalItems == null)
            {
                if (m_configManager.LastErrorType == ConfigManager.ErrorType.Timeout)
                {
                    ErrorString = UserMessages.ERROR_CONFIG_TIMEOUT_KERNEL;
                    State = ConfigStates.RequestSettingsTimeout;
                    return;
                }

                ErrorString = m_configManager.LastError;
                State = ConfigStates.RequestSettingsError;
                return;
            }

            State = ConfigStates.OK;

            m_configData = colGlobalItems;

            #region Values

            DuplicateEventSuppressionPeriod = GetSettingValueInt("DuplicateCheckWithTicketsNotOlderThan", m_configData);
            AcknowledgementTimeout = GetSettingValueInt("ResponseDelayUser", m_configData);
            EscInterval = GetSettingValueInt("ResponseDelayEscalationMedia", m_configData);
            NotificationDeliveryTimeout = GetSettingValueInt("ResponseDelayMedia", m_configData);

            BroadcastMinRequiredDeliveriesType = EnumHelper.ParseToEnum(GetSettingValueInt("MinDeliveredOnLowType", m_configData), BroadcastRequirements.Percentage);
            // Example: if MinDeliveredOnLowType parses to TotalNumber,
            // MinTotalNumberDeliveredOnLow is read; any other result, including the Percentage
            // fallback, reads MinPercentDeliveredOnLow. The two following pairs use the same
            // pattern.
            BroadcastMinRequiredDeliveries = BroadcastMinRequiredDeliveriesType == BroadcastRequirements.TotalNumber ? GetSettingValueInt("MinTotalNumberDeliveredOnLow", m_configData) : GetSettingValueInt("MinPercentDeliveredOnLow", m_configData);

            BroadcastMinRequiredAcknowledgementsType = EnumHelper.ParseToEnum(GetSettingValueInt("MinAcceptedOnCriticalType", m_configData), BroadcastRequirements.Percentage);
            BroadcastMinRequiredAcknowledgements = BroadcastMinRequiredAcknowledgementsType == BroadcastRequirements.TotalNumber ? GetSettingValueInt("MinTotalNumberAcceptedOnCritical", m_configData) : GetSettingValueInt("MinPercentAcceptedOnCritical", m_configData);

            FeedMinRequiredDeliveriesType = EnumHelper.ParseToEnum(GetSettingValueInt("FeedMinRequiredDeliveriesType", m_configData), BroadcastRequirements.Percentage);
            FeedMinRequiredDeliveries = FeedMinRequiredDeliveriesType == BroadcastRequirements.TotalNumber ? GetSettingValueInt("FeedMinTotalRequiredDeliveries", m_configData) : GetSettingValueInt("FeedMinPercentRequiredDeliveries", m_configData);

            this.NotifyOnAlertStatusChanges = EnumHelper.ParseToEnum(GetSettingValueInt("NotifyEntities", m_configData), EAAlertNotificationRecipientTypes.Nobody);

            // The LanguageOfAlertStrings item must be present; the dictionary indexer throws
            // KeyNotFoundException when it is missing, after State has already been set to OK.
            var languageConfigItem = m_configData["LanguageOfAlertStrings"];
            this.AlertingLanguage = languageConfigItem.Value;

            // Available Alerting Language
            AlertingLanguages.Clear();
            // The cast to ConfigItemBase exposes the Values list of selectable entries.
            foreach (var item in ((ConfigItemBase)languageConfigItem).Values)
            {
                // Format: 'language code' - 'Language name'
                var splitItem = item.Split(new string[] { " - " }, 2, StringSplitOptions.RemoveEmptyEntries);
                // Example: "en - English" is split on the first " - " into Code "en" and Name
                // "English"; an entry with no separator yields the whole string for both Code and
                // Name.
                AlertingLanguages.Add(new AlertingLanguage
                {
                    Code = splitItem.First(),
                    Name = splitItem.Last(),
                });
            }

            #endregion Values
        }

        #endregion Methods
    }

    /// <summary>
    /// Code/name pair for one selectable alerting language. ToString returns Code, so anything that
    /// formats the object shows the code rather than the name.
    /// </summary>
    public class AlertingLanguage
    {
        public string Code { get; set; }
        public string Name { get; set; }

        override public string ToString()
        {
            return Code;
        }
    }

}
