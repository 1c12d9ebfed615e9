namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    #region Using Directives

    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Base;
    using Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Definitions;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    #endregion

    [JsonObject]
    public class RemoteActionEACreateOrUpdate
    {
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("statusCode")]
        public RemoteActionDefinitionStatus StatusCode { get; set; }

        [JsonProperty("statusDescription")]
        public string StatusDescription { get; set; }

        [JsonProperty("parameters")]
        public List<RemoteActionParameter> Parameters { get; set; }
    }
}
