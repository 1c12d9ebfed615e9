/*
 * Setup progress of one team: a timestamp and the completed steps as strings.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Teams
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    [JsonObject]
    public class TeamSetupProgress
    {
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so a missing timestamp leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }

        [JsonProperty("completedSteps")]
        public List<string> CompletedSteps { get; set; }
    }
}
