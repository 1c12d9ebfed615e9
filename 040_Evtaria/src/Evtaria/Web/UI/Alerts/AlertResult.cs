/*
 * Serializable data contract carrying alert counts, an array of alerts and a message text.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Web.UI.Alerts
{
	[Serializable]
	[DataContract]

	public class AlertResult
	{
		[DataMember]
		public AlertCounts Counts { get; set; }

		[DataMember]
		public AlertInfo[] Alerts { get; set; }

		[DataMember]
		public string Message { get; set; }
	}
}
