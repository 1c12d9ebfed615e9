/*
 * Pairs the stored key description with the plain key string; reading fails if either is absent or
 * null.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.ApiKeys
{
	[JsonObject]
	public class KeyCreationResult
	{
		[JsonProperty("keyInfo")]
		[JsonRequired]
		public KeyInfo KeyInfo { get; set; }
		[JsonProperty("keyUnhashed")]
		[JsonRequired]
		public string KeyUnhashed { get; set; }
	}
}
