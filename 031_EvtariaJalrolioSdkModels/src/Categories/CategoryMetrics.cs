/*
 * Per-category figures: alert count over the last 24 hours, last alert time and subscriber count.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [JsonObject]
    public class CategoryMetrics
    {
        [JsonProperty(PropertyName = "categoryId")]
        public string CategoryId { get; set; }

        /// <summary>
        /// The key "last24h" maps to Last24Hours.
        /// </summary>
        [JsonProperty(PropertyName = "last24h")]
        public long Last24Hours { get; set; }

        /// <summary>
        /// Null when the payload gives no last alert time.
        /// </summary>
        [JsonProperty(PropertyName = "lastAlert")]
        public DateTime? LastAlert { get; set; }

        [JsonProperty(PropertyName = "subscriberCount")]
        public int SubscriberCount { get; set; }
    }
}
