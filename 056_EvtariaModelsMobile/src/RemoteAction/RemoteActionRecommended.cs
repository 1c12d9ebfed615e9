/*
 * Recommends a remote action by id with a sort order, as JSON, and flags whether it has a
 * parameter mapping.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.RemoteAction
{
    [JsonObject]
    public class RemoteActionRecommended
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Id = "id";
            public const string Order = "order";
            public const string HasParamMapping = "hasParamMapping";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.Id)]
        public int ID { get; set; }

        /// <summary>
        /// A plain int with no range check. Sorting by it is left to callers.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Order)]
        public int Order { get; set; }

        [JsonProperty(JsonPropertyNames.HasParamMapping)]
        public bool HasParamMapping { get; set; }

        #endregion
    }
}
