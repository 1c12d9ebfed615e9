/*
 * Reads an outbound request to create an incident. ParseFromXml keeps the whole message and fills
 * the template id, title and description from named event parameters, and the creator from the
 * header's username attribute.
 */
using Evtaria.Xml;
using System;
using System.Runtime.InteropServices;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012
{
  public class IncidentCreate : IInteropItemFromEA
  {
    /// <summary>
    /// Filled with a parameter name to select that event parameter's value node.
    /// </summary>
    private const string EventParamXPathTemplate = "mm_message/mm_event/param[@name=\"{0}\"]/value";

    CXMLMessage m_XmlMessage;
    public CXMLMessage XmlMessage { get { return m_XmlMessage; } }

    public ConnectorTasks ConnectorTask { get { return ConnectorTasks.IncidentCreate; } }

    public Guid IncidentTemplateId { get; private set; }
    public string CreatedBy { get; private set; }
    public string Title { get; private set; }
    public string Description { get; private set; }

    public void ParseFromXml(CXMLMessage xmlMessage)
    {
      m_XmlMessage = xmlMessage;

      string paramXPath = string.Format(EventParamXPathTemplate, "IncidentTemplateGUID");
      // A missing node makes SelectSingleNode return null and the call fails; text that is not a
      // GUID makes the Guid constructor throw.
      IncidentTemplateId = new Guid(xmlMessage.XmlDocument.SelectSingleNode(paramXPath).InnerText);
      string strUserName = xmlMessage.GetNodeValue("mm_message/mm_header/@username");
      // CreatedBy stays null when the header has no username.
      if (!string.IsNullOrEmpty(strUserName))
        CreatedBy = strUserName;

      paramXPath = string.Format(EventParamXPathTemplate, "Title");
      // Title and Description use the node's full text, and an empty element gives an empty
      // string.
      Title = xmlMessage.XmlDocument.SelectSingleNode(paramXPath).InnerText;
      paramXPath = string.Format(EventParamXPathTemplate, "Description");
      Description = xmlMessage.XmlDocument.SelectSingleNode(paramXPath).InnerText;
    }
  }
}
