using System;
using System.Linq;
using System.Data.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;

namespace Evtaria.DataAccess.EA.Modules
{
    /// <summary>
    /// Reservation helpers that let server instances in a cluster agree through the database on
    /// which instance carries out a shared action.
    /// </summary>
    public class ServiceActionSynchDataManager : BaseDataManager
    {
        #region Service action synchronization

        /// <summary>
        /// Gets the action synchronization ID (or creates it if it not exists).
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentException">
        /// moduleId - moduleId must be greater than zero
        /// or
        /// serviceId - serviceId must be greater than zero or null
        /// </exception>
        /// <exception cref="System.ArgumentNullException">action - action must not be null or empty</exception>
        public static int GetServiceActionSynchID(int moduleId, int? serviceId, string action)
        {
            // Checked before opening a context so bad arguments never reach the stored procedure.
            if (moduleId < 1)
            {
                throw new ArgumentException("moduleId", "moduleId must be greater than zero");
            }

            if (serviceId.HasValue && serviceId.Value < 1)
            {
                throw new ArgumentException("serviceId", "serviceId must be greater than zero or null");
            }

            if (string.IsNullOrWhiteSpace(action))
            {
                throw new ArgumentNullException("action", "action must not be null or empty");
            }

            // The stored procedure returns the ID of the existing entry for this module, service
            // and action, or creates one.
            using (var dbContext = GetDataContext())
            {
                return dbContext.sp_ServiceActionGetID(moduleId, serviceId, action);
            }
        }

        /// <summary>
        /// Checks if the action with ID 'reserveId' could be reserved by the server instance with ID 'serverInstanceId'.
        /// </summary>
        /// <param name="reserveId">The reserve identifier.</param>
        /// <param name="serverInstanceId">The server instance identifier.</param>
        /// <param name="reserveBegin">The reserve begin. If a timestamp is given, it is only checked if an action is in the corresponding tiude range. If null, is ignored.</param>
        /// <param name="reserveOffset">The reserve offset. A time offset added to the reserve time. If null, the offset will default to 0. If an entry would be in the past but within the offset, the entry would be reserved.</param>
        /// <param name="timeoutOffset">The timeout offset. If null, will default to 0. A negative value causes a timeout of an actioin. A positive value lets an old entry remain valid.</param>
        /// <param name="options">The options.</param>
        /// <param name="lastReserveBegin">The last reserve begin.</param>
        /// <returns>
        /// 1 if the operation succeeds, 0 if no dataentry with id 'reserveId' and 'serverInstanceId' could be found. -1 if the arguments are not proper set.
        /// -2 if another server has already reserved the operation (-3 because of a timeout). -3 if the operation has timed out and has been released for all server.
        /// </returns>
        public static int ReserveServiceAction(int reserveId, int serverInstanceId, DateTime? reserveBegin, TimeSpan? reserveOffset, TimeSpan? timeoutOffset, int options, out DateTime? lastReserveBegin)
        {
            // The procedure also signals bad arguments with -1; these checks throw first for IDs
            // below 1.
            if (reserveId < 1)
            {
                throw new ArgumentException("reserveId", "reserveId must be greater than zero");
            }

            if (serverInstanceId < 1)
            {
                throw new ArgumentException("serverInstanceId", "serverInstanceId must be greater than zero");
            }

            // Offsets are sent as whole seconds, and any fraction is cut off: 90.7 seconds becomes
            // 90. A null offset is sent as 0, never as null.
            int? reserveOffsetSeconds = reserveOffset.HasValue ? (int)reserveOffset.Value.TotalSeconds : 0;
            int? timeoutOffsetSeconds = timeoutOffset.HasValue ? (int)timeoutOffset.Value.TotalSeconds : 0;

            using (MMEADataContext dbContext = GetDataContext())
            {
                // The out value is set before the call because it is passed by ref to the
                // procedure, which fills it with the begin of the last reservation.
                lastReserveBegin = default(DateTime?);

                // Returns the procedure's status code as documented above; a code of -2 or -3 does
                // not throw.
                return dbContext.sp_ServiceActionReserve(reserveId, serverInstanceId, reserveBegin, ref lastReserveBegin, reserveOffsetSeconds, timeoutOffsetSeconds, options);
            }
        }

        /// <summary>
        /// Deletes a reservation entry in individual reservation mode.
        /// </summary>
        /// <param name="reserveId">The reserve identifier.</param>
        /// <param name="serverInstanceId">The server instance identifier.</param>
        public static bool DeleteReservation(int reserveId, int serverInstanceId)
        {
            // Only removes the entry when both the ID and the owning server instance match, so one
            // instance cannot delete another's reservation.
            using (MMEADataContext dbContext = GetDataContext())
            {
                var serviceActionReservation = dbContext.ServiceActionSynches.Where(s => s.ID == reserveId && s.ServerInstanceID == serverInstanceId).FirstOrDefault();
                // False means no matching entry was found; nothing is written.
                if (serviceActionReservation == null) return false;

                dbContext.ServiceActionSynches.DeleteOnSubmit(serviceActionReservation);
                dbContext.SubmitChanges();

                return true;
            }
        }


