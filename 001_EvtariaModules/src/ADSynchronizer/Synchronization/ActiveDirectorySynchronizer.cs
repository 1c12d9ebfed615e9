/*
 * Runs one synchronization pass that copies Active Directory group members into the database as
 * user profiles and subscription user profiles, guarded by a reservation shared between servers
 * that a timer keeps renewing while the pass runs. Synchronize claims the reservation, checks
 * licence and database state, reads the stored teams and profiles, queries each team and its
 * members from the directory, and merges the members by directory Guid. It then deletes teams and
 * profiles that no longer qualify and inserts or updates the rest. Directory query errors gathered
 * on the way switch off the deletion steps and role updates, so an incomplete directory answer
 * does not remove stored data. The static helpers at the end validate lengths, reformat addresses
 * and compare stored and directory values field by field.
 */
using Evtaria.ActiveDirectory;
using Evtaria.ActiveDirectory.Exceptions;
using Evtaria.ActiveDirectory.Models;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Profiles;
using Evtaria.Models.Teams;
using Evtaria.Modules.ADSynchronizer.Data;
using Evtaria.Modules.ADSynchronizer.Models;
using Evtaria.Telephony;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObjectTypes = Evtaria.DataAccess.EA.ActiveDirectory.ObjectTypes;
using UserInfoWrapper = Evtaria.Modules.ADSynchronizer.Models.UserInfoWrapper;

namespace Evtaria.Modules.ADSynchronizer.Synchronization
{
    /// <summary>
    /// Keeps state across calls on the same instance: the running flag, the lazily created renewal
    /// timer and the ActionSynchronizer. Repeated Synchronize calls on one instance therefore share
    /// the timer and see each other's running flag.
    /// </summary>
    internal class ActiveDirectorySynchronizer
    {
        /// <summary>
        /// The ActionSynchronizer gets ReserveUntilOffset, which is 40 seconds because instance
        /// field initializers run before the constructor body, and a five-minute
        /// ReservationTimeout. The connection string copied here is read again at the start of
        /// every Synchronize call, so this copy only matters until the first run.
        /// </summary>
        public ActiveDirectorySynchronizer(ADSynchronizerMain mainModule)
        {
            Main = mainModule;
            ActionSynchronizer = new ActionSynchronizer
            {
                ReserveUntilOffset = ReserveUntilOffset,
                ReservationTimeout = new TimeSpan(0, 5, 0),
                UseChache = false,
                DBConnectionString = mainModule.ModuleSettings.DBConnectionString
            };
        }

        /// <summary>
        /// These pass-through properties read Main on every access, so licence state, settings and
        /// the logger are taken from the module at the moment they are used rather than captured
        /// when this object was built.
        /// </summary>
        private bool IsDatabaseInitialized
        {
            get { return Main.IsDatabaseInitialized; }
        }

        private bool IsLicensed
        {
            get { return Main.IsLicensed; }
        }

        /// <summary>
        /// Set only after the reservation has been won and reset in a finally block of Synchronize.
        /// Besides blocking a second run on this instance, it is read by the timer callback to
        /// decide whether renewing the reservation is still needed.
        /// </summary>
        private bool IsSynchronizing { get; set; }

        private Evtaria.Common.Licensing.LicenseInfo LicenseInfo
        {
            get { return Main.LicenseInfo; }
        }

        private Evtaria.Common.Logging.CTraceLogger Logger
        {
            get { return Main.Logger; }
        }

        private ADSynchronizerMain Main { get; set; }

        private Evtaria.Models.ActiveDirectory.ActiveDirectorySettings Settings
        {
            get { return Main.Settings; }
        }

        /// <summary>
        /// Created on the first successful reservation and reused for later runs; its callback is
        /// ExtendSynchronizationReservation, which stops the timer itself once IsSynchronizing is
        /// false.
        /// </summary>
        private Evtaria.Common.Timer.CallbackTimer TimerReservationExtension { get; set; }

        private ActionSynchronizer ActionSynchronizer { get; set; }

