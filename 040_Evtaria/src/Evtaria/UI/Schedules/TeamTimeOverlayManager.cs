/*
 * Builds a team's schedule overlays: consecutive UTC intervals, each tagged with every team time
 * type in force during it. GetTeamTimeOverlays widens the requested window and gathers holiday,
 * exception-day, business-hour and on-call frames as absolute UTC TimeFrames. GetOnCallTimeFrames
 * supplies the on-call part: it expands the plan's weekly times, splits long shifts at the
 * handover time, converts them, and then cuts holidays and whole exception days out of the result.
 * The collected frames are swept by their start and end instants to cut the timeline into
 * overlays. ConvertTeamOverlaysToDisplayTime is a separate later step that moves finished overlays
 * from UTC into a display time zone.
 */
#define DEBUG_OVERLAY

using Evtaria.Common;
using Evtaria.Common.DateAndTime;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models;
using Evtaria.Models.OnCall;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.OnCall;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Evtaria.Common.Helper;
using System;

namespace Evtaria.UI.Schedules
{
    /// <summary>
    /// Holds no state: every member is static, and data passes only through parameters and return
    /// values.
    /// </summary>
    public class TeamTimeOverlayManager
    {
        #region Debugging

        /// <summary>
        /// Calls to this method are compiled only where DEBUG_OVERLAY is defined, which the #define
        /// at the top of this file does.
        /// </summary>
        [Conditional("DEBUG_OVERLAY")]
        private static void DebugLine(string strText)
        {
            // Debug.WriteLine is itself compiled only into DEBUG builds, so release builds write
            // no trace.
            Debug.WriteLine(strText);
        }

        #endregion

        /// <summary>
        /// Returns one UTC frame for each exception day of the plan in the window. With
        /// bIncludeWholeDay, or when the plan has no exception-day time entry, a frame covers the
        /// whole local day. Otherwise it starts at that entry's TimeStart and lasts its Duration.
        /// Every frame gets timeType, so a caller can get the same intervals under different types.
        /// </summary>
        private static List<TimeFrame> GetExceptionDayTimeFramesUtc(OnCallPlanInfo plan, DateTime dtStartUtc, DateTime dtEndUtc, TimeZoneInfo timeZone, bool bIncludeWholeDay, TeamTimeTypes timeType)
        {
            List<TimeFrame> timeFrames = new List<TimeFrame>();

            // Get exception days
            var listExceptionDays = OnCallDataManager.GetExceptionDays(plan.ID, dtStartUtc, dtEndUtc);
            // Only the first exception-day time entry is used; any others are ignored.
            var specificExceptionTimes = plan.Times.FirstOrDefault(t => t.IsExceptionDayTime);

            if (bIncludeWholeDay || specificExceptionTimes == null)
            {
                timeFrames = listExceptionDays.Select(e =>
                {
                    var timeFrame = new TimeFrame();
                    // The exception day is a local midnight, and subtracting the zone's UTC offset
                    // for that date gives UTC. Example: at UTC+2, midnight becomes 22:00 UTC on
                    // the previous day, and End below is 22:00 UTC on the exception day.
                    timeFrame.Start = e.ExceptionDay.AddSeconds(-1 * timeZone.GetUtcOffset(e.ExceptionDay).TotalSeconds);
                    timeFrame.Type = (int)timeType;
                    return timeFrame;
                }).ToList();
                timeFrames.ForEach(e => e.End = e.Start.AddDays(1));
            }
            else
            {
                timeFrames = listExceptionDays.Select(e =>
                {
                    var timeFrame = new TimeFrame();
                    // Combines the exception date with the entry's local start time, for example
                    // 09:00 on that day.
                    var startDate = DateTimeHelper.GetDateTime(e.ExceptionDay, specificExceptionTimes.TimeStart, DateTimeKind.Local);
                    // The offset is taken at the exception date's midnight, not at the start time,
                    // so the same shift applies as in the whole-day branch.
                    timeFrame.Start = startDate.AddSeconds(-1 * timeZone.GetUtcOffset(e.ExceptionDay).TotalSeconds);
                    timeFrame.Type = (int)timeType;
                    return timeFrame;
                }).ToList();
                // End is Start plus the entry's Duration, so an entry running past midnight ends
                // on the following day.
                timeFrames.ForEach(e => e.End = e.Start.Add(specificExceptionTimes.Duration));
            }

            return timeFrames;
        }

