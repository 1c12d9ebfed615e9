namespace Evtaria.Messaging.EventParsing.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// One flattened token of the incoming payload; Children holds nested tokens. Note the
    /// serialised key is spelled "chldren".
    /// </summary>
    [JsonObject]
    public class JsonEventParameter {
        [JsonProperty(PropertyName = "chldren")]
        public JsonEventParameter[] Children { get; set; }

        [JsonProperty(PropertyName = "name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "path", Required = Required.Always)]
        public string Path { get; set; }

        [JsonProperty(PropertyName = "type")]
        public JsonEventParameterTypes Type { get; set; }

        [JsonProperty(PropertyName = "val")]
        public string Value { get; set; }

        /// <summary>
        /// Its setter is internal, so only this assembly can assign Order; it has no JsonProperty
        /// attribute.
        /// </summary>
        public int Order { get; internal set; }
    }
}
