namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Read through ContactAddressConverter when used in lists, which may yield
    /// PhoneContactAddressInfo instances.
    /// </summary>
    [JsonObject]
    public class ContactAddressInfo
    {
        /// <summary>
        /// For email addresses - the email address itself.
        /// For SMS - the phone number that can be used to send SMS.
        /// For Xamarin Alert App - the device id.
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }

        /// <summary>
        /// Mail, SMS or ANDROID for a Xamarin alert app device
        /// </summary>
        [JsonProperty("channel")]
        public ChannelTypes Channel { get; set; }

        /// <summary>
        /// Not nullable, so a missing value reads as DateTime.MinValue.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Present only for device channels (alert apps). This field contains information about the device.
        /// </summary>
        [JsonProperty("device")]
        public Device Device { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("lastUpdated")]
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Read as a plain integer with no interpretation here.
        /// </summary>
        [JsonProperty("options")]
        public int Options { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
