/*
 * Describes a branch: country, currency, creation time, external account and subscription ids,
 * owner and manager ids, subscription ids, billing interval and an options value.
 */
using Evtaria.Jalrolio.Sdk.Models.Subscriptions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Branches
{
    [JsonObject]
    public class BranchInfo
    {
        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("externalAccountId")]
        public string ExternalAccountId { get; set; }

        [JsonProperty("externalSubscriptionId")]
        public string ExternalSubscriptionId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// ManagerIds and SubscriptionIds have no initializer, so they are null when their keys are
        /// absent.
        /// </summary>
        [JsonProperty("managerIds")]
        public List<string> ManagerIds { get; set; }

        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }

        [JsonProperty("subscriptionIds")]
        public List<string> SubscriptionIds { get; set; }

        /// <summary>
        /// Uses UserLicenseInterval from the Subscriptions models.
        /// </summary>
        [JsonProperty("billingInterval")]
        public UserLicenseInterval BillingInterval { get; set; }

        [JsonProperty("options")]
        public int Options { get; set; }
    }
}
