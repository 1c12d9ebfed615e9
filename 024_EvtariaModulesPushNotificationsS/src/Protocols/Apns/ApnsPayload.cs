using Newtonsoft.Json;

namespace Evtaria.Modules.PushNotifications.Protocols.Apns
{
	/// <summary>
	/// The "aps" dictionary of an APNs payload, as Apple defines it.
	/// </summary>
	public class ApnsHeaders
	{
		[JsonProperty("alert", NullValueHandling = NullValueHandling.Ignore)]
		public string Alert { get; set; }

		[JsonProperty("badge", NullValueHandling = NullValueHandling.Ignore)]
		public int? Badge { get; set; }

		[JsonProperty("sound", NullValueHandling = NullValueHandling.Ignore)]
		public string Sound { get; set; }

		[JsonProperty("content-available")]
		public int ContentAvailable { get; set; }

		[JsonProperty("category", NullValueHandling = NullValueHandling.Ignore)]
		public string Category { get; set; }
	}

	/// <summary>
	/// An APNs payload: the "aps" dictionary and the app's own keys beside it.
	/// </summary>
	public class ApnsPayload
	{
		[JsonProperty("aps")]
		public ApnsHeaders Headers { get; set; }

		[JsonProperty("type")]
		public int Type { get; set; }
	}

	public class ApnsPayloadAlert : ApnsPayload
	{
		[JsonProperty("svrty")]
		public int Severity { get; set; }

		[JsonProperty("msgid")]
		public int MessageIndex { get; set; }

		[JsonProperty("alrtid")]
		public int AlertId { get; set; }

		[JsonProperty("isAlrt")]
		public bool IsAlert { get; set; }

		[JsonProperty("nxtname", NullValueHandling = NullValueHandling.Ignore)]
		public string NextDestinationName { get; set; }

		[JsonProperty("nxttime", NullValueHandling = NullValueHandling.Ignore)]
		public string NextDestinationTime { get; set; }
	}

	public class ApnsPayloadDutyReminder : ApnsPayload
	{
		[JsonProperty("dtyRmdrTme")]
		public System.DateTime DutyReminderTime { get; set; }

		[JsonProperty("isDtyRmdr")]
		public bool IsDutyReminder { get; set; }
	}
}
