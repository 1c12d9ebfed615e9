/*
 * Shows one manager of a branch subscription, with mail address and display name, and whether the
 * manager is still pending.
 */
using Newtonsoft.Json;


namespace Evtaria.Jalrolio.Sdk.Models.Branches
{
    [JsonObject]
    public class BranchManagerInformation
    {
        [JsonProperty("subscriptionId")]
        public string SubscriptionId { get; set; }
        [JsonProperty("managerId")]
        public string ManagerId { get; set; }

        [JsonProperty("mailAddress")]
        public string MailAddress { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// A plain bool, false when the key is absent.
        /// </summary>
        [JsonProperty("isPending")]
        public bool IsPending { get; set; }
    
      
    }
}
