/*
 * Wraps an XML status message and exposes its header and status fields as properties. Each
 * property reads from or writes to a fixed path in the wrapped document on every access, so
 * nothing is cached. Both constructors mark the message inbound.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Xml;

namespace Evtaria.Modules.Messages
{
    public class StatusMessage : MessageBase
    {
        #region --- attributes ---

        /// <summary>
        /// Stored in the header's protocolid attribute, the same one UserMessage uses for its
        /// ExternalId.
        /// </summary>
        public string ExternalId
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_header/@protocolid"); }
            set { XmlMessage.PutNode("mm_message/mm_header/@protocolid", value); }
        }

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

        public MessageStatuses Status
        {
            // Parsed from the stored text with none as the fallback. The setter stores the enum
            // member name.
            get { return EnumHelper.ParseToEnum(XmlMessage.GetNodeValue("mm_message/mm_status/@status"), MessageStatuses.none); }
            set { XmlMessage.PutNode("mm_message/mm_status/@status", value.ToString()); }
        }

        public string StatusDescription
        {
            get { return XmlMessage.GetNodeValue("mm_message/mm_status/description"); }
            set { XmlMessage.PutNode("mm_message/mm_status/description", value); }
        }

        public int StatusCode
        {
            get { return XmlMessage.GetNodeIntValue("mm_message/mm_status/@resultcode"); }
            set { XmlMessage.PutNode("mm_message/mm_status/@resultcode", value); }
        }
        #endregion

        #region --- constructors ---

        public StatusMessage() : this(CXMLMessage.CreateStatusMessage())
        {
        }

        /// <summary>
        /// The subtype is written even for a passed-in message, replacing whatever subtype it
        /// already had.
        /// </summary>
        public StatusMessage(CXMLMessage xmlMessage) : base(xmlMessage)
        {
            XmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
        }

        #endregion
    }
}
