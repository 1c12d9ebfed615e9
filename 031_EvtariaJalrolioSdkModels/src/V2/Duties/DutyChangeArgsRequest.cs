/*
 * Request body naming a user and optional team IDs for a duty change.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Duties
{
    [JsonObject]
    public class DutyChangeArgsRequest
    {
        /// <summary>
        /// Checked by DataAnnotations validation; Newtonsoft.Json itself ignores this attribute.
        /// </summary>
        [JsonProperty("userId")]
        [Required]
        public string? UserId { get; set; }

        [JsonProperty("teamIds")]
        public List<string>? TeamIds {  get; set; }
    }
}
