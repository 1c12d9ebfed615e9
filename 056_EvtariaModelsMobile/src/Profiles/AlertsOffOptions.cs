/*
 * Carries a user's alerts-off setting as JSON: a flag plus an optional time until which alerts
 * stay off.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Models.Mobile.Profiles
{
    [JsonObject]
    public class AlertsOffOptions
    {
        #region Types

        public class JsonPropertyNames
        {
            public const string Id = "id";
            public const string AlertsOff = "alertsOff";
            public const string OffUntil = "offUntil";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sent under "id", so the property name UserId does not appear on the wire.
        /// </summary>
        [JsonProperty(JsonPropertyNames.Id)]
        public int UserId { get; set; }

        [JsonProperty(JsonPropertyNames.AlertsOff)]
        public bool AlertsOff { get; set; }

        /// <summary>
        /// Nullable, so having no end time sends JSON null.
        /// </summary>
        [JsonProperty(JsonPropertyNames.OffUntil)]
        public DateTime? AlertsOffUntil { get; set; }

        #endregion
    }
}
