using System;
using System.Collections.Generic;
using Evtaria.Jalrolio.Sdk.Models.Categories;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Categories
{
    /// <summary>
    /// IsDefault is computed from Id and has no setter, so it is written to JSON but any incoming
    /// value is ignored. LastMatch is never serialized. The members marked JsonRequired make
    /// Newtonsoft.Json throw on read when they are absent.
    /// </summary>
    [JsonObject]
    public class CategoryDetails
    {
        /// <summary>
        /// gets or sets the category id
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }
        
        /// <summary>
        /// gets or sets the team id
        /// </summary>
        [JsonProperty("teamId")]
        public string? TeamId { get; set; }

        /// <summary>
        /// determines, if this category represents the default system category
        /// </summary>
        [JsonProperty("isDefault")]
        public bool IsDefault => Id?.IsDefaultCategoryId() == true;

        /// <summary>
        /// Gets or sets the category options
        /// </summary>
        [JsonProperty("options")]
        public CategoryOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the name of the category
        /// </summary>
        [JsonProperty("name")]
        [JsonRequired]
        public string? Name { get; set; }

        /// <summary>
        /// Gets or sets the color of the category (Mobile App)
        /// </summary>
        [JsonProperty("color")]
        [JsonRequired]
        public string? Color { get; set; }

        /// <summary>
        /// Gets or sets the imagename of the category (Mobile App)
        /// </summary>
        [JsonProperty("imageName")]
        [JsonRequired]
        public string? ImageName { get; set; }

        /// <summary>
        /// Gets or sets the keywords of the category
        /// </summary>
        [JsonProperty("keywords")]
        [JsonRequired]
        public List<string>? Keywords { get; set; }

        /// <summary>
        /// Gets or sets the keyword matching
        /// </summary>
        [JsonProperty("keywordMatching")]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonRequired]
        public KeywordMatchingType KeywordMatching { get; set; }

        /// <summary>
        /// Gets or sets category augmentations
        /// </summary>
        [JsonProperty("augmentations")]
        public List<CategoryAugmentationDetails>? Augmentations { get; set; }
        
        /// <summary>
        /// gets or sets the order. the greater the order value, the higher the rank of the category in category match evaluation
        /// </summary>
        [JsonProperty("order")]
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the last-match datetime value (this is a general app settings and will not be modified by insert/replace operations) 
        /// </summary>
        [JsonIgnore]
        public DateTime? LastMatch { get; set; }
    }
}
