using System;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.Location
{
    /// <summary>
    /// A missing latitude or longitude reads as 0, which is also a valid coordinate, so absence
    /// can't be told apart. Timestamp stays null when absent.
    /// </summary>
    [JsonObject()]
    public class LocationInfo
    {
        /// <summary>
        /// Latitude
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude
        /// </summary>
        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// Time when location has been taken
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public DateTime? Timestamp { get; set; }
    }
}
