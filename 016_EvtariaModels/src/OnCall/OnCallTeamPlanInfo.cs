/*
 * Data contract bundling a team's on-call plan: team and plan ids, color, team and plan options,
 * handover time, weekly times, holidays and team shifts. A stored time zone id is resolved on
 * demand to a TimeZoneInfo, which is not a data member and so is not serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable()]
    [DataContract()]
    public class OnCallTeamPlanInfo
    {
        [DataMember()]
        public int ID { get; set; }

        [DataMember()]
        public int? TeamID { get; set; }

        [DataMember()]
        public string TeamName { get; set; }

        [DataMember()]
        public string TeamDescription { get; set; }

        [DataMember()]
        public int OnCallPlanID { get; set; }

        [DataMember()]
        public string PlanColor { get; set; }

        [DataMember()]
        public OnCallTeamOptions Options { get; set; }

        [DataMember()]
        public OnCallPlanOptions PlanOptions { get; set; }

        [DataMember()]
        public TimeSpan HandoverTime { get; set; }

        [DataMember()]
        public List<OnCallTimeInfo> Times { get; set; }

        [DataMember()]
        public List<OnCallPlanHolidayInfo> Holidays { get; set; }

        [DataMember()]
        public List<OnCallTeamShiftInfo> Shifts { get; set; }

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
            // Recomputed on every read; the result is not cached.
            get
            {
                // Any failed lookup, such as an id the system does not know, falls back to the
                // local zone instead of throwing.
                try
                {
                    // A null or empty id selects TimeZoneInfo.Local; otherwise the system zones
                    // are searched by the stored id.
                    return string.IsNullOrEmpty(TimeZoneId) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                }
                catch { return TimeZoneInfo.Local; }
            }
        }
    }

}
