/*
 * Describes a VEVENT component whose typed property wrappers and nested alarm are tied to
 * iCalendar names by attributes. The constructor sets only UID, to a fresh random GUID string, so
 * every new event gets a distinct identifier and the other properties start unset. Each property's
 * type decides how its text is produced: PropertyDateTime for times, PropertyText for free text,
 * PropertyCalAddress for people, PropertyInt for numbers and PropertyRecurrenceRule for
 * repetition.
 */
using System;
using System.Collections.Generic;
using Evtaria.Messaging.ICalendar.Common;
using Evtaria.Messaging.ICalendar.Properties;

namespace Evtaria.Messaging.ICalendar
{
    [Component("VEVENT")]
    public class VEvent : Component
    {
        public VEvent()
            : base("VEVENT")
        {
            // Guid.NewGuid() gives each instance its own UID, so copying an event means copying
            // this value as well.
            UID = new PropertyText(Guid.NewGuid().ToString());
        }

        [Property("DTSTART")]
        public PropertyDateTime Start { get; set; }

        [Property("DTEND")]
        public PropertyDateTime End { get; set; }

        [Property("DTSTAMP")]
        public PropertyDateTime Timestamp { get; set; }

        [Property("CREATED")]
        public PropertyDateTime Created { get; set; }

        [Property("LAST-MODIFIED")]
        public PropertyDateTime LastModified { get; set; }

        [Property("SUMMARY")]
        public PropertyText Summary { get; set; }

        [Property("LOCATION")]
        public PropertyText Location { get; set; }

        [Property("DESCRIPTION")]
        public PropertyText Description { get; set; }

        [Property("ORGANIZER")]
        public PropertyCalAddress Organizer { get; set; }

        /// <summary>
        /// Attendees is the only list here, holding one address wrapper per attendee under the same
        /// ATTENDEE name.
        /// </summary>
        [Property("ATTENDEE")]
        public List<PropertyCalAddress> Attendees { get; set; }

        [Property("PRIORITY")]
        public PropertyInt Priority { get; set; }

        [Property("SEQUENCE")]
        public PropertyInt Sequence { get; set; }

        [Property("RRULE")]
        public PropertyRecurrenceRule RRule { get; set; }

        [Property("TRANSP")]
        public PropertyText Transp { get; set; }
        
        [Property("UID")]
        public PropertyText UID { get; set; }

        [Property("CATEGORIES")]
        public PropertyText Categories { get; set; }

        [Property("CLASS", "PUBLIC")]
        public PropertyText Class { get; set; }

        [Component("VALARM")]
        public VAlarm Alarm { get; set; }
    }
}
