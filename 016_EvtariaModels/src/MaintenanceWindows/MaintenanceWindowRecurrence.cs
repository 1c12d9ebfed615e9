/*
 * Recurrence rule for a maintenance window: type, interval, an end date or end count, and weekday,
 * month-day or relative-month choices. It round-trips through JSON via JsonHelper, and Equals
 * compares the two objects' JSON text.
 */
using Evtaria.Common.Json;
using System;

namespace Evtaria.Models.MaintenanceWindows
{
    [Serializable]
    public class MaintenanceWindowRecurrence
    {
        public RecurrenceType Type { get; set; }

        public int? Interval { get; set; }

        public DateTime? EndDate { get; set; }

        public string EndDateJavaScript
        {
            get
            {
                // No end date yields null, so callers can tell an open-ended rule from one that
                // has an end date.
                if (EndDate == null)
                {
                    return null;
                }
                // Gives a 24-hour year-month-day hour:minute:second string with no time zone
                // marker and no fractions of a second.
                return EndDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public int? EndTimes { get; set; }

        public RecurrenceWeekDays? WeekDays { get; set; }

        public int? MonthDay { get; set; }

        public MonthWeekRelative? MonthRelative { get; set; }

        public DayOfWeek? MonthRelativeDay { get; set; }

        /// <summary>
        /// A new JsonHelper is created for each call; FromJsonString does the reverse.
        /// </summary>
        public string GetJsonString()
        {
            JsonHelper jsonHelper = new JsonHelper();
            return jsonHelper.Serialize(this);
        }

        public static MaintenanceWindowRecurrence FromJsonString(string jsonString)
        {
            JsonHelper jsonHelper = new JsonHelper();
            return jsonHelper.Deserialize<MaintenanceWindowRecurrence>(jsonString);
        }

        public override bool Equals(object obj)
        {
            MaintenanceWindowRecurrence recurrence = obj as MaintenanceWindowRecurrence;
            if (recurrence == null)
            {
                return false;
            }

            // Value equality through serialized text, which relies on JsonHelper writing members
            // in the same order for both objects. Each call serializes both sides.
            return String.Equals(this.GetJsonString(), recurrence.GetJsonString());
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
