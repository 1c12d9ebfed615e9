/*
 * Builds and caches one manager per cache key that pairs the component list reported by
 * ComponentManager with the business-component layout read from a configuration XML map, then
 * answers lookups over the result. Init must run first: it loads the XML text into a static field,
 * and the private constructor throws without it. The constructor fetches every component from the
 * server into m_components, parses the map's lookup tables and common parameters, and turns each
 * configItem into a BusinessComponent whose modules must all exist in m_components. It then
 * subscribes to static ComponentManager and ConfigManager events, which keep components updated
 * and drop the cached instance on a license change; Dispose removes those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Evtaria.Configuration;
using Evtaria.Configuration.Components;
using Evtaria.Configuration.Items;
using System.Web;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class BusinessComponentManager : IDisposable
    {
        #region consts and static fields

        /// <summary>
        /// all components that have business component services
        /// </summary>
        public static string[] BUSINESS_COMPONENT_SERVICE_COMPONENTS = new string[] { "SMS-MMS", "SMPP", "UCP", "CIMD2" .ToUpper() , "HttpXmsc", "SonicMQ", "E-Mail" };

        /// <summary>
        /// The name of the business component
        /// </summary>
        public static string[] SOUTHBOUND_BUSINESS_COMPONENTS = new string[] { "SMS-MMS", "SMPP", "UCP", "CIMD2".ToUpper(), "HttpXmsc", "SonicMQ" };

        /// <summary>
        /// The name of the components
        /// </summary>
        public static string[] SOUTHBOUND_BUSINESS_COMPONENT_SERVICES = new string[] { "SMS-MMS", "SMPP", "UCP", "CIMD2".ToUpper(), "HttpXmsc", "SonicMQ" };

        /// <summary>
        /// the value of the type element
        /// </summary>
        public static string[] SOUTHBOUND_BUSINESS_COMPONENT_TYPES = new string[] { "XMS", "XMSC" };

        /// <summary>
        /// The name of the business component
        /// </summary>
        
        public static string[] NORTHBOUND_BUSINESS_COMPONENTS = new string[] { "SMPP Server", "Internal SMTP Manager", "twowaysoap", "E-Mail", "MMSEND", "Internal File Interface Manager" };
        /// <summary>
        /// the value of the type element
        /// </summary>
        
        public static string[] NORTHBOUND_BUSINESS_COMPONENT_TYPES = new string[] { "SMPPSERVER", "SMTPSERVER", "TWOWAYSOAP", "EMAIL", "MMSEND", "Internal File Interface Manager" };
        /// <summary>
        /// The name of the components
        /// </summary>
        
        public static string[] NORTHBOUND_BUSINESS_COMPONENT_SERVICES = new string[] { "E-Mail" };
        
        /// <summary>
        /// The name of the components
        /// </summary>
        public static string[] CORE_BUSINESS_COMPONENTS = new string[] { "Kernel", "ServiceEngine", "SNMPModule" };

        /// <summary>
        /// Filled by the static constructor with a copy of CORE_BUSINESS_COMPONENTS, so it is never
        /// left as this empty array once the type is initialized.
        /// </summary>
        public static string[] SYSTEM_BUSINESS_COMPONENTS = new string[0];

        /// <summary>
        /// Key under which the single manager instance is stored in and removed from ObjectCache.
        /// </summary>
        private const string BUSINESSCOMPONENTMANAGER = "BusinessComponentManager";

        /// <summary>
        /// Every component reported by the server, keyed by component name; filled by
        /// GetAllComponents before any configItem is parsed, and ParseBusinessComponent relies on
        /// it to link modules.
        /// </summary>
        private Dictionary<string, Component> m_components = new Dictionary <string,Component>();

        /// <summary>
        /// Set to empty strings in the constructor and copied onto every Component linked in
        /// ParseBusinessComponent.
        /// </summary>
        private string m_strUsername;
        private string m_strPassword;

        public Dictionary<string, Component> Components
        {
            get
            {
                return m_components;
            }
        }

        /// <summary>
        /// Parameters from config/commonParameters/param, keyed by each parameter's Name; a
        /// duplicate name makes the constructor's Add throw.
        /// </summary>
        private Dictionary<string, ConfigItemGlobal> m_commonParameters = new Dictionary<string, ConfigItemGlobal>();

        public Dictionary<string, ConfigItemGlobal> CommonParameters
        {
            get
            {
                return m_commonParameters;
            }
        }

        /// <summary>
        /// Business components built from config/configItem nodes, keyed by name; items whose
        /// modules are not all known are left out.
        /// </summary>
        private Dictionary<string, BusinessComponent> m_businessComponents = new Dictionary<string, BusinessComponent>();
        
        public Dictionary<string, BusinessComponent> BusinessComponents
        {
            get
            {
               return m_businessComponents;
            }
        }
        
        /// <summary>
        /// Assigned once in the constructor from the shared RoutingManager.Instance.
        /// </summary>
        private RoutingManager m_routingManager = null;

        private RoutingManager RoutingManager
        {
            get
            {
                return m_routingManager;
            }
            set
            {
                m_routingManager = value;
            }
        }

        /// <summary>
        /// Static, so the check-then-create in Instance is serialized across all threads and
        /// requests, and two threads cannot each build and cache a manager.
        /// </summary>
        private static object m_objectInstanceCreationLock = new object();

        /// <summary>
        /// Context captured at construction; GetAllComponents hands it back to
        /// ComponentManager.CurrentHttpContext before fetching the ComponentManager instance.
        /// </summary>
        private HttpContext m_httpContext;

        /// <summary>
        /// Full text of the configuration map file; null until Init runs, and the constructor
        /// refuses to run while it is null.
        /// </summary>
        static string m_strConfigMap = null;

        /// <summary>
        /// Must be called before Instance is first used. It reads the whole file at the
        /// strConfigMap path into memory, so later changes to the file have no effect until Init
        /// runs again, and it passes the connection string to the shared RoutingManager.
        /// </summary>
        public static void Init(string strConfigMap, string strDbConnectionString)
        {
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(strConfigMap))
            {
                m_strConfigMap = streamReader.ReadToEnd();
            }
            // The fully qualified name is used because the RoutingManager property of this class
            // would otherwise be found first.
            Evtaria.Web.UI.Controls.ConfigurationControl.RoutingManager.Instance.DBConnectionString = strDbConnectionString;
        }

        /// <summary>
        /// Guards Dispose so the event handlers are removed only once, even when both an explicit
        /// Dispose and the finalizer run.
        /// </summary>
        private bool m_bDisposed = false;

        /// <summary>
        /// Runs after the static field initializers, so CORE_BUSINESS_COMPONENTS already holds its
        /// three names when it is copied here.
        /// </summary>
        static BusinessComponentManager()
        {
            List<string> lstSystemBusinessComponents = new List<string>();
            lstSystemBusinessComponents.AddRange(CORE_BUSINESS_COMPONENTS);
            SYSTEM_BUSINESS_COMPONENTS = lstSystemBusinessComponents.ToArray();

            // Default server request timeout in seconds; GetAllComponents applies it only when it
            // is greater than zero.
            ComponentManagerTimeout = 95;
        }

        public static int ComponentManagerTimeout { get; set; }
        #endregion

        #region ctor/dtor
        /// <summary>
        /// Returns null when there is no current HTTP context; otherwise returns the cached
        /// manager, or builds and caches one. Construction talks to the server and can throw, in
        /// which case nothing is cached and the next call tries again.
        /// </summary>
        public static BusinessComponentManager Instance
        {
            get
            {
                lock (m_objectInstanceCreationLock)
                {
                    HttpContext httpContext = Evtaria.Web.Http.HttpContextManager.GetCurrentHttpContext();
                    if (httpContext == null)
                    {
                        return null;
                    }
                    // The 'as' cast yields null both for a missing entry and for an entry of
                    // another type, and either case leads to a new instance.
                    BusinessComponentManager businessComponentManager = ObjectCache.Get(BUSINESSCOMPONENTMANAGER) as BusinessComponentManager;
                    if (businessComponentManager == null)
                    {
                        businessComponentManager = new BusinessComponentManager(httpContext);

                        ObjectCache.Set(BUSINESSCOMPONENTMANAGER, businessComponentManager);
                    }
                    return businessComponentManager;
                }
            }
        }

        /// <summary>
        /// The order matters: components must be fetched from the server before configItems are
        /// parsed, because ParseBusinessComponent drops any item whose modules are not in
        /// m_components.
        /// </summary>
        private BusinessComponentManager(HttpContext httpContext)
        {
            if (m_strConfigMap == null)
            {
                throw new Exception(ComponentStringTable.CONFIG_MAP_NOT_SET);
            }

            ComponentManager.CurrentHttpContext = httpContext;
            ComponentManager compMan = ComponentManager.GetInstance();
            this.RoutingManager = Evtaria.Web.UI.Controls.ConfigurationControl.RoutingManager.Instance;

            m_httpContext = httpContext;

            // These empty credentials are what every linked Component receives in
            // ParseBusinessComponent.
            m_strUsername = "";
            m_strPassword = "";

            string strLastError;
            // GetAllComponents throws on its own when an error text is available; a false return
            // here means no error text was set, so the message is formatted with null or empty
            // text.
            if (!GetAllComponents(true, out strLastError))
            {
                throw new BusinessComponentException(string.Format(StringTable.COMPONENT_MANAGER_NOT_INITIALIZED, strLastError));
            }

            // LoadXml throws an XmlException if the text from Init is not well-formed XML, and
            // then no manager is cached.
            XmlDocument xmlBusinessComponentConfigMapDatabase = new XmlDocument();
            xmlBusinessComponentConfigMapDatabase.LoadXml(m_strConfigMap);
            
            // These four static tables are parsed again from the same document each time a manager
            // is constructed.
            BusinessComponentIcons.Parse(xmlBusinessComponentConfigMapDatabase);
            BusinessComponentTypes.Parse(xmlBusinessComponentConfigMapDatabase);
            SupportedMediaTypes.Parse(xmlBusinessComponentConfigMapDatabase);
            ConfigEventCategories.Parse(xmlBusinessComponentConfigMapDatabase);

            foreach (XmlNode xmlNode in xmlBusinessComponentConfigMapDatabase.SelectNodes("config/commonParameters/param"))
            {
                ConfigItemGlobal configGlobal = new ConfigItemGlobal();
                configGlobal.Parse((XmlElement)xmlNode);

                // Dictionary.Add throws on a repeated parameter name, which aborts construction.
                m_commonParameters.Add(configGlobal.Name, configGlobal);
            }

            foreach (XmlNode xmlNode in xmlBusinessComponentConfigMapDatabase.SelectNodes("config/configItem"))
            {
                // A null result means at least one of the item's modules is unknown to the server,
                // and the item is skipped without error.
                BusinessComponent businessComponent = ParseBusinessComponent(xmlNode);
                if (businessComponent != null)
                {
                    // A repeated configItem name throws here and aborts construction.
                    m_businessComponents.Add(businessComponent.Name, businessComponent);
                    List<BusinessComponent> lstBusinessComponents;
                    // Groups business components by Type in configuration order; for example, two
                    // items of type XMS and one of XMSC give two keys, the XMS list holding two
                    // entries.
                    if (m_businessComponentTypeNameMap.ContainsKey(businessComponent.Type))
                    {
                        lstBusinessComponents = m_businessComponentTypeNameMap[businessComponent.Type];
                    }
                    else
                    {
                        lstBusinessComponents = new List<BusinessComponent>();
                        m_businessComponentTypeNameMap.Add(businessComponent.Type, lstBusinessComponents);
                    }
                    lstBusinessComponents.Add(businessComponent);
                }
            }

            // These are static events, so the handlers keep this instance reachable until Dispose
            // removes them.
            ComponentManager.ComponentInformationRetrieved      += new ComponentManager.ComponentInformationRetrievedDelegate(BusinessComponentManager_ComponentInformationRetrieved);
            ComponentManager.ModuleLicenseUpdated               += new ComponentManager.ModuleLicenseUpdatedDelegate(ComponentManager_ModuleLicenseUpdated);
            ComponentManager.ModuleSettingsUpdated              += new ComponentManager.ModuleSettingsUpdatedDelegate(ComponentManager_ModuleSettingsUpdated);

            ConfigManager.ConfigurationRequested                += new ConfigManager.ConfigurationRequestedDelegate(ConfigManager_ConfigurationRequested);
        }

        /// <summary>
        /// Dispose also runs from the finalizer, and the m_bDisposed flag turns a repeated call
        /// into a no-op.
        /// </summary>
        ~BusinessComponentManager()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!m_bDisposed)
            {
                // Removal works with new delegate objects because delegates compare equal when
                // target and method match.
                ComponentManager.ComponentInformationRetrieved -= new ComponentManager.ComponentInformationRetrievedDelegate(BusinessComponentManager_ComponentInformationRetrieved);
                ComponentManager.ModuleLicenseUpdated -= new ComponentManager.ModuleLicenseUpdatedDelegate(ComponentManager_ModuleLicenseUpdated);
                ComponentManager.ModuleSettingsUpdated -= new ComponentManager.ModuleSettingsUpdatedDelegate(ComponentManager_ModuleSettingsUpdated);

                ConfigManager.ConfigurationRequested -= new ConfigManager.ConfigurationRequestedDelegate(ConfigManager_ConfigurationRequested);

                m_bDisposed = true;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Resolves a module address to a configuration item: the module name picks the business
        /// component through its component, and the service part picks a service. It returns the
        /// business component itself when the service part is empty or "/", and null when the
        /// module or service is unknown.
        /// </summary>
        public BusinessConfigurationBase FindConfigItemByModuleAddress(string strModuleAddress)
        {
            string strModuleName = Evtaria.Xml.CXMLMessage.GetModuleName(strModuleAddress);
            if (string.IsNullOrEmpty(strModuleName))
            {
                return null;
            }

            BusinessComponent businessComponent = GetBusinessComponentByComponentName(strModuleName);
            if(businessComponent == null)
            {
                return null;
            }

            string strServiceName = Evtaria.Xml.CXMLMessage.GetServiceName(strModuleAddress);
            if (string.IsNullOrEmpty(strServiceName) || strServiceName.Equals("/"))
            {
                return businessComponent;
            }

            // One trailing slash is stripped so that a service part such as "svc/" matches the
            // ComponentServices key "svc".
            if (strServiceName.EndsWith("/"))
            {
                strServiceName = strServiceName.Substring(0, strServiceName.Length - 1);
            }

            if (businessComponent.ComponentServices.ContainsKey(strServiceName))
            {
                return businessComponent.ComponentServices[strServiceName];
            }

            return null;
        }

        /// <summary>
        /// Looks up the resource key COMPONENT_TYPE_ followed by the type, for example
        /// COMPONENT_TYPE_XMS; ResourceManager.GetString returns null when the key is absent.
        /// </summary>
        public string GetBusinessComponentTypeDisplay(string strType)
        {
            return ComponentStringTable.ResourceManager.GetString(string.Format("COMPONENT_TYPE_{0}", strType));
        }

        /// <summary>
        /// Uses the type table parsed from the configuration map and returns an empty string for an
        /// unknown type instead of throwing.
        /// </summary>
        public string GetBusinessComponentTypeImageUrl(string strCommLinkType)
        {
            if (BusinessComponentTypes.Types.ContainsKey(strCommLinkType))
            {
                return BusinessComponentTypes.Types[strCommLinkType].IconPath;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Turns a component name into a resource key fragment: spaces become underscores, hyphens
        /// are removed and the result is upper-cased, so "SMPP Server" gives "SMPP_SERVER" and
        /// "E-Mail" gives "EMAIL".
        /// </summary>
        public string GetComponentResourceKey(string strComponentName)
        {
            return strComponentName.Replace(" ", "_").Replace("-", "").ToUpper();
        }

        [Obsolete]
        public string GetComponentDisplayName(string strComponentName)
        {
            string strCompNameRes = GetComponentResourceKey(strComponentName);

            return ComponentStringTable.ResourceManager.GetString(string.Format("COMPONENT_NAME_{0}", strCompNameRes));
        }

        /// <summary>
        /// Builds the key COMPONENT_DESCRIPTION_ plus the resource key, for example
        /// COMPONENT_DESCRIPTION_SMPP_SERVER, and returns null if no such resource exists.
        /// </summary>
        public string GetComponentDisplayDescription(string strComponentName)
        {
            string strCompNameRes = GetComponentResourceKey(strComponentName);

            return ComponentStringTable.ResourceManager.GetString(string.Format("COMPONENT_DESCRIPTION_{0}", strCompNameRes));
        }
        /// <summary>
        /// returns a dictionary of business component types and the services that they contain
        /// </summary>
        public Dictionary<string, List<BusinessComponentService>> GroupBusinessComponentServicesByType(IEnumerable<BusinessComponentService> businessComponentServices)
        {
            // A null sequence gives an empty dictionary rather than null, so callers can iterate
            // the result without checking.
            if(businessComponentServices == null)
            {
                return new Dictionary<string, List<BusinessComponentService>>();
            }

            Dictionary<string, List<BusinessComponentService>> dicGroupedComponentServices = new Dictionary<string, List<BusinessComponentService>>();

            foreach (BusinessComponentService businessComponentService in businessComponentServices)
            {
                // Null entries are skipped; each remaining service is filed under its parent
                // component's Type, keeping input order within each list.
                if (businessComponentService == null)
                {
                    continue;
                }
                string strComponentType = businessComponentService.ParentComponent.Type;
                List<BusinessComponentService> lstComponentService = new List<BusinessComponentService>();
                if (dicGroupedComponentServices.ContainsKey(strComponentType))
                {
                    lstComponentService = dicGroupedComponentServices[strComponentType];
                }
                else
                {
                    lstComponentService = new List<BusinessComponentService>();
                    dicGroupedComponentServices.Add(strComponentType, lstComponentService);
                }

                lstComponentService.Add(businessComponentService);
            }
            return dicGroupedComponentServices;
        }

        /// <summary>
        /// Disposes the cached manager and removes it, so the next Instance call rebuilds
        /// everything from the server and the configuration map; it does nothing when no manager is
        /// cached.
        /// </summary>
        public static void ClearState()
        {
            BusinessComponentManager businessComponentManager = ObjectCache.Get(BUSINESSCOMPONENTMANAGER) as BusinessComponentManager;
            if (businessComponentManager != null)
            {
                businessComponentManager.Dispose();

                ObjectCache.Remove(BUSINESSCOMPONENTMANAGER);
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Reloads the configuration of the component ConfigManager asks about, unless that
        /// component is already loading, which keeps a load from setting off a second one. A
        /// component with a parent business component is reloaded through that parent so that its
        /// sibling modules stay consistent.
        /// </summary>
        private void ConfigManager_ConfigurationRequested(ConfigManager sender, ConfigManager.ConfigurationRequestEventArgs e)
        {
            if (m_components.ContainsKey(e.ComponentName))
            {
                Component component = m_components[e.ComponentName];

                if (!component.IsLoadingConfiguration)
                {
                    if (component.ParentBusinessComponent == null)
                    {
                        component.LoadConfiguration(false);
                    }
                    else
                    {
                        // The arguments are passed positionally to LoadBusinessComponent, false
                        // then true.
                        component.ParentBusinessComponent.LoadBusinessComponent(false, true);
                    }
                }
            }
        }

        private void ComponentManager_ModuleSettingsUpdated(ComponentManager sender, EventArgs e)
        {
        }

        /// <summary>
        /// On a license change both the ConfigManager state and this cached manager are dropped, so
        /// the next access rebuilds the licensed component set from the server.
        /// </summary>
        private void ComponentManager_ModuleLicenseUpdated(ComponentManager sender, EventArgs e)
        {
            ConfigManager.ClearState();
            BusinessComponentManager.ClearState();
        }

        /// <summary>
        /// Pushes newly retrieved server information into the matching known component; information
        /// for unknown names, or for a component currently loading its own information, is ignored.
        /// </summary>
        private void BusinessComponentManager_ComponentInformationRetrieved(ComponentManager sender, ComponentInformation componentInformation)
        {
            if (m_components.ContainsKey(componentInformation.Name))
            {
                Component component = m_components[componentInformation.Name];

                if (!component.IsLoadingComponentInformation)
                {
                    component.SetComponentInformation(componentInformation);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns null both for an unknown name and for a known component whose LicensedAndLoaded
        /// is false.
        /// </summary>
        public BusinessComponent GetLicensedAndLoadedBusinessComponent(string strBusinessComponentName)
        {
            if(m_businessComponents.ContainsKey(strBusinessComponentName))
            {
                BusinessComponent businessComponent = m_businessComponents[strBusinessComponentName];
                if (businessComponent.LicensedAndLoaded)
                {
                    return businessComponent;
                }
            }
            return null;
        }

        /// <summary>
        /// Unknown names and components that are not LicensedAndLoaded are skipped; the result
        /// follows the order of the names and is empty when no names are given.
        /// </summary>
        public List<BusinessComponent> GetLicensedAndLoadedBusinessComponents(params string[] businessComponentNames)
        {
            List<BusinessComponent> lstBusinessComponents = new List<BusinessComponent>();
            foreach (string strBusinessComponentName in businessComponentNames)
            {
                if (m_businessComponents.ContainsKey(strBusinessComponentName))
                {
                    BusinessComponent businessComponent = m_businessComponents[strBusinessComponentName];
                    if (businessComponent.LicensedAndLoaded)
                    {
                        lstBusinessComponents.Add(businessComponent);
                    }
                }
            }
            return lstBusinessComponents;
        }

        /// <summary>
        /// Filters an existing sequence by LicensedAndLoaded, keeping the input order.
        /// </summary>
        public List<BusinessComponent> GetLicensedAndLoadedBusinessComponents(IEnumerable<BusinessComponent> businessComponents)
        {
            List<BusinessComponent> lstBusinessComponents = new List<BusinessComponent>();
            foreach (BusinessComponent businessComponent in businessComponents)
            {
                if (businessComponent.LicensedAndLoaded)
                {
                    lstBusinessComponents.Add(businessComponent);
                }
            }
            return lstBusinessComponents;
        }

        /// <summary>
        /// Returns each distinct Type once, in first-seen order; types XMS, XMSC, XMS give XMS,
        /// XMSC.
        /// </summary>
        public string[] GetBusinessComponentTypes(IEnumerable<BusinessComponent> businessComponents)
        {
            List<string> lstTypes = new List<string>();
            foreach (BusinessComponent businessComponent in businessComponents)
            {
                if(!lstTypes.Contains(businessComponent.Type))
                {
                    lstTypes.Add(businessComponent.Type);
                }
            }
            return lstTypes.ToArray();
        }
        
        /// <summary>
        /// Throws when the ComponentManager holds error text, wrapping its last ConfigException as
        /// the inner exception; it does nothing for a null manager or empty error text.
        /// </summary>
        private void CheckLastError(ComponentManager compMan)
        {
            if (compMan != null && !string.IsNullOrEmpty(compMan.LastError))
            {
                ConfigException exception = compMan.GetLastError();
                throw new BusinessComponentException(string.Format(StringTable.COMPONENT_MANAGER_NOT_INITIALIZED, compMan.LastError), exception);
            }
        }

        /// <summary>
        /// Throws only for non-empty text, so the caller's following lines run only when the text
        /// is null or empty.
        /// </summary>
        private void CheckLastError(string strLastError)
        {
            if (!string.IsNullOrEmpty(strLastError))
            {
                throw new BusinessComponentException(string.Format(StringTable.COMPONENT_MANAGER_NOT_INITIALIZED, strLastError));
            }
        }

        /// <summary>
        /// Fetches every module from the server and creates a Component for each one in
        /// m_components. It gives up with false when the manager, the module list, the server check
        /// or the license info is missing; each of those branches throws first if error text is
        /// available. On success it sets strLastError to null.
        /// </summary>
        private bool GetAllComponents(bool bRequestServerAlways, out string strLastError)
        {
            ComponentManager.CurrentHttpContext = m_httpContext;
            ComponentManager compMan = ComponentManager.GetInstance();

            if (compMan == null)
            {
                CheckLastError(ComponentManager.InstanceNullError);
                strLastError = ComponentManager.InstanceNullError;
                return false;
            }
            
            // ComponentManagerTimeout is in seconds; 95 gives a 95-second TimeSpan, and zero or a
            // negative value leaves the manager's own timeout unchanged.
            if(ComponentManagerTimeout > 0)
            {
                compMan.RequestTimeout = new TimeSpan(0, 0, ComponentManagerTimeout);
            }
            Dictionary<string, ComponentInformation> dicAllModuleInfo = compMan.GetAllComponents(bRequestServerAlways);

            // An empty module list is treated the same as a failed request.
            if (dicAllModuleInfo == null || dicAllModuleInfo.Count == 0)
            {
                CheckLastError(compMan);
                strLastError = compMan.LastError;
                return false;
            }

            if (!compMan.IsServerRunning(false))
            {
                CheckLastError(compMan);
                strLastError = compMan.LastError;
                return false;
            }

            // Without initialized license information no components are created, because licensing
            // decides what is usable.
            Evtaria.Common.Licensing.LicenseInfo licenseInfo = compMan.GetLicenseInfo(false);
            if (licenseInfo == null || !licenseInfo.Initialized)
            {
                CheckLastError(compMan);
                strLastError = compMan.LastError;
                return false;
            }

            // Each module becomes a Component bound to the captured context; a repeated component
            // name would throw on Add.
            foreach (ComponentInformation compInfo in dicAllModuleInfo.Values)
            {
                Component component = new Component(compInfo.Name, m_httpContext);
                m_components.Add(component.ComponentName, component);

                // The parameterless overload is used here, while the ComponentInformationRetrieved
                // handler passes the information in explicitly.
                component.SetComponentInformation();
                
            }
            strLastError = null;
            return true;
        }

        /// <summary>
        /// Maps a component name to its owning business component; it returns null for an unknown
        /// name or for a component not linked by any parsed configItem.
        /// </summary>
        public BusinessComponent GetBusinessComponentByComponentName(string strComponentName)
        {
            if (m_components.ContainsKey(strComponentName))
            {
                return m_components[strComponentName].ParentBusinessComponent;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the named business component only if it is LicensedAndLoaded, and loads it first
        /// when bLoadComponents is true; otherwise it returns null.
        /// </summary>
        public BusinessComponent GetBusinessComponent(bool bLoadComponents, bool bRequestServerAlways, string strBusinessComponentName)
        {
            List<BusinessComponent> lstBusinessComponents =  GetLicensedAndLoadedBusinessComponents(strBusinessComponentName);

            if (lstBusinessComponents.Count > 0)
            {
                if(bLoadComponents)
                {
                    lstBusinessComponents[0].LoadBusinessComponent(bRequestServerAlways);
                }

                return lstBusinessComponents[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same filtering as GetLicensedAndLoadedBusinessComponents, optionally loading each
        /// result, with bRequestServerAlways passed to every load.
        /// </summary>
        public List<BusinessComponent> GetBusinessComponents(bool bLoadComponents, bool bRequestServerAlways, params string[] businessComponentNames)
        {
            List<BusinessComponent> lstBusinessComponents = GetLicensedAndLoadedBusinessComponents(businessComponentNames);

            foreach (BusinessComponent businessComponent in lstBusinessComponents)
            {
                if (bLoadComponents)
                {
                    businessComponent.LoadBusinessComponent(bRequestServerAlways);
                }
            }

            return lstBusinessComponents;
        }

        /// <summary>
        /// Unlike GetBusinessComponent, this does not check LicensedAndLoaded and always loads the
        /// component before copying its services. An unknown name gives an empty array.
        /// </summary>
        public BusinessComponentService[] GetBusinessComponentServices(string strBusinessComponentName, bool bRequestServerAlways)
        {
            if (BusinessComponents.ContainsKey(strBusinessComponentName))
            {
                BusinessComponent businessComponent = BusinessComponents[strBusinessComponentName];

                businessComponent.LoadBusinessComponent(bRequestServerAlways);


                // The services are copied into a new array, so a caller changing the array does
                // not change the component's ComponentServices.
                BusinessComponentService[] array = new BusinessComponentService[businessComponent.ComponentServices.Values.Count];
                businessComponent.ComponentServices.Values.CopyTo(array, 0);
                return array;
            }
            else
            {
                return new BusinessComponentService[0];
            }
        }

        /// <summary>
        /// Concatenates the services of each named component in the order the names are given;
        /// unknown names add nothing.
        /// </summary>
        public BusinessComponentService[] GetBusinessComponentServices(string[] businessComponentNames, bool bRequestServerAlways)
        {
            List<BusinessComponentService> lstComponentServices = new List<BusinessComponentService>();

            foreach (string strBusinessComponentName in businessComponentNames)
            {
                lstComponentServices.AddRange(GetBusinessComponentServices(strBusinessComponentName, bRequestServerAlways));
            }
            return lstComponentServices.ToArray();
        }

        /// <summary>
        /// An id is matched against GetHashCode of each service and the first match wins; null
        /// means no service in the sequence produced that value.
        /// </summary>
        public BusinessComponentService GetBusinessComponentServiceById(IEnumerable<BusinessComponentService> componentServices, int iComponentServiceHashCode)
        {
            foreach (BusinessComponentService businessComponentService in componentServices)
            {
                if (businessComponentService.GetHashCode().Equals(iComponentServiceHashCode))
                {
                    return businessComponentService;
                }
            }
            return null;
        }

        public BusinessComponentService GetBusinessComponentServiceById(BusinessComponent businessComponent, int iComponentServiceHashCode)
        {
            return GetBusinessComponentServiceById(businessComponent.ComponentServices.Values, iComponentServiceHashCode);
        }

        /// <summary>
        /// Searches every business component's services, in dictionary order, and stops at the
        /// first match.
        /// </summary>
        public BusinessComponentService GetBusinessComponentServiceById(int iComponentServiceHashCode)
        {
            foreach (BusinessComponent businessComponent in m_businessComponents.Values)
            {
                BusinessComponentService componentService = GetBusinessComponentServiceById(businessComponent.ComponentServices.Values, iComponentServiceHashCode);
                if (componentService != null)
                {
                    return componentService;
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the module address for a direction. Receiving uses the service's ReceiveAddress,
        /// or the first module's address when businessConfig is not a service. Sending uses the
        /// service's SendAddress, and a non-service only gets an address when its name is "SMPP
        /// Server". In every other case the result is null.
        /// </summary>
        public string GetModuleAddressToUse(BusinessConfigurationBase businessConfig, Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType messageProcessingType)
        {
            BusinessComponent businessComponent = BusinessComponent.GetBusinessComponent(businessConfig);
            BusinessComponentService businessComponentService = businessConfig as BusinessComponentService;
            string strModuleAddress = null;
            if (messageProcessingType.Equals(Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Receiving))
            {
                if (businessComponentService != null)
                {
                    strModuleAddress = businessComponentService.ReceiveAddress;
                }
                else
                {
                    // Components[0] is the first module element listed under the configItem in the
                    // configuration map.
                    strModuleAddress = businessComponent.Components[0].ComponentInformation.ModuleAddress;
                }
            }
            else if (messageProcessingType.Equals(Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType.Sending))
            {
                if (businessComponentService != null)
                {
                    strModuleAddress = businessComponentService.SendAddress;
                }
                else
                {
                    if (businessComponent.Name.Equals("SMPP Server"))
                    {
                        strModuleAddress = businessComponent.Components[0].ComponentInformation.ModuleAddress;
                    }
                }
            }

            return strModuleAddress;
        }
        
        /// <summary>
        /// Lets GetSupportedMediaTypes take a single component, a single service or a collection: a
        /// single item is wrapped in a one-element array and anything else is cast to IEnumerable.
        /// An object that fits none of these gives null, and the caller's foreach then throws.
        /// </summary>
        private System.Collections.IEnumerable GetBusinessConfigEnumeration(object businessConfigurations)
        {
            if (businessConfigurations is BusinessComponent)
            {
                return new BusinessComponent[] { businessConfigurations as BusinessComponent };
            }
            else if (businessConfigurations is BusinessComponentService)
            {
                return new BusinessComponentService[] { businessConfigurations as BusinessComponentService };
            }
            else
            {
                return businessConfigurations as System.Collections.IEnumerable;
            }
        }

        /// <summary>
        /// Combines the media type flags of every given component and service with bitwise OR; for
        /// example, one item with flag A and another with flag B give A | B. An empty collection
        /// gives 0.
        /// </summary>
        public Evtaria.Common.Definitions.MediaType.MediaTypes GetSupportedMediaTypes(object businessConfigurations)
        {
            Evtaria.Common.Definitions.MediaType.MediaTypes supportedMediaTypes = 0;
            foreach (BusinessConfigurationBase businessConfig in GetBusinessConfigEnumeration(businessConfigurations))
            {
                if (businessConfig is BusinessComponent)
                {
                    BusinessComponent businessComponent = businessConfig as BusinessComponent;
                    supportedMediaTypes |= businessComponent.MediaType;
                }
                else if (businessConfig is BusinessComponentService)
                {
                    BusinessComponentService businessComponentService = businessConfig as BusinessComponentService;
                    supportedMediaTypes |= businessComponentService.MediaType;
                }
            }
            return supportedMediaTypes;
        }

        /// <summary>
        /// Business components grouped by Type, each list in configuration order; filled only by
        /// the constructor.
        /// </summary>
        private Dictionary<string, List<BusinessComponent>> m_businessComponentTypeNameMap = new Dictionary<string, List<BusinessComponent>>();
        public Dictionary<string, List<BusinessComponent>> BusinessComponentTypeNameMap
        {
            get
            {
                return m_businessComponentTypeNameMap;
            }
        }
        
        /// <summary>
        /// Builds a BusinessComponent from one configItem element and returns null if any of its
        /// module elements names a component the server did not report. The name, icon and type
        /// attributes are required, and a missing one throws when .Value is read. The item named
        /// "HttpXmsc" gets the BusinessComponentHTTPSOAP subclass.
        /// </summary>
        private BusinessComponent ParseBusinessComponent(XmlNode xmlNode)
        {
            string strName = xmlNode.Attributes["name"].Value;
            BusinessComponent component;
            if (strName.Equals("HttpXmsc"))
            {
                component = new BusinessComponentHTTPSOAP();
            }
            else
            {
                component = new BusinessComponent();
            }
            component.SourceXMLNode = xmlNode;
            component.IconPath = xmlNode.Attributes["icon"].Value;
            component.Name = strName;
            component.Type = xmlNode.Attributes["type"].Value;
            
            // The messageProcessingType attribute is optional; Enum.Parse is case-sensitive, and a
            // value it cannot parse leaves MessageProcessingType null instead of failing the item.
            XmlAttribute messageProcessingTypeAttr = xmlNode.Attributes["messageProcessingType"];
            if (messageProcessingTypeAttr != null)
            {
                try
                {
                    component.MessageProcessingType = (Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType)Enum.Parse(typeof(Evtaria.Common.Definitions.EnterpriseAlert.MessageProcessingType), messageProcessingTypeAttr.Value);
                }
                catch
                {
                    component.MessageProcessingType = null;
                }
            }
            // All module names are checked before any Component is changed, so a rejected item
            // leaves no component with credentials or a parent pointing at it.
            foreach (XmlNode module in xmlNode.SelectNodes("module"))
            {
                if (!m_components.ContainsKey(module.Attributes["name"].Value))
                {
                    return null;
                }
            }
            foreach (XmlNode module in xmlNode.SelectNodes("module"))
            {
                string strModuleName = module.Attributes["name"].Value;
                if (!m_components.ContainsKey(strModuleName))
                {
                    return null;
                }
                Component myComponent = m_components[strModuleName];
                // A module listed in more than one configItem is shared: each link overwrites its
                // settings and ParentBusinessComponent, so the last item parsed wins.
                myComponent.Username = m_strUsername;
                myComponent.Password = m_strPassword;

                if (module.Attributes["serverSide"] != null)
                {
                    bool bServerSide;
                    // TryParse turns an invalid serverSide value into false, while customAccess,
                    // noConfiguration and requestTimeout below use Parse and throw a
                    // FormatException on bad text.
                    bool.TryParse(module.Attributes["serverSide"].Value, out bServerSide);
                    myComponent.ServerSide = bServerSide;
                }

                if (module.Attributes["queue"] != null)
                {
                    myComponent.Queue = module.Attributes["queue"].Value;
                }

                if (module.Attributes["httpUrl"] != null)
                {
                    myComponent.HttpUrl = module.Attributes["httpUrl"].Value;
                }

                if (module.Attributes["customAccess"] != null)
                {
                    myComponent.CustomAccess = bool.Parse(module.Attributes["customAccess"].Value);
                }

                if (module.Attributes["noConfiguration"] != null)
                {
                    myComponent.NoConfiguration = bool.Parse(module.Attributes["noConfiguration"].Value);
                }

                if (module.Attributes["logDir"] != null)
                {
                    myComponent.LoggingDirectory = module.Attributes["logDir"].Value;
                }

                if (module.Attributes["initializationLink"] != null)
                {
                    myComponent.InitializationLink = module.Attributes["initializationLink"].Value;
                }

                if (module.Attributes["requestTimeout"] != null)
                {
                    myComponent.Timeout = int.Parse(module.Attributes["requestTimeout"].Value);
                }

                // Each sourceList maps parameter names to source parameters; a repeated param name
                // inside one list throws on Add.
                foreach (XmlNode sourceListNode in module.SelectNodes("sourceList"))
                {
                    string strSourceListName = sourceListNode.Attributes["name"].Value;
                    Component.SourceComponentList sourceList = new Component.SourceComponentList(strSourceListName, myComponent);
                    foreach (XmlNode paramNode in sourceListNode.SelectNodes("param"))
                    {
                        string strParameterName = paramNode.Attributes["name"].Value;
                        string strSourceParameter = paramNode.Attributes["source"].Value;
                        
                        sourceList.ParameterMappings.Add(strParameterName, strSourceParameter);
                    }

                    // A list with the same name already on this component is not added again, so a
                    // module shared by several configItems keeps the list from the first item.
                    bool bFound = false;
                    foreach (Component.SourceComponentList list in myComponent.SourceLists)
                    {
                        if (list.Component == myComponent && list.Name.Equals(strSourceListName))
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        myComponent.SourceLists.Add(sourceList);
                    }
                }

                myComponent.ParentBusinessComponent = component;
                component.Components.Add(myComponent);
            }

            // Parameters under global elements are resolved with no default source list and are
            // always global, whatever their own global attribute says.
            foreach (XmlNode globalNode in xmlNode.SelectNodes("global"))
            {
                foreach (XmlNode paramNode in globalNode.SelectNodes("param"))
                {
                    BusinessComponent.SourceBusinessComponentParameter srcBCParam = ParseBusinessComponentParameter(component, paramNode, string.Empty);

                    srcBCParam.Global = true;
                    component.GlobalSourceParameters.Add(srcBCParam);
                }
            }

            // A group's optional sourceList attribute becomes the default source list for its
            // params; only the exact value "1" in the global attribute makes the group global.
            foreach (XmlNode groupNode in xmlNode.SelectNodes("group"))
            {
                string strGroupName = groupNode.Attributes["name"].Value;
                string strDefaultSourceList = string.Empty;
                if (groupNode.Attributes["sourceList"] != null)
                {
                    strDefaultSourceList = groupNode.Attributes["sourceList"].Value;
                }

                bool bGlobal = false;
                if (groupNode.Attributes["global"] != null)
                {
                    bGlobal = groupNode.Attributes["global"].Value.Equals("1");
                }

                BusinessComponent.SourceBusinessComponentGroup group;
                // The global group constructor is not given the default source list, but its
                // params are still resolved against it below.
                if (!bGlobal)
                {
                    group = new BusinessComponent.SourceBusinessComponentGroup(strGroupName, strDefaultSourceList);
                }
                else
                {
                    group = new BusinessComponent.SourceBusinessComponentGroup(strGroupName, bGlobal);
                }

                foreach (XmlNode paramNode in groupNode.SelectNodes("param"))
                {
                    BusinessComponent.SourceBusinessComponentParameter srcBCParam = ParseBusinessComponentParameter(component, paramNode, strDefaultSourceList);

                    // Inside a global group every param is forced global; outside one, the param's
                    // own global attribute decides.
                    if (bGlobal)
                    {
                        srcBCParam.Global = true;
                    }

                    group.ConfigItemParams.Add(srcBCParam);
                }
                component.SourceGroups.Add(group);
            }
            return component;
        }

        /// <summary>
        /// Resolves a dotted source path to a component, source list and parameter, using a default
        /// source list given as either "Component.List" or just "List". Paths have three parts
        /// (component.list.param), two parts (list.param with a default, component.param without)
        /// or one part (param). When there is no default and no list is named, the source list name
        /// stays empty, which marks the component's first source list. It throws when the
        /// component, source list or path cannot be resolved.
        /// </summary>
        private Component.SourceComponentParameter GetParameterSourceParameter(BusinessComponent businessComponent, string strDefaultSourceList, string strPath)
        {
            Component component = null;
            string strSourceListName = string.Empty;
            string strParamName = string.Empty;
            bool bUseFirstSourceList = false;

            string strSpecifiedComponent = string.Empty;
            string strSpecifiedSourceList = string.Empty;
            Component defaultComponent = null;
            // With "A.L" the default component is the module named A, compared without case, and
            // the default list becomes "L"; parts after the second dot are ignored.
            if (strDefaultSourceList.IndexOf(".") != -1)
            {
                string[] spt = strDefaultSourceList.Split('.');
                string strNewDefaultComp = spt[0];
                string strNewSD = spt[1];

                foreach (Component c in businessComponent.Components)
                {
                    if (c.ComponentName.Equals(strNewDefaultComp, StringComparison.InvariantCultureIgnoreCase))
                    {
                        defaultComponent = c;
                        break;
                    }
                }

                if (defaultComponent == null)
                {
                    throw new BusinessComponentException(StringTable.ERROR_COMM_MODULE_NOT_FOUND);
                }

                strDefaultSourceList = strNewSD;
            }
            else
            {
                // A plain default list name picks the first module that contains a source list of
                // that name.
                if (!string.IsNullOrEmpty(strDefaultSourceList))
                {
                    foreach (Component c in businessComponent.Components)
                    {
                        if (c.ContainsSourceList(strDefaultSourceList))
                        {
                            defaultComponent = c;
                            break;
                        }
                    }

                    if (defaultComponent == null)
                    {
                        throw new BusinessComponentException(StringTable.ERROR_COMM_SOURCELIST_NOT_FOUND);
                    }
                }
            }



            // Empty segments are removed, so "A..p" counts as two parts and an empty path as zero.
            string[] pathComps = strPath.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if (pathComps.Length == 3)
            {
                strSpecifiedComponent = pathComps[0];
                strSpecifiedSourceList = pathComps[1];
                strParamName = pathComps[2];
            }
            else if (pathComps.Length == 2)
            {
                // With a default list, "L2.p" names a list on the default component; without one,
                // "A.p" names a component and uses its first source list.
                if (!string.IsNullOrEmpty(strDefaultSourceList))
                {
                    strSpecifiedSourceList = pathComps[0];
                    strParamName = pathComps[1];
                }
                else
                {
                    strSpecifiedComponent = pathComps[0];
                    strParamName = pathComps[1];
                    bUseFirstSourceList = true;
                }
            }
            else if (pathComps.Length == 1)
            {
                if (!string.IsNullOrEmpty(strDefaultSourceList))
                {
                    strParamName = pathComps[0];
                }
                else
                {
                    // With no default, a single name "p" refers to the first module of the
                    // business component and its first source list.
                    strSpecifiedComponent = businessComponent.Components[0].ComponentName;
                    strParamName = pathComps[0];
                    bUseFirstSourceList = true;
                }
            }
            else
            {
                // Zero parts or more than three parts are rejected.
                throw new BusinessComponentException(StringTable.ERROR_COMM_NO_PATH);
            }

            // If the path names no component, the default component resolved above is used, which
            // is null when there was no default list and leads to the throw below.
            if (string.IsNullOrEmpty(strSpecifiedComponent))
            {
                component = defaultComponent;
            }
            else
            {
                foreach (Component c in businessComponent.Components)
                {
                    if (c.ComponentName.Equals(strSpecifiedComponent, StringComparison.InvariantCultureIgnoreCase))
                    {
                        component = c;
                        break;
                    }
                }
            }

            if (component == null)
            {
                throw new BusinessComponentException(StringTable.ERROR_COMM_MODULE_NOT_FOUND);
            }

            // A list named in the path must exist on the chosen component, even when it differs
            // from the default list.
            if (!string.IsNullOrEmpty(strSpecifiedSourceList))
            {
                if (!component.ContainsSourceList(strSpecifiedSourceList))
                {
                    throw new BusinessComponentException(StringTable.ERROR_COMM_SOURCELIST_NOT_FOUND);
                }
                strSourceListName = strSpecifiedSourceList;
            }
            else if (!bUseFirstSourceList && !string.IsNullOrEmpty(strDefaultSourceList))
            {
                strSourceListName = strDefaultSourceList;
            }
            else if (!bUseFirstSourceList)
            {
                throw new BusinessComponentException(StringTable.ERROR_COMM_SOURCELIST_NOT_FOUND);
            }

            // Worked case: default "L" and path "p" give the first module containing L, list "L"
            // and parameter "p"; default "" and path "A.L.p" give module A, list "L" and parameter
            // "p".
            return new Component.SourceComponentParameter(component, strSourceListName, strParamName);
        }

        /// <summary>
        /// Builds one business parameter from a param element: each comma-separated path in its
        /// source attribute is resolved against strSourceList, and the display and description
        /// elements and the requireAll, name and global attributes are applied when present.
        /// </summary>
        private BusinessComponent.SourceBusinessComponentParameter ParseBusinessComponentParameter(BusinessComponent businessComponent, XmlNode paramNode, string strSourceList)
        {
            BusinessComponent.SourceBusinessComponentParameter sbcp = new BusinessComponent.SourceBusinessComponentParameter();
            
            if (paramNode.Attributes["source"] != null)
            {
                foreach (string strPath in paramNode.Attributes["source"].Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Component.SourceComponentParameter srcCompParam = GetParameterSourceParameter(businessComponent, strSourceList, strPath);
                    // Sources are keyed by FullSourceListname, so two paths that produce the same
                    // key throw on Add.
                    sbcp.SourceParameters.Add(srcCompParam.FullSourceListname, srcCompParam);
                }
            }
            
            XmlNode display = paramNode.SelectSingleNode("display");
            if (display != null)
            {
                // InnerXml keeps any child markup, so overrides can hold formatted text rather
                // than plain text.
                sbcp.DisplayOverride = display.InnerXml;
            }
            
            XmlNode description = paramNode.SelectSingleNode("description");
            if (description != null)
            {
                sbcp.DescriptionOverride = description.InnerXml;
            }
            if (paramNode.Attributes["requireAll"] != null)
            {
                // requireAll is true only for the text "true" in any casing; any other value gives
                // false.
                sbcp.RequireAllSourceParameters = paramNode.Attributes["requireAll"].Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
            }

            if (paramNode.Attributes["name"] != null)
            {
                sbcp.Name = paramNode.Attributes["name"].Value;
            }

            // Callers for global elements and global groups set Global to true after this returns,
            // overriding the value read here.
            if (paramNode.Attributes["global"] != null)
            {
                sbcp.Global = paramNode.Attributes["global"].Value.Equals("1");
            }
            sbcp.ParamNode = paramNode;
            return sbcp;
        }
    }
}
