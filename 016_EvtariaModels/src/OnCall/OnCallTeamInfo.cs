using System;
using Evtaria.Models.Teams;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    /// <summary>
    /// Team summary with its plan end and time zone, used for listing and filtering teams.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OnCallTeamInfo
    {
        [DataMember()]
        public int? TeamId { get; set; }

        [DataMember()]
        public string TeamName { get; set; }

        [DataMember()]
        public string TeamDescription { get; set; }

        /// <summary>
        /// Tags are exposed so aggregating services can filter teams by them.
        /// </summary>
        [DataMember()]
        public string[] TeamTags { get; set; }  //for aggregrate/filter service OnCallUserGroups

        [DataMember()]
        public TeamOptions TeamOptions { get; set; }

        [DataMember()]
        public int? PlanId { get; set; }

        [DataMember()]
        public DateTime? PlanEnd { get; set; }

        /// <summary>
        /// Null means no extension is wanted, so clients must clear it when the time frame need not
        /// grow.
        /// </summary>
        [DataMember()]
        public DateTime? PlanFirstGap { get; set; }  //for extending the time frame //client must set to null if not necessary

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
                    // An empty or unknown zone id yields the local zone, and lookup errors are
                    // swallowed.
                    return string.IsNullOrEmpty(TimeZoneId) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                }
                catch { return TimeZoneInfo.Local; }
            }
        }
    }
}
