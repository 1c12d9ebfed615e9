/*
 * Timeline entry for an annotation; TimelineEntryConverter checks its annotationtype key first,
 * before the teamId and userId keys it also carries.
 */
using Newtonsoft.Json;

namespace Evtaria.Net.Jalrolio.Models.V2.Alerts
{
	public class TimelineEntryAnnotation : TimelineEntryBase
	{
		[JsonProperty("annotationtype")]
		public AlertAnnotationTypes AnnotationType { get; set; }
		[JsonProperty("text")]
		public string Text { get; set; }
		[JsonProperty("userId")]
		public string UserId { get; set; }
		[JsonProperty("teamId")]
		public string TeamId { get; set; }
	}
}
