/*
 * Exposes the FREQ, INTERVAL, COUNT, BYDAY and BYMONTH parts of a recurrence rule as accessors
 * over the value parameter list, and builds yearly rules from a TimeZoneInfo transition. Each
 * accessor reads and writes its named entry directly, so the list holds the only copy of the rule.
 */
using System;
using Evtaria.Messaging.ICalendar.Common;

namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyRecurrenceRule : ICalendar.Common.Property
    {
        public PropertyRecurrenceRule()
            : this(null, null, null)
        {
        }

        public PropertyRecurrenceRule(string strFreq, int? nInterval, int? nCount)
        {
            Freq = strFreq;
            Interval = nInterval;
            Count = nCount;
        }

        public static PropertyRecurrenceRule FromTransitionTime(TimeZoneInfo.TransitionTime transitionTime)
        {
            string by = "";
            // Fixed-date rules become BYMONTHDAY holding just the day number.
            if (transitionTime.IsFixedDateRule == true)
            {
                PropertyRecurrenceRule fixedRule = new PropertyRecurrenceRule
                {
                    Freq = "YEARLY",
                    ByMonth = new string[] { transitionTime.Month.ToString() }
                };
                fixedRule.ValueParameters.SetValues("BYMONTHDAY", new string[] { transitionTime.Day.ToString() });
                return fixedRule;
            }
            else
            {
                by = (transitionTime.Week <= 4) ? transitionTime.Week.ToString() : "-1";
                by = by + transitionTime.DayOfWeek.ToString().Substring(0, 2).ToUpper();
            }

            // The rule carries no time of day; the matching DTSTART from
            // PropertyDateTime.FromTransitionTime supplies it.
            return new PropertyRecurrenceRule
            {
                Freq = "YEARLY",
                ByMonth = new string[] { transitionTime.Month.ToString() },
                ByDay = new string[] { by }
            };
        }

        public string Freq
        {
            get
            {
                return ValueParameters.GetValue("FREQ");
            }
            set
            {
                ValueParameters.SetValue("FREQ", value);
            }
        }

        public int? Interval
        {
            get
            {
                // INTERVAL and COUNT go through the integer helpers rather than text.
                return ValueParameters.GetIntValue("INTERVAL");
            }
            set
            {
                ValueParameters.SetValue("INTERVAL", value);
            }
        }

        public int? Count
        {
            get
            {
                return ValueParameters.GetIntValue("COUNT");
            }
            set
            {
                ValueParameters.SetValue("COUNT", value);
            }
        }

        public string[] ByDay
        {
            get
            {
                return ValueParameters.GetValues("BYDAY");
            }
            set
            {
                ValueParameters.SetValues("BYDAY", value);
            }
        }

        public string[] ByMonth
        {
            get
            {
                return ValueParameters.GetValues("BYMONTH");
            }
            set
            {
                ValueParameters.SetValues("BYMONTH", value);
            }
        }
    }
}
