using System;
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Duties.V2
{
    /// <summary>
    /// Duty state of one user. LastStatusChange is nullable, so a missing or null "lastChange"
    /// value deserializes to null rather than DateTime.MinValue. TeamId is null for personal duty
    /// schedules. OnDutyTime is an int flag, not a duration, despite its name.
    /// </summary>
    [JsonObject]
    public class UserDutyDetails
    {
        /// <summary>
        /// The time of the last duty change.
        /// </summary>
        [JsonProperty(PropertyName = "lastChange")]
        public DateTime? LastStatusChange { get; set; }

        /// <summary>
        /// The duty mode of the user.
        /// </summary>
        [JsonProperty(PropertyName = "dutyMode")]
        public DutyModes DutyMode { get; set; }

        /// <summary>
        /// A <see cref="int"/> value that is 1 if the user is on duty or 0 otherwise.
        /// </summary>
        [JsonProperty(PropertyName = "onDutyTime")]
        public int OnDutyTime { get; set; }

        /// <summary>
        /// A <see cref="bool"/> value indicating whether the duty change is overdue.
        /// </summary>
        [JsonProperty(PropertyName = "overdue")]
        public bool Overdue { get; set; }

        /// <summary>
        /// The unique string identifier of the team. It is set for non-personal duty schedules.
        /// </summary>
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// The unique string identifier of the user.
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

    }
}
