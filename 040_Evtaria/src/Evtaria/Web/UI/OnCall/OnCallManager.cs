using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OnCall;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI.Roles;

namespace Evtaria.Web.UI.OnCall
{
    /// <summary>
    /// The portal's on-call operations: plans, times, holidays, shifts and rotations, stored
    /// through OnCallDataManager, and the display forms of days and times.
    /// </summary>
    public static class OnCallManager
    {
        /// <summary>
        /// One weekly time frame as the on-call times dialog posts it: days as WeekDays numbers,
        /// times as "HH:mm".
        /// </summary>
        public class OnCallJsonTimeObject
        {
            public int DayStart { get; set; }
            public string TimeStart { get; set; }
            public int DayEnd { get; set; }
            public string TimeEnd { get; set; }
            public int Options { get; set; }
        }

        #region Display

        /// <summary>
        /// "07:30" for 7 h 30 min; whole days are not shown.
        /// </summary>
        public static string GetStringFromTimeSpan(this TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}", time.Hours, time.Minutes);
        }

        /// <summary>
        /// "07:30" gives 7 h 30 min; an empty text gives zero.
        /// </summary>
        public static TimeSpan GetTimeSpanFromString(string strTime)
        {
            return string.IsNullOrEmpty(strTime) ? TimeSpan.Zero : TimeSpan.ParseExact(strTime, @"hh\:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The name of a WeekDays number (Monday = 1 .. Sunday = 7) in the page's culture.
        /// </summary>
        public static string GetDayDisplayName(int nDay)
        {
            return CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName((DayOfWeek)(nDay % 7));
        }

        #endregion

        #region Plans

        /// <summary>
        /// The team's plan as the user sees it; a team without a plan gets one.
        /// </summary>
        public static OnCallPlanInfo GetPlan(int nTeamID, int nProfileID)
        {
            return OnCallDataManager.GetPlan(nTeamID, nProfileID, true);
        }

        public static OnCallPlanInfo GetPlan(int nTeamID)
        {
            return OnCallDataManager.GetPlan(nTeamID, false);
        }

        public static OnCallPlanInfo GetPlanById(int nPlanID)
        {
            return OnCallDataManager.GetPlanById(nPlanID);
        }

        public static OnCallPlanOptions GetPlanOptions(int nPlanID)
        {
            return OnCallDataManager.GetPlanOptions(nPlanID);
        }

        public static void SetPlanOptions(int nPlanID, bool bMembersCanPlanStandIns, bool bReadonlyPastShifts)
        {
            OnCallDataManager.SetPlanOptions(nPlanID, bMembersCanPlanStandIns, bReadonlyPastShifts);
        }

        public static void SetPlanerOptions(int nPlanID, int nProfileID, bool bAutosnap, int? nNotifyGapTimeframe)
        {
            OnCallDataManager.SetPlanerOptions(nPlanID, nProfileID, bAutosnap, nNotifyGapTimeframe);
        }

        public static ServiceTeam GetTeamByPlanID(int nPlanID)
        {
            return OnCallDataManager.GetTeam(nPlanID);
        }

        /// <summary>
        /// Null when the plan belongs to no team.
        /// </summary>
        public static int? GetTeamIDByPlanID(int nPlanID)
        {
            return GetTeamByPlanID(nPlanID)?.ID;
        }

        public static bool IsMemberOfAnyPlan(int nProfileID)
        {
            return OnCallDataManager.IsMemberOfAnyPlan(nProfileID);
        }

        #endregion

        #region Times

        public static List<OnCallTimeInfo> GetTimes(int nPlanID)
        {
            return OnCallDataManager.GetTimes(nPlanID);
        }

        /// <summary>
        /// Replaces the plan's weekly times with the posted ones.
        /// </summary>
        public static void SetTimes(int nPlanID, bool bIs24x7OnCall, string strHandoverTime, OnCallJsonTimeObject[] arrayTimes)
        {
            List<OnCallPlanTime> listTimes = (arrayTimes ?? new OnCallJsonTimeObject[0]).Select(t => new OnCallPlanTime
            {
                OnCallPlanID = nPlanID,
                DayStart = t.DayStart,
                TimeStart = (int)GetTimeSpanFromString(t.TimeStart).TotalSeconds,
                DayEnd = t.DayEnd,
                TimeEnd = (int)GetTimeSpanFromString(t.TimeEnd).TotalSeconds,
                Options = t.Options
            }).ToList();
            OnCallDataManager.SetTimes(nPlanID, bIs24x7OnCall, GetTimeSpanFromString(strHandoverTime), listTimes);
        }

        #endregion

        #region Holidays and exception days

        public static List<OnCallPlanHolidayInfo> GetHolidays(int nPlanID, int? nYear)
        {
            return OnCallDataManager.GetHolidays(nPlanID, nYear);
        }

        public static List<OnCallPlanHolidayInfo> GetHolidays(int nPlanID, DateTime dtStart, DateTime dtEnd)
        {
            return OnCallDataManager.GetHolidays(nPlanID, dtStart, dtEnd);
        }

        public static void SetHolidays(int nPlanID, int? nYear, List<DateTime> listHolidays)
        {
            OnCallDataManager.SetHolidays(nPlanID, nYear, listHolidays);
        }

        public static List<OnCallPlanExceptionDayInfo> GetExceptionDays(int nPlanID, int? nYear)
        {
            return OnCallDataManager.GetExceptionDays(nPlanID, nYear);
        }

        public static List<OnCallPlanExceptionDayInfo> GetExceptionDays(int nPlanID, DateTime dtStart, DateTime dtEnd)
        {
            return OnCallDataManager.GetExceptionDays(nPlanID, dtStart, dtEnd);
        }

        public static void SetExceptionDays(int nPlanID, int? nYear, List<DateTime> listExceptionDays)
        {
            OnCallDataManager.SetExceptionDays(nPlanID, nYear, listExceptionDays);
        }

        #endregion

        #region Shifts

        public static string CreateStandIn(int nPlanID, int? nProfileID, DateTime dateStart, DateTime dateEnd)
        {
            return OnCallDataManager.CreateStandIn(nPlanID, nProfileID, dateStart, dateEnd);
        }

        public static void UpdateStandIn(int nShiftID, DateTime dateStart, DateTime dateEnd)
        {
            OnCallDataManager.UpdateStandIn(nShiftID, dateStart, dateEnd);
        }

        /// <summary>
        /// Without bOverlap a move onto another shift of the layer is refused with
        /// ShiftConflictException.
        /// </summary>
        public static void MoveShift(int nShiftID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
        {
            if (!bOverlap && OnCallDataManager.IsMoveShiftOverlapping(nShiftID, dateStart, dateEnd, OnCallShiftTypes.All))
                throw new ShiftConflictException();
            OnCallDataManager.MoveShift(nShiftID, dateStart, dateEnd, bOverlap);
        }

        public static void SwapShifts(int nFirstShiftID, int nSecondShiftID)
        {
            OnCallDataManager.SwapShifts(nFirstShiftID, nSecondShiftID);
        }

        public static void DeleteShift(int nShiftID)
        {
            OnCallDataManager.DeleteShift(nShiftID);
        }

        public static void DeleteShifts(IEnumerable<int> listShiftIDs)
        {
            if (listShiftIDs != null)
                OnCallDataManager.DeleteShifts(listShiftIDs);
        }

        public static void FillGapShift(int nPlanID, int nShiftID)
        {
            OnCallDataManager.FillGapShift(nPlanID, nShiftID);
        }

        #endregion

        #region Teams and members

        /// <summary>
        /// The plan with its users and their shift counts in the month, or in the year when no
        /// month is given.
        /// </summary>
        public class PlanAndUserInfo
        {
            public OnCallPlanInfo Plan { get; set; }
            public List<OnCallUserInfo> Users { get; set; }
        }

        public static PlanAndUserInfo GetPlanAndUserInfo(UserInfo userInfo, int nTeamID, int nPlanID, int? nMonth, int nYear, OnCallShiftLayers layer)
        {
            DateTime dtStart = new DateTime(nYear, nMonth ?? 1, 1);
            DateTime dtEnd = nMonth.HasValue ? dtStart.AddMonths(1) : dtStart.AddYears(1);
            return new PlanAndUserInfo
            {
                Plan = GetPlanById(nPlanID),
                Users = OnCallDataManager.GetOnCallUsers(userInfo.Id, GetViewScope(userInfo), nTeamID, nPlanID, dtStart, dtEnd, layer)
            };
        }

        /// <summary>
        /// The plan's users that the user may see, with their shift counts in the month.
        /// </summary>
        public static List<OnCallUserInfo> GetTeamMembers(UserInfo userInfo, int nTeamID, int nPlanID, int nMonth, int nYear)
        {
            DateTime dtStart = new DateTime(nYear, nMonth, 1);
            return OnCallDataManager.GetOnCallUsers(userInfo.Id, GetViewScope(userInfo), nTeamID, nPlanID, dtStart, dtStart.AddMonths(1), null);
        }

        private static ScopeTypes GetViewScope(UserInfo userInfo)
        {
            return RoleManager.GetUserScope(userInfo, PermissionTypes.ViewOnCallPlan);
        }

        /// <summary>
        /// Whether someone of the team is on duty at the time; with bIncludeStandIns false a
        /// stand-in's duty does not count.
        /// </summary>
        public static bool HasTeamOnCall(int nTeamID, DateTime dtTime, bool bIncludeStandIns)
        {
            OnCallInfo info = OnCallDataManager.GetCurrentOnCallInfo(nTeamID, null, dtTime);
            if (info == null || !info.ProfileID.HasValue)
                return false;
            return bIncludeStandIns || info.ShiftOptions == null || !info.ShiftOptions.Value.HasFlag(OnCallShiftOptions.StandIn);
        }

        public static List<OnCallTeamInfo> GetOnCallTeamInfos(UserInfo userInfo, ScopeTypes scope, bool bManagedOnly, bool bPlannedOnly)
        {
            return OnCallDataManager.GetOnCallTeamInfos(new OnCallDataManager.GetOnCallInfosParams(scope, userInfo, userInfo.IsGlobalAdmin())
            {
                ManagedOnly = bManagedOnly,
                PlannedOnly = bPlannedOnly
            });
        }

        public static int GetOnCallTeamCount(UserInfo userInfo, ScopeTypes scope)
        {
            return GetOnCallTeamInfos(userInfo, scope, false, true).Count;
        }

        /// <summary>
        /// True when an active planned team of the scope has nobody on duty now.
        /// </summary>
        public static bool AnyOnCallTeamProblems(UserInfo userInfo, ScopeTypes scope)
        {
            var getParams = new OnCallDataManager.GetOnCallInfosParams(scope, userInfo, userInfo.IsGlobalAdmin())
            {
                PlannedOnly = true,
                TeamsActive = true,
                DateTime = DateTime.UtcNow
            };
            return OnCallDataManager.GetCurrentOnCallInfos(getParams, DateTime.UtcNow).Any(i => !i.ProfileID.HasValue);
        }

        public static ScopeTypes GetUserScopeForWhosOnCallTeams(UserInfo userInfo)
        {
            return RoleManager.GetUserScope(userInfo, PermissionTypes.ViewWhoIsOnCall);
        }

        #endregion

        #region Shift lists

        /// <summary>
        /// The plan's shifts in the range whose users the user may see.
        /// </summary>
        public static List<OnCallShiftInfo> GetShifts(UserInfo userInfo, int nPlanID, int nTeamID, DateTime dateStart, DateTime dateEnd)
        {
            return GetShifts(userInfo, nPlanID, nTeamID, dateStart, dateEnd, null, false, false);
        }

        public static List<OnCallShiftInfo> GetShifts(UserInfo userInfo, int nPlanID, int nTeamID, DateTime dateStart, DateTime dateEnd, OnCallShiftLayers? layer, bool bIgnoreEmptyProfileIDs, bool bIncludeUsersOutOfScope)
        {
            return OnCallDataManager.GetShifts(userInfo.Id, GetViewScope(userInfo), nPlanID, nTeamID, dateStart, dateEnd, layer, bIgnoreEmptyProfileIDs, bIncludeUsersOutOfScope);
        }

        /// <summary>
        /// The rotation as one shift per turn of a user within the range: the users take turns of
        /// Interval days in their order, from the rotation's start position.
        /// </summary>
        public static List<OnCallShiftInfo> ExtractUserShiftsOfRotation(OnCallRotationInfo rotation, DateTime dtStart, DateTime dtEnd)
        {
            var listShifts = new List<OnCallShiftInfo>();
            var users = rotation.RotationUsers?.OrderBy(u => u.Hierarchy).ToList();
            if (users == null || users.Count == 0 || rotation.Interval <= 0)
                return listShifts;

            DateTime dtRotationEnd = rotation.DateEnd.HasValue && rotation.DateEnd.Value < dtEnd ? rotation.DateEnd.Value : dtEnd;
            int nOffset = rotation.StartHierarchy * rotation.Interval + rotation.StartIntervalPos;
            DateTime dtTurn = rotation.DateStart;
            for (int nTurn = 0; dtTurn < dtRotationEnd; nTurn++)
            {
                // The first turn is shortened by the start position within the interval.
                DateTime dtTurnEnd = rotation.DateStart.AddDays((nTurn + 1) * rotation.Interval - rotation.StartIntervalPos);
                if (dtTurnEnd > dtRotationEnd)
                    dtTurnEnd = dtRotationEnd;
                if (dtTurnEnd > dtStart)
                {
                    var user = users[((nOffset / rotation.Interval) + nTurn) % users.Count];
                    listShifts.Add(new OnCallShiftInfo
                    {
                        OnCallPlanID = rotation.PlanID ?? 0,
                        ProfileID = user.ProfileID,
                        ProfileName = user.ProfileName,
                        DateStart = dtTurn < dtStart ? dtStart : dtTurn,
                        DateEnd = dtTurnEnd,
                        IsRotationShift = true
                    });
                }
                dtTurn = dtTurnEnd;
            }
            return listShifts;
        }

        /// <summary>
        /// The rotation shifts less the times that the users' own shifts of the same hierarchy
        /// cover; a rotation shift split by one comes back in two parts.
        /// </summary>
        public static List<OnCallShiftInfo> CreateShiftsDifference(List<OnCallShiftInfo> listRotationShifts, List<OnCallShiftInfo> listUserShifts)
        {
            var listResult = new List<OnCallShiftInfo>();
            foreach (var rotationShift in listRotationShifts)
            {
                var listParts = new List<OnCallShiftInfo> { rotationShift };
                foreach (var userShift in listUserShifts.Where(u => u.Hierarchy == rotationShift.Hierarchy))
                {
                    var listCut = new List<OnCallShiftInfo>();
                    foreach (var part in listParts)
                    {
                        if (userShift.DateEnd <= part.DateStart || userShift.DateStart >= part.DateEnd)
                        {
                            listCut.Add(part);
                            continue;
                        }
                        if (userShift.DateStart > part.DateStart)
                            listCut.Add(CopyShift(part, part.DateStart, userShift.DateStart));
                        if (userShift.DateEnd < part.DateEnd)
                            listCut.Add(CopyShift(part, userShift.DateEnd, part.DateEnd));
                    }
                    listParts = listCut;
                }
                listResult.AddRange(listParts);
            }
            return listResult;
        }

        private static OnCallShiftInfo CopyShift(OnCallShiftInfo shift, DateTime dtStart, DateTime dtEnd)
        {
            return new OnCallShiftInfo
            {
                OnCallPlanID = shift.OnCallPlanID,
                ProfileID = shift.ProfileID,
                ProfileName = shift.ProfileName,
                Hierarchy = shift.Hierarchy,
                Options = shift.Options,
                IsRotationShift = shift.IsRotationShift,
                DateStart = dtStart,
                DateEnd = dtEnd
            };
        }

        #endregion

        #region Shift changes

        /// <summary>
        /// Stores the shift; one that meets another of its layer is refused with
        /// ShiftConflictException unless bOverlap lets the others give way.
        /// </summary>
        public static OnCallShiftInfo CreateShift(OnCallShiftInfo newShift, bool bAutosnap, bool bSnapBackupToPrimary, bool bOverlap)
        {
            OnCallShiftInfo shift = OnCallDataManager.CreateShift(newShift, bAutosnap, bSnapBackupToPrimary, bOverlap);
            if (shift == null)
                throw new ShiftConflictException();
            return shift;
        }

        /// <summary>
        /// The new shift's range becomes a rotation of the plan.
        /// </summary>
        public static void CreateRotation(OnCallShiftInfo newShift, bool bOverlap)
        {
            if (!bOverlap && OnCallDataManager.IsOverlapping(newShift.OnCallPlanID, newShift.DateStart, newShift.DateEnd, OnCallShiftTypes.Rotation))
                throw new ShiftConflictException();
            OnCallDataManager.CreateRotation(newShift.OnCallPlanID, newShift.DateStart, newShift.DateEnd);
        }

        /// <summary>
        /// Gives the shift to the profile; the profile's colour in the plan comes back.
        /// </summary>
        public static string ReassignShift(int nPlanID, int nShiftID, int? nProfileID, string strColor)
        {
            return OnCallDataManager.ReassignShift(nPlanID, nShiftID, nProfileID) ?? strColor;
        }

        /// <summary>
        /// Gives one day of the shift (the day of strDateStart, an ISO date) to the profile.
        /// </summary>
        public static string ReassignSingleDay(int nPlanID, int nShiftID, int? nProfileID, string strDateStart, string strColor)
        {
            DateTime dateStart = DateTime.Parse(strDateStart, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return OnCallDataManager.ReassignSingleDay(nPlanID, nShiftID, nProfileID, dateStart) ?? strColor;
        }

        #endregion

        #region Rotations

        public static OnCallRotationInfo GetRotation(int nRotationID)
        {
            return OnCallDataManager.GetOnCallRotation(nRotationID);
        }

        public static void MoveRotation(int nRotationID, DateTime dateStart, DateTime dateEnd, bool bOverlap)
        {
            if (!bOverlap && OnCallDataManager.IsMoveRotationOverlapping(nRotationID, dateStart, dateEnd, OnCallShiftTypes.All))
                throw new ShiftConflictException();
            OnCallDataManager.MoveRotation(nRotationID, dateStart, dateEnd);
        }

        public static bool SaveRotation(OnCallRotationInfo info)
        {
            return OnCallDataManager.SaveRotationSettings(info);
        }

        public static void DeleteRotation(int nRotationID)
        {
            OnCallDataManager.DeleteRotation(nRotationID);
        }

        public static List<OnCallRotationInfo> GetRotations(int nPlanID, DateTime dateStart, DateTime dateEnd)
        {
            return OnCallDataManager.GetOnCallRotations(nPlanID, dateStart, dateEnd);
        }

        #endregion
    }
}
