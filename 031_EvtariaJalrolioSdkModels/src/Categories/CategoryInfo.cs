/*
 * A team's category: identity, display name, color and image, keyword list and matching mode,
 * augmentations, order and options. Several fields are required, and IsDefault is computed from
 * Id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [JsonObject]
    public class CategoryInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Getter only, so it is written to JSON but never read back. Id?. turns a null Id into
        /// false, even though IsDefaultCategoryId treats null as default; an empty Id or "Default"
        /// gives true.
        /// </summary>
        [JsonProperty("isDefault")]
        public bool IsDefault => Id?.IsDefaultCategoryId() == true;

        [JsonProperty("options")]
        public CategoryInfoOptions Options { get; set; }

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("color", Required = Required.Always)]
        public string Color { get; set; }

        [JsonProperty("imageName", Required = Required.Always)]
        public string ImageName { get; set; }

        [JsonProperty("keywords", Required = Required.Always)]
        public List<string> Keywords { get; set; }

        /// <summary>
        /// Required, and written as the enum member name.
        /// </summary>
        [JsonProperty("keywordMatching", Required = Required.Always), JsonConverter(typeof(StringEnumConverter))]
        public KeywordMatchingType KeywordMatching { get; set; }

        [JsonProperty("augmentations")]
        public List<CategoryAugmentation> Augmentations { get; set; }

        [JsonProperty("order")]
        public int Order { get; set; }

        /// <summary>
        /// Excluded from JSON, so it is lost on a serialization round trip.
        /// </summary>
        [JsonIgnore]
        public DateTime? LastMatch { get; set; }
    }
}
