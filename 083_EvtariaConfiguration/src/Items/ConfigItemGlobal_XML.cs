/*
 * Loads a global parameter's current value from its param element after the base metadata, and
 * writes an edited value back into the same kind of element. Static helpers filter, index and
 * search sequences of these items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Evtaria.Xml;

namespace Evtaria.Configuration.Items
{
    public partial class ConfigItemGlobal
    {
        public ConfigItemGlobal()
        {
        }

        /// <summary>
        ///  xmlElementParam: Points to a parma node in the Trimas_conf.
        /// </summary>
        /// <param name="strXMLParam"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement xmlElementParam)
        {
            //
            // Generic settings.
            if (!base.Parse(xmlElementParam))
                return false;

            XmlNode node;

            //
            // Value
            node = xmlElementParam.SelectSingleNode("value");
            // Without a value child, Value and OriginalValue keep whatever they held, which is
            // null for a new item. XML-typed items keep the child's markup through InnerXml; other
            // types take only its text.
            if (node != null)
            {
                string trimChars = " \r\n\t";
                // TrimValue defaults to false and is not read from the element, so trimming
                // happens only if a caller sets it before Parse.
                if (TrimValue)
                {
                    if (ValueType == ValueTypes.XML)
                        Value = node.InnerXml.Trim(trimChars.ToCharArray());
                    else
                        Value = node.InnerText.Trim(trimChars.ToCharArray());
                }
                else
                {
                    if (ValueType == ValueTypes.XML)
                        Value = node.InnerXml;
                    else
                        Value = node.InnerText;
                }

                // Records the loaded text as OriginalValue too, so a freshly parsed item reports
                // Modified as false.
                SetInitialValue(Value);
            }


            return true;
        }

        /// <summary>
        /// xmlElementParam is of type ConfigItemGlobal,<param ... />.
        /// </summary>
        /// <param name="xmlElementParam"></param>
        /// <returns></returns>
        public bool UpdateXmlElement(XmlElement xmlElementParam)
        {
            XmlNode node;

            //
            // Value
            node = xmlElementParam.SelectSingleNode("value");
            // The value child must already exist; this method never creates it and returns false
            // instead.
            if (node == null)
            {
                return false;
            }


            // A non-empty XML value is inserted as markup, and text that is not well-formed XML
            // makes the method return false; an empty XML value takes the text path.
            if (ValueType == ValueTypes.XML && Value.Length > 0)
            {
                try
                {
                    node.InnerXml = Value;
                }
                catch (XmlException)
                {
                    return false;
                }
            }
            else
            {
                node.InnerText = Value;
            }
            return true;
        }


        public override string ToString()
        {
            return string.Format("{0}:{1}", Name, Value);
        }


        /// <summary>
        /// Filters the provided configItems and returns all configItems which 
        /// have a ShowFormat != 0 (=unvisible).
        /// </summary>
        /// <param name="configItems"></param>
        /// <returns></returns>
        public static ConfigItemGlobal[] GetVisibleConfigItems(IEnumerable<ConfigItemGlobal> configItems)
        {
            List<ConfigItemGlobal> visibleConfigItems = new List<ConfigItemGlobal>();
            foreach (ConfigItemGlobal configItem in configItems)
            {
                // Skips null entries and any item whose ShowFormat is 0, and keeps the input
                // order.
                if (configItem == null || configItem.ShowFormat == 0)
                    continue;

                visibleConfigItems.Add(configItem);
            }
            return visibleConfigItems.ToArray();
        }

        public static Dictionary<string, ConfigItemGlobal> ConvertToDictionary(IEnumerable configItems)
        {
            Dictionary<string, ConfigItemGlobal> dictConfigItems = new Dictionary<string, ConfigItemGlobal>();

            // Each element is cast to ConfigItemGlobal, so other types throw InvalidCastException,
            // and a repeated Name makes Dictionary.Add throw ArgumentException.
            foreach (ConfigItemGlobal configItem in configItems)
            {
                dictConfigItems.Add(configItem.Name, configItem);
            }
            return dictConfigItems;
        }

        public static ConfigItemGlobal FindConfigItem(IEnumerable configItems, string strName)
        {
            foreach (ConfigItemGlobal item in configItems)
            {
                // Returns the first item whose Name matches when case is ignored under the
                // invariant culture, or null when none does.
                if (item.Name.Equals(strName, StringComparison.InvariantCultureIgnoreCase))
                    return item;
            }
            return null;
        }
    }
}
