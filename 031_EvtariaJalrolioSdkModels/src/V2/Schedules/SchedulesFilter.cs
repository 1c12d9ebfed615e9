using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Schedules
{
    /// <summary>
    /// Query filter for schedule entries. Every member is optional, and a null member is simply
    /// left out of the filter.
    /// </summary>
    public class SchedulesFilter
    {
        /// <summary>
        /// List of team IDs to get schedule entries for
        /// </summary>
        [JsonProperty("teamIds")]
        public string[]? TeamIds { get; set; }

        /// <summary>
        /// Unique JALROLIO ID of a user
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }

        /// <summary>
        /// Date filter to include schedules starting from this date
        /// </summary>
        [JsonProperty("minDate")]
        public DateTime? MinDate { get; set; }

        /// <summary>
        /// Paging - maximum number of schedule entries to return
        /// </summary>
        [JsonProperty("limit")]
        public int? Limit { get; set; }

        /// <summary>
        /// Builds a one-line summary of the set filters only. An empty filter gives an empty
        /// string.
        /// </summary>
        public string ToLogString()
        {
            var parts = new List<string>();
            // Checking for Any() skips an empty array as well as a null one. Example: teams a and
            // b with Limit 10 give "Team IDs: a,b | Limit: 10".
            if (TeamIds?.Any() == true) parts.Add($"Team IDs: {string.Join(",", TeamIds)}");
            if (!string.IsNullOrEmpty(UserId)) parts.Add($"User ID: {UserId}");
            // MinDate is formatted with the current culture, so the log text differs between
            // machines.
            if (MinDate != null) parts.Add($"Min Date: {MinDate.Value}");
            if (Limit != null) parts.Add($"Limit: {Limit.Value}");

            return string.Join(" | ", parts).Trim();
        }
    }
}
