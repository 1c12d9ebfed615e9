/*
 * A batch of personal category settings for one user in one team, with the settings list
 * serialized under "settings".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [JsonObject]
    public class CategoryUpdates
    {
        [JsonProperty(PropertyName = "settings")]
        public List<PersonalCategorySettings> CategorySettings { get; set; }

        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }
    }
}
