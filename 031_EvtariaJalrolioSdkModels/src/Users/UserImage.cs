/*
 * Image payload with raw bytes and content headers; Json.NET reads and writes the byte array as
 * base64 text.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using System;
    using Newtonsoft.Json;

    [JsonObject]
    public class UserImage
    {
        [JsonProperty(PropertyName = "content")]
        public byte[] Content { get; set; }

        [JsonProperty(PropertyName = "contentDispostion")]
        public string ContentDisposition { get; set; }

        [JsonProperty(PropertyName = "contentEncoding")]
        public string ContentEncoding { get; set; }

        [JsonProperty(PropertyName = "contentType")]
        public string ContentType { get; set; }

        /// <summary>
        /// Nullable; stays null when lastModified is missing.
        /// </summary>
        [JsonProperty(PropertyName = "lastModified")]
        public DateTime? LastModified { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
