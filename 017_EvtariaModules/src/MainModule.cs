/*
 * Runs a queue-connected service module that hosts a list of sub services and keeps their
 * configuration in step across a local XML file, a database and other servers. StartModule reads
 * the local file for logging and queue settings, then LoadConfiguration picks a database or file
 * configuration and Configure asks the server for module settings and license data, blocking on
 * events that HandleModuleSettings sets when replies arrive. Received messages pass
 * CheckReceivedMessage and HandleXMLMessage to a sub service or to a spooler thread that
 * dispatches by header type. Applied changes become updates for other servers, which each server's
 * timer polls and applies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

using Evtaria.Common;
using Evtaria.Common.CommLinks;
using Evtaria.Common.Collections;
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Helper;
using Evtaria.Common.IO;
using Evtaria.Common.Licensing;
using Evtaria.Common.Localization;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Security;
using Evtaria.Common.Timer;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Text;
using Evtaria.Models.Modules;
using Evtaria.Models.Texts;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Modules.Communication;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.Extender;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;
using Evtaria.Xml.InfoMessages;
using Evtaria.Xml.Xsl;
using Evtaria.ServiceModel.Behaviors;
using System.ServiceModel.Web;


namespace Evtaria.Modules
{
    /// <summary>
    /// Subclasses supply sub service instances through GetNewSubService and customise start, stop,
    /// configuration and message handling by overriding the virtual hooks. The explicit
    /// ISubModuleMain members at the end forward the receiver callbacks to CheckReceivedMessage and
    /// OnMessageReceiverNewIteration.
    /// </summary>
    public abstract class MainModule : ISubModuleMain
    {
		#region Fields and Events
		/// <summary>
		/// Folder name under BaseDirectory that GetExtenderAssembliesDirectory creates and that the
		/// extender manager scans for IModuleExtender types.
		/// </summary>
		private const string EXTENDER_ASSEMBLIES_DIRECTORY_NAME = "Extenders";
		/// <summary>
		/// Manual-reset event set by HandleModuleSettings once parsed module settings are accepted.
		/// Configure and LoadConfigurationFromDatabase reset it before each request and wait on it
		/// together with m_eventShutDown, so a stop can end the wait.
		/// </summary>
		private ManualResetEvent m_eventModuleSettingsReceived = new ManualResetEvent(false);
		/// <summary>
		/// Set only when OnNewLicenseInformation accepts received license data; Configure waits on
		/// it with no timeout when LicenseSettings is required for start-up.
		/// </summary>
		private ManualResetEvent m_eventLicenseInfoReceived = new ManualResetEvent(false);
		/// <summary>
		/// Reset at the start of StartModule and set by StopModule. Every blocking wait during
		/// start-up includes it, and StarterThread parks on it, so setting it both aborts an
		/// unfinished start and releases the starter thread.
		/// </summary>
		private ManualResetEvent m_eventShutDown = new ManualResetEvent(false);
		/// <summary>
		/// Thread created by StartModuleAsynch; StarterThread clears the field after shutdown is
		/// signalled.
		/// </summary>
		private Thread m_threadModuleStarter;

        /// <summary>
        /// Lock shared by Configure and SaveConfiguration(bool), so applying a configuration and
        /// writing one back cannot interleave.
        /// </summary>
        private object m_synchConfigure = new object();
        /// <summary>
        /// Messages for the module itself, not for a sub service, waiting for the spooler thread;
        /// the list object also serves as its own lock.
        /// </summary>
        private XMLMessageList m_listMessages = new XMLMessageList();
        /// <summary>
        /// Auto-reset signal from AddInboundMessage that wakes InboundSpoolerThread once per set.
        /// </summary>
        private AutoResetEvent m_EventNewMessage = new AutoResetEvent(false);
		/// <summary>
		/// Created anew by each StartMainServiceSpooler call and set by StopMainServiceSpooler to
		/// end the spooler loop.
		/// </summary>
		private AutoResetEvent m_EventStopInboundSpoolerThread;
		private Thread m_InboundSpoolerThread;
		/// <summary>
		/// Per receiver pass, maps a sub service name to the number of messages seen for it after
		/// it declined to take more. OnMessageReceiverNewIteration copies the counts into
		/// MessagesStored and then clears the map.
		/// </summary>
		private Dictionary<string, int> m_dictBusySubServices = new Dictionary<string, int>();
		/// <summary>
		/// Reply handlers registered through RegisterForReceivingMessages, keyed by the full
		/// destination address, queue prefix included, that incoming messages carry in service_to.
		/// </summary>
		private Dictionary<string, XmlMessageHandlerDelegate> m_dictCustomMessageHandler = new Dictionary<string, XmlMessageHandlerDelegate>();
		private List<IModuleExtender> m_listModuleExtenders = new List<IModuleExtender>();
		/// <summary>
		/// Cached base directory, always stored with a trailing separator; see BaseDirectory.
		/// </summary>
		private string m_strBaseDirectory;
        private string m_strDefaultLoggingDirectory;
        private object m_syncConfigurationUpdates = new object();
        /// <summary>
        /// Calls CheckAndApplyConfigurationUpdates. It is created with a 30 second period, started
        /// only after a successful start, and re-timed from the module's
        /// ConfigurationUpdateInterval in the database.
        /// </summary>
        private CallbackTimer m_timerCheckAndApplyConfigurationUpdates;
        /// <summary>
        /// True while this server's own configuration waits for an update from another server, for
        /// example after LoadConfigurationFromDatabase took another server's configuration. While
        /// set, SaveConfigurationInDatabase keeps the update-requested option on the stored row,
        /// CheckAndApplyConfigurationUpdates forces a modify of every service, and
        /// CheckAndCreateRequestedConfigurationUpdates serves no other server.
        /// </summary>
        private bool m_bConfigruationUpdateRequested = false;
        /// <summary>
        /// UTC time, milliseconds removed, of the last module settings request. The license and
        /// settings parsers receive it with each reply; while it is null, HandleModuleSettings
        /// parses nothing.
        /// </summary>
        private DateTime? m_dtModuleSettingsRequestSent;
        /// <summary>
        /// Database connection string in use when the WCF endpoint was last written to the
        /// database; ConfigureWCF rewrites the endpoint when the current string differs.
        /// </summary>
        private string m_strConnStrForWCFEndpoints;

        /// <summary>
        /// Server information that start-up must receive before continuing; InitSubModule sets it
        /// from the sub module license type.
        /// </summary>
        protected MainModule.RequiredServerInformationForStartUp m_RequiredServerInformationForStartUp;
		protected string m_strMSMQName = "";
		protected string m_strMSMQHost = "";
		protected string m_strMSMQConfigName = "";
		protected string m_strMSMQConfigHost = "";

		/// <summary>
		/// Limit on started sub services, taken from the license restriction MaxServices; -1 means
		/// no limit.
		/// </summary>
		protected int m_nMaxAllowedSubServices = -1;
		/// <summary>
		/// Cap on messages the spooler handles per wake-up; zero or less means no cap.
		/// </summary>
		protected int m_nMaxHandleMessagesAtOnce = 0;

		/// <summary>
		/// m_bStarted is set at the end of a successful StartModule and cleared by StopModule;
		/// m_bInvalid is set when sub module initialisation fails. Together they decide
		/// CanHandleMessages.
		/// </summary>
		protected bool m_bStarted;
        protected bool m_bInvalid;

		protected SubServiceList m_ListSubServices = new SubServiceList();
        /// <summary>
        /// Replaced by HandleModuleSettings on each parsed license message and reset by StopModule,
        /// so the next start asks the server again.
        /// </summary>
        public LicenseInfo LicenseInfo { get; private set; } = new LicenseInfo();
        public Evtaria.Common.ModuleSettings.ModuleSettings ModuleSettings { get; private set; } = new Evtaria.Common.ModuleSettings.ModuleSettings();
        /// <summary>
        /// Starts as the culture of the thread that constructs the module and is replaced when
        /// module settings carry a language; configuration replies fall back to it.
        /// </summary>
        protected CultureInfo ActiveCultureInfo { get; private set; } = Thread.CurrentThread.CurrentCulture;

		/// <summary>
		/// Set by ConfigureLogging(CXMLMessage, bool) when the configuration's service list
		/// describes a LoggingLevel parameter; then each sub service keeps its own level instead of
		/// copying the module's.
		/// </summary>
		protected bool m_bLoggingLevelPerSubService = false;

		/// <summary>
		/// Cached database ID of this module; zero or less makes ModuleID look it up again, which
		/// HandleModuleSettings forces after a database change.
		/// </summary>
		private int m_ModuleID = 0;

        /// <summary>
        /// Back-off state used while messages arrive before module settings: the header index of
        /// the last message put back on the queue and the number of waits so far.
        /// </summary>
        private int m_nNoModuleSettingsLastMessageIndexPutBackToQueue = 0;
        private int m_nNoModuleSettingsMessageReaderLoops = 0;
        /// <summary>
        /// Wait times in milliseconds, chosen by the number of waits so far; the sixteenth and
        /// later waits all use the last entry. For example the first four waits sleep 500 ms, the
        /// eighth 2500 ms and the twentieth 15000 ms.
        /// </summary>
        private static readonly int[] NoModuleSettingsReadMessagesIntervals = new int[] { 500, 500, 500, 500, 1000, 1000, 1000, 2500, 2500, 2500, 2500, 5000, 5000, 5000, 10000, 15000 };

        /// <summary>
        /// Last configuration reply built for a request, reused for five seconds and dropped when a
        /// new configuration is applied.
        /// </summary>
        private Expirable<CXMLMessage> m_cacheLastConfiguration;

		/// <summary>
		/// Created on first use by the ModuleExtenderManager property.
		/// </summary>
		private DynamicObjectManager m_ModuleExtenderManager;

        /// <summary>
        /// Signature of OnModuleStarted, raised with the started module at the end of a successful
        /// StartModule.
        /// </summary>
        public delegate void ModuleStarted(MainModule module);

        /// <summary>
        /// Flags for the server information that start-up waits for; tested in Configure.
        /// </summary>
        [Flags]
        protected enum RequiredServerInformationForStartUp
        {
            None            = 0,
            ModuleSettings  = 0x01,
            LicenseSettings = 0x02
        }

        /// <summary>
        /// DuplicateCheckViaTimestamp takes the value 1 by implicit numbering after None.
        /// </summary>
        [Flags]
        public enum SendMessageOptions
        {
            None                     = 0,
            DuplicateCheckViaTimestamp,
        }

        public enum SendMessageStatusCodes
        {
            MessageSent              = 0,
            Error,
            DuplicateDetected,
            InstanceSuspended
        }

        /// <summary>
        /// Result of the service-based SendMessage: LastMessageSent carries the timestamp sent, or
        /// the other reservation's begin time when a duplicate is detected, and
        /// OtherReservationDiscarded reports that this server took over another server's slot.
        /// </summary>
        public class SendMessageResult
        {
            public SendMessageStatusCodes StatusCode { get; set; }
            public bool OtherReservationDiscarded { get; set; }
            public DateTime? LastMessageSent { get; set; }
        }

        /// <summary>
        /// Factory for sub service instances. ConfigureService calls it once per configured list
        /// member and skips the member when it returns null; SaveConfigurationInDatabase treats a
        /// null result as a module without sub services.
        /// </summary>
        protected abstract SubService GetNewSubService();

        /// <summary>
        /// Reported in sub module status and database items; InitSubModule copies it from the sub
        /// module context.
        /// </summary>
        protected internal virtual bool IsActive { get; set; } = true;
        protected ModuleCommunicatorBase ModuleCommunicator { get; set; }
        protected ActionSynchronizer ActionSynchronizer { get; set; }
        public ModuleLicense ModuleLicense { get; private set; }

        public string MSMQName
		{
			get { return m_strMSMQName; }
		}

        /// <summary>
        /// Module name used in addresses, file names and configuration XPath; it comes from the sub
        /// module context when one is set, so modules without a context must override it.
        /// </summary>
        public virtual string MMServiceName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SubModuleContext?.ModuleName))
                    return SubModuleContext.ModuleName;
                else
                    throw new NotImplementedException(GetType().Name + " must overwrite Property MMServiceName if it is not an SubModule");
            }
        }

		/// <summary>
		/// Event log source name, again taken from the sub module context or supplied by an
		/// override.
		/// </summary>
		public virtual string NTServiceName
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(SubModuleContext?.NTServiceName))
					return SubModuleContext.NTServiceName;
				else
					throw new NotImplementedException(GetType().Name + " must overwrite Property NTServiceName if it is not an SubModule");
			}
		}

		/// <summary>
		/// True only after a successful start and while the module is not invalid; until then
		/// CheckReceivedMessage defers messages and HandleInboundMessage puts them back on the
		/// queue.
		/// </summary>
		protected virtual bool CanHandleMessages
		{
			get { return (m_bStarted && !m_bInvalid); }
		}

        protected virtual MainModuleFlags Flags
        {
            get { return MainModuleFlags.None; }
        }

        /// <summary>
        /// Local configuration file: base directory plus module name plus ".xml", e.g. base
        /// "D:\Svc\" and name "Mod" give "D:\Svc\Mod.xml".
        /// </summary>
        protected virtual string ConfigFilePath
        {
            get { return BaseDirectory + MMServiceName + ".xml"; }
        }

        protected virtual string LogFilePath
        {
            get { return DefaultLoggingDirectory + LogFileName; }
        }

        /// <summary>
        /// XSL file applied by TransformConfiguration to incoming configurations and request
        /// replies; an empty path turns the transform off.
        /// </summary>
        protected virtual string ConfigTransformationFile
        {
            get { return ""; }
        }

        /// <summary>
        /// Resources for status texts; the default null leaves status strings to ServiceStatus and,
        /// through ResourceManagerConfigParams, turns off configuration localization.
        /// </summary>
        public virtual ResourceManager ResourceManager
        {
            get { return null; }
        }

        public virtual ResourceManager ResourceManagerConfigParams
        {
            get { return ResourceManager; }
        }

        public SubServiceList SubServices
        {
            get { return m_ListSubServices; }
        }

        public CTraceLogger Logger { get; }

        public virtual string LogFolderName
        {
            get { return MMServiceName; }
        }

        public virtual string LogFileName
        {
            get { return MMServiceName + ".log"; }
        }

        /// <summary>
        /// Log line template applied to the module logger in the constructor and in
        /// UpdateLogFormatAndLogDirectory; when it is empty the module settings' log format is used
        /// instead.
        /// </summary>
        public virtual string LogFormat
        {
            get { return "%D; %T; %L; %C; %F(); [%S]; %M\r\n"; }
        }

        /// <summary>
        /// Looks the module up in the database by queue name and module name on first use and
        /// caches the ID; throws when the module row does not exist.
        /// </summary>
        public int ModuleID
        {
            get
            {
                if (m_ModuleID <= 0)
                {
                    Evtaria.DataAccess.EA.Database.Module module = ModuleDataManager.GetModule(m_strMSMQName, MMServiceName, false);
                    if (module == null) throw new ModuleException(string.Format("Module '{0}' not found in database.", MMServiceName));
                    m_ModuleID = module.ID;
                }

                return m_ModuleID;
            }
        }

        public string BaseDirectory
        {
            get
            {
                // An unset or vanished base directory falls back to the folder of this assembly,
                // with a trailing directory separator.
                if (m_strBaseDirectory == null || !Directory.Exists(m_strBaseDirectory))
                {
                    // Cuts the assembly path after its last separator, e.g. "D:\Svc\Modules.dll"
                    // gives "D:\Svc\".
                    string strDir = Assembly.GetExecutingAssembly().Location;
                    int nPos = strDir.LastIndexOf(Path.DirectorySeparatorChar);
                    m_strBaseDirectory = strDir.Substring(0, nPos + 1);
                }

                return m_strBaseDirectory;
            }
            set
            {
                // Empty or nonexistent paths are ignored, keeping the current value; accepted
                // paths get a trailing separator so file names can be appended directly.
                if (!string.IsNullOrEmpty(value) && Directory.Exists(value))
                {
                    m_strBaseDirectory = value;
                    if (!m_strBaseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString())) m_strBaseDirectory += Path.DirectorySeparatorChar;
                }
            }
        }

        public virtual string DefaultLoggingDirectory
        {
            get
            {
                // An empty value is rebuilt from BaseDirectory, e.g. "D:\Svc\" gives
                // "D:\Svc\Logs\"; assigning null or an empty string therefore restores this
                // default.
                if (string.IsNullOrEmpty(m_strDefaultLoggingDirectory))
                {
                    m_strDefaultLoggingDirectory = BaseDirectory + "Logs" + Path.DirectorySeparatorChar;
                }

                return m_strDefaultLoggingDirectory;
            }
            set
            {
                m_strDefaultLoggingDirectory = value;
                if (!string.IsNullOrEmpty(m_strDefaultLoggingDirectory))
                {
                    if (!m_strDefaultLoggingDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        m_strDefaultLoggingDirectory += Path.DirectorySeparatorChar;
                }
            }
        }

        /// <summary>
        /// When set, user messages addressed only to the module are given to the first active sub
        /// service that can take them; see CheckReceivedMessage.
        /// </summary>
        public bool WorkloadBalancing { get; set; }

        /// <summary>
        /// Suspended comes from the module settings sent by the server.
        /// </summary>
        public bool IsSuspended { get { return ModuleSettings != null && ModuleSettings.Suspended; } }

        public bool CanHandleInboundEvents
        {
            get
            {
                // Inbound events are refused only when the module is suspended and the local
                // kernel options ask to drop connections.
                if (IsSuspended && ModuleSettings.KernelInstanceOptionsLocal.HasFlag(Xml.Commands.ModuleSettings.KernelOptions.DropConnections))
                    return false;

                return true;
            }
        }

        protected virtual void CultureChanged(CultureInfo culture)
        {
        }

        /// <summary>
        /// Hook for new module settings; its result decides whether HandleModuleSettings signals
        /// that settings were received. The default accepts any initialised settings.
        /// </summary>
        protected virtual bool OnNewModuleSettings(Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            return moduleSettings.Initialized;
        }

        /// <summary>
        /// Hook for new license data, called before the data is stored. Sub modules that need no
        /// server-specific license only require initialised data; all other modules also need the
        /// module license for this module to be licensed.
        /// </summary>
        protected virtual bool OnNewLicenseInformation(LicenseInfo licenseInfo, ModuleLicense moduleLicense)
        {
            if (IsSubModule && SubModuleContext.LicenseType != SubModuleLicenseTypes.SpecificServerLicenseRequired)
            {
                return licenseInfo.Initialized;
            } 
            else
            {
                return licenseInfo.Initialized && moduleLicense.Licensed;
            }

        }

        /// <summary>
        /// Sub services that exist independently of the configuration; ConfigureService adds them
        /// on each start, and SaveConfiguration leaves out those that report they are not
        /// configurable.
        /// </summary>
        protected virtual ISubServicePredefined[] GetPredefinedSubServices()
        {
            return new ISubServicePredefined[0];
        }

        /// <summary>
        /// Hooks to read and write module-wide properties; a false result from
        /// GlobalPropertiesFromMessage makes ConfigureService fail.
        /// </summary>
        protected virtual bool GlobalPropertiesFromMessage(ref CXMLMessage message)
        {
            return true;
        }

        protected virtual bool GlobalPropertiesToMessage(ref CXMLMessage message)
        {
            return true;
        }

        /// <summary>
        /// Handles user and event messages that reached the module itself rather than a sub
        /// service.
        /// </summary>
        protected virtual bool HandleMessage(ref CXMLMessage message)
        {
            return true;
        }

        protected virtual void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
        }

        protected virtual void BeforeStart()
        {
        }

        /// <summary>
        /// Hooks around ConfigureService; returning false from either makes Configure fail.
        /// </summary>
        protected virtual bool BeforeConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            return true;
        }

        protected virtual bool AfterConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            return true;
        }

        protected virtual void AfterSaveConfiguration(CXMLMessage xmlMessage)
        {
        }

        /// <summary>
        /// Collects the subclass assembly's version and file version for the start-up log and
        /// settings requests; on failure the error is reported and the partly filled object
        /// returned.
        /// </summary>
        protected virtual ModuleInformation GetModuleInformation()
        {
            ModuleInformation moduleInfo = new ModuleInformation();
            try
            {
                Assembly assembly = Assembly.GetAssembly(GetType());
                moduleInfo.AssemblyVersion = assembly.GetName().Version;
                moduleInfo.FileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            }
            catch (Exception ex)
            {
                HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
            }

            return moduleInfo;
        }


		#endregion

		#region Constructors
        /// <summary>
        /// Creates the logger first so the data layer and every later step share it. Then hooks the
        /// process-wide unhandled exception event, creates the queue communicator and a
        /// duplicate-check synchroniser with a 10 second reserve offset and 30 second reservation
        /// timeout, and creates the update timer without starting it. The security protocol setting
        /// applies to the whole application domain.
        /// </summary>
        protected MainModule(bool bStoreQueue = false)
        {
            Logger = new CTraceLogger();
            Logger.LoggingLevel = CTraceLogger.ELoggingLevel.INFO;
            if (!string.IsNullOrEmpty(LogFormat))
            {
                Logger.LogFormat = LogFormat;
            }

            BaseDataManager.Logger = Logger;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            ModuleCommunicator = new ModuleCommunicator(this, bStoreQueue);
            ActionSynchronizer = new ActionSynchronizer() { ReserveUntilOffset = new TimeSpan(0, 0, 10), ReservationTimeout = new TimeSpan(0, 0, 30) };
            m_nMaxAllowedSubServices = -1;

            m_timerCheckAndApplyConfigurationUpdates = new CallbackTimer((state) => CheckAndApplyConfigurationUpdates(), null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
        }



        /// <summary>
        /// Logs unhandled exceptions from any thread: a real exception goes through HandleException
        /// with event log entry and info message, a null or non-exception object is only logged as
        /// fatal. When the runtime reports the process is terminating, the wrapped exception is
        /// thrown again from the handler.
        /// </summary>
        public void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = null;
			if (e.ExceptionObject == null)
			{
				ex = new Exception("Unknown unhandled exception");
				Logger.LogFatal(this, "ctor", "", "Fatal Error: Unknown Error.");
			}
			else if (e.ExceptionObject is Exception)
			{
				ex = e.ExceptionObject as Exception;
				HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, null);
			}
			else
			{
				ex = new Exception("Unhandled exception: " + e.ExceptionObject.ToString());
				Logger.LogFatal(this, "ctor", "", "Fatal Error: {0}.", e.ExceptionObject.ToString());
			}

			if (e.IsTerminating) throw ex;
		}
		#endregion

		#region IModule members
		public event ModuleStarted OnModuleStarted;

		/// <summary>
		/// Starts the module on its own thread and returns at once; a call while that thread is
		/// still alive does nothing.
		/// </summary>
		public void StartModuleAsynch()
		{
			if (m_threadModuleStarter != null && m_threadModuleStarter.IsAlive)
				return;

			m_threadModuleStarter = new Thread(new ThreadStart(StarterThread));
			m_threadModuleStarter.Start();
		}

		/// <summary>
		/// Runs StartModule, then keeps the thread alive until StopModule sets the shutdown event.
		/// </summary>
		private void StarterThread()
		{
			StartModule();
			m_eventShutDown.WaitOne();
			m_threadModuleStarter = null;
		}

		public void StartModule()
		{
			StartModule(false);
		}

		/// <summary>
		/// Starts the module in a fixed order: logging and queue from the local file, version log,
		/// BeforeStart, LoadConfiguration, Start, started info 4003, timer start, then m_bStarted
		/// and the started callbacks. A stop requested during LoadConfiguration ends start-up
		/// silently. Any exception stops the module; if HandleStartupError does not claim it, it is
		/// reported with code 4002 and rethrown when bThrowOnError is set.
		/// </summary>
		public void StartModule(bool bThrowOnError)
		{
			m_eventShutDown.Reset();
			try
			{
				try
				{
					// The file is read here so logs and the queue work before the full
					// configuration is loaded; errors are reported but do not stop the start.
					CXMLMessage xmlConfigFromFileForChecks = new CXMLMessage();
					if (xmlConfigFromFileForChecks.LoadFromFile(ConfigFilePath))
					{
						ConfigureLogging(xmlConfigFromFileForChecks, true);
						ConfigureMSMQ(xmlConfigFromFileForChecks, true);
					}
					else
					{
						// Without a readable file the queue uses the host names held in the
						// fields.
						ConfigureMSMQ(null, true);
					}
				}
				catch (Exception e)
				{
					HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, null);
				}

				Logger.LogInfo(this, "Start", "", "Module {0} starting...", this.MMServiceName);

				ModuleInformation moduleInfo = GetModuleInformation();
				string moduleInfoStr = null;
				if (!string.IsNullOrEmpty(moduleInfo.FileVersion))
					moduleInfoStr = "Module File Version: " + moduleInfo.FileVersion;
				if (moduleInfo.AssemblyVersion != null)
				{
					if (!string.IsNullOrEmpty(moduleInfoStr))
						moduleInfoStr += ", Assembly Version: " + moduleInfo.AssemblyVersion.ToString(4);
					else
						moduleInfoStr = "Module Assembly Version: " + moduleInfo.AssemblyVersion.ToString(4);
				}
				if (!string.IsNullOrEmpty(moduleInfoStr))
					Logger.LogInfo(this, "Start", "", moduleInfoStr);

				Logger.LogDebug(this, "Start", "", "The module is attempting to read the configuration from the following file: {0}", ConfigFilePath);

				BeforeStart();

				if (!LoadConfiguration())
				{
					// A false result together with a set shutdown event means StopModule
					// interrupted the wait for settings, which is not treated as a configuration
					// error.
					if (m_eventShutDown.WaitOne(0)) return;
					throw new ModuleException(StringTable.ERROR_CONFIGURATION) { ExceptionLevel = ExceptionLevel.Fatal, ErrorCode = 4100, ExceptionFlags = ExceptionFlags.SendInfoMessage };
				}

				if (m_eventShutDown.WaitOne(0)) return;

				Start();

				SendInfoMessage("information", StringTable.INFO_MODULE_STARTED, 4003);

				Logger.LogInfo(this, "Start", "", StringTable.INFO_MODULE_STARTED);

                // The update timer starts only here, so its polling begins once configuration is
                // complete.
                m_timerCheckAndApplyConfigurationUpdates.Start();

				// Set last: until now CanHandleMessages is false, so messages received during
				// start-up are deferred or put back.
				m_bStarted = true;
				OnModuleStarted?.Invoke(this);
				this.SubModuleContext?.ModuleStarted();
			}
			catch (Exception ex)
			{
                // A subclass that handles the error gets a stop without the generic fatal report
                // or rethrow.
                if (HandleStartupError(ex))
                {
                    StopModule();
                    return;
                }

				HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry | ExceptionFlags.SendInfoMessage, 4002, null);
				StopModule();
				if (bThrowOnError) throw ex;
			}
		}

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Override this method to set the service status and return true if the startup should continue.
        /// Otherwise return false and the status error is shown and the module keeps monitoring the settings changes until
        /// a valid configurations is found.
        /// </summary>
        /// <param name="ex">Exception that occured while loading configuration.</param>
        /// <returns></returns>
        protected virtual bool HandleStartupError(Exception ex)
        {
            // Sub modules mark themselves as failed in the database and context before start-up is
            // abandoned.
            if (IsSubModule)
            {
                UpdateSubModuleStatus(new SubModuleStatus(ServiceHealths.Error, null));
            }

            return false;
        }

        protected virtual void Stop()
        {
        }

        /// <summary>
        /// Stops in stages, each guarded so a failure does not skip the next. Only a started module
        /// saves its configuration (unless invalid), stops the WCF host and runs Stop; the spooler,
        /// extenders, sub services, starter thread, stopped info 4004 and communicator are handled
        /// in any case. License data, settings and the request time are reset last so a later start
        /// asks the server again.
        /// </summary>
        public void StopModule()
		{
			if (m_bStarted)
			{
				m_timerCheckAndApplyConfigurationUpdates.Stop();

				try
				{
					Logger.LogInfo(this, "Stop", "", "Module stopping...");

					// An invalid module does not write its configuration back, keeping the file as
					// it was.
					if (!m_bInvalid && !SaveConfiguration())
					{
						throw new ModuleException(StringTable.ERROR_SAVE_CONFIGURATION) { ExceptionLevel = ExceptionLevel.Error, ErrorCode = 4102, ExceptionFlags = ExceptionFlags.SendInfoMessage };
					}
				}
				catch (Exception e)
				{
					HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, 4005, null);
				}

				m_bStarted = false;
				StopWCFService();

				try
				{
					Stop();
				}
				catch (Exception e)
				{
					HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, 4005, null);
				}
			}

			try
			{
				StopMainServiceSpooler();
			}
			catch (Exception e)
			{
				ModuleException me = new ModuleException("Error on stopping Main Spooler", e);
				HandleException(me, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, 4005, null);
			}

			UnloadModuleExtenders();

			try
			{
				ClearServices();
			}
			catch (Exception e)
			{
				ModuleException me = new ModuleException("Error on stopping sub services", e);
				HandleException(me, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, 4005, null);
			}

			try
			{
				// The starter thread is captured before the event is set because StarterThread
				// clears the field as soon as it wakes.
				Thread threadToCancel = null;
				if (m_threadModuleStarter != null && m_threadModuleStarter.IsAlive) threadToCancel = m_threadModuleStarter;
				m_eventShutDown.Set();
				// Waits up to five seconds for the starter thread, which may still be inside
				// StartModule.
				if (threadToCancel != null) threadToCancel.Join(5000);

				Logger.LogInfo(this, "Stop", "", StringTable.INFO_MODULE_STOPPED);
			}
			catch (Exception e)
			{
				HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, 4005, null);
			}

			try
			{
				SendInfoMessage("information", StringTable.INFO_MODULE_STOPPED, 4004);
			}
			catch { }

			try
			{
				ModuleCommunicator.Exit();
			}
			catch (Exception e)
			{
				ModuleException me = new ModuleException("Error on stopping Module Communicator", e);
				HandleException(me, ExceptionLevel.Fatal, ExceptionFlags.None, 4005, null);
			}

            LicenseInfo = new LicenseInfo();
            ModuleSettings = new Evtaria.Common.ModuleSettings.ModuleSettings();
            m_dtModuleSettingsRequestSent = null;

        }
		#endregion

		#region Spooler Thread
		/// <summary>
		/// Starts the spooler thread unless one is running; a fresh stop event is created so a
		/// signal from an earlier stop cannot end the new thread at once.
		/// </summary>
		private void StartMainServiceSpooler()
		{
			if (m_InboundSpoolerThread != null && m_InboundSpoolerThread.IsAlive) return;

			// maybe main thread so stop before we re-start.
			StopMainServiceSpooler();
			m_EventStopInboundSpoolerThread = new AutoResetEvent(false);

			m_InboundSpoolerThread = new Thread(new ThreadStart(InboundSpoolerThread));
			m_InboundSpoolerThread.Start();
		}

		/// <summary>
		/// Signals the spooler to stop, then waits up to twenty one-second rounds, interrupting the
		/// thread after each unfinished round, and aborts it if it is still alive; the field is
		/// cleared in every case.
		/// </summary>
		private void StopMainServiceSpooler()
		{
			if (m_InboundSpoolerThread != null && m_InboundSpoolerThread.IsAlive)
			{
				// at first stop main thread.
				m_EventStopInboundSpoolerThread.Set();
				try
				{
					for (int i = 0; i < 20; i++)
					{
						if (m_InboundSpoolerThread.Join(1000))
							break;
						m_InboundSpoolerThread.Interrupt();
					}

					if (m_InboundSpoolerThread.IsAlive)
					{
						m_InboundSpoolerThread.Abort();
					}
				}
				catch (Exception)
				{
					// we should never be here.
				}
			}

			m_InboundSpoolerThread = null;
		}

		/// <summary>
		/// Spooler loop: waits for the stop event (index 0), which ends the loop, or a new-message
		/// signal. Each round handles messages from the head of m_listMessages until it is empty or
		/// m_nMaxHandleMessagesAtOnce is reached; at the cap it waits one second instead of
		/// indefinitely, so the rest is picked up without a new signal. With a cap of 5 and 12
		/// queued messages it handles 5, pauses, 5, pauses, then 2.
		/// </summary>
		private void InboundSpoolerThread()
		{
			try
			{
				Logger.LogDebug(this, "InboundSpoolerThread", MMServiceName, "InboundSpooler started");

				WaitHandle[] aeWait = new WaitHandle[]
					{
						m_EventStopInboundSpoolerThread,	// 0 - Stop loader Thread
						m_EventNewMessage					// 1 - New message arrived
					};


				// -1 waits without timeout; a one-second timeout is set only after the cap was
				// reached.
				int nWaitTimeout = -1;
				while (WaitHandle.WaitAny(aeWait, nWaitTimeout, false) != 0)
				{
					nWaitTimeout = -1;
					int nMessages = 0;
					int nMessagesHandled = 0;
                    lock (m_listMessages)
                    {
                        nMessages = m_listMessages.Count;
                    }


                    if (nMessages > 0)
					{
						while (nMessages > 0)
						{
                            if (m_nMaxHandleMessagesAtOnce > 0 && nMessagesHandled >= m_nMaxHandleMessagesAtOnce) 
                            {
                                nWaitTimeout = 1000;
                                break;
                            }

							// The head message stays in the list while it is handled, so messages
							// added meanwhile queue behind it; it is removed by reference
							// afterwards.
							CXMLMessage xmlMessage = null;
                            lock (m_listMessages)
							    xmlMessage = m_listMessages[0];

							if (xmlMessage != null)
							{
								HandleInboundMessage(xmlMessage);
                                nMessagesHandled++;
                            }

                            lock (m_listMessages)
                            {
                                m_listMessages.Remove(xmlMessage);
                                nMessages = m_listMessages.Count;
                            }
						}
					}
				}

				Logger.LogDebug(this, "InboundSpoolerThread", MMServiceName, "InboundSpooler stopped");

			}
			catch (ThreadInterruptedException)
			{
				// Exit Spooler thread
			}
			catch (ThreadAbortException)
			{
				// Exit Spooler thread
			}
			catch (ThreadStateException)
			{
				// At the time the thread was interrupted it was idle.
			}
		}
		#endregion

		#region MSMQChannel
		public virtual bool ThrowMSMQSendingExceptions { get { return false; } }

		/// <summary>
		/// Every outgoing message first passes the loaded module extenders, then goes to the
		/// communicator, whose result is returned.
		/// </summary>
		public bool SendMessage(CXMLMessage xmlMessage)
		{
			BeforeSendMessage(xmlMessage);
			return ModuleCommunicator.SendMessage(xmlMessage);
		}

		/// <summary>
        /// Use SendMessage(..., SubService service, ...) instead
        /// </summary>
        /// <param name="xmlMessage"></param>
        /// <param name="dtTimestampForDuplicateCheck"></param>
        /// <param name="strActionID"></param>
        /// <returns></returns>
        [Obsolete("Use SendMessage(.., .., SubService service, ..)")]
		public SendMessageStatusCodes SendMessage(CXMLMessage xmlMessage, DateTime? dtTimestampForDuplicateCheck, string strActionID = "SendMessage")
        {
			//Offset solution
			if (dtTimestampForDuplicateCheck != null)
			{
                // Duplicate check by message: the synchroniser reserves the action for this
                // message and timestamp; if another server holds it the message is not sent and
                // DuplicateDetected is returned. A failed check is only logged, and the message is
                // then sent as if no check had been asked for.
                try
                {
                    var bReserved = ActionSynchronizer.ReserveMessageAction(xmlMessage, dtTimestampForDuplicateCheck.Value, strActionID);
                    if (!bReserved.Reserved)
                    {
                        Logger.LogDebug(this, "SendMessage", MMServiceName, "Service Action Synch: Message with timestamp {0} will not be sent. It is processed by another server.", CXMLMessage.DateTimeToString((DateTime)dtTimestampForDuplicateCheck));
                        return SendMessageStatusCodes.DuplicateDetected;
                    }

                    if(bReserved.OtherReservationDiscarded)
                    {
                        Logger.LogWarn(this, "SendMessage", MMServiceName, "Service Action Synch: Other Server Instance invalid or reservation timeout. Taking over the processing slot. Message with timestamp {0} will be sent by this server.", CXMLMessage.DateTimeToString((DateTime)dtTimestampForDuplicateCheck));
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "SendMessage", MMServiceName, "Error on duplicate check: " + Logger.FormatExceptionLogString(e));
                }
			}

			// Without a timestamp, or after a successful reservation, the result reflects only
			// whether sending worked.
			if (SendMessage(xmlMessage))
				return SendMessageStatusCodes.MessageSent;

			return SendMessageStatusCodes.Error;
		}

        /// <summary>
        /// Duplicate check per sub service: reservations are keyed by the service's database ID,
        /// the action name and the timestamp, and a reservation held by another server suppresses
        /// the send. Any exception in the check, including a service without database ID, is logged
        /// and the message is sent anyway. On success LastMessageSent echoes the timestamp.
        /// </summary>
        public SendMessageResult SendMessage(CXMLMessage xmlMessage, DateTime? dtTimestampForDuplicateCheck, SubService service, string action = "SendMessage", bool sendMessageOnReservationTakeOver = true)
        {
            bool reservationTookOver = false;

            //Offset solution based on Service ID
            if (dtTimestampForDuplicateCheck != null)
            {
                try
                {
                    // The synchroniser is initialised lazily with this module's ID and the current
                    // server instance.
                    if (!ActionSynchronizer.Initialized)
                        InitActionSynchronizerV2();

                    if (service != null && !service.ModuleServiceID.HasValue)
                        throw new ModuleException(string.Format("Module Service '{0}' with serviceID {1} not found in database.", service.Name, service.ServiceID));

                    var bReserved = ActionSynchronizer.ReserveAction(service?.ModuleServiceID, action, dtTimestampForDuplicateCheck.Value, false);

                    if (!bReserved.Reserved)
                    {
                        Logger.LogDebug(this, "SendMessage", MMServiceName, "Service Action Synch: Message with timestamp {0} will not be sent. It is processed by another server.", CXMLMessage.DateTimeToString((DateTime)dtTimestampForDuplicateCheck));
                        return new SendMessageResult() { StatusCode = SendMessageStatusCodes.DuplicateDetected, LastMessageSent = bReserved.LastReserveBegin, OtherReservationDiscarded = bReserved.OtherReservationDiscarded };
                    }

                    // Taking over another server's expired or invalid reservation still sends,
                    // unless sendMessageOnReservationTakeOver is false; then the caller gets
                    // DuplicateDetected with the takeover flag set and sends itself if needed.
                    if (bReserved.OtherReservationDiscarded)
                    {
                        Logger.LogWarn(this, "SendMessage", MMServiceName, "Service Action Synch: Other Server Instance invalid or reservation timeout. Taking over the processing slot. Following messages will be forwarded by this server.");
                        reservationTookOver = true;

                        //Even if we have taken over we don't need to send the message; this should be handled by the overwriting method
                        if (!sendMessageOnReservationTakeOver)
                            return new SendMessageResult() { StatusCode = SendMessageStatusCodes.DuplicateDetected, LastMessageSent = bReserved.LastReserveBegin, OtherReservationDiscarded = bReserved.OtherReservationDiscarded };

                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(this, "SendMessage", MMServiceName, "Error on duplicate check: " + Logger.FormatExceptionLogString(e));
                }
            }

            if (SendMessage(xmlMessage))
                return new SendMessageResult() { StatusCode = SendMessageStatusCodes.MessageSent, LastMessageSent = dtTimestampForDuplicateCheck, OtherReservationDiscarded = reservationTookOver };

            return new SendMessageResult() { StatusCode = SendMessageStatusCodes.Error, LastMessageSent = null, OtherReservationDiscarded = false };
        }

        // This function returns the last date of an successfully sent log message
        public DateTime? GetLastMessageSentToKernel(SubService service, string action = "SendMessage")
        {
            // Initialises the synchroniser on first use, as the sending overload does, before
            // reading the reservation for the service and action.
            if (!ActionSynchronizer.Initialized)
                InitActionSynchronizerV2();

            // On a Server without registered eventlog services, ModuleServiceID is null
            if (service != null && !service.ModuleServiceID.HasValue)
                throw new ModuleException(string.Format("Module Service '{0}' with serviceID {1} not found in database.", service.Name, service.ServiceID));

            return ActionSynchronizer.GetReservedBegin(service?.ModuleServiceID, action, true);

        }

        /// <summary>
        /// Looks up the database ID of a sub service from this module's ID and the service GUID; a
        /// null service or empty GUID throws ArgumentNullException.
        /// </summary>
        internal int? GetModuleServiceID(SubService service)
        {
            if (service == null)
                throw new ArgumentNullException("service", "SubService must not be null");

            if (service.ServiceID == Guid.Empty)
                throw new ArgumentNullException("ServiceID", "ServiceID of SubService must not be null or empty");

            return ModuleServiceDataManager.GetModuleServiceID(ModuleID, service.ServiceID.ToString());
        }

        /// <summary>
        /// Private entry used by the send path; logs and initialises the module's own synchroniser
        /// once.
        /// </summary>
        private void InitActionSynchronizerV2()
        {
            if (ActionSynchronizer.Initialized)
                return;

            Logger.LogDebug(this, "InitActionSynchronizerV2", MMServiceName, "Initializing Service Action Synch V2...");
            InitActionSynchronizerV2(ActionSynchronizer);
        }

        /// <summary>
        /// Initialises any synchroniser with this module's ID and the current server instance ID;
        /// throws when the database has no row for the current server. Already initialised
        /// synchronisers are left unchanged.
        /// </summary>
        public void InitActionSynchronizerV2(ActionSynchronizer actionSynchronizer)
        {
            if (actionSynchronizer.Initialized)
                return;

            var serverInstance = KernelInstanceDataManager.GetCurrentServerInstance();
            if (serverInstance == null) 
                throw new ModuleException("Invalid Server instance in database.");

            actionSynchronizer.Init(ModuleID, serverInstance.ID);
        }

		/// <summary>
		/// Sends with service_from set to the session reply address, so the answer is routed to the
		/// handler registered under that session.
		/// </summary>
		public bool SendMessage(CXMLMessage xmlMessage, string strSessionID)
		{
			string strServiceAddress = GetServiceAddressForResponse(strSessionID);
			xmlMessage.PutNode("mm_message/mm_header/@service_from", strServiceAddress);

			return SendMessage(xmlMessage);
		}

		/// <summary>
		/// Builds the full reply address, e.g. queue "mq1", module "Mod" and session "Sub/42" give
		/// "//q:mq1/Mod/Sub/42".
		/// </summary>
		public string GetServiceAddressForResponse(string strSessionID)
		{
			return GetServiceFrom(true) + "/" + strSessionID;
		}

		public string RegisterForReceivingMessages(XmlMessageHandlerDelegate messageHandler)
		{
			return RegisterForReceivingMessages(messageHandler, null, null, false);
		}

		public string RegisterForReceivingMessages(XmlMessageHandlerDelegate messageHandler, SubService subService)
		{
			return RegisterForReceivingMessages(messageHandler, subService, null, false);
		}

		public string RegisterForReceivingMessages(XmlMessageHandlerDelegate messageHandler, SubService subService, string strTransactionID)
		{
			return RegisterForReceivingMessages(messageHandler, subService, strTransactionID, false);
		}

		/// <summary>
		/// Registers a reply handler under a session ID and returns that ID for
		/// SendMessage(xmlMessage, strSessionID) and UnregisterForReceivingMessages. Without a
		/// transaction ID one is made from the hash of the current UTC time, and a sub service
		/// prefixes its name. Unless replacing is asked for, a taken address gets a numeric suffix,
		/// e.g. "Sub/42" becomes "Sub/42_1", then "Sub/42_2".
		/// </summary>
		public string RegisterForReceivingMessages(XmlMessageHandlerDelegate messageHandler, SubService subService, string strTransactionID, bool bReplaceExistingHandler)
		{
			lock (m_dictCustomMessageHandler)
			{
				if (string.IsNullOrEmpty(strTransactionID))
					strTransactionID = Math.Abs(DateTime.UtcNow.GetHashCode()).ToString();

                string strSessionID = strTransactionID;
                if (subService != null)
                    strSessionID = subService.Name + "/" + strTransactionID;

                string strServiceFrom = GetServiceFrom(true) + "/";
                string strDest = strServiceFrom + strSessionID;

				if (!bReplaceExistingHandler)
				{
					int i = 1;
					string strSessionIDBase = strSessionID;
					while (m_dictCustomMessageHandler.ContainsKey(strDest))
					{
						strSessionID = string.Format("{0}_{1}", strSessionIDBase, i);
						strDest = strServiceFrom + strSessionID;
						i++;
					}
				}

				m_dictCustomMessageHandler[strDest] = messageHandler;

				return strSessionID;
			}
		}

        /// <summary>
        /// Removes the handler for the address built the same way as at registration; unknown
        /// session IDs are ignored.
        /// </summary>
        public void UnregisterForReceivingMessages(string strSessionID)
        {
			string strDest = GetServiceFrom(true) + "/" + strSessionID;
			lock (m_dictCustomMessageHandler)
			{
				if (m_dictCustomMessageHandler.ContainsKey(strDest))
				{
					m_dictCustomMessageHandler.Remove(strDest);
				}
			}
		}

		protected bool SendConfigResultMessage(CXMLMessage xmlConfigRequest, string strResult, string strDescription)
		{
			CXMLMessage xmlConfigResult = CXMLMessage.CreateConfigResult(xmlConfigRequest, strResult, strDescription);
			return SendMessage(xmlConfigResult);
		}

        /// <summary>
        /// Public sub service variant; the status it attaches is reported as unchanged.
        /// </summary>
        public bool SendInfoMessage(SubService subService, string strInfoType, string strDescription, int nErrorCode)
		{
            return SendInfoMessage(subService, strInfoType, strDescription, nErrorCode, false);
		}

        /// <summary>
        /// Sends from the sub service's address with its status, or from the module's address with
        /// the module status when no sub service is given.
        /// </summary>
        private bool SendInfoMessage(SubService subService, string strInfoType, string strDescription, int nErrorCode, bool bServiceStatusChanged)
        {
            return SendInfoMessage(GetServiceFrom(subService, true), strInfoType, strDescription, nErrorCode, subService != null ? subService.ServiceStatus : this.ServiceStatus, bServiceStatusChanged);
        }

        /// <summary>
        /// Module-level info message from the module's own address with the module status, reported
        /// as unchanged.
        /// </summary>
        public bool SendInfoMessage(string strInfoType, string strDescription, int nErrorCode)
        {
            return SendInfoMessage(strInfoType, strDescription, nErrorCode, false);
        }

        internal bool SendInfoMessage(string strInfoType, string strDescription, int nErrorCode, bool bServiceStatusChanged)
        {
            return SendInfoMessage(GetServiceFrom(true), strInfoType, strDescription, nErrorCode, this.ServiceStatus, bServiceStatusChanged);
        }

        public bool SendInfoMessage(string strServiceFrom, string strInfoType, string strDescription, int nErrorCode)
        {
            return SendInfoMessage(strServiceFrom, strInfoType, strDescription, nErrorCode, this.ServiceStatus, false);
        }

        /// <summary>
        /// Builds and sends an info message. A sender that is empty or does not start with "/" is
        /// taken as a sub service name and expanded, e.g. "Sub" becomes "//q:mq1/Mod/Sub" and an
        /// empty string "//q:mq1/Mod". The error code also selects the code name and event
        /// category. A status adds its health name, numeric code and a changed flag of "1" or "0".
        /// </summary>
        private bool SendInfoMessage(string strServiceFrom, string strInfoType, string strDescription, int nErrorCode, ServiceStatus serviceStatus, bool bServiceStatusChanged)
		{
            if (string.IsNullOrEmpty(strServiceFrom) || !strServiceFrom.StartsWith("/"))
            {
                strServiceFrom = GetServiceFrom(strServiceFrom, true);
            }

            string nErrorCodeName = ErrorCodes.ErrorCodeToString(nErrorCode);
            EventCategories category = EventCategory.EventCategoryFromErrorCode(nErrorCode);

            CXMLMessage xmlMsg = CXMLMessage.CreateInfoMessage(strServiceFrom, strInfoType, nErrorCodeName, strDescription, nErrorCode, category);
            if (serviceStatus != null)
            {
                xmlMsg.PutNode("mm_message/mm_info/service_status/@status", serviceStatus.ServiceHealth.ToString());
                xmlMsg.PutNode("mm_message/mm_info/service_status/@statuscode", (int)serviceStatus.ServiceHealth);
                xmlMsg.PutNode("mm_message/mm_info/service_status/@changed", bServiceStatusChanged ? "1" : "0");
            }

            return SendMessage(xmlMsg);
        }

        /// <summary>
        /// Status without target service; the header carries neither reftype nor priority.
        /// </summary>
        public bool SendStatusMessage(int nIndex, string strServiceFrom, string strStatus, int nResultCode, string strDescription, int nSessionId, string strStrRef)
		{
			return SendStatusMessage(nIndex, strServiceFrom, "", strStatus, nResultCode, strDescription, nSessionId, strStrRef);
		}

		/// <summary>
		/// Status with an explicit target service, again without reftype or priority.
		/// </summary>
		public bool SendStatusMessage(int nIndex, string strServiceFrom, string strServiceTo, string strStatus, int nResultCode, string strDescription, int nSessionId, string strStrRef)
		{
			return SendStatusMessage(nIndex, strServiceFrom, strServiceTo, strStatus, nResultCode, strDescription, nSessionId, strStrRef, "", -1);
		}

		/// <summary>
		/// Sets reftype only when non-empty and a header priority only when zero or greater.
		/// </summary>
		private bool SendStatusMessage(int nIndex, string strServiceFrom, string strServiceTo, string strStatus, int nResultCode, string strDescription, int nSessionId, string strStrRef, string strRefType, int nPriority)
		{
			CXMLMessage xmlMsg = CXMLMessage.CreateStatusMessage(nIndex, strServiceFrom, strServiceTo, strStatus, nResultCode, strDescription, DateTime.UtcNow, nSessionId, strStrRef);
			if (!string.IsNullOrEmpty(strRefType)) xmlMsg.PutNode("mm_message/mm_status/@reftype", strRefType);
			if (nPriority >= 0) xmlMsg.PutNode("mm_message/mm_header/@priority", nPriority);

			return SendMessage(xmlMsg);
		}

        /// <summary>
        /// Status variant that keeps the given priority when it is zero or greater.
        /// </summary>
        public bool SendStatusMessage(int nIndex, string strServiceFrom, string strStatus, int nResultCode, string strDescription, int nSessionId, string strStrRef, int nPriority)
        {
            return SendStatusMessage(nIndex, strServiceFrom, "", strStatus, nResultCode, strDescription, nSessionId, strStrRef, "", nPriority);
        }

        /// <summary>
        /// Answers a source message; status messages themselves get no answer. The reply goes from
        /// the source's service_to back to its service_from with the same index, session and
        /// reference, the source type as reference type, and response_priority as priority when it
        /// parses as an integer.
        /// </summary>
        public virtual bool SendStatusMessage(CXMLMessage xmlSourceMessage, string strStatus, int nResultCode, string strDescription)
		{
            if (xmlSourceMessage.GetNodeValue("mm_message/mm_header/@type") == "status")
                return true;

			int nIndex = xmlSourceMessage.GetNodeIntValue("mm_message/mm_header/@index");
            int nSessionId = xmlSourceMessage.GetNodeIntValue("mm_message/mm_header/@sessionid");
            string strStrRef = xmlSourceMessage.GetNodeValue("mm_message/mm_header/@strref");
            string strServiceTo = xmlSourceMessage.GetNodeValue("mm_message/mm_header/@service_to");
            string strServiceFrom = xmlSourceMessage.GetNodeValue("mm_message/mm_header/@service_from");
			string strRefType = xmlSourceMessage.GetNodeValue("mm_message/mm_header/@type");
			
			int nPriority = -1;
			if (!int.TryParse(xmlSourceMessage.GetNodeValue("mm_message/mm_header/@response_priority"), out nPriority))
				nPriority = -1;

			return SendStatusMessage(nIndex, strServiceTo, strServiceFrom, strStatus, nResultCode, strDescription, nSessionId, strStrRef, strRefType, nPriority);
		}
		#endregion

		#region Message Handling
		/// <summary>
		/// Called by the receiver at the start of each pass: stores for each sub service how many
		/// messages were seen while it was busy in the last pass, or zero, lets it react, and then
		/// forgets the busy marks so every service is asked again.
		/// </summary>
		protected internal void OnMessageReceiverNewIteration()
		{
			lock (m_ListSubServices)
			{
				foreach (SubService subService in m_ListSubServices)
				{
					if (m_dictBusySubServices.ContainsKey(subService.Name))
						subService.MessagesStored = m_dictBusySubServices[subService.Name];
					else
						subService.MessagesStored = 0;

					subService.OnMessageReceiverNewIteration();
				}
			}

			m_dictBusySubServices.Clear();
		}

		/// <summary>
		/// Decides whether the receiver may take a message now. A registered reply handler always
		/// accepts. Messages naming a sub service are deferred until the module can handle
		/// messages; a sub service that declined once in this pass is not asked again and its
		/// skipped messages are counted. A service name matching nothing is rejected. User messages
		/// to the module itself may be assigned to a sub service by workload balancing; everything
		/// else is accepted.
		/// </summary>
		protected internal MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
		{
			string strDest = message.GetNodeValue("mm_message/mm_header/@service_to");
			ModuleServiceAddress serviceTo = message.GetServiceAddressTo();

            bool bHandlerFound = false;
            lock (m_dictCustomMessageHandler)
            {
                if (m_dictCustomMessageHandler.ContainsKey(strDest))
                    bHandlerFound = true;
            }

            if (bHandlerFound)
                return MessageHandlerCheckResults.CanHandleMessage;

			SubService subService = GetSubService(serviceTo);
			if (subService != null || !string.IsNullOrEmpty(serviceTo.ServiceName))
			{
				if (!CanHandleMessages) 
                    return MessageHandlerCheckResults.CannotHandleMessageNow;

				if (subService != null)
				{
					// Declined already in this pass: count the message and tell the receiver to
					// stop offering messages for now.
					if (m_dictBusySubServices.ContainsKey(subService.Name))
					{
						// pro sub service dispatch unique to increase performance 
						m_dictBusySubServices[subService.Name]++;
						return MessageHandlerCheckResults.CannotHandleAnyMessageNow;
					}
					else
					{
						// The first decline of the pass is recorded with a count of 1; an accepted
						// message lowers the stored count because it leaves the queue.
						MessageHandlerCheckResults checkResult = subService.CheckReceivedMessage(message);
						if (checkResult == MessageHandlerCheckResults.CannotHandleMessageNow)
						{
							m_dictBusySubServices.Add(subService.Name, 1);
							return MessageHandlerCheckResults.CannotHandleAnyMessageNow;
						}
						else if (checkResult == MessageHandlerCheckResults.CanHandleMessage)
						{
							// message taken from queue, so we can decrement the count
							if (subService.MessagesStored > 0)
								subService.MessagesStored--;
						}
						return checkResult;
					}
				}
				else
				{
					// A service name was given but no sub service matches it.
					SendStatusMessage(message, "rejected", -1, StringTable.ERROR_SERVICE_INVALID);
					return MessageHandlerCheckResults.MessageInvalid;
				}
			}
			else if (message.GetNodeValue("mm_message/mm_header/@type") == "user")
			{
                if (!CanHandleMessages)
                    return MessageHandlerCheckResults.CannotHandleMessageNow;

				// Check if workload balancing is activated
				// Workload balancing: check if there's an active sub service available
				// If so just update 'service_to' and return HANDLE_MESSAGE.
				// AddMessage will be called later with update service address
				if (WorkloadBalancing)
				{
					bool bHasActiveSubService = false;
					lock (m_ListSubServices)
					{
						foreach (SubService subServ in m_ListSubServices)
						{
							if (subServ.IsActive)
							{
								bHasActiveSubService = true;
								if (subServ.CanHandleMessages)
								{
									// Appends the chosen service to the address with or without a
									// trailing slash, e.g. "//q:mq1/Mod/" and "//q:mq1/Mod" both
									// become "//q:mq1/Mod/Sub1".
									string strWhere = message.GetNodeValue("mm_message/mm_header/@service_to");
									if (strWhere.LastIndexOf("/") == strWhere.Length - 1)
										message.PutNode("mm_message/mm_header/@service_to", (strWhere + subServ.Name));
									else
										message.PutNode("mm_message/mm_header/@service_to", (strWhere + "/" + subServ.Name));

									return MessageHandlerCheckResults.CanHandleMessage;
								}
							}
						}
					}

                    // Active services exist but all are busy: defer. No active service at all:
                    // reject.
                    if (bHasActiveSubService)
                        return MessageHandlerCheckResults.CannotHandleAnyMessageNow;

                    SendStatusMessage(message, "rejected", -1, StringTable.ERROR_SERVICES_DEACTIVATED);
					return MessageHandlerCheckResults.MessageInvalid;
				}

				return MessageHandlerCheckResults.CanHandleMessage;
			}

			return MessageHandlerCheckResults.CanHandleMessage;
		}

        /// <summary>
        /// Entry point for accepted messages. Messages for a registered reply handler and all types
        /// other than user and event go through AddInboundMessage; user and event messages are
        /// checked by AddInboundUserMessage. Failures are wrapped into a ModuleException with a
        /// type-specific text, reported, and answered with an error config result for config
        /// messages or a failed status for user and command messages.
        /// </summary>
        public virtual void HandleXMLMessage(CXMLMessage xmlMessage)
		{
			string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
			string strDest = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
			try
			{
				try
				{
					lock (m_dictCustomMessageHandler)
					{
						if (m_dictCustomMessageHandler.ContainsKey(strDest))
						{
							AddInboundMessage(xmlMessage);
							return;
						}
					}

					if (strMessageType == "user" || strMessageType == "event")
						AddInboundUserMessage(xmlMessage);
					else
						AddInboundMessage(xmlMessage);
				}
				catch (ModuleException ex)
				{
					throw ex;
				}
				catch (Exception e)
				{
					// Exceptions from reflection calls are unwrapped so the report names the real
					// cause.
					if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
					switch (strMessageType)
					{
						case "config":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_CONFIGURATION, e);
						case "user":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_USER, e);
						case "command":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_COMMAND, e);
						case "status":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_STATUS, e);
						default:
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING, e);
					}
				}
			}
			catch (ModuleException ex)
			{
				HandleModuleException(ex, null);
				switch (strMessageType)
				{
					case "config":
						SendConfigResultMessage(xmlMessage, "error", ex.Message);
						break;
					case "user":
					case "command":
						SendStatusMessage(xmlMessage, "failed", -1, ex.Message);
						break;
				}
			}
		}

		/// <summary>
		/// Hands the message to its sub service, rejecting it when the service is inactive, or
		/// otherwise appends it to the spooler list and wakes the spooler.
		/// </summary>
		private void AddInboundMessage(CXMLMessage xmlMessage)
		{
			ModuleServiceAddress serviceTo = xmlMessage.GetServiceAddressTo();
			SubService subService = GetSubService(serviceTo);
			if (subService != null)
			{
                if (!subService.IsActive)
                {
                    SendStatusMessage(xmlMessage, "rejected", -1, StringTable.ERROR_SERVICE_DEACTIVATED);
                    return;
                }

                subService.AddMessage(xmlMessage);
            }
			else
			{
				lock (m_listMessages)
				{
					m_listMessages.Add(xmlMessage);
					m_EventNewMessage.Set();
				}
			}
		}

		/// <summary>
		/// Runs on the spooler thread. A registered reply handler is called while the handler map
		/// is locked, so registrations wait until it returns. Before the module can handle
		/// messages, commands are first tried as settings or license replies, which is how start-up
		/// receives them, and sub modules answer config messages directly; everything else is put
		/// back on the inbound queue. Once ready, the back-off is cleared, extenders see the
		/// message and it is dispatched by type.
		/// </summary>
		private void HandleInboundMessage(CXMLMessage xmlMessage)
		{
			string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
			string strDest = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");

			try
			{
				try
				{
					lock (m_dictCustomMessageHandler)
					{
						if (m_dictCustomMessageHandler.ContainsKey(strDest))
						{
							m_dictCustomMessageHandler[strDest](xmlMessage);
							Logger.LogDebug(this, "HandleInboundMessage", MMServiceName, "Received message forwarded to custom registered message handler: {0}.", strDest);
							return;
						}
					}


					if (!CanHandleMessages)
					{
						if (strMessageType == "command")
						{
							var resultOK = HandleModuleSettings(xmlMessage);

							if (resultOK)
								return;
						}
						else if (IsSubModule == true && strMessageType == "config")
						{
							HandleConfigMessage(xmlMessage);
							return;
						}

						// Back-off: the reader sleeps only for a header index not above the last
						// one put back. For example after messages 5 and 6 have been put back, a
						// message with index 5 or lower triggers the next interval, while index 7
						// does not.
						int nIndex = xmlMessage.GetNodeIntValue("mm_message/mm_header/@index");
						if (nIndex <= m_nNoModuleSettingsLastMessageIndexPutBackToQueue)
						{
							Logger.LogDebug(this, "HandleInboundMessage", MMServiceName, "Module is waiting for module settings, putting received messages back to queue...");
							Thread.Sleep(m_nNoModuleSettingsMessageReaderLoops < NoModuleSettingsReadMessagesIntervals.Length ? NoModuleSettingsReadMessagesIntervals[m_nNoModuleSettingsMessageReaderLoops] : NoModuleSettingsReadMessagesIntervals.Last());
							m_nNoModuleSettingsMessageReaderLoops++;
						}

						if (ModuleCommunicator.PutMessageBackToInQueue(xmlMessage))
						{
							m_nNoModuleSettingsLastMessageIndexPutBackToQueue = nIndex;
						}

						return;
					}

					// Messages flow again, so the back-off starts from the shortest interval next
					// time.
					m_nNoModuleSettingsMessageReaderLoops = 0;
					m_nNoModuleSettingsLastMessageIndexPutBackToQueue = 0;

					Logger.LogDebug(this, "HandleInboundMessage", MMServiceName, "Handling new Message of type {0}...", strMessageType);

					BeforeHandleMessage(xmlMessage);

					switch (strMessageType)
					{
						case "config":
							HandleConfigMessage(xmlMessage);
							break;

						case "user":
						case "event":
							HandleMessage(ref xmlMessage);
							break;

						case "info":
							HandleInfoMessage(xmlMessage);
							break;

						// Commands that HandleModuleSettings reports as consumed stop here; the
						// rest go to HandleCommandMessage.
						case "command":
							{
								var resultOK = HandleModuleSettings(xmlMessage);

								if (resultOK)
									break;

								HandleCommandMessage(xmlMessage);
							}
							break;

						case "status":
							HandleStatusMessage(xmlMessage);
							break;

						// Messages without a type get error info 10000; unknown types get warning
						// 10001 and a rejected status.
						case "":
							SendInfoMessage(strDest, "error", StringTable.ERROR_MSG_INVALID, 10000);
							break;

						default:
							SendInfoMessage(strDest, "warning", string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, strMessageType), 10001);
							SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, strMessageType));
							break;
					}
				}
				catch (ModuleException ex)
				{
					throw ex;
				}
				catch (Exception e)
				{
					if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;

					switch (strMessageType)
					{
						case "config":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_CONFIGURATION, e);
						case "user":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_USER, e);
						case "command":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_COMMAND, e);
						case "status":
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING_STATUS, e);
						default:
							throw new ModuleException(StringTable.ERROR_GENERIC_MESSAGE_HANDLING, e);
					}
				}
			}
			catch (ModuleException ex)
			{
				HandleModuleException(ex, null);
				switch (strMessageType)
				{
					case "config":
						SendConfigResultMessage(xmlMessage, "error", ex.Message);
						break;
					case "user":
					case "command":
						SendStatusMessage(xmlMessage, "failed", -1, ex.Message);
						break;
				}
			}
		}

		/// <summary>
		/// Answers a config message in the language named by the header's two-letter code, falling
		/// back to the active culture when it is missing or unknown, then localizes and sends the
		/// result.
		/// </summary>
		private void HandleConfigMessage(CXMLMessage xmlMessage)
		{
			string strLngTwoLetter = xmlMessage.GetNodeValue("mm_message/mm_header/@language");

			CultureInfo cultureInfoConfigMessage;
			if (!string.IsNullOrEmpty(strLngTwoLetter))
				cultureInfoConfigMessage = LanguageManager.GetCulture(strLngTwoLetter, ActiveCultureInfo) ?? ActiveCultureInfo;
			else
				cultureInfoConfigMessage = ActiveCultureInfo;

			CXMLMessage xmlConfigResult;
			HandleConfigMessage(xmlMessage, cultureInfoConfigMessage, out xmlConfigResult);

			// Create localized message
			xmlConfigResult = MakeLocalizedConfigurationMessage(xmlConfigResult, cultureInfoConfigMessage);

			SendMessage(xmlConfigResult);
		}

        /// <summary>
        /// Builds the reply to a config message. A request returns the saved configuration file
        /// enriched with live data; a config message applies, saves and distributes a new
        /// configuration; other config types get an error result. Texts are read in the given
        /// culture.
        /// </summary>
        public virtual void HandleConfigMessage(CXMLMessage xmlMessage, CultureInfo culture, out CXMLMessage xmlConfigResult)
        {
            // Local Configuration for MM
            string strConfigType = xmlMessage.GetNodeValue("mm_message/mm_config/@type");
            if (strConfigType == "request")
			{
				// Before start or when invalid, requests get an error result instead of a partial
				// configuration.
				if (!m_bStarted || m_bInvalid)
				{
					xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "error", StringTable.ResourceManager.GetString("ERROR_GENERIC_MESSAGE_HANDLING_CONFIGURATION", culture));
					return;
				}

				// A reply built in the last five seconds is reused, with only the header rewritten
				// for this requester.
				if (m_cacheLastConfiguration != null && !m_cacheLastConfiguration.IsExpired)
				{
					xmlConfigResult = m_cacheLastConfiguration.Value;
					xmlConfigResult.PutNode("mm_message/mm_header/@service_from", xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"));
					xmlConfigResult.PutNode("mm_message/mm_header/@service_to", xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"));
					xmlConfigResult.PutNode("mm_message/mm_header/@strref", xmlMessage.GetNodeValue("mm_message/mm_header/@strref"));
					xmlConfigResult.PutNode("mm_message/mm_header/@sessionid", xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid"));
					xmlConfigResult.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
					xmlConfigResult.PutNode("mm_message/mm_header/@subtype", "outbound");

					return;
				}

				// Update Configuration to ensure actually active services are set to active again
				SaveConfiguration();

				// Also ensure client is aware of any other configuration relevant configuration updates (enable same behaviour as pull configuration from database)
				CheckAndApplyConfigurationUpdates();

				// pick current configuration from file.
				xmlConfigResult = new CXMLMessage();
				// The reply is the file that SaveConfiguration just wrote, so it reflects the
				// current sub services.
				if (!xmlConfigResult.LoadFromFile(ConfigFilePath))
				{
					xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "error", StringTable.ResourceManager.GetString("ERROR_LOAD_CONFIGURATION", culture));
					return;
				}

				// update message type
				xmlConfigResult.PutNode("mm_message/mm_header/@service_from", xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"));
				// Headers are swapped so the reply goes back to the requester with its reference
				// and session.
				xmlConfigResult.PutNode("mm_message/mm_header/@service_to", xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"));
				xmlConfigResult.PutNode("mm_message/mm_header/@strref", xmlMessage.GetNodeValue("mm_message/mm_header/@strref"));
				xmlConfigResult.PutNode("mm_message/mm_header/@sessionid", xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid"));
				xmlConfigResult.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
				xmlConfigResult.PutNode("mm_message/mm_header/@subtype", "outbound");

                // With a license limit in force, services that are missing or not started are
                // shown as inactive in the reply, walking list members 1 to 999 until one has no
                // id (-1); the file keeps its own values.
                if (m_nMaxAllowedSubServices != -1)
                {
                    // cumulate status of sub services
                    for (int i = 1; i < 1000; i++)
                    {
                        string strXpathPattern = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]/@id";
                        int nSubServiceID = xmlConfigResult.GetNodeIntValue(string.Format(strXpathPattern, MMServiceName, i));
                        if (nSubServiceID == -1) break;

                        SubService subService = GetSubService(nSubServiceID);
                        if (subService == null || !subService.IsStarted)
                        {
                            string strXpath = string.Format("mm_message/mm_config[@group=\"{0}\"]/param[@name=\"{1}\"]/value/list_member[@id=\"{2}\"]/param[@name=\"{3}\"]/value",
                                MMServiceName, "Services", nSubServiceID, "Active");
                            xmlConfigResult.PutNode(strXpath, "0");
                        }
                    }
                }

                // Subclasses and each sub service may add extra nodes; dynamic properties
                // overwrite or create the value under the service's list member, and CommLink
                // metadata is inserted as raw XML.
                AddSpecialConfigInformation(xmlConfigResult);

				// take properties from sub services
				lock (m_ListSubServices)
				{
					string strXpathPattern = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[@id=\"{1}\"]/param[@name=\"{2}\"]/value";
					foreach (SubService subService in m_ListSubServices)
					{
						subService.AddSpecialConfigInformation(xmlConfigResult);

						NameValueCollection dynamicProperties = subService.GetDynamicProperties(culture);
						foreach (String strKey in dynamicProperties.Keys)
						{
							string strValue = dynamicProperties[strKey];
							string strValueXPath = string.Format(strXpathPattern, MMServiceName, subService.ID, strKey);
							// SetNodeValue fails when the node does not exist yet, so the path is
							// created with the value.
							if (!xmlConfigResult.SetNodeValue(strValueXPath, strValue))
								xmlConfigResult.AddNodeRecursive(strValueXPath, strValue);
						}
						if (subService is ICommLinkMetaProvider)
						{
							CommLinkMetaData metaData = (subService as ICommLinkMetaProvider).GetCommLinkMetaData();
							if (metaData != null)
							{
								var strXml = metaData.ToXML();
								if (!string.IsNullOrEmpty(strXml))
								{
									string strValueXPath = string.Format(strXpathPattern, MMServiceName, subService.ID, "CommLinkMetaData");
									// Raw XML insertion likewise needs the node, so it is created
									// and the insertion retried.
									if (!xmlConfigResult.PutRawXml(strValueXPath, strXml))
									{
										xmlConfigResult.AddNodeRecursive(strValueXPath);
										xmlConfigResult.PutRawXml(strValueXPath, strXml);
									}
								}
							}
						}
					}
				}

				TransformConfiguration(ref xmlConfigResult);

				// Kept for five seconds for reuse by later requests.
				m_cacheLastConfiguration = new Expirable<CXMLMessage>(xmlConfigResult, TimeSpan.FromSeconds(5));

			} 
			else if (strConfigType == "config")
			{
				// New configuration: drop the cached reply, transform, and apply without restart;
				// a false result or license restriction becomes an error result.
				m_cacheLastConfiguration = null;

				// set configuration
				try
				{
					TransformConfiguration(ref xmlMessage);
					if (!Configure(xmlMessage, false, null))
					{
						xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "error", StringTable.ResourceManager.GetString("ERROR_CONFIGURATION", culture));
						return;
					}
				}
				catch (LicenseRestrictionException ex)
				{
					xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "error", ex.Message);
					return;
				}

                // Clearing the flag before saving makes SaveConfigurationInDatabase remove the
                // update-requested option from this server's row; the applied message is then used
                // to create updates for the other servers.
                m_bConfigruationUpdateRequested = false;
				if (!SaveConfiguration())
				{
					xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "error", StringTable.ResourceManager.GetString("ERROR_SAVE_CONFIGURATION", culture));
					return;
				}

				CreateConfigurationUpdates(xmlMessage);

				xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "ok", "");

				AfterSaveConfiguration(xmlMessage);
			}
			else
			{
				xmlConfigResult = CXMLMessage.CreateConfigResult(xmlMessage, "error", StringTable.ResourceManager.GetString("ERROR_WRONG_CONFIG_TYPE", culture));
			}
		}

		/// <summary>
		/// Routes user and event messages. An expired validity ends the message with failed_final
		/// -10000; a Local validity time is converted to UTC first, other kinds are compared as
		/// they are. Messages for a sub service go to it when active; a named but unknown service
		/// is rejected. Messages for the module itself go to the spooler only when it runs and
		/// workload balancing is off; all others are rejected.
		/// </summary>
		private void AddInboundUserMessage(CXMLMessage xmlMessage)
		{
			ModuleServiceAddress serviceTo = xmlMessage.GetServiceAddressTo();
			DateTime? dtValidity = xmlMessage.GetNodeDateTimeValue("mm_message/mm_header/@validity");
            if (dtValidity != null)
            {
                var dtUtcNow = DateTime.UtcNow;
                if (dtUtcNow > (dtValidity.Value.Kind == DateTimeKind.Local ? dtValidity.Value.ToUniversalTime() : dtValidity))
                {
                    SendStatusMessage(xmlMessage, "failed_final", -10000, StringTable.ERROR_MESSAGE_EXPIRED);
                    return;
                }
            }

            SubService subService = GetSubService(serviceTo);
			if (subService != null || !string.IsNullOrEmpty(serviceTo.ServiceName) || serviceTo.ServiceGuid != null)
			{
				// add new message to sub services
				if (subService != null)
				{
                    if (!subService.IsActive)
                    {
                        SendStatusMessage(xmlMessage, "rejected", -1, StringTable.ERROR_SERVICE_DEACTIVATED);
                        return;
                    }

                    subService.AddMessage(xmlMessage);
                }
                else
                {
					SendStatusMessage(xmlMessage, "rejected", -1, StringTable.ERROR_SERVICE_INVALID);
                }
			}
			else if (MMServiceName == serviceTo.ModuleName && m_InboundSpoolerThread != null && !WorkloadBalancing)
			{
				// add new message to self
				AddInboundMessage(xmlMessage);
			}
			else
			{
				SendStatusMessage(xmlMessage, "rejected", -1, StringTable.ERROR_SERVICE_INVALID);
			}
		}

		/// <summary>
		/// Returns the first sub service whose name or GUID matches the address, or null.
		/// </summary>
		protected virtual SubService GetSubService(ModuleServiceAddress serviceTo)
		{
			lock (m_ListSubServices)
			{
				foreach (SubService subService in m_ListSubServices)
				{
                    if (subService.Name == serviceTo.ServiceName || (serviceTo.ServiceGuid != null && serviceTo.ServiceGuid.Value == subService.ServiceID)) 
                        return subService;
				}
			}

			return null;
		}

        /// <summary>
        /// License key: the queue name, plus "_" and the module name for sub modules, e.g.
        /// "mq1_Mod".
        /// </summary>
        protected virtual string LicenseName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SubModuleContext?.ModuleName))
                    return m_strMSMQName + "_" + SubModuleContext.ModuleName;
                else
                    return m_strMSMQName;
            }
        }

        /// <summary>
        /// Parses a command both as license data and as module settings, since one message may
        /// carry either. Returns true when it was such a message, valid or not, and false when it
        /// was neither, letting the caller treat it as an ordinary command. While no settings
        /// request is outstanding every command is reported as consumed.
        /// </summary>
        protected bool HandleModuleSettings(CXMLMessage xmlMessage)
        {
            var status = false;
            if (!m_dtModuleSettingsRequestSent.HasValue)
                return true;

            var licenseInfo = new LicenseInfo();
            var licenseReadResult = licenseInfo.FromXMLMessage(xmlMessage, m_strMSMQName, LicenseName, m_dtModuleSettingsRequestSent.Value);
            // A parsed license applies its MaxServices sum when it differs from the current limit,
            // is judged by OnNewLicenseInformation and is stored even when rejected; only an
            // accepted license sets the license event.
            if (licenseReadResult == LicenseInfo.ParsingResult.Parsed)
            {
                ModuleLicense moduleLicense = null;
                if (licenseInfo.ModuleLicenses != null && licenseInfo.ModuleLicenses.ContainsKey(LicenseName))
                {
                    moduleLicense = licenseInfo.ModuleLicenses[LicenseName];
                    if (moduleLicense.GetRestrictionValueSum("MaxServices", out long nLicenseMaxAllowedSubServices) && m_nMaxAllowedSubServices != nLicenseMaxAllowedSubServices)
                    {
                        SetMaxAllowedSubServices((int)nLicenseMaxAllowedSubServices);
                    }
                }

                var licenseOk = OnNewLicenseInformation(licenseInfo, moduleLicense);

                LicenseInfo = licenseInfo;
                ModuleLicense = moduleLicense;

                if (IsSubModule)
                    UpdateSubModuleStatus();

                if (licenseOk)
                {
                    m_eventLicenseInfoReceived.Set();
                    Logger.LogInfo(this, "HandleModuleSettings", MMServiceName, "License information from server received and processed.");
                }
                else
                {
                    Logger.LogError(this, "HandleModuleSettings", MMServiceName, "Invalid settings in License information found.");
                }

                status = true;
            }
            else if (licenseReadResult == LicenseInfo.ParsingResult.InvalidSignature || licenseReadResult == LicenseInfo.ParsingResult.MessageExpired)
            {
                // Bad signatures and expired messages are logged and count as consumed, without
                // changing the stored license.
                Logger.LogError(this, "HandleModuleSettings", MMServiceName, "Invalid License information received. " + licenseReadResult.ToString());
                status = true;
            }

            var moduleSettings = new Evtaria.Common.ModuleSettings.ModuleSettings();
            var moduleSettingsResult = moduleSettings.FromXMLMessage(xmlMessage, m_dtModuleSettingsRequestSent.Value);
            switch (moduleSettingsResult)
            {
                case Evtaria.Common.ModuleSettings.ModuleSettings.ParsingResult.Parsed:

                    var dbConnectionStringChanged = false;

                    // A database change is recognised only when old and new strings are both set,
                    // differ, and the new connection opens; then the cached server instance and
                    // module ID are dropped because they belong to the old database.
                    if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString) && !string.IsNullOrEmpty(ModuleSettings.DBConnectionString)
                    && moduleSettings.DBConnectionString != ModuleSettings.DBConnectionString
                    && BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true))
                    {
                        dbConnectionStringChanged = true;

                        KernelInstanceDataManager.ClearCurrentServerInstanceBuffer();

                        m_ModuleID = 0;
                    }

                    var contentOk = true;

                    // A settings language changes the culture of the module, every sub service and
                    // the shared string table.
                    if (!string.IsNullOrEmpty(moduleSettings.Language))
                    {
                        var newCulture = new CultureInfo(moduleSettings.Language);
                        CultureChanged(newCulture);

                        lock (m_ListSubServices)
                        {
                            foreach (SubService service in m_ListSubServices)
                                service.CultureChanged(newCulture);
                        }

                        ActiveCultureInfo = newCulture;
                        StringTable.Culture = newCulture;
                    }

                    UpdateLogFormatAndLogDirectory(moduleSettings);

                    ModuleCommunicator.HandleModuleSettings(moduleSettings);
                    if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString))
                    {
                        ActionSynchronizer.DBConnectionString = moduleSettings.DBConnectionString;
                        BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);
                    }

                    contentOk = true;

                    // With the database unchanged the hooks see the new settings now; after a
                    // database change they are called only after the configuration has been
                    // reloaded below.
                    if (!dbConnectionStringChanged)
                    {

                        contentOk = OnNewModuleSettings(moduleSettings);
                        lock (m_ListSubServices)
                        {
                            foreach (SubService service in m_ListSubServices)
                                service.OnNewModuleSettings(moduleSettings);
                        }

                    }

                    // The stored settings object is updated from the message only after the hooks,
                    // so hooks can still compare against ModuleSettings.
                    ModuleSettings.FromXMLMessage(xmlMessage);

                    // When the option asks for it, a started module sends its configuration to the
                    // component manager through the normal request path.
                    if (ModuleSettings.ModuleOptions.HasFlag(Xml.Commands.ModuleSettings.ModuleOptions.OnConfigUpdateInformCompman) && m_bStarted)
                    {
                        CXMLMessage xmlConfigRequest = CXMLMessage.CreateConfigRequest(CXMLMessage.CreateServiceAddress("Internal Component Manager", null), GetServiceFrom(true));
                        HandleConfigMessage(xmlConfigRequest);
                    }

                    // After a database change the configuration is reloaded from the new database.
                    // Start-up requirements are cleared meanwhile so Configure skips the license
                    // wait while this message is still being processed, and restored afterwards.
                    if (dbConnectionStringChanged)
                    {
                        var required = m_RequiredServerInformationForStartUp;
                        m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.None;
                        LoadConfiguration();
                        m_RequiredServerInformationForStartUp = required;


                        contentOk = OnNewModuleSettings(moduleSettings);
                        lock (m_ListSubServices)
                        {
                            foreach (SubService service in m_ListSubServices)
                                service.OnNewModuleSettings(moduleSettings);
                        }
                    }

                    // Only accepted settings release start-up waits; rejected ones are logged and
                    // still count as consumed.
                    if (contentOk)
                    {
                        m_eventModuleSettingsReceived.Set();
                        Logger.LogInfo(this, "HandleModuleSettings", MMServiceName, "Module settings from server received and processed.");

                        if (!string.IsNullOrEmpty(moduleSettings.ProductVersion))
                        {
                            Logger.LogInfo(this, "HandleModuleSettings", MMServiceName, $"Product: {moduleSettings.ProductName} - Version {moduleSettings.ProductVersion}");
                        }

                        if (!string.IsNullOrEmpty(moduleSettings.WindowsVersion))
                        {
                            Logger.LogInfo(this, "HandleModuleSettings", MMServiceName, $"Windows Version: {moduleSettings.WindowsVersion}");
                        }
                    }
                    else
                    {
                        Logger.LogError(this, "HandleModuleSettings", MMServiceName, "Invalid settings in Module settings message detected.");
                    }

                    status = true;
                    break;
                // Not a settings message: the result stays as the license branch left it.
                case Evtaria.Common.ModuleSettings.ModuleSettings.ParsingResult.NoModuleSettingsMessage:
                    break;
                default:
                    Logger.LogError(this, "HandleModuleSettings", MMServiceName, "Invalid Module settings message received. " + moduleSettingsResult.ToString());
                    status = true;
                    break;
            }

            return status;
        }

        /// <summary>
        /// Default command handling: only GetServiceNames is answered, with a GetServiceNamesResult
        /// command listing service names separated by ";", e.g. "Sub1;Sub3"; other commands get
        /// warning 10001 and a rejected status.
        /// </summary>
        protected virtual void HandleCommandMessage(CXMLMessage xmlMessage)
		{
			string strCommand = xmlMessage.GetCommandName();
			if(strCommand == "GetServiceNames")
			{
				Logger.LogInfo(this, "HandleCommandMessage", "", "Handle Command {0}", "GetServiceNames");
				try
				{
                    // ActiveOnly accepts an integer, non-zero meaning true, or a boolean text;
                    // anything else means false.
                    String strActiveOnly = xmlMessage.GetCommandParameters(false)["ActiveOnly"];
                    bool bActiveOnly = false;
                    if (!string.IsNullOrEmpty(strActiveOnly))
                    {
                        int nActiveOnly = 0;
                        if (int.TryParse(strActiveOnly, out nActiveOnly))
                            bActiveOnly = nActiveOnly != 0;
                        else if (!bool.TryParse(strActiveOnly, out bActiveOnly))
                            bActiveOnly = false; 
                    }


                    StringBuilder sb_ServicesList = new StringBuilder();
					lock (m_ListSubServices)
                    {
						foreach (SubService subService in m_ListSubServices)
						{
                            if ((bActiveOnly && !subService.IsActive))
                                continue;

							if(sb_ServicesList.Length > 0)
								sb_ServicesList.Append(";");
							sb_ServicesList.Append(subService.Name);
						}
					}

					// The reply swaps service_to and service_from and keeps the index of the
					// request.
					xmlMessage = CXMLMessage.CreateCommandMessage(xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"),
						xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
						xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
						"GetServiceNamesResult");
					xmlMessage.PutCommandParameter("ServiceNames",  sb_ServicesList.ToString());

					SendMessage(xmlMessage);
					Logger.LogInfo(this, "HandleCommandMessage", "", "Command {0} executed", "GetServiceNames");
				}
				catch (ArgumentException ex)
				{
					Logger.LogError(this, "HandleCommandMessage", "", "Error executing Command {0}.", "GetServiceNames");
					HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
					SendStatusMessage(xmlMessage, "rejected", -1, ex.Message);					
				}
				catch(Exception ex)
				{
					Logger.LogError(this, "HandleCommandMessage", "", "Error executing Command {0}.", "GetServiceNames");
					HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
					SendStatusMessage(xmlMessage, "error", -1, ex.Message);
				}
			}
			else
			{
				string strDest = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");

				SendInfoMessage(strDest, "warning", string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, "command"), 10001);
				SendStatusMessage(xmlMessage, "rejected", -1, string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, "command"));
			}
		}

		/// <summary>
		/// Status messages are not expected by default; only a warning info is sent, no status
		/// reply.
		/// </summary>
		protected virtual void HandleStatusMessage(CXMLMessage xmlMessage)
		{
			string strDest = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
			SendInfoMessage(strDest, "warning", string.Format(StringTable.ERROR_MSGTYPE_NOT_SUPPORTED, "status"), 10001);
		}

		/// <summary>
		/// Info messages are accepted and ignored unless overridden.
		/// </summary>
		protected virtual bool HandleInfoMessage(CXMLMessage message)
		{
			return true;
		}
		#endregion

		#region Sub Service Handling
		/// <summary>
		/// Applies a new limit in list order: started services are counted until the limit and
		/// later ones stopped; active but stopped services start while room remains; -1 starts
		/// every active service. With limit 2 and services A, B, C started and D active but
		/// stopped, A and B keep running, C is stopped and D stays stopped.
		/// </summary>
		protected virtual void SetMaxAllowedSubServices(int nMaxAllowedSubServices)
		{
			Logger.LogInfo(this, "SetMaxAllowedSubServices", MMServiceName, string.Format("Set maximum allowed services to {0}", nMaxAllowedSubServices));
			m_nMaxAllowedSubServices = nMaxAllowedSubServices;

			int nStartedServices = 0;
			lock (m_ListSubServices)
			{
				foreach (SubService service in m_ListSubServices)
				{
					if (service.IsStarted)
					{
						if (nMaxAllowedSubServices == -1 || nStartedServices < nMaxAllowedSubServices)
							nStartedServices++;
						else
							service.StopService();
					}
					else if (service.IsActive)
					{
						if (nMaxAllowedSubServices == -1 || nStartedServices < nMaxAllowedSubServices)
						{
							service.StartService();
							nStartedServices++;
						}
					}
				}
			}
		}

		/// <summary>
		/// A service may start while fewer services are started than the limit.
		/// </summary>
		protected virtual bool IsServiceAllowedByLicense(SubService service)
		{
			return m_nMaxAllowedSubServices == -1 || m_nMaxAllowedSubServices > GetNumberOfStartedSubServices();
		}

		/// <summary>
		/// Adds a sub service, starting it when active and the license allows. An active service
		/// over the limit is still added during module start, so it stays in the configuration,
		/// before a LicenseRestrictionException is raised; at runtime it is not added. Inactive
		/// services are added without starting.
		/// </summary>
		protected void AddService(SubService service, bool bModuleStart)
        {
            if (service.IsActive)
            {
                if (!IsServiceAllowedByLicense(service))
                {
                    if (bModuleStart)
                    {
                        lock (m_ListSubServices)
                            m_ListSubServices.Add(service);
                    }
                    throw new LicenseRestrictionException(StringTable.ERROR_LICENSE_RESTRICTION_NO_MORE_SERVICES);
                }
                else
                {
                    service.StartService(!bModuleStart);
                }
            }

            lock (m_ListSubServices)
                m_ListSubServices.Add(service);
        }

        public virtual void BeforeModifyService(SubService oldService, SubService newService)
        {
        }

		public virtual void AfterModifyService(SubService oldService, SubService newService)
		{
		}

        /// <summary>
        /// Replaces the service with the given ID at the same list position: the old instance is
        /// stopped and marked as zombie, AfterModifyService runs while the list is locked and
        /// before the new instance is inserted, and the new instance starts if active and allowed.
        /// Over the limit it is set inactive and a LicenseRestrictionException is raised.
        /// </summary>
        protected void EditService(int nID, SubService newService)
        {
            bool bServiceReplaced = false;
            lock (m_ListSubServices)
            {
                for (int i = 0; i < m_ListSubServices.Count; i++)
                {
                    if (m_ListSubServices[i].ID == nID)
                    {
                        SubService oldService = m_ListSubServices[i];
                        oldService.StopService();
                        oldService.IsZombie = true;
                        m_ListSubServices.RemoveAt(i);

                        AfterModifyService(oldService, newService);

                        m_ListSubServices.Insert(i, newService);
                        bServiceReplaced = true;
                        break;
                    }
                }
            }

            if (bServiceReplaced && newService.IsActive)
            {
                if (IsServiceAllowedByLicense(newService))
                {
                    newService.StartService(true);
                }
                else
                {
                    newService.IsActive = false;
                    throw new LicenseRestrictionException(StringTable.ERROR_LICENSE_RESTRICTION_NO_MORE_SERVICES);
                }
            }
        }

        /// <summary>
        /// Same replacement by name, but the new instance is appended at the end of the list, which
        /// gives it the last ID when SaveConfiguration renumbers the services, and
        /// AfterModifyService is not called.
        /// </summary>
        protected void EditService(string strName, SubService newService)
        {
            bool bServiceReplaced = false;
            lock (m_ListSubServices)
            {
                foreach (SubService service in m_ListSubServices)
                {
                    if (service.Name == strName)
                    {
                        service.StopService();
                        service.IsZombie = true;
                        m_ListSubServices.Remove(service);
                        m_ListSubServices.Add(newService);
                        bServiceReplaced = true;
                        break;
                    }
                }
            }

            if (bServiceReplaced && newService.IsActive)
            {
                if (IsServiceAllowedByLicense(newService))
                {
                    newService.StartService(true);
                }
                else
                {
                    newService.IsActive = false;
                    throw new LicenseRestrictionException(StringTable.ERROR_LICENSE_RESTRICTION_NO_MORE_SERVICES);
                }
            }
        }

		/// <summary>
		/// Stops, marks and removes the service with the given ID after BeforeDelete. If it was
		/// active, the limit is applied again so a service held back by the license can start now.
		/// </summary>
		protected void DeleteService(int nID)
		{
            bool servicesChanged = false;
            
			lock (m_ListSubServices)
			{
				foreach (SubService service in m_ListSubServices)
				{
					if (service.ID == nID)
					{
						service.StopService();
						service.IsZombie = true;
						service.BeforeDelete();
						m_ListSubServices.Remove(service);
                        servicesChanged |= service.IsActive;
                        break;
					}
				}
			}

            if (servicesChanged)
                SetMaxAllowedSubServices(m_nMaxAllowedSubServices);
        }

		/// <summary>
		/// Same removal by name, without marking the instance as zombie.
		/// </summary>
		protected void DeleteService(string strName)
		{
            bool servicesChanged = false;

			lock (m_ListSubServices)
			{
				foreach (SubService service in m_ListSubServices)
				{
					if (service.Name == strName)
					{
						service.StopService();
						service.BeforeDelete();
						m_ListSubServices.Remove(service);
                        servicesChanged |= service.IsActive;
						break;
					}
				}
			}

            if (servicesChanged)
                SetMaxAllowedSubServices(m_nMaxAllowedSubServices);
        }

		/// <summary>
		/// Linear search under the list lock; returns the first match or null.
		/// </summary>
		public SubService GetSubService(int nID)
		{
			lock (m_ListSubServices)
			{
				foreach (SubService subService in m_ListSubServices)
				{
					if (subService.ID == nID) return subService;
				}
			}

			return null;
		}

		public SubService GetSubService(string strName)
		{
			lock (m_ListSubServices)
			{
				foreach (SubService subService in m_ListSubServices)
				{
					if (subService.Name == strName) return subService;
				}
			}

			return null;
		}

		/// <summary>
		/// Stops every sub service and empties the list; used at stop and before a full
		/// reconfiguration at start.
		/// </summary>
		protected void ClearServices()
		{
			lock (m_ListSubServices)
			{
				foreach (SubService service in m_ListSubServices)
				{
					service.StopService();
				}

				m_ListSubServices.Clear();
			}
		}

		protected int GetNumberOfSubServices()
		{
			lock (m_ListSubServices)
			{
				return m_ListSubServices.Count;
			}
		}

		/// <summary>
		/// Counted under the list lock for license checks.
		/// </summary>
		protected int GetNumberOfStartedSubServices()
		{
			int nStarted = 0;
			lock (m_ListSubServices)
			{
				foreach (SubService service in m_ListSubServices)
				{
					if (service.IsStarted)
						nStarted++;
				}
			}

			return nStarted;
		}
		#endregion

		#region Configuration
		/// <summary>
		/// Chooses the start configuration. With a database configuration for this server, a valid
		/// local file is preferred unless it lists no services while the database does; a file that
		/// configures is saved to the database. Otherwise the database configuration is applied,
		/// written to the file and, when it came from another server, stored as this server's own.
		/// If neither works the file, restored when missing, is tried last; failure throws error
		/// 4101.
		/// </summary>
		private bool LoadConfiguration()
		{
            CXMLMessage xmlConfigFromDatabase = new CXMLMessage();
            CXMLMessage xmlConfigFromFile = new CXMLMessage();

            bool bIsForThisServer;
            if (LoadConfigurationFromDatabase(ref xmlConfigFromDatabase, out bIsForThisServer))
            {
				if(bIsForThisServer && xmlConfigFromFile.LoadFromFile(ConfigFilePath) && xmlConfigFromFile.IsValid())
				{
					int nFileServiceID = xmlConfigFromFile.GetConfigListItemID(this.MMServiceName, "Services", 1);
					int nDatabaseServiceID = xmlConfigFromDatabase.GetConfigListItemID(this.MMServiceName, "Services", 1);
					// A file without a first service while the database has one is treated as
					// emptied, and the database configuration is used.
					if(nFileServiceID < 0 && nDatabaseServiceID >= 0)
					{
						Logger.LogWarn(this, "LoadConfiguration", MMServiceName, "Configuration file does not contain any sub services. Loading configuration from database...");
					}
					else
					{
						Logger.LogInfo(this, "LoadConfiguration", MMServiceName, "Configuration loaded from file. Try to configure...");
						if (Configure(xmlConfigFromFile, true, null))
						{
							CleanUpConfigFile(xmlConfigFromFile);
							SaveConfigurationInDatabase(xmlConfigFromFile, false);
							return true;
						}
					}
				}

				Logger.LogInfo(this, "LoadConfiguration", MMServiceName, "Configuration loaded from database. Try to configure...");
				try
				{
					if (Configure(xmlConfigFromDatabase, true, null))
					{
						CleanUpConfigFile(xmlConfigFromDatabase);

						xmlConfigFromDatabase.SaveToFile(ConfigFilePath);

						if(!bIsForThisServer)
							SaveConfigurationInDatabase(xmlConfigFromDatabase, false);
						return true;
					}
					Logger.LogError(this, "LoadConfiguration", MMServiceName, "Configuration from database is invalid. Try to configure from local file...");
				}
                catch(Exception ex)
                {
					HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
					Logger.LogError(this, "LoadConfiguration", MMServiceName, "Configuration from database is invalid. Try to configure from local file...");
				}
			}
			else 
			{
				if (m_eventShutDown.WaitOne(0)) return false; // Exit without error if stop event encountered
				Logger.LogInfo(this, "LoadConfiguration", MMServiceName, "No configuration in database found. Try to configure from local file...");
			}

			// A missing file may be recreated by the subclass before the last attempt.
			if (!File.Exists(ConfigFilePath))
				RestoreConfigurationFile(ConfigFilePath);

			if (xmlConfigFromFile.LoadFromFile(ConfigFilePath) && xmlConfigFromFile.IsValid())
			{
				Logger.LogInfo(this, "LoadConfiguration", MMServiceName, "Configuration loaded from file. Try to configure...");
				if (Configure(xmlConfigFromFile, true, null))
				{
					CleanUpConfigFile(xmlConfigFromFile);
					SaveConfigurationInDatabase(xmlConfigFromFile, false);
					return true;
				}
			}
            throw new ModuleException(string.Format(StringTable.ERROR_LOAD_CONFIGURATION, ConfigFilePath)) { ErrorCode = 4101, ExceptionFlags = ExceptionFlags.SendInfoMessage, ExceptionLevel = ExceptionLevel.Fatal };
		}

        /// <summary>
        /// Hook to recreate a missing configuration file before the last load attempt; the default
        /// does nothing and returns false.
        /// </summary>
        protected virtual bool RestoreConfigurationFile(string filePath)
        {
            return false;
        }

		/// <summary>
		/// Applies a configuration under m_synchConfigure. On start all sub services are cleared
		/// and every list member is marked as added, so ConfigureService recreates them. Then
		/// logging and queue are set, settings and license data are requested from the server when
		/// needed, extenders are loaded once, the hooks and ConfigureService run, and the WCF host
		/// is set up. A step returning false ends with false; a stop during a wait ends with true.
		/// </summary>
		private bool Configure(CXMLMessage xmlMessage, bool bServiceStart, ModuleConfigurationUpdate configUpdate)
		{
			lock (m_synchConfigure)
			{
				if (bServiceStart)
                {
                    ClearServices();

                    // Set all service configs to add.
                    for (int i = 1; i < 1000; i++)
                    {
                        if (!xmlMessage.SetConfigListItemOperation(MMServiceName, "Services", i,
                            ModifyOperation.Add.ToString().ToLower()))
                        {
                            break;
                        }
                    }
                }

				if (!ConfigureLogging(xmlMessage, bServiceStart))
					return false;

				if (!ConfigureMSMQ(xmlMessage, bServiceStart))
					return false;

                bool bReceiveModuleSettings = bServiceStart;
                // No request is sent when license data is initialised, unexpired and either
                // licensed or not required, and module settings are already initialised.
                if (bReceiveModuleSettings && LicenseInfo != null && LicenseInfo.Initialized && !LicenseInfo.IsExpired() && (ModuleLicense.Licensed || !m_RequiredServerInformationForStartUp.HasFlag(RequiredServerInformationForStartUp.LicenseSettings)))
                {
                    if (ModuleSettings != null && ModuleSettings.Initialized)
                        bReceiveModuleSettings = false;
                }

                if (bReceiveModuleSettings)
                {
                    m_eventModuleSettingsReceived.Reset();
                    m_eventLicenseInfoReceived.Reset();
                    // The request time is recorded before sending so HandleModuleSettings parses
                    // the reply to this request.
                    m_dtModuleSettingsRequestSent = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                    var request = Evtaria.Common.ModuleSettings.ModuleSettings.CreateModuleSettingsRequest(GetServiceFrom(true), GetModuleInformation());
                    request.PutNode("mm_message/mm_header/@priority", "2");

                    // The request goes straight to the communicator, bypassing extenders.
                    ModuleCommunicator.SendMessage(request);

                    if (m_RequiredServerInformationForStartUp.HasFlag(RequiredServerInformationForStartUp.LicenseSettings))
                    {
                        Logger.LogInfo(this, "Configure", MMServiceName, "License information required. Request was sent to server, waiting for response...");
                        int nWaitStatusLicense = WaitHandle.WaitAny(new WaitHandle[] { m_eventShutDown, m_eventLicenseInfoReceived });
                        if (nWaitStatusLicense == 0)
                        {
                            Logger.LogInfo(this, "Configure", MMServiceName, "Receive shut down event. Abort start procedure.");
                            return true;
                        }
                    }

                    // Settings are awaited for 20 seconds, or indefinitely when they are required;
                    // after a timeout the module continues with default settings.
                    int iWaitTimeout = 20000;

                    if (m_RequiredServerInformationForStartUp.HasFlag(RequiredServerInformationForStartUp.ModuleSettings))
                    {
                        Logger.LogInfo(this, "Configure", MMServiceName, "Module settings required. Request was sent to server, waiting for response...");
                        iWaitTimeout = -1;
                    }

                    // Sub modules that need no server license and already hold a settings object
                    // skip this wait.
                    if (!IsSubModule || m_RequiredServerInformationForStartUp.HasFlag(RequiredServerInformationForStartUp.LicenseSettings) || ModuleSettings == null)
                    {
                        int nWaitStatus = WaitHandle.WaitAny(new WaitHandle[] { m_eventShutDown, m_eventModuleSettingsReceived }, iWaitTimeout, false);
                        if (nWaitStatus == 0)
                        {
                            Logger.LogInfo(this, "Configure", MMServiceName, "Receive shut down event. Abort start procedure.");
                            return true;
                        }
                        else if (nWaitStatus == WaitHandle.WaitTimeout)
                        {
                            Logger.LogWarn(this, "Configure", MMServiceName, "Module settings not received after a timeout of {0} seconds. Verify that the Enterprise Alert® server is started. Continue with default settings.", iWaitTimeout / 1000);
                        }
                    }
                }

                // Extenders are loaded on the first Configure call that finds none loaded.
                if (m_listModuleExtenders.Count == 0)
                    LoadModuleExtenders();

                if (!BeforeConfigureService(xmlMessage, bServiceStart))
                    return false;

                if (!ConfigureService(xmlMessage, bServiceStart, configUpdate))
                    return false;

				if (!AfterConfigureService(xmlMessage, bServiceStart))
					return false;

				if (!ConfigureWCF(xmlMessage, bServiceStart))
					return false;

                // With the option set, the new configuration is also pushed to the component
                // manager once settings are known.
                if (ModuleSettings.Initialized && ModuleSettings.ModuleOptions.HasFlag(Xml.Commands.ModuleSettings.ModuleOptions.OnConfigUpdateInformCompman))
				{
					CXMLMessage xmlConfigRequest = CXMLMessage.CreateConfigRequest(CXMLMessage.CreateServiceAddress("Internal Component Manager", null), GetServiceFrom(true));
					HandleConfigMessage(xmlConfigRequest);
				}

				return true;
			}
		}
        #endregion

        #region Configuration Logging
        /// <summary>
        /// Gives a sub service its logger. It shares the module logger when the module writes to
        /// its default path without rotation or when the service asks for it; otherwise its own
        /// logger gets the service's or module's format and a file in the service's folder, with
        /// old files moved there. Logging is paused during the switch and restored. Returns false
        /// when the new path cannot be set, after falling back to the old directory.
        /// </summary>
        public bool UpdateLogFormatAndLogDirectory(SubService service)
        {
            if (Logger.LogFilePath == LogFilePath && !Logger.EnableLogFileRotation)
            {
                service.Logger = Logger;
                return true;
            }

            if ((service.Flags & SubServiceFlags.UseMainModuleLogger) == SubServiceFlags.UseMainModuleLogger)
            {
                service.Logger = Logger;
                return true;
            }

            bool bLogEnabled = service.m_ServiceLogger.EnableLogging;
            string strOldLogDirectory = service.m_ServiceLogger.LoggingDir;
            service.m_ServiceLogger.EnableLogging = false;
            if (!string.IsNullOrEmpty(service.LogFormat))
            {
                service.m_ServiceLogger.LogFormat = service.LogFormat;
            }
            else
            {
                service.m_ServiceLogger.LogFormat = Logger.LogFormat;
            }

            if (!service.Flags.HasFlag(SubServiceFlags.DontUpdateLogFilePath))
            {
                // The service folder is created under the module logger's directory; creation
                // errors are ignored because SetLogFilePath below reports an unusable path.
                string strLogDir = Logger.LoggingDir + service.LogFolderName;
                
				try
				{
                    if (!Directory.Exists(strLogDir))
						Directory.CreateDirectory(strLogDir);
				}
				catch
				{ }

                strLogDir += Path.DirectorySeparatorChar;
                string strLogFilePath = strLogDir + service.LogFileName;

                if (!service.m_ServiceLogger.SetLogFilePath(strLogFilePath, true))
                {
                    if (!string.IsNullOrEmpty(strOldLogDirectory))
                    {
                        strLogFilePath = strOldLogDirectory + service.LogFileName;
                        service.m_ServiceLogger.SetLogFilePath(strLogFilePath, true);
                    }
                    if (service.Logger != service.m_ServiceLogger)
                        service.Logger = Logger;
                    service.m_ServiceLogger.EnableLogging = bLogEnabled;
                    return false;
                }

                CTraceLogger.MoveLogFiles(strOldLogDirectory, strLogDir);
            }

            service.Logger = service.m_ServiceLogger;
            service.Logger.EnableLogging = bLogEnabled;

            // Without per-service levels a service copies the module's level and on/off state.
            if (!m_bLoggingLevelPerSubService)
            {
                service.Logger.LoggingLevel = Logger.LoggingLevel;
                service.Logger.EnableLogging = Logger.EnableLogging;
            }

            return true;
        }

        /// <summary>
        /// Sets the module log location from module settings, then updates every sub service. The
        /// settings directory gets the module's folder, e.g. "D:\Logs\" becomes "D:\Logs\Mod\"; an
        /// empty or missing directory keeps the current location when there is one, otherwise
        /// DefaultLoggingDirectory is used. A path that cannot be set falls back to the old
        /// directory, then the default directory, and finally LogFilePath. Returns false if the
        /// module or any service could not switch.
        /// </summary>
        private bool UpdateLogFormatAndLogDirectory(Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            bool bLogEnabled = Logger.EnableLogging;
            string strOldLogDirectory = Logger.LoggingDir;
            // Logging is paused while the path changes and re-enabled with its earlier state.
            Logger.EnableLogging = false;
            if (!string.IsNullOrEmpty(LogFormat))
            {
                Logger.LogFormat = LogFormat;
            }
            string strLogDir = "";

            if (moduleSettings.Initialized)
            {
                strLogDir = moduleSettings.LoggingDirectory;
                // A module-defined LogFormat wins; the settings format is used only when the
                // module has none.
                if (string.IsNullOrEmpty(LogFormat) && !string.IsNullOrEmpty(moduleSettings.LogFormat))
                {
                    Logger.LogFormat = moduleSettings.LogFormat;
                }
            }

            strLogDir = strLogDir.TrimEnd(Path.DirectorySeparatorChar);
            if (string.IsNullOrEmpty(strLogDir) || !Directory.Exists(strLogDir))
            {
                if (!string.IsNullOrEmpty(strOldLogDirectory))
                {
                    Logger.EnableLogging = bLogEnabled;
                    return true;
                }

                strLogDir = DefaultLoggingDirectory.TrimEnd(Path.DirectorySeparatorChar);
                if (!Directory.Exists(strLogDir))
                {
                    try
                    {
                        Directory.CreateDirectory(strLogDir);
                    }
                    catch
                    { }
                }
            }
            else
            {
                strLogDir += Path.DirectorySeparatorChar + LogFolderName;
                try
                {
                    if (!Directory.Exists(strLogDir))
                        Directory.CreateDirectory(strLogDir);
                }
                catch
                { }
            }

            strLogDir += Path.DirectorySeparatorChar;
            bool bUpdateOk = true;

            string strLogFilePath = strLogDir + LogFileName;
            if (!Logger.SetLogFilePath(strLogFilePath, true))
            {
                if (!string.IsNullOrEmpty(strOldLogDirectory))
                {
                    strLogFilePath = strOldLogDirectory + LogFileName;
                    Logger.SetLogFilePath(strLogFilePath, true);
                }
                else
                {
                    strLogDir = DefaultLoggingDirectory;
                    if (!Directory.Exists(strLogDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(strLogDir);
                        }
                        catch
                        { }
                    }
                    strLogFilePath = strLogDir + LogFileName;
                    if (!Logger.SetLogFilePath(strLogFilePath, true))
                    {
                        Logger.SetLogFilePath(LogFilePath, false);
                    }
                }

                Logger.EnableLogging = bLogEnabled;
                bUpdateOk = false;
            }

            // Existing log files follow the logger into the new directory.
            CTraceLogger.MoveLogFiles(strOldLogDirectory, strLogDir);

            Logger.EnableLogging = bLogEnabled;

            lock (m_ListSubServices)
            {
                foreach (SubService service in m_ListSubServices)
                {
                    bUpdateOk &= UpdateLogFormatAndLogDirectory(service);
                }
            }

            return bUpdateOk;
        }

        /// <summary>
        /// Default logging for sub modules without a configuration file: the module log in
        /// DefaultLoggingDirectory at level 1, then any location from module settings.
        /// </summary>
        protected bool ConfigureLogging()
        {
            string strLogDir = DefaultLoggingDirectory;
            strLogDir = strLogDir.TrimEnd(Path.DirectorySeparatorChar);
            strLogDir += Path.DirectorySeparatorChar;
            Logger.SetLogFilePath(strLogDir + MMServiceName + ".log", true);
            Logger.SetLoggingLevel(1);

            UpdateLogFormatAndLogDirectory(ModuleSettings);

            return true;
        }

        protected bool ConfigureLogging(CXMLMessage xmlMessage, bool bServiceStart)
        {
            // Per-service levels are used when the configuration's service list describes a
            // LoggingLevel parameter.
            m_bLoggingLevelPerSubService = xmlMessage.HasNode(string.Format("mm_message/mm_config[@group=\"{0}\"]/param[@type=\"LIST\"]/value/list_descriptor/param[@name=\"LoggingLevel\"]", MMServiceName));

            // LoggingDir falls back to the default directory; the path ends with exactly one
            // separator, e.g. "D:\Logs\\" becomes "D:\Logs\".
            string strLogDir = xmlMessage.GetConfigParamString("LoggingDir");
            if (string.IsNullOrEmpty(strLogDir))
            {
                strLogDir = DefaultLoggingDirectory;
            }

            strLogDir = strLogDir.TrimEnd(Path.DirectorySeparatorChar);
            strLogDir += Path.DirectorySeparatorChar;
            Logger.SetLogFilePath(strLogDir + MMServiceName + ".log", true);

            int nLogLevel = xmlMessage.GetConfigParamInt("LoggingLevel");
            Logger.SetLoggingLevel(nLogLevel);

            UpdateLogFormatAndLogDirectory(ModuleSettings);

            return true;
        }

		/// <summary>
		/// Sets queue hosts from the configuration or the field defaults, queue names from the
		/// fields, initialises the communicator and starts the spooler. A spooler start failure
		/// writes an event log entry and returns false.
		/// </summary>
		private bool ConfigureMSMQ(CXMLMessage xmlMessage, bool bServiceStart)
		{
			string strMsqHost = xmlMessage == null ? null : xmlMessage.GetConfigParamString("MSMQHost");
			string strMsqConfigHost = xmlMessage == null ? null : xmlMessage.GetConfigParamString("MSMQConfigHost");
			ModuleCommunicator.MSMQHost = string.IsNullOrEmpty(strMsqHost) ? m_strMSMQHost : strMsqHost;
			ModuleCommunicator.MSMQConfigHost = string.IsNullOrEmpty(strMsqConfigHost) ? m_strMSMQConfigHost : strMsqConfigHost;

			ModuleCommunicator.MSMQName = m_strMSMQName;
			ModuleCommunicator.MSMQConfigName = m_strMSMQConfigName;
			ModuleCommunicator.Init();

			try
			{
				StartMainServiceSpooler();
			}
			catch (Exception ex)
			{
				WriteEventLogEntry(string.Format(StringTable.ERROR_MSMQ_INIT, (ex).Message), EventLogEntryType.Error);
				Logger.LogWarn(this, "Init", "", string.Format(StringTable.ERROR_MSMQ_INIT, (ex).Message));
				return false;
			}

			return true;
		}

        /// <summary>
        /// Turns the configuration into sub services. Module-wide properties are written onto this
        /// instance. Each list member from 1 up to the first missing id gets a new instance with
        /// its ID, GUID, name, active flag, logging level and properties, and the operation derived
        /// against the existing service with that ID selects add, modify, delete or clean-up. At
        /// start, predefined services are added and stale database items removed unless new GUIDs
        /// had to be saved.
        /// </summary>
        private bool ConfigureService(CXMLMessage xmlMessage, bool bServiceStart, ModuleConfigurationUpdate configUpdate)
        {
            if (!GlobalPropertiesFromMessage(ref xmlMessage))
                return false;

            ModuleConfiguration moduleConfig = new ModuleConfiguration();
            moduleConfig.FromConfigMessage(xmlMessage);
            moduleConfig.WriteObjectProperties(this);

            bool bConfigChanged = false;

            for (int i = 1; i < 1000; i++)
            {
                int nID = xmlMessage.GetConfigListItemID(MMServiceName, "Services", i);
                if (nID == -1)
                    break;

                // Members without a GUID get a new one written into the message; the changed
                // configuration is saved at the end so the GUID persists.
                Guid serviceID = xmlMessage.GetConfigListItemGuid(MMServiceName, "Services", i);
                if (serviceID == Guid.Empty)
                {
                    serviceID = Guid.NewGuid();
                    xmlMessage.SetConfigListItemGuid(MMServiceName, "Services", i, serviceID);
                    bConfigChanged = true;
                }

                SubService subService = GetNewSubService();
                if (subService == null)
                    continue;

                subService.MainModule = this;
                subService.ID = nID;
                subService.ServiceID = serviceID;

                subService.Name = xmlMessage.GetConfigListItemString(MMServiceName, "Services", i, "Name");
                // Only an Active value of exactly 1 activates the service.
                subService.IsActive = xmlMessage.GetConfigListItemInt(MMServiceName, "Services", i, "Active").Equals(1);

                int nLoggingLevel = (int)Logger.LoggingLevel;
                if (m_bLoggingLevelPerSubService)
                {
                    // A negative per-service level falls back to the module level.
                    nLoggingLevel = xmlMessage.GetConfigListItemInt(MMServiceName, "Services", i, "LoggingLevel");
                    if (nLoggingLevel < 0)
                        nLoggingLevel = (int)Logger.LoggingLevel;
                }
                subService.m_ServiceLogger.SetLoggingLevel(nLoggingLevel);

                NameValueCollection subServiceConfiguration = subService.GetProperties();
                foreach (string strParam in subServiceConfiguration.AllKeys)
                {
                    // Property values are looked up by service name; a missing value becomes an
                    // empty string.
                    string strValue = xmlMessage.GetConfigListItemString(MMServiceName, "Services", "Name", subService.Name, strParam);
                    subServiceConfiguration[strParam] = strValue == null ? "" : strValue;
                }

                ModifyOperation modify = moduleConfig.GetModifyOperationOfListMember("Services", i, subService, GetSubService(nID));
                if (modify != ModifyOperation.None)
                {
                    if (modify == ModifyOperation.Modify)
                    {
                        SubService serviceOld = GetSubService(subService.ID);
                        BeforeModifyService(serviceOld, subService);
                    }

                    subService.SetProperties(subServiceConfiguration);
                    moduleConfig.WriteObjectPropertiesFromListMember(subService, "Services", i);

                    try
                    {
                        if (modify == ModifyOperation.Add)
                        {
                            UpdateLogFormatAndLogDirectory(subService);
                            if (configUpdate != null)
                            {
                                Logger.LogDebug("Applying configuration update (add)...");
                                var updateFiles = ModuleDataManager.GetModuleConfigurationUpdateFiles(configUpdate.ID, subService.ServiceID.ToString());
                                if (updateFiles != null && updateFiles.Count > 0)
                                {
                                    Logger.LogDebug($"Files to update: {string.Join(", ", updateFiles.Select(f => f.Name).ToArray())}");
                                    subService.SetModuleConfigurationFiles(updateFiles);
                                }
                            }
                            else
                            {
                                Logger.LogDebug("Applying configuration (add)...");
                            }

                            subService.AfterConfigure(bServiceStart);
                            AddService(subService, bServiceStart);
                        }
                        else if (modify == ModifyOperation.Modify)
                        {
                            SubService oldService = GetSubService(subService.ID);
                            // The modified service keeps the old instance's logger so it continues
                            // the same log.
                            subService.m_ServiceLogger = oldService.m_ServiceLogger;

                            UpdateLogFormatAndLogDirectory(subService);
                            if (configUpdate != null)
                            {
                                Logger.LogDebug("Applying configuration update (modify)...");
                                var updateFiles = ModuleDataManager.GetModuleConfigurationUpdateFiles(configUpdate.ID, subService.ServiceID.ToString());
                                if (updateFiles != null && updateFiles.Count > 0)
                                {
                                    Logger.LogDebug($"Files to update: {string.Join(", ", updateFiles.Select(f => f.Name).ToArray())}");
                                    subService.SetModuleConfigurationFiles(updateFiles);
                                }
                            }
                            else
                            {
                                Logger.LogDebug("Applying configuration (modify)...");
                            }

                            subService.AfterConfigure(bServiceStart);
                            EditService(subService.ID, subService);
                        }
                        else if (modify == ModifyOperation.Delete)
                        {
                            DeleteService(subService.ID);
                        }
                        else
                        {
                            // For any other operation the unused new instance only cleans up.
                            subService.CleanUp();
                        }
                    }
                    catch (LicenseRestrictionException ex)
                    {
                        // At start a license overflow leaves the service configured but stopped;
                        // during a live change it propagates so the request reports the
                        // restriction.
                        if (!bServiceStart)
                            throw ex;
                    }
                }
            }

            if (bServiceStart)
            {
                // Predefined services are added on each start after the configured ones.
                ISubServicePredefined[] predefinedSubServices = GetPredefinedSubServices();
                if (predefinedSubServices != null)
                {
                    foreach (ISubServicePredefined subService in predefinedSubServices)
                    {
                        if (subService is SubService)
                        {
                            (subService as SubService).MainModule = this;
                            UpdateLogFormatAndLogDirectory(subService as SubService);
                            (subService as SubService).AfterConfigure(bServiceStart);
                            AddService(subService as SubService, bServiceStart);
                        }
                    }
                }
            }

            // New GUIDs force a save; otherwise a start removes database items of services that no
            // longer exist.
            if (bConfigChanged)
            {
                SaveConfiguration();
            }
            else if (bServiceStart)
            {
                DeleteRemovedModuleConfigurationItems();
            }


            return true;
        }

        #endregion

        #region SaveConfiguration
        /// <summary>
        /// Rewrites the configuration file from the live state and mirrors it to the database.
        /// Logging, queue hosts and global properties are written, the service list is rebuilt from
        /// the current sub services, and with bCreateConfigurationUpdates the difference to the
        /// previous file becomes updates for other servers. Returns false when the file cannot be
        /// read or written.
        /// </summary>
        public bool SaveConfiguration(bool bCreateConfigurationUpdates)
		{
			lock (m_synchConfigure)
			{
				string strXpath = "";
				CXMLMessage xmlMessage = new CXMLMessage();
				if (!xmlMessage.LoadFromFile(ConfigFilePath)) 
					return false;

				CXMLMessage xmlMessageUnchanged = new CXMLMessage(xmlMessage);

				int nLogLevel = 0;
				// The level is stored as its numeric value, or 0 when logging is off; Enum.Format
				// with "d" gives the number as text.
				if (Logger.EnableLogging) nLogLevel = int.Parse(Enum.Format(typeof(CTraceLogger.ELoggingLevel), Logger.LoggingLevel, "d"));
				xmlMessage.SetConfigParamInt("LoggingLevel", nLogLevel);
				xmlMessage.SetConfigParamString("LoggingDir", Logger.LoggingDir);
				xmlMessage.SetConfigParamString("MSMQHost", ModuleCommunicator.MSMQHost);
				xmlMessage.SetConfigParamString("MSMQConfigHost", ModuleCommunicator.MSMQConfigHost);
				
				GlobalPropertiesToMessage(ref xmlMessage);
				
				
				// clean up services
				strXpath = "mm_message/mm_config[@group=\"{0}\"]/param[@type=\"LIST\"]/value";
				// All list members are removed and rebuilt, so deleted services disappear from the
				// file.
				xmlMessage.RemoveAllElements(string.Format(strXpath, MMServiceName), "list_member");

				ModuleConfiguration moduleConfig = new ModuleConfiguration();
				moduleConfig.ReadObjectProperties(this);

				lock (m_ListSubServices)
				{
					XmlDocument doc = xmlMessage.GetXmlDocument();

					int nPos = 1;
					foreach (SubService service in m_ListSubServices)
					{
						ISubServicePredefined predefinedService = service as ISubServicePredefined;

						// do not save operating sub services of module.
						if (predefinedService != null)
						{
							// Predefined services that are not configurable stay out of the file.
							if (!predefinedService.IsConfigurable)
								continue;
						}

						// IDs are renumbered by list position, e.g. after deleting ID 2 from
						// services 1, 2 and 3 the others are saved as 1 and 2.
						service.ID = nPos++;
						moduleConfig.ReadObjectPropertiesIntoListMember(service, "Services", service.ID);

						XmlElement xmlList = doc.CreateElement("list_member");
						xmlList.SetAttribute("id", service.ID.ToString());
						xmlList.SetAttribute("guid", service.ServiceID.ToString());

						NameValueCollection attr = service.GetAttributes();
						foreach (String strKey in attr.AllKeys)
						{
							xmlList.SetAttribute(strKey, attr[strKey]);
						}

						NameValueCollection properties = service.GetProperties();
						if (m_bLoggingLevelPerSubService)
							properties.Add("LoggingLevel", ((int)service.Logger.LoggingLevel).ToString());

						foreach (String strKey in properties.AllKeys)
						{
							moduleConfig.SetValue("Services", service.ID, strKey, properties[strKey]);
						}

						strXpath = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value";
						// The new member is appended under the Services value of this module's
						// group.
						doc.DocumentElement.SelectSingleNode("self::" + string.Format(strXpath, MMServiceName), xmlMessage.XmlNamespaceManager).AppendChild(xmlList);
					}

					moduleConfig.ToConfigMessage(xmlMessage);
				}

				if (bCreateConfigurationUpdates)
                {
                    var updateMessage = ModuleConfiguration.CreateConsistentConfigurationUpdateMessage(xmlMessageUnchanged, xmlMessage, ConfigurationUpdateModes.All);
                    CreateConfigurationUpdates(updateMessage);
                }

                CleanUpConfigFile(xmlMessage);
                SaveConfigurationInDatabase(xmlMessage, true);

                return xmlMessage.SaveToFile(ConfigFilePath);
			}
		}

        public bool SaveConfiguration()
        {
            return SaveConfiguration(false);
        }

        /// <summary>
        /// Removes the operation attribute from each list member so add or modify marks are not
        /// saved; stops at the first member without an id.
        /// </summary>
        private void CleanUpConfigFile(CXMLMessage xmlMessage)
        {
            for (int i = 1; i < 1000; i++)
            {
                string strXpathPattern = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]/@id";
                int subServiceId = xmlMessage.GetNodeIntValue(string.Format(strXpathPattern, MMServiceName, i));
                if (subServiceId == -1)
                    break;

                strXpathPattern = "mm_message/mm_config[@group=\"{0}\"]/param[@name=\"Services\"]/value/list_member[{1}]/@operation";
                xmlMessage.RemoveNode(string.Format(strXpathPattern, MMServiceName, i));
            }
        }
        #endregion

        #region Local Configuration
        /// <summary>
        /// Loads a configuration from the database. First it repeats the settings request until
        /// settings with a connection string arrive, waiting without timeout. It then tries up to
        /// ten times, five seconds apart, to connect and find this server's instance. This server's
        /// valid configuration wins; otherwise the first valid one of another server is used, with
        /// the update-requested flag set and, unless the module keeps services running, all
        /// services deactivated. Errors are logged and give false.
        /// </summary>
        private bool LoadConfigurationFromDatabase(ref CXMLMessage xmlConfig, out bool bIsForThisServer)
        {
            bIsForThisServer = false;

            try
            {
                while (ModuleSettings == null || string.IsNullOrEmpty(ModuleSettings.DBConnectionString))
                {
                    m_eventModuleSettingsReceived.Reset();
                    // Each round records a new request time so HandleModuleSettings parses the
                    // reply to this request.
                    m_dtModuleSettingsRequestSent = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                    var request = Evtaria.Common.ModuleSettings.ModuleSettings.CreateModuleSettingsRequest(GetServiceFrom(true), GetModuleInformation());
                    request.PutNode("mm_message/mm_header/@priority", "2");

                    ModuleCommunicator.SendMessage(request);

                    Logger.LogInfo(this, "LoadConfigurationFromDatabase", MMServiceName, "Module settings required. Request was sent to server, waiting for response...");
                    int nWaitStatus = WaitHandle.WaitAny(new WaitHandle[] { m_eventShutDown, m_eventModuleSettingsReceived});
                    if (nWaitStatus == 0)
                    {
                        Logger.LogInfo(this, "LoadConfigurationFromDatabase", MMServiceName, "Receive shut down event. Aborting start procedure.");
                        return false;
                    }

                    // Settings without a connection string are accepted, but the loop asks again.
                    if (string.IsNullOrEmpty(ModuleSettings.DBConnectionString))
                    {
                        Logger.LogWarn(this, "LoadConfigurationFromDatabase", MMServiceName, "Module settings received but Database connection string is invalid.");
                    }
                }

                int nMyInstanceID = 0;
                Exception ex = null;
                for (int i = 1; i <= 10; i++)
                {
                    try
                    {
                        // Each attempt re-opens the connection and reads this server's instance
                        // row.
                        if (!BaseDataManager.SetDatabaseConnection(ModuleSettings.DBConnectionString, true))
                            throw new ModuleException("Database connection invalid.");

                        Evtaria.DataAccess.EA.Database.Instance myInstance = KernelInstanceDataManager.GetCurrentServerInstance();
                        if (myInstance == null)
                            throw new ModuleException("Invalid Server instance in database.");
                        else
                        {
                            nMyInstanceID = myInstance.ID;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        Logger.LogWarn(this, "LoadConfigurationFromDatabase", MMServiceName, "Cannot access database in attempt {0}/10: {1} Trying again in 5 seconds...", i, e.Message);
                        if (m_eventShutDown.WaitOne(5000))
                        {
                            Logger.LogInfo(this, "LoadConfigurationFromDatabase", MMServiceName, "Receive shut down event. Aborting start procedure.");
                            return false;
                        }
                    }
                }

                // After ten failed attempts the last error is rethrown and reaches the outer
                // handler, which logs it and returns false.
                if (nMyInstanceID == 0)
                {
                    if (ex != null)
                        throw ex;

                    return false;
                }

                int nLoadInstanceID = 0;
                string strLoadHostname = "";
                bool bLoadedValidConfig = false;
                foreach (Evtaria.DataAccess.EA.Database.ModuleConfiguration config in ModuleDataManager.GetModuleConfigurations(ModuleID))
                {
                    if (config.ServerID == nMyInstanceID && xmlConfig.LoadFromString(config.Configuration) && xmlConfig.IsValid())
                    {
                        bIsForThisServer = true;
                        m_bConfigruationUpdateRequested = (config.ConfigurationOptions & ModuleConfigurationOptions.ConfigurationUpdateRequested) == ModuleConfigurationOptions.ConfigurationUpdateRequested;
                        // For this server's own row, its update-requested option decides whether
                        // the server still waits for an update.
                        return true;
                    }

                    // The first valid configuration of any server is remembered as fallback while
                    // the loop looks for this server's own.
                    if (!bLoadedValidConfig && xmlConfig.LoadFromString(config.Configuration) && xmlConfig.IsValid())
                    {
                        bLoadedValidConfig = true;
                        nLoadInstanceID = config.ServerID ?? 0;
                        strLoadHostname = config.Instance.HostName;
                    }
                }

                if(bLoadedValidConfig)
                {
                    Logger.LogInfo(this, "LoadConfigurationFromDatabase", MMServiceName, "No configuration for this server in database found. Loading configuration of server='{0}' id={1} from database...", strLoadHostname, nLoadInstanceID);
                    m_bConfigruationUpdateRequested = true;

                    // ... For clustered environments set all service to inactive
                    if (!Flags.HasFlag(MainModuleFlags.KeepSubServicesRunningOnConfigFromOtherServer))
                    {
                        // Set all services to inactive
                        for (int i = 1; i < 1000; i++)
                        {
                            // Sets Active to 0 on members 1 to 999 until one is missing.
                            if (!xmlConfig.SetConfigListItemInt(MMServiceName, "Services", i, "Active", 0))
                            {
                                break;
                            }
                        }

                        Logger.LogInfo(this, "LoadConfigurationFromDatabase", MMServiceName, "Change all services to inactive and wait until other active server provides a configuration update with correct encrypted secure parameters.");
                    }
                }

                return bLoadedValidConfig;
            }
            catch(Exception ex)
            {
                Logger.LogError(this, "LoadConfigurationFromDatabase", MMServiceName, "Error loading configuration from database: {0}", Logger.FormatExceptionLogString(ex));
                return false;
            }
        }

        /// <summary>
        /// Stores the configuration as this server's row for the module. While an update is
        /// requested the update-requested option is combined into the row, otherwise it is
        /// subtracted. With bUpdateConfigItems a status item per sub service is written too,
        /// including its files only when the service is OK; a module without sub services updates
        /// its own status instead.
        /// </summary>
        private bool SaveConfigurationInDatabase(CXMLMessage xmlConfig, bool bUpdateConfigItems)
        {
            try
            {
                int nInstanceID = KernelInstanceDataManager.GetCurrentServerInstance().ID;
                Evtaria.DataAccess.EA.Database.ModuleConfiguration config = new Evtaria.DataAccess.EA.Database.ModuleConfiguration();
                config.ModuleID = ModuleID;
                config.ServerID = nInstanceID;
                config.ConfigurationOptions = ModuleConfigurationOptions.ConfigurationUpdateRequested;
                config.Configuration = xmlConfig.GetXml();
                config.Timestamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                var mode = FlagsEditMode.None;
                if (m_bConfigruationUpdateRequested)
                {
                    // Activate all update flags
                    mode = FlagsEditMode.Combine;
                }
                else
                {
                    // Change all updates to done (so that they are removed when the servers pull them)
                    mode = FlagsEditMode.Subtract;
                }
                ModuleDataManager.UpdateModuleConfiguration(config, mode);

                if (bUpdateConfigItems)
                {
                    List<ModuleConfigurationItem> serviceInfos = new List<ModuleConfigurationItem>();
                    // A null factory result marks a module without sub services.
                    if (GetNewSubService() == null)
                    {
                        UpdateServiceStatus();
                    }
                    else
                    {
                        lock (m_ListSubServices)
                        {
                            foreach (SubService subService in m_ListSubServices)
                            {
                                var statusInfo = CreateModuleConfigurationItem(subService, subService.ServiceStatus, subService.ServiceStatus.ServiceHealth == ServiceHealths.OK);
                                serviceInfos.Add(statusInfo);
                                Logger.LogDebug(this, "SaveConfigurationInDatabase", MMServiceName, "Updating service status in database for service='{0}' id={1} service_id={2} status={3}...", subService.Name, subService.ID, statusInfo.ServiceID, statusInfo.Status);
                            }
                        }
                    }

                    // Database item writes are serialised on this instance, as in
                    // OnNewServiceStatus.
                    lock (this)
                    {
                        ModuleDataManager.UpdateModuleConfigurationItems(serviceInfos, ModuleID, nInstanceID);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "SaveConfigurationInDatabase", MMServiceName, "Error saving configuration in database: {0}", Logger.FormatExceptionLogString(ex));
                return false;
            }
        }

        /// <summary>
        /// Builds a database status item for a sub service. The queue figure is stored plus queued
        /// messages while the service is OK, starting or warning, and -1 otherwise; configuration
        /// files are attached when bWithFiles is set.
        /// </summary>
        private ModuleConfigurationItem CreateModuleConfigurationItem(SubService subService, ServiceStatus statusNew, bool bWithFiles)
        {
            int nQueueStatus = -1;
            if (statusNew.ServiceHealth == ServiceHealths.OK || statusNew.ServiceHealth == ServiceHealths.Starting || statusNew.ServiceHealth == ServiceHealths.Warning)
                nQueueStatus = subService.MessagesStored + subService.MessagesInQueue;

            var statusInfo = CreateModuleConfigurationItem(subService.Name, subService.ServiceID.ToString(), subService.IsActive, statusNew, nQueueStatus);
            statusInfo.UpdateFiles = bWithFiles;
            if (statusInfo.UpdateFiles)
            {
                var files = subService.GetModuleConfigurationFiles();
                if (files != null)
                    statusInfo.ModuleConfigurationItemFiles.AddRange(files.Select(f => new ModuleConfigurationItemFile() { FileContent = f, Options = 0 }));
            }

            return statusInfo;
        }

        /// <summary>
        /// Common item fields; the status description is stored in English and German.
        /// </summary>
        private ModuleConfigurationItem CreateModuleConfigurationItem(string strName, string strServiceID, bool bIsActive, ServiceStatus statusNew, int nQueueStatus)
        {
            return new ModuleConfigurationItem()
            {
                ModuleID = ModuleID,
                ServerID = KernelInstanceDataManager.GetCurrentServerInstance().ID,
                ServiceID = strServiceID,
                Name = strName,
                IsActive = bIsActive,
                Status = statusNew.ServiceHealth.ToString(),
                StatusCode = (int)statusNew.ServiceHealth,
                ErrorCode = statusNew.ErrorCode,
                StatusDescription = statusNew.ToString(ResourceManager, CultureInfo.GetCultureInfo("en-US")),
                StatusDescription_DE = statusNew.ToString(ResourceManager, CultureInfo.GetCultureInfo("de-DE")),
                QueueStatus = nQueueStatus,
                LastStatusUpdate = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                Options = 0,
            };
        }

        /// <summary>
        /// Deletes this server's status items whose service GUID is not in the current list; with
        /// an empty list nothing is deleted.
        /// </summary>
        protected virtual void DeleteRemovedModuleConfigurationItems()
        {
            List<string> lstStringIDs;
            lock (m_ListSubServices)
                lstStringIDs = m_ListSubServices.Cast<SubService>().Select((s) => { return s.ServiceID.ToString(); }).ToList();
            if (lstStringIDs.Any())
            {
                int nInstanceID = KernelInstanceDataManager.GetCurrentServerInstance().ID;
                ModuleDataManager.DeleteModuleConfigurationItemsExcept(ModuleID, nInstanceID, lstStringIDs);
            }
        }

        /// <summary>
        /// Re-sends the module status: Error while inactive, otherwise a copy of the current
        /// status, so SetServiceStatus applies its filters and database update.
        /// </summary>
        protected virtual void UpdateServiceStatus()
        {
            if (!IsActive)
            {
                SetServiceStatus(ServiceHealths.Error);
            }
            else if (ServiceStatus != null)
            {
                SetServiceStatus(new ServiceStatus(ServiceStatus));
            }
        }

        public ServiceStatus ServiceStatus { get; private set; }

        public virtual string ServiceStatusToString()
        {
            return ServiceStatusToString(null);
        }

        public virtual string ServiceStatusToString(CultureInfo culture)
        {
            return ServiceStatus.ToString(ResourceManager, culture ?? CultureInfo.CurrentCulture);
        }

        public void SetServiceStatus(ServiceHealths serviceHealth)
        {
			SetServiceStatus(new ServiceStatus(serviceHealth));
		}

        public void SetServiceStatus(ServiceHealths serviceHealth, string strMessageStringTableKey, params object[] formatParameters)
        {
            SetServiceStatus(new ServiceStatus(serviceHealth, strMessageStringTableKey, formatParameters));
        }

        public void SetServiceStatus(ServiceHealths serviceHealth, Exception ex, string strMessageStringTableKey, params object[] formatParameters)
        {
            SetServiceStatus(new ServiceStatus(serviceHealth, ex, strMessageStringTableKey, formatParameters));
        }

        /// <summary>
        /// Sets the module status with noise suppression: a change from Error to Starting is
        /// ignored within five minutes of the error, a repeated Error is ignored, and an identical
        /// non-error status is ignored within five minutes. An error at minute 0 blocks Starting at
        /// minute 3 but not at minute 6. Accepted statuses go to OnNewServiceStatus with the old
        /// status before being stored and logged.
        /// </summary>
        public void SetServiceStatus(ServiceStatus status)
        {
            if (status == null)
                return;

            lock (this)
            {
                // Prevent all unimportant status changes
                if (this.ServiceStatus != null)
                {
                    if (this.ServiceStatus.ServiceHealth == ServiceHealths.Error && status.ServiceHealth == ServiceHealths.Starting)
                    {
                        // don't set to starting until explicit "ok" for configured time
                        if (this.ServiceStatus.Timestamp.AddMilliseconds(5 * 60 * 1000).CompareTo(DateTime.UtcNow) > 0)
                        {
                            // Don't set too early
                            return;
                        }
                    }

                    if(this.ServiceStatus.ServiceHealth == status.ServiceHealth && this.ServiceStatus.ServiceHealth == ServiceHealths.Error)
                    {
                        // Status Non_Working has already been set, so return early
                        return;
                    }

                    if (this.ServiceStatus.ServiceHealth == status.ServiceHealth && this.ServiceStatus.ServiceHealth != ServiceHealths.Error && this.ServiceStatus.ToString() == status.ToString())
                    {
                        if(this.ServiceStatus.Timestamp.AddMilliseconds(5 * 60 * 1000).CompareTo(DateTime.UtcNow) > 0)
                        {
                            // don't repeat the same message within 5 minutes
                            return;
                        }
                    }
                }

                OnNewServiceStatus(null, this.ServiceStatus, status);

                if (this.ServiceStatus != status)
                {
                    // Log Information
                    string strOldStatus = this.ServiceStatus == null ? null : this.ServiceStatus.ToString();
                    string strNewStatus = status.ToString();
                    this.ServiceStatus = status;

                    // Always log during start
                    if (strOldStatus == null)
                    {
                        Logger.LogInfo(this, "SetServiceStatus", string.Empty, string.Format("Setting Service Status to '{0}'.", strNewStatus));
                    }
                    else if (strOldStatus != strNewStatus)
                    {
                        Logger.LogInfo(this, "SetServiceStatus", string.Empty, string.Format("Changing Service Status from '{0}' to '{1}'.", strOldStatus, strNewStatus));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the status to the database and, when health changed or an Error code changed,
        /// sends an info message. Sub service items attach files only on a change into OK. A
        /// description equal to the bare health name is replaced by the exception text or a
        /// formatted health text; an error code of zero is taken from the exception, else -1 for
        /// Error and 4300 otherwise.
        /// </summary>
        internal void OnNewServiceStatus(SubService subService, ServiceStatus statusOld, ServiceStatus statusNew)
        {
            if (statusNew == null)
                return;

            try
            {
                // update status in database
                var item = subService == null ? CreateModuleConfigurationItem(this.MMServiceName, null, IsActive, statusNew, 0) : CreateModuleConfigurationItem(subService, statusNew, statusNew.ServiceHealth == ServiceHealths.OK && statusOld.ServiceHealth != ServiceHealths.OK);
                if (subService != null)
                {
                    Logger.LogDebug(this, "UpdateServiceStatus", MMServiceName, "Updating service status in database for service='{0}' id={1} service_id={2} status={3}...", subService.Name, subService.ID, item.ServiceID, item.Status);
                }

                lock (this)
                {
                    ModuleDataManager.UpdateModuleConfigurationItem(item);
                }
            }
            catch (Exception ex)
            {
                if (subService != null)
                    Logger.LogError(this, "UpdateServiceStatus", MMServiceName, "Error updating service status for service '{0}' in database: {1}", subService.Name, Logger.FormatExceptionLogString(ex));
                else
                    Logger.LogError(this, "UpdateServiceStatus", MMServiceName, "Error updating service status in database: {0}", Logger.FormatExceptionLogString(ex));
            }

            if (statusOld == null || statusOld.ServiceHealth != statusNew.ServiceHealth || (statusNew.ServiceHealth == ServiceHealths.Error && statusOld.ErrorCode != statusNew.ErrorCode))
            {
                string strDescription = statusNew.ToString(ResourceManager);
                if (strDescription == statusNew.HealthToString(ResourceManager))
                {
                    if (statusNew.LastException != null)
                        strDescription = Logger.FormatExceptionLogString(statusNew.LastException);
                    else if (statusNew.ErrorCode != 0)
                        strDescription = string.Format(StringTable.SERVICE_NEW_STATUS_WITH_ERRORCODE, statusNew.HealthToString(ResourceManager), statusNew.ErrorCode);
                    else
                        strDescription = string.Format(StringTable.SERVICE_NEW_STATUS, statusNew.HealthToString(ResourceManager));
                }

                int nErrorCode = statusNew.ErrorCode;
                if (nErrorCode == 0)
                {
                    if (statusNew.LastException != null && statusNew.LastException is CommonApplicationException)
                        nErrorCode = (statusNew.LastException as CommonApplicationException).ErrorCode;

                    if (nErrorCode == 0)
                    {
                        if (statusNew.ServiceHealth == ServiceHealths.Error)
                            nErrorCode = -1; // generic error
                        else
                            nErrorCode = 4300; // default infomessages
                    }
                }

                string eventType = statusNew.ServiceHealth == ServiceHealths.Error ? "error" : (statusNew.ServiceHealth == ServiceHealths.Warning ? "warning" : "information");
                bool bServiceStatusChanged = statusOld == null || statusOld.ServiceHealth != statusNew.ServiceHealth;
                SendInfoMessage(GetServiceFrom(subService, true), eventType, strDescription, nErrorCode, statusNew, bServiceStatusChanged);
            }
        }
        #endregion

        /// <summary>
        /// Replaces the message with its XSL transform when a transformation file is set.
        /// </summary>
        private void TransformConfiguration(ref CXMLMessage xmlConfigMessage)
        {
            string strXsltFile = ConfigTransformationFile;
            if (string.IsNullOrEmpty(strXsltFile)) 
                return;

            XslTransformer transformer = new XslTransformer(strXsltFile, true);
            xmlConfigMessage = transformer.TransformXml(xmlConfigMessage);
        }

        /// <summary>
        /// Builds one configuration update per other server in the database. An update interval of
        /// zero or less only sets the timer to one minute and creates nothing; otherwise the timer
        /// follows the interval in seconds. Servers with this machine's host name or without public
        /// key are skipped. Each update holds a copy of the configuration with secure parameters
        /// re-encrypted for that server, plus files of added or modified services. Failures are
        /// logged per server.
        /// </summary>
        public void CreateConfigurationUpdates(CXMLMessage xmlConfigMessage)
        {
            CryptHelper cryptHelper = new CryptHelper(true);

            lock (m_syncConfigurationUpdates)
            {
                try
                {
                    Evtaria.DataAccess.EA.Database.Module module = ModuleDataManager.GetModule(ModuleID);
                    if (module == null) 
                        throw new ModuleException($"Module '{MMServiceName}' not found in database.");

                    if (module.ConfigurationUpdateInterval <= 0)
                    {
                        m_timerCheckAndApplyConfigurationUpdates.Change(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
                        return;
                    }
                    else
                    {
                        m_timerCheckAndApplyConfigurationUpdates.Change(TimeSpan.FromSeconds(module.ConfigurationUpdateInterval), TimeSpan.FromSeconds(module.ConfigurationUpdateInterval));
                    }

                    List<DataAccess.EA.Database.Instance> serverInfos = KernelInstanceDataManager.GetKernelInstances();
                    foreach (DataAccess.EA.Database.Instance serverInfo in serverInfos)
                    {
                        // This server is recognised by comparing host names case-insensitively.
                        if (serverInfo.HostName.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase))
                            continue;

                        if (string.IsNullOrEmpty(serverInfo.PublicKey))
                        {
                            Logger.LogWarn(this, "CreateConfigurationUpdates", MMServiceName, "Cannot create configuration update for server {0}. No public key found in database.", serverInfo.HostName);
                            continue;
                        }

                        try
                        {
                            Logger.LogDebug(this, "CreateConfigurationUpdates", MMServiceName, "Creating configuration update for server {0}...", serverInfo.HostName);

                            CXMLMessage xmlMessage = new CXMLMessage(xmlConfigMessage);

                            try
                            {
                                // The stored key holds the RSA parameters in its first 148 bytes
                                // and a signature in the rest; the signature must verify against
                                // the key embedded here before the server key is used.
                                byte[] arrPublicKeyBytes = Convert.FromBase64String(serverInfo.PublicKey);
                                string strRSAParameters = Convert.ToBase64String(arrPublicKeyBytes, 0, 148);
                                string strSignature = Convert.ToBase64String(arrPublicKeyBytes, 148, arrPublicKeyBytes.Length - 148);

                                if (!cryptHelper.VerifySignature("BgIAAAAkAABSU0ExAAIAAAEAAQDZWTC57jTjor3C87Oxx4H5Allc+bFX123DCL3YKPfJbexfGkJ1AmEiB7XcPLhRLMIE8FT7noVmGlDfFoxoQEup", strRSAParameters, strSignature))
                                    throw new ModuleException("Signature could not be verified.");

                                RSACryptoServiceProvider publicKey = cryptHelper.GetRSAKeys(strRSAParameters);
                                if (publicKey == null)
                                    throw new CryptographicException("Could not create RSA Provider from public key.");

                                lock (m_ListSubServices)
                                {
                                    ModuleConfiguration.ReEncryptSecureParamsToCSP(xmlMessage, this, "Services", m_ListSubServices, publicKey);
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new ModuleException(string.Format("Public Key of Server '{0}' is invalid: {1}", serverInfo.HostName, ex.Message), ex);
                            }

                            var configUpdate = new ModuleConfigurationUpdate()
                            {
                                ServerID = serverInfo.ID,
                                ModuleID = module.ID,
                                Configuration = xmlMessage.GetXml(),
                                TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                                Options = 0,
                            };
                            configUpdate.SetStatus(ModuleConfigurationUpdateStatus.New, "New");
                            configUpdate.ModuleConfigurationUpdateFiles.AddRange(GetModuleConfigurationUpdateFiles(xmlConfigMessage));

                            Logger.LogDebug(this, "CreateConfigurationUpdates", MMServiceName, "Inserting configuration update for server {0}...", serverInfo.HostName);
                            ModuleDataManager.InsertConfigurationUpdate(configUpdate, true);
                            Logger.LogDebug(this, "CreateConfigurationUpdates", MMServiceName, "Configuration update for server {0} successfully created.", serverInfo.HostName);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(this, "CreateConfigurationUpdates", MMServiceName, "Error creating configuration update for Server '{0}': {1}", serverInfo.HostName, Logger.FormatExceptionLogString(ex));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(this, "CreateConfigurationUpdates", MMServiceName, "Error creating configuration updates for other servers in database: {0}", Logger.FormatExceptionLogString(ex));
                }
            }
        }

        /// <summary>
        /// Collects the configuration files of services marked for add or modify in the message,
        /// tagged with the service GUID; IDs without a current service are skipped.
        /// </summary>
        protected virtual IEnumerable<ModuleConfigurationUpdateFile> GetModuleConfigurationUpdateFiles(CXMLMessage xmlConfigMessage)
        {
            var filesToTransmit = new List<ModuleConfigurationUpdateFile>();
            var mc = new ModuleConfiguration();
            mc.FromConfigMessage(xmlConfigMessage);
            var serviceIds = mc.GetListMemberIDsToModify("Services", ModifyOperation.Add | ModifyOperation.Modify);
            foreach (var serviceId in serviceIds)
            {
                var subService = GetSubService(serviceId);
                if (subService == null)
                    continue;

                var serviceFiles = subService.GetModuleConfigurationFiles();
                if (serviceFiles != null)
                    filesToTransmit.AddRange(serviceFiles.Select(f => new ModuleConfigurationUpdateFile() { FileContent = f, ServiceID = subService.ServiceID.ToString(), Options = 0 }));
            }

            return filesToTransmit;
        }

        /// <summary>
        /// Timer callback, also run before answering configuration requests. It first serves other
        /// servers that requested updates, re-times the timer from the database interval, then
        /// applies the first usable update for this server. Updates after an applied one are
        /// deleted; unusable ones are marked with XML, version, encryption or configuration errors.
        /// After success the pending-request flag is cleared and the configuration saved.
        /// </summary>
        public void CheckAndApplyConfigurationUpdates()
        {
            lock (m_syncConfigurationUpdates)
            {
                try
                {
                    int myInstanceID = KernelInstanceDataManager.GetCurrentServerInstance().ID;

                    Evtaria.DataAccess.EA.Database.Module module = ModuleDataManager.GetModule(ModuleID);
                    if (module == null) 
                        throw new ModuleException(string.Format("Module '{0}' not found in database.", MMServiceName));

                    // check all existing flags even if configuration update is not activated
                    CheckAndCreateRequestedConfigurationUpdates(module);

                    if (module.ConfigurationUpdateInterval <= 0)
                    {
                        m_timerCheckAndApplyConfigurationUpdates.Change(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
                        return;
                    }
                    else
                    {
                        m_timerCheckAndApplyConfigurationUpdates.Change(TimeSpan.FromSeconds(module.ConfigurationUpdateInterval), TimeSpan.FromSeconds(module.ConfigurationUpdateInterval));
                    }


                    Logger.LogDebug(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Checking for new configuration updates...");
                    List<ModuleConfigurationUpdate> configUpdates = ModuleDataManager.GetConfigurationUpdates(ModuleID, myInstanceID);
                    if (configUpdates.Count == 0)
                    {
                        Logger.LogDebug(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "No new configuration updates found.");
                        return;
                    }

                    Logger.LogDebug(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "{0} new configuration update(s) found. Trying to apply the update(s)...", configUpdates.Count);


                    CXMLMessage xmlConfigFromFile = new CXMLMessage();
                    if (!xmlConfigFromFile.LoadFromFile(ConfigFilePath)) 
                        return;

                    bool bConfigurationUpdateApplied = false;

                    List<int> configUpdateIdsToDelete = new List<int>();
                    List<ModuleConfigurationUpdate> configUpdatesWithErrorsToUpdate = new List<ModuleConfigurationUpdate>();
                    foreach (var configUpdate in configUpdates)
                    {
                        if (bConfigurationUpdateApplied)
                        {
                            Logger.LogInfo(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "An configuration update has been applied. Ignoring and deleting older configuration update with id={0}.", configUpdate.ID);
                            configUpdateIdsToDelete.Add(configUpdate.ID);
                            continue;
                        }

                        CXMLMessage xmlNewConfig = new CXMLMessage();

                        // load xml & check...
                        if (!xmlNewConfig.LoadFromString(configUpdate.Configuration) || !xmlNewConfig.IsValid())
                        {
                            Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Could not apply configuration update with id={0}: XML is invalid.", configUpdate.ID);
                            configUpdate.SetStatus(ModuleConfigurationUpdateStatus.XMLError, "Configuration XML invalid");
                            configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                            configUpdatesWithErrorsToUpdate.Add(configUpdate);
                            continue;
                        }

                        // Backward compatibility check for configuration version ids (configuration updates become invalid when new version is available)
                        if (!ModuleConfiguration.ConfigurationsParamsDescriptorEquals(xmlNewConfig, xmlConfigFromFile))
                        {
                            Logger.LogWarn(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Could not apply configuration update with id={0}: Configuration version is different.", configUpdate.ID);
                            configUpdate.SetStatus(ModuleConfigurationUpdateStatus.ConfigurationIncompatible, "Configuration XML incompatible");
                            configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                            configUpdatesWithErrorsToUpdate.Add(configUpdate);
                            continue;
                        }

                        // Re-Encrypt Secure Items
                        try
                        {
                            var cryptHelper = new CryptHelper(true);

                            lock (m_ListSubServices)
                            {
                                ModuleConfiguration.ReEncryptSecureParamsFromCSP(xmlNewConfig, cryptHelper.GetRSAKeysFromKeyStore("Enterprise Alert Configuration Keys", CspProviderFlags.UseExistingKey));
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Could not decrypt secure parameters of configuration update with id={0}: {1}", configUpdate.ID, Logger.FormatExceptionLogString(ex));
                            configUpdate.SetStatus(ModuleConfigurationUpdateStatus.EncryptionError, "Encryption Error");
                            configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                            configUpdatesWithErrorsToUpdate.Add(configUpdate);
                            continue;
                        }

                        // While this server waits for an update, every local service is marked for
                        // modify and ServiceModify is added to the mode, so all services take the
                        // incoming settings.
                        var mode = module.ModuleConfigurationUpdateMode;
                        if (m_bConfigruationUpdateRequested)
                        {
                            mode |= ConfigurationUpdateModes.ServiceModify;

                            // Ensure all services are updated with "modify" to ensure new configuration input flows (e.g. new input source, new VI etc.) are respected
                            for (int i = 1; i < 1000; i++)
                            {
                                if (!xmlConfigFromFile.SetConfigListItemOperation(MMServiceName, "Services", i,
                                    ModifyOperation.Modify.ToString().ToLower()))
                                {
                                    break;
                                }
                            }
                        }


                        // Create consitent configuration update message depending on configuration settings
                        xmlNewConfig = ModuleConfiguration.CreateConsistentConfigurationUpdateMessage(xmlConfigFromFile, xmlNewConfig, mode);

                        // Configure
                        if (!Configure(xmlNewConfig, false, configUpdate))
                        {
                            Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Error applying configuration update with id={0}: Configuration Error.", configUpdate.ID);
                            configUpdate.SetStatus(ModuleConfigurationUpdateStatus.ConfigurationError, "Configuration Error");
                            configUpdate.TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                            configUpdatesWithErrorsToUpdate.Add(configUpdate);
                            // A failed update reloads the full configuration to restore a working
                            // state.
                            LoadConfiguration();
                            continue;
                        }

                        // configuration update successfully applied
                        if(m_bConfigruationUpdateRequested)
                            Logger.LogInfo(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Configuration update was requested. Other server has provided the required configuration update and it has been applied successfully.");
                        else
                            Logger.LogInfo(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Configuration update with id={0} has been applied successfully.", configUpdate.ID);

                        bConfigurationUpdateApplied = true;
                        configUpdateIdsToDelete.Add(configUpdate.ID);
                    }

                    if (configUpdatesWithErrorsToUpdate.Count > 0)
                        ModuleDataManager.UpdateConfigurationUpdates(configUpdatesWithErrorsToUpdate);

                    if (configUpdateIdsToDelete.Count > 0)
                        ModuleDataManager.DeleteConfigurationUpdates(configUpdateIdsToDelete);

                    if (bConfigurationUpdateApplied)
                    {
                        m_bConfigruationUpdateRequested = false;
                        SaveConfiguration();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(this, "CheckAndApplyConfigurationUpdates", MMServiceName, "Error at loading and applying configuration updates: {0}", Logger.FormatExceptionLogString(ex));
                }
            }
        }

        /// <summary>
        /// Creates updates for servers whose configuration rows request one. Does nothing while
        /// this server waits for its own update, and stops when its own row is among the flagged
        /// ones. Each update carries this server's file with secure parameters re-encrypted for the
        /// target; the file is loaded once, for the first server that needs it.
        /// </summary>
        private void CheckAndCreateRequestedConfigurationUpdates(Evtaria.DataAccess.EA.Database.Module module)
        {
            if (m_bConfigruationUpdateRequested)
                return;

            CXMLMessage xmlConfigFromFile = null;
            CryptHelper cryptHelper = new CryptHelper(true);

            try
            {
                List<Evtaria.DataAccess.EA.Database.ModuleConfiguration> updatesRequested = ModuleDataManager.GetModuleConfigurationsWithOptions(module.ID, ModuleConfigurationOptions.ConfigurationUpdateRequested);
                foreach (var configUpdate in updatesRequested)
                {
                    var serverInfo = configUpdate.Instance;
                    // This server's own flagged row ends the run before any update is created from
                    // its configuration.
                    if (serverInfo.HostName.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        Logger.LogWarn(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Cannot create configuration updates for other servers. Own configuration needs to be updated by other servers first.");
                        return;
                    }

                    if (string.IsNullOrEmpty(serverInfo.PublicKey))
                    {
                        Logger.LogWarn(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Cannot create configuration update for server {0}. No public key found in database.", serverInfo.HostName);
                        continue;
                    }

                    if (xmlConfigFromFile == null)
                    {
                        xmlConfigFromFile = new CXMLMessage();
                        if (!xmlConfigFromFile.LoadFromFile(ConfigFilePath))
                        {
                            Logger.LogError(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Cannot create configuration updates for other servers. Own configuration could not be loaded.");
                            return;
                        }
                    }


                    try
                    {
                        Logger.LogInfo(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Creating configuration update for server {0}...", serverInfo.HostName);

                        CXMLMessage xmlMessage = new CXMLMessage(xmlConfigFromFile);

                        try
                        {
                            byte[] arrPublicKeyBytes = Convert.FromBase64String(serverInfo.PublicKey);
                            string strRSAParameters = Convert.ToBase64String(arrPublicKeyBytes, 0, 148);
                            string strSignature = Convert.ToBase64String(arrPublicKeyBytes, 148, arrPublicKeyBytes.Length - 148);

                            if (!cryptHelper.VerifySignature("BgIAAAAkAABSU0ExAAIAAAEAAQDZWTC57jTjor3C87Oxx4H5Allc+bFX123DCL3YKPfJbexfGkJ1AmEiB7XcPLhRLMIE8FT7noVmGlDfFoxoQEup", strRSAParameters, strSignature))
                                throw new ModuleException("Signature could not be verified.");

                            RSACryptoServiceProvider publicKey = cryptHelper.GetRSAKeys(strRSAParameters);
                            if (publicKey == null)
                                throw new CryptographicException("Could not create RSA Provider from public key.");

                            lock (m_ListSubServices)
                            {
                                ModuleConfiguration.ReEncryptSecureParamsToCSP(xmlMessage, this, "Services", m_ListSubServices, publicKey);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new ModuleException(string.Format("Public Key of Server '{0}' is invalid: {1}", serverInfo.HostName, ex.Message), ex);
                        }

                        var newConfigUpdate = new ModuleConfigurationUpdate()
                        {
                            ServerID = serverInfo.ID,
                            ModuleID = module.ID,
                            Configuration = xmlMessage.GetXml(),
                            TimeStamp = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow),
                            Options = 0,
                        };
                        newConfigUpdate.SetStatus(ModuleConfigurationUpdateStatus.New, "New");

                        Logger.LogInfo(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Inserting configuration update in database for server '{0}'...", serverInfo.HostName);
                        ModuleDataManager.InsertConfigurationUpdate(newConfigUpdate, true);
                        Logger.LogInfo(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Configuration update for server '{0}' successfully created.", serverInfo.HostName);

                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Error creating configuration update for server '{0}': {1}", serverInfo.HostName, Logger.FormatExceptionLogString(ex));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "CheckAndCreateRequestedConfigurationUpdates", MMServiceName, "Error creating configuration updates for other servers in database: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        #region Extenders

        /// <summary>
        /// Returns the extender folder, created if needed.
        /// </summary>
        public string GetExtenderAssembliesDirectory()
        {
            return IOHelper.CreateDirectory(BaseDirectory + EXTENDER_ASSEMBLIES_DIRECTORY_NAME + Path.DirectorySeparatorChar);
        }

        private DynamicObjectManager ModuleExtenderManager
        {
            get
            {
                if (m_ModuleExtenderManager == null)
                {
                    m_ModuleExtenderManager = new DynamicObjectManager(Logger, GetExtenderAssembliesDirectory(), null);
                }
                return m_ModuleExtenderManager;
            }
        }

        /// <summary>
        /// Finds the IModuleExtender types in the extender folder and loads one instance of each; a
        /// failed load is logged and the rest continue, while a scan error is reported as an error.
        /// </summary>
        private void LoadModuleExtenders()
        {
            try
            {
                string[] moduleExtenders = ModuleExtenderManager.GetAllDynamicObjectTypes<IModuleExtender>();
                if (moduleExtenders == null || moduleExtenders.Length == 0)
                    return;

                foreach (var moduleExtender in moduleExtenders)
                {
                    Logger.LogInfo(this, "LoadModuleExtenders", MMServiceName, "Loading module extender " + moduleExtender + "...");

                    IModuleExtender moduleExt = ModuleExtenderManager.LoadDynamicObjectFromAssembly<IModuleExtender>(moduleExtender, moduleExtender);
                    if (moduleExt != null)
                    {
                        m_listModuleExtenders.Add(moduleExt);
                        Logger.LogInfo(this, "LoadModuleExtenders", MMServiceName, "Module extender " + moduleExtender + " ready for processing messages.");
                    }
                    else
                    {
                        Logger.LogError(this, "LoadModuleExtenders", MMServiceName, "Could not load module extender " + moduleExtender);
                    }

                }
            }
            catch (Exception ex)
            {
                HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
            }
        }

        private void UnloadModuleExtenders()
        {
            lock (m_listModuleExtenders)
            {
                m_listModuleExtenders.Clear();
            }
        }

        /// <summary>
        /// Lets each extender inspect or change an outgoing message in load order; their exceptions
        /// are reported, with reflection wrappers removed, and do not stop the send.
        /// </summary>
        private void BeforeSendMessage(CXMLMessage xmlMessage)
        {
            lock (m_listModuleExtenders)
            {
                foreach (var ext in m_listModuleExtenders)
                {
                    try
                    {
                        Logger.LogDebug(this, "BeforeSendMessage", MMServiceName, "Calling module extender " + ext.GetType().FullName + "...");
                        ext.OnBeforeSendMessageToServer(xmlMessage);
                    }
                    catch (TargetInvocationException ex)
                    {
                        HandleException(ex.InnerException, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                }
            }
        }

        /// <summary>
        /// Same for incoming messages before they are dispatched by type.
        /// </summary>
        private void BeforeHandleMessage(CXMLMessage xmlMessage)
        {
            lock (m_listModuleExtenders)
            {
                foreach (var ext in m_listModuleExtenders)
                {
                    try
                    {
                        Logger.LogDebug(this, "BeforeHandleMessage", MMServiceName, "Calling module extender " + ext.GetType().FullName + "...");
                        ext.OnBeforeHandleMessageFromServer(xmlMessage);
                    }
                    catch (TargetInvocationException ex)
                    {
                        HandleException(ex.InnerException, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
                    }
                }
            }
        }

        #endregion Extenders

        #region Exception Handling
        /// <summary>
        /// Address helpers: the short form is "/Module" or "/Module/Sub", and with the queue name
        /// it is prefixed by "//q:" and the queue, e.g. "//q:mq1/Mod/Sub".
        /// </summary>
        public string GetServiceFrom()
        {
            return GetServiceFrom(false);
        }

        public string GetServiceFrom(bool bWithQueueName)
        {
            return GetServiceFrom("", bWithQueueName);
        }

        public string GetServiceFrom(SubService subServiceSource, bool bWithQueueName)
        {
            if (subServiceSource == null)
                return GetServiceFrom(bWithQueueName);

            return GetServiceFrom(subServiceSource.Name, bWithQueueName);
        }

        public string GetServiceFrom(SubService subServiceSource)
        {
            if (subServiceSource == null)
                return GetServiceFrom();

            return GetServiceFrom(subServiceSource.Name);
        }

        public string GetServiceFrom(string strSubService, bool bWithQueueName)
        {
            if (bWithQueueName)
                return "//q:" + m_strMSMQName + GetServiceFrom(strSubService);

            return GetServiceFrom(strSubService);
        }

        public string GetServiceFrom(string strSubService)
        {
            if (string.IsNullOrEmpty(strSubService))
                return "/" + MMServiceName;

            return "/" + MMServiceName + "/" + strSubService;
        }
        #endregion

        #region EventLog
        public void WriteEventLogEntry(string strMessage)
        {
            WriteEventLogEntry(strMessage, EventLogEntryType.Information, -1);
        }

        public void WriteEventLogEntry(string strMessage, EventLogEntryType type)
        {
            WriteEventLogEntry(strMessage, type, -1);
        }

        /// <summary>
        /// Writes to the event log under the NT service name; a negative ID writes without event
        /// ID, and any failure is reported as warning info 9002 instead of thrown.
        /// </summary>
        public void WriteEventLogEntry(string strMessage, EventLogEntryType type, int nEventID)
        {
            try
            {
                string strEventLogSource = NTServiceName ?? MMServiceName;
                if (nEventID >= 0)
                    EventLog.WriteEntry(strEventLogSource, strMessage, type, nEventID);
                else
                    EventLog.WriteEntry(strEventLogSource, strMessage, type);
            }
            catch (Exception)
            {
                SendInfoMessage(GetServiceFrom(true), "warning", StringTable.ERROR_WRITE_TO_EVENTLOG, 9002);
            }
        }
        #endregion

        #region General
        /// <summary>
        /// Reads a string table entry by ID without passing a culture.
        /// </summary>
        public static string GetStringFromStringTable(string strID)
        {
            return StringTable.ResourceManager.GetString(strID);
        }

        /// <summary>
        /// Reports a ModuleException with its own level, flags and error code.
        /// </summary>
        public void HandleModuleException(ModuleException ex, SubService subService)
        {
            HandleException(ex, ex.ExceptionLevel, ex.ExceptionFlags, ex.ErrorCode, subService);
        }

        public void HandleModuleException(ModuleException ex, SubService subService, CTraceLogger logger)
        {
            HandleException(ex, ex.ExceptionLevel, ex.ExceptionFlags, ex.ErrorCode, subService, logger);
        }

        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, SubService subService)
        {
            HandleException(ex, exLevel, flags, -1, subService);
        }

        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, SubService subService)
        {
            if (subService != null)
                HandleException(ex, exLevel, flags, nErrorCode, subService, subService.Logger);
            else
                HandleException(ex, exLevel, flags, nErrorCode, subService, Logger);
        }

        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, SubService subService, CTraceLogger logger)
        {
            HandleException(ex, exLevel, flags, nErrorCode, subService, logger, -1);
        }
        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, SubService subService, CTraceLogger logger, int iNTEventLogID)
        {
            // A given sub service's name and logger take precedence over the logger argument.
            HandleException(ex, exLevel, flags, nErrorCode, subService, subService == null ? "" : subService.Name, subService == null ? logger : subService.Logger, iNTEventLogID);
        }

        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource, string strSubService, CTraceLogger logger)
        {
            HandleException(ex, exLevel, flags, nErrorCode, objSource, strSubService, logger, -1);
        }
        /// <summary>
        /// Central error reporting. A ModuleException can raise the level, add flags and supply a
        /// positive error code. The message is logged by level as fatal, error or warning, with the
        /// source set to the first caller not named HandleException; the event log entry and an
        /// info message follow when flagged. Any failure while reporting is swallowed.
        /// </summary>
        public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource, string strSubService, CTraceLogger logger, int iNTEventLogID)
        {
            if (ex is ModuleException)
            {
                ModuleException exCommon = ex as ModuleException;

                if (exCommon.ExceptionLevel > exLevel)
                    exLevel = exCommon.ExceptionLevel;
                
                flags |= exCommon.ExceptionFlags;
                if(exCommon.ErrorCode > 0)
                    nErrorCode = exCommon.ErrorCode;
            }

            try
			{
				string strMessage = Logger.FormatExceptionLogString(ex, true, -1);

				if (strSubService == null)
					strSubService = "";

                if (objSource == null)
                    objSource = this;

                if (logger != null)
				{
					foreach (var oFrame in new StackTrace().GetFrames())
					{
						MethodBase m = oFrame.GetMethod();
						if (m.Name != "HandleException")
						{
							ex.Source = m.Name;
							break;
						}
					}

					switch (exLevel)
					{
                        case ExceptionLevel.Fatal: logger.LogFatal(objSource, ex.Source, strSubService, strMessage); break;
						case ExceptionLevel.Error: logger.LogError(objSource, ex.Source, strSubService, strMessage); break;
						case ExceptionLevel.Warning: logger.LogWarn(objSource, ex.Source, strSubService, strMessage); break;
                        default: break;
					}
				}

				
				if ((flags & ExceptionFlags.WriteEventLogEntry) == ExceptionFlags.WriteEventLogEntry)
				{
					switch (exLevel)
					{
                        case ExceptionLevel.Fatal: WriteEventLogEntry(strMessage, EventLogEntryType.Error, iNTEventLogID); break;
						case ExceptionLevel.Error: WriteEventLogEntry(strMessage, EventLogEntryType.Error, iNTEventLogID); break;
						case ExceptionLevel.Warning: WriteEventLogEntry(strMessage, EventLogEntryType.Warning, iNTEventLogID); break;
						default: break;
					}
				}

				// Info messages are warnings for Warning level and errors otherwise, sent from the
				// sub service address when one is named.
				if ((flags & ExceptionFlags.SendInfoMessage) == ExceptionFlags.SendInfoMessage)
				{
					string strEventType = "error";
					if (exLevel == ExceptionLevel.Warning)
                        strEventType = "warning";

					SendInfoMessage(GetServiceFrom(strSubService, true), strEventType, ex.Message, nErrorCode);
				}
			}
			catch (Exception) { }
		}
		#endregion

		#region Mehtods for Configuration Localization

		/// <summary>
		/// Localizes a configuration message in place using ResourceManagerConfigParams and returns
		/// the same object; without resources it is returned unchanged.
		/// </summary>
		protected virtual CXMLMessage MakeLocalizedConfigurationMessage(CXMLMessage xmlConfigMsgUnlocalized, CultureInfo cultureInfo)
		{
			// Load Resource Manager containing module configuration parameter strings (only for sub module option)
			var resourceManager = ResourceManagerConfigParams;

			if (resourceManager == null)
			{
				return xmlConfigMsgUnlocalized;
			}

			var doc = xmlConfigMsgUnlocalized.GetXmlDocument();
			LocalizeNode(resourceManager, cultureInfo, doc, "", 0);

			return xmlConfigMsgUnlocalized;
		}

		/// <summary>
		/// Walks the XML recursively. Display, description, values and default texts of the module
		/// or a parameter are replaced by resource texts keyed MODULE_X or PARAM_name_X; parameter
		/// values are translated when PARAM_name_LOCALIZED and PARAM_name_VALUES exist. Parameters
		/// inside a nested list get the list name as prefix, e.g. param "X" in list "Items" at the
		/// second level gives PARAM_Items_X_DESCRIPTION, while the first-level Services list adds
		/// none.
		/// </summary>
		private void LocalizeNode(ResourceManager resourceManager, CultureInfo cultureInfo, XmlNode currentNode,
			string strParamPrefix, int nParamLevel)
		{
			// Name of property in resource manager file containing the text for the resource
			string tagName = null;

			// Localize display, default, description, values of element
			if (currentNode.Name == "display" || currentNode.Name == "description" ||
				currentNode.Name == "values" || currentNode.Name == "default")
			{
				// Parent determines if module or param element
				var parentItem = currentNode.ParentNode;
				// For attributes ParentNode is null, so the owning element decides.
				if (parentItem == null && currentNode is XmlAttribute)
					parentItem = (currentNode as XmlAttribute).OwnerElement;

				if (parentItem.Name == "mm_config")
				{
					// Module element
					tagName = string.Format("MODULE_{0}", currentNode.Name.ToUpper());
				}
				else if (parentItem.Name == "param")
				{
					// Config Parameter List
					string paramName = parentItem.Attributes["name"].InnerText;

					if (nParamLevel > 2)
					{
						paramName = strParamPrefix + paramName;
					}

					tagName = string.Format("PARAM_{0}_{1}", paramName, currentNode.Name.ToUpper());
				}

				if (tagName != null)
				{
					// Get localized text from resource manager and replace
					var localizedText = resourceManager.GetString(tagName, cultureInfo);
					if (localizedText != null)
					{
						try
						{
							// InnerXml is tried first so resource texts may carry markup; text
							// that does not parse is set as plain text.
							currentNode.InnerXml = localizedText;
						}
						catch
						{
							// Prevent error caused setting innerText node for element containing special character (no _declaration element to declare encoding can be interpreted as element)
							currentNode.InnerText = localizedText;
						}

					}
				}
			}
			else if (currentNode.Name == "value" && currentNode.ParentNode.Name == "param")
			{
				// Fitting to chosen param values
				// Config Parameter List
				string paramName = currentNode.ParentNode.Attributes["name"].Value;

				if (nParamLevel > 2)
				{
					paramName = strParamPrefix + paramName;
				}

				// Verify that localization for this parameter exists
				var tagNameValueTemplate = string.Format("PARAM_{0}_LOCALIZED", paramName);
				var valueTemplate = resourceManager.GetString(tagNameValueTemplate, cultureInfo);

				if (valueTemplate != null)
				{
					// Verify that this parameter value is a standard value to be localized
					string tagNameValue = string.Format("PARAM_{0}_VALUES", paramName);
					var values = resourceManager.GetString(tagNameValue, cultureInfo);

					// Values found in the semicolon-separated standard list are left as they are;
					// others are rewritten with the template.
					if (values != null && Array.IndexOf(values.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), currentNode.InnerXml) == -1)
					{
						var newValue = LocalizeParamValue(currentNode.InnerXml, valueTemplate);

						try
						{
							currentNode.InnerXml = newValue;
						}
						catch
						{
							// Prevent error caused setting innerText node for element containing special character (no _declaration element to declare encoding can be interpreted as element)
							currentNode.InnerText = newValue;
						}
					}
				}
			}
			else if (currentNode.Name == "param")
			{
				// Determine and increment param level to be able to determine already processed config lists
				nParamLevel += 1;
				// Each param element raises the level; a list param below the first level sets the
				// prefix for its descendants.
				var paramName = currentNode.Attributes["name"] == null ? "" : currentNode.Attributes["name"].Value;

				var paramTypeValue = currentNode.Attributes["type"] == null ? "" : currentNode.Attributes["type"].Value;
				if (paramTypeValue == "LIST" && !string.IsNullOrEmpty(paramName) && nParamLevel > 1)
				{
					// Set param prefix for levels beneath list
					strParamPrefix = paramName + "_";
				}
			}

			// Process children nodes
			foreach (XmlNode currentChildNode in currentNode.ChildNodes)
			{
				LocalizeNode(resourceManager, cultureInfo, currentChildNode, strParamPrefix, nParamLevel);

				if (currentChildNode.Attributes != null)
				{
					foreach (XmlAttribute valuesAttribute in currentChildNode.Attributes)
					{
						if (valuesAttribute.Name == "values" || valuesAttribute.Name == "default")
						{
							LocalizeNode(resourceManager, cultureInfo, valuesAttribute, strParamPrefix, nParamLevel);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rewrites a value using a template: non-digit runs come from the template and digit runs
		/// from the value, joined in alternation starting with whichever the template starts with.
		/// The non-digit run counts of template and value must match, else the value is returned
		/// unchanged. For example value "10 min" with template "5 Min." gives "10 Min.".
		/// </summary>
		private string LocalizeParamValue(string strParamValue, string strLocalizedTemplateValue)
		{
			// Regular expressions to get interpunction and numbers
			var validsymbol = @"(\D*)";
			var numbers = @"(\d*)";

			// Determine template order
			bool bIsStartWithPart = false;
			var resultSymbols = new List<string>();
			foreach (Match m in Regex.Matches(strLocalizedTemplateValue, validsymbol))
			{
				if (!string.IsNullOrEmpty(m.Value))
				{
					if (m.Index == 0)
					{
						bIsStartWithPart = true;
					}
					resultSymbols.Add(m.Value);
				}
			}

			// Get symbols from param value
			var resultSymbolsParamValue = new List<string>();
			foreach (Match m in Regex.Matches(strParamValue, validsymbol))
			{
				if (!string.IsNullOrEmpty(m.Value))
				{
					resultSymbolsParamValue.Add(m.Value);
				}
			}

			// Verify that there are symbols for localization
			if (resultSymbolsParamValue.Count != resultSymbols.Count)
			{
				return strParamValue;
			}

			// Get numbers from param value
			var resultNumbersParamValue = new List<string>();
			foreach (Match m in Regex.Matches(strParamValue, numbers))
			{
				if (!string.IsNullOrEmpty(m.Value))
				{
					resultNumbersParamValue.Add(m.Value);
				}
			}

			// Select the first value for localization according to the determined template order
			List<string> finalCollection = resultSymbols;
			if (!bIsStartWithPart)
			{
				finalCollection = resultNumbersParamValue;
			}

			// Create localized string
			strParamValue = "";
			// Alternates between the two lists; when one runs out, the rest of the other is
			// appended in order.
			while (finalCollection.Count > 0)
			{
				strParamValue += finalCollection[0];
				finalCollection.RemoveAt(0);

				// Switch between symbol and number collection
				if (finalCollection == resultSymbols)
				{
					if (resultNumbersParamValue.Count > 0)
					{
						finalCollection = resultNumbersParamValue;
					}
				}
				else if (finalCollection == resultNumbersParamValue)
				{
					if (resultSymbols.Count > 0)
					{
						finalCollection = resultSymbols;
					}
				}
			}

			return strParamValue;
		}
		#endregion

		#region Attachment Handling
        /// <summary>
        /// Creates an attachment folder under the attachment directory from module settings; throws
        /// when settings are missing.
        /// </summary>
        public string CreateNewAttachmentsSubFolder(out string strAttFolderRelPath)
        {
            strAttFolderRelPath = null;
            if (!ModuleSettings.Initialized || string.IsNullOrEmpty(ModuleSettings.AttachmentDirectory))
                throw new ModuleException("Attachment directory is not known");

            return CreateNewAttachmentsSubFolder(ModuleSettings.AttachmentDirectory, out strAttFolderRelPath);
        }

        /// <summary>
        /// Creates a folder named after the module, "_", the UTC time as yyyyMMddHHmmss and a hash
        /// of the time, and returns its full path with trailing separator; strAttFolderRelPath
        /// receives the folder name between separators.
        /// </summary>
        public string CreateNewAttachmentsSubFolder(string strAttachmentRoot, out string strAttFolderRelPath)
		{
            strAttFolderRelPath = null;
            if (string.IsNullOrEmpty(strAttachmentRoot))
				throw new ModuleException("Attachment directory is invalid");

			string strAttFolder = strAttachmentRoot.Trim();
			if (!strAttFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
				strAttFolder += Path.DirectorySeparatorChar;

			string strName = MMServiceName + "_" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + DateTime.UtcNow.GetHashCode().ToString();
			strAttFolder += strName;
			Directory.CreateDirectory(strAttFolder);

            strAttFolderRelPath = Path.DirectorySeparatorChar.ToString() + strName + Path.DirectorySeparatorChar;

			return strAttFolder + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// Writes the content under a file name with invalid characters replaced by '_', replacing
		/// any existing file, and builds the relative path from the folder's relative path with one
		/// separator in between.
		/// </summary>
		public string SaveAttachment(string strAttFolder, string strFileName, byte[] bytesContent, string strAttFolderRelPath, out string strFileRelPath)
		{
			string strValidFilePath = IOHelper.MakeFileNameValid(strFileName, '_');
			string strSubFileFullPath = Path.Combine(strAttFolder, strValidFilePath);
			File.WriteAllBytes(strSubFileFullPath, bytesContent);

			if (strAttFolderRelPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				strFileRelPath = strAttFolderRelPath + strValidFilePath;
			else
				strFileRelPath = strAttFolderRelPath + Path.DirectorySeparatorChar + strValidFilePath;
			
			return strSubFileFullPath;
		}
		#endregion

		#region PartnerComm WCF Module Support
		/// <summary>
		/// Sets up the optional WCF host. An open or opening host is kept, re-registering its
		/// endpoint only after a database change; any other host is closed and a new one created.
		/// The host is opened on a separate thread that is joined at once, so the call is
		/// synchronous. Errors are reported but return true, so a WCF problem does not fail the
		/// configuration.
		/// </summary>
		private bool ConfigureWCF(CXMLMessage xmlMessage, bool bServiceStart)
		{
			try
			{
				if (WCFServiceHost != null)
				{
					if (WCFServiceHost.State == CommunicationState.Opened || WCFServiceHost.State == CommunicationState.Opening)
					{
						if (m_strConnStrForWCFEndpoints != ModuleSettings.DBConnectionString)
							return UpdateModuleWCFEndpointInDatabase();

						return true;
					}
				
					// otherwise close port
					try
					{
						Logger.LogInfo(this, "ConfigureWCF", "", "Closing existing WCF listener...");
						WCFServiceHost.Close();
						WCFServiceHost = null;
					}
					catch { }
				}


				WCFServiceHost = CreateWCFServiceHost();
				if (WCFServiceHost == null)
					return true;

				// Try to start the WCF service synchronously in another thread if "bind to all addresses" (+ws://) could not be activated
				Exception exOnOpen = null;
				Thread tWCFListener = new Thread(() =>
				{
					try
					{
						Logger.LogInfo(this, "ConfigureWCF", "", "Opening WCF listener at {0}...", WCFServiceHost.BaseAddresses[0].ToString());
						WCFServiceHost.Open();
					}
					catch (Exception ex)
					{
						Logger.LogError(this, "ConfigureWCF", "", "Error opening WCF listener at {0}: {1}", WCFServiceHost.BaseAddresses[0].ToString(), Logger.FormatExceptionLogString(ex));
						exOnOpen = ex;
					}
				});
				tWCFListener.Start();
				tWCFListener.Join();

				if (exOnOpen != null)
					throw exOnOpen;

				return UpdateModuleWCFEndpointInDatabase();
			}
			catch (Exception ex)
			{
				HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, null);
				return true;
			}
		}

		/// <summary>
		/// Records the listen address of the endpoint whose contract matches the service type,
		/// replacing localhost with the machine name. When an identity behaviour is configured, a
		/// new key pair is generated and its public key stored with the endpoint. Errors are
		/// reported and still return true.
		/// </summary>
		private bool UpdateModuleWCFEndpointInDatabase()
		{
			try
			{
				if (WCFServiceHost == null)
					return true;

                Uri serviceEndpoint = WCFServiceHost.Description.Endpoints
                    .Where(ep => ep.Contract.ContractType.IsAssignableFrom(WCFServiceHost.Description.ServiceType))
                    .Select(ep => ep.ListenUri).FirstOrDefault();

                if (serviceEndpoint.Host.Equals("localhost", StringComparison.CurrentCultureIgnoreCase))
                    serviceEndpoint = new Uri(serviceEndpoint.ToString().Replace("localhost", Environment.MachineName));

                ComponentIdentityBehavior identityBehavior = WCFServiceHost.Description.Behaviors.Where(b => b is ComponentIdentityBehavior).SingleOrDefault() as ComponentIdentityBehavior;
                string strExportedPubKey = null;
                if (identityBehavior != null)
                {
                    // Generate new key pair to ensure consistent public key for new endpoint url.
                    string strExportedKeyPair;
                    var cryptHelper = new CryptHelper();
                    cryptHelper.GenerateKeyPairAndExport(out strExportedPubKey, out strExportedKeyPair);
                    identityBehavior.InitServiceSettings(strExportedKeyPair);
                }

                Logger.LogInfo(this, "UpdateModuleWCFEndpointInDatabase", "", "Updating service endpoint in database to {0}...", serviceEndpoint.ToString());
				ModuleDataManager.UpdateModuleWCFLocalEndpoint(this.ModuleID, serviceEndpoint.ToString(), strExportedPubKey);

				m_strConnStrForWCFEndpoints = ModuleSettings.DBConnectionString;

				return true;
			}
			catch (Exception ex)
			{
				HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, null);
				return true;
			}
		}

		protected ServiceHost WCFServiceHost { get; private set; } = null;

		protected virtual ServiceHost CreateWCFServiceHost()
		{
			return null;
		}

		/// <summary>
		/// Closes the host and forgets it; close errors are ignored.
		/// </summary>
		protected void StopWCFService()
		{
			try
			{
				if (WCFServiceHost != null)
				{
					WCFServiceHost.Close();
					WCFServiceHost = null;
				}
			}
			catch
			{ }
		}
		#endregion

		#region ISubModuleMain members

		/// <summary>
		/// Reference to SubModuleContext. Null if module is no omi module.
		/// </summary>
		protected internal SubModuleContext SubModuleContext { get; private set; }

		/// <summary>
		/// Specifies if the module should is an omi module.
		/// </summary>
		protected internal bool IsSubModule { get { return !string.IsNullOrWhiteSpace(SubModuleContext?.ModuleName); } }

		/// <summary>
		/// Gets the submodule license type.
		/// </summary>
		/// <returns>The submodule license type.</returns>
		public SubModuleLicenseTypes GetSubModuleLicenseType()
		{
			// Without a context a specific server license is assumed.
			return SubModuleContext?.LicenseType ?? SubModuleLicenseTypes.SpecificServerLicenseRequired;
		}

        /// <summary>
        /// Specifies whether the module links is licensed from the main server.
        /// </summary>
        /// <returns></returns>
		public bool IsLicensedByServer()
		{
			return ModuleLicense?.Licensed == true;
		}

        /// <summary>
        /// Sub module status: Error when inactive, NotLicensed when the context reports no license,
        /// otherwise OK.
        /// </summary>
        public virtual SubModuleStatus GetSubModuleStatus()
        {
            if (!IsActive)
            {
                return new SubModuleStatus(ServiceHealths.Error, null);
            }

            if (!this.SubModuleContext.IsLicensed())
            {
                return new SubModuleStatus(ServiceHealths.NotLicensed, null);
            }

            return new SubModuleStatus(ServiceHealths.OK, null);
        }

        public void UpdateSubModuleStatus()
        {
            var status = GetSubModuleStatus();
            UpdateSubModuleStatus(status);
        }

        /// <summary>
        /// Writes the status into the module's database row and passes it to the context.
        /// </summary>
        private void UpdateSubModuleStatus(SubModuleStatus status)
        {
            ModuleDataManager.UpdateModule(GetModuleInfo(status));
			SubModuleContext?.SetStatus(status);
		}

		/// <summary>
		/// Inits the omi module.
		/// </summary>
		/// <param name="context">The omi module context.</param>
		public void InitSubModule(SubModuleContext context)
        {
            // Prepares the module to run inside a host: the communicator is replaced, the database
            // connection and settings come from the context, logging is set from the local file or
            // defaults, and queue name and active flag are copied. A failed OnInitSubModule marks
            // the module invalid and in error. The license type decides which server information
            // start-up waits for, and a missing module row is written with the current status.
            ModuleCommunicator = new SubModuleCommunicator(this);

            SubModuleContext = context;

            if (!string.IsNullOrEmpty(SubModuleContext.ModuleSettings?.DBConnectionString))
            {
                DataAccess.EA.BaseDataManager.SetDatabaseConnection(SubModuleContext.ModuleSettings.DBConnectionString, true);
            }

            // Settings already received are kept.
            if (!this.ModuleSettings.Initialized)
            {
                this.ModuleSettings = context.ModuleSettings;
            }

            CXMLMessage xmlConfig = new CXMLMessage();
            if (xmlConfig.LoadFromFile(ConfigFilePath))
            {
                ConfigureLogging(xmlConfig, true);
            }
            else
            {
                ConfigureLogging();
            }

            m_strMSMQName = context.MSMQName;
            this.IsActive = this.SubModuleContext.IsActive;

			if (!OnInitSubModule())
			{
				UpdateSubModuleStatus(new SubModuleStatus(ServiceHealths.Error, null));
				m_bInvalid = true;
				return;
			}

            if (context.LicenseType == SubModuleLicenseTypes.SpecificServerLicenseRequired)
            {
                m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.LicenseSettings | RequiredServerInformationForStartUp.ModuleSettings;
            }
            else
            {
                m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.None;
            }

            var module = ModuleDataManager.GetModule(m_strMSMQName, MMServiceName, false);
            if (module == null)
            {
                var status = GetSubModuleStatus();
                ModuleDataManager.UpdateModule(GetModuleInfo(status));
            }

        }

		/// <summary>
		/// Executes omi module inizialization.
		/// </summary>
		/// <returns>Returns if initialization has been success.</returns>
		protected virtual bool OnInitSubModule()
		{
			return true;
		}
		#endregion

		#region ModuleInfo

		/// <summary>
		/// Module info carrying the status code of the given sub module status.
		/// </summary>
		private ModuleInfo GetModuleInfo(SubModuleStatus status)
		{
			var moduleInfo = GetModuleInfo();
			moduleInfo.Status = status.StatusCode;

			return moduleInfo;
		}

        /// <summary>
        /// Default database description of the module; subclasses may extend it.
        /// </summary>
        protected virtual ModuleInfo GetModuleInfo()
        {
            return new ModuleInfo()
            {
                QueueName = this.m_strMSMQName,
                QueueServerSide = true,
                ModuleName = this.MMServiceName,
                DisplayName = this.MMServiceName,
                MediaTypes = Common.Definitions.MediaType.MediaTypes.Unknown,
                Icon = string.Empty,
                MinVersion = null,
                Options = ModuleOptionsDB.SubServicesSupported,
                ConfigurationType = ConfigurationTypes.General,
                ConfigurationUpdateInterval = 60,
                ConfigurationUpdateMode = ConfigurationUpdateModes.All,
                ConfigOrder = null,
            };
        }

        /// <summary>
        /// Fills module texts from resources. English texts go straight into the module info; other
        /// languages with any text are collected. If any were found, the English texts are stored
        /// too, the module info fields are replaced by their text keys, e.g. "MODULE_Mod_DISPLAY"
        /// for module "Mod", and all languages are written to the text table.
        /// </summary>
        protected void PopupateModuleTexts(ModuleInfo moduleInfo, ResourceManager resourceManager)
        {
            if (moduleInfo == null || resourceManager == null)
                return;

            List<LanguageTexts> lstAllTexts = new List<LanguageTexts>();
            string moduleName = moduleInfo.ModuleName;
            string displayName = $"MODULE_{moduleName}_DISPLAY";
            string description = $"MODULE_{moduleName}_DESCRIPTION";
            string descriptionLong = $"MODULE_{moduleName}_DESCRIPTION_LONG";
            string tags = $"MODULE_{moduleName}_TAGS";
            foreach (var lang in LanguageManager.LanguagesSupported)
            {
                var culture = LanguageManager.GetCulture(lang, null);

                var txtDisplayName = resourceManager.GetString("MODULE_DISPLAY", culture);
                var txtDescription = resourceManager.GetString("MODULE_DESCRIPTION", culture);
                var txtDescriptionLong = resourceManager.GetString("MODULE_DESCRIPTION_LONG", culture);
                var txtTags = resourceManager.GetString("MODULE_TAGS", culture);

                if (lang == Common.Definitions.TextLanguages.English)
                {
                    if (!string.IsNullOrWhiteSpace(txtDisplayName))
                        moduleInfo.DisplayName = txtDisplayName;
                    if (!string.IsNullOrWhiteSpace(txtDescription))
                        moduleInfo.Description = txtDescription;
                    if (!string.IsNullOrWhiteSpace(txtDescriptionLong))
                        moduleInfo.DescriptionLong = txtDescriptionLong;
                    if (!string.IsNullOrWhiteSpace(txtTags))
                        moduleInfo.Tags = txtTags;
                }
                else if (!new string[] { txtDisplayName, txtDescription, txtDescriptionLong, txtTags }.All(t => string.IsNullOrWhiteSpace(t)))
                {
                    var languageTexts = new LanguageTexts()
                    {
                        Language = lang,
                        Texts = new Dictionary<string, string>()
                    };
                    if (!string.IsNullOrWhiteSpace(txtDisplayName))
                        languageTexts.Texts[displayName] = txtDisplayName;
                    if (!string.IsNullOrWhiteSpace(txtDescription))
                        languageTexts.Texts[description] = txtDescription;
                    if (!string.IsNullOrWhiteSpace(txtDescriptionLong))
                        languageTexts.Texts[descriptionLong] = txtDescriptionLong;
                    if (!string.IsNullOrWhiteSpace(txtTags))
                        languageTexts.Texts[tags] = txtTags;

                    lstAllTexts.Add(languageTexts);
                }
            }

            if (lstAllTexts.Any())
            {
                var languageTexts = new LanguageTexts()
                {
                    Language = Common.Definitions.TextLanguages.English,
                    Texts = new Dictionary<string, string>()
                };

                if (!string.IsNullOrWhiteSpace(moduleInfo.DisplayName))
                {
                    languageTexts.Texts[displayName] = moduleInfo.DisplayName;
                    moduleInfo.DisplayName = displayName;
                }
                if (!string.IsNullOrWhiteSpace(moduleInfo.Description))
                {
                    languageTexts.Texts[description] = moduleInfo.Description;
                    moduleInfo.Description = description;
                }
                if (!string.IsNullOrWhiteSpace(moduleInfo.DescriptionLong))
                {
                    languageTexts.Texts[descriptionLong] = moduleInfo.DescriptionLong;
                    moduleInfo.DescriptionLong = descriptionLong;
                }
                if (!string.IsNullOrWhiteSpace(moduleInfo.Tags))
                {
                    languageTexts.Texts[tags] = moduleInfo.Tags;
                    moduleInfo.Tags = tags;
                }

                lstAllTexts.Insert(0, languageTexts);
                TextDataManager.InsertOrUpdateTexts(lstAllTexts, TextTypes.Service);
            }
        }
        #endregion

        #region ISubModuleMain Explicit Interface Member Implementations
        /// <summary>
        /// Explicit interface members forward the receiver callbacks to the protected methods.
        /// </summary>
        MessageHandlerCheckResults ISubModuleMain.CheckReceivedMessage(CXMLMessage message)
        {
            return CheckReceivedMessage(message);
        }

        void ISubModuleMain.OnMessageReceiverNewIteration()
        {
            OnMessageReceiverNewIteration();
        }
        #endregion
    }
}
