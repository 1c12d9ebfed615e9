using System;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.EventSources
{
    /// <summary>
    /// Public information about a subscription event source endpoint.
    /// </summary>
    [JsonObject()]
    public class EventSourceEndpointInfo
    {
        /// <summary>
        /// Id of subscription.
        /// </summary>
        [JsonProperty("subscriptionId")]
        public string SubscriptionId { get; set; }
        
        /// <summary>
        /// Id of team.
        /// </summary>
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Id of endpoint group for routing.
        /// </summary>
        [JsonProperty("groupId")]
        public string GroupId { get; set; }

        /// <summary>
        /// Type of endpoint.
        /// </summary>
        [JsonProperty("type")]
        public EventSourceEndpointTypes Type { get; set; }

        /// <summary>
        /// Unique address for endpoint.
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }
        
        /// <summary>
        /// Time of last event.
        /// </summary>
        [JsonProperty("lastEvent")]
        public DateTime? LastEventRaised { get; set; }
    }
}
