/*
 * Basic user identity and display data, used as the base of UserDetails. UserImageLastModified
 * stays null when absent from the JSON, while ColorIndex falls back to 0.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.Users
{
    [JsonObject]
    public class UserInfo
    {
        #region Properties
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("userImageLastModified")]
        public DateTime? UserImageLastModified { get; set; }

        [JsonProperty("mail")]
        public string Mail { get; set; }

        [JsonProperty("colorIndex")]
        public int ColorIndex { get; set; }
        #endregion
    }
}
