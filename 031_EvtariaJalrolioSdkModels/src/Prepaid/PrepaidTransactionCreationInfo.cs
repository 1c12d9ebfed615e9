/*
 * Request body for creating a prepaid transaction: the chosen package code plus a 3-D Secure
 * result token id.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Prepaid
{
    [JsonObject()]
    public class PrepaidTransactionCreationInfo
    {
        [JsonProperty("packageCode")]
        public string PackageCode { get; set; }

        [JsonProperty("threeDSecureActionResultTokenID")]
        public string ThreeDSecureActionResultTokenID { get; set; }
    }
}
