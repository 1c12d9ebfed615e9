using System;
using Newtonsoft.Json;
#nullable enable 

namespace Evtaria.Jalrolio.Sdk.Models.V2.Schedules
{
    /// <summary>
    /// Details of a schedule duty change entry
    /// </summary>
    public class ScheduleDetails
    {
        /// <summary>
        /// End time in UTC
        /// </summary>
        [JsonProperty("end")]
        public DateTime End { get; set; }

        /// <summary>
        /// Unique ID of the single duty change
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }
            
        /// <summary>
        /// Flags: 3 = Allow multiple (overlapping) schedules for on-duty user, (Reserved = 1), (Reserved2 =2)
        /// </summary>
        [JsonProperty("options")]
        public int Options { get; set; }
            
        /// <summary>
        /// Start time in UTC
        /// </summary>
        [JsonProperty("start")]
        public DateTime Start { get; set; }

        /// <summary>
        /// Unique JALROLIO Team ID
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// Unique JALROLIO ID of on-duty user
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }
    }
}
