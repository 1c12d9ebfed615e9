/*
 * A user's branch link: a branchId plus manager and member flags, each false when missing from the
 * JSON.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    [JsonObject]
    public class UserBranchInfo
    {
        [JsonProperty(PropertyName = "branchId")]
        public string BranchId { get; set; }

        [JsonProperty(PropertyName = "isBranchManager")]
        public bool IsBranchManager { get; set; }

        [JsonProperty(PropertyName = "isBranchMember")]
        public bool IsBranchMember { get; set; }
    }
}
