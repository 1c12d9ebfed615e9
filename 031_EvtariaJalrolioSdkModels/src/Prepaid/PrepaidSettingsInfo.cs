/*
 * Automatic top-up settings: whether top-up is enabled, the integer amount to add and an integer
 * limit.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Prepaid
{
    [JsonObject()]
    public class PrepaidSettingsInfo
    {
        [JsonProperty("topUpAmount")]
        public int TopUpAmount { get; set; }

        [JsonProperty("topUpEnabled")]
        public bool TopUpEnabled { get; set; }

        [JsonProperty("topUpLimit")]
        public int TopUpLimit { get; set; }
    }
}
