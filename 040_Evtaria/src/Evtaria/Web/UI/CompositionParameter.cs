using System;
using System.Xml;
using System.IO;
using Evtaria.Xml.Xsl;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Represents a piece of data of an event
    /// </summary>
    [Serializable()]
    public class CompositionParameter
    {
        #region Constants

        public const string OUTER_TAG      = "span";
        public const string IDENTIFYING_ATTRIBUTE  = "isparam";
        public const string UNIQUE_ID_ATTRIBUTE    = "uniqueid";
        public const string XPATH_ATTRIBUTE        = "xpathattr";
        public const string PLACEHOLDER            = "placeholder";
        public const string PARAMETER_TYPE         = "paramtype";
        
        #endregion

        #region Fields

        private string m_strXPath = null;

        private string m_placeholderDisplayName;
        private string m_placeholderValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new, empty CompositionParameter
        /// </summary>
        public CompositionParameter()
        {
        }

        /// <summary>
        /// Creates a new CompositionParameter with the given selection
        /// </summary>
        /// <param name="selection">selection for this CompositionParameter</param>
        public CompositionParameter(XslSelection selection)
        {
            // When a Selection is set, its non-empty XPath takes precedence over the string XPath.
            Selection = selection;
        }

        /// <summary>
        /// Creates a new CompositionParameter with the given string xpath
        /// (this selection type only gets used in the current client-side implementation,
        /// should get replaced in the future by the Selection constructor)
        /// </summary>
        /// <param name="strXPath">selection string for this CompositionParameter</param>
        public CompositionParameter(string strXPath)
        {
            XPath = strXPath;
        }
        #endregion

        #region Properties

        /// <summary>
        /// String that identifies this parameter
        /// </summary>
        private string m_strUniqueID = Guid.NewGuid().ToString();

        /// <summary>
        /// gets/sets an identifier that can be used for marshalling
        /// </summary>
        public int FieldID { get; set ; }

        /// <summary>
        /// gets/sets an identifier that can be used for marshalling
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// Gets/sets the unique identifier for this CompositionParameter
        /// </summary>
        public string UniqueID
        {
            get
            {
                return m_strUniqueID;
            }
            set
            {
                m_strUniqueID = value;
            }
        }

        /// <summary>
        /// Gets/sets the XPath expression for this CompositionParameter.
        /// If Selection is not null, this property returns the XPath expression of the selection.
        /// </summary>
        public string XPath
        {
            get
            {
                if (Selection != null && !string.IsNullOrEmpty(Selection.XPath))
                {
                    return Selection.XPath;
                }
                else
                {
                    return m_strXPath;
                }
            }
            set
            {
                m_strXPath = value;
            }
        }

        /// <summary>
        /// Private member of <see cref="ParameterType"/>
        /// </summary>
        private CompositionParameterTypes m_parameterType = CompositionParameterTypes.XPathParameter;

        /// <summary>
        /// gets/sets the type of this parameter
        /// </summary>
        public CompositionParameterTypes ParameterType 
        {
            get
            {
                return m_parameterType;
            }
            set
            {
                m_parameterType = value;
            }
        }

        /// <summary>
        /// gets/sets the file path for this parameter
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// (For a file path only). gets/sets the file path without the directory.
        /// </summary>
        public string FilePathDisplay
        {
            get
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    return Path.GetFileName(FilePath.Trim());
                }
                else
                {
                    return "";
                }
            }
        }

        public string PlaceholderDisplayName
        {
            get
            {
                return m_placeholderDisplayName ?? string.Empty;
            }
            set
            {
                m_placeholderDisplayName = value;
            }
        }

        public string PlaceholderValue
        {
            get
            {
                // The stored value is wrapped as " {VALUE} ". Taking off one character at each end
                // leaves "{VALUE}" with its braces, so setting "X" stores " {X} " and the getter
                // returns "{X}".
                if (!string.IsNullOrEmpty(m_placeholderValue) && m_placeholderValue.Length > 2)
                {
                    // Value is embedded in a string of the form " {VALUE} "
                    return m_placeholderValue.Substring(1, m_placeholderValue.Length - 2);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The setter always wraps the value, so even an empty string is stored as " {} "
                // and read back as "{}".
                m_placeholderValue = string.Format(" {{{0}}} ", value);
            }
        }

        /// <summary>
        /// gets/sets the selection (used to distinguish between parameters)
        /// </summary>
        public XslSelection Selection
        {
            get; set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies all values from the given parameter to this parameter's values
        /// </summary>
        /// <param name="param"></param>
        public void CopyFrom(CompositionParameter param)
        {
            // Private fields are copied directly, so a Selection-derived XPath is not flattened
            // into m_strXPath. FieldID and FieldIndex are not copied.
            m_strUniqueID = param.m_strUniqueID;
            m_strXPath = param.m_strXPath;
            Selection = param.Selection;
            m_parameterType = param.m_parameterType;
            FilePath = param.FilePath;
            m_placeholderDisplayName = param.m_placeholderDisplayName;
            m_placeholderValue = param.m_placeholderValue;
        }

        /// <summary>
        /// Gets the content of the given attribute, returning the default value
        /// if the attribute does not exist or is empty.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strAttribute"></param>
        /// <param name="strDefaultValue"></param>
        /// <returns></returns>
        private static string GetAttributeValue(XmlNode node, string strAttribute, string strDefaultValue)
        {
            XmlAttribute attribute = node.Attributes[strAttribute];

            if (attribute == null)
            {
                return strDefaultValue;
            }

            // An attribute that is present but empty is treated the same as a missing one.
            if (string.IsNullOrEmpty(attribute.Value))
            {
                return strDefaultValue;
            }

            return attribute.Value;
        }

        /// <summary>
        /// Parses over the information from the xml data (created by <see cref="CompositionParameterControl"/>).
        /// </summary>
        /// <param name="node">XML node that contains the xml serialization information</param>
        /// <returns></returns>
        public static CompositionParameter Parse(XmlNode node)
        {
            CompositionParameter param = new CompositionParameter();

            int iType;
            // A missing type attribute defaults to "1". A value that is not numeric leaves the
            // type as XPathParameter, while a numeric value is cast to the enum without any range
            // check.
            if (int.TryParse(GetAttributeValue(node, PARAMETER_TYPE, "1"), out iType))
            {
                param.ParameterType = (CompositionParameterTypes)iType;
            }

            param.PlaceholderDisplayName = GetAttributeValue(node, "displayname", string.Empty);
            param.PlaceholderValue = GetAttributeValue(node, PLACEHOLDER, string.Empty);

            string strXPath = GetAttributeValue(node, XPATH_ATTRIBUTE, "");

            // A Selection is always created, even from an empty XPath; the XPath getter then falls
            // back to the string field, which is null here.
            XslSelection selection = new XslSelection(strXPath);
            param.Selection = selection;
            
            // The current GUID is passed as the default, so a node without a uniqueid attribute
            // keeps a freshly generated id, which will not match any stored parameter.
            param.UniqueID = GetAttributeValue(node, UNIQUE_ID_ATTRIBUTE, param.UniqueID);

            return param;
        }
        #endregion
    }
}
