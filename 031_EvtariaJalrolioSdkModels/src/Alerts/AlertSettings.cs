#nullable enable

using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// Alert settings for alert deliveries to a contact
    /// </summary>
    [JsonObject]
    public class AlertSettings
    {
        /// <summary>
        /// The filter mode for alerts which are used for snapping event and alert deliveries
        /// </summary>
        [JsonProperty(PropertyName = "filterMode")]
        public AlertFilterModes FilterMode { get; set; }

        /// <summary>
        /// The filter action which is used in combination with FilterMode of each alert to determine whether to deliver alerts
        /// </summary>
        [JsonProperty(PropertyName = "filterAction")]
        public AlertFilterActions FilterAction { get; set; }

        /// <summary>
        /// The alert response mode which is used for persistent notifications
        /// </summary>
        [JsonProperty(PropertyName = "responseMode")]
        public AlertResponseModes ResponseMode { get; set; }

        /// <summary>
        /// The alert response timeout in minutes
        /// </summary>
        [JsonProperty(PropertyName = "responseTime")]
        public int ResponseTime { get; set; }

        /// <summary>
        ///  The mode how when and where to initiate persistent notifications for alerts			
        /// </summary>
        [JsonProperty(PropertyName = "persNotMode")]
        public PersistentNotificationModes PersistentNotificicationMode { get; set; }

        /// <summary>
        ///  Whether to opt-out from all or nomal alerts of team teams categories			
        /// </summary>
        [JsonProperty(PropertyName = "optOut")]
        public TeamCategoryOptOutModes OptOutMode { get; set; }
    }
}
