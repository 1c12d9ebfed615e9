/*
 * Full user record built on InvitedUserInfo, adding duty state, deactivation, subscription, image
 * time, time zone and contact addresses.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	[JsonObject]
	public class UserInfo : InvitedUserInfo
	{
		[JsonProperty(PropertyName = "colorIndex")]
		public int ColorIndex { get; set; }

		/// <summary>
		/// The JSON key is plural, dutyInfos, yet it maps to a single UserDutyInfo object, not a
		/// list.
		/// </summary>
		[JsonProperty(PropertyName = "dutyInfos")]
		public UserDutyInfo DutyInfo { get; set; }

		[JsonProperty(PropertyName = "isDeactivated")]
		public bool IsDeactivated { get; set; }

		[JsonProperty(PropertyName = "subscriptionId")]
		public string SubscriptionId { get; set; }

		[JsonProperty("userImageLastModified")]
		public DateTime? UserImageLastModified { get; set; }
		[JsonProperty("timeZone")]
		public string TimeZone { get; set; }
		/// <summary>
		/// Starts as an empty list so there is always a list to add to.
		/// </summary>
		[JsonProperty("contactAddresses")]
		public List<ContactAddressInfo> ContactAddresses { get; set; } = new List<ContactAddressInfo>();
	}
}
