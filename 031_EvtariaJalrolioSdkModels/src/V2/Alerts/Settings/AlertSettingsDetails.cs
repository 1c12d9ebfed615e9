using Evtaria.Jalrolio.Sdk.Models.Alerts;
using Evtaria.Jalrolio.Sdk.Models.V2.Results;
using Newtonsoft.Json;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Settings
{
	/// <summary>
	/// Per-team alert settings. Every member is optional, so a missing enum reads as its zero value
	/// and a missing responseTime as 0.
	/// </summary>
	[JsonObject]
	public class AlertSettingsDetails
	{

		/// <summary>
		/// Gets or sets the filter action.
		/// </summary>
		/// <value>
		/// The mode.
		/// </value>
		[JsonProperty("filterAction")]
		public AlertFilterActions FilterAction { get; set; }

		/// <summary>
		/// Gets or sets the mode.
		/// </summary>
		/// <value>
		/// The mode.
		/// </value>
		[JsonProperty("filterMode")]
		public AlertFilterModes FilterMode { get; set; }

		/// <summary>
		/// Gets or sets the opt out mode.
		/// </summary>
		/// <value>
		/// The opt out mode.
		/// </value>
		[JsonProperty("optOut")]
		public TeamCategoryOptOutModes OptOutMode { get; set; }

		/// <summary>
		/// Gets or sets the persistent notification mode.
		/// </summary>
		/// <value>
		/// THe persistent notification mode.
		/// </value>
		[JsonProperty("persNotMode")]
		public PersistentNotificationModes PersistentNotificicationMode { get; set; }

		/// <summary>
		/// Gets or sets the response mode.
		/// </summary>
		/// <value>
		/// The response mode.
		/// </value>
		[JsonProperty("responseMode")]
		public AlertResponseModes ResponseMode { get; set; }

		/// <summary>
		/// Gets or sets the response time.
		/// </summary>
		/// <value>
		/// The response time.
		/// </value>
		[JsonProperty("responseTime")]
		public int ResponseTime { get; set; }

		/// <summary>
		/// Gets or sets the team id.
		/// </summary>
		/// <value>
		/// The team id.
		/// </value>
		[JsonProperty("teamId")]
		public string TeamId { get; set; }
	}

	/// <summary>
	/// Error result that also carries the team whose settings failed, so batch callers can match
	/// errors to teams.
	/// </summary>
	[JsonObject]
	public class AlertSettingsError : ErrorResult
	{
		/// <summary>
		/// Gets or sets the team id.
		/// </summary>
		/// <value>
		/// The team id.
		/// </value>
		[JsonProperty("teamId")]
		public string TeamId { get; set; }

		/// <summary>
		/// The team id is passed through as given; null is accepted.
		/// </summary>
		public AlertSettingsError(int errorCode, string errorDescription, string teamId) : base(errorCode, errorDescription)
		{
			TeamId = teamId;
		}

	}
}
