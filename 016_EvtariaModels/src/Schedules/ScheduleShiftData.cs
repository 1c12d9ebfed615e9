/*
 * One team's shift in a schedule, with team name and colour, activity and scope flags. Start and
 * End are also offered as text through StartJavaScript and EndJavaScript.
 */
using System;

namespace Evtaria.Models.Schedules
{
    public class ScheduleShiftData
    {
        public int Id { get; set; }
        public int TeamId { get; set; }
        public string TeamName { get; set; }
        public string TeamColor { get; set; }
        public int ScheduleId { get; set; }
        public string ScheduleName { get; set; }
        public bool IsActive { get; set; }
        public bool TeamIsInUserScope { get; set; }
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
        /// Same format as in ExceptionTimeInfo: 24-hour yyyy-MM-dd HH:mm:ss with no zone or offset,
        /// so the Kind of Start and End is lost in the string.
        /// </summary>
        private string DateTimeToJavascriptDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
