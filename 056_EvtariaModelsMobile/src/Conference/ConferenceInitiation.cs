using Newtonsoft.Json;

namespace Evtaria.Models.Mobile.Conference
{
    /// <summary>
    /// Contains conference confiugration to be sent to server as HTTP POST Json request. 
    /// </summary>
    [JsonObject]
    public class ConferenceInitiation
    {
        /// <summary>
        /// Contains property names for each class annotated member. 
        /// </summary>
        public class JsonPropertyNames
        {
            /// <summary>
            /// The key here is "originatorNumber"; JoinConferenceInfo uses "orgNumber" for the same
            /// number.
            /// </summary>
            public const string OriginatorNumber = "originatorNumber";
            /// <summary>
            /// Ids of the users to call into the conference; may be null when the key is absent.
            /// </summary>
            public const string UserIds = "userIds";
        }


        /// <summary>
        /// Gets or sets mobile number to connect conference call to. 
        /// </summary>
        [JsonProperty(JsonPropertyNames.OriginatorNumber)]
        public string OriginatorNumber { get; set; }

        /// <summary>
        /// Gets or sets ids of participating avitar users. 
        /// </summary>
        [JsonProperty(JsonPropertyNames.UserIds)]
        public int[] UserIds { get; set; }
    }
}
