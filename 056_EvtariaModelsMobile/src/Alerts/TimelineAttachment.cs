/*
 * Describes a file attached to an action timeline entry by file ID, GUID, MIME type and uploaded
 * length; AlertActionTimelineItem holds an array of these.
 */
using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Alerts
{
    [JsonObject]
    public class TimelineAttachment
    {
        public class JsonPropertyNames
        {
            public const string FileId = "fileId";
            public const string GUID = "guid";
            public const string MimeType = "mime";
            /// <summary>
            /// The key "uplen" maps to UploadedSize. Both int fields read as 0 when their key is
            /// missing.
            /// </summary>
            public const string UploadedSize = "uplen";
        }

        [JsonProperty(JsonPropertyNames.FileId)]
        public int FileId { get; set; }

        [JsonProperty(JsonPropertyNames.GUID)]
        public string GUID { get; set; }

        [JsonProperty(JsonPropertyNames.MimeType)]
        public string MimeType { get; set; }

        [JsonProperty(JsonPropertyNames.UploadedSize)]
        public int UploadedSize { get; set; }
    }
}
