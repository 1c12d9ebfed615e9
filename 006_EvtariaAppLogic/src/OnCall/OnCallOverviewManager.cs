/*
 * Works out, for one user, the on-call window that is active now or comes next, first for each
 * team plan and then across all of the user's teams. The per-team path turns the current time into
 * the plan's time zone and tests it against the plan's holiday, exception-day, 24x7 or weekly
 * times. It then narrows that window using the user's own shifts, other users' backup-layer and
 * primary-layer shifts, and any special days inside it. If no window is active, it searches up to
 * a year of rotation shifts, plus the next stored shift, for the next start. Start and End come
 * back in UTC, so the multi-team method can rank results from teams in different zones.
 */
using Evtaria.Models.Mobile.OnCall;
using Evtaria.Models.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Models;
using Evtaria.Models.OnCall;
using Evtaria.Models.Teams;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Mobile.Profiles;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.Mobile.Profiles;
namespace Evtaria.AppLogic.OnCall
{
    /// <summary>
    /// Every member is static. One UserOnCallInfo is passed from step to step, and each step reads
    /// and overwrites its window fields.
    /// </summary>
    public class OnCallOverviewManager
    {
        // Returns the OnCall Information for the User.
        // Searches in all Teams the User is a member of if there's an active OnCall. If true, it prefers primary over backup OnCalls and takes the one ending last.
        // If no OnCall is active, it takes the next OnCall in the future from all members Teams.
        public static UserOnCallInfo GetCurrentOnCallInfo(UserInfo user, bool includeBackup)
        {
            System.Threading.Tasks.TaskFactory taskFactory = new System.Threading.Tasks.TaskFactory();
            // Only teams where the user has Member-type membership are searched. The global-admin
            // flag is passed through to the data layer.
            var teams = Evtaria.DataAccess.Mobile.Profiles.UsersDataManager.GetTeamsUserIsMemberOf(user.Id, user.IsGlobalAdmin(), TeamUserTypes.Member);
            List<UserOnCallInfo> teamOnCalls = new List<UserOnCallInfo>();
            // Teams are evaluated concurrently. Each call does its own data access and returns its
            // own result object, so only the shared list needs guarding.
            System.Threading.Tasks.Parallel.ForEach(teams, t =>
            {
                var teamOnCallInfo = GetCurrentOnCallInfo(user, t.ID);
                // Teams with no plan, with nothing active or upcoming, or with no assigned user
                // are dropped before ranking.
                if (teamOnCallInfo == null ||
                    (!teamOnCallInfo.IsUpcomingOnCall && !teamOnCallInfo.IsOnCall) ||
                    !teamOnCallInfo.UserID.HasValue)
                {
                    return;
                }

                // List<T> is not safe for concurrent Add calls, so the shared list is locked.
                lock (teamOnCalls)
                {
                    teamOnCalls.Add(teamOnCallInfo);
                }
            });

            // Active windows win over upcoming ones. Sorting descending on !IsBackup puts primary
            // (true) ahead of backup (false), and ties go to the latest End. Example: a primary
            // ending at 18:00 UTC beats a backup ending at 22:00 UTC. End is already UTC here, so
            // teams in different zones compare correctly.
            var rv = teamOnCalls.Where(oc => oc.IsOnCall && oc.End.HasValue).OrderByDescending(oc => !oc.IsBackup)
                .ThenByDescending(oc => oc.End).FirstOrDefault();

            if (rv == null)
            {
                // With nothing active, the earliest upcoming Start across all teams is chosen.
                // Entries without a Start are ignored.
                rv = teamOnCalls.Where(oc => oc.IsUpcomingOnCall && oc.Start.HasValue).OrderBy(oc => oc.Start).FirstOrDefault();
            }

            // Backups are looked up only for an active window, using the window's plan-local start
            // date.
            if (includeBackup && rv != null && rv.IsOnCall)
            {
                if (rv.UserID.HasValue)
                {
                    rv.BackupUserIDs = GetBackupsForUser(user, rv.PlanID, rv.TeamID, rv.UserID.Value, rv.DateStart.Date);
                }
            }

            return rv;
        }

