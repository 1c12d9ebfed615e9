/*
 * Holds the two DateTime bounds of a range to delete, exchanged as one JSON object.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Duties
{
    /// <summary>
    /// Model for range deleting.
    /// </summary>
    [JsonObject()]
    public class DeleteRangeInfo
    {
        [JsonProperty("from")]
        public DateTime From { get; set; }

        [JsonProperty("to")]
        public DateTime To { get; set; }
    }
}
