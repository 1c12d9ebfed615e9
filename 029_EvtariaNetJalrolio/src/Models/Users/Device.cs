/*
 * Describes a device with its app and OS versions, ringtone settings and a DeviceType.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Users
{
	[JsonObject]
	public class Device
	{
		[JsonProperty("appVersion")]
		public string AppVersion { get; set; }
		/// <summary>
		/// The JSON key id maps to DeviceId, not to a property named Id.
		/// </summary>
		[JsonProperty("id")]
		public string DeviceId { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("osVersion")]
		public string OsVersion { get; set; }
		[JsonProperty("ringtone")]
		public string Ringtone { get; set; }
		[JsonProperty("ringtoneDisabled")]
		public bool RingtoneDisabled { get; set; }
		[JsonProperty("type")]
		public DeviceType Type { get; set; }
	}
}
