/*
 * Configures the ServiceNow connector's main module: its queue names, TLS protocols, config file,
 * the sub-service type it creates, and how database settings and commands are handled. The single
 * instance is created on first access to Instance, and JobExecutor and Program read it from there.
 * An ImportRemoteActions command is handed to its own thread. That thread, under a lock, imports
 * action definitions for every registered JobExecutor or only the named ones, then sends back a
 * response listing successes and failures by name. All other commands go to the base module.
 */
using Evtaria.Common;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.ServiceNowConnector.Resources;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Threading;

namespace Evtaria.Modules.ServiceNowConnector
{
    public class ServiceNowModuleMain : ConnectorModuleMain
    {
        private static ServiceNowModuleMain m_Instance;
        public static ServiceNowModuleMain Instance
        {
            get
            {
                // The instance is created on the first read of Instance, and the private
                // constructor leaves this as the only way to obtain one.
                if (m_Instance == null)
                {
                    m_Instance = new ServiceNowModuleMain();
                }

                return m_Instance;
            }
        }
        /// <summary>
        /// Prefix of each JobExecutor's ModuleService identifier, for example
        /// "ServiceNowConnector/Prod".
        /// </summary>
        public override string MMServiceName { get => "ServiceNowConnector"; }
        public override string NTServiceName { get => StringTable.SERVICE_NAME; }

        public override ResourceManager ResourceManager => StringTable.ResourceManager;

        /// <summary>
        /// Serialises ImportRemoteActions handling, since each such command runs on its own thread.
        /// </summary>
        object m_objHandleCommandMessageLock = new object();

        private ServiceNowModuleMain() : base(true)
        {
            // The command queue and the config queue are both on the local host, which is named
            // ".".
            m_strMSMQName = "mmservicenowconnector";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmservicenowconnector-cfg";
            m_strMSMQConfigHost = ".";
            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.None;

            JobAndActionManager.ActionDefinitionImportInterval = null;
            JobAndActionManager.JobStatusUpdateInterval = null;
            // Sets the process-wide ServicePointManager protocols, so TLS connections made through
            // it in this process are limited to TLS 1.2 and 1.3.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
        }

        protected override string ConfigFilePath => Path.Combine(this.BaseDirectory, "ServiceNowConnector.xml");
        /// <summary>
        /// Each sub-service the base class builds is a ServiceNowSubService, which is the type
        /// JobExecutor's constructor requires.
        /// </summary>
        protected override SubService GetNewSubService()
        {
            return new ServiceNowSubService();
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            // Resource strings switch culture before the base class handles the change.
            StringTable.Culture = culture;
            base.CultureChanged(culture);
        }

        protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            // If the base class rejects the settings, the database connection is left untouched.
            if (!base.OnNewModuleSettings(moduleSettings))
            {
                return false;
            }
            // An empty or null connection string keeps the current connection. Otherwise the new
            // one is applied under a lock on the module.
            if (false == string.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                lock (this)
                {
                    BaseDataManager.SetDatabaseConnection(moduleSettings.DBConnectionString, true);
                    Logger.LogInfo("Received database connection settings.");
                }
            }
            return true;
        }

        public override bool JobAndActionManagerEnabled
        {
            get { return true; }
        }
        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetCommandName() == "ImportRemoteActions")
            {
                // Handled on a new thread so the caller returns at once; DoHandleCommandMessage
                // serialises the work.
                Thread threadHandleCommandMessage = new Thread(new ParameterizedThreadStart(DoHandleCommandMessage));
                threadHandleCommandMessage.Start(xmlMessage);
            }
            else base.HandleCommandMessage(xmlMessage);
        }

        void DoHandleCommandMessage(object objXmlMessage)
        {
            lock (m_objHandleCommandMessageLock)
            {
                var xmlMessage = objXmlMessage as CXMLMessage;
                Logger.LogInfo(this, "HandleCommandMessage", "", "Handle Command {0}", "ImportRemoteActions");
                try
                {
                    // Services is an optional semicolon-separated list of sub-service names; when
                    // it is empty, every registered JobExecutor is used.
                    string strServices = xmlMessage.GetCommandParameters(false)["Services"];
                    IEnumerable<IJobExecutor> servicesToImportActions = JobAndActionManager.GetRegisteredJobExecutors<JobExecutor>(true);
                    if (false == string.IsNullOrEmpty(strServices))
                    {
                        // Empty entries are dropped, so "A;;B" selects A and B. Names must match
                        // exactly, and the filter is applied lazily as the loop enumerates.
                        List<string> listServiceNames = new List<string>(strServices.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                        servicesToImportActions = servicesToImportActions.Where(je => listServiceNames.Contains((je as JobExecutor).Name));
                    }

                    List<string> listSuccess = new List<string>();
                    List<string> listFailure = new List<string>();
                    foreach (var jobExecutor in servicesToImportActions)
                    {
                        // Each import is tried on its own, so one failing service does not stop
                        // the rest.
                        try
                        {
                            JobAndActionManager.ImportActionDefinitions(jobExecutor);
                            listSuccess.Add((jobExecutor as JobExecutor).Name);
                        }
                        catch (Exception ex)
                        {
                            listFailure.Add((jobExecutor as JobExecutor).Name);
                            Logger.LogError(this, "HandleCommandMessage", "", "Error importing Action Definitions for {0}.", jobExecutor.Name);
                            HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
                        }
                    }

                    // The response is built from the request's header index and service fields. It
                    // then carries the success names and the failure names, each joined by
                    // semicolons.
                    xmlMessage = CXMLMessage.CreateCommandMessage(xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"),
                        xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
                        xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                        "ImportRemoteActionsResponse");

                    xmlMessage.PutCommandParameter("ImportForServicesSuccess", string.Join(";", listSuccess.ToArray()));
                    xmlMessage.PutCommandParameter("ImportForServiceFailed", string.Join(";", listFailure.ToArray()));

                    this.SendMessage(xmlMessage);
                    Logger.LogInfo(this, "HandleCommandMessage", "", "Command {0} executed. Import success for {1}, failed for {2}.", "ImportRemoteActions", string.Join(", ", listSuccess.ToArray()), string.Join(", ", listFailure.ToArray()));
                    return;
                }
                catch (Exception e)
                {
                    // If anything outside the per-service loop throws, an error status with the
                    // exception message is sent instead of the response.
                    Logger.LogError(this, "HandleCommandMessage", "", "Error executing Command {0}.", "ImportRemoteActions");
                    HandleException(e, ExceptionLevel.Error, ExceptionFlags.None, null);
                    SendStatusMessage(xmlMessage, "error", -1, e.Message);
                }
            }
        }
    }
}
