using Evtaria.Jalrolio.Sdk.Models.Results;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Status;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Requests
{
	/// <summary>
	/// Every filter is optional; a null list or null date leaves that criterion out, and leaving
	/// all of them out sets no filter at all.
	/// </summary>
	[JsonObject]
	public class AlertFilterRequestInfo
	{
		/// <summary>
		/// Gets or sets the team ids.
		/// </summary>
		/// <value>
		/// The team ids.
		/// </value>
		[JsonProperty("teamIds")]
		public List<string> TeamIds { get; set; }

		/// <summary>
		/// Gets or sets the alert ids.
		/// </summary>
		/// <value>
		/// The alert ids.
		/// </value>
		[JsonProperty("alertIds")]
		public List<string> AlertIds { get; set; }

		/// <summary>
		/// Gets or sets the AlertsAfterId.
		/// </summary>
		/// <value>
		/// The AlertsAfterId.
		/// </value>
		[JsonProperty("afterId")]
		public string AlertsAfterId { get; set; }

		/// <summary>
		/// Gets or sets the category ids.
		/// </summary>
		/// <value>
		/// The category ids.
		/// </value>
		[JsonProperty("categoryIds")]
		public List<string> CategoryIds { get; set; }

		/// <summary>
		/// Gets or sets the continuation token.
		/// </summary>
		/// <value>
		/// The continuation token.
		/// </value>
		[JsonProperty("continuationToken")]
		public PagedResultsPublicContinuationToken ContinuationToken { get; set; }

		/// <summary>
		/// Gets or sets the date creation max date in UTC
		/// </summary>
		/// <value>
		/// The max creation date in UTC.
		/// </value>
		[JsonProperty("maxCreated")]
		public DateTime? MaxCreationDate { get; set; }

		/// <summary>
		/// Gets or sets the minimal date creation date in UTC
		/// </summary>
		/// <value>
		/// The minimal create date in UTC.
		/// </value>
		[JsonProperty("minCreated")]
		public DateTime? MinCreationDate { get; set; }

		///<summary>
		///Gets or sets the last modified date in UTC
		///</summary>
		///<value>
		///The last modified date in UTC.
		///</value>
		[JsonProperty("modifiedSince")]
		public DateTime? ModifiedSince { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether personal alert categories hidden in WebOrgPortal shall be shown.
		/// </summary>
		/// <value>
		/// <c>true</c> if [show personal hidden categories]; otherwise, <c>false</c>.
		/// </value>
		[JsonProperty("showPersonalHiddenCategories")]
		public bool ShowPersonalHiddenCategories { get; set; }

		/// <summary>
		/// Gets or sets the status codes.
		/// </summary>
		/// <value>
		/// The status codes.
		/// </value>
		[JsonProperty("alertStatusCodes")]
		public AlertStatusCodes? StatusCodes { get; set; }

		/// <summary>
		/// Gets or sets the text to search.
		/// </summary>
		/// <value>
		/// The text to search.
		/// </value>
		[JsonProperty("textToSearch")]
		public string TextToSearch { get; set; }
	}
}
