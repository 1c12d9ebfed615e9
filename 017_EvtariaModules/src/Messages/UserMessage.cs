/*
 * Wraps an XML user message and exposes header and body fields as properties that read from and
 * write to the wrapped document on each access. The subtype attribute decides direction:
 * IsOutbound reads it every time, and the user name, id, type and media type properties switch to
 * their _to attributes when it says outbound. Direction should therefore be set before these
 * fields, because changing the subtype afterwards makes the getters read the other set of
 * attributes. Attachments is a plain list kept outside the XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Xml;

namespace Evtaria.Modules.Messages
{
    public class UserMessage : MessageBase
    {
        /// <summary>
        /// Not initialized here and not written into the XML, so it is null until a caller assigns
        /// it.
        /// </summary>
        public List<MessageAttachment> Attachments { get; set; }

        #region --- attributes ---

        public string To
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_header/@to"); }
            set { XmlMessage.PutNode("mm_message/mm_header/@to", value); }
        }

        public string From
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_header/@from"); }
            set { XmlMessage.PutNode("mm_message/mm_header/@from", value); }
        }

        /// <summary>
        /// Outbound messages use username_to and all others use username. Each get or set touches
        /// only the attribute chosen by the current subtype.
        /// </summary>
        public string UserName
        {
            get
            {
                return IsOutbound
                    ? XmlMessage.GetNodeValue("mm_message/mm_header/@username_to")
                    : XmlMessage.GetNodeValue("mm_message/mm_header/@username");
            }
            set
            {
                if (IsOutbound)
                    XmlMessage.PutNode("mm_message/mm_header/@username_to", value);
                else
                    XmlMessage.PutNode("mm_message/mm_header/@username", value);
            }
        }

        public int UserId
        {
            get
            {
                // UserId and UserType follow the same direction switch and are read as integers.
                return IsOutbound
                    ? XmlMessage.GetNodeIntValue("mm_message/mm_header/@userid_to")
                    : XmlMessage.GetNodeIntValue("mm_message/mm_header/@userid");
            }
            set
            {
                if (IsOutbound)
                    XmlMessage.PutNode("mm_message/mm_header/@userid_to", value);
                else
                    XmlMessage.PutNode("mm_message/mm_header/@userid", value);
            }
        }

        public int UserType
        {
            get
            {
                return IsOutbound
                    ? XmlMessage.GetNodeIntValue("mm_message/mm_header/@usertype_to")
                    : XmlMessage.GetNodeIntValue("mm_message/mm_header/@usertype");
            }
            set
            {
                if (IsOutbound)
                    XmlMessage.PutNode("mm_message/mm_header/@usertype_to", value);
                else
                    XmlMessage.PutNode("mm_message/mm_header/@usertype", value);
            }
        }

        public MediaType.MediaTypes MediaType
        {
            get
            {
                // The non-outbound case uses mediatype_from rather than a plain mediatype
                // attribute, unlike the user attributes.
                var path = IsOutbound
                    ? "mm_message/mm_header/@mediatype_to"
                    : "mm_message/mm_header/@mediatype_from";
                var str = XmlMessage.GetNodeValue(path);
                // The full namespace is needed because, inside this class, the simple name
                // MediaType resolves to this property.
                return Evtaria.Common.Definitions.MediaType.MediaTypesFromString(str);
            }
            set
            {
                var path = IsOutbound
                    ? "mm_message/mm_header/@mediatype_to"
                    : "mm_message/mm_header/@mediatype_from";
                XmlMessage.PutNode(path, Evtaria.Common.Definitions.MediaType.MediaTypesToString(value));
            }
        }

        public string ExternalId
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_header/@protocolid"); }
            set { XmlMessage.PutNode("mm_message/mm_header/@protocolid", value); }
        }

        public string Message
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_body"); }
            set { XmlMessage.PutNode("mm_message/mm_body", value); }
        }

        public string Subject
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_header/@subject"); }
            set { XmlMessage.PutNode("mm_message/mm_header/@subject", value); }
        }

        public DateTime? ValidUntil
        {
            get { return XmlMessage.GetNodeDateTimeValue("mm_message/mm_header/@validity"); }
            set
            {
                // A null value is stored as an empty string.
                if (value.HasValue)
                    XmlMessage.PutNode("mm_message/mm_header/@validity", value.Value);
                else
                    XmlMessage.PutNode("mm_message/mm_header/@validity", "");
            }
        }

        public XMLMessageOptions MessageOptions
        {
            get
            {
                // Stored as the integer value of the options and parsed back with NONE as the
                // fallback.
                return EnumHelper.ParseToEnum(XmlMessage.GetNodeIntValue("mm_message/mm_header/@msg_options"),
                    XMLMessageOptions.NONE);
            }
            set { XmlMessage.PutNode("mm_message/mm_header/@msg_options", (int)value); }
        }

        /// <summary>
        /// Only the exact text outbound counts; any other value, inbound included, means not
        /// outbound.
        /// </summary>
        public bool IsOutbound => XmlMessage.GetNodeValue("mm_message/mm_header/@subtype") == "outbound";

        #endregion

        #region --- methods ---

        public XmlEventParameterCollection GetEventParameters()
        {
            return XmlMessage.GetEventParameters2();
        }

        #endregion

        #region --- constructors ---

        /// <summary>
        /// Keeps the passed message's subtype, unlike the other constructor and StatusMessage, so
        /// direction comes from the wrapped XML.
        /// </summary>
        public UserMessage(CXMLMessage xmlMessage) : base(xmlMessage)
        {
        }

        /// <summary>
        /// Creates a new user message and writes inbound by default, or outbound when bInbound is
        /// false.
        /// </summary>
        public UserMessage(bool bInbound = true) : base(CXMLMessage.CreateUserMessage())
        {
            if (bInbound)
                XmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
            else
                XmlMessage.PutNode("mm_message/mm_header/@subtype", "outbound");
        }

        #endregion
    }
}
