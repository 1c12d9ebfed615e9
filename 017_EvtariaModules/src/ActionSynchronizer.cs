/*
 * Decides through a database whether this server instance may reserve a named action of a module
 * service, and keeps the answers in memory so that repeated checks can skip the database. Two call
 * families exist. The string-keyed one runs an ODBC-style stored procedure call and caches
 * reserved-until times by "Module/Service/Action". The int-keyed one first turns serviceId and
 * action into a numeric reservation id through GetReserveID, then delegates to
 * ServiceActionSynchDataManager and caches ServiceActionSynchInfo objects. Init should run before
 * the int-keyed calls, because ModuleId and ServerInstanceId go into every lookup. All cache reads
 * and writes happen under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;
using Evtaria.Xml;
using SqlServerStandIn;

namespace Evtaria.Modules
{
    /// <summary>
    /// Synhhronizes Actions of Modules and its intances
    /// </summary>
    public class ActionSynchronizer
    {
        /// <summary>
        /// Length of a reservation. The legacy path sends it as whole seconds, truncated, so 90.7 s
        /// becomes 90. The int path caches a reservation only when this value is positive.
        /// </summary>
        public TimeSpan ReserveUntilOffset { get; set; } = TimeSpan.Zero;
        /// <summary>
        /// Sent to the database with every reservation attempt. ReleaseAction ignores it and passes
        /// TimeSpan.Zero.
        /// </summary>
        public TimeSpan ReservationTimeout { get; set; } = TimeSpan.Zero;
        /// <summary>
        /// Read only by TestReserveAction. ReserveAction and ReleaseAction build their own option
        /// flags.
        /// </summary>
        public ServiceActionSynchOptions ReservationOptions { get; set; } = ServiceActionSynchOptions.None;
        public TimeSpan? ClearEntriesAutomaticallyOlderThan { get; set; } = null; // no need, because all entries are overwritten due to primary key Module/Service/InstanceID/Action
        /// <summary>
        /// When false, neither reservation cache is read or written, so every check reaches the
        /// database. ReserveActionIDs is still used either way.
        /// </summary>
        public bool UseChache { get; set; } = true;

        /// <summary>
        /// Returns null when no reservation is found, as well as when one exists without a
        /// ReservedFrom.
        /// </summary>
        public DateTime? GetReservedBegin(int? serviceId, string action, bool refresh = false)
        {
            return GetReservation(serviceId, action, refresh)?.ReservedFrom;
        }

        /// <summary>
        /// Cached entries win unless refresh is true. A null result from the database is not
        /// cached, so a missing reservation is looked up again on the next call.
        /// </summary>
        public ServiceActionSynchInfo GetReservation(int? serviceId, string action, bool refresh = false)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException(nameof(action), "action must not be null or empty");
            }

            // Resolving the id may query the database and throws ApplicationException when no
            // valid id comes back. It takes the same lock itself, which is allowed because C#
            // locks are reentrant.
            var reserverActionId = GetReserveID(serviceId, action);

            lock (this)
            {
                if (UseChache && !refresh && ReservationsCache.TryGetValue(reserverActionId, out ServiceActionSynchInfo actionSynchInfo))
                {
                    return actionSynchInfo;
                }

                var reservationInfo = ServiceActionSynchDataManager.GetReservation(reserverActionId);
                if (reservationInfo != null && UseChache)
                {
                    ReservationsCache[reserverActionId] = reservationInfo;
                }
                return reservationInfo;
            }
        }


        /// <summary>
        /// Legacy cache: key "Module/Service/Action", value the locally computed reserved-until
        /// time.
        /// </summary>
        private Dictionary<string, DateTime> m_dictReservations = new Dictionary<string, DateTime>();
        /// <summary>
        /// Throttle for the cleanup methods. It starts at construction time, so the first cleanup
        /// can only run once a minute has passed.
        /// </summary>
        private DateTime m_dtLastClearEntries = DateTime.UtcNow;
        /// <summary>
        /// Int-path cache, keyed by the numeric reservation id from GetReserveID.
        /// </summary>
        private Dictionary<int, ServiceActionSynchInfo> ReservationsCache { get; } = new Dictionary<int, ServiceActionSynchInfo>();
        /// <summary>
        /// Maps serviceId digits followed by the action name, or the action alone when serviceId is
        /// null, to a reservation id. For example, serviceId 12 and "Send" give the key "12Send".
        /// </summary>
        private Dictionary<string, int> ReserveActionIDs { get; } = new Dictionary<string, int>();

        public ActionSynchronizer()
        {
            // InstanceID identifies this machine in the legacy stored procedure and in the legacy
            // cleanup.
            InstanceID = Environment.MachineName;
            ReserveUntilOffset = TimeSpan.Zero;
            ReservationTimeout = TimeSpan.Zero;
            UseChache = true;
            ClearEntriesAutomaticallyOlderThan = null;
        }


        [Obsolete("InstanceID as string is used in V1 only")]
        public string InstanceID { get; set; }

        [Obsolete("Odbc is used in V1 only")]
        public string DBConnectionString { get; set; }

        /// <summary>
        /// LastReserveBegin is filled only by the int-keyed methods. Legacy results leave it null.
        /// </summary>
        public struct ReservationResult
        {
            public bool Reserved { get; set; }
            public bool OtherReservationDiscarded { get; set; }
            public DateTime? LastReserveBegin { get; set; }
        }

        [Obsolete("Use ReserveAction(int serviceId, string action, ...)")]
        public ReservationResult ReserveAction(string strModule, string strService, string strAction, DateTime? dtSynchronizationTimestamp)
        {
            return ReserveAction(strModule, strService, strAction, dtSynchronizationTimestamp, ReserveUntilOffset);
        }

        /// <summary>
        /// Steps: validate the arguments, optionally clean up, answer from the cache if it is still
        /// valid, otherwise call the stored procedure and update the cache from its return code.
        /// </summary>
        [Obsolete("Use ReserveAction(int serviceId, string action, ...)")]
        public ReservationResult ReserveAction(string strModule, string strService, string strAction, DateTime? dtSynchronizationTimestamp, TimeSpan tsReserveUntilOffset)
        {
            if (string.IsNullOrEmpty(strModule))
                throw new ArgumentNullException(nameof(strModule), "Module must not be null or empty.");
            if (string.IsNullOrEmpty(strService))
                throw new ArgumentNullException(nameof(strService), "Service must not be null or empty.");
            if (string.IsNullOrEmpty(strAction))
                throw new ArgumentNullException(nameof(strAction), "Action must not be null or empty.");
            // The connection string is needed only by the legacy path, so it is checked here
            // rather than in the constructor.
            if (string.IsNullOrEmpty(DBConnectionString))
                throw new InvalidOperationException("DBConnectionString must not be null or empty.");

            // Cleanup runs only when the caller supplies a timestamp.
            if (dtSynchronizationTimestamp != null)
            {
                ClearExpiredEntries(strModule, strService, dtSynchronizationTimestamp.Value);
            }

            string strKey = String.Format("{0}/{1}/{2}", strModule, strService, strAction);
            lock (this)
            {
                // dtNow keeps the caller's milliseconds, because trimming happens later. Cached
                // expiry times are therefore based on the untrimmed value.
                DateTime dtNow = dtSynchronizationTimestamp != null ? dtSynchronizationTimestamp.Value : DateTime.UtcNow;
                if (UseChache && m_dictReservations.ContainsKey(strKey))
                {
                    DateTime dtReservedUntil = m_dictReservations[strKey];
                    // A cached entry that has not yet expired counts as reserved without asking
                    // the database. For example, reserved until 10:05:00 with now at 10:04:59
                    // gives Reserved = true.
                    if (dtReservedUntil.CompareTo(dtNow) >= 0)
                    {
                        // not yet expired
                        return new ReservationResult
                        {
                            Reserved = true,
                            OtherReservationDiscarded = false
                        };
                    }
                }

                // Milliseconds are trimmed only for the value sent to the database. A null
                // timestamp stays null and is sent as DBNull.
                dtSynchronizationTimestamp = DateTimeHelper.RemoveMilliseconds(dtSynchronizationTimestamp);

                try
                {
                    // try insert into db
                    // The call goes through the SQL Server connection, which takes ODBC's call form.
                    DbCommand cmd = new SqlServerConnection(DBConnectionString).CreateCommand();
                    cmd.CommandText = "{? = call sp_ReserveServiceAction (?, ?, ?, ?, ?, ?, ?) }";
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The return-value parameter is added first to match the leading "? =".
                    // Parameters bind to the ? markers by position, so the order of the
                    // AddParameter calls must follow the procedure's parameter order.
                    DbParameter parReturnValue = AddParameter(cmd, "@RETURN_VALUE", DbType.Int32, null); parReturnValue.Direction = ParameterDirection.ReturnValue;
                    AddParameter(cmd, "@Module", DbType.String, strModule);
                    AddParameter(cmd, "@Service", DbType.String, strService);
                    AddParameter(cmd, "@InstanceID", DbType.String, InstanceID);
                    AddParameter(cmd, "@Action", DbType.String, strAction);
                    AddParameter(cmd, "@ReserveCurrentTime", DbType.DateTime, (dtSynchronizationTimestamp != null ? (object)dtSynchronizationTimestamp.Value : System.DBNull.Value));
                    // TotalSeconds is cast to int, so any fraction of a second is dropped.
                    AddParameter(cmd, "@ReserveUntilOffset", DbType.Int32, (int)tsReserveUntilOffset.TotalSeconds);
                    AddParameter(cmd, "@ReservationTimeout", DbType.Int32, (int)this.ReservationTimeout.TotalSeconds);
                    // The command's connection is disposed when the block ends, whichever return
                    // path is taken.
                    using (DbConnection conn = cmd.Connection)
                    {
                        conn.Open();

                        cmd.ExecuteNonQuery();
                        conn.Close();

                        // Return codes 1 and 2 mean this instance holds the reservation. Any other
                        // value is treated as held by someone else.
                        if ((int)parReturnValue.Value == 1 || (int)parReturnValue.Value == 2)
                        {
                            // reserved
                            if (UseChache)
                            {
                                // The cache expiry is dtNow plus the offset. With a zero offset
                                // the entry equals dtNow, so a later call only hits the cache if
                                // its time is not past that instant.
                                m_dictReservations[strKey] = dtNow.Add(tsReserveUntilOffset);
                            }
                            return new ReservationResult
                            {
                                Reserved = true,
                                OtherReservationDiscarded = (int)parReturnValue.Value == 2 // 2: reserved, but discarded other reservation entries
                            };
                        }
                        else
                        {
                            // other reservation
                            if (UseChache && m_dictReservations.ContainsKey(strKey))
                            {
                                // Dropping the stale entry makes the next call ask the database
                                // again instead of trusting old local state.
                                m_dictReservations.Remove(strKey);
                            }
                            return new ReservationResult
                            {
                                Reserved = false,
                                OtherReservationDiscarded = false
                            };
                        }
                    }
                }
                catch (Exception e)
                {
                    // typically because of primary key violation exception
                    throw e;
                }
            }
        }

        /// <summary>
        /// Returns the parameter so the caller can still change it, for example to set the
        /// return-value direction.
        /// </summary>
        private static DbParameter AddParameter(DbCommand cmd, string strName, DbType type, object value)
        {
            DbParameter parameter = cmd.CreateParameter();
            parameter.ParameterName = strName;
            parameter.DbType = type;
            parameter.Value = value;
            cmd.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Reserves synchronization for a specific Action of a specific Module/Service.
        /// Reservation-Info:
        /// 1. Using CXMLMessage: Module/Service is determined by message sender address field
        ///    * Action is the SendMessage method by default
        /// </summary>
        /// <param name="dtSynchronizationTimestamp">Time of synchronization last run</param>
        [Obsolete("Use ReserveAction(int serviceId, string action, ...)")]
        public ReservationResult ReserveMessageAction(CXMLMessage xmlMessage, DateTime? dtSynchronizationTimestamp = null, string strAction = "SendMessage")
        {
            // Module and service come from the message's sender address. The legacy ReserveAction
            // then applies the default offset.
            ModuleServiceAddress address = xmlMessage.GetServiceAddressFrom();
            return ReserveAction(address.ModuleName, address.ServiceName, strAction, dtSynchronizationTimestamp, ReserveUntilOffset);
        }

        /// <summary>
        /// Deletes this instance's rows for the module and service whose ReservedUntil is older
        /// than timestamp minus ClearEntriesAutomaticallyOlderThan. For example, timestamp 12:00:00
        /// with a one-hour age removes rows reserved until before 11:00:00. It is skipped when no
        /// age is set or when the last run was under a minute ago.
        /// </summary>
        private void ClearExpiredEntries(string strModule, string strService, DateTime dtSynchronizationTimestamp)
        {
            if (!this.ClearEntriesAutomaticallyOlderThan.HasValue)
                return;
            // check back 1 minute too
            if (this.m_dtLastClearEntries.AddMinutes(1) > DateTime.UtcNow)
                return;

            DateTime dtClearEntryBeforeTime = DateTimeHelper.RemoveMilliseconds(dtSynchronizationTimestamp.Subtract(this.ClearEntriesAutomaticallyOlderThan.Value));
            try
            {
                // The ? markers are positional, so the four parameters below must stay in this
                // order. Their names only label them.
                OdbcCommand cmd = new OdbcCommand("DELETE FROM [dbo].[ServiceActionSynch] WHERE [Module]=? AND [Service]=? AND [InstanceID]=? AND [ReservedUntil] < ?");
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@Module", OdbcType.VarChar, 255).Value = strModule;
                cmd.Parameters.Add("@Service", OdbcType.VarChar, 255).Value = strService;
                cmd.Parameters.Add("@InstanceID", OdbcType.VarChar, 255).Value = this.InstanceID;
                cmd.Parameters.Add("@ReservedUntil", OdbcType.DateTime).Value = dtClearEntryBeforeTime;
                using (OdbcConnection conn = new OdbcConnection(this.DBConnectionString))
                {
                    cmd.Connection = conn;
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            catch
            {
                // ignore any error
            }
            finally
            {
                // The time is recorded even after a failed attempt, so errors also wait a minute
                // before retrying.
                this.m_dtLastClearEntries = DateTime.UtcNow;
            }
        }


        /// <summary>
        /// gets ModuleID (only set by Framework)
        /// </summary>
        public int ModuleId { get; private set; } = 0;

        /// <summary>
        /// gets ServiceInstanceID (only set by Framework)
        /// </summary>
        public int ServerInstanceId { get; private set; } = 0;


        /// <summary>
        /// Sets the current ModuleID and ServiceInstanceID.
        /// Method is being called by Framework only.
        /// </summary>
        public void Init(int moduleId, int serverInstanceId)
        {
            this.ModuleId = moduleId;
            this.ServerInstanceId = serverInstanceId;
        }

        /// <summary>
        /// Both ids must be positive. The int-keyed methods do not check this themselves.
        /// </summary>
        public bool Initialized => ModuleId > 0 && ServerInstanceId > 0;

        public struct ReservationTestResult
        {
            public bool Reserved { get; set; }
            public bool OtherReservationDiscarded { get; set; }
            public ServiceActionSynchInfo LastReservationInfo { get; set; }
        }

        /// <summary>
        /// Uses the same cache shortcut as ReserveAction but runs no cleanup and never writes the
        /// cache. Any positive result counts as reserved, and 2 also reports that other entries
        /// were discarded.
        /// </summary>
        public ReservationTestResult TestReserveAction(int? serviceId, string action, DateTime? dtSynchronizationTimestamp = null)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException(nameof(action), "action must not be null or empty");
            }

            var reserveActionId = GetReserveID(serviceId, action);

            lock (this)
            {
                var dtNow = dtSynchronizationTimestamp != null ? dtSynchronizationTimestamp.Value : DateTime.UtcNow;
                if (UseChache && ReservationsCache.TryGetValue(reserveActionId, out ServiceActionSynchInfo actionSynchInfo))
                {
                    if (actionSynchInfo.ReservedFrom != null && actionSynchInfo.ReservedFrom.Value.CompareTo(dtNow) >= 0)
                    {
                        // not yet expired
                        return new ReservationTestResult
                        {
                            Reserved = true,
                            OtherReservationDiscarded = false,
                            LastReservationInfo = actionSynchInfo
                        };
                    }
                }

                try
                {
                    // Options come from ReservationOptions. Id is replaced if the first attempt
                    // reports -1.
                    var synchInfo = new ServiceActionSynchInfo
                    {
                        Action = action,
                        Id = reserveActionId,
                        ModuleId = this.ModuleId,
                        ModuleServiceId = serviceId,
                        Options = this.ReservationOptions
                    };

                    int result = ServiceActionSynchDataManager.TestReserveServiceAction(synchInfo, dtSynchronizationTimestamp, this.ReserveUntilOffset, this.ReservationTimeout, out var lastReservationInfo);

                    // -1 triggers one retry with an id reloaded from the database. Whatever the
                    // retry returns is final.
                    if (result == -1)
                    {
                        synchInfo.Id = this.GetReserveID(serviceId, action, true);
                        result = ServiceActionSynchDataManager.TestReserveServiceAction(synchInfo, dtSynchronizationTimestamp, this.ReserveUntilOffset, this.ReservationTimeout, out lastReservationInfo);
                    }

                    return new ReservationTestResult
                    {
                        Reserved = result > 0,
                        OtherReservationDiscarded = result == 2,
                        LastReservationInfo = lastReservationInfo
                    };
                }
                catch (Exception ex)
                {
                    // typically because of primary key violation exception
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Flow: resolve the id, optionally clean up, return early on a valid cache hit, call the
        /// data manager (retrying once on -1), then update or drop the cache entry depending on the
        /// outcome.
        /// </summary>
        public ReservationResult ReserveAction(int? serviceId, string action, DateTime? dtSynchronizationTimestamp = null, bool isRenewal = false)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException(nameof(action), "action must not be null or empty");
            }

            var reserveActionId = GetReserveID(serviceId, action);

            if (dtSynchronizationTimestamp != null)
            {
                // Cleanup runs outside the lock and only when a timestamp is supplied.
                ClearExpiredEntries(serviceId, dtSynchronizationTimestamp.Value);
            }

            lock (this)
            {
                var dtNow = dtSynchronizationTimestamp != null ? dtSynchronizationTimestamp.Value : DateTime.UtcNow;
                if (UseChache && ReservationsCache.TryGetValue(reserveActionId, out ServiceActionSynchInfo actionSynchInfo))
                {
                    // A cache hit reports the cached ReservedFrom as LastReserveBegin and skips
                    // the database entirely.
                    if (actionSynchInfo.ReservedFrom != null && actionSynchInfo.ReservedFrom.Value.CompareTo(dtNow) >= 0)
                    {
                        // not yet expired
                        return new ReservationResult
                        {
                            Reserved = true,
                            OtherReservationDiscarded = false,
                            LastReserveBegin = actionSynchInfo.ReservedFrom.Value
                        };
                    }
                }

                var options = ServiceActionSynchOptions.None;

                // A renewal asks the database to keep the original reservation begin instead of
                // moving it to now.
                if (isRenewal)
                {
                    options |= ServiceActionSynchOptions.KeepReserveBeginOnRenewal;
                }

                try
                {
                    int result = ServiceActionSynchDataManager.ReserveServiceAction(reserveActionId, this.ServerInstanceId, dtSynchronizationTimestamp, this.ReserveUntilOffset, this.ReservationTimeout, (int)options, out var lastReserveBegin);


                    // -1 leads to one retry with an id reloaded from the database. The reloaded id
                    // is also used for the cache key below.
                    if (result == -1)
                    {
                        reserveActionId = this.GetReserveID(serviceId, action, true);
                        result = ServiceActionSynchDataManager.ReserveServiceAction(reserveActionId, this.ServerInstanceId, dtSynchronizationTimestamp, this.ReserveUntilOffset, this.ReservationTimeout, (int)options, out lastReserveBegin);
                    }

                    if (result == 1 || result == 2)
                    {
                        // reserved
                        if (UseChache)
                        {
                            // With a zero or negative offset, reservations are never cached, so
                            // every call reaches the database.
                            if (ReserveUntilOffset.TotalSeconds > 0)
                            {
                                if (ReservationsCache.TryGetValue(reserveActionId, out ServiceActionSynchInfo chachedActionSynchInfo))
                                {
                                    // The cached object is updated in place, so objects returned
                                    // earlier by GetReservation see the new times too.
                                    chachedActionSynchInfo.ReservedFrom = dtNow;
                                    chachedActionSynchInfo.ReservedUntil = dtNow.Add(ReserveUntilOffset);
                                }
                                else
                                {
                                    // ServerTimestamp stays null because this entry is built
                                    // locally, not read from the database.
                                    ReservationsCache[reserveActionId] = new ServiceActionSynchInfo
                                    {
                                        Id = reserveActionId,
                                        ModuleId = this.ModuleId,
                                        ModuleServiceId = serviceId,
                                        ServerInstanceId = this.ServerInstanceId,
                                        ReservedFrom = dtNow,
                                        ReservedUntil = dtNow.Add(ReserveUntilOffset),
                                        ServerTimestamp = null,
                                        Action = action,
                                        Options = options
                                    };
                                }
                            }
                        }

                        return new ReservationResult
                        {
                            Reserved = true,
                            OtherReservationDiscarded = result == 2, // 2: reserved, but discarded other reservation entries
                            LastReserveBegin = lastReserveBegin
                        };
                    }
                    else
                    {
                        // other reservation
                        if (UseChache && ReservationsCache.ContainsKey(reserveActionId))
                        {
                            // Losing the reservation removes the local entry, so the cache never
                            // reports a reservation another instance holds.
                            ReservationsCache.Remove(reserveActionId);
                        }

                        return new ReservationResult
                        {
                            Reserved = false,
                            OtherReservationDiscarded = false,
                            LastReserveBegin = lastReserveBegin
                        };
                    }
                }
                catch (Exception ex)
                {
                    // typically because of primary key violation exception
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Releasing drops the cache entry first, then calls ReserveServiceAction with zero offset
        /// and timeout and the keep-begin flag. The result always has Reserved = false.
        /// </summary>
        public ReservationResult ReleaseAction(int? serviceId, string action, DateTime? dtSynchronizationTimestamp = null)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException(nameof(action), "action must not be null or empty");
            }

            var reserveActionId = GetReserveID(serviceId, action);

            if (dtSynchronizationTimestamp != null)
            {
                ClearExpiredEntries(serviceId, dtSynchronizationTimestamp.Value);
            }

            lock (this)
            {
                if (UseChache && ReservationsCache.ContainsKey(reserveActionId))
                {
                    ReservationsCache.Remove(reserveActionId);
                }

                var options = ServiceActionSynchOptions.KeepReserveBeginOnRenewal;

                try
                {
                    int result = ServiceActionSynchDataManager.ReserveServiceAction(reserveActionId, this.ServerInstanceId, dtSynchronizationTimestamp, TimeSpan.Zero, TimeSpan.Zero, (int)options, out DateTime? lastReserveBegin);

                    // -1 leads to one retry with an id reloaded from the database.
                    if (result == -1)
                    {
                        reserveActionId = this.GetReserveID(serviceId, action, true);
                        result = ServiceActionSynchDataManager.ReserveServiceAction(reserveActionId, this.ServerInstanceId, dtSynchronizationTimestamp, TimeSpan.Zero, TimeSpan.Zero, (int)options, out lastReserveBegin);
                    }

                    return new ReservationResult
                    {
                        Reserved = false,
                        OtherReservationDiscarded = result == 2, // 2: reserved, but discarded other reservation entries
                        LastReserveBegin = lastReserveBegin
                    };
                }
                catch (Exception ex)
                {
                    // typically because of primary key violation exception
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Removes the database reservation, then forgets the cached id, so a later call for the
        /// same action fetches a fresh one.
        /// </summary>
        public bool DeleteAction(int? serviceId, string action)
        {
            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException(nameof(action), "action must not be null or empty");
            }

            var deletionResult = DeleteActionInternal(serviceId, action);

            // This key must be built exactly as in GetReserveID, or the wrong entry would be
            // removed.
            string actionKey = serviceId.HasValue ? $"{serviceId.Value}{action}" : action;
            lock (this)
            {
                ReserveActionIDs.Remove(actionKey);
            }

            return deletionResult;
        }

        /// <summary>
        /// If the first delete returns false, the id is reloaded from the database and the delete
        /// runs once more. That second result is returned.
        /// </summary>
        private bool DeleteActionInternal(int? serviceId, string action)
        {
            var reserveActionId = GetReserveID(serviceId, action);

            lock (this)
            {
                if (UseChache && ReservationsCache.ContainsKey(reserveActionId))
                {
                    ReservationsCache.Remove(reserveActionId);
                }

                try
                {
                    if (ServiceActionSynchDataManager.DeleteReservation(reserveActionId, this.ServerInstanceId))
                    {
                        return true;
                    }
                    else
                    {
                        reserveActionId = this.GetReserveID(serviceId, action, true);
                        return ServiceActionSynchDataManager.DeleteReservation(reserveActionId, this.ServerInstanceId);
                    }
                }
                catch (Exception ex)
                {
                    // typically because of primary key violation exception
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the cached id unless refreshFromDB is true or the key is unknown. In that case
        /// it queries the database, rejects any result below 1 with ApplicationException, and
        /// stores the new id for later calls.
        /// </summary>
        private int GetReserveID(int? serviceId, string action, bool refreshFromDB = false)
        {
            string actionKey = serviceId.HasValue ? $"{serviceId.Value}{action}" : action;

            lock (this)
            {
                if (refreshFromDB || !ReserveActionIDs.TryGetValue(actionKey, out int reserveActionId))
                {
                    reserveActionId = ServiceActionSynchDataManager.GetServiceActionSynchID(this.ModuleId, serviceId, action);
                    if (reserveActionId < 1)
                    {
                        throw new ApplicationException(string.Format("Error initializing Service action {0} for service {1}. DB-Result: {2}.", action, serviceId, reserveActionId));
                    }

                    ReserveActionIDs[actionKey] = reserveActionId;
                }

                return reserveActionId;
            }
        }

        /// <summary>
        /// Int-path cleanup with the same two early exits as the legacy version. It passes module,
        /// service and server instance to the data manager and records the run time only after that
        /// call returns.
        /// </summary>
        private void ClearExpiredEntries(int? serviceId, DateTime dtSynchronizationTimestamp)
        {
            if (!this.ClearEntriesAutomaticallyOlderThan.HasValue)
                return;

            // check back 1 minute too
            if (this.m_dtLastClearEntries.AddMinutes(1) > DateTime.UtcNow)
                return;

            var dtClearEntryBeforeTime = dtSynchronizationTimestamp.Subtract(this.ClearEntriesAutomaticallyOlderThan.Value);

            ServiceActionSynchDataManager.ClearServiceActionsOldThan(this.ModuleId, serviceId, this.ServerInstanceId);

            this.m_dtLastClearEntries = DateTime.UtcNow;
        }
    }
}
