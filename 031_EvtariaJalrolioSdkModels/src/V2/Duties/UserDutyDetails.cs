using System;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    /// <summary>
    /// Information about on-duty status of a user in a team
    /// </summary>
    [JsonObject]
    public class UserDutyDetails
    {
        /// <summary>
        /// Last time user status changed (between on-duty/off-duty, ...) or null for most users who we never get updated status information from their mobile devices.
        /// </summary>
        [JsonProperty(PropertyName = "lastChange")]
        public DateTime? LastStatusChange { get; set; }

        /// <summary>
        /// Actual status of the user
        /// </summary>
        [JsonProperty(PropertyName = "dutyMode")]
        public DutyModes DutyMode { get; set; }

        /// <summary>
        /// minutes user was on duty since last handover (based on LastChange)
        /// </summary>
        [JsonProperty(PropertyName = "onDutyTime")]
        public int OnDutyTime { get; set; }

        /// <summary>
        /// has the user been on duty for an unusually long time (happens for our test accounts)
        /// </summary>
        [JsonProperty(PropertyName = "overdue")]
        public bool Overdue { get; set; }

        /// <summary>
        /// Team id of the user duty infos
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// Id of the user
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }
    }
}
