/*
 * A basic user profile for JSON: integer id, name and a time zone abbreviation.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Profiles
{
    [JsonObject]
    public class UserProfile
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Id = "id";
            public const string Name = "name";
            public const string Timezone = "tzabbr";
        }

        #endregion Types

        #region Properties

        [JsonProperty(JsonPropertyNames.Id)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        /// <summary>
        /// Kept as the plain string under "tzabbr". Nothing here parses or checks it.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Timezone)]
        public string TimezoneAbbreviation { get; set; }

        #endregion Properties
    }
}
