/*
 * Describes one contact address of a user profile as JSON: the address text, its id, a media type
 * enum and a free-text sub type.
 */
using Evtaria.Models.Mobile.Profiles.Enumerations;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Profiles
{
    [JsonObject]
    public class ContactAddress
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Address = "address";
            public const string Id = "id";
            public const string MediaType = "mediaType";
            public const string SubType = "subType";
        }

        #endregion

        #region Properties

        [JsonProperty(JsonPropertyNames.Address)]
        public string Address { get; set; }

        [JsonProperty(JsonPropertyNames.Id)]
        public int ID { get; set; }

        /// <summary>
        /// An enum, written as its number unless the serializer settings add a string converter.
        /// SubType, by contrast, is plain text with no fixed set of values.
        /// </summary>
        [JsonProperty(JsonPropertyNames.MediaType)]
        public MediaTypes MediaType { get; set; }

        [JsonProperty(JsonPropertyNames.SubType)]
        public string SubType { get; set; }

        #endregion
    }
}
