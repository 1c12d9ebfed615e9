using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    /// <summary>
    /// Data contract for one on-call plan with its times, holidays, exception days and users. Date
    /// strings and the time zone are derived from the stored values.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OnCallPlanInfo
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int? TeamID { get; set; }

        [DataMember()]
        public bool Active { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public string Description { get; set; }

        [DataMember()]
        public OnCallPlanOptions Options { get; set; }

        /// <summary>
        /// The current and active plan period will end at this date. If null or no rest is available, the plan will last forever
        /// </summary>
        [DataMember()]
        public DateTime? PlannedUntil { get; set; }

        /// <summary>
        /// If PlannedUntil reaches, downstream code should extend the time period using this information. Value null, do no extent. Set null to always fill out everything
        /// </summary>
        [DataMember()]
        public DateTime? FirstGap { get; set; }

        /// <summary>
        /// Serialized so web clients get PlannedUntil as local "yyyy-MM-dd HH:mm:ss" text without
        /// an offset, or null when unset. It is get-only, so a value sent back by a client is not
        /// applied.
        /// </summary>
        [DataMember()]
        public string PlannedUntilDateJavaScript
        {
            get { return DateTimeToJavascriptDate(PlannedUntil); }
        }

        [DataMember()]
        public string FirstGapDateJavaScript
        {
            get { return DateTimeToJavascriptDate(FirstGap); }
        }

        /// <summary>
        /// If set, the "handover" means full week
        /// </summary>
        public bool Is24x7OnCall
        {
            // True only when every bit of AlldayOnCall is set in Options; other flags may be set
            // alongside.
            get { return (Options & OnCallPlanOptions.AlldayOnCall) == (OnCallPlanOptions.AlldayOnCall); }
        }
        [DataMember()]
        public TimeSpan HandoverTime { get; set; }

        [DataMember]
        public OnCallPlanerInfo PlanerInfo { get; set; }
        [DataMember()]
        public List<OnCallTimeInfo> Times { get; set; }

        [DataMember()]
        public List<OnCallPlanHolidayInfo> Holidays { get; set; }

        /// <summary>
        /// The exception days
        /// </summary>
        [DataMember()]
        public List<OnCallPlanExceptionDayInfo> ExceptionDays { get; set; }

        [DataMember()]
        public List<OnCallUserInfo> Users { get; set; }

        /// <summary>
        /// Formats with the current culture's calendar and no time zone, so 2:05 PM becomes "...
        /// 14:05:00".
        /// </summary>
        private string DateTimeToJavascriptDate(DateTime? date)
        {
            if (!date.HasValue)
                return null;
            return date.Value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// IANA-Timezone. Null to use the system timezone
        /// </summary>
        [DataMember()]
        public string TimeZoneId { get; set; }

        /// <summary>
        /// The specific timezone as TimeZoneInfo. Null to use the system timezone
        /// </summary>
        public TimeZoneInfo TimeZoneInfo
        {
            get
            {
                try
                {
                    // An unknown or invalid id falls back to the local zone instead of throwing,
                    // so a typo in TimeZoneId silently shows local times. FindSystemTimeZoneById
                    // on .NET Framework looks up Windows zone ids.
                    return string.IsNullOrEmpty(TimeZoneId) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                }
                catch { return TimeZoneInfo.Local; }
            }
        }
    }
}
