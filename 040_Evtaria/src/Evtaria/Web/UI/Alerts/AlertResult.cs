using System;
using System.Runtime.Serialization;

namespace Evtaria.Web.UI.Alerts
{
	/// <summary>
	/// Result shape returned to callers: per-state counts, the alert rows themselves and an
	/// optional message.
	/// </summary>
	[Serializable]
	[DataContract]

	public class AlertResult
	{
		public AlertCounts Counts { get; set; }

		public AlertInfo[] Alerts { get; set; }

		public string Message { get; set; }
	}
}
