/*
 * Builds and edits XSL stylesheets held as XML messages. The two factory methods emit a Y/N
 * condition sheet and an mm_message transform skeleton, and both declare the apos variable that
 * XslHelper's $apos-based concat expressions depend on. Reading goes through GetXslWhenTest,
 * GetXslValueOfSelect and GetNodeInnerObjects, which turn xsl:value-of select attributes into
 * XslSelection objects. Writing goes through AddXslValueOf and AddXslCopyOf. LoopThroughAllMMXml
 * fills a transform skeleton with a value-of for each mm_header attribute and copy-of elements for
 * the message sections, adding only what is missing. The constructors bind the xsl prefix on the
 * inherited namespace manager, and the xsl-prefixed XPath strings used throughout are written
 * against that binding.
 */
using System;
using System.Linq;
using System.Xml;
using Evtaria.Xml;

namespace Evtaria.Xml.Xsl
{
    public class XslDocument : CXMLMessage
    {
        /// <summary>
        /// Namespace URI given to each XSL element this class creates, and bound to XSL_PREFIX in
        /// both constructors.
        /// </summary>
        public const string XSL_NAMESPACE = "http://www.w3.org/1999/XSL/Transform";
        public const string XSL_PREFIX = "xsl";
        /// <summary>
        /// Name of the stylesheet variable that holds a lone apostrophe.
        /// XslHelper.GetXslApostropheEncoding writes references to it as $apos, so any sheet that
        /// contains such expressions must declare it, as both factory documents do.
        /// </summary>
        public const string XSL_APOS_VARIABLE_NAME = "apos";

        public XslDocument()
            : base()
        {
            // Registers the xsl prefix before any XML is loaded, so paths such as
            // xsl:stylesheet/xsl:template can be used on this instance.
            this.XmlNamespaceManager.AddNamespace(
                XSL_PREFIX,
                XSL_NAMESPACE);
        }

        public XslDocument(
            string strXsl)
            : base()
        {
            this.XmlNamespaceManager.AddNamespace(
                XSL_PREFIX,
                XSL_NAMESPACE);

            // Text that SetXml rejects raises XmlException, so this constructor does not return an
            // instance for rejected input.
            if (!this.SetXml(strXsl))
            {
                throw (new XmlException(
                    "XSL is invalid"));
            }
        }

