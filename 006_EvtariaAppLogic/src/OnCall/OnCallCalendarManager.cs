/*
 * Builds an iCalendar document of one user's on-call duties over a window of whole months around
 * the current UTC month. CreateCalendar loads the user's team plans with their shifts and the
 * user's rotations. It appends each rotation's extracted shifts to the team plan with the same
 * TeamID, then turns every shift into one or more events through GetShiftTimeFrames. Each distinct
 * plan time zone is emitted once as a VTimeZone, and event times carry their plan's zone.
 * GetShiftTimeFrames expands a shift either into its absolute bounds or by walking it day by day
 * against the plan's weekly times, holidays and handover time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models.OnCall;
using Evtaria.Messaging.ICalendar;
using Evtaria.Messaging.ICalendar.Properties;
using Evtaria.Web;
using Evtaria.Models;
using Evtaria.Messaging;
using Evtaria.Common;
using Evtaria.Common.DateAndTime;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.ServiceModel;
using System.ServiceModel;

namespace Evtaria.AppLogic.OnCall
{
    public class OnCallCalendarManager
    {
        public static VCalendar CreateCalendar(int nProfileID, int nMonthsBefore, int nMonthsAfter)
        {
            DateTime dtUtc = DateTime.UtcNow;
            // The window starts on the 1st of the current UTC month, moved back nMonthsBefore
            // months. With nMonthsBefore 1 and current month M, it starts on the 1st of M-1.
            DateTime dtCalendarStart = new DateTime(dtUtc.Year, dtUtc.Month, 1).AddMonths(0- nMonthsBefore);
            // One day is subtracted from the start plus (before + after) months, so the window
            // ends on the last day of a month and the current month counts towards nMonthsAfter.
            // With before 1 and after 3, it ends on the last day of M+2 at 00:00.
            DateTime dtCalendarEnd = dtCalendarStart.AddMonths(nMonthsBefore + nMonthsAfter).Subtract(TimeSpan.FromDays(1));

            List<OnCallTeamPlanInfo> listTeamPlans = OnCallDataManager.GetTeamPlansWithShiftsForUser(nProfileID, dtCalendarStart, dtCalendarEnd);
            List<OnCallRotationInfo> rotations = OnCallRotationManager.GetRotationsForUser(nProfileID, dtCalendarStart, dtCalendarEnd);

            VCalendar calendar = new VCalendar()
            {
                X_CalStart = new PropertyDateTime(dtCalendarStart, TimeZoneInfo.Utc),
                X_CalEnd = new PropertyDateTime(dtCalendarEnd, TimeZoneInfo.Utc),
                X_Owner = new PropertyCalAddress("Evtaria GmbH", "info@evtaria.net"),
                X_PrimaryCalendar = new PropertyBoolean(false),
                X_WrCalName = new PropertyText(StringTable.ONCALL_WEBCAL_CAL_NAME),
                X_WrRelCalID = new PropertyText("EnterpriseAlertOnCallCalendar_" + nProfileID.ToString()),
                Events = new List<VEvent>(),
                TimeZones = new List<VTimeZone>()
            };

            List<TimeZoneInfo> listTimeZones = new List<TimeZoneInfo>();
            foreach(OnCallTeamPlanInfo teamPlan in listTeamPlans)
            {
                // Contains uses TimeZoneInfo equality, so plans that share a zone add only one
                // VTimeZone.
                if(!listTimeZones.Contains(teamPlan.TimeZoneInfo))
                {
                    calendar.TimeZones.Add(new VTimeZone(teamPlan.TimeZoneInfo));
                    listTimeZones.Add(teamPlan.TimeZoneInfo);
                }

                foreach(OnCallRotationInfo rotation in rotations.Where((OnCallRotationInfo r) => r.TeamID == teamPlan.TeamID))
                {
                    // Rotation shifts are appended to the loaded plan's own Shifts list, so the
                    // loop below emits both planned and rotation-derived shifts for this team.
                    teamPlan.Shifts.AddRange(OnCallRotationManager.ExtractUserTeamShiftsOfRotation(nProfileID, rotation, dtCalendarStart, dtCalendarEnd));
                }

                foreach(OnCallTeamShiftInfo teamShift in teamPlan.Shifts)
                {
                    foreach(TimeFrame timeFrame in GetShiftTimeFrames(teamPlan, teamShift))
                    {
                        // A Hierarchy above zero selects the backup wording for both summary and
                        // description, and zero or below selects the primary wording. The team
                        // name fills the {0} placeholder.
                        VEvent calendarEvent = new VEvent()
                            {
                                Start = new PropertyDateTime(timeFrame.Start, teamPlan.TimeZoneInfo),
                                End = new PropertyDateTime(timeFrame.End, teamPlan.TimeZoneInfo),
                                Summary = teamShift.Hierarchy > 0 ? new PropertyText(string.Format(StringTable.ONCALL_WEBCAL_EVENT_SUMMARY_BACKUP, teamShift.TeamName)) : new PropertyText(string.Format(StringTable.ONCALL_WEBCAL_EVENT_SUMMARY, teamShift.TeamName)),
                                Description = teamShift.Hierarchy > 0 ? new PropertyText(string.Format(StringTable.ONCALL_WEBCAL_EVENT_DESCRIPTION_BACKUP, teamShift.TeamName)) : new PropertyText(string.Format(StringTable.ONCALL_WEBCAL_EVENT_DESCRIPTION, teamShift.TeamName))
                            };

                        calendar.Events.Add(calendarEvent);
                    }
                }
            }

            return calendar;
        }

        /// <summary>
        /// Returns the concrete start/end frames a shift covers, in the plan's local times.
        /// </summary>
        private static List<TimeFrame> GetShiftTimeFrames(OnCallTeamPlanInfo teamPlan, OnCallTeamShiftInfo teamShift)
        {
            List<TimeFrame> listShiftTimes = new List<TimeFrame>();

            // A shift flagged AbsoluteTimes yields exactly one frame spanning its own start and
            // end, ignoring the plan times and holidays.
            if((teamShift.Options & OnCallShiftOptions.AbsoluteTimes) > 0)
            {
                listShiftTimes.Add(new TimeFrame(teamShift.DateStart, teamShift.DateEnd));
            }
            else
            {
                // The plan is continuous when flagged all-day, or when any entry with DayStart
                // other than -1 starts and ends on the same second of the week. For example, day 1
                // 08:00 to day 1 08:00 gives 1*86400+28800 on both sides. A continuous plan covers
                // the shift without gaps, except where holidays interrupt it.
                bool isTeamPlanOneTime = (teamPlan.PlanOptions & OnCallPlanOptions.AlldayOnCall) > 0
                    || teamPlan.Times.Exists((OnCallTimeInfo t) => (int)t.DayStart != -1 && (int)t.DayStart * 86400 + t.TimeStart.TotalSeconds == (int)t.DayEnd * 86400 + t.TimeEnd.TotalSeconds);

                // dtValidFrom is the start of a frame still open across days, and timeOfStartDay
                // is the weekly entry that opened it and whose DayEnd/TimeEnd will close it. Both
                // are null while no frame is open.
                DateTime? dtValidFrom = null;
                OnCallTimeInfo timeOfStartDay = null;

                // dt advances one day per pass, and entry times are added to dt, so they are
                // offsets from DateStart's time of day.
                for(DateTime dt = teamShift.DateStart; dt <= teamShift.DateEnd; )
                {
                    bool isHoliday = false;

                    // A day is a holiday when some plan holiday lies in [dt, dt + 1 day).
                    if(teamPlan.Holidays.Exists((OnCallPlanHolidayInfo h) => h.Holiday <= dt && h.Holiday.AddDays(1) > dt))
                    {
                        // A holiday only affects the result when the plan has an entry running
                        // from Holiday to Holiday. SingleOrDefault throws if there is more than
                        // one such entry.
                        OnCallTimeInfo holiday = teamPlan.Times.SingleOrDefault((OnCallTimeInfo t) => t.DayStart == WeekDays.Holiday && t.DayEnd == WeekDays.Holiday);
                        if(holiday != null)
                        {
                            isHoliday = true;

                            // An open frame is closed at the start of the holiday day.
                            if(dtValidFrom.HasValue)
                            {
                                listShiftTimes.Add(new TimeFrame(dtValidFrom.Value, dt));
                                dtValidFrom = null;
                                timeOfStartDay = null;
                            }

                            // A holiday entry whose start is before its end adds a fixed frame on
                            // that day, for example 08:00–16:00. Otherwise the holiday day stays
                            // without duty.
                            if(holiday.TimeStart.CompareTo(holiday.TimeEnd) < 0)
                            {
                                // fixed time on holidays
                                listShiftTimes.Add(new TimeFrame(dt.Add(holiday.TimeStart), dt.Add(holiday.TimeEnd)));
                            }
                        }
                    }

                    // A continuous plan only needs to reopen a frame, and it is never closed
                    // inside the loop except by a holiday.
                    if(isTeamPlanOneTime)
                    {
                        if(!dtValidFrom.HasValue)
                        {
                            // After a holiday, coverage resumes at the following midnight.
                            if(isHoliday)
                            {
                                dtValidFrom = dt.AddDays(1);
                            }
                            else if(teamPlan.HandoverTime.TotalSeconds > 0 && listShiftTimes.Count == 0)
                            {
                                // The first frame of the shift starts at the handover time when
                                // one is set, for example DateStart + 09:00.
                                dtValidFrom = teamShift.DateStart.Add(teamPlan.HandoverTime);
                            }
                            else
                            {
                                dtValidFrom = teamShift.DateStart;
                            }
                        }
                    }
                    else
                    {
                        // convert current day to WeekDays
                        int currentDayIndex = dt.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)dt.DayOfWeek;

                        // An open weekly frame is closed on the weekday equal to its entry's
                        // DayEnd, at that entry's TimeEnd. For Fri 18:00 to Mon 08:00, a frame
                        // opened Friday closes Monday at 08:00. A frame whose end is not after its
                        // start is dropped.
                        if(dtValidFrom.HasValue
                            && (int)timeOfStartDay.DayEnd == currentDayIndex)
                        {
                            DateTime dtEnd = dt.Add(timeOfStartDay.TimeEnd);
                            if(dtValidFrom.Value.CompareTo(dtEnd) < 0)
                                listShiftTimes.Add(new TimeFrame(dtValidFrom.Value, dtEnd)); // finish last timeframe

                            dtValidFrom = null;
                            timeOfStartDay = null;
                        }

                        if(!dtValidFrom.HasValue)
                        {
                            // check if current day starts a new timeframe
                            foreach(OnCallTimeInfo t in teamPlan.Times)
                            {
                                // An entry applies today in three cases: it is a same-day entry
                                // for this weekday on a non-holiday, or today lies in [DayStart,
                                // DayEnd), or the range wraps past Sunday (DayStart > DayEnd) and
                                // today is on or after DayStart or before DayEnd. Fri(5) to Mon(1)
                                // matches Fri, Sat and Sun. Holiday entries never open a weekly
                                // frame.
                                if(t.DayStart != WeekDays.Holiday
                                    && ((!isHoliday
                                        && t.DayStart == t.DayEnd
                                        && t.DayStart == (WeekDays)currentDayIndex)
                                    || (t.DayStart < t.DayEnd
                                        && t.DayStart <= (WeekDays)currentDayIndex
                                        && t.DayEnd > (WeekDays)currentDayIndex)
                                    || (t.DayStart > t.DayEnd
                                        && (t.DayStart <= (WeekDays)currentDayIndex
                                        || t.DayEnd > (WeekDays)currentDayIndex))))
                                {
                                    // A same-day entry with end after start, such as Mon
                                    // 08:00–17:00, is a closed frame on its own. One with end
                                    // before start, such as Mon 18:00 to Mon 08:00, stays open
                                    // until the next matching weekday, a week later.
                                    if(t.DayStart == t.DayEnd
                                        && t.DayStart == (WeekDays)currentDayIndex)
                                    {
                                        if(t.TimeEnd > t.TimeStart)
                                        {
                                            // create from timespan time
                                            listShiftTimes.Add(new TimeFrame(dt.Add(t.TimeStart), dt.Add(t.TimeEnd)));
                                            break;
                                        }

                                        dtValidFrom = dt.Add(t.TimeStart);
                                        timeOfStartDay = t;
                                        break;
                                    }

                                    // When a range entry's day is a holiday, the frame opens at
                                    // the next midnight instead.
                                    if(isHoliday)
                                    {
                                        dtValidFrom = dt.AddDays(1);
                                    }
                                    else
                                    {
                                        // On the entry's own start day the frame opens at
                                        // TimeStart, or at the handover time when TimeStart is
                                        // zero. On a day inside the range, such as a shift
                                        // beginning mid-range, it opens at the handover time.
                                        if(t.DayStart == (WeekDays)currentDayIndex)
                                        {
                                            if(t.TimeStart.TotalSeconds > 0)
                                                dtValidFrom = dt.Add(t.TimeStart);
                                            else
                                                dtValidFrom = dt.Add(teamPlan.HandoverTime);
                                        }
                                        else
                                            dtValidFrom = dt.Add(teamPlan.HandoverTime);
                                    }

                                    // The opening entry is kept so the close check above can find
                                    // its DayEnd and TimeEnd.
                                    timeOfStartDay = t;
                                    break;
                                }
                            }
                        }
                    }

                    // next iteration one day further
                    dt = dt.AddDays(1);
                }

                // we reached the last day of schedule but there is still an open end
                if(dtValidFrom.HasValue)
                {
                    // By default the open frame ends at midnight after the shift's last date.
                    DateTime dtEnd = teamShift.DateEnd.AddDays(1);

                    if(isTeamPlanOneTime)
                    {
                        // For a continuous plan the end moves on by the handover time. With last
                        // date D and handover 09:00, the end is D+1 09:00.
                        if(teamPlan.HandoverTime.TotalSeconds > 0)
                            dtEnd = dtEnd.Add(teamPlan.HandoverTime); // last day + handoverTime

                        if(dtValidFrom.Value.CompareTo(dtEnd) < 0)
                            listShiftTimes.Add(new TimeFrame(dtValidFrom.Value, dtEnd)); // finish last timeframe

                        return listShiftTimes;
                    }

                    // Here timeOfStartDay is set, because the weekly branch always sets it
                    // together with dtValidFrom. If the day after the shift is the entry's DayEnd
                    // weekday, the frame ends at that entry's TimeEnd; otherwise it ends at the
                    // handover time.
                    if((dtEnd.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)dtEnd.DayOfWeek) == (int)timeOfStartDay.DayEnd)
                        dtEnd = dtEnd.Add(timeOfStartDay.TimeEnd); // last day + end time of the unfinished relative time frame
                    else
                        dtEnd = dtEnd.Add(teamPlan.HandoverTime); // last day + handoverTime

                    if(dtValidFrom.Value.CompareTo(dtEnd) < 0)
                        listShiftTimes.Add(new TimeFrame(dtValidFrom.Value, dtEnd)); // finish last timeframe
                }
            }

            return listShiftTimes;
        }
    }
}
