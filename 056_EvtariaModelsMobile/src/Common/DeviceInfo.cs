/*
 * Describes a device as a JSON object for Newtonsoft.Json. Each property is bound to a wire key
 * held as a constant in the nested JsonPropertyNames class, so the C# property names never appear
 * in the JSON. Every value except Type is a plain string, set and read without checks.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Common
{
    [JsonObject]
    public class DeviceInfo
    {
        #region Types

        /// <summary>
        /// Wire keys for the properties below. They are constants so other code can use the same
        /// keys. Some keys differ from their property names, such as "appver" for AppVersion.
        /// </summary>
        public class JsonPropertyNames
        {
            public const string Address = "address";
            public const string Address2 = "address2";
            public const string AppVersion = "appver";
            public const string DisplayName = "distname";
            public const string Id = "id";
            public const string Name = "name";
            public const string Type = "type";
            public const string Version = "version";
        }

        #endregion Types

        #region Properties

        [JsonProperty(JsonPropertyNames.Address)]
        public string Address { get; set; }

        [JsonProperty(JsonPropertyNames.Address2)]
        public string Address2 { get; set; }

        [JsonProperty(JsonPropertyNames.AppVersion)]
        public string AppVersion { get; set; }

        [JsonProperty(JsonPropertyNames.DisplayName)]
        public string DisplayName { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public string Id { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        /// <summary>
        /// No converter is set on this property, so Newtonsoft writes the enum as its underlying
        /// number by default.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Type)]
        public DeviceTypes Type { get; set; }

        [JsonProperty(JsonPropertyNames.Version)]
        public string Version { get; set; }

        #endregion Properties
    }
}
