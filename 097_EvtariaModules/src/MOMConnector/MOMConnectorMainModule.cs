/*
 * Runs the SCOM connector both as a single-instance WCF service and as a module of the connector
 * framework. The constructor sets queue names, limits and a replacement communicator before
 * anything starts. The WCF operations pass task queries and task runs to the first sub-service
 * whose connector service reports the requested management group ID. The lifecycle overrides
 * forward culture changes, database settings and special configuration to each sub-service's
 * connector service. Start sets the alert property match map directory and then deletes old alert
 * tracking records.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml;

using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.Models.RemoteActions.Scom;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;
using Evtaria.Modules.MOMConnector.Data;
using Evtaria.Modules.MOMConnector.Exceptions;
using Evtaria.ServiceModel;
using Evtaria.ServiceModel.SCOM;
using Evtaria.Xml;
using SubService = Evtaria.Modules.SubService;

namespace Evtaria.Modules.MOMConnector
{
    /// <summary>
    ///   The <see cref = "MOMConnectorMainModule" /> class.
    /// </summary>
    [ServiceBehavior(Name = "ScomConnector", ConfigurationName = "ScomConnector", InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class MOMConnectorMainModule : ConnectorModuleMain, IScomTaskExecutor
    {
        /// <summary>
        /// File name of the alert property match map File.
        /// </summary>
        private const string XML_PROPERTY_MATCH_MAP_FILE = "AlertPropertyMatchMap.xml";

        #region Constructor

        /// <summary>
        ///   Initializes a new instance of the <see cref = "MOMConnectorMainModule" /> class.
        /// </summary>
        public MOMConnectorMainModule()
        {
            // Names of the local message queues for module messages and configuration; "." is the
            // usual way to address the local machine's queue host.
            m_strMSMQName = "mmmomconnector";
            m_strMSMQHost = ".";

            m_strMSMQConfigName = "mmmomconnector-cfg";
            m_strMSMQConfigHost = ".";

            // we currently support only one service
            m_nMaxAllowedSubServices = 1;

            m_nMaxHandleMessagesAtOnce = 10;

            // we require connection to a MM Server for the StartSteps
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

            // Replace the ModuleCommunicator with our own instance that uses custom
            // Binding and Behavior parameters (required for Mode "Standalone")
            ModuleCommunicator = new ModuleCommunicator2(this, true);
            // The data-access layer writes its log entries through this module's Logger.
            BaseDataManager.Logger = Logger;
        }
        #endregion

        #region Configuration properties

        /// <summary>
        /// Each of these six values is marked so the configuration framework can set it; until then
        /// each one holds the int default of 0.
        /// </summary>
        [ConfigurationParam]
		public int ClassCachingDuration { get; set; }

        [ConfigurationParam]
        public int ClassDerivedClassDepth { get; set; }

        [ConfigurationParam]
        public int ClassTraversalDepth { get; set; }

        [ConfigurationParam]
        public int GroupCachingDuration { get; set; }

        [ConfigurationParam]
        public int GroupDerivedClassDepth { get; set; }

        [ConfigurationParam]
        public int GroupTraversalDepth { get; set; }

        #endregion Configuration properties

        #region Properties

        protected override string ConfigFilePath
        {
            get
            {
                // The folder is cut after the last backslash; for "C:\Svc\Mod.exe" the index is 6,
                // plus 1 gives 7, so the result is "C:\Svc\MOMConnector.xml". With no backslash
                // the cut is at 0 and only the bare file name is returned.
                String exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                int executableNameStart = exePath.LastIndexOf("\\") + 1;

                return (exePath.Substring(0, executableNameStart)) + "MOMConnector.xml";
            }
        }

        protected override string LogFilePath
        {
            get
            {
                // The log file is derived the same way as the config file path, giving
                // "C:\Svc\MOMConnector.log" for "C:\Svc\Mod.exe".
                String exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                int executableNameStart = exePath.LastIndexOf("\\") + 1;

                return (exePath.Substring(0, executableNameStart)) + "MOMConnector.log";
            }
        }

        public override string MMServiceName
        {
            get { return "MOM Connector"; }
        }

        public override string NTServiceName
        {
            get { return StringTable.SERVICE_NAME; }
        }

        public override System.Resources.ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        public override string LogFormat
        {
            // Each log entry ends with CRLF; the logger fills in the % placeholders.
            get { return "%I; %D; %T; %L; %C::%F(); %M\r\n"; }
        }
        #endregion

        #region WCF Service Methods
        /// <summary>
        /// Returns "Hello " followed by the caller's text, so "Ann" gives "Hello Ann".
        /// </summary>
        public string Hello(string strWho)
        {
            var serviceSecurityContext = System.ServiceModel.ServiceSecurityContext.Current;
            var identity = serviceSecurityContext.PrimaryIdentity;

            var principal = Thread.CurrentPrincipal;
            var idents = principal.Identity;

            var context = OperationContext.Current;

            return "Hello " + strWho;
        }

        public RemoteScomTask[] GetRemoteTasksForUser(Guid managementGroupId, Guid monitoringObjectId, string strUsername)
        {
            Guid nullGuid = Guid.Empty;
            // An empty management group or monitoring object ID yields null, and no sub-service is
            // searched.
            if (nullGuid.Equals(managementGroupId) ||
                nullGuid.Equals(monitoringObjectId))
            {
                return null;
            }

            try
            {
                // Cast, unlike the OfType used elsewhere in this class, throws
                // InvalidCastException for an element of another type; the general catch below
                // only logs that.
                foreach (MOMConnectorSubService subService in m_ListSubServices.Cast<MOMConnectorSubService>())
                {
                    if (subService != null && subService.ConnectorService != null &&
                        (managementGroupId.Equals(subService.ConnectorService.GetManagementGroupId())))
                    {
                        var tasks = subService.ConnectorService.GetTasks(monitoringObjectId, strUsername);
                        // Only the first sub-service with a matching management group answers. The
                        // method returns null when the connector returns null, when no group
                        // matches, or when an exception is caught.
                        return (tasks != null) ? tasks.ToArray() : null;
                    }
                }
            }
            catch (ConnectorServiceException e)
            {
                // A connector failure is reported to the server as fatal, while any
                // other exception is only logged.
                base.HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, null);
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Unknown error while querying tasks for user '{0}'. (Monitoring Object ID: '{1}' | Management Group ID: '{2}')", strUsername, monitoringObjectId, managementGroupId);
                Logger.LogException(e);
            }

            return null;
        }

        public void ExecuteRemoteTaskForUser(Guid managementGroupId, RemoteScomTask task, string strUsername)
        {
            Guid nullGuid = Guid.Empty;
            // An empty group ID or a null task makes this a silent no-op.
            if (nullGuid.Equals(managementGroupId) || task == null)
            { 
                return;
            }

            try
            {
                foreach (MOMConnectorSubService subService in m_ListSubServices.Cast<MOMConnectorSubService>())
                {
                    if (subService != null && subService.ConnectorService != null &&
                        (managementGroupId.Equals(subService.ConnectorService.GetManagementGroupId())))
                    {
                        // The task runs on the first matching sub-service only; break stops any
                        // later match from running it too. When nothing matches, nothing runs and
                        // nothing is logged.
                        subService.ConnectorService.ExecuteTask(task);
                        break;
                    }
                }
            }
            catch (ConnectorServiceException e)
            {
                // A connector failure is reported to the server as fatal, as in the task query.
                base.HandleException(e, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, null);
            }
            catch (Exception e)
            {
                // task is non-null here because of the guard at entry.
                Logger.LogErrorFormat("Unknown error while executing task '{0}' for user '{1}' at management group with ID '{2}'.", task.DisplayName, strUsername, managementGroupId);
                Logger.LogException(e);
            }
        }
        #endregion

        #region WCF methods

        protected override ServiceHost CreateWCFServiceHost()
        {
            // WCF's ServiceHost(object) constructor needs InstanceContextMode.Single, which the
            // attribute on this class sets, so every call is served by this module instance.
            return new ServiceHost(this);
        }

        #endregion

        #region EA Callback functions
        /// <summary>
        /// returns an id based WCF service sub service to the service side
        /// </summary>
        protected override SubService GetNewSubService()
        {
            // Builds each sub-service the framework creates for this module.
            return new MOMConnectorSubService();
        }
        #endregion

        protected override void CultureChanged(System.Globalization.CultureInfo culture)
        {
            // The base class is updated first, then the StringTable, the thread's UI culture, and
            // last each sub-service.
            base.CultureChanged(culture);
            // set the culture used by the global StringTable, to reflect the changed culture
            StringTable.Culture = culture;

            try
            {
                // set the gui culture of the main module thread
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;

                // OfType skips nulls and elements of other types, so only connector sub-services
                // are told.
                foreach (MOMConnectorSubService subService in (from MOMConnectorSubService service in m_ListSubServices.OfType<MOMConnectorSubService>() select service))
                {
                    subService.CultureChanged(culture);
                }
            }
            catch (Exception e)
            {
                // A failure while switching culture is reported to the server.
                HandleException(e, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, null);
            }
        }

        /// <summary>
        /// gets invoked when module receives new module settings
        /// </summary>
        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            // When the base class rejects the settings, the database connection is left unchanged.
            if (!base.OnNewModuleSettings(moduleSettings))
                return false;

            // An empty or null connection string keeps the current database connection.
            if (!String.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                // Holds this instance's monitor while the connection is replaced, so other code
                // that locks on this module cannot run at the same time.
                lock (this)
                {
                    BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);
                    Logger.LogInfo("Received database connection settings.");
                }
            }

            return true;
        }

        protected override void Start()
        {
            base.Start();

            // Set before the cleanup, so a failed cleanup doesn't leave the map directory unset.
            AlertPropertyMatchMap.ModuleDirectory = GetModuleDirectory();

            // Clean up old alert tracking records
            try
            {
                Logger.LogDebug("Cleaning up old alert tracking information.");

                // A cleanup failure is only logged, and the module keeps starting.
                int deletedEntries = SCOMDataManager.CleanUpAlertTracking();

                // Nothing is logged when no records were deleted.
                if (deletedEntries > 0)
                {
                    Logger.LogInfoFormat("{0} outdated alert tracking records deleted.", deletedEntries);
                }
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Error while cleaning up old alert tracking information. Exception: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        public string GetModuleDirectory()
        {
            String directory = BaseDirectory;
            if (!String.IsNullOrEmpty(directory))
            {
                // "C:\Svc\Mod.exe" gives index 6 and "C:\Svc\"; a path with no backslash gives
                // index -1 and an empty string. A null or empty BaseDirectory is returned
                // unchanged.
                int executableNameStart = directory.LastIndexOf("\\");
                directory = directory.Substring(0, executableNameStart + 1);
            }
            return directory;
        }

        public XmlDocument GetAlertPropertyMatchMap() {
            // The match map file is read from the module directory.
            string fullFilename = System.IO.Path.Combine(GetModuleDirectory(), XML_PROPERTY_MATCH_MAP_FILE);

            XmlDocument AlertPropertyMatchMapXMLFile = new XmlDocument();
            // Load throws if the file is missing or is not well-formed XML, and the exception
            // reaches the caller.
            AlertPropertyMatchMapXMLFile.Load(fullFilename);

            return AlertPropertyMatchMapXMLFile;
        }

        /// <summary>
        /// Same result as SaveConfiguration.
        /// </summary>
        public bool SaveModuleConfiguration() {
            // just for those people (mm-server) who might call it this way
            return SaveConfiguration();
        }

        protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
        {
            // The base class adds its configuration first, then each connector service adds its
            // own to the same message.
            base.AddSpecialConfigInformation(xmlMessage);

            foreach (MOMConnectorSubService subService in m_ListSubServices.OfType<MOMConnectorSubService>())
            {
                if (subService != null && subService.ConnectorService != null)
                {
                    subService.ConnectorService.AddSpecialConfiguration(xmlMessage);
                }
            }
        }

        protected override bool BeforeConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            foreach (MOMConnectorSubService subService in m_ListSubServices.OfType<MOMConnectorSubService>())
            {
                if (subService != null && subService.ConnectorService != null)
                {
                    // The connector services apply their settings before the base class configures
                    // the service, and the base's result is what gets returned.
                    subService.ConnectorService.ApplySpecialConfiguration(xmlMessage, bServiceStart);
                }
            }

            return base.BeforeConfigureService(xmlMessage, bServiceStart);
        }
    }
}
