/*
 * Runs the connector's main module as a singleton. The constructor sets the message queue names,
 * fixed job timings and TLS protocols once. AfterConfigureService copies the job-checker settings
 * from the configuration file onto JobAndActionManager, and GetNewSubService creates one
 * HPOOSubService for each configured sub-service. Most command messages go to the base class. An
 * ImportRemoteActions command runs on its own thread instead: under a lock it asks every active
 * sub-service that is healthy and passes the optional name filter to import its action
 * definitions, then replies with an ImportRemoteActionsResponse naming the services that succeeded
 * and those that failed.
 */
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.HPOOConnector.Resources;
using Evtaria.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;

namespace Evtaria.Modules.HPOOConnector
{
    public class HPOOModuleMain : ConnectorModuleMain
    {
        /// <summary>
        /// Set lazily by Instance on first access. The private constructor leaves Instance as the
        /// only way to get the module, which Program, the test host and every HPOOSubService all
        /// use.
        /// </summary>
        private static HPOOModuleMain m_Instance;
        public static HPOOModuleMain Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new HPOOModuleMain();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Runs once, on the first Instance access, so the settings made here are in place before
        /// any sub-service is created through GetNewSubService.
        /// </summary>
        private HPOOModuleMain() : base(true)
        {
            m_strMSMQName = "mmhpooconnector";
            m_strMSMQHost = ".";

            m_strMSMQConfigName = "mmhpooconnector-cfg";
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;
            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

            // These intervals are fixed at 24 hours for action definition import and 5 seconds for
            // job status updates. Unlike JobExecutionInterval, they are never read from the
            // configuration file.
            JobAndActionManager.ActionDefinitionImportInterval = new System.TimeSpan(24, 0, 0);
            JobAndActionManager.JobStatusUpdateInterval = new System.TimeSpan(0, 0, 5);

            // use TLS v1.2 up to TLS v1.3
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;
        }

        public override bool JobAndActionManagerEnabled
        {
            get { return true; }
        }

        public override string MMServiceName
        {
            get { return "HPOOConnector"; }
        }

        public override string NTServiceName
        {
            get { return StringTable.SERVICE_NAME; }
        }

        public override ResourceManager ResourceManager
        {
            get { return StringTable.ResourceManager; }
        }

        protected override string ConfigFilePath
        {
            // Resolved against BaseDirectory, so only the folder can change and the file name
            // stays fixed.
            get { return Path.Combine(BaseDirectory, "HPOOConnector.xml"); }
        }

        [ConfigurationParam]
        public bool JobCheckerUseSqlEventing { get; set; }

        /// <summary>
        /// Seconds between job checks. Zero or a negative value leaves
        /// JobAndActionManager.JobExecutionInterval null (see AfterConfigureService).
        /// </summary>
        [ConfigurationParam]
        public int JobCheckerInterval { get; set; }

        /// <summary>
        /// Applies the job checker settings before the base class finishes configuring. For
        /// example, JobCheckerInterval 30 gives a 30-second JobExecutionInterval, while 0 or -5
        /// gives null.
        /// </summary>
        protected override bool AfterConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            if (JobCheckerInterval <= 0)
            {
                JobAndActionManager.JobExecutionInterval = null;
            }
            else
            {
                JobAndActionManager.JobExecutionInterval = System.TimeSpan.FromSeconds(JobCheckerInterval);
            }
            JobAndActionManager.UseSqlEventingForNewJobs = JobCheckerUseSqlEventing;

            return base.AfterConfigureService(xmlMessage, bServiceStart);
        }

        protected override SubService GetNewSubService()
        {
            return new HPOOSubService();
        }

        protected override void CultureChanged(CultureInfo culture)
        {
            StringTable.Culture = culture;
            base.CultureChanged(culture);
        }

        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            // Only ImportRemoteActions is intercepted. It runs on a new thread so this handler
            // returns at once, and every other command falls through to the base handler.
            if (xmlMessage.GetCommandName() == "ImportRemoteActions")
            {
                var workerThread = new Thread(new ParameterizedThreadStart(DoHandleCommandMessage));
                workerThread.Start(xmlMessage);
                return;
            }

