/*
 * Pairs permission names with team IDs; either list stays null when its key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Users
{
    public class RequestedPermissions
    {
        [JsonProperty("permissions")]
        public List<string>? Permissions { get; set; }
        
        [JsonProperty("teamIds")]
        public List<string>? TeamIds { get; set; }
    }
}
