/*
 * One augmentation of a category, with an enabled flag, name, type, value and id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [JsonObject]
    public class CategoryAugmentation
    {
        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Required, and written as the enum member name rather than its number through
        /// StringEnumConverter.
        /// </summary>
        [JsonProperty(PropertyName = "type", Required = Required.Always), JsonConverter(typeof(StringEnumConverter))]
        public CategoryAugmentationType Type { get; set; }

        /// <summary>
        /// Stays a plain string whatever the Type is.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
}
