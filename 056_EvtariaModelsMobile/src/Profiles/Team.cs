/*
 * A minimal team record for JSON, holding an integer id under "id" and a name under "name". Both
 * keys are constants in JsonPropertyNames.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Profiles
{
    [JsonObject]
    public class Team
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Id = "id";
            public const string Name = "name";
        }

        #endregion Types

        #region Properties

        [JsonProperty(JsonPropertyNames.Id)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        #endregion Properties
    }
}
