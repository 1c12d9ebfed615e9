using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Xml
{
    [Serializable()]
    public class CXMLMessage : ISerializable
    {
        public const string MM_DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        #region Templates

        const string MM_CONFIG_PARAM               = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]";
        const string MM_CONFIG_PARAM_ATTRIBUTE     = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/@{2}";

        const string MM_CONFIG_PARAM_GROUP_VALUE   = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value";
        const string MM_CONFIG_PARAM_VALUE         = "mm_message/mm_config/param[@name='{0}']/value";
        const string MM_CONFIG_PARAM_TYPE          = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/@type";
        const string MM_CONFIG_PARAM_VALUES        = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/@values";
        const string MM_CONFIG_PARAM_DEFAULT       = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/@default";

        const string MM_CONFIG_LIST_PARAM          = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param";
        const string MM_CONFIG_LIST_PARAM_BY_NAME  = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param[@name=\"{2}\"]";
        const string MM_CONFIG_LIST_PARAM_ATTRIBUTE= "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param[@name=\"{2}\"]/@{3}";
        const string MM_CONFIG_LIST_PARAM_TYPE     = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param[@name=\"{2}\"]/@type";
        const string MM_CONFIG_LIST_PARAM_VALUES   = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param[@name=\"{2}\"]/@values";
        const string MM_CONFIG_LIST_PARAM_DEFAULT  = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param[@name=\"{2}\"]/@default";

        const string MM_CONFIG_SUBLIST_PARAM_ATTRIBUTE = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor/param[@name=\"{2}\"]/value/list_descriptor/param[@name=\"{3}\"]/@{4}";
        
        public const string MM_CONFIG_LIST_MEMBER_BY_ID               = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[@id=\"{2}\"]";
        public const string MM_CONFIG_LIST_MEMBER_BY_POS              = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[{2}]";
        public const string MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[param[@name=\"{2}\"]/value=\"{3}\"]/param[@name=\"{4}\"]/value";
        public const string MM_CONFIG_LIST_MEMBER_BY_POS_PARAM_VALUE  = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[{2}]/param[@name=\"{3}\"]/value";
        public const string MM_CONFIG_LIST_MEMBER_BY_ID_PARAM_VALUE   = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[@id=\"{2}\"]/param[@name=\"{3}\"]/value";

        public const string MM_CONFIG_LIST_MEMBER_BY_POS_MEMBER_ID    = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[{2}]/@id";
        public const string MM_CONFIG_LIST_MEMBER_BY_POS_MEMBER_GUID  = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[{2}]/@guid";

        const string MM_CONFIG_GROUP               = "mm_message/mm_config[@group=\"{0}\"]";
        const string MM_CONFIG_LIST_DESCRIPTOR     = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_descriptor";

        internal class Templates
        {
            public const String MM_USER_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"user\" subtype=\"outbound\" /><mm_body/></mm_message>";
            public const String MM_USER_MESSAGE_MMS = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"user\" subtype=\"outbound\" /><mm_body/><mm_attachments><item name=\"attachments\" type=\"\"><value/></item></mm_attachments></mm_message>";
            public const String MM_COMMAND_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"command\" subtype=\"inbound\"/><mm_command/></mm_message>";
            public const String MM_STATUS_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"status\" subtype=\"inbound\" /><mm_status><description/></mm_status></mm_message>";
            public const String MM_INFO_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"info\" subtype=\"inbound\" /><mm_info><description/><service_status/></mm_info></mm_message>";
            public const String MM_CONFIG_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"config\"/><mm_config><description/></mm_config></mm_message>";
            public const String MM_EVENT_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header type=\"event\" subtype=\"inbound\" /><mm_event type=\"\" name=\"\"></mm_event></mm_message>";
            public const String MM_MIN_MESSAGE = "<?xml version=\"1.0\"?><mm_message><mm_header/></mm_message>";
        }

        /// <summary>
        /// This is evaluated on each access, so every default timestamp is the current UTC time
        /// when read. It is not a fixed value.
        /// </summary>
        public static DateTime XmlMessageTimeDefault => DateTime.UtcNow;

        #endregion
        #region Methods

        private XmlDocument m_xmlDocument;
        private XmlNamespaceManager m_xmlNamespaceManager;
        private bool m_bFormatXml = true;

        /// <summary>
        /// Determines if the XML message should be formatted when serialized
        /// Default is true. Set it to false to reduce CPU usage
        /// </summary>
        public bool FormatXml
        {
            get { return m_bFormatXml; }
            set { m_bFormatXml = value; }
        }
        /// <summary>
        /// Gets or sets the xml document.
        /// </summary>
        /// <value>The xml document.</value>
        public XmlDocument XmlDocument
        {
            get { return m_xmlDocument; }
            set
            {
                m_xmlDocument = value;
                // A new manager drops every prefix registered for the previous document.
                m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
            }
        }
        /// <summary>
        /// Gets or sets the XML namespace manager, which is used by this class
        /// </summary>
        /// <value>Xml namespace manager</value>
        [XmlIgnore]
        public XmlNamespaceManager XmlNamespaceManager
        {
            get { return m_xmlNamespaceManager; }
            set { m_xmlNamespaceManager = value; }
        }

        private Dictionary<string, object> m_dictAppSpecific = new Dictionary<string, object>();

        [XmlIgnore]
        public Dictionary<string, object> AppSpecific => m_dictAppSpecific;

        /// <summary>
        /// Creates a new instance of the <see cref="CXMLMessage"/> class.
        /// </summary>
        public CXMLMessage()
        {
            m_xmlDocument = new XmlDocument();
            m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
        }
        /// <summary>
        /// Creates a new instance of the <see cref="CXMLMessage"/> class.
        /// </summary>
        /// <param name="strXml">A string containing xml.</param>
        public CXMLMessage(string strXml)
        {
            m_xmlDocument = new XmlDocument();
            m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
            if (!string.IsNullOrEmpty(strXml))
            {
                LoadFromString(strXml);
            }
        }
        /// <summary>
        /// Creates a new instance of the <see cref="CXMLMessage"/> class.
        /// </summary>
        /// <param name="xmlMessage">Xml message.</param>
        public CXMLMessage(CXMLMessage xmlMessage)
        {
            m_xmlDocument = new XmlDocument();
            m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
            SetXml(xmlMessage.GetXml());
            // The dictionary is shared, not copied, so changes made through either message show up
            // in both.
            m_dictAppSpecific = xmlMessage.AppSpecific;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="CXMLMessage"/> class.
        /// </summary>
        /// <param name="xmlDocument">Xml document.</param>
        public CXMLMessage(XmlDocument xmlDocument)
        {
            m_xmlDocument = xmlDocument;
            m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
        }

        /// <summary>
        /// Puts the raw XML.
        /// </summary>
        /// <param name="strXPath">The XPath where the fragment should be added.</param>
        /// <param name="strRawXml">An XML fragment.</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutRawXml(string strXPath, string strRawXml)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return false;
            }
            xmlNode.InnerXml = strRawXml;
            return true;
        }
        /// <summary>
        /// Adds the raw XML to the InnerXML-Property
        /// </summary>
        /// <param name="strXPath">The XPath where the fragment should be added.</param>
        /// <param name="strRawXml">An XML fragment.</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddRawXml(string strXPath, string strRawXml)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return false;
            }
            xmlNode.InnerXml += strRawXml;
            return true;
        }
        /// <summary>
        /// Add node to message
        /// </summary>
        /// <param name="strXPathWithNode">The XPath where the node should be added</param>
        /// <param name="strValue">The node's value</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddNode(string strXPathWithNode, string strValue)
        {
            // Splits the path at the last '/' into a parent path and a final step. For
            // "mm_message/mm_header/@type" the parent is "mm_message/mm_header" and the step is
            // "@type". A path with no '/' is rejected, because it has no parent to add to.
            int pos = strXPathWithNode.LastIndexOf("/");
            if (pos < 0)
            {
                return false;
            }
            string strNodeXPath = strXPathWithNode.Substring(0, pos);
            string strNode = strXPathWithNode.Substring(pos + 1);
            // This throws if the path ends in '/', because the final step is then empty.
            if (strNode.Substring(0, 1) == @"@")
            {
                strNode = strNode.Remove(0, 1);
                return AddAttribute(strNodeXPath, strNode, strValue);
            }
            return AddElement(strNodeXPath, strNode, strValue);
        }
        /// <summary>
        /// Add node to message
        /// </summary>
        /// <param name="strXPathWithNode">The XPath where the node should be added recursively</param>
        /// <param name="strValue">The node's value</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddNodeRecursive(string strXPathWithNode, string strValue)
        {
            int pos = strXPathWithNode.LastIndexOf("/");
            if (pos < 0)
            {
                return false;
            }
            string strNodeXPath = strXPathWithNode.Substring(0, pos);
            string strNode = strXPathWithNode.Substring(pos + 1);
            // Handles a final step that carries a predicate, such as "item[@name=\"x\"]". First an
            // element with that attribute is created under the parent, then the full path is
            // selected again to set the value. Only the first '=' and the outermost double quotes
            // are used, so the predicate must be a single double-quoted attribute test.
            int pos2 = strNode.IndexOf("[@");
            if (pos2 != -1)
            {
                string strBaseXPath = "";
                string strVarName = "";
                string strVarValue = "";
                int posEqual = 0;

                strBaseXPath = strNodeXPath + "/" + strNode.Substring(0, pos2); ;
                if ((posEqual = strNode.IndexOf("=")) == -1)
                {
                    return false;
                }
                // For the step "item[@name=\"x\"]", pos2 is 4 and posEqual is 11. The name is
                // Substring(6, 5), which gives "name".
                strVarName = strNode.Substring(pos2 + 2, posEqual - pos2 - 2);
                int posQuote = strNode.IndexOf(@"""") + 1;
                // The value runs from after the first double quote to before the last one. For the
                // step above that gives "x".
                strVarValue = strNode.Substring(posQuote,  strNode.LastIndexOf(@"""") - posQuote);
                if (!AddAttributeRecursive(strBaseXPath, strVarName, strVarValue))
                {
                    return false;
                }
                // SetNodeValue selects the first node that matches the full path, which is the
                // element just created or an earlier one with the same attribute value.
                return SetNodeValue(strXPathWithNode, strValue);
            }
            if (strNode.Substring(0, 1) == @"@")
            {
                strNode = strNode.Remove(0, 1);
                return AddAttributeRecursive(strNodeXPath, strNode, strValue);
            }
            return AddElementRecursive(strNodeXPath, strNode, strValue);
        }
        /// <summary>
        /// Add node to message
        /// </summary>
        /// <param name="strXPathWithNode">The XPath where the node should be added</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddNode(string strXPathWithNode)
        {
            return AddNode(strXPathWithNode, "");
        }
        /// <summary>
        /// Add node to message
        /// </summary>
        /// <param name="strXPathWithNode">The XPath where the node should be added recursively</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddNodeRecursive(string strXPathWithNode)
        {
            return AddNodeRecursive(strXPathWithNode, "");
        }
        /// <summary>
        /// Add or replace a node to message
        /// </summary>
        /// <param name="strXPathWithNode">The XPath where the node should be added or replaced</param>
        /// <param name="strValue">The node's value</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutNode(string strXPathWithNode, string strValue)
        {
            int pos = strXPathWithNode.LastIndexOf("/");
            if (pos < 0)
            {
                return false;
            }
            string strNodeXPath = strXPathWithNode.Substring(0, pos);
            string strNode = strXPathWithNode.Substring(pos + 1);
            if (strNode.Substring(0, 1) == @"@")
            {
                strNode = strNode.Remove(0, 1);
                return PutAttribute(strNodeXPath, strNode, strValue);
            }
            return PutElement(strNodeXPath, strNode, strValue);
        }
        /// <summary>
        /// Add or replace a node to message
        /// </summary>
        /// <param name="strXPathWithNode">The XPath where the node should be added or replaced</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutNode(string strXPathWithNode)
        {
            return PutNode(strXPathWithNode, "");
        }
        /// <summary>
        /// Add or replace a node to message
        /// </summary>
        /// <param name="strXPath">The XPath where the node should be added or replaced</param>
        /// <param name="nValue">The node's integer value</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutNode(string strXPath, int nValue)
        {
            return PutNode(strXPath, nValue.ToString());
        }
        /// <summary>
        /// Add or replace a node to message
        /// </summary>
        /// <param name="strXPath">The XPath where the node should be added or replaced</param>
        /// <param name="dtValue">The node's DateTime value</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutNode(string strXPath, DateTime dtValue)
        {
            return PutNode(strXPath, dtValue, MM_DATE_TIME_FORMAT);
        }
        /// <summary>
        /// Add or replace a node to message
        /// </summary>
        /// <param name="strXPath">The XPath where the node should be added or replaced</param>
        /// <param name="dtValue">The node's DateTime value</param>
        /// <param name="strFormat">Format string for DateTime value</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutNode(string strXPath, DateTime dtValue, string strFormat)
        {
            return PutNode(strXPath, dtValue.ToString(strFormat));
        }
        /// <summary>
        /// Retruns the value of a node
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <returns>Node value or null if node doesn't exist</returns>
        public string GetNodeValue(string strXPath)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);

            if (xmlNode == null)
            {
                return null;
            }

            string strValue = null;
            // A matched attribute always yields a non-null string, so a null return means only
            // that the node was not found.
            if (xmlNode is XmlAttribute)
            {
                strValue = (xmlNode as XmlAttribute).Value;
                if (strValue == null)
                    strValue = "";
            }
            else
            {
                if (xmlNode is XmlElement)
                {
                    // An element with no children has the value "". An element whose first child
                    // is not text, such as a nested element, also yields "" rather than its
                    // markup. Use GetInnerXml to read markup.
                    if ((xmlNode as XmlElement).FirstChild == null)
                    {
                        strValue = "";
                    }
                    else
                    {
                        if ((xmlNode as XmlElement).FirstChild is XmlText)
                        {
                            strValue = (xmlNode as XmlElement).FirstChild.Value;
                        }
                    }
                    if (strValue == null)
                        strValue = "";
                }
            }
            return strValue;
        }
        /// <summary>
        /// Retruns the value of a node as integer
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <returns>Node value as integer or -1 if node doesn't exist</returns>
        public int GetNodeIntValue(string strXPath)
        {
            // Returns -1 both when the node is missing and when its text does not parse. A stored
            // value of -1 cannot be told apart from those cases.
            string strValue = GetNodeValue(strXPath);
            if(strValue == null)
                return -1;
            if(strValue == "")
                return -1;
            try
            {
                return int.Parse(strValue);
            }
            catch (Exception)
            {
                return -1;
            }
        }
        /// <summary>
        /// Retruns the value of a node as DateTime
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <returns>Node value as Datetime (is null if the node doesn't exist or can't be transformed to Datetime)</returns>
        public DateTime? GetNodeDateTimeValue(string strXPath)
        {
            return DateTimeFromString(GetNodeValue(strXPath));
        }
        /// <summary>
        /// Sets the value of a node
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <param name="strValue">New value</param>
        /// <returns>True on success, false on failure</returns>
        public bool SetNodeValue(string strXPath, string strValue)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);

            if (xmlNode == null)
            {
                return false;
            }
            if (xmlNode is XmlAttribute)
            {
                (xmlNode as XmlAttribute).Value = strValue;
                return true;
            }
            if (xmlNode is XmlElement)
            {
                XmlText xmlText = this.m_xmlDocument.CreateTextNode(strValue);
                // All children are removed, not only text nodes, so any nested elements under this
                // node are lost when a value is set.
                while ((xmlNode as XmlElement).HasChildNodes)
                {
                    (xmlNode as XmlElement).RemoveChild((xmlNode as XmlElement).FirstChild);
                }
                (xmlNode as XmlElement).AppendChild(xmlText);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the value of a node
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <param name="nValue">New integer value</param>
        /// <returns>True on success, false on failure</returns>
        public bool SetNodeValue(string strXPath, int nValue)
        {
            return SetNodeValue(strXPath, nValue.ToString());
        }
        /// <summary>
        /// Sets the value of a node
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <param name="dtValue">New DateTime value</param>
        /// <returns>True on success, false on failure</returns>
        public bool SetNodeValue(string strXPath, DateTime dtValue)
        {
            return SetNodeValue(strXPath, dtValue, MM_DATE_TIME_FORMAT);
        }
        /// <summary>
        /// Sets the value of a node
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <param name="dtValue">New DateTime value</param>
        /// <param name="strFormat">Format string for the DateTime value</param>
        /// <returns>True on success, false on failure</returns>
        public bool SetNodeValue(string strXPath, DateTime dtValue, string strFormat)
        {
            return SetNodeValue(strXPath, dtValue.ToString(strFormat));
        }
        /// <summary>
        /// Checks if the specified node exists
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <returns>True if node exists, otherwise false</returns>
        public bool HasNode(string strXPath)
        {
            XmlNode n = SelectSingleNode(strXPath);
            return n != null;
        }
        /// <summary>
        /// Check if the message is valid
        /// </summary>
        /// <returns>true if valid otherwise false.</returns>
        public bool IsValid()
        {
            return HasNode("mm_message/mm_header") && HasNode("mm_message/mm_header/@type");
        }
        /// <summary>
        /// Removes the specified node
        /// </summary>
        /// <param name="strXPathWithNode">The node's XPath</param>
        /// <returns>True on success, false on failure</returns>
        public bool RemoveNode(string strXPathWithNode)
        {
            int pos = strXPathWithNode.LastIndexOf("/");
            if (pos < 0)
            {
                return false;
            }
            string strNodeXPath = strXPathWithNode.Substring(0, pos);
            string strNode = strXPathWithNode.Substring(pos + 1);
            if (strNode.Substring(0, 1) == @"@")
            {
                strNode = strNode.Remove(0, 1);
                return RemoveAttribute(strNodeXPath, strNode);
            }
            return RemoveElement(strNodeXPath, strNode);
        }
        /// <summary>
        /// Retrieves a SubNode's value
        /// </summary>
        /// <param name="strXPath">The node's XPath</param>
        /// <param name="nSubElement">Index of SubNode</param>
        /// <returns>Sub-Node's</returns>
        public string GetSubNodeValue(string strXPath, int nSubElement)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return "";
            }
            if (!(xmlNode is XmlElement))
            {
                return "";
            }
            xmlNode = (xmlNode as XmlElement).ChildNodes.Item(nSubElement);
            if (xmlNode == null)
            {
                return "";
            }
            return xmlNode.InnerText;
        }
        /// <summary>
        /// Gets the name of a node.
        /// </summary>
        /// <param name="strXPath">XPath of the node.</param>
        /// <returns>Name of the node or an empty string if the node doesn't exist</returns>
        public string GetNodeName(string strXPath)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return "";
            }
            if (!(xmlNode is XmlElement))
            {
                return "";
            }
            return xmlNode.Name;
        }
        /// <summary>
        /// Retrieves the name of a sub node
        /// </summary>
        /// <param name="strXPath">XPath of the node.</param>
        /// <param name="nSubElement">Index of the sub node</param>
        /// <returns>Name of the sub node or an empty string if the sub node doesn't exist.</returns>
        public string GetSubNodeName(string strXPath, int nSubElement)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return "";
            }
            if (!(xmlNode is XmlElement))
            {
                return "";
            }
            xmlNode = (xmlNode as XmlElement).ChildNodes.Item(nSubElement);
            if (xmlNode == null)
            {
                return "";
            }
            return xmlNode.Name;
        }
        /// <summary>
        /// Adds an attribute.
        /// </summary>
        /// <param name="strXPath">XPath of the node.</param>
        /// <param name="strAttribute">Name of the attribute.</param>
        /// <param name="strValue">Value of the attribute.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool AddAttribute(string strXPath, string strAttribute, string strValue)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return false;
            }

            XmlAttribute xmlAttribute = m_xmlDocument.CreateAttribute(strAttribute);
            xmlAttribute.Value = strValue;
            xmlNode.Attributes.Append(xmlAttribute);

            return true;
        }
        /// <summary>
        /// Adds an attribute.
        /// </summary>
        /// <param name="strXPath">XPath of the node recursively.</param>
        /// <param name="strAttribute">Name of the attribute.</param>
        /// <param name="strValue">Value of the attribute.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool AddAttributeRecursive(string strXPath, string strAttribute, string strValue)
        {
            // The flag is set both when the node is missing and when the first match already has
            // this attribute. In either case a new sibling element is created rather than a second
            // attribute being written onto an existing one.
            bool fExistsAttr = false;
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                fExistsAttr = true;
            }
            else
            {
                foreach (object obj in xmlNode.Attributes)
                {
                    if((obj as XmlAttribute).Name == strAttribute)
                        fExistsAttr = true;
                }
            }
            if (fExistsAttr)
            {
                // The new element is created with an empty value. It is then found again as the
                // first match that still lacks the attribute.
                if (!AddNodeRecursive(strXPath))
                {
                    return false;
                }
                // The "[not(@attr)]" filter picks the element just created, so the attribute does
                // not go onto an earlier sibling that already has it.
                string strXPath2 = strXPath + "[not(@" + strAttribute + ")]";
                xmlNode = SelectSingleNode(strXPath2);
            }
            // If no element without the attribute is found, xmlNode is null here and the Append
            // call throws.
            XmlAttribute xmlAttr = m_xmlDocument.CreateAttribute(strAttribute);
            xmlAttr.Value = strValue;
            xmlNode.Attributes.Append(xmlAttr);

            return true;
        }
        /// <summary>
        /// Adds or sets an attribute.
        /// </summary>
        /// <param name="strXPath">XPath of the node.</param>
        /// <param name="strAttribute">Name of the attribute.</param>
        /// <param name="strValue">Value of the attribute.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool PutAttribute(string strXPath, string strAttribute, string strValue)
        {
            // Trying SetNodeValue first makes this method idempotent: an existing attribute is
            // overwritten, and only a missing one is appended.
            if (SetNodeValue(strXPath + @"/@" + strAttribute, strValue))
            {
                return true;
            }
            return AddAttribute(strXPath, strAttribute, strValue);
        }
        /// <summary>
        /// Removes an attribute.
        /// </summary>
        /// <param name="strXPath">XPath of the node containing the attribute.</param>
        /// <param name="strAttribute">Name of the attribute.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool RemoveAttribute(string strXPath, string strAttribute)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return false;
            }

            if (xmlNode is XmlElement)
            {
                (xmlNode as XmlElement).RemoveAttribute(strAttribute);
            }
            return true;
        }
        /// <summary>
        /// Add element to message
        /// </summary>
        /// <param name="strXPath">XPath to node element should be added</param>
        /// <param name="strElement">Name of element</param>
        /// <param name="strValue">Value of element</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddElement(string strXPath, string strElement, string strValue)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return false;
            }

            XmlElement xmlElement = m_xmlDocument.CreateElement(strElement);
            XmlText xmlText = m_xmlDocument.CreateTextNode(strValue);
            xmlElement.AppendChild(xmlText);
            xmlNode.AppendChild(xmlElement);
            return true;
        }
        /// <summary>
        /// Creates the element for AddElementRecursive
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <param name="strElement">The element.</param>
        /// <param name="strValue">The value.</param>
        /// <returns>
        /// True on success, false on failure
        /// </returns>
        public bool AddElementRecursive(string strXPath, string strElement, string strValue)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                // A missing parent is built first, one level at a time, through AddNodeRecursive.
                // Each level may in turn create its own parents.
                if (!AddNodeRecursive(strXPath, ""))
                {
                    return false;
                }
                xmlNode = SelectSingleNode(strXPath);
            }

            XmlElement xmlElement = m_xmlDocument.CreateElement(strElement);
            // Creating the element without a namespace first is only a way to read its prefix. If
            // the name has a prefix, the element is created again with the URI the manager maps to
            // that prefix, so "x:item" gets the namespace registered for "x".
            if (xmlElement.Prefix.Length > 0)
            {
                xmlElement = m_xmlDocument.CreateElement(strElement,
                    m_xmlNamespaceManager.LookupNamespace(xmlElement.Prefix));
            }
            XmlText xmlText = m_xmlDocument.CreateTextNode(strValue);
            xmlElement.AppendChild(xmlText);
            xmlNode.AppendChild(xmlElement);
            return true;
        }
        /// <summary>
        /// Add element to message
        /// </summary>
        /// <param name="strXPath">XPath to node element should be added</param>
        /// <param name="strElement">Name of element</param>
        /// <returns>True on success, false on failure</returns>
        public bool AddElement(string strXPath, string strElement)
        {
            return AddElement(strXPath, strElement, "");
        }
        /// <summary>
        /// Adds or sets the element.
        /// </summary>
        /// <param name="strXPath">XPath to node element should be added or set</param>
        /// <param name="strElement">Name of element</param>
        /// <param name="strValue">Value of element</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutElement(string strXPath, string strElement, string strValue)
        {
            // Existing elements are overwritten, so calling this twice leaves one element rather
            // than two. SetNodeValue replaces every child node, nested markup included, with a
            // single text node.
            if (SetNodeValue(strXPath + @"/" + strElement, strValue))
            {
                return true;
            }
            return AddElement(strXPath, strElement, strValue);
        }
        /// <summary>
        /// Puts the specified elment without value.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <param name="strElement">The elment.</param>
        /// <returns>true on success, false on fail.</returns>
        public bool PutElement(string strXPath, string strElement)
        {
            return PutElement(strXPath, strElement, "");
        }
        /// <summary>
        /// Removes the specified element. Nested elements can't be removed.
        /// </summary>
        /// <param name="strXPath">XPath to element</param>
        /// <param name="strElement">Name of element</param>
        /// <returns>True on success, false on failure</returns>
        public bool RemoveElement(string strXPath, string strElement)
        {
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return false;
            }

            if (!(xmlNode is XmlElement))
            {
                return false;
            }

            try
            {
                // The element name is evaluated as an XPath relative to the parent, so a predicate
                // may be used. Only the first match is removed.
                XmlNode xmlElement = xmlNode.SelectSingleNode(strElement);
                if (xmlElement == null)
                {
                    return false;
                }
                (xmlNode as XmlElement).RemoveChild(xmlElement);
            }
            catch (XPathException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes all elements. Nested elements can't be removed.
        /// </summary>
        /// <param name="strXPath">XPath to element</param>
        /// <param name="strElement">Name of element</param>
        /// <returns>True on success, false on failure</returns>
        public bool RemoveAllElements(string strXPath, string strElement)
        {
            try
            {
                // Processing stops at the first match that is not an element and returns false.
                // Children already removed from earlier matches stay removed.
                XmlNodeList nl = m_xmlDocument.SelectNodes(strXPath);
                foreach (XmlNode n in nl)
                {
                    if (!(n is XmlElement))
                    {
                        return false;
                    }
                    XmlNodeList nLlist = n.SelectNodes(strElement);
                    // The matches are collected into a list before any removal, so removing
                    // children while looping does not skip nodes.
                    foreach (XmlNode nElem in nLlist)
                        n.RemoveChild(nElem);
                }

            }
            catch (XPathException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Retrieves XML representation of specified node
        /// </summary>
        /// <param name="strXPath">XPath to XML node</param>
        /// <returns>String containing XML representation of the node. If the node doesn't exist it returns an empty string and an InnerXml of "" returns the whole document.</returns>
        public string GetXml(string strXPath)
        {
            // A null or empty path returns the whole document unformatted. GetInnerXml below does
            // the same only for "", and a null path is passed on to the XPath lookup.
            if (string.IsNullOrEmpty(strXPath))
            {
                return m_xmlDocument.OuterXml;
            }
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return "";
            }
            return xmlNode.OuterXml;
        }
        /// <summary>
        /// Retrieves InnerXML of specified node
        /// </summary>
        /// <param name="strXPath">XPath to XML node</param>
        /// <returns>String containing InnerXML of the node. If the node doesn't exist it returns an empty string and an InnerXml of "" returns the whole document.</returns>
        public string GetInnerXml(string strXPath)
        {
            if (strXPath == "")
            {
                return m_xmlDocument.OuterXml;
            }
            XmlNode xmlNode = SelectSingleNode(strXPath);
            if (xmlNode == null)
            {
                return "";
            }
            return xmlNode.InnerXml;
        }
        /// <summary>
        /// Returns xml representation of whole document
        /// </summary>
        /// <returns>String containing xml for document</returns>
        public string GetXml()
        {
            // Indenting changes whitespace in mixed content. Command and event messages turn
            // formatting off when they are created.
            if (m_bFormatXml)
            {
                return GetFormattedXml();
            }
            else
            {
                return GetXml("");
            }
        }
        /// <summary>
        /// Gets the formatted XML.
        /// </summary>
        /// <returns></returns>
        private string GetFormattedXml()
        {
            // The writer flushes into the StringWriter as WriteTo completes, so the string can be
            // read before the writers are closed.
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            xmlWriter.Formatting = System.Xml.Formatting.Indented;
            m_xmlDocument.WriteTo(xmlWriter);

            string strRetVal = stringWriter.ToString();

            xmlWriter.Close();
            stringWriter.Close();

            return strRetVal;
        }
        /// <summary>
        /// Sets xml for the entire document
        /// </summary>
        /// <param name="strXml">New xml for the document</param>
        /// <returns>True on success, false on failure</returns>
        public bool SetXml(string strXml)
        {
            try
            {
                // After a successful load every namespace declared in the document is registered,
                // so prefixed paths resolve. A failed load leaves the document in whatever state
                // LoadXml left it.
                m_xmlDocument.LoadXml(strXml);
                AddAllNamespacesToManager();
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
        /// <summary>
        /// Removes all.
        /// </summary>
        public void RemoveAll()
        {
            m_xmlDocument.RemoveAll();
        }
        /// <summary>
        /// Returns reference to underlying XML document
        /// </summary>
        /// <returns>XmlDocument object</returns>
        public XmlDocument GetXmlDocument()
        {
            return m_xmlDocument;
        }
        /// <summary>
        /// Loads xml document from the specified file
        /// </summary>
        /// <param name="strFilePath">Path to xml file to load</param>
        /// <returns>True on success, false on failure</returns>
        public bool LoadFromFile(string strFilePath)
        {
            try
            {
                m_xmlDocument.Load(strFilePath);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
        /// <summary>
        /// Loads xml document from the specified string string
        /// </summary>
        /// <param name="strXml">Xml string to load</param>
        /// <returns>True on success, false on failure</returns>
        public bool LoadFromString(string strXml)
        {
            try
            {
                // Unlike SetXml, this does not register the document's namespaces. Prefixed XPaths
                // may first hit the XsltException retry in SelectSingleNode.
                m_xmlDocument.LoadXml(strXml);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Saves xml document to the specified file
        /// </summary>
        /// <param name="strFilePath">Path to file to save xml to</param>
        /// <returns>True on success, false on failure</returns>
        public bool SaveToFile(string strFilePath)
        {
            try
            {
                m_xmlDocument.Save(strFilePath);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetXml("");
        }
        /// <summary>
        /// Encodes the XML string.
        /// </summary>
        /// <param name="strString">The string.</param>
        /// <returns></returns>
        public static string EncodeXMLString(string strString)
        {
            return EncodeXMLString(strString, false);
        }
        /// <summary>
        /// Encodes the XML string.
        /// </summary>
        /// <param name="strString">The string.</param>
        /// <param name="bIsInnerText">if set to <c>true</c> it does not encode single quotes.</param>
        /// <returns></returns>
        public static string EncodeXMLString(string strString, bool bIsInnerText)
        {
            // The output is built by string concatenation, so cost grows with the square of the
            // input length. With bIsInnerText set, single quotes pass through unchanged.
            string retVal = "";
            int length = strString.Length;
            for (int i = 0; i < length; i++)
            {
                switch (strString[i])
                {
                    case '<':
                        retVal += "&lt;";
                        break;
                    case '&':
                        retVal += "&amp;";
                        break;
                    case '>':
                        retVal += "&gt;";
                        break;
                    case '"':
                        retVal += "&quot;";
                        break;
                    case '\'':
                        if (bIsInnerText)
                        {
                            retVal += strString[i];
                            continue;
                        }
                        retVal += "&apos;";
                        break;
                    default:
                        retVal += strString[i];
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Decodes the XML string.
        /// </summary>
        /// <param name="strString">The string.</param>
        /// <returns></returns>
        public static string DecodeXMLString(string strString)
        {
            // "&amp;" is replaced last so that an encoded entity such as "&amp;lt;" decodes to
            // "&lt;" and not to "<".
            return strString
                .Replace("&lt;", "<")
                .Replace("&gt;", ">")
                .Replace("&quot;", "\"")
                .Replace("&apos;", "'")
                .Replace("&amp;", "&");
        }

        /// <summary>
        /// Encodes the value for XPath expression. Usage:
        /// <code>
        /// nodes = xdoc.SelectNodes(string.Format("/CaseData/Values[@cid={0}]", CXMLMessage.EncodeValueForXPath(caseId)));
        /// </code>
        /// </summary>
        /// <param name="strValue">The string value to be encoded.</param>
        /// <returns></returns>
        public static string EncodeValueForXPath(string strValue)
        {
            // An XPath string literal cannot contain its own quote character. A value with no
            // double quote is wrapped in double quotes; one with double quotes but no single quote
            // is wrapped in single quotes.
            if (!strValue.Contains("\""))
            {
                // If no quotes then return
                return string.Format("\"{0}\"", strValue);
            }

            if (!strValue.Contains("'"))
            {
                // If no single quotes then return in single-quotes
                return string.Format("'{0}'", strValue);
            }

            // Use the nice method given here: http://msdn.microsoft.com/en-us/library/ms256022.aspx
            StringBuilder stringBuilder = new StringBuilder("concat(");
            int sectionStart = 0;
            int currentQuote = strValue.IndexOf("\"");
            while (currentQuote != -1)
            {
                if (sectionStart != 0)
                {
                    stringBuilder.Append(",");
                }
                stringBuilder.AppendFormat("\"{0}\",'\"'", strValue.Substring(sectionStart, currentQuote - sectionStart));
                // The next section starts just after the quote that was found.
                sectionStart = currentQuote = currentQuote + 1;
                currentQuote = strValue.IndexOf("\"", sectionStart);
            }

            stringBuilder.AppendFormat(",\"{0}\")", strValue.Substring(sectionStart));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Creates the module address.
        /// </summary>
        /// <param name="strModuleName">The name of the module.</param>
        /// <returns></returns>
        public static string CreateModuleAddress(string strModuleName)
        {
            return CreateServiceAddress(null, strModuleName, null);
        }
        /// <summary>
        /// Creates the module address.
        /// </summary>
        /// <param name="strQueueName">The name of the queue.</param>
        /// <param name="strModuleName">The module name.</param>
        /// <returns></returns>
        public static string CreateModuleAddress(string strQueueName, string strModuleName)
        {
            return CreateServiceAddress(strQueueName, strModuleName, null);
        }
        /// <summary>
        /// Creates the service address.
        /// </summary>
        /// <param name="strModuleName">Name of the module.</param>
        /// <param name="strServiceName">Name of the service.</param>
        /// <returns></returns>
        public static string CreateServiceAddress(string strModuleName, string strServiceName)
        {
            return CreateServiceAddress(null, strModuleName, strServiceName);
        }
        /// <summary>
        /// Creates the full service path.
        /// </summary>
        /// <param name="strQueueName">The name of the queue.</param>
        /// <param name="strModuleName">The module name.</param>
        /// <param name="strServiceName">The service name.</param>
        /// <returns></returns>
        public static string CreateServiceAddress(string strQueueName, string strModuleName, string strServiceName)
        {
            string strTmpPath = "";
            // The address format is "//q:queue/module/service". For ("Q1", "mod", "svc") the
            // result is "//q:Q1/mod/svc". A service is appended only when a module is also given.
            // With only a queue the result is "//q:Q1".
            if(!string.IsNullOrEmpty(strQueueName))
            {
                strTmpPath = "//q:" + strQueueName;
            }
            if (!string.IsNullOrEmpty(strModuleName))
            {
                strTmpPath = strTmpPath + "/" + strModuleName;
                if (!string.IsNullOrEmpty(strServiceName))
                {
                    strTmpPath = strTmpPath + "/" + strServiceName;
                }
            }
            return strTmpPath;
        }
        /// <summary>
        /// Gets the service address additional params. ( everything after the service name )
        /// </summary>
        /// <param name="strFullServicePath">The full service path.</param>
        /// <returns></returns>
        public static string[] GetServiceAddressAdditionalParams(string strFullServicePath)
        {
            string[] strValue = new string[0];
            if (string.IsNullOrEmpty(strFullServicePath))
            {
                return strValue;
            }
            // A leading "//" host or queue part is stripped up to the next '/'. The loop then
            // skips three more '/' boundaries, and whatever is left is split on '/'.
            if (strFullServicePath.IndexOf("//") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 2);
                if (nPos < 0)
                {
                    return strValue;
                }
                strFullServicePath = strFullServicePath.Substring(nPos);
            }
            // For "/mod/svc/a/b" the three skips leave "a/b", which gives { "a", "b" }.
            for (int i = 0; i < 3; i++)
            {
                int nPos = strFullServicePath.IndexOf("/");
                if (nPos < 0)
                {
                    return strValue;
                }
                strFullServicePath = strFullServicePath.Substring(nPos + 1);
            }
            strValue = strFullServicePath.Split('/');
            return strValue;
        }
        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <param name="strFullServicePath">The full service path.</param>
        /// <returns></returns>
        public static string GetServiceName(string strFullServicePath)
        {
            if (string.IsNullOrEmpty(strFullServicePath))
            {
                return "";
            }
            // The leading "//host" part is removed, then the module segment, and the segment that
            // follows is the service. For "//q:Q1/mod/svc/x" the result is "svc".
            if (strFullServicePath.IndexOf("//") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 2);
                if (nPos < 0)
                {
                    return "";
                }
                strFullServicePath = strFullServicePath.Substring(nPos);
            }
            if (strFullServicePath.IndexOf("/") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 1);
                if (nPos < 0)
                {
                    return "";
                }
                strFullServicePath = strFullServicePath.Substring(nPos);
            }
            if (strFullServicePath.IndexOf("/") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 1);
                if (nPos < 0)
                {
                    return strFullServicePath.Substring(1);
                }
                return strFullServicePath.Substring(1, nPos - 1);
            }
            return "";
        }
        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <param name="strFullServicePath">The full service path.</param>
        /// <returns>The module name.</returns>
        public static string GetModuleName(string strFullServicePath)
        {
            if (string.IsNullOrEmpty(strFullServicePath))
            {
                return "";
            }
            if (strFullServicePath.IndexOf("//") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 2);
                if (nPos < 0)
                {
                    return "";
                }
                strFullServicePath = strFullServicePath.Substring(nPos);
            }
            // For "//q:Q1/mod/svc" the module is "mod". For "/mod" alone it is also "mod".
            if (strFullServicePath.IndexOf("/") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 1);
                if (nPos < 0)
                {
                    return strFullServicePath.Substring(1);
                }
                return strFullServicePath.Substring(1, nPos - 1);
            }
            return "";
        }
        /// <summary>
        /// Gets the name of the MQ.
        /// </summary>
        /// <param name="strFullServicePath">The full service path.</param>
        /// <returns></returns>
        public static string GetMQName(string strFullServicePath)
        {
            if (string.IsNullOrEmpty(strFullServicePath))
            {
                return "";
            }
            // Only addresses with the "//q:" prefix carry a queue name. For "//q:Q1/mod" the
            // result is "Q1".
            if (strFullServicePath.IndexOf("//q:") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 4);
                if (nPos < 0)
                {
                    return strFullServicePath.Substring(4);
                }
                return strFullServicePath.Substring(4, nPos - 4);
            }
            return "";
        }
        /// <summary>
        /// Gets the name of the host.
        /// </summary>
        /// <param name="strFullServicePath">The full service path.</param>
        /// <returns>The host name.</returns>
        public static string GetHostName(string strFullServicePath)
        {
            if (string.IsNullOrEmpty(strFullServicePath))
            {
                return "";
            }
            // Whatever follows "//" up to the next '/' counts as the host, so for a queue address
            // this includes the "q:" prefix.
            if (strFullServicePath.IndexOf("//") == 0)
            {
                int nPos = strFullServicePath.IndexOf("/", 2);
                if (nPos < 0)
                {
                    return strFullServicePath.Substring(2);
                }
                return strFullServicePath.Substring(2, nPos - 2);
            }
            return "";
        }
        public ModuleServiceAddress GetServiceAddressFrom()
        {
            
            return ModuleServiceAddress.FromString(GetNodeValue("mm_message/mm_header/@service_from"), 
                                                   GetNodeValue("mm_message/mm_header/@service_from_guid"));
        }

        public ModuleServiceAddress GetServiceAddressTo()
        {
            return ModuleServiceAddress.FromString(GetNodeValue("mm_message/mm_header/@service_to"),
                                                   GetNodeValue("mm_message/mm_header/@service_to_guid"));
        }

        public bool SetServiceAddressFrom(ModuleServiceAddress address)
        {
            return PutNode("mm_message/mm_header/@service_from", address.ToString()); 
        }

        public bool SetServiceAddressTo(ModuleServiceAddress address)
        {
            return PutNode("mm_message/mm_header/@service_to", address.ToString());
        }

        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <returns></returns>
        public string GetServiceServiceName(string strXPath)
        {
            return GetServiceName(GetNodeValue(strXPath));
        }
        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <returns></returns>
        public string GetServiceModuleName(string strXPath)
        {
            return GetModuleName(GetNodeValue(strXPath));
        }
        /// <summary>
        /// Gets the name of the host.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <returns></returns>
        public string GetServiceHostName(string strXPath)
        {
            return GetHostName(GetNodeValue(strXPath));
        }
        /// <summary>
        /// Gets the address additional params.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <returns></returns>
        public string[] GetAddressAdditionalParams(string strXPath)
        {
            return GetServiceAddressAdditionalParams(GetNodeValue(strXPath));
        }

        //Helpers for commands

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <returns>Name of the command.</returns>
        public string GetCommandName()
        {
            return GetCommandName(0);
        }
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <param name="nCommandIndex">Index of the command.</param>
        /// <returns>Name of the command.</returns>
        public string GetCommandName(int nCommandIndex)
        {
            // The caller's index is zero-based, but XPath positions start at 1, so index 0 selects
            // mm_command[1].
            nCommandIndex++;
            return GetNodeValue(string.Format("mm_message/mm_command[{0}]/@name", nCommandIndex));
        }
        /// <summary>
        /// Puts the command parameter.
        /// </summary>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strParamValue">The param value.</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutCommandParameter(string strParamName, string strParamValue)
        {
            return PutCommandParameter(strParamName, strParamValue, 0);
        }
        /// <summary>
        /// Gets the command parameters.
        /// </summary>
        /// <returns>NameValueCollection containing command params</returns>
        public NameValueCollection GetCommandParameters()
        {
            return GetCommandParameters(false);
        }
        /// <summary>
        /// Gets the command parameters as inner xml.
        /// </summary>
        /// <param name="bXMLValues">if set to <c>true</c> [XML values].</param>
        /// <returns>NameValueCollection containing command params</returns>
        public NameValueCollection GetCommandParameters(bool bXMLValues)
        {
            return GetCommandParameters(0, bXMLValues);
        }
        /// <summary>
        /// Adds a commands element to mm_message section of message
        /// </summary>
        /// <param name="strCommandName">New command's name</param>
        /// <returns>Index of added command</returns>
        public int AddCommand(string strCommandName)
        {
            if (!AddNode("mm_message/mm_command"))
            {
                return -1;
            }
            if (!AddNode("mm_message/mm_command[last()]/@name", strCommandName))
            {
                return -1;
            }
            // The result is the zero-based index of the command just added, matching the index
            // that the command helpers take.
            return XmlDocument.SelectNodes("mm_message/mm_command").Count - 1;
        }
        /// <summary>
        /// Add or replace the command parameter.
        /// </summary>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strParamValue">The param value.</param>
        /// <param name="nCommandIndex">Index of the command.</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutCommandParameter(string strParamName, string strParamValue, int nCommandIndex)
        {
            nCommandIndex++;
            if (strParamName == "")
            {
                return false;
            }
            // Names go through EncodeValueForXPath because they may contain quotes. In raw markup
            // the same name is escaped with EncodeXMLString.
            string strXPath = string.Format("mm_message/mm_command[{0}]/param[@name={1}]/value", nCommandIndex, EncodeValueForXPath(strParamName));
            if (HasNode(strXPath))
            {
                return PutNode(strXPath, strParamValue);
            }
            string strRaw = string.Format("<param name=\"{0}\"><value></value></param>", EncodeXMLString(strParamName));
            // An empty param/value shell is appended first, and then the value is set through
            // PutNode. This escapes the value as text instead of parsing it as markup.
            return AddRawXml(string.Format("mm_message/mm_command[{0}]", nCommandIndex), strRaw) &&
                   PutNode(strXPath, strParamValue);
        }
        /// <summary>
        /// Gets the command parameters.
        /// </summary>
        /// <param name="nCommandIndex">Index of the command.</param>
        /// <param name="bXMLValues">Return inner xml values.</param>
        /// <returns>NameValueCollection containing command params</returns>
        public NameValueCollection GetCommandParameters(int nCommandIndex, bool bXMLValues)
        {
            nCommandIndex++;
            NameValueCollection collParams = new NameValueCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes(string.Format("mm_message/mm_command[{0}]/param", nCommandIndex));
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string strParamName = "";
                    string strParamValue = "";
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        // Params are keyed by "name" if that attribute is present, otherwise by
                        // "id". Params with neither are skipped. Repeated keys are merged into one
                        // comma-joined NameValueCollection entry.
                        XmlAttribute attr = element.Attributes["name"];

                        if (attr != null)
                        {
                            strParamName = attr.Value;
                            if (bXMLValues)
                            {
                                strParamValue = GetInnerXml(string.Format("mm_message/mm_command[{0}]/param[@name={1}]/value", nCommandIndex, EncodeValueForXPath(strParamName)));
                            }
                            else
                            {
                                strParamValue = GetNodeValue(string.Format("mm_message/mm_command[{0}]/param[@name={1}]/value", nCommandIndex, EncodeValueForXPath(strParamName)));
                            }
                            if (strParamName != "")
                            {
                                collParams.Add(strParamName, strParamValue);
                            }
                        }
                        else
                        {
                            XmlAttribute attr2 = element.Attributes["id"];
                            if (attr2 != null)
                            {
                                strParamName = attr2.Value;
                                if (bXMLValues)
                                {
                                    strParamValue = GetInnerXml(string.Format("mm_message/mm_command[{0}]/param[@id={1}]/value", nCommandIndex, EncodeValueForXPath(strParamName)));
                                }
                                else
                                {
                                    strParamValue = GetNodeValue(string.Format("mm_message/mm_command[{0}]/param[@id={1}]/value", nCommandIndex, EncodeValueForXPath(strParamName)));
                                }
                                if (strParamName != "")
                                {
                                    collParams.Add(strParamName, strParamValue);
                                }
                            }
                        }
                    }
                }
            }
            return collParams;
        }
        /// <summary>
        /// Puts the command parameter.
        /// </summary>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strParamValue">The param value.</param>
        /// <param name="strCommandName">Name of the Command.</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutCommandParameter(string strParamName, string strParamValue, string strCommandName)
        {
            if (strParamName == "")
            {
                return false;
            }
            string strXPath = string.Format("mm_message/mm_command[@name={0}]/param[@name={1}]/value", EncodeValueForXPath(strCommandName), EncodeValueForXPath(strParamName));
            if (HasNode(strXPath))
            {
                return PutNode(strXPath, strParamValue);
            }
            string strRaw = string.Format("<param name=\"{0}\"><value></value></param>", EncodeXMLString(strParamName));
            return AddRawXml(string.Format("mm_message/mm_command[@name={0}]", EncodeValueForXPath(strCommandName)), strRaw) &&
                   PutNode(strXPath, strParamValue);
        }
        /// <summary>
        /// Gets the command parameters.
        /// </summary>
        /// <param name="strCommandName">Name of the Command.</param>
        /// <param name="bXMLValues">Return inner xml values.</param>
        /// <returns>NameValueCollection containing command params</returns>
        public NameValueCollection GetCommandParameters(string strCommandName, bool bXMLValues)
        {
            NameValueCollection collParams = new NameValueCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes(string.Format("mm_message/mm_command[@name={0}]/param", EncodeValueForXPath(strCommandName)));
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string strParamName = "";
                    string strParamValue = "";
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        XmlAttribute attr = element.Attributes["name"];

                        if (attr != null)
                        {
                            strParamName = attr.Value;
                            if (bXMLValues)
                            {
                                strParamValue = GetInnerXml(string.Format("mm_message/mm_command[@name={0}]/param[@name={1}]/value", EncodeValueForXPath(strCommandName), EncodeValueForXPath(strParamName)));
                            }
                            else
                            {
                                strParamValue = GetNodeValue(string.Format("mm_message/mm_command[@name={0}]/param[@name={1}]/value", EncodeValueForXPath(strCommandName), EncodeValueForXPath(strParamName)));
                            }
                            if (strParamName != "")
                            {
                                collParams.Add(strParamName, strParamValue);
                            }
                        }
                        else
                        {
                            XmlAttribute attr2 = element.Attributes["id"];
                            if (attr2 != null)
                            {
                                strParamName = attr2.Value;
                                if (bXMLValues)
                                {
                                    strParamValue = GetInnerXml(string.Format("mm_message/mm_command[@name={0}]/param[@id={1}]/value", EncodeValueForXPath(strCommandName), EncodeValueForXPath(strParamName)));
                                }
                                else
                                {
                                    strParamValue = GetNodeValue(string.Format("mm_message/mm_command[@name={0}]/param[@id={1}]/value", EncodeValueForXPath(strCommandName), EncodeValueForXPath(strParamName)));
                                }
                                if (strParamName != "")
                                {
                                    collParams.Add(strParamName, strParamValue);
                                }
                            }
                        }
                    }
                }
            }
            return collParams;
        }

        /// <summary>
        /// Helpers for meta section
        /// </summary>
        /// <param name="strItemName"></param>
        /// <param name="strItemValue"></param>
        /// <returns></returns>
        public bool PutMetaItem(string strItemName, string strItemValue)
        {
            return PutMetaItem(strItemName, strItemValue, true);
        }
        /// <summary>
        /// Puts the meta item.
        /// </summary>
        /// <param name="strItemName">Name of the item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        /// <returns></returns>
        public bool PutMetaItem(string strItemName, string strItemValue, bool bReplaceExisting)
        {
            return PutMetaItem(strItemName, strItemValue, "name", bReplaceExisting);
        }
        /// <summary>
        /// Puts the meta item.
        /// </summary>
        /// <param name="strItemName">Name of the item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <param name="strKeyAttributeName">Name of the key attribute.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public bool PutMetaItem(string strItemName, string strItemValue, string strKeyAttributeName, bool bReplaceExisting)
        {
            if (strItemName == "")
            {
                return false;
            }
            // strKeyAttributeName is inserted into the path and the markup without encoding, so it
            // must be a plain attribute name.
            string strXPath = string.Format("mm_message/mm_meta/item[@{1}={0}]/value", EncodeValueForXPath(strItemName), strKeyAttributeName);
            if (HasNode(strXPath))
            {
                if (!bReplaceExisting)
                {
                    return false;
                }
                return PutNode(strXPath, strItemValue);
            }
            if (!HasNode(@"mm_message/mm_meta"))
            {
                // The mm_meta section is created on first use, because AddRawXml fails when its
                // target node is missing.
                AddElement("mm_message", "mm_meta");
            }
            string strRaw = string.Format("<item {1}=\"{0}\"><value></value></item>", EncodeXMLString(strItemName), strKeyAttributeName);
            return AddRawXml(@"mm_message/mm_meta", strRaw) && PutNode(strXPath, strItemValue);
        }
        public int PutMetaItems(NameValueCollection collMetaItems, bool bReplaceExisting)
        {
            return PutMetaItems(collMetaItems, "name", bReplaceExisting);
        }
        /// <summary>
        /// Puts the meta items.
        /// </summary>
        /// <param name="collMetaItems">The meta items.</param>
        /// <param name="strKeyAttributeName">Name of the key attribute.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public int PutMetaItems(NameValueCollection collMetaItems, string strKeyAttributeName, bool bReplaceExisting)
        {
            int nCount = 0;
            foreach (string key in collMetaItems.Keys)
            {
                if (PutMetaItem(key, collMetaItems[key], strKeyAttributeName, bReplaceExisting))
                {
                    nCount++;
                }
            }
            return nCount;
        }
        public NameValueCollection GetMetaItems()
        {
            return GetMetaItems("name");
        }
        
        /// <summary>
        /// Gets the meta items.
        /// </summary>
        /// <param name="strKeyAttributeName">Name of the key attribute.</param>
        /// <returns></returns>
        public NameValueCollection GetMetaItems(string strKeyAttributeName)
        {
            NameValueCollection collParams = new NameValueCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_meta/item");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string strItemName = "";
                    string strItemValue = "";
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        XmlAttribute attr = element.Attributes[strKeyAttributeName];
                        if (attr != null)
                        {
                            strItemName = attr.Value;
                            // The value is returned as inner XML, so escaped text stays escaped:
                            // "a&b" comes back as "a&amp;b".
                            strItemValue = GetInnerXml(string.Format("mm_message/mm_meta/item[@{1}={0}]/value", EncodeValueForXPath(strItemName), strKeyAttributeName));
                            if (strItemName != "")
                            {
                                collParams.Add(strItemName, strItemValue);
                            }
                        }
                    }
                }
            }
            return collParams;
        }

        public XmlEventParameterCollection GetMetaItems2()
        {
            return GetMetaItems2("name");
        }

        public XmlEventParameterCollection GetMetaItems2(string strKeyAttributeName)
        {
            XmlEventParameterCollection parameters = new XmlEventParameterCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_meta/item");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        XmlAttribute attr = element.Attributes[strKeyAttributeName];
                        if (attr != null)
                        {
                            string strItemName = attr.Value;
                            if (strItemName != "")
                            {
                                XmlEventParameter parameter = new XmlEventParameter()
                                {
                                    Name = strItemName,
                                    Value = GetInnerXml(string.Format("mm_message/mm_meta/item[@{1}={0}]/value", EncodeValueForXPath(strItemName), strKeyAttributeName))
                                };
                                parameters.Add(parameter);
                            }
                        }
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Helpers for data section
        /// </summary>
        /// <param name="strItemName"></param>
        /// <param name="strItemValue"></param>
        /// <returns></returns>
        public bool PutDataItem(string strItemName, string strItemValue)
        {
            return PutDataItem(strItemName, strItemValue, true);
        }
        /// <summary>
        /// Puts the data item.
        /// </summary>
        /// <param name="strItemName">Name of the item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        /// <returns></returns>
        public bool PutDataItem(string strItemName, string strItemValue, bool bReplaceExisting)
        {
            return PutDataItem(strItemName, strItemValue, "name", bReplaceExisting);
        }
        /// <summary>
        /// Puts the data item.
        /// </summary>
        /// <param name="strItemName">Name of the item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <param name="strKeyAttributeName">Name of the key attribute.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public bool PutDataItem(string strItemName, string strItemValue, string strKeyAttributeName, bool bReplaceExisting)
        {
            if (strItemName == "")
            {
                return false;
            }
            string strXPath = string.Format("mm_message/mm_data/item[@{1}={0}]/value", EncodeValueForXPath(strItemName), strKeyAttributeName);
            if (HasNode(strXPath))
            {
                if (!bReplaceExisting)
                {
                    return false;
                }
                return PutNode(strXPath, strItemValue);
            }
            if (!HasNode(@"mm_message/mm_data"))
            {
                AddElement("mm_message", "mm_data");
            }
            string strRaw = string.Format("<item {1}=\"{0}\"><value></value></item>", EncodeXMLString(strItemName), strKeyAttributeName);
            return AddRawXml(@"mm_message/mm_data", strRaw) && PutNode(strXPath, strItemValue);
        }
        /// <summary>
        /// Puts the data items.
        /// </summary>
        /// <param name="collDataItems">The data items.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public int PutDataItems(NameValueCollection collDataItems, bool bReplaceExisting)
        {
            return PutDataItems(collDataItems, "name", bReplaceExisting);
        }
        /// <summary>
        /// Puts the data items.
        /// </summary>
        /// <param name="collDataItems">The data items.</param>
        /// <param name="strKeyAttributeName">Name of the key attribute.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public int PutDataItems(NameValueCollection collDataItems, string strKeyAttributeName, bool bReplaceExisting)
        {
            int nCount = 0;
            foreach (string key in collDataItems.Keys)
            {
                bool bAdded = PutDataItem(key, collDataItems[key], strKeyAttributeName, bReplaceExisting);
                if (bAdded)
                {
                    nCount++;
                }
            }
            return nCount;
        }
        /// <summary>
        /// Gets the data items.
        /// </summary>
        /// <returns></returns>
        public NameValueCollection GetDataItems()
        {
            return GetDataItems("name");
        }

        /// <summary>
        /// Gets the data items.
        /// </summary>
        /// <param name="strKeyAttributeName">Name of the key attribute.</param>
        /// <returns></returns>
        public NameValueCollection GetDataItems(string strKeyAttributeName)
        {
            NameValueCollection collParams = new NameValueCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_data/item");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string strItemName = "";
                    string strItemValue = "";
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        XmlAttribute attr = element.Attributes[strKeyAttributeName];
                        if (attr != null)
                        {
                            strItemName = attr.Value;
                            strItemValue = GetInnerXml(string.Format("mm_message/mm_data/item[@{1}={0}]/value", EncodeValueForXPath(strItemName), strKeyAttributeName));
                            if (strItemName != "")
                            {
                                collParams.Add(strItemName, strItemValue);
                            }
                        }
                    }
                }
            }
            return collParams;
        }
        /// <summary>
        /// Helpers for event section
        /// </summary>
        /// <param name="strParamName"></param>
        /// <param name="strParamValue"></param>
        /// <returns></returns>
        public bool PutEventParameter(string strParamName, string strParamValue)
        {
            return PutEventParameter(strParamName, strParamValue, true);
        }
        /// <summary>
        /// Puts the event parameter.
        /// </summary>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strParamValue">The param value.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutEventParameter(string strParamName, string strParamValue, bool bReplaceExisting)
        {
            return PutEventParameter(strParamName, null, strParamValue, bReplaceExisting);
        }
        /// <summary>
        /// Puts the event parameter.
        /// </summary>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strParamType">Type of the param.</param>
        /// <param name="strParamValue">The param value.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        /// <returns>True on success, false on failure</returns>
        public bool PutEventParameter(string strParamName, string strParamType, string strParamValue, bool bReplaceExisting)
        {
            return PutEventParameter(strParamName, strParamType, strParamValue, bReplaceExisting, null);
        }
        /// <summary>
        /// Puts the event parameter.
        /// </summary>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strParamType">Type of the param.</param>
        /// <param name="strParamValue">The param value.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        /// <param name="attributes">Additional parameter attributes.</param>
        /// <returns>True on success, false on failure</returns>
        private bool PutEventParameter(string strParamName, string strParamType,
                string strParamValue, bool bReplaceExisting, Dictionary<string, string> attributes)
        {
            if (string.IsNullOrEmpty(strParamName))
            {
                return false;
            }
            // Double quotes in the name become single quotes, because the name is placed inside a
            // double-quoted XPath literal below. The stored name therefore differs from the
            // caller's name.
            strParamName = strParamName.Replace('"', '\'');
            string strXPath = string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", strParamName);
            if (HasNode(strXPath))
            {
                if (!bReplaceExisting)
                {
                    return false;
                }

                if (PutNode(strXPath, strParamValue))
                {
                    // When the parameter already exists, the extra attributes are not applied. The
                    // type is changed only when one is given.
                    if (string.IsNullOrEmpty(strParamType))
                        return true;
                    strXPath = string.Format("mm_message/mm_event/param[@name=\"{0}\"]", strParamName) + "/@type";
                    return PutNode(strXPath, strParamType);
                }
            }
            else
            {
                string strRaw = string.IsNullOrEmpty(strParamType) ? 
                    string.Format("<param name=\"{0}\"><value></value></param>", EncodeXMLString(strParamName)) :
                    string.Format("<param name=\"{0}\" type=\"{1}\"><value></value></param>", EncodeXMLString(strParamName), EncodeXMLString(strParamType));
               
                if (AddRawXml("mm_message/mm_event", strRaw))
                {
                    if (!PutNode(strXPath, strParamValue))
                        return false;

                    if (attributes == null || attributes.Count == 0)
                        return true;
                    strXPath = string.Format("mm_message/mm_event/param[@name=\"{0}\"]", strParamName);

                    foreach (string key in attributes.Keys)
                    {
                        // The return values of these attribute writes are ignored, so a failed
                        // extra attribute still reports success.
                        PutNode(strXPath + "/@"+key, attributes[key]);
                    }
                   
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Puts the event parameters.
        /// </summary>
        /// <param name="collEventParams">The event params.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public int PutEventParameters(NameValueCollection collEventParams, bool bReplaceExisting)
        {
            int nCount = 0;
            foreach (string key in collEventParams.Keys)
            {
                if (PutEventParameter(key, collEventParams[key], bReplaceExisting))
                {
                    nCount++;
                }
            }
            return nCount;
        }
        /// <summary>
        /// Puts the event parameters.
        /// </summary>
        /// <param name="collEventParams">The event params.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public int PutEventParameters(IEnumerable<XmlEventParameter> collEventParams, bool bReplaceExisting)
        {
            int count = 0;
            foreach (XmlEventParameter param in collEventParams)
            {
                if (PutEventParameter(param.Name, param.Type != XmlEventParameterTypes.Undefined ? param.Type.ToString() : null, param.Value, bReplaceExisting, param.Attributes))
                {
                    count++;
                }
            }
            return count;
        }

        public XmlEventParameterCollection GetEventParameters2()
        {
            XmlEventParameterCollection parameters = new XmlEventParameterCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_event/param");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;

                        string name = null;
                        XmlEventParameterTypes type = XmlEventParameterTypes.Undefined;
                        Dictionary<string, string> attributes = new Dictionary<string, string>();
                        
                        foreach (XmlAttribute attribute in element.Attributes)
                        {
                            // Attributes other than name and type are collected as extra
                            // attributes. A type that does not parse stays Undefined.
                            if(attribute.Name == "name")
                                name = attribute.Value;
                            else if (attribute.Name == "type")
                                Enum.TryParse<XmlEventParameterTypes>(attribute.Value, true, out type);
                            else
                                attributes[attribute.Name] = attribute.Value;
                        }

                        if (!string.IsNullOrEmpty(name))
                        {
                            XmlEventParameter parameter = new XmlEventParameter()
                            {
                                Name = name,
                                Value = GetInnerXml(string.Format("mm_message/mm_event/param[@name={0}]/value", EncodeValueForXPath(name))),
                                Type = type
                            };
                            if (attributes.Count > 0)
                                parameter.Attributes = attributes;
 
                            parameters.Add(parameter);
                        }
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Gets the event parameters.
        /// </summary>
        /// <returns>NameValueCollection containing event params</returns>
        public NameValueCollection GetEventParameters()
        {
            NameValueCollection collParams = new NameValueCollection();
            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_event/param");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string strParamName = "";
                    string strParamValue = "";
                    if (node is XmlElement)
                    {
                        XmlElement element = node as XmlElement;
                        XmlAttribute attr = element.Attributes["name"];

                        if (attr != null)
                        {
                            strParamName = attr.Value;
                            strParamValue = GetInnerXml(string.Format("mm_message/mm_event/param[@name={0}]/value", EncodeValueForXPath(strParamName)));
                            if (strParamName != "")
                            {
                                collParams.Add(strParamName, strParamValue);
                            }
                        }
                    }
                }
            }
            return collParams;
        }

        /// <summary>
        /// Sets the alert.
        /// </summary>
        /// <param name="alert">The alert.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [b replace existing].</param>
        /// <returns></returns>
        public bool PutAlert(XmlAlert alert, bool bReplaceExisting)
        {
            if (!string.IsNullOrEmpty(alert.ID))
            {
                string strXPath = string.Format("mm_message/mm_alerts/alert[@id={0}]", EncodeValueForXPath(alert.ID));
                if (HasNode(strXPath))
                {
                    // An existing alert with the same id is either removed and re-added, which
                    // moves it to the end, or kept, and then the call returns false. Alerts
                    // without an id are always appended.
                    if (bReplaceExisting)
                        RemoveNode(strXPath);
                    else
                        return false;
                }
            }

            if (!HasNode(@"mm_message/mm_alerts"))
            {
                AddNodeRecursive(@"mm_message/mm_alerts");
            }

            string alertXml = alert.ToXml();
            if (string.IsNullOrEmpty(alertXml))
                return false;

            return AddRawXml("mm_message/mm_alerts", alertXml);
        }
        /// <summary>
        /// Sets the alerts.
        /// </summary>
        /// <param name="collAlerts">The list of alerts.</param>
        /// <param name="bReplaceExisting">if set to <c>true</c> [replace existing].</param>
        public int PutAlerts(IEnumerable<XmlAlert> collAlerts, bool bReplaceExisting)
        {
            int nCount = 0;
            foreach (XmlAlert alert in collAlerts)
            {
                if(PutAlert(alert, bReplaceExisting))
                    nCount++;
            }
            return nCount;
        }
        public IEnumerable<XmlAlert> GetAlerts()
        {
            List<XmlAlert> recipients = new List<XmlAlert>();

            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_alerts/alert");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    var alert = XmlAlert.FromXml(node.OuterXml);
                    if (alert != null)
                        recipients.Add(alert);
                }
            }
            return recipients;
        }
        public int AddRecipients(IEnumerable<XmlRecipient> collRecipients)
        {
            int count = 0;
            foreach (XmlRecipient recipient in collRecipients)
            {
                if (!HasNode(@"mm_message/mm_recipients"))
                {
                    AddNodeRecursive(@"mm_message/mm_recipients");
                }
                string strRaw = recipient.ToXml();
                if(!string.IsNullOrEmpty(strRaw) && AddRawXml(@"mm_message/mm_recipients", strRaw))
                    count++;
            }
            return count;
        }
        public IEnumerable<XmlRecipient> GetRecipients()
        {
            List<XmlRecipient> recipients = new List<XmlRecipient>();

            // This selects each child of the mm_recipients container, so XmlRecipient.FromXml
            // receives one recipient at a time.
            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_recipients/*");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    var recipient = XmlRecipient.FromXml(node.OuterXml);
                    if (recipient != null)
                        recipients.Add(recipient);
                }
            }
            return recipients;
        }

        public static bool HasAttachments(string strXmlMessage)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            if (!xmlMessage.LoadFromString(strXmlMessage))
            {
                return false;
            }
            return xmlMessage.HasAttachments();
        }

        public bool HasAttachments()
        {
            string strAttachmentPath = GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            if (strAttachmentPath != null && strAttachmentPath.Length > 0)
            {
                return true;
            }
            return false;
        }

        private bool PutAttachment(XmlAttachment attachment)
        {
            if (String.IsNullOrEmpty(attachment.Value))
                return false;

            if (attachment.Format == XmlAttachment.XmlAttachmentFormats.Path)
            {
                if (String.IsNullOrEmpty(attachment.Name))
                    attachment.Name = Path.GetFileName(attachment.Value);

                bool bRetVal = true;
                string strAttachments = GetAttachmentPaths();
                // Legacy attachments are kept as one ';'-separated path list. The surrounding ';'
                // make the match whole-entry only, ignoring case, so adding a path that is already
                // listed does not repeat it.
                if (string.IsNullOrEmpty(strAttachments) ||
                    (";" + strAttachments + ";").IndexOf(";" + attachment.Value + ";", StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    // When strAttachments is empty, TrimEnd returns "" and the null check that
                    // follows never fires.
                    strAttachments = strAttachments.TrimEnd(new char[] { ' ', ';' });
                    if ((strAttachments == null) || (strAttachments == ""))
                    {
                        strAttachments = attachment.Value;
                        if (!HasNode("mm_message/mm_attachments/item/@name"))
                        {
                            bRetVal &= AddNodeRecursive("mm_message/mm_attachments/item/@name", "attachments");
                        }
                    }
                    else
                    {
                        strAttachments += ";";
                        strAttachments += attachment.Value;
                    }

                    bRetVal &= PutNode("mm_message/mm_attachments/item/@type", "path");
                    bRetVal &= PutNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments);
                }

                if (!bRetVal)
                    return false;
            }
            
            if (!HasNode("mm_message/mm_attachments"))
            {
                AddElement("mm_message", "mm_attachments");
            }
            // Structured attachments are keyed by content_id if one is given, and by name
            // otherwise. The same name with different content ids gives separate entries.
            if (!String.IsNullOrEmpty(attachment.ContentID))
            {
                string xpath = string.Format("mm_message/mm_attachments/attachment[@content_id={0}]", EncodeValueForXPath(attachment.ContentID));
                if (!HasNode(xpath + "/value"))
                {
                    string raw = string.Format("<attachment content_id=\"{0}\"><value></value></attachment>", EncodeXMLString(attachment.ContentID));
                    if (!AddRawXml("mm_message/mm_attachments", raw))
                        return false;
                }

                if (!PutAttribute(xpath, "name", attachment.Name))
                    return false;
                if (!PutAttribute(xpath, "type", attachment.Format.ToString().ToLower()))
                    return false;
                if (!String.IsNullOrEmpty(attachment.MimeType) && !PutAttribute(xpath, "mime_type", attachment.MimeType))
                    return false;
                if (!PutAttribute(xpath, "flags", ((int)attachment.Flags).ToString()))
                    return false;
                return PutElement(xpath, "value", attachment.Value);
            }
            else
            {
                string xpath = string.Format("mm_message/mm_attachments/attachment[@name={0}]", EncodeValueForXPath(attachment.Name));
                if (!HasNode(xpath + "/value"))
                {
                    string raw = string.Format("<attachment name=\"{0}\"><value></value></attachment>", EncodeXMLString(attachment.Name));
                    if (!AddRawXml("mm_message/mm_attachments", raw))
                        return false;
                }

                if (!PutAttribute(xpath, "type", attachment.Format.ToString().ToLower()))
                    return false;
                if (!String.IsNullOrEmpty(attachment.MimeType) && !PutAttribute(xpath, "mime_type", attachment.MimeType))
                    return false;
                if (!PutAttribute(xpath, "flags", ((int)attachment.Flags).ToString()))
                    return false;
                return PutElement(xpath, "value", attachment.Value);
            }
        }

        public bool PutAttachments(IEnumerable<XmlAttachment> listAttachments)
        {
            // The whole attachment section is replaced, not merged. Processing stops at the first
            // failure, leaving the attachments written so far.
            RemoveNode("mm_message/mm_attachments");

            foreach (XmlAttachment att in listAttachments)
            {
                if(!PutAttachment(att))
                    return false;
            }
            return true;
        }

        public IEnumerable<XmlAttachment> GetAttachments()
        {
            var ret = new List<XmlAttachment>();

            XmlNodeList nodelist = m_xmlDocument.SelectNodes("mm_message/mm_attachments/attachment");
            // Structured attachment elements take precedence. The legacy path list is read only
            // when there are none.
            if (nodelist != null && nodelist.Count > 0)
            {
                foreach (XmlNode node in nodelist)
                {
                    if(!(node is XmlElement))
                        continue;

                    XmlElement element = node as XmlElement;
                    XmlAttribute attr = element.Attributes["name"];
                    XmlAttribute attr2 = element.Attributes["content_id"];
                    XmlAttribute attr3 = element.Attributes["type"];
                    XmlAttribute attr4 = element.Attributes["mime_type"];
                    XmlAttribute attr5 = element.Attributes["flags"];

                    if (attr == null || String.IsNullOrEmpty(attr.Value))
                        continue;

                    XmlNodeList nodelist2 = element.GetElementsByTagName("value");
                    if(nodelist2 == null || nodelist2.Count == 0)
                        continue;

                    XmlAttachment attachment = new XmlAttachment();
                    attachment.Name = attr.Value;
                    attachment.Value = nodelist2[0].InnerXml;
                    attachment.Format = XmlAttachment.XmlAttachmentFormats.Path;
                    if (attr2 != null)
                        attachment.ContentID = attr2.Value;
                    if (attr4 != null)
                        attachment.MimeType = attr4.Value;

                    if (attr3 != null)
                    {
                        try
                        {
                            // If type or flags cannot be parsed, the value set above is kept: Path
                            // for the format, and the default for the flags.
                            attachment.Format = (XmlAttachment.XmlAttachmentFormats)Enum.Parse(typeof(XmlAttachment.XmlAttachmentFormats), attr3.Value, true);
                        }
                        catch
                        {
                        }
                    }
                    if (attr5 != null)
                    {
                        try
                        {
                            attachment.Flags = (XmlAttachment.XmlAttachmentFlags)Enum.Parse(typeof(XmlAttachment.XmlAttachmentFlags), attr5.Value);
                        }
                        catch
                        {
                        }
                    }

                    ret.Add(attachment);
                }
                return ret;
            }

            string attachments = GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            if (!String.IsNullOrEmpty(attachments))
            {
                foreach (string path in attachments.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries))
                {
                    string p = path.Trim(new char[] { ' ', '\r', '\n', '\t' });
                    if(!String.IsNullOrEmpty(p))
                        ret.Add(new XmlAttachment(p));
                }
            }
            return ret;
        }

        public string GetAttachmentPaths()
        {
            string attachments = GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
            if (!string.IsNullOrEmpty(attachments))
            {
                return attachments;
            }
            return string.Empty;
        }
        /// <summary>
        /// Gets the message priority set on message.
        /// </summary>
        /// <returns></returns>
        public XMLMessagePriorities.MessagePriority GetMessagePriority()
        {
            int nPriority = GetNodeIntValue("mm_message/mm_header/@priority");
            XMLMessagePriorities.MessagePriority priority;
            // A missing or unparseable priority gives Low. Any other integer is cast without a
            // range check.
            if (nPriority == -1)
            {
                priority = XMLMessagePriorities.MessagePriority.Low;
            }
            else
            {
                priority = (XMLMessagePriorities.MessagePriority)nPriority;
            }
            return priority;
        }

        /// <summary>
        /// Splits the address string.
        /// </summary>
        /// <param name="strAddress">The address string.</param>
        /// <param name="strTo">To address.</param>
        /// <param name="strCc">CC address.</param>
        /// <param name="strBcc">Blind cc address.</param>
        public static void SplitAddressString(string strAddress, out string strTo, out string strCc, out string strBcc)
        {
            strTo = String.Empty;
            strCc = String.Empty;
            strBcc = String.Empty;

            string lowerAddress = strAddress.ToLower();
            // A string with no "to:" marker that does not start with "cc" or "bcc" is treated as a
            // bare To list starting at position 0.
            int nPos = lowerAddress.IndexOf("to:");
            if (nPos < 0)
            {
                if (lowerAddress.Length < 3 || lowerAddress.Substring(0, 2) != "cc" && lowerAddress.Substring(0, 3) != "bcc")
                {
                    nPos = 0;
                }
            }
            int nPosBcc = lowerAddress.IndexOf("bcc:");
            int nPosCc = lowerAddress.IndexOf("cc:");
            if (nPosCc > 0)
            {
                // The "cc:" inside "bcc:" is found one character after the bcc position. In that
                // case the search moves past the bcc marker, so bcc is not read as cc.
                if (nPosCc == nPosBcc + 1)
                {
                    nPosCc = lowerAddress.IndexOf("cc:", nPosBcc + 4);
                }
            }
            if (nPos >= 0)
            {
                int p = lowerAddress.Length;
                // Each part runs until the nearest later marker among the other two, or to the
                // end. For "to:a;cc:b" the To part is "to:a;" and it is trimmed to "a".
                if (nPosCc > nPos && (nPosBcc < nPos || nPosCc < nPosBcc))
                {
                    p = nPosCc;
                }
                else if (nPosBcc > nPos && (nPosCc < nPos || nPosBcc < nPosCc))
                {
                    p = nPosBcc;
                }
                strTo = strAddress.Substring(nPos, p - nPos);
                strTo = strTo.Trim(new char[] { ' ', ';' }); // ';' not specs compliant, but many add one.
                // The marker is removed by a case-sensitive Replace, so an upper-case "TO:"
                // survives in the result even though the positions were found case-insensitively.
                strTo = strTo.Replace("to:", "");
            }
            if (nPosCc >= 0)
            {
                int p = lowerAddress.Length;
                if (nPos > nPosCc && (nPosBcc < nPosCc || nPos < nPosBcc))
                {
                    p = nPos;
                }
                else if (nPosBcc > nPosCc && (nPos < nPosCc || nPosBcc < nPos))
                {
                    p = nPosBcc;
                }
                strCc = strAddress.Substring(nPosCc, p - nPosCc);
                strCc = strCc.Trim(new char[] { ' ', ';' }); // ';' not specs compliant, but many add one.
                strCc = strCc.Replace("cc:", "");
            }
            if (nPosBcc >= 0)
            {
                int p = lowerAddress.Length;
                if (nPos > nPosBcc && (nPosCc < nPosBcc || nPos < nPosCc))
                {
                    p = nPos;
                }
                else if (nPosCc > nPosBcc && (nPos < nPosBcc || nPosCc < nPos))
                {
                    p = nPosCc;
                }
                strBcc = strAddress.Substring(nPosBcc, p - nPosBcc);
                strBcc = strBcc.Trim(new char[] { ' ', ';' }); // ';' not specs compliant, but many add one.
                strBcc = strBcc.Replace("bcc:", "");
            }
        }
        /// <summary>
        /// Creates the address string.
        /// </summary>
        /// <param name="strTo">To address.</param>
        /// <param name="strCc">CC address.</param>
        /// <param name="strBcc">Blind cc address.</param>
        /// <param name="bAddAlwaysPrefixTo">if set to <c>true</c> [add always prefix to].</param>
        /// <returns></returns>
        public static string CreateAddressString(string strTo, string strCc, string strBcc, bool bAddAlwaysPrefixTo)
        {
            strTo = strTo.Trim(new char[] { ' ', ';' });
            strTo = strTo.Replace("to:", "");

            if (strCc != null)
            {
                strCc = strCc.Trim(new char[] { ' ', ';' }); // ';' not specs compliant, but many add one.
                strCc = strCc.Replace("cc:", "");
            }
            if (strBcc != null)
            {
                strBcc = strBcc.Trim(new char[] { ' ', ';' }); // ';' not specs compliant, but many add one.
                strBcc = strBcc.Replace("bcc:", "");
            }
            // With no Cc or Bcc, the To part has a prefix only on request. For ("a", null, null,
            // false) the result is "a".
            if (string.IsNullOrEmpty(strCc) && string.IsNullOrEmpty(strBcc))
            {
                if (bAddAlwaysPrefixTo)
                {
                    return "to:" + strTo;
                }
                else
                {
                    return strTo;
                }
            }
            string strAddress = "";
            if (!string.IsNullOrEmpty(strTo))
            {
                strAddress = "to:" + strTo;
            }

            if (!string.IsNullOrEmpty(strCc))
            {
                if (!string.IsNullOrEmpty(strAddress))
                {
                    strAddress += ";";
                }
                strAddress += "cc:" + strCc;
            }

            if (!string.IsNullOrEmpty(strBcc))
            {
                if (!string.IsNullOrEmpty(strAddress))
                {
                    strAddress += ";";
                }
                strAddress += "bcc:" + strBcc;
            }
            return strAddress;
        }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <returns></returns>
        public DateTime? GetTimestamp()
        {
            return GetNodeDateTimeValue("mm_message/mm_header/@timestamp");
        }
        /// <summary>
        /// Sets the timestamp.
        /// </summary>
        /// <param name="dtTimestamp">The time stamp.</param>
        /// <returns>True on success, false on failure</returns>
        public bool SetTimestamp(DateTime dtTimestamp)
        {
            return PutNode("mm_message/mm_header/@timestamp", dtTimestamp);
        }
        /// <summary>
        /// Datetimes to string.
        /// </summary>
        /// <param name="dtTimeStamp">The time stamp.</param>
        /// <returns></returns>
        public static string DateTimeToString(DateTime dtTimeStamp)
        {
            return dtTimeStamp.ToString(MM_DATE_TIME_FORMAT);
        }
        /// <summary>
        /// Datetimes from string.
        /// </summary>
        /// <param name="strDateTime">The STR date time.</param>
        /// <returns></returns>
        public static DateTime? DateTimeFromString(string strDateTime)
        {
            DateTime result;
            // Parsing uses the current culture and accepts any format it understands, not only
            // MM_DATE_TIME_FORMAT. Null or unparseable input gives null.
            if(DateTime.TryParse(strDateTime, out result))
                return result;
            return null;
        }

        /// <summary>
        /// Additional utility functions
        /// </summary>
        /// <param name="strXPath"></param>
        /// <returns></returns>
        public XmlNode SelectSingleNode(string strXPath)
        {
            try
            {
                // An empty document, as after RemoveAll, has no root element. Every lookup then
                // returns null, so all Get methods report "missing" and all Put and Add methods
                // return false.
                XmlNode mainNode = m_xmlDocument.DocumentElement;
                if (mainNode == null)
                {
                    return null;
                }
                // Every XPath is evaluated against the root element with a "self::" prefix, so
                // callers write paths that start with the root name, as in "mm_message/mm_header".
                // The query becomes "self::mm_message/mm_header". A path that does not start with
                // the root element's name matches nothing.
                return mainNode.SelectSingleNode("self::" + strXPath, m_xmlNamespaceManager);
            }
            catch (XPathException)
            {
                return null;
            }
            catch (XsltException)
            {
                // An XsltException here usually means a prefix that is not yet in the namespace
                // manager. The code registers every namespace declared in the document and retries
                // once. A second failure returns null.
                AddAllNamespacesToManager();
                try
                {
                    return m_xmlDocument.DocumentElement.SelectSingleNode("self::" + strXPath, m_xmlNamespaceManager);
                }
                catch (XsltException)
                {
                    return null;
                }
            }
        }

        protected void AddAllNamespacesToManager()
        {
            XmlHelper.AddAllNamespacesToManager(m_xmlDocument, m_xmlNamespaceManager);
        }

        /// <summary>
        /// Gets config parameter names.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <returns></returns>
        public string[] GetConfigParamNames(string strConfigGroup)
        {
            return GetParamNames(string.Format(MM_CONFIG_GROUP, strConfigGroup));
        }
        /// <summary>
        /// Gets config list parameter names.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <returns></returns>
        public string[] GetConfigListParamNames(string strConfigGroup, string strListName)
        {
            return GetParamNames(string.Format(MM_CONFIG_LIST_DESCRIPTOR, strConfigGroup, strListName));
        }
        /// <summary>
        /// Gets param names.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <returns></returns>
        private string[] GetParamNames(string strXPath)
        {
            List<string> listParamNames = new List<string>();
            XmlNode node = SelectSingleNode(strXPath);
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name != "param") continue;
                // This throws if a param has no type or name attribute, and also if the group path
                // does not exist, because node is then null.
                if (child.Attributes["type"].Value == "LIST") continue;
                listParamNames.Add(child.Attributes["name"].Value);
            }
            return listParamNames.ToArray();
        }

        public int GetConfigListItemID(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue)
        {
            XmlNode node = SelectSingleNode(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strListItemName));
            if (node == null || node.Name != "value") return -1;
            node = node.ParentNode;
            if (node == null || node.Name != "param") return -1;
            node = node.ParentNode;
            if (node == null || node.Name != "list_member") return -1;
            XmlAttribute attr = node.Attributes["id"];
            if (attr == null) return -1;
            int nRetVal = -1;
            // A non-numeric id makes TryParse set the result to 0, not -1.
            int.TryParse(attr.Value, out nRetVal);
            return nRetVal;
        }

        public int GetConfigListItemID(string strConfigGroup, string strListName, int nListItemPos)
        {
            string xpath = string.Format(MM_CONFIG_LIST_MEMBER_BY_POS_MEMBER_ID, strConfigGroup, strListName, nListItemPos);
            return GetNodeIntValue(xpath);
        }

        public Guid GetConfigListItemGuid(string strConfigGroup, string strListName, int nListItemPos)
        {
            string xpath = string.Format(MM_CONFIG_LIST_MEMBER_BY_POS_MEMBER_GUID, strConfigGroup, strListName, nListItemPos);
            string strGuid = GetNodeValue(xpath);
            if (!string.IsNullOrEmpty(strGuid))
            {
                try
                {
                    return new Guid(strGuid);
                }
                catch { }
            }
            return Guid.Empty;
        }

        public bool SetConfigListItemGuid(string strConfigGroup, string strListName, int nListItemPos, Guid guid)
        {
            string xpath = string.Format(MM_CONFIG_LIST_MEMBER_BY_POS_MEMBER_GUID, strConfigGroup, strListName, nListItemPos);
            return PutNode(xpath, guid.ToString());
        }

        public bool SetConfigListItemOperation(string strConfigGroup, string strListName, int nID, string strOperation)
        {
            string xpath = string.Format(MM_CONFIG_LIST_MEMBER_BY_ID, strConfigGroup, strListName, nID);
            return PutAttribute(xpath, "operation", strOperation);
        }

        /// <summary>
        /// Get parameter type.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <returns></returns>
        public string GetConfigListParamType(string strConfigGroup, string strListName, string strParamName)
        {
            return GetNodeValue(string.Format(MM_CONFIG_LIST_PARAM_TYPE, strConfigGroup, strListName, strParamName));
        }
        /// <summary>
        /// Get parameter type.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <returns></returns>
        public string GetConfigParamType(string strConfigGroup, string strParamName)
        {
            return GetNodeValue(string.Format(MM_CONFIG_PARAM_TYPE, strConfigGroup, strParamName));
        }

        /// <summary>
        /// Gets the config list item string.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strListItemName">The list item name.</param>
        /// <param name="strListItemValue">The list item value.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public string GetConfigListItemString(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue, string strItem)
        {
            return GetNodeValue(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strItem));
        }
        /// <summary>
        /// Gets the config list item string.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nListPosition">The list item position.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public string GetConfigListItemString(string strConfigGroup, string strListName, int nListPosition, string strItem)
        {
            return GetNodeValue(string.Format(MM_CONFIG_LIST_MEMBER_BY_POS_PARAM_VALUE,
                strConfigGroup, strListName, nListPosition, strItem));
        }
        /// <summary>
        /// Gets the config list item XML.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strListItemName">The list item name.</param>
        /// <param name="strListItemValue">The list item value.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public string GetConfigListItemXml(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue, string strItem)
        {
            return GetInnerXml(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strItem));
        }
        /// <summary>
        /// Gets the config list item XML.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nListPosition">The list item position.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public string GetConfigListItemXml(string strConfigGroup, string strListName, int nListPosition, string strItem)
        {
            return GetInnerXml(string.Format(MM_CONFIG_LIST_MEMBER_BY_POS_PARAM_VALUE,
                strConfigGroup, strListName, nListPosition, strItem));
        }
        /// <summary>
        /// Gets the config list item int.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strListItemName">The list item name.</param>
        /// <param name="strListItemValue">The list item value.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public int GetConfigListItemInt(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue, string strItem)
        {
            return GetNodeIntValue(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strItem));
        }
        /// <summary>
        /// Gets the config list item int.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nListPosition">The list item position.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public int GetConfigListItemInt(string strConfigGroup, string strListName, int nListPosition, string strItem)
        {
            return GetNodeIntValue(string.Format(MM_CONFIG_LIST_MEMBER_BY_POS_PARAM_VALUE,
                strConfigGroup, strListName, nListPosition, strItem));
        }
        /// <summary>
        /// Gets the config param string.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <returns></returns>
        public string GetConfigParamString(string strName)
        {
            return GetNodeValue(string.Format(MM_CONFIG_PARAM_VALUE, strName));
        }
        /// <summary>
        /// Gets the config param XML.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <returns></returns>
        public string GetConfigParamXml(string strName)
        {
            return GetInnerXml(string.Format(MM_CONFIG_PARAM_VALUE, strName));
        }
        /// <summary>
        /// Gets the config param int.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <returns></returns>
        public int GetConfigParamInt(string strName)
        {
            return GetNodeIntValue(string.Format(MM_CONFIG_PARAM_VALUE, strName));
        }
        /// <summary>
        /// Sets the config param string.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public bool SetConfigParamString(string strName, string strValue)
        {
            return PutNode(string.Format(MM_CONFIG_PARAM_VALUE, strName), strValue);
        }
        /// <summary>
        /// Sets the config param int.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="nValue">The value.</param>
        /// <returns></returns>
        public bool SetConfigParamInt(string strName, int nValue)
        {
            return PutNode(string.Format(MM_CONFIG_PARAM_VALUE, strName), string.Format("{0}", nValue));
        }
        /// <summary>
        /// Puts the config list item string.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strListItemName">The list item name.</param>
        /// <param name="strListItemValue">The list item value.</param>
        /// <param name="strItem">The item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <returns></returns>
        public bool SetConfigListItemString(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue, string strItem, string strItemValue)
        {
            return PutNode(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strItem), strItemValue);
        }
        /// <summary>
        /// Puts the config list item int.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strListItemName">The list item name.</param>
        /// <param name="strListItemValue">The list item value.</param>
        /// <param name="strItem">The item.</param>
        /// <param name="nItemValue">The item value.</param>
        /// <returns></returns>
        public bool SetConfigListItemInt(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue, string strItem, int nItemValue)
        {
            return PutNode(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strItem), nItemValue.ToString());
        }
        /// <summary>
        /// Puts the config list item string.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nListItemID">The list item ID.</param>
        /// <param name="strItem">The item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <returns></returns>
        public bool SetConfigListItemString(string strConfigGroup, string strListName,
            int nListItemID, string strItem, string strItemValue)
        {
            return PutNode(string.Format(MM_CONFIG_LIST_MEMBER_BY_ID_PARAM_VALUE,
                strConfigGroup, strListName, nListItemID, strItem), strItemValue);
        }
        /// <summary>
        /// Puts the config list item int.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nListItemID">The list item ID.</param>
        /// <param name="strItem">The item.</param>
        /// <param name="nItemValue">The item value.</param>
        /// <returns></returns>
        public bool SetConfigListItemInt(string strConfigGroup, string strListName,
            int nListItemID, string strItem, int nItemValue)
        {
            return PutNode(string.Format(MM_CONFIG_LIST_MEMBER_BY_ID_PARAM_VALUE,
                strConfigGroup, strListName, nListItemID, strItem), nItemValue.ToString());
        }
        /// <summary>
        /// Puts the config list item XML.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strListItemName">The list item name.</param>
        /// <param name="strListItemValue">The list item value.</param>
        /// <param name="strItem">The item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <returns></returns>
        public bool SetConfigListItemXml(string strConfigGroup, string strListName,
            string strListItemName, string strListItemValue, string strItem, string strItemValue)
        {
            return PutRawXml(string.Format(MM_CONFIG_LIST_MEMBER_BY_NAME_PARAM_VALUE,
                strConfigGroup, strListName, strListItemName, strListItemValue, strItem), strItemValue);
        }
        /// <summary>
        /// Puts the config list item XML.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nListItemID">The list item ID.</param>
        /// <param name="strItem">The item.</param>
        /// <param name="strItemValue">The item value.</param>
        /// <returns></returns>
        public bool SetConfigListItemXml(string strConfigGroup, string strListName,
            int nListItemID, string strItem, string strItemValue)
        {
            return PutRawXml(string.Format(MM_CONFIG_LIST_MEMBER_BY_ID_PARAM_VALUE,
                strConfigGroup, strListName, nListItemID, strItem), strItemValue);
        }
        /// <summary>
        /// Adds the config list.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <returns></returns>
        public bool AddConfigList(string strConfigGroup, string strListName)
        {
            // The list parameter is built as param(type=LIST)/value/list_descriptor. Each step
            // needs the one before it, so the chain stops at the first failure.
            return AddRawXml(string.Format(MM_CONFIG_GROUP, strConfigGroup), string.Format("<param name=\"{0}\" type=\"LIST\"/>", EncodeXMLString(strListName))) &&
                AddElement(string.Format(MM_CONFIG_PARAM, strConfigGroup, strListName), "value") &&
                AddElement(string.Format(MM_CONFIG_PARAM_GROUP_VALUE, strConfigGroup, strListName), "list_descriptor");
        }
        /// <summary>
        /// Removes the config param.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <returns></returns>
        public bool RemoveConfigParam(string strConfigGroup, string strListName)
        {
            return RemoveNode(string.Format(MM_CONFIG_PARAM, strConfigGroup, strListName));
        }
        public bool AddConfigListMember(string strConfigGroup, string strListName, int nID)
        {
            return AddRawXml(string.Format(MM_CONFIG_PARAM_GROUP_VALUE, strConfigGroup, strListName), string.Format("<list_member id=\"{0}\" />", nID));
        }
        /// <summary>
        /// Adds the config list item.
        /// </summary>
        /// <param name="strConfigGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="nID">The ID.</param>
        /// <param name="strItem">The item.</param>
        /// <returns></returns>
        public bool AddConfigListItem(string strConfigGroup, string strListName, int nID, string strItem)
        {
            // The param shell is added without a value element. PutNode then adds an empty value,
            // so the item reads as "".
            return AddRawXml(string.Format(MM_CONFIG_LIST_MEMBER_BY_ID, strConfigGroup, strListName, nID),
                    string.Format("<param name=\"{0}\" />", EncodeXMLString(strItem))) &&
                    PutNode(string.Format(MM_CONFIG_LIST_MEMBER_BY_ID_PARAM_VALUE, strConfigGroup, strListName, nID, strItem), "");
        }

        /// <summary>
        /// Adds the config param.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <param name="strName">The name.</param>
        /// <param name="nShow">The show.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool AddConfigParam(string strXPath, string strName, int nShow, object value)
        {
            return AddConfigParam(strXPath, strName, nShow, "", "", "", value);
        }
        /// <summary>
        /// Adds the config param.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <param name="strName">The name.</param>
        /// <param name="nShow">The show.</param>
        /// <param name="strDisplay">The display.</param>
        /// <param name="strDescription">The description.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool AddConfigParam(string strXPath, string strName, int nShow, string strDisplay, string strDescription, object value)
        {
            return AddConfigParam(strXPath, strName, nShow, "", strDisplay, strDescription, value);
        }
        /// <summary>
        /// Adds the config param.
        /// </summary>
        /// <param name="strXPath">The XPath.</param>
        /// <param name="strName">The name.</param>
        /// <param name="nShow">The show.</param>
        /// <param name="strDefault">The default.</param>
        /// <param name="strDisplay">The display.</param>
        /// <param name="strDescription">The description.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool AddConfigParam(string strXPath, string strName, int nShow, string strDefault, string strDisplay, string strDescription, object value)
        {
            XmlNode node = SelectSingleNode(strXPath);
            if (node == null)
            {
                return false;
            }
            if (!(node is XmlElement))
            {
                return false;
            }
            string strType = "";
            string strValue = "";
            // A string that parses as an XML document is stored unescaped with type XML. Any other
            // string is escaped and stored with type STRING.
            if (value is string)
            {
                strValue = value.ToString();
                XmlDocument xmldoc = new XmlDocument();
                try
                {
                    xmldoc.LoadXml(strValue);
                    if (xmldoc.FirstChild is XmlDeclaration)
                    {
                        xmldoc.RemoveChild(xmldoc.FirstChild);
                        strValue = xmldoc.OuterXml;
                    }
                    strType = "XML";
                }
                catch (Exception)
                {
                    strType = "STRING";
                    strValue = EncodeXMLString(strValue);
                }
            }
            else if (value is bool)
            {
                strValue = Convert.ToInt32((bool)value).ToString();
                strType = "BOOLEAN";
            }
            else if (value is int)
            {
                strValue = value.ToString();
                strType = "INTEGER";
            }
            else if (value is DateTime)
            {
                DateTime dtValue = (DateTime)value;
                // DateTime values from year 1, such as default(DateTime), are stored as an empty
                // value. Other dates use the current culture's format, not MM_DATE_TIME_FORMAT.
                if (dtValue.Year != 1) strValue = value.ToString();
                strType = "DATETIME";
            }
            else if (value is CXMLMessage)
            {
                XmlDocument msgdoc = (value as CXMLMessage).GetXmlDocument();
                strValue = msgdoc.DocumentElement != null ? msgdoc.DocumentElement.OuterXml : "";
                strType = "XML";
            }

            try
            {
                XmlElement param = m_xmlDocument.CreateElement("param");
                XmlAttribute paramname = m_xmlDocument.CreateAttribute("name");
                paramname.Value = strName;
                param.Attributes.Append(paramname);
                if (strDefault.Length > 0)
                {
                    XmlAttribute paramdefault = m_xmlDocument.CreateAttribute("default");
                    paramdefault.Value = strDefault;
                    param.Attributes.Append(paramdefault);
                }
                XmlAttribute paramshow = m_xmlDocument.CreateAttribute("show");
                paramshow.Value = nShow.ToString();
                param.Attributes.Append(paramshow);
                XmlAttribute paramtype = m_xmlDocument.CreateAttribute("type");
                paramtype.Value = strType;
                param.Attributes.Append(paramtype);
                if (strDisplay.Length > 0)
                {
                    XmlElement display = m_xmlDocument.CreateElement("display");
                    display.InnerText = strDisplay;
                    param.AppendChild(display);
                }
                if (strDescription.Length > 0)
                {
                    XmlElement description = m_xmlDocument.CreateElement("description");
                    description.InnerText = strDescription;
                    param.AppendChild(description);
                }
                XmlElement paramvalue = m_xmlDocument.CreateElement("value");
                // Assigning InnerXml parses the value, which is why non-XML strings were escaped
                // above. Value types not handled above leave it empty with an empty type.
                paramvalue.InnerXml = strValue;
                param.AppendChild(paramvalue);
                node.AppendChild(param);
            }
            catch (XPathException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the config parameter attribute value.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <returns></returns>
        public string GetConfigParamAttributeValue(string strGroup, string strParamName, string strAttributeName)
        {
            string strXPath = string.Format(MM_CONFIG_PARAM_ATTRIBUTE, strGroup, strParamName, strAttributeName);
            return GetNodeValue(strXPath);
        }
        /// <summary>
        /// Gets the config parameter attribute value.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <returns></returns>
        public int GetConfigParamAttributeIntValue(string strGroup, string strParamName, string strAttributeName)
        {
            string strXPath = string.Format(MM_CONFIG_PARAM_ATTRIBUTE, strGroup, strParamName, strAttributeName);
            return GetNodeIntValue(strXPath);
        }

        /// <summary>
        /// Puts the config parameter attribute.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public bool PutConfigParamAttribute(string strGroup, string strParamName, string strAttributeName, string strValue)
        {
            // Null becomes "", because creating a text node or attribute value with null is
            // avoided here.
            if (strValue == null)
            {
                strValue = string.Empty;
            }
            string strXPath = string.Format(MM_CONFIG_PARAM_ATTRIBUTE, strGroup, strParamName, strAttributeName);
            return PutNode(strXPath, strValue);
        }
        /// <summary>
        /// Puts the config list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strValues">The values.</param>
        /// <returns></returns>
        public bool PutConfigListParamValues(string strGroup, string strParamName, string strValues)
        {
            // Overloads without a list name always use the list "Services".
            return PutConfigListParamValues(strGroup, "Services", strParamName, strValues);
        }
        /// <summary>
        /// Puts the config list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strValues">The values.</param>
        /// <returns></returns>
        public bool PutConfigListParamValues(string strGroup, string strListName, string strParamName, string strValues)
        {
            return PutConfigListParamAttribute(strGroup, strListName, strParamName, "values", strValues);
        }
        /// <summary>
        /// Gets the config list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <returns></returns>
        public string GetConfigListParamValues(string strGroup, string strParamName)
        {
            return GetConfigListParamValues(strGroup, "Services", strParamName);
        }
        /// <summary>
        /// Gets the config list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <returns></returns>
        public string GetConfigListParamValues(string strGroup, string strListName, string strParamName)
        {
            return GetConfigListParamAttributeValue(strGroup, strListName, strParamName, "values");
        }
        /// <summary>
        /// Puts the config list param attribute.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public bool PutConfigListParamAttribute(string strGroup, string strParamName, string strAttributeName, string strValue)
        {
            return PutConfigListParamAttribute(strGroup, "Services", strParamName, strAttributeName, strValue);
        }
        /// <summary>
        /// Puts the config list param attribute.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public bool PutConfigListParamAttribute(string strGroup, string strListName, string strParamName, string strAttributeName, string strValue)
        {
            if (strValue == null)
            {
                strValue = string.Empty;
            }
            string strXPath = string.Format(MM_CONFIG_LIST_PARAM_ATTRIBUTE, strGroup, strListName, strParamName, strAttributeName);
            return PutNode(strXPath, strValue);
        }
        /// <summary>
        /// Gets the config list param attribute value.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <returns></returns>
        public string GetConfigListParamAttributeValue(string strGroup, string strParamName, string strAttributeName)
        {
            return GetConfigListParamAttributeValue(strGroup, "Services", strParamName, strAttributeName);
        }
        /// <summary>
        /// Gets the config list param attribute value.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <returns></returns>
        public string GetConfigListParamAttributeValue(string strGroup, string strListName, string strParamName, string strAttributeName)
        {
            string strXPath = string.Format(MM_CONFIG_LIST_PARAM_ATTRIBUTE, strGroup, strListName, strParamName, strAttributeName);
            return GetNodeValue(strXPath);
        }

        /// <summary>
        /// Puts the config sub list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strValues">The values.</param>
        /// <returns></returns>
        public bool PutConfigSubListParamValues(string strGroup, string strSubListName, string strParamName, string strValues)
        {
            return PutConfigSubListParamValues(strGroup, "Services", strSubListName, strParamName, strValues);
        }
        /// <summary>
        /// Puts the config sub list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strValues">The values.</param>
        /// <returns></returns>
        public bool PutConfigSubListParamValues(string strGroup, string strListName, string strSubListName, string strParamName, string strValues)
        {
            return PutConfigSubListParamAttribute(strGroup, strListName, strSubListName, strParamName, "values", strValues);
        }
        /// <summary>
        /// Gets the config sub list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <returns></returns>
        public string GetConfigSubListParamValues(string strGroup, string strSubListName, string strParamName)
        {
            return GetConfigSubListParamValues(strGroup, "Services", strSubListName, strParamName);
        }
        /// <summary>
        /// Gets the config sub list param values.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <returns></returns>
        public string GetConfigSubListParamValues(string strGroup, string strListName, string strSubListName, string strParamName)
        {
            return GetConfigSubListParamAttributeValue(strGroup, strListName, strSubListName, strParamName, "values");
        }
        /// <summary>
        /// Puts the config sub list param attribute.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public bool PutConfigSubListParamAttribute(string strGroup, string strSubListName, string strParamName, string strAttributeName, string strValue)
        {
            return PutConfigSubListParamAttribute(strGroup, "Services", strSubListName, strParamName, strAttributeName, strValue);
        }
        /// <summary>
        /// Puts the config sub list param attribute.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public bool PutConfigSubListParamAttribute(string strGroup, string strListName, string strSubListName, string strParamName, string strAttributeName, string strValue)
        {
            if (strValue == null)
            {
                strValue = string.Empty;
            }
            string strXPath = string.Format(MM_CONFIG_SUBLIST_PARAM_ATTRIBUTE, strGroup, strListName, strSubListName, strParamName, strAttributeName);
            return PutNode(strXPath, strValue);
        }
        /// <summary>
        /// Gets the config sub list param attribute value.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <returns></returns>
        public string GetConfigSubListParamAttributeValue(string strGroup, string strSubListName, string strParamName, string strAttributeName)
        {
            return GetConfigSubListParamAttributeValue(strGroup, "Services", strSubListName, strParamName, strAttributeName);
        }
        /// <summary>
        /// Gets the config sub list param attribute value.
        /// </summary>
        /// <param name="strGroup">The config group.</param>
        /// <param name="strListName">Name of the list.</param>
        /// <param name="strSubListName">Name of the sub list.</param>
        /// <param name="strParamName">Name of the param.</param>
        /// <param name="strAttributeName">Name of the attribute.</param>
        /// <returns></returns>
        public string GetConfigSubListParamAttributeValue(string strGroup, string strListName, string strSubListName, string strParamName, string strAttributeName)
        {
            string strXPath = string.Format(MM_CONFIG_SUBLIST_PARAM_ATTRIBUTE, strGroup, strListName, strSubListName, strParamName, strAttributeName);
            return GetNodeValue(strXPath);
        }

        public bool PutConfigParam(string name, string display, string description, string type, 
                                   int webshow, string defaultValue = null)
        {
            if(string.IsNullOrWhiteSpace(name))
                return false;

            string xpath = string.Format("mm_message/mm_config/param[@name={0}]", EncodeValueForXPath(name));

            // A missing param is created as a new param element that carries the name attribute.
            // The path is then selected again by name.
            if (!HasNode(xpath) &&
                !AddAttributeRecursive("mm_message/mm_config/param", "name", name))
                return false;

            return PutElement(xpath, "display", display) &&
                   PutElement(xpath, "description", description) &&
                   PutAttribute(xpath, "type", type) &&
                   PutAttribute(xpath, "webshow", webshow.ToString()) &&
                   PutAttribute(xpath, "default", defaultValue);
        }

        public bool PutConfigParamValues(string name, IDictionary<string,string> valueDisplayPairs)
        {
            // Each pair becomes "key - display", and the pairs are joined with ';'. {1:"A", 2:"B"}
            // gives "1 - A;2 - B".
            IEnumerable<string> values = valueDisplayPairs.Select(p => p.Key + " - " + p.Value);
            return PutConfigParamValues(name, values);
        }

        public bool PutConfigParamValues(string name, IEnumerable<string> values)
        {
            if (string.IsNullOrWhiteSpace(name) || values == null)
                return false;

            string xpath = string.Format("mm_message/mm_config/param[@name={0}]", EncodeValueForXPath(name));
            return PutAttribute(xpath, "values", string.Join(";", values));
        }

        public bool PutConfigListParam(string group, string list, string name, string display, string description, 
                                       string type, int webshow, string defaultValue = null)
        {
            if (string.IsNullOrWhiteSpace(group) || string.IsNullOrWhiteSpace(list) || string.IsNullOrWhiteSpace(name))
                return false;

            string xpath = string.Format(MM_CONFIG_LIST_PARAM_BY_NAME, group, list, name);

            if (!HasNode(xpath))
            {
                string node = string.Format(MM_CONFIG_LIST_PARAM, group, list, name);
                if(!AddAttributeRecursive(node, "name", name))
                    return false;
            }

            return PutElement(xpath, "display", display) &&
                   PutElement(xpath, "description", description) &&
                   PutAttribute(xpath, "type", type) &&
                   PutAttribute(xpath, "webshow", webshow.ToString()) &&
                   PutAttribute(xpath, "default", defaultValue);
        }

        public bool PutConfigListParamValues(string group, string list, string name, IDictionary<string, string> valueDisplayPairs)
        {
            IEnumerable<string> values = valueDisplayPairs.Select(p => p.Key + " - " + p.Value);
            return PutConfigListParamValues(group, list, name, values);
        }

        public bool PutConfigListParamValues(string group, string list, string name, IEnumerable<string> values)
        {
            if (string.IsNullOrWhiteSpace(name) || values == null)
                return false;

            string xpath = string.Format(MM_CONFIG_LIST_PARAM_BY_NAME, group, list, name);
            return PutAttribute(xpath, "values", string.Join(";", values));
        }
        #endregion Methods
        #region ISerializable Members
        /// <summary>
        /// Only the XML text is serialized. FormatXml and AppSpecific are not restored, so they
        /// fall back to their defaults.
        /// </summary>
        protected CXMLMessage(SerializationInfo info, StreamingContext context)
        {
            m_xmlDocument = new XmlDocument();
            m_xmlNamespaceManager = new XmlNamespaceManager(m_xmlDocument.NameTable);
            string strXml = (string)info.GetValue("XML", typeof(string));
            // A null or malformed payload fails here, and the failure is reported as a
            // SerializationException.
            if (!SetXml(strXml))
            {
                throw new SerializationException("Could not deserialize xml");
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("XML", GetXml(""));
        }
        #endregion ISerializable Members
        #region Create Messages

        public static CXMLMessage CreateMessage(string strType, string strSubtype, string strServiceFrom, string strServiceTo)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml("<?xml version=\"1.0\"?><mm_message><mm_header/></mm_message>");
            xmlMessage.PutNode(@"mm_message/mm_header/@type", strType);
            xmlMessage.PutNode(@"mm_message/mm_header/@subtype", strSubtype);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_to", strServiceTo);
            return xmlMessage;
        }
        /// <summary>
        /// Creates an instance of <see cref="CXMLMessage"/> with mm_header type user and subtype outbound
        /// </summary>
        /// <returns></returns>
        public static CXMLMessage CreateUserMessage()
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            if (xmlMessage.SetXml(Templates.MM_USER_MESSAGE))
            {
                return xmlMessage;
            }
            return null;
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type user
        /// </summary>
        /// <param name="strSubType">messages subtype. Defines direction, where this message will be routed to.</param>
        /// <param name="strServiceFrom">Service which sends this message</param>
        /// <param name="strServiceTo">Service, where message should be delivered</param>
        /// <param name="strFrom">Posix-address from</param>
        /// <param name="strTo">Posix-address to</param>
        /// <param name="strSubject">Subject of message</param>
        /// <param name="strMessageText">Message text</param>
        /// <param name="timeStamp">Timestamp</param>
        /// <param name="nOptions">Message options (see MMMessageOptions)</param>
        /// <param name="nIndex">part of the message - for internal use only</param>
        /// <param name="nSessionId">session ID if message belongs to a session</param>
        /// <param name="strStringReference">used for referencing a message</param>
        /// <param name="strUsername">username</param>
        /// <param name="strPassword">password</param>
        /// <param name="nPriority">message priority 0-999</param>
        /// <param name="nSysOptions">system options</param>
        /// <returns>reference to the newly created message</returns>
        public static CXMLMessage CreateUserMessage(string strSubType, string strServiceFrom, string strServiceTo,
            string strFrom, string strTo, string strSubject, string strMessageText, DateTime timeStamp, int nOptions,
            int nIndex, int nSessionId, string strStringReference, string strUsername, string strPassword,
            int nPriority, int nSysOptions)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml(Templates.MM_USER_MESSAGE);
            // The template already has the subtype "outbound". It is overwritten only for
            // "inbound", matched without regard to case, so any other value leaves it outbound.
            if (strSubType.ToLower().CompareTo("inbound") == 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@subtype", "inbound");
            }
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_to", strServiceTo);
            xmlMessage.PutNode(@"mm_message/mm_header/@from", strFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@to", strTo);
            // This throws on a null subject, string reference or username, because Length is read
            // without a null check.
            if (strSubject.Length != 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@subject", strSubject);
            }
            xmlMessage.PutNode(@"mm_message/mm_body", strMessageText);
            if (timeStamp != DateTime.MinValue)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@timestamp", timeStamp.ToString(MM_DATE_TIME_FORMAT));
            }
            xmlMessage.PutNode(@"mm_message/mm_header/@msg_options", string.Format("{0}", nOptions));
            if (nIndex != 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@index", string.Format("{0}", nIndex));
            }
            if (nSessionId != 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@sessionid", string.Format("{0}", nSessionId));
            }
            if (strStringReference.Length != 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@strref", strStringReference);
            }
            if (strUsername.Length != 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@username", strUsername);
                xmlMessage.PutNode(@"mm_message/mm_header/@password", strPassword);
            }
            // A negative priority leaves the attribute unset, so GetMessagePriority reports Low.
            if (nPriority >= 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@priority", string.Format("{0}", nPriority));
            }
            if (nSysOptions != 0)
            {
                xmlMessage.PutNode(@"mm_message/mm_header/@sys_options", string.Format("{0}", nSysOptions));
            }
            return xmlMessage;
        }

        public static CXMLMessage CreateUserMessageMMS()
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            if (xmlMessage.SetXml(Templates.MM_USER_MESSAGE_MMS))
            {
                return xmlMessage;
            }
            return null;
        }
        /// <summary>
        /// creates an instance of <see cref="CXMLMessage"/> with mm_header type status and subtype inbound
        /// </summary>
        /// <returns></returns>
        public static CXMLMessage CreateStatusMessage()
        {
            return CreateStatusMessage(0, "", "", "", 0, "", XmlMessageTimeDefault, 0, "");
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type status
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="strServiceFrom"></param>
        /// <param name="strServiceTo"></param>
        /// <param name="strStatus"></param>
        /// <param name="nResultCode"></param>
        /// <param name="strDescription"></param>
        /// <param name="timeStamp"></param>
        /// <param name="nSessionId"></param>
        /// <param name="strStrRef"></param>
        /// <returns></returns>
        public static CXMLMessage CreateStatusMessage(int nIndex, string strServiceFrom, string strServiceTo,
            string strStatus, int nResultCode, string strDescription, DateTime timeStamp, int nSessionId,
            string strStrRef)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml(Templates.MM_STATUS_MESSAGE);
            xmlMessage.PutNode(@"mm_message/mm_header/@index", string.Format("{0}", nIndex));
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_to", strServiceTo);
            xmlMessage.PutNode(@"mm_message/mm_status/@status", strStatus);
            xmlMessage.PutNode(@"mm_message/mm_status/@resultcode", string.Format("{0}", nResultCode));
            xmlMessage.PutNode(@"mm_message/mm_status/description", strDescription);
            xmlMessage.PutNode(@"mm_message/mm_header/@timestamp", timeStamp.ToString(MM_DATE_TIME_FORMAT));
            xmlMessage.PutNode(@"mm_message/mm_header/@sessionid", string.Format("{0}", nSessionId));
            xmlMessage.PutNode(@"mm_message/mm_header/@strref", strStrRef);
            return xmlMessage;
        }
        /// <summary>
        /// creates an instance of <see cref="CXMLMessage"/> with mm_header type info and subtype inbound
        /// </summary>
        /// <returns></returns>
        public static CXMLMessage CreateInfoMessage()
        {
            return CreateInfoMessage("", "", "information", "", 0);
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type info and subtype inbound
        /// </summary>
        /// <param name="strServiceFrom"></param>
        /// <param name="strInfoType"></param>
        /// <param name="strSubject"></param>
        /// <param name="strDescription"></param>
        /// <param name="nErrorCode"></param>
        /// <returns></returns>
        public static CXMLMessage CreateInfoMessage(string strServiceFrom, string strInfoType, string strSubject,
            string strDescription, int nErrorCode)
        {
            return CreateInfoMessage(strServiceFrom, strInfoType, strSubject, strDescription, nErrorCode, XmlMessageTimeDefault);
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type info and subtype inbound
        /// </summary>
        /// <param name="strServiceFrom"></param>
        /// <param name="strInfoType"></param>
        /// <param name="strSubject"></param>
        /// <param name="strDescription"></param>
        /// <param name="nErrorCode"></param>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static CXMLMessage CreateInfoMessage(string strServiceFrom, string strInfoType, string strSubject,
            string strDescription, int nErrorCode, DateTime timeStamp)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml(Templates.MM_INFO_MESSAGE);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@timestamp", timeStamp.ToString(MM_DATE_TIME_FORMAT));
            xmlMessage.PutNode(@"mm_message/mm_info/@status", strInfoType);
            xmlMessage.PutNode(@"mm_message/mm_info/@identifier", strSubject);
            xmlMessage.PutNode(@"mm_message/mm_info/description", strDescription);
            xmlMessage.PutNode(@"mm_message/mm_info/@errorcode", nErrorCode.ToString());
            return xmlMessage;
        }

        public static CXMLMessage CreateInfoMessage(string strServiceFrom, string strInfoType, string strSubject,
            string strDescription, int nErrorCode, InfoMessages.EventCategories eventCategory)
        {
            CXMLMessage xmlMessage = CreateInfoMessage(strServiceFrom, strInfoType, strSubject, strDescription, nErrorCode);
            xmlMessage.PutNode(@"mm_message/mm_info/@category", eventCategory.ToString());
            return xmlMessage;
        }

        public static CXMLMessage CreateInfoMessage(string strServiceFrom, string strInfoType, string strSubject,
            string strDescription, int nErrorCode, int nReferenceID, InfoMessages.EventCategories eventCategory)
        {
            CXMLMessage xmlMessage = CreateInfoMessage(strServiceFrom, strInfoType, strSubject, strDescription, nErrorCode, eventCategory);
            xmlMessage.PutNode(@"mm_message/mm_info/@referenceid", nReferenceID.ToString());
            return xmlMessage;
        }

        public static CXMLMessage CreateInfoMessage(string strServiceFrom, string strInfoType, string strSubject,
            string strDescription, int nErrorCode, int nReferenceID, InfoMessages.EventCategories eventCategory, DateTime timeStamp)
        {
            CXMLMessage xmlMessage = CreateInfoMessage(strServiceFrom, strInfoType, strSubject, strDescription, nErrorCode, timeStamp);
            xmlMessage.PutNode(@"mm_message/mm_info/@referenceid", nReferenceID.ToString());
            xmlMessage.PutNode(@"mm_message/mm_info/@category", eventCategory.ToString());
            return xmlMessage;
        }

        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type config
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="strSubType"></param>
        /// <param name="strServiceFrom"></param>
        /// <param name="strServiceTo"></param>
        /// <param name="strConfigType"></param>
        /// <param name="strConfigResult"></param>
        /// <param name="strDescription"></param>
        /// <returns></returns>
        public static CXMLMessage CreateConfigMessage(int nIndex, string strSubType, string strServiceFrom,
            string strServiceTo, string strConfigType, string strConfigResult, string strDescription)
        {
            return CreateConfigMessage(nIndex, strSubType, strServiceFrom, strServiceTo, strConfigType, strConfigResult, strDescription, XmlMessageTimeDefault, 0, "");
        }

        public static CXMLMessage CreateConfigRequest(string strServiceFrom, string strServiceTo)
        {
            return CreateConfigMessage(0, "inbound", strServiceFrom, strServiceTo, "request", "", "", XmlMessageTimeDefault, 0, "");
        }

        public static CXMLMessage CreateConfigResult(CXMLMessage xmlConfigRequest, string strResult, string strDescription)
        {
            // The reply swaps service_from and service_to and copies the correlation fields index,
            // sessionid and strref. A missing index or sessionid comes back as -1.
            int nIndex = xmlConfigRequest.GetNodeIntValue("mm_message/mm_header/@index");
            int nSessionId = xmlConfigRequest.GetNodeIntValue("mm_message/mm_header/@sessionid");
            string strStrRef = xmlConfigRequest.GetNodeValue("mm_message/mm_header/@strref");
            string strServiceTo = xmlConfigRequest.GetNodeValue("mm_message/mm_header/@service_to");
            string strServiceFrom = xmlConfigRequest.GetNodeValue("mm_message/mm_header/@service_from");
            return CreateConfigMessage(nIndex, "outbound", strServiceTo, strServiceFrom, "result", strResult, strDescription, XmlMessageTimeDefault, nSessionId, strStrRef);
        }

        public static CXMLMessage CreateConfigMessage(int nIndex, string strSubType, string strServiceFrom,
            string strServiceTo, string strConfigType, string strConfigResult, string strDescription,
            DateTime timeStamp, int nSessionId, string strStrRef)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml(Templates.MM_CONFIG_MESSAGE);
            xmlMessage.PutNode(@"mm_message/mm_header/@index", string.Format("{0}", nIndex));
            xmlMessage.PutNode(@"mm_message/mm_header/@subtype", strSubType);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_to", strServiceTo);
            xmlMessage.PutNode(@"mm_message/mm_header/@timestamp", timeStamp.ToString(MM_DATE_TIME_FORMAT));
            xmlMessage.PutNode(@"mm_message/mm_header/@sessionid", string.Format("{0}", nSessionId));
            xmlMessage.PutNode(@"mm_message/mm_header/@strref", strStrRef);
            xmlMessage.PutNode(@"mm_message/mm_config/@type", strConfigType);
            xmlMessage.PutNode(@"mm_message/mm_config/@result", strConfigResult);
            xmlMessage.PutNode(@"mm_message/mm_config/description", strDescription);
            return xmlMessage;
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type command
        /// </summary>
        /// <returns></returns>
        public static CXMLMessage CreateCommandMessage()
        {
            return CreateCommandMessage(0, "", "", "", "", "", XmlMessageTimeDefault, 0, "");
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type command
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="strServiceFrom"></param>
        /// <param name="strServiceTo"></param>
        /// <param name="strCommandName"></param>
        /// <returns></returns>
        public static CXMLMessage CreateCommandMessage(int nIndex, string strServiceFrom, string strServiceTo,
            string strCommandName)
        {
            return CreateCommandMessage(nIndex, strServiceFrom, strServiceTo, strCommandName, "", "", XmlMessageTimeDefault, 0, "");
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type command
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="strServiceFrom"></param>
        /// <param name="strServiceTo"></param>
        /// <param name="strCommandName"></param>
        /// <param name="strUsername"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public static CXMLMessage CreateCommandMessage(int nIndex, string strServiceFrom, string strServiceTo, 
            string strCommandName, string strUsername, string strPassword)
        {
            return CreateCommandMessage(nIndex, strServiceFrom, strServiceTo, strCommandName, strUsername, strPassword, XmlMessageTimeDefault, 0, "");
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type command and subtype outbound
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="strServiceFrom"></param>
        /// <param name="strServiceTo"></param>
        /// <param name="strCommandName"></param>
        /// <param name="strUsername"></param>
        /// <param name="strPassword"></param>
        /// <param name="timeStamp"></param>
        /// <param name="nSessionId"></param>
        /// <param name="strStrRef"></param>
        /// <returns></returns>
        public static CXMLMessage CreateCommandMessage(int nIndex, string strServiceFrom, string strServiceTo, 
            string strCommandName, string strUsername, string strPassword, DateTime timeStamp, int nSessionId, string strStrRef)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml(Templates.MM_COMMAND_MESSAGE);
            xmlMessage.PutNode(@"mm_message/mm_header/@index", string.Format("{0}", nIndex));
            xmlMessage.PutNode(@"mm_message/mm_header/@subtype", "outbound");
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_to", strServiceTo);
            xmlMessage.PutNode(@"mm_message/mm_header/@timestamp", timeStamp.ToString(MM_DATE_TIME_FORMAT));
            xmlMessage.PutNode(@"mm_message/mm_header/@sessionid", string.Format("{0}", nSessionId));
            xmlMessage.PutNode(@"mm_message/mm_header/@strref", strStrRef);
            xmlMessage.PutNode(@"mm_message/mm_header/@username", strUsername);
            xmlMessage.PutNode(@"mm_message/mm_header/@password", strPassword);
            xmlMessage.PutNode(@"mm_message/mm_command/@name", strCommandName);
            // Command and event messages are serialized without indenting, so whitespace in values
            // is not changed by GetXml.
            xmlMessage.FormatXml = false;
            return xmlMessage;
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type event and subtype inbound
        /// </summary>
        /// <returns></returns>
        public static CXMLMessage CreateEventMessage()
        {
            return CreateEventMessage("", "", "", "", 0, "", "", "");
        }
        /// <summary>
        /// Creates a new instance of <see cref="CXMLMessage"/> with mm_header type event and subtype inbound
        /// </summary>
        /// <param name="strServiceFrom"></param>
        /// <param name="strServiceTo"></param>
        /// <param name="strEventType"></param>
        /// <param name="strEventName"></param>
        /// <param name="nSessionId"></param>
        /// <param name="strStrRef"></param>
        /// <param name="strUsername"></param>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public static CXMLMessage CreateEventMessage(string strServiceFrom, string strServiceTo, string strEventType, 
            string strEventName, long nSessionId, string strStrRef, string strUsername, string strPassword)
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            xmlMessage.SetXml(Templates.MM_EVENT_MESSAGE);
            xmlMessage.PutNode(@"mm_message/mm_header/@subtype", "inbound");
            xmlMessage.PutNode(@"mm_message/mm_header/@service_from", strServiceFrom);
            xmlMessage.PutNode(@"mm_message/mm_header/@service_to", strServiceTo);
            xmlMessage.PutNode(@"mm_message/mm_header/@timestamp", XmlMessageTimeDefault.ToString(MM_DATE_TIME_FORMAT));
            xmlMessage.PutNode(@"mm_message/mm_header/@sessionid", string.Format("{0}", nSessionId));
            xmlMessage.PutNode(@"mm_message/mm_header/@strref", strStrRef);
            xmlMessage.PutNode(@"mm_message/mm_header/@username", strUsername);
            xmlMessage.PutNode(@"mm_message/mm_header/@password", strPassword);
            xmlMessage.PutNode(@"mm_message/mm_event/@type", strEventType);
            xmlMessage.PutNode(@"mm_message/mm_event/@name", strEventName);
            xmlMessage.FormatXml = false;
            return xmlMessage;
        }
        /// <summary>
        /// Creates XML message from given XML element.
        /// </summary>
        /// <param name="xmlElement">XML element used for initialization.</param>
        /// <returns></returns>
        public static CXMLMessage CreateXmlMessage(XmlElement xmlElement)
        {
            if (xmlElement == null)
            {
                return null;
            }
            return CreateXmlMessage(xmlElement.OuterXml);
        }
        /// <summary>
        /// Creates XML message from given XML string. If the given string is not valid XML message 
        /// null will be returned.
        /// </summary>
        /// <param name="strXML">XML string used for initialization.</param>
        /// <returns></returns>
        public static CXMLMessage CreateXmlMessage(string strXML)
        {
            if (strXML == null)
            {
                return null;
            }
            CXMLMessage xmlMessage = new CXMLMessage();
            // Malformed XML returns null. Well-formed XML without an mm_header is still accepted;
            // use IsValid to check for one.
            if (!xmlMessage.SetXml(strXML))
            {
                return null;
            }
            return xmlMessage;
        }

        #endregion
    }
}
