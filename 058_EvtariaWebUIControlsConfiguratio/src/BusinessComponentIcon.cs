/*
 * Reads icon definitions from the config/icons/icon nodes of an XML document into a static
 * dictionary keyed by name. Each icon takes its name and path from attributes. Every Parse call
 * replaces the dictionary, and Icons is null until the first call.
 */
using System.Xml;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Defines an Icon assigned to a (media)type
    /// </summary>
    public class BusinessComponentIcon
    {
        public string Name { get; private set; }
        public string Path { get; private set; }

        public static BusinessComponentIcon Parse(XmlNode node)
        {
            // If the name or path attribute is missing, SelectSingleNode returns null and reading
            // Value throws.
            string strName = node.SelectSingleNode("@name").Value;
            string strIconPath = node.SelectSingleNode("@path").Value;

            return new BusinessComponentIcon(strName, strIconPath);
        }

        private BusinessComponentIcon(string strName, string strIconPath)
        {
            Name = strName;
            Path = strIconPath;
        }
    }

    /// <summary>
    /// Holds the icons read from the configuration document
    /// </summary>
    public class BusinessComponentIcons
    {
        private static Dictionary<string, BusinessComponentIcon> m_icons;
        public static Dictionary<string, BusinessComponentIcon> Icons { get { return m_icons; } }

        public static void Parse(XmlDocument doc)
        {
            m_icons = new Dictionary<string, BusinessComponentIcon>();

            XmlNodeList nodeList = doc.SelectNodes("config/icons/icon");

            if (nodeList == null) return;

            foreach (XmlNode node in nodeList)
            {
                BusinessComponentIcon icon = BusinessComponentIcon.Parse(node);
                // A repeated icon name makes Add throw, leaving the icons read so far in the
                // dictionary.
                m_icons.Add(icon.Name, icon);
            }
        }
        public static string ROUTING_PREFIX_TITLE = "ROUTING_PREFIX_TITLE";
    }
}
