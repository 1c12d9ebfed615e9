/*
 * A team's duty summaries together with a duty assist flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Duties
{
    [JsonObject]
    public class TeamDutySummaryInfo
    {
        [JsonProperty("dutyAssistEnabled")]
        public bool DutyAssistEnabled { get; set; }

        /// <summary>
        /// Declared as IEnumerable. Json.NET fills it with a list when deserializing, and
        /// serializing enumerates it.
        /// </summary>
        [JsonProperty("dutySummaries")]
        public IEnumerable<DutySummaryInfo> DutySummaries { get; set; }

        [JsonProperty("teamId")]
        public string TeamId { get; set; }
    }
}
