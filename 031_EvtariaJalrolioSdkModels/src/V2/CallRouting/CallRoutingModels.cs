/*
 * Call-routing data sent as JSON: which countries and text languages are available, and how
 * inbound voice numbers are set up. VoiceInboundNumberInfo is the full read shape, with id, phone
 * number and status. The create and update shapes carry the settings a caller sends and mark the
 * essential ones Required.Always, so Newtonsoft rejects JSON where they are missing or null. The
 * update shape has no country or number type, so an update cannot change them through it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.V2.CallRouting
{
    /// <summary>
    /// This class and its two item classes have no JsonProperty attributes, so their JSON names are
    /// the C# property names unless the serializer's contract resolver renames them.
    /// </summary>
    public class CallRoutingAvailabilities
    {
        public List<PhoneNumberCountry> PhoneNumberCountries { get; set; }
        public List<TextLanguage> TextLanguages { get; set; }
    }

    public class PhoneNumberCountry
    {
        public string IsoCountry { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// The number types offered in this country. The list has no initializer, so it stays null
        /// when the key is absent.
        /// </summary>
        public List<VoiceInboundNumberTypes> NumberTypes { get; set; }
    }

    public class TextLanguage
    {
        public string IsoLanguage { get; set; }
        public bool TranscriptAvailable { get; set; }
    }

    [JsonObject]
    public class VoiceInboundCallTexts
    {
        /// <summary>
        /// Required.Always makes deserialization throw when "voiceMail" is missing or null; the
        /// same holds for "connecting" and "dutyMemberBusy".
        /// </summary>
        [JsonProperty(PropertyName = "voiceMail", Required = Required.Always)]
        public string VoiceMailPrompt { get; set; }

        /// <summary>
        /// A prompt string stored under "connecting", not a flag, despite the property name.
        /// </summary>
        [JsonProperty(PropertyName = "connecting", Required = Required.Always)]
        public string IsConnecting { get; set; }

        [JsonProperty(PropertyName = "dutyMemberBusy", Required = Required.Always)]
        public string DutyMemberBusy { get; set; }

        /// <summary>
        /// The only optional text, so JSON without it still deserializes, leaving it null.
        /// </summary>
        [JsonProperty(PropertyName = "dutyMemberCallFailed")]
        public string DutyMemberCallFailed { get; set; }
    }

    [JsonObject]
    public class VoiceInboundNumberInfo
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        
        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        [JsonProperty(PropertyName = "phoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Holds the country value under the key "country"; the value is a string, not the
        /// PhoneNumberCountry class.
        /// </summary>
        [JsonProperty(PropertyName = "country")]
        public string PhoneNumberCountry { get; set; }

        [JsonProperty(PropertyName = "status")]
        public VoiceInboundNumberStatus Status { get; set; }

        [JsonProperty(PropertyName = "type")]
        public VoiceInboundNumberTypes NumberType { get; set; }


        [JsonProperty(PropertyName = "action")]
        public InboundCallActions Action { get; set; }

        [JsonProperty(PropertyName = "createSignlWhen")]
        public InboundCallCreateSignlWhen CreateSignlWhen { get; set; }

        /// <summary>
        /// Nullable, so omitting the key leaves null rather than the enum's default member; the
        /// same applies to RecordingOptions.
        /// </summary>
        [JsonProperty(PropertyName = "dutyMemberConnectOptions")]
        public InboundCallDutyMemberConnectOptions? DutyMemberConnectOptions { get; set; }

        [JsonProperty(PropertyName = "recordingOptions")]
        public InboundCallRecordingOptions? RecordingOptions { get; set; }

        [JsonProperty(PropertyName = "textLanguage")]
        public string TextLanguage { get; set; }

        [JsonProperty(PropertyName = "texts")]
        public VoiceInboundCallTexts Texts { get; set; }

        [JsonProperty(PropertyName = "categoryId")]
        public string AlertCategoryId { get; set; }
    }

    [JsonObject]
    public class VoiceInboundNumberCreateInfo
    {
        [JsonProperty(PropertyName = "teamId", Required = Required.Always)]
        public string TeamId { get; set; }

        [JsonProperty(PropertyName = "country", Required = Required.Always)]
        public string PhoneNumberCountry { get; set; }

        [JsonProperty(PropertyName = "enabled", Required = Required.Always)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Nullable and not required at creation, while VoiceInboundNumberInfo always reports a
        /// non-nullable NumberType.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public VoiceInboundNumberTypes? NumberType { get; set; }

        [JsonProperty(PropertyName = "action", Required = Required.Always)]
        public InboundCallActions Action { get; set; }

        [JsonProperty(PropertyName = "createSignlWhen", Required = Required.Always)]
        public InboundCallCreateSignlWhen CreateSignlWhen { get; set; }

        [JsonProperty(PropertyName = "dutyMemberConnectOptions")]
        public InboundCallDutyMemberConnectOptions? DutyMemberConnectOptions { get; set; }

        [JsonProperty(PropertyName = "recordingOptions")]
        public InboundCallRecordingOptions? RecordingOptions { get; set; }

        [JsonProperty(PropertyName = "textLanguage", Required = Required.Always)]
        public string TextLanguage { get; set; }

        /// <summary>
        /// Required here, and once present its own required prompts are enforced as well, so a
        /// create request needs all three.
        /// </summary>
        [JsonProperty(PropertyName = "texts", Required = Required.Always)]
        public VoiceInboundCallTexts Texts { get; set; }

        [JsonProperty(PropertyName = "categoryId")]
        public string AlertCategoryId { get; set; }
    }

    [JsonObject]
    public class VoiceInboundNumberUpdateInfo
    {
        /// <summary>
        /// Required even on update, so every update must name the team along with the full set of
        /// required settings.
        /// </summary>
        [JsonProperty(PropertyName = "teamId", Required = Required.Always)]
        public string TeamId { get; set; }

        [JsonProperty(PropertyName = "enabled", Required = Required.Always)]
        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "action", Required = Required.Always)]
        public InboundCallActions Action { get; set; }

        [JsonProperty(PropertyName = "createSignlWhen", Required = Required.Always)]
        public InboundCallCreateSignlWhen CreateSignlWhen { get; set; }

        [JsonProperty(PropertyName = "dutyMemberConnectOptions")]
        public InboundCallDutyMemberConnectOptions? DutyMemberConnectOptions { get; set; }

        [JsonProperty(PropertyName = "recordingOptions")]
        public InboundCallRecordingOptions? RecordingOptions { get; set; }

        [JsonProperty(PropertyName = "textLanguage", Required = Required.Always)]
        public string TextLanguage { get; set; }

        [JsonProperty(PropertyName = "texts", Required = Required.Always)]
        public VoiceInboundCallTexts Texts { get; set; }

        [JsonProperty(PropertyName = "categoryId")]
        public string AlertCategoryId { get; set; }
    }
}
