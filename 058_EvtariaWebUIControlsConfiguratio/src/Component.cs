using System;
using System.Web;
using System.Xml;
using System.Collections.Generic;
using System.Threading;

using Evtaria.MessageQueuing;
using Evtaria.Configuration;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Items;
using Evtaria.Xml;
using Evtaria.Configuration.Components;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Subclass of ConfigurationBase for messagemaster components. Provides methods for loading and updating
    /// the configuration items of the component as well as utility methods for parsing the item lists.
    /// </summary>
    public class Component : ConfigurationBase
    {
        /// <summary>Specifies if a component is accessed via queue or via http</summary>
        /// <remarks>The definitions are just the same as in ModuleSettings.ModuleSettingsDefinition</remarks>
        public enum AccessTypeDefinition
        {
            Unknown = 0, Queue = 1, Http = 2, Custom = 3
        }

        private System.Web.HttpContext m_httpContext;

        private BusinessComponent m_parentBusinessComponent;

        private bool m_bCustomAccess = false;                   // Kind of access (queue or http)
        private string m_strQueue = null, m_strHttpUrl = null;  // the Queue and HTTP address to use
        private bool m_bServerSide = false;                     // flag if this is a component server side or client side queue
        private string m_strUsername, m_strPassword;            // Username and Password to send something via http

        private bool m_bComponentLoaded = false;                // indicates if the config has been sucessfully loaded   
        private bool m_bNoConfiguration = false;                // indicates if the component is none of messagemaster standard component (i.e. it is business component)

        private string m_strLoggingDirectory = null;

        private ConfigManager m_configManager = null;
        private string m_strComponentName;
        private string m_strComponentDescription;

        private ComponentStatus m_componentStatus;

        /// <summary>
        /// Configuration lists from the component.
        /// </summary>
        private Dictionary<string, ConfigurationList> m_configurationLists;

        // m_sourceLists for all source lists of this component which came in to contact with business components
        private List<SourceComponentList> m_sourceLists = new List<SourceComponentList>();

        public BusinessComponent ParentBusinessComponent
        {
            get { return m_parentBusinessComponent; }
            set { m_parentBusinessComponent = value; }
        }

        /// <summary>The kind of access to the component.</summary>
        /// <value>the kind of access to the component.</value>
        public AccessTypeDefinition AccessType
        {
            // The order of checks sets precedence: a queue name beats an HTTP URL, and both beat
            // the custom flag.
            get
            {
                if (!string.IsNullOrEmpty(m_strQueue))
                    return AccessTypeDefinition.Queue;
                else if (!string.IsNullOrEmpty(m_strHttpUrl))
                    return AccessTypeDefinition.Http;
                else if (m_bCustomAccess)
                    return AccessTypeDefinition.Custom;
                else
                    return AccessTypeDefinition.Unknown;
            }
        }

        /// <summary>URL to the component configuration page.</summary>
        /// <value>The custom provided URL to the component configuration page.</value>
        public string InitializationLink { get; set; }

        public override string Name
        {
            get { return ComponentName; }
        }

        public bool CustomAccess
        {
            get { return m_bCustomAccess; }
            set { m_bCustomAccess = value; }
        }

        public int Timeout { get; set; } = 0;


        public string Queue
        {
            get { return m_strQueue; }
            set { m_strQueue = value; }
        }

        public bool ServerSide
        {
            get { return m_bServerSide; }
            set { m_bServerSide = value; }
        }

        public string HttpUrl
        {
            get { return m_strHttpUrl; }
            set { m_strHttpUrl = value; }
        }

        public string Username { set { m_strUsername = value; } }

        public string Password { set { m_strPassword = value; } }

        public bool ComponentLoaded { get { return m_bComponentLoaded; } }

        public bool NoConfiguration { get { return m_bNoConfiguration; } set { m_bNoConfiguration = value; } }

        public string LoggingDirectory { get { return m_strLoggingDirectory; } set { m_strLoggingDirectory = value; } }

        public Evtaria.Common.Definitions.MediaType.MediaTypes MediaType
        {
            get
            {
                if (ComponentInformation != null)
                    return ComponentInformation.MediaType;

                // Zero is returned when no component information is present, even if no media type
                // has the value zero.
                return 0;
            }
        }

        public ConfigManager ConfigManager
        {
            get { return m_configManager; }
            set { m_configManager = value; }
        }

        public ComponentInformation ComponentInformation { get; private set; }

        /// <summary>
        /// If the component configuration is, at the moment, loading.
        /// </summary>
        public bool IsLoadingConfiguration { get; private set; }

        /// <summary>
        /// If the component information related to the configuration,
        /// is, at the moment, loading.
        /// </summary>
        public bool IsLoadingComponentInformation{ get; private set; }

        public string ComponentName { get { return m_strComponentName; } }

        /// <summary>
        /// Falls back to the config manager's description, so reading it before a load when no
        /// description was set throws.
        /// </summary>
        public string ComponentDescription { get { return m_strComponentDescription != null ? m_strComponentDescription : ConfigManager.ComponentDescription; } set { m_strComponentDescription = value; } }

        public string Address
        {
            get
            {
                if (ComponentInformation == null)
                    throw new ConfigException(String.Format(StringTable.ERROR_CONFIG_ADDRESS, ComponentName));

                return ComponentInformation.ModuleAddress;
            }
        }

        public string ComponentDisplayName
        {
            get { return ConfigManager.ComponentDisplayName; }
        }

        public ComponentStatus ComponentStatus
        {
            get { return this.m_componentStatus; }
            set { this.m_componentStatus = value; }
        }

        /// <summary>
        /// Configuration may be requested only after component information has been obtained for a
        /// licensed, loaded component, or after an earlier load attempt.
        /// </summary>
        public bool MayRequestConfiguration
        {
            get
            {
                if (NoConfiguration)
                    return false;
                switch(ComponentStatus)
                {
                    case ComponentStatus.NotRequested:
                    case ComponentStatus.ComponentInfoFailure:
                    case ComponentStatus.UnlicensedOrUnloaded:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public string LastError
        {
            get { return ConfigManager == null ? string.Empty : ConfigManager.LastError; }
        }

        public Dictionary<string, ConfigurationList> ConfigurationLists
        {
            get { return m_configurationLists; }
            set { m_configurationLists = value; }
        }

        public List<SourceComponentList> SourceLists { get { return m_sourceLists; } }


        public bool LicensedAndLoaded
        {
            get
            {
                var information = ComponentInformation;

                if (information == null)
                    return false;

                if (information.Licensed && information.LoadComponent)
                    return true;

                return false;
            }
        }

        public Component(string strComponentName, HttpContext httpContext)
        {
            m_strComponentName = strComponentName;
            m_httpContext = httpContext;
        }

        /// <summary>
        /// Sets the component information of the component and updates the component status accordingly.
        /// </summary>
        public void SetComponentInformation(ComponentInformation componentInformation)
        {
            this.ComponentInformation = componentInformation;

            // The status is derived only from NotRequested, so a later call never overwrites an
            // error or OK status.
            if (this.ComponentStatus == ComponentStatus.NotRequested)
            {
                if(!this.LicensedAndLoaded)
                    this.ComponentStatus = ComponentStatus.UnlicensedOrUnloaded;
                else
                    this.ComponentStatus = ComponentStatus.ComponentInfoRequested;
            }
        }

        /// <summary>
        /// Request the component information of the component from the component manager.
        /// </summary>
        public void SetComponentInformation()
        {
            this.IsLoadingComponentInformation = true;
            ComponentManager.CurrentHttpContext = this.m_httpContext;

            var componentInformation = ComponentManager.GetInstance().GetComponentInformation(this.ComponentName, false);

            // A missing answer clears any earlier information and always marks a failure, whatever
            // the previous status.
            if (componentInformation == null)
            {
                this.ComponentInformation = null;

                this.ComponentStatus = ComponentStatus.ComponentInfoFailure;
                this.IsLoadingComponentInformation = false;
                return;
            }

            this.ComponentInformation = componentInformation;

            if (this.ComponentStatus == ComponentStatus.NotRequested)
            {
                if (!this.LicensedAndLoaded)
                    this.ComponentStatus = ComponentStatus.UnlicensedOrUnloaded;
                else
                    this.ComponentStatus = ComponentStatus.ComponentInfoRequested;
            }

            this.IsLoadingComponentInformation = false;
        }

        /// <summary>
        /// delete a member from a list of this component
        /// </summary>
        /// <param name="strListname">listname</param>
        /// <param name="iListMemberId">ID of the listmember</param>
        /// <returns></returns>
        public bool DeleteListMember(string strListname, int iListMemberId)
        {
            Dictionary<string, ConfigItemList> lists = m_configManager.GetConfigItemLists(ComponentName, false);

            // The edit goes to the config manager's cached lists, which are sent back on
            // UpdateConfiguration, and the displayed ConfigurationLists copy is trimmed after it.
            if (!lists.ContainsKey(strListname))
                return false;

            lists[strListname].Members.Remove(iListMemberId);

            // update member list in the cached component
            if (ConfigurationLists[strListname].ListMembers[iListMemberId] != null)
            {
                ConfigurationLists[strListname].ListMembers.Remove(iListMemberId);
                return true;
            }
            return false;
        }

        public bool RemoveListMember(ConfigItemGlobal configItem)
        {
            if (configItem != null && configItem.AssociatedObject is ConfigItemListMember)
            {
                ConfigItemListMember listMember = configItem.AssociatedObject as ConfigItemListMember;

                return listMember.ConfigItemList.Members.Remove(listMember.ID);
            }

            return false;
        }

        /// <summary>
        /// Update ListMembers
        /// </summary>
        /// <param name="strListname">Name of the list to update</param>
        /// <param name="configItems">Array of items to update</param>
        public void UpdateListMembers(string strListname, ConfigItemGlobal[] configItems)
        {
            // Items with no Parent are taken as a new member and the whole array is added;
            // otherwise each item writes back to the member it came from.
            if (configItems.Length > 0 && configItems[0].Parent == null)
            {
                AddListMember(strListname, configItems);
                return;
            }

            foreach (ConfigItemGlobal item in configItems)
                (item.AssociatedObject as ConfigItemListMember).SetValue(item.Name, (item as ConfigItemGlobal).Value);

        }

        public void AddListMember(string strListName, ConfigItemGlobal[] configItems)
        {
            ConfigItemList configItemList = m_configManager.GetConfigItemList(ComponentName, strListName, false);
            ConfigItemListMember newConfigItemListMember = new ConfigItemListMember(configItemList);

            foreach (ConfigItemGlobal item in configItems)
                newConfigItemListMember.SetValue(item.Name, (item as ConfigItemGlobal).Value);

            // Id -1 marks the one pending new member per list, so adding again replaces the
            // earlier unsaved entry rather than throwing on a duplicate key.
            if (configItemList.Members.ContainsKey(-1))
                configItemList.Members.Remove(-1);

            configItemList.Members.Add(-1, newConfigItemListMember);
        }

        /// <summary>
        /// Let the config manager update the configuration of this component
        /// </summary>
        /// <exception cref="ConfigException">In case of an occurred error</exception>
        public void UpdateConfiguration()
        {
            if (!m_configManager.UpdateConfiguration(ComponentName, false))
                ThrowConfigManagerError();
        }

        /// <summary>
        /// throws an exception with the last error from the config manager
        /// </summary>
        private void ThrowConfigManagerError()
        {
            ThrowConfigManagerError(this.ConfigManager);
        }

        /// <summary>
        /// Throws an exception with the last error from the specified config manager.
        /// </summary>
        /// <param name="configManager">The configuration manager from which the error is received.</param>
        /// <exception cref="ConfigException"></exception>
        private void ThrowConfigManagerError(ConfigManager configManager)
        {
            throw new ConfigException(configManager.LastError, 0, (ConfigException.EErrorType)configManager.LastErrorType, ConfigException.EMessageType.Error);
        }

        /// <summary>
        /// Let the config manager get the configuration from server.
        /// </summary>
        /// <param name="bRequestAlways">Always request the configuration from running server.</param>
        public bool LoadConfiguration(bool bRequestAlways)
        {
            return LoadConfiguration(ConfigManager.REQUEST_TIMEOUT, bRequestAlways);
        }

        /// <returns>true if successful, false if not</returns>
        public bool LoadConfiguration(TimeSpan requestTimeout, bool bRequestAlways)
        {
            // Queue takes priority over HTTP when both are set, following AccessType; Custom and
            // Unknown never load and return false.
            if (AccessType == AccessTypeDefinition.Queue)
            {
                if (LoadConfiguration(this.Queue, this.ComponentName, this.ServerSide, bRequestAlways, requestTimeout))
                {
                    m_bComponentLoaded = true;
                    return true;
                }
            }
            else if (AccessType == AccessTypeDefinition.Http)
            {
                if (LoadConfiguration(this.ComponentName, this.HttpUrl, this.m_strUsername, this.m_strPassword, bRequestAlways, requestTimeout))
                {
                    m_bComponentLoaded = true;
                    return true;
                }
            }

            return false;
        }

        internal bool LoadConfiguration(string strModuleName, string strHttpPostUrl,
                                        string strHttpUsername, string strHttpPassword,
                                        bool bRequestServerAlways, TimeSpan requestTimeout)
        {
            ConfigManager cfgManager = new ConfigManager();
            cfgManager.RequestTimeout = requestTimeout;

            // A failed Init throws a ConfigException built from that manager's error, not from the
            // one stored on this component.
            if (!cfgManager.Init(strHttpPostUrl, strHttpUsername, strHttpPassword))
                this.ThrowConfigManagerError(cfgManager);

            return LoadConfigurationFromConfigManager(strModuleName, cfgManager, bRequestServerAlways);
        }

        internal bool LoadConfiguration(string strQueuename, string strModulename, 
                                        bool bServerSide, bool bRequestServerAlways, 
                                        TimeSpan requestTimeout)
        {
            ConfigManager cfgManager = new ConfigManager();

            // A positive Timeout in seconds overrides the passed timeout, for example 30 gives
            // 00:00:30; this happens only on the queue path.
            if (Timeout > 0)
            {
                requestTimeout = new TimeSpan(0, 0, Timeout);
            }

            cfgManager.RequestTimeout = requestTimeout;

            if (!cfgManager.Init(strQueuename, bServerSide))
                ThrowConfigManagerError(cfgManager);

            return LoadConfigurationFromConfigManager(strModulename, cfgManager, bRequestServerAlways);
        }

        //
        // List with all components which are about to receive its configuration. Some 
        // components getting their configuration from server to server communication, 
        // for this case it should be avoided that this special component will receiving
        // its configuration more then one time at the same time.
        //
        private static List<string> m_componentsLoading = new List<string>();

        private bool LoadConfigurationFromConfigManager(string strModulename, ConfigManager configManager, bool bRequestServerAlways)
        {
            // Get access to the item in the list.
            string strModulenameItem;

            // Each module name is stored once in this static list so that all requests share one
            // string instance per name, and that instance is then used as the per-module lock
            // object.
            lock (m_componentsLoading)
            {
                if (!m_componentsLoading.Contains(strModulename))
                    m_componentsLoading.Add(strModulename);

                // The string taken from the list, not the argument, is locked, because the
                // argument may be a different instance with equal text and would not block a
                // second load of the same module.
                strModulenameItem = m_componentsLoading[m_componentsLoading.IndexOf(strModulename)];
            }

            // Need to lock each component separately.
            lock (strModulenameItem)
            {
                this.IsLoadingConfiguration = true;
                m_configManager = configManager;

                // Old global items and lists are dropped before the request, so a failed load
                // leaves the component empty, never half old and half new.
                base.Clear();

                if (ConfigurationLists != null)
                    ConfigurationLists.Clear();

                Dictionary<string, ConfigItemGlobal> configGlobalItems = configManager.GetConfigGlobalItems(strModulename, bRequestServerAlways);

                // A null result with an empty LastError counts as "no global items" and loading
                // goes on, while a null result with an error text sets an error status and returns
                // false.
                if (configGlobalItems == null && !string.IsNullOrEmpty(configManager.LastError))
                {
                    SetComponentStatusFromConfigError(m_configManager);
                    this.IsLoadingConfiguration = false;
                    return false;
                }

                if (configGlobalItems != null)
                {
                    foreach (ConfigItemGlobal item in configGlobalItems.Values)
                    {
                        // Existing keys are replaced so that the server's latest item wins even if
                        // the same name shows up twice.
                        item.Parent = this;

                        if (this.ContainsKey(item.Name))
                        {
                            this.Remove(item.Name);
                        }

                        this.Add(item.Name, item);
                    }
                }

                //
                // Get configuration items lists
                //
                Dictionary<string, ConfigItemList> configItemLists = configManager.GetConfigItemLists(strModulename, false);
                // The same null-with-error rule applies to the item lists, and any global items
                // added above remain in place.
                if (configItemLists == null && !string.IsNullOrEmpty(configManager.LastError))
                {
                    SetComponentStatusFromConfigError(m_configManager);
                    this.IsLoadingConfiguration = false;
                    return false;
                }

                Dictionary<string, ConfigurationList> configurationLists = new Dictionary<string, ConfigurationList>();

                if (configItemLists != null)
                {
                    foreach (string strListname in configItemLists.Keys)
                    {
                        ConfigItemList configItemList = configItemLists[strListname];
                        ConfigurationList configurationList = new ConfigurationList(configItemList);

                        configurationList.ParentComponent = this;
                        configurationLists.Add(strListname, configurationList);

                        //
                        // Traverse through list descriptors ( definition of list )
                        //
                        Dictionary<string, ConfigItemBase> listDescriptors = configItemList.ListDescriptor;

                        foreach (string strListDescriptorKey in listDescriptors.Keys)
                        {
                            ConfigItemBase listDescriptor = listDescriptors[strListDescriptorKey];

                            //
                            // Creating a ConfigItemGlobal from a ConfigItemBase
                            //
                            // Cloning the node from the listDescriptor, because we don't want to overwrite the
                            // it in the parsing step.
                            XmlNode listDescriptorParam = listDescriptor.XmlElementParam.CloneNode(true);

                            ConfigItemGlobal configItem = new ConfigItemGlobal();
                            configItem.Parse((XmlElement)listDescriptorParam);
                            configItem.Parent = configurationList;
                            configItem.AssociatedObject = listDescriptor;
                            configItem.Values = listDescriptor.Values;

                            // Only the first descriptor with a given item name is kept; later
                            // duplicates are skipped silently.
                            if (!configurationList.ListDefinitions.ContainsKey(configItem.Name))
                                configurationList.ListDefinitions.Add(configItem.Name, configItem);
                        }


                        configurationList.ListMembers = new Dictionary<int, ConfigurationList.ConfigurationListMember>();

                        Dictionary<int, ConfigItemListMember> listMembers = configItemList.Members;

                        foreach (int iMemberId in listMembers.Keys)
                        {
                            ConfigurationList.ConfigurationListMember listMember
                                = new ConfigurationList.ConfigurationListMember(configurationList);

                            listMember.Id = iMemberId;

                            ConfigItemListMember configItemListMember = listMembers[iMemberId];

                            foreach (string strMemberKey in configItemListMember.AllKeys)
                            {
                                string strMemberValue = configItemListMember.GetValue(strMemberKey);

                                //
                                // Creating a ConfigItemGlobal from a ConfigItemBase
                                //
                                ConfigItemGlobal configItem = new ConfigItemGlobal();

                                // A member key that has a list definition takes its type and
                                // allowed values from that definition, with the member's stored
                                // value as the initial value.
                                if (configurationList.ListDefinitions.ContainsKey(strMemberKey))
                                {
                                    configItem.Parse(configurationList.ListDefinitions[strMemberKey].XmlElementParam);
                                    configItem.SetInitialValue(strMemberValue);
                                    configItem.Values = (configurationList.ListDefinitions[strMemberKey]).Values;
                                }
                                else
                                {
                                    string strType;

                                    //If value is not found within the described list
                                    //items in the list member, then the member includes
                                    //list of nodes
                                    if (XmlHelper.GetChildElements(configItemListMember.MemberValues[strMemberKey].ValueNode).Count > 0)
                                        strType = "XML";
                                    else
                                        strType = "STRING";

                                    // A STRING value is escaped before it goes into the XML; an XML
                                    // value is inserted as markup.
                                    string strXml = String.Format(@"<param name=""{0}"" type=""{1}""><value>{2}</value></param>", strMemberKey, strType, strType == "XML" ? strMemberValue : System.Security.SecurityElement.Escape(strMemberValue));

                                    XmlDocument xmlDoc = new XmlDocument();
                                    xmlDoc.LoadXml(strXml);
                                    configItem.Parse(xmlDoc.DocumentElement);
                                }

                                configItem.Parent = listMember;
                                configItem.AssociatedObject = configItemListMember;

                                // Two member keys that resolve to the same item name stop the
                                // whole load with an exception, and the status and loading flag
                                // stay as they were.
                                if (listMember.ContainsKey(configItem.Name))
                                    throw new Exception(String.Format(StringTable.ERROR_CONFIG_KEY_FOUND, strMemberKey, configItem.Name));

                                listMember.Add(configItem.Name, configItem);
                            }

                            configurationList.ListMembers.Add(iMemberId, listMember);
                        }
                    }
                }

                // The finished lists replace the cached ones only after every list has been built.
                ConfigurationLists = configurationLists;

                BusinessComponent businessComponent = this.ParentBusinessComponent;

                //
                // Set the ParameterNameName for the configuration list.
                //

                // The BusinessComponent is only available from the component include dialog,
                // not from the control.
                if (businessComponent != null && businessComponent.SourceGroups.Count > 0)
                {
                    // The summary group will be tagged as "Summary" within the systemconfiguration.

                    BusinessComponent.SourceBusinessComponentGroup group = businessComponent.SourceGroups[0];
                    // Only the first source group is checked, and only when it is named "Summary";
                    // its non-global "Name" parameter shows which of this component's lists names
                    // its entries.
                    if (group.Name.Equals("Summary") && group.ConfigItemParams.Count > 0)
                    {
                        foreach (BusinessComponent.SourceBusinessComponentParameter listParam in group.ConfigItemParams)
                        {
                            if (!listParam.Global && listParam.Name.Equals("Name"))
                            {
                                foreach (SourceComponentParameter sp in listParam.SourceParameters.Values)
                                {
                                    if (sp.Component == this)
                                    {
                                        // Value 'Name' found. Setting ParameterNameName.
                                        ConfigurationLists[sp.SourceList].ParameterNameName = sp.SourceParam;

                                        break;
                                    }
                                }

                                break;
                            }
                        }
                    }
                }

                // The status is set to OK only after a complete load; the early returns leave the
                // error status set by SetComponentStatusFromConfigError.
                this.ComponentStatus = ComponentStatus.OK;
                this.IsLoadingConfiguration = false;
            } // End of lock(strModulenameItem).

            return true;
        }

        private void SetComponentStatusFromConfigError(ConfigManager configManager)
        {
            // Error types other than General and Timeout leave the status unchanged.
            if (configManager.LastErrorType == Evtaria.Web.UI.Controls.ConfigurationControl.ConfigManager.ErrorType.General)
                this.ComponentStatus = ComponentStatus.ErrorGeneral;
            else if (configManager.LastErrorType == Evtaria.Web.UI.Controls.ConfigurationControl.ConfigManager.ErrorType.Timeout)
                this.ComponentStatus = ComponentStatus.ErrorTimeout;
        }

        /// <summary>
        /// Returns if the component contains a source list of the specified name.
        /// </summary>
        /// <param name="strSourceList">The source list to check.</param>
        /// <returns>True if the source list is contained, false otherwise.</returns>
        public bool ContainsSourceList(string strSourceList)
        {
            foreach (SourceComponentList sourceList in m_sourceLists)
                if (sourceList.Name.Equals(strSourceList, StringComparison.InvariantCultureIgnoreCase))
                    return true;

            return false;
        }

        /// <summary>
        /// The logging directory of the component.
        /// </summary>
        public override string LoggingDirectorySubpath
        {
            get { return LoggingDirectory; }
        }

        /// <summary>
        /// A component is never new.
        /// </summary>
        public override bool IsNew
        {
            get { return false; }
        }

        public class SourceComponentList
        {
            private Component m_component;
            private string m_strName;

            public Component Component { get { return m_component; } }

            public string Name { get { return m_strName; } }

            private Dictionary<string, string> m_parameterMappings = new Dictionary<string, string>();
            public Dictionary<string, string> ParameterMappings { get { return m_parameterMappings; } }

            public string FullName
            {
                get
                {
                    return String.Format("{0}.{1}", m_component.ComponentName, m_strName);
                }
            }

            public SourceComponentList(string strName, Component component)
            {
                m_component = component;
                m_strName = strName;
            }

            public string GetMappedParameter(string strParameterName)
            {
                if (m_parameterMappings.ContainsKey(strParameterName))
                    return m_parameterMappings[strParameterName];
                else
                    return strParameterName;
            }

            public override string ToString()
            {
                return m_strName;
            }
        }

        public class SourceComponentParameter
        {
            private Component m_component;
            private string m_strSourceList;
            private string m_strSourceParam;

            public Component Component { get { return m_component; } }

            public string SourceList { get { return m_strSourceList; } }

            public string SourceParam { get { return m_strSourceParam; } }

            public string FullSourceListname
            {
                get
                {
                    return String.Format("{0}.{1}", m_component.ComponentName, m_strSourceList);
                }
            }

            public SourceComponentParameter(Component component, string strSourceList, string strSourceParam)
            {
                if (component == null)
                    throw new BusinessComponentException("ComponentAccessInfo may not be null");

                m_component = component;
                m_strSourceList = strSourceList;
                m_strSourceParam = strSourceParam;
            }
        }
    }
}
