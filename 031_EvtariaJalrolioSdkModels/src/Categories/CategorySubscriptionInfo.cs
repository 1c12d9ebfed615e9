/*
 * One user's subscription status for a category. Both fields are required, and Status is written
 * as the enum member name.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [JsonObject]
    public class CategorySubscriptionInfo
    {
        [JsonProperty(PropertyName = "status", Required = Required.Always), JsonConverter(typeof(StringEnumConverter))]
        public CategorySubscriptionStatus Status { get; set; }

        [JsonProperty(PropertyName = "userId", Required = Required.Always)]
        public string UserId { get; set; }
    }
}
