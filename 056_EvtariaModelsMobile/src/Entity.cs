/*
 * Carries one entity as JSON. Every wire key has the "ety_" prefix defined in the nested
 * JsonPropertyNames constants.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile
{
    [JsonObject]
    public class Entity
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string DisplayName = "ety_disp";
            public const string Id = "ety_id";
            public const string IsDeleted = "ety_isdel";
            public const string Name = "ety_name";
            public const string Type = "ety_type";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.DisplayName)]
        public string DisplayName { get; set; }

        /// <summary>
        /// Nullable, so an entity with no identifier sends JSON null rather than 0.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Id)]
        public Nullable<int> Id { get; set; }

        /// <summary>
        /// A plain bool, so if "ety_isdel" is missing from incoming JSON it reads as false.
        /// </summary>
        [JsonProperty(JsonPropertyNames.IsDeleted)]
        public Boolean IsDeleted { get; set; }

        [JsonProperty(JsonPropertyNames.Name)]
        public string Name { get; set; }

        [JsonProperty(JsonPropertyNames.Type)]
        public EntityTypes Type { get; set; }

        #endregion
    }
}
