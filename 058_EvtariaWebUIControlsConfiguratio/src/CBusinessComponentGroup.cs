/*
 * Holds the configuration items of a business component grouped by string key.
 * ConfigItemGlobalList is one key's list of items, with a default that is the explicitly set item
 * or else the first one. BusinessComponentGroup maps keys to such lists and collects the default
 * of each list, optionally only the visible ones. The group also keeps the source group definition
 * it was built from, a Global flag and a list of source configuration list members.
 */
using System.Collections.Generic;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// A list of global configuration items with a default item.
    /// </summary>
    public class ConfigItemGlobalList : List<ConfigItemGlobal>
    {
        /// <summary>
        /// Checks the if the Modified flag of one item equals true
        /// </summary>
        public bool IsModified()
        {
            // Checks every item without stopping early; true if any item is modified, false for an
            // empty list.
            bool bRet = false;
            foreach(ConfigItemGlobal cfg in this)
            {
                if(cfg.Modified)
                    bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// This object is switched whenever the <see cref="DefaultConfigItem">Property </see>
        /// is being set.
        /// </summary>
        private ConfigItemGlobal m_defaultConfigItem = null;

        /// <summary>
        /// returns the first element of a List or the configItem
        /// that was Set
        /// </summary>
        public ConfigItemGlobal DefaultConfigItem
        {
            get
            {
                // An explicitly set item wins even if it is not in the list; setting null makes
                // the first item the default again, and an empty list gives null.
                if(m_defaultConfigItem != null) 
                {
                    return m_defaultConfigItem;
                }

                if(Count > 0) {
                    return this[0];
                }

                return null;
            }
            set {
                m_defaultConfigItem = value;
            }
        }
    }
    public class BusinessComponentGroup : Dictionary<string, ConfigItemGlobalList>
    {
        BusinessComponent.SourceBusinessComponentGroup m_groupSource;
        bool m_bGlobal = false;
        /// <summary>
        /// The SourceBusinessComponentGroup that stems from the <see cref="BusinessComponent.GroupParameters">GroupParameters </see>
        /// </summary>
        public BusinessComponent.SourceBusinessComponentGroup GroupSource
        {
            get
            {
                return m_groupSource;
            }
        }
        public bool Global
        {
            get {
                return m_bGlobal;
            }
            set {
                m_bGlobal = value;
            }
        }
        /// <summary>
        /// Defaults to returning only visible defaults.
        /// </summary>
        public List<ConfigItemGlobal> GetDefaultGroupParameters()
        {
            return GetDefaultGroupParameters(true);
        }

        /// <summary>
        /// Collects one default item per list in the dictionary's value order, skipping lists whose
        /// default is null. With bOnlyVisible an item counts as visible if its ShowFormat is not
        /// Unvisible or if any of its WebShowFormats has a visibility other than Unvisible,
        /// compared by numeric value.
        /// </summary>
        public List<ConfigItemGlobal> GetDefaultGroupParameters(bool bOnlyVisible)
        {
            List<ConfigItemGlobal> gpList = new List<ConfigItemGlobal>();
            foreach(ConfigItemGlobalList lst in Values)
            {
                ConfigItemGlobal curCI = lst.DefaultConfigItem;
                if(curCI != null) // Will be the case for a default grouped set of parameters
                {
                    if(bOnlyVisible)
                    {
                        bool visibility = (int)curCI.ShowFormat != (int)WebShowFormat.ShowFormats.Unvisible;
                        if(visibility == false)
                        {
                            foreach(WebShowFormat format in curCI.WebShowFormats)
                            {
                                if((int)format.Visibility != (int)WebShowFormat.ShowFormats.Unvisible)
                                {
                                    visibility = true;
                                    break;
                                }
                            }
                        }
                        if(visibility)
                        {
                            gpList.Add(lst.DefaultConfigItem);
                        }
                    }
                    else
                    {
                        gpList.Add(lst.DefaultConfigItem);
                    }
                }
            }
            return gpList;
        }

        /// <summary>
        /// Starts empty and is exposed by reference, so callers fill it through SourceListMembers.
        /// </summary>
        List<ConfigurationList.ConfigurationListMember> m_sourceListMembers = new List<ConfigurationList.ConfigurationListMember>();

        public List<ConfigurationList.ConfigurationListMember> SourceListMembers
        {
            get {
                return m_sourceListMembers;
            }
        }

        /// <summary>
        /// Only stores the definition; the dictionary starts empty and Global starts false.
        /// </summary>
        public BusinessComponentGroup(BusinessComponent.SourceBusinessComponentGroup groupDefinition)
        {
            m_groupSource = groupDefinition;
        }
    }
}
