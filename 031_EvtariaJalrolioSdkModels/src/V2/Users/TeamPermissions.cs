/*
 * Holds the UserPermission list for one team ID; the C# name UserPermissions maps to the JSON key
 * permissions.
 */
using System.Collections.Generic;
using Evtaria.Jalrolio.Sdk.Models.Users;
using Newtonsoft.Json;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Users
{
    [JsonObject]
    public class TeamPermissions
    {
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }
        
        [JsonProperty("permissions")]
        public List<UserPermission>? UserPermissions { get; set; }
    }
}
