/*
 * Timeline entry naming a user, chosen when userId appears without annotationtype or teamId.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class TimelineEntryUser : TimelineEntryBase
	{
		[JsonProperty(PropertyName = "userId")]
		public string UserId { get; set; }
	}
}
