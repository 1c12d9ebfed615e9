namespace Evtaria.Jalrolio.Sdk.Models.Users
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// This implementation represents user specified into JALROLIO subscription.
    /// </summary>
    /// <see cref="ITeamInfo"/>
    /// <see cref="Subscription.Models.SubscriberInfo"/>
    [JsonObject]
    public class UserInfo : InvitedUserInfo
    {
        /// <summary>
        /// A numerical value that can be used to color the user. For example UI can display user initials according to it.
        /// </summary>
        [JsonProperty(PropertyName = "colorIndex")]
        public int ColorIndex { get; set; }

        /// <summary>
        /// Maps plural "dutyInfos" to a single object; a JSON array here fails to read.
        /// </summary>
        [JsonProperty(PropertyName = "dutyInfos")]
        public UserDutyInfo DutyInfo { get; set; }

        /// <summary>
        /// Duties cannot be set and favorite sources cannot be added while a user is deactivated
        /// </summary>
        [JsonProperty(PropertyName = "isDeactivated")]
        public bool IsDeactivated { get; set; }

        /// <summary>
        /// Id of the subscription the user belongs to.
        /// </summary>
        [JsonProperty(PropertyName = "subscriptionId")]
        public string SubscriptionId { get; set; }

        /// <summary>
        /// Determines if user image is available and possibly new. If user was deleted to not available the dateTime is not set.
        /// </summary>
        [JsonProperty("userImageLastModified")]
        public DateTime? UserImageLastModified { get; set; }

		/// <summary>
		/// IANA timeZone of the user.
		/// </summary>
		[JsonProperty("timeZone")]
		public string TimeZone { get; set; }

        /// <summary>
        /// Every ContactAddressInfo is attached to some channel of information delivery (communication): 
        /// mail for email addresses, SMS, ANDROID for Xamarin alert app and such like.
        /// The ContactAddressInfo itself contains information about the address of recipient: an emal, a phone number or a device id.
        /// </summary>
        [JsonProperty("contactAddresses")]
        public List<ContactAddressInfo> ContactAddresses { get; set; } = new List<ContactAddressInfo>();
    }
}
