/*
 * Holds a response to an alert with its type, action, resulting alert and options, and links back
 * to its AlertUserNotification; ResponseXml and ServiceFrom are excluded from data-contract and
 * JavaScriptSerializer output.
 */
using Evtaria.Common.Definitions;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Evtaria.Models.Alerts
{
	[DataContract]
	[Serializable()]
	public class AlertUserResponse
	{
		#region Serialization

		[ScriptIgnore]
		[IgnoreDataMember]
		public CXMLMessage ResponseXml { get; set; }

		[ScriptIgnore]
		[IgnoreDataMember]
		public ModuleServiceAddress ServiceFrom { get; set; }

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public int AlertDestinationId { get; set; }

		[DataMember]
		public bool LegacyResponse { get; set; }

		[DataMember]
		public AlertResponseTypes Type { get; set; }

		[DataMember]
		public Entity Profile { get; set; }

		[DataMember]
		public MediaType.MediaTypes MediaType { get; set; }

		[DataMember]
		public DateTime Timestamp { get; set; }

		[DataMember]
		public AlertActions Action { get; set; }

		[DataMember]
		public AlertActionStatuses ActionStatus { get; set; }

		[DataMember]
		public string ResponseText { get; set; }

		[DataMember]
		public int? ResultingAlertId { get; set; }

		[DataMember]
		public Entity ResultingAlertDestination { get; set; }

		[DataMember]
		public int? ResultingAlertShortId { get; set; }

		[DataMember]
		public AlertResponseOptions Options { get; set; }

		[DataMember]
		public AlertUserNotification ParentUserNotification { get; set; }

		#endregion

		/// <summary>
		/// Channel and Attachments lack DataMember, so data-contract serialization omits them.
		/// </summary>
		public string Channel { get; set; }

		/// <summary>
		/// Get-only, so callers add to the returned list; the field starts as an empty list and the
		/// getter recreates one if it is ever null, so the result is never null.
		/// </summary>
		public List<string> Attachments
		{ 
			get
			{
				return m_listAttachments ?? (m_listAttachments = new List<string>());
			}
		}
		List<string> m_listAttachments = new List<string>();
	}
}
