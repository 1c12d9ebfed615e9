/*
 * Builds an event from an EA XML message. ParseFromXml copies the ticket id, status, resolver,
 * resolution text and body from fixed paths and loads each child of mm_event into EventParameters,
 * and the item always reports the lifecycle synchronization task.
 */
using Evtaria.Xml;
using System.Xml;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012SP1
{
    public class EventFromEA : Event, IInteropItemFromEA
    {
        #region internal properties
        CXMLMessage m_XmlMessage;
        public CXMLMessage XmlMessage
        {
            get { return m_XmlMessage; }
        }
        public string EAResolvedBy { get; protected set; }
        public string EAResolutionText { get; protected set; }
        public string CommonEventText { get; protected set; }
        #endregion

        public void ParseFromXml(CXMLMessage xmlMessage)
        {
            m_XmlMessage = xmlMessage;
            ExternalTicketId = xmlMessage.GetNodeValue(@"mm_message/mm_meta/item[@name=""ExternalTicketID""]/value");
            // Clearing first keeps a repeated parse from mixing the parameters of two messages.
            EventParameters.Clear();
            // Every child of mm_event needs a name attribute, or the indexer returns null and the
            // next line throws; a missing mm_event node throws as well. NameValueCollection.Add
            // merges repeated names into one comma-separated value.
            foreach (XmlNode node in xmlMessage.XmlDocument.SelectSingleNode(@"mm_message/mm_event").ChildNodes)
            {
                string key = node.Attributes["name"].InnerText;
                string nodeValue = node.InnerText;
                EventParameters.Add(key, nodeValue);
            }
            CommonEventText = xmlMessage.GetNodeValue(@"mm_message/mm_body");

            EAResolvedBy = xmlMessage.GetNodeValue(@"mm_message/mm_meta/item[@name=""EAResolvedBy""]/value");
            EAResolutionText = xmlMessage.GetNodeValue(@"mm_message/mm_meta/item[@name=""EAResolutionText""]/value");
            EATicketStatus = xmlMessage.GetNodeValue(@"mm_message/mm_meta/item[@name=""EATicketStatus""]/value");
        }

        #region IInteropItemFromEA Members
        public ConnectorTasks ConnectorTask
        {
            get { return ConnectorTasks.SynchronizeLifecycleStatus; }
        }

        #endregion
    }
}
