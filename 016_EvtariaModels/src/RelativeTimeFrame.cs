/*
 * Models a weekly recurring window from a weekday and time to a weekday and time, and converts
 * between DayOfWeek and the WeekDays numbering. It expands such windows into concrete UTC frames
 * within an absolute range. Each window is placed on every date of the range that matches its
 * start day and on every date that matches its end day. The local times are turned into UTC with
 * the given zone and duplicates are dropped. The frames are then clipped to the range and sorted
 * by start.
 */
using Evtaria.Common;
using Evtaria.Common.DateAndTime;
using Evtaria.Common.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.Models
{
    [Serializable]
    [DataContract]
    public class RelativeTimeFrame
    {
        [DataMember]
        public WeekDays DayStart { get; set; }

        [DataMember]
        public WeekDays DayEnd { get; set; }

        [DataMember]
        public int DayStartIndex => (int) DayStart;

        [DataMember]
        public int DayEndIndex => (int) DayEnd;

        [DataMember]
        public TimeSpan TimeStart { get; set; }

        [DataMember]
        public TimeSpan TimeEnd { get; set; }

        [DataMember]
        public TimeSpan Duration
        {
            // Counts whole days forward from the start day, wrapping past the end of the week. For
            // start day 6 at 22:00 and end day 1 at 06:00, the end 1 is below 6 and becomes 8,
            // giving a difference of 2 days. 06:00 plus 2 days minus 22:00 gives 32 hours. The
            // same day with an earlier end time gives a negative value.
            get
            {
                int nDiff = (int) DayStart;
                int nDayEnd = (int) DayEnd;

                if (nDayEnd < nDiff)
                    nDayEnd = 7 + nDayEnd;

                nDiff = nDayEnd - nDiff;

                return TimeEnd.Add(new TimeSpan(nDiff, 0, 0, 0)) - TimeStart;
            }
        }

        public override string ToString()
        {
            // Hours come from TotalHours, so a duration longer than a day prints in full, for
            // example 32h00m00s.
            return string.Format("{0}({1}) {2}:{3}:{4} to {5}({6}) {7}:{8}:{9}. Duration: {10}h{11}m{12}s",
                DayStart, (int) DayStart, TimeStart.Hours.ToString("00"), TimeStart.Minutes.ToString("00"), TimeStart.Seconds.ToString("00"),
                DayEnd, (int) DayEnd, TimeEnd.Hours.ToString("00"), TimeEnd.Minutes.ToString("00"), TimeEnd.Seconds.ToString("00"),
                ((int) Duration.TotalHours).ToString("00"), Duration.Minutes.ToString("00"), Duration.Seconds.ToString("00"));
        }
    }

    /// <summary>
    /// WeekDays numbers Sunday as 7 where DayOfWeek uses 0. Every other day keeps its number, so
    /// the two methods are inverses.
    /// </summary>
    public static class WeekDayConversion
    {
        public static bool IsSameDay(DayOfWeek dayOfWeek, WeekDays weekDay)
        {
            return GetWeekDay(dayOfWeek) == weekDay;
        }

        public static WeekDays GetWeekDay(DayOfWeek dayOfWeek)
        {
            var nWeekDay = (int)dayOfWeek;
            if (nWeekDay == 0)
                nWeekDay = 7;

            return (WeekDays)nWeekDay;
        }

        public static DayOfWeek GetDayOfWeek(WeekDays weekDay)
        {
            var dayOfWeek = (int)weekDay;
            if (dayOfWeek == 7)
                dayOfWeek = 0;

            return (DayOfWeek)dayOfWeek;
        }
    }

    public static class RelativeTimeFrameConversion
    {
        public static List<TimeFrame<RelativeTimeFrame>> ConvertToAbsoluteTimeFrames(this List<RelativeTimeFrame> listRelativeTimeFrames, DateTime dtAbsoluteStartUtc, DateTime dtAbsoluteEndUtc, TimeZoneInfo timeZone, int nTimeFrameType)
        {
            // Holds every calendar date from the start date to the later of the UTC and local end
            // dates inclusive. An end before the start still yields the start date.
            List<DateTime> listDays = new List<DateTime>();
            listDays.Add(dtAbsoluteStartUtc.Date);

            DateTime dtCurrent = dtAbsoluteStartUtc.Date;
            // The end is shifted by the zone offset to find its local date. With a negative offset
            // that date can fall before the UTC date, and the later of the two is used. An end at
            // 23:30 UTC in a +02:00 zone makes the list run to the next day.
            DateTime dtLastDay = dtAbsoluteEndUtc.Add(timeZone.GetUtcOffset(DateTime.SpecifyKind(dtAbsoluteEndUtc, DateTimeKind.Utc))).Date;
            if (dtLastDay < dtAbsoluteEndUtc.Date)
                dtLastDay = dtAbsoluteEndUtc.Date;

            while (dtCurrent < dtLastDay)
            {
                dtCurrent = dtCurrent.AddDays(1);
                listDays.Add(dtCurrent);
            }

            listDays.Sort();
            var listTimeFrames = new List<TimeFrame<RelativeTimeFrame>>();
            foreach (var relativeTimeFrame in listRelativeTimeFrames)
            {
                // Only zero durations are skipped here. A negative duration still produces frames,
                // which the cleanup loop removes because their end lies before their start.
                if (relativeTimeFrame.Duration.TotalSeconds == 0)
                    continue;

                // The first pass anchors the start time on each listed date with the start
                // weekday, and the end is the start plus the duration. Both values are then moved
                // from local time to UTC by subtracting the zone offset taken at each value
                // separately.
                foreach (var dtCurrentSearch in listDays.Where(d => d.DayOfWeek == WeekDayConversion.GetDayOfWeek(relativeTimeFrame.DayStart)).ToList())
                {
                    var dtStartTimeFrame = DateTimeHelper.GetDateTime(dtCurrentSearch, relativeTimeFrame.TimeStart, DateTimeKind.Utc);
                    var dtEndTimeFrame = dtStartTimeFrame.AddSeconds(relativeTimeFrame.Duration.TotalSeconds);

                    dtStartTimeFrame = dtStartTimeFrame.AddSeconds(timeZone.GetUtcOffset(dtStartTimeFrame).Negate().TotalSeconds);
                    dtEndTimeFrame = dtEndTimeFrame.AddSeconds(timeZone.GetUtcOffset(dtEndTimeFrame).Negate().TotalSeconds);
                    // A frame with the same start and end as one already listed is not added
                    // again, whether it comes from either pass or from another relative frame. The
                    // Tag of the first one is kept.
                    if (!listTimeFrames.Any(tf => tf.Start == dtStartTimeFrame && tf.End == dtEndTimeFrame))
                    {
                        TimeFrame<RelativeTimeFrame> timeFrame = new TimeFrame<RelativeTimeFrame>();
                        timeFrame.Start = dtStartTimeFrame;
                        timeFrame.End = dtEndTimeFrame;
                        timeFrame.Tag = relativeTimeFrame;
                        timeFrame.Type = nTimeFrameType;

                        listTimeFrames.Add(timeFrame);    
                    }
                }

                // The second pass anchors the end time on dates with the end weekday and goes back
                // by the duration. This catches windows that start before the first listed date
                // but end inside the range.
                foreach (var dtCurrentSearch in listDays.Where(d => d.DayOfWeek == WeekDayConversion.GetDayOfWeek(relativeTimeFrame.DayEnd)).ToList())
                {
                    var dtEndTimeFrame = DateTimeHelper.GetDateTime(dtCurrentSearch, relativeTimeFrame.TimeEnd, DateTimeKind.Utc);
                    var dtStartTimeFrame = dtEndTimeFrame.AddSeconds((-1) * relativeTimeFrame.Duration.TotalSeconds);

                    dtStartTimeFrame = dtStartTimeFrame.AddSeconds(timeZone.GetUtcOffset(dtStartTimeFrame).Negate().TotalSeconds);
                    dtEndTimeFrame = dtEndTimeFrame.AddSeconds(timeZone.GetUtcOffset(dtEndTimeFrame).Negate().TotalSeconds);

                    if (!listTimeFrames.Any(tf => tf.Start == dtStartTimeFrame && tf.End == dtEndTimeFrame))
                    {
                        TimeFrame<RelativeTimeFrame> timeFrame = new TimeFrame<RelativeTimeFrame>();
                        timeFrame.Start = dtStartTimeFrame;
                        timeFrame.End = dtEndTimeFrame;
                        timeFrame.Tag = relativeTimeFrame;
                        timeFrame.Type = nTimeFrameType;

                        listTimeFrames.Add(timeFrame);
                    }
                }
            }

            // unnecessary long time frames can happend because of the end day and start day
            for (var index = 0; index < listTimeFrames.Count; index++)
            {
                var tf = listTimeFrames[index];

                if (tf.End < dtAbsoluteStartUtc ||                                      // end of tf is out of range
                    tf.Start > dtAbsoluteEndUtc ||                                      // start of tf is out of range
                    tf.End == tf.Start ||                                               // duration of tf is 0
                    tf.End < tf.Start)                                                  // negative duration of tf
                {
                    listTimeFrames.RemoveAt(index);
                    // Stepping back keeps the next frame, which RemoveAt moved into this slot,
                    // from being skipped.
                    index--;
                    continue;
                }

                if (tf.Start < dtAbsoluteStartUtc)
                    tf.Start = dtAbsoluteStartUtc;

                if (tf.End > dtAbsoluteEndUtc)
                    tf.End = dtAbsoluteEndUtc;

                if (tf.End < dtAbsoluteStartUtc ||                                      // end of tf is out of range
                    tf.Start > dtAbsoluteEndUtc ||                                      // start of tf is out of range
                    tf.End == tf.Start ||                                               // duration of tf is 0
                    tf.End < tf.Start)                                                  // negative duration of tf
                {
                    listTimeFrames.RemoveAt(index);
                    index--;
                    continue;
                }
            }

            // The two passes fill the list out of order, so it is sorted by start before it is
            // returned.
            return listTimeFrames.OrderBy(tf => tf.Start).ToList();
        }
    }
}
