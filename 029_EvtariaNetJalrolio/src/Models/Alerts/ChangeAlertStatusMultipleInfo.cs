/*
 * ChangeAlertStatusInfo plus a list of alert ids. Both uid and alertIds must be present and
 * non-null, or reading throws; an empty list still passes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class ChangeAlertStatusMultipleInfo
	{
		[JsonProperty(PropertyName = "descr")]
		public string Description { get; set; }

		[JsonProperty(PropertyName = "uid", Required = Required.Always)]
		public string UserId { get; set; }

		[JsonProperty(PropertyName = "alertIds", Required = Required.Always)]
		public List<string> AlertIds { get; set; }
	}
}
