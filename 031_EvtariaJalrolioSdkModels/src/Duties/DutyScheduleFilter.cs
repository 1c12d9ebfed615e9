/*
 * Filter for duty schedules by user, earliest date and result limit, with a helper that renders
 * the set fields for logging.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Evtaria.Jalrolio.Sdk.Models.Duties
{
    [JsonObject]
    public class DutyScheduleFilter
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("minDate")]
        public DateTime? MinDate { get; set; }

        [JsonProperty("limit")]
        public int? Limit { get; set; }


        /// <summary>
        /// Only non-empty fields appear, joined by " | ". UserId "u1" and Limit 5 give "User ID: u1
        /// | Limit: 5", and no fields give an empty string; the date uses the current culture's
        /// default format.
        /// </summary>
        public string ToLogString()
        {
            var logVals = new List<string>();
            if (!string.IsNullOrEmpty(UserId)) logVals.Add("User ID: " + UserId);
            if (MinDate.HasValue) logVals.Add($"Min Date: {MinDate.Value}");
            if (Limit.HasValue) logVals.Add($"Limit: {Limit.Value}");
            return string.Join(" | ", logVals).Trim();
        }
    }
}
