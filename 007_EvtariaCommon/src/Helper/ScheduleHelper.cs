using System;
using System.Linq;

namespace Evtaria.Common.Helper
{
    public class ScheduleHelper
    {


        /// <summary>
        /// Returns the day index of dtNow: the day of the month for interval -31, the weekday index for
        /// interval -7, otherwise the day within the interval counted from the start time.
        /// </summary>
        /// <param name="dtNow"></param>
        /// <param name="dtStartTime"></param>
        /// <param name="nScheduleInterval"></param>
        /// <returns></returns>
        public static int GetDayIndexOfTime(DateTime dtNow, DateTime? dtStartTime, int nScheduleInterval)
        {
            switch (nScheduleInterval)
            {
                // The negative values -31 and -7 are used as markers for the month-day and weekday
                // modes rather than as lengths.
                case -31: // ActualDay
                    return dtNow.Day;
                case -7: // WeekDay
                    return GetWeekdayIndex(dtNow);
                default:
                    if (dtStartTime == null)
                        throw new ArgumentNullException("If Schedule Interval is a positive number, the Startime must be specified", "StartTime");
                    // The day difference is counted in whole calendar days and wraps within the
                    // interval, giving a result from 1 to nScheduleInterval. A start on the 1st
                    // with interval 3 gives index 2 on the 5th, from (4 % 3) + 1. A dtNow earlier
                    // than the start makes the remainder negative, and an interval of 0 throws a
                    // divide by zero.
                    return (int)dtNow.Date.Subtract(((DateTime)dtStartTime).Date).TotalDays % nScheduleInterval + 1;
            }
        }


        /// <summary>
        /// Returns the index of the weekday of the specified date where monday==1, tuesday==2, ... sunday == 7
        /// </summary>
        /// <param name="dtDate">Date</param>
        /// <returns>-1 exception</returns>
        public static int GetWeekdayIndex(DateTime dtDate)
        {
            switch (dtDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 1;
                case DayOfWeek.Tuesday:
                    return 2;
                case DayOfWeek.Wednesday:
                    return 3;
                case DayOfWeek.Thursday:
                    return 4;
                case DayOfWeek.Friday:
                    return 5;
                case DayOfWeek.Saturday:
                    return 6;
                case DayOfWeek.Sunday:
                    return 7;
                default:
                    // This branch cannot be reached for a valid DayOfWeek; it returns -1 only for
                    // an out-of-range value.
                    return -1;
            }

        }

        public ScheduleHelper() { }

    }
}
