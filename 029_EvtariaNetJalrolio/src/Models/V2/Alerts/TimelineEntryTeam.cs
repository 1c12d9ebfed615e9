/*
 * Timeline entry naming a team, chosen for a teamId key when annotationtype is absent.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class TimelineEntryTeam : TimelineEntryBase
	{
		[JsonProperty(PropertyName = "teamId")]
		public string TeamId { get; set; }
	}
}
