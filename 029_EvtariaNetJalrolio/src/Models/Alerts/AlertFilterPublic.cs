/*
 * Query filter for listing alerts. The nullable dates and status, and the lists, can stay null, so
 * a caller sets only the criteria it needs.
 */
using Evtaria.Net.Jalrolio.Models.Results;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Net.Jalrolio.Models.Alerts
{
	[JsonObject]
	public class AlertFilterPublic
	{
		/// <summary>
		/// The key is all lowercase teamid, unlike the teamId key used by the other models.
		/// </summary>
		[JsonProperty("teamid")]
		public string TeamId { get; set; }
		[JsonProperty("alertIds")]
		public List<string> AlertIds { get; set; }
		[JsonProperty("afterId")]
		public string AlertsAfterId { get; set; }
		[JsonProperty("categoryIds")]
		public List<string> CategoryIds { get; set; }
		/// <summary>
		/// Takes the same token type that PagedResultsPublic returns, so a page's token can be
		/// copied here to request the following page.
		/// </summary>
		[JsonProperty("continuationToken")]
		public PagedResultsPublicContinuationToken ContinuationToken { get; set; }
		[JsonProperty("maxCreated")]
		public DateTime? MaxCreationDate { get; set; }
		[JsonProperty("minCreated")]
		public DateTime? MinCreationDate { get; set; }
		[JsonProperty("modSince")]
		public DateTime? ModifiedSince { get; set; }
		[JsonProperty("showPersonalHiddenCategories")]
		public bool ShowPersonalHiddenCategories { get; set; }
		[JsonProperty("alertStatusCodes")]
		public AlertStatusCodes? StatusCodes { get; set; }
		[JsonProperty("textToSearch")]
		public string TextToSearch { get; set; }
	}
}
