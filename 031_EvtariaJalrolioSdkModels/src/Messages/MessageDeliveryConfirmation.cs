using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Messages
{
    /// <summary>
    /// One subscription per confirmation; Deliveries is null rather than empty when absent.
    /// </summary>
    [JsonObject()]
    public class MessageDeliveryConfirmation
    {
        /// <summary>
        /// Id of an existing subscription.
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionId")]
        public string SubscriptionId { get; set; }

        /// <summary>
        /// List of messages which have been delivered.
        /// </summary>
        [JsonProperty(PropertyName = "deliveries")]
        public List<MessageDelivery> Deliveries { get; set; }
    }
}
