using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// Allows changing the status of an alert. A status change may close the alert e.g for signle alert acknoledgement
    /// </summary>
    [JsonObject]
    public class ChangeAlertStatusInfo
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
    }
}