        /// <summary>
        /// Gathers the plan's stored shifts and rotation shifts for a single day. It returns the
        /// profiles ranked below the given profile's first shift, in ascending Hierarchy, or an
        /// empty array when that profile has no shift that day. Example: hierarchies 0 (the given
        /// profile), 2 (profile 9) and 1 (profile 7) yield [7, 9].
        /// </summary>
        public static int[] GetBackupsForUser(UserInfo user, int nPlanID, int teamId, int nProfileID, DateTime date)
        {
            var scope = OnCallShiftManager.GetUserScopeForShifts(user);
            var listShifts = OnCallDataManager.GetShifts(user.Id, scope, nPlanID, teamId, date, date);

            // Rotation shifts are expanded for the same single day and merged into the stored
            // shifts, so both sources count as backups.
            foreach (var rotation in OnCallDataManager.GetOnCallRotations(nPlanID, date, date))
            {
                listShifts.AddRange(OnCallRotationManager.ExtractUserShiftsOfRotation(rotation, date, date));
            }

            var user_shift = listShifts.FirstOrDefault(s => s.ProfileID == nProfileID);
            if (user_shift == null)
            {
                return new int[0];
            }

            // Shifts without a profile are skipped. A profile that holds several qualifying shifts
            // is listed once per shift.
            return listShifts.Where(s => s.Hierarchy > user_shift.Hierarchy && s.ProfileID.HasValue).OrderBy(s => s.Hierarchy).Select(bs => bs.ProfileID.Value).ToArray();
        }

        /// <summary>
        /// Builds the result for one team in stages. First it decides whether now falls in a plan
        /// on-call window. Next it confirms and narrows that window with the user's shifts.
        /// Otherwise it computes the next upcoming start. Returns null only when the team has no
        /// plan or the plan has no team.
        /// </summary>
        public static UserOnCallInfo GetCurrentOnCallInfo(UserInfo user, int nTeamID)
        {
            var info = OnCallDataManager.GetPlan(nTeamID, false);
            if (info == null || info.TeamID == null)
            {
                return null;
            }

            TimeZoneInfo timezone = info.TimeZoneInfo;
            // All window logic below works in the plan's local time. Only Start and End are
            // converted back to UTC at the end.
            DateTime dateNow = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timezone);

            // Special-day times are the entries whose DayStart is Holiday or ExceptionDay. They
            // apply only when today is a listed holiday or exception day.
            var holidayTime = info.Times.FirstOrDefault(t => t.DayStart == WeekDays.Holiday);
            var holiday = info.Holidays.FirstOrDefault(h => h.Holiday.Date == dateNow.Date);

            var exceptionDayTime = info.Times.FirstOrDefault(t => t.DayStart == WeekDays.ExceptionDay);
            var exceptionDay = info.ExceptionDays.FirstOrDefault(e => e.ExceptionDay.Date == dateNow.Date);

            ScopeTypes scope = OnCallShiftManager.GetUserScopeForShifts(user);

            // A fresh element holds only the team and plan IDs. The branches below fill in the
            // window fields.
            UserOnCallInfo resultElement = new UserOnCallInfo { TeamID = info.TeamID.Value, PlanID = info.ID };
            // Precedence runs holiday, then exception day, then 24x7, then weekly times. Each
            // branch only decides whether now lies inside a plan window; no user has been checked
            // yet.
            if (holiday != null && holidayTime != null)
            {
                SetSpecialTimesProperties(timezone, dateNow, holidayTime, holiday, resultElement);
            }
            else if (exceptionDay != null && exceptionDayTime != null)
            {
                SetSpecialTimesProperties(timezone, dateNow, exceptionDayTime, exceptionDay, resultElement);
            }
            else if (info.Is24x7OnCall)
            {
                Set24x7TimeProperties(resultElement, info.HandoverTime);
            }
            else
            {
                SetCustomTimeProperties(resultElement, dateNow, info);
            }

