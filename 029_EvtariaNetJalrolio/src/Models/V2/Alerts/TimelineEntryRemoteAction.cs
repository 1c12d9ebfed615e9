/*
 * Timeline entry for a remote job, chosen only when remoteJobId appears and none of
 * annotationtype, teamId or userId do.
 */
using Newtonsoft.Json;
namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class TimelineEntryRemoteAction : TimelineEntryBase
	{
		[JsonProperty("creatorId")]
		public string CreatorId { get; set; }
		[JsonProperty("creatorType")]
		public TimelineEntryCreatorType CreatorType { get; set; }
		/// <summary>
		/// Both ids default to an empty string rather than null.
		/// </summary>
		[JsonProperty("remoteActionId")]
		public string RemoteActionId { get; set; } = string.Empty;
		[JsonProperty("remoteJobId")]
		public string RemoteJobId { get; set; } = string.Empty;
	}
}
