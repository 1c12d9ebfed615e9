/*
 * Adds a required team id to the name, expiry and read-only flag of KeyUpdateInfo.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.ApiKeys
{

	[JsonObject]
	public class KeyCreationInfo : KeyUpdateInfo
	{
		[JsonProperty("teamId")]
		[JsonRequired]
		public string TeamId { get; set; }
	}
}
