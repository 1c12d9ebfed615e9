namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Base
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// A parameter of a remote action: a fixed Value, or a list of Values to choose from.
    /// </summary>
    [JsonObject]
    public class RemoteActionParameter
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("values")]
        public List<string> Values { get; set; }

        [JsonProperty("options")]
        public RemoteActionParameterOptions Options { get; set; }

        [JsonProperty("order")]
        public int Order { get; set; }
    }
}
