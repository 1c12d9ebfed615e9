/*
 * Runs a web-hosted module's configuration cycle and shares one message-master proxy across
 * requests through the ASP.NET cache. Init calls LoadConfiguration, which reads the XML file or
 * restores it from the database and passes it to Configure, which sets up logging and the proxy.
 * Init then announces the start and applies pending configuration updates. Pushed configurations
 * and stored database updates both go through Configure and then SaveConfiguration, which rewrites
 * the file and the database row. The logger, the proxy and the next-update-check time are instance
 * state shared by all these paths. Failures go to HandleException, which writes to the logger, the
 * event log and info messages according to flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Web;
using Evtaria.Xml;
using Evtaria.Modules;
using System.Data;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Helper;
using Evtaria.Common.Logging;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Web.MessageQueuing;
using System.Net.Configuration;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA.Kernel;
using Module = Evtaria.DataAccess.EA.Database.Module;
using ModuleConfiguration = Evtaria.DataAccess.EA.Database.ModuleConfiguration;


namespace Evtaria.Web.Services.WebService
{
    /// <summary>
    /// Subclasses supply the service name, queue name, server-side flag, cache key and proxy
    /// factory. Init must run before the members that use MessageMasterProxy directly.
    /// </summary>
    public abstract class MainModuleBase
    {
        /// <summary>
        /// Bit mask tested against ModuleSettings.ModuleOptions in SaveConfiguration. With options
        /// 3, 3 &amp; 1 == 1, so saving also feeds a config request through
        /// HandlePushMessageFromKernel. With options 2, 2 &amp; 1 == 0, so it does not.
        /// </summary>
        private const int ModuleOptionSaveConfigurationUpdate = 1;

        /// <summary>
        /// Holds 0 until ModuleID first looks up the module row. It is cached only once it is
        /// positive.
        /// </summary>
        private int m_ModuleID = 0;
        public CTraceLogger Logger
        {
            get { return m_Logger; }
        }
        /// <summary>
        /// UTC time before which CheckAndApplyConfigurationUpdates returns early unless forced.
        /// That method and CreateConfigurationUpdates both move it forward, by the module's
        /// interval in seconds or by one minute when the interval is zero or less.
        /// </summary>
        private DateTime m_dtNextConfigurationUpdateCheck = DateTime.UtcNow;
        /// <summary>
        /// Created with the instance, so logging works before any configuration is read.
        /// ConfigureLogging, LoadSettingsFromXMLMessage and UpdateLogFormatAndLogDirectory later
        /// change its level, format and path.
        /// </summary>
        private CTraceLogger m_Logger = CTraceLogger.CreateNewDefaultLogger();
        /// <summary>
        /// Stays null until InitMessageMasterProxy succeeds. SaveConfiguration,
        /// HandleConfigurationRequest and the info-message paths read it directly, so they depend
        /// on Init having run.
        /// </summary>
        private MessageMasterProxy m_MessageMasterProxy = null;
        /// <summary>
        /// Used as the base directory outside an HTTP request. Each read of BaseDirectory inside a
        /// request overwrites it with the application root, so later reads outside a request return
        /// the last mapped root.
        /// </summary>
        private string m_strBaseDirectory = ".\\";

        /// <summary>
        /// Used in the module lookup, the log folder and file names, the config file name and as
        /// the component name in info messages.
        /// </summary>
        protected abstract string MMServiceName { get; }
        /// <summary>
        /// Assigned to the proxy, and used with MMServiceName as the key for every module lookup in
        /// the database.
        /// </summary>
        protected abstract string MessageQueueName { get; }
        protected abstract bool MessageQueueServerSide { get; }
        /// <summary>
        /// Cache key under which the configured proxy is stored. Later instances read it back from
        /// HttpContext.Current.Cache and reuse that proxy when its type matches.
        /// </summary>
        protected abstract string ApplicationKeyProxy { get; }
        /// <summary>
        /// Called on every InitMessageMasterProxy call. The runtime type of the result decides
        /// whether an existing or cached proxy is kept. When one is kept, the new instance is
        /// simply dropped.
        /// </summary>
        protected abstract MessageMasterProxy GetInitialMessageMasterProxy();

        protected MainModuleBase()
        {
        }

        /// <summary>
        /// LoadConfiguration must come first because it creates the proxy that SendInfoMessage
        /// uses. The update check is forced, so it runs once at startup whatever the stored check
        /// time. Any failure is logged and reported as fatal, with an event log entry and an info
        /// message, then rethrown.
        /// </summary>
        public void Init()
        {
            try
            {
                LoadConfiguration();

                this.MessageMasterProxy.SendInfoMessage(this, MMServiceName, "information", StringTable.INFO_MODULE_STARTED, Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ModuleStarted);
                // The forced check below ignores this value and sets its own next time once it
                // reaches the module lookup.
                m_dtNextConfigurationUpdateCheck = DateTime.UtcNow;
                CheckAndApplyConfigurationUpdates(true);
            }
            catch (Exception e)
            {
                Logger.LogFatal(this, "Init", MMServiceName,
                    "Error loading configuration: " + Logger.FormatExceptionLogString(e));
                HandleException(e, ExceptionLevel.Fatal,
                    ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ModuleInitError, null);
                throw (e);
            }
        }

        /// <summary>
        /// Looks up the module by queue name and service name on first use and caches the ID. If no
        /// row exists it throws ModuleException. The database connection must be set before
        /// LoadConfigurationFromDatabase, SaveConfigurationInDatabase or
        /// CheckAndApplyConfigurationUpdates read this property.
        /// </summary>
        public int ModuleID
        {
            get
            {
                if (m_ModuleID <= 0)
                {
                    Module moduleObj = ModuleDataManager.GetModule(MessageQueueName, MMServiceName ,false);
                    if (moduleObj == null)
                        throw new ModuleException(String.Format("Module '{0}' not found in database.", MMServiceName));
                    m_ModuleID = moduleObj.ID;
                }

                return m_ModuleID;
            }
        }

        /// <summary>
        /// Because this default is non-empty, ConfigureLogging and LoadSettingsFromXMLMessage
        /// always apply it. UpdateLogFormatAndLogDirectory takes the format from module settings
        /// only when an override returns an empty string.
        /// </summary>
        protected virtual string LogFormat
        {
            get
            {
                return "%D; %T; %L; %C; %F(); [%S]; %M\r\n";
            }
        }

        /// <summary>
        /// Name of the subfolder that UpdateLogFormatAndLogDirectory creates under the logging root
        /// from the module settings.
        /// </summary>
        protected virtual string LogFolderName
        {
            get { return MMServiceName; }
        }

        /// <summary>
        /// File name joined to every log directory chosen in this class.
        /// </summary>
        protected virtual string LogFileName
        {
            get { return MMServiceName + ".log"; }
        }

        /// <summary>
        /// Inside a request this maps "~/" to the application's physical root. Outside a request it
        /// falls back to the last stored value, starting with ".\\". The result is concatenated
        /// directly with file names, so it is expected to end with a separator.
        /// </summary>
        protected string BaseDirectory
        {
            get
            {
                if (HttpContext.Current != null && HttpContext.Current.Server != null)
                    m_strBaseDirectory = HttpContext.Current.Server.MapPath("~/");
                return m_strBaseDirectory;
            }
        }

        /// <summary>
        /// With MMServiceName "Svc" outside any request, this gives ".\\Svc.xml".
        /// </summary>
        protected virtual string ConfigFilePath
        {
            get { return BaseDirectory + MMServiceName + ".xml"; }
        }

        protected virtual string LogFilePath
        {
            get { return BaseDirectory + LogFileName; }
        }

        /// <summary>
        /// Called only when HandleConfigurationRequest returns the file contents, letting an
        /// override append extra data to that reply.
        /// </summary>
        protected virtual void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            //nothing to do here
        }

        /// <summary>
        /// Last step of Configure, still under its lock. The flag is true for the startup load and
        /// false for pushed or stored updates.
        /// </summary>
        protected virtual void AfterLoadingSettings(CXMLMessage xmlMessage, bool bLoadConfigFromFile)
        {
            //nothing to do here
        }

        /// <summary>
        /// Read only once, when a new proxy is set up in InitMessageMasterProxy. An override must
        /// therefore return its value before the first configuration.
        /// </summary>
        protected virtual string OppositeServiceAddress
        {
            get
            {
                // can be overwritten
                return "";
            }
        }

        public MessageMasterProxy MessageMasterProxy
        {
            get
            {
                return m_MessageMasterProxy;
            }
        }

        public static ModuleInformation GetModuleInformation(Type type)
        {
            Assembly asm = Assembly.GetAssembly(type);
            ModuleInformation moduleInfo = new ModuleInformation();
            moduleInfo.AssemblyVersion = asm.GetName().Version;
            if (asm.IsDefined(typeof(AssemblyCopyrightAttribute), false))
            {
                AssemblyCopyrightAttribute asmCopyr = (
                    asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0] as AssemblyCopyrightAttribute);
                moduleInfo.CopyRight = asmCopyr.Copyright;
            }
            return moduleInfo;
        }
        /// <summary>
        /// Uses the proxy's runtime type, so a derived proxy from another assembly reports that
        /// assembly's version. Before a proxy exists it falls back to the base proxy type.
        /// </summary>
        public ModuleInformation ModuleInformation
        {
            get
            {
                Type mmProxyType = typeof(MessageMasterProxy);
                if (m_MessageMasterProxy != null)
                    mmProxyType = m_MessageMasterProxy.GetType();
                return GetModuleInformation(mmProxyType);
            }
        }

        /// <summary>
        /// Creates a candidate proxy each call. An existing proxy of the same type is kept. One of
        /// another type is exited, and then a same-typed proxy from the cache is reused. Only when
        /// neither exists is the candidate configured, subscribed, license-checked and cached. On
        /// any exception the current proxy is unsubscribed and exited, and the exception is
        /// rethrown.
        /// </summary>
        private void InitMessageMasterProxy()
        {
            try
            {
                MessageMasterProxy mmProxy = GetInitialMessageMasterProxy();
                // A held proxy of a different type than the factory now returns is shut down, so
                // that a proxy of the required type is obtained below.
                if (m_MessageMasterProxy != null && m_MessageMasterProxy.GetType() != mmProxy.GetType())
                {
                    m_MessageMasterProxy.Exit();
                    m_MessageMasterProxy = null;
                }

                if (m_MessageMasterProxy == null)
                {
                    if (HttpContext.Current != null && HttpContext.Current.Cache != null)
                    {
                        Object objProxyFromApplication = HttpContext.Current.Cache[ApplicationKeyProxy];
                        // Reuse returns before the event subscriptions below. The cached proxy
                        // therefore keeps only the handlers attached when it was first set up.
                        if (objProxyFromApplication != null && objProxyFromApplication is MessageMasterProxy)
                        {
                            m_MessageMasterProxy = (objProxyFromApplication as MessageMasterProxy);
                            if (m_MessageMasterProxy.GetType() == mmProxy.GetType())
                                return;	// everything ok

                            // A cached proxy of the wrong type is exited. Its cache entry is
                            // replaced further down once the new proxy passes the license check.
                            m_MessageMasterProxy.Exit();
                            m_MessageMasterProxy = null;
                        }
                    }

                    // These properties are assigned before InitModuleSettings and CheckLicense run
                    // on the proxy.
                    m_MessageMasterProxy = mmProxy;
                    m_MessageMasterProxy.MessageQueue = MessageQueueName;
                    m_MessageMasterProxy.ServerSide = MessageQueueServerSide;
                    m_MessageMasterProxy.Logger = Logger;
                    m_MessageMasterProxy.ComponentName = MMServiceName;
                    m_MessageMasterProxy.OppositeServiceAddress = OppositeServiceAddress;
                    MessageMasterProxy.InitModuleSettings(ModuleInformation);
                    // Settings pushes reconnect the database, move the logs and save the
                    // configuration. Kernel pushes answer configuration requests.
                    MessageMasterProxy.ModuleSettingsReceived += new MessageMasterProxy.ModuleSettingsReceivedDelegate(HandleNewModuleSettings);
                    MessageMasterProxy.PushMessageFromKernelReceived += new Evtaria.Web.MessageQueuing.XmlMessageHandlerDelegate(HandlePushMessageFromKernel);

                    // A failed check throws into the catch below, which unsubscribes and exits the
                    // proxy, so it is never cached.
                    if (!MessageMasterProxy.CheckLicense())
                    {
                        throw new ApplicationException("Enterprise Alert® not responding or module not licensed.");
                    }

                    // The proxy is stored only after the license check passes.
                    if (HttpContext.Current != null && HttpContext.Current.Cache != null)
                        HttpContext.Current.Cache[ApplicationKeyProxy] = m_MessageMasterProxy;
                }
            }
            catch
            {
                // The removal uses new delegate instances. Delegates with the same target and
                // method compare equal, so the handlers added above are removed.
                if (m_MessageMasterProxy != null)
                {
                    m_MessageMasterProxy.ModuleSettingsReceived -= new MessageMasterProxy.ModuleSettingsReceivedDelegate(HandleNewModuleSettings);
                    m_MessageMasterProxy.PushMessageFromKernelReceived -= new Evtaria.Web.MessageQueuing.XmlMessageHandlerDelegate(HandlePushMessageFromKernel);
                    m_MessageMasterProxy.Exit();
                    m_MessageMasterProxy = null;
                }

                throw;
            }
        }

        /// <summary>
        /// When the settings are initialized and carry a connection string, the cached
        /// current-server instance is cleared before switching databases, so later
        /// GetCurrentServerInstance calls query the new database. The log location is then updated
        /// and the configuration saved in every case.
        /// </summary>
        private void HandleNewModuleSettings(ModuleSettings moduleSettings)
        {
            if (moduleSettings.Initialized
                && !string.IsNullOrEmpty(MessageMasterProxy.ModuleSettings.DBConnectionString))
            {
                KernelInstanceDataManager.ClearCurrentServerInstanceBuffer();
                BaseDataManager.SetDatabaseConnection(MessageMasterProxy.ModuleSettings.DBConnectionString, true);
            }

            UpdateLogFormatAndLogDirectory(this.MessageMasterProxy.ModuleSettings);
            SaveConfiguration();
        }

        /// <summary>
        /// Acts only when the header type is "config" and the config type is "request". The reply
        /// is addressed to the sender's service_from and sent through the proxy; any other message
        /// is ignored.
        /// </summary>
        private void HandlePushMessageFromKernel(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "config"
                && xmlMessage.GetNodeValue("mm_message/mm_config/@type") == "request")
            {
                CXMLMessage response = HandleConfigurationRequest(xmlMessage);
                response.PutNode("mm_message/mm_header/@service_to", xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"));
                MessageMasterProxy.SendMessage(response);
            }
        }

        /// <summary>
        /// Turns logging off while the path changes, then points the log at a LogFolderName folder
        /// under the settings' logging root and moves existing files there. Returns true when the
        /// new path was set or the current directory was kept. Returns false when it fell back to
        /// another path.
        /// </summary>
        protected virtual bool UpdateLogFormatAndLogDirectory(ModuleSettings moduleSettings)
        {
            bool enableLogging = Logger.EnableLogging;
            string oldLogDir = Logger.LoggingDir;
            Logger.EnableLogging = false;

            string strLoggingRootDir = "";
            // Only initialized settings supply a root directory. A format is taken from them only
            // when LogFormat is empty.
            if (moduleSettings.Initialized)
            {
                strLoggingRootDir = moduleSettings.LoggingDirectory;
                if (string.IsNullOrEmpty(LogFormat) && !string.IsNullOrEmpty(moduleSettings.LogFormat))
                    Logger.LogFormat = moduleSettings.LogFormat;
            }

            // With no usable root, an existing log directory is kept and logging restored (true).
            // Without an existing directory, the default LogFilePath is used (false).
            if (string.IsNullOrEmpty(strLoggingRootDir) || !Directory.Exists(strLoggingRootDir))
            {
                if (!String.IsNullOrEmpty(oldLogDir))
                {
                    Logger.EnableLogging = enableLogging;
                    return true;
                }

                Logger.SetLogFilePath(LogFilePath, true);
                return false;
            }

            // Trimming before adding the folder avoids a doubled separator. Root "C:\\Logs\\" with
            // folder "Svc" gives "C:\\Logs\\Svc", then "C:\\Logs\\Svc\\Svc.log" below.
            strLoggingRootDir = strLoggingRootDir.TrimEnd(Path.DirectorySeparatorChar);

            strLoggingRootDir = strLoggingRootDir + Path.DirectorySeparatorChar + LogFolderName;
            // Creation errors are ignored here. A directory that cannot be created makes
            // SetLogFilePath fail, which leads to the fallback below.
            try
            {
                if (!Directory.Exists(strLoggingRootDir))
                    Directory.CreateDirectory(strLoggingRootDir);
            }
            catch
            {
            }

            strLoggingRootDir = strLoggingRootDir + Path.DirectorySeparatorChar;

            bool debugResult = true;

            string logFullPath = strLoggingRootDir + LogFileName;
            // If the new path is rejected, the log returns to the old directory joined directly
            // with LogFileName, or to LogFilePath when there was none, and the result becomes
            // false.
            if (!Logger.SetLogFilePath(logFullPath, true))
            {
                if (!string.IsNullOrEmpty(oldLogDir))
                {
                    logFullPath = oldLogDir + LogFileName;
                    Logger.SetLogFilePath(logFullPath, true);
                }
                else
                {
                    Logger.SetLogFilePath(LogFilePath, true);
                }
                Logger.EnableLogging = enableLogging;
                debugResult = false;
            }

            // Runs for both outcomes, moving files from the old directory into the new folder.
            CTraceLogger.MoveLogFiles(oldLogDir, strLoggingRootDir);
            Logger.EnableLogging = enableLogging;

            return debugResult;
        }

        /// <summary>
        /// Prefers the XML file. When the file cannot be loaded, the proxy is initialized with an
        /// empty message, because it supplies the database connection string, and the stored
        /// configuration is read from the database and written back to the file. Each recovery step
        /// that fails throws the same "could not load" exception. Configure then runs with
        /// bLoadConfig true.
        /// </summary>
        public virtual bool LoadConfiguration()
        {
            CXMLMessage xmlMessage = new CXMLMessage();
            if (!xmlMessage.LoadFromFile(ConfigFilePath))
            {
                ApplicationException appEx = new ApplicationException("Could not load configuration from file " + ConfigFilePath);

                if (this.MessageMasterProxy == null)
                {
                    ConfigureMSMQ(xmlMessage);
                    InitMessageMasterProxy();
                }

                if (this.MessageMasterProxy == null)
                    throw appEx;

                // Without a file, only the proxy's module settings can provide the connection
                // string needed for the database read.
                if (!BaseDataManager.SetDatabaseConnection(this.MessageMasterProxy.ModuleSettings.DBConnectionString,true))
                    throw appEx;
                Logger.LogWarn(this, "LoadConfiguration", MMServiceName,
                    "Could not load configuration from file. Try to restore configuration from database...");
                if (!LoadConfigurationFromDatabase(ref xmlMessage))
                    throw appEx;
                Logger.LogInfo(this, "LoadConfiguration", MMServiceName, "Configuration loaded from database.");
                // Writing the recovered configuration back lets the next start read it from the
                // file.
                xmlMessage.SaveToFile(ConfigFilePath);
            }
            return Configure(xmlMessage, true);
        }

        /// <summary>
        /// The lock on this serializes startup, pushed requests and stored updates. Order matters:
        /// logging, then the proxy, then the database connection, then the settings. Only the
        /// startup load with initialized module settings also moves the logs and saves. The base
        /// implementation returns true or throws.
        /// </summary>
        protected virtual bool Configure(CXMLMessage xmlConfig, bool bLoadConfig, ModuleConfigurationUpdate configUpdate = null)
        {
            lock (this)
            {
                ConfigureLogging(xmlConfig);

                ConfigureMSMQ(xmlConfig);

                if (this.MessageMasterProxy == null)
                    InitMessageMasterProxy();

                if (this.MessageMasterProxy == null)
                    throw new ApplicationException("Could not initialize message master Proxy.");

                if (!string.IsNullOrEmpty(MessageMasterProxy.ModuleSettings.DBConnectionString))
                    BaseDataManager.SetDatabaseConnection(MessageMasterProxy.ModuleSettings.DBConnectionString, true);

                // configUpdate is passed on for overrides; the base LoadSettingsFromXMLMessage
                // does not use it.
                if (!LoadSettingsFromXMLMessage(xmlConfig, bLoadConfig,configUpdate))
                    throw new ApplicationException("Could not load configuration from file.");

                // Saving here also runs under the lock; SaveConfiguration merges the loaded
                // settings into a fresh read of the file.
                if (bLoadConfig && this.MessageMasterProxy.ModuleSettings != null && this.MessageMasterProxy.ModuleSettings.Initialized)
                {
                    UpdateLogFormatAndLogDirectory(this.MessageMasterProxy.ModuleSettings);
                    SaveConfiguration();
                }

                AfterLoadingSettings(xmlConfig, bLoadConfig);

                return true;
            }
        }

        /// <summary>
        /// A LoggingLevel of 0 or less disables logging, and 1 also enables tracing. A positive
        /// value is turned into the enum through its numeric string, so 3 becomes (ELoggingLevel)3.
        /// LoggingDir "C:\\Logs\\\\" is trimmed and given one separator, so the log file becomes
        /// "C:\\Logs\\Svc.log".
        /// </summary>
        private void ConfigureLogging(CXMLMessage xmlConfig)
        {
            int nLoggingLevel = xmlConfig.GetConfigParamInt("LoggingLevel");
            Logger.EnableLogging = (nLoggingLevel > 0);
            Logger.EnableTrace = (nLoggingLevel == 1);
            if (nLoggingLevel > 0)
                Logger.LoggingLevel = (CTraceLogger.ELoggingLevel)Enum.Parse(typeof(CTraceLogger.ELoggingLevel), String.Format("{0}", nLoggingLevel));
            if (!string.IsNullOrEmpty(LogFormat))
                Logger.LogFormat = LogFormat;
            string strLoggingDir = xmlConfig.GetConfigParamString("LoggingDir");
            if (!string.IsNullOrEmpty(strLoggingDir))
            {
                strLoggingDir = strLoggingDir.TrimEnd(Path.DirectorySeparatorChar);
                strLoggingDir = strLoggingDir + Path.DirectorySeparatorChar;
                Logger.SetLogFilePath(strLoggingDir + LogFileName, true);
            }
            else
                Logger.SetLogFilePath(LogFilePath, true);
        }

        private void ConfigureMSMQ(CXMLMessage xmlConfig)
        {
        }

        /// <summary>
        /// Uses the existing file as a template, writes the logger and proxy settings into it,
        /// saves the file and then the database copy. Database errors are logged inside
        /// SaveConfigurationInDatabase and do not change the result. A missing file or a failed
        /// step returns false, and exceptions are logged and return false.
        /// </summary>
        protected virtual bool SaveConfiguration()
        {
            try
            {
                CXMLMessage xmlMessage = new CXMLMessage();
                if (!xmlMessage.LoadFromFile(ConfigFilePath))
                    return false;

                if (!SaveSettingsInXMLMessage(xmlMessage))
                    return false;

                if (!xmlMessage.SaveToFile(ConfigFilePath))
                    return false;

                SaveConfigurationInDatabase(xmlMessage);

                // When the option bit is set, a config request from the internal component manager
                // to this module is built and passed to HandlePushMessageFromKernel. If it passes
                // that method's type checks, the current file is sent back through the proxy.
                if (m_MessageMasterProxy.ModuleSettings.Initialized
                    && ((int)m_MessageMasterProxy.ModuleSettings.ModuleOptions & ModuleOptionSaveConfigurationUpdate) == ModuleOptionSaveConfigurationUpdate)
                {
                    CXMLMessage xmlSaveRequest = CXMLMessage.CreateConfigRequest(
                        CXMLMessage.CreateServiceAddress("Internal Component Manager", null),
                        m_MessageMasterProxy.GetServiceFrom());
                    HandlePushMessageFromKernel(xmlSaveRequest);
                }

                return true;
            }
            catch (Exception e)
            {
                string strLogMsgForLogFile = Logger.FormatExceptionLogString(e, true, -1);
                Logger.LogError(this, "SaveConfiguration", "", strLogMsgForLogFile);
            }

            return false;
        }

        /// <summary>
        /// Finds the current server instance and reads the stored configuration for this module on
        /// it. A missing row or XML that fails to load or validate raises ModuleException, which is
        /// logged and turned into false. The caller then throws, so a partly loaded message is not
        /// used.
        /// </summary>
        private bool LoadConfigurationFromDatabase(ref CXMLMessage xmlConfig)
        {
            try
            {
                int ikernelInstnaceId = KernelInstanceDataManager.GetCurrentServerInstance().ID;
                ModuleConfiguration moduleConfig = ModuleDataManager.GetModuleConfiguration(ModuleID, ikernelInstnaceId);

                if (moduleConfig == null)
                    throw new ModuleException("Configuration for module not found.");

                if (!xmlConfig.LoadFromString(moduleConfig.Configuration)
                    || !xmlConfig.IsValid())
                    throw new ModuleException("Configuration XML invalid.");

                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(this, "LoadConfigurationFromDatabase", MMServiceName, 
                    "Error loading configuration from database: {0}", Logger.FormatExceptionLogString(e));
            }
            return false;
        }

        /// <summary>
        /// Stores the whole XML for this module and server, with options 0 and the timestamp cut to
        /// whole seconds, then stores the status items when there are any. Any exception is logged
        /// and returns false.
        /// </summary>
        private bool SaveConfigurationInDatabase(CXMLMessage xmlConfig)
        {
            try
            {
                int ikernelInstnaceId = KernelInstanceDataManager.GetCurrentServerInstance().ID;
                ModuleConfiguration moduleConfig = new ModuleConfiguration();
                moduleConfig.ModuleID = ModuleID;
                moduleConfig.ServerID = ikernelInstnaceId;
                moduleConfig.Options = 0;
                moduleConfig.Configuration = xmlConfig.GetXml();
                moduleConfig.Timestamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                ModuleDataManager.UpdateModuleConfiguration(moduleConfig, FlagsEditMode.None);

                var moduleConfigurationItems = GetModuleConfigurationItems();
                if (moduleConfigurationItems != null && moduleConfigurationItems.Count > 0)
                    ModuleDataManager.UpdateModuleConfigurationItems(moduleConfigurationItems, ModuleID, ikernelInstnaceId);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(this, "SaveConfigurationInDatabase", MMServiceName,
                    "Error saving configuration in database: {0}", Logger.FormatExceptionLogString(e));
            }
            return false;
        }

        /// <summary>
        /// The default reports one active item for the module with status OK;
        /// subclasses can return more items.
        /// </summary>
        protected virtual List<ModuleConfigurationItem> GetModuleConfigurationItems()
        {
            var list = new List<ModuleConfigurationItem>();
            // LastStatusUpdate is cut to whole seconds, the same way as the configuration row's
            // timestamp.
            list.Add(new ModuleConfigurationItem
                {
                    ServiceID = null,
                    IsActive = true,
                    LastStatusUpdate = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                    Name = MMServiceName,
                    Options = 0,
                    Status = ServiceHealths.OK.ToString(),
                    StatusCode = (int)ServiceHealths.OK,
                    ErrorCode = 0,
                    StatusDescription = ServiceHealths.OK.ToString(),
                    StatusDescription_DE = ServiceHealths.OK.ToString(),
                    QueueStatus = 0,
                });
            return list;
        }

        /// <summary>
        /// Writes one pending update row, with status New, for each other server listed in the
        /// module settings, holding the received configuration. CheckAndApplyConfigurationUpdates
        /// reads these rows per module and server. The local machine, servers missing from the
        /// database and servers without a public key are skipped with a warning. A failure for one
        /// server is logged and the loop continues.
        /// </summary>
        private void CreateConfigurationUpdates(CXMLMessage xmlConfigMessage)
        {
            CryptHelper cryptHelper = new CryptHelper(true);

            try
            {
                Module moduleObj = ModuleDataManager.GetModule(MessageQueueName, MMServiceName, false);
                if (moduleObj == null)
                    throw new ModuleException(String.Format("Module '{0}' not found in database.", MMServiceName));
                // An interval of zero or less creates no rows and moves the next check one minute
                // ahead. An interval of 300 moves it five minutes ahead.
                if (moduleObj.ConfigurationUpdateInterval <= 0)
                {
                    m_dtNextConfigurationUpdateCheck = DateTime.UtcNow.AddMinutes(1);
                    return;
                }
                m_dtNextConfigurationUpdateCheck =
                    DateTime.UtcNow.Add(TimeSpan.FromSeconds(moduleObj.ConfigurationUpdateInterval));

                var instances = KernelInstanceDataManager.GetKernelInstances();

                foreach (string strServer in this.MessageMasterProxy.ModuleSettings.KernelInstances)
                {
                    if (strServer.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    // SingleOrDefault throws when two instances share a host name. The outer catch
                    // then logs it and no further servers are handled.
                    var instance = instances.SingleOrDefault(i =>
                            strServer.Equals(i.HostName, StringComparison.CurrentCultureIgnoreCase));
                    if (instance == null)
                    {
                        Logger.LogWarn(this, "SaveConfigurationUpdates", MMServiceName,
                            "Cannot create configuration update for server {0}. Server Instance not found in database.",
                            strServer);
                        continue;
                    }

                    if (string.IsNullOrEmpty(instance.PublicKey))
                    {
                        Logger.LogWarn(this, "SaveConfigurationUpdates", MMServiceName,
                            "Cannot create configuration update for server {0}. No public key found in database.",
                            instance.HostName);
                        continue;
                    }

                    try
                    {
                        Logger.LogDebug(this, "SaveConfigurationUpdates", MMServiceName,
                            "Creating configuration update for server {0}...", instance.HostName);

                        // Each server's row gets the XML from its own copy of the message, while
                        // GetModuleConfigurationUpdateFiles receives the original.
                        CXMLMessage xmlConfigMessageCopy = new CXMLMessage(xmlConfigMessage);

                        var configurationUpdate = new ModuleConfigurationUpdate
                        {
                            ServerID = instance.ID,
                            ModuleID = moduleObj.ID,
                            Configuration = xmlConfigMessageCopy.GetXml(),
                            TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                            Options = 0
                        };
                        configurationUpdate.SetStatus(ModuleConfigurationUpdateStatus.New, "New");

                        configurationUpdate.ModuleConfigurationUpdateFiles.AddRange(
                            GetModuleConfigurationUpdateFiles(xmlConfigMessage));

                        ModuleDataManager.InsertConfigurationUpdate(configurationUpdate, true);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(this, "SaveConfigurationUpdates", MMServiceName,
                            "Error creating configuration update for Server '{0}': {1}",
                            instance.HostName, Logger.FormatExceptionLogString(e));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(this, "SaveConfigurationUpdates", MMServiceName,
                    "Error creating configuration updates for other servers in database: {0}",
                    Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// The default attaches no files to an update row; overrides can add them.
        /// </summary>
        protected virtual IEnumerable<ModuleConfigurationUpdateFile> GetModuleConfigurationUpdateFiles(
            CXMLMessage xmlConfigMessage)
        {
            return new ModuleConfigurationUpdateFile[0];
        }
        /// <summary>
        /// Unless forced or due, this returns at once. Otherwise it loads this server's pending
        /// updates and walks them in the order returned. The first one that parses, matches the
        /// local parameter descriptor and configures is applied. All later ones are deleted
        /// unapplied, because the log text treats them as older. Rejected ones are kept with an
        /// error status. The applied one is deleted, and the configuration is saved.
        /// </summary>
        public void CheckAndApplyConfigurationUpdates(bool bIgnoreInterval)
        {
            // With an interval of 600 seconds and a last check at time t, unforced calls before t
            // plus ten minutes return here.
            if (!bIgnoreInterval && m_dtNextConfigurationUpdateCheck > DateTime.UtcNow)
                return;

            try
            {
                // Needs a working database connection; a failure here lands in the outer catch and
                // is only logged.
                int ikernelInstnaceId = KernelInstanceDataManager.GetCurrentServerInstance().ID;

                Module moduleObj = ModuleDataManager.GetModule(MessageQueueName,MMServiceName, false);

                if (moduleObj == null)
                    throw new ModuleException(String.Format("Module '{0}' not found in database.", MMServiceName));
                if (moduleObj.ConfigurationUpdateInterval <= 0)
                {
                    m_dtNextConfigurationUpdateCheck = DateTime.UtcNow.AddMinutes(1);
                    return;
                }
                m_dtNextConfigurationUpdateCheck =
                    DateTime.UtcNow.Add(TimeSpan.FromSeconds(moduleObj.ConfigurationUpdateInterval));

                Logger.LogDebug(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                    "Checking for new configuration updates...");

                List<ModuleConfigurationUpdate> configUpdates = ModuleDataManager.GetConfigurationUpdates(ModuleID, ikernelInstnaceId);
                if (configUpdates.Count == 0)
                {
                    Logger.LogDebug(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                        "No new configuration updates found.");
                    return;
                }

                Logger.LogDebug(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                    "{0} new configuration update(s) found. Trying to apply the update(s)...", configUpdates.Count);


                CXMLMessage xmlConfigMessage = new CXMLMessage();
                // Without the local file as a reference, the pending updates stay untouched. The
                // next check time has already been moved.
                if (!xmlConfigMessage.LoadFromFile(ConfigFilePath))
                    return; // should never happen

                // find first config update that is valid

                bool configControllerUpdated = false;

                // IDs in the first list are deleted. Objects in the second get a new status and
                // timestamp written back instead.
                List<int> ignoreConfigUpdateIds = new List<int>();
                List<ModuleConfigurationUpdate> ignoreConfigUpdates = new List<ModuleConfigurationUpdate>();
                foreach (ModuleConfigurationUpdate configUpdate in configUpdates)
                {
                    // After one update is applied, every later one is queued for deletion without
                    // being examined.
                    if (configControllerUpdated)
                    {
                        Logger.LogInfo(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                            "An configuration update has been applied. Ignoring and deleting older configuration update with id={0}.",
                            configUpdate.ID);
                        ignoreConfigUpdateIds.Add(configUpdate.ID);
                        continue;
                    }

                    // first check for valid XML
                    CXMLMessage configUpdateXml = new CXMLMessage();
                    // XML that will not load or validate gets status XMLError and a new timestamp,
                    // and is kept rather than deleted.
                    if (!configUpdateXml.LoadFromString(configUpdate.Configuration) || !configUpdateXml.IsValid())
                    {
                        Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                            "Could not apply configuration update with id={0}: XML is invalid.", configUpdate.ID);
                        configUpdate.SetStatus(ModuleConfigurationUpdateStatus.XMLError, "Configuration XML invalid");
                        configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                        ignoreConfigUpdates.Add(configUpdate);
                        continue;
                    }


                    //check configuration version
                    if (!Evtaria.Modules.ModuleConfiguration.ConfigurationsParamsDescriptorEquals(configUpdateXml, xmlConfigMessage))
                    {
                        Logger.LogWarn(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                            "Could not apply configuration update with id={0}: Configuration version is different.", configUpdate.ID);
                        configUpdate.SetStatus(ModuleConfigurationUpdateStatus.ConfigurationIncompatible, "Configuration XML incompatible");
                        configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                        ignoreConfigUpdates.Add(configUpdate);
                        continue;
                    }

                    // The update is merged with the local configuration according to the module's
                    // update mode, and the merged message is what Configure receives.
                    configUpdateXml = Evtaria.Modules.ModuleConfiguration.CreateConsistentConfigurationUpdateMessage(xmlConfigMessage, configUpdateXml, moduleObj.ModuleConfigurationUpdateMode);

                    // bLoadConfig is false, so Configure does not save; a single SaveConfiguration
                    // runs after the loop.
                    if (!Configure(configUpdateXml, false, configUpdate))
                    {
                        Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                            "Error applying configuration update with id={0}: Configuration Error.", configUpdate.ID);
                        configUpdate.SetStatus(ModuleConfigurationUpdateStatus.ConfigurationError, "Configuration Error");
                        configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                        ignoreConfigUpdates.Add(configUpdate);
                        continue;
                    }

                    Logger.LogInfo(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                        "Configuration update with id={0} has been applied successfully.", configUpdate.ID);
                    configControllerUpdated = true;
                    // The applied update is also deleted, leaving only rejected ones with a
                    // status.
                    ignoreConfigUpdateIds.Add(configUpdate.ID);
                }

                // Status writes come before deletions, and the save comes after both.
                if (ignoreConfigUpdates.Count > 0)
                    ModuleDataManager.UpdateConfigurationUpdates(ignoreConfigUpdates);

                if (ignoreConfigUpdateIds.Count > 0)
                    ModuleDataManager.DeleteConfigurationUpdates(ignoreConfigUpdateIds);
                if (configControllerUpdated)
                    SaveConfiguration();
            }
            catch (Exception e)
            {
                // An exception here, including one thrown by Configure inside the loop, ends the
                // pass before the collected statuses and deletions are written.
                Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName,
                    "Error at loading and applying configuration updates: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Pending stored updates are applied first, so the reply reflects them. A config type of
        /// "config" applies the received configuration, saves it, creates update rows for the other
        /// servers and replies with a status. Any other type returns the current file, or an error
        /// reply when the file cannot be read.
        /// </summary>
        public virtual CXMLMessage HandleConfigurationRequest(CXMLMessage xmlMessage)
        {
            CheckAndApplyConfigurationUpdates(true);

            if (xmlMessage.GetNodeValue("mm_message/mm_config/@type") == "config")
            {
                string strStatus = "ok";
                string strError = "";

                if (!Configure(xmlMessage, false))
                {
                    strStatus = "error";
                    strError = StringTable.ERROR_CONFIGURE;
                }
                else if (!SaveConfiguration())
                {
                    strStatus = "error";
                    strError = StringTable.ERROR_CONFIG_SAVE;
                }

                // The update rows are built from the received message itself, not from the saved
                // file.
                CreateConfigurationUpdates(xmlMessage);

                // The reply echoes the request index and is addressed to the request's
                // service_from.
                return CXMLMessage.CreateConfigMessage(
                    xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"), "outbound",
                    m_MessageMasterProxy.GetServiceFrom(),
                    xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                    "result", strStatus, strError);
            }

            CXMLMessage xmlResponse = new CXMLMessage();
            // The file itself becomes the reply. HandlePushMessageFromKernel then sets its
            // service_to header.
            if (xmlResponse.LoadFromFile(ConfigFilePath))
                AddSpecialConfigInformation(xmlResponse);
            else
                xmlResponse = CXMLMessage.CreateConfigMessage(
                    xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"), "outbound",
                    m_MessageMasterProxy.GetServiceFrom(),
                    xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                    "result", "error", StringTable.ERROR_CONFIG_LOAD);

            return xmlResponse;
        }

        /// <summary>
        /// Repeats the logger setup from the message, so pushed and stored configurations also
        /// change the level and directory. Then the proxy loads its own settings. The &amp;=
        /// pattern lets overrides fold in further results; configUpdate is not used here.
        /// </summary>
        public virtual bool LoadSettingsFromXMLMessage(CXMLMessage xmlMessage, bool bLoadConfig, ModuleConfigurationUpdate configUpdate = null)
        {
            bool bRetVal = true;

            int nLoggingLevel = xmlMessage.GetConfigParamInt("LoggingLevel");
            Logger.EnableLogging = (nLoggingLevel > 0);
            Logger.EnableTrace = (nLoggingLevel == 1);
            if (nLoggingLevel > 0)
                Logger.LoggingLevel = (CTraceLogger.ELoggingLevel)Enum.Parse(typeof(CTraceLogger.ELoggingLevel), String.Format("{0}", nLoggingLevel));
            if (LogFormat != null && LogFormat != "")
                Logger.LogFormat = LogFormat;
            string strLoggingDir = xmlMessage.GetConfigParamString("LoggingDir");

            if (!string.IsNullOrEmpty(strLoggingDir))
            {
                strLoggingDir = strLoggingDir.TrimEnd(Path.DirectorySeparatorChar);
                strLoggingDir = strLoggingDir + Path.DirectorySeparatorChar;
                Logger.SetLogFilePath(strLoggingDir + LogFileName, true);
            }
            else
                Logger.SetLogFilePath(LogFilePath, true);

            bRetVal &= MessageMasterProxy.LoadSettingsFromXMLMessage(xmlMessage, bLoadConfig);
            return bRetVal;
        }

        /// <summary>
        /// Writes the logger's current level as an integer and its current directory. A directory
        /// set from the module settings is therefore persisted. The proxy then adds its settings
        /// and decides the result.
        /// </summary>
        public virtual bool SaveSettingsInXMLMessage(CXMLMessage xmlMessage)
        {
            xmlMessage.SetConfigParamInt("LoggingLevel", (int)Logger.LoggingLevel);
            xmlMessage.SetConfigParamString("LoggingDir", Logger.LoggingDir);

            return m_MessageMasterProxy.SaveSettingsInXMLMessage(xmlMessage);
        }

        /// <summary>
        /// By default every command is rejected with NotSupportedException.
        /// </summary>
        public virtual CXMLMessage HandleCommandRequest(CXMLMessage xmlMessage)
        {
            //can be overwritten
            throw new NotSupportedException("Command not supported");
        }


        /// <summary>
        /// Passes -1 as the error code, so a code is sent only when a ModuleException carries a
        /// positive one.
        /// </summary>
        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, object objSource)
        {
            HandleException(ex, exLevel, flags, -1, objSource);
        }

        /// <summary>
        /// If the source has a Logger property holding a CTraceLogger, that logger writes the
        /// entry. Any reflection error keeps the module's own logger.
        /// </summary>
        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource)
        {
            CTraceLogger logger = Logger;

            // if an own logger property exists, use its logger object with this handle exception
            if (objSource != null)
            {
                try
                {
                    PropertyInfo propInfLogger = objSource.GetType().GetProperty("Logger");
                    if (propInfLogger != null)
                    {
                        object objLogger = propInfLogger.GetValue(objSource, null);
                        if (objLogger != null && objLogger is CTraceLogger)
                            logger = (objLogger as CTraceLogger);
                    }
                }
                catch
                {
                    //thats ok just no additional logger
                }
            }

            HandleException(ex, exLevel, flags, nErrorCode, objSource, logger);
        }

        /// <summary>
        /// A ModuleException can raise the level, never lower it. It also adds its flags and
        /// replaces the code when its own is positive. A Warning call with WriteEventLogEntry and a
        /// ModuleException carrying Error, SendInfoMessage and code 12 ends with Error, both flags
        /// and code 12. All errors inside are swallowed.
        /// </summary>
        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource, CTraceLogger logger)
        {
            if (ex is ModuleException)
            {
                ModuleException moduleEx = ex as ModuleException;
                if (moduleEx.ExceptionLevel > exLevel)
                    exLevel = moduleEx.ExceptionLevel;
                flags |= moduleEx.ExceptionFlags;

                if (moduleEx.ErrorCode > 0)
                    nErrorCode = moduleEx.ErrorCode;
            }

            try
            {
                // The message text is always formatted by the module's logger, even when a
                // different logger writes it.
                string strLogMsgForLogFile = Logger.FormatExceptionLogString(ex, true, -1);
                string strSource = "";

                // The source name comes from a Name property read by reflection; a Name that is
                // not a string yields null.
                if (objSource != null)
                {
                    try
                    {
                        PropertyInfo propInfName = objSource.GetType().GetProperty("Name");
                        if (propInfName != null)
                        {
                            object objSrcName = propInfName.GetValue(objSource, null);
                            if (objSrcName != null)
                                strSource = objSrcName as string;
                        }
                    }
                    catch
                    {
                        //thats ok just no source name
                    }
                }

                if (logger != null)
                {
                    // Skips the frames of the HandleException overloads and records the first
                    // other method as ex.Source, which is the function name in the log entry. When
                    // Init calls the four-argument overload, the three HandleException frames are
                    // passed over and "Init" is recorded.
                    StackTrace st = new StackTrace();
                    foreach (StackFrame sf in st.GetFrames())
                    {
                        System.Reflection.MethodBase mb = sf.GetMethod();
                        if (mb.Name != "HandleException")
                        {
                            ex.Source = mb.Name;
                            break;
                        }
                    }
                    // Levels other than Fatal, Error and Warning write no log entry.
                    switch (exLevel)
                    {
                        case ExceptionLevel.Fatal:
                            logger.LogFatal(objSource, ex.Source, strSource, strLogMsgForLogFile);
                            break;
                        case ExceptionLevel.Error:
                            logger.LogError(objSource, ex.Source, strSource, strLogMsgForLogFile);
                            break;
                        case ExceptionLevel.Warning:
                            logger.LogWarn(objSource, ex.Source, strSource, strLogMsgForLogFile);
                            break;
                    }
                }

                // Fatal and Error both become event log entries of type Error.
                if ((flags & ExceptionFlags.WriteEventLogEntry) == ExceptionFlags.WriteEventLogEntry)
                {
                    switch (exLevel)
                    {
                        case ExceptionLevel.Fatal:
                            WriteEventLogEntry(strLogMsgForLogFile, EventLogEntryType.Error);
                            break;
                        case ExceptionLevel.Error:
                            WriteEventLogEntry(strLogMsgForLogFile, EventLogEntryType.Error);
                            break;
                        case ExceptionLevel.Warning:
                            WriteEventLogEntry(strLogMsgForLogFile, EventLogEntryType.Warning);
                            break;
                    }
                }

                // Every level except Warning is reported with type "error". Sending requires the
                // proxy to be set.
                if ((flags & ExceptionFlags.SendInfoMessage) == ExceptionFlags.SendInfoMessage)
                {
                    string strType = "error";
                    if (exLevel == ExceptionLevel.Warning)
                        strType = "warning";
                    this.MessageMasterProxy.SendInfoMessage(this, strSource, strType, ex.Message, nErrorCode);
                }
            }
            catch (Exception)
            {
                // this class is the base class for all modules running in different applications
                // an exception here should not throw another complicated exception
                // this should just not happen anyways
            }
        }

        /// <summary>
        /// Writes under a fixed event source name. If writing fails, a warning info message is sent
        /// through the proxy instead. When this is called from HandleException, a failure of that
        /// fallback is absorbed by HandleException's catch.
        /// </summary>
        public void WriteEventLogEntry(string strMessage, EventLogEntryType type)
        {
            try
            {
                string strServiceName = "Enterprise Alert® Web Service";
                if (strServiceName == null)
                    strServiceName = MMServiceName;

                EventLog.WriteEntry(strServiceName, strMessage, type);

            }
            catch (Exception)
            {
                this.MessageMasterProxy.SendInfoMessage(this, MMServiceName, "warning", "Could not write to Windows Event Log.", Evtaria.Xml.InfoMessages.ErrorCodes.System.WriteToEventLogError);
            }
        }
    }
}
