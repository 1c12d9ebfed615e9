using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Messages
{
    /// <summary>
    /// Pairs one message with one channel; MessageDeliveryConfirmation carries a list of them.
    /// </summary>
    [JsonObject()]
    public class MessageDelivery
    {
        /// <summary>
        /// Id of an existing message.
        /// </summary>
        [JsonProperty(PropertyName = "messageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// Id of an existing channel.
        /// </summary>
        [JsonProperty(PropertyName = "channelId")]
        public string ChannelId { get; set; }
    }
}