            // Der User hat zu der vorhandenen Zeit Bereitsch: ft, jetzt wird gepr: ft, ob er Rotationsdienet oder Feiertags-/Ausnahmetagedienst hat
            if (resultElement.IsOnCall)
            {
                // CurrentDay und Davor hinzuf: gen, um eine Schicht zu finden, die bis in den n: chsten Jage gehen kann, zum Nachmittag vor einem Feiertag/Ausnahmetag
                var shifts = OnCallDataManager.GetShifts(user.Id, scope, info.ID, resultElement.TeamID, dateNow.Date.AddDays(-1), dateNow.Date.AddDays(1));
                // Rotations are loaded for yesterday through tomorrow but expanded only for
                // yesterday and today, then added to the stored shifts.
                foreach (var rotation in OnCallDataManager.GetOnCallRotations(info.ID, dateNow.Date.AddDays(-1), dateNow.Date.AddDays(1)))
                {
                    shifts.AddRange(OnCallRotationManager.ExtractUserShiftsOfRotation(rotation, dateNow.Date.AddDays(-1), dateNow.Date));
                }

                // Only the user's own shifts remain. IsOnCall is reset so that it becomes true
                // again only when one of those shifts covers now.
                shifts = shifts.Where(s => s.ProfileID == user.Id).ToList();
                resultElement.IsOnCall = false;
                foreach (var shift in shifts)
                {
                    // The first matching shift wins. A failed match leaves the plan window
                    // untouched for the next shift in the loop.
                    if (MatchShiftToTime(resultElement, dateNow, shift, info.HandoverTime))
                    {
                        break;
                    }
                }

                // Only a rotation shift that is not a primary-layer match is trimmed by other
                // users' backup shifts. That step can switch IsOnCall off.
                if (resultElement.IsOnCall && resultElement.IsRotationShift && !resultElement.IsStandIn)
                {
                    CheckForPrimaryOverlap(user.Id, scope, resultElement, dateNow, info.ID, resultElement.TeamID);
                }

                // Special days and other users' primary-layer shifts inside the window narrow it
                // further. Both filters below are lazy, so they read the window's current
                // DateStart and DateEnd each time CheckSpecialDayTimes enumerates them, including
                // any change it has already made.
                if (resultElement.IsOnCall && !resultElement.IsStandIn)
                {
                    var holidays = info.Holidays.Where(h => h.Holiday.Date >= resultElement.DateStart && h.Holiday.Date <= resultElement.DateEnd);
                    var exceptionDays = info.ExceptionDays.Where(h => h.ExceptionDay.Date >= resultElement.DateStart && h.ExceptionDay.Date <= resultElement.DateEnd);

                    CheckSpecialDayTimes(resultElement, dateNow, holidayTime, holidays);
                    CheckSpecialDayTimes(resultElement, dateNow, exceptionDayTime, exceptionDays);

                    CheckForStandIns(user.Id, scope, resultElement, dateNow, info.ID, resultElement.TeamID);
                }
            }

            // Any partial window left from the active check is discarded. A new element is filled
            // with the next upcoming start instead.
            if (!resultElement.IsOnCall)
            {
                resultElement = new UserOnCallInfo { TeamID = info.TeamID.Value, PlanID = info.ID };
                SetNextShiftProperties(resultElement, info, holidayTime, exceptionDayTime, dateNow, user.Id);
            }

            if (resultElement.Start.HasValue)
            {
                // Start and End are plan-local at this point. Forcing Unspecified kind makes
                // ConvertTime read the value as a time in the plan's zone, instead of throwing on
                // a Local or Utc kind that doesn't match that zone.
                var specifiedTime = DateTime.SpecifyKind(resultElement.Start.Value, DateTimeKind.Unspecified);
                resultElement.Start = TimeZoneInfo.ConvertTime(specifiedTime, timezone, TimeZoneInfo.Utc);
            }

            if (resultElement.End.HasValue)
            {
                var specifiedTime = DateTime.SpecifyKind(resultElement.End.Value, DateTimeKind.Unspecified);
                resultElement.End = TimeZoneInfo.ConvertTime(specifiedTime, timezone, TimeZoneInfo.Utc);
            }

            return resultElement;
        }

        /// <summary>
        /// Finds the user's earliest shift among rotation shifts from yesterday up to a year ahead,
        /// plus the next stored shift from today, and turns it into an upcoming start. Does nothing
        /// when no profile is given.
        /// </summary>
        private static void SetNextShiftProperties(
            UserOnCallInfo resultElement,
            OnCallPlanInfo info,
            OnCallTimeInfo holidayTime,
            OnCallTimeInfo exceptionDayTime,
            DateTime dateNow,
            int? nProfileID = null)
        {
            if (nProfileID == null) return;

            resultElement.IsOnCall = false;

            List<OnCallShiftInfo> shifts = new List<OnCallShiftInfo>();
            foreach (var rotation in OnCallDataManager.GetOnCallRotations(info.ID, dateNow.Date.AddDays(-1), dateNow.Date.AddYears(1)))
            {
                shifts.AddRange(OnCallRotationManager.ExtractUserShiftsOfRotation(rotation, dateNow.Date.AddDays(-1), dateNow.Date.AddYears(1)));
            }

            shifts = shifts.Where(s => s.ProfileID == nProfileID.Value).ToList();
            // The stored next shift competes with the rotation shifts on DateStart alone.
            var standIn = OnCallDataManager.GetNextUserShift(resultElement.PlanID, nProfileID.Value, dateNow.Date);
            if (standIn != null)
            {
                shifts.Add(standIn);
            }

            var nextShift = shifts.OrderBy(s => s.DateStart).FirstOrDefault();
            if (nextShift != null)
            {
                // A shift starting today or later gives its start directly. Through
                // takeStartDateTime, a primary-layer shift keeps its exact start time on a 24x7
                // plan.
                if (nextShift.DateStart.Date >= dateNow.Date)
                {
                    resultElement.IsStandIn = nextShift.Layer == OnCallShiftLayers.Primary;
                    SetNextOnCallStart(resultElement, info, holidayTime, exceptionDayTime, nextShift.DateStart, dateNow, resultElement.IsStandIn);

                    // Wenn das Resultat ein StandIn-Shift ist, dann den Shift auf false setzen, wenn dieser schon begangen (gestartet) wurde
                    // Das hier ist nötig, wenn ein Standin aktiv ist und es danach noch ein Rotationshift gibt
                    if (resultElement.IsStandIn && resultElement.DateStart <= dateNow)
                    {
                        resultElement.IsUpcomingOnCall = false;
                    }
                }
                else
                {
                    // A shift that began before today is still running, so each day from today to
                    // its end is tried until one yields a plan window start. Example: weekly
                    // entries run 18:00 to 08:00 the next day, a rotation lasts from yesterday to
                    // Friday, and it is Wednesday 20:00. Wednesday's window has already started,
                    // so Thursday 18:00 is returned.
                    for (var day = dateNow.Date; day < nextShift.DateEnd; day = day.AddDays(1))
                    {
                        SetNextOnCallStart(resultElement, info, holidayTime, exceptionDayTime, day, dateNow);
                        if (resultElement.IsUpcomingOnCall)
                        {
                            break;
                        }
                    }
                }

                // UserID is set only when a start was found, so no user is reported for a shift
                // with no plan window left.
                if (resultElement.IsUpcomingOnCall)
                {
                    resultElement.UserID = nextShift.ProfileID;
                }
            }
        }

