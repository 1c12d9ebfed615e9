/*
 * Voice inbound number licensing for a plan: the numbers in use against the numbers licensed, with
 * the plan code.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject()]
    public class VoiceInboundNumberLicenseInfo
    {
        [JsonProperty("currentNumbers")]
        public int CurrentNumbers { get; set; }

        [JsonProperty("licensedNumbers")]
        public int LicensedNumbers { get; set; }

        [JsonProperty("planCode")]
        public string PlanCode { get; set; }
    }
}
