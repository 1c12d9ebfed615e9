using System.Xml;

namespace Evtaria.Modules.PushNotifications
{
	/// <summary>
	/// Builds and reads the XML that the BlackBerry push servers take and answer.
	/// </summary>
	public static class XmlHelper
	{
		/// <summary>
		/// Appends an element holding strValue to parentNode; bPlainText false writes the value as
		/// CDATA, so free text needs no escaping.
		/// </summary>
		public static XmlNode AppendNode(XmlDocument xmlDocument, XmlNode parentNode, string strName, string strValue, bool bPlainText)
		{
			XmlNode node = xmlDocument.CreateElement(strName);
			if (bPlainText)
				node.InnerText = strValue ?? string.Empty;
			else
				node.AppendChild(xmlDocument.CreateCDataSection(strValue ?? string.Empty));

			parentNode.AppendChild(node);
			return node;
		}

		/// <summary>
		/// The attribute's value on the first node that strXPath selects, or null.
		/// </summary>
		public static string GetAttributeValue(XmlDocument xmlDocument, string strXPath, string strAttributeName)
		{
			XmlNode node = xmlDocument.SelectSingleNode(strXPath);
			if (node == null || node.Attributes == null)
				return null;

			XmlAttribute attribute = node.Attributes[strAttributeName];
			return attribute == null ? null : attribute.Value;
		}
	}
}