        /// <summary>
        /// Tests the reservation.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="reserveBegin">The reserve begin. If a timestamp is given, it is only checked if an action is in the corresponding tiude range. If null, is ignored.</param>
        /// <param name="reserveOffset">The reserve offset. A time offset added to the reserve time. If null, the offset will default to 0. If an entry would be in the past but within the offset, the entry would be reserved.</param>
        /// <param name="timeoutOffset">The timeout offset. If null, will default to 0. A negative value causes a timeout of an actioin. A positive value lets an old entry remain valid.</param>
        /// <param name="infoDBCurrent">The information database current.</param>
        /// <returns>1 if the reservation process will succeed, 0 if no proper entry in the database could be found.
        /// -1 if the arguments are not proper set. -2 if another server has already reserved the operation (-3 because of a timeout).
        /// -3 if the operation has timed out.</returns>
        /// <exception cref="System.ArgumentException">
        /// info - info must not be null
        /// or
        /// Id - info.IdId must be greater than zero
        /// or
        /// ServerInstanceId - info.ServerInstanceId must be greater than zero
        /// </exception>
        public static int TestReserveServiceAction(ServiceActionSynchInfo info, DateTime? reserveBegin, TimeSpan? reserveOffset, TimeSpan? timeoutOffset, out ServiceActionSynchInfo infoDBCurrent)
        {
            if (info == null)
            {
                throw new ArgumentException("info", "info must not be null");
            }

            if (info.Id < 1)
            {
                throw new ArgumentException("Id", "info.IdId must be greater than zero");
            }

            // A null ServerInstanceId is allowed and sent as null; only a value below 1 is
            // rejected.
            if ((info.ServerInstanceId ?? 1) < 1)
            {
                throw new ArgumentException("ServerInstanceId", "info.ServerInstanceId must be greater than zero");
            }

            // Same whole-second conversion as in ReserveServiceAction, so a test and a real
            // reservation use the same window.
            int? reserveOffsetSeconds = reserveOffset.HasValue ? (int)reserveOffset.Value.TotalSeconds : 0;
            int? timeoutOffsetSeconds = timeoutOffset.HasValue ? (int)timeoutOffset.Value.TotalSeconds : 0;
            int result;
            using (MMEADataContext dbContext = GetDataContext())
            {
                DateTime? resvBegin = default(DateTime?);
                DateTime? resvEnd = default(DateTime?);
                DateTime? serverTimeStamp = default(DateTime?);
                int? serverInstanceId = default(int?);

                // Asks for the status without reserving; the ref values return what the database
                // currently holds for this entry.
                result = dbContext.sp_ServiceActionGetReserveStatus(info.Id, info.ServerInstanceId, reserveBegin, ref resvBegin, ref resvEnd, ref serverInstanceId, ref serverTimeStamp, reserveOffsetSeconds, timeoutOffsetSeconds, (int)info.Options);

                // Caller data is combined with database state: the identity fields come from info,
                // while the reservation window, owner and timestamp come from the database.
                infoDBCurrent = new ServiceActionSynchInfo
                {
                    Action = info.Action,
                    Id = info.Id,
                    ModuleId = info.ModuleId,
                    ModuleServiceId = info.ModuleServiceId,
                    Options = info.Options,
                    ReservedFrom = resvBegin,
                    ReservedUntil = resvEnd,
                    ServerInstanceId = serverInstanceId,
                    ServerTimestamp = serverTimeStamp
                };
            }

            return result;
        }

        /// <summary>
        /// Gets a complete reservation entry.
        /// </summary>
        /// <param name="reserveId">The reserve identifier.</param>
        /// <exception cref="System.ArgumentException">reserveId - reserveId must be greater than zero</exception>
        public static ServiceActionSynchInfo GetReservation(int reserveId)
        {
            if (reserveId < 1)
            {
                throw new ArgumentException("reserveId", "reserveId must be greater than zero");
            }

            using (MMEADataContext dbContext = GetDataContext())
            {
                // Returns null when no entry has this ID.
                return dbContext.ServiceActionSynches
                    .Where(s => s.ID == reserveId)
                    .Select(s => s.ToServiceActionSynchInfo())
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Clears all ServiceActionSynch table entries generated by the server with the instance ID 'serverInstanceId', the
        /// module ID 'moduleId' and the service ID 'serviceId'. 
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="serverInstanceId">The server instance identifier.</param>
        /// <exception cref="System.ArgumentException">moduleId - moduleId must be greater than zero
        /// or
        /// serviceId - serviceId must be greater than zero or null
        /// or
        /// serverInstanceId - serverInstanceId must be greater than zero</exception>
        public static void ClearServiceActionsOldThan(int moduleId, int? serviceId, int serverInstanceId)
        {
            // All three IDs are checked here because a bad value would otherwise just match no
            // rows and delete nothing.
            if (moduleId < 1)
            {
                throw new ArgumentException("moduleId", "moduleId must be greater than zero");
            }

            if (serviceId.HasValue && serviceId.Value < 1)
            {
                throw new ArgumentException("serviceId", "serviceId must be greater than zero or null");
            }

            if (serverInstanceId < 1)
            {
                throw new ArgumentException("serverInstanceId", "serverInstanceId must be greater than zero");
            }

            using (MMEADataContext dbContext = GetDataContext())
            {
                // When serviceId is null, the nullable column is tested explicitly for null,
                // so only entries with no service are removed.
                var items = dbContext.ServiceActionSynches.Where(s => s.ModuleID == moduleId && (serviceId == null ? s.ServiceID == null : s.ServiceID == serviceId) && s.ServerInstanceID == serverInstanceId);

                // Removes every matching entry in one submit, whatever its age; an empty match
                // submits nothing.
                dbContext.ServiceActionSynches.DeleteAllOnSubmit(items);
                dbContext.SubmitChanges();
            }
        }

        #endregion
    }
}
