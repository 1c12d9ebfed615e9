/*
 * Reads a ConfigItemBase from a param XML element and supplies static helpers for description text
 * and item collections. Parse first reads the display and description child elements. It then
 * passes each attribute through a Set or Get helper that substitutes a default for empty or
 * unparsable text, copies every attribute into Attributes, and builds WebShowFormats from webshow
 * child elements. Last, it parses value/list_descriptor/param children recursively into
 * ListDescriptor. The overrides in the derived items call this Parse first and then read their own
 * parts of the element.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;


using System.Xml;
using Evtaria.Common.Definitions;
using Evtaria.Xml;

namespace Evtaria.Configuration.Items
{
    public partial class ConfigItemBase
    {
        /// <summary>
        /// Values stays null until Parse or another caller sets it; Attributes is created here so
        /// it is non-null from construction on.
        /// </summary>
        public ConfigItemBase()
        {
            Values = null;
            m_colAttributes = new System.Collections.Specialized.NameValueCollection();
        }


        /// <summary>
        /// Inits members "Values" with the correct data.
        /// strValues is the value stored in the Attribute "values" of the value/param node.
        /// Its of the format "x;y;z" were x,y,z is a sequence of integer values 
        /// seperated by a ';'. 
        /// </summary>
        /// <param name="strValues"></param>
        protected void SetValues(string strValues)
        {
            // RemoveEmptyEntries drops empty pieces: "1;;2;" gives {"1","2"}. An empty attribute,
            // which is what GetAttribute returns when the attribute is missing, gives an empty
            // array rather than null. The pieces are not checked to be integers.
            Values = strValues.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries); 
        }

        protected void SetDisplayAndShowFormat(string strDisplay, string strShow)
        {
            Display = strDisplay;

            if (Display == null)
                Display = "";

            if (strShow == null || strShow == "")
            {
                ShowFormat = WebShowFormat.ShowFormats.Normal;
                strShow = "";
            }
            else
            {
                // Enum.Parse is case-sensitive here and accepts comma-separated flag names. An
                // unknown name throws ArgumentException, which is not caught here and propagates
                // out of Parse.
                ShowFormat = (WebShowFormat.ShowFormats)Enum.Parse(typeof(WebShowFormat.ShowFormats), strShow);
            }

            Display = Display.Trim();

            // A trailing asterisk marks the field as mandatory: " Port * " becomes "Port" with
            // Mandatory added to ShowFormat. For an Unvisible item the asterisk is only removed.
            if (Display.EndsWith("*"))      // Mandatory ?
            {
                Display = Display.Remove(Display.Length - 1);
                Display = Display.Trim();

                if (ShowFormat != WebShowFormat.ShowFormats.Unvisible)
                    ShowFormat |= WebShowFormat.ShowFormats.Mandatory;
            }
        }



        protected void SetDirectionFilter(string strDirectionFilter)
        {
            // An empty attribute and an unknown name both fall back to Sending | Receiving; unlike
            // the show format, parse errors are swallowed here.
            if(string.IsNullOrEmpty(strDirectionFilter))    // default is all
            {
                m_direcionFilter =  Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending | Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving;
                return;
            }

            try
            {
                m_direcionFilter = (Common.Definitions.EnterpriseAlert.MessageProcessingType)Enum.Parse(typeof(Common.Definitions.EnterpriseAlert.MessageProcessingType), strDirectionFilter);
            }
            catch (Exception)
            {
                m_direcionFilter =  Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending | Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving;
            }
        }

        protected void SetInterfaceFilter(string strValueFilter)
        {
            // An empty attribute or an unknown name gives None rather than throwing.
            if (string.IsNullOrEmpty(strValueFilter))    // default is all
            {
                m_interfaceFilter = InterfaceFilters.None;
                return;
            }

            try
            {
                m_interfaceFilter = (InterfaceFilters)Enum.Parse(typeof(InterfaceFilters), strValueFilter);
            }
            catch (Exception)
            {
                m_interfaceFilter = InterfaceFilters.None;
            }
        }


        /// <summary>
        /// Parses the value_type from the XML attribute "type" into the
        /// member variable ValueType.
        /// </summary>
        /// <param name="strValueType"></param>
        protected void SetValueType(string strValueType)
        {
            if (strValueType == null || strValueType == "")
            {
                ValueType = ValueTypes.String;
                return;
            }

            // Matching ignores case, so "Integer" and "INTEGER" both give Integer. Names not in
            // the switch fall back to String, including names of enum members such as password or
            // hex.
            strValueType = strValueType.ToLower();


            switch (strValueType)
            {
                case "integer": ValueType = ValueTypes.Integer; break;
                case "boolean": ValueType = ValueTypes.Boolean; break;
                case "flags": ValueType = ValueTypes.Flags; break;
                case "stringlist": ValueType = ValueTypes.StringList; break;
                case "email": ValueType = ValueTypes.Email; break;
                case "orderedlist": ValueType = ValueTypes.OrderedList; break;
                case "xml": ValueType = ValueTypes.XML; break;
                case "listref": ValueType = ValueTypes.ListRef; break;
                case "double": ValueType = ValueTypes.Double; break;
                case "price": ValueType = ValueTypes.Price; break;
                case "datetime": ValueType = ValueTypes.DateTime; break;
                case "time": ValueType = ValueTypes.Time; break;
                case "moduleaddress": ValueType = ValueTypes.ModuleAddress; break;
                case "connectionstring": ValueType = ValueTypes.ConnectionString; break;
                case "url": ValueType = ValueTypes.URL;break;
                case "senderidlist": ValueType = ValueTypes.SenderIDList; break;
                case "priceset": ValueType = ValueTypes.PriceSet; break;
                case "list": ValueType = ValueTypes.List; break;
                case "timezone": ValueType = ValueTypes.TimeZone; break;
                default: ValueType = ValueTypes.String; break;
            }
        }

        /// <summary>
        ///  xmlElementParam: Points to a param node in the Trimas_conf xml.
        /// </summary>
        /// <param name="strXMLParam"></param>
        /// <returns></returns>
        public virtual bool Parse(System.Xml.XmlElement xmlElementParam)
        {
            //
            // Temporary solution until we get a better implemenation
            // The only reason for assigning this member here is that
            // we want to use it to parse ConfigParams who are children
            // nodes of list/value descriptors
            m_xmlElementParam = xmlElementParam;


            // Display and Description come from child elements, not attributes, and are left
            // unchanged when the child is absent. DescriptionWithMarkup uses InnerXml, which keeps
            // markup such as <b>, while Description uses InnerText, which strips it.
            XmlNode node = xmlElementParam.SelectSingleNode("display");
            if (node != null)
            {
                this.Display = TrimXmlElementValue(node.InnerText);
            }

            node = xmlElementParam.SelectSingleNode("description");
            if (node != null)
            {
                this.Description = TrimXmlElementValue(node.InnerText);

                // NEW get the description with all valid html_markup
                this.DescriptionWithMarkup = TrimXmlElementValue(node.InnerXml);
            }


            // GetAttribute returns an empty string for a missing attribute and int.TryParse
            // rejects it, so in that case Steps keeps its previous value.
            string attrSteps = xmlElementParam.GetAttribute("steps");
            if (attrSteps != null)
            {
                int steps;
                if (int.TryParse(attrSteps, out steps))
                {
                    this.Steps = steps;
                }
            }


            // Must follow the display read above, because it normalizes that text and may add
            // Mandatory because of a trailing asterisk.
            SetDisplayAndShowFormat(Display, xmlElementParam.GetAttribute("webshow"));
            SetValues(xmlElementParam.GetAttribute("values"));
            SetValueType(xmlElementParam.GetAttribute("type"));
            SetInterfaceFilter(xmlElementParam.GetAttribute("interfaceFilter"));
            SetDirectionFilter(xmlElementParam.GetAttribute("directionFilter"));                        // message, report or all
            // Missing name, default and watermark attributes become empty strings.
            this.Name = xmlElementParam.GetAttribute("name");
            this.DefaultValue = xmlElementParam.GetAttribute("default");
            this.Watermark = xmlElementParam.GetAttribute("watermark");
            // When the attribute is empty or not a number, Maxlength and Size default to 0 and the
            // bounds default to the extreme Int64 values; for example maxlength="abc" gives 0.
            this.Maxlength = GetIntValue(xmlElementParam.GetAttribute("maxlength"), 0);
            this.Size = GetIntValue(xmlElementParam.GetAttribute("size"), 0);
            this.MinValue = GetInt64Value(xmlElementParam.GetAttribute("minValue"), Int64.MinValue);
            this.MaxValue = GetInt64Value(xmlElementParam.GetAttribute("maxValue"), Int64.MaxValue);

            // Only the exact text "1" sets NoDelete; "true" leaves it unchanged, and nothing here
            // sets it back to false.
            if(xmlElementParam.GetAttribute("nodelete") != null && xmlElementParam.GetAttribute("nodelete").Equals("1"))
            {
                this.NoDelete = true;
            }

            // Clearing first matters because NameValueCollection.Add appends to an existing key
            // instead of replacing it; parsing again would otherwise produce comma-joined values
            // such as "a,a".
            m_colAttributes.Clear();
            foreach (XmlAttribute attr in xmlElementParam.Attributes)
            {
                m_colAttributes.Add(attr.Name, attr.Value);
            }


            //
            // Create the WEBshow objects from the webshow nodes 
            // (sth. like webshow="url:standard,dependencies:senderType"
            // in trimas_conf).
            List<WebShowFormat> webShowFormats = new List<WebShowFormat>();
            // Reads only direct element children named webshow, which are separate from the
            // webshow attribute handled above. WebShowFormats ends up as an empty array, not null,
            // when there are none.
            foreach (XmlNode node1 in xmlElementParam)
            {
                if ((node1.NodeType == XmlNodeType.Element) && (node1.Name == "webshow"))
                {
                    webShowFormats.Add(WebShowFormat.Parse(node1 as XmlElement));
                }
            }

            WebShowFormats = webShowFormats.ToArray();


            //
            // Parse subordinated ConfigParams (inside a list).
            XmlNodeList listSubordinatedConfigParams = this.m_xmlElementParam.SelectNodes("value/list_descriptor/param");
            // The query runs on m_xmlElementParam, which is why Parse sets that field first.
            // ListDescriptor is replaced only when at least one sub-param exists, so otherwise an
            // existing dictionary is kept. Each child becomes a plain ConfigItemBase, and a
            // repeated name makes Dictionary.Add throw.
            if (listSubordinatedConfigParams.Count > 0)
            {
                ListDescriptor = new Dictionary<string, ConfigItemBase>();
                foreach (XmlElement nodeSubordinatedParam in listSubordinatedConfigParams)
                {
                    ConfigItemBase cpBase = new ConfigItemBase();

                    if (cpBase.Parse(nodeSubordinatedParam))
                    {
                        ListDescriptor.Add(cpBase.Name, cpBase);
                    }
                }
            }

      
            return true;
        }

        /// <summary>
        /// int.TryParse sets nRet to 0 on failure, so the explicit return of nDefault is what keeps
        /// the caller's default: "12" gives 12, and "x" gives nDefault.
        /// </summary>
        private int GetIntValue(string strValue, int nDefault)
        {
            if(string.IsNullOrEmpty(strValue))
            {
                return nDefault;
            }

            int nRet = nDefault;
            if (Int32.TryParse(strValue, out nRet))
            {
                return nRet;
            }
            return nDefault;
        }

        /// <summary>
        /// Follows the same rules as GetIntValue over the 64-bit range; a number outside that range
        /// also falls back to nDefault.
        /// </summary>
        private Int64 GetInt64Value(string strValue, Int64 nDefault)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return nDefault;
            }

            Int64 nRet = nDefault;
            if (Int64.TryParse(strValue, out nRet))
            {
                return nRet;
            }
            return nDefault;
        }

        /// <summary>
        /// The pattern targets the escape text backslash-t and backslash-r-backslash-n, not real
        /// tab or newline characters, and removes it together with the whitespace around it. For
        /// example, the text " Port \r\n number " written with literal backslashes becomes
        /// "Portnumber". Real whitespace is trimmed only at the ends, and null returns null.
        /// </summary>
        public static string TrimXmlElementValue(string strValue)
        {
            if (strValue == null)
                return null;

            // \t\n
            string strFindPatternTabNewline = "(\\s*\\\\t\\s*)?(\\s*\\\\r\\\\n\\s*)?";
            if (Regex.IsMatch(strValue, strFindPatternTabNewline))
            {
                strValue = Regex.Replace(strValue, strFindPatternTabNewline, "");
            }
            return strValue.Trim(new char[] { ' ', '\t', '\n', '\r' });
        }

        /// <summary>
        /// Returns true at the first WebShowDependencyParamValue, in any dependency group of any
        /// item, whose DependOnParamName equals the given item's Name, compared case-sensitively.
        /// Every item must have WebShowFormats set, as Parse does; items built only through the
        /// descriptor Add helpers leave it null.
        /// </summary>
        public static bool IsConfigParamValueDependency( ConfigItemBase[] arrayConfigItems, ConfigItemBase configParamToFindInDependency)
        {
            foreach (ConfigItemBase cpLoop in arrayConfigItems)
            {
                foreach (WebShowFormat webShowFormat in cpLoop.WebShowFormats)
                {
                    foreach (WebShowDependency[] groupDependencies in webShowFormat.WebShowDependencyGroups)
                    {
                        foreach (WebShowDependency configParamDependency in groupDependencies)
                        {
                            if ((configParamDependency is WebShowDependencyParamValue) && ((WebShowDependencyParamValue)configParamDependency).DependOnParamName == configParamToFindInDependency.Name)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the description to a throwaway element and reads it back. Only when the text
        /// comes back different is the prefixed string passed through CXMLMessage.EncodeXMLString;
        /// otherwise "NICETITLE:" plus the text is returned as is.
        /// </summary>
        public static string GetWebFormattedDescription(string strDescriptionForNiceTooltip)
        {
            // Fetch strings to be used as nicetitle.
            string strFormattedDescriptionForHtmlWEB = String.Format("NICETITLE:{0}", strDescriptionForNiceTooltip );

            // Check which control characters should be escaped in XML.
            XmlDocument doc = new XmlDocument();
            XmlElement dummy = doc.CreateElement("dummy");

            dummy.InnerText = strDescriptionForNiceTooltip;
            if (dummy.InnerText != strDescriptionForNiceTooltip)   // only encode if neccessary.
            {
                return CXMLMessage.EncodeXMLString(strFormattedDescriptionForHtmlWEB);
            }
            else
            {
                return strFormattedDescriptionForHtmlWEB;
            }
        }

        /// <summary>
        /// Copies the values in the dictionary's key enumeration order; an empty dictionary gives
        /// an empty array.
        /// </summary>
        public static ConfigItemBase[] ConvertToDictToArray( Dictionary<string, ConfigItemBase> dictionary)
        {
            List<ConfigItemBase> list = new List<ConfigItemBase>();
            foreach(var item in dictionary.Keys)
            {
                list.Add(dictionary[item]);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Performs the same copy for ConfigItemGlobal values, returned as base-class references.
        /// </summary>
        public static ConfigItemBase[] ConvertToDictToArray(Dictionary<string, ConfigItemGlobal> dictionary)
        {
            List<ConfigItemBase> list = new List<ConfigItemBase>();
            foreach (var item in dictionary.Keys)
            {
                list.Add(dictionary[item]);
            }
            return list.ToArray();
        }
    }
}
