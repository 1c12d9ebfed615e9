/*
 * Builds the two payload formats sent to BlackBerry devices: a JSON string from GCM payload data
 * for BB10 devices, and an XML document otherwise. The BES and BIS services each call whichever
 * matches the device token. In the XML, both the command value and the child element follow
 * whether the push is a ticket or a plain notification.
 */
using System;
using System.Xml;
using Evtaria.Modules.PushNotifications.Json;
using Evtaria.Modules.PushNotifications.Protocols.GCM;

namespace Evtaria.Modules.PushNotifications.Services.BlackBerry
{
    public static class MessageContentHelper
    {
        #region Fields
        private const string COMMAND_NOTIFICATION = "notification";
        private const string COMMAND_TICKET = "ticket";
        #endregion

        /// <summary>
        /// The length limits are passed to GCMPayloadData.FromPushData, which produces the object
        /// that is serialized. Null properties are left out of the JSON rather than written as
        /// null.
        /// </summary>
        public static string CreateGcmContent(PushData pushData, int maxSubjectLength, int maxTextLength)
        {
            GCMPayloadData data = GCMPayloadData.FromPushData(pushData, maxSubjectLength, maxTextLength);
            var parameters = new JSONParamters()
            {
                EnableAnonymousTypes = true,
                SerializeNullValues = false
            };
            return JSON.Instance.ToJSON(data, parameters);
        }

        /// <summary>
        /// Returns null for null input. Otherwise the result is the full XML text, including a
        /// declaration whose encoding is "utf-8".
        /// </summary>
        public static string CreateXmlContent(PushData pushData)
        {
            if (pushData == null)
            {
                return null;
            }

            XmlDocument xml = new XmlDocument();
            XmlNode xmlDeclaration = xml.CreateXmlDeclaration("1.0", System.Text.Encoding.UTF8.WebName, string.Empty);

            xml.AppendChild(xmlDeclaration);

            XmlNode pushNode = xml.CreateElement("push");
            xml.AppendChild(pushNode);

            // The command value and the name of the child element created below are the same
            // string, so a reader can use either to tell tickets from notifications.
            XmlHelper.AppendNode(xml, pushNode, "command", pushData.IsTicket ? COMMAND_TICKET : COMMAND_NOTIFICATION, true);
            // The timestamp is the current UTC time in the RFC 1123 "R" pattern, independent of
            // the server's culture.
            XmlHelper.AppendNode(xml, pushNode, "timestamp", DateTime.UtcNow.ToString("R"), true);
            XmlHelper.AppendNode(xml, pushNode, "unreadPushCount", pushData.UnreadTicketCount.ToString(), true);

            if (pushData.IsTicket)
            {
                XmlNode ticketNode = xml.CreateElement(COMMAND_TICKET);
                pushNode.AppendChild(ticketNode);

                // Ticket entries carry id and responseDelay in addition to the three fields a
                // plain notification has.
                XmlHelper.AppendNode(xml, ticketNode, "id", pushData.TicketId.ToString(), true);
                XmlHelper.AppendNode(xml, ticketNode, "messageIndex", pushData.MessageIndex.ToString(), false);
                XmlHelper.AppendNode(xml, ticketNode, "subject", pushData.MessageSubject, false);
                XmlHelper.AppendNode(xml, ticketNode, "text", pushData.MessageText, false);
                XmlHelper.AppendNode(xml, ticketNode, "responseDelay", pushData.ResponseDelay.ToString(), true);
            }
            else
            {
                XmlNode noteNode = xml.CreateElement(COMMAND_NOTIFICATION);
                pushNode.AppendChild(noteNode);

                XmlHelper.AppendNode(xml, noteNode, "messageIndex", pushData.MessageIndex.ToString(), false);
                XmlHelper.AppendNode(xml, noteNode, "subject", pushData.MessageSubject, false);
                XmlHelper.AppendNode(xml, noteNode, "text", pushData.MessageText, false);
            }

            return xml.OuterXml;
        }
    }
}
