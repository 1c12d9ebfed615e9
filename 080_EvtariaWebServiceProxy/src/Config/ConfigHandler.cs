/*
 * Turns a configuration section into a list of routing entries, one per child element, and returns
 * it as the section object. The request handler casts that result back to
 * List<ConfigRoutingEntry>, caches it and walks it in order to rewrite incoming URLs.
 */
#region Using - Namespaces

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

#endregion

namespace Evtaria.WebService.Proxy.Config
{
    public class ConfigHandler : IConfigurationSectionHandler
    {
        #region Methods (1) 

        // Public Methods (1) 

        public Object Create(Object parent, Object configContext, XmlNode section)
        {
            List<ConfigRoutingEntry> entryList = new List<ConfigRoutingEntry>();

            foreach (XmlNode child in section.ChildNodes)
            {
                // Comments and whitespace between entries are skipped. Every element must carry
                // all three attributes, because a missing one yields a null attribute whose
                // InnerText cannot be read.
                if (child.NodeType != XmlNodeType.Element) continue;
                entryList.Add(new ConfigRoutingEntry()
                {
                    RegexReplace = child.Attributes["regexReplace"].InnerText,
                    ReplacementString = child.Attributes["replacementString"].InnerText,
                    DeviceTypeDependency = child.Attributes["deviceTypeDependency"].InnerText
                });


            }

            return entryList;
        }

        #endregion Methods 
    }

    public class ConfigRoutingEntry
     {
        #region Properties (3) 

        // Public Properties (3) 


        public string RegexReplace { get; set; }

        public string ReplacementString { get; set; }

        public string DeviceTypeDependency { get; set; }

        #endregion Properties 


    }
}
