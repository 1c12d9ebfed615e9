/*
 * Status change body: reading fails when uid is missing or null, while descr may be left out.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class ChangeAlertStatusInfo
	{
		[JsonProperty(PropertyName = "descr")]
		public string Description { get; set; }

		[JsonProperty(PropertyName = "uid", Required = Required.Always)]
		public string UserId { get; set; }
	}
}
