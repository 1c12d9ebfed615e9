/*
 * Describes an existing subscription: its id, owner, branch and external account ids, its country
 * and currency, its plan code and plan state, the next billing date, a referral flag and a status.
 */
using System;
using Evtaria.Jalrolio.Sdk.Models.Plans;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class SubscriptionInfo
    {
        [JsonProperty("branchId")]
        public string BranchId { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("externalAccountId")]
        public string ExternalAccountId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// This is nullable, so a subscription can have no next billing date.
        /// </summary>
        [JsonProperty("nextBilling")]
        public DateTime? NextBilling { get; set; }

        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }

        [JsonProperty("planCode")]
        public string PlanCode { get; set; }

        /// <summary>
        /// PlanState and Status are kept as raw ints and are not mapped to an enum in this model.
        /// </summary>
        [JsonProperty("planState")]
        public int PlanState { get; set; }

        [JsonProperty("referralEnabled")]
        public bool ReferralEnabled { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }
    }
}
