/*
 * Exposes an event message as typed properties over its XML. Event type and name are read and
 * written directly in the mm_event node. Notification type, alert id and external id come from the
 * meta items that MessageBase caches when the message is built. Event parameters are read from and
 * written to the XML through the CXMLMessage helpers.
 */
using Newtonsoft.Json;
using System;
using Evtaria.Common.Definitions;
using Evtaria.Xml;

namespace Evtaria.Modules.Messages
{
	public class EventMessage : MessageBase
	{
		/// <summary>
		/// Held only on this object and never written to the XML.
		/// </summary>
		public EventMessageFlags Flags { get; set; }

		public String EventType
		{
			get
			{
				return XmlMessage.GetNodeValue("mm_message/mm_event/@type");
			}
			set
			{
				XmlMessage.PutNode("mm_message/mm_event/@type", value);
			}
		}

		public String EventName
		{
			get
			{
				return XmlMessage.GetNodeValue("mm_message/mm_event/@name");
			}
			set
			{
				XmlMessage.PutNode("mm_message/mm_event/@name", value);
			}
		}

		public String NotificationType
		{
			get
			{
				return MetaItems.GetParamValue("EANotificationType");
			}
		}

		/// <summary>
		/// Null when the meta item is missing or not an integer, so callers must check HasValue.
		/// </summary>
		public Int32? AlertId
		{
			get
			{
				return MetaItems.GetParamIntValue("EAUniqueTicketID");
			}
		}

		public String ExternalId
		{
			get
			{
				return MetaItems.GetParamValue("ExternalTicketID");
			}
			// Writes both the cached meta items and the XML, so a later ExternalId read agrees
			// with what is sent.
			set
			{
				MetaItems.SetParam("ExternalTicketID", value);
				XmlMessage.PutMetaItem("ExternalTicketID", value);
			}
		}

		public EventMessage(CXMLMessage xmlMessage) : base(xmlMessage)
		{ }

		/// <summary>
		/// Builds a new event message; the default marks its header subtype "inbound", and passing
		/// false marks it "outbound".
		/// </summary>
		public EventMessage(Boolean bInbound = true) : base(CXMLMessage.CreateEventMessage())
		{
			if (bInbound)
				XmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
			else
				XmlMessage.PutNode("mm_message/mm_header/@subtype", "outbound");
		}
		
		public XmlEventParameterCollection GetParameters()
		{
			return XmlMessage.GetEventParameters2();
		}

		public void SetParameters(XmlEventParameterCollection parameters)
		{
			XmlMessage.PutEventParameters(parameters, true);
		}

		/// <summary>
		/// This overload sets an explicit type and passes true to PutEventParameter; the
		/// two-argument overload leaves that argument to the helper's default.
		/// </summary>
		public void SetParameter(String name, String type, String value)
		{
			XmlMessage.PutEventParameter(name, type, value, true);
		}

		public void SetParameter(String name, String value)
		{
			XmlMessage.PutEventParameter(name, value);
		}
	}
}
