/*
 * Combines several Component objects into one configurable unit whose configuration is split into
 * named services. LoadBusinessComponent runs under a lock shared by every instance and clears all
 * derived state first. It then has LoadSourceComponents load each component and index the rows of
 * supported lists by the value in their mapped Name column. After that it builds the
 * component-level parameters and global groups, followed by one BusinessComponentService per
 * indexed name. PopulateGroup turns each group definition into a BusinessComponentGroup by picking
 * the matching items from a service's rows and choosing a default item. Update writes changes back
 * through services and components and then forces a reload, while NewService builds an unnamed
 * service from fresh rows stored under the "" key.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.DropDownMenu;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Acts as a BusinessConfigurationBase itself: its own parameters are every component-level
    /// item and its Groups hold the global groups, while per-service items live in the
    /// BusinessComponentService objects kept in ComponentServices.
    /// </summary>
    public class BusinessComponent : BusinessConfigurationBase
    {
        /// <summary>
        /// Describes one business-level parameter mapped onto one or more component parameters held
        /// in SourceParameters. When Global is set, PopulateGroup reads the component-level item of
        /// the first mapping; otherwise it reads the matching item from each mapped service row,
        /// and with no mappings it parses ParamNode instead.
        /// </summary>
        public class SourceBusinessComponentParameter
        {
            /// <summary>
            /// Mapped component parameters by key; the dictionary's enumeration order decides which
            /// one FirstSourceParam returns.
            /// </summary>
            private Dictionary<string, Component.SourceComponentParameter> m_sourceParameters = new Dictionary<string, Component.SourceComponentParameter>();
            private string m_strDisplayOverride;

            private string m_strDescriptionOverride;

            /// <summary>
            /// Cache for FirstSourceParam; it stays null while SourceParameters is empty and is not
            /// cleared when SourceParameters is replaced.
            /// </summary>
            private Component.SourceComponentParameter m_defaultSourceConfigParameter;

            private bool m_bRequireAllSourceParameters;

            private bool m_bGlobal;

            private XmlNode m_paramNode;

            private string m_strName;

            public string DisplayOverride
            {
                get
                {
                    return this.m_strDisplayOverride;
                }
                set
                {
                    this.m_strDisplayOverride = value;
                }
            }

            public string DescriptionOverride
            {
                get
                {
                    return this.m_strDescriptionOverride;
                }
                set
                {
                    this.m_strDescriptionOverride = value;
                }
            }

            public Component.SourceComponentParameter FirstSourceParam
            {
                get
                {
                    // Caches the first entry in the dictionary's enumeration on first use. With an
                    // empty dictionary nothing is cached and null is returned, so the lookup
                    // repeats on the next call.
                    if (this.m_defaultSourceConfigParameter == null)
                    {
                        foreach (string key in this.m_sourceParameters.Keys)
                        {
                            this.m_defaultSourceConfigParameter = this.m_sourceParameters[key];
                            break;
                        }
                    }
                    return this.m_defaultSourceConfigParameter;
                }
            }

            public bool RequireAllSourceParameters
            {
                get
                {
                    return this.m_bRequireAllSourceParameters;
                }
                set
                {
                    this.m_bRequireAllSourceParameters = value;
                }
            }

            public bool Global
            {
                get
                {
                    return this.m_bGlobal;
                }
                set
                {
                    this.m_bGlobal = value;
                }
            }

            public XmlNode ParamNode
            {
                get
                {
                    return this.m_paramNode;
                }
                set
                {
                    this.m_paramNode = value;
                }
            }

            public Dictionary<string, Component.SourceComponentParameter> SourceParameters
            {
                get
                {
                    return this.m_sourceParameters;
                }
                set
                {
                    this.m_sourceParameters = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.m_strName;
                }
                set
                {
                    this.m_strName = value;
                }
            }
        }

        /// <summary>
        /// Group definition that PopulateGroup and PopulateGlobalParameters turn into
        /// BusinessComponentGroup objects. The first constructor leaves Global false; the second
        /// leaves SourceList null.
        /// </summary>
        public class SourceBusinessComponentGroup
        {
            private string m_strName;

            private string m_strSourceList;

            private List<SourceBusinessComponentParameter> m_configItemParams = new List<SourceBusinessComponentParameter>();

            private bool m_bGlobal;

            public string Name
            {
                get
                {
                    return this.m_strName;
                }
            }

            public string SourceList
            {
                get
                {
                    return this.m_strSourceList;
                }
            }

            public bool Global
            {
                get
                {
                    return this.m_bGlobal;
                }
            }

            public List<SourceBusinessComponentParameter> ConfigItemParams
            {
                get
                {
                    return this.m_configItemParams;
                }
            }

            public SourceBusinessComponentGroup(string strName, string strSourceList)
            {
                this.m_strName = strName;
                this.m_strSourceList = strSourceList;
            }

            public SourceBusinessComponentGroup(string strName, bool bGlobal)
            {
                this.m_strName = strName;
                this.m_bGlobal = bGlobal;
            }
        }

        public enum BusinessComponentCategory
        {

            System,

            Southbound,

            Northbound
        }

        /// <summary>
        /// Static, so this one lock serializes LoadBusinessComponent across every BusinessComponent
        /// instance, not just within one object.
        /// </summary>
        private static readonly object m_loadLock = new object();

        /// <summary>
        /// Null means no processing type has been assigned.
        /// </summary>
        private MessageProcessingType? m_messageProcessingType = null;

        protected string m_strName;

        private List<Component> m_components = new List<Component>();

        /// <summary>
        /// Services by name, rebuilt on each load from the keys of m_configItemSettingsLists; the
        /// unnamed service made by NewService is not added here.
        /// </summary>
        private Dictionary<string, BusinessComponentService> m_componentServices = new Dictionary<string, BusinessComponentService>();

        private BusinessComponentCategory m_category;

        private string m_strIconPath;

        private string m_strType;

        /// <summary>
        /// Changed only by the Type setter, together with m_category; it stays System until Type is
        /// assigned.
        /// </summary>
        private ModuleCategories m_moduleCategory = ModuleCategories.System;

        /// <summary>
        /// Parameter definitions whose items are read from the components and collected into
        /// m_globalParameters, separately from this object's own parameters.
        /// </summary>
        private List<SourceBusinessComponentParameter> m_globalSourceParameters = new List<SourceBusinessComponentParameter>();

        /// <summary>
        /// Holds the items of m_globalSourceParameters; its Values are lists of copies of one item,
        /// which Update keeps in step.
        /// </summary>
        private BusinessConfigurationBase m_globalParameters = new BusinessConfiguration();

        private List<SourceBusinessComponentGroup> m_sourceGroups = new List<SourceBusinessComponentGroup>();

        /// <summary>
        /// Set after any load attempt, including a failed one; Update clears it to force the next
        /// load to rebuild.
        /// </summary>
        private bool m_bLoaded;

        /// <summary>
        /// Maps a service name, taken from a row's mapped Name column, to that service's rows keyed
        /// by source list FullName. For example, rows named s1 in two different lists give two
        /// inner entries under s1. The "" key holds the fresh rows built by CreateNewLists.
        /// </summary>
        private Dictionary<string, Dictionary<string, ConfigurationList.ConfigurationListMember>> m_configItemSettingsLists = new Dictionary<string, Dictionary<string, ConfigurationList.ConfigurationListMember>>();

        public MessageProcessingType? MessageProcessingType
        {
            get
            {
                return this.m_messageProcessingType;
            }
            set
            {
                this.m_messageProcessingType = value;
            }
        }

        /// <summary>
        /// Module definition XML that SupportedLists queries; it must be set before SupportedLists
        /// is read or a load runs.
        /// </summary>
        public XmlNode SourceXMLNode
        {
            get;
            set;
        }

        public List<string> SupportedLists
        {
            get
            {
                // Rebuilt from SourceXMLNode on every read. It collects the name attribute of each
                // sourceList element under a module child, in document order.
                List<string> list = new List<string>();
                foreach (XmlNode xmlNode in this.SourceXMLNode.SelectNodes("module/sourceList/@name"))
                {
                    list.Add(xmlNode.Value);
                }
                return list;
            }
        }

        public override string Name
        {
            get
            {
                return this.m_strName;
            }
            set
            {
                this.m_strName = value;
            }
        }

        public bool LicensedAndLoaded
        {
            get
            {
                // True only when every component reports LicensedAndLoaded; with no components it
                // is true.
                foreach (Component component in this.Components)
                {
                    if (!component.LicensedAndLoaded)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsServiceComponent
        {
            get
            {
                string name = this.Name;
                string[] sERVICE_NAMES = BusinessComponentNames.SERVICE_NAMES;
                // Exact, case-sensitive match of Name against each entry of SERVICE_NAMES.
                for (int i = 0; i < sERVICE_NAMES.Length; i++)
                {
                    string value = sERVICE_NAMES[i];
                    if (name.Equals(value))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool GlobalParametersOnly
        {
            get
            {
                // True when parameters were loaded into this object but no groups exist; after
                // PopulateGlobalParameters that is the case when no source group is Global.
                return base.Count > 0 && this.m_groups.Count == 0;
            }
        }

        public BusinessComponentCategory Category
        {
            get
            {
                return this.m_category;
            }
            set
            {
                this.m_category = value;
            }
        }

        public List<Component> Components
        {
            get
            {
                return this.m_components;
            }
        }

        public ComponentStatus ComponentStatus
        {
            get
            {
                // An empty component list reports NotRequested rather than OK. Otherwise the first
                // non-OK status in list order wins: for components [OK, ComponentInfoFailure,
                // UnlicensedOrUnloaded] the result is ComponentInfoFailure.
                if (this.m_components.Count == 0)
                {
                    return ComponentStatus.NotRequested;
                }
                foreach (Component component in this.m_components)
                {
                    if (component.ComponentStatus != ComponentStatus.OK)
                    {
                        return component.ComponentStatus;
                    }
                }
                return ComponentStatus.OK;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }
            // Two business components are equal when their Names match exactly; GetHashCode hashes
            // the same Name, so equal objects get the same hash.
            if (obj is BusinessComponent && (obj as BusinessComponent).Name.Equals(this.Name))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return System.Math.Abs(this.Name.GetHashCode());
        }

        public Dictionary<string, BusinessComponentService> ComponentServices
        {
            get
            {
                return this.m_componentServices;
            }
        }

        public string IconPath
        {
            get
            {
                return this.m_strIconPath;
            }
            set
            {
                this.m_strIconPath = value;
            }
        }

        public ModuleCategories ModuleCategory
        {
            get
            {
                return this.m_moduleCategory;
            }
        }

        public string Type
        {
            get
            {
                return this.m_strType;
            }
            set
            {
                this.m_strType = value;
                string strType;
                // Case-sensitive mapping from type code to both categories. EMAIL, SMTPSERVER,
                // TWOWAYSOAP and SMPPSERVER give Northbound, XMS and XMSC give Southbound. Any
                // other value, null included, resets both categories to System.
                switch (strType = this.m_strType)
                {
                    case "EMAIL":
                        this.m_moduleCategory = ModuleCategories.Northbound;
                        this.m_category = BusinessComponentCategory.Northbound;
                        return;
                    case "XMSC":
                        this.m_moduleCategory = ModuleCategories.Southbound;
                        this.m_category = BusinessComponentCategory.Southbound;
                        return;
                    case "XMS":
                        this.m_moduleCategory = ModuleCategories.Southbound;
                        this.m_category = BusinessComponentCategory.Southbound;
                        return;
                    case "SMTPSERVER":
                        this.m_moduleCategory = ModuleCategories.Northbound;
                        this.m_category = BusinessComponentCategory.Northbound;
                        return;
                    case "TWOWAYSOAP":
                        this.m_moduleCategory = ModuleCategories.Northbound;
                        this.m_category = BusinessComponentCategory.Northbound;
                        return;
                    case "SMPPSERVER":
                        this.m_moduleCategory = ModuleCategories.Northbound;
                        this.m_category = BusinessComponentCategory.Northbound;
                        return;
                    default:
                        this.m_moduleCategory = ModuleCategories.System;
                        this.m_category = BusinessComponentCategory.System;
                        break;
                }
            }
        }

        public bool Loaded
        {
            get
            {
                return this.m_bLoaded;
            }
        }

        public bool GlobalGroups
        {
            get
            {
                // Only the first source group's Global flag is checked; with no source groups the
                // result is false.
                return this.SourceGroups.Count > 0 && this.SourceGroups[0].Global;
            }
        }

        public List<SourceBusinessComponentParameter> GlobalSourceParameters
        {
            get
            {
                return this.m_globalSourceParameters;
            }
        }

        public BusinessConfigurationBase GlobalParameters
        {
            get
            {
                return this.m_globalParameters;
            }
        }

        public List<SourceBusinessComponentGroup> SourceGroups
        {
            get
            {
                return this.m_sourceGroups;
            }
            set
            {
                this.m_sourceGroups = value;
            }
        }

        public bool MayRequestConfiguration
        {
            get
            {
                // Derived from the aggregate ComponentStatus. NotRequested, ComponentInfoFailure
                // and UnlicensedOrUnloaded give false; any other status, OK included, gives true.
                ComponentStatus componentStatus = this.ComponentStatus;
                if (componentStatus == ComponentStatus.NotRequested || componentStatus == ComponentStatus.ComponentInfoFailure)
                {
                    return false;
                }
                if (componentStatus != ComponentStatus.UnlicensedOrUnloaded)
                {
                    return true;
                }
                return false;
            }
        }

        public Dictionary<string, Dictionary<string, ConfigurationList.ConfigurationListMember>> ConfigItemSettingsLists
        {
            get
            {
                return this.m_configItemSettingsLists;
            }
        }

        public virtual MediaType.MediaTypes MediaType
        {
            get
            {
                // Bitwise OR of every component's flags, starting from no flags, so the result is
                // zero when there are no components.
                MediaType.MediaTypes mediaTypes = 0;
                foreach (Component component in this.Components)
                {
                    mediaTypes |= component.MediaType;
                }
                return mediaTypes;
            }
        }

        public BusinessComponent()
        {
        }

        public void Update(bool bRequestAlwaysAfterUpdate)
        {
            // Services are always written on this overload.
            this.Update(true, bRequestAlwaysAfterUpdate);
        }

        public void Update(bool bUpdateServices, bool bRequestAlwaysAfterUpdate)
        {
            // Each entry in GlobalParameters.Values is a list of copies of one global item. The
            // first copy marked Modified is taken as the source, and its value is written to the
            // others. For example, copies [A=1, B=5 modified, C=1] end as [5, 5, 5]. If several
            // copies are modified, the earliest one in the list wins. This step runs before
            // services and components are updated, so every copy carries the same value when they
            // are written.
            foreach (List<ConfigItemGlobal> copies in this.GlobalParameters.Values)
            {
                ConfigItemGlobal configItemGlobal = null;
                foreach (ConfigItemGlobal copy in copies)
                {
                    if (copy.Modified)
                    {
                        configItemGlobal = copy;
                        break;
                    }
                }
                if (configItemGlobal != null)
                {
                    foreach (ConfigItemGlobal otherCopy in copies)
                    {
                        if (otherCopy != configItemGlobal)
                        {
                            otherCopy.Value = configItemGlobal.Value;
                        }
                    }
                }
            }
            // Services are updated before the components write their own configuration.
            if (bUpdateServices)
            {
                foreach (BusinessComponentService service in this.ComponentServices.Values)
                {
                    service.Update();
                }
            }
            foreach (Component component in this.Components)
            {
                component.UpdateConfiguration();
            }
            // Clearing the flag makes the reload below rebuild all services and groups from the
            // freshly written component data, whatever bRequestAlwaysAfterUpdate is.
            this.m_bLoaded = false;
            this.LoadBusinessComponent(bRequestAlwaysAfterUpdate);
        }

        public BusinessComponentService NewService(bool bRequestAlways)
        {
            // Service rows and source groups come from a load, so one is done first if none has
            // happened yet.
            if (!this.Loaded)
            {
                this.LoadBusinessComponent(bRequestAlways);
            }
            BusinessComponentService businessComponentService = new BusinessComponentService(this, "");
            // Fresh rows left from an earlier call are dropped first, because CreateNewLists adds
            // the "" key with Dictionary.Add, which throws on a duplicate key.
            if (this.m_configItemSettingsLists.ContainsKey(""))
            {
                this.m_configItemSettingsLists.Remove("");
            }
            this.CreateNewLists();
            // The service is named "", so population reads the rows just built. It is returned
            // without being added to ComponentServices.
            this.PopulateBusinessComponentService(businessComponentService);
            return businessComponentService;
        }

        public virtual void LoadBusinessComponent(bool bRequestAlways)
        {
            this.LoadBusinessComponent(bRequestAlways, false);
        }

        public virtual bool LoadBusinessComponent(bool bRequestAlways, bool bReload)
        {
            bool result;
            lock (BusinessComponent.m_loadLock)
            {
                result = false;
                // Rebuilds when either flag forces it or nothing has been loaded; otherwise it
                // returns true with the current state. All derived state, including the base class
                // parameters and groups, is cleared before rebuilding, so nothing from an earlier
                // load survives.
                if (bRequestAlways || !this.m_bLoaded || bReload)
                {
                    this.m_componentServices.Clear();
                    this.m_configItemSettingsLists.Clear();
                    this.m_groups.Clear();
                    this.m_globalParameters.Clear();
                    base.Clear();
                    // Population runs only when every component loaded OK. On failure the cleared
                    // state stays empty and false is returned. m_bLoaded is still set, so a later
                    // call with both flags false returns true without retrying.
                    if (this.LoadSourceComponents(bRequestAlways))
                    {
                        this.PopulateBusinessComponent();
                        this.PopulateBusinessComponentServices();
                        result = true;
                    }
                    this.m_bLoaded = true;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        protected virtual bool LoadSourceComponents(bool bRequestAlways)
        {
            // The first pass loads the components and indexes their rows by service name. The
            // second pass runs only when every component is OK and gives every service a row in
            // every source list.
            bool bAllComponentsOK = true;
            foreach (Component component in this.Components)
            {
                // Configuration is fetched when the component allows it and either has not loaded
                // yet or a fresh request is forced.
                if (component.MayRequestConfiguration)
                {
                    if (!component.ComponentLoaded || bRequestAlways)
                    {
                        component.LoadConfiguration(bRequestAlways);
                    }
                }
                // A component that is not OK after loading makes the whole result false, but the
                // remaining components are still processed.
                if (component.ComponentStatus == ComponentStatus.OK)
                {
                    foreach (Component.SourceComponentList sourceList in component.SourceLists)
                    {
                        if (component.ComponentStatus == ComponentStatus.OK)
                        {
                            ConfigurationList configurationList = component.ConfigurationLists[sourceList.Name];
                            // Only lists named in SupportedLists are indexed; the check re-reads
                            // SupportedLists from the XML each time.
                            if (this.SupportedLists.Contains(configurationList.Name))
                            {
                                foreach (ConfigurationList.ConfigurationListMember listMember in configurationList.ListMembers.Values)
                                {
                                    // The list's mapped Name column holds the service name that
                                    // the row belongs to, so a row whose Name column is s1 is
                                    // filed under s1.
                                    string parameterName = sourceList.GetMappedParameter("Name");
                                    string value = listMember[parameterName].Value;
                                    Dictionary<string, ConfigurationList.ConfigurationListMember> dictionary;
                                    if (!this.m_configItemSettingsLists.ContainsKey(listMember[parameterName].Value))
                                    {
                                        dictionary = new Dictionary<string, ConfigurationList.ConfigurationListMember>();
                                        this.m_configItemSettingsLists.Add(value, dictionary);
                                    }
                                    else
                                    {
                                        dictionary = this.m_configItemSettingsLists[value];
                                    }
                                    // Rows are keyed by the list's FullName, so a second row with
                                    // the same service name in the same list makes Dictionary.Add
                                    // throw ArgumentException.
                                    dictionary.Add(sourceList.FullName, listMember);
                                }
                            }
                        }
                    }
                }
                else
                {
                    bAllComponentsOK = false;
                }
            }
            if (bAllComponentsOK)
            {
                // Every service name is checked against every source list of every component. Only
                // the inner row dictionaries are changed here, not the outer key set, so
                // enumerating the keys stays valid.
                foreach (string serviceName in this.m_configItemSettingsLists.Keys)
                {
                    foreach (Component component in this.Components)
                    {
                        Dictionary<string, ConfigurationList.ConfigurationListMember> serviceRows = this.m_configItemSettingsLists[serviceName];
                        foreach (Component.SourceComponentList sourceList in component.SourceLists)
                        {
                            bool bListCovered = false;
                            foreach (ConfigurationList.ConfigurationListMember listMember in serviceRows.Values)
                            {
                                // A list counts as covered when one of the service's rows comes
                                // from a component and list whose dot-joined names equal the
                                // list's FullName.
                                if (string.Format("{0}.{1}", listMember.ParentConfigurationList.ParentComponent.ComponentName, listMember.ParentConfigurationList.Name).Equals(sourceList.FullName))
                                {
                                    bListCovered = true;
                                    break;
                                }
                            }
                            if (!bListCovered)
                            {
                                // A missing row is filled with a new list member whose Name column
                                // is set to the service name. For example, if s1 has a row in one
                                // list but none in another, a new member named s1 is created for
                                // the second list and stored under its FullName.
                                ConfigurationList.ConfigurationListMember configurationListMember = component.ConfigurationLists[sourceList.Name].NewListMember();
                                string nameParameter = sourceList.GetMappedParameter("Name");
                                configurationListMember[nameParameter].Value = serviceName;
                                serviceRows.Add(sourceList.FullName, configurationListMember);
                            }
                        }
                    }
                }
            }
            return bAllComponentsOK;
        }

        private void PopulateBusinessComponent()
        {
            this.PopulateGlobalParameters();
        }

        /// <summary>
        /// Hook called once per service after it is populated and stored in ComponentServices; the
        /// base implementation does nothing.
        /// </summary>
        protected virtual void OnBusinessComponentServicePopulated(BusinessComponent businessComponent, BusinessComponentService businesComponentService)
        {
        }

        private void PopulateBusinessComponentServices()
        {
            // One service is built per service name indexed by LoadSourceComponents and stored
            // under that name.
            foreach (string serviceName in this.m_configItemSettingsLists.Keys)
            {
                BusinessComponentService businessComponentService = new BusinessComponentService(this, serviceName);
                this.PopulateBusinessComponentService(businessComponentService);
                this.ComponentServices.Add(serviceName, businessComponentService);
                this.OnBusinessComponentServicePopulated(this, businessComponentService);
            }
        }

        private void PopulateBusinessComponentService(BusinessComponentService businessComponentService)
        {
            // Rows are found by the service's Name, which must be a key of
            // m_configItemSettingsLists; NewService relies on the "" key for this.
            Dictionary<string, ConfigurationList.ConfigurationListMember> dictionary = this.m_configItemSettingsLists[businessComponentService.Name];
            // Every row, and every item in it, is attached to the service before any groups are
            // built.
            foreach (ConfigurationList.ConfigurationListMember listMember in dictionary.Values)
            {
                businessComponentService.ConfigurationListMembers.Add(listMember);
                foreach (ConfigItemGlobal configItem in listMember.Values)
                {
                    businessComponentService.AddParameter(configItem);
                }
            }
            foreach (SourceBusinessComponentGroup sourceGroup in this.SourceGroups)
            {
                BusinessComponentGroup businessComponentGroup = null;
                // A group counts as global when all its parameters are global. A group with no
                // parameters also counts, and it yields an empty group.
                bool bAllGlobal = true;
                foreach (SourceBusinessComponentParameter parameter in sourceGroup.ConfigItemParams)
                {
                    if (!parameter.Global)
                    {
                        bAllGlobal = false;
                        break;
                    }
                }
                if (bAllGlobal)
                {
                    // For an all-global group, items are read from the components rather than from
                    // this service's rows.
                    businessComponentGroup = new BusinessComponentGroup(sourceGroup);
                    foreach (SourceBusinessComponentParameter parameter in sourceGroup.ConfigItemParams)
                    {
                        ConfigItemGlobalList configItemGlobalList = new ConfigItemGlobalList();
                        foreach (Component.SourceComponentParameter sourceParameter in parameter.SourceParameters.Values)
                        {
                            ConfigItemGlobal configItemGlobal = sourceParameter.Component[sourceParameter.SourceParam];
                            this.OverrideParameterProperties(parameter, configItemGlobal);
                            configItemGlobalList.Add(configItemGlobal);
                        }
                        // Keyed by the parameter's explicit name or, failing that, the first
                        // mapping's source parameter.
                        businessComponentGroup.Add(this.GetParameterName(parameter), configItemGlobalList);
                    }
                }
                else
                {
                    businessComponentGroup = this.PopulateGroup(sourceGroup, dictionary);
                }
                businessComponentService.Groups.Add(businessComponentGroup);
                // The Summary group is matched case-insensitively and must contain a Name entry.
                // Its default item's name becomes ParameterNameName. Name, plus whichever of
                // Status, Active and QueueStatus are present, are added as service parameters.
                if (sourceGroup.Name.Equals("Summary", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The group added just above is the last one in the list.
                    BusinessComponentGroup summaryGroup = businessComponentService.Groups[businessComponentService.Groups.Count - 1];
                    businessComponentService.ParameterNameName = summaryGroup["Name"].DefaultConfigItem.Name;
                    businessComponentService.AddParameter(summaryGroup["Name"].DefaultConfigItem);
                    if (summaryGroup.ContainsKey("Status"))
                    {
                        businessComponentService.AddParameter(summaryGroup["Status"].DefaultConfigItem);
                    }
                    if (summaryGroup.ContainsKey("Active"))
                    {
                        businessComponentService.AddParameter(summaryGroup["Active"].DefaultConfigItem);
                    }
                    if (summaryGroup.ContainsKey("QueueStatus"))
                    {
                        businessComponentService.AddParameter(summaryGroup["QueueStatus"].DefaultConfigItem);
                    }
                }
            }
        }

        private void PopulateGlobalParameters()
        {
            // Every item of every component becomes a parameter of this object.
            foreach (Component component in this.Components)
            {
                foreach (ConfigItemGlobal configItem in component.Values)
                {
                    this.AddParameter(configItem);
                }
            }
            // Each global source parameter's items are added to GlobalParameters after any display
            // or description override is applied.
            foreach (SourceBusinessComponentParameter parameter in this.m_globalSourceParameters)
            {
                foreach (Component.SourceComponentParameter sourceParameter in parameter.SourceParameters.Values)
                {
                    ConfigItemGlobal configItemGlobal = sourceParameter.Component[sourceParameter.SourceParam];
                    this.OverrideParameterProperties(parameter, configItemGlobal);
                    this.GlobalParameters.AddParameter(configItemGlobal);
                }
            }
            foreach (SourceBusinessComponentGroup sourceGroup in this.SourceGroups)
            {
                if (sourceGroup.Global)
                {
                    // Rows are passed as null, and PopulateGroup reads them only for non-global
                    // parameters.
                    BusinessComponentGroup businessComponentGroup = this.PopulateGroup(sourceGroup, null);
                    businessComponentGroup.Global = true;
                    this.Groups.Add(businessComponentGroup);
                }
            }
        }

        private string GetParameterName(SourceBusinessComponentParameter param)
        {
            string result;
            // Returns the explicit name when it is non-null, an empty string included. Otherwise
            // it returns the SourceParam of the first mapping, or null when there are no mappings.
            if (param.Name != null)
            {
                result = param.Name;
            }
            else
            {
                if (param.SourceParameters.Count <= 0)
                {
                    result = null;
                }
                else
                {
                    foreach (Component.SourceComponentParameter sourceParameter in param.SourceParameters.Values)
                    {
                        result = sourceParameter.SourceParam;
                        return result;
                    }
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one group from a group definition and one service's rows keyed by list FullName.
        /// For each non-global parameter it gathers the matching item from every mapped row into a
        /// ConfigItemGlobalList and chooses that list's default item. Global parameters use the
        /// component-level item of their first mapping.
        /// </summary>
        private BusinessComponentGroup PopulateGroup(SourceBusinessComponentGroup groupDefinition, Dictionary<string, ConfigurationList.ConfigurationListMember> configRows)
        {
            BusinessComponentGroup businessComponentGroup = new BusinessComponentGroup(groupDefinition);
            foreach (SourceBusinessComponentParameter parameter in groupDefinition.ConfigItemParams)
            {
                if (!parameter.Global)
                {
                    Component.SourceComponentParameter sourceComponentParameter = null;
                    bool bAllRowsNew = false;
                    // When a parameter is mapped to several lists, the first row that already
                    // exists supplies the default item. If every row is new, the first mapping is
                    // used instead, and bAllRowsNew is set so a detached copy becomes the default.
                    if (parameter.SourceParameters.Count == 1)
                    {
                        // A single mapping always supplies the default, whether or not its row is
                        // new.
                        sourceComponentParameter = parameter.FirstSourceParam;
                    }
                    else
                    {
                        bool bExistingRowFound = false;
                        foreach (Component.SourceComponentParameter sourceParameter in parameter.SourceParameters.Values)
                        {
                            // Mappings are checked in order until an existing row is found. A
                            // mapping whose list has no row in configRows throws
                            // BusinessComponentException.
                            if (!configRows.ContainsKey(sourceParameter.FullSourceListname))
                            {
                                throw new BusinessComponentException(string.Format(StringTable.CONFIG_NOT_FOUND, sourceParameter.FullSourceListname));
                            }
                            if (!configRows[sourceParameter.FullSourceListname].IsNewListMember)
                            {
                                sourceComponentParameter = sourceParameter;
                                bExistingRowFound = true;
                                break;
                            }
                        }
                        // A parameter with zero mappings also reaches this point, which leaves
                        // sourceComponentParameter null and bAllRowsNew true.
                        if (!bExistingRowFound)
                        {
                            sourceComponentParameter = parameter.FirstSourceParam;
                            bAllRowsNew = true;
                        }
                    }
                    ConfigItemGlobalList configItemGlobalList = new ConfigItemGlobalList();
                    foreach (Component.SourceComponentParameter mappedParameter in parameter.SourceParameters.Values)
                    {
                        // Each mapped row must exist in configRows. With a single mapping this was
                        // not checked earlier, so a missing row surfaces as the dictionary's
                        // KeyNotFoundException.
                        ConfigurationList.ConfigurationListMember configurationListMember = configRows[mappedParameter.FullSourceListname];

                        if (configurationListMember.ContainsKey(mappedParameter.SourceParam))
                        {
                            ConfigItemGlobal configItemGlobal = configurationListMember[mappedParameter.SourceParam];
                            this.OverrideParameterProperties(parameter, configItemGlobal);
                            configItemGlobalList.Add(configItemGlobal);
                            // For a parameter mapped to two lists where only the second list's row
                            // already exists, the second list's item becomes the default.
                            if (sourceComponentParameter == mappedParameter && !bAllRowsNew)
                            {
                                configItemGlobalList.DefaultConfigItem = configItemGlobal;
                            }
                            if (!businessComponentGroup.SourceListMembers.Contains(configurationListMember))
                            {
                                businessComponentGroup.SourceListMembers.Add(configurationListMember);
                            }
                        }
                        else if (configurationListMember.ParentConfigurationList.ListDefinitions.ContainsKey(mappedParameter.SourceParam))
                        {
                            //IF CONFIG ITEM DOES NOT EXIST DUE TO ROW LEVEL VISIBILITY FLAG, THEN ADD IT FOR PRESENTATION, BUT DO NOT CHANGE OR SAVE IT
                            ConfigItemGlobal existingOne = configurationListMember.ParentConfigurationList.ListDefinitions[mappedParameter.SourceParam];
                            // Built from the definition's XML and set to its default value, so it
                            // matches a fresh item of that definition.
                            ConfigItemGlobal temporaryOne = new ConfigItemGlobal();
                            temporaryOne.Parse(existingOne.XmlElementParam);
                            temporaryOne.SetInitialValue(temporaryOne.DefaultValue);
                            OverrideParameterProperties(parameter, temporaryOne);
                            // Borrows the AssociatedObject of the first item in the row that holds
                            // a ConfigItemListMember.
                            foreach (ConfigItemGlobal configItem2 in configurationListMember.Values)
                            {
                                if (configItem2.AssociatedObject is ConfigItemListMember)
                                {
                                    temporaryOne.AssociatedObject = configItem2.AssociatedObject;
                                    break;
                                }
                            }
                            if (!configurationListMember.ContainsKey(mappedParameter.SourceParam))
                            {
                                // Inserted into the row, so later lookups of this parameter in the
                                // row find the same temporary item.
                                configurationListMember.Add(mappedParameter.SourceParam, temporaryOne);
                            }
                            if ((sourceComponentParameter == mappedParameter) && (!bAllRowsNew))
                                configItemGlobalList.DefaultConfigItem = temporaryOne;
                            if (!businessComponentGroup.SourceListMembers.Contains(configurationListMember))
                            {
                                businessComponentGroup.SourceListMembers.Add(configurationListMember);
                            }
                        }
                    }
                    if (parameter.SourceParameters.Count > 1)
                    {
                        // When every mapped row is new, the default is a separate item parsed from
                        // the first mapping's XML and starting at that item's current value. It
                        // belongs to no row and is not one of the list's entries.
                        if (bAllRowsNew)
                        {
                            ConfigurationList.ConfigurationListMember defaultRow = configRows[sourceComponentParameter.FullSourceListname];
                            if (defaultRow.ContainsKey(sourceComponentParameter.SourceParam))
                            {
                                ConfigItemGlobal defaultConfigItem = defaultRow[sourceComponentParameter.SourceParam];
                                // Overrides are applied to the source item first, so the copy
                                // parsed from its XML carries them.
                                this.OverrideParameterProperties(parameter, defaultConfigItem);
                                ConfigItemGlobal defaultCopy = new ConfigItemGlobal();
                                defaultCopy.Parse(defaultConfigItem.XmlElementParam);

                                defaultCopy.SetInitialValue(defaultConfigItem.Value);
                                configItemGlobalList.DefaultConfigItem = defaultCopy;
                            }
                        }
                    }
                    string name;
                    if (parameter.SourceParameters.Count > 0)
                    {
                        // A non-empty explicit name wins; otherwise the chosen mapping's
                        // SourceParam is used. Unlike GetParameterName, an empty Name counts as
                        // unset here.
                        if (parameter.Name != null && parameter.Name != String.Empty)
                        {
                            name = parameter.Name;
                        }
                        else
                        {
                            name = sourceComponentParameter.SourceParam;
                        }
                    }
                    else
                    {
                        // A parameter with no mappings gets a standalone item parsed from its own
                        // ParamNode, which must be an XmlElement, and keeps its own Name.
                        ConfigItemGlobal unmappedItem = new ConfigItemGlobal();
                        unmappedItem.Parse((XmlElement)parameter.ParamNode);
                        configItemGlobalList.Add(unmappedItem);
                        name = parameter.Name;
                    }
                    businessComponentGroup.Add(name, configItemGlobalList);
                }
                else
                {
                    ConfigItemGlobalList globalItemList = new ConfigItemGlobalList();
                    // Global parameters use the first mapping's component-level item and are keyed
                    // by its SourceParam, ignoring any Name.
                    ConfigItemGlobal globalItem = parameter.FirstSourceParam.Component[parameter.FirstSourceParam.SourceParam];
                    OverrideParameterProperties(parameter, globalItem);
                    globalItemList.Add(globalItem);
                    businessComponentGroup.Add(parameter.FirstSourceParam.SourceParam, globalItemList);
                }
            }
            return businessComponentGroup;
        }

        private void OverrideParameterProperties(SourceBusinessComponentParameter param, ConfigItemGlobal configItem)
        {
            // Nothing changes unless an override is set. Overrides replace the inner XML of the
            // item's display and description children, so the override text is parsed as markup,
            // and a missing child is left alone. The item is then re-parsed from the changed XML
            // so its properties reflect the override.
            if (param.DescriptionOverride != null || param.DisplayOverride != null)
            {
                XmlNode xmlElementParam = configItem.XmlElementParam;
                if (param.DisplayOverride != null)
                {
                    XmlNode displayNode = xmlElementParam.SelectSingleNode("display");
                    if (displayNode != null)
                    {
                        displayNode.InnerXml = param.DisplayOverride;
                    }
                }
                if (param.DescriptionOverride != null)
                {
                    XmlNode descriptionNode = xmlElementParam.SelectSingleNode("description");
                    if (descriptionNode != null)
                    {
                        descriptionNode.InnerXml = param.DescriptionOverride;
                    }
                }
                configItem.Parse((XmlElement)xmlElementParam);
            }
        }

        private void CreateNewLists()
        {
            // Builds one new row per source list whose name is in SupportedLists, keyed by
            // FullName, and stores the set under "". That key must be absent beforehand, which
            // NewService ensures.
            Dictionary<string, ConfigurationList.ConfigurationListMember> dictionary = new Dictionary<string, ConfigurationList.ConfigurationListMember>();
            foreach (Component component in this.Components)
            {
                foreach (Component.SourceComponentList sourceList in component.SourceLists)
                {
                    ConfigurationList configurationList = component.ConfigurationLists[sourceList.Name];
                    if (this.SupportedLists.Contains(sourceList.Name))
                    {
                        ConfigurationList.ConfigurationListMember value = configurationList.NewListMember();
                        dictionary.Add(sourceList.FullName, value);
                    }
                }
            }
            this.m_configItemSettingsLists.Add("", dictionary);
        }

        public Component GetComponent(string strComponent)
        {
            // Returns the first component whose ComponentName matches exactly, or null.
            foreach (Component component in this.Components)
            {
                if (component.ComponentName.Equals(strComponent))
                {
                    return component;
                }
            }
            return null;
        }

        public bool Delete(BusinessComponentService businessComponentService)
        {
            // Removes the service's rows from each component through RemoveListMember and returns
            // false if any removal fails. The service's entry in m_configItemSettingsLists is left
            // in place.
            bool result = true;
            foreach (Component component in this.Components)
            {
                if (businessComponentService.Name != null)
                {
                    // Rows are looked up by OriginalName, which must be a key of
                    // m_configItemSettingsLists.
                    Dictionary<string, ConfigurationList.ConfigurationListMember> dictionary = this.m_configItemSettingsLists[businessComponentService.OriginalName];
                    foreach (string listName in dictionary.Keys)
                    {
                        ConfigurationList.ConfigurationListMember configurationListMember = dictionary[listName];
                        Component.SourceComponentList sourceComponentList = null;
                        foreach (Component.SourceComponentList sourceList in component.SourceLists)
                        {
                            // A row belongs to this component when its key matches one of the
                            // component's list FullNames, ignoring case.
                            if (listName.Equals(sourceList.FullName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                sourceComponentList = sourceList;
                                break;
                            }
                        }
                        if (sourceComponentList != null)
                        {
                            // Only the row's first item is passed to RemoveListMember. The loop
                            // stops after one call, and an empty row is skipped.
                            foreach (ConfigItemGlobal configItem in configurationListMember.Values)
                            {
                                if (!component.RemoveListMember(configItem))
                                {
                                    result = false;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // The service is dropped from ComponentServices under OriginalName whatever the
            // removal result.
            this.ComponentServices.Remove(businessComponentService.OriginalName);
            return result;
        }

        public static BusinessComponent GetBusinessComponent(BusinessConfigurationBase businessConfiguration)
        {
            BusinessComponent result;
            // A business component resolves to itself and a service to its ParentComponent; any
            // other configuration yields null.
            if (businessConfiguration is BusinessComponent)
            {
                result = (businessConfiguration as BusinessComponent);
            }
            else
            {
                if (businessConfiguration is BusinessComponentService)
                {
                    result = (businessConfiguration as BusinessComponentService).ParentComponent;
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        public static string GetIconPath(BusinessConfigurationBase businessConfiguration)
        {
            // The argument must resolve to a business component; otherwise the null result is
            // dereferenced and a NullReferenceException is thrown.
            return BusinessComponent.GetBusinessComponent(businessConfiguration).IconPath;
        }

        public override bool IsNew
        {
            get
            {
                // Always false for a business component.
                return false;
            }
        }
    }
}
