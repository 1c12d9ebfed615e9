/*
 * Exception time span with a time zone id, whose StartJavaScript and EndJavaScript properties
 * format Start and End as text.
 */
using System;

namespace Evtaria.Models.Schedules
{
    public class ExceptionTimeInfo
    {
        public ExceptionTimeTypes Type { get; set; }
        public string TimeZoneInfoId { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public string StartJavaScript
        {
            get
            {
                return DateTimeToJavascriptDate(Start);
            }
        }

        public string EndJavaScript
        {
            get
            {
                return DateTimeToJavascriptDate(End);
            }
        }

        /// <summary>
        /// Gives a 24-hour yyyy-MM-dd HH:mm:ss string with no zone or offset; the time separator
        /// and calendar come from the current culture, since none is passed.
        /// </summary>
        private string DateTimeToJavascriptDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
