/*
 * Base of the key models: name and readOnly must be present when reading, while expires may be
 * null.
 */
using Newtonsoft.Json;
using System;

namespace Evtaria.Net.Jalrolio.Models.ApiKeys
{
	[JsonObject]
	public class KeyUpdateInfo
	{
		[JsonProperty("expires")]
		public DateTime? Expires { get; set; }
		[JsonProperty("name")]
		[JsonRequired]
		public string Name { get; set; }
		[JsonProperty("readOnly")]
		[JsonRequired]
		public bool ReadOnly { get; set; }
	}
}
