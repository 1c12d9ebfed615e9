namespace Evtaria.Messaging.EventParsing.Models {
    using System.Collections.Generic;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Uniform event sent to the alerting service. Text and title are required on
    /// deserialisation, so readers hand back empty strings for them rather than null.
    /// </summary>
    [JsonObject]
    public class JsonEvent {
        [JsonProperty(PropertyName = "prms", Required = Required.Default)]
        public List<JsonEventParameter> Parameters { get; set; }

        [JsonProperty(PropertyName = "sev", Required = Required.Default)]
        public Severities Severity { get; set; }

        [JsonProperty(PropertyName = "cat", Required = Required.Default)]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "txt", Required = Required.Always)]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "ttl", Required = Required.Always)]
        public string Title { get; set; }

        /// <summary>
        /// No JsonProperty attribute, so it is serialised under its own name "RawJson".
        /// </summary>
        public JContainer RawJson { get; set; }
    }
}
