/*
 * Result of key creation, pairing the stored key info with the unhashed key. Both keys are
 * required when deserializing.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.ApiKeys
{
    [JsonObject]
    public class KeyCreationResult
    {
        [JsonProperty("keyInfo", Required = Required.Always)]
        public KeyInfo KeyInfo { get; set; }

        [JsonProperty("keyUnhashed", Required = Required.Always)] 
        public string KeyUnhashed { get; set; }
    }
}
