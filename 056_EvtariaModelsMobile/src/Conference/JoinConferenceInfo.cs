using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Conference
{
    /// <summary>
    /// Contains conference confiugration to be sent to server as HTTP POST Json request. 
    /// </summary>
    [JsonObject]
    public class JoinConferenceInfo
    {
        /// <summary>
        /// Contains property names for each class annotated member. 
        /// </summary>
        public class JsonPropertyNames
        {
            /// <summary>
            /// Key is "orgNumber", unlike "originatorNumber" in ConferenceInitiation; keep each as
            /// the server expects.
            /// </summary>
            public const string OriginatorNumber = "orgNumber";
            /// <summary>
            /// Conference identifier sent as a string, so no GUID format is checked here.
            /// </summary>
            public const string ConferenceGuid = "conferenceGuid";
        }


        /// <summary>
        /// Gets or sets mobile number to connect conference call to. 
        /// </summary>
        [JsonProperty(JsonPropertyNames.OriginatorNumber)]
        public string OriginatorNumber { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the conference to join. 
        /// </summary>
        [JsonProperty(JsonPropertyNames.ConferenceGuid)]
        public string ConferenceGuid { get; set; }
    }
}
