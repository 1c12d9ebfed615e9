/*
 * Hosts the Active Directory synchronization module. It takes license and database settings from
 * the server, turns the configuration parameters into an ActiveDirectorySettings object, and runs
 * a periodic synchronization timer. BeforeConfigureService sets a default for SynchronizeFeeds.
 * AfterConfigureService copies the parameters into Settings, then calls
 * ApplySynchronizationSettings, which stores or applies the authentication mode, validates
 * credentials and starts or stops the timer. GlobalPropertiesToMessage copies Settings back into
 * the parameters. Start and Stop order the base service and the timer, and 'Synch' and
 * 'SetAuthentication' command messages go to the service object, which is answered with status
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Evtaria.ActiveDirectory.Exceptions;
using Evtaria.Common;
using Evtaria.Common.Licensing;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Timer;
using Evtaria.DataAccess.EA;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Modules.ADSynchronizer.Data;
using Evtaria.Modules.ADSynchronizer.Models;
using Evtaria.Modules.ADSynchronizer.Service;
using Evtaria.Modules.ADSynchronizer.Synchronization;
using Evtaria.Modules.EA;
using Evtaria.Xml;

namespace Evtaria.Modules.ADSynchronizer
{
    /// <summary>
    /// Overrides the MainModuleEA hooks for license, database settings, configuration, service
    /// start and stop, and command messages.
    /// </summary>
    public class ADSynchronizerMain : MainModuleEA
    {
        /// <summary>
        /// Characters stripped from both ends of string parameters, so line breaks and tabs around
        /// values in the configuration do not end up in the settings; spaces are kept.
        /// </summary>
        static readonly char[] ConfigurationParamTrimChars = "\r\n\t".ToCharArray();
        /// <summary>
        /// Accepted values of the AuthMode command parameter, matched case-sensitively by the
        /// switch in HandleCommandSetAuth; any other value is answered with a failed status.
        /// </summary>
        const string AuthenticationModeAnonymous = "Anonymous";
        const string AuthenticationModeHybrid = "HybridAuthentication";
        const string AuthenticationModeWindows = "WindowsAuthentication";
        /// <summary>
        /// Command names dispatched by HandleCommandMessage; other names go to the base
        /// implementation.
        /// </summary>
        const string CommandNameAdServiceSetauth = "SetAuthentication";
        const string CommandNameAdServiceSync = "Synch";
        const string CommandParamNameAuth = "AuthMode";
        const string CommandParamNameLocalPath = "LocalPath";

        /// <summary>
        /// Backing fields for the lazy properties below; _instanceSettings is also replaced
        /// wholesale by ApplySynchronizationSettings.
        /// </summary>
        private ActiveDirectoryService _instanceService;
        private ActiveDirectorySettings _instanceSettings;
        private ActiveDirectorySynchronizer _instanceSynchronizer;

        public ADSynchronizerMain()
        {
            // initialize communication parameters
            m_strMSMQConfigHost = ".";
            // Queue name of the configuration channel; SendStatusBack also uses it to build the
            // reply address.
            m_strMSMQConfigName = "adsynch-cfg";

            m_strMSMQHost = ".";
            m_strMSMQName = "adsynch";
            
            // No sub-services are allowed, which matches GetNewSubService returning null.
            m_nMaxAllowedSubServices = 0;

            // we need license information and module configuration for startup
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings | RequiredServerInformationForStartUp.LicenseSettings;

            // The data managers get this module's logger here, before any configuration step
            // reaches the database.
            BaseDataManager.Logger = Logger;
            DataManager.Logger = Logger;
        }

        public override string MMServiceName => "ADSynchronizer";

        public override string NTServiceName => StringTable.SERVICE_NAME;

        public override System.Resources.ResourceManager ResourceManager => StringTable.ResourceManager;

        /// <summary>
        /// Set once OnNewModuleSettings has received a non-empty connection string; nothing in this
        /// class resets it.
        /// </summary>
        internal bool IsDatabaseInitialized { get; set; }

        /// <summary>
        /// Taken from the module license each time the base implementation accepts new license
        /// information.
        /// </summary>
        internal bool IsLicensed { get; set; }

        /// <summary>
        /// Created on first access, constructed with this module, and reused afterwards.
        /// </summary>
        internal ActiveDirectoryService Service => _instanceService ?? (_instanceService = new ActiveDirectoryService(this));

        /// <summary>
        /// Created empty on first access; ApplySynchronizationSettings swaps in the instance it is
        /// given, so later reads see that object.
        /// </summary>
        internal ActiveDirectorySettings Settings => _instanceSettings ?? (_instanceSettings = new ActiveDirectorySettings());

        internal ActiveDirectorySynchronizer Synchronizer => _instanceSynchronizer ?? (_instanceSynchronizer = new ActiveDirectorySynchronizer(this));

        /// <summary>
        /// Replaced by a new timer on every StartSynchronizationTimer call.
        /// </summary>
        internal CallbackTimer TimerSynchronization { get; set; }
        
        protected override ServiceHost CreateWCFServiceHost()
        {
            // The WCF host serves the single lazily created ActiveDirectoryService instance rather
            // than creating one per call.
            return new ServiceHost(Service);
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            // The string table follows the module culture before the base implementation handles
            // the change.
            StringTable.Culture = culture;
            base.CultureChanged(culture);
        }

        protected override SubService GetNewSubService()
        {
            // No sub-service type exists; m_nMaxAllowedSubServices is 0.
            return null;
        }

        protected override bool OnNewLicenseInformation(LicenseInfo licenseInfo, ModuleLicense moduleLicense)
        {
            // If the base implementation rejects the license data, IsLicensed keeps its previous
            // value.
            if (!base.OnNewLicenseInformation(licenseInfo, moduleLicense))
            {
                return false;
            }

            IsLicensed = moduleLicense.Licensed;
            // The client count is only logged here as the user limit; this method does not check
            // it against anything.
            Logger.LogInfo(string.Format("Maximum of allowed users to synchronize with Active Directory: {0}.", licenseInfo.Clients));

            return true;
        }

        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            if (!base.OnNewModuleSettings(moduleSettings))
            {
                return false;
            }

            // An empty or missing connection string leaves the database connection as it was but
            // still reports success.
            var strDbConnection = moduleSettings.DBConnectionString;
            if (!string.IsNullOrEmpty(strDbConnection))
            {
                lock (this)
                {
                    // set datamanager for settings
                    BaseDataManager.SetDatabaseConnection(strDbConnection, true);
                    IsDatabaseInitialized = true;

                    Logger.LogInfo(this, "OnNewModuleSettings", MMServiceName, 
                        "Receive new db settings.");
                }
            }

            return true;
        }

        #region Configuration parameters

        /// <summary>
        /// Raw configuration values marked with ConfigurationParam. AfterConfigureService copies
        /// them into Settings, and GlobalPropertiesToMessage copies Settings back into them.
        /// </summary>
        [ConfigurationParam] public bool Active { get; set; }
        [ConfigurationParam] public int Interval { get; set; }
        [ConfigurationParam] public string Domain { get; set; }
        /// <summary>
        /// Each *Mapping string becomes the FieldValue of one PropertyMapping in
        /// GetPropertyMapping. A blank value marks that field as not synchronized.
        /// </summary>
        [ConfigurationParam] public string MobilePhoneMapping { get; set; }
        [ConfigurationParam] public string VoiceWorkMapping { get; set; }
        [ConfigurationParam] public string VoiceMobileMapping { get; set; }
        [ConfigurationParam] public string VoiceHomeMapping { get; set; }
        [ConfigurationParam] public string FaxMapping { get; set; }
        [ConfigurationParam] public string PagerMapping { get; set; }
        [ConfigurationParam] public string EmailMapping { get; set; }
        [ConfigurationParam] public string IMMapping { get; set; }
        [ConfigurationParam] public string SmartPhoneMapping { get; set; }
        [ConfigurationParam] public string CiscoIpPhoneMapping { get; set; }
        [ConfigurationParam] public string CostCenterMapping { get; set; }
        [ConfigurationParam] public string DepartmentMapping { get; set; }
        [ConfigurationParam] public string EmployeeIDMapping { get; set; }
        /// <summary>
        /// Searched with a plain substring test by GetPropertyMapping; a mapping whose value occurs
        /// in this string gets FormatEnabled false.
        /// </summary>
        [ConfigurationParam] public string PhoneNumberFieldsNotInInternationalFormat { get; set; }
        /// <summary>
        /// Bit mask of fields to format. A negative value means the mask is derived from the
        /// mappings instead of being applied to them (see AfterConfigureService).
        /// </summary>
        [ConfigurationParam] public int MappingFieldsToFormat { get; set; }
        [ConfigurationParam] public string TeamNameMapping { get; set; }
        [ConfigurationParam] public bool SynchronizeFeeds { get; set; }
        [ConfigurationParam] public bool SynchronizeDisabledUsers { get; set; }
        [ConfigurationParam] public string DefaultMediaChain { get; set; }
        /// <summary>
        /// When empty, AfterConfigureService builds one entry from Domain.
        /// ApplySynchronizationSettings overwrites this with the validated credentials.
        /// </summary>
        [ConfigurationParam] public Credentials[] Credentials { get; set; }
        [ConfigurationParam] public string VirtualDirectory { get; set; }
        [ConfigurationParam] public AuthenticationModes AuthenticationMode { get; set; }
        /// <summary>
        /// Bit mask of synchronized fields. A negative value is replaced by the mask derived from
        /// the mappings; any other value is applied to them.
        /// </summary>
        [ConfigurationParam] public int SynchronizedMappings { get; set; }
        [ConfigurationParam] public Models.RegExRule[] RegExRules { get; set; }
        #endregion

        protected override bool BeforeConfigureService(Xml.CXMLMessage xmlMessage, bool bServiceStart)
        {
            // Runs only on service start when the configuration has no SynchronizeFeeds value; a
            // value already present is left untouched.
            if (bServiceStart && string.IsNullOrEmpty(xmlMessage.GetConfigParamString("SynchronizeFeeds"))) // The parameter "SynchronizeFeeds" did not exist in the config file in earlier versions
            {
                // A recorded last synchronization means an existing installation, which gets 0; no
                // record means a fresh one, which gets 1.
                var isFirstStart = DataManager.GetLastSync()!=null? 0 : 1;

                if (isFirstStart == 1)
                {
                    // no synchronization was done before, so feeds need to be synchronized
                    Logger.LogInfo("First start after fresh installation. Setting SynchronizeFeeds to 1.");
                   
                }
                else
                {
                    //update on existing environment
                    Logger.LogInfo("First start after update. Setting SynchronizeFeeds to 0.");
                 
                }
                // Written into the message before it is handed on to the base implementation.
                xmlMessage.SetConfigParamInt("SynchronizeFeeds", isFirstStart);

            }
            return base.BeforeConfigureService(xmlMessage, bServiceStart);
        }

        protected override bool AfterConfigureService(CXMLMessage message, bool bServiceStart)
        {
            // The scalar switches are copied straight from the configuration parameters.
            Settings.SyncEnabled = Active;
            Settings.SyncInterval = Interval;
            Settings.SyncFeeds = SynchronizeFeeds;
            Settings.SyncDisabledUsers = SynchronizeDisabledUsers;

            // domain
            var strDomain = Domain?.Trim(ConfigurationParamTrimChars);

            // credentials
            if (Credentials == null || Credentials.Length == 0) // if there are no credentials in the configuration
            {
                // Only a non-blank domain produces a fallback; with neither credentials nor
                // domain, Credentials stays null or empty when it is converted.
                if (!string.IsNullOrWhiteSpace(strDomain)) // AND there is a domain in the configuration
                {
                    // we create credentials from the domain
                    Credentials = new List<Credentials>()
                    {
                        new Credentials()
                        {
                            // Domain and DistName both take the trimmed string; for example,
                            // "corp\r\n" becomes one credential with both fields set to "corp".
                            Domain = strDomain,
                            DistName = strDomain
                        }
                    }.ToArray();
                }
            }
            Settings.Credentials = Models.Credentials.ToActiveDirectoryCredentials(Credentials);

            // property mappings
            if (Settings.Mappings == null)
            {
                // A new collection is made only when none exists, so entries not assigned below
                // carry over from earlier configurations.
                Settings.Mappings = new PropertyMappings();
            }
            // The regex rules are converted again on every configuration pass.
            Settings.RegExMappings = Models.RegExRule.ToActiveDirectoryRegExRules(RegExRules);

            // Each call reads the webshow attribute for that parameter name; a null parameter
            // value yields a null mapping.
            Settings.Mappings.Mobile = GetPropertyMapping(message, "MobilePhoneMapping", MobilePhoneMapping);
            Settings.Mappings.VoiceWork = GetPropertyMapping(message, "VoiceWorkMapping", VoiceWorkMapping);
            Settings.Mappings.VoiceMobile = GetPropertyMapping(message, "VoiceMobileMapping", VoiceMobileMapping);
            Settings.Mappings.VoiceHome = GetPropertyMapping(message, "VoiceHomeMapping", VoiceHomeMapping);
            Settings.Mappings.Smartphone = GetPropertyMapping(message, "SmartPhoneMapping", SmartPhoneMapping);
            Settings.Mappings.CiscoIpPhone = GetPropertyMapping(message, "CiscoIpPhoneMapping", CiscoIpPhoneMapping);
            Settings.Mappings.Fax = GetPropertyMapping(message, "FaxMapping", FaxMapping);
            Settings.Mappings.Pager = GetPropertyMapping(message, "PagerMapping", PagerMapping);
            Settings.Mappings.EMail = GetPropertyMapping(message, "EmailMapping", EmailMapping);
            Settings.Mappings.CostCenter = GetPropertyMapping(message, "CostCenterMapping", CostCenterMapping);
            Settings.Mappings.Department = GetPropertyMapping(message, "DepartmentMapping", DepartmentMapping);
            Settings.Mappings.EmployeeID = GetPropertyMapping(message, "EmployeeIDMapping", EmployeeIDMapping);
            Settings.Mappings.InstantMessage = GetPropertyMapping(message, "IMMapping", IMMapping);
            Settings.Mappings.TeamName = GetPropertyMapping(message, "TeamNameMapping", TeamNameMapping);

            if (SynchronizedMappings < 0)
            {
                // Negative means no mask was configured, so it is computed from the mappings just
                // built and kept for writing back.
                SynchronizedMappings = (int)SyncItemsHelper.GetSyncItems(Settings.Mappings);
            }
            else
            {
                // The configured mask is applied to the mappings through SetSyncItems, which
                // returns the collection to use.
                Settings.Mappings = SyncItemsHelper.SetSyncItems(Settings.Mappings, SynchronizedMappings);
            }

            // The format mask follows the same rule: negative means derive. In the derived case,
            // the mask is also limited by the AND below before it is applied.
            if (MappingFieldsToFormat < 0)
            {
                MappingFieldsToFormat = (int)SyncItemsHelper.GetSyncItemsToFormat(Settings.Mappings);
                // Backward compatibility: AD Synchronizer originally used the mask value 1550 to indicate that all e-mail addresses should be formatted.
                // With release of MediaChains E-mail Address format settings were introduced and the old way became incompatible.
                // This is only done for backward compatibility. e-mail address format settings should be used instead!
                MappingFieldsToFormat &= 1550; // Override values not in range because of backward compatibility (all are true if format settings are disabled)
                Settings.Mappings = SyncItemsHelper.SetSyncItemsToFormat(Settings.Mappings, MappingFieldsToFormat);
            }
            else
            {
                Settings.Mappings = SyncItemsHelper.SetSyncItemsToFormat(Settings.Mappings, MappingFieldsToFormat);
            }

            // The default media chain and virtual directory path are trimmed; null stays null.
            Settings.DefaultNotificationProfile = DefaultMediaChain?.Trim(ConfigurationParamTrimChars);
            Settings.VirtualDirectoryPath = VirtualDirectory?.Trim(ConfigurationParamTrimChars);

            // The configured mode is the default. At service start, the mode stored in the
            // database wins unless it is None.
            Settings.AuthenticationMode = AuthenticationMode;

            if (bServiceStart)
            {
                try
                {
                    var authenticationMode = DataManager.GetLastAuthenticationMode();
                    if (authenticationMode != AuthenticationModes.None)
                    {
                        Settings.AuthenticationMode = authenticationMode;
                    }
                }
                catch (Exception e)
                {
                    // A database failure here is logged, and the configured mode stays in effect.
                    Logger.LogError("Could not load last authentication mode from database: {0}",
                        Logger.FormatExceptionLogString(e));
                }
            }

            // Has to run after Settings is filled, because it stores or applies the authentication
            // mode, validates credentials and toggles the timer from these values.
            ApplySynchronizationSettings(Settings);

            return base.AfterConfigureService(message, bServiceStart);
        }

        protected override bool GlobalPropertiesToMessage(ref Xml.CXMLMessage message)
        {
            var listNonE164 = new List<string>();

            // Reverse of AfterConfigureService: the live Settings are copied into the parameter
            // properties before the base implementation builds the message.
            Active = Settings.SyncEnabled;
            Interval = Settings.SyncInterval;
            SynchronizeFeeds = Settings.SyncFeeds;
            SynchronizeDisabledUsers = Settings.SyncDisabledUsers;
            AuthenticationMode = Settings.AuthenticationMode;

            // A null mapping is written as an empty string.
            TeamNameMapping = GetPropertyMappingValue(Settings.Mappings.TeamName, ref listNonE164);
            MobilePhoneMapping = GetPropertyMappingValue(Settings.Mappings.Mobile, ref listNonE164);
            VoiceWorkMapping = GetPropertyMappingValue(Settings.Mappings.VoiceWork, ref listNonE164);
            VoiceMobileMapping = GetPropertyMappingValue(Settings.Mappings.VoiceMobile, ref listNonE164);
            VoiceHomeMapping = GetPropertyMappingValue(Settings.Mappings.VoiceHome, ref listNonE164);
            SmartPhoneMapping = GetPropertyMappingValue(Settings.Mappings.Smartphone, ref listNonE164);
            FaxMapping = GetPropertyMappingValue(Settings.Mappings.Fax, ref listNonE164);
            PagerMapping = GetPropertyMappingValue(Settings.Mappings.Pager, ref listNonE164);
            EmailMapping = GetPropertyMappingValue(Settings.Mappings.EMail, ref listNonE164);
            CostCenterMapping = GetPropertyMappingValue(Settings.Mappings.CostCenter, ref listNonE164);
            EmployeeIDMapping = GetPropertyMappingValue(Settings.Mappings.EmployeeID, ref listNonE164);
            IMMapping = GetPropertyMappingValue(Settings.Mappings.InstantMessage, ref listNonE164);
            CiscoIpPhoneMapping = GetPropertyMappingValue(Settings.Mappings.CiscoIpPhone, ref listNonE164);

            // Domain is written back empty. AfterConfigureService only falls back to it when
            // Credentials is empty, and Credentials holds the validated entries.
            Domain = null;

            VirtualDirectory = Settings.VirtualDirectoryPath;
            DefaultMediaChain = Settings.DefaultNotificationProfile;

            return base.GlobalPropertiesToMessage(ref message);
        }



        /// <summary>
        /// Builds a PropertyMapping from one parameter. For example, "\tpager\r\n" gives FieldValue
        /// "pager" and IsSynchronized true. If PhoneNumberFieldsNotInInternationalFormat is
        /// "pager;fax", FormatEnabled is false; if that string is blank, FormatEnabled is true.
        /// </summary>
        private PropertyMapping GetPropertyMapping(CXMLMessage xmlMessage, string strMappingName, string strMappingValue)
        {
            if (strMappingValue == null)
            {
                return null;
            }

            strMappingValue = strMappingValue.Trim(ConfigurationParamTrimChars);

            // Read from the parameter's webshow attribute in the ADSynchronizer section, and a
            // negative result is treated as 1. Mappings with WebShowFormat 0 are the ones
            // ApplySynchronizationSettings carries over.
            var displayAsWebShowItem = xmlMessage.GetConfigParamAttributeIntValue("ADSynchronizer", strMappingName, "webshow");
            if (displayAsWebShowItem < 0)
            {
                displayAsWebShowItem = 1;
            }

            return new PropertyMapping
            {
                FieldValue = strMappingValue,
                IsSynchronized = !string.IsNullOrWhiteSpace(strMappingValue),
                FormatEnabled = string.IsNullOrWhiteSpace(PhoneNumberFieldsNotInInternationalFormat) || !PhoneNumberFieldsNotInInternationalFormat.Contains(strMappingValue),
                WebShowFormat = displayAsWebShowItem,
            };
        }

        /// <summary>
        /// Returns the field value for writing back; a null mapping gives an empty string. Mappings
        /// whose FormatEnabled is explicitly false are also appended to the caller's list, and a
        /// null FormatEnabled counts as formatted.
        /// </summary>
        private string GetPropertyMappingValue(PropertyMapping mapping, ref List<string> listNonE164)
        {
            if (mapping == null)
            {
                return string.Empty;
            }

            if (mapping.FormatEnabled.HasValue)
            {
                if (!mapping.FormatEnabled.Value)
                {
                    listNonE164.Add(mapping.FieldValue);
                }
            }

            return mapping.FieldValue;
        }

        #region Overrides of ServiceStateMachine

        protected override void Start()
        {
            try
            {
                // The status is Starting while the base service and the timer come up, and OK only
                // if both steps complete.
                SetServiceStatus(ServiceHealths.Starting);

                // always start first service then the timer
                base.Start();

                // IsActive is the flag that ApplySynchronizationSettings keeps in step with
                // SyncEnabled.
                if (IsActive)
                {
                    StartSynchronizationTimer();
                }
                else
                {
                    Logger.LogInfo("Automatic synchronization is not enabled. Skipping synchronization timer initialization.");
                }

                SetServiceStatus(ServiceHealths.OK);
            }
            catch (Exception e)
            {
                var cse = new ModuleException("Unexecpected error while starting the AD Synchronizer.", e);
                HandleException(cse, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, null);
                // A failed start is reported as fatal and then undone through Stop, which also
                // stops a timer that was already started.
                Stop();
            }
        }

        protected override void Stop()
        {
            try
            {
                StopSynchronizationTimer();

                // stop service at end of method call (in case of deadlock stop timer first and service second)
                base.Stop();
            }
            catch (Exception e)
            {
                var cse = new ModuleException("Unexecpected error while stopping the AD Synchronizer.", e);
                // Errors are reported but not rethrown, so Stop can also act as the cleanup step
                // in Start's catch block.
                HandleException(cse, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, null);
            }
        }

        /// <summary>
        /// Runs on each timer tick. An async void method has no task to carry exceptions, so every
        /// exception is caught here and logged by category: directory, database, other.
        /// </summary>
        public async void SynchronizeTimerCallback(object target)
        {
            try
            {
                await Synchronizer.SynchronizeAsync();
            }
            catch (ActiveDirectoryException e)
            {
                // Only the message of the outer exception is logged, while the inner exception
                // gets the full formatted log string.
                Logger.LogErrorFormat("Active Directory error while performing automatic synchronization. Exception: {0}", e.Message);

                if (e.InnerException != null)
                {
                    Logger.LogErrorFormat("Inner Exception: {0}", Logger.FormatExceptionLogString(e.InnerException));
                }
            }
            catch (DbException e)
            {
                Logger.LogErrorFormat("Database error while performing automatic synchronization. Exception: {0}", e.Message);

                if (e.InnerException != null)
                {
                    Logger.LogErrorFormat("Inner Exception: {0}", Logger.FormatExceptionLogString(e.InnerException));
                }
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while performing automatic synchronization. Exception: {0}", e.Message);

                if (e.InnerException != null)
                {
                    Logger.LogErrorFormat("Inner Exception: {0}", Logger.FormatExceptionLogString(e.InnerException));
                }
            }
        }

        private void StartSynchronizationTimer()
        {
            // stop timer if timer was started before
            StopSynchronizationTimer();
            TimerSynchronization = null;

            // Calculate remaining time of current synchronization cycle
            var startDate = 10000L;
            // Interval is in minutes; for example, 60 gives 3,600,000 ms.
            var synchronizationCycle = Settings.SyncInterval * 60 * 1000;
            if (Settings.LastSync.HasValue)
            {
                Logger.LogDebugFormat("Last synchronization: {0}", Settings.LastSync);
                var diff = (DateTime.UtcNow - Settings.LastSync.Value).TotalMilliseconds;
                if (diff < synchronizationCycle)
                {
                    // With a 60-minute cycle and a last sync 20 minutes ago, diff is 1,200,000 and
                    // the delay is 2,400,000 ms, which is 40 minutes. A LastSync later than now
                    // makes diff negative and the delay longer than one cycle.
                    startDate = synchronizationCycle - Convert.ToInt64(diff);
                }
            }

            // Used only for the log. Over one minute, the delay is shown in whole minutes,
            // truncated, so 90,000 ms shows as 1 minute; otherwise it is shown in seconds, so the
            // default 10,000 ms shows as 10 seconds.
            var startTime = startDate > 60 * 1000 ? Convert.ToInt32((startDate / 1000) / 60) : Convert.ToInt32(startDate / 1000);
            var startUnits = startDate > 60 * 1000 ? "minutes" : "seconds";
            // "First" when no synchronization has been recorded yet.
            var startKind = Settings.LastSync.HasValue ? "Next" : "First";
            Logger.LogInfoFormat(
                    "{0} synchronization will start in {1} {2}.",
                    startKind,
                    startTime,
                    startUnits);

            // create new timer
            if (TimerSynchronization == null)
            {
                // This branch is always taken because the reference was cleared above. The timer
                // gets the start delay and the cycle length, both in milliseconds.
                TimerSynchronization = new CallbackTimer(SynchronizeTimerCallback, this, startDate, synchronizationCycle);
            }

            // start timer
            if (!TimerSynchronization.IsStarted)
            {
                Logger.LogDebug("Starting synchronization timer...");
                TimerSynchronization.Start();
                SendInfoMessage("information", StringTable.INFO_INFORMATION_SYNC_START_THREAD, 16101);
            }
        }

        private void StopSynchronizationTimer()
        {
            // stop timer
            if (TimerSynchronization != null && TimerSynchronization.IsStarted)
            {
                Logger.LogDebug("Stopping synchronization timer...");
                TimerSynchronization.Stop();
                SendInfoMessage("information", StringTable.INFO_INFORMATION_SYNC_END_THREAD, 16102);
            }
        }


        #endregion

        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            // To ConfigGui or other interface to ADSynchronizer
            var strCommand = xmlMessage.GetNodeValue("mm_message/mm_command/@name");
            // The command name comes from the name attribute of mm_command.
            switch (strCommand)
            {
                case CommandNameAdServiceSync:
                    // Both handlers are async void, so control returns here once they reach their
                    // first await. Their outcome is reported by status messages, not to this
                    // caller.
                    HandleCommandSync(xmlMessage);
                    break;
                case CommandNameAdServiceSetauth:
                    HandleCommandSetAuth(xmlMessage);
                    break;
                default:
                {
                    // Call base implementation
                    base.HandleCommandMessage(xmlMessage);
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the mode named in AuthMode on the path from LocalPath. A missing or unrecognised
        /// mode is answered with "failed" and error code -1. A null service result or an exception
        /// sends no status.
        /// </summary>
        private async void HandleCommandSetAuth(CXMLMessage xmlMessage)
        {
            try
            {
                if (xmlMessage == null)
                {
                    return;
                }

                Logger.LogDebug("HANDLE COMMAND SET AUTH START");

                // The path is not checked here; it is handed to the service exactly as read.
                var path = xmlMessage.GetNodeValue(string.Format("mm_message/mm_command/param[@name=\"{0}\"]/value",
                    CommandParamNameLocalPath));
                Logger.LogDebugFormat("Path: {0}", path);

                var authenticationModeStr = xmlMessage.GetNodeValue(
                        string.Format("mm_message/mm_command/param[@name=\"{0}\"]/value", CommandParamNameAuth));
                if (string.IsNullOrEmpty(authenticationModeStr))
                {
                    var errorDescription = StringTable.ERROR_NO_AUTHMODE;
                    Logger.LogError(errorDescription);
                    SendStatusBack(xmlMessage, "failed", -1, errorDescription);
                    return;
                }

                Logger.LogDebugFormat("Authentication Mode String: {0}", authenticationModeStr);

                // None marks "no match", because the switch below has no default branch.
                const AuthenticationModes authNone = AuthenticationModes.None;
                var authMode = authNone;

                switch (authenticationModeStr)
                {
                    case AuthenticationModeAnonymous:
                        authMode = AuthenticationModes.Anonymous;
                        break;
                    case AuthenticationModeWindows:
                        authMode = AuthenticationModes.Windows;
                        break;
                    case AuthenticationModeHybrid:
                        authMode = AuthenticationModes.Hybrid;
                        break;
                }

                if (authMode == authNone)
                {
                    var errorDescription = StringTable.ERROR_NO_AUTHMODE;
                    Logger.LogError(errorDescription);
                    SendStatusBack(xmlMessage, "failed", -1, errorDescription);
                    return;
                }

                Logger.LogDebugFormat("Authentication Mode: {0}", authMode);

                // The status and description of the service result are forwarded unchanged in the
                // reply.
                var result = await Service.SetAuthenticationModeTask(path, authMode);
                if (result == null)
                {
                    Logger.LogDebug("Service operation returned without a result.");
                    return;
                }

                Logger.LogDebugFormat("Service operation completed. Status: {0} | StatusDescription: {1}", result.Status, result.StatusDescription);
                SendStatusBack(xmlMessage, result.Status, -1, result.StatusDescription);
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while handling set authentication command. Exception: {0}",
                    Logger.FormatExceptionLogString(e));
            }
            finally
            {
                Logger.LogDebug("HANDLE COMMAND SET AUTH END");
            }
        }

        /// <summary>
        /// Starts a synchronization for the LocalPath parameter. "executed" is sent first, and a
        /// second status follows only if the service returns a result.
        /// </summary>
        private async void HandleCommandSync(CXMLMessage xmlMessage)
        {
            try
            {
                Logger.LogDebug("HANDLE COMMAND SYNC START");

                // We always send "Exceuted" as the status of the CMDC
                // If the syncronization does not start we NEVER send a status again
                // so the CMDC never takes a result
                SendStatusBack(xmlMessage, "executed", -1, string.Empty);

                var path = xmlMessage.GetNodeValue(string.Format("mm_message/mm_command/param[@name=\"{0}\"]/value",
                    CommandParamNameLocalPath));
                Logger.LogDebugFormat("Path: {0}", path);

                var result = await Service.StartSynchronizaion(path);
                if (result == null)
                {
                    Logger.LogDebug("Service operation returned without a result.");
                    return;
                }

                Logger.LogDebugFormat("Service operation completed. Status: {0} | StatusDescription: {1}", result.Status, result.StatusDescription);
                SendStatusBack(xmlMessage, result.Status, -1, result.StatusDescription);
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unexpected error while handling synchronization command. Exception: {0}",
                    Logger.FormatExceptionLogString(e));
            }
            finally
            {
                Logger.LogDebug("HANDLE COMMAND SYNC END");
            }
        }

        /// <summary>
        /// Builds a status reply from the request header. The index is copied, service_to is
        /// prefixed with "//" and the configuration queue name, and service_from and a UTC
        /// timestamp are added; for example, queue "adsynch-cfg" and service_to "X" give
        /// "//adsynch-cfgX".
        /// </summary>
        private void SendStatusBack(CXMLMessage xmlMessage, string strStatus, int nErrorCode, string strDescription)
        {
            // Status
            var statusMsg = CXMLMessage.CreateStatusMessage(xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"),
                "//" + m_strMSMQConfigName + xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
                xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                strStatus, nErrorCode, strDescription, DateTime.UtcNow, 0, "");

            SendMessage(statusMsg);
        }
        #region Private methods
        /// <summary>
        /// Makes settings the live configuration, then brings the database, authentication mode,
        /// credentials, parameters and timer in line with it. A null argument changes nothing.
        /// </summary>
        internal void ApplySynchronizationSettings(ActiveDirectorySettings settings)
        {
            if (settings == null)
            {
                return;
            }

            #region Manual (user defined) Property Mappings are merged with property mainly overwritten for custom format properties

            // Mappings with WebShowFormat 0 in the current instance are added to the incoming
            // collection when it has no mapping of the same Type.
            var customFormatMappings = _instanceSettings.Mappings.Where(m => m.WebShowFormat == 0);
            foreach (var mapping in customFormatMappings)
            {
                if (!settings.Mappings.Any(m => m.Type == mapping.Type))
                {
                    settings.Mappings.Add(mapping);
                }
            }

            #endregion

            // Update of settings with new collection
            _instanceSettings = settings;

            // Both masks are recomputed from the final collection, so the parameters written back
            // later match it.
            SynchronizedMappings = (int)SyncItemsHelper.GetSyncItems(settings.Mappings);
            MappingFieldsToFormat = (int)SyncItemsHelper.GetSyncItemsToFormat(settings.Mappings);

            // set defaultNotificationProfile 
            DataManager.DefaultMediaChain = settings.DefaultNotificationProfile;

            try
            {
                // Settings now returns the new object, so LastSync is stored on it;
                // StartSynchronizationTimer uses this value for its first delay.
                Settings.LastSync = DataManager.GetLastSync();
            }
            catch (Exception e)
            {
                Logger.LogError("Could not load last synchronization date from database: {0}", Logger.FormatExceptionLogString(e));
            }

            try
            {
                var lastAuthenticationMode = DataManager.GetLastAuthenticationMode();
                // With no stored mode, the configured mode is stored. If a stored mode differs
                // from the configured one, the configured mode is applied to the virtual
                // directory. At service start, AfterConfigureService has already copied a non-None
                // stored mode into settings, so the two match.
                if (lastAuthenticationMode == AuthenticationModes.None)
                {
                    DataManager.SetLastAuthenticationMode(settings.AuthenticationMode);
                }
                else if (settings.AuthenticationMode != lastAuthenticationMode)
                {
                    Service.SetAuthenticationMode(settings.VirtualDirectoryPath, settings.AuthenticationMode);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("Could not load last authentication mode from database: {0}", Logger.FormatExceptionLogString(e));
            }

            // The service validates the credentials, and the result replaces both the settings
            // entry and the configuration parameter.
            Settings.Credentials = Service.ValidateCredentials(Settings.Credentials);

            Credentials = Models.Credentials.ToCredentials(Settings.Credentials);

            // RegExRules is rewritten only when regex mappings exist.
            if (Settings.RegExMappings != null)
            {
                RegExRules = Models.RegExRule.ToRegExRules(Settings.RegExMappings);
            }

            // Check if synchronization is activated or to synchronization timer state
            if (IsActive != settings.SyncEnabled)
            {
                if (settings.SyncEnabled)
                {
                    StartSynchronizationTimer();
                }
                else
                {
                    StopSynchronizationTimer();
                }

                // Update the state flag
                IsActive = settings.SyncEnabled;
            }
         }
        #endregion
        /// <summary>
        /// Passes the flag straight on to SaveConfiguration.
        /// </summary>
        internal void SaveSynchronizationSettings(bool bCreateConfigurationUpdates)
        {
            SaveConfiguration(bCreateConfigurationUpdates);
        }
    }
}