        /// <summary>
        /// Stops the renewal timer first so that no further renewal is scheduled, then calls
        /// ReserveAction with a zero offset, which is how this class gives up its slot at the end
        /// of a pass. Any exception is only logged, so the finally block in Synchronize that calls
        /// this always reaches its closing log line.
        /// </summary>
        private void ClearSynchronizationReservation()
        {
            try
            {
                Logger.LogDebug("Clearing synchronization reservation...");
                StopReservationExtensionTimer();
                ActionSynchronizer.ReserveAction("ADSynchronizer", ReservationService, ReservationAction, null, TimeSpan.Zero);
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("An error occurred while clearing synchronization reservation. Exception: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Timer callback; it receives a state argument but does not read it. When the pass has
        /// already ended it stops the timer and returns, otherwise it renews the slot for another
        /// ReserveUntilOffset. A failed or lost renewal is only logged and does not interrupt the
        /// running pass.
        /// </summary>
        private void ExtendSynchronizationReservation(object target = null)
        {
            try
            {
                Logger.LogDebug("Extending synchronization reservation...");
                if (!IsSynchronizing)
                {
                    Logger.LogDebug("Synchronization is not running anymore.");
                    StopReservationExtensionTimer();
                    return;
                }
                // Uses the same module, service and action identifiers as
                // GetSynchronizationReservation, so it renews the very slot this server claimed
                // rather than creating a second one.
                var result = ActionSynchronizer.ReserveAction("ADSynchronizer", ReservationService, ReservationAction, null, ReserveUntilOffset);
                if (!result.Reserved)
                {
                    Logger.LogWarn("Synchronization problem: A synchronization process is already reserved by another server.");
                }
                // OtherReservationDiscarded reports that an existing reservation by another
                // instance was dropped and this call took the slot over; it is logged as a warning
                // because two servers could then both be synchronizing.
                if (result.OtherReservationDiscarded)
                {
                    Logger.LogWarn("Synchronization problem: Other Server Instance invalid or reservation timeout. Taking over the processing slot, but only this server should have the active reservation.");
                }
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("An error occurred while extending synchronization reservation. Exception: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Returns true only when the slot was obtained; a slot held by another server and any
        /// exception both return false, so Synchronize skips the pass instead of running without
        /// the reservation. On success the renewal timer is started before returning.
        /// </summary>
        private bool GetSynchronizationReservation()
        {
            try
            {
                var result = ActionSynchronizer.ReserveAction("ADSynchronizer", ReservationService, ReservationAction, null, ReserveUntilOffset);
                if (!result.Reserved)
                {
                    Logger.LogInfo("A synchronization process is already reserved.");
                    return false;
                }
                else
                {
                    // A discarded foreign reservation still counts as success here; the slot now
                    // belongs to this server and the pass continues.
                    if (result.OtherReservationDiscarded)
                    {
                        Logger.LogDebug("Other Server Instance invalid or reservation timeout.");
                    }
                }

                // Renewal must begin as soon as the slot is held, because the reservation only
                // reaches ReserveUntilOffset into the future and a long pass would otherwise
                // outlive it.
                StartReservationExtensionTimer();

                return true;
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("An error occurred while checking for synchronization reservations. Exception: {0}", Logger.FormatExceptionLogString(e));
                return false;
            }
        }

        /// <summary>
        /// The timer is built with ReservationExtensionInterval as both its first delay and its
        /// period, so the first renewal comes one interval after the reservation. Read as
        /// milliseconds, 24000 renews the 40-second reservation every 24 seconds, leaving 16
        /// seconds of margin per cycle.
        /// </summary>
        private void StartReservationExtensionTimer()
        {
            if (TimerReservationExtension == null)
            {
                TimerReservationExtension = new Evtaria.Common.Timer.CallbackTimer(ExtendSynchronizationReservation, this, ReservationExtensionInterval, ReservationExtensionInterval);
            }

            // Both branches call Start; only the log line tells whether the timer was already
            // running from an earlier call.
            if (!TimerReservationExtension.IsStarted)
            {
                Logger.LogDebug("Starting reservation extension timer...");
                TimerReservationExtension.Start();
            }
            else
            {
                Logger.LogDebug("Re-starting reservation extension timer...");
                TimerReservationExtension.Start();
            }
        }

        /// <summary>
        /// Does nothing when the timer was never created or is already stopped, so both the
        /// callback and ClearSynchronizationReservation can call it without checking first.
        /// </summary>
        private void StopReservationExtensionTimer()
        {
            if (TimerReservationExtension != null && TimerReservationExtension.IsStarted)
            {
                Logger.LogDebug("Stopping reservation extension timer...");
                TimerReservationExtension.Stop();
                Logger.LogDebug("Reservation extension timer stopped.");
            }
        }

        /// <summary>
        /// This method synchronizes all synced teams and users.
        /// </summary>
        /// <returns>An object summarizing the synchronization result.</returns>
        public SynchronizationResult Synchronize()
        {
            // The same result object is returned on every path, including the early skips; Success
            // stays false unless the whole pass below runs to its end.
            var synchronizationResult = new SynchronizationResult();

            // Records whether this call obtained the slot, so the outermost finally only clears a
            // reservation this call actually holds and leaves another server's reservation alone.
            bool hasSynchronizationReservation = false;

            try
            {
                Logger.LogDebug("SYNCHRONIZE START");

                // A plain flag check on this instance: a second call during a running pass returns
                // the empty result at once. Runs on other servers are kept apart by the
                // reservation instead.
                if (IsSynchronizing)
                {
                    Logger.LogInfo("Skipping synchronization, because a synchronization process is already running.");
                    return synchronizationResult;
                }

                try
                {
                    Logger.LogDebug("Checking for synchronization reservations...");
                    // Refreshes the connection string on every run so that database settings
                    // received by the module after construction reach the ActionSynchronizer
                    // before it reserves anything.
                    ActionSynchronizer.DBConnectionString = Main.ModuleSettings.DBConnectionString;
                    hasSynchronizationReservation = GetSynchronizationReservation();
                    if (!hasSynchronizationReservation)
                    {
                        Logger.LogInfo("Skipping synchronization, because a synchronization is already reserved/running.");
                        return synchronizationResult;
                    }

                    // From here on the finally block below resets the flag on every exit,
                    // including the licence and database early returns that follow.
                    IsSynchronizing = true;

                    Logger.LogDebug("Checking license...");
                    // The licence is checked only after the slot is taken, so an unlicensed module
                    // still claims and then releases the reservation on each attempt; the outer
                    // finally handles the release.
                    if (!IsLicensed)
                    {
                        Logger.LogError("Active Directory synchronizer is not licensed.");
                        Main.SendInfoMessage(@"warning", StringTable.ERROR_SYNCH_NOT_LICENSED, 4011);
                        Main.WriteEventLogEntry(StringTable.ERROR_SYNCH_NOT_LICENSED, EventLogEntryType.Warning);
                        return synchronizationResult;
                    }

                    Logger.LogDebug("Checking database connection status...");
                    // Without initialized database settings every DataManager call below would
                    // lack a connection, so the pass stops here with a warning message instead of
                    // failing later.
                    if (!IsDatabaseInitialized)
                    {
                        Logger.LogError("Database connection settings not yet received. Connection is not initialized.");
                        Main.SendInfoMessage(@"warning", StringTable.WARNING_DB_SETTINGS_NOT_INITIALIZED, 16000);
                        return synchronizationResult;
                    }
                    Logger.LogDebug("Database connection is in an initialized state.");

                    Logger.LogDebug("Checking current server instance...");
                    // The server instance is only written to the debug log; nothing below depends
                    // on it.
                    var serverInstance = DataManager.GetCurrentServerInstance();
                    if (serverInstance != null)
                        Logger.LogDebugFormat("Host: {0} | Status: {1} | Last Alive: {2}", serverInstance.HostName, serverInstance.Status, serverInstance.LastAliveTimestamp);
                    else
                        Logger.LogDebug("No server information found.");

                    Logger.LogDebug("Initializing Active Directory Manager...");
                    // One manager per run, configured with the address mappings and the stored
                    // credentials; every directory query in the pass goes through it.
                    var activeDirectoryManager = new ActiveDirectoryManager { AddressMapping = Settings.Mappings, Logger = Logger };
                    activeDirectoryManager.SetCredentials(Settings.Credentials);

                    try
                    {
                        // allProfiles and allSubscriptionProfiles hold the profiles synchronized
                        // in earlier runs; only their counts are used later, as the Initial
                        // figures and as part of the licence baseline.
                        var allProfiles = new List<UserInfo>();
                        var allSubscriptionProfiles = new List<UserInfo>();
                        var detailBuilder = new StringBuilder();
                        // hasQueryErrors covers failed normal team queries and blocks user
                        // deletion, role updates and membership removals;
                        // hasSubscriptionQueryErrors blocks deletion of subscription users;
                        // hasPhoneNumberFormatErrors only triggers one summary message at the end.
                        bool hasQueryErrors = false;
                        bool hasSubscriptionQueryErrors = false;
                        bool hasPhoneNumberFormatErrors = false;

                        #region Getting existing data from database
                        Logger.LogDebug("GETTING EXISTING ACCOUNTS...");

                        Logger.LogDebug("Getting teams and users, marked as previously synchronized or to be synchronized, from the database.");
                        // Each returned item carries the team data plus Exists, Error and
                        // ErrorDescription, which the query loop below sets and the team deletion
                        // step reads.
                        var syncedTeams = DataManager.GetSyncedTeams();
                        Logger.LogDebugFormat("{0} team(s) marked for synchronization found.", syncedTeams.Count());

                        var syncedSubscriptionTeams = DataManager.GetSyncedSubscriptionTeams();
                        Logger.LogDebugFormat("{0} subscription team(s) marked for synchronization found.", syncedSubscriptionTeams.Count());

                        allProfiles.AddRange(DataManager.GetSyncedUsers());
                        synchronizationResult.Users.Initial = allProfiles.Count;
                        Logger.LogDebugFormat("{0} previously synchronized user account(s) found.", allProfiles.Count());

                        allSubscriptionProfiles.AddRange(DataManager.GetSyncedSubscriptionUsers());
                        Logger.LogDebugFormat("{0} previously synchronized subscription user account(s) found.", allSubscriptionProfiles.Count());
                        synchronizationResult.SubscriptionUsers.Initial = allSubscriptionProfiles.Count;

                        // Custom accounts are not managed by this pass but still count toward the
                        // licence limit through licCurrent and licSubscriptionCurrent.
                        var customUserCount = DataManager.GetCustomUserCount();
                        Logger.LogDebugFormat("{0} custom user account(s) found.", customUserCount);

                        var customSubscriptionUserCount = DataManager.GetCustomSubscriptionUserCount();
                        Logger.LogDebugFormat("{0} custom subscription user profile(s) found.", customSubscriptionUserCount);

                        // Maps a directory Guid or distinguished name to subscription IDs;
                        // GetSubscriptions consults it only when a new profile is inserted.
                        var subscriptions = DataManager.GetSubscriptions();
                        #endregion

                        #region Synchronizing teams and memberships
                        Logger.LogDebug("SYNCHRONIZING GROUP MEMBERSHIPS...");

                        // activeDirectoryProfiles collects each directory user once, keyed by
                        // Guid, with roles and team memberships merged across all teams.
                        // nameDuplicationMap counts repeats of team display names during this run
                        // only.
                        var activeDirectoryProfiles = new Dictionary<string, UserInfoWrapper>();
                        var nameDuplicationMap = new Dictionary<string, int>();
                        foreach (var team in syncedTeams)
                        {
                            var teamADInfo = team.Team;
                            // Entries without team data are skipped here and again in the deletion
                            // step.
                            if (teamADInfo == null) continue;

                            Logger.LogDebugFormat("Synchronizing team '{0}' ({1} - {2})...", teamADInfo.Name, teamADInfo.ActiveDirectory.DistinguishedName, teamADInfo.ActiveDirectory.Guid);
                            List <UserInfoWrapper> userInfos = new List<UserInfoWrapper>();
                            try
                            {
                                // The existence check is made by Guid and distinguished name. A
                                // team that no longer exists skips the member query, and unless it
                                // also has an error it becomes a deletion candidate below.
                                team.Exists = activeDirectoryManager.Exists(teamADInfo.ActiveDirectory.Guid, teamADInfo.ActiveDirectory.DistinguishedName);
                                if (!team.Exists)
                                {
                                    Logger.LogInfoFormat("Team '{0}' ({1} - {2}) no longer exists in the Active Directory.", teamADInfo.Name, teamADInfo.ActiveDirectory.DistinguishedName, teamADInfo.ActiveDirectory.Guid);
                                    continue;
                                }

                                #region team properties

                                // Team properties are synchronized in their own try block so that
                                // a failure to update the name or description still lets the
                                // member query run.
                                try
                                {
                                    var teamActiveDirectoryInfo = activeDirectoryManager.GetTeamADInfo(teamADInfo.ActiveDirectory.Guid, teamADInfo.ActiveDirectory.DistinguishedName, true, true);

                                    // Truncates name and description to 255 characters and turns a
                                    // null name into an empty string, which is why the empty-name
                                    // check that follows also catches names that were null.
                                    ValidatePropertyValueLength(teamActiveDirectoryInfo);

                                    if (teamActiveDirectoryInfo != null)
                                    {
                                        #region check and deny duplicated team names
                                        // A team whose display name is empty falls back to its
                                        // directory name. Each occurrence sends its own warning
                                        // and raises Teams.Warning, which produces one extra
                                        // summary message after the pass.
                                        if (string.IsNullOrEmpty(teamActiveDirectoryInfo.Name))
                                        {
                                            teamActiveDirectoryInfo.Name = teamActiveDirectoryInfo.ADName;
                                            synchronizationResult.Teams.Warning++;
                                            var msg = string.Format(StringTable.WARNING_TEAM_NAME_FIELD_EMPTY_OR_MISSING, teamActiveDirectoryInfo.ADName);
                                            Main.SendInfoMessage("warning", msg, 16010);
                                        }

                                        // The first team with a given name keeps it; later ones
                                        // get a running suffix. With three teams named "Sales" in
                                        // syncedTeams order the names become "Sales", "Sales1" and
                                        // "Sales2". The map is keyed by the unsuffixed name, so
                                        // which team gets which suffix follows the order of
                                        // syncedTeams.
                                        if (!nameDuplicationMap.ContainsKey(teamActiveDirectoryInfo.Name))
                                        {
                                            nameDuplicationMap.Add(teamActiveDirectoryInfo.Name, 0);
                                        }
                                        else
                                        {
                                            var dupeCount = nameDuplicationMap[teamActiveDirectoryInfo.Name] + 1;
                                            nameDuplicationMap[teamActiveDirectoryInfo.Name] = dupeCount;
                                            teamActiveDirectoryInfo.Name += dupeCount.ToString();
                                        }
                                        #endregion

                                        // UpdateTeamInfo copies changed directory values into the
                                        // stored team object and reports whether a database write
                                        // is needed; the write only happens when it returns true.
                                        if (UpdateTeamInfo(teamActiveDirectoryInfo, teamADInfo, ObjectTypes.Team))
                                        {
                                            Logger.LogInfoFormat("Updating team with ID {0}...", teamADInfo.ID);
                                            Logger.LogInfoFormat("Name: {0} | Guid: {1} | Distinguished Name: {2}", teamADInfo.Name, teamADInfo.ActiveDirectory.Guid, teamADInfo.ActiveDirectory.DistinguishedName);
                                            DataManager.UpdateSyncedTeam(teamADInfo);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.LogWarnFormat("Unexpected error while synchronizing team properties. Exception: {0}", Logger.FormatExceptionLogString(e));
                                }
                                #endregion

                                // userInfos is assigned only when the query succeeds, so after any
                                // exception it stays the empty list created above and this team
                                // contributes no members to the merge.
                                userInfos = UserInfoWrapper.ToUserInfoWrapper(activeDirectoryManager.GetGroupMembers(teamADInfo.ActiveDirectory.Guid, teamADInfo.ActiveDirectory.DistinguishedName, true));

                                Logger.LogInfoFormat("{0} members for team {1} queried from AD.", userInfos.Count, teamADInfo.Name);
                                // Counts raw membership entries, so a user who is in two
                                // synchronized teams counts twice.
                                synchronizationResult.Teams.MembershipsProcessed += userInfos.Count;
                            }
                            catch (FileNotFoundException e)
                            {
                                // A missing file whose name mentions XmlSerializer gets its own
                                // log text; all three handlers then mark the team the same way.
                                if (e.FileName != null && e.FileName.Contains("XmlSerializer"))
                                {
                                    Logger.LogErrorFormat("A known error occurred while querying group members of '{0}' ({1} - {2}) from the Active Directory. Please install the hotfix available at 'http://support.microsoft.com/kb/2683913' to resolve this problem.", teamADInfo.Name, teamADInfo.ActiveDirectory.DistinguishedName, teamADInfo.ActiveDirectory.Guid);
                                }
                                else
                                {
                                    Logger.LogErrorFormat("Error while querying group members of '{0}' ({1} - {2}) from the Active Directory. Exception: {3}", teamADInfo.Name, teamADInfo.ActiveDirectory.DistinguishedName, teamADInfo.ActiveDirectory.Guid, Logger.FormatExceptionLogString(e));
                                }
                                // The Error flag keeps this team out of the deletion step, counts
                                // toward preventTeamDeletionBecauseAllCanNotBeQueried, and
                                // hasQueryErrors later disables every deletion of user profiles.
                                team.Error = true;
                                team.ErrorDescription = e.Message;
                                synchronizationResult.Teams.Error++;
                                hasQueryErrors = true;
                            }
                            catch (ActiveDirectoryException e)
                            {
                                // For directory exceptions only the message goes into the first
                                // log line; the inner exception, when present, is logged in full
                                // on its own line.
                                Logger.LogErrorFormat("Error while querying group members of '{0}' ({1} - {2}) from the Active Directory. Exception: {3}", teamADInfo.Name, teamADInfo.ActiveDirectory.DistinguishedName, teamADInfo.ActiveDirectory.Guid, e.Message);

                                if (e.InnerException != null)
                                {
                                    Logger.LogErrorFormat("Inner Exception: {0}", Logger.FormatExceptionLogString(e.InnerException));
                                }

                                team.Error = true;
                                team.ErrorDescription = e.Message;
                                synchronizationResult.Teams.Error++;
                                hasQueryErrors = true;
                            }
                            catch (Exception e)
                            {
                                Logger.LogErrorFormat("Error while querying group members of '{0}' ({1} - {2}) from the Active Directory. Exception: {3}", teamADInfo.Name, teamADInfo.ActiveDirectory.DistinguishedName, teamADInfo.ActiveDirectory.Guid, Logger.FormatExceptionLogString(e));
                                team.Error = true;
                                team.ErrorDescription = e.Message;
                                synchronizationResult.Teams.Error++;
                                hasQueryErrors = true;
                            }

                            // Merges this team's members into activeDirectoryProfiles. It runs
                            // even after a failed query, but then iterates the empty list.
                            foreach (var userWrapper in userInfos)
                            {
                                // Members without directory data cannot be keyed by Guid and are
                                // skipped.
                                if (userWrapper.User == null || userWrapper.User.ActiveDirectory == null) continue;
                                var adGuid = userWrapper.User.ActiveDirectory.Guid;

                                if (activeDirectoryProfiles.ContainsKey(adGuid))
                                {
                                    // An entry stored without a user is replaced by this wrapper
                                    // as it stands, and the loop moves to the next member.
                                    if (activeDirectoryProfiles[adGuid] == null || activeDirectoryProfiles[adGuid].User == null)
                                    {
                                        activeDirectoryProfiles[adGuid] = userWrapper;
                                        continue;
                                    }

                                    // When the stored copy of a user carries an error and this
                                    // copy does not, the clean copy replaces it but inherits the
                                    // roles collected so far. For a user in T1 (queried with an
                                    // error) and T2 (clean), the stored wrapper ends as T2's copy
                                    // holding T1's roles and then T2's roles.
                                    if (activeDirectoryProfiles[adGuid].Error != ErrorReasons.None && userWrapper.Error == ErrorReasons.None)
                                    {
                                        var roles = activeDirectoryProfiles[adGuid].User.Roles;
                                        activeDirectoryProfiles[adGuid] = userWrapper;
                                        activeDirectoryProfiles[adGuid].AddRoles(roles);
                                    }
                                    // Roles accumulate across every team the user belongs to, so a
                                    // user in two teams ends with the roles of both.
                                    activeDirectoryProfiles[adGuid].AddRoles(teamADInfo.Roles);
                                }
                                else
                                {
                                    // A user seen for the first time starts with this team's roles
                                    // before being stored.
                                    userWrapper.AddRoles(teamADInfo.Roles);
                                    activeDirectoryProfiles.Add(adGuid, userWrapper);
                                }

                                // Every team the user appears in is recorded as a membership;
                                // UpdateTeamMemberships and the member counting loop below read
                                // this list.
                                if (activeDirectoryProfiles[adGuid] != null)
                                {
                                    activeDirectoryProfiles[adGuid].AddMembership(teamADInfo);
                                }
                            }
                        }

                        Logger.LogDebug("SYNCHRONIZING SUBSCRIPTION GROUP MEMBERSHIPS...");
                        // Subscription groups are processed only when at least one is selected and
                        // subscription user roles exist, because every subscription member is
                        // given those roles.
                        if ((syncedSubscriptionTeams != null) && (syncedSubscriptionTeams.Count > 0))
                        {
                            var subscriptionRoles = DataManager.GetSubscriptionUserRoles();
                            if ((subscriptionRoles == null) || (subscriptionRoles.Count <= 0))
                            {
                                Logger.LogErrorFormat("Skipping subscription group synchronization. No roles for subscription users found.");
                            }
                            else
                            {
                                // Subscription teams not yet saved, with ID 0, get -1, -2 and so
                                // on, so they stay distinct in memory; UpdateTeamInfo treats IDs
                                // not above zero as unsaved when deciding whether a description
                                // change needs a write.
                                int newTeamId = 0;
                                foreach (var subscriptionTeam in syncedSubscriptionTeams)
                                {
                                    TeamADInfo syncTeamADInfo = subscriptionTeam.Team;
                                    if (null != syncTeamADInfo)
                                    {
                                        if (0 == syncTeamADInfo.ID)
                                        {
                                            syncTeamADInfo.ID = --newTeamId;
                                        }
                                        Logger.LogDebugFormat("Synchronizing subscription team '{0} ({1} - {2})'...", syncTeamADInfo.Name, syncTeamADInfo.ActiveDirectory.DistinguishedName, syncTeamADInfo.ActiveDirectory.Guid);
                                        List<UserInfoWrapper> subscriptionUserInfos = new List<UserInfoWrapper>();
                                        try
                                        {
                                            subscriptionTeam.Exists = activeDirectoryManager.Exists(syncTeamADInfo.ActiveDirectory.Guid, syncTeamADInfo.ActiveDirectory.DistinguishedName);
                                            if (!subscriptionTeam.Exists)
                                            {
                                                Logger.LogInfoFormat("Subscription team '{0}' ({1} - {2}) no longer exists in the Active Directory.", syncTeamADInfo.Name, syncTeamADInfo.ActiveDirectory.DistinguishedName, syncTeamADInfo.ActiveDirectory.Guid);
                                                // A missing subscription team skips its member query
                                                // and, unless it has an error, becomes a deletion
                                                // candidate below.
                                                continue;
                                            }

                                            #region team properties

                                            try
                                            {
                                                // Same property synchronization as for normal teams,
                                                // but without the empty-name fallback and without
                                                // the duplicate-name suffixes.
                                                var subscriptionTeamActiveDirectoryInfo = activeDirectoryManager.GetTeamADInfo(syncTeamADInfo.ActiveDirectory.Guid, syncTeamADInfo.ActiveDirectory.DistinguishedName, true, false);

                                                ValidatePropertyValueLength(subscriptionTeamActiveDirectoryInfo);

                                                if (subscriptionTeamActiveDirectoryInfo != null && UpdateTeamInfo(subscriptionTeamActiveDirectoryInfo, syncTeamADInfo, ObjectTypes.SubscriptionTeam))
                                                {
                                                    Logger.LogInfo("Updating subscription team...");
                                                    Logger.LogInfoFormat("Name: {0} | Guid: {1} | Distinguished Name: {2}", syncTeamADInfo.Name, syncTeamADInfo.ActiveDirectory.Guid, syncTeamADInfo.ActiveDirectory.DistinguishedName);
                                                    // When feeds are synchronized but a different feed,
                                                    // with another Guid, already uses this name, the
                                                    // team is still updated but with feed
                                                    // synchronization switched off for this call only.
                                                    var synchronizeFeed = Main.SynchronizeFeeds;
                                                    if (synchronizeFeed && !DataManager.IsFeedNameUnique(syncTeamADInfo.Name, syncTeamADInfo.ActiveDirectory.Guid))
                                                    {
                                                        Logger.LogErrorFormat("Skipping insertion of feed '{0}', because a different feed with the same name already exists.", syncTeamADInfo.Name);
                                                        synchronizeFeed = false;
                                                    }
                                                    DataManager.UpdateSyncedSubscriptionTeam(syncTeamADInfo, synchronizeFeed);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Logger.LogWarnFormat("Unexpected error while synchronizing team properties. Exception: {0}", Logger.FormatExceptionLogString(e));
                                            }
                                            #endregion
                                            // Members are queried the same way as for normal
                                            // teams; the loop below adds this subscription team to
                                            // each member's Teams list.
                                            subscriptionUserInfos = UserInfoWrapper.ToUserInfoWrapper(activeDirectoryManager.GetGroupMembers(syncTeamADInfo.ActiveDirectory.Guid, syncTeamADInfo.ActiveDirectory.DistinguishedName, true));
                                            Logger.LogDebugFormat("{0} members queried from AD.", subscriptionUserInfos.Count);
                                            if (null != subscriptionUserInfos)
                                            {
                                                foreach (var subscriptionUserInfo in subscriptionUserInfos)
                                                {
                                                    // Creates the Teams list for members that have none,
                                                    // otherwise appends this team to it.
                                                    if (null == subscriptionUserInfo.Teams)
                                                    {
                                                        subscriptionUserInfo.Teams = new List<TeamADInfo>() { syncTeamADInfo };
                                                    }
                                                    else
                                                    {
                                                        subscriptionUserInfo.Teams.Add(syncTeamADInfo);
                                                    }
                                                }
                                            }

                                            synchronizationResult.Teams.MembershipsProcessed += subscriptionUserInfos.Count;
                                        }
                                        catch (ActiveDirectoryException e)
                                        {
                                            // Errors here set hasSubscriptionQueryErrors rather
                                            // than hasQueryErrors, so they block only the deletion
                                            // of subscription users, unless one of the prevention
                                            // rules below sets both flags.
                                            Logger.LogErrorFormat("Error while querying group members of '{0}' ({1} - {2}) from the Active Directory. Exception: {3}", syncTeamADInfo.Name, syncTeamADInfo.ActiveDirectory.DistinguishedName, syncTeamADInfo.ActiveDirectory.Guid, e.Message);
                                            if (e.InnerException != null)
                                            {
                                                Logger.LogErrorFormat("Inner Exception: {0}", Logger.FormatExceptionLogString(e.InnerException));
                                            }
                                            synchronizationResult.Teams.Error++;
                                            subscriptionTeam.Error = true;
                                            subscriptionTeam.ErrorDescription = e.Message;
                                            hasSubscriptionQueryErrors = true;
                                        }
                                        catch (Exception e)
                                        {
                                            Logger.LogErrorFormat("Error while querying group members of '{0}' ({1} - {2}) from the Active Directory. Exception: {3}", syncTeamADInfo.Name, syncTeamADInfo.ActiveDirectory.DistinguishedName, syncTeamADInfo.ActiveDirectory.Guid, Logger.FormatExceptionLogString(e));
                                            synchronizationResult.Teams.Error++;
                                            subscriptionTeam.Error = true;
                                            subscriptionTeam.ErrorDescription = e.Message;
                                            hasSubscriptionQueryErrors = true;
                                        }

                                        // convert subscription team members to list of active directory profiles
                                        foreach (var userWrapper in subscriptionUserInfos)
                                        {
                                            if (userWrapper.User == null || userWrapper.User.ActiveDirectory == null) continue;
                                            var adGuid = userWrapper.User.ActiveDirectory.Guid;

                                            if (activeDirectoryProfiles.ContainsKey(adGuid))
                                            {
                                                if (activeDirectoryProfiles[adGuid] == null)
                                                {
                                                    activeDirectoryProfiles[adGuid] = userWrapper;
                                                    continue;
                                                }

                                                if (activeDirectoryProfiles[adGuid].Error != ErrorReasons.None && userWrapper.Error == ErrorReasons.None)
                                                {
                                                    var roles = activeDirectoryProfiles[adGuid].User.Roles;
                                                    activeDirectoryProfiles[adGuid] = userWrapper;
                                                    activeDirectoryProfiles[adGuid].AddRoles(roles);
                                                }
                                                activeDirectoryProfiles[adGuid].AddRoles(subscriptionRoles);
                                            }
                                            else
                                            {
                                                userWrapper.AddRoles(subscriptionRoles);
                                                activeDirectoryProfiles.Add(adGuid, userWrapper);
                                            }

                                            if (activeDirectoryProfiles[adGuid] != null)
                                            {
                                                activeDirectoryProfiles[adGuid].AddMembership(syncTeamADInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Deleting teams that do not exist anymore
                        // Counts cover normal and subscription teams together. With two normal
                        // teams and one subscription team selected and none found, 3 reaches
                        // MinSelectedTeamsForDeletionPrevention and deletion is prevented; with
                        // only two teams selected and none found, the deletions go ahead.
                        var selectedTeamsCount = syncedTeams.Count() + syncedSubscriptionTeams.Count();
                        var existingTeamsCount = syncedTeams.Count(t => t.Exists) + syncedSubscriptionTeams.Count(t => t.Exists);
                        var teamErrorsCount = syncedTeams.Count(t => t.Error) + syncedSubscriptionTeams.Count(t => t.Error);
                        var preventTeamDeletionBecauseAllTeamsCanNotBeFound = selectedTeamsCount >= MinSelectedTeamsForDeletionPrevention && existingTeamsCount == 0;
                        // True when every selected team failed its query, for example three
                        // selected and three with Error set.
                        var preventTeamDeletionBecauseAllCanNotBeQueried = selectedTeamsCount > 0 && selectedTeamsCount == teamErrorsCount;
                        // Either prevention rule forces both error flags on, while zero selected
                        // teams forces both off, so with no teams selected the user deletion steps
                        // run with an empty keep list.
                        hasQueryErrors = (hasQueryErrors || preventTeamDeletionBecauseAllTeamsCanNotBeFound || preventTeamDeletionBecauseAllCanNotBeQueried) && selectedTeamsCount > 0;
                        hasSubscriptionQueryErrors = (hasSubscriptionQueryErrors || preventTeamDeletionBecauseAllTeamsCanNotBeFound || preventTeamDeletionBecauseAllCanNotBeQueried) && selectedTeamsCount > 0;
                        if (preventTeamDeletionBecauseAllCanNotBeQueried)
                        {
                            Logger.LogWarn("Skipping the deletion of teams no longer existing in the Active Directory, because no selected team could be queried without errors.");
                        }
                        else if (preventTeamDeletionBecauseAllTeamsCanNotBeFound)
                        {
                            Logger.LogWarnFormat("Skipping the deletion of teams no longer existing in the Active Directory, because all of at least {0} selected teams could not be found when querying the Active Directory.", MinSelectedTeamsForDeletionPrevention);
                        }
                        else
                        {
                            // Only normal teams that are missing from the directory and had no
                            // query error are deleted.
                            if (syncedTeams.Count(t => !t.Exists) > 0)
                            {
                                foreach (var deletionCandidate in syncedTeams.Where(t => !t.Exists))
                                {
                                    if (deletionCandidate.Error)
                                        continue;
                                    var teamInfo = deletionCandidate.Team;
                                    if (teamInfo != null)
                                    {
                                        DataManager.DeleteSyncedTeam(teamInfo.ID);
                                        Logger.LogInfoFormat("Deleted team '{0}' because it no longer exists in the Active Directory.", teamInfo.Name);
                                        synchronizationResult.Teams.Deleted++;
                                    }
                                }
                            }
                            if (syncedSubscriptionTeams.Count(t => !t.Exists) > 0)
                            {
                                foreach (var deletionCandidate in syncedSubscriptionTeams.Where(t => !t.Exists))
                                {
                                    if (deletionCandidate.Error)
                                        continue;
                                    var teamInfo = deletionCandidate.Team;
                                    if (teamInfo != null)
                                    {
                                        // A subscription team is counted as deleted only when
                                        // DeleteSyncedSubscriptionTeam reports success.
                                        if (DataManager.DeleteSyncedSubscriptionTeam(deletionCandidate.Team))
                                        {
                                            Logger.LogInfoFormat("Deleted subscription team '{0}' ({1} - {2}) because it no longer exists in the Active Directory.", teamInfo.Name, teamInfo.ActiveDirectory.DistinguishedName, teamInfo.ActiveDirectory.Guid);
                                            synchronizationResult.Teams.Deleted++;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Get / Initialize All Sync Profiles
                        // Splits the merged users: prfErrorsQueryAD holds those with a query
                        // error, prfInactive the disabled ones, prfValid everyone with a normal
                        // role, and prfValidSubscritionProfiles those with subscription roles
                        // only. A user holding both kinds of roles counts as a normal user.
                        var prfErrorsQueryAD = activeDirectoryProfiles.Values.Where(u => u.Error != ErrorReasons.None).ToList();
                        var prfInactive = activeDirectoryProfiles.Values.Where(u => u.User != null && !u.User.IsActive).ToList();
                        var prfValid = activeDirectoryProfiles.Values.Where(u => u.HasNormalUserRoles).ToList();
                        var prfValidSubscritionProfiles = activeDirectoryProfiles.Values.Where(u => u.HasSubscriptionUserRoles && !u.HasNormalUserRoles).ToList();

                        // Disabled normal users are synchronized, as inactive, only when
                        // SynchronizeDisabledUsers is on; users with query errors are never
                        // synchronized.
                        var prfUserToBeSynchronized = Main.SynchronizeDisabledUsers
                            ? prfValid.Except(prfErrorsQueryAD).ToList()
                            : prfValid.Except(prfErrorsQueryAD).Except(prfInactive).ToList();

                        // Disabled subscription-only users are always excluded, whatever
                        // SynchronizeDisabledUsers says.
                        var prfSubscriptionToBeSynchronized = prfValidSubscritionProfiles.Except(prfErrorsQueryAD).Except(prfInactive).ToList();

                        // Start empty so the licence arithmetic and the buffered-profile lookups
                        // further down still work when the deletion steps are skipped.
                        var prfInvalidUsers = new List<UserInfo>();
                        var prfInvalidSubscriptionUsers = new List<UserInfo>();
                        #endregion

                        #region Deleting profiles that do not exist anymore or are inactive
                        // Users with query errors are not synchronized, but they are added to the
                        // keep lists below so that their stored profiles survive.
                        if (prfErrorsQueryAD.Any())
                        {
                            detailBuilder.Clear();
                            detailBuilder.AppendLine("Skipping synchronization of the following profiles because an error occured while querying user information from the Active Directory:");
                            foreach (var userWrapper in prfErrorsQueryAD)
                            {
                                detailBuilder.AppendLine(string.Format("Profile: {0} | Error: {1}", userWrapper.ToLogString(), userWrapper.ErrorDescription));
                            }
                            detailBuilder.AppendLine("These profiles will NOT be deleted if they were previously synchronized.");
                            // Users.Error counts every errored wrapper, including
                            // subscription-only users.
                            synchronizationResult.Users.Error = prfErrorsQueryAD.Count();
                            Logger.LogInfo(detailBuilder.ToString());
                        }

                        if (prfInactive.Any())
                        {
                            // Splits the disabled users by role kind, because the
                            // SynchronizeDisabledUsers setting only applies to normal users.
                            var userProfiles = prfInactive.Where(u => u.HasNormalUserRoles).ToList();
                            var subscriptionUserProfiles = prfInactive.Where(u => u.HasSubscriptionUserRoles && !u.HasNormalUserRoles).ToList();
                            detailBuilder.Clear();
                            if (Main.SynchronizeDisabledUsers)
                            {
                                if (userProfiles.Any())
                                {
                                    detailBuilder.AppendLine("Synchronizing the following user profiles as inactive:");
                                    foreach (var userWrapper in userProfiles)
                                    {
                                        detailBuilder.AppendLine(string.Format("Profile: {0}", userWrapper.ToLogString()));
                                    }
                                }
                                if (subscriptionUserProfiles.Any())
                                {
                                    detailBuilder.AppendLine("Skipping synchronization of the following subscription user profiles because they are flagged as inactive:");
                                    foreach (var userWrapper in subscriptionUserProfiles)
                                    {
                                        detailBuilder.AppendLine(string.Format("Subscription User Profile: {0}", userWrapper.ToLogString()));
                                    }
                                    detailBuilder.AppendLine("These profiles will be deleted if they were previously synchronized.");
                                }
                            }
                            else
                            {
                                detailBuilder.AppendLine("Skipping synchronization of the following profiles because they are flagged as inactive:");
                                foreach (var userWrapper in userProfiles)
                                {
                                    detailBuilder.AppendLine(string.Format("Profile: {0}", userWrapper.ToLogString()));
                                }
                                foreach (var userWrapper in subscriptionUserProfiles)
                                {
                                    detailBuilder.AppendLine(string.Format("Subscription User Profile: {0}", userWrapper.ToLogString()));
                                }
                                detailBuilder.AppendLine("These profiles will be deleted if they were previously synchronized.");
                            }
                            Logger.LogInfo(detailBuilder.ToString());
                            // Users.Inactive counts disabled normal users even when they are
                            // synchronized as inactive.
                            synchronizationResult.Users.Inactive = userProfiles.Count;
                            synchronizationResult.SubscriptionUsers.Inactive = subscriptionUserProfiles.Count;
                        }

                        // Any normal team query error disables deletion of user profiles, since
                        // members of a failed team are missing from activeDirectoryProfiles and
                        // would otherwise look as if they had left all teams.
                        if (hasQueryErrors)
                        {
                            Logger.LogInfo("Skipping the deletion of inactive or invalid user profiles because errors occured while querying essential information.");
                        }
                        else
                        {
                            // The Guids passed in are the ones to keep: users to be synchronized
                            // plus users with query errors. The returned profiles are logged and
                            // counted as deleted; disabled users are among them when
                            // SynchronizeDisabledUsers is off, since they are not in the keep
                            // list.
                            prfInvalidUsers = DataManager.CleanSyncedUsers(
                                            prfUserToBeSynchronized.Union(prfErrorsQueryAD).Where(u => u != null).Select(u => u.User.ActiveDirectory.Guid).ToList());
                            if (prfInvalidUsers.Any())
                            {
                                detailBuilder.Clear();
                                detailBuilder.AppendLine("The following profiles have been deleted because they were inactive or no longer member of any synchronized team:");
                                foreach (var user in prfInvalidUsers)
                                {
                                    var adInfo = user.ActiveDirectory;
                                    detailBuilder.AppendLine(string.Format("Profile: '{0}' ({1} - {2})", adInfo.Name, adInfo.DistinguishedName, adInfo.Guid));
                                }
                                synchronizationResult.Users.Deleted = prfInvalidUsers.Count();
                                Logger.LogInfo(detailBuilder.ToString());
                            }
                        }

                        if (hasSubscriptionQueryErrors)
                        {
                            Logger.LogInfo("Skipping the deletion of inactive or invalid subscription user profiles because errors occured while querying essential information.");
                        }
                        else
                        {
                            // The subscription keep list also includes every user with a query
                            // error, not only subscription-only ones.
                            prfInvalidSubscriptionUsers = DataManager.CleanSyncedSubscriptionUsers(
                                                prfSubscriptionToBeSynchronized.Union(prfErrorsQueryAD).Select(u => u.User.ActiveDirectory.Guid).ToList());
                            if (prfInvalidSubscriptionUsers.Any())
                            {
                                detailBuilder.Clear();
                                detailBuilder.AppendLine("The following subscription user profiles have been deleted because they were inactive or no longer member of any synchronized team:");
                                foreach (var user in prfInvalidSubscriptionUsers)
                                {
                                    var adInfo = user.ActiveDirectory;
                                    detailBuilder.AppendLine(string.Format("Profile: '{0}' ({1} - {2})", adInfo.Name, adInfo.DistinguishedName, adInfo.Guid));
                                }
                                synchronizationResult.SubscriptionUsers.Deleted = prfInvalidSubscriptionUsers.Count();
                                Logger.LogInfo(detailBuilder.ToString());
                            }
                        }
                        #endregion

                        #region Synchronizing user profiles
                        Logger.LogDebug("GETTING MAPPINGS TO BE SYNCHRONIZED...");

                        // The flags derived from the mappings decide which fields are validated,
                        // copied into new profiles and compared during updates for every profile
                        // below.
                        ADSyncItems flags = SyncItemsHelper.GetSyncItems(Settings.Mappings, out string enabledItems);
                        Logger.LogDebug(enabledItems);

                        Logger.LogDebug("SYNCHRONIZING USER PROFILES...");

                        // Licence baseline after deletions: 10 custom accounts plus 90
                        // synchronized profiles minus 5 deleted gives 95, so with a limit of 100
                        // five new users can be inserted and the sixth is omitted. Updates of
                        // existing users are never limited.
                        var licCurrent = customUserCount + allProfiles.Count() - prfInvalidUsers.Count();

                        // Collects every team seen among the processed users so member counts can
                        // be written in one call after the loop.
                        var updatedTeams = new List<TeamADInfo>();
                        // The total includes entries without a user, which are skipped before
                        // syncCounter is incremented, so the progress counter may end below the
                        // total.
                        var totalTopSyncCount = prfUserToBeSynchronized.Count;
                        var syncCounter = 0;
                        foreach (var userWrapper in prfUserToBeSynchronized)
                        {
                            if (userWrapper.User == null) continue;
                            var user = userWrapper.User;

                            syncCounter++;
                            Logger.LogDebug(string.Format("Synchronizing user {0}/{1}: {2}...", syncCounter, totalTopSyncCount, userWrapper.ToLogString()));

                            // Each user is handled in its own try block so one failing profile is
                            // logged and the loop continues with the next.
                            try
                            {
                                // The checks run in order (name, field lengths, address
                                // formatting, name uniqueness) and all of them come before any
                                // database write; each failure counts the user as Invalid and
                                // skips it.
                                if (!ValidateName(user.Name))
                                {
                                    Logger.LogErrorFormat("Skipping synchronization of {0}. '{1}' does not match username conditions. ", userWrapper.ToLogString(), user.Name);
                                    synchronizationResult.Users.Invalid++;
                                    continue;
                                }

                                // Besides validating, this call writes truncated and null-to-empty
                                // values back into the user object before the addresses are
                                // formatted.
                                if (!ValidatePropertyValueLength(user, flags))
                                {
                                    Logger.LogErrorFormat("Skipping synchronization of {0}. One or more property values exceeded database length and could not be cut off without losing essential information.", userWrapper.ToLogString());
                                    Logger.LogErrorFormat("Profile Details: {0}", userWrapper.ToDetailLogString());
                                    synchronizationResult.Users.Invalid++;
                                    continue;
                                }

                                try
                                {
                                    FormatAddresses(user);
                                }
                                catch (Evtaria.Telephony.PhoneNumberFormatException e)
                                {
                                    // The inner exception message is logged with its line breaks
                                    // replaced by " - " so it stays on one log line.
                                    var innerExceptionMsg = string.Empty;
                                    if (e.InnerException != null)
                                    {
                                        innerExceptionMsg = e.InnerException.Message.Replace("\r\n", " - ");
                                    }
                                    Logger.LogErrorFormat("Skipping synchronization of {0}. The following phone number seems to be not in an international format and cannot be parsed: {1}.", userWrapper.ToLogString(), innerExceptionMsg);
                                    synchronizationResult.Users.Invalid++;
                                    hasPhoneNumberFormatErrors = true;
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    Logger.LogErrorFormat("Error while checking phone number formats of {0}. Exception: {1}", userWrapper.ToLogString(), Logger.FormatExceptionLogString(e));
                                    synchronizationResult.Users.Invalid++;
                                    hasPhoneNumberFormatErrors = true;
                                    continue;
                                }

                                // Checks the name against other accounts, passing the user's own
                                // Guid and distinguished name along with the name and the profile
                                // type.
                                if (!DataManager.IsUserNameUnique(user.Name, ObjectTypes.Profile, user.ActiveDirectory.Guid, user.ActiveDirectory.DistinguishedName))
                                {
                                    detailBuilder.Clear();
                                    detailBuilder.AppendLine(string.Format("Skipping synchronization of user {0}, because an account with the same name already exists.", userWrapper.ToLogString()));
                                    Logger.LogError(detailBuilder.ToString());
                                    synchronizationResult.Users.Invalid++;
                                    continue;
                                }

                                // A normal user who is also in a subscription group received the
                                // subscription role during the merge; it is removed here because
                                // this profile is stored as a normal user.
                                if (user.Roles?.Any(r => r.Type == RoleTypes.SubscriptionUser) == true)
                                {
                                    user.Roles.RemoveAll(r => r.Type == RoleTypes.SubscriptionUser);
                                }
                                Logger.LogDebugFormat("Active Directory Profile Details: {0}", userWrapper.ToDetailLogString());

                                // The stored profile is looked up by Guid and distinguished name;
                                // null means the user is new to the database.
                                var userInfo = DataManager.GetSyncedUser(user.ActiveDirectory.Guid, user.ActiveDirectory.DistinguishedName);
                                if (null == userInfo)
                                {
                                    // Only insertions are limited by the licence; a user skipped
                                    // here is counted as Omitted and reported after the pass.
                                    if (licCurrent >= LicenseInfo.Clients)
                                    {
                                        Logger.LogWarnFormat("Skipping synchronization of {0}. The User CAL limit ({1}) is reached.", userWrapper.ToLogString(), LicenseInfo.Clients);
                                        synchronizationResult.Users.Omitted++;
                                        continue;
                                    }
                                    Logger.LogInfoFormat("Inserting new AD user profile {0} into the database.", userWrapper.ToLogString());
                                    // A subscription profile deleted earlier in this pass for the
                                    // same person, matched by Guid or distinguished name, is
                                    // handed to CreateProfile so that fields excluded from
                                    // synchronization keep their former values.
                                    var subscriptionProfile = prfInvalidSubscriptionUsers.FirstOrDefault(p => p.ActiveDirectory.Guid == user.ActiveDirectory.Guid || p.ActiveDirectory.DistinguishedName == user.ActiveDirectory.DistinguishedName);
                                    if (subscriptionProfile != null)
                                    {
                                        Logger.LogInfoFormat("Deleted Subscription user found: {0}.", subscriptionProfile.ToString());
                                    }
                                    userInfo = CreateProfile(flags, user, subscriptionProfile, ObjectTypes.Profile);
                                    if (null == userInfo)
                                        continue;

                                    // The new profile is inserted before its subscriptions, which
                                    // are stored against its directory data.
                                    DataManager.InsertSyncedUser(userInfo);

                                    var subscriptionIds = GetSubscriptions(subscriptions, userInfo.ActiveDirectory);
                                    if (subscriptionIds != null)
                                    {
                                        Logger.LogDebug(string.Format("Inserting {0} subscriptions into the database...", subscriptionIds.Count));
                                        DataManager.InsertSubscriptions(userInfo.ActiveDirectory, subscriptionIds, ObjectTypes.Profile);
                                        Logger.LogDebug("Subscriptions inserted.");
                                    }
                                    synchronizationResult.Users.New++;
                                    // Counting each insertion keeps the licence check accurate for
                                    // the remaining users of this loop.
                                    licCurrent++;
                                }
                                else
                                {
                                    // Reloads the stored directory data so that UpdateProfile
                                    // compares the directory values against what is actually in
                                    // the database.
                                    userInfo.ActiveDirectory = DataManager.GetActiveDirectoryInfo(ObjectTypes.Profile, userInfo.Id);

                                    var updRequired = UpdateProfile(user, userInfo, flags, ObjectTypes.Profile);

                                    bool rolesChanged = false;
                                    // Roles are derived from team membership, so when a team query
                                    // failed the user's role set may be incomplete and role
                                    // changes are not applied.
                                    if (hasQueryErrors)
                                    {
                                        Logger.LogInfo("Skipping updating of user roles, because errors occured while querying essential information.");
                                    }
                                    else
                                    {
                                        // ValidateRoles returns the roles to delete, update and
                                        // insert; any non-empty list marks the roles as changed,
                                        // copies the directory role set into the stored profile
                                        // and forces an update.
                                        var validateResult = DataManager.ValidateRoles(userInfo.Id, user.Roles.Select(r => r.ID).ToArray());
                                        if (validateResult != null)
                                        {
                                            if (validateResult.Delete.Count > 0)
                                            {
                                                Logger.LogInfoFormat("Removing Roles: {0}", string.Join(", ", validateResult.Delete.Select(r => r.Name)));
                                                rolesChanged = true;
                                            }
                                            if (validateResult.Update.Count > 0)
                                            {
                                                Logger.LogInfoFormat("Updating Roles: {0}", string.Join(", ", validateResult.Update.Select(r => r.Name)));
                                                rolesChanged = true;
                                            }
                                            if (validateResult.Insert.Count > 0)
                                            {
                                                Logger.LogInfoFormat("Adding Roles: {0}", string.Join(", ", validateResult.Insert.Select(r => r.Name)));
                                                rolesChanged = true;
                                            }
                                            if (rolesChanged)
                                            {
                                                userInfo.Roles = user.Roles;
                                                updRequired = true;
                                            }
                                        }
                                    }

                                    if (updRequired)
                                    {
                                        Logger.LogInfoFormat("Updating AD user profile {0} in the database.", userWrapper.ToLogString());
                                        // rolesChanged is passed along so the stored roles are
                                        // rewritten only when they actually differ.
                                        DataManager.UpdateSyncedUser(userInfo, rolesChanged);
                                        synchronizationResult.Users.Updated++;
                                    }
                                }

                                if (hasQueryErrors)
                                {
                                    Logger.LogInfo("Adding new team memberships. Outdated memberships will not be removed, because errors occured while querying essential information.");
                                }
                                else
                                {
                                    Logger.LogInfo("Updating team memberships....");
                                }

                                // With hasQueryErrors set, the log above states that memberships
                                // are only added and outdated ones are left in place.
                                var memberShipUpdateResult = DataManager.UpdateTeamMemberships(userWrapper, hasQueryErrors);

                                // Counts members per team across users: a user in T1 and T2 puts
                                // both in the list with 1, and a second user in T2 raises T2 to 2.
                                // Only users that reach this point are counted, so skipped users
                                // are missing from the counts.
                                if (null != updatedTeams)
                                {
                                    foreach (var updatedTeam in updatedTeams.Where(t => userWrapper.Teams.Contains(t)))
                                    {
                                        // Both the team and its directory data get the new count
                                        // so either one can be written.
                                        updatedTeam.ActiveDirectory.MemberCount = updatedTeam.MemberCount = updatedTeam.MemberCount + 1;
                                    }
                                    foreach (var newTeam in userWrapper.Teams.Where(t => updatedTeams.Contains(t) == false))
                                    {
                                        newTeam.ActiveDirectory.MemberCount = newTeam.MemberCount = 1;
                                        updatedTeams.Add(newTeam);
                                    }
                                }

                                // TeamsAdded and TeamsRemoved hold team names and are only used
                                // for logging here.
                                if (memberShipUpdateResult.TeamsAdded.Any())
                                {
                                    detailBuilder.Clear();
                                    detailBuilder.AppendLine(string.Format("User profile {0} added to the following teams:", userWrapper.ToLogString()));
                                    foreach (var teamName in memberShipUpdateResult.TeamsAdded)
                                    {
                                        detailBuilder.AppendLine(string.Format("Team: '{0}'", teamName));
                                    }
                                    Logger.LogInfo(detailBuilder.ToString());
                                }
                                if (memberShipUpdateResult.TeamsRemoved.Any())
                                {
                                    detailBuilder.Clear();
                                    detailBuilder.AppendLine(string.Format("User profile {0} removed from the following teams:", userWrapper.ToLogString()));
                                    foreach (var teamName in memberShipUpdateResult.TeamsRemoved)
                                    {
                                        detailBuilder.AppendLine(string.Format("Team: '{0}'", teamName));
                                    }
                                    Logger.LogInfo(detailBuilder.ToString());
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.LogErrorFormat("Error while updating {0} to the database. Exception: {1}", userWrapper.ToLogString(), Logger.FormatExceptionLogString(e));
                            }
                        }

                        // Member counts are written once after all users; a failure is logged and
                        // does not end the pass.
                        try
                        {
                            Logger.LogDebug(string.Format("Updating team members count of {0} teams...", updatedTeams.Count));
                            DataManager.UpdateSyncedTeamsMemberCount(updatedTeams);
                            Logger.LogDebug("Team members count updated.");
                        }
                        catch (Exception e)
                        {
                            Logger.LogErrorFormat("Error while updating counts of team members to the database. Exception: {0}", Logger.FormatExceptionLogString(e));
                        }
                        #endregion

                        #region Synchronizing subscription user profiles
                        Logger.LogDebug("SYNCHRONIZING SUBSCRIPTION USER PROFILES...");

                        // Same licence baseline as for normal users, built from the subscription
                        // user counts and the subscription users deleted in this pass.
                        var licSubscriptionCurrent = customSubscriptionUserCount + allSubscriptionProfiles.Count() - prfInvalidSubscriptionUsers.Count();

                        var updatedSubscriptionTeams = new List<TeamADInfo>();
                        foreach (var userWrapper in prfSubscriptionToBeSynchronized)
                        {
                            if (userWrapper.User == null) continue;
                            var user = userWrapper.User;

                            Logger.LogDebugFormat("Synchronizing {0}...", userWrapper.ToLogString());

                            // Same validation order as for normal users, each failure counting the
                            // profile as Invalid in the subscription figures.
                            if (!ValidateName(user.Name))
                            {
                                Logger.LogErrorFormat("Skipping synchronization of {0}. '{1}' does not match username conditions. ", userWrapper.ToLogString(), user.Name);
                                synchronizationResult.SubscriptionUsers.Invalid++;
                                continue;
                            }

                            if (!ValidatePropertyValueLength(user, flags))
                            {
                                Logger.LogErrorFormat("Skipping synchronization of {0}. One or more property values exceeded database length and could not be cut off without losing essential information.", userWrapper.ToLogString());
                                Logger.LogErrorFormat("Profile Details: {0}", userWrapper.ToDetailLogString());
                                synchronizationResult.SubscriptionUsers.Invalid++;
                                continue;
                            }

                            try
                            {
                                FormatAddresses(user);
                            }
                            catch (Evtaria.Telephony.PhoneNumberFormatException e)
                            {
                                var innerExceptionMsg = string.Empty;
                                if (e.InnerException != null)
                                {
                                    innerExceptionMsg = e.InnerException.Message.Replace("\r\n", " - ");
                                }
                                Logger.LogErrorFormat("Skipping synchronization of {0}. The following phone number seems to be not in an international format and cannot be parsed: {1}.", userWrapper.ToLogString(), innerExceptionMsg);
                                synchronizationResult.SubscriptionUsers.Invalid++;
                                hasPhoneNumberFormatErrors = true;
                                continue;
                            }
                            catch (Exception e)
                            {
                                Logger.LogErrorFormat("Error while checking phone number formats of {0}. Exception: {1}", userWrapper.ToLogString(), Logger.FormatExceptionLogString(e));
                                synchronizationResult.SubscriptionUsers.Invalid++;
                                hasPhoneNumberFormatErrors = true;
                                continue;
                            }

                            if (!DataManager.IsUserNameUnique(user.Name, ObjectTypes.SubscriptionProfile, user.ActiveDirectory.Guid, user.ActiveDirectory.DistinguishedName))
                            {
                                detailBuilder.Clear();
                                detailBuilder.AppendLine(string.Format("Skipping synchronization of {0}, because an account the same name already exists.", userWrapper.ToLogString()));
                                Logger.LogError(detailBuilder.ToString());
                                synchronizationResult.SubscriptionUsers.Invalid++;
                                continue;
                            }

                            Logger.LogDebugFormat("Active Directory Profile Details: {0}", userWrapper.ToDetailLogString());

                            try
                            {
                                var subscriptionUserInfo = DataManager.GetSyncedSubscriptionUser(user.ActiveDirectory.Guid, user.ActiveDirectory.DistinguishedName);
                                // Both branches below set isActive, so every profile that gets
                                // that far has its teams counted.
                                bool isActive = false;
                                if (null == subscriptionUserInfo)
                                {
                                    // Only new subscription users are limited by the subscription
                                    // licence; updates are never limited.
                                    if (licSubscriptionCurrent >= LicenseInfo.SubscriptionUsers)
                                    {
                                        Logger.LogWarnFormat("Skipping synchronization of {0}. The Subscription User CAL limit ({1}) is reached.", userWrapper.ToLogString(), LicenseInfo.SubscriptionUsers);
                                        synchronizationResult.SubscriptionUsers.Omitted++;
                                        continue;
                                    }
                                    Logger.LogInfoFormat("Inserting new AD subscription user profile {0} into the database.", userWrapper.ToLogString());

                                    // A normal profile deleted earlier in this pass for the same
                                    // person, for example after losing its normal roles, supplies
                                    // the values of fields excluded from synchronization.
                                    var subscriptionProfile = prfInvalidUsers.FirstOrDefault(p => p.ActiveDirectory.Guid == user.ActiveDirectory.Guid || p.ActiveDirectory.DistinguishedName == user.ActiveDirectory.DistinguishedName);
                                    subscriptionUserInfo = CreateProfile(flags, user, subscriptionProfile, ObjectTypes.SubscriptionProfile);
                                    if (null == subscriptionUserInfo)
                                        continue;

                                    DataManager.InsertSyncedSubscriptionUser(subscriptionUserInfo);
                                    isActive = true;

                                    var subscriptionIds = GetSubscriptions(subscriptions, subscriptionUserInfo.ActiveDirectory);
                                    if (subscriptionIds != null)
                                    {
                                        DataManager.InsertSubscriptions(subscriptionUserInfo.ActiveDirectory, subscriptionIds, ObjectTypes.SubscriptionProfile);
                                    }
                                    synchronizationResult.SubscriptionUsers.New++;
                                    licSubscriptionCurrent++;
                                }
                                else
                                {
                                    isActive = true;
                                    // UpdateProfile skips Department and CostCenter for
                                    // subscription profiles; the write happens only when something
                                    // differs.
                                    if (UpdateProfile(user, subscriptionUserInfo, flags, ObjectTypes.SubscriptionProfile))
                                    {
                                        Logger.LogInfoFormat("Updating AD subscription user profile {0} in the database.", userWrapper.ToLogString());
                                        DataManager.UpdateSyncedSubscriptionUser(subscriptionUserInfo);
                                        synchronizationResult.SubscriptionUsers.Updated++;
                                    }
                                }

                                // Subscription team memberships are always updated; feed
                                // memberships only when SynchronizeFeeds is on, and a null result
                                // skips the feed logging below.
                                DataManager.UpdateSubscriptionTeamMemberShips(userWrapper, hasQueryErrors);
                                var subscriptionUpdateResult = Main.SynchronizeFeeds ? DataManager.UpdateSubscriptionFeedMemberShips(userWrapper, hasQueryErrors) : null;

                                if (isActive)
                                {
                                    // Same per-team member counting as for normal users, kept in a
                                    // separate list for subscription teams.
                                    foreach (var updatedTeam in updatedSubscriptionTeams.Where(t => userWrapper.Teams.Contains(t)))
                                    {
                                        updatedTeam.ActiveDirectory.MemberCount = updatedTeam.MemberCount = updatedTeam.MemberCount + 1;
                                    }

                                    foreach (var newTeam in userWrapper.Teams.Where(t => updatedSubscriptionTeams.Contains(t) == false))
                                    {
                                        newTeam.ActiveDirectory.MemberCount = newTeam.MemberCount = 1;
                                        updatedSubscriptionTeams.Add(newTeam);
                                    }
                                }

                                if (null != subscriptionUpdateResult)
                                {
                                    if (subscriptionUpdateResult.TeamsAdded.Any())
                                    {
                                        detailBuilder.Clear();
                                        detailBuilder.AppendLine("Subscription User " + userWrapper.ToLogString() + " subscribed to the following feeds:");
                                        foreach (var teamName in subscriptionUpdateResult.TeamsAdded)
                                        {
                                            detailBuilder.AppendLine("Feed: '" + teamName + "'");
                                        }
                                        Logger.LogInfo(detailBuilder.ToString());
                                    }
                                    if (subscriptionUpdateResult.TeamsRemoved.Any())
                                    {
                                        detailBuilder.Clear();
                                        detailBuilder.AppendLine("Subscription User " + userWrapper.ToLogString() + " unsubscribed from the following feeds:");
                                        foreach (var teamName in subscriptionUpdateResult.TeamsRemoved)
                                        {
                                            detailBuilder.AppendLine("Feed: '" + teamName + "'");
                                        }
                                        Logger.LogInfo(detailBuilder.ToString());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.LogErrorFormat("Error while updating {0} to the database. Exception: {1}", userWrapper.ToLogString(), Logger.FormatExceptionLogString(e));
                            }
                        }

                        try
                        {
                            // Subscription team counts are written once after the loop; a failure
                            // is logged only.
                            DataManager.UpdateSyncedSubscriptionTeamsMemberCount(updatedSubscriptionTeams);
                        }
                        catch (Exception e)
                        {
                            Logger.LogErrorFormat("Error while updating counts of subscription team members to the database. Exception: {0}", Logger.FormatExceptionLogString(e));
                        }

                        try
                        {
                            Logger.LogDebug("Resetting team update options...");
                            DataManager.RemoveTeamUpdateOptions();
                        }
                        catch (Exception e)
                        {
                            Logger.LogErrorFormat("Error while resetting team options in the database. Exception: {0}", Logger.FormatExceptionLogString(e));
                        }

                        // Phone number problems produce a single message for the whole pass rather
                        // than one per profile.
                        if (hasPhoneNumberFormatErrors)
                        {
                            Main.SendInfoMessage("error", StringTable.ERROR_PHONE_NUMBER_CONVERT, 16030);
                            Logger.LogError(StringTable.ERROR_PHONE_NUMBER_CONVERT);
                        }
                        // Only one of the two team messages is sent; the "all teams failed" rule
                        // takes precedence over "no team found".
                        if (preventTeamDeletionBecauseAllCanNotBeQueried)
                        {
                            Main.SendInfoMessage("error", StringTable.ERROR_ALL_TEAMS_ERROR, 16010);
                            Logger.LogError(StringTable.ERROR_ALL_TEAMS_ERROR);
                        }
                        else if (preventTeamDeletionBecauseAllTeamsCanNotBeFound)
                        {
                            Main.SendInfoMessage("error", StringTable.ERROR_NO_TEAMS_FOUND, 16010);
                            Logger.LogError(StringTable.ERROR_NO_TEAMS_FOUND);
                        }
                        if (synchronizationResult.Users.Initial > 0 && synchronizationResult.Users.Deleted > 0)
                        {
                            // Integer percentage: with 40 initial users, 14 deleted gives 1400 /
                            // 40 = 35, above 33, and is sent as an error; 13 deleted gives 32 and
                            // stays a warning.
                            var isUserCountCritical = (synchronizationResult.Users.Deleted * 100 / synchronizationResult.Users.Initial) > 33;
                            var msg = isUserCountCritical
                                ? string.Format(StringTable.WARNING_USERS_DELETED_CRITICAL, synchronizationResult.Users.Deleted, synchronizationResult.Users.Initial)
                                : string.Format(StringTable.WARNING_USERS_DELETED, synchronizationResult.Users.Deleted);
                            var type = isUserCountCritical ? "error" : "warning";
                            var msgId = isUserCountCritical ? 16201 : 16200;
                            Main.SendInfoMessage(type, msg, msgId);
                            Logger.LogWarn(msg);
                        }
                        if (synchronizationResult.Teams.Warning > 0)
                        {
                            var msg = string.Format(StringTable.WARNING_TEAM_NAME_FIELD_SUMMARY, synchronizationResult.Teams.Warning);
                            Main.SendInfoMessage("warning", msg, 16020);
                            Logger.LogError(msg);
                        }
                        if (synchronizationResult.Users.Omitted > 0)
                        {
                            var msg = string.Format(StringTable.WARNING_USERS_OMMITED_BECAUSE_LICENSE, synchronizationResult.Users.Omitted, LicenseInfo.Clients);
                            Main.SendInfoMessage("warning", msg, 16020);
                            Logger.LogError(msg);
                        }
                        if (synchronizationResult.SubscriptionUsers.Omitted > 0)
                        {
                            var msg = string.Format(StringTable.WARNING_SUBSCRIPTION_USERS_OMMITED_BECAUSE_LICENSE, synchronizationResult.SubscriptionUsers.Omitted, LicenseInfo.SubscriptionUsers);
                            Main.SendInfoMessage("warning", msg, 16020);
                            Logger.LogError(msg);
                        }
                        if (hasQueryErrors)
                        {
                            Main.SendInfoMessage("warning", StringTable.WARNING_QUERY_ERRORS_DELETE_SKIPPED, 16010);
                            Logger.LogError(StringTable.WARNING_QUERY_ERRORS_DELETE_SKIPPED);
                        }
                        #endregion

                        // Reached only when the whole pass ran through without an exception
                        // escaping to the handlers below.
                        synchronizationResult.Success = true;
                    }
                    catch (System.Data.DataException ex)
                    {
                        Logger.LogErrorFormat("An database exception occurred while synchronizing from the Active Directory. Exception: {0}", Logger.FormatExceptionLogString(ex));
                        try
                        {
                            Main.SendInfoMessage("error", StringTable.ERROR_READING_DATABASE, 1001);
                        }
                        catch (Exception exe)
                        {
                            Logger.LogErrorFormat("Unexpected error while sending error message. Exception {0}", Logger.FormatExceptionLogString(exe));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogErrorFormat("An unexpected exception occurred while synchronizing from the Active Directory. Exception Type: {0} | Exception: {1}", ex.GetType(), Logger.FormatExceptionLogString(ex));
                        try
                        {
                            Main.SendInfoMessage("error", StringTable.ERROR_SYNCHRONIZING, 16000);
                        }
                        catch (Exception exe)
                        {
                            Logger.LogErrorFormat("Unexpected error while sending error message. Exception {0}", Logger.FormatExceptionLogString(exe));
                        }
                    }
                    finally
                    {
                        // Runs whether the pass completed or threw, so the summary and the
                        // last-sync timestamp are written even for a failed pass; it does not run
                        // for the licence and database early returns, which leave before this
                        // block.
                        try
                        {
                            var msgSummary = string.Format(StringTable.INFO_INFORMATION_SYNC_END_SUMMARY, synchronizationResult.Teams.MembershipsProcessed,
                                                                                                 synchronizationResult.Users.New,
                                                                                                 synchronizationResult.Users.Updated,
                                                                                                 synchronizationResult.Users.Deleted,
                                                                                                 synchronizationResult.Users.Inactive,
                                                                                                 synchronizationResult.Users.Invalid,
                                                                                                 synchronizationResult.Users.Omitted,
                                                                                                 synchronizationResult.Users.Error,
                                                                                                 synchronizationResult.Teams.Deleted,
                                                                                                 synchronizationResult.Teams.Warning,
                                                                                                 synchronizationResult.Teams.Error,
                                                                                                 synchronizationResult.SubscriptionUsers.New,
                                                                                                 synchronizationResult.SubscriptionUsers.Updated,
                                                                                                 synchronizationResult.SubscriptionUsers.Deleted,
                                                                                                 synchronizationResult.SubscriptionUsers.Inactive,
                                                                                                 synchronizationResult.SubscriptionUsers.Invalid,
                                                                                                 synchronizationResult.SubscriptionUsers.Omitted,
                                                                                                 synchronizationResult.SubscriptionUsers.Error);

                            Main.SendInfoMessage("information", msgSummary, 16100);
                            Logger.LogInfo(msgSummary);

                            Logger.LogDebug("Setting last synchronization timestamp...");
                            try
                            {
                                // The same UTC timestamp is stored in the in-memory settings and
                                // in the database; if the database write fails only the in-memory
                                // value changes.
                                var syncTimestamp = DateTime.UtcNow;
                                Settings.LastSync = syncTimestamp;
                                DataManager.SetLastSync(syncTimestamp);
                            }
                            catch (Exception e)
                            {
                                Logger.LogWarnFormat("Error while saving synchronization timestamp to the database. Exception: {0}", Logger.FormatExceptionLogString(e));
                            }
                        }
                        catch (Exception exe)
                        {
                            Logger.LogErrorFormat("Unexpected error while sending summary message. Exception {0}", Logger.FormatExceptionLogString(exe));
                        }
                    }
                }
                finally
                {
                    // Resets the running flag on every exit after the reservation was obtained,
                    // including exceptions raised before the inner try.
                    IsSynchronizing = false;
                }
            }
            finally
            {
                // The reservation is released last, after the flag is cleared, so the timer
                // callback that reads the flag stops renewing.
                if (hasSynchronizationReservation)
                {
                    ClearSynchronizationReservation();
                }
                Logger.LogDebug("SYNCHRONIZE END");
            }

            return synchronizationResult;
        }

        /// <summary>
        /// Use asynchronous synchronization via background processing.
        /// </summary>
        /// <returns>An object summarizing the synchronization result.</returns>
        public async Task<SynchronizationResult> SynchronizeAsync()
        {
            return await Task.Run(() => Synchronize());
        }


        #region Validation and helper functions

        /// <summary>
        /// Null becomes an empty string and counts as valid. With truncation on, a too-long value
        /// is cut to nMaxLength and still counts as valid; with truncation off it is returned
        /// unchanged and marked invalid. A 120-character FullName becomes 100 characters, while a
        /// 120-character Name stays as it is and fails.
        /// </summary>
        private static string ValidateLength(string strText, int nMaxLength, bool bTruncate, out bool bIsValid)
        {
            bIsValid = true;

            if (strText == null)
                return string.Empty;

            if (bTruncate && strText.Length > nMaxLength)
            {
                return strText.Remove(nMaxLength);
            }
            else
            {
                bIsValid = strText.Length <= nMaxLength;
                return strText;
            }
        }

        /// <summary>
        /// A name must be non-empty and must not contain a semicolon.
        /// </summary>
        private static bool ValidateName(string strProfname)
        {
            return !string.IsNullOrEmpty(strProfname) && !strProfname.Contains(";");
        }

        /// <summary>
        /// Descriptive fields are truncated, while Name and the address fields are only checked, so
        /// an over-long name or address fails the whole profile. Fields whose sync flag is off are
        /// neither checked nor changed.
        /// </summary>
        private static bool ValidatePropertyValueLength(UserInfo userInfo, ADSyncItems syncItems)
        {
            if (userInfo == null)
                return true;

            var bIsValid = true;
            var bAllValid = true;

            // The profile name is never cut; anything over 100 characters makes the profile
            // invalid.
            userInfo.Name = ValidateLength(userInfo.Name, 100, false, out bIsValid);
            bAllValid &= bIsValid;

            userInfo.FullName = ValidateLength(userInfo.FullName, 100, true, out bIsValid);
            bAllValid &= bIsValid;

            userInfo.Description = ValidateLength(userInfo.Description, 255, true, out bIsValid);
            bAllValid &= bIsValid;

            // Department is tied to the Basic flag, CostCenter to its own flag.
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.Basic))
            {
                userInfo.Department = ValidateLength(userInfo.Department, 100, true, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.CostCenter))
            {
                userInfo.CostCenter = ValidateLength(userInfo.CostCenter, 255, true, out bIsValid);
                bAllValid &= bIsValid;
            }

            // Address values are never truncated, since a shortened address would no longer be the
            // same address; a value over its limit of 100 or 255 characters invalidates the
            // profile.
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.Email))
            {
                userInfo.Addresses.EMail = ValidateLength(userInfo.Addresses.EMail, 100, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.TelephoneNumber))
            {
                userInfo.Addresses.VoiceWork = ValidateLength(userInfo.Addresses.VoiceWork, 100, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.MobilePhone))
            {
                userInfo.Addresses.VoiceMobile = ValidateLength(userInfo.Addresses.VoiceMobile, 255, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.HomePhone))
            {
                userInfo.Addresses.VoiceHome = ValidateLength(userInfo.Addresses.VoiceHome, 255, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.Mobile))
            {
                userInfo.Addresses.Mobile = ValidateLength(userInfo.Addresses.Mobile, 255, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.Fax))
            {
                userInfo.Addresses.Fax = ValidateLength(userInfo.Addresses.Fax, 100, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.Pager))
            {
                userInfo.Addresses.Pager = ValidateLength(userInfo.Addresses.Pager, 100, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.SipAddress))
            {
                userInfo.Addresses.InstantMessage = ValidateLength(userInfo.Addresses.InstantMessage, 100, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.Smartphone))
            {
                userInfo.Addresses.Smartphone = ValidateLength(userInfo.Addresses.Smartphone, 255, false, out bIsValid);
                bAllValid &= bIsValid;
            }
            if (SyncItemsHelper.IsFlagSet(syncItems, ADSyncItems.CiscoIpPhone))
            {
                userInfo.Addresses.CiscoIpPhone = ValidateLength(userInfo.Addresses.CiscoIpPhone, 255, false, out bIsValid);
                bAllValid &= bIsValid;
            }

            return bAllValid;
        }

        /// <summary>
        /// Both team fields are truncated, so the result is always true; the useful effect is that
        /// null becomes empty and long values are cut to 255 characters.
        /// </summary>
        private static bool ValidatePropertyValueLength(TeamADInfo teamInfo)
        {
            if (teamInfo == null)
                return true;

            var bIsValid = true;
            var bAllValid = true;

            teamInfo.Name = ValidateLength(teamInfo.Name, 255, true, out bIsValid);
            bAllValid &= bIsValid;

            teamInfo.Description = ValidateLength(teamInfo.Description, 255, true, out bIsValid);
            bAllValid &= bIsValid;

            return bAllValid;
        }

        /// <summary>
        /// Returns null or empty input unchanged and applies no rule unless format is explicitly
        /// true. The rules from Settings.RegExMappings run in list order, each on the output of the
        /// previous one; for example a rule replacing "^00" with "+" turns "00441234" into
        /// "+441234", and a later rule sees that result.
        /// </summary>
        private string FormatAddress(string number, bool? format)
        {
            if (string.IsNullOrEmpty(number))
                return number;

            if (format != null && format.Value == true)
            {
                foreach (Evtaria.Models.ActiveDirectory.RegExRule rule in Settings.RegExMappings)
                {
                    try
                    {
                        var processedNumber = number;

                        try
                        {
                            processedNumber = Regex.Replace(number, rule.RegularExpression, rule.Replacement);
                        }
                        catch (ArgumentException e)
                        {
                            Logger.LogWarn(this, "FormatAddress", "AD Synchronizer", "Formatting rule '{0}' does not have a valid regular expression '{1}': {2}. Trying again with simple string replacement....", rule.RuleName, rule.RegularExpression, Logger.FormatExceptionLogString(e));
                            // An invalid pattern is retried with Regex.Escape, so the rule text is
                            // then matched literally instead of as a regular expression.
                            processedNumber = Regex.Replace(number, Regex.Escape(rule.RegularExpression), rule.Replacement);
                        }
                        if (number != processedNumber)
                        {
                            Logger.LogDebug(this, "FormatAddress", "AD Synchronizer", "Transforming address from {0} to {1}. (Formatting rule: {2})", number, processedNumber, rule.RuleName);
                            number = processedNumber;
                        }

                    }
                    catch (Exception e)
                    {
                        // Any other failure skips only this rule; number keeps the result of the
                        // previous rules and the loop continues.
                        Logger.LogError(this, "FormatAddress", "AD Synchronizer", "Error transforming call address by formatting rule '{0}' with regular expression '{1}': {2}", rule.RuleName, rule.RegularExpression, Logger.FormatExceptionLogString(e));
                    }
                }
            }
            return number;
        }

        /// <summary>
        /// Each address is formatted only when its mapping has formatting enabled; addresses of a
        /// profile with no Addresses object are left alone.
        /// </summary>
        private void FormatAddresses(UserInfo userInfo)
        {
            if (userInfo == null || userInfo.Addresses == null)
                return;

            userInfo.Addresses.CiscoIpPhone = FormatAddress(userInfo.Addresses.CiscoIpPhone, Settings.Mappings.CiscoIpPhone.FormatEnabled);
            userInfo.Addresses.EMail = FormatAddress(userInfo.Addresses.EMail, Settings.Mappings.EMail.FormatEnabled);
            userInfo.Addresses.InstantMessage = FormatAddress(userInfo.Addresses.InstantMessage, Settings.Mappings.InstantMessage.FormatEnabled);
            userInfo.Addresses.Pager = FormatAddress(userInfo.Addresses.Pager, Settings.Mappings.Pager.FormatEnabled);
            userInfo.Addresses.Smartphone = FormatAddress(userInfo.Addresses.Smartphone, Settings.Mappings.Smartphone.FormatEnabled);
            userInfo.Addresses.Mobile = FormatAddress(userInfo.Addresses.Mobile, Settings.Mappings.Mobile.FormatEnabled);
            userInfo.Addresses.VoiceWork = FormatAddress(userInfo.Addresses.VoiceWork, Settings.Mappings.VoiceWork.FormatEnabled);
            userInfo.Addresses.VoiceMobile = FormatAddress(userInfo.Addresses.VoiceMobile, Settings.Mappings.VoiceMobile.FormatEnabled);
            userInfo.Addresses.VoiceHome = FormatAddress(userInfo.Addresses.VoiceHome, Settings.Mappings.VoiceHome.FormatEnabled);
            userInfo.Addresses.Fax = FormatAddress(userInfo.Addresses.Fax, Settings.Mappings.Fax.FormatEnabled);
        }

        /// <summary>
        /// Builds a new profile from the directory data. Fields covered by an enabled sync flag
        /// come from the directory; otherwise they come from userBuffered when one is given, or
        /// keep their default. Options on the profile and on its directory data both record the
        /// flags in force.
        /// </summary>
        private static UserInfo CreateProfile(ADSyncItems syncItems, UserInfo userAD, UserInfo userBuffered, ObjectTypes objectType)
        {
            int flags = (int)syncItems;

            var profileInfo = new UserInfo()
            {
                Name = userAD.Name,
                IsActive = userAD.IsActive,
                FullName = userAD.FullName,
                Description = userAD.Description,
                Department = userAD.Department,
                CostCenter = userAD.CostCenter,
                Roles = userAD.Roles,
                Options = flags,
            };

            if (userAD.ActiveDirectory != null)
            {
                // The directory data object is shared with userAD rather than copied, so setting
                // Options and MemberCount here also changes userAD.ActiveDirectory.
                profileInfo.ActiveDirectory = userAD.ActiveDirectory;
                profileInfo.ActiveDirectory.Options = flags;
                // A profile always counts as a single member; UpdateProfile enforces the same
                // value for stored profiles.
                profileInfo.ActiveDirectory.MemberCount = 1;
            }
            else
            {
                profileInfo.ActiveDirectory = new ActiveDirectoryInfo()
                {
                    Name = userAD.Name,
                    Options = flags
                };
            }

            // EmployeeID is copied only when its flag is set; there is no buffered fallback for
            // it.
            if ((syncItems & ADSyncItems.EmployeeID) == ADSyncItems.EmployeeID)
                profileInfo.ActiveDirectory.EmployeeID = userAD.ActiveDirectory.EmployeeID;

            // Every address below follows the same rule: the directory value when the flag is set,
            // else the buffered profile's value, else nothing.
            if ((syncItems & ADSyncItems.Mobile) == ADSyncItems.Mobile) { profileInfo.Addresses.Mobile = userAD.Addresses.Mobile; }
            else if (userBuffered != null) { profileInfo.Addresses.Mobile = userBuffered.Addresses.Mobile; }

            if ((syncItems & ADSyncItems.Fax) == ADSyncItems.Fax) { profileInfo.Addresses.Fax = userAD.Addresses.Fax; }
            else if (userBuffered != null) { profileInfo.Addresses.Fax = userBuffered.Addresses.Fax; }

            if ((syncItems & ADSyncItems.Email) == ADSyncItems.Email) { profileInfo.Addresses.EMail = userAD.Addresses.EMail; }
            else if (userBuffered != null) { profileInfo.Addresses.EMail = userBuffered.Addresses.EMail; }

            if ((syncItems & ADSyncItems.Pager) == ADSyncItems.Pager) { profileInfo.Addresses.Pager = userAD.Addresses.Pager; }
            else if (userBuffered != null) { profileInfo.Addresses.Pager = userBuffered.Addresses.Pager; }

            if ((syncItems & ADSyncItems.TelephoneNumber) == ADSyncItems.TelephoneNumber) { profileInfo.Addresses.VoiceWork = userAD.Addresses.VoiceWork; }
            else if (userBuffered != null) { profileInfo.Addresses.VoiceWork = userBuffered.Addresses.VoiceWork; }

            if ((syncItems & ADSyncItems.MobilePhone) == ADSyncItems.MobilePhone) { profileInfo.Addresses.VoiceMobile = userAD.Addresses.VoiceMobile; }
            else if (userBuffered != null) { profileInfo.Addresses.VoiceMobile = userBuffered.Addresses.VoiceMobile; }

            if ((syncItems & ADSyncItems.HomePhone) == ADSyncItems.HomePhone) { profileInfo.Addresses.VoiceHome = userAD.Addresses.VoiceHome; }
            else if (userBuffered != null) { profileInfo.Addresses.VoiceHome = userBuffered.Addresses.VoiceHome; }

            if ((syncItems & ADSyncItems.CiscoIpPhone) == ADSyncItems.CiscoIpPhone) { profileInfo.Addresses.CiscoIpPhone = userAD.Addresses.CiscoIpPhone; }
            else if (userBuffered != null) { profileInfo.Addresses.CiscoIpPhone = userBuffered.Addresses.CiscoIpPhone; }

            if ((syncItems & ADSyncItems.SipAddress) == ADSyncItems.SipAddress) { profileInfo.Addresses.InstantMessage = userAD.Addresses.InstantMessage; }
            else if (userBuffered != null) { profileInfo.Addresses.InstantMessage = userBuffered.Addresses.InstantMessage; }

            // Department and CostCenter are copied from the directory by the initializer above;
            // for normal profiles a cleared flag with a buffered profile replaces them with the
            // buffered values.
            if (objectType == ObjectTypes.Profile)
            {
                if ((syncItems & ADSyncItems.Basic) == ADSyncItems.Basic) { profileInfo.Department = userAD.Department; }
                else if (userBuffered != null) { profileInfo.Department = userBuffered.Department; }

                if ((syncItems & ADSyncItems.CostCenter) == ADSyncItems.CostCenter) { profileInfo.CostCenter = userAD.CostCenter; }
                else if (userBuffered != null) { profileInfo.CostCenter = userBuffered.CostCenter; }
            }

            return profileInfo;
        }

        private static List<int> GetSubscriptions(Dictionary<string, List<int>> dictSubscriptions, ActiveDirectoryInfo adInfo)
        {
            if (dictSubscriptions == null || dictSubscriptions.Count == 0 || adInfo == null) return null;

            if (dictSubscriptions.ContainsKey(adInfo.Guid))
                return dictSubscriptions[adInfo.Guid];

            if (string.IsNullOrEmpty(adInfo.DistinguishedName))
                return null;

            string distName1 = adInfo.DistinguishedName.ToLower().Replace("ldap://", string.Empty);
            string distName2 = string.Format(@"ldap://{0}", distName1);
            if (dictSubscriptions.ContainsKey(distName1))
                return dictSubscriptions[distName1];
            if (dictSubscriptions.ContainsKey(distName2))
                return dictSubscriptions[distName2];

            return null;
        }

        /// <summary>
        /// Null, empty and whitespace are treated as equal, and values are compared trimmed and
        /// ignoring case: null against "  " gives false, " Sales" against "sales" gives false, null
        /// against "x" gives true.
        /// </summary>
        private static bool IsStringDifferent(string strOld, string strNew)
        {
            if (string.IsNullOrWhiteSpace(strOld) && string.IsNullOrWhiteSpace(strNew)) return false;

            if (strOld != null)
            {
                strOld = strOld.Trim();
            }

            if (strNew != null)
            {
                strNew = strNew.Trim();
            }
            return !string.Equals(strOld, strNew, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies directory values into the stored team object and reports whether a write is
        /// needed. The display name and description can be locked by option bits, while the
        /// separately stored directory name and description are always refreshed.
        /// </summary>
        private static bool UpdateTeamInfo(TeamADInfo teamActiveDirectory, TeamADInfo teamDatabase, ObjectTypes objectType)
        {
            bool bUpdRequired = false;

            // Option bit 128 on the stored team stops name updates and bit 256 stops description
            // updates; for example Options 384 keeps both.
            var noNameUpdateOption = 128;
            var noDescriptionUpdateOption = 256;

            if (IsStringDifferent(teamDatabase.Name, teamActiveDirectory.Name) && (teamDatabase.Options & noNameUpdateOption) == 0)
            {
                teamDatabase.Name = teamActiveDirectory.Name;
                teamDatabase.ActiveDirectory.Name = teamActiveDirectory.Name;
                bUpdRequired = true;
            }

            // The directory name is tracked separately from the display name, so it is updated
            // even when the display name is locked.
            if (IsStringDifferent(teamDatabase.ADName, teamActiveDirectory.ADName))
            {
                teamDatabase.ADName = teamActiveDirectory.ADName;
                teamDatabase.ActiveDirectory.Name = teamActiveDirectory.Name;
                bUpdRequired = true;
            }

            if (IsStringDifferent(teamDatabase.Description, teamActiveDirectory.Description) && (teamDatabase.Options & noDescriptionUpdateOption) == 0)
            {
                teamDatabase.Description = teamActiveDirectory.Description;
                // The new description is copied in any case, but for a team not yet saved (ID not
                // above zero) that change alone does not request a write.
                if (teamDatabase.ID > 0)
                {
                    bUpdRequired = true;
                }
            }

            if (IsStringDifferent(teamDatabase.ADDescription, teamActiveDirectory.Description))
            {
                teamDatabase.ADDescription = teamActiveDirectory.Description;
                if (teamDatabase.ID > 0)
                {
                    bUpdRequired = true;
                }
            }

            if (IsStringDifferent(teamDatabase.ActiveDirectory.DistinguishedName, teamActiveDirectory.ActiveDirectory.DistinguishedName))
            {
                teamDatabase.ActiveDirectory.DistinguishedName = teamActiveDirectory.ActiveDirectory.DistinguishedName;
                bUpdRequired = true;
            }

            // Guids are compared exactly, unlike the trimmed, case-insensitive string comparisons
            // above.
            if (!object.Equals(teamDatabase.ActiveDirectory.Guid, teamActiveDirectory.ActiveDirectory.Guid))
            {
                teamDatabase.ActiveDirectory.Guid = teamActiveDirectory.ActiveDirectory.Guid;
                bUpdRequired = true;
            }

            // A member count difference copies the count to both places and returns true
            // immediately.
            if (teamDatabase.ActiveDirectory != null && teamDatabase.ActiveDirectory.MemberCount != teamActiveDirectory.ActiveDirectory.MemberCount)
            {
                teamDatabase.ActiveDirectory.MemberCount = teamActiveDirectory.ActiveDirectory.MemberCount;
                teamDatabase.MemberCount = teamActiveDirectory.ActiveDirectory.MemberCount;
                return true;
            }

            return bUpdRequired;
        }

        /// <summary>
        /// Compares each field covered by an enabled flag plus the always-compared fields, copies
        /// directory values into the stored profile, collects a change description and returns
        /// whether a write is needed.
        /// </summary>
        private bool UpdateProfile(UserInfo userActiveDirectory, UserInfo userDatabase, ADSyncItems syncItems, ObjectTypes objectType)
        {
            bool bUpdRequired = false;
            int flags = (int)syncItems;
            var detailBuilder = new StringBuilder("Update required...");
            detailBuilder.AppendLine();

            // A change in the active state sets the update flag but adds no line to the change
            // description.
            if (userDatabase.IsActive != userActiveDirectory.IsActive)
            {
                userDatabase.IsActive = userActiveDirectory.IsActive;
                bUpdRequired = true;
            }

            if ((syncItems & ADSyncItems.Mobile) == ADSyncItems.Mobile && IsStringDifferent(userDatabase.Addresses.Mobile, userActiveDirectory.Addresses.Mobile))
            {
                detailBuilder.AppendLine(string.Format("Mobile: {0} -> {1}", userDatabase.Addresses.Mobile, userActiveDirectory.Addresses.Mobile));
                userDatabase.Addresses.Mobile = userActiveDirectory.Addresses.Mobile;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.Fax) == ADSyncItems.Fax && IsStringDifferent(userDatabase.Addresses.Fax, userActiveDirectory.Addresses.Fax))
            {
                detailBuilder.AppendLine(string.Format("Fax: {0} -> {1}", userDatabase.Addresses.Fax, userActiveDirectory.Addresses.Fax));
                userDatabase.Addresses.Fax = userActiveDirectory.Addresses.Fax;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.Email) == ADSyncItems.Email && IsStringDifferent(userDatabase.Addresses.EMail, userActiveDirectory.Addresses.EMail))
            {
                detailBuilder.AppendLine(string.Format("Email: {0} -> {1}", userDatabase.Addresses.EMail, userActiveDirectory.Addresses.EMail));
                userDatabase.Addresses.EMail = userActiveDirectory.Addresses.EMail;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.Pager) == ADSyncItems.Pager && IsStringDifferent(userDatabase.Addresses.Pager, userActiveDirectory.Addresses.Pager))
            {
                detailBuilder.AppendLine(string.Format("Pager: {0} -> {1}", userDatabase.Addresses.Pager, userActiveDirectory.Addresses.Pager));
                userDatabase.Addresses.Pager = userActiveDirectory.Addresses.Pager;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.TelephoneNumber) == ADSyncItems.TelephoneNumber && IsStringDifferent(userDatabase.Addresses.VoiceWork, userActiveDirectory.Addresses.VoiceWork))
            {
                detailBuilder.AppendLine(string.Format("Voice (Work): {0} -> {1}", userDatabase.Addresses.VoiceWork, userActiveDirectory.Addresses.VoiceWork));
                userDatabase.Addresses.VoiceWork = userActiveDirectory.Addresses.VoiceWork;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.MobilePhone) == ADSyncItems.MobilePhone && IsStringDifferent(userDatabase.Addresses.VoiceMobile, userActiveDirectory.Addresses.VoiceMobile))
            {
                detailBuilder.AppendLine(string.Format("Voice (Mobile): {0} -> {1}", userDatabase.Addresses.VoiceMobile, userActiveDirectory.Addresses.VoiceMobile));
                userDatabase.Addresses.VoiceMobile = userActiveDirectory.Addresses.VoiceMobile;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.HomePhone) == ADSyncItems.HomePhone && IsStringDifferent(userDatabase.Addresses.VoiceHome, userActiveDirectory.Addresses.VoiceHome))
            {
                detailBuilder.AppendLine(string.Format("Voice (Home): {0} -> {1}", userDatabase.Addresses.VoiceHome, userActiveDirectory.Addresses.VoiceHome));
                userDatabase.Addresses.VoiceHome = userActiveDirectory.Addresses.VoiceHome;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.CiscoIpPhone) == ADSyncItems.CiscoIpPhone && IsStringDifferent(userDatabase.Addresses.CiscoIpPhone, userActiveDirectory.Addresses.CiscoIpPhone))
            {
                detailBuilder.AppendLine(string.Format("Cisco IP Phone: {0} -> {1}", userDatabase.Addresses.CiscoIpPhone, userActiveDirectory.Addresses.CiscoIpPhone));
                userDatabase.Addresses.CiscoIpPhone = userActiveDirectory.Addresses.CiscoIpPhone;
                bUpdRequired = true;
            }
            if ((syncItems & ADSyncItems.SipAddress) == ADSyncItems.SipAddress && IsStringDifferent(userDatabase.Addresses.InstantMessage, userActiveDirectory.Addresses.InstantMessage))
            {
                detailBuilder.AppendLine(string.Format("SIP Address: {0} -> {1}", userDatabase.Addresses.InstantMessage, userActiveDirectory.Addresses.InstantMessage));
                userDatabase.Addresses.InstantMessage = userActiveDirectory.Addresses.InstantMessage;
                bUpdRequired = true;
            }

            // Department and CostCenter are compared only for normal profiles.
            if (objectType == ObjectTypes.Profile)
            {
                if ((syncItems & ADSyncItems.Basic) == ADSyncItems.Basic && IsStringDifferent(userDatabase.Department, userActiveDirectory.Department))
                {
                    detailBuilder.AppendLine(string.Format("Department: {0} -> {1}", userDatabase.Department, userActiveDirectory.Department));
                    userDatabase.Department = userActiveDirectory.Department;
                    bUpdRequired = true;
                }
                if ((syncItems & ADSyncItems.CostCenter) == ADSyncItems.CostCenter && IsStringDifferent(userDatabase.CostCenter, userActiveDirectory.CostCenter))
                {
                    detailBuilder.AppendLine(string.Format("Cost Center: {0} -> {1}", userDatabase.CostCenter, userActiveDirectory.CostCenter));
                    userDatabase.CostCenter = userActiveDirectory.CostCenter;
                    bUpdRequired = true;
                }
                if ((syncItems & ADSyncItems.Basic) == ADSyncItems.Basic && IsStringDifferent(userDatabase.Department, userActiveDirectory.Department))
                {
                    detailBuilder.AppendLine(string.Format("Department: {0} -> {1}", userDatabase.Department, userActiveDirectory.Department));
                    userDatabase.Department = userActiveDirectory.Department;
                    bUpdRequired = true;
                }
            }

            // Description and full name are compared regardless of the sync flags.
            if (IsStringDifferent(userDatabase.Description, userActiveDirectory.Description))
            {
                detailBuilder.AppendLine(string.Format("Description: {0} -> {1}", userDatabase.Description, userActiveDirectory.Description));
                userDatabase.Description = userActiveDirectory.Description;
                bUpdRequired = true;
            }

            if (IsStringDifferent(userDatabase.FullName, userActiveDirectory.FullName))
            {
                detailBuilder.AppendLine(string.Format("Full Name: {0} -> {1}", userDatabase.FullName, userActiveDirectory.FullName));
                userDatabase.FullName = userActiveDirectory.FullName;
                bUpdRequired = true;
            }

            // Stored profiles without directory data get a minimal record so the directory
            // comparisons below have something to compare against.
            if (userDatabase.ActiveDirectory == null)
            {
                userDatabase.ActiveDirectory = new ActiveDirectoryInfo()
                {
                    Name = userActiveDirectory.Name,
                    Options = flags
                };
            }

            if ((syncItems & ADSyncItems.EmployeeID) == ADSyncItems.EmployeeID &&
                IsStringDifferent(userDatabase.ActiveDirectory.EmployeeID, userActiveDirectory.ActiveDirectory.EmployeeID))
            {
                userDatabase.ActiveDirectory.EmployeeID = userActiveDirectory.ActiveDirectory.EmployeeID;
                bUpdRequired = true;
            }

            if (IsStringDifferent(userDatabase.ActiveDirectory.DistinguishedName, userActiveDirectory.ActiveDirectory.DistinguishedName))
            {
                detailBuilder.AppendLine(string.Format("AD DistName: {0} -> {1}", userDatabase.ActiveDirectory.DistinguishedName, userActiveDirectory.ActiveDirectory.DistinguishedName));
                userDatabase.ActiveDirectory.DistinguishedName = userActiveDirectory.ActiveDirectory.DistinguishedName;
                bUpdRequired = true;
            }

            if (IsStringDifferent(userDatabase.ActiveDirectory.SecurityId, userActiveDirectory.ActiveDirectory.SecurityId))
            {
                detailBuilder.AppendLine(string.Format("AD SID: {0} -> {1}", userDatabase.ActiveDirectory.SecurityId, userActiveDirectory.ActiveDirectory.SecurityId));
                userDatabase.ActiveDirectory.SecurityId = userActiveDirectory.ActiveDirectory.SecurityId;
                bUpdRequired = true;
            }

            // The stored Guid is only filled in when empty; an existing Guid is never overwritten.
            if (string.IsNullOrEmpty(userDatabase.ActiveDirectory.Guid))
            {
                detailBuilder.AppendLine(string.Format("AD Guid: {0} -> {1}", userDatabase.ActiveDirectory.Guid, userActiveDirectory.ActiveDirectory.Guid));
                userDatabase.ActiveDirectory.Guid = userActiveDirectory.ActiveDirectory.Guid;
                bUpdRequired = true;
            }

            if (IsStringDifferent(userDatabase.Name, userActiveDirectory.Name))
            {
                detailBuilder.AppendLine(string.Format("Profile Name: {0} -> {1}", userDatabase.Name, userActiveDirectory.Name));
                userDatabase.Name = userActiveDirectory.Name;
                // A name change also carries over the directory name so both stay in line.
                userDatabase.ActiveDirectory.Name = userActiveDirectory.ActiveDirectory.Name;
                bUpdRequired = true;
            }

            // The change description is logged before the options and member count checks, so a
            // profile that changes only in those is written without a detail log.
            if (bUpdRequired)
                Logger.LogInfo(detailBuilder.ToString());

            // Storing the current flags means a change in the sync mappings alone causes every
            // profile to be written once.
            if (userDatabase.Options != flags || userDatabase.ActiveDirectory.Options != flags)
            {
                userDatabase.Options = flags;
                userDatabase.ActiveDirectory.Options = flags;
                bUpdRequired = true;
            }

            // Enforces a member count of 1 for every stored profile, the same value CreateProfile
            // sets.
            if (userDatabase.ActiveDirectory != null && userDatabase.ActiveDirectory.MemberCount != 1)
            {
                userDatabase.ActiveDirectory.MemberCount = 1;
                bUpdRequired = true;
            }

            return bUpdRequired;
        }
        #endregion

        /// <summary>
        /// Deleting teams is prevented when at least this many teams are selected and none is
        /// found; with fewer selected teams, all missing ones are deleted.
        /// </summary>
        private const short MinSelectedTeamsForDeletionPrevention = 3;
        private const string ReservationAction = "Synchronize";
        /// <summary>
        /// Used as both the first delay and the period of the renewal timer, against the 40-second
        /// ReserveUntilOffset below.
        /// </summary>
        private const int ReservationExtensionInterval = 24000;
        private readonly TimeSpan ReserveUntilOffset = TimeSpan.FromSeconds(40d);
        private const string ReservationService = "Synch";
    }
}
