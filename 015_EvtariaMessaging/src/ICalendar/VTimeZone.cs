/*
 * Builds a VTIMEZONE component from a TimeZoneInfo, with STANDARD and DAYLIGHT sub-components that
 * share one base type for start, recurrence, offsets and name. A zone with no adjustment rule
 * covering today gets a single Standard block starting 1601-01-01, with both offsets equal to the
 * base offset. Otherwise Standard begins where daylight time ends and DayLight where it begins,
 * each with a yearly rule built from the same transition. Offsets are stored as HHMM integers and
 * written with a sign.
 */
using System;
using System.Linq;
using Evtaria.Messaging.ICalendar.Common;
using Evtaria.Messaging.ICalendar.Properties;

namespace Evtaria.Messaging.ICalendar
{
    /// <summary>
    /// Holds the fields shared by both transition kinds; the name passed in becomes the component
    /// name.
    /// </summary>
    public abstract class TimezoneTransition : Component
    {
        protected TimezoneTransition(string strName)
            : base(strName)
        {
        }

        [ICalendar.Common.Property("DTSTART")]
        public PropertyDateTime Start { get; set; }

        [ICalendar.Common.Property("RDATE")]
        public PropertyDateTime RDate { get; set; }

        [ICalendar.Common.Property("RRule")]
        public PropertyRecurrenceRule RecurrenceRule { get; set; }
        
        [ICalendar.Common.Property("TZOFFSETFROM")]
        public PropertyInt OffsetFrom { get; set; }

        [ICalendar.Common.Property("TZOFFSETTO")]
        public PropertyInt OffsetTo { get; set; }

        [ICalendar.Common.Property("TZNAME")]
        public PropertyText TimeZoneName { get; set; }
    }

    [Component("STANDARD")]
    public class Standard : TimezoneTransition
    {
        public Standard()
            : base("STANDARD")
        {
        }
    }

    public class DayLight : TimezoneTransition
    {
        public DayLight()
            : base("DAYLIGHT")
        {
        }
    }

    [Component("VTIMEZONE")]
    public class VTimeZone : Component
    {
        public VTimeZone(TimeZoneInfo tzInfo)
            : base("VTIMEZONE")
        {
            TimeZoneID = new PropertyText(tzInfo.Id);
            
            // Only the adjustment rule in effect today is used, so a zone whose rules changed over
            // the years is described by its current rule alone.
            TimeZoneInfo.AdjustmentRule rule = tzInfo.GetAdjustmentRules()
                .FirstOrDefault(r => r.DateStart <= DateTime.Today && r.DateEnd >= DateTime.Today);
            // No rule covers today when the zone has no daylight saving or its rules do not reach
            // the current date.
            if (rule == null)
            {
                Standard = new Standard();
                Standard.TimeZoneName = new PropertyText(tzInfo.StandardName);
                // A fixed 1601-01-01 start with no zone is written in the 15-character form.
                Standard.Start = new PropertyDateTime(new DateTime(1601, 1, 1));
                // Offsets keep hours and minutes: a +05:30 base gives 530, written "+0530".
                Standard.OffsetFrom = new PropertyInt(ToOffset(tzInfo.BaseUtcOffset), "+0000;-0000;0000");
                Standard.OffsetTo = new PropertyInt(ToOffset(tzInfo.BaseUtcOffset), "+0000;-0000;0000");
            }
            else
            {
                // Standard moves from the daylight offset back to the base offset: with base
                // +01:00 and a one-hour delta it goes from "+0200" to "+0100", starting and
                // repeating at DaylightTransitionEnd.
                Standard = new Standard
                           {
                               TimeZoneName = new PropertyText(tzInfo.StandardName),
                               Start = PropertyDateTime.FromTransitionTime(rule.DaylightTransitionEnd),
                               OffsetFrom = new PropertyInt(ToOffset(tzInfo.BaseUtcOffset + rule.DaylightDelta), "+0000;-0000;0000"),
                               OffsetTo = new PropertyInt(ToOffset(tzInfo.BaseUtcOffset), "+0000;-0000;0000"),
                               RecurrenceRule = PropertyRecurrenceRule.FromTransitionTime(rule.DaylightTransitionEnd),
                           };

                // DayLight mirrors Standard, moving from the base offset to base plus delta at
                // DaylightTransitionStart.
                DayLight = new DayLight
                {
                    TimeZoneName = new PropertyText(tzInfo.DaylightName),
                    Start = PropertyDateTime.FromTransitionTime(rule.DaylightTransitionStart),
                    OffsetFrom = new PropertyInt(ToOffset(tzInfo.BaseUtcOffset), "+0000;-0000;0000"),
                    OffsetTo = new PropertyInt(ToOffset(tzInfo.BaseUtcOffset + rule.DaylightDelta), "+0000;-0000;0000"),
                    RecurrenceRule = PropertyRecurrenceRule.FromTransitionTime(rule.DaylightTransitionStart),
                };
            }
        }

        public VTimeZone()
            : base("VTIMEZONE")
        {
        }

        /// <summary>
        /// For negative offsets both parts are negative: -03:30 gives -300 + -30 = -330, which the
        /// "+0000;-0000;0000" format writes as "-0330", while zero is written as an unsigned
        /// "0000".
        /// </summary>
        private static int ToOffset(TimeSpan offset)
        {
            return offset.Hours * 100 + offset.Minutes;
        }

        [ICalendar.Common.Property("TZID")]
        public PropertyText TimeZoneID { get; set; }

        [ICalendar.Common.Property("LAST-MODIFIED")]
        public PropertyDateTime LastModified { get; set; }

        [ICalendar.Common.Property("TZURL")]
        public PropertyText TimeZoneUrl { get; set; }

        [ICalendar.Common.Component("STANDARD")]
        public Standard Standard { get; set; }

        [Common.Component("DAYLIGHT")]
        public DayLight DayLight { get; set; }
    }
}
