/*
 * Loads a static table that maps each module category to an icon path, read from an XML
 * configuration document. ConfigEventCategories.Parse rebuilds the table and hands each
 * configModuleCategories element to ConfigModuleCategories.Parse, which reads that element's name
 * and icon attributes. Categories is null until Parse has run.
 */
using System.Collections.Generic;
using System.Xml;

using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class ConfigEventCategories
    {
        private static Dictionary<ModuleCategories, ConfigModuleCategories> m_eventCategories;

        public static Dictionary<ModuleCategories, ConfigModuleCategories> Categories
        {
            get { return m_eventCategories; }
        }

        public static void Parse(XmlDocument doc)
        {
            // The table is replaced on every call, so a second Parse discards earlier entries
            // rather than merging them.
            m_eventCategories = new Dictionary<ModuleCategories, ConfigModuleCategories>();

            XmlNodeList nodes = doc.SelectNodes("config/configEventCategories/configModuleCategories");
            if (nodes == null)
            {
                return;
            }

            foreach (XmlNode node in nodes)
            {
                ConfigModuleCategories eventCategory = ConfigModuleCategories.Parse(node);

                // Add throws if two elements name the same category.
                m_eventCategories.Add(eventCategory.ModuleCategories, eventCategory);
            }
        }
    }

    public class ConfigModuleCategories
    {
        public ModuleCategories ModuleCategories { get; private set; }
        public string IconPath { get; private set; }

        public static ConfigModuleCategories Parse(XmlNode node)
        {
            // If the name attribute is missing, SelectSingleNode returns null and reading Value
            // throws; the icon attribute behaves the same way.
            string strEventCategory = node.SelectSingleNode("@name").Value;
            // Enum.Parse here is case-sensitive and throws for a name that matches no
            // ModuleCategories member.
            ModuleCategories eventCategory = (ModuleCategories)System.Enum.Parse(typeof(ModuleCategories), strEventCategory);

            string strIconPath = node.SelectSingleNode("@icon").Value;

            return new ConfigModuleCategories(eventCategory, strIconPath);
        }

        private ConfigModuleCategories(ModuleCategories eventCategory, string strIconPath)
        {
            ModuleCategories = eventCategory;
            IconPath = strIconPath;
        }
    }
}
