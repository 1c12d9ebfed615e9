using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Odbc;
using System.Web;

using Evtaria.Common.Definitions;
using Evtaria.Common.Licensing;
using Evtaria.Common.ModuleSettings;
using Evtaria.Configuration.Components;
using Evtaria.Configuration.Items;
using Evtaria.Database;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// The portal's view of the server's components: the modules the MMEA database registers
    /// (Modules), which of them the server's licence covers, and the module settings the server
    /// hands the portal. The server is reached over its message queue (ConfigManager), the
    /// database over the portal's ODBC connection string.
    /// </summary>
    public class ComponentManager : IDisposable
    {
        #region Inner Types

        public delegate void ComponentInformationRetrievedDelegate(ComponentManager sender, ComponentInformation componentInformation);

        public delegate void ModuleLicenseUpdatedDelegate(ComponentManager sender, EventArgs e);

        public delegate void ModuleSettingsUpdatedDelegate(ComponentManager sender, EventArgs e);

        /// <summary>
        /// Module settings that the portal asked for, or that the server pushed on its own.
        /// </summary>
        public class ModuleSettingsUpdatedEventArgs : EventArgs
        {
            public bool IsPushedFromServer { get; set; }
        }

        #endregion Inner Types

        #region Members

        public const string InstanceNullError = "The component manager could not be initialized.";

        public static event ComponentInformationRetrievedDelegate ComponentInformationRetrieved;

        public static event ModuleLicenseUpdatedDelegate ModuleLicenseUpdated;

        public static event ModuleSettingsUpdatedDelegate ModuleSettingsUpdated;

        public static HttpContext CurrentHttpContext { get; set; }

        private static ComponentManager s_instance = null;

        private static readonly object s_lock = new object();

        private readonly ConfigManager m_server = new ConfigManager();

        private readonly DatabaseHelper m_database;

        private readonly string m_strServerQueue;

        private ModuleSettings m_moduleSettings = null;

        private LicenseInfo m_licenseInfo = null;

        private Dictionary<string, ComponentInformation> m_dictComponents = null;

        private readonly Dictionary<string, string> m_dictQueues = new Dictionary<string, string>();

        #endregion Members

        #region Properties

        public TimeSpan RequestTimeout
        {
            get { return m_server.RequestTimeout; }
            set { m_server.RequestTimeout = value; }
        }

        public string LastError { get; private set; }

        public ConfigManager.ErrorType LastErrorType
        {
            get { return m_server.LastErrorType; }
        }

        /// <summary>
        /// The type whose assembly the portal's modules are described by.
        /// </summary>
        public static Type ModuleInformationType { get; private set; }

        #endregion Properties

        private ComponentManager(string strServerQueue, string strConnectionString)
        {
            m_database = new DatabaseHelper(strConnectionString);
            m_strServerQueue = strServerQueue;
        }

        /// <summary>
        /// The one manager of the application: null when the web configuration names no server
        /// queue (mmea:ServerQueue) or no ODBC connection (ConnectionStringMMXSPODBC).
        /// </summary>
        public static ComponentManager GetInstance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    string strServerQueue = ConfigurationManager.AppSettings["mmea:ServerQueue"];
                    ConnectionStringSettings connectionString = ConfigurationManager.ConnectionStrings["ConnectionStringMMXSPODBC"];
                    if (string.IsNullOrEmpty(strServerQueue) || connectionString == null)
                        return null;
                    s_instance = new ComponentManager(strServerQueue, connectionString.ConnectionString);
                }
                return s_instance;
            }
        }

        /// <summary>
        /// The name a list member is shown under: its "Name" value.
        /// </summary>
        public static string FindListMemberName(ConfigItemListMember listMember)
        {
            return listMember == null ? null : listMember.GetValue("Name");
        }

        public void Dispose()
        {
        }

        public ConfigException GetLastError()
        {
            return string.IsNullOrEmpty(LastError) ? null : new ConfigException(LastError, 0, (ConfigException.EErrorType)m_server.LastErrorType, ConfigException.EMessageType.Error);
        }

        /// <summary>
        /// Asks the server for the portal's module settings, which carry the licence too.
        /// </summary>
        private bool RequestModuleSettings(bool bRequestServerAlways)
        {
            if (m_moduleSettings != null && !bRequestServerAlways)
                return true;

            CXMLMessage xmlResponse = null;
            if (!OnServerQueue(() => m_server.SendAndReceiveMessage(ModuleSettings.CreateModuleSettingsRequest(CXMLMessage.CreateModuleAddress(m_strServerQueue, "ComponentManager")), out xmlResponse)))
                return false;

            ModuleSettings moduleSettings = new ModuleSettings();
            moduleSettings.FromXMLMessage(xmlResponse);
            LicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.FromXMLMessage(xmlResponse, m_strServerQueue);

            bool bSettingsChanged = m_moduleSettings != null;
            bool bLicenseChanged = m_licenseInfo != null;
            m_moduleSettings = moduleSettings;
            m_licenseInfo = licenseInfo;
            if (bSettingsChanged && ModuleSettingsUpdated != null)
                ModuleSettingsUpdated(this, new ModuleSettingsUpdatedEventArgs { IsPushedFromServer = false });
            if (bLicenseChanged && ModuleLicenseUpdated != null)
                ModuleLicenseUpdated(this, EventArgs.Empty);
            return true;
        }

        public bool IsServerRunning(bool bRequestServerAlways)
        {
            return RequestModuleSettings(bRequestServerAlways);
        }

        public ModuleSettings GetModuleSettings(bool bRequestServerAlways)
        {
            return RequestModuleSettings(bRequestServerAlways) ? m_moduleSettings : new ModuleSettings();
        }

        public LicenseInfo GetLicenseInfo(bool bRequestServerAlways)
        {
            return RequestModuleSettings(bRequestServerAlways) ? m_licenseInfo : null;
        }

        /// <summary>
        /// Sends the message to the server and waits up to the given time for its answer.
        /// </summary>
        public bool SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse, TimeSpan timeout)
        {
            CXMLMessage xmlAnswer = null;
            bool bAnswered = OnServerQueue(() => m_server.SendAndReceiveMessage(xmlRequest, out xmlAnswer, timeout));
            xmlResponse = xmlAnswer;
            return bAnswered;
        }

        public bool SendMessage(CXMLMessage xmlMessage)
        {
            return OnServerQueue(() => m_server.SendMessage(xmlMessage));
        }

        /// <summary>
        /// Runs the send on the server's queue opened for it alone, as the pages open it for each
        /// of their requests: a connection kept open beside theirs read the queue too and took
        /// the answers they waited for, and they took its own.
        /// </summary>
        private bool OnServerQueue(Func<bool> send)
        {
            lock (m_server)
            {
                bool bDone = m_server.Init(m_strServerQueue, false) && send();
                m_server.Exit();
                if (!bDone)
                    LastError = m_server.LastError;
                return bDone;
            }
        }

        /// <summary>
        /// Every module the database registers, by name; null when the database can't be read.
        /// </summary>
        public Dictionary<string, ComponentInformation> GetAllComponents(bool bRequestServerAlways)
        {
            // LastError tells of this request only (callers check it after the call).
            LastError = null;
            if (m_dictComponents != null && !bRequestServerAlways)
                return m_dictComponents;

            Dictionary<string, ComponentInformation> dictComponents = new Dictionary<string, ComponentInformation>();
            LicenseInfo licenseInfo = GetLicenseInfo(bRequestServerAlways);
            try
            {
                OdbcCommand command = new OdbcCommand("SELECT ModuleName, DisplayName, Description, QueueName, MediaTypes, Status FROM Modules");
                using (OdbcDataReader reader = m_database.ExecuteSQLQuery(command, true))
                {
                    while (reader.Read())
                    {
                        ComponentInformation information = new ComponentInformation();
                        information.Name = reader.GetString(0);
                        information.ModuleName = information.Name;
                        information.DisplayName = reader.IsDBNull(1) ? information.Name : reader.GetString(1);
                        information.Description = reader.IsDBNull(2) ? "" : reader.GetString(2);
                        information.MediaType = MediaType.MediaTypesFromString(reader.IsDBNull(4) ? "" : reader.GetString(4));
                        information.LoadComponent = reader.GetInt32(5) != 0;
                        information.Licensed = IsQueueLicensed(licenseInfo, reader.IsDBNull(3) ? null : reader.GetString(3));
                        m_dictQueues[information.Name] = reader.IsDBNull(3) ? null : reader.GetString(3);
                        dictComponents[information.Name] = information;
                    }
                }
                command.Connection.Close();
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return null;
            }

            m_dictComponents = dictComponents;
            if (ComponentInformationRetrieved != null)
            {
                foreach (ComponentInformation information in dictComponents.Values)
                    ComponentInformationRetrieved(this, information);
            }
            return dictComponents;
        }

        public ComponentInformation GetComponentInformation(string strComponentName, bool bRequestServerAlways)
        {
            Dictionary<string, ComponentInformation> dictComponents = GetAllComponents(bRequestServerAlways);
            return dictComponents != null && dictComponents.ContainsKey(strComponentName) ? dictComponents[strComponentName] : null;
        }

        /// <summary>
        /// The modules that the server's licence covers.
        /// </summary>
        public Dictionary<string, ComponentInformation> GetLicensedComponents(bool bRequestServerAlways)
        {
            Dictionary<string, ComponentInformation> dictComponents = GetAllComponents(bRequestServerAlways);
            if (dictComponents == null)
                return null;
            Dictionary<string, ComponentInformation> dictLicensed = new Dictionary<string, ComponentInformation>();
            foreach (ComponentInformation information in dictComponents.Values)
            {
                if (information.Licensed)
                    dictLicensed[information.Name] = information;
            }
            return dictLicensed;
        }

        public bool IsComponentLicensed(string strComponentName, bool bRequestServerAlways)
        {
            ComponentInformation information = GetComponentInformation(strComponentName, bRequestServerAlways);
            return information != null && information.Licensed;
        }

        private static bool IsQueueLicensed(LicenseInfo licenseInfo, string strQueue)
        {
            return strQueue != null && licenseInfo != null && licenseInfo.Initialized && licenseInfo.ModuleLicenses.ContainsKey(strQueue) && licenseInfo.ModuleLicenses[strQueue].Licensed;
        }

        /// <summary>
        /// The configuration queue of a licensed module; null otherwise.
        /// </summary>
        public string GetConfigMessageQueue(string strComponentName)
        {
            if (!IsComponentLicensed(strComponentName, false))
            {
                LastError = string.Format(StringTable.INFO_TEXT_COMPONENT_NOT_LICENSED, strComponentName);
                return null;
            }
            return m_dictQueues[strComponentName];
        }

        /// <summary>
        /// The configuration item lists of a licensed module, asked of the module over its
        /// configuration queue; null (with LastError) when they can't be had.
        /// </summary>
        public Dictionary<string, ConfigItemList> GetComponentsItemLists(ComponentInformation componentInformation)
        {
            return GetComponentsItemLists(componentInformation, false);
        }

        /// <summary>
        /// As above; with bRequestConfig the module is asked anew instead of the configuration
        /// received before being used.
        /// </summary>
        public Dictionary<string, ConfigItemList> GetComponentsItemLists(ComponentInformation componentInformation, bool bRequestConfig)
        {
            string strQueue = GetConfigMessageQueue(componentInformation.Name);
            if (strQueue == null)
                return null;
            using (ConfigManager configManager = new ConfigManager())
            {
                configManager.RequestTimeout = RequestTimeout;
                Dictionary<string, ConfigItemList> dictLists = configManager.Init(strQueue, false) ? configManager.GetConfigItemLists(componentInformation.Name, bRequestConfig) : null;
                if (dictLists == null)
                    LastError = configManager.LastError;
                return dictLists;
            }
        }

        public static void SetModuleInformation(Type type)
        {
            ModuleInformationType = type;
        }

        /// <summary>
        /// A configuration manager on the component's configuration queue.
        /// </summary>
        public static ConfigManager GetConfigManager(string strComponentName, string strQueue, bool bServerSide, TimeSpan requestTimeout)
        {
            ConfigManager configManager = new ConfigManager();
            configManager.DefaultComponentName = strComponentName;
            configManager.RequestTimeout = requestTimeout;
            configManager.Init(strQueue, bServerSide);
            return configManager;
        }

        /// <summary>
        /// As above, on the configuration queue that the component is registered with; null when
        /// the component is unknown or not licensed.
        /// </summary>
        public static ConfigManager GetConfigManager(string strComponentName, bool bServerSide, TimeSpan requestTimeout)
        {
            ComponentManager instance = GetInstance();
            string strQueue = instance != null ? instance.GetConfigMessageQueue(strComponentName, instance.GetComponentInformation(strComponentName, false)) : null;
            return strQueue == null ? null : GetConfigManager(strComponentName, strQueue, bServerSide, requestTimeout);
        }

        public bool SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            return SendAndReceiveMessage(xmlRequest, out xmlResponse, RequestTimeout);
        }

        public void ThrowLastError()
        {
            ConfigException exception = GetLastError();
            if (exception != null)
                throw exception;
        }

        /// <summary>
        /// Runs a request with the given timeout in place of the manager's own.
        /// </summary>
        private T WithTimeout<T>(TimeSpan? timeout, Func<T> request)
        {
            if (!timeout.HasValue)
                return request();
            lock (m_server)
            {
                TimeSpan previous = m_server.RequestTimeout;
                m_server.RequestTimeout = timeout.Value;
                try
                {
                    return request();
                }
                finally
                {
                    m_server.RequestTimeout = previous;
                }
            }
        }

        public ModuleSettings GetModuleSettings(bool bRequestServerAlways, TimeSpan? timeout)
        {
            return WithTimeout(timeout, () => RequestModuleSettings(bRequestServerAlways) ? m_moduleSettings : null);
        }

        public LicenseInfo GetLicenseInfo(bool bRequestServerAlways, TimeSpan? timeout)
        {
            return WithTimeout(timeout, () => GetLicenseInfo(bRequestServerAlways));
        }

        /// <summary>
        /// The portal's own licence, which the server's module settings carry.
        /// </summary>
        public ModuleLicense GetModuleLicense(bool bRequestServerAlways, TimeSpan? timeout)
        {
            LicenseInfo licenseInfo = GetLicenseInfo(bRequestServerAlways, timeout);
            ModuleLicense license;
            if (licenseInfo == null || !licenseInfo.ModuleLicenses.TryGetValue(m_strServerQueue, out license))
                return null;
            return license;
        }

        /// <summary>
        /// The licence of a part of a module, if the server's licence names it.
        /// </summary>
        public ModuleLicense GetSubModuleLicense(string strQueue, string strSubModule, bool bRequestServerAlways, TimeSpan? timeout)
        {
            LicenseInfo licenseInfo = GetLicenseInfo(bRequestServerAlways, timeout);
            ModuleLicense license;
            if (licenseInfo == null || !licenseInfo.ModuleLicenses.TryGetValue(strSubModule, out license))
                return null;
            return license;
        }

        /// <summary>
        /// The client access licences the server's licence grants; -1 when it can't be had.
        /// </summary>
        public long GetLicensedCALs(bool bRequestServerAlways, TimeSpan? timeout)
        {
            LicenseInfo licenseInfo = GetLicenseInfo(bRequestServerAlways, timeout);
            return licenseInfo != null && licenseInfo.Initialized ? licenseInfo.Clients : -1;
        }

        public Dictionary<string, ComponentInformation> GetAllComponents(bool bRequestServerAlways, TimeSpan? timeout)
        {
            return WithTimeout(timeout, () => GetAllComponents(bRequestServerAlways));
        }

        public ComponentInformation GetComponentInformation(string strComponentName)
        {
            return GetComponentInformation(strComponentName, false);
        }

        public ComponentInformation GetComponentInformation(string strComponentName, Dictionary<string, ComponentInformation> dictComponents)
        {
            ComponentInformation information;
            return dictComponents != null && dictComponents.TryGetValue(strComponentName, out information) ? information : null;
        }

        public Dictionary<string, ComponentInformation> GetLicensedComponents(Dictionary<string, ComponentInformation> dictComponents)
        {
            Dictionary<string, ComponentInformation> dictLicensed = new Dictionary<string, ComponentInformation>();
            foreach (ComponentInformation information in dictComponents.Values)
            {
                if (information.Licensed)
                    dictLicensed[information.Name] = information;
            }
            return dictLicensed;
        }

        public Dictionary<string, ComponentInformation> GetLicensedAndLoadedComponents(Dictionary<string, ComponentInformation> dictComponents)
        {
            Dictionary<string, ComponentInformation> dictLoaded = new Dictionary<string, ComponentInformation>();
            foreach (ComponentInformation information in dictComponents.Values)
            {
                if (information.Licensed && information.LoadComponent)
                    dictLoaded[information.Name] = information;
            }
            return dictLoaded;
        }

        public bool IsComponentLicensed(string strComponentName, Dictionary<string, ComponentInformation> dictLicensedComponents)
        {
            return dictLicensedComponents != null && dictLicensedComponents.ContainsKey(strComponentName);
        }

        /// <summary>
        /// The media types that the components serve, one entry a type.
        /// </summary>
        public List<MediaType> GetMediaTypes(bool bRequestServerAlways, bool bWithSites, TimeSpan? timeout)
        {
            Dictionary<string, ComponentInformation> dictComponents = GetAllComponents(bRequestServerAlways, timeout);
            return dictComponents == null ? null : GetMediaTypesOnlyForComponents(null, dictComponents);
        }

        /// <summary>
        /// Of the media types (all, for null), those that one of the components serves.
        /// </summary>
        public List<MediaType> GetMediaTypesOnlyForComponents(List<MediaType> mediaTypes, Dictionary<string, ComponentInformation> dictComponents)
        {
            MediaType.MediaTypes served = MediaType.MediaTypes.Unknown;
            foreach (ComponentInformation information in dictComponents.Values)
                served |= information.MediaType;

            List<MediaType> result = new List<MediaType>();
            foreach (MediaType.MediaTypes type in Enum.GetValues(typeof(MediaType.MediaTypes)))
            {
                if (type == MediaType.MediaTypes.Unknown || type == MediaType.MediaTypes.All || type == MediaType.MediaTypes.Not || (served & type) != type)
                    continue;
                if (mediaTypes == null)
                    result.Add(new MediaType(type));
                else
                    result.AddRange(mediaTypes.FindAll(m => m.Type == type));
            }
            return result;
        }

        public string GetConfigMessageQueue(string strComponentName, ComponentInformation componentInformation)
        {
            string strQueue = GetMessageQueue(strComponentName, componentInformation);
            if (strQueue == null)
                return null;
            return strQueue.EndsWith("-cfg") ? strQueue : strQueue + "-cfg";
        }

        /// <summary>
        /// The queue that the component is registered with.
        /// </summary>
        public string GetMessageQueue(string strComponentName, ComponentInformation componentInformation)
        {
            if (componentInformation == null || !componentInformation.Licensed)
            {
                LastError = string.Format(StringTable.INFO_TEXT_COMPONENT_NOT_LICENSED, strComponentName);
                return null;
            }
            string strQueue;
            if (!m_dictQueues.TryGetValue(strComponentName, out strQueue))
            {
                GetAllComponents(false);
                m_dictQueues.TryGetValue(strComponentName, out strQueue);
            }
            return strQueue;
        }

        /// <summary>
        /// Starts or stops a module: its status in the database.
        /// </summary>
        public bool SetComponentState(string strComponentName, bool bActive)
        {
            OdbcCommand command = new OdbcCommand("UPDATE Modules SET Status = ? WHERE ModuleName = ?");
            command.Parameters.Add(new OdbcParameter() { Value = bActive ? 1 : 0 });
            command.Parameters.Add(new OdbcParameter() { Value = strComponentName });
            try
            {
                m_database.ExecuteNonQuery(command, true);
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
    }
}
