/*
 * Hosts the connector module. The constructor fixes the message queue names, message limits and UI
 * culture, and GetNewSubService hands out HpConnectorSubService instances. A lazily created static
 * Instance is the object that sub services call back into. Module settings that carry a database
 * connection string pass it on to the data layer. Command messages named "ImportRemoteActions"
 * move to a new thread, where a lock runs them one at a time; each one imports action definitions
 * for the chosen job executors and replies with the services that succeeded and failed. All other
 * commands go to the base handler.
 */
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace Evtaria.Modules.HpSmConnector
{
    public class HpConnectorMainModule : ConnectorModuleMain
    {
        #region Singleton
        /// <summary>
        /// Backing field for Instance, filled on first read rather than when the type loads.
        /// </summary>
        private static HpConnectorMainModule _instance;
        #endregion Singleton

        #region Public Constructors
        public HpConnectorMainModule()
            : base(true)
        {
            m_strMSMQName = "mmhpsmconnector";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmhpsmconnector-cfg";
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;
            m_nMaxHandleMessagesAtOnce = 10;

            // Startup checks
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

            ModuleCommunicator = new ModuleCommunicator2(this, true);
            // Captured once from the constructing thread; the CultureInfo property keeps returning
            // this value after CultureChanged, which only switches StringTable.Culture.
            _cultureInfo = Thread.CurrentThread.CurrentUICulture;

            JobAndActionManager.ActionDefinitionImportInterval = null;
            JobAndActionManager.JobStatusUpdateInterval = null;

            // Lets the operating system choose the TLS versions for outgoing connections made
            // through ServicePointManager; this setting is process-wide.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
        }
        #endregion Public Constructors

        public override bool JobAndActionManagerEnabled => true;

        /// <summary>
        /// Created on first access; that first construction also clears the JobAndActionManager
        /// intervals and sets the process-wide security protocol.
        /// </summary>
        public static HpConnectorMainModule Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new HpConnectorMainModule();
                return _instance;
            }
        }

        private readonly CultureInfo _cultureInfo;
        public CultureInfo CultureInfo => _cultureInfo;
        /// <summary>
        /// Each call returns a new HpConnectorSubService, so every sub service gets its own
        /// JobExecutor and implementor.
        /// </summary>
        protected override SubService GetNewSubService()
        {
            return new HpConnectorSubService();
        }
        /// <summary>
        /// Base handling runs first, then the resource table switches culture so later StringTable
        /// lookups return text in that culture.
        /// </summary>
        protected override void CultureChanged(CultureInfo culture)
        {
            base.CultureChanged(culture);

            StringTable.Culture = culture;
        }
        /// <summary>
        /// The base result is returned unchanged; the data layer is only called when the settings
        /// are non-null and carry a non-empty connection string, so an empty string makes no call.
        /// </summary>
        protected override bool OnNewModuleSettings(Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            var result = base.OnNewModuleSettings(moduleSettings);

            if (moduleSettings != null && !string.IsNullOrEmpty(moduleSettings.DBConnectionString))
                DataAccess.EA.BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);

            return result;
        }

        // This module stores basic configration data in a separate file and not in App-Config file

        protected override string ConfigFilePath => System.IO.Path.Combine(BaseDirectory, "HpSmConnector.xml");
        /// <summary>
        /// The log and the configuration file sit side by side in BaseDirectory.
        /// </summary>
        protected override string LogFilePath => System.IO.Path.Combine(BaseDirectory, "HpSmConnector.log");


        public override string MMServiceName => "HPSMConnector";
        public override string NTServiceName => StringTable.SERVICE_NAME;

        public override System.Resources.ResourceManager ResourceManager
        {
            get { return (StringTable.ResourceManager); }
        }
        public override string LogFormat
        {
            get
            {
                //this is our format string. We have added the 'whole' classeneme to the format string, so we can filter on a complete classname.
                return "%I; %D; %T; %L; %C::%F(); %M\r\n";
            }
        }

        /// <summary>
        /// The command name must match "ImportRemoteActions" exactly. Each matching message starts
        /// its own thread, so several imports can wait on the lock in DoHandleCommandMessage.
        /// </summary>
        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            // Imort remote Actions is handled asyncroniously to not block the MSMQ receive thread.
            if (xmlMessage.GetCommandName() == "ImportRemoteActions")
            {
                Thread handleCommandMessageThread = new Thread(DoHandleCommandMessage);
                handleCommandMessageThread.Start(xmlMessage);
            }
            else
                base.HandleCommandMessage(xmlMessage);
        }
        /// <summary>
        /// Makes import threads run one after another, so two imports from this handler never
        /// overlap.
        /// </summary>
        readonly object m_objHandleCommandMessageLock = new object();
        private void DoHandleCommandMessage(object objXmlMessage)
        {
            lock (m_objHandleCommandMessageLock)
            {
                CXMLMessage xmlMessage = objXmlMessage as CXMLMessage;
                Logger.LogInfo(this, "HandleCommandMessage", "", "Handle Command {0}", "ImportRemoteActions");

                try
                {
                    NameValueCollection parameters = xmlMessage.GetCommandParameters();
                    // A missing "Services" parameter reads as null, which imports for every executor.
                    string strServices = parameters["Services"];

                    // Get the list of JobExecutors
                    IEnumerable<IJobExecutor> listJobExecutors = JobAndActionManager.GetRegisteredJobExecutors<JobExecutor>(true);
                    // Example: "SvcA;;SvcB" yields SvcA and SvcB because empty entries are
                    // dropped, and each name must equal an executor's Name exactly.
                    if (!string.IsNullOrEmpty(strServices))
                    {
                        List<string> listServiceNames = new List<string>(strServices.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                        // Where is lazy, so the filter is only evaluated by the foreach below.
                        listJobExecutors = listJobExecutors.Where(je => listServiceNames.Contains((je as JobExecutor).Name));
                    }

                    // Iterate over all JobExecutors 
                    List<string> listSuccessServices = new List<string>(), listFailedServices = new List<string>();
                    // Each executor has its own try block, so one failed import is recorded and
                    // the loop moves on to the next executor.
                    foreach (IJobExecutor jobExecutor in listJobExecutors)
                    {
                        try
                        {
                            JobAndActionManager.ImportActionDefinitions(jobExecutor);
                            listSuccessServices.Add((jobExecutor as JobExecutor).Name);
                        }
                        catch (Exception ex)
                        {
                            // Don't raise the exception here because we want to continue with other JobExecutors
                            listFailedServices.Add((jobExecutor as JobExecutor).Name);
                            Logger.LogError(this, "HandleCommandMessage", "", "Error importing Action Definitions for {0}.", jobExecutor.Name);
                            HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
                        }
                    }
                    // Copies the index and the two service header attributes of the request into a
                    // new command named ImportRemoteActionsResponse. From here on xmlMessage holds
                    // the reply, not the request.
                    xmlMessage = CXMLMessage.CreateCommandMessage(xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"),
                                                                    xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
                                                                    xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"), "ImportRemoteActionsResponse");
                    // Both values are semicolon-joined service names; an empty list gives an empty
                    // string.
                    xmlMessage.PutCommandParameter("ImportForServicesSuccess", string.Join(";", listSuccessServices.ToArray()));
                    xmlMessage.PutCommandParameter("ImportForServiceFailed", string.Join(";", listFailedServices.ToArray()));
                    SendMessage(xmlMessage);
                    Logger.LogInfo(this, "HandleCommandMessage", "", "Command {0} executed. Import success for {1}, failed for {2}.", "ImportRemoteActions",
                                                                string.Join(", ", listSuccessServices.ToArray()), string.Join(", ", listFailedServices.ToArray()));
                }
                catch (Exception ex)
                {
                    // Reached when reading parameters, listing executors, or building or sending
                    // the reply fails; an "error" status message is then sent with the exception
                    // text.
                    Logger.LogError(this, "HandleCommandMessage", "", "Error executing Command {0}.", "ImportRemoteActions");
                    HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
                    SendStatusMessage(xmlMessage, "error", -1, ex.Message);
                }
            }
        }

    }
}
