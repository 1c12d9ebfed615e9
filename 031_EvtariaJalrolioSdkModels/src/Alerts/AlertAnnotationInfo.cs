/*
 * Carries one alert annotation as JSON: a numeric type, text, time, author user id and its own id.
 * AlertBase holds a list of these.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertAnnotationInfo
    {
        [JsonProperty("type")]
        public int AnnotationType { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// Not nullable, so a payload without "timestamp" leaves DateTime.MinValue here.
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
