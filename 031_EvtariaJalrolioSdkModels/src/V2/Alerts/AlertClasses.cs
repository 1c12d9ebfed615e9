using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Annotations;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Attachments;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Status;
using Evtaria.Jalrolio.Sdk.Models.V2.Alerts.Timeline;
using Evtaria.Jalrolio.Sdk.Models.V2.Events;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Alerts
{
	/// <summary>
	/// Full alert as returned in detail, extending the summary fields of AlertInfo with
	/// attachments, parameters and timeline.
	/// </summary>
	[JsonObject]
	public class AlertDetails : AlertInfo
	{
		[JsonProperty("attachments")]
		public List<AlertAttachmentInfo> AttachmentInfos { get; set; }

		[JsonProperty("parameters")]
		public List<EventParameterDetails> Parameters { get; set; }

		/// <summary>
		/// Declared as the base type; without type handling, only the base fields id, timestamp and
		/// entrytype are filled, and subclass fields such as text or userId are dropped.
		/// </summary>
		[JsonProperty("timelineEntries")]
		public List<TimelineEntryBase> TimelineEntries { get; set; }
	}

	/// <summary>
	/// Timestamps of the alert lifecycle; acknowledgedAt and closedAt are null until that step
	/// happens.
	/// </summary>
	[JsonObject]
	public class AlertHistoryInfo
	{
		/// <summary>
		/// Gets or sets the AcknowledgedAt.
		/// </summary>
		/// <value>
		/// The AcknowledgedAt.
		/// </value>
		[JsonProperty("acknowledgedAt")]
		public DateTime? AcknowledgedAt { get; set; }

		/// <summary>
		/// Kept apart from acknowledgedAt because an alert may need several acknowledgements;
		/// compare its count with AlertInfo.RequiredAcknowledgements.
		/// </summary>
		[JsonProperty("acknowledgements")]
		public List<string> Acknowledgements { get; set; }

		/// <summary>
		/// Gets or sets the ClosedAt.
		/// </summary>
		/// <value>
		/// The ClosedAt.
		/// </value>
		[JsonProperty("closedAt")]
		public DateTime? ClosedAt { get; set; }

		/// <summary>
		/// Gets or sets the ClosedBy.
		/// </summary>
		/// <value>
		/// The ClosedBy.
		/// </value>
		[JsonProperty("closedBy")]
		public string ClosedBy { get; set; }

		/// <summary>
		/// Gets or sets the alert creation date.
		/// </summary>
		/// <value>
		/// The Created.
		/// </value>
		[JsonProperty("created")]
		public DateTime Created { get; set; }
	}

	/// <summary>
	/// Summary view of an alert, shared as the base of AlertDetails.
	/// </summary>
	[JsonObject]
	public class AlertInfo
	{
		/// <summary>
		/// Gets or sets the Alert Category Id.
		/// </summary>
		/// <value>
		/// The user category Id.
		/// </value>
		[JsonProperty("categoryId")]
		public string CategoryId { get; set; }

		/// <summary>
		/// Gets or sets the event id.
		/// </summary>
		/// <value>
		/// The event id.
		/// </value>
		[JsonProperty("eventId")]
		public string EventId { get; set; }

		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		/// <value>
		/// The flags.
		/// </value>
		[JsonProperty("flags")]
		public AlertFlags Flags { get; set; }

		/// <summary>
		/// Gets or sets the history.
		/// </summary>
		/// <value>
		/// The history.
		/// </value>
		[JsonProperty("history")]
		public AlertHistoryInfo History { get; set; }

		/// <summary>
		/// Gets or sets the ID.
		/// </summary>
		/// <value>
		/// The ID.
		/// </value>
		[JsonProperty("id")]
		public string Id { get; set; }

		///<summary>
		///Gets or sets the last modified date in UTC
		///</summary>
		///<value>
		///The last modified date in UTC.
		///</value>
		[JsonProperty("lastModified")]
		public DateTime LastModified { get; set; }

		/// <summary>
		/// Gets or sets the RequiredAcknowledgements.
		/// </summary>
		/// <value>
		/// The RequiredAcknowledgements.
		/// </value>
		[JsonProperty("requiredAcknowledgements")]
		public int RequiredAcknowledgements { get; set; }

		/// <summary>
		/// Gets or sets the alert severity.
		/// </summary>
		/// <value>
		/// The alert severity.
		/// </value>
		[JsonProperty("severity")]
		public AlertSeverities Severity { get; set; }

		/// <summary>
		/// Gets or sets the SubscriptionId.
		/// </summary>
		/// <value>
		/// The SubscriptionId.
		/// </value>
		[JsonProperty("subscriptionId")]
		public string SubscriptionId { get; set; }

		/// <summary>
		/// Gets or sets the Team Id.
		/// </summary>
		/// <value>
		/// The Team Id.
		/// </value>
		[JsonProperty("teamId")]
		public string TeamId { get; set; }

		/// <summary>
		/// Gets or sets the alert text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		[JsonProperty("text")]
		public string Text { get; set; }

		/// <summary>
		/// Gets or sets the alert title.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		[JsonProperty("title")]
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>
		/// The status.
		/// </value>
		[JsonProperty("status")]
		public AlertStatusDetails Status { get; set; }

		/// <summary>
		/// Gets or sets the alert workflow type.
		/// </summary>
		/// <value>
		/// The alert workflow type.
		/// </value>
		[JsonProperty("workflowType")]
		public AlertWorkflowTypes WorkflowType { get; set; }
	}
}
