/*
 * Device details referenced by ContactAddressInfo.Device; the JSON id key maps to DeviceId and
 * type to DeviceType.
 */
namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using Newtonsoft.Json;

    [JsonObject]
    public class Device
    {
        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        [JsonProperty("id")]
        public string DeviceId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("osVersion")]
        public string OsVersion { get; set; }

        [JsonProperty("ringtone")]
        public string Ringtone { get; set; }

        /// <summary>
        /// A missing ringtoneDisabled reads as false.
        /// </summary>
        [JsonProperty("ringtoneDisabled")]
        public bool RingtoneDisabled { get; set; }

        [JsonProperty("type")]
        public DeviceType Type { get; set; }
    }
}
