using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Xml;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client;
using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Packaging;
using Microsoft.Win32; // needed to read out SCSM server name from HKCU registry

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal
{
    /// <summary>
    /// the datacontext holds all the different classes, management packs and relationships that we will be using throughout the process of this helper
    /// </summary>
    public partial class DataContext : IDisposable
    {
        /// <summary>
        /// Delegate for the method that initializes the types of one management pack
        /// </summary>
        private delegate void InitMPDelegate();

        /// <summary>
        /// Event delegate for creating a handler that returns the Management Pack File path
        /// </summary>
        /// <param name="mpMetaInfo">meta information of the management pack that is required</param>
        /// <returns>path of the management pack file</returns>
        internal delegate string MPFilePathRequired(ManagementPackMeta mpMetaInfo);

        /// <summary>
        /// holds an event that will be fired if a management pack could not be found and holds a path to a file location where this management pack can be found.
        /// the event returns a management pack file path where the management pack can be found
        /// </summary>
        internal event MPFilePathRequired OnMPFilePathRequired;

        /// <summary>
        /// Event delegate for creating a handler if the management pack installer needs an url for the configured MMEA console
        /// </summary>
        public delegate string MMEAPortalUrlHandler();

        /// <summary>
        /// holds an event that will be fired when if the url to the configured console is requested
        /// for the installation of the console management pack
        /// </summary>
        public event MMEAPortalUrlHandler OnMMEAPortalUrlRequired;

        /// <summary>
        /// holds a logger instance
        /// </summary>
        private Logger m_Logger;

        /// <summary>
        /// creates an empty data context; Connect does the management pack and classes initialization
        /// </summary>
        internal DataContext()
        {
        }

        /// <summary>
        /// the internal logger object that holds all the logging settings and method to log to
        /// </summary>
        internal Logger Logger
        {
            get
            {
                // Created on first use, so logging works even before Connect has run.
                if (m_Logger == null)
                    m_Logger = new Logger();

                return m_Logger;
            }
        }

        // the enterprise management group object that we do most of the services center related actions on
        internal EnterpriseManagementGroup Emg { get; private set; }

        // holds the EnterpriseAlert Connector that we use within this DataContext Interop
        internal EnterpriseManagementObject EmoEAConnector { get; private set; }

        // holds an instance to the management pack system
        internal ManagementPack ManagementPackSystem { get; private set; }

        // holds an instance to the SystemCenter management pack
        internal ManagementPack ManagementPackSystemCenter { get; private set; }

        // holds an instance to the ManagementPackSubscriptions management pack
        [ManagementPackInfo("Microsoft.SystemCenter.Subscriptions")]
        public ManagementPack ManagementPackSubscriptions { get; private set; }

        // holds an instance of the ManagementPackIncident 
        [ManagementPackInfo("System.WorkItem.Incident.Library")]
        public ManagementPack ManagementPackIncident { get; private set; }

        // holds an instance of the ManagementPackIncidentManagementConfiguration
        [ManagementPackInfo("ServiceManager.IncidentManagement.Configuration")]
        public ManagementPack ManagementPackIncidentManagementConfiguration { get; private set; }

        // holds an instance to the ManagementPackIncidentManagementLibrary
        [ManagementPackInfo("ServiceManager.IncidentManagement.Library")]
        public ManagementPack ManagementPackIncidentManagementLibrary { get; private set; }

        // holds an instance of the WorkItem Library
        [ManagementPackInfo("System.WorkItem.Library")]
        public ManagementPack ManagementPackWorkItem { get; private set; }

        // holds an instance of the ServiceMaps Library
        [ManagementPackInfo("ServiceManager.ServiceMaps.Library")]
        public ManagementPack ManagementPackServiceMaps { get; private set; }

        // holds an instance of the SLA Library
        [ManagementPackInfo("System.SLA.Library")]
        public ManagementPack ManagementPackSLALibrary { get; private set; }

        // holds an instance to the management pack Evtaria.EnterpriseAlert.Library
        internal ManagementPack ManagementPackEvtariaLib { get; private set; }

        // holds an instance to the management pack Evtaria.EnterpriseAlert.Templates
        internal ManagementPack ManagementPackEvtariaTemplates { get; private set; }

        // holds an instance to the management pack Evtaria.EnterpriseAlert.Resources
        internal ManagementPack ManagementPackEvtariaResources { get; private set; }

        // holds an instance to the management pack Evtaria.EnterpriseAlert.Console
        internal ManagementPack ManagementPackEvtariaConsole { get; private set; }

        // holds an instance to the management pack Evtaria.EnterpriseAlert.Workflows
        internal ManagementPack ManagementPackEvtariaWorkflows { get; private set; }

        // holds an instance to the Incident class of the system
        internal ManagementPackClass ClassIncident { get; private set; }

        // holds an instance to the Evtaria-Specific EAConnector Class
        internal ManagementPackClass ClassEAConnector { get; private set; }

        // holds an instance to the Evtaria-Specific EAIncident Extension Class
        internal ManagementPackClass ClassEAIncidentExtension { get; private set; }

        // holds an instance to the ActionLog class of the system
        internal ManagementPackClass ClassActionLog { get; private set; }

        // holds an instance to the Domain User Class
        internal ManagementPackClass ClassDomainUsers { get; private set; }

        // holds an instance to the service class of the system
        internal ManagementPackClass ClassService { get; private set; }

        // holds an instance to the analyst comment class of the system
        internal ManagementPackClass ClassAnalystComment { get; private set; }

        // holds an instance to the ObjectsToPull Relationship class of the system
        internal ManagementPackRelationship Relationship_ObjectsToPull { get; private set; }

        // holds an instance to the ActionLog Relationship of the system
        internal ManagementPackRelationship Relationship_ActionLog { get; private set; }

        // holds an instance to the AnalystComment Relationship of the system
        internal ManagementPackRelationship Relationship_AnalystComment { get; private set; }

        // holds an instance to the AssignedToUser Relationship of the system
        internal ManagementPackRelationship Relationship_AssignedToUser { get; private set; }

        // holds an instance to the AffectedUser Relationship of the system
        internal ManagementPackRelationship Relationship_AffectedUser { get; private set; }

        // holds an instance to the ResolvedByUser Relationship of the system
        internal ManagementPackRelationship Relationship_ResolvedByUser { get; private set; }

        // holds an instance to the AffectedServices Relationship of the system
        internal ManagementPackRelationship Relationship_AffectedServices { get; private set; }

        // holds an instance to the Relationship_ServiceOwner User Relationship of the system
        internal ManagementPackRelationship Relationship_ServiceOwner { get; private set; }

        // holds an instance to the Relationship_WorkItemHasSLAInstanceInformation relationship of the system
        internal ManagementPackRelationship Relationship_WorkItemHasSLAInstanceInformation { get; private set; }

        /// <summary>
        /// Connects to the system center server of the connection settings
        /// </summary>
        /// <param name="connectionSettings"></param>
        internal void Connect(ConnectionSettings connectionSettings)
        {
            // if no server name is set, we will read the server name from the registry
            if (string.IsNullOrEmpty(connectionSettings.ServerName))
            {
                Logger.LogDebug("Attempting to read SCSM server name from registry..");
                // The console's saved server is used when none is configured, and "localhost" when
                // that registry value is missing.
                connectionSettings.ServerName = (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\System Center\2010\Service Manager\Console\User Settings", "SDKServiceMachine", "localhost") ?? "localhost").ToString();
            }

            Logger.LogDebug(string.Format("SCSM Server used: {0}", connectionSettings.ServerName));
            EnterpriseManagementConnectionSettings ecs = new EnterpriseManagementConnectionSettings(connectionSettings.ServerName);

            // apply custom applications settings
            if (!string.IsNullOrEmpty(connectionSettings.ThreeLetterWindowsLanguageName))
                ecs.ThreeLetterWindowsLanguageName = connectionSettings.ThreeLetterWindowsLanguageName;

            // if a username is defined, we will use this user id. otherwise we will use the current user rights of the executing instance
            if (!string.IsNullOrEmpty(connectionSettings.Username) && (connectionSettings.Password.Length > 0))
            {
                ecs.UserName = connectionSettings.Username;
                ecs.Password = connectionSettings.Password;
                ecs.Domain = connectionSettings.Domain;
            }

            Logger.LogDebug("Trying to connect to the server..");
            // create the enterprise management group to connect with the scsm server
            Emg = new EnterpriseManagementGroup(ecs);

            // trying to access 
            Logger.LogDebug("Initializing MPs..");
            ManagementPackSystem = Emg.ManagementPacks.GetManagementPack(SystemManagementPack.System);

            ManagementPackSystemCenter = Emg.ManagementPacks.GetManagementPack(SystemManagementPack.SystemCenter);

            Dictionary<string, PropertyInfo> dictPropertyInfoAttributes = new Dictionary<string, PropertyInfo>();

            // get all the propertyinfo attribute applied propertyinfo
            foreach (PropertyInfo pi in this.GetType().GetProperties())
            {
                // Only properties carrying ManagementPackInfo are filled here; the attribute's
                // name must be unique, since a duplicate would make Add throw.
                Object[] attributes = pi.GetCustomAttributes(typeof(ManagementPackInfo), true);
                if (attributes != null && attributes.Length > 0)
                {
                    ManagementPackInfo mpi = attributes[0] as ManagementPackInfo;
                    dictPropertyInfoAttributes.Add(mpi.Name, pi);
                }
            }

            // Builds one query for all named packs, e.g. "Name = 'A' OR Name = 'B'", so they load
            // in a single round trip.
            var sbCriteria = new System.Text.StringBuilder("Name = ");

            var arrMpNames = dictPropertyInfoAttributes.Keys.ToArray();

            for (int i = 0; i < arrMpNames.Length; i++)
            {
                var strMpName = arrMpNames[i];

                if (i > 0)
                    sbCriteria.Append(" OR Name = ");

                sbCriteria.Append("'");
                sbCriteria.Append(strMpName);
                sbCriteria.Append("'");
            }

            ManagementPackCriteria ManagementPackCriteriaMPNameFilter = new ManagementPackCriteria(sbCriteria.ToString());

            //initialize all available propertyinfo properties with their respective property attributes
            foreach (ManagementPack mp in Emg.ManagementPacks.GetManagementPacks(ManagementPackCriteriaMPNameFilter))
            {
                // A pack not present on the server leaves its property null, and the later
                // GetClass or GetRelationship calls on it will throw.
                dictPropertyInfoAttributes[mp.Name].SetValue(this, mp, null);
            }

            Logger.LogDebug("Initializing Classes out of MPs..");
            // The domain user class is looked up by its fixed id rather than by name.
            ClassDomainUsers = Emg.EntityTypes.GetClass(new Guid("ECA3C52A-F273-5CDC-F165-3EB95A2B26CF"));

            ClassIncident = ManagementPackIncident.GetClass("System.WorkItem.Incident");
            ClassActionLog = ManagementPackWorkItem.GetClass("System.WorkItem.TroubleTicket.ActionLog");
            ClassAnalystComment = ManagementPackWorkItem.GetClass("System.WorkItem.TroubleTicket.AnalystCommentLog");
            ClassService = ManagementPackSystem.GetClass("System.Service");

            Logger.LogDebug("Initializing Relationships out of MPs..");
            Relationship_AnalystComment = ManagementPackWorkItem.GetRelationship("System.WorkItem.TroubleTicketHasAnalystComment");
            Relationship_ActionLog = ManagementPackWorkItem.GetRelationship("System.WorkItem.TroubleTicketHasActionLog");
            Relationship_AssignedToUser = ManagementPackWorkItem.GetRelationship("System.WorkItemAssignedToUser");
            Relationship_AffectedUser = ManagementPackWorkItem.GetRelationship("System.WorkItemAffectedUser");
            Relationship_ResolvedByUser = ManagementPackWorkItem.GetRelationship("System.WorkItem.TroubleTicketResolvedByUser");
            Relationship_AffectedServices = ManagementPackWorkItem.GetRelationship("System.WorkItemImpactsService");
            Relationship_ServiceOwner = ManagementPackSystem.GetRelationship("System.ConfigItemOwnedByUser");
            Relationship_WorkItemHasSLAInstanceInformation = ManagementPackSLALibrary.GetRelationship("System.WorkItemHasSLAInstanceInformation");
            // The product's own packs are loaded after the standard ones. Library must come first
            // because the connector lookup below needs its ClassEAConnector.
            InitOrAttemptToInstallMP(InitMP_Evtaria_EnterpriseAlert_Library, ManagementPackMeta.Library);
            InitOrAttemptToInstallMP(InitMP_Evtaria_EnterpriseAlert_Templates, ManagementPackMeta.Templates);
            InitOrAttemptToInstallMP(InitMP_Evtaria_EnterpriseAlert_Resources, ManagementPackMeta.Resources);

            if (connectionSettings.DisplayEAWunderbar)
            {
                InitOrAttemptToInstallMP(InitMP_Evtaria_EnterpriseAlert_Console, ManagementPackMeta.Console);
            }

            if (connectionSettings.EnsureWorkflowMP)
            {
                Logger.LogDebug("Workflow MP desired...");
                InitOrAttemptToInstallMP(InitMP_Evtaria_EnterpriseAlert_Workflows, ManagementPackMeta.Workflows);
            }
            
            // Runs last because it needs ClassEAConnector and ClassEAIncidentExtension from the
            // Library pack.
            InitOrAttemptToInstallEAConnector(connectionSettings.ConnectorDisplayName);

            Logger.LogDebug("DataContext initialized.");
        }

        private void DeleteEAConnectors()
        {
            IncrementalDiscoveryData idd = new IncrementalDiscoveryData();

            IObjectReader<EnterpriseManagementObject> eomList = Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(ClassEAConnector, ObjectQueryOptions.Default);
            foreach (var eomR in eomList)
            {
                // All connector objects are queued for removal and then removed together in one
                // commit.
                idd.Remove(eomR);
            }

            idd.Commit(Emg);
        }

        private void DeleteMPs()
        {
            // The product's packs that build on the library go first, the library last.
            foreach (ManagementPack mp in new ManagementPack[] { ManagementPackEvtariaWorkflows, ManagementPackEvtariaConsole, ManagementPackEvtariaResources, ManagementPackEvtariaTemplates, ManagementPackEvtariaLib })
            {
                if (mp != null)
                    Emg.ManagementPacks.UninstallManagementPack(mp);
            }
        }

        internal void Cleanup()
        {
            DeleteEAConnectors();
            DeleteMPs();
        }

        public void Dispose()
        {
            Emg?.Dispose();
            Emg = null;
            ManagementPackSystem = null;
            ManagementPackSystemCenter = null;
            ManagementPackSubscriptions = null;

            ManagementPackEvtariaLib = null;
            ManagementPackEvtariaConsole = null;
            ManagementPackEvtariaResources = null;
            ManagementPackEvtariaTemplates = null;

            ManagementPackIncident = null;
            ManagementPackWorkItem = null;
            ManagementPackIncidentManagementLibrary = null;
            ManagementPackServiceMaps = null;

            ClassIncident = null;
            ClassEAConnector = null;
            ClassDomainUsers = null;
            ClassEAIncidentExtension = null;
            ClassActionLog = null;
            ClassService = null;

            EmoEAConnector = null;

            Relationship_ObjectsToPull = null;
            Relationship_ActionLog = null;
            Relationship_AssignedToUser = null;
            Relationship_ResolvedByUser = null;
            Relationship_AffectedServices = null;
            Relationship_AffectedUser = null;
        }
        
        private ManagementPackBundle GetConfiguredConsoleMPB(string strFilePath)
        {
            ManagementPackBundle mpbRetVal = ManagementPackBundleFactory.CreateBundleReader().Read(strFilePath, Emg);

            // Without a handler or with an empty URL, the bundle is imported unchanged.
            string strMMEAConsoleUrlOverride = OnMMEAPortalUrlRequired?.Invoke();

            if (string.IsNullOrEmpty(strMMEAConsoleUrlOverride))
                return mpbRetVal;

            foreach (var managementPackToImport in mpbRetVal.ManagementPacks)
            {
                if (managementPackToImport.Name.Equals(ManagementPackMeta.Console.Name) && OnMMEAPortalUrlRequired != null)
                {
                    foreach (var _view in managementPackToImport.GetViews())
                    {
                        string strMPConfig = _view.Configuration;

                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(strMPConfig);

                        XmlNode TargetSourceNode = null;
                        // Only the first Presentation/Content/WebBrowser path is searched; the
                        // breaks stop at the first match on each level.
                        foreach (XmlNode xnFirstLevel in xmlDoc.DocumentElement.ChildNodes)
                        {
                            if (xnFirstLevel.Name.Equals("Presentation"))
                            {
                                foreach (XmlNode xnSecondLevel in xnFirstLevel.ChildNodes)
                                {
                                    if (xnSecondLevel.Name.Equals("Content"))
                                    {
                                        foreach (XmlNode xnThirdLevel in xnSecondLevel.ChildNodes)
                                        {
                                            if (xnThirdLevel.Name.Equals("WebBrowser"))
                                            {
                                                TargetSourceNode = xnThirdLevel.Attributes["Source"];
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }

                        if (TargetSourceNode != null)
                        {
                            // Attempt to create a default webbrowser url to something more 'natural'

                            string strTargetSourceNode = TargetSourceNode.InnerXml;
                            TargetSourceNode.InnerXml = strMMEAConsoleUrlOverride;

                            int lastIndexOfPagesPart = strTargetSourceNode.IndexOf("/pages/");
                            if (lastIndexOfPagesPart != -1)
                            {
                                // did we get a ending slash
                                if (TargetSourceNode.InnerXml.EndsWith("/"))
                                {
                                    lastIndexOfPagesPart++;
                                }

                                TargetSourceNode.InnerXml = TargetSourceNode.InnerXml + strTargetSourceNode.Substring(lastIndexOfPagesPart, strTargetSourceNode.Length - lastIndexOfPagesPart);
                            }

                            _view.Configuration = xmlDoc.OuterXml;
                        }
                    }

                    var mp = managementPackToImport;
                    // Stores the edited view configuration in the pack object before the bundle is
                    // imported.
                    mp.AcceptChanges();
                    break;
                }
            }

            return mpbRetVal;
        }

        private void InitOrAttemptToInstallMP(InitMPDelegate mpInitMethod, ManagementPackMeta mpMetaInfo)
        {
            try
            {
                InvokeInitMPDelegate(mpInitMethod);
            }
            catch (ObjectNotFoundException ex)
            {
                // Without a handler there is no way to find a pack file, so a missing pack stays a
                // fatal error.
                if (OnMPFilePathRequired == null)
                    throw ex;

                string strMPFilePath = "";

                // we don't have the management pack installed.. let's try to install it!
                try
                {
                    strMPFilePath = OnMPFilePathRequired(mpMetaInfo);

                    InstallMP(strMPFilePath, mpMetaInfo);
                }
                catch (Exception ex2)
                {  // who knows what's wrong
                    try
                    { // Can of worms: Guess we needed to uninstall the old bundle on the installed server so that we can install the new one
                        if (ex2.InnerException != null && ex2.InnerException.Message != null)
                            if (ex2.InnerException.Message.Contains("The database already contains an unsealed management pack with the same name"))
                            {
                                Logger.LogDebug("**** Attempting to delete the old Workflows Management Pack Bundle from SCSM cause otherwise we cannot import the new fresh one... " + mpMetaInfo.Name);
                               
                                ManagementPackBundleReader mpBundleReader = ManagementPackBundleFactory.CreateBundleReader();
                                // Assumes the bundle file sits next to the pack file, differing
                                // only in the extension.
                                strMPFilePath = strMPFilePath.Replace(".mp", ".mpb");
                                if (File.Exists(strMPFilePath))
                                {
                                    Logger.LogDebug("****Bundle File exists...");
                                    var oldWorkflowsBundle = mpBundleReader.Read(strMPFilePath, Emg);
                                    Emg.ManagementPacks.UninstallBundle(oldWorkflowsBundle);
                                }
                            }

                    }
                    catch (Exception ex3)
                    {
                        Logger.LogDebug("****Bundle uninstall failed: " + ex3.Message);
                    }
                }

                // try once again.. 
                try
                {
                    // The second init attempt only logs when it fails, so Connect goes on with
                    // this pack's properties left null.
                    InvokeInitMPDelegate(mpInitMethod);
                }
                catch (Exception)
                {
                    // emg error message isn't good enough
                    Logger.LogError("Failed to install MP " + mpMetaInfo.Name + " on the remote system.");
                }
            }
        }

        // attempts to initializes this Helper class from a management pack that was installed before
        private void InitMP_Evtaria_EnterpriseAlert_Library()
        {
            Logger.LogDebug("Attempting to init Evtaria.EnterpriseAlert.Library types..");
            ManagementPackEvtariaLib = Emg.GetManagementPack(ManagementPackMeta.Library.Name, ManagementPackMeta.Library.PublicKeyToken, new Version(ManagementPackMeta.Library.Version));

            /* classes */
            ClassEAConnector = ManagementPackEvtariaLib.GetClass("Evtaria.EnterpriseAlert.Interop.SCSM.EAConnector");
            ClassEAIncidentExtension = ManagementPackEvtariaLib.GetClass("Evtaria.EnterpriseAlert.Interop.SCSM.IncidentExtension.ClassType");

            /* relationships */
            Relationship_ObjectsToPull = ManagementPackEvtariaLib.GetRelationship("ObjectsToPull");
            Logger.LogDebug("Evtaria.EnterpriseAlert.Library types initialized");
        }

        // attempts to initializes this Helper class from a management pack that was installed before
        private void InitMP_Evtaria_EnterpriseAlert_Templates()
        {
            Logger.LogDebug("Attempting to init Evtaria.EnterpriseAlert.Templates types..");
            ManagementPackEvtariaTemplates = Emg.GetManagementPack(ManagementPackMeta.Templates.Name, ManagementPackMeta.Templates.PublicKeyToken, new Version(ManagementPackMeta.Templates.Version));
            Logger.LogDebug("Evtaria.EnterpriseAlert.Templates types initialized");
        }

        // attempts to initializes this Helper class from a management pack that was installed before
        private void InitMP_Evtaria_EnterpriseAlert_Resources()
        {
            Logger.LogDebug("Attempting to init Evtaria.EnterpriseAlert.Resources types..");
            // Resources and Console are looked up without a public key token, unlike the other
            // packs.
            ManagementPackEvtariaResources = Emg.GetManagementPack(ManagementPackMeta.Resources.Name, null, new Version(ManagementPackMeta.Resources.Version));
            Logger.LogDebug("Evtaria.EnterpriseAlert.Resources types initialized");
        }

        // attempts to initializes this Helper class from a management pack that was installed before
        private void InitMP_Evtaria_EnterpriseAlert_Workflows()
        {
            Logger.LogDebug("Attempting to init Evtaria.EnterpriseAlert.Workflows types..");
            ManagementPackEvtariaWorkflows = Emg.GetManagementPack(ManagementPackMeta.Workflows.Name, ManagementPackMeta.Workflows.PublicKeyToken, new Version(ManagementPackMeta.Workflows.Version));
            Logger.LogDebug("Evtaria.EnterpriseAlert.Workflows types initialized");
        }

        // attempts to initializes this Helper class from a management pack that was installed before
        private void InitMP_Evtaria_EnterpriseAlert_Console()
        {
            Logger.LogDebug("Attempting to init Evtaria.EnterpriseAlert.Console types..");
            ManagementPackEvtariaConsole = Emg.GetManagementPack(ManagementPackMeta.Console.Name, null, new Version(ManagementPackMeta.Console.Version));
            Logger.LogDebug("Evtaria.EnterpriseAlert.Console types initialized");
        }

        // installs a management pack ontop of the system
        private void InstallMP(string strFilePath, ManagementPackMeta mpMeta)
        {
            Logger.LogDebug(string.Format("Trying to install this MP: {0}", strFilePath));
            // Plain XML packs are imported directly; everything else is read as a bundle, and the
            // Console bundle gets its URL rewritten first.
            if (mpMeta.MPType == ManagementPackMeta.MPTypes.MP_sealed || mpMeta.MPType == ManagementPackMeta.MPTypes.XML_unsealed)
            {
                ManagementPack mpToImport = new ManagementPack(strFilePath);
                this.Emg.ManagementPacks.ImportManagementPack(mpToImport);
            }
            else
            {
                ManagementPackBundle bundleToImport = null;

                if (mpMeta.Name.Equals(ManagementPackMeta.Console.Name))
                {
                    bundleToImport = GetConfiguredConsoleMPB(strFilePath);
                }
                else
                {
                    bundleToImport = ManagementPackBundleFactory.CreateBundleReader().Read(strFilePath, Emg);
                }

                this.Emg.ManagementPacks.ImportBundle(bundleToImport);
            }

            Logger.LogDebug("MP installed without error.");
        }

        // Helper for wrapping a failed mp import with the actually thrown exception
        private void InvokeInitMPDelegate(InitMPDelegate mpInitMethod)
        {
            try
            {
                mpInitMethod();
            }
            catch (TargetInvocationException el_ex)
            {
                // Rethrows the inner exception so the caller's ObjectNotFoundException catch can
                // see it, at the cost of losing the original stack trace.
                if (el_ex.InnerException != null)
                    throw el_ex.InnerException;

                throw el_ex;
            }
        }

        // Helper for creating or finding the EAconnector in SCSM 
        private void InitOrAttemptToInstallEAConnector(string strDisplayName)
        {
            try
            {
                InitEAConnector(strDisplayName);
            }
            catch (EAConnectorNotFoundException ex)
            {
                // With no display name there is nothing to create, so a missing connector is
                // fatal.
                if (string.IsNullOrEmpty(strDisplayName))
                    throw ex;

                CreateEnterpriseAlertConnector(strDisplayName);
                // Looks the connector up again after creating it, so EmoEAConnector is the object
                // as stored on the server.
                InitEAConnector(strDisplayName);
            }
        }

        // Helper for initializing SCSM connector
        private void InitEAConnector(string strDisplayName)
        {
            // this will prefetch all the SCSM connector data into the EmoEAConnector
            IObjectReader<EnterpriseManagementObject> allSCSMEAConnectors = Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(ClassEAConnector, ObjectQueryOptions.Default);

            if (allSCSMEAConnectors == null || allSCSMEAConnectors.Count == 0)
                throw new EAConnectorNotFoundException("No Enterprise Alert Connector was not found in SCSM.");

            // attempt to pull a specific connector
            if (string.IsNullOrEmpty(strDisplayName))
            {
                // With no name given, the first connector returned is used.
                EmoEAConnector = allSCSMEAConnectors.ElementAt(0);
                return;
            }

            // enumerate now to sort out the connector that matches the desired name
            foreach (EnterpriseManagementObject emoCurrentConnector in allSCSMEAConnectors)
            {
                // Reads DisplayName through the connector class's property path. A null value
                // would throw here rather than be skipped.
                if (emoCurrentConnector[ClassEAConnector, "DisplayName"].Value.ToString().Equals(strDisplayName))
                {
                    EmoEAConnector = emoCurrentConnector;
                    return;
                }
            }

            throw new EAConnectorNotFoundException(string.Format("Enterprise Alert Connector '{0}' was not found in SCSM.", strDisplayName));
        }

        private void CreateEnterpriseAlertConnector(string strDisplayName)
        {
            CreatableEnterpriseManagementObject cemo = new CreatableEnterpriseManagementObject(Emg, ClassEAConnector);

            cemo[ClassEAConnector, "DisplayName"].Value = strDisplayName;

            // Produces an id such as "EAConnector.3f2a...", made unique by a GUID in "N" format
            // (32 hex digits, no dashes).
            string id = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", "EAConnector", System.Guid.NewGuid().ToString("N"));
            cemo[ClassEAConnector, "Id"].Value = id;

            // according to http://msdn.microsoft.com/en-us/library/dd414168.aspx the following two properties are required:
            cemo[ClassEAConnector, "DataProviderDisplayName"].Value = "Enterprise Alert";
            cemo[ClassEAConnector, "Enabled"].Value = true;

            cemo.Commit();
        }
    }
}
