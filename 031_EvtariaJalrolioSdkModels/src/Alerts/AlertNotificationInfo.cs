/*
 * Describes one notification to a user: channel type and address, device name, message status with
 * an error code, user status and last update time.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Alerts
{
    [JsonObject]
    public class AlertNotificationInfo
    {
        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "notificationChannelType")]
        public AlertNotificationInfoChannelType ChannelType { get; set; }

        [JsonProperty(PropertyName = "deviceName")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Not nullable, so a missing key gives DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "lastUpdate")]
        public DateTime LastUpdate { get; set; }

        [JsonProperty(PropertyName = "messageStatus")]
        public AlertNotificationInfoMessageStatus MessageStatus { get; set; }

        /// <summary>
        /// A plain int, so a missing key reads as 0, the same as an explicit 0.
        /// </summary>
        [JsonProperty(PropertyName = "messageStatusErrorCode")]
        public int MessageStatusErrorCode { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "userStatus")]
        public AlertNotificationInfoUserStatus UserStatus { get; set; }
    }
}
