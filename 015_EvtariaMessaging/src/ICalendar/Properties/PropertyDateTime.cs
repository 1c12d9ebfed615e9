/*
 * Holds a date-time as iCalendar text in one of two forms: 15 characters "yyyyMMddTHHmmss" for
 * times with no zone or a TZID zone, or 16 characters ending in Z for UTC. TimeZone is worked out
 * again from that text on each read, falling back to a cached field, and the read rewrites the
 * cache. Setting TimeZone renders the current clock value again in the matching form and adds or
 * removes TZID. Setting DateTimeValue picks its form from the zone read back from the current
 * text, which is why the constructor sets the zone before the value. FromTransitionTime turns a
 * TimeZoneInfo transition into a concrete date in 1601.
 */
using System;
using System.Linq;
using Evtaria.Messaging.ICalendar.Common;

namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyDateTime : Property
    {
        /// <summary>
        /// Cached zone, returned only when the text neither ends in Z nor has a TZID that resolves;
        /// the getter overwrites it.
        /// </summary>
        private TimeZoneInfo m_TimeZone;

        public PropertyDateTime() : this(DateTime.Now, null)
        {
        }

        public PropertyDateTime(DateTime dt) : this(dt, null)
        {
        }

        public PropertyDateTime(DateTime dt, TimeZoneInfo timeZone)
        {
            TimeZone = timeZone;
            DateTimeValue = dt;
        }

        /// <summary>
        /// Fixed-date rules keep month and day at midnight; floating rules are resolved to a
        /// weekday inside that month of 1601, with the time of day added.
        /// </summary>
        public static PropertyDateTime FromTransitionTime(TimeZoneInfo.TransitionTime transitionTime)
        {
            if (transitionTime.IsFixedDateRule == true)
            {
                return new PropertyDateTime(new DateTime(1601, transitionTime.Month, transitionTime.Day), null);
            }
            else
            {
                if (transitionTime.Week > 4)
                {
                    // last occurance
                    DateTime dt = ((new DateTime(1601, transitionTime.Month, 1)).AddMonths(1)).Subtract(TimeSpan.FromDays(1));
                    // Only hours, minutes and seconds of TimeOfDay are kept, so milliseconds are
                    // dropped.
                    dt = dt.Add(new TimeSpan(transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second));
                    while (dt.DayOfWeek != transitionTime.DayOfWeek)
                    {
                        dt = dt.Subtract(TimeSpan.FromDays(1));
                    }
                    // The one-argument constructor leaves the zone null, so the start is written
                    // in the 15-character form without TZID.
                    return new PropertyDateTime(dt);
                }
                else
                {
                    // scan
                    DateTime dt = new DateTime(1601, transitionTime.Month, 1);
                    dt = dt.Add(new TimeSpan(transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second));
                    while (dt.DayOfWeek != transitionTime.DayOfWeek)
                    {
                        dt = dt.AddDays(1);
                    }
                    if (transitionTime.Week > 1)
                    {
                        // Week 2 with Sunday finds the first Sunday on or after the 1st, then adds
                        // 7 days to reach the second.
                        dt = dt.AddDays(7 * (transitionTime.Week - 1));
                    }
                    return new PropertyDateTime(dt);
                }
            }
        }
  
        public TimeZoneInfo TimeZone
        {
            get
            {
                switch(Value)
                { 
                    case null:
                        break;
                    default:
                        // A 15-character form like 20240101T120000 is local or floating time; its
                        // zone comes from a TZID parameter when that names a known zone Id.
                        if (Value.Length == 15 && Value[8] == 'T')
                        {
                            // SingleOrDefault throws if more than one TZID parameter is present.
                            Parameter tzParameter = NameParameters.SingleOrDefault(p => p.Name.Equals("TZID", StringComparison.CurrentCultureIgnoreCase));
                            if (tzParameter != null)
                            {
                                try
                                {
                                    // Quotes are trimmed because the setter wraps the Id in them;
                                    // an Id the system does not know is swallowed and falls
                                    // through.
                                    return TimeZoneInfo.FindSystemTimeZoneById(tzParameter.Value.Trim('"'));
                                }
                                catch
                                {
                                }
                            }
                            // A 15-character value without a resolvable TZID clears the cache, so
                            // it reads back as no zone.
                            m_TimeZone = null;
                        }
                        else if (Value.Length == 16 && Value[8] == 'T' && Value[15] == 'Z')
                        {
                            m_TimeZone = TimeZoneInfo.Utc;
                        }
                        break;
                }
                // Null text, or text of any other shape, returns whatever is cached.
                return m_TimeZone;
            }
            set
            {
                m_TimeZone = value;
                if (value == null)
                {
                    // The value is parsed before it is written again, so only the suffix changes:
                    // "20240101T120000Z" set to a null zone becomes "20240101T120000", and the
                    // clock digits are not converted.
                    if (DateTimeValue != null)
                    {
                        Value = DateTimeValue.Value.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    NameParameters.RemoveAll(p => p.Name.Equals("TZID", StringComparison.CurrentCultureIgnoreCase));
                }
                else
                {
                    if (value.Equals(TimeZoneInfo.Utc) == true)
                    {
                        if (DateTimeValue != null)
                        {
                            Value = DateTimeValue.Value.ToString("yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        NameParameters.RemoveAll(p => p.Name.Equals("TZID", StringComparison.CurrentCultureIgnoreCase));
                    }
                    else
                    {
                        if (DateTimeValue != null)
                        {
                            Value = DateTimeValue.Value.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        // A non-UTC zone keeps the 15-character form and records the zone as a
                        // quoted TZID.
                        NameParameters.SetValue("TZID", "\"" + value.Id + "\"");
                    }
                }
            }
        }

        public DateTime? DateTimeValue
        {
            get
            {
                switch (Value)
                {
                    case null:
                        return null;
                    default:
                        // Length alone picks the format. Text of the right length that does not
                        // match makes ParseExact throw, and any other length, such as an 8-digit
                        // date, reads as null.
                        if (Value.Length == 16)
                        {
                            return DateTime.ParseExact(Value, "yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (Value.Length == 15)
                        {
                            return DateTime.ParseExact(Value, "yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        return null;
                }
            }
            set
            {
                if (value != null)
                {
                    // The TimeZone getter inspects the text being replaced, so an existing Z
                    // suffix or TZID decides the form of the new value; the DateTime's Kind is
                    // ignored and no conversion happens.
                    if (TimeZone == null)
                    {
                        Value = value.Value.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (TimeZone.Equals(TimeZoneInfo.Utc) == true)
                    {
                        Value = value.Value.ToString("yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Value = value.Value.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    Value = null;
                }
            }
        }
    }
}
