/*
 * Approval request body; because of Required.Always, a missing or null "approvalCode" makes
 * serialization fail.
 */
#region Using Directives
using Newtonsoft.Json;
#endregion

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    [JsonObject]
    public class RemoteJobApprovalArgs
    {
        [JsonProperty("approvalCode", Required = Required.Always)]
        public string ApprovalCode { get; set; }
    }
}
