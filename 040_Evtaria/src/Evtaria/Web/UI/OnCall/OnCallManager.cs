using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models;
using Evtaria.Models.OnCall;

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
        public static string GetStringFromTimeSpan(TimeSpan time)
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

        #region Rotations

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
