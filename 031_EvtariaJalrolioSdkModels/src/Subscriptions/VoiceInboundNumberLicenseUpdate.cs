/*
 * Extends LicenseUpdate with a licensed voice number count; its JSON key differs from the info
 * model's "licensedNumbers".
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class VoiceInboundNumberLicenseUpdate : LicenseUpdate
    {
        [JsonProperty("licensedVoiceNumbers")]
        public int LicensedVoiceNumbers { get; set; }
    }
}