        /// <summary>
        /// Decides whether the given date offers a plan window start and records it in DateStart
        /// and TimeStart, using the same precedence as the active check. IsUpcomingOnCall is
        /// cleared first, so a date with no window leaves it false.
        /// </summary>
        private static void SetNextOnCallStart(UserOnCallInfo resultElement, OnCallPlanInfo info, OnCallTimeInfo holidayTime, OnCallTimeInfo exceptionDayTime, DateTime date, DateTime now, bool takeStartDateTime = false)
        {
            var holiday = info.Holidays.FirstOrDefault(h => h.Holiday.Date == date.Date);
            var exceptionDay = info.ExceptionDays.FirstOrDefault(h => h.ExceptionDay.Date == date.Date);
            resultElement.IsUpcomingOnCall = false;

            // Holiday hat vorrang zum OnCallCalendar
            if (holidayTime != null && holiday != null)
            {
                // A special time whose start equals its end marks the day as off. The return stops
                // the weekly times from being consulted for that day.
                if (holidayTime.TimeStart == holidayTime.TimeEnd)
                {
                    resultElement.IsUpcomingOnCall = false;
                }
                else
                {
                    resultElement.IsUpcomingOnCall = true;
                    resultElement.DateStart = holiday.Day;
                    resultElement.TimeStart = holidayTime.TimeStart;
                }

                return;
            }
            else if (exceptionDayTime != null && exceptionDay != null)
            {
                if (exceptionDayTime.TimeStart == exceptionDayTime.TimeEnd)
                {
                    resultElement.IsUpcomingOnCall = false;
                }
                else
                {
                    resultElement.IsUpcomingOnCall = true;
                    resultElement.DateStart = exceptionDay.Day;
                    resultElement.TimeStart = exceptionDayTime.TimeStart;
                }

                return;
            }
            else if (info.Is24x7OnCall)
            {
                resultElement.IsUpcomingOnCall = true;
                resultElement.DateStart = date;
                // On a 24x7 plan the day starts at the handover time, unless the caller passes a
                // shift start whose own time of day should be kept.
                resultElement.TimeStart = takeStartDateTime ? date.TimeOfDay : info.HandoverTime;
                return;
            }

            // Indexes run from Monday 1 to Sunday 7. The tested day and today are normalized
            // separately because windows that already started today are skipped.
            var normalizedDayIndex = NormalizeDayIndex((int)date.DayOfWeek);
            var normalizedDayIndexToday = NormalizeDayIndex((int)now.DayOfWeek);
            var nextOnCallTimes = info.Times.Where(t => !t.IsHolidayTime && !t.IsExceptionDayTime);
            foreach (var t in nextOnCallTimes)
            {
                if (IsDayIndexInTime(normalizedDayIndex, t))
                {
                    // A window that starts on this day, or any window under 24 hours that covers
                    // it, begins at its own TimeStart. A longer window that merely passes through
                    // the day is entered at the handover time.
                    if (t.DayStartIndex == normalizedDayIndex || t.Duration < TimeSpan.FromHours(24))
                    {
                        if (date.Date == now.Date)
                        {
                            // A window that starts today at or before now has already begun, so
                            // the search moves on to other entries for today.
                            if (t.TimeStart <= now.TimeOfDay && t.DayStartIndex == normalizedDayIndexToday)
                            {
                                continue;
                            }
                        }
                        resultElement.IsUpcomingOnCall = true;
                        resultElement.DateStart = date;
                        resultElement.TimeStart = t.TimeStart;
                        return;
                    }
                    else
                    {
                        resultElement.IsUpcomingOnCall = true;
                        resultElement.DateStart = date;
                        resultElement.TimeStart = info.HandoverTime;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Checks now against one special day's time, with the end excluded. Example: with
        /// 08:00–20:00 on the holiday, 10:00 is on call, while 20:00 or later is off.
        /// </summary>
        private static void SetSpecialTimesProperties(TimeZoneInfo teamTimezone, DateTime dateNow,
            OnCallTimeInfo time,
            OnCallPlanSpecialDayInfo specialDay,
            UserOnCallInfo resultElement)
        {
            // Equal start and end means the special day has no on-call time.
            if (time.TimeStart == time.TimeEnd)
            {
                resultElement.IsOnCall = false;
                return;
            }

            if (dateNow >= specialDay.Day.Date.Add(time.TimeStart) &&
                    dateNow < specialDay.Day.Date.Add(time.TimeEnd))
            {
                resultElement.IsOnCall = true;
                resultElement.DateEnd = resultElement.DateStart = specialDay.Day.Date;
                resultElement.TimeStart = time.TimeStart;
                resultElement.TimeEnd = time.TimeEnd;
            }
            else
            {
                resultElement.IsOnCall = false;
            }
        }

        /// <summary>
        /// Marks the user on call with the handover time as both bounds, but leaves DateStart and
        /// DateEnd untouched. If they still hold DateTime.MinValue, MatchShiftToTime takes its
        /// dates from the matched shift.
        /// </summary>
        private static void Set24x7TimeProperties(UserOnCallInfo resultElement, TimeSpan handoverTime)
        {
            resultElement.IsOnCall = true;
            resultElement.TimeStart = handoverTime;
            resultElement.TimeEnd = handoverTime;
        }

        /// <summary>
        /// Places now in a weekly window, turns the window's day indexes into concrete dates
        /// relative to today, and then tests whether now falls inside.
        /// </summary>
        private static void SetCustomTimeProperties(UserOnCallInfo resultElement, DateTime dateNow, OnCallPlanInfo info)
        {
            var normalizedDayIndex = NormalizeDayIndex((int)dateNow.DayOfWeek);
            OnCallTimeInfo currentOnCallTime = GetCurrentOnCallTime(info.Times, dateNow.TimeOfDay, normalizedDayIndex);
            if (currentOnCallTime == null)
            {
                resultElement.IsOnCall = false;
                return;
            }

            // A window with the same start and end day and the same start and end time covers the
            // whole week, so it is handled as 24x7.
            if (currentOnCallTime.DayStart == currentOnCallTime.DayEnd && currentOnCallTime.TimeStart == currentOnCallTime.TimeEnd)
            {
                Set24x7TimeProperties(resultElement, info.HandoverTime);
                return;
            }

            // A start index not after today's index lies in this week; otherwise the window began
            // last week, so 7 is subtracted. Example: a Fri(5) 18:00 to Mon(1) 08:00 window
            // checked Monday at 07:00 gives 5-(1+7) = -3, last Friday. A same-day window whose
            // start time is after its end time always starts on today's index.
            resultElement.DateStart = dateNow.Date.AddDays(currentOnCallTime.DayStartIndex <= normalizedDayIndex || (currentOnCallTime.DayStartIndex == currentOnCallTime.DayEndIndex && currentOnCallTime.TimeStart > currentOnCallTime.TimeEnd) ? currentOnCallTime.DayStartIndex - normalizedDayIndex : currentOnCallTime.DayStartIndex - (normalizedDayIndex + 7));
            // An end index before today's index lies in next week, so 7 is added. In the Monday
            // example 1 is not before 1, so the end is today at 08:00 and 07:00 falls inside. On
            // Saturday(6) the same window gives -1 and +2, Friday to Monday.
            resultElement.DateEnd = dateNow.Date.AddDays(currentOnCallTime.DayEndIndex < normalizedDayIndex || (currentOnCallTime.DayStartIndex == currentOnCallTime.DayEndIndex && currentOnCallTime.TimeStart > currentOnCallTime.TimeEnd) ? currentOnCallTime.DayEndIndex + 7 - normalizedDayIndex : currentOnCallTime.DayEndIndex - normalizedDayIndex);
            resultElement.TimeStart = currentOnCallTime.TimeStart;
            resultElement.TimeEnd = currentOnCallTime.TimeEnd;

            // This test is needed because the selected entry may have matched on its day alone. A
            // window that started today but has already ended is rejected here.
            if (dateNow >= resultElement.DateStart.Add(resultElement.TimeStart) && dateNow < resultElement.DateEnd.Add(resultElement.TimeEnd))
            {
                resultElement.IsOnCall = true;
            }
            else
            {
                resultElement.IsOnCall = false;
            }
        }

        /// <summary>
        /// Returns the first entry in list order that starts today at or before now, or ends today
        /// after now. Failing that, it searches weekly entries only for one whose start and end
        /// days enclose today, or one that wraps past Sunday and covers today.
        /// </summary>
        private static OnCallTimeInfo GetCurrentOnCallTime(IEnumerable<OnCallTimeInfo> listTimes, TimeSpan currentTime, int nCurrentDayIndex)
        {
            OnCallTimeInfo currentOnCallTime = null;
            currentOnCallTime = listTimes.FirstOrDefault(t =>
                 t.DayStartIndex == nCurrentDayIndex && t.TimeStart <= currentTime ||
                 t.DayEndIndex == nCurrentDayIndex && t.TimeEnd > currentTime);

            if (currentOnCallTime != null)
            {
                return currentOnCallTime;
            }

            var nonSpecialOnCallTimes = listTimes.Where(t => t.DayStart != WeekDays.Holiday && t.DayStart != WeekDays.ExceptionDay);
            foreach (var time in nonSpecialOnCallTimes)
            {
                var startDayIndex = time.DayStartIndex;
                var endDayIndex = time.DayEndIndex;

                // Today lies strictly between the start and end day, e.g. Tue(2) in a
                // Mon(1)–Wed(3) window.
                if (nCurrentDayIndex > startDayIndex && nCurrentDayIndex < endDayIndex)
                {
                    currentOnCallTime = time;
                    break;
                }
                // An end day not after the start day means the window wraps past Sunday; e.g.
                // Fri(5)–Mon(1) covers Saturday and Sunday.
                if (endDayIndex <= startDayIndex && IsDayIndexInTime(nCurrentDayIndex, time))
                {
                    currentOnCallTime = time;
                    break;
                }
            }

            return currentOnCallTime;
        }

        /// <summary>
        /// True when the day index lies from the window's start day up to, but not including, its
        /// end day. The end day itself matches only when it equals the start day. Example:
        /// Fri(5)–Mon(1) accepts 5, 6 and 7, but not 1.
        /// </summary>
        private static bool IsDayIndexInTime(int nCurrentDayIndex, OnCallTimeInfo time)
        {
            // A same-day window whose end time is not after its start time runs almost a week, so
            // counting begins the next day. For Mon 20:00–Mon 08:00, days 2 to 7 match.
            var start = time.DayStart == time.DayEnd && time.TimeEnd <= time.TimeStart ? NormalizeDayIndex(time.DayStartIndex + 1) : time.DayStartIndex;
            if (start == nCurrentDayIndex)
            {
                return true;
            }

            // Walks the day indexes from start to the end day, wrapping after 7. Setting 0 makes
            // the loop's increment continue at 1.
            for (var nIndex = start; nIndex != time.DayEndIndex; nIndex++)
            {
                if (nIndex > 7)
                {
                    nIndex = 0;
                    continue;
                }
                if (nCurrentDayIndex == nIndex)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps System.DayOfWeek values so that Sunday (0) becomes 7, giving Monday 1 to Sunday 7,
        /// and brings 8 back to 1. It wraps only once, so inputs outside -6 to 14 stay out of
        /// range.
        /// </summary>
        private static int NormalizeDayIndex(int nIndex)
        {
            if (nIndex <= 0)
            {
                nIndex = 7 + nIndex;
            }
            else if (nIndex > 7)
            {
                nIndex = nIndex - 7;
            }

            return nIndex;
        }

        /// <summary>
        /// Tests one of the user's shifts against now and the plan window. It writes the narrowed
        /// window and the user into the result only on a match.
        /// </summary>
        private static bool MatchShiftToTime(UserOnCallInfo resultElement, DateTime dateNow, OnCallShiftInfo shift, TimeSpan handoverTime)
        {
            if (shift.Layer == OnCallShiftLayers.Primary)
            {
                resultElement.IsOnCall = shift.DateStart <= dateNow && shift.DateEnd > dateNow;

                if (resultElement.IsOnCall)
                {
                    resultElement.IsStandIn = true;
                    resultElement.DateStart = shift.DateStart.Date;
                    resultElement.DateEnd = shift.DateEnd.Date;
                    resultElement.TimeStart = shift.DateStart.TimeOfDay;
                    resultElement.TimeEnd = shift.DateEnd.TimeOfDay;
                }
            }
            else
            {
                var shiftDateStart = shift.DateStart;
                // One day is added to the shift end, so the window runs through the shift's last
                // date.
                var shiftDateEnd = shift.DateEnd.AddDays(1);
                var startDate = resultElement.DateStart;
                var endDate = resultElement.DateEnd;
                var startTime = resultElement.TimeStart;
                var endTime = resultElement.TimeEnd;

                // we found the first backup shift that overlaps this time so we set the home time as found but need to check for the rest
                if ((startDate == DateTime.MinValue) && (endDate == DateTime.MinValue))
                {
                    // Example: on a 24x7 plan with an 08:00 handover, a shift dated Monday to
                    // Wednesday gives Monday 08:00 to Thursday 08:00.
                    startDate = shiftDateStart;
                    endDate = shiftDateEnd;
                }
                else if (resultElement.DateStart >= shiftDateStart && shiftDateEnd < resultElement.DateEnd)
                {
                    // The shift ends before the plan window does, so the window is cut on the day
                    // after the shift's end, at the handover time.
                    endDate = shiftDateEnd;
                    endTime = handoverTime;
                }
                else if (resultElement.DateEnd <= shiftDateEnd && shiftDateStart > resultElement.DateStart)
                {
                    // The shift starts after the plan window starts, so the window begins at the
                    // shift start, at the handover time.
                    startDate = shiftDateStart;
                    startTime = handoverTime;
                }
                else if (resultElement.DateStart < shiftDateStart && resultElement.DateEnd > shiftDateEnd)
                {
                    // When the window strictly contains the shift, both bounds move to the shift's
                    // days. The plan's own bound is kept only when the shift shares that day and
                    // the current time of day is on the matching side of the handover; otherwise
                    // the handover time is used.
                    var isStartDay = shiftDateStart == resultElement.DateStart && dateNow.TimeOfDay < handoverTime;
                    startDate = isStartDay ? resultElement.DateStart : shiftDateStart;
                    startTime = isStartDay ? startTime : handoverTime;

                    var isEndDay = shiftDateEnd == resultElement.DateEnd && dateNow.TimeOfDay >= handoverTime;
                    endDate = isEndDay ? resultElement.DateEnd : shiftDateEnd;
                    endTime = isEndDay ? endTime : handoverTime;
                }

                // Tests now against the narrowed window, with the end excluded. A failed match
                // writes nothing back.
                resultElement.IsOnCall = (dateNow >= startDate.Date.Add(startTime) && dateNow < endDate.Date.Add(endTime));
                if (resultElement.IsOnCall)
                {
                    // Hierarchy 0 counts as primary; 1 or more counts as backup.
                    resultElement.IsBackup = shift.Hierarchy >= 1;
                    resultElement.DateStart = startDate;
                    resultElement.DateEnd = endDate;
                    resultElement.TimeStart = startTime;
                    resultElement.TimeEnd = endTime;
                }
            }

            if (resultElement.IsOnCall)
            {
                resultElement.UserID = shift.ProfileID;
                resultElement.IsRotationShift = shift.IsRotationShift;
            }

            return resultElement.IsOnCall;
        }

        /// <summary>
        /// Walks each day of the window. Where a holiday or exception day falls on it and the
        /// special time is not a full 24 hours, the matching window bound moves to that day's
        /// special time.
        /// </summary>
        private static void CheckSpecialDayTimes(UserOnCallInfo resultElement, DateTime dateNow, OnCallTimeInfo time, IEnumerable<OnCallPlanSpecialDayInfo> specialDays)
        {
            if (time == null)
            {
                return;
            }

            for (var date = resultElement.DateStart; date <= resultElement.DateEnd; date = date.AddDays(1))
            {
                if (specialDays.Any(h => h.Day.Date == date) && time.Duration != TimeSpan.FromHours(24))
                {
                    var timeSpanGreaterZero = time.Duration != TimeSpan.Zero;

                    // A special day before today moves the start. It goes to the special start
                    // when the special time runs up to 24:00, otherwise to 24:00 that day, which
                    // is the next midnight. Example: window Fri 18:00–Mon 08:00, a holiday on
                    // Saturday with 20:00–24:00, and now is Sunday, so the start becomes Saturday
                    // 20:00.
                    if (date < dateNow.Date)
                    {
                        resultElement.DateStart = date;

                        // Check if its a starttime from 24/7 dienste
                        if (timeSpanGreaterZero && time.TimeEnd == TimeSpan.FromHours(24))
                        {
                            resultElement.TimeStart = time.TimeStart;
                        }
                        else
                        {
                            resultElement.TimeStart = TimeSpan.FromHours(24);
                        }
                    }
                    else if (date > dateNow.Date)
                    {
                        // A special day after today moves the end. It goes to the special end when
                        // the special time starts at 00:00, otherwise to 00:00 that day. Example:
                        // a holiday on Monday with 00:00–12:00 sets the end to Monday 12:00.
                        resultElement.DateEnd = date;

                        // Check if its a endtime from 24/7 dienste
                        if (timeSpanGreaterZero && time.TimeStart == TimeSpan.Zero)
                        {
                            resultElement.TimeEnd = time.TimeEnd;
                        }
                        else
                        {
                            resultElement.TimeEnd = TimeSpan.Zero;
                        }
                    }
                    else if (timeSpanGreaterZero)
                    {
                        // When today is the special day, the window becomes today's special time;
                        // if that time is zero, the on-call ends.
                        resultElement.DateStart = date;
                        resultElement.DateEnd = date;
                        resultElement.TimeEnd = time.TimeEnd;
                        resultElement.TimeStart = time.TimeStart;
                    }
                    else
                    {
                        resultElement.IsOnCall = false;
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the window around other users' primary-layer shifts inside it. A shift that ended
        /// before now moves the start to its end, and one starting after now moves the end to its
        /// start. Example: window Fri 18:00–Mon 08:00, now Saturday noon, and another user's shift
        /// from Sunday 09:00 ends the window at Sunday 09:00.
        /// </summary>
        private static void CheckForStandIns(int userId, ScopeTypes scope, UserOnCallInfo resultElement, DateTime dateNow, int planID, int teamId)
        {
            var dateGreaterEqual = resultElement.DateStart.Add(resultElement.TimeStart);
            var dateSmallerEqual = resultElement.DateEnd.Add(resultElement.TimeEnd);

            var otherShifts = OnCallDataManager.GetShifts(userId, scope, planID, teamId, dateGreaterEqual, dateSmallerEqual, OnCallShiftLayers.Primary, true);
            if (otherShifts == null)
            {
                return;
            }

            // The bounds were captured before the loop, so each shift is compared with the
            // original window. When several shifts qualify, the last one in list order sets the
            // bound. A shift spanning now matches neither test.
            foreach (var shift in otherShifts)
            {
                if (shift.ProfileID == resultElement.UserID)
                {
                    continue;
                }

                var start = shift.DateStart;
                var end = shift.DateEnd;
                if (end <= dateNow && end > dateGreaterEqual)
                {
                    resultElement.DateStart = end.Date;
                    resultElement.TimeStart = end.TimeOfDay;
                }
                else if (start >= dateNow && start < dateSmallerEqual)
                {
                    resultElement.DateEnd = start.Date;
                    resultElement.TimeEnd = start.TimeOfDay;
                }
            }
        }

        /// <summary>
        /// Trims a rotation window by other users' backup-layer shifts in its date range, processed
        /// in order of start date.
        /// </summary>
        private static void CheckForPrimaryOverlap(int userId, ScopeTypes scope, UserOnCallInfo resultElement, DateTime dateNow, int planID, int teamId)
        {
            var otherShifts = OnCallDataManager.GetShifts(userId, scope, planID, teamId, resultElement.DateStart, resultElement.DateEnd, OnCallShiftLayers.Backup, true).OrderBy(s => s.DateStart).ToList();
            if (otherShifts == null)
            {
                return;
            }

            foreach (var shift in otherShifts)
            {
                // Suche nach Backup-Shifts, welche den nxt tag betrifft, oder nach eine anden zeit im aktuellem Tag
                if (shift.ProfileID == resultElement.UserID)
                {
                    continue;
                }

                var start = shift.DateStart;
                var end = shift.DateEnd;
                // A shift that began on or before today and reaches the window moves the start to
                // the shift's end date. If that date is today or later, the window collapses and
                // IsOnCall turns off, which sends the caller to the next-shift search.
                if (start <= dateNow.Date && end >= resultElement.DateStart)
                {
                    resultElement.DateStart = end.Date;
                    if (resultElement.DateStart >= dateNow.Date)
                    {
                        resultElement.DateEnd = resultElement.DateStart;
                        resultElement.IsOnCall = false;
                    }
                }
                else if (start > dateNow.Date)
                {
                    // A shift starting after today ends the window on its start date.
                    resultElement.DateEnd = start.Date;
                }
            }
        }
    }
}
