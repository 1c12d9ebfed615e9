/*
 * Describes a prepaid package that can be bought, by code, name and description, with an array of
 * PriceInfo entries that each pair a currency with a price.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Prepaid
{
    [JsonObject()]
    public class PrepaidPackageInfo
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("prices")]
        public PriceInfo[] Prices { get; set; }
    }
}
