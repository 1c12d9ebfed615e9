using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    /// <summary>
    /// Per-platform settings. The values are kept as untyped JSON objects, so their shape is not
    /// checked.
    /// </summary>
    [JsonObject]
    public class PersonalCategoryDeviceSettings
    {
        // Just declare as 'object' type for safety in case new device types are added.
        [JsonProperty("iOS")]
        public object IOS { get; set;}

        // Just declare as 'object' type for safety in case new device types are added.
        [JsonProperty("android")]
        public object Android { get; set; }
    }
}
