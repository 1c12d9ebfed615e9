using System;

namespace Evtaria.Web.UI.Controls.Time
{
    [Serializable]
    public class TimePeriodMonthDay: TimePeriod
    {
        /// <summary>
        /// Day and StartMinute are combined as minutes of the month, so each day and start
        /// minute pair within a day gets its own ID.
        /// </summary>
        public int ID { get { return (Day * 24 * 60 + StartMinute).GetHashCode(); } }
        public int Day { get; set; }
        public string DisplayFormat { get; set; }

        /// <summary>
        /// Returns the English ordinal suffix, so 11 to 13 correctly get "th".
        /// </summary>
        public static string GetMonthDayPostfix(int iDay)
        {
            if (iDay == 1 || iDay == 21 || iDay == 31) return StringTable.MONTH_POSTFIX_ST;
            if (iDay == 2 || iDay == 22) return StringTable.MONTH_POSTFIX_ND;
            if (iDay == 3 || iDay == 23) return StringTable.MONTH_POSTFIX_RD;
            return StringTable.MONTH_POSTFIX_TH;
        }

        public string Display
        {
            get
            {
                if (DisplayFormat == null)
                {
                    return string.Format(StringTable.MONTH_DISPLAY_FORMAT, Day, GetMonthDayPostfix(Day), GetTime(StartMinute));
                }
                else
                {
                    // A custom format gets only the day number and the time, with no suffix
                    // argument.
                    return string.Format(DisplayFormat, Day, GetTime(StartMinute));
                }
            }
        }
    }
}
