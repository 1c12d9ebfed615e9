/*
 * Describes one file upload as JSON. The file content travels as a string next to its name and
 * MIME type, and ReferenceId with ReferenceType link the upload to another record.
 */
using Evtaria.Models.Mobile.Files.Enumerations;
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.Files
{
    [JsonObject]
    public class UploadItem
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string FileContent = "file";
            public const string FileName = "fileName";
            public const string MimeType = "mimeType";
            public const string ReferenceId = "referenceId";
            public const string ReferenceType = "referenceType";
        }

        #endregion

        #region Properties

        /// <summary>
        /// The property is Content but its wire key is "file". Because the type is string, binary
        /// data must be encoded as text before it is set.
        /// </summary>
        [JsonProperty(JsonPropertyNames.FileContent)]
        public string Content { get; set; }

        [JsonProperty(JsonPropertyNames.FileName)]
        public string FileName { get; set; }

        [JsonProperty(JsonPropertyNames.MimeType)]
        public string MimeType { get; set; }

        /// <summary>
        /// Int32, so a missing key deserializes as 0.
        /// </summary>
        [JsonProperty(JsonPropertyNames.ReferenceId)]
        public Int32 ReferenceId { get; set; }

        [JsonProperty(JsonPropertyNames.ReferenceType)]
        public UploadTypes ReferenceType { get; set; }

        #endregion
    }
}
