/*
 * Timeline entry with a user id; the converter maps a lone userId to TimelineEntryUser instead.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class TimelineEntryStatusChange : TimelineEntryBase
	{
		[JsonProperty(PropertyName = "userId")]
		public string UserId { get; set; }
	}
}
