/*
 * One alert attachment with its content, an optional preview, its kind, MIME type and file name,
 * serialized by Json.NET under the nested short keys.
 */
using System;
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class Attachment
    {
        #region JsonPropertyNames
        public class JsonPropertyNames
        {
            public const string AttachmentId = "aid";
            public const string Data = "data";
            public const string PreviewData = "prvdata";
            public const string Type = "type";
            public const string MimeType = "mtype";
            public const string FileName = "fname";
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Data and PreviewData are strings, so binary content has to travel as text.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Data)]
        public string Data { get; set; }

        /// <summary>
        /// The Id property maps to the key "aid". It is nullable, so an attachment without an id is
        /// written as null.
        /// </summary>
        [JsonProperty(JsonPropertyNames.AttachmentId)]
        public int? Id { get; set; }

        [JsonProperty(JsonPropertyNames.PreviewData)]
        public string PreviewData { get; set; }

        /// <summary>
        /// Defaults to Unknown (0) when the key is missing.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Type)]
        public AttachmentType Type { get; set; }

        [JsonProperty(JsonPropertyNames.MimeType)]
        public string MimeType { get; set; }

        [JsonProperty(JsonPropertyNames.FileName)]
        public string FileName { get; set; }


        #endregion
    }
}
