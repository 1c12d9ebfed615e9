/*
 * Duty state of one user in one team: on-duty, manager-duty and overdue flags plus the time of the
 * last change.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using System;
    using Newtonsoft.Json;

    [JsonObject]
    public class UserDutyInfo
    {
        /// <summary>
        /// Nullable, so a missing lastChange stays null instead of DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "lastChange")]
        public DateTime? LastStatusChange { get; set; }

        [JsonProperty(PropertyName = "onDuty")]
        public bool OnDuty { get; set; }

        [JsonProperty(PropertyName = "onManagerDuty")]
        public bool OnManagerDuty { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public bool Overdue { get; set; }

        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
