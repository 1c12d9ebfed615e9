using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// Alert statistics for a given subscription
    /// </summary>
    [JsonObject]
    public class AlertReport
    {
        /// <summary>
        /// Alerts of last 24 hours regardless of the user who was assigned
        /// </summary>
        [JsonProperty(PropertyName = "last24Hours", Required = Required.Always)]
        public AlertCounts Last24Hours { get; set; } = null!;

        /// <summary>
        /// Susbscription ID for which these statistics are returned
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionId", Required = Required.Always)]
        public string? SubscriptionId { get; set; }

        /// <summary>
        /// Alert statistics for the team who was on duty at the time of the call to this service operataion (if time filter is present, for the last shift)
        /// </summary>
        [JsonProperty(PropertyName = "teamCurrentDuty")]
        public AlertCounts? TeamCurrentDuty { get; set; }

        /// <summary>
        /// Team id for whcih these statistics are returned
        /// </summary>
        [JsonProperty(PropertyName = "teamId", Required = Required.Always)]
        public string? TeamId { get; set; }

        /// <summary>
        /// Alert statistics for the team who was on duty last
        /// </summary>
        [JsonProperty(PropertyName = "teamLastDuty")]
        public AlertCounts? TeamLastDuty { get; set; }

        /// <summary>
        /// Requestinf user ID
        /// </summary>
        [JsonProperty(PropertyName = "userId")]
        public string? UserId { get; set; }

        /// <summary>
        /// Alert statistics for the requesting user since last duty change (use /alerts/audit for earlier changes)
        /// </summary>
        [JsonProperty(PropertyName = "userLastDutyChange")]
        public AlertCounts? UserLastDutyChange { get; set; }
    }
}
