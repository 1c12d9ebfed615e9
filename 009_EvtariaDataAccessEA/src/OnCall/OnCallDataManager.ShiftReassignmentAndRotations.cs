/*
 * Edits the day-based shifts and rotations of an on-call plan through a LINQ to SQL data context,
 * and answers which shift a user has next. Shifts and rotations are inclusive date ranges. When a
 * range is split or trimmed, its neighbours are moved by whole days so that ranges stay next to
 * each other. Public methods open their own context from GetDataContext and call SubmitChanges.
 * ReassignDays, the private MoveRotation and RemoveShiftsDuringRotation only queue inserts, edits
 * and deletes on the context they are given, and the caller's SubmitChanges makes them permanent.
 * StorePastRotationShifts runs a stored procedure on the caller's context and then reloads the
 * rotation.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Linq;

namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {

        #region - Shift Manipulation and Retrieval -

        /// <summary>
        /// Deletes all shifts that begin after the specified date at a specific plan and specific layer
        /// </summary>
        /// <param name="nPlanID"></param>
        /// <param name="dtMaxStartTime"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static int DeleteShiftsStartingAfter(int nPlanID, DateTime dtMaxStartTime, OnCallShiftLayers? layer)
        {
            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<Database.OnCallPlanShift> shifts;
                // Only shifts of this plan that start strictly after dtMaxStartTime are matched. A
                // null layer matches every such shift. For layer values 1 to 3, the shift must
                // also match one of the listed Hierarchy/Options pairs; value 2 accepts two
                // different pairs.
                if ((shifts = context.OnCallPlanShifts.Where(shift => 
                // if the splitted shift starts after the drop area begins, it is a plan change shift -> delete
                (shift.OnCallPlanUser.OnCallPlanID == nPlanID && shift.DateStart > dtMaxStartTime && 
                ((layer == null) || //Shift in First(Fixed) layer
                (layer != null && ((int)layer.Value == 1) && (shift.Hierarchy == 1) && (shift.Options == 2)) || //Shift in Second Layer
                (layer != null && ((int)layer.Value == 2) && (shift.Hierarchy == 0) && (shift.Options != 2)) || //Shift in Third Layer
                (layer != null && ((int)layer.Value == 2) && (shift.Hierarchy == 2) && (shift.Options == 2)) || //Shift in Fourth Layer
                (layer != null && ((int)layer.Value == 3) && (shift.Hierarchy > 2) && ((shift.Options & 2) != 2)))))) != null)
                {
                    // The rows are counted before the delete is queued, so the return value is the
                    // number of shifts removed by this call.
                    int nCnt = shifts.Count();
                    context.OnCallPlanShifts.DeleteAllOnSubmit(shifts);
                    context.SubmitChanges();
                    return nCnt;
                }
                return 0;
            }
        }

        /// <summary>
        /// Deletes the shifts with the given IDs in one submit. A null or empty list returns before
        /// any context is opened.
        /// </summary>
        public static void DeleteShifts(IEnumerable<int> listShiftIDs)
        {
            if (listShiftIDs == null || listShiftIDs.Count() == 0)
                return;

            using (MMEADataContext context = GetDataContext())
            {
                IQueryable<Database.OnCallPlanShift> shifts;
                // Contains on the ID list becomes an IN filter in SQL, so the rows are selected on
                // the database side.
                if ((shifts = context.OnCallPlanShifts.Where(s => listShiftIDs.Contains(s.ID))) != null)
                {
                    context.OnCallPlanShifts.DeleteAllOnSubmit(shifts);
                    context.SubmitChanges();
                }
                 
            }
        }

        /// <summary>
        /// Looks up the shift and passes its ID and date range, with the plan ID, to the
        /// sp_OnCallFillGap procedure. The procedure call runs at once, so no SubmitChanges is
        /// needed. If the ID is not found, nothing happens.
        /// </summary>
        public static void FillGapShift(int nPlanID, int nShiftID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Database.OnCallPlanShift shift;
                if ((shift = context.OnCallPlanShifts.FirstOrDefault(s => s.ID == nShiftID)) != null)
                    context.sp_OnCallFillGap(nPlanID, shift.ID, shift.DateStart, shift.DateEnd);
            }
        }

        /// <summary>
        /// Gives one day of an existing shift to another profile and returns that profile's colour
        /// code. Returns null when the shift does not exist or no profile ID is given.
        /// </summary>
        public static string ReassignSingleDay(int nPlanID, int nShiftID, int? nProfileID, DateTime dateStart)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Database.OnCallPlanShift originalShift;
                if ((originalShift = context.OnCallPlanShifts.FirstOrDefault(s => s.ID == nShiftID)) == null || !nProfileID.HasValue)
                    return null;

                Database.OnCallPlanUser originalPlanUser = originalShift.OnCallPlanUser;
                // Looks up the plan user for this profile in the same context, so the reassigned
                // shift can point to it before submit.
                Database.OnCallPlanUser user = GetPlanUser(context, nPlanID, nProfileID.Value);

                // Start and end are the same day and a new shift is requested, so exactly one day
                // is cut out of the original shift.
                ReassignDays(context, originalShift, dateStart, dateStart, user, true);
                context.SubmitChanges();
                // The colour is looked up through the plan user's UserColorID, so that ID must
                // have a value.
                return Colors[user.UserColorID.Value].ColorCode;
            }
        }

        /// <summary>
        /// Cuts the dropped days out of originalShift and, if bIsNewShiftRequired is set, queues a
        /// one-day shift for user on droppedShiftStart. The new shift copies the original's
        /// Hierarchy and Options. Nothing is submitted here.
        /// </summary>
        private static void ReassignDays(Evtaria.DataAccess.EA.Database.MMEADataContext context, Database.OnCallPlanShift originalShift, DateTime droppedShiftStart, DateTime droppedShiftEnd, Database.OnCallPlanUser user, bool bIsNewShiftRequired)
        {
            // Dates are compared exactly, so a one-day shift has the same start and end. Such a
            // shift just changes owner, and no second shift is made.
            if (originalShift.DateStart == originalShift.DateEnd)
            {
                // original shift is a single day, only update plan user id
                originalShift.OnCallPlanUser = user;
                bIsNewShiftRequired = false;
            }
            else
            {
                // For a cut at the start, the start moves past the dropped range. Example: shift
                // Mar 1–5 with Mar 1 dropped gives 0 days, plus 1, so the shift becomes Mar 2–5.
                // For a cut at the end, the end moves back exactly one day, whatever
                // droppedShiftEnd is.
                if (droppedShiftStart == originalShift.DateStart)
                {
                    // slice at start of shift
                    originalShift.DateStart = originalShift.DateStart.AddDays(Math.Ceiling((droppedShiftEnd - droppedShiftStart).TotalDays) + 1); // set shift start to drop area end
                }
                else if (droppedShiftStart == originalShift.DateEnd)
                {
                    // slice at end of shift
                    originalShift.DateEnd = originalShift.DateEnd.AddDays(-1); // set shift end to drop area start - 1         
                }
                else
                {
                    // For a cut in the middle, the original keeps the days before the drop, and a
                    // new shift for the old user holds the days after it. Example: Mar 1–5 with
                    // Mar 3 dropped gives Mar 1–2 and Mar 4–5. No tail shift is made when the drop
                    // reaches the original end.
                    if (droppedShiftEnd < originalShift.DateEnd)
                    {
                        // create a new bottom rest shift
                        Database.OnCallPlanShift newPlanUserShift = new Database.OnCallPlanShift()
                        {
                            OnCallPlanUserID = originalShift.OnCallPlanUserID,
                            DateStart = droppedShiftEnd.AddDays(1), // set shift start to drop area end
                            DateEnd = originalShift.DateEnd,
                            Hierarchy = originalShift.Hierarchy,
                            Options = originalShift.Options
                        };
                        context.OnCallPlanShifts.InsertOnSubmit(newPlanUserShift);                        
                    }
                    // create a new top rest shift
                    originalShift.DateEnd = droppedShiftStart.AddDays(-1); // set shift end to drop area start - 1         
                }
            }
            
            // The flag may have been cleared above for the one-day case, where the original row
            // already holds the new user.
            if (bIsNewShiftRequired)
            {
                // create a new (single day) plan user shift
                Database.OnCallPlanShift newPlanUserShift = new Database.OnCallPlanShift()
                {
                    OnCallPlanUser = user,
                    DateStart = droppedShiftStart,
                    DateEnd = droppedShiftStart,
                    Hierarchy = originalShift.Hierarchy,
                    Options = originalShift.Options
                };

                // submit changes
                context.OnCallPlanShifts.InsertOnSubmit(newPlanUserShift);
            }
        }

        /// <summary>
        /// Returns the user's shift that covers the given day, or the earliest one that starts
        /// after it. Returns null if there is none.
        /// </summary>
        public static OnCallShiftInfo GetNextUserShift(int nPlanID, int nProfileID, DateTime date)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Only the date part of the argument is compared. Sorting by DateStart puts a
                // shift that already covers the day ahead of later ones, because it started
                // earlier.
                var result = context.OnCallPlanShifts.Where(s => s.OnCallPlanUser.OnCallPlanID == nPlanID && s.OnCallPlanUser.ProfileID == nProfileID && (s.DateStart >= date.Date || (s.DateStart <= date.Date && s.DateEnd >= date.Date)))
                    .OrderBy(s => s.DateStart)
                    .Select(s => new OnCallShiftInfo()
                    {
                        ID = s.ID,
                        OnCallPlanID = s.OnCallPlanUser.OnCallPlanID,
                        ProfileID = s.OnCallPlanUser.ProfileID,
                        ProfileName = s.OnCallPlanUser.ProfileDisplayName,
                        UserExists = ShiftUserExists(context, s.OnCallPlanUser),
                        ShiftColor = s.OnCallPlanUser.Color.ColorCode,
                        PlanColor = s.OnCallPlanUser.Color1.ColorCode,
                        DateStart = s.DateStart,
                        DateEnd = s.DateEnd,
                        Options = (OnCallShiftOptions)s.Options,
                        Hierarchy = s.Hierarchy,
                    });
                // Only the first row is turned into OnCallShiftInfo.
                return result.FirstOrDefault();
            }
        }
        #endregion
        
        #region - Rotation Definition -

        /// <summary>
        /// Adds a rotation with a 7-day interval to the plan, trims it so it does not run into
        /// later shifts or rotations, and then adds the plan's users to it in order.
        /// </summary>
        public static void CreateRotation(int nPlanID, DateTime dateStart, DateTime dateEnd)
        {
            Database.OnCallRotation rotation = new Database.OnCallRotation()
            {
                OnCallPlanID = nPlanID,
                DateStart = dateStart,
                DateEnd = dateEnd,
                Interval = 7,
                Options = 0,
                StartHierarchy = 0,
                StartIntervalPos = 0,
            };

            using (MMEADataContext context = GetDataContext())
            {
                Database.OnCallPlanShift nextShift;
                // The new rotation is cut to end the day before the earliest base-layer shift
                // (Hierarchy 0, Options 0) that starts later and overlaps it.
                if ((nextShift = context.OnCallPlanShifts.Where(s => s.OnCallPlanUser.OnCallPlanID == nPlanID && s.DateStart <= dateEnd && s.DateStart > dateStart && s.Hierarchy == 0 && s.Options == 0).OrderBy(s => s.DateStart).FirstOrDefault()) != null)
                    rotation.DateEnd = nextShift.DateStart.AddDays(-1);
                
                Database.OnCallRotation nextRotation;
                // This check uses the end that may already have been shortened by the shift check
                // above. So the rotation ends at whichever comes first: the next base-layer shift
                // or the next rotation.
                if ((nextRotation = context.OnCallRotations.Where(r => r.OnCallPlanID == nPlanID && r.DateStart <= rotation.DateEnd && r.DateStart > rotation.DateStart).OrderBy(r => r.DateStart).FirstOrDefault()) != null)
                    rotation.DateEnd = nextRotation.DateStart.AddDays(-1);

                context.OnCallRotations.InsertOnSubmit(rotation);
                // The rotation is saved before the users are added. Each added user is then saved
                // right away, with its own SubmitChanges.
                context.SubmitChanges();

                // get all plan users and add then to rotation
                List<Models.OnCall.OnCallUserInfo> listUsers = OnCallDataManager.GetOnCallUsers(0, ScopeTypes.Team, nPlanID);
                int i = 0;
                // Hierarchy counts only users who have a ProfileID. Example: profiles A, none, B
                // give A=0 and B=1.
                foreach (Models.OnCall.OnCallUserInfo user in listUsers)
                {
                    if (user.ProfileID != null)
                    {
                        Database.OnCallPlanUser planUser = GetPlanUser(context, nPlanID, user.ProfileID.Value);
                        rotation.OnCallRotationUsers.Add(new Database.OnCallRotationUser
                        {
                            OnCallPlanUser = planUser,
                            Hierarchy = i,
                            Options = 0,
                        });
                        context.SubmitChanges();
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Runs sp_OnCallStorePastRotationShifts for the rotation's plan at the given team time.
        /// KeepChanges then reloads the rotation's database values but keeps any property the
        /// caller has changed and not yet submitted.
        /// </summary>
        public static void StorePastRotationShifts(MMEADataContext context, Database.OnCallRotation rotation, DateTime? currentTeamDateTime)
        {
            context.sp_OnCallStorePastRotationShifts(rotation.OnCallPlanID, currentTeamDateTime);
            context.Refresh(RefreshMode.KeepChanges, rotation);
        }

        /// <summary>
        /// Loads the rotation by ID. A missing ID reaches the helper as null, and the helper does
        /// nothing. All overlap edits and shift removals are sent in the single SubmitChanges that
        /// follows.
        /// </summary>
        public static void MoveRotation(int nRotationID, DateTime dateStart, DateTime dateEnd)
        {
            using (MMEADataContext context = GetDataContext())
            {
                Database.OnCallRotation rotation = context.OnCallRotations.FirstOrDefault(r => r.ID == nRotationID);
                MoveRotation(context, rotation, dateStart, dateEnd);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Moves the rotation to a new date range. It trims or deletes other rotations of the same
        /// plan that overlap the new range, then clears base-layer shifts from it.
        /// </summary>
        private static void MoveRotation(Evtaria.DataAccess.EA.Database.MMEADataContext context, Database.OnCallRotation rotation, DateTime dateStart, DateTime dateEnd)
        {
            if (rotation == null)
                return;

            // rotation start has changed, so the past rotation shifts are stored
            if (dateStart.Date != rotation.DateStart.Date)
            {
                // Past shifts are stored only when the start day changes and the plan is known.
                // The current time used is converted from UTC to the team's time zone. This runs
                // before the new dates are assigned.
                if(rotation.OnCallPlanID != null)
                {
                    TimeZoneInfo ti = OnCallDataManager.GetTeamTimezoneByPlanID(context, rotation.OnCallPlanID.Value);
                    OnCallDataManager.StorePastRotationShifts(context, rotation, TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, ti));
                }
            }

            // keep old dates
            DateTime dateOldStart = rotation.DateStart;
            // The old range is saved before being overwritten, because RemoveShiftsDuringRotation
            // uses it to leave some shifts untouched.
            DateTime? dateOldEnd = rotation.DateEnd;

            // change rotation dates
            rotation.DateStart = dateStart;
            // The end now comes from a non-nullable parameter, so rotation.DateEnd.Value below
            // always has a value.
            rotation.DateEnd = dateEnd;

            // check for overlapping rotations
            foreach (Database.OnCallRotation overlapping in context.OnCallRotations.Where(rot => rot.ID != rotation.ID && rot.OnCallPlanID == rotation.OnCallPlanID && rot.DateStart <= dateEnd && rot.DateEnd >= dateStart))
            {
                // Each overlapping rotation is handled by the first rule that fits. If it lies
                // fully inside, it is deleted. If it starts on or before the new start, it ends
                // the day before. Otherwise it starts the day after the new end. Example: an
                // existing rotation Jan 1–31 and a new one Jan 10–15 give Jan 1–9 by the second
                // rule.
                if (overlapping.DateStart >= rotation.DateStart && overlapping.DateEnd <= rotation.DateEnd)
                {
                    // delete whole overlappling rotation
                    context.OnCallRotations.DeleteOnSubmit(overlapping);
                    continue;
                }
                if (overlapping.DateStart <= rotation.DateStart && overlapping.DateEnd >= rotation.DateStart)
                {
                    // end overlapping rotation at new rotation start
                    overlapping.DateEnd = rotation.DateStart.AddDays(-1);
                    continue;
                }
                if (overlapping.DateEnd >= rotation.DateEnd && overlapping.DateStart <= rotation.DateEnd)
                {
                    // start overlapping rotation at new rotation end
                    overlapping.DateStart = rotation.DateEnd.Value.AddDays(1);
                }
            }

            // remove shifts during rotation
            RemoveShiftsDuringRotation(context, rotation, 0, dateOldStart, dateOldEnd);
        }


        /// <summary>
        /// Deletes or trims shifts of the plan with the given hierarchy and Options 0 that overlap
        /// the rotation. Both the rotation's DateEnd and its OnCallPlanID must have a value.
        /// </summary>
        private static void RemoveShiftsDuringRotation(Evtaria.DataAccess.EA.Database.MMEADataContext context, Database.OnCallRotation rotation, int nHierarchy, DateTime? oldStart = null, DateTime? oldEnd = null)
        {
            DateTime dateStart = rotation.DateStart;
            DateTime dateEnd = rotation.DateEnd.Value;

            // query all affected shifts (without restshifts)
            IQueryable<Database.OnCallPlanShift> query = context.OnCallPlanShifts.Where(s => s.OnCallPlanUser.OnCallPlanID == rotation.OnCallPlanID.Value && s.DateStart <= dateEnd && s.DateEnd >= dateStart && s.Hierarchy == nHierarchy && s.Options == 0);
            // When the old range is known, a shift is left alone if it lies inside the new range
            // and also overlaps the old range. Only shifts that reach past the new range, or lie
            // wholly outside the old one, are handled.
            if (oldStart != null && oldEnd != null)
                query = query.Where(s => s.DateStart < dateStart || s.DateEnd > dateEnd || s.DateStart > oldEnd.Value || s.DateEnd < oldStart.Value);

            foreach (Database.OnCallPlanShift shift in query)
            {
                // The same first-rule-wins order applies as for rotations. A shift that covers the
                // whole rotation is only cut back to end the day before the rotation starts.
                // Example: shift 1–31 with rotation 10–15 becomes 1–9.
                if (shift.DateStart >= dateStart && shift.DateEnd <= dateEnd)
                {
                    // delete within rotation date scope
                    context.OnCallPlanShifts.DeleteOnSubmit(shift);
                }
                else if (shift.DateStart <= dateStart && shift.DateEnd >= dateStart)
                {
                    // end shift before rotation begins
                    shift.DateEnd = dateStart.AddDays(-1);
                }
                else if (shift.DateEnd >= dateEnd && shift.DateStart <= dateEnd)
                {
                    // start after rotation ended
                    shift.DateStart = dateEnd.AddDays(1);
                }
            }
        }


        #endregion
    }
}
