/*
 * Query filter for alerts by team, alert ids, categories, creation and modification dates, status
 * and search text. It pages through results with a continuation token taken from an earlier page.
 */
using Evtaria.Jalrolio.Sdk.Models.Results;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertFilterPublic
    {
        /// <summary>
        /// The key is all lowercase "teamid", unlike the camelCase keys around it.
        /// </summary>
        [JsonProperty("teamid")]
        public string TeamId { get; set; }

        [JsonProperty("alertIds")]
        public List<string> AlertIds { get; set; }

        [JsonProperty("afterId")]
        public string AlertsAfterId { get; set; }

        [JsonProperty("categoryIds")]
        public List<string> CategoryIds { get; set; }

        [JsonProperty("continuationToken")]
        public PagedResultsPublicContinuationToken ContinuationToken { get; set; }

        /// <summary>
        /// A null date leaves that bound unset; MinCreationDate and MaxCreationDate together give a
        /// creation range.
        /// </summary>
        [JsonProperty("maxCreated")]
        public DateTime? MaxCreationDate { get; set; }

        [JsonProperty("minCreated")]
        public DateTime? MinCreationDate { get; set; }

        [JsonProperty("modSince")]
        public DateTime? ModifiedSince { get; set; }

        /// <summary>
        /// A plain bool, so it is false unless the payload sets it.
        /// </summary>
        [JsonProperty("showPersonalHiddenCategories")]
        public bool ShowPersonalHiddenCategories { get; set; }

        /// <summary>
        /// Holds one nullable AlertStatusCodes value, not a list; null leaves status unset.
        /// </summary>
        [JsonProperty("alertStatusCodes")]
        public AlertStatusCodes? StatusCodes { get; set; }

        [JsonProperty("textToSearch")]
        public string TextToSearch { get; set; }
    }
}
