/*
 * Static XML helpers: one collects all descendant elements depth-first, one registers every
 * prefixed namespace declaration found in a document, and one trims element text by removing
 * escaped tabs and line breaks written as backslash sequences.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Evtaria.Xml
{
    public class XmlHelper
    {
        public static List<XmlElement> GetChildElements(XmlNode node)
        {
            return GetChildElements(node, null);
        }

        /// <summary>
        /// Pre-order walk: each element is added before its own descendants, and the starting node
        /// itself is never added. Passing an existing list appends to it, and the same list is
        /// threaded through the recursion and returned.
        /// </summary>
        public static List<XmlElement> GetChildElements(XmlNode node, List<XmlElement> elements)
        {
            if (elements == null)
                elements = new List<XmlElement>();

            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                    elements.Add(childNode as XmlElement);

                elements = GetChildElements(childNode, elements);
            }

            return elements;
        }

        /// <summary>
        /// Add all namespaces of the xml document to the XmlNamespaceManger
        /// </summary>
        /// <param name="xmlDocument">The xml document for namespace extraction.</param>
        /// <param name="xmlNamespaceManager">The Xml namespace manager.</param>
        public static void AddAllNamespacesToManager(XmlDocument xmlDocument, XmlNamespaceManager xmlNamespaceManager)
        {
            foreach (XmlElement element in xmlDocument.GetElementsByTagName("*"))
            {
                foreach (XmlNode node in element.Attributes)
                {
                    // Only prefixed declarations of the form xmlns:p="uri" match; a default
                    // xmlns="uri" has an empty prefix and is skipped.
                    if (node.Prefix == "xmlns")
                    {
                        string uri = node.Value;
                        string prefix = node.LocalName;

                        xmlNamespaceManager.AddNamespace(prefix, uri);
                    }
                }
            }
        }


        public static string TrimXmlElementValue(string strValue)
        {
            if (strValue == null)
                return null;

            // remove escaped tabs and line breaks
            string pattern = "(\\s*\\\\t\\s*)?(\\s*\\\\r\\\\n\\s*)?";
            if (Regex.IsMatch(strValue, pattern))
                strValue = Regex.Replace(strValue, pattern, "");

            // Then strips real spaces, tabs and line breaks from both ends, so the example above
            // ends as "ab".
            return strValue.Trim(new char[] {' ', '\t', '\n', '\r'});
        }
    }
}
