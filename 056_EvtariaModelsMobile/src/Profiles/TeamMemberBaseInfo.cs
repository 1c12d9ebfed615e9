/*
 * Marks a team member by integer id, with a manager flag, as JSON. The flag reads false when
 * "isManager" is missing from incoming data.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Profiles
{
    [JsonObject]
    public class TeamMemberBaseInfo
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Id = "id";
            public const string IsManager = "isManager";
        }

        #endregion Types

        #region Properties

        [JsonProperty(JsonPropertyNames.Id)]
        public int ID { get; set; }

        [JsonProperty(JsonPropertyNames.IsManager)]
        public bool IsManager { get; set; }

        #endregion Properties
    }
}