        /// <summary>
        /// Returns the plan's on-call intervals in UTC. Weekly relative times, or a built 24/7 set,
        /// are converted across the window using the plan's own TimeZoneInfo. Holiday rules are
        /// then applied and whole exception days are cut out. teamTimeZone is used only to place
        /// specific holiday start times.
        /// </summary>
        private static List<TimeFrame> GetOnCallTimeFrames(OnCallPlanInfo onCallPlan, DateTime dtStartUtc, DateTime dtEndUtc, TimeZoneInfo teamTimeZone, List<TimeFrame> listExceptionDaysToExclude, List<TimeFrame> listHolidayRanges)
        {
            List<TimeFrame> absoluteTimeFrames = new List<TimeFrame>();

            // Clone times
            List<OnCallTimeInfo> timeFrames = onCallPlan.Times.Where(t => !(t.IsExceptionDayTime || t.IsHolidayTime)).ToList();

            // Determine holiday options
            OnCallHolidayOptions holidayOptions = OnCallHolidayOptions.UseRegularOnCallTimes;
            // Stays null unless the first holiday entry has a non-zero start time, and is read
            // only under UseSpecificOnCallTimes.
            OnCallTimeInfo SpecificHolidayTime = null;

            // Holiday entries are marked by DayStart -1, and only the first one decides the
            // option. A start of exactly midnight means no on-call service on holidays. Any other
            // start means on call at that specific time.
            var holidayTimes = onCallPlan.Times.Where(p => (int)p.DayStart == -1).ToList();
            if (holidayTimes.Count > 0)
            {
                if (holidayTimes[0].TimeStart.TotalSeconds == 0)
                {
                    holidayOptions = OnCallHolidayOptions.NoOnCallService;
                }
                else
                {
                    holidayOptions = OnCallHolidayOptions.UseSpecificOnCallTimes;
                    SpecificHolidayTime = holidayTimes[0];
                }
            }

            // The handover time is the daily boundary at which 24/7 and multi-day shifts are
            // split.
            TimeSpan HandoverTime = onCallPlan.HandoverTime;

            List<OnCallTimeInfo> timeInfosToConvert;

            // With the 24/7 flag set, the plan's regular times are ignored and replaced by seven
            // day-to-day shifts running from handover to handover.
            if ((onCallPlan.Options & OnCallPlanOptions.AlldayOnCall) == OnCallPlanOptions.AlldayOnCall)
            {
                timeInfosToConvert = new List<OnCallTimeInfo>();
                for (var day = 0; day < 7; day++)
                {
                    var dayStart = (WeekDays)(day + 1);
                    // WeekDays values run from 1 to 7 here, and the day after 7 wraps to 1. For
                    // example, day 6 gives DayStart 7 and DayEnd 1.
                    var dayEnd = (WeekDays)(day + 1 + 1 == 8 ? 1 : day + 1 + 1);

                    timeInfosToConvert.Add(new OnCallTimeInfo()
                    {
                        DayStart = dayStart,
                        DayEnd = dayEnd,
                        TimeStart = HandoverTime,
                        TimeEnd = HandoverTime,
                        PlanID = onCallPlan.ID,
                        Options = OnCallTimeOptions.None
                    });
                }
            }
            else
            {
                // Entries with a DayStart of 0 or less are left out.
                timeInfosToConvert = timeFrames.Where(t => t.DayStart > 0).ToList();

                // Loops over a copy because entries are removed from and appended to
                // timeInfosToConvert inside the loop. Appended pieces are never visited again.
                foreach (var timeFrame in new List<OnCallTimeInfo>(timeInfosToConvert))
                {
                    if (timeFrame.Duration.TotalDays >= 1)
                    {
                        List<OnCallTimeInfo> newTimeFrames = new List<OnCallTimeInfo>();

                        var dayStart = (int)timeFrame.DayStart;
                        var dayEnd = (int)timeFrame.DayEnd;

                        // A range that wraps past the end of the week, such as day 6 to day 2,
                        // becomes 6 to 9 so the loop can count upward. Values over 7 are wrapped
                        // back when the pieces are built.
                        if (dayEnd < dayStart)
                            dayEnd += 7;

                        for (int i = dayStart; i < dayEnd + 1; i++)
                        {
                            // Each day in the range gets its own share of the range. The first day
                            // runs from TimeStart, the last day runs up to TimeEnd, and inner days
                            // run from midnight to 24:00.
                            var timeStart = i == dayStart ? timeFrame.TimeStart : new TimeSpan(0, 0, 0);
                            var timeEnd = i == dayEnd ? timeFrame.TimeEnd : new TimeSpan(24, 0, 0);

                            // Only days covered for a full 24 hours produce pieces.
                            if (timeEnd.Subtract(timeStart).TotalHours >= 24)
                            {
                                var dayStartIsOffset = (WeekDays)(i > 7 ? i - 7 : i);
                                // dayEndIsOffset is the day before i and dayEndDayStartIsOffset is
                                // the day after i, both wrapped into 1 to 7.
                                var dayEndIsOffset = (WeekDays)(i == dayStart ? (int)dayStartIsOffset : i - 1 > 7 ? i - 1 - 7 : i - 1);
                                var dayEndDayStartIsOffset = (WeekDays)(i == dayEnd ? (int)dayStartIsOffset : i + 1 > 7 ? i + 1 - 7 : i + 1);

                                // Example: a range from day 1 08:00 to day 3 17:00 has only day 2
                                // fully covered. That gives one piece from day 1 08:00 to the day
                                // 2 handover and another from the day 2 handover to day 3 17:00.
                                // These two pieces then replace the original entry.
                                newTimeFrames.Add(new OnCallTimeInfo()
                                {
                                    DayStart = dayEndIsOffset,
                                    TimeStart = i - 1 == dayStart || i == dayStart ? timeFrame.TimeStart : HandoverTime,
                                    DayEnd = dayStartIsOffset,
                                    TimeEnd = HandoverTime,
                                    PlanID = onCallPlan.ID
                                });

                                newTimeFrames.Add(new OnCallTimeInfo()
                                {
                                    DayStart = dayStartIsOffset,
                                    TimeStart = HandoverTime,
                                    DayEnd = dayEndDayStartIsOffset,
                                    TimeEnd = i == dayEnd || i + 1 == dayEnd ? timeFrame.TimeEnd : HandoverTime,
                                });
                            }
                        }

                        // A range of a day or more with no fully covered day, such as day 1 08:00
                        // to day 2 09:00, yields no pieces and is kept whole.
                        if (newTimeFrames.Count > 0)
                        {
                            timeInfosToConvert.Remove(timeFrame);
                            timeInfosToConvert.AddRange(newTimeFrames);
                        }
                    }
                }
            }

            // ToList() is needed to cast our List<TimeFrame>
            absoluteTimeFrames = Models.RelativeTimeFrameConversion.ConvertToAbsoluteTimeFrames(timeInfosToConvert.Cast<RelativeTimeFrame>().ToList(), dtStartUtc, dtEndUtc, onCallPlan.TimeZoneInfo, (int)TeamTimeTypes.OnCall)
                .Cast<TimeFrame>().ToList();

            // Under NoOnCallService, holiday parts are cut out of each on-call frame. Under
            // UseSpecificOnCallTimes, the cut frames are also followed by on-call frames at the
            // specific holiday time.
            if (holidayOptions != OnCallHolidayOptions.UseRegularOnCallTimes)
            {
                List<TimeFrame> newHolidays = new List<TimeFrame>();
                for (int i = 0; i < absoluteTimeFrames.Count; i++)
                {
                    TimeFrame timeFrame = absoluteTimeFrames[i];

                    List<TimeFrame> exceptFrames = timeFrame.ExceptIn(listHolidayRanges);

                    // Getting back a single frame equal to the input means no holiday touches it,
                    // so the original object is kept.
                    if (exceptFrames.Count == 1 && exceptFrames[0].Equals(timeFrame))
                    {
                        newHolidays.Add(timeFrame);
                    }
                    else
                    {
                        newHolidays.AddRange(exceptFrames);

                        if (holidayOptions == OnCallHolidayOptions.UseSpecificOnCallTimes)
                        {
                            // Whenever a frame is cut, one specific-time frame is appended for
                            // every holiday in the list, not only for the overlapping ones.
                            foreach (TimeFrame timeFrameOnHoliday in listHolidayRanges)
                            {
                                // Holiday start is a UTC value here, so it is turned back into the
                                // team's local holiday date, combined with the specific holiday
                                // start time, and the result is shifted to UTC.
                                var holidayDay = timeFrameOnHoliday.Start.Add(teamTimeZone.GetUtcOffset(DateTime.SpecifyKind(timeFrameOnHoliday.Start, DateTimeKind.Utc))).Date;
                                var newStart = DateTimeHelper.GetDateTime(holidayDay, SpecificHolidayTime.TimeStart);
                                // The offset is taken at the holiday date, as for exception days.
                                // Example: at UTC+1, 20:00 local becomes 19:00 UTC.
                                newStart = newStart.AddSeconds(-1 * teamTimeZone.GetUtcOffset(holidayDay).TotalSeconds);

                                // The frame is typed OnCall, so it shows as on-call time.
                                newHolidays.Add(new TimeFrame()
                                {
                                    Start = newStart,
                                    End = newStart.Add(SpecificHolidayTime.Duration),
                                    Type = (int)TeamTimeTypes.OnCall
                                });
                            }
                        }
                    }
                }
                absoluteTimeFrames = newHolidays;
            }

            // Whole exception days are removed after the holiday step, so specific holiday times
            // that fall on an exception day are cut as well.
            if (listExceptionDaysToExclude.Count > 0)
            {
                List<TimeFrame> newTimeFrames = new List<TimeFrame>();
                for (int i = 0; i < absoluteTimeFrames.Count; i++)
                {
                    TimeFrame timeFrame = absoluteTimeFrames[i];

                    List<TimeFrame> exceptFrames = timeFrame.ExceptIn(listExceptionDaysToExclude);

                    if (exceptFrames.Count == 1 && exceptFrames[0].Equals(timeFrame))
                    {
                        newTimeFrames.Add(timeFrame);
                    }
                    else
                    {
                        newTimeFrames.AddRange(exceptFrames);
                    }
                }
                absoluteTimeFrames = newTimeFrames;
            }

            DebugLine("On Call");
            DebugLine("===========");
            DebugLine(string.Format("Parameters: 24/7: {0}, Holiday Configuration: {1}{2}.",(onCallPlan.Options & OnCallPlanOptions.AlldayOnCall) == OnCallPlanOptions.AlldayOnCall, holidayOptions.ToString(), SpecificHolidayTime));
            // The sort and ToList still run when the DebugLine calls are compiled out; the
            // returned list keeps its unsorted order.
            absoluteTimeFrames.OrderBy(t => t.Start).ToList().ForEach(e => { DebugLine(e.ToString()); });
            DebugLine("");

            return absoluteTimeFrames;
        }

