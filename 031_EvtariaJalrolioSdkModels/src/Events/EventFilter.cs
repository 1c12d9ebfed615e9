/*
 * Carries the optional criteria for an event query: team, a creation-date window, a modified-since
 * time, a status, search text and a continuation token for paging. It also turns the criteria that
 * are set into a one-line summary. A criterion that is not in use stays null, and the summary
 * leaves it out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evtaria.Jalrolio.Sdk.Models.Results;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Events
{
    [JsonObject()]
    public class EventFilter
    {
        [JsonProperty(PropertyName = "teamid")]
        public string TeamId { get; set; }
        
        [JsonProperty(PropertyName = "continuationToken")]
        public PagedResultsPublicContinuationToken ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "eventStatusCode")]
        public EventStatusCodes? EventStatusCode { get; set; }

        [JsonProperty(PropertyName = "maxCreationDate")]
        public DateTime? MaxCreationDate { get; set; }

        [JsonProperty(PropertyName = "minCreationDate")]
        public DateTime? MinCreationDate { get; set; }

        [JsonProperty(PropertyName = "modifiedSince")]
        public DateTime? ModifiedSince { get; set; }

        [JsonProperty(PropertyName = "textToSearch")]
        public string TextToSearch { get; set; }
        
        /// <summary>
        /// Adds one entry for each criterion that is set, in a fixed order, and joins the entries
        /// with " | ". TeamId is never included, and an empty string comes back when nothing is
        /// set. For example, if only TextToSearch is "disk" and a status is set, the result is
        /// "TextToSearch: disk | EventStatusCode: " followed by the enum name.
        /// </summary>
        public override string ToString()
        {
            var strings = new List<string>();
            // Dates are formatted with the invariant culture, so the text does not change with the
            // machine's locale.
            if (MinCreationDate.HasValue)
                strings.Add($"MinCreationDate: {MinCreationDate.Value.ToString(CultureInfo.InvariantCulture)}");

            if (MaxCreationDate.HasValue)
                strings.Add($"MaxCreationDate: {MaxCreationDate.Value.ToString(CultureInfo.InvariantCulture)}");

            if (ModifiedSince.HasValue)
                strings.Add($"ModifiedSince: {ModifiedSince.Value.ToString(CultureInfo.InvariantCulture)}");

            // Search text that is empty or only whitespace counts as unset.
            if (!string.IsNullOrWhiteSpace(TextToSearch))
                strings.Add($"TextToSearch: {TextToSearch}");

            if (EventStatusCode.HasValue)
                strings.Add($"EventStatusCode: {EventStatusCode.ToString()}");

            if (ContinuationToken != null)
            {
                strings.Add($"{nameof(ContinuationToken)}: {ContinuationToken}");
            }

            return string.Join(" | ", strings);
        }
    }
}
