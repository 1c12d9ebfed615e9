/*
 * A stored webhook: it adds an enabled flag, an id and a subId to the base fields, plus a method
 * that returns a filled-in sample.
 */
using Evtaria.Jalrolio.Sdk.Models.Webhooks.Models.Webhooks;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Webhooks.Models.Webhooks
{
    [JsonObject]
    public class WebhookInfo : WebhookBaseInfo
    {
        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Required.Default leaves id and subId optional.
        /// </summary>
        [JsonProperty(PropertyName = "id", Required = Required.Default)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "subId", Required = Required.Default)]
        public string SubscriptionId { get; set; }

        /// <summary>
        /// Each call builds a new instance with fixed sample identifiers and an address; Name stays
        /// null and Enabled stays false.
        /// </summary>
        public object GetExamples()
        {
            return new WebhookInfo
            {
                SubscriptionId = "21EF8D73-1DEC-47C6-934B-E500B952848B",
                TeamId = "0FB16385-707D-4517-9BFD-EC74AC53ABA3",
                Id = "88167B9E-BC60-451E-98C7-19AA8025FB5C",
                ExternalAddress = "https://anotherImportantSite.com/handleS4Event",
            };
        }
    }
}
