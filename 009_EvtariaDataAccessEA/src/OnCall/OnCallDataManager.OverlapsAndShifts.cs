/*
 * Answers whether a date range would clash with existing shifts or rotations of an on-call plan,
 * and reads a plan's shifts for display. Public methods open a context with GetDataContext,
 * dispose it when done, and hand it to private helpers. The helpers query plan users joined to
 * their shifts, and plan rotations. Overlap uses inclusive bounds on both ends, and shifts are
 * compared only within one hierarchy level. Shift reads go through GetShiftsBasicInfo, which
 * filters by layer and sets the Readonly flag; GetShifts then narrows the list in memory by
 * profile and by manager scope.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;

namespace Evtaria.DataAccess.EA.OnCall {
    public partial class OnCallDataManager : BaseDataManager {
        /// <summary>
        /// Reports whether the range dateStart to dateEnd in plan nPlanID clashes with existing
        /// entries of the kinds flagged in targetShiftTypes. Both bounds are inclusive, so touching
        /// ranges count: an existing shift from 08:00 to 12:00 and a range from 12:00 to 16:00
        /// overlap. Shifts are compared only at level nHierarchy. At level 0, shifts with
        /// AbsoluteTimes are ignored; at higher levels they count.
        /// </summary>
        private static bool IsOverlapping(MMEADataContext context, int nPlanID, DateTime dateStart, DateTime dateEnd, OnCallShiftTypes targetShiftTypes, int nHierarchy = 0) {
            // The shift and rotation checks are independent and either match returns true. A flags
            // value with neither bit set returns false without querying.
            if((targetShiftTypes & OnCallShiftTypes.Shift) > 0) {
                var listQuery = from user in context.OnCallPlanUsers
                                join shift in context.OnCallPlanShifts on user.ID equals shift.OnCallPlanUserID
                                where user.OnCallPlanID == nPlanID && shift.DateStart <= dateEnd && shift.DateEnd >= dateStart
                                && shift.Hierarchy == nHierarchy && (shift.Hierarchy > 0 || (shift.Options & (int)OnCallShiftOptions.AbsoluteTimes) == 0)
                                select shift;
                // Any runs as an existence query, so no shift rows are loaded.
                if(listQuery.Any()) {
                    return true;
                }
            }

            if((targetShiftTypes & OnCallShiftTypes.Rotation) > 0) {
                // Rotations are matched by plan and range only; hierarchy does not apply to them.
                if(context.OnCallRotations.Where(rot => rot.OnCallPlanID == nPlanID && rot.DateStart <= dateEnd && rot.DateEnd >= dateStart).Any()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The context lives only for this check; the private overload of the same name does the
        /// work.
        /// </summary>
        public static bool IsMoveShiftOverlapping(int nShiftID, DateTime dateStart, DateTime dateEnd, OnCallShiftTypes targetShiftTypes) {
            using(MMEADataContext context = GetDataContext()) {
                return IsMoveShiftOverlapping(context, nShiftID, dateStart, dateEnd, targetShiftTypes);
            }
        }

        public static bool IsMoveRotationOverlapping(int nRotationID, DateTime dateStart, DateTime dateEnd, OnCallShiftTypes targetShiftTypes) {
            using(MMEADataContext context = GetDataContext()) {
                return IsMoveRotationOverlapping(context, nRotationID, dateStart, dateEnd, targetShiftTypes);
            }
        }

        /// <summary>
        /// Calls the full overload with managerId 0, which skips the scope filter, and with both
        /// boolean flags false.
        /// </summary>
        public static List<OnCallShiftInfo> GetShifts(int nPlanID, DateTime dateStart, DateTime dateEnd, OnCallShiftLayers? layer, bool bIgnoreEmptyProfileIDs) {
            return GetShifts(0, ScopeTypes.Team, nPlanID, 0, dateStart, dateEnd, layer, false, false);
        }
        /// <summary>
        /// A null layer returns shifts of every layer. They are still limited to the manager's
        /// scope when managerId is above 0.
        /// </summary>
        public static List<OnCallShiftInfo> GetShifts(int managerId, ScopeTypes scope, int nPlanID, int teamId, DateTime dateStart, DateTime dateEnd) {
            return GetShifts(managerId, scope, nPlanID, teamId, dateStart, dateEnd, null, false, false);
        }

        /// <summary>
        /// As IsOverlapping, for a shift moved to a new range: the shift itself is left out, and
        /// shifts are compared at the moved shift's own hierarchy level. A shift that does not
        /// exist overlaps nothing.
        /// </summary>
        private static bool IsMoveShiftOverlapping(MMEADataContext context, int nShiftID, DateTime dateStart, DateTime dateEnd, OnCallShiftTypes targetShiftTypes) {
            // Reads only the plan ID and the hierarchy of the moved shift, through its plan user.
            // FirstOrDefault yields null when no shift has that ID.
            var moved = context.OnCallPlanShifts.Where(s => s.ID == nShiftID)
                .Select(s => new { s.OnCallPlanUser.OnCallPlanID, s.Hierarchy }).FirstOrDefault();
            if(moved == null) {
                return false;
            }

            if((targetShiftTypes & OnCallShiftTypes.Shift) > 0) {
                var listQuery = from user in context.OnCallPlanUsers
                                join shift in context.OnCallPlanShifts on user.ID equals shift.OnCallPlanUserID
                                where user.OnCallPlanID == moved.OnCallPlanID && shift.ID != nShiftID
                                && shift.DateStart <= dateEnd && shift.DateEnd >= dateStart
                                && shift.Hierarchy == moved.Hierarchy && (shift.Hierarchy > 0 || (shift.Options & (int)OnCallShiftOptions.AbsoluteTimes) == 0)
                                select shift;
                if(listQuery.Any()) {
                    return true;
                }
            }

            if((targetShiftTypes & OnCallShiftTypes.Rotation) > 0) {
                // Unlike the shift check, no rotation is left out here; every rotation of the plan
                // in the range counts.
                if(context.OnCallRotations.Where(rot => rot.OnCallPlanID == moved.OnCallPlanID && rot.DateStart <= dateEnd && rot.DateEnd >= dateStart).Any()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// As IsOverlapping, for a rotation moved to a new range: the rotation itself is left out,
        /// and shifts are compared at level 0. A rotation that does not exist overlaps nothing.
        /// </summary>
        private static bool IsMoveRotationOverlapping(MMEADataContext context, int nRotationID, DateTime dateStart, DateTime dateEnd, OnCallShiftTypes targetShiftTypes) {
            int? nPlanID = context.OnCallRotations.Where(rot => rot.ID == nRotationID).Select(rot => rot.OnCallPlanID).FirstOrDefault();
            if(nPlanID == null) {
                return false;
            }

            if((targetShiftTypes & OnCallShiftTypes.Shift) > 0) {
                var listQuery = from user in context.OnCallPlanUsers
                                join shift in context.OnCallPlanShifts on user.ID equals shift.OnCallPlanUserID
                                where user.OnCallPlanID == nPlanID.Value && shift.DateStart <= dateEnd && shift.DateEnd >= dateStart
                                && shift.Hierarchy == 0 && (shift.Options & (int)OnCallShiftOptions.AbsoluteTimes) == 0
                                select shift;
                if(listQuery.Any()) {
                    return true;
                }
            }

            if((targetShiftTypes & OnCallShiftTypes.Rotation) > 0) {
                // rot.ID != nRotationID keeps the moved rotation from matching itself.
                if(context.OnCallRotations.Where(rot => rot.OnCallPlanID == nPlanID.Value && rot.ID != nRotationID && rot.DateStart <= dateEnd && rot.DateEnd >= dateStart).Any()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The shifts of the plan in the range and layer. With bIgnoreEmptyProfileIDs, shifts
        /// without a profile are left out. Unless bIncludeUsersOutOfScope is set, a manager
        /// (managerId above 0) only gets the shifts of users in his scope, for the team when
        /// teamId is above 0.
        /// </summary>
        public static List<OnCallShiftInfo> GetShifts(int managerId, ScopeTypes scope, int nPlanID, int teamId, DateTime dateStart, DateTime dateEnd, OnCallShiftLayers? layer, bool bIgnoreEmptyProfileIDs, bool bIncludeUsersOutOfScope) {
            using(MMEADataContext context = GetDataContext()) {
                // Range and layer filtering run in the database. The steps below filter the loaded
                // list in memory and keep its order by hierarchy.
                List<OnCallShiftInfo> listShifts = GetShiftsBasicInfo(context, nPlanID, dateStart, dateEnd, layer);

                if(bIgnoreEmptyProfileIDs) {
                    // ProfileID comes from the plan user, so shifts of users that have no
                    // ProfileID are dropped here.
                    listShifts = listShifts.Where(s => s.ProfileID != null).ToList();
                }

                if(!bIncludeUsersOutOfScope && managerId > 0) {
                    // A teamId of 0 or below is passed on as null.
                    int? nTeamId = teamId > 0 ? teamId : (int?)null;
                    var listShiftIDs = listShifts.Select(s => s.ID).ToList();
                    // Loads the plan user entity of each loaded shift by ID. Contains on the ID
                    // list becomes a membership condition in the query.
                    var usersByShift = context.OnCallPlanShifts.Where(s => listShiftIDs.Contains(s.ID))
                        .Select(s => new { s.ID, s.OnCallPlanUser }).ToList();
                    // ShiftUserExistsInUserScope is called per shift in memory, and a shift stays
                    // only when it returns true for that shift's user.
                    var listVisibleIDs = usersByShift.Where(h => ShiftUserExistsInUserScope(context, h.OnCallPlanUser, managerId, scope, nTeamId))
                        .Select(h => h.ID).ToList();
                    listShifts = listShifts.Where(s => listVisibleIDs.Contains(s.ID)).ToList();
                }

                return listShifts;
            }
        }

        private static List<OnCallShiftInfo> GetShiftsBasicInfo(MMEADataContext context, int planId, DateTime dateStart, DateTime dateEnd, OnCallShiftLayers? layer) {
            // The team timezone is looked up once and reused for the Readonly flag of every row.
            var teamTimezone = GetTeamTimezoneByPlanID(context, planId);

            // The layer picks the rows. A null layer takes every shift in range. Primary takes
            // level 0 without AbsoluteTimes. StandIn takes level 0 with AbsoluteTimes, and only
            // when the shift starts on the same calendar date as dateStart. Backup takes level 1
            // and above. For example, a level-0 AbsoluteTimes shift starting on day 3 is returned
            // for StandIn with dateStart on day 3, but not for Primary.
            IQueryable<OnCallShiftInfo> queryResult = (from user in context.OnCallPlanUsers
                                                       join shift in context.OnCallPlanShifts on user.ID equals shift.OnCallPlanUserID
                                                       where user.OnCallPlanID == planId &&
                                                       shift.DateStart <= dateEnd && shift.DateEnd >= dateStart
                                                       && ((layer == null || (layer != null && layer.Value == OnCallShiftLayers.Primary && shift.Hierarchy == 0 && (shift.Options & (int)OnCallShiftOptions.AbsoluteTimes) != (int)OnCallShiftOptions.AbsoluteTimes))
                                                       || (layer != null && layer.Value == OnCallShiftLayers.StandIn && shift.DateStart.Date == dateStart.Date && shift.Hierarchy == 0 && (shift.Options & (int)OnCallShiftOptions.AbsoluteTimes) == (int)OnCallShiftOptions.AbsoluteTimes)
                                                       || (layer != null && layer.Value == OnCallShiftLayers.Backup && shift.Hierarchy >= 1))
                                                       orderby shift.Hierarchy
                                                       select new OnCallShiftInfo()
                                                       {
                                                           ID = shift.ID,
                                                           OnCallPlanID = user.OnCallPlanID,
                                                           ProfileID = user.ProfileID,
                                                           ProfileName = user.ProfileDisplayName,
                                                           DateStart = shift.DateStart,
                                                           DateEnd = shift.DateEnd,
                                                           Options = (OnCallShiftOptions)shift.Options,
                                                           Hierarchy = shift.Hierarchy,
                                                           Readonly = IsShiftReadonly(user.OnCallPlan.Options, shift.DateEnd, teamTimezone)
                                                       });

            // ToList runs the query; when nothing matches, the result is an empty list.
            return queryResult.ToList();
        }

        /// <summary>
        /// Opens its own context for a single lookup of the plan that owns the shift, reached
        /// through the shift's plan user.
        /// </summary>
        public static int? GetPlanIdByShift(int shiftId) {
            using (var context = GetDataContext()) {
                return context.OnCallPlanShifts
			    .Where(s => s.ID == shiftId)
			    .Select(s => s.OnCallPlanUser.OnCallPlanID)
			    .FirstOrDefault();
            }
        }

        /// <summary>
        /// A shift can be read-only only when the plan options include ReadonlyPastShifts. Without
        /// that flag, the end time does not matter.
        /// </summary>
        private static bool IsShiftReadonly(int planOptions, DateTime shiftEnd, TimeZoneInfo teamTimezone) {
            // With a timezone, "now" is the current UTC time converted to team time. Without one
            // it is the current UTC time. For example, a shift ending at 10:00 on day 1 becomes
            // read-only once teamNow reaches 10:00 on day 2.
            var teamNow = teamTimezone != null ? TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, teamTimezone) : DateTime.UtcNow;
            // shiftEnd is compared as stored, with no conversion, against the team-local time
            // computed above.
            return (planOptions & (int)OnCallPlanOptions.ReadonlyPastShifts) != 0
                && shiftEnd.AddDays(1) <= teamNow;
        }

        /// <summary>
        /// Decides whether the person behind a plan user record exists. A set ProfileID is taken as
        /// proof, with no query.
        /// </summary>
        private static bool ShiftUserExists(MMEADataContext context, OnCallPlanUser user) {
            if(user.ProfileID.HasValue) {
                return true;
            }

            int tempProfileID = 0;
            // A ProfileGuid that parses as an integer is treated as a profile ID and looked up in
            // MMPROFILEs.
            if(int.TryParse(user.ProfileGuid, out tempProfileID)) {
                return context.MMPROFILEs.Any(prof => prof.ID == tempProfileID);
            }
            else {
                // Any other ProfileGuid is matched against the Guid of directory objects of the
                // Profile type.
                return context.ActiveDirectoryObjects.Any(adObj => adObj.ObjectType == (int)ActiveDirectory.ObjectTypes.Profile && adObj.Guid.Equals(user.ProfileGuid));
            }
        }
    }
}
