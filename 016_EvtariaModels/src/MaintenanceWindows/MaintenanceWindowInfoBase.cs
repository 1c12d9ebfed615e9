using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.MaintenanceWindows
{
    /// <summary>
    /// Base data for a maintenance window. Recurrence is carried as JSON text, so only
    /// RecurrenceString is serialized.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class MaintenanceWindowInfoBase
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public string Name { get; set; }

        /// <summary>
        /// Also determines whether window is active or scheduled.
        /// </summary>
        [DataMember()]
        public bool Enabled { get; set; }

        /// <summary>
        /// Defaults to 0 when it is not set by the caller.
        /// </summary>
        [DataMember()]
        public int ProfileID { get; set; }  //ID of window's profile. Note that this will be set to value of current user's profile by default in UI if not specified otherwise

        [DataMember()]
        public int? RecurrenceID { get; set; }  //1-1 to otrSTEP_MaintenanceWindow table

        [DataMember()]
        public string RecurrenceString { get; set; }  //set from CurrentRecurrence.GetJsonString() method

        private MaintenanceWindowRecurrence _recurrence = null;
        /// <summary>
        /// JSON representation of recurrence, constructed from MaintenanceWindowOccurrence, MaintenanceWindowRecurrenceType and MaintenanceWindowWeekDays options
        /// </summary>
        public MaintenanceWindowRecurrence Recurrence
        {
            // Parses lazily and caches. Later changes to RecurrenceString are not seen once a
            // value is cached.
            get
            {
                if (_recurrence == null && !string.IsNullOrEmpty(RecurrenceString))
                    _recurrence = MaintenanceWindowRecurrence.FromJsonString(RecurrenceString);
                return _recurrence;
            }
            // Keeps the JSON text in step so that serialization carries the recurrence. Setting
            // null clears both.
            set
            {
                _recurrence = value;
                RecurrenceString = (_recurrence != null ? _recurrence.GetJsonString() : null);
            }
        }

        [DataMember()]
        public DateTime Start { get; set; }

        [DataMember()]
        public DateTime End { get; set; }

        [DataMember()]
        public int Options { get; set; }

        /// <summary>
        /// Unchecked cast, so undefined bits in Options pass through unchanged.
        /// </summary>
        public MaintenanceWindowOptions MaintenanceWindowOptions
        {
            get
            {
                return (MaintenanceWindowOptions)Options;
            }
        }

        public string StartJavaScript
        {
            get { return DateTimeToJavascriptDate(Start); }
        }

        public string EndJavaScript
        {
            get { return DateTimeToJavascriptDate(End); }
        }

        /// <summary>
        /// Local text without an offset, the same as the other models.
        /// </summary>
        private string DateTimeToJavascriptDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
