/*
 * Wraps a CXMLMessage and maps the mm_header attributes to typed properties. The meta items are
 * read once in the constructor into MetaItems, which SetMetaItem keeps in step with the XML.
 * Create reads the header type and picks the matching subclass. CreateStatus builds a reply status
 * message from this message's header.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Xml;
using System;

namespace Evtaria.Modules.Messages
{
	public class MessageBase
	{
		public CXMLMessage XmlMessage { get; set; }
		/// <summary>
		/// Snapshot taken in the constructor; GetMetaItems re-reads the XML instead of using it.
		/// </summary>
		protected XmlEventParameterCollection MetaItems { get; set; }

		public MessageTypes Type
		{
			get
			{
				// The type is matched ignoring case; a missing or unknown value gives
				// MessageTypes.User.
				return EnumHelper.ParseToEnum<MessageTypes>(XmlMessage.GetNodeValue("mm_message/mm_header/@type"), true, MessageTypes.User);
			}
			set
			{
				// Lower-cases the name, e.g. MessageTypes.Event is written as "event", which is
				// the form Create matches.
				XmlMessage.PutNode("mm_message/mm_header/@type", value.ToString().ToLower());
			}
		}

		public int Index
		{
			get
			{
				return XmlMessage.GetNodeIntValue("mm_message/mm_header/@index");
			}
			set
			{
				XmlMessage.PutNode("mm_message/mm_header/@index", value);
			}
		}

		public String ServiceTo
		{
			get
			{
				return XmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
			}
			set
			{
				XmlMessage.PutNode("mm_message/mm_header/@service_to", value);
			}
		}

		public String ServiceFrom
		{
			get
			{
				return XmlMessage.GetNodeValue("mm_message/mm_header/@service_from");
			}
			set
			{
				XmlMessage.PutNode("mm_message/mm_header/@service_from", value);
			}
		}

		public DateTime Timestamp
		{
			get
			{
				var val = XmlMessage.GetTimestamp();
				// A message with no timestamp reports the current UTC time, so two reads can
				// differ.
				return val == null ? DateTime.UtcNow : val.Value;
			}
			set
			{
				XmlMessage.SetTimestamp(value);
			}
		}

		public String StringReference
		{
			get
			{
				return XmlMessage.GetNodeValue("mm_message/mm_header/@strref");
			}

			set
			{
				XmlMessage.PutNode("mm_message/mm_header/@strref", value);
			}
		}

		public Int32 SessionID
		{
			get
			{
				return XmlMessage.GetNodeIntValue("mm_message/mm_header/@sessionid");
			}

			set
			{
				XmlMessage.PutNode("mm_message/mm_header/@sessionid", value);
			}
		}

		public MessageBase(CXMLMessage xmlMessage)
		{
			XmlMessage = xmlMessage;
			MetaItems = xmlMessage.GetMetaItems2();
		}

		public static MessageBase Create(CXMLMessage xmlMessage)
		{
			// The match is exact and case-sensitive, unlike the Type getter, so a header type
			// "Event" falls to the default and gives a plain MessageBase.
			switch (xmlMessage.GetNodeValue("mm_message/mm_header/@type"))
			{
				case "user":
					return new UserMessage(xmlMessage);
				case "status":
					return new StatusMessage(xmlMessage);
				case "event":
					return new EventMessage(xmlMessage);
				default:
					return new MessageBase(xmlMessage);
			}
		}

		public StatusMessage CreateStatus(MessageStatuses status, int nStatusCode, string strDescription)
		{
			// From and To are swapped so the reply is addressed to the sender; index, session id
			// and string reference are copied so the reply can be paired with this message.
			StatusMessage statusMessage = new StatusMessage()
			{
				Index = Index,
				ServiceFrom = ServiceTo,
				ServiceTo = ServiceFrom,
				SessionID = SessionID,
				StringReference = StringReference,
				Status = status,
				StatusCode = nStatusCode,
				StatusDescription = strDescription
			};

			// Records the header type of the message being answered.
			statusMessage.XmlMessage.PutNode("mm_message/mm_status/@reftype", XmlMessage.GetNodeValue("mm_message/mm_header/@type"));

			int nMsgResponsePriority;
			// The reply gets a priority only when response_priority parses as an integer;
			// otherwise no priority is written.
			if (Int32.TryParse(XmlMessage.GetNodeValue("mm_message/mm_header/@response_priority"), out nMsgResponsePriority))
				statusMessage.XmlMessage.PutNode("mm_message/mm_header/@priority", nMsgResponsePriority);

			return statusMessage;
		}

		public XmlEventParameterCollection GetMetaItems()
		{
			return XmlMessage.GetMetaItems2();
		}

		public void SetMetaItem(String name, String value)
		{
			// The cache is updated only when the XML write reports success, so MetaItems never
			// holds a value the XML lacks.
			if (XmlMessage.PutMetaItem(name, value))
				MetaItems.SetParam(name, value);
		}
	}
}
