using Evtaria.Jalrolio.Sdk.Models.V2.Results;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Reports
{
	/// <summary>
	/// Counts for one alert category, inside AlertCountsDetails.CategoryCounts.
	/// </summary>
	[JsonObject]
	public class AlertCategoryCountsDetails : AlertCountsBase
	{
		/// <summary>
		/// Gets or sets the user category Id.
		/// </summary>
		/// <value>
		/// The user category.
		/// </value>
		[JsonProperty("categoryId")]
		public string CategoryId { get; set; }
	}

	/// <summary>
	/// Counts are long, and a count missing from the JSON reads as 0.
	/// </summary>
	[JsonObject]
	public class AlertCountsBase
	{
		/// <summary>
		/// Gets or sets the acknowledged count of Alerts in the specified timeframe.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		[JsonProperty("acknowledged")]
		public long Acked { get; set; }

		/// <summary>
		/// Gets or sets the close count of Alerts in the specified timeframe.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		[JsonProperty("closed")]
		public long Closed { get; set; }

		/// <summary>
		/// Gets or sets the unhandled count of Alerts in the specified timeframe.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		[JsonProperty("unhandled")]
		public long Unhandled { get; set; }
	}

	/// <summary>
	/// Counts for one timeframe and scope; start and end are null when the service gives no bounds.
	/// </summary>
	[JsonObject]
	public class AlertCountsDetails : AlertCountsBase
	{
		/// <summary>
		/// Gets or sets the category counts.
		/// </summary>
		/// <value>
		/// The category counts.
		/// </value>
		[JsonProperty("categoryCounts")]
		public List<AlertCategoryCountsDetails> CategoryCounts { get; set; }

		/// <summary>
		/// Gets or sets the end of the timeframe represented by this result.
		/// </summary>
		/// <value>
		/// The end.
		/// </value>
		[JsonProperty("end")]
		public DateTime? End { get; set; }

		/// <summary>
		/// Gets or sets the last modified.
		/// </summary>
		/// <value>
		/// The last modified.
		/// </value>
		[JsonProperty("lastModified")]
		public DateTime? LastModified { get; set; }

		/// <summary>
		/// Gets or sets the start of the timeframe represented by this result.
		/// </summary>
		/// <value>
		/// The start.
		/// </value>
		[JsonProperty("start")]
		public DateTime? Start { get; set; }

		/// <summary>
		/// Gets or sets the subscription identifier.
		/// </summary>
		/// <value>
		/// The subscription identifier.
		/// </value>
		[JsonProperty("subscriptionId")]
		public string SubscriptionId { get; set; }

		/// <summary>
		/// Gets or sets the team identifier.
		/// </summary>
		/// <value>
		/// The team identifier.
		/// </value>
		[JsonProperty("teamId")]
		public string TeamId { get; set; }

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		[JsonProperty("type")]
		public AlertCountTypes Type { get; set; }

		/// <summary>
		/// Gets or sets the type string.
		/// </summary>
		/// <value>
		/// The type string.
		/// </value>
		[JsonProperty("typeString")]
		public string TypeString { get; set; }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		/// <value>
		/// The user identifier.
		/// </value>
		[JsonProperty("userId")]
		public string UserId { get; set; }
	}

	/// <summary>
	/// Error result for reports that also names the team concerned.
	/// </summary>
	[JsonObject]
	public class AlertReportError : ErrorResult
	{
		/// <summary>
		/// Gets or sets the team id.
		/// </summary>
		/// <value>
		/// The team id.
		/// </value>
		[JsonProperty("teamId")]
		public string TeamId { get; set; }

		public AlertReportError(int errorCode, string errorDescription, string teamId) : base(errorCode, errorDescription)
		{
			TeamId = teamId;
		}
	}
}
