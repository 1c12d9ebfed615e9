/*
 * Pairs a deadline with a user profile from the Profiles namespace, referred to by its full type
 * name. TimeOut is non-nullable, so a missing key leaves it at DateTime.MinValue.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class NextAlertDestination
    {
        public class JsonPropertyNames
        {
            public const string TimeOut = "timeOut";
            public const string User = "user";
        }

        [JsonProperty(JsonPropertyNames.TimeOut)]
        public System.DateTime TimeOut { get; set; }

        [JsonProperty(JsonPropertyNames.User)]
        public Evtaria.Models.Mobile.Profiles.UserProfile User { get; set; }
    }
}
