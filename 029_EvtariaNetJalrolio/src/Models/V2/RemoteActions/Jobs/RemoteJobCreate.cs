/*
 * Body that CreateRemoteJob posts to add a job under an action. It carries job options and
 * parameters plus a PIN and an alert ID. None of these fields is marked required.
 */
#region Using Directives
using Newtonsoft.Json;
using System.Collections.Generic;
#endregion

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    [JsonObject]
    public class RemoteJobCreate
    {
        [JsonProperty("options")]
        public RemoteJobOptions Options { get; set; }

        [JsonProperty("parameters")]
        public List<RemoteJobParameter> Parameters { get; set; }

        [JsonProperty("remoteActionPin")]
        public string RemoteActionPin { get; set; }

        [JsonProperty("alertId")]
        public string AlertId { get; set; }
    }
}
