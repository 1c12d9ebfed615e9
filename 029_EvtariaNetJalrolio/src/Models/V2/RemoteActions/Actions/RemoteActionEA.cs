namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    #region Using Directives

    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// A remote action installed by an Enterprise Alert system; ExternalId holds "systemId_actionId".
    /// </summary>
    [JsonObject]
    public class RemoteActionEA
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