        /// <summary>
        /// Returns overlays in UTC for the window widened by one day on each side. They are ordered
        /// by start, and each ends where the next begins. Frames are collected from holidays,
        /// exception days, business hours and on-call times, then swept by their boundaries.
        /// </summary>
        public static List<TimeOverlay> GetTeamTimeOverlays(MMIdentity loggedInUser, int nTeamId, DateTime dtStartUtc, DateTime dtEndUtc)
        {
            // This method retrieves all time states for a time frame from dtStartUtc to dtEndUtc

            // For overlap purposes, subtract one day from start (leads to boolean anomalies)
            dtStartUtc = dtStartUtc.AddDays(-1);
            // The end is widened the same way, so overlays also reach one day past the requested
            // end.
            dtEndUtc = dtEndUtc.AddDays(1);

            List<TimeFrame> timeFrames = new List<TimeFrame>();

            // The team's time zone places holidays, exception days and business hours.
            ServiceTeam team = TeamManager.GetTeam(nTeamId);
            TimeZoneInfo timeZone = team.TimeZoneInfo;

            OnCallPlanInfo plan = OnCallManager.GetPlan(nTeamId);

            DebugLine("GetTeamTimeOverlays()");
            DebugLine($"Team: {team.ServiceTeamName}. Start: {dtStartUtc} - End: {dtEndUtc}.");
            DebugLine("==============");
            DebugLine("");

            // Get Holidays
            var listHolidayRanges = OnCallDataManager.GetHolidays(plan.ID, dtStartUtc, dtEndUtc)
                .Select(e =>
                {
                    var timeFrame = new TimeFrame();
                    // Holidays are local dates, and each becomes the UTC span of that whole local
                    // day. For example, at UTC-5 midnight becomes 05:00 UTC.
                    timeFrame.Start = e.Holiday.AddSeconds(-1 * timeZone.GetUtcOffset(e.Holiday).TotalSeconds);
                    timeFrame.Type = (int)TeamTimeTypes.Holiday;
                    return timeFrame;
                }).ToList();
            listHolidayRanges.ForEach(e =>
            {
                e.End = e.Start.AddDays(1);
            });

            timeFrames.AddRange(listHolidayRanges);
            DebugLine("Holidays");
            DebugLine("==============");
            listHolidayRanges.OrderBy(t => t.Start).ToList().ForEach(e => { DebugLine(e.ToString()); });
            DebugLine("");

            // Get Exception Days
            // Also add "on call exception days" to indicate on duty days for "on call exceptions"
            var listExceptionDaysWholeDay = GetExceptionDayTimeFramesUtc(plan, dtStartUtc, dtEndUtc, timeZone, true, TeamTimeTypes.ExceptionDay);
            // The whole-day list only cuts on-call time and is not shown itself. The specific-time
            // frames are added twice, once typed ExceptionDay and once typed OnCall, so that
            // interval carries both states.
            var listExceptionDaysSpecificTimesExceptionDay = GetExceptionDayTimeFramesUtc(plan, dtStartUtc, dtEndUtc, timeZone, false, TeamTimeTypes.ExceptionDay);
            var listExceptionDaysSpecificTimesOnCall = GetExceptionDayTimeFramesUtc(plan, dtStartUtc, dtEndUtc, timeZone, false, TeamTimeTypes.OnCall);

            timeFrames.AddRange(listExceptionDaysSpecificTimesExceptionDay);
            timeFrames.AddRange(listExceptionDaysSpecificTimesOnCall);
            DebugLine("Exception Days");
            DebugLine("==============");
            listExceptionDaysSpecificTimesExceptionDay.OrderBy(t => t.Start).ToList().ForEach(e => { DebugLine(e.ToString()); });
            DebugLine("");

            // Get Business Times
            var businessTimes = TeamManager.GetBusinessTimes(nTeamId);
            // ToList() is needed to cast our List<TimeFrame>
            var absoluteBusinessTimeFrames = Models.RelativeTimeFrameConversion.ConvertToAbsoluteTimeFrames(
                businessTimes.Cast<RelativeTimeFrame>().ToList(), dtStartUtc, dtEndUtc, timeZone, (int)TeamTimeTypes.BusinessHours)
                .Cast<TimeFrame>().ToList();

            // Remove all business times here that are already covered by a holiday
            absoluteBusinessTimeFrames = absoluteBusinessTimeFrames.ExceptIn(listHolidayRanges);
            
            // Business hours are cut by holidays only, not by exception days.
            timeFrames.AddRange(absoluteBusinessTimeFrames);
            DebugLine("Business Times");
            DebugLine("==============");
            absoluteBusinessTimeFrames.ForEach(e => { DebugLine(e.ToString()); });
            DebugLine("");

            // Get On Call Times

            var onCallTimeFrames = GetOnCallTimeFrames(plan, dtStartUtc, dtEndUtc, timeZone, listExceptionDaysWholeDay, listHolidayRanges);
            timeFrames.AddRange(onCallTimeFrames);

            timeFrames = timeFrames.Distinct().OrderBy(t => t.Start).ToList();

            // Create a list of overlays that indicate every state change when a new timeFrame enters or leaves the sphere
            List<TimeFrameInstant> arrTimeInstances = TimeFrameConversion.ToTimeInstances(timeFrames); // Convert TimeFrame to TimeFrameInstant

            // Add start and end
            arrTimeInstances.Add(new TimeFrameInstant() { Time = dtStartUtc, IsStart = true});
            // These markers have no TimeFrame; they only add boundaries at the widened window
            // edges.
            arrTimeInstances.Add(new TimeFrameInstant() { Time = dtEndUtc, IsStart = false });

            List<TimeOverlay> listOverlays = new List<TimeOverlay>();

            List<TimeFrame> activeTimeFrames = new List<TimeFrame>();

            // Instants that share a time are applied together. So a frame ending exactly where
            // another starts leaves no zero-length overlay between them.
            foreach (var timeGroup in arrTimeInstances.GroupBy(t => t.Time).OrderBy(t => t.Key).ToList())
            {
                // Process container
                foreach (var t in timeGroup.ToList())
                {
                    if (t.TimeFrame != null)
                    {
                        if (t.IsStart)
                        {
                            activeTimeFrames.Add(t.TimeFrame);
                        }
                        else
                        {
                            // An end instant removes one matching frame from the active set.
                            activeTimeFrames.Remove(t.TimeFrame);
                        }
                    }
                }

                // The group with the latest time has no successor, so it creates no overlay.
                var nextInstance =
                    arrTimeInstances.Where(t => t.Time > timeGroup.Key).OrderBy(t => t.Time).FirstOrDefault();

                if (nextInstance != null)
                {
                    // Create the overlay
                    TimeOverlay overlay = new TimeOverlay();
                    overlay.EntityId = nTeamId; // we'll leave that here for in general, but overlays for teams need it
                    overlay.StartDate = timeGroup.Key;
                    overlay.EndDate = nextInstance.Time;

                    listOverlays.Add(overlay);

                    // A span with no active frame is marked as out of business hours.
                    if (activeTimeFrames.Count == 0)
                    {
                        overlay.TeamTimes.Add(TeamTimeTypes.OutOfBusinessHours);
                    }
                    else
                    {
                        // add to the overlay that this overlay has these times
                        foreach (TimeFrame timeFrame in activeTimeFrames)
                        {
                            // Each type is listed once, even when several active frames share it.
                            if (!overlay.TeamTimes.Contains((TeamTimeTypes)timeFrame.Type))
                                overlay.TeamTimes.Add((TeamTimeTypes)timeFrame.Type);
                        }
                    }
                }

            }

            DebugLine("Overlays:");
            DebugLine("============");
            listOverlays.ForEach(o => { DebugLine(o.ToString()); });


            return listOverlays;
        }


        /// <summary>
        /// Rewrites each overlay's start and end in place, from UTC into dtManager's display zone.
        /// It expects UTC input such as the output of GetTeamTimeOverlays, and a second call on the
        /// same list would shift the times again.
        /// </summary>
        public static void ConvertTeamOverlaysToDisplayTime(List<TimeOverlay> overlays, DateTimeManager dtManager)
        {
            foreach (TimeOverlay overlay in overlays)
            {
                overlay.StartDate = DateTimeManager.ConvertTime(overlay.StartDate, TimeZoneInfo.Utc, dtManager.TimeZoneDisplay);
                overlay.EndDate = DateTimeManager.ConvertTime(overlay.EndDate, TimeZoneInfo.Utc, dtManager.TimeZoneDisplay);
            }
        }
    }
}
