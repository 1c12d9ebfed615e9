/*
 * Turns posted weekday and "hh:mm" time pairs into team business times for the data layer, and
 * reads business and on-call times back to build display text or coverage gaps. Summary text comes
 * from AddTimesSummaryString, which merges frames with equal times into day ranges. The
 * outside-business-hours summary first subtracts the business times from a full week and prints
 * what is left with GetBusinessHoursString. GetWeekAvailabilityGaps places business and regular
 * on-call times on one fixed reference week, splitting frames that wrap past Sunday, and sweeps
 * their start and end instants to find uncovered stretches. Reserved "all teams" names are looked
 * up in two cultures and cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Evtaria.Models;
using Evtaria.Models.Schedules;
using Evtaria.Common.DateAndTime;
using Evtaria.Common.Helper;
using Evtaria.Web.UI.Controls.ScheduleControl;
using Evtaria.Web.Security.EnterpriseAlert;
using DateTimeHelper = Evtaria.Common.Helper.DateTimeHelper;


public static class TeamManager
{

    /// <summary>
    /// Cache behind ReservedNames; it stays null until that property is first read and holds the
    /// same list from then on.
    /// </summary>
    private static List<string> m_listReservedNames;

    /// <summary>
    /// ToList runs the lazy conversion while the argument is evaluated, so a conversion that throws
    /// does so before the data layer is called.
    /// </summary>
    public static void SetBusinessTimes(int nTeamID,JsonTimeObject[] arrayTimes)
    {
        Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.SetBusinessTimes(nTeamID, ConvertTimes(nTeamID, arrayTimes).ToList());
    }

    /// <summary>
    /// Creates the business times of a team from the posted time objects.
    /// </summary>
    private static IEnumerable<Evtaria.Models.Teams.TeamBusinessTimeInfo> ConvertTimes(int nTeamID,JsonTimeObject[] arrayTimes)
    {
        // Runs lazily, building each frame only as the caller enumerates; the day integers are
        // cast straight to WeekDays, so they must already be valid WeekDays values.
        foreach (var jtime in arrayTimes)
        {
            var timeFrame = new Evtaria.Models.Teams.TeamBusinessTimeInfo { TeamID = nTeamID };
            timeFrame.DayStart = (WeekDays)jtime.DayStart;
            timeFrame.DayEnd = (WeekDays)jtime.DayEnd;
            timeFrame.TimeStart = ConvertJsonTimeValues(jtime.TimeStart);
            timeFrame.TimeEnd = ConvertJsonTimeValues(jtime.TimeEnd);
            timeFrame.Options = 0;
            yield return timeFrame;
        }
    }

    /// <summary>
    /// Shape of one posted time frame: the day fields hold WeekDays numbers and the time fields
    /// hold "hh:mm" strings that ConvertJsonTimeValues parses.
    /// </summary>
    public class JsonTimeObject
    {
        public int DayStart { get; set; }
        public int DayEnd { get; set; }
        public string TimeStart { get; set; }
        public string TimeEnd { get; set; }
        public JsonTimeObject() {}
    }

    /// <summary>
    /// This method converts a string value back to a timespan. Input String with Format "hh:mm".
    /// </summary>
    private static TimeSpan ConvertJsonTimeValues(string strTime)
    {
        // Splits on ':' and drops empty pieces, so "8:30" gives two pieces, and "8" gives one
        // piece, which yields 08:00 because the minutes stay 0.
        var arrAllTimes = strTime.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

        int nHours;
        int nMinutes = 0;
        // An unparsable hour leaves nHours at 0 through TryParse; a parsed hour is clamped to
        // 0..24, e.g. "25" becomes 24.
        if (int.TryParse(arrAllTimes[0], out nHours))
        {
            nHours = nHours < 0 ? 0 : nHours;
            nHours = nHours > 24 ? 24 : nHours;
        }

        // Minutes are read only below hour 24, so any "24:xx" returns exactly 24:00, a one-day
        // TimeSpan; other minutes are clamped to 0..59, e.g. "9:75" gives 09:59, and unparsable
        // minutes stay 0.
        if (arrAllTimes.Length > 1 && nHours < 24)
        {
            if (int.TryParse(arrAllTimes[1], out nMinutes))
            {
                nMinutes = nMinutes < 0 ? 0 : nMinutes;
                nMinutes = nMinutes > 59 ? 59 : nMinutes;
            }
        }

        return new TimeSpan(nHours, nMinutes, 0);
    }

    public static List<Evtaria.Models.Teams.TeamBusinessTimeInfo> GetBusinessTimes(int nTeamID)
    {
        return Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetBusinessTimes(nTeamID);
    }

    /// <summary>
    /// Creates a String from a TeamBusinessTimeInfo.
    /// DayStart TimeStart DayEnd TimeEnd
    /// </summary>
    public static string GetBusinessHoursString(Evtaria.Models.Teams.TeamBusinessTimeInfo time)
    {
        // Only a frame on one day whose start is before its end prints a single day name followed
        // by both times; anything else, including a same-day frame whose end is not after its
        // start, names both days.
        if (time.DayStart == time.DayEnd && time.TimeStart < time.TimeEnd)
        {
            return string.Format("{0} {1} - {2}", Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(time.DayStart)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(time.TimeStart), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(time.TimeEnd));
        }
        return string.Format("{0} {1} - {2} {3}", Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(time.DayStart)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(time.TimeStart), Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(time.DayEnd)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(time.TimeEnd));
    }

    /// <summary>
    /// Retuns a Summary of all On-Call Times.
    /// </summary>
    public static string GetOnCallTimesDescriptionById(int iServiceTeamId)
    {
        // Loads the plan for the team using the current identity's ID before formatting it.
        var onCallPlan = Evtaria.Web.UI.OnCall.OnCallManager.GetPlan(iServiceTeamId, MMIdentity.Current.ID);
        return GetOnCallTimesDescription(onCallPlan);
    }


    public static string GetOnCallTimesDescription(Evtaria.Models.OnCall.OnCallPlanInfo onCallPlan)
    {
        string strTimesSummary = string.Empty;
        // A plan flagged AlldayOnCall ignores its individual times and reports the 24x7 text plus
        // the handover time; other plans are summarized from their times.
        if ((onCallPlan.Options & Evtaria.Models.OnCall.OnCallPlanOptions.AlldayOnCall) == Evtaria.Models.OnCall.OnCallPlanOptions.AlldayOnCall)
        {
            strTimesSummary = string.Format("{0}, {1} {2}", Resources.StringTable.ONCALL_DIALOG_TIMES_24X7, Resources.StringTable.TEAMS_DIALOG_ONCALL_HANDOVER_AT, Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(onCallPlan.HandoverTime));
        }
        else
        {
            strTimesSummary = GetTimesSummary2(onCallPlan.Times, onCallPlan.HandoverTime);
        }
        return strTimesSummary;
    }

    public static string GetTimesSummary2(List<Evtaria.Models.OnCall.OnCallTimeInfo> times, TimeSpan handoverTime)
    {
        var sb = new System.Text.StringBuilder();
        // Exception-day and holiday entries are dropped and the rest sorted by start day, so later
        // groups list their earliest start day first; the parameter is rebound to a new list,
        // leaving the caller's list unchanged.
        times = times.Where(t => t.IsExceptionDayTime == false && t.IsHolidayTime == false).OrderBy(t => t.DayStart).ToList();
        // The handover suffix is appended only when at least one remaining frame has a Duration
        // longer than one day.
        var hasMultiDayTimeFrames = times.Any(t => t.Duration > TimeSpan.FromDays(1));
        AddTimesSummaryString(times.Cast<Evtaria.Models.RelativeTimeFrame>(), sb);
        if (hasMultiDayTimeFrames)
        {
            sb.AppendFormat(", {0} {1}", Resources.StringTable.TEAMS_DIALOG_ONCALL_HANDOVER_AT, Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(handoverTime));
        }
        return sb.ToString();
    }

    private static void AddTimesSummaryString(IEnumerable<Evtaria.Models.RelativeTimeFrame> times, System.Text.StringBuilder sb)
    {
        // Groups by start time, end time and duration together; the anonymous key compares by
        // value, so Monday to Friday each 08:00–17:00 with equal lengths fall into one group.
        var groups = times.GroupBy(g => new
        {
            StartTime = g.TimeStart,
            EndTime = g.TimeEnd,
            Dur = g.Duration
        });

        foreach (var g in groups)
        {
            // The separator is added whenever the builder already holds text, including text the
            // caller wrote before this call.
            if (sb.Length > 0) sb.Append(", ");
            // Earliest and latest start day of the group; with one member, or members all on the
            // same start day, both orderings pick the same entry because LINQ ordering is stable.
            var olderstWeekTot = g.OrderBy(t => t.DayStart).FirstOrDefault();
            var youngestWeekTot = g.OrderByDescending(t => t.DayStart).FirstOrDefault();

            if (olderstWeekTot == youngestWeekTot)
            {
                // A lone entry spanning several days keeps both day names; a one-day entry prints
                // one day name and its two times.
                if (olderstWeekTot.DayStart != olderstWeekTot.DayEnd)
                {
                    sb.AppendFormat("{0} {1} - {2} {3}", Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(olderstWeekTot.DayStart)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(olderstWeekTot.TimeStart), Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(olderstWeekTot.DayEnd)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(olderstWeekTot.TimeEnd));
                }
                else
                {
                    sb.AppendFormat("{0} {1} - {2}", Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(olderstWeekTot.DayStart)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(olderstWeekTot.TimeStart), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(olderstWeekTot.TimeEnd));

                }
            }
            else
            {
                // Several entries print as first day, dash, last day and the shared times, so the
                // Monday-to-Friday example reads Monday - Friday 08:00 - 17:00; only the first and
                // last start days appear and day ends are not shown.
                sb.AppendFormat("{0} - {1} {2} - {3}", Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(olderstWeekTot.DayStart)), Evtaria.Web.UI.OnCall.OnCallManager.GetDayDisplayName(System.Convert.ToInt32(youngestWeekTot.DayStart)), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(olderstWeekTot.TimeStart), Evtaria.Web.UI.OnCall.OnCallManager.GetStringFromTimeSpan(olderstWeekTot.TimeEnd));
            }
        }
    }


    public static bool AreBusinessHoursDefined(int iServiceTeamId)
    {
        List<Evtaria.Models.Teams.TeamBusinessTimeInfo> times = GetBusinessTimes(iServiceTeamId);
        // A null and an empty result both count as no business hours.
        if (times == null || times.Count == 0)
        {
            return false;
        }
        else { return true; }
    }


    /// <summary>
    /// Retuns a Summary of all Business Hour times of a team by ID.
    /// </summary>
    /// <param name="iServiceTeamId">ID of the Team</param>
    public static string GetBusinessHoursSummaryById(int iServiceTeamId)
    {
        return GetBusinessHoursSummary(GetBusinessTimes(iServiceTeamId));
    }

    /// <summary>
    /// Retuns a Summary of the given Business Hour times of a team.
    /// </summary>
    /// <param name="times">Business times of the team</param>
    public static string GetBusinessHoursSummary(List<Evtaria.Models.Teams.TeamBusinessTimeInfo> times)
    {
        var sb = new System.Text.StringBuilder();
        // No times gives the localized no-business-hours text instead of an empty string.
        if (times == null || times.Count == 0)
        {
            sb.Append(Resources.StringTable.TEAMS_DIALOG_BUSINESS_HOURS_NO_TIMES);
        }
        else
        {
            AddTimesSummaryString(times.Cast<Evtaria.Models.RelativeTimeFrame>(), sb);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Retuns a Summary of all Outside Of Business Hour times of a team by ID.
    /// </summary>
    /// <param name="iServiceTeamId">ID of the Team</param>
    public static string GetOutsideofBusinessHoursSummaryById(int iServiceTeamId)
    {
        return GetOutsideofBusinessHoursSummary(GetBusinessTimes(iServiceTeamId));
    }

    /// <summary>
    /// Retuns a Summary of all Outside Of Business Hour times of a team.
    /// </summary>
    /// <param name="times">Business times of the team</param>
    public static string GetOutsideofBusinessHoursSummary(List<Evtaria.Models.Teams.TeamBusinessTimeInfo> times)
    {
        var sb = new System.Text.StringBuilder();

        // No business times gives the localized text for no outside hours rather than reporting
        // the whole week.
        if (times == null || times.Count == 0)
        {
            sb.Append(Resources.StringTable.TEAMS_DIALOG_OUT_BUSINESS_HOURS_NO_TIMES);
        }
        else
        {
            // Wraps each business time in TeamTimeInfo and orders by WeekTimeStart, so the
            // subtraction below walks the week from its earliest business time.
            var newTimes = times.Select(t => new TeamTimeInfo(t)).OrderBy(t => t.WeekTimeStart).ToList();
            // Seed frame covering the whole week: Monday 00:00 to Sunday at 86400 seconds, which
            // is Sunday 24:00.
            var fullWeek = new Evtaria.Models.Teams.TeamBusinessTimeInfo();
            
            fullWeek.DayStart = WeekDays.Monday;
            fullWeek.DayEnd = WeekDays.Sunday;
            fullWeek.TimeStart = TimeSpan.FromSeconds(0);
            fullWeek.TimeEnd = TimeSpan.FromSeconds(86400);
            var fullWeekTimeInfo = new TeamTimeInfo(fullWeek);

            var remainingTimes = new List<TeamTimeInfo>();
            remainingTimes.Add(fullWeekTimeInfo);
            foreach (var time in newTimes)
            {
                // Iterates a copy because pieces split off below are appended to remainingTimes
                // during the same pass; new pieces are only checked against later business times.
                foreach (var remainingTime in new List<TeamTimeInfo>(remainingTimes))
                {
                    // A business time whose WeekTimeStart lies inside a remaining frame, both
                    // bounds inclusive, cuts that frame by moving its end back to the business
                    // start.
                    if (time.WeekTimeStart >= remainingTime.WeekTimeStart && time.WeekTimeStart <= remainingTime.WeekTimeEnd)
                    {
                        // The original end is saved first because the frame's end is overwritten
                        // next and the tail piece needs the old value.
                        var dayEnd = remainingTime.TeamInfo.DayEnd;
                        var timeEnd = remainingTime.TeamInfo.TimeEnd;
                        var wtEnd = remainingTime.WeekTimeEnd;
                        remainingTime.TeamInfo.DayEnd = time.TeamInfo.DayStart;
                        remainingTime.TeamInfo.TimeEnd = time.TeamInfo.TimeStart;
                        // If the frame reached past the business end, the part after it survives
                        // as a new frame; e.g. a Monday 08:00–17:00 business time turns the full
                        // week into Monday 00:00–08:00 plus Monday 17:00 to Sunday 24:00.
                        if (wtEnd > time.WeekTimeEnd)
                        {
                            var newRemainingTI = new Evtaria.Models.Teams.TeamBusinessTimeInfo();
                            newRemainingTI.DayStart = time.TeamInfo.DayEnd;
                            newRemainingTI.DayEnd = dayEnd;
                            newRemainingTI.TimeStart = time.TeamInfo.TimeEnd;
                            newRemainingTI.TimeEnd = timeEnd;
                            var newRemainingTimeInfo = new TeamTimeInfo(newRemainingTI);
                            remainingTimes.Add(newRemainingTimeInfo);
                        }
                    }
                }
            }

            // Drops pieces that shrank to nothing, e.g. when a business time starts exactly where
            // a remaining frame starts, such as Monday 00:00.
            remainingTimes.RemoveAll(t => t.WeekTimeStart == t.WeekTimeEnd);
            foreach (var t in remainingTimes)
            {
                // A piece starting at 24:00, left behind by a business time ending at 24:00, is
                // moved to 00:00 of the next day.
                if (t.TeamInfo.TimeStart.TotalSeconds == 86400)
                {
                    t.TeamInfo.DayStart = t.TeamInfo.DayStart + 1;
                    t.TeamInfo.TimeStart = TimeSpan.FromSeconds(0);
                }
            }

            // Sorted again because split-off pieces were appended at the end of the list.
            remainingTimes = remainingTimes.OrderBy(t => t.WeekTimeStart).ToList();
            foreach (var remainingTime in remainingTimes)
            {
                if (sb.Length != 0) sb.Append(", ");
                // Each leftover is printed with GetBusinessHoursString, so a leftover within one
                // day shows a single day name.
                sb.AppendFormat(GetBusinessHoursString(remainingTime.TeamInfo));
            }
        }
        return sb.ToString();
    }



    /// <summary>
    /// Returns a Team from the database.
    /// </summary>
    /// <param name="teamId">ID of the Team</param>
    /// <returns>Returns the Team. Null if no team can be found.</returns>
    public static Evtaria.DataAccess.EA.Teams.ServiceTeam GetTeam(int teamId)
    {
        return Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetServiceTeam(teamId);
    }


    /// <summary>
    /// Returns all exception days for a certain max and min days defined by start and end.
    /// </summary>
    public static IEnumerable<Evtaria.Models.Schedules.ExceptionTimeInfo> GetExceptionTimes(int teamId, DateTime start, DateTime end)
    {
        return Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetExceptionTimesByTeam(teamId, start, end);
    }

    /// <summary>
    /// Splits an absolute frame into a start instant and an end instant, both tagged with the
    /// frame, so the gap sweep can sort all instants by time and still reach each one's frame
    /// through Tag.
    /// </summary>
    private static List<TimeFrameInstant<TimeFrame<RelativeTimeFrame>>> GetRelativeTimeElement(TimeFrame<RelativeTimeFrame> timeFrame)
    {
        var listElements = new List<TimeFrameInstant<TimeFrame<RelativeTimeFrame>>>();

        var start = new TimeFrameInstant<TimeFrame<RelativeTimeFrame>>
        {
            IsStart = true,
            Time = timeFrame.Start,
            Tag = timeFrame
        };
        listElements.Add(start);
        var end = new TimeFrameInstant<TimeFrame<RelativeTimeFrame>>
        {
            IsStart = false,
            Time = timeFrame.End,
            Tag = timeFrame
        };
        listElements.Add(end);


        return listElements;
    }

    /// <summary>
    /// Extension method that places weekday-relative frames on the dates of the given reference
    /// week and returns them ordered by start.
    /// </summary>
    private static List<TimeFrame<RelativeTimeFrame>> ConvertToAbsoluteTimeFrames(this List<RelativeTimeFrame> listRelativeTimeFrames, DateTime dtWeekStartMonday, DateTime dtWeekEndSunday)
    {
        var listAbsoluteTimeFrames = new List<TimeFrame<RelativeTimeFrame>>();

        var weekDays = new List<DateTime>();
        // The loop adds days while still before Sunday 23:59:59; after Sunday 00:00 it adds one
        // more day, so the list holds eight dates with Monday twice, and the lookups below pick
        // the first Monday.
        var current = new DateTime(dtWeekStartMonday.Year, dtWeekStartMonday.Month, dtWeekStartMonday.Day);
        var end = new DateTime(dtWeekEndSunday.Year, dtWeekEndSunday.Month, dtWeekEndSunday.Day, 23, 59, 59);
        weekDays.Add(current);
        while (current < end)
        {
            current = current.AddDays(1);
            weekDays.Add(current);
        }

        foreach (var relativeTimeFrame in listRelativeTimeFrames)
        {
            var endWeekDayTimeFrame = relativeTimeFrame.DayEnd;
            var endTimeTx = relativeTimeFrame.TimeEnd;
            // End times become inclusive: 17:00 turns into 16:59:59.
            endTimeTx = endTimeTx.Add(TimeSpan.FromSeconds(1).Negate());

            // An end at 00:00 would go negative, so it moves to 23:59:59 of the previous day,
            // wrapping Monday back to Sunday; e.g. an end of Tuesday 00:00 becomes Monday
            // 23:59:59.
            if (endTimeTx.TotalSeconds < 0)
            {
                if (endWeekDayTimeFrame == WeekDays.Monday)
                {
                    endWeekDayTimeFrame = WeekDays.Sunday;
                }
                else
                {
                    endWeekDayTimeFrame--;
                }
                endTimeTx = new TimeSpan(23, 59, 59);
            }

            // Each weekday is mapped to its date in the reference week through WeekDayConversion.
            var startDay = weekDays.FirstOrDefault(w => w.DayOfWeek == WeekDayConversion.GetDayOfWeek(relativeTimeFrame.DayStart));
            var endDay = weekDays.FirstOrDefault(w => w.DayOfWeek == WeekDayConversion.GetDayOfWeek(endWeekDayTimeFrame));
            // An end weekday before the start weekday means the frame wraps past Sunday, so it is
            // split into two pieces inside the week; e.g. Friday 18:00 to Monday 08:00 gives
            // Monday 00:00–07:59:59 and Friday 18:00–Sunday 23:59:59.
            if (WeekDayConversion.GetWeekDay(endDay.DayOfWeek) < WeekDayConversion.GetWeekDay(startDay.DayOfWeek))
            {
                var end1 = weekDays.FirstOrDefault(w => w.DayOfWeek == DayOfWeek.Monday);
                var relativeTimeFrame1 = new TimeFrame<RelativeTimeFrame>
                {
                    Start = DateTimeHelper.GetDateTime(end1, TimeSpan.FromSeconds(0)),
                    End = DateTimeHelper.GetDateTime(endDay, endTimeTx),
                    Tag = relativeTimeFrame
                };
                listAbsoluteTimeFrames.Add(relativeTimeFrame1);

                var end2 = weekDays.FirstOrDefault(w => w.DayOfWeek == DayOfWeek.Sunday);
                var relativeTimeFrame2 = new TimeFrame<RelativeTimeFrame>
                {
                    Start = DateTimeHelper.GetDateTime(startDay, relativeTimeFrame.TimeStart),
                    End = DateTimeHelper.GetDateTime(end2, new TimeSpan(23, 59, 59)),
                    Tag = relativeTimeFrame
                };
                listAbsoluteTimeFrames.Add(relativeTimeFrame2);
            }
            else
            {
                var relativeTimeFrame1 = new TimeFrame<RelativeTimeFrame>
                {
                    Start = DateTimeHelper.GetDateTime(startDay, relativeTimeFrame.TimeStart),
                    End = DateTimeHelper.GetDateTime(endDay, endTimeTx),
                    Tag = relativeTimeFrame
                };
                listAbsoluteTimeFrames.Add(relativeTimeFrame1);

            }

        }
        // Sorted by start so the list follows the week regardless of input order and splitting.
        listAbsoluteTimeFrames = listAbsoluteTimeFrames.OrderBy(t => t.Start).ToList();
        return listAbsoluteTimeFrames;
    }


    /// <summary>
    /// Returns all times of a regular week (without exception days) in which a team is covered neither by business hours nor by on-call times.
    /// Start is Monday one 0:00, and End is Sunday on 23:59:59
    /// </summary>
    /// <param name="nTeamId">Team to get the time from.</param>
    public static List<TimeFrame> GetWeekAvailabilityGaps(int nTeamId)
    {
        var listResult = new List<TimeFrame>();
        // One data context serves every lookup below and is disposed when the method returns,
        // including on the early returns.
        using (var db = Evtaria.DataAccess.EA.BaseDataManager.GetDataContext())
        {
            // A team on call 24/7 has no gaps; a plan ID of 0 also returns the empty list without
            // looking at business hours.
            if (Evtaria.DataAccess.EA.OnCall.OnCallDataManager.IsOnCall24_7(db, nTeamId)) { return listResult; }

            var nPlanID = Evtaria.DataAccess.EA.OnCall.OnCallDataManager.GetPlanId(db, nTeamId);
            if (nPlanID == 0) { return listResult; }

            var listBusinessTimes = Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetBusinessTimes(db, nTeamId);
            // As in the on-call summary, exception-day and holiday times are left out, so only the
            // regular week is checked.
            var listOnCallTimes =
                Evtaria.DataAccess.EA.OnCall.OnCallDataManager.GetTimes(db, nPlanID)
                .Where(t => t.IsExceptionDayTime == false && t.IsHolidayTime == false)
                .ToList();

            var listRelativeTimes = new List<RelativeTimeFrame>();
            listRelativeTimes.AddRange(listBusinessTimes.Cast<RelativeTimeFrame>());
            listRelativeTimes.AddRange(listOnCallTimes.Cast<RelativeTimeFrame>());

            // Gaps are returned as moments inside this fixed reference week, which starts on a
            // Monday at 00:00 and ends on Sunday at 23:59:59.
            var dtWeekStartMonday = new DateTime(2015, 6, 1, 0, 0, 0); //Monday one 0:00
            var dtWeekEndSunday = new DateTime(2015, 6, 7, 23, 59, 59); //Sunday 23:59:59

            var listAbsoluteTimes = listRelativeTimes.ConvertToAbsoluteTimeFrames(dtWeekStartMonday, dtWeekEndSunday);
            var listTimeInstances = new List<TimeFrameInstant<TimeFrame<RelativeTimeFrame>>>();
            listAbsoluteTimes.ForEach(tr => listTimeInstances.AddRange(GetRelativeTimeElement(tr)));

            // All start and end instants in time order; this order drives the leading, trailing
            // and in-between gap checks.
            listTimeInstances = listTimeInstances.OrderBy(t => t.Time).ToList();

            // No times at all makes the whole week one gap.
            if (listTimeInstances.Count == 0)
            {

                listResult.Add(new TimeFrame
                {
                    Start = dtWeekStartMonday,
                    End = dtWeekEndSunday
                });
                return listResult;
            }

            //get info, if Monday is uncovered
            var timeInstanceMonday = listTimeInstances.Count > 0 ? listTimeInstances[0] : null;
            // If the earliest instant falls after Monday 00:00, the stretch up to one second
            // before it is a gap, e.g. a first start at Monday 08:00 gives Monday 00:00–07:59:59.
            if (timeInstanceMonday != null && timeInstanceMonday.Time > dtWeekStartMonday)
            {
                var relativeTimeFrame1 = new TimeFrame
                {
                    Start = dtWeekStartMonday,
                    End = timeInstanceMonday.Time.AddSeconds(-1)
                };

                listResult.Add(relativeTimeFrame1);

            }

            //get info, if Sunday is uncovered
            var timeInstanceSunday = listTimeInstances.Count > 0 ? listTimeInstances[listTimeInstances.Count - 1] : null;
            if (timeInstanceSunday != null)
            {
                // If the last instant plus one second is still before Sunday 23:59:59, the rest of
                // the week is a gap; e.g. a last end at Sunday 19:59:59 gives Sunday
                // 20:00:00–23:59:59.
                if (timeInstanceSunday.Time.AddSeconds(1) < dtWeekEndSunday)
                {
                    var relativeTimeFrame1 = new TimeFrame
                    {
                        Start = timeInstanceSunday.Time.AddSeconds(1),
                        End = dtWeekEndSunday
                    };

                    listResult.Add(relativeTimeFrame1);
                }
            }

            // Instants sharing a timestamp are grouped, so a frame ending at the same moment
            // another starts is judged together with that start.
            var tlGroups = listTimeInstances.GroupBy(g => g.Time).ToList();

            for (int i = 0; i < tlGroups.Count(); i++)
            {
                // Only groups made purely of end instants can begin a gap; a group holding any
                // start instant is covered at that moment.
                var timeInstanceGroup = tlGroups[i];
                //get time gaps in between
                if (timeInstanceGroup.Count(t => t.IsStart) == 0)
                {
                    // The end is uncovered only if no frame started earlier and ends later; a
                    // frame ending at the same moment does not count as covering it.
                    if (listTimeInstances.Any(t => t.IsStart && t.Time < timeInstanceGroup.Key && t.Tag.End > timeInstanceGroup.Key) == false)
                    {
                        // The first later start in the sorted list closes the gap; with no later
                        // start there is no inner gap, and the trailing check above covers the end
                        // of the week.
                        var eStart = listTimeInstances.FirstOrDefault(t => t.IsStart && t.Time > timeInstanceGroup.Key);
                        if (eStart != null)
                        {
                            var relStart = timeInstanceGroup.Key.AddSeconds(1);
                            var relEnd = eStart.Time.AddSeconds(-1);
                            // The gap runs from one second after the end to one second before the
                            // next start and is kept only if relEnd is after relStart; an end at
                            // 16:59:59 and next start at 18:00:00 give 17:00:00–17:59:59, while
                            // back-to-back frames or a one-second gap yield none.
                            if (relEnd > relStart)
                            {
                                listResult.Add(new TimeFrame { Start = relStart, End = relEnd });
                            }
                        }
                    }
                }
            }

            // Sorted because the leading and trailing gaps were added before the inner ones.
            return listResult.OrderBy(g => g.Start).ToList();
        }
    }
    #region Reserved Names

    /// <summary>
    /// Returns the Localized String for "All Teams" string.
    /// </summary>
    public static string NameAllTeams
    {
        // Resolved through the resource class's own culture setting, whereas ReservedNames asks
        // for en-US and de-DE explicitly.
        get { return Resources.StringTable.TEAMS_ALL_TEAMS; }
    }

    /// <summary>
    /// Returns a list with the "All Teams" string in all possible languages.
    /// </summary>
    public static List<string> ReservedNamesAllTeams
    {
        get { return ReservedNames; }
    }

    public static List<string> ReservedNames
    {
        get
        {
            // Built once and cached; later reads return the same list instance, so any change a
            // caller makes to it is seen by every later reader.
            if (m_listReservedNames != null) { return m_listReservedNames; }

            var listResult = new List<string>();

            var english = new System.Globalization.CultureInfo("en-US");
            var german = new System.Globalization.CultureInfo("de-DE");
            // Only the en-US and de-DE forms are collected as reserved names.
            listResult.Add(Resources.StringTable.ResourceManager.GetString("TEAMS_ALL_TEAMS", english));
            listResult.Add(Resources.StringTable.ResourceManager.GetString("TEAMS_ALL_TEAMS", german));

            m_listReservedNames = listResult;

            return m_listReservedNames;
        }
    }

    public static Entity GetAllTeamsEntity()
    {
        // Builds a fresh entity on each call with ID and UniqueID both fixed at -2, the Team
        // entity type, and the localized all-teams text as both names.
        var result = new Entity
        {
            ID = -2,
            UniqueID = -2,
            Type = Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes.Team,
            Name = Resources.StringTable.TEAMS_ALL_TEAMS,
            DisplayName = Resources.StringTable.TEAMS_ALL_TEAMS
        };

        return result;
    }
    #endregion Reserved Names
}
