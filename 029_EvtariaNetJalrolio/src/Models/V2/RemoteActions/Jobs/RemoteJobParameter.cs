namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    #region Using Directives

    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// A parameter value a job runs with; Name matches a parameter of the remote action.
    /// </summary>
    [JsonObject]
    public class RemoteJobParameter
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
