/*
 * Stored key description that inherits the required name, readOnly and teamId, so reading a
 * KeyInfo without them throws.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.ApiKeys
{
	[JsonObject]
	public class KeyInfo : KeyCreationInfo
	{
		[JsonProperty("createdBy")]
		public string CreatedBy { get; set; }
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("subscriptionId")]
		public string SubscriptionId { get; set; }
		[JsonProperty("hint")]
		public string Hint { get; set; }
		/// <summary>
		/// Defaults to construction time in UTC when the JSON has no created key.
		/// </summary>
		[JsonProperty("created")]
		public DateTime Created { get; set; } = DateTime.UtcNow;
	}
}
