using System.Collections.Generic;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// For changing the alert status of a mulitple alerts. May close the alerts e.g for multiple acknoledgement
    /// </summary>
    [JsonObject]
    public class ChangeAlertStatusMultipleInfo
    {
        /// <summary>
        /// An additional description for the duty change
        /// </summary>
        [JsonProperty(PropertyName = "descr")]
        public string? Description { get; set; }

        /// <summary>
        /// The JALROLIO user ID of the user who is executing the action
        /// </summary>
        [JsonProperty(PropertyName = "uid", Required = Required.Always)]
        public string? UserId { get; set; }

        /// <summary>
        /// The JALROLIO alert IDs that are associated with the status change
        /// </summary>
        [JsonProperty(PropertyName = "alertIds", Required = Required.Always)]
        public List<string>? AlertIds { get; set; }
    }
}
