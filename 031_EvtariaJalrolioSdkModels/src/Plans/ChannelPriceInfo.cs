/*
 * Holds integer channel prices: one per SMS message, read from the JSON key "sms", and one per
 * voice minute.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Plans
{
    [JsonObject()]
    public class ChannelPriceInfo
    {
        [JsonProperty("sms")]
        public int SmsPerMessage { get; set; }

        [JsonProperty("voicePerMinute")]
        public int VoicePerMinute { get; set; }
    }
}
