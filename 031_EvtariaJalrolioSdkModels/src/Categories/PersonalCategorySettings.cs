/*
 * One user's settings for a category: critical flag and volume, device-specific settings, hidden,
 * mute and ringtone.
 */
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [JsonObject]
    public class PersonalCategorySettings
    {
        [JsonProperty(PropertyName = "categoryId")]
        public string CategoryId { get; set; }

        [JsonProperty(PropertyName = "teamId")]
        public string TeamId { get; set; }

        /// <summary>
        /// Nullable, so an absent key stays null and can be told apart from false or 0. Hidden and
        /// Mute differ: they read as false when absent.
        /// </summary>
        [JsonProperty(PropertyName = "critical")]
        public bool? Critical { get; set; }

        [JsonProperty(PropertyName = "criticalVolume")]
        public double? CriticalVolume { get; set; }

        /// <summary>
        /// Holds per-platform values whose members in PersonalCategoryDeviceSettings are typed
        /// object.
        /// </summary>
        [JsonProperty("deviceSettings")]
        public PersonalCategoryDeviceSettings DeviceSettings { get; set; }

        [JsonProperty(PropertyName = "hidden")]
        public bool Hidden { get; set; }

        [JsonProperty(PropertyName = "mute")]
        public bool Mute { get; set; }

        [JsonProperty(PropertyName = "ringtone")]
        public string Ringtone { get; set; }
    }
}
