/*
 * Common contact address shape for a user: its channel, device, creation and update times, and
 * options. PhoneContactAddressInfo extends it, and ContactAddressConverter chooses between the two
 * by the countryCode key.
 */
using Evtaria.Net.Jalrolio.Models.Users;
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	[JsonObject]
	public class ContactAddressInfo
	{
		[JsonProperty("address")]
		public string Address { get; set; }
		[JsonProperty("channel")]
		public ChannelTypes Channel { get; set; }
		[JsonProperty("created")]
		public DateTime Created { get; set; }
		[JsonProperty("device")]
		public Device Device { get; set; }
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("lastUpdated")]
		public DateTime LastUpdated { get; set; }
		[JsonProperty("options")]
		public int Options { get; set; }
		[JsonProperty("userId")]
		public string UserId { get; set; }
	}
}
