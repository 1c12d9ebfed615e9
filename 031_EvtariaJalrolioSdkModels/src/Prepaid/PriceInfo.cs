/*
 * Pairs a currency string with an integer price, as listed in a prepaid package's Prices array.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Prepaid
{
    [JsonObject()]
    public class PriceInfo
    {
        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("price")]
        public int Price { get; set; }
    }
}
