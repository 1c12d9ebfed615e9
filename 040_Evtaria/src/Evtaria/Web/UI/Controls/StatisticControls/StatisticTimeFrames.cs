using System;
using System.Collections.Generic;
using System.Globalization;
using Evtaria.Common.DateAndTime;
using Evtaria.Web.UI.Controls.Calendar;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    /// <summary>
    /// The report periods that the statistic pages offer, and the names of the time intervals.
    /// </summary>
    public class StatisticTimeFrames
    {
        private static readonly StatisticTimeFrames m_instance = new StatisticTimeFrames();

        public static StatisticTimeFrames Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// One preset for each StatisticTimeFramePreset, with the preset's name as its ID. A frame
        /// runs from its first to its last day, both dates in the given time zone; All spans
        /// every date.
        /// </summary>
        public List<TimeFramePreset> GetTimeFramePresets(TimeZoneInfo timezone)
        {
            DateTime dtToday = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timezone ?? TimeZoneInfo.Utc).Date;
            int nDaysIntoWeek = ((int)dtToday.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
            DateTime dtWeek = dtToday.AddDays(-nDaysIntoWeek);
            DateTime dtMonth = new DateTime(dtToday.Year, dtToday.Month, 1);
            DateTime dtYear = new DateTime(dtToday.Year, 1, 1);

            return new List<TimeFramePreset>
            {
                Preset(StatisticTimeFramePreset.All, Resources.StringTable.TIMEFRAME_PRESET_ALL, DateTime.MinValue, DateTime.MaxValue),
                Preset(StatisticTimeFramePreset.Today, Resources.StringTable.TIMEFRAME_PRESET_TODAY, dtToday, dtToday),
                Preset(StatisticTimeFramePreset.Yesterday, Resources.StringTable.TIMEFRAME_PRESET_YESTERDAY, dtToday.AddDays(-1), dtToday.AddDays(-1)),
                Preset(StatisticTimeFramePreset.ThisWeek, Resources.StringTable.TIMEFRAME_PRESET_THIS_WEEK, dtWeek, dtWeek.AddDays(6)),
                Preset(StatisticTimeFramePreset.LastWeek, Resources.StringTable.TIMEFRAME_PRESET_LAST_WEEK, dtWeek.AddDays(-7), dtWeek.AddDays(-1)),
                Preset(StatisticTimeFramePreset.ThisMonth, Resources.StringTable.TIMEFRAME_PRESET_THIS_MONTH, dtMonth, dtMonth.AddMonths(1).AddDays(-1)),
                Preset(StatisticTimeFramePreset.LastMonth, Resources.StringTable.TIMEFRAME_PRESET_LAST_MONTH, dtMonth.AddMonths(-1), dtMonth.AddDays(-1)),
                Preset(StatisticTimeFramePreset.ThisYear, Resources.StringTable.TIMEFRAME_PRESET_THIS_YEAR, dtYear, dtYear.AddYears(1).AddDays(-1)),
                Preset(StatisticTimeFramePreset.LastYear, Resources.StringTable.TIMEFRAME_PRESET_LAST_YEAR, dtYear.AddYears(-1), dtYear.AddDays(-1)),
                Preset(StatisticTimeFramePreset.Custom, Resources.StringTable.TIMEFRAME_PRESET_CUSTOM, dtToday, dtToday),
            };
        }

        private static TimeFramePreset Preset(StatisticTimeFramePreset preset, string strText, DateTime dtFrom, DateTime dtUntil)
        {
            return new TimeFramePreset(preset.ToString(), strText, new TimeFrame(dtFrom, dtUntil));
        }

        /// <summary>
        /// The name of an interval; a name that is no TimeInterval is returned as it is.
        /// </summary>
        public string GetTimeIntervalFromStringTable(string strTimeInterval)
        {
            TimeInterval interval;
            if (!Enum.TryParse(strTimeInterval, out interval))
                return strTimeInterval;
            return GetTimeIntervalFromStringTable(interval);
        }

        public string GetTimeIntervalFromStringTable(TimeInterval interval)
        {
            switch (interval)
            {
                case TimeInterval.Seconds: return Resources.StringTable.TIME_INTERVAL_SECONDS;
                case TimeInterval.Minutes: return Resources.StringTable.TIME_INTERVAL_MINUTES;
                case TimeInterval.Hours: return Resources.StringTable.TIME_INTERVAL_HOURS;
                case TimeInterval.Days: return Resources.StringTable.TIME_INTERVAL_DAYS;
                case TimeInterval.Weeks: return Resources.StringTable.TIME_INTERVAL_WEEKS;
                case TimeInterval.Months: return Resources.StringTable.TIME_INTERVAL_MONTHS;
                default: return Resources.StringTable.TIME_INTERVAL_YEARS;
            }
        }
    }
}