        /// <summary>
        /// Builds a text-output stylesheet whose root template prints Y from its xsl:when branch or
        /// N from xsl:otherwise, and which declares $apos as one apostrophe. The when test is read
        /// back through GetXslWhenTest.
        /// </summary>
        public static XslDocument CreateRuleConditionDocument()
        {
            string strXslDocument =
                String.Empty +
                (@"<xsl:stylesheet version="
                + @"""1.0"" xmlns:xsl="
                + @"""" + XslDocument.XSL_NAMESPACE + @""">") +
                @"<xsl:output method=""text""/>" +
                (@"<xsl:variable name="
                + @"""" + XslDocument.XSL_APOS_VARIABLE_NAME + @""">") +
                @"<xsl:text disable-output-escaping=""yes"">&apos;</xsl:text>" +
                @"</xsl:variable>" +
                @"<xsl:template match=""/"">" +
                @"<xsl:choose>" +
                @"<xsl:when>" +
                @"Y" +
                @"</xsl:when>" +
                @"<xsl:otherwise>" +
                @"N" +
                @"</xsl:otherwise>" +
                @"</xsl:choose>" +
                @"</xsl:template>" +
                @"</xsl:stylesheet>";
            XslDocument xslDocument = new XslDocument();
            xslDocument.SetXml(
                strXslDocument);

            return xslDocument;
        }

        /// <summary>
        /// Builds an indented XML-output stylesheet whose root template emits an mm_message with an
        /// empty mm_header. LoopThroughAllMMXml fills this skeleton, and XslSelection.ParseXsl uses
        /// it as scratch space.
        /// </summary>
        public static XslDocument CreateRuleTransformDocument()
        {
            string strXslDocument =
                @"<xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">" +
                @"<xsl:output indent=""yes"" method=""xml""/>" +
                String.Format(
                "<xsl:variable name=\"{0}\">",
                XslDocument.XSL_APOS_VARIABLE_NAME) +
                @"<xsl:text disable-output-escaping=""yes"">&apos;</xsl:text>" +
                @"</xsl:variable>" +
                @"<xsl:template match=""/"">" +
                @"<mm_message>" +
                @"<mm_header></mm_header>" +
                @"</mm_message>" +
                @"</xsl:template>" +
                @"</xsl:stylesheet>";
            XslDocument xslDocument = new XslDocument();
            xslDocument.SetXml(
                strXslDocument);

            return xslDocument;
        }

        /// <summary>
        /// Reads the text value at strXPath and passes it to XslConditionGroup.Parse without
        /// further checks.
        /// </summary>
        public XslConditionGroup GetXslWhenTest(
            string strXPath)
        {
            string strWhenTest = this.GetNodeValue(
                strXPath);

            return XslConditionGroup.Parse(
                strWhenTest);
        }

        /// <summary>
        /// Returns null when no node matches strXPath. Otherwise the private overload parses the
        /// matched node's select attribute.
        /// </summary>
        public XslSelection GetXslValueOfSelect(
            string strXPath)
        {
            XslSelection xslSelection = null;
            XmlNode xmlNode = this.SelectSingleNode(
                strXPath);
            if (xmlNode != null)
            {
                xslSelection =
                    this.GetXslValueOfSelect(
                    xmlNode);
            }

            return xslSelection;
        }

        /// <summary>
        /// Returns null for a node without a select attribute. Otherwise XslSelection.Parse runs on
        /// the raw value, and any XslSelectionFormatException it throws reaches the caller.
        /// </summary>
        XslSelection GetXslValueOfSelect(
            XmlNode node)
        {
            XmlAttribute xmlAttribute = node.Attributes[
                "select"];
            if (xmlAttribute == null)
            {
                return null;
            }

            return XslSelection.Parse(
                xmlAttribute.Value);
        }

        /// <summary>
        /// Same as the two-argument overload, with whitespace nodes excluded.
        /// </summary>
        public System.Collections.ArrayList GetNodeInnerObjects(
            string strXPath)
        {
            return this.GetNodeInnerObjects(
                strXPath, false);
        }

        /// <summary>
        /// Returns the children of the first node at strXPath, in document order, as a mixed list.
        /// Each element whose local name is value-of adds an XslSelection, or null when it has no
        /// select; each text node adds a string. Other elements, comments and plain whitespace are
        /// skipped, and a missing node yields an empty list. Example: &lt;xsl:attribute
        /// name="to"&gt;+&lt;xsl:value-of select="a/b"/&gt;&lt;/xsl:attribute&gt; gives ["+",
        /// selection of a/b].
        /// </summary>
        public System.Collections.ArrayList GetNodeInnerObjects(
            string strXPath,
            bool bIncludeWhitespace)
        {
            System.Collections.ArrayList arrayListChildNodes =
                new System.Collections.ArrayList();

            XmlNode node = this.SelectSingleNode(
                strXPath);
            if (node == null)
            {
                return arrayListChildNodes;
            }

            foreach (XmlNode childNode in
                node.ChildNodes)
            {
                if (childNode.NodeType ==
                    XmlNodeType.Element)
                {
                    // Matches on the local name only, so the prefix and namespace of the value-of
                    // element are not checked.
                    if (childNode.LocalName ==
                        "value-of")
                    {
                        arrayListChildNodes.Add(
                            this.GetXslValueOfSelect(
                            childNode));
                    }
                }
                else if (childNode.NodeType ==
                         XmlNodeType.Text)
                {
                    arrayListChildNodes.Add(
                        childNode.InnerText);
                }
                else if (bIncludeWhitespace)
                {
                    // Only SignificantWhitespace nodes are kept; nodes of type Whitespace are
                    // dropped even when the flag is set.
                    if (childNode.NodeType ==
                        XmlNodeType.SignificantWhitespace)
                    {
                        arrayListChildNodes.Add(
                            childNode.InnerText);
                    }
                }
            }

            return arrayListChildNodes;
        }

        /// <summary>
        /// Appends a new xsl:value-of with the given select as the last child of the first node at
        /// strXPath. Returns false only when that node is missing. There is no duplicate check, so
        /// two calls add two elements.
        /// </summary>
        public bool AddXslValueOf(
            string strXPath,
            string strSelectParamValue)
        {
            XmlDocument xmlDocument = this.GetXmlDocument();
            XmlNode node = this.SelectSingleNode(
                strXPath);
            if (node == null)
            {
                return false;
            }

            // The element is created in XSL_NAMESPACE, so the XSLT processor treats it as an
            // instruction rather than as a literal result element.
            XmlElement xslValueElement = xmlDocument.CreateElement(
                "xsl:value-of", XslDocument.XSL_NAMESPACE);
            xslValueElement.SetAttribute(
                "select", strSelectParamValue);
            node.AppendChild(
                xslValueElement);

            return true;
        }

        /// <summary>
        /// Works like AddXslValueOf but for xsl:copy-of, and refuses duplicates. Returns false when
        /// the parent already holds a copy-of with the same select, or when the parent is missing.
        /// </summary>
        public bool AddXslCopyOf(
            string strXPath,
            string strSelectParamValue)
        {
            XmlDocument xmlDocument = this.GetXmlDocument();
            // Example: parent xsl:stylesheet/xsl:template/mm_message with select
            // mm_message/mm_body gives
            // xsl:stylesheet/xsl:template/mm_message/xsl:copy-of[@select="mm_message/mm_body"].
            // The select text is placed between double quotes as is.
            string strXPathValueOf =
                String.Format(
                "{0}/xsl:copy-of[@select=\"{1}\"]",
                strXPath,
                strSelectParamValue);
            if (this.SelectSingleNode(
                strXPathValueOf) != null)
            {
                return false;
            }
            XmlNode node = this.SelectSingleNode(
                strXPath);
            if (node == null)
            {
                return false;
            }

            XmlElement xslValueElement = xmlDocument.CreateElement(
                "xsl:copy-of", XslDocument.XSL_NAMESPACE);
            xslValueElement.SetAttribute(
                "select", strSelectParamValue);
            node.AppendChild(
                xslValueElement);

            return true;
        }

        /// <summary>
        /// Fills the transform skeleton with both attachments and timestamp included.
        /// </summary>
        public void LoopThroughAllMMXml()
        {
            LoopThroughAllMMXml(true);
        }

        /// <summary>
        /// Keeps the timestamp mapping included.
        /// </summary>
        public void LoopThroughAllMMXml(bool bAttachmentsField)
        {
			LoopThroughAllMMXml(bAttachmentsField, true);
        }

        /// <summary>
        /// Adds the parts of a full mm_message copy that the stylesheet lacks. First, for each
        /// header attribute whose xsl:attribute node is absent, it creates the node through
        /// AddNodeRecursive and puts a value-of of the same input attribute inside it. Next come
        /// copy-of elements for the body, attachments, meta and event sections. Last, meta items
        /// are copied into an existing literal mm_meta. Nodes already present are left untouched,
        /// so mappings already in the sheet survive and repeated calls add nothing.
        /// </summary>
        public void LoopThroughAllMMXml(bool bAttachmentsField, bool bIncludeTimestamp)
        {
            CXMLMessage.CreateUserMessage();


            // Flat list of pairs. Each even entry is the input attribute to read, and the odd
            // entry after it is the stylesheet node that outputs it. The loops below rely on this
            // pairing.
            string[] arrayMMHeaderNodes = new string[]{
				"mm_message/mm_header/@subtype",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subtype\"]",

				"mm_message/mm_header/@type",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"type\"]",

				"mm_message/mm_header/@index",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"index\"]",

				"mm_message/mm_header/@sessionid",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"sessionid\"]",

				"mm_message/mm_header/@service_from",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_from\"]",

				"mm_message/mm_header/@service_to",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_to\"]",

                "mm_message/mm_header/@to",
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"to\"]",

                "mm_message/mm_header/@from",
                "xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"from\"]",

				"mm_message/mm_header/@strref",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"strref\"]",

				"mm_message/mm_header/@subject",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"subject\"]",

				"mm_message/mm_header/@msg_options",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"msg_options\"]",

				"mm_message/mm_header/@priority",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]",

				"mm_message/mm_header/@validity",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"validity\"]",

				"mm_message/mm_header/@timestamp",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"timestamp\"]",

				"mm_message/mm_header/@rere_to",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"rere_to\"]",

				"mm_message/mm_header/@credits",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"credits\"]",

				"mm_message/mm_header/@billcode",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"billcode\"]",

				"mm_message/mm_header/@username",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"username\"]",

				"mm_message/mm_header/@password",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"password\"]",

				"mm_message/mm_header/@trigger_index",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"trigger_index\"]",

				"mm_message/mm_header/@service_opposite",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_opposite\"]",
                
				"mm_message/mm_header/@sys_options",
				"xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"sys_options\"]"
			};

			// Drops the timestamp pair by removing at the same index twice, because the first
			// removal shifts the stylesheet path into that slot. For example, the pair at 26 and
			// 27 goes with two RemoveAt(26) calls.
			if (!bIncludeTimestamp)
			{
				System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>(arrayMMHeaderNodes);

				for (int nIndex = 0; nIndex < lst.Count; nIndex++)
				{
					if (lst[nIndex].Equals("mm_message/mm_header/@timestamp"))
					{
						// Remove attribute
						// Remove stylesheet node next
						lst.RemoveAt(nIndex);
						lst.RemoveAt(nIndex);

						break;
					}
				}

				arrayMMHeaderNodes = lst.ToArray();
			}


            // Pairs of an input section and the path of a literal element for that section inside
            // the stylesheet's mm_message.
            string[] arrayMMNodes = new string[]{
                "mm_message/mm_body",
                "xsl:stylesheet/xsl:template/mm_message/mm_body",
                
                "mm_message/mm_attachments",
                "xsl:stylesheet/xsl:template/mm_message/mm_attachments",

                "mm_message/mm_meta",
                "xsl:stylesheet/xsl:template/mm_message/mm_meta",

                "mm_message/mm_event",
                "xsl:stylesheet/xsl:template/mm_message/mm_event"
            };

            // Without the attachments field, the list is rebuilt minus the attachments pair, so no
            // copy-of for mm_attachments is added.
            if (!bAttachmentsField)
            {
                arrayMMNodes = new string[]{
                "mm_message/mm_body",
                "xsl:stylesheet/xsl:template/mm_message/mm_body",
                
                "mm_message/mm_meta",
                "xsl:stylesheet/xsl:template/mm_message/mm_meta",

                "mm_message/mm_event",
                "xsl:stylesheet/xsl:template/mm_message/mm_event"
                };    
            }

            // A single pair in the reverse order of the others: the stylesheet node comes first
            // and the select path second.
            string[] arrayMMNodesFromPrefix = {
                "xsl:stylesheet/xsl:template/mm_message/mm_meta",
                "mm_message/mm_meta/item" };
                
            // iterate over all MM xml fields
            for (int nIndex = 0; nIndex < arrayMMHeaderNodes.Length - 1; nIndex += 2)
            {
                // Using Length - 1 as the loop bound keeps nIndex + 1 in range; an unpaired last
                // entry would be ignored.
                string strValue = arrayMMHeaderNodes[nIndex];
                string strNode = arrayMMHeaderNodes[nIndex + 1];

                // Only missing sheet nodes get a value-of.
                if (!this.HasNode(
                    strNode))
                {
                    // The value-of is added only when AddNodeRecursive reports that it created the
                    // node. For example, the subject pair yields the subject attribute node
                    // containing <xsl:value-of select="mm_message/mm_header/@subject"/>.
                    if (this.AddNodeRecursive(strNode))
                    {
                        this.AddXslValueOf(
                            strNode, strValue);
                    }
                }
            }

            for (int nIndex = 0; nIndex < arrayMMNodes.Length - 1; nIndex += 2)
            {
                string strMMNode = arrayMMNodes[nIndex];
                string strMMXslCopyOfNode =
                    arrayMMNodes[nIndex + 1];

                // A stylesheet that already builds the section as a literal element gets no
                // copy-of for it. Otherwise the copy-of is appended under mm_message after the
                // children already there, and AddXslCopyOf's own duplicate check stops a second
                // one on later calls.
                if (!this.HasNode(
                    strMMXslCopyOfNode))
                {
                    this.AddXslCopyOf(
                        "xsl:stylesheet/xsl:template/mm_message",
                        strMMNode);
                }
            }

            for (int nIndex = 0; nIndex < arrayMMNodesFromPrefix.Length - 1; nIndex += 2)
            {
                string strMMNode = arrayMMNodesFromPrefix[nIndex];
                string strMMXslCopyOfNode =
                    arrayMMNodesFromPrefix[nIndex + 1];

                // The condition is reversed here: the copy-of of mm_message/mm_meta/item is added
                // only when a literal mm_meta element exists, and it is placed inside that
                // element.
                if (this.HasNode(
                    strMMNode))
                {
                    this.AddXslCopyOf(
                        strMMNode,
                        strMMXslCopyOfNode);
                }
            }
        }

    }
}
