/*
 * Holds three authentication-related strings, an authentication type and two URLs, bound by
 * Json.NET to the short keys in the nested constants. Nothing here checks their format.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Common {
    [JsonObject]
    public class ServerSetting
    {
        public class JsonPropertyNames
        {
            public const string AuthenticationType = "authType";
            public const string AuthorizeUrl = "authurl";
            public const string EndSessionUrl = "endurl";
        }

        [JsonProperty(JsonPropertyNames.AuthenticationType)]
        public string AuthenticationType { get; set; }

        [JsonProperty(JsonPropertyNames.AuthorizeUrl)]
        public string AuthorizeUrl { get; set; }

        [JsonProperty(JsonPropertyNames.EndSessionUrl)]
        public string EndSessionUrl { get; set; }
    }
}
