/*
 * Maintains on-call rotations and computes how many shift days each plan user has. Saving or
 * deleting a rotation first archives its current staffing with StorePastRotationShifts, using the
 * team's local time, then changes or deletes the rotation and submits the data context.
 * GetOnCallUsers lists the plan users a manager may see. With a date range it adds each user's
 * stored shift days to the days that overlapping rotations give them, which GetRotationShiftCount
 * works out by walking each rotation's blocks of Interval days. Smaller helpers count plan
 * membership and find a plan's team, each opening its own data context.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;


using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Common;
using Evtaria.Models.OnCall;
using Evtaria.Models.Reports;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA.OnCall
{
    public partial class OnCallDataManager : BaseDataManager
    {
        /// <summary>
        /// Applies edited settings and membership to a stored rotation. Returns false when info is
        /// null, when no rotation has info.ID, or when the edit leaves no users, in which case the
        /// rotation is deleted; otherwise returns true.
        /// </summary>
        public static bool SaveRotationSettings(OnCallRotationInfo info)
        {
            if (info == null) { return false; }

            using (MMEADataContext context = GetDataContext())
            {
                OnCallRotation rotation = context.OnCallRotations.FirstOrDefault(r => r.ID == info.ID);
                if (rotation == null) { return false; }

                // Store current rotation staffing in the past
                if (rotation.OnCallPlanID != null)
                {
                    // The cast relies on the null check above. Staffing up to the team's local
                    // "now" is archived before any setting changes, so past days keep the old
                    // assignment.
                    TimeZoneInfo timeZoneInfo = GetTeamTimezoneByPlanID(context, (int)rotation.OnCallPlanID);
                    StorePastRotationShifts(context, rotation, TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZoneInfo));
                }

                // An empty member list deletes the whole rotation, and false is returned even
                // though the delete was submitted.
                if (info.RotationUsers.Count == 0)
                {
                    context.OnCallRotations.DeleteOnSubmit(rotation);

                    context.SubmitChanges();
                    return false;
                }
                else
                {
                    // If the start position already lies at or past the new interval, the
                    // start moves to the beginning of the next person's block. It wraps to the
                    // first hierarchy after the last member.
                    if (info.Interval != rotation.Interval && rotation.StartIntervalPos >= info.Interval)
                    {
                        // Example: Interval changes from 7 to 5 with StartIntervalPos 6. Position
                        // 6 no longer fits a 5-day block, so it resets to 0, and StartHierarchy 2
                        // of 3 members becomes 3 and wraps to 0. The member count used here is
                        // taken before the membership changes below.
                        rotation.StartIntervalPos = 0;
                        if (++rotation.StartHierarchy >= rotation.OnCallRotationUsers.Count)
                        {
                            rotation.StartHierarchy = 0;
                        }
                    }
                    rotation.Interval = info.Interval;
                    // The flags enum is stored as its integer value.
                    rotation.Options = (int)info.Options;

                    if (info.DateEnd != null)
                    {
                        // Only the end moves. The start stays, and both dates lose their time of
                        // day.
                        MoveRotation(context, rotation, rotation.DateStart.Date, info.DateEnd.Value.Date);
                    }

                    if (info.Options.HasFlag(OnCallRotationOptions.BackupEnabled))
                    {
                        RemoveShiftsDuringRotation(context, rotation, 0);
                    }

                    // Set when members are added or removed, so StartHierarchy is range-checked
                    // once membership is final.
                    bool bRotationUsersChanged = false;

                    foreach (OnCallRotationUser user in rotation.OnCallRotationUsers)
                    {
                        // Existing members are matched by profile ID. Matches take the new
                        // hierarchy and all others are deleted.
                        OnCallRotationUserInfo userInfo = info.RotationUsers.FirstOrDefault(u => u.ProfileID == user.OnCallPlanUser.ProfileID);
                        if (userInfo != null)
                        {
                            user.Hierarchy = userInfo.Hierarchy;
                        }
                        else
                        {
                            context.OnCallRotationUsers.DeleteOnSubmit(user);
                            bRotationUsersChanged = true;
                        }

                        // Each handled entry is removed from the caller's info.RotationUsers, so
                        // afterwards the list holds only profiles not yet in the rotation. The
                        // caller's object is changed as a result.
                        info.RotationUsers.Remove(userInfo);
                    }

                    if (info.RotationUsers.Count > 0)
                    {
                        foreach (OnCallRotationUserInfo user in info.RotationUsers)
                        {
                            // A new member needs both a plan ID and a profile ID. Entries lacking
                            // either are skipped without notice.
                            if (info.PlanID != null)
                            {
                                if (user.ProfileID != null)
                                {
                                    // The rotation member links to the profile's membership in the
                                    // plan, not to the profile directly.
                                    OnCallPlanUser planUser = GetPlanUser(context, (int)info.PlanID, (int)user.ProfileID);
                                    rotation.OnCallRotationUsers.Add(new OnCallRotationUser()
                                    {
                                        OnCallPlanUser = planUser,
                                        Hierarchy = user.Hierarchy,
                                        Options = (int)user.Options
                                    });

                                    bRotationUsersChanged = true;

                                    context.SubmitChanges();
                                }
                            }
                        }
                    }
                    // Removals can leave StartHierarchy past the last member, e.g. 3 with 2
                    // members left, so it falls back to the first member.
                    if (bRotationUsersChanged && rotation.StartHierarchy >= rotation.OnCallRotationUsers.Count)
                    {
                        rotation.StartHierarchy = 0;
                    }

                    // Persists the settings, the hierarchy updates and the deletions together.
                    context.SubmitChanges();
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes a rotation by ID after archiving its staffing up to the team's local time. An
        /// unknown ID does nothing.
        /// </summary>
        public static void DeleteRotation(int nRotationID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                OnCallRotation rotation = context.OnCallRotations.FirstOrDefault(r => r.ID == nRotationID);
                if (rotation == null) { return; }

                // Store current rotation staffing in the past
                if (rotation.OnCallPlanID != null)
                {
                    TimeZoneInfo timeZoneInfo = GetTeamTimezoneByPlanID(context, (int)rotation.OnCallPlanID);
                    StorePastRotationShifts(context, rotation, TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZoneInfo));
                }

                context.OnCallRotations.DeleteOnSubmit(rotation);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Finds the plan's team through TeamOnCallPlans and returns null when the plan has none.
        /// No date range is passed, so every NumberShifts is 0.
        /// </summary>
        public static List<OnCallUserInfo> GetOnCallUsers(int managerId, ScopeTypes scope, int planID)
        {
            return ExecuteNonTableLocking(30, context =>
            {
                var team = context.TeamOnCallPlans.FirstOrDefault(tp => tp.OnCallPlanID == planID);
                if (team == null) { return null; }

                return GetOnCallUsers(context, managerId, scope, team.TeamID.Value, planID);
            });
        }

        public static List<OnCallUserInfo> GetOnCallUsers(int managerId, ScopeTypes scope, int teamID, int planID, DateTime? dateStart, DateTime? dateEnd, OnCallShiftLayers? layer)
        {
            // Runs inside ExecuteNonTableLocking with 30 as its first argument, like the other
            // public overload.
            return ExecuteNonTableLocking(30, context => GetOnCallUsers(context, managerId, scope, teamID, planID, dateStart, dateEnd, layer));
        }

        private static List<OnCallUserInfo> GetOnCallUsers(MMEADataContext context, int managerId, ScopeTypes scope, int teamID, int planID)
        {
            return GetOnCallUsers(context, managerId, scope, teamID, planID, null, null, null);
        }

        /// <summary>
        /// The users of the plan that the manager may see (all of them for managerId 0). With a
        /// date range, NumberShifts counts each user's shift days in the range and layer, and the
        /// rotation days that fall to him.
        /// </summary>
        private static List<OnCallUserInfo> GetOnCallUsers(MMEADataContext context, int managerId, ScopeTypes scope, int teamID, int planID, DateTime? dateStart, DateTime? dateEnd, OnCallShiftLayers? layer)
        {
            // Plan users are loaded with ToList before the scope filter, because
            // ShiftUserExistsInUserScope is a local method that LINQ to SQL cannot translate. A
            // teamID of 0 or less is passed as no team. GetUserShiftCount yields 0 unless both
            // dates are given.
            var listUsers = context.OnCallPlanUsers.Where(u => u.OnCallPlanID == planID).OrderBy(u => u.ID).ToList()
                .Where(u => ShiftUserExistsInUserScope(context, u, managerId, scope, teamID > 0 ? teamID : (int?)null))
                .Select(u => new OnCallUserInfo
                {
                    ID = u.ID,
                    ProfileID = u.ProfileID,
                    Name = u.ProfileDisplayName,
                    IsInPlan = true,
                    Options = (OnCallUserOptions)u.Options,
                    NumberShifts = GetUserShiftCount(context, dateStart, dateEnd, u.ID, layer),
                    Shifts = new List<OnCallShiftInfo>()
                }).ToList();

            if (dateStart != null && dateEnd != null)
            {
                // Only rotations that have an end date and overlap the range count. They are
                // copied into info objects so that the counting runs in memory.
                var listRotations = context.OnCallRotations
                    .Where(r => r.OnCallPlanID == planID && r.DateEnd != null && r.DateStart <= dateEnd && r.DateEnd >= dateStart)
                    .ToList()
                    .Select(r => new OnCallRotationInfo
                    {
                        ID = r.ID,
                        PlanID = r.OnCallPlanID,
                        DateStart = r.DateStart,
                        DateEnd = r.DateEnd,
                        Interval = r.Interval,
                        StartHierarchy = r.StartHierarchy,
                        StartIntervalPos = r.StartIntervalPos,
                        Options = (OnCallRotationOptions)r.Options,
                        RotationUsers = r.OnCallRotationUsers.Select(ru => new OnCallRotationUserInfo
                        {
                            ID = ru.ID,
                            RotationID = ru.OnCallRotationID,
                            Hierarchy = ru.Hierarchy,
                            PlanUserID = ru.OnCallPlanUserID,
                            ProfileID = ru.OnCallPlanUser.ProfileID,
                            ProfileName = ru.OnCallPlanUser.ProfileDisplayName
                        }).ToList()
                    }).ToList();

                // Rotation days are added on top of the stored shift counts. Stored shifts of
                // every layer are loaded for the break checks, and a null layer is treated as
                // Primary.
                GetRotationShiftCount(dateStart.Value, dateEnd.Value, listUsers, listRotations, GetShiftsBasicInfo(context, planID, dateStart.Value, dateEnd.Value, null), layer ?? OnCallShiftLayers.Primary);
            }

            return listUsers;
        }

        private static void GetRotationShiftCount(DateTime dateStart, DateTime dateEnd, List<OnCallUserInfo> users, List<OnCallRotationInfo> rotations, List<OnCallShiftInfo> shifts, OnCallShiftLayers layer)
        {
            // By default each day count goes to the plan user behind the rotation member.
            GetRotationShiftCount(dateStart, dateEnd, users, rotations, shifts, layer, AddShiftCountToRotationUser);
        }

        /// <summary>
        /// Splits each rotation's visible days into blocks of Interval days that pass cyclically
        /// through the members by hierarchy, starting from StartHierarchy and StartIntervalPos.
        /// Days already covered by a stored shift of the same layer are left out. For Primary the
        /// block holder receives the days; for other layers every other member receives them. Each
        /// result is handed to actionAddShiftCount as a hierarchy number and a day count.
        /// </summary>
        private static void GetRotationShiftCount(DateTime dateStart, DateTime dateEnd, List<OnCallUserInfo> users, List<OnCallRotationInfo> rotations, List<OnCallShiftInfo> shifts, OnCallShiftLayers layer, Action<List<OnCallUserInfo>, List<OnCallRotationUserInfo>, int, int> actionAddShiftCount)
        {
            DateTime dateRangeStart = dateStart;
            foreach (var rotation in rotations)
            {
                // dateStart is moved forward while a rotation is walked, so it is reset to the
                // range start for every rotation.
                dateStart = dateRangeStart;
                // The Backup layer considers only rotations with BackupEnabled; every other
                // layer considers all rotations.
                if ((layer != OnCallShiftLayers.Backup || rotation.Options.HasFlag(OnCallRotationOptions.BackupEnabled)))
                {
                    // Both ends count, so a rotation and range that share one day give 1.
                    int nDays = GetVisibleDayCount(rotation.DateStart, (DateTime)rotation.DateEnd, dateStart, dateEnd);
                    if (nDays != 0)
                    {
                        int nFullDaysLeft = nDays;
                        int nCount = rotation.RotationUsers.Count;
                        if (nCount > 0)
                        {
                            // Determine who is start person and position in interval
                            int nStartPos = (dateStart >= rotation.DateStart ? (dateStart - rotation.DateStart).Days : 0) + rotation.StartHierarchy * rotation.Interval + rotation.StartIntervalPos;
                            // Example: the range starts 3 days after the rotation, Interval 7,
                            // StartHierarchy 1, StartIntervalPos 2. Then nStartPos = 3 + 7 + 2 =
                            // 12, which is block 1 at position 5, and with 3 members the start
                            // person is 1.
                            int nStartBlockNo = (int)Math.Floor((double)(nStartPos / rotation.Interval));
                            int nStartBlockPos = nStartPos % rotation.Interval;
                            int nStartPersonNo = nStartBlockNo % nCount;

                            // Get rotation users with correct onCallPosition
                            if (rotation.DateStart > dateStart) { dateStart = rotation.DateStart; }
                            // A partial first block. At position 5 with Interval 7, the start
                            // person holds 2 more days, capped at the visible days, before the
                            // next block begins.
                            if (nStartBlockPos > 0)
                            {
                                // Start- person doesn't leave in full rotation interval from start, add (max) remainig days to last person
                                int nRemaining = rotation.Interval - nStartBlockPos;
                                nRemaining = nRemaining > nFullDaysLeft ? nFullDaysLeft : nRemaining;

                                // Check how many days fall in a break interval (if "At work option is checked")
                                int nBreakDays = 0;
                                for (int i = 0; i < nRemaining; ++i)
                                {
                                    DateTime date = dateStart.AddDays(i);
                                    // A day that already has a stored shift in this layer is a
                                    // break and is not counted.
                                    if (shifts.Any(s => s.DateStart <= date && s.DateEnd >= date && s.Layer == layer))
                                    { ++nBreakDays; }
                                }

                                if (layer == OnCallShiftLayers.Primary)
                                {
                                    // For Primary the start person gets the days; for other layers
                                    // each other member gets the same count.
                                    actionAddShiftCount(users, rotation.RotationUsers, nStartPersonNo, nRemaining - nBreakDays);
                                }
                                else
                                {
                                    for (int i = 1; i < nCount; ++i)
                                    {
                                        int nPersonNo = (nStartPersonNo + i) % nCount;
                                        actionAddShiftCount(users, rotation.RotationUsers, nPersonNo, nRemaining - nBreakDays);
                                    }
                                }

                                nFullDaysLeft -= nRemaining;
                                // Counting continues with the next person from the first day of
                                // their full block.
                                nStartPersonNo = ++nStartPersonNo % nCount;
                                dateStart = dateStart.AddDays(nRemaining);

                                // Nothing is left of this rotation, so counting moves on to the
                                // next rotation.
                                if (nFullDaysLeft == 0)
                                {
                                    // We are done
                                    continue;
                                }
                            }

                            // Full cycle times plus remaining days
                            double dDaysLeft = Math.Floor((double)(nFullDaysLeft / rotation.Interval));
                            // Example: 17 days left, Interval 7, 2 members. That gives 2 full
                            // blocks plus 3 days, dMax 1 full round each, and no extra block.
                            int nRemainingDays = nFullDaysLeft % rotation.Interval;
                            double dMax = Math.Floor(dDaysLeft / nCount);
                            double dRemainingCycles = dDaysLeft % nCount;
                            if (dDaysLeft != 0 || nRemainingDays != 0)
                            {
                                for (int j = 0; j < nCount; ++j)
                                {
                                    // Each member gets dMax rounds plus one more whole block while
                                    // extra blocks remain, otherwise the leftover days. In the
                                    // example above the first member gets 7 + 3 = 10, then
                                    // nRemainingDays is zeroed and the second member gets 7. With
                                    // 24 days the counts are 7 + 7 = 14 and 7 + 3 = 10.
                                    int nDaysFull = (int)Math.Floor(dMax * rotation.Interval + (dRemainingCycles > 0 ? rotation.Interval : nRemainingDays));
                                    // For Backup the count is inverted: it counts the days in
                                    // range when this person is not in their own block.
                                    if (layer == OnCallShiftLayers.Backup) { nDaysFull = nFullDaysLeft - nDaysFull; }
                                    // A zero count means the rest of the members get nothing
                                    // either, so the loop stops. Outside InIt a block's days go to
                                    // the other members, so a single member gets none.
                                    if (nDaysFull == 0 || (layer != OnCallShiftLayers.Primary && nCount == 1)) { break; }

                                    int nBreakDays = 0;
                                    if (layer == OnCallShiftLayers.Primary)
                                    {
                                        // Maps the i-th day of member j to a date. It starts at
                                        // offset j*Interval and, after each Interval days, skips
                                        // the other members' blocks. With Interval 7 and 3
                                        // members, j=1 covers offsets 7-13, then 28-34.
                                        int nShift = j * rotation.Interval;
                                        for (int i = 0; i < nDaysFull; ++i)
                                        {
                                            if (i > 0 && i % rotation.Interval == 0)
                                            {
                                                nShift += rotation.Interval * (nCount - 1);
                                            }
                                            DateTime date = dateStart.AddDays(i + nShift);
                                            if (shifts.Any(s => s.DateStart <= date && s.DateEnd >= date && s.Layer == layer))
                                            { ++nBreakDays; }
                                        }
                                    }
                                    else
                                    {
                                        // Maps the i-th day to dates outside member j's own
                                        // blocks. nShift jumps Interval days at j's block and
                                        // after each Interval*(nCount-1) further days. With
                                        // Interval 7 and 2 members, j=0 covers offsets 7-13, then
                                        // 21-27.
                                        int nShift = 0;
                                        for (int i = 0; i < nDaysFull; ++i)
                                        {
                                            if (i == j * rotation.Interval || (i > 0 && (i - rotation.Interval * j) % (rotation.Interval * (nCount - 1)) == 0))
                                            {
                                                nShift += rotation.Interval;
                                            }
                                            DateTime date = dateStart.AddDays(i + nShift);
                                            if (shifts.Any(s => s.DateStart <= date && s.DateEnd >= date && s.Layer == layer))
                                            { ++nBreakDays; }
                                        }
                                    }

                                    // The days go to nStartPersonNo, who owns the j-th full block
                                    // after the start, so j only sets the offsets above.
                                    actionAddShiftCount(users, rotation.RotationUsers, nStartPersonNo, nDaysFull - nBreakDays);

                                    // The leftover days belong to the member after the last extra
                                    // block, so they are cleared once the extra blocks run out.
                                    if (dRemainingCycles == 0)
                                    {
                                        nRemainingDays = 0;
                                    }
                                    else
                                    {
                                        --dRemainingCycles;
                                    }
                                    nStartPersonNo = ++nStartPersonNo % nCount;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the rotation member whose Hierarchy equals the person number, then the listed user
        /// with the same profile, and adds the days. Nothing happens if either is missing, e.g. a
        /// member whose user is outside the manager's scope.
        /// </summary>
        private static void AddShiftCountToRotationUser(List<OnCallUserInfo> users, List<OnCallRotationUserInfo> rotationUsers, int nHierarchy, int nDays)
        {
            var rotUser = rotationUsers.FirstOrDefault(u => u.Hierarchy == nHierarchy);
            if(rotUser!=null)
            {
                var user = users.FirstOrDefault(u => u.ProfileID == rotUser.ProfileID);
                if (user != null)
                {
                    user.NumberShifts += nDays;
                }
            }
        }


        /// <summary>
        /// Calculates shift's days in visible days range.
        /// </summary>
        /// <param name="shiftStart">Specifies start of shift.</param>
        /// <param name="shiftEnd">Specifies end of shift.</param>
        /// <param name="visStart">Specifies start of visible days range.</param>
        /// <param name="visEnd">Specifies end of visible days range.</param>
        /// <returns>Number of shift's days which fall in visible days range.</returns>
        private static int GetVisibleDayCount(DateTime shiftStart, DateTime shiftEnd, DateTime visStart, DateTime visEnd)
        {
            // Each branch clips the span to the view and counts both end days, e.g. a span from
            // the 3rd to the 12th in a view from the 1st to the 10th gives 7 + 1 = 8.
            if (shiftStart >= visStart && shiftEnd < visEnd)
            {
                // Shift is in visible range
                return (shiftEnd - shiftStart).Days + 1;
            }
            else if (shiftEnd >= visEnd && shiftStart >= visStart)
            {
                // Shift ends outside visible area in the future
                return (visEnd - shiftStart).Days + 1;
            }
            else if (shiftStart < visStart && shiftEnd < visEnd)
            {
                // Shift starts outside visible area in the past
                return (shiftEnd - visStart).Days + 1;
            }
            else if (shiftStart < visStart && shiftEnd >= visEnd)
            {
                // Shift starts outside visible area in the past and and 
                // ends outside visible area in the future
                return (visEnd - visStart).Days + 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Counts days in the range per matching shift, without the on-call-time handling.
        /// </summary>
        private static int GetUserShiftCount(MMEADataContext context, DateTime? dateStart, DateTime? dateEnd, int? nPlanUserID, OnCallShiftLayers? layer)
        {
            return GetUserShiftCount(context, dateStart, dateEnd, nPlanUserID, layer, false, null);
        }

        /// <summary>
        /// In the default mode each matching shift adds its own days in the range, so overlapping
        /// shifts count twice. With bIncludeOnCallTimesInCounts each day counts once when any
        /// matching shift without the StandIn flag covers it. A shift without AbsoluteTimes covers
        /// a day only when IsOnCallDate accepts it for the plan. An AbsoluteTimes shift covers a
        /// day when it starts between that day and the next midnight or spans the whole day.
        /// </summary>
        private static int GetUserShiftCount(MMEADataContext context, DateTime? dateStart, DateTime? dateEnd, int? nPlanUserID, OnCallShiftLayers? layer, bool bIncludeOnCallTimesInCounts, OnCallPlanInfo plan)
        {
            int nCount = 0;

            // Returns 0 unless both dates and the plan user are given.
            if (dateStart != null && dateEnd != null && nPlanUserID != null)
            {
                IQueryable<OnCallPlanShift> shifts = context.OnCallPlanShifts.Where(
                    shift => shift.OnCallPlanUserID == nPlanUserID &&
                    shift.DateStart <= dateEnd && shift.DateEnd >= dateStart);
                // A null layer counts shifts of all layers.
                if (layer != null)
                {
                    // Layers map to shifts as follows. Primary means primary shifts without the StandIn
                    // flag, StandIn means primary shifts with it, and Backup means secondary
                    // shifts.
                    shifts = shifts.Where(shift => (
                        ((int)layer == (int)OnCallShiftLayers.Primary && shift.Hierarchy == (int)OnCallPosition.Primary && (shift.Options & (int)OnCallShiftOptions.StandIn) != (int)OnCallShiftOptions.StandIn) ||
                        ((int)layer == (int)OnCallShiftLayers.StandIn && shift.Hierarchy == (int)OnCallPosition.Primary && (shift.Options & (int)OnCallShiftOptions.StandIn) == (int)OnCallShiftOptions.StandIn)) ||
                        ((int)layer == (int)OnCallShiftLayers.Backup && shift.Hierarchy == (int)OnCallPosition.Secondary)
                   );
                }
                // The filters above run in SQL, and the counting below runs in memory.
                List<OnCallPlanShift> shiftList = shifts.ToList();
                if (!bIncludeOnCallTimesInCounts)
                {
                    foreach (OnCallPlanShift shift in shiftList)
                    {
                        nCount += GetVisibleDayCount(shift.DateStart, shift.DateEnd, (DateTime)dateStart, (DateTime)dateEnd);
                    }
                }
                else
                {
                    // Steps one day at a time from dateStart, keeping its time of day, through
                    // dateEnd.
                    DateTime curDay = (DateTime)dateStart;
                    while (curDay <= (DateTime)dateEnd)
                    {
                        if (shiftList.Where(s => ((s.Options & (int)OnCallShiftOptions.AbsoluteTimes) == 0 && s.DateStart <= curDay && s.DateEnd >= curDay && IsOnCallDate(plan, curDay)) ||
                                                  ((s.Options & (int)OnCallShiftOptions.AbsoluteTimes) > 0 && ((s.DateStart >= curDay && s.DateStart <= curDay.AddDays(1)) || (s.DateStart < curDay && s.DateEnd >= curDay.AddDays(1)))))
                                              .OrderBy(s => s.Hierarchy)
                                              .ToList()
                                              .Where(s => (s.Options & (int)OnCallShiftOptions.StandIn) == 0)
                                              .FirstOrDefault() != null)
                        {
                            ++nCount;
                        }
                        curDay = curDay.AddDays(1);
                    }
                }
            }

            return nCount;
        }

        public static int GetPlannedUsersCount(int nPlanID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Counts the users in one plan.
                return context.OnCallPlanUsers.Count(u => u.OnCallPlanID == nPlanID);
            }
        }

        public static int GetUserPlanCount(int nUserID)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Counts plan memberships of a profile, so a profile in 3 plans gives 3.
                return context.OnCallPlanUsers.Count(u => u.ProfileID == nUserID);
            }
        }

        public static ServiceTeam GetTeam(int nPlanID)
        {
            using (var context = GetDataContext())
            {
                // Joins teams to their plan links. SingleOrDefault returns null when no team is
                // linked and throws when more than one is.
                return (context.MMESCGROUPs.Join(context.TeamOnCallPlans,
                       team => team.ID,
                       onCallTeam => onCallTeam.TeamID,
                       (team, onCallTeam) => new { team, onCallTeam })
                    .Where(joined => joined.onCallTeam.OnCallPlanID == nPlanID)
                    .Select(joined => ServiceTeam.FromMMESCGROUP(context, joined.team, false)))
                    .SingleOrDefault();
            }
        }

        public static bool IsMemberOfAnyPlan(int nProfileId)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // True when the profile belongs to at least one plan.
                return context.OnCallPlanUsers.Any(x => x.ProfileID == nProfileId);
            }
        }
    }
}
