/*
 * Duty state of one user within one team, identified by TeamId and UserId.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Users
{
    [JsonObject]
    public class UserDutyDetails
    {
        #region Properties
        /// <summary>
        /// The C# name differs from the JSON key "lastChange"; rename the property freely, but keep
        /// the PropertyName.
        /// </summary>
        [JsonProperty(PropertyName = "lastChange")]
        public DateTime? LastStatusChange { get; set; }

        [JsonProperty(PropertyName = "dutyMode")]
        public DutyModes DutyMode { get; set; }

        /// <summary>
        /// A plain integer with no unit given by the model; it is 0 when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "onDutyTime")]
        public int OnDutyTime { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public bool Overdue { get; set; }

        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
        #endregion
    }
}
