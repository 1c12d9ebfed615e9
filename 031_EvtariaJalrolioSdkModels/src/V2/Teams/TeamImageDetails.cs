using System;
using Newtonsoft.Json;
#nullable enable

namespace Evtaria.Jalrolio.Sdk.Models.V2.Teams
{
    /// <summary>
    /// Provides details for the image content of a team
    /// </summary>
    [JsonObject]
    public class TeamImageDetails
    {
        /// <summary>
        /// Image content encoded with Base64
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        public byte[]? Content { get; set; }

        /// <summary>
        /// Content Disposition HTTP Header
        /// </summary>
        [JsonProperty(PropertyName = "contentDispostion")]
        public string? ContentDisposition { get; set; }

        /// <summary>
        /// Content Encoding HTTP Header
        /// </summary>
        [JsonProperty(PropertyName = "contentEncoding")]
        public string? ContentEncoding { get; set; }

        /// <summary>
        /// Content Type HTTP Header
        /// </summary>
        [JsonProperty(PropertyName = "contentType")]
        public string? ContentType { get; set; }

        /// <summary>
        /// Last Modified Timestamp in UTC
        /// </summary>
        [JsonProperty(PropertyName = "lastModified")]
        public DateTime? LastModified { get; set; }

        /// <summary>
        /// Team Name
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string? Name { get; set; }
    }
}
