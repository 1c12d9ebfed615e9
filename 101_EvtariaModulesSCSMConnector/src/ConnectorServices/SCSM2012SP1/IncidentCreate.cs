/*
 * Reads an incident-creation request out of an XML event message and keeps the message, the
 * incident template GUID, the requesting username, the title and the description. ParseFromXml
 * must run before the properties are read; ConnectorTask always reports IncidentCreate.
 */
using Evtaria.Xml;
using System;


namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012SP1
{
	public class IncidentCreate : IInteropItemFromEA
	{
		private CXMLMessage m_XmlMessage;
		public CXMLMessage XmlMessage { get { return m_XmlMessage; } }

		public ConnectorTasks ConnectorTask { get { return ConnectorTasks.IncidentCreate; } }

		public Guid IncidentTemplateId { get; private set; }
		public string CreatedBy { get; private set; }
		public string Title { get; private set; }
		public string Description { get; private set; }

		public void ParseFromXml(CXMLMessage xmlMessage)
		{
			m_XmlMessage = xmlMessage;

			string xpath = string.Format(@"mm_message/mm_event/param[@name=""{0}""]/value", "IncidentTemplateGUID");
			// The IncidentTemplateGUID param must be present and hold GUID text, or this line
			// throws.
			IncidentTemplateId = new Guid(xmlMessage.XmlDocument.SelectSingleNode(xpath).InnerText);

			string strUserName = xmlMessage.GetNodeValue(@"mm_message/mm_header/@username");
			// CreatedBy keeps its previous value when the header username is missing or empty.
			if (!string.IsNullOrEmpty(strUserName))
				this.CreatedBy = strUserName;

			xpath = string.Format(@"mm_message/mm_event/param[@name=""{0}""]/value", "Title");
			// Title and Description must also be present as params, or SelectSingleNode returns
			// null and these lines throw.
			Title = xmlMessage.XmlDocument.SelectSingleNode(xpath).InnerText;
			xpath = string.Format(@"mm_message/mm_event/param[@name=""{0}""]/value", "Description");
			Description = xmlMessage.XmlDocument.SelectSingleNode(xpath).InnerText;
		}
	}
}
