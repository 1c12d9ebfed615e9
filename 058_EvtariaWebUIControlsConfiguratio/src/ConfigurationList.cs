/*
 * Wraps a ConfigItemList and holds its item definitions by name and its members by integer id.
 * NewListMember builds an unsaved member (id -1) from fresh copies of each definition, but does
 * not store it in ListMembers. Enumeration yields the values of ListMembers. Members rely on their
 * parent list for ParameterNameName, and on its ParentComponent for Address, MediaType and
 * LoggingDirectorySubpath, so ParentComponent must be set before those are read.
 */
using System;
using System.Collections.Generic;
using Evtaria.Configuration.Items;
using Evtaria.Configuration.Components;
using System.Collections;
using Evtaria.Common.CommLinks;
using Evtaria.Common.Definitions;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class ConfigurationList : IEnumerable<ConfigurationList.ConfigurationListMember>
    {
        /// <summary>
        /// Shared with every member, whose ParameterNameName property reads and writes this field;
        /// setting it through any member changes it for the list and all its members.
        /// </summary>
        private String m_strParameterNameName = "Name";

        private ConfigItemList m_configItemList;
        private Component m_parentComponent;

        /// <summary>
        /// Definitions keyed by item name; NewListMember creates one item per entry, in the order
        /// of the dictionary's values.
        /// </summary>
        private Dictionary<String,ConfigItemGlobal> m_configItemGlobalListDefinitions = new Dictionary<string,ConfigItemGlobal>();
        public Dictionary<String, ConfigItemGlobal> ListDefinitions
        {
            get { return m_configItemGlobalListDefinitions; }
            set { m_configItemGlobalListDefinitions = value; }
        }
        private Dictionary<Int32, ConfigurationListMember> m_listMembers = new Dictionary<Int32, ConfigurationListMember>();
        public Dictionary<Int32,ConfigurationListMember> ListMembers
        {
            get { return m_listMembers; }
            set { m_listMembers = value; }
        }

        public ConfigItemList ConfigItemList
        {
            get { return m_configItemList; }
        }
        public String Name
        {
            get { return m_configItemList.Name; }
        }

        public String ParameterNameName
        {
            get { return m_strParameterNameName; }
            set { m_strParameterNameName = value; }
        }
        public Component ParentComponent 
        {
            get { return m_parentComponent; }
            set { m_parentComponent = value; }
        }

        public ConfigurationList(ConfigItemList configItemList)
        {
            m_configItemList = configItemList;
        }

        /// <summary>
        /// Each definition is parsed again from its XmlElementParam, so the member gets its own
        /// item objects. A null DefaultValue becomes the initial value String.Empty. The Values
        /// array is shared by reference with the definition.
        /// </summary>
        public ConfigurationListMember NewListMember()
        {
            ConfigurationListMember newConfigListMember = new ConfigurationListMember(this);
            newConfigListMember.ParameterNameName = ParameterNameName;
            newConfigListMember.Id = -1;
            foreach (ConfigItemGlobal configItemGlobalDefinition in ListDefinitions.Values)
            {
                ConfigItemGlobal configItemListValue = new ConfigItemGlobal();
                configItemListValue.Parse(configItemGlobalDefinition.XmlElementParam);

                configItemListValue.SetInitialValue(configItemListValue.DefaultValue == null ? String.Empty : configItemListValue.DefaultValue);
                configItemListValue.Values = configItemGlobalDefinition.Values;

                newConfigListMember.Add(configItemListValue.Name, configItemListValue);
            }
            return newConfigListMember;
        }

        #region IEnumerable<ConfigurationListMember> Members

        /// <summary>
        /// The cast succeeds because the dictionary's value enumerator implements
        /// IEnumerator&lt;ConfigurationListMember&gt;; members come in dictionary order.
        /// </summary>
        public IEnumerator<ConfigurationListMember> GetEnumerator()
        {
            return (IEnumerator<ConfigurationListMember>)m_listMembers.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {            
            // The non-generic path yields the same members as the generic enumerator.
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// A member is a ConfigurationBase of named items plus an id, where an id of -1 marks a
        /// member that has not yet been stored.
        /// </summary>
        public class ConfigurationListMember : ConfigurationBase
        {
            private Int32 m_nId;
            public Int32 Id
            {
                get { return m_nId; }
                set { m_nId = value; }
            }

            private CommLinkMetaData m_commLinkData;
            /// <summary>
            /// Throws ConfigException when the parent list, its component or the component
            /// information is missing; otherwise it joins the module address and the member name
            /// with '/', so "m1" and "n1" give "m1/n1".
            /// </summary>
            public String Address
            {
                get
                {
                    if (ParentConfigurationList == null ||
                        ParentConfigurationList.ParentComponent == null ||
                        ParentConfigurationList.ParentComponent.ComponentInformation == null)
                    {
                        throw new ConfigException(
                            String.Format(StringTable.ERROR_CONFIG_ADDRESS, Name));
                    }  
                    ComponentInformation compInfo = ParentConfigurationList.ParentComponent.ComponentInformation;
                    return String.Format("{0}/{1}", compInfo.ModuleAddress, Name);
                }
            }

            /// <summary>
            /// Gives Unknown when the parent chain is incomplete. HttpClient and HttpServer
            /// components, matched by exact case-sensitive name, take the media type from the
            /// member's CommLinkMetaData (Unknown when there is none); any other component supplies
            /// its own.
            /// </summary>
            public MediaType.MediaTypes MediaType
            {
                get 
                {
                    if (ParentConfigurationList == null ||
                        ParentConfigurationList.ParentComponent == null ||
                        ParentConfigurationList.ParentComponent.ComponentInformation == null)
                    {
                        return Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;
                    } 
                    Component comp = ParentConfigurationList.ParentComponent;
                    if(comp.ComponentName.Equals("HttpClient") || comp.ComponentName.Equals("HttpServer"))
                    {
                        CommLinkMetaData commLinkData = CommLinkMetaData;
                        if(commLinkData == null)
                        {
                            return Evtaria.Common.Definitions.MediaType.MediaTypes.Unknown;
                        }
                        return commLinkData.MediaType;
                    }
                    return comp.ComponentInformation.MediaType; 
                }
            }

            /// <summary>
            /// The value is parsed from the XML of the "CommLinkMetaData" item on first use. Only a
            /// successful parse is cached; a missing or blank item returns null and is checked
            /// again on the next access. The cache is not refreshed when the item's value changes
            /// later.
            /// </summary>
            public CommLinkMetaData CommLinkMetaData
            {
                get
                {
                    if (m_commLinkData == null)
                    {
                        if (ContainsKey("CommLinkMetaData"))
                        {
                            String commInfo = this["CommLinkMetaData"].Value;
                            if (commInfo.Trim() != String.Empty)
                            {
                                m_commLinkData = CommLinkMetaData.FromXML(commInfo); 
                                return m_commLinkData;
                            }
                        }
                        return null;
                    }
                    return m_commLinkData;
                }
            }

            public Boolean IsNewListMember
            {
                get
                {
                    return m_nId == -1;
                }
            }

            private ConfigurationList m_parentConfigurationList;
            public override String ParameterNameName
            {
                get { return m_parentConfigurationList.ParameterNameName; }
                set { m_parentConfigurationList.ParameterNameName = value; }
            }
            
            public ConfigurationList ParentConfigurationList
            {
                get { return m_parentConfigurationList; }
                set { m_parentConfigurationList = value; }
            }

            /// <summary>
            /// Appends the member name to the parent component's logging subpath; there are no null
            /// checks, so the parent list and its ParentComponent must be set.
            /// </summary>
            public override String LoggingDirectorySubpath
            {
                get 
                { 
                    String strParentComponentSubpath = m_parentConfigurationList.ParentComponent.LoggingDirectorySubpath;
                    return String.Format("{0}/{1}", strParentComponentSubpath, Name);
                }
            }

            public override Boolean IsNew
            {
                get { return IsNewListMember; }
            }


            public ConfigurationListMember(ConfigurationList parentConfigurationList)
            {
                m_parentConfigurationList = parentConfigurationList;
            }
        }
  
    }
}
