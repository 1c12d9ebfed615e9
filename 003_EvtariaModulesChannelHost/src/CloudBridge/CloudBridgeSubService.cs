/*
 * Runs a runtime sub-service that raises alerts for cloud teams on a remote alerting API and sends
 * the remote alert activity back to the local system as status responses and annotations.
 * AfterConfigure reads CloudBridge.xml. Initialization loads each team into a CloudTeamManager,
 * registers two special users and starts one CallbackTimer; the connection health check reloads
 * the teams. Each timer tick polls alert status and remote actions and jobs, but only when their
 * own interval has passed and a database reservation through ActionSynchronizer succeeds, so one
 * server runs each pass. Team managers call SendNewAlertResponses, which turns remote history into
 * responses, resolves the senders through a one-minute cache and sends commands to the Internal
 * Profile Manager module. The TRACE symbol turns on Trace-conditional calls in this file.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Logging;
using Evtaria.Common.Collections;
using Evtaria.Common.Timer;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Models;
using Evtaria.Models.Events;
using Evtaria.Modules.EA.Communication;
using Evtaria.Xml;
using Evtaria.Xml.Commands.ProfileManager;
using Evtaria.Common.Conversion;
using Evtaria.Net.Jalrolio.Models.Alerts;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.CloudTeams;
using System.Globalization;
using System.Security.Cryptography;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.CloudTeams;
using Evtaria.Net.Jalrolio;
using Evtaria.Net.Jalrolio.Models.V2.Alerts;
using Evtaria.Xml.UserMessages;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Localization;
using System.Configuration.Install;

namespace Evtaria.Modules.ChannelHost.CloudBridge
{
    /// <summary>
    /// This Subservice is able to submit and receive alerts to and from JALROLIO services.
    /// That includes the translation of messages and adaption of responses from JALROLIO.
    /// </summary>
    internal class CloudBridgeSubService : CommunicationSubService, ISubServicePredefined
    {
        #region Members
        // SubService ID for the sub services configuration entry in the configuration overview
        private static readonly Guid SERVICE_GUID = new Guid("{15A4C0DE-F6C7-4C84-A264-C72024D208BF}");
        /// <summary>
        /// External id of the built-in system user. It is internal so code elsewhere in the
        /// assembly can compare against the same id, and ResolveExternalUsers always puts this
        /// user's entity among the candidates.
        /// </summary>
        internal static readonly string SYSTEM_USER_ID = Guid.Empty.ToString();

        // Models.Resources for status updations via remote actions
        private static readonly CloudUserInfo SYSTEM_USER = new CloudUserInfo { Name = "System", LastUpdate = DateTime.UtcNow, ExternalId = SYSTEM_USER_ID };
        /// <summary>
        /// Fixed external id of the fallback user. Its entity, UnknownUserEntity, is given to any
        /// response whose sender id cannot be matched to a synchronized cloud user.
        /// </summary>
        private static readonly CloudUserInfo UNKNOWN_USER = new CloudUserInfo { Name = "Unknown", LastUpdate = DateTime.UtcNow, ExternalId = "00000000-0000-0000-0000-000000000001" };
        /// <summary>
        /// Both special users are synchronized with a null team at initialization, so their
        /// entities exist before any alert response needs them.
        /// </summary>
        private static readonly List<CloudUserInfo> SPECIAL_USERS = new List<CloudUserInfo> { SYSTEM_USER, UNKNOWN_USER };

        #region ActionReservation constants
        // Timer methods are accessed concurrently from different processes which is problematic for any resource access and updates.
        // These constants allow for a central action reservation via the database.
        private const string ActionReservationKeyDeleteTeam = "DeleteTeam";

        // For the JALROLIO module service timer
        private CallbackTimer _SynchronizationTimer = null;

        /// <summary>
        /// Reservation key for the alert status pass in CheckTeamAlerts. Unlike the DeleteTeam key,
        /// it gets no suffix, so one reservation covers all teams.
        /// </summary>
        private const string ActionReservationKeyCheckAlerts = "CheckAlerts";
        /// <summary>
        /// Reservation key for SynchronizeRemoteActionsAndJobs. One reservation covers both the
        /// remote actions and the remote jobs for every team.
        /// </summary>
        private const string ActionReservationKeySynchRemoteActionsAndJobs = "SynchRemoteActions&Jobs";
        #endregion

        #region properties
        /// <summary>
        /// Always false: the settings come from CloudBridge.xml in AfterConfigure, not from the
        /// configuration overview.
        /// </summary>
        public bool IsConfigurable { get { return false; } }

        /// <summary>
        /// Base URL handed to every CloudTeamManager.Init in LoadCloudTeams, together with the
        /// decrypted key of that team.
        /// </summary>
        [ConfigurationParam()]
        public string Signl4ApiUrl { get; set; }

        public int CheckApiInterval
        {
            // AfterConfigure stores the health-check interval in milliseconds, so this divides it
            // back to seconds with integer division. For example, 60 in the file becomes 60000 ms
            // and is read back as 60; 1500 ms would read as 1.
            get { return IntervalsAndDelays.ConnectionHealthCheckInterval / 1000; }
        }

        // Status: no flags, since it is a runtime subservice
        public override SubServiceFlags Flags
        {
            // No flags are reported, because the sub-service only exists at runtime.
            get { return SubServiceFlags.None; }
        }

        /// <summary>
        /// Set once in CommunicationService_Initialize from the entity lookup of SYSTEM_USER. It
        /// stays null if that lookup returns no matching entity.
        /// </summary>
        private Evtaria.Models.Entity SystemUserEntity { get; set; }
        /// <summary>
        /// Fallback sender entity that ResolveExternalUsers assigns when an external sender id has
        /// no synchronized cloud user.
        /// </summary>
        private Evtaria.Models.Entity UnknownUserEntity { get; set; }
        #endregion

        #region Configuration
        // Module config
        [ConfigurationParam()]
        public int LoggingLevel { get; set; } = 2;

        [ConfigurationParam()]
        public AlertUpdateTypes AddSignlAnnotiationsOnAlertUpdates { get; set; } = AlertUpdateTypes.All;

        /// <summary>
        /// Seconds between status checks of open alerts; zero or less turns those checks off. The
        /// smallest positive interval of the four polling settings becomes the timer period.
        /// </summary>
        [ConfigurationParam()]
        public int SignlPollingIntervalOpenAlerts { get; set; } = 10;

        /// <summary>
        /// Seconds between status checks of closed alerts; zero or less turns them off. This is a
        /// slower default than the open-alert check.
        /// </summary>
        [ConfigurationParam()]
        public int SignlPollingIntervalClosedAlerts { get; set; } = 60;

        [ConfigurationParam()]
        public int SignlPollingAcknowledgedAlertsTimeout { get; set; } = 86400;
        [ConfigurationParam()]
        public int SignlPollingClosedAlertsTimeout { get; set; } = 86400;
        
        [ConfigurationParam()]
        public int UserImportInterval { get; set; } = 300;

        /// <summary>
        /// Seconds between remote action synchronizations; zero or less turns them off.
        /// </summary>
        [ConfigurationParam()]
        public int RemoteActionSynchInterval { get; set; } = 30;
        /// <summary>
        /// Seconds between remote job synchronizations; zero or less turns them off.
        /// </summary>
        [ConfigurationParam()]
        public int RemoteJobSynchInterval { get; set; } = 15;

        // Cache for sender entity resolution
        private KeyValueCache<string, Evtaria.Models.Entity> ExternalUsersCache = new KeyValueCache<string, Evtaria.Models.Entity>(TimeSpan.FromMinutes(1));
        #endregion

        #region Runtime
        // Cloud teams
        private List<CloudTeamManager> CloudTeams { get; } = new List<CloudTeamManager>();
        /// <summary>
        /// Guards the CloudTeams list. LoadCloudTeams, GetTeamMangerById and both timer passes take
        /// it. GetTeamMangerById calls LoadCloudTeams while already holding it, which works because
        /// C# Monitor locks are reentrant for the same thread.
        /// </summary>
        private object _lockCloudTeams = new object();

        // Jalrolio status polling
        private DateTime LastActiveAlertsStatusCheck { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Both check timestamps start at DateTime.MinValue, so the first timer tick finds every
        /// enabled check due.
        /// </summary>
        private DateTime LastClosedAlertsStatusCheck { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Like the alert check timestamps, these start at MinValue, so the first tick synchronizes
        /// remote actions and jobs at once.
        /// </summary>
        private DateTime LastSynchRemoteActions { get; set; } = DateTime.MinValue;
        private DateTime LastSynchRemoteJobs { get; set; } = DateTime.MinValue;

        // Multi Server Reservation
        private ActionSynchronizer ActionSynchronizer { get; } = new ActionSynchronizer { ReserveUntilOffset = new TimeSpan(0, 1, 0), ReservationTimeout = new TimeSpan(0, 2, 0), UseChache = false };
        #endregion

        #endregion

        #region constructor/destructor
        /// <summary>
        /// Keeps the host module, whose logger, queue name and messaging the sub-service uses, and
        /// assigns the fixed service GUID.
        /// </summary>
        public CloudBridgeSubService(ChannelHostMain mainModule)
        {
            MainModule = mainModule;
            ServiceID = SERVICE_GUID;
        }

        // Setup the communication service settings
        protected override CommunicationServiceSettings CommunicationService_GetSettings()
        {
            // All steps run synchronously, and the connection check stays on, so
            // CommunicationService_CheckConnectionHealth runs at the base class's health-check
            // interval and refreshes the teams.
            return new CommunicationServiceSettings
            {
                AsynchConnectionCheck = false,
                AsynchInitialization = false,
                AsynchUninitialization = false,
                ConnectionCheckDisabled = false
            };
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Sends this sub-service's log to its own file and then loads CloudBridge.xml. The log
        /// root is two directory levels above the host's logging directory: for example,
        /// "C:\X\Logs\Main" becomes "C:\X\Logs" and then "C:\X".
        /// </summary>
        protected override bool AfterConfigure(bool bServiceStart)
        {
            // Configure the logging settings for the cloud bridge
            string sBasicLogDir = Path.GetDirectoryName(Path.GetDirectoryName(MainModule.Logger.LoggingDir));
            // LogFolderName and LogFileName come from the base class, so only the root directory
            // is derived here.
            string sLogFolderName = Path.Combine(sBasicLogDir, LogFolderName);

            if (!Directory.Exists(sLogFolderName))
            {
                // The folder is created on first start, so SetLogFilePath below always has a
                // directory to write into.
                Directory.CreateDirectory(sLogFolderName);
            }

            string sLogFullName = Path.Combine(sLogFolderName, LogFileName);
            // The log is redirected before the file is read, so the load result logged below goes
            // into the cloud bridge log.
            Logger.SetLogFilePath(sLogFullName, true);
            // At this point LoggingLevel still holds its default of 2. It is applied again after
            // the file has been read.
            Logger.SetLoggingLevel(LoggingLevel);

            // Configure this module
            string sConfigFileName = Path.Combine(MainModule.BaseDirectory, "CloudBridge.xml");

            var doc = new CXMLMessage();

            // Properties are only overwritten when the file both loads and validates; otherwise
            // every setting keeps its default.
            if (doc.LoadFromFile(sConfigFileName) && doc.IsValid())
            {
                ModuleConfiguration moduleConfig = new ModuleConfiguration();
                moduleConfig.FromConfigMessage(doc);
                // Copies the configuration values onto this object's [ConfigurationParam]
                // properties.
                moduleConfig.WriteObjectProperties(this);

                // Multiply values to milliseconds
                IntervalsAndDelays.ConnectionHealthCheckInterval *= 1000;

                // The level is applied again because the file may have changed LoggingLevel. Just
                // above, the health-check interval from the file is taken as seconds and scaled to
                // milliseconds, which CheckApiInterval later divides back.
                Logger.SetLoggingLevel(LoggingLevel);
                Logger.LogDebug(this, nameof(AfterConfigure), Name, $"Configuration loaded from file and service configured.");
            }
            else
            {
                // Set default values
                IntervalsAndDelays.ConnectionHealthCheckInterval = 1000 * 60;

                // Without a usable file, the health check runs every 60000 ms and all the other
                // properties keep their initializer values.
                Logger.LogError(this, nameof(AfterConfigure), Name, $"Error loading configuration from file. Starting with default settings...");
            }

            // The base implementation still runs after either branch, and its result is the
            // method's result.
            return base.AfterConfigure(bServiceStart);
        }
        #endregion

        #region communication implementations
        /// <summary>
        /// The order matters. Teams load first, with startup true, so the counts are logged at info
        /// level and the flag reaches CheckApiAccess. Then the special users are synchronized and
        /// their entities cached. The timer starts last, after SystemUserEntity and
        /// UnknownUserEntity have been set.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Initialize()
        {
            // Load all cloud teams
            LoadCloudTeams(true);

            // A null team stands for users that belong to no cloud team; this call also creates or
            // refreshes their entities.
            CloudUsersDataManager.SynchronizeCloudTeamUsers(null, SPECIAL_USERS);

            // The Ids are read after the synchronization call, so the entity query uses the values
            // that the call has set.
            var specialReferenceIds = SPECIAL_USERS.Select(u => u.Id).ToList();
            List<Evtaria.Models.Entity> entityCache = EntityDataManager.GetEntities(EntityTypes.CloudUser, specialReferenceIds);

            // FirstOrDefault leaves the property null when no entity with that ID came back.
            SystemUserEntity = entityCache.FirstOrDefault(e => e.ID == SYSTEM_USER.Id);
            UnknownUserEntity = entityCache.FirstOrDefault(e => e.ID == UNKNOWN_USER.Id);

            StartSynchronizationTimer();

            return new CommunicationServiceTaskResult(true);
        }

        /// <summary>
        /// Stops the timer before clearing the teams and the user cache. The timer object itself is
        /// kept, so StartSynchronizationTimer can start it again on the next initialization.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Uninitialize()
        {
            StopSynchronizationTimer();

            CloudTeams.Clear();
            ExternalUsersCache.Clear();

            return new CommunicationServiceTaskResult(true);
        }

        /// <summary>
        /// Each health check reloads the teams from the database without the startup flag, and
        /// always reports success; errors for each team are logged and stored as team status
        /// instead.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth()
        {
            LoadCloudTeams(false);

            return new CommunicationServiceTaskResult(true);
        }
        #endregion

        #region handling incoming notifications
        /// <summary>
        /// Sorts incoming messages by the header type. User messages raise alerts. Events are
        /// inspected. Commands are rejected with a status message and also produce warning 10001.
        /// Any other type only produces the warning, and no status is sent back.
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            string messageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            switch (messageType)
            {
                case "user":
                    HandleUserMessage(xmlMessage);
                    break;

                case "event":
                    HandleEventMessage(xmlMessage);
                    break;

                case "command":
                    MainModule.SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, messageType));
                    MainModule.SendInfoMessage(this, "warning", string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, messageType), 10001);
                    break;

                default:
                    MainModule.SendInfoMessage(this, "warning", string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, messageType), 10001);
                    break;
            }
        }
        #endregion

        #region Cloud team management
        /// <summary>
        /// Brings the CloudTeamManager list in line with the database under _lockCloudTeams. A
        /// manager is created once for each team id and then reused, and Init runs on every refresh
        /// with the freshly decrypted key. Deleted teams are removed. Other teams first push
        /// encrypted keys to the other servers, then check API access, then import users. A
        /// decryption or setup failure marks the team ApiKeyInvalid, and a user import failure
        /// marks it NoConnection; either way the loop continues with the next team.
        /// </summary>
        private void LoadCloudTeams(bool startup)
        {
            lock (_lockCloudTeams)
            {
                if (startup)
                {
                    Logger.LogInfo(this, nameof(LoadCloudTeams), Name, $"Loading cloud teams from database...");
                }
                else
                {
                    Logger.LogDebug(this, nameof(LoadCloudTeams), Name, $"Refreshing cloud teams from database...");
                }

                // The current server id selects this server's configuration in
                // ToCloudTeamLocalInfo and is handed to new managers.
                int serverId = KernelInstanceDataManager.GetCurrentServerInstance().ID;
                List<CloudTeamInfo> teams = CloudTeamsDataManager.GetCloudTeams();

                foreach (var team in teams)
                {
                    // A team is skipped only when it is both disabled and not deleted. A disabled
                    // team that is deleted still goes through, so its resources get removed.
                    if (!team.Enabled && !team.Deleted)
                        continue;

                    CloudTeamLocalInfo localInfo = team.ToCloudTeamLocalInfo(serverId);

                    // Linear lookup by team id keeps the existing manager, and its state, across
                    // refreshes.
                    CloudTeamManager manager = CloudTeams.FirstOrDefault(tm => tm.TeamId == team.Id);

                    if (manager == null)
                    {
                        // The manager gets this sub-service so it can call back into
                        // SendNewAlertResponses, GetCulture and the user resolution methods.
                        manager = new CloudTeamManager(this, localInfo, serverId);
                        CloudTeams.Add(manager);
                    }

                    // Apply new or updated configuration
                    try
                    {
                        // DecryptApiKey throws on an empty key, so a team without a configured key
                        // for this server lands in the catch block below.
                        string teamApiKey = DecryptApiKey(localInfo.ApiKey);
                        manager.Init(localInfo, teamApiKey, Signl4ApiUrl);

                        if (localInfo.Deleted)
                        {
                            // The manager is removed from the list even when DeleteTeam could not
                            // get the reservation or could not delete everything. If the database
                            // still lists the team as deleted, the next refresh creates a new
                            // manager and tries again.
                            DeleteTeam(manager);
                            CloudTeams.Remove(manager);
                            continue;
                        }

                        // Runs before the API check, so other servers get their encrypted copy of
                        // the key even if this server cannot currently reach the API.
                        CreateTeamConfigurationsForNewServers(team, teamApiKey);

                        // When the API check fails, user import is skipped for this refresh.
                        if (!manager.CheckApiAccess(startup))
                            continue;
                    }
                    catch (Exception ex)
                    {
                        // This catch also covers exceptions from Init, from DeleteTeam and from
                        // CreateTeamConfigurationsForNewServers for the current server, not only
                        // from decryption.
                        Logger.LogError(this, nameof(LoadCloudTeams), Name, $"Error decrypting API key of team {team.ExternalName}: " + Logger.FormatExceptionLogString(ex));
                        manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.ApiKeyInvalid);
                        // Clearing the key on the local info object keeps the rejected value from
                        // being used again by that object.
                        localInfo.ApiKey = null;
                        continue;
                    }

                    try
                    {
                        // Its own try block, so a user import failure marks the team NoConnection
                        // without counting as an API key problem.
                        SynchronizeTeamUsers(manager);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(this, nameof(LoadCloudTeams), Name, $"Error synchronizing users of team {team.ExternalName}: " + Logger.FormatExceptionLogString(ex));
                        manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.NoConnection);
                    }
                }

                if (startup)
                {
                    // The count includes managers whose API check or user import failed during
                    // this load, because only deleted teams are removed.
                    Logger.LogInfo(this, nameof(LoadCloudTeams), Name, $"{CloudTeams.Count} cloud teams loaded from database.");
                }
                else
                {
                    Logger.LogDebug(this, nameof(LoadCloudTeams), Name, $"{CloudTeams.Count} cloud teams refreshed from database.");
                }
            }
        }

        /// <summary>
        /// Looks the team up in the in-memory list. On a miss it reloads all teams from the
        /// database and looks again, so a team added since the last health check is found at once.
        /// It returns null if the team is still missing, and each lookup of an unknown id costs a
        /// full reload.
        /// </summary>
        internal CloudTeamManager GetTeamMangerById(int teamId)
        {
            lock (_lockCloudTeams)
            {
                // 1. look into cache
                CloudTeamManager teamManager = CloudTeams?.FirstOrDefault(t => t.TeamId == teamId);
                
                // 2. invalidate cache, if not present
                if (teamManager == null)
                {
                    LoadCloudTeams(false);
                    teamManager = CloudTeams?.FirstOrDefault(t => t.TeamId == teamId);
                }

                return teamManager;
            }
        }

        /// <summary>
        /// The API key is stored as Base64 RSA ciphertext. It is decrypted with the existing key
        /// pair in the named key store container. An empty or null key throws ArgumentNullException
        /// before any key access.
        /// </summary>
        private static string DecryptApiKey(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey))
                throw new ArgumentNullException(nameof(apiKey), "apiKey must not be null or empty");

            var ch = new CryptHelper(true);

            RSACryptoServiceProvider rsacsp = ch.GetRSAKeysFromKeyStore("Enterprise Alert Configuration Keys", CspProviderFlags.UseExistingKey);
            return ch.DecryptTextFromBase64RSA(rsacsp, apiKey);
        }

        /// <summary>
        /// Gives every kernel instance that has no stored key its own copy of the plaintext team
        /// key, encrypted with that instance's published public key. A failure for the current
        /// server is rethrown to LoadCloudTeams; a failure for another server is only logged. All
        /// new configurations are written back in one UpdateCloudTeam call.
        /// </summary>
        private void CreateTeamConfigurationsForNewServers(CloudTeamInfo cloudTeam, string apiKey)
        {
            bool updated = false;

            foreach (var instance in KernelInstanceDataManager.GetKernelInstances())
            {
                // The config is null when the team has no entry for this server yet; that case is
                // created further down.
                CloudTeamConfigInfo config = cloudTeam.Configurations?.FirstOrDefault(c => c.ServerId == instance.ID);

                // Instances that already hold a key are skipped, so the loop only fills in servers
                // that are new or have an empty key.
                if (!string.IsNullOrEmpty(config?.ApiKey))
                {
                    continue;
                }

                try
                {
                    Logger.LogInfo("Creating Cloud team config for server " + instance.HostName + ", JALROLIO team " + cloudTeam.ExternalName + "...");

                    if (string.IsNullOrEmpty(instance?.PublicKey))
                    {
                        throw new ApplicationException("Configuration public key could not be loaded.");
                    }

                    // The decoded key is split at byte 148: the first part is used as the RSA key
                    // and the rest is passed along to the signature check. For a 276-byte value
                    // that gives bytes 0–147 and bytes 148–275. A value shorter than 148 bytes
                    // makes ToBase64String throw, and the catch handles it.
                    byte[] publicKey = Convert.FromBase64String(instance.PublicKey);
                    string publicKeyPrefix = Convert.ToBase64String(publicKey, 0, 148);
                    string publicKeyPostfix = Convert.ToBase64String(publicKey, 148, publicKey.Length - 148);

                    CryptHelper ch = new CryptHelper();

                    // Checks the prefix and postfix against the embedded constant through
                    // CryptHelper.VerifySignature. If the check fails, the instance gets no
                    // configuration.
                    if (!ch.VerifySignature("BgIAAAAkAABSU0ExAAIAAAEAAQDZWTC57jTjor3C87Oxx4H5Allc+bFX123DCL3YKPfJbexfGkJ1AmEiB7XcPLhRLMIE8FT7noVmGlDfFoxoQEup", publicKeyPrefix, publicKeyPostfix))
                    {
                        throw new ApplicationException("Signature could not be verified.");
                    }

                    // The RSA provider is built only from the prefix part of the key.
                    RSACryptoServiceProvider rsaProvider = ch.GetRSAKeys(publicKeyPrefix);

                    if (rsaProvider == null)
                    {
                        throw new CryptographicException("Could not create RSA Provider from public key.");
                    }

                    // The plaintext key is encrypted with that instance's key, so each server
                    // keeps a copy that it decrypts itself in DecryptApiKey.
                    string encryptedApiKey = ch.EncryptTextToBase64RSA(rsaProvider, apiKey);

                    // The list is created lazily, so a team that arrives with no configurations
                    // can still get its first entry.
                    if (cloudTeam.Configurations == null)
                    {
                        cloudTeam.Configurations = new List<CloudTeamConfigInfo>();
                    }

                    // A new entry is added to the in-memory team; it only reaches the database
                    // through the UpdateCloudTeam call after the loop.
                    if (config == null)
                    {
                        config = new CloudTeamConfigInfo
                        {
                            ServerId = instance.ID,
                            TeamId = cloudTeam.Id
                        };
                        cloudTeam.Configurations.Add(config);
                    }

                    // The initial status follows the team's Enabled flag: OK when enabled,
                    // Inactive otherwise.
                    config.StatusCode = cloudTeam.Enabled ? CloudTeamStatusCodes.OK : CloudTeamStatusCodes.Inactive;
                    config.ApiKey = encryptedApiKey;
                    config.LastUpdate = DateTime.UtcNow;

                    updated = true;
                }
                catch (Exception ex)
                {
                    // For the current server the error is rethrown, so LoadCloudTeams marks the
                    // team ApiKeyInvalid. For other servers only a warning is logged and the loop
                    // continues.
                    if (KernelInstanceDataManager.GetCurrentServerInstance().ID == instance.ID)
                    {
                        // Current instance => report error
                        throw;
                    }

                    Logger.LogWarn("Could not create Cloud team config for server " + instance.HostName + ", JALROLIO team " + cloudTeam.ExternalName + ": " + Logger.FormatExceptionLogString(ex));
                }
            }

            // Writes only when at least one configuration was added or filled in. A failed write
            // is logged and not thrown, so loading the team still continues.
            if (updated)
            {
                try
                {
                    CloudTeamsDataManager.UpdateCloudTeam(cloudTeam);
                }
                catch (Exception ex)
                {
                    Logger.LogError("Could not update JALROLIO team " + cloudTeam.ExternalName + ": " + Logger.FormatExceptionLogString(ex));
                }
            }
        }

        /// <summary>
        /// Disabled managers import no users. For the users that were imported, the entities are
        /// fetched in one query and put into ExternalUsersCache under their ReferenceID, so later
        /// sender lookups find them without a database call.
        /// </summary>
        private void SynchronizeTeamUsers(CloudTeamManager manager)
        {
            if (!manager.Enabled)
            {
                return;
            }

            List<CloudUserInfo> importedUsers = manager.SynchronizeTeamUsers(false);
            // A null or empty import result leaves the cache as it is.
            if (importedUsers == null || !importedUsers.Any())
            {
                return;
            }

            List<Evtaria.Models.Entity> userEntities = EntityDataManager.GetEntities(EntityTypes.CloudUser, importedUsers.Select(u => u.Id).ToList());

            foreach (var userEntity in userEntities)
            {
                ExternalUsersCache[userEntity.ReferenceID] = userEntity;
            }
        }

        /// <summary>
        /// The reservation key carries the team id, for example "DeleteTeam_42", so different teams
        /// can be deleted on different servers at the same time. If the reservation is held
        /// elsewhere, the method returns. If the deletion succeeds the reservation record is
        /// removed; if it fails the reservation is released, so a later refresh can try again.
        /// </summary>
        private void DeleteTeam(CloudTeamManager manager)
        {
            var reservationKey = $"{ActionReservationKeyDeleteTeam}_{manager.TeamId}";

            // The synchronizer is set up lazily by the host module the first time any reservation
            // is needed.
            if (!ActionSynchronizer.Initialized)
            {
                MainModule.InitActionSynchronizerV2(ActionSynchronizer);
            }
            
            var reservationResult = ActionSynchronizer.ReserveAction(ModuleServiceID, reservationKey);

            if (!reservationResult.Reserved)
            {
                return;
            }

            if (manager.DeleteAllResources())
            {
                ActionSynchronizer.DeleteAction(ModuleServiceID, reservationKey);
            }
            else
            {
                ActionSynchronizer.ReleaseAction(ModuleServiceID, reservationKey);
            }
        }
        #endregion

        #region Alert ticket processing
        /// <summary>
        /// Turns a user message addressed to a cloud team into a remote raise-alert request. It
        /// checks recipient type, team id, team existence and enabled state in that order, and
        /// rejects the message at the first check that fails. The meta items supply the alert ids,
        /// the priority and the category. A successful raise is stored as an open locator row and
        /// reported as "delivered"; a failure is mapped to a status text by HTTP status code.
        /// </summary>
        private void HandleUserMessage(CXMLMessage xmlMessage)
        {
            // A missing or unknown recipient type falls back to User, so such a message is
            // rejected here.
            var usertype_to = EnumHelper.ParseToEnum<RecipientTypes>(xmlMessage.GetNodeIntValue("mm_message/mm_header/@usertype_to"), RecipientTypes.User);
            if (usertype_to != RecipientTypes.CloudTeam)
            {
                MainModule.SendStatusMessage(xmlMessage, "rejected", -1, $"Destination type {usertype_to} is not supported. It must be {RecipientTypes.CloudTeam}.");
                return;
            }

            // A missing id reads as 0 or less and is rejected.
            int teamId = xmlMessage.GetNodeIntValue("mm_message/mm_header/@userid_to");
            if (teamId <= 0)
            {
                MainModule.SendStatusMessage(xmlMessage, "rejected", -1, "Destination id must not be null or empty.");
                return;
            }

            // May reload every team from the database if the id is not yet in memory.
            CloudTeamManager manager = GetTeamMangerById(teamId);
            if (manager == null)
            {
                MainModule.SendStatusMessage(xmlMessage, "rejected", -1, $"Cloud Team with id {teamId} not found.");
                return;
            }

            if (!manager.Enabled)
            {
                MainModule.SendStatusMessage(xmlMessage, "rejected", -1, $"Cloud Team {manager.Name}, id {teamId} is disabled.");
                return;
            }

            var eventParameters = GetEventParameters(xmlMessage);

            var metaItems = xmlMessage.GetMetaItems2();

            // A missing meta item becomes 0, so the check below rejects a message without a unique
            // ticket id or a destination id. The short id is only forwarded as a parameter and is
            // not checked.
            int alertUniqueId = metaItems.GetParamIntValue("EAUniqueTicketID") ?? 0;
            int alertId       = metaItems.GetParamIntValue("EATicketID") ?? 0;
            int alertDestId   = metaItems.GetParamIntValue("EAAlertDestinationID") ?? 0;

            // May be null when the message carries no external ticket id; it is passed on as it
            // is.
            string externalId = metaItems.GetParamValue("ExternalTicketID");
           
            // The ticket priority value is read as a cloud-team workflow action. Values outside
            // SingleAck and MultiAck add no alerting scenario parameter.
            var ticketPriority = EnumHelper.ParseToEnum<WorkflowActionsCloudTeam>(metaItems.GetParamIntValue("EATicketPriority"), WorkflowActionsCloudTeam.Default);

            if (alertUniqueId <= 0 || alertDestId <= 0)
            {
                MainModule.SendStatusMessage(xmlMessage, "rejected", -1, "Alert id and alert destination id must be exist in message.");
                return;
            }

            try
            {
                Logger.LogDebug(this, nameof(HandleUserMessage), manager.Name, $"Raising alert {alertUniqueId} for team {manager.Name}...");

                // Severity falls back to Major when the meta item is missing or unknown. Event
                // parameters of the Link type become Uri parameters; every other type is sent as
                // String.
                var raiseAlertRequest = new RaiseAlertRequestInfo()
                {
                    TeamId = manager.ExternalId,
                    ExternalId = externalId,
                    Category = metaItems.GetParamValue("EASignlCategory"),
                    Text = xmlMessage.GetNodeValue("mm_message/mm_body"),
                    Title = xmlMessage.GetNodeValue("mm_message/mm_header/@subject"),
                    Severity = EnumHelper.ParseToEnum<Net.Jalrolio.Models.V2.Alerts.AlertSeverities>(metaItems.GetParamIntValue("EAAlertSeverity"), Net.Jalrolio.Models.V2.Alerts.AlertSeverities.Major),
                    Parameters = eventParameters.Select(p => new Net.Jalrolio.Events.EventParameterInfo()
                    {
                        Name = p.Name,
                        Value = p.Value,
                        Type = p.Type == XmlEventParameterTypes.Link ? Net.Jalrolio.Events.EventParameterTypes.Uri : Net.Jalrolio.Events.EventParameterTypes.String
                    }).ToList()
                };

                // Transport approval related information
                raiseAlertRequest.Parameters.AddParameter("X-EA-AlertId", alertUniqueId.ToString());
                // Both local ids are added after the filtered event parameters, so they are sent
                // even when every event parameter was hidden.
                raiseAlertRequest.Parameters.AddParameter("X-EA-ShortId", alertId.ToString());

                // Map alerting scenarios
                if (ticketPriority == WorkflowActionsCloudTeam.SingleAck)
                {
                    // SingleAck maps to the remote scenario "single_ack".
                    raiseAlertRequest.Parameters.AddParameter("X-S4-AlertingScenario", "single_ack");
                }
                else if (ticketPriority == WorkflowActionsCloudTeam.MultiAck)
                {
                    // MultiAck maps to "multi_ack"; any other priority leaves the scenario to the
                    // remote default.
                    raiseAlertRequest.Parameters.AddParameter("X-S4-AlertingScenario", "multi_ack");
                }

                // Raise alert in JALROLIO
                var raiseAlertApiResult = manager.RaiseAlert(raiseAlertRequest, alertUniqueId);

                string sResultMessage = "";

                // A call that reports success but has no result body also counts as a failure, so
                // no locator row is written without an external id.
                if (!raiseAlertApiResult.IsSuccessful || raiseAlertApiResult.Result == null)
                {
                    switch (raiseAlertApiResult.HttpStatusCode)
                    {
                        // Authentication failures are reported as "failed" and mark the team's key
                        // invalid.
                        case 401:
                        case 403:
                            sResultMessage = $"Raising alert {alertUniqueId} for team {manager.Name} failed.";
                            Logger.LogError(this, nameof(HandleUserMessage), manager.Name, $"{sResultMessage} {raiseAlertApiResult.AsText()}");
                            MainModule.SendStatusMessage(xmlMessage, "failed", -1, sResultMessage);
                            manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.ApiKeyInvalid);
                            break;
                        // A team unknown to the API ends the message as "failed_final" and marks
                        // the team TeamNotFound.
                        case 404:
                            sResultMessage = $"Raising alert {alertUniqueId} for team {manager.Name} failed. Team not found.";
                            Logger.LogError(this, nameof(HandleUserMessage), manager.Name, $"{sResultMessage} {raiseAlertApiResult.AsText()}");
                            MainModule.SendStatusMessage(xmlMessage, "failed_final", -1, sResultMessage);
                            manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.TeamNotFound);
                            break;
                        // A filtered alert ends as "failed_final" with a warning only; the team
                        // status stays unchanged.
                        case 409:
                            // Filtered: the alert will not be raised
                            sResultMessage = $"Raising alert {alertUniqueId} for team {manager.Name} failed. Alert was filtered.";
                            Logger.LogWarn(this, nameof(HandleUserMessage), manager.Name, $"{sResultMessage} {raiseAlertApiResult.AsText()}");
                            MainModule.SendStatusMessage(xmlMessage, "failed_final", -1, sResultMessage);
                            break;
                        // Here the response text is put into the status message, and the team is
                        // marked NoConnection as in the default branch.
                        case 402:
                            // Paid account required: we do not want to give account related information to EA, but use an existing status code
                            sResultMessage = $"Raising alert {alertUniqueId} for team {manager.Name} failed. {raiseAlertApiResult.AsText()}";
                            Logger.LogError(this, nameof(HandleUserMessage), manager.Name, $"{sResultMessage ?? ""}");
                            MainModule.SendStatusMessage(xmlMessage, "failed", -1, sResultMessage);
                            manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.NoConnection);
                            break;
                        // Every other status code is reported as "failed" and marks the team
                        // NoConnection.
                        default:
                            sResultMessage = $"Raising alert {alertUniqueId} for team {manager.Name} failed. {raiseAlertApiResult.AsText()}";
                            Logger.LogError(this, nameof(HandleUserMessage), manager.Name, $"{sResultMessage ?? ""}");
                            MainModule.SendStatusMessage(xmlMessage, "failed", -1, sResultMessage);
                            manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.NoConnection);
                            break;
                    }

                    // On any failure the method returns before the locator row is written, so the
                    // alert is never polled.
                    return;
                }

                // Add to alert info to local locator
                CloudTeamAlertsDataManager.AddOrUpdateCloudTeamAlert(new CloudTeamAlertInfo
                {
                    AlertId = alertUniqueId,
                    AlertDestinationId = alertDestId,
                    ExternalId = raiseAlertApiResult.Result.Id,
                    TeamId = teamId,
                    Status = AlertStatus.Open,
                    ExternalStatus = (int)raiseAlertApiResult.Result.Status.StatusCode,
                    LastUpdate = raiseAlertApiResult.Result.LastModified
                });

                // The locator row above links the local alert and destination to the remote id
                // with status Open, and uses the remote LastModified as LastUpdate.
                // SendNewAlertResponses later forwards only entries with a newer timestamp than
                // that.
                sResultMessage = $"Alert {alertUniqueId} for team {manager.Name} raised. External ID={raiseAlertApiResult.Result.Id}";
                Logger.LogInfo(this, nameof(HandleUserMessage), manager.Name, sResultMessage);
                MainModule.SendStatusMessage(xmlMessage, "delivered", 0, sResultMessage);
            }
            catch (Exception e)
            {
                // Any exception, including one from the locator write, is reported as "failed"
                // with the exception message and marks the team NoConnection.
                string sResultMessage = $"Error raising alert {alertUniqueId} for team {manager.Name}";
                Logger.LogError(this, nameof(HandleUserMessage), manager.Name, sResultMessage + ": " + Logger.FormatExceptionLogString(e));
                MainModule.SendStatusMessage(xmlMessage, "failed", -1, sResultMessage + ": " + e.Message);
                manager.UpdateCloudTeamStatus(CloudTeamStatusCodes.NoConnection);
            }
        }

        /// <summary>
        /// Filters and orders the event parameters by the display settings of the policy. The input
        /// is returned unchanged when it is null or empty, when there is no positive policy id,
        /// when no display settings exist, or when the lookup throws. Otherwise it is an inner
        /// join: for example, with parameters A, B and C, and settings C at order 1, A at order 2
        /// and B hidden, the result is [C, A]. A parameter that has no setting is dropped.
        /// </summary>
        private List<XmlEventParameter> GetEventParameters(CXMLMessage xmlMessage)
        {
            var Parameters = xmlMessage.GetEventParameters2();

            if (Parameters == null || !Parameters.Any())
            {
                return Parameters;
            }

            // A missing policy or provider id reads as 0 or less; a missing policy id then skips
            // the filter.
            int policyID = xmlMessage.GetNodeIntValue("mm_message/mm_header/@policy_id");
            int providerID = xmlMessage.GetNodeIntValue("mm_message/mm_header/@event_provider_id");
            // The event type comes from the meta item named EventType and narrows the display
            // settings that are looked up.
            string eventType = xmlMessage.GetNodeValue("mm_message/mm_meta/item[@name=\"EventType\"]/value");

            if (policyID <= 0)
            {
                return Parameters;
            }

            try
            {
                var EventParameters = EventProviderDataManager.GetDisplayedEventParameters(policyID, providerID, eventType);

                if (!EventParameters.Any())
                {
                    return Parameters;
                }

                // The join matches a parameter Name to a ParameterName. The parameter object is
                // kept unchanged, and the setting is only used to hide or order it.
                var result = Parameters
                    .Join(EventParameters, left => left.Name, right => right.ParameterName, (p, d) => new { p, d })
                    .Where(a => a.d.DisplayOptions != EventParameterDisplayedOptions.HideParameter)
                    .OrderBy(a => a.d.OrderIndex)
                    .Select(a => a.p)
                    .ToList();

                return result;
            }
            catch (Exception e)
            {
                Logger.LogError(this, nameof(GetEventParameters), Name, $"Error filtering parameters for policy {policyID}, provider {providerID}, type {eventType}: " + Logger.FormatExceptionLogString(e));
                return Parameters;
            }
        }

        /// <summary>
        /// Only events named OnTicketStatus are accepted without a warning. Nothing further is done
        /// with them in this method.
        /// </summary>
        private void HandleEventMessage(CXMLMessage xmlMessage)
        {
            string evtName = xmlMessage.GetNodeValue("mm_message/mm_event/@name");
            if (evtName != "OnTicketStatus")
            {
                Logger.LogWarn(this, nameof(HandleEventMessage), Name, $"Handling of event type {xmlMessage.GetNodeValue("mm_message/mm_event/@type")}, name {xmlMessage.GetNodeValue("mm_message/mm_event/@name")} not supported.");
                return;
            }
        }
        #endregion

        #region JALROLIO alert handling
        /// <summary>
        /// Chooses the smallest positive interval among the four polling settings as the timer
        /// period, so every check can become due on time. With the defaults 10, 60, 30 and 15 this
        /// gives 10. With open polling at 0 it goes 0, then 60, then 30, then 15, and the timer
        /// runs every 15 seconds.
        /// </summary>
        private void StartSynchronizationTimer()
        {
            int timerInterval = SignlPollingIntervalOpenAlerts;
            // && binds tighter than ||, so the candidate replaces the current value when the
            // current value is off, or when the candidate is positive and smaller.
            if (timerInterval <= 0 || SignlPollingIntervalClosedAlerts > 0 && SignlPollingIntervalClosedAlerts < timerInterval)
            {
                timerInterval = SignlPollingIntervalClosedAlerts;
            }

            if (timerInterval <= 0 || RemoteActionSynchInterval > 0 && RemoteActionSynchInterval < timerInterval)
            {
                timerInterval = RemoteActionSynchInterval;
            }

            if (timerInterval <= 0 || RemoteJobSynchInterval > 0 && RemoteJobSynchInterval < timerInterval)
            {
                timerInterval = RemoteJobSynchInterval;
            }

            // If every interval is zero or less, no timer is created and no polling happens.
            if (timerInterval <= 0)
            {
                Logger.LogWarn("Synchronization timer disabled, because all intervals are lower or equal zero.");
                return;
            }

            TimeSpan timerSpan = TimeSpan.FromSeconds(timerInterval);

            if (_SynchronizationTimer == null)
            {
                // Due time and period are the same, so the first tick comes one full interval
                // after the start.
                _SynchronizationTimer = new CallbackTimer(SynchronizationTimerProc, this, timerSpan, timerSpan);
            }

            // Start is skipped when the timer is already running, so calling this twice does not
            // start it twice.
            if (!_SynchronizationTimer.IsStarted)
            {
                Logger.LogDebug("Starting synchronization timer...");
                _SynchronizationTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer but keeps the instance, so the next start reuses it.
        /// </summary>
        private void StopSynchronizationTimer()
        {
            if (_SynchronizationTimer != null)
            {
                Logger.LogDebug("Stopping synchronization timer...");
                _SynchronizationTimer.Stop();
                Logger.LogDebug("Synchronization timer stopped.");
            }
        }

        /// <summary>
        /// Ticks that arrive while the sub-service is not started do nothing. Alert status is
        /// checked before remote actions and jobs on each tick.
        /// </summary>
        private void SynchronizationTimerProc(object data)
        {
            if (!IsStarted)
            {
                return;
            }

            CheckTeamAlerts();

            SynchronizeRemoteActionsAndJobs();
        }

        /// <summary>
        /// Each check is due only after its own interval has passed since its last run. The timer
        /// may tick more often: with a 10-second timer and a 60-second closed interval, closed
        /// alerts are checked only on about every sixth tick. Uses a database reservation, so only
        /// one server polls per pass.
        /// </summary>
        private void CheckTeamAlerts()
        {
            bool checkActiveAlerts = SignlPollingIntervalOpenAlerts > 0 && LastActiveAlertsStatusCheck.AddSeconds(SignlPollingIntervalOpenAlerts) < DateTime.UtcNow;
            bool checkClosedAlerts = SignlPollingIntervalClosedAlerts > 0 && LastClosedAlertsStatusCheck.AddSeconds(SignlPollingIntervalClosedAlerts) < DateTime.UtcNow;

            if (!checkActiveAlerts && !checkClosedAlerts)
            {
                return;
            }

            try
            {
                if (!ActionSynchronizer.Initialized)
                {
                    MainModule.InitActionSynchronizerV2(ActionSynchronizer);
                }

                // If another server holds the reservation, the pass is skipped, and the timestamps
                // below are not advanced, so the next tick tries again.
                var reservationResult = ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeyCheckAlerts);

                if (!reservationResult.Reserved)
                {
                    return;
                }

                lock (_lockCloudTeams)
                {
                    foreach (var manager in CloudTeams)
                    {
                        // Locking each manager keeps its polling from overlapping other code that
                        // locks the same manager.
                        lock (manager)
                        {
                            // Check team alert status for all active teams
                            if (checkActiveAlerts)
                            {
                                manager.CheckActiveTeamAlerts();
                            }

                            // Check team alert status for all closed teams
                            if (checkClosedAlerts)
                            {
                                manager.CheckClosedTeamAlerts();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(this, nameof(CheckTeamAlerts), Name, "Error checking team alerts: " + Logger.FormatExceptionLogString(e));
            }

            // The timestamps are advanced even after an exception, so a failing pass waits a full
            // interval before it runs again.
            if (checkActiveAlerts)
            {
                LastActiveAlertsStatusCheck = DateTime.UtcNow;
            }

            if (checkClosedAlerts)
            {
                LastClosedAlertsStatusCheck = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Uses the same pattern as CheckTeamAlerts: separate due checks for actions and jobs, one
        /// shared reservation, a lock on each team, and timestamps advanced after any pass that got
        /// the reservation, even a failed one.
        /// </summary>
        private void SynchronizeRemoteActionsAndJobs()
        {
            bool checkRemoteActions = RemoteActionSynchInterval > 0 && LastSynchRemoteActions.AddSeconds(RemoteActionSynchInterval) < DateTime.UtcNow;
            bool checkRemoteJobs    = RemoteJobSynchInterval    > 0 && LastSynchRemoteJobs   .AddSeconds(RemoteJobSynchInterval   ) < DateTime.UtcNow;

            if (!checkRemoteActions && !checkRemoteJobs)
            {
                return;
            }

            try
            {
                if (!ActionSynchronizer.Initialized)
                {
                    MainModule.InitActionSynchronizerV2(ActionSynchronizer);
                }

                // One key covers both kinds of work, so actions and jobs are never synchronized by
                // two servers at the same pass.
                var reservationResult = ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeySynchRemoteActionsAndJobs);

                if (!reservationResult.Reserved)
                {
                    return;
                }

                lock (_lockCloudTeams)
                {
                    foreach (var manager in CloudTeams)
                    {
                        lock (manager)
                        {
                            if (checkRemoteActions)
                            {
                                // Called with false, unlike any other flag value, for the regular
                                // timer pass.
                                manager.SynchronizeRemoteActions(false);
                            }

                            if (checkRemoteJobs)
                            {
                                manager.SynchronizeRemoteJobs();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(this, nameof(SynchronizeRemoteActionsAndJobs), Name, "Error synchronizing Remote Actions & Jobs: " + Logger.FormatExceptionLogString(e));
            }

            if (checkRemoteActions)
            {
                LastSynchRemoteActions = DateTime.UtcNow;
            }

            if (checkRemoteJobs)
            {
                LastSynchRemoteJobs = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Builds responses for a remote alert in the history model from entries newer than the
        /// locator's LastUpdate. Acknowledgements, annotations and a status change are collected,
        /// sorted by time and given sender entities. Each one is then sent to the local system, and
        /// the list is returned.
        /// </summary>
        internal List<AlertResponse> SendNewAlertResponses(CloudTeamLocalInfo team, CloudTeamAlertInfoEx teamAlertEx, Net.Jalrolio.Models.Alerts.AlertInfo alertInfo)
        {
            CloudTeamAlertInfo teamAlert = teamAlertEx.CloudTeamAlert;
            var responses = new List<AlertResponse>();

            // Acknowledgements
            if (alertInfo?.History?.HistoryEntries?.Any() == true)
            {
                // Only entries strictly newer than LastUpdate are used, so entries already
                // forwarded on an earlier poll are not sent again.
                foreach (var historyEntry in alertInfo.History.HistoryEntries.Where(h => h.Timestamp > teamAlert.LastUpdate).OrderBy(h => h.Timestamp))
                {
                    // An acknowledgement becomes an Acknowledged status only when the remote alert
                    // is Acknowledged or the alert needs just one acknowledgement. For example,
                    // with two required and the alert still open, it becomes a localized system
                    // annotation instead.
                    if (historyEntry.Type == AlertHistoryInfoUserEntryType.AlertAcknowledged)
                    {
                        // Acknowledged Status is reset, if slaves are added to an ackall ticket and resolved later
                        // However, the acknowledgment annotation will be added at any time
                        if (alertInfo.Status == Net.Jalrolio.Models.Alerts.AlertStatusCodes.Acknowledged || teamAlertEx.RequiredAcknowledgements == 1)
                        {
                            responses.Add(new AlertResponse(teamAlert.AlertId, historyEntry.Timestamp, TicketMessageStatus.Acknowledged, null, historyEntry.UserId));
                        }
                        else
                        {
                            // Create acknowledgement annotation
                            CultureInfo culture = GetCulture(teamAlert);
                            // The text is taken from the CLOUD_ALERT_ACKNOWLEDGED resource in the
                            // culture that GetCulture picks for this alert.
                            string message = StringTable.ResourceManager.GetString("CLOUD_ALERT_ACKNOWLEDGED", culture);
                            responses.Add(new AlertAnnotation(teamAlert.AlertId, historyEntry.Timestamp, message, historyEntry.UserId, true));
                        }
                    }
                    else if (historyEntry.Type == AlertHistoryInfoUserEntryType.Annotation)
                    {
                        // A history annotation entry gives an Annotated status response without
                        // text; the text itself comes from the annotation list below.
                        responses.Add(new AlertResponse(teamAlert.AlertId, historyEntry.Timestamp, TicketMessageStatus.Annotated, null, historyEntry.UserId));
                    }
                }
            }

            // Convert annotation and detect new ones
            if (alertInfo?.Annotations?.Any() == true)
            {
                // Annotations with empty text are dropped; the others are forwarded as user
                // annotations, not system ones.
                foreach (var annotationEntry in alertInfo.Annotations.Where(a => a.Timestamp > teamAlert.LastUpdate))
                {
                    if (!string.IsNullOrEmpty(annotationEntry.Text))
                    {
                        // Create acknowledgement annotation
                        responses.Add(new AlertAnnotation(teamAlert.AlertId, annotationEntry.Timestamp, annotationEntry.Text, annotationEntry.UserId, false));
                    }
                }
            }

            // Sort responses by timestamp
            responses.Sort((r, r2) => r.Timestamp.CompareTo(r2.Timestamp));

            // Detect status change
            switch (alertInfo.Status)
            {
                // A Closed response is added when the local alert can still be replied to, or when
                // the remote close time is newer than LastUpdate, and only if none is in the list
                // yet. Without a close time, the current UTC time is used.
                case Net.Jalrolio.Models.Alerts.AlertStatusCodes.Closed:
                    {
                        var closedTimestamp = alertInfo?.History?.Closed;
                        if (teamAlert.Status.IsReplyable() || (closedTimestamp != null && closedTimestamp > teamAlert.LastUpdate))
                        {
                            if (!responses.Any(r => r.NotificationStatus == TicketMessageStatus.Closed))
                            {
                                string closedBy = alertInfo.History?.ClosedBy;
                                responses.Add(new AlertResponse(teamAlert.AlertId, closedTimestamp ?? DateTime.UtcNow, TicketMessageStatus.Closed, null, closedBy));
                            }
                        }
                    }
                    break;
                // These workflow states give an Answered response, with the state name as its
                // description, only while the local alert can still be replied to.
                case Net.Jalrolio.Models.Alerts.AlertStatusCodes.Assigned:
                case Net.Jalrolio.Models.Alerts.AlertStatusCodes.Escalated:
                case Net.Jalrolio.Models.Alerts.AlertStatusCodes.Suppressed:
                    // Only if teamAlert (and the related EA ticket) is still open and replyable
                    if (teamAlert.Status.IsReplyable())
                    {
                        // Workflow state changed, i.e. escalated
                        responses.Add(new AlertResponse(teamAlert.AlertId, alertInfo.LastModified, TicketMessageStatus.Answered, alertInfo.Status.ToString(), null));
                    }
                    break;
            }

            // With nothing new, no user lookup and no message happen.
            if (!responses.Any())
            {
                return responses;
            }

            // Get users of alert responses
            ResolveExternalUsers(team, responses);

            // Send alert responses to EA
            foreach (var response in responses)
            {
                SendAlertResponse(team, teamAlert, response);
            }

            return responses;
        }

        /// <summary>
        /// This overload does the same for the timeline model. Acknowledgements and closes come
        /// from the user timeline entries, and annotations from the annotation entries. An extra
        /// Acknowledged case covers alerts whose acknowledgement has no matching timeline entry.
        /// </summary>
        internal List<AlertResponse> SendNewAlertResponses(CloudTeamLocalInfo team, CloudTeamAlertInfoEx teamAlertEx, AlertDetails alertInfo)
        {
            CloudTeamAlertInfo teamAlert = teamAlertEx.CloudTeamAlert;
            var responses = new List<AlertResponse>();

            // Handle timeline entries
            if (alertInfo?.TimelineEntries?.Any() == true)
            {
                foreach (var timelineEntry in alertInfo.TimelineEntries.Where(h => h.Timestamp > teamAlert.LastUpdate).OrderBy(h => h.Timestamp))
                {
                    // Only user timeline entries can produce acknowledgements or closes; other
                    // entry types are ignored here.
                    if (timelineEntry is TimelineEntryUser user)
                    {
                        if (user.Type == TimelineEntryTypes.AlertAcknowledged)
                        {
                            // Acknowledged Status is reset, if slaves are added to an ackall ticket and resolved later
                            // However, the acknowledgment annotation will be added at any time
                            if (alertInfo.Status.StatusCode == Net.Jalrolio.Models.V2.Alerts.AlertStatusCodes.Acknowledged || teamAlertEx.RequiredAcknowledgements == 1)
                            {
                                responses.Add(new AlertResponse(teamAlert.AlertId, timelineEntry.Timestamp, TicketMessageStatus.Acknowledged, null, user.UserId));
                            }
                            else
                            {
                                // Create acknowledgement annotation
                                CultureInfo culture = GetCulture(teamAlert);
                                string message = StringTable.ResourceManager.GetString("CLOUD_ALERT_ACKNOWLEDGED", culture);
                                responses.Add(new AlertAnnotation(teamAlert.AlertId, timelineEntry.Timestamp, message, user.UserId, true));
                            }
                        }
                        else if (user.Type == TimelineEntryTypes.AlertClosed)
                        {
                            // A close entry gives a Closed response at once, so the status switch
                            // below does not add a second one.
                            responses.Add(new AlertResponse(teamAlert.AlertId, timelineEntry.Timestamp, TicketMessageStatus.Closed, null, user.UserId));
                        }
                    }
                }
            }

            // Convert timeline entry annotation and detect new ones
            if (alertInfo?.TimelineEntries?.Any() == true)
            {
                // Annotation entries are read in a second pass over the same timeline, newer than
                // LastUpdate, and only when they have text.
                foreach (var annotationEntry in alertInfo.TimelineEntries.OfType<TimelineEntryAnnotation>().Where(e => e.Timestamp > teamAlert.LastUpdate))
                {
                    if (!string.IsNullOrEmpty(annotationEntry.Text))
                    {
                        // Forward annotation (excluding the calculated one)
                        responses.Add(new AlertAnnotation(teamAlert.AlertId, annotationEntry.Timestamp, annotationEntry.Text, annotationEntry.UserId, false));
                    }
                }
            }

            // Sort responses by timestamp
            responses.Sort((r, r2) => r.Timestamp.CompareTo(r2.Timestamp));

            // Detect no status change for the case there were not timeline entries
            switch (alertInfo.Status.StatusCode)
            {
                // Same rule as the history overload: a Closed response is added if the alert is
                // replyable or was closed after LastUpdate and no Closed response is already in
                // the list; otherwise the close time or the current time is used.
                case Net.Jalrolio.Models.V2.Alerts.AlertStatusCodes.Closed:
                    {
                        var closedTimestamp = alertInfo?.History?.ClosedAt;
                        if (teamAlert.Status.IsReplyable() || (closedTimestamp != null && closedTimestamp > teamAlert.LastUpdate))
                        {
                            if (responses.All(r => r.NotificationStatus != TicketMessageStatus.Closed))
                            {
                                string closedBy = alertInfo.History?.ClosedBy;
                                responses.Add(new AlertResponse(teamAlert.AlertId, closedTimestamp ?? DateTime.UtcNow, TicketMessageStatus.Closed, null, closedBy));
                            }
                        }
                    }
                    break;
                // Adds an acknowledgement when the local alert is still Open or the remote
                // acknowledgement is newer than LastUpdate, and none is in the list yet.
                case Net.Jalrolio.Models.V2.Alerts.AlertStatusCodes.Acknowledged:
                    {
                        var acknowledgedTimestamp = alertInfo?.History?.AcknowledgedAt;
                        if (teamAlert.Status == AlertStatus.Open || (acknowledgedTimestamp != null && acknowledgedTimestamp > teamAlert.LastUpdate))
                        {
                            if (responses.All(r => r.NotificationStatus != TicketMessageStatus.Acknowledged))
                            {
                                // The first entry of the acknowledgements list becomes the sender;
                                // without one, the sender id is null and no sender entity is
                                // resolved.
                                var firstAcknowledgerId = alertInfo.History?.Acknowledgements?.FirstOrDefault();
                                responses.Add(new AlertResponse(teamAlert.AlertId, acknowledgedTimestamp ?? DateTime.UtcNow, TicketMessageStatus.Acknowledged, null, firstAcknowledgerId));
                            }
                        }
                    }
                    break;
                // Workflow states answer only replyable alerts, as in the history overload.
                case Net.Jalrolio.Models.V2.Alerts.AlertStatusCodes.Assigned:
                case Net.Jalrolio.Models.V2.Alerts.AlertStatusCodes.Escalated:
                case Net.Jalrolio.Models.V2.Alerts.AlertStatusCodes.Suppressed:
                    // Only if teamAlert (and the related EA ticket) is still open and replyable
                    if (teamAlert.Status.IsReplyable())
                    {
                        // The description is the string form of the Status object.
                        responses.Add(new AlertResponse(teamAlert.AlertId, alertInfo.LastModified, TicketMessageStatus.Answered, alertInfo.Status.ToString(), null));
                    }
                    break;
            }

            if (!responses.Any())
            {
                return responses;
            }

            // Get users of alert responses
            ResolveExternalUsers(team, responses);

            // Send alert responses to EA
            foreach (var response in responses)
            {
                SendAlertResponse(team, teamAlert, response);
            }

            return responses;
        }

        /// <summary>
        /// Annotations go to SendAlertAnnotation with their system flag; every other response is
        /// sent as a ticket status response.
        /// </summary>
        private void SendAlertResponse(CloudTeamLocalInfo team, CloudTeamAlertInfo teamAlert, AlertResponse response)
        {
            var annotationResponse = response as AlertAnnotation;
            if (annotationResponse != null)
            {
                SendAlertAnnotation(team, teamAlert, response.Timestamp, response.Description, response.SenderEntity, annotationResponse.IsSystemAnnotation);
                return;
            }

            SendAlertResponse(team, teamAlert, response.Timestamp, response.NotificationStatus, response.Description, response.SenderEntity);
        }

        /// <summary>
        /// The sender address is made from the host module's queue name and this sub-service's
        /// Name.
        /// </summary>
        private string ServiceFrom => CXMLMessage.CreateModuleAddress(MainModule.MSMQName, this.Name);

        /// <summary>
        /// Stores the annotation in the database first and then sends a SendAnnotationMessage
        /// command to the Internal Profile Manager. The system flag selects Options.IsSystem, so
        /// the receiver can tell generated acknowledgement notes from user text.
        /// </summary>
        private void SendAlertAnnotation(CloudTeamLocalInfo team, CloudTeamAlertInfo teamAlert, DateTime timestamp, string description, Evtaria.Models.Entity sender, bool systemAnnotation)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateCommandMessage(
                0,
                ServiceFrom,
                CXMLMessage.CreateModuleAddress("Internal Profile Manager"),
                "");

            // Nothing is stored or sent without a sender entity that has a positive UniqueID, or
            // without non-blank text.
            if (sender == null || sender.UniqueID <= 0 || string.IsNullOrWhiteSpace(description))
                return;

            Logger.LogInfo(this, nameof(SendAlertResponse), team.Name, $"Sending annotation to EA for alert {teamAlert.AlertId}, team {team.Name}, sender {sender.Name}...");

            // Insert new annotation into annotation table and into annotation history
            AlertDataManager.CreateAnnotation(new Evtaria.Models.Alerts.AlertAnnotationInfo
            {
                AlertId = teamAlert.AlertId,
                CreationDate = timestamp,
                Message = description,
                UserEntity = sender
            });

            xmlMessage.PutNode("mm_message/mm_command/@name", "SendAnnotationMessage");
            // The options enum is sent as its integer value in the Options parameter.
            SendAnnotationMessage.Options senderOptions = systemAnnotation ? SendAnnotationMessage.Options.IsSystem : SendAnnotationMessage.Options.None;

            xmlMessage.PutCommandParameter("AlertID", teamAlert.AlertId.ToString());
            xmlMessage.PutCommandParameter("Text", description);
            xmlMessage.PutCommandParameter("UserEntityId", sender.UniqueID.ToString());
            xmlMessage.PutCommandParameter("Options", ((int)senderOptions).ToString());

            // The header sys_options carries 128, the same value that SendAlertResponse sets.
            xmlMessage.PutNode("mm_message/mm_header/@sys_options", 128);

            MainModule.SendMessage(xmlMessage);

            Logger.LogInfo(this, nameof(SendAlertResponse), team.Name, $"Alert annotation sent to EA for alert {teamAlert.AlertId}, team {team.Name}.");
        }

        /// <summary>
        /// Sends a TicketMessageResponse command for one alert to the Internal Profile Manager.
        /// Responses with Unknown status are dropped. The sender may be null; sender parameters are
        /// added only for an entity with a positive UniqueID.
        /// </summary>
        internal void SendAlertResponse(CloudTeamLocalInfo team, CloudTeamAlertInfo teamAlert, DateTime timestamp, TicketMessageStatus notificationStatus, string description, Evtaria.Models.Entity sender)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateCommandMessage(0,
                ServiceFrom,
                CXMLMessage.CreateModuleAddress("Internal Profile Manager"),
                "");

            if (notificationStatus == TicketMessageStatus.Unknown)
            {
                return;
            }

            Logger.LogInfo(this, nameof(SendAlertResponse), team.Name, $"Sending status response to EA for alert {teamAlert.AlertId}, team {team.Name}, new status {notificationStatus}, sender {sender?.Name}...");

            xmlMessage.PutNode("mm_message/mm_command/@name", "TicketMessageResponse");

            xmlMessage.PutCommandParameter("TicketIDs", teamAlert.AlertId.ToString());
            // The status name is sent in lower case, for example Acknowledged as "acknowledged".
            xmlMessage.PutCommandParameter("TicketMessageStatus", notificationStatus.ToString().ToLower());
            xmlMessage.PutCommandParameter("ResolutionText", description);
            // The media type is always sent as Email, and Options as "128".
            xmlMessage.PutCommandParameter("MediaType", MediaTypes.Email.ToString());
            xmlMessage.PutCommandParameter("Options", "128");
            xmlMessage.PutCommandParameter("TeamId", team.Id.ToString());

            if (sender != null && sender.UniqueID > 0)
            {
                xmlMessage.PutCommandParameter("ResponseSender", sender.Name.ToString());
                xmlMessage.PutCommandParameter("ResponseEntityId", sender.UniqueID.ToString());
            }

            xmlMessage.PutNode("mm_message/mm_header/@sys_options", 128);

            MainModule.SendMessage(xmlMessage);

            Logger.LogInfo(this, nameof(SendAlertResponse), team.Name, $"Alert response sent to EA for alert {teamAlert.AlertId}, team {team.Name}.");
        }

        /// <summary>
        /// Looks in the one-minute cache first, then queries the entity by external reference. Only
        /// found entities are cached, so an unknown id queries the database each time. Exceptions
        /// are logged, and the method returns null.
        /// </summary>
        internal Evtaria.Models.Entity ResolveExternalUser(CloudTeamLocalInfo team, string externalUserId)
        {
            try
            {
                Evtaria.Models.Entity userEntity;

                if (ExternalUsersCache.TryGetValue(externalUserId, out userEntity))
                {
                    return userEntity;
                }

                userEntity = EntityDataManager.GetEntityByReference(EntityTypes.CloudUser, externalUserId);

                if (userEntity != null)
                {
                    ExternalUsersCache[externalUserId] = userEntity;
                }

                return userEntity;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(ResolveExternalUser), team.Name, $"Resolving external user {externalUserId} for external team {team.ExternalName}, Id={team.ExternalId} failed: " + Logger.FormatExceptionLogString(ex));
                return null;
            }
        }

        /// <summary>
        /// Resolves all senders in one batch. It collects the distinct non-empty sender ids, takes
        /// the cached matches plus SystemUserEntity, and fetches the rest in one query that also
        /// fills the cache. Each response then gets its entity, or UnknownUserEntity with a
        /// warning. Any exception is logged, and responses keep whatever was set before it.
        /// </summary>
        private void ResolveExternalUsers(CloudTeamLocalInfo team, List<AlertResponse> alertResponses)
        {
            try
            {
                var userIds = alertResponses.Where(r => !string.IsNullOrEmpty(r.SenderId)).Select(r => r.SenderId).Distinct();
                var users = ExternalUsersCache.Where(kv => userIds.Contains(kv.Key)).Select(kv => kv.Value).ToList();

                // Always get the System Resource from cache
                users.Add(SystemUserEntity);

                // Ids already matched from the cache, and the system user id, are left out of the
                // database query.
                var unresolvedUserIds = userIds.Except(users.Select(e => e.ReferenceID)).ToList();
                if (unresolvedUserIds.Any())
                {
                    var newUserEntities = EntityDataManager.GetEntitiesByReference(EntityTypes.CloudUser, unresolvedUserIds);
                    foreach (var userEntity in newUserEntities)
                    {
                        ExternalUsersCache[userEntity.ReferenceID] = userEntity;
                        users.Add(userEntity);
                    }
                }

                foreach (var resp in alertResponses)
                {
                    if (!string.IsNullOrEmpty(resp.SenderId))
                    {
                        // The match is on ReferenceID, the external user id under which the
                        // entities are stored.
                        resp.SenderEntity = users.FirstOrDefault(u => u.ReferenceID == resp.SenderId);

                        if (resp.SenderEntity == null)
                        {
                            // The Unknown user is set so the response still has a sender;
                            // SendAlertAnnotation and SendAlertResponse only check that entity's
                            // UniqueID.
                            resp.SenderEntity = UnknownUserEntity; // Fallback "Unknown Resource"
                            Logger.LogWarn(this, nameof(ResolveExternalUsers), team.Name, "Resolving external user with Id " + resp.SenderId + $", external team {team.ExternalName}, Id={team.ExternalId} failed. User not synchronized.");
                        }
                        else
                        {
                            Logger.LogDebug(this, nameof(ResolveExternalUsers), team.Name, $"External user with Id " + resp.SenderId + $", external team {team.ExternalName}, Id={team.ExternalId} resolved to " + resp.SenderEntity.Name + ".");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, nameof(ResolveExternalUsers), team.Name, $"Resolving external users for external team {team.ExternalName}, Id={team.ExternalId} failed: " + Logger.FormatExceptionLogString(ex));
            }
        }

        #region Culture support
        /// <summary>
        /// Picks the language from the alert destination and, if that is blank, from the module's
        /// alert language. English is passed to LanguageManager.GetCulture as the fallback culture.
        /// </summary>
        internal CultureInfo GetCulture(CloudTeamAlertInfo teamAlert)
        {
            string sLanguage = teamAlert.AlertDestinationDetails?.AlertingLanguage;
            if (string.IsNullOrWhiteSpace(sLanguage))
            {
                sLanguage = MainModule.ModuleSettings?.LanguageAlerts;
            }

            return LanguageManager.GetCulture(sLanguage, LanguageManager.CultureInfoEN);
        }
        #endregion
        #endregion
    }
}
