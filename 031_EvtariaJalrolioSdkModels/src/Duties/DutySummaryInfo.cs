/*
 * Summary of one duty: its id and optional start and end times, where null means that bound is
 * absent from the payload.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Duties
{
    [JsonObject]
    public class DutySummaryInfo
    {
        [JsonProperty(PropertyName = "dutyEnd")]
        public DateTime? DutyEnd { get; set; }

        [JsonProperty(PropertyName = "dutyId")]
        public string DutyId { get; set; }

        [JsonProperty(PropertyName = "dutyStart")]
        public DateTime? DutyStart { get; set; }
    }
}
