using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Categories
{
    /// <summary>
    /// Category augmentation model, that is used by the API's
    /// </summary>
    [JsonObject]
    public class CategoryAugmentationDetails
    {
        /// <summary>
        /// ID of the augmentation
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }

        /// <summary>
        /// Indicates if the augmentation is enabled (default: true)
        /// </summary>
        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Name opf the augmentation
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string? Name { get; set; }

        /// <summary>
        /// Type of the augmentation, interpretation depends upon realization
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonRequired]
        public CategoryAugmentationType Type { get; set; }

        /// <summary>
        /// Value of the augmentation, interpretation depends upon realization
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string? Value { get; set; }
    }
}
