/*
 * Base user shape with id, name, mail, role and an IsInvite flag; UserInfo extends it with duty,
 * account and contact data.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	[JsonObject]
	public class InvitedUserInfo
	{
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "isInvite")]
		public bool IsInvite { get; set; }

		[JsonProperty(PropertyName = "mail")]
		public string Mail { get; set; }

		[JsonProperty(PropertyName = "roleId")]
		public string RoleId { get; set; }
	}
}
