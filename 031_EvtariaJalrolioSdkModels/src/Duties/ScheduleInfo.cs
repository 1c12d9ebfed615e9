/*
 * One scheduled duty period for a user, with start, end, id and an options value.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Duties
{
    [JsonObject]
    public class ScheduleInfo
    {
        /// <summary>
        /// Start and End are not nullable, so missing keys read as DateTime.MinValue.
        /// </summary>
        [JsonProperty("end")]
        public DateTime End { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("options")]
        public int Options { get; set; }

        [JsonProperty("start")]
        public DateTime Start { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
