/*
 * Team record with its member ids, name, subscription, time zone and image change time. No list is
 * initialized, so MemberIds is null unless the JSON supplies it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Teams
{
	[JsonObject]
	public class TeamInfo
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("memberIds")]
		public List<string> MemberIds { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("setupProgressEnabled")]
		public bool SetupProgressEnabled { get; set; }
		[JsonProperty("subscriptionId")]
		public string SubscriptionId { get; set; }
		[JsonProperty("timezone")]
		public string Timezone { get; set; }
		[JsonProperty("imageLastModified")]
		public DateTime? ImageLastModified { get; set; }
	}
}
