/*
 * Parses an analyst-comment event message into the incident ID, comment text, sending username and
 * a private flag, and keeps the message so XmlMessage can return it later; ConnectorTask always
 * reports IncidentAddAnalystComment.
 */
using System;

using Evtaria.Xml;

namespace Evtaria.Modules.SCSMConnector
{
    public class IncidentAnalystComment : IInteropItemFromEA
    {
        private CXMLMessage m_XmlMessage;

        public string Comment { get; private set; }
        public string IncidentId { get; private set; }
        public string Username { get; private set; }
        public bool IsPrivate { get; private set; }
        public ConnectorTasks ConnectorTask { get { return ConnectorTasks.IncidentAddAnalystComment; } }
        public CXMLMessage XmlMessage { get { return m_XmlMessage; } }

        /// <summary>
        /// Username, IncidentId and Comment are assigned only when their node value is non-empty;
        /// otherwise they keep what they held before, which is null on a fresh object.
        /// </summary>
        public void ParseFromXml( CXMLMessage xmlMessage )
        {
            m_XmlMessage = xmlMessage;

            string strSubject = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
            {
                if (!string.IsNullOrEmpty(strSubject))
                {
                    Username = strSubject;
                }
            }

            string strIncidentId = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"IncidentId\"]/value");
            {
                if (!string.IsNullOrEmpty(strIncidentId))
                {
                    IncidentId = strIncidentId;
                }
            }

            string strComment = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"AnalystComment\"]/value");
            {
                if (!string.IsNullOrEmpty(strComment))
                {
                    Comment = strComment;
                }
            }

            string strCommentType = xmlMessage.GetNodeValue("mm_message/mm_event/param[@name=\"CommentType\"]/value");
            // Only the exact, case-sensitive value "private" marks the comment private; "Private"
            // or any other text yields false.
            IsPrivate = strCommentType.Equals("private");
        }
    }
}
