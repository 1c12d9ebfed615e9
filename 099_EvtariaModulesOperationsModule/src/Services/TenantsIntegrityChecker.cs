/*
 * Runs a periodic tenant integrity check for a module service and also offers on-demand checks and
 * status queries. A timer, started and stopped with the service, first assigns tenants to entities
 * that must not be tenantless. It then launches a background task, but only if no local run is
 * active and a reservation shared across server instances is granted. The task recalculates
 * inconsistencies one parent entity type at a time and renews the reservation between types.
 * Progress is kept in one status object, which is also the lock between starting a run and reading
 * status. After a finished run or a single-entity check, a reload command goes to the Internal
 * Policy Manager module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Timer;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.Tenants;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.OperationsModule;
using Evtaria.Tenants;
using Evtaria.Xml;

namespace Evtaria.Modules.OperationsModule.Services
{
    public class TenantsIntegrityChecker : ServiceBase
    {
        /// <summary>
        /// The eight parent entity types a full run checks, in this order; a caller's entityTypes
        /// filter can only narrow this list, never add to it.
        /// </summary>
        private static readonly EntityTypes[] ParentEntityTypesForIntegrityCheck =
        {
            EntityTypes.User,
            EntityTypes.Team,
            EntityTypes.Schedule,
            EntityTypes.Feed,
            EntityTypes.Policy,
            EntityTypes.RemoteAction,
            EntityTypes.Callout,
            EntityTypes.MessageRoute
        };

        /// <summary>
        /// Without the cache the reservation is kept in the database under this server instance's
        /// id, so only one server instance runs the check at a time. ReserveUntilOffset is the window granted per
        /// reservation or prolongation and is changed through
        /// TenantsIntegrityCheckTimeoutPerEntityType.
        /// </summary>
        private readonly ActionSynchronizer _ActionSynchronizer = new ActionSynchronizer
        {
            UseChache = false,
            ReserveUntilOffset = TimeSpan.FromMinutes(1),
            ReservationTimeout = TimeSpan.Zero,
            ReservationOptions = Models.Modules.ServiceActionSynchOptions.None
        };

        /// <summary>
        /// Kept after stopping so that StartRecalculationTimer can rebuild it with a new due time.
        /// </summary>
        private CallbackTimer _timerRecalculation;

        /// <summary>
        /// Holds the start, end, running and error state of the current or last run, and is the
        /// lock object shared by StartRecalculateTenantInconsistencies and GetIntegrityCheckStatus;
        /// callers only ever get clones of it.
        /// </summary>
        private TenantsIntegrityCheckStatus _statusTenantsIntegrityCheck = new TenantsIntegrityCheckStatus();
        /// <summary>
        /// Last background run; IsIntegrityRecalculationTaskRunning reads its status to refuse a
        /// second concurrent run on this instance.
        /// </summary>
        private Task _taskIntegrityRecalculation;

        /// <summary>
        /// Protected so instances come from Create, which keeps a single shared Instance.
        /// </summary>
        protected TenantsIntegrityChecker(OperationsModuleSubService parentService)
            : base(parentService, "TenantsIntegrityChecker")
        {

        }

        /// <summary>
        /// Returns the one shared checker; on repeated calls the existing instance is kept, so its
        /// timer, status and synchronizer survive, and only ParentService is replaced.
        /// </summary>
        public static TenantsIntegrityChecker Create(OperationsModuleSubService parentService)
        {
            if (Instance == null)
            {
                Instance = new TenantsIntegrityChecker(parentService);
            }
            else
            {
                Instance.ParentService = parentService;
            }

            return Instance;
        }

        public static TenantsIntegrityChecker Instance { get; private set; }

        /// <summary>
        /// Interval in minutes between automatic runs; zero or a negative value disables the timer
        /// in StartRecalculationTimer.
        /// </summary>
        [ConfigurationParam]
        public int TenantsIntegrityCheckInterval { get; set; }

        [ConfigurationParam]
        public int TenantsIntegrityCheckTimeoutPerEntityType
        {
            // Reading this goes through the ActionSynchronizer property, so even a read can
            // trigger synchronizer initialization through ParentService.
            get { return (int)ActionSynchronizer.ReserveUntilOffset.TotalSeconds; }
            // Values below 30 are raised to 30 seconds, e.g. 10 becomes a 30-second reservation
            // window per entity type, while 120 stays 120.
            set { ActionSynchronizer.ReserveUntilOffset = TimeSpan.FromSeconds(value < 30 ? 30 : value); }
        }

        /// <summary>
        /// Runs on service start; the first run is due 10 seconds later because no run has been
        /// recorded yet in this process.
        /// </summary>
        protected override void OnStart()
        {
            // Start recalculation timer
            StartRecalculationTimer();
        }
        protected override void OnStop()
        {
            // Stop recalculation timer
            StopRecalculationTimer();
        }

        /// <summary>
        /// Log errors, because there is no possibility to inform
        /// service client on server pull request schedule.
        /// The action synchronizer handles the concurrently request of several
        /// module server instances
        /// </summary>
        public void RecalculationTimerCallback(object target)
        {
            // Runs before the recalculation and catches its own errors, so a failure here still
            // lets the integrity check start.
            AssignTenantToUnassignedEntities();

            try
            {
                // Only the start can throw here (for example while reserving); errors inside the
                // background run are handled in RecalculateTenantInconsistenciesChunked.
                StartRecalculateTenantInconsistencies();    // Starts in separate thread
            }
            catch (Exception ex)
            {
                // Only the message of the outer exception is logged; the inner one gets the full
                // formatted log string.
                Logger.LogErrorFormat("Unexpected error while performing automatic recalculation of tenant inconsistences. Exception: {0}", ex.Message);
                if (ex.InnerException != null)
                {
                    Logger.LogErrorFormat("Inner Exception: {0}", Logger.FormatExceptionLogString(ex.InnerException));
                }
            }
        }

        /// <summary>
        /// Starts (or restarts) automatic integrity calculation.
        /// If the last calculation was less than 'TenantsIntegrityCheckInterval' minutes ago,
        /// it will start calculation within remaining minutes, otherwise next calculation will start 
        /// within 10 seconds (first calculation at MM startup).
        /// </summary>
        private void StartRecalculationTimer()
        {
            // Stop current timer
            StopRecalculationTimer();

            // Check if automatic integrity calculation is enabled...
            if (TenantsIntegrityCheckInterval <= 0)
            {
                // With the timer already stopped above, returning here leaves automatic checks off
                // until the next start.
                Logger.LogInfo(this, "StartRecalculationTimer", "", "Automatic integrity calculation disabled --> Return");
                return;
            }

            // Set default callback time after 10 seconds
            long txTimerCallback = 10000;

            // Set default interval
            long txTimerInterval = TenantsIntegrityCheckInterval * 60 * 1000;

            // If there is a last run, check when the next callback should start
            if (_statusTenantsIntegrityCheck.StartTime.HasValue)
            {
                // StartTime lives only in memory, so this branch is reached only after a run (or a
                // status query) in this process.
                Logger.LogInfo(this, "StartRecalculationTimer", "", string.Format("Last integrity calculation: {0}", _statusTenantsIntegrityCheck.StartTime));

                // Example with an interval of 60 minutes (3,600,000 ms): a last start 20 minutes
                // ago gives 1,200,000 ms elapsed, so the next callback is due in 2,400,000 ms; at
                // 70 minutes ago the 10-second default stays.
                double txMillisecondsLastRun = (DateTime.UtcNow - _statusTenantsIntegrityCheck.StartTime.Value).TotalMilliseconds;

                // Update callback if last run was less than one interval ago...
                if (txMillisecondsLastRun < txTimerInterval)
                {
                    // Whole milliseconds are needed because the timer takes long due times.
                    txTimerCallback = txTimerInterval - Convert.ToInt64(txMillisecondsLastRun);
                }
            }

            // Calculate callback interval for logging...
            int calculationStartsIn = txTimerCallback > 60 * 1000 ? Convert.ToInt32(txTimerCallback / 1000 / 60) : Convert.ToInt32(txTimerCallback / 1000);
            // Above one minute the logged value is whole minutes by integer division, e.g. 90,000
            // ms logs as 1 minute; at or below it, seconds, e.g. 10,000 ms logs as 10 seconds.
            string callbackIntervalUnit = txTimerCallback > 60 * 1000 ? "minutes" : "seconds";
            // Chooses the log wording from whether this process has recorded a start time yet.
            string preText = _statusTenantsIntegrityCheck.StartTime.HasValue ? "Next" : "First";

            // Log...
            Logger.LogInfo(this, "StartRecalculationTimer", "", string.Format("{0} integrity calculation will start in {1} {2}.",
                                                                                    preText,
                                                                                    calculationStartsIn,
                                                                                    callbackIntervalUnit));

            // Start timer
            if (_timerRecalculation == null || !_timerRecalculation.IsStarted)
            {
                // A stopped timer is rebuilt, so each restart uses the due time and interval
                // computed above.
                _timerRecalculation = new CallbackTimer(RecalculationTimerCallback, this, txTimerCallback, txTimerInterval);
            }
            // Also covers a timer that exists but was stopped, so only one running timer is kept.
            if (!_timerRecalculation.IsStarted)
            {
                Logger.LogDebug(this, "StartRecalculationTimer", "", "Starting integrity calculation timer...");
                // From here the callback first fires after the due time computed above, then
                // repeats every TenantsIntegrityCheckInterval minutes.
                _timerRecalculation.Start();
            }
        }

        /// <summary>
        /// Stops only a started timer; the object is kept and rebuilt on the next start.
        /// </summary>
        private void StopRecalculationTimer()
        {
            if (_timerRecalculation != null && _timerRecalculation.IsStarted)
            {
                // The log text names StartRecalculationTimer although this is the stop path.
                Logger.LogDebug(this, "StartRecalculationTimer", "", "Stopping integrity calculation timer...");
                _timerRecalculation.Stop();
            }
        }

        /// <summary>
        /// Initializes the synchronizer lazily through the parent's main module on first use, so
        /// ParentService must be set before any reservation or any access to
        /// TenantsIntegrityCheckTimeoutPerEntityType.
        /// </summary>
        public ActionSynchronizer ActionSynchronizer
        {
            get
            {
                // Checked on every access; once initialized, the same configured instance is
                // returned.
                if (!_ActionSynchronizer.Initialized)
                {
                    ParentService.MainModule.InitActionSynchronizerV2(_ActionSynchronizer);
                }

                return _ActionSynchronizer;
            }
        }

        /// <summary>
        /// Returns true only when a background run was started. It returns false if this instance
        /// already runs one or another instance holds the reservation. A tenantId of -1 means all
        /// tenants, null means entities visible globally, and a null entityTypes means all parent
        /// types.
        /// </summary>
        public bool StartRecalculateTenantInconsistencies(int? tenantId = -1, EntityTypes? entityTypes = null)
        {
            // Holding the lock across the running check, the reservation and the task start stops
            // two callers from both starting a run.
            lock (_statusTenantsIntegrityCheck)
            {
                // A local run is refused before asking the database, so this instance never
                // reserves twice.
                if (IsIntegrityRecalculationTaskRunning())
                {
                    return false;
                }

                // Reserve window...
                var reservationResult = ActionSynchronizer.ReserveAction(ParentService.ModuleServiceID, "IntegrityCheck", null, false);
                // A denied reservation means another server instance is inside its window; this is
                // not treated as an error.
                if (!reservationResult.Reserved)
                {
                    Logger.LogInfo(this, "RecalculateAllTenantInconsistencies", "", "Other server instance has got the window for integrity check, skipping process.");
                    return false;
                }

                // The start time is set before the task runs, so status queries and the timer see
                // the new run at once.
                _statusTenantsIntegrityCheck.SetStart();
                _taskIntegrityRecalculation = Task.Run(() =>
                {
                    // The initial reservation covers the first entity type; later types renew it
                    // inside this method.
                    RecalculateTenantInconsistenciesChunked(tenantId, entityTypes);
                });

                return true;
            }
        }
        /// <summary>
        /// Reports a copy of the run status. While a local task runs, the in-memory status is
        /// returned as is; otherwise it is rebuilt from the shared reservation, so a run on another
        /// instance is reported too.
        /// </summary>
        public TenantsIntegrityCheckStatus GetIntegrityCheckStatus()
        {
            lock (_statusTenantsIntegrityCheck)
            {
                // Returning a clone lets callers read it without holding the lock.
                if (IsIntegrityRecalculationTaskRunning()) return _statusTenantsIntegrityCheck.Clone();

                // Evaluate time offset from caller db-time and global db-time
                DateTime dbTimeUTC = Evtaria.DataAccess.EA.BaseDataManager.GetDBTimeUTC();
                // The difference between local and database UTC clocks. For example, a local
                // 12:00:05 against a database 12:00:00 gives +5 seconds, which is added to the
                // reservation times to show them on this machine's clock.
                var dbTimeUTCOffsetAbs = DateTime.UtcNow.Subtract(dbTimeUTC);

                // Check if action is active...
                var reservationTestResult = ActionSynchronizer.TestReserveAction(ParentService.ModuleServiceID, "IntegrityCheck", null);
                // A reservation that could be granted means no instance currently holds the
                // window, so the last reservation is shown as a finished run.
                if (reservationTestResult.Reserved)
                {
                    // Here the end time is when the last reservation expired, not the moment the
                    // work finished.
                    _statusTenantsIntegrityCheck.IsRunning = false;
                    _statusTenantsIntegrityCheck.StartTime = reservationTestResult.LastReservationInfo.ReservedFrom + dbTimeUTCOffsetAbs;
                    _statusTenantsIntegrityCheck.EndTime = reservationTestResult.LastReservationInfo.ReservedUntil + dbTimeUTCOffsetAbs;
                }
                else
                {
                    // Another instance holds the window, so the check is shown as running since
                    // that reservation began.
                    _statusTenantsIntegrityCheck.SetRunning(reservationTestResult.LastReservationInfo.ReservedFrom.Value + dbTimeUTCOffsetAbs);
                }

                return _statusTenantsIntegrityCheck.Clone();
            }
        }
        /// <summary>
        /// Does the actual run on the background task. Each selected type is processed in turn with
        /// the timeout from TenantsIntegrityCheckTimeoutPerEntityType, and users are informed at
        /// start, abort, completion or failure. The reservation is released in every case.
        /// </summary>
        private void RecalculateTenantInconsistenciesChunked(int? tenantId = -1, EntityTypes? entityTypes = null)
        {
            try
            {
                // Inform user of action started...
                ParentService.MainModule.SendInfoMessage("information", StringTable.INFO_TENANTS_INTEGRITY_CHECK_STARTED, (ushort)Evtaria.Xml.InfoMessages.ErrorCodes.Profiles.TenantsIntegrityCheckStarted);

                // Counts one past the number of types processed; for the first type it is 1, which
                // skips the renewal.
                int recalculationCounter = 1;
                // A flags filter may select several types; unselected types are skipped and do not
                // renew the reservation.
                foreach (EntityTypes parentEntityTypesForIntegrityCheck in ParentEntityTypesForIntegrityCheck)
                {
                    if (entityTypes == null || entityTypes.Value.HasFlag(parentEntityTypesForIntegrityCheck))
                    {
                        // Prolong action time if needed
                        if (recalculationCounter > 1)
                        {
                            // Each renewal extends the window by ReserveUntilOffset, so one entity
                            // type has to finish within that time or another instance may take
                            // over.
                            var reservationResult = ActionSynchronizer.ReserveAction(ParentService.ModuleServiceID, "IntegrityCheck", null, isRenewal: true);
                            if (!reservationResult.Reserved)
                            {
                                // The text "seams" is kept as written in the log output.
                                Logger.LogWarn(this, "RecalculateAllTenantInconsistencies", "", $"Other server instance has got the window for integrity check, but this instance is currently in loop {recalculationCounter} for checking integrity of type {parentEntityTypesForIntegrityCheck}. The timeout per Entity type seams to be too low. Cannot continue here.");
                                ParentService.MainModule.SendInfoMessage("warning", StringTable.INFO_TENANTS_INTEGRITY_CHECK_ABORTED, (ushort)Evtaria.Xml.InfoMessages.ErrorCodes.Profiles.TenantsIntegrityCheckAborted);

                                // Leaving here skips SetEnd and the completion message; the
                                // finally block still releases the reservation.
                                return;
                            }
                        }

                        // The three log branches match the tenantId meanings: null for globally
                        // visible entities, -1 for all, any other value for one tenant.
                        if (!tenantId.HasValue)
                        {
                            Logger.LogInfo(this, "RecalculateAllTenantInconsistencies", "", $"Calculating integrity for all global visible {parentEntityTypesForIntegrityCheck}s...");
                        }
                        else if (tenantId.Value == -1)
                        {
                            Logger.LogInfo(this, "RecalculateAllTenantInconsistencies", "", $"Calculating integrity for all {parentEntityTypesForIntegrityCheck}s...");
                        }
                        else
                        {
                            Logger.LogInfo(this, "RecalculateAllTenantInconsistencies", "", $"Calculating integrity for {parentEntityTypesForIntegrityCheck}s of tenant with id={tenantId}...");
                        }

                        // Ensure valid timeout
                        var timeout = TenantsIntegrityCheckTimeoutPerEntityType < 30 ? 30 : TenantsIntegrityCheckTimeoutPerEntityType;

                        // Start recalculation...
                        TenantDataManager.RecalculateTenantInconsistencies(timeout, tenantId, parentEntityTypesForIntegrityCheck);

                        // Incremented only for types that were processed, so the renewal above
                        // happens before every selected type after the first.
                        recalculationCounter++;
                    }
                }

                // Marks the end before the log below, which reads both StartTime and EndTime to
                // compute the duration.
                _statusTenantsIntegrityCheck.SetEnd();

                // Turns the counter into the number of processed types, e.g. three selected types
                // leave it at 4 and log 3; if the filter matched none, it logs 0.
                recalculationCounter--;
                Logger.LogInfo(this, "RecalculateAllTenantInconsistencies", "", $"Integrity check for {recalculationCounter} entity types finished in {((DateTime)_statusTenantsIntegrityCheck.EndTime).Subtract((DateTime)_statusTenantsIntegrityCheck.StartTime).TotalSeconds.ToString("0.###")} seconds.");

                ParentService.MainModule.SendInfoMessage("information", StringTable.INFO_TENANTS_INTEGRITY_CHECK_COMPLETED, (ushort)Evtaria.Xml.InfoMessages.ErrorCodes.Profiles.TenantsIntegrityCheckCompleted);

                // Only a completed run sends the reload; aborted or failed runs do not.
                SendCommandReloadTenantInconsistencies();
            }
            catch (Exception err)
            {
                // The error is stored by resource key so status readers can show it, and the
                // exception is then logged and reported to the kernel with the failure code.
                _statusTenantsIntegrityCheck.SetError(StringTable.ResourceManager, "ERROR_INTEGRITY_CHECK");
                ExceptionManager.HandleException(StringTable.SYSLOG_ERROR_INTEGRITY_CHECK, err, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, this.Logger, this.ParentService, (ushort)Evtaria.Xml.InfoMessages.ErrorCodes.Profiles.TenantsIntegrityCheckFailed);
            }
            finally
            {
                // Errors from releasing are swallowed so they cannot replace the run's outcome or
                // escape the background task.
                try
                {
                    // Release window...
                    ActionSynchronizer.ReleaseAction(ParentService.ModuleServiceID, "IntegrityCheck", null);
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Created, waiting and running states count as active; RanToCompletion, Faulted and
        /// Canceled do not, which lets a new run start.
        /// </summary>
        private bool IsIntegrityRecalculationTaskRunning()
        {
            if (_taskIntegrityRecalculation == null) return false;

            switch (_taskIntegrityRecalculation.Status)
            {
                case TaskStatus.Created:
                case TaskStatus.WaitingForActivation:
                case TaskStatus.WaitingToRun:
                case TaskStatus.Running:
                case TaskStatus.WaitingForChildrenToComplete:
                    return true;

                default:
                    return false;
            }
        }
        /// <summary>
        /// Reads the allowed tenantless entity types from the module settings and passes them to
        /// the data layer, which returns how many entities it assigned. Errors are logged at info
        /// level and swallowed, so the timer callback keeps going.
        /// </summary>
        public void AssignTenantToUnassignedEntities()
        {
            try
            {
                // Assign tenants to unassigned entities...
                TenantEntityTypes allowedTenantLessEntityTypes = ((MainModule)OperationsModuleMain.Instance).ModuleSettings.AllowedTenantlessEntityTypes;
                // The complement of the allowed set is the set of types that must carry a tenant;
                // it is used only for logging.
                TenantEntityTypes unallowedTenantedLessEntityTypes = EnumHelper.FlagsInvert(allowedTenantLessEntityTypes);
                // None here means every type may be tenantless; the data call below still runs
                // with the allowed set.
                if (unallowedTenantedLessEntityTypes == TenantEntityTypes.None)
                {
                    Logger.LogInfo(this, "AssignTenantToUnassignedEntities", "",
                        "All entities are allowed to be tenantless.");
                }
                else
                {
                    Logger.LogInfo(this, "AssignTenantToUnassignedEntities", "",
                        "Assigning tenants to unallowed tenantless entities of type(s) " + EnumHelper.FlagsToString(unallowedTenantedLessEntityTypes) + "...");
                }
                // Called even when all types are allowed, so the data layer decides whether any
                // work remains.
                Int32 assignedEntitiesCount = TenantDataManager.AssignTenantToUnassignedEntities(allowedTenantLessEntityTypes);
                if (assignedEntitiesCount > 0)
                {
                    Logger.LogInfo(this, "AssignTenantToUnassignedEntities", "",
                        string.Format("{0} unallowed tenantless entities assigned to default tenant or ALL tenant.",
                                      assignedEntitiesCount));
                }
                else if (unallowedTenantedLessEntityTypes != TenantEntityTypes.None)
                {
                    Logger.LogInfo(this, "AssignTenantToUnassignedEntities", "",
                                   "No unallowed tenantless entities found.");
                }
            }
            catch (Exception ex)
            {
                Logger.LogInfo(this, "AssignTenantToUnassignedEntities", "",
                               "Error during assigning tenants to unallowed tenantless entities: "
                               + Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Checks one entity synchronously on the caller's thread across all tenants (-1). It does
        /// not take the shared reservation or update the run status, reads back only that entity's
        /// inconsistencies, and then asks the policy manager to reload.
        /// </summary>
        public TenantsIntegrityCheckResult RecalculateTenantInconsistencies(EntityTypes entityType, Int32 entityId)
        {
            // USED BY ENTITIES... DONT CHANGE THE NAME OR NAMESPACE!

            try
            {
                var result = new TenantsIntegrityCheckResult();

                Logger.LogInfo(this, "RecalculateTenantInconsistencies", "", string.Format("Calculating integrity of {0} with id {1}...", entityType, entityId));

                // Ensure valid timeout
                var timeout = TenantsIntegrityCheckTimeoutPerEntityType < 30 ? 30 : TenantsIntegrityCheckTimeoutPerEntityType;

                // Start recalculation...
                TenantDataManager.RecalculateTenantInconsistencies(timeout, -1, entityType, entityId: entityId);

                // Get recalculation result...
                var inconsistencies = GetTenantInconsistencies(-1, entityType, entityId: entityId); // Get all for safety, only this entity results are returned

                // The result carries the list found for this entity; its Count is logged below.
                result.SetEnd(inconsistencies);

                Logger.LogInfo(this, "RecalculateTenantInconsistencies", "", string.Format("{0} inconsistencies for {1} with id {2} found...", inconsistencies.Count, entityType, entityId));

                // Notify
                SendCommandReloadTenantInconsistencies();

                // The catch below only rethrows, so callers get the original exception and stack.
                return result;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Builds a command message from this module's service address to the Internal Policy
        /// Manager module, asking it to reload tenant inconsistencies, and sends it through the
        /// main module.
        /// </summary>
        private void SendCommandReloadTenantInconsistencies()
        {
            CXMLMessage requestInconsistencyReload =
                CXMLMessage.CreateCommandMessage(0, ParentService.MainModule.GetServiceFrom(true),
                                                 CXMLMessage.CreateModuleAddress("Internal Policy Manager"),
                                                 "ReloadTenantInconsistencies");
            requestInconsistencyReload.PutNode("mm_message/mm_header/@sys_options", 128); // NO_HISTORY
            ParentService.MainModule.SendMessage(requestInconsistencyReload);
        }

        /// <summary>
        /// Passes the filters straight to the data layer; a null filter does not narrow results,
        /// and a tenantId of -1 covers all tenants, matching its use above.
        /// </summary>
        public List<TenantInconsistencyInfo> GetTenantInconsistencies(int? tenantId = -1, EntityTypes? entityTypes = null, EntityRelationTypes? relationTypes = null, int? entityId = null)
        {
            return TenantDataManager.GetTenantInconsistencies(tenantId, entityTypes, relationTypes, entityId);
        }
    }
}
