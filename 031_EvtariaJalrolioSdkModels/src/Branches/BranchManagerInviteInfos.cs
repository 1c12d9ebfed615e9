/*
 * Invitation input for a branch manager. Mail address and display name must both be present and
 * non-null, or deserialization throws.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Branches
{
    [JsonObject]
    public class BranchManagerInviteInfos
    {
        [JsonProperty(PropertyName = "mailAddress", Required = Required.Always)]
        public string MailAddress { get; set; }

        [JsonProperty(PropertyName = "displayName", Required = Required.Always)]
        public string DisplayName { get; set; }

    }
}
