/*
 * JSON body for a license change and the base of InboundVoiceNumberLicenseUpdate; planId and
 * interval are required, currency and threeDSecureActionResultTokenID optional.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtaria.Jalrolio.Sdk.Models.Subscriptions
{
    [JsonObject]
    public class LicenseUpdate
    {
        /// <summary>
        /// Required.Always makes Json.NET throw when reading JSON that lacks planId or has it as
        /// null, and when writing a null PlanId.
        /// </summary>
        [JsonProperty("planId", Required = Required.Always)]
        public string PlanId {
            get;
            set;
        }

        [JsonProperty("interval", Required = Required.Always)]
        public UserLicenseInterval Interval {
            get;
            set;
        }

        [JsonProperty("currency")]
        public string Currency {
            get;
            set;
        }

        [JsonProperty("threeDSecureActionResultTokenID")]
        public string ThreeDSecureActionResultTokenID {
            get;
            set;
        }
    }
}