            base.HandleCommandMessage(xmlMessage);
        }

        // lock variable for command messages
        private object m_objHandleCommandMessageLock = new object();
        /// <summary>
        /// Thread body for ImportRemoteActions. Each command starts its own thread, so the outer
        /// lock lets only one import run at a time. The inner lock on m_ListSubServices keeps the
        /// list stable while it is walked.
        /// </summary>
        private void DoHandleCommandMessage(object objXmlMessage)
        {
            lock (m_objHandleCommandMessageLock)
            {
                // The thread parameter is always the CXMLMessage started in HandleCommandMessage.
                var xmlMessage = (objXmlMessage as CXMLMessage);
                Logger.LogInfo(this, "HandleCommandMessage", "", "Handle Command {0}", new object[] { "ImportRemoteActions" });

                try
                {
                    //use Services as a filter as long as it is not empty
                    string strServicesFilter = xmlMessage.GetCommandParameters()["Services"];

                    // null means no filter, so every active sub-service is imported. For example,
                    // Services "A;;B" becomes [A, B] because empty entries are dropped.
                    List<string> services = null;
                    if (!string.IsNullOrEmpty(strServicesFilter))
                    {
                        services = new List<string>(strServicesFilter.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));
                    }

                    System.Collections.Generic.List<string> import_succsess = new System.Collections.Generic.List<string>();
                    System.Collections.Generic.List<string> import_failed = new System.Collections.Generic.List<string>();

                    lock (m_ListSubServices)
                    {
                        foreach (IJobExecutor jobExecutor in m_ListSubServices)
                        {
                            // Inactive sub-services are skipped without a log entry and appear in
                            // neither result list.
                            if (!jobExecutor.Active)
                            {
                                continue;
                            }

                            //i: There are some Services in Filter
                            if (services != null)
                            {
                                //ii: The jobExecutor is filtered
                                if (!services.Contains(jobExecutor.Name))
                                {
                                    // List.Contains compares names exactly, so the filter is
                                    // case-sensitive.
                                    continue;
                                }
                            }

                            try
                            {
                                bool import = true;

                                // Only HPOOSubService instances get the health check; any other
                                // IJobExecutor in the list is imported without one.
                                var subService = jobExecutor as HPOOSubService;
                                if (subService != null)
                                {
                                    var status = subService.ServiceStatus;

                                    // A sub-service whose health is not OK, for example still
                                    // Starting or in Error after a failed initialization, is
                                    // reported as failed and no import is attempted.
                                    if (status.ServiceHealth != Evtaria.Modules.ServiceHealths.OK)
                                    {
                                        import = false;

                                        import_failed.Add(jobExecutor.Name);
                                        Logger.LogError(this, "HandleCommandMessage", "", "Error importing Action Definitions for {0}. The status of the service is currently: {1}.", new object[] { jobExecutor.Name, status.ToString() });
                                    }
                                }

                                if (import)
                                {
                                    // If the import throws, control jumps to the catch below, so a
                                    // name is added to import_succsess only when
                                    // ImportActionDefinitions returned normally.
                                    JobAndActionManager.ImportActionDefinitions(jobExecutor);
                                    import_succsess.Add(jobExecutor.Name);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // One failing sub-service does not stop the loop; it is recorded
                                // and the remaining ones are still imported.
                                import_failed.Add(jobExecutor.Name);

                                Logger.LogError(this, "HandleCommandMessage", "", "Error importing Action Definitions for {0}.", new object[] { jobExecutor.Name });
                                HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, null);
                            }
                        }
                    }

                    // Builds a new ImportRemoteActionsResponse command from the request header's
                    // index, service_to and service_from values.
                    xmlMessage = CXMLMessage.CreateCommandMessage(xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"),
                        xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
                        xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                        "ImportRemoteActionsResponse");
                    // Both lists are joined with ';'. For example, success [A, B] and failed [C]
                    // give "A;B" and "C".
                    xmlMessage.PutCommandParameter("ImportForServicesSuccess", string.Join(";", import_succsess.ToArray()));
                    xmlMessage.PutCommandParameter("ImportForServiceFailed", string.Join(";", import_failed.ToArray()));
                    SendMessage(xmlMessage);

                    Logger.LogInfo(this, "HandleCommandMessage", "", "Command {0} executed. Import success for {1}, failed for {2}.", new object[] { "ImportRemoteActions", string.Join(", ", import_succsess.ToArray()), string.Join(", ", import_failed.ToArray()) });
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(this, "HandleCommandMessage", "", "Error executing Command {0}.", new object[] { "ImportRemoteActions" });
                    HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, null);

                    // When the command as a whole fails, an error status carrying the exception
                    // message is sent instead of the response.
                    SendStatusMessage(xmlMessage, "error", -1, ex.Message);
                }
            }
        }
    }
}
