using Evtaria.Jalrolio.Sdk.Models.Categories;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    /// <summary>
    /// Delivers users with their specific delivery status
    /// </summary>
    [JsonObject]
    public class UserDeliveryStatusInfo
    {
        /// <summary>
        /// The user’s delivery status for the given category and alert filter mode. If this value is null the user is not opted out, received the alert, or not found in general
        /// </summary>
        [JsonProperty("statusCode")]
        public UserDeliveryStatusInfoCodes StatusCode { get; set; }

        /// <summary>
        ///  The id of the processed user
        /// </summary>
        [JsonProperty("userId")]
        public string? UserId { get; set; }
    }
}
