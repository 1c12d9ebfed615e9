/*
 * Extends the LicenseUpdate JSON body with an integer licensedInboundVoiceNumbers count.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    using Newtonsoft.Json;

    [JsonObject]
    public class InboundVoiceNumberLicenseUpdate : LicenseUpdate
    {
        [JsonProperty("licensedInboundVoiceNumbers")]
        public int LicensedInboundVoiceNumbers { get; set; }
    }
}
