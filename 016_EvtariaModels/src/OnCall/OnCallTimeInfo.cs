/*
 * Weekly on-call time frame of a plan, built on RelativeTimeFrame. Two checks detect frames whose
 * ends both carry the holiday or exception-day marker. AddTimeSpan shifts a frame by an offset
 * into a new instance, keeping each time inside one day and carrying whole days into the weekday,
 * while marker frames keep their days.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable()]
    [DataContract()]
    public class OnCallTimeInfo : RelativeTimeFrame
    {
        #region Properties

        [DataMember()]
        public int ID { get; set; }

        /// <summary>
        /// Zero for the team plan
        /// </summary>
        [DataMember()]
        public int PlanID { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public OnCallTimeOptions Options { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Day Start = Holiday and DayEnd and HolidayTime
        /// </summary>
        public bool IsHolidayTime
        {
            // Both ends must carry the marker; a frame with only one end marked does not count.
            get { return DayEnd == WeekDays.Holiday && DayStart == WeekDays.Holiday; }
        }

        public bool IsExceptionDayTime
        {
            get { return DayEnd == WeekDays.ExceptionDay && DayStart == WeekDays.ExceptionDay; }
        }

        /// <summary>
        /// Builds and returns a copy; this instance is left unchanged.
        /// </summary>
        public OnCallTimeInfo AddTimeSpan(TimeSpan tsOffset)
        {
            TimeSpan tsTempTimeStart = TimeStart.Add(tsOffset);
            // Floor rather than truncation: 01:00 minus 2h is -1h, floor gives -1 day, and
            // removing it leaves 23:00.
            int iDaysStart = (int)Math.Floor(tsTempTimeStart.TotalDays);
            tsTempTimeStart = tsTempTimeStart.Subtract(TimeSpan.FromDays(iDaysStart));
            // Whole days of the shifted time move the weekday, backwards for negative offsets that
            // cross midnight.
            TimeSpan tsTempTimeEnd = TimeEnd.Add(tsOffset);
            int iDaysEnd = (int)Math.Floor(tsTempTimeEnd.TotalDays);
            tsTempTimeEnd = tsTempTimeEnd.Subtract(TimeSpan.FromDays(iDaysEnd));

            //> 7 days can not occur
            WeekDays day = (WeekDays)(IsHolidayTime || IsExceptionDayTime ? (int)DayStart : (((((int)DayStart + iDaysStart - 1) % 7) + 7) % 7) + 1);
            // Wraps into 1..7: subtract 1, add the day shift, take a non-negative modulo 7, add 1.
            // Day 7 plus one gives 1; day 1 minus one gives 7.
            WeekDays dayEnd = (WeekDays)(IsHolidayTime || IsExceptionDayTime ? (int)DayEnd : (((((int)DayEnd + iDaysEnd - 1) % 7) + 7) % 7) + 1);

            // Times are rebuilt from hours, minutes and seconds, so any milliseconds are dropped.
            return new OnCallTimeInfo()
            {
                ID = ID,
                PlanID = PlanID,
                Name = Name,
                Options = Options,
                DayStart = day,
                DayEnd = dayEnd,
                TimeStart = new TimeSpan(tsTempTimeStart.Hours, tsTempTimeStart.Minutes, tsTempTimeStart.Seconds),
                TimeEnd = new TimeSpan(tsTempTimeEnd.Hours, tsTempTimeEnd.Minutes, tsTempTimeEnd.Seconds)
            };
        }

        #endregion
    }
}
