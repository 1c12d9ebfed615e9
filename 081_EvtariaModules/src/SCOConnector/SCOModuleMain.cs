/*
 * Specialises ConnectorModuleMain for the SCO connector by setting its message queue names, config
 * file path and job timing, and by creating SCOSubService sub-services. After each configuration
 * pass, JobCheckerInterval and JobCheckerUseSqlEventing are copied into JobAndActionManager.
 * Command messages named ImportRemoteActions are handled on a new thread, and every other command
 * goes to the base class. That thread imports action definitions for the active sub-services,
 * optionally filtered by a semicolon-separated list. It then sends a response that lists which
 * sub-services succeeded and which failed.
 */
using System;
using System.Threading;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Common;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.EA;
using Evtaria.Xml;


namespace Evtaria.Modules.SCOConnector
{
    public class SCOModuleMain: ConnectorModuleMain
    {
        #region SINGLETON
        private static SCOModuleMain m_Instance = null;

        /// <summary>
        /// Created on first access and returned unchanged afterwards; the constructor is private,
        /// so this is the only way to obtain the module.
        /// </summary>
        public static SCOModuleMain Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new SCOModuleMain();

                return m_Instance;
            }
        }
        #endregion

        #region Основные свойства сервиса, не придется менять при копировании шаблона
        public override string MMServiceName { get { return ("SCO Connector"); } }
        public override string NTServiceName { get { return (StringTables.StringTable.IDS_SERVICE_NAME); } }

        public override System.Resources.ResourceManager ResourceManager { get { return StringTables.StringTable.ResourceManager; } }

        [ConfigurationParam]
        public bool JobCheckerUseSqlEventing { get; set; }
        [ConfigurationParam]
        public int JobCheckerInterval { get; set; }

        /// <summary>
        /// Serialises ImportRemoteActions threads, so a second request waits until the running
        /// import and its response are finished.
        /// </summary>
        private object m_objHandleCommandMessageLock = new object();
        #endregion

        #region Local Methods

        #region Constructors
        private SCOModuleMain()
            : base(true)
        {
            m_strMSMQName = string.Format("mmscoconnector");
            m_strMSMQHost = ".";

            m_strMSMQConfigName = String.Format("mmscoconnector-cfg");
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;

            m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

            // Action definitions are re-imported once a day, and job status is refreshed every
            // five seconds.
            JobAndActionManager.ActionDefinitionImportInterval = TimeSpan.FromDays( 1 );
            JobAndActionManager.JobStatusUpdateInterval = TimeSpan.FromSeconds( 5 );
        }
        #endregion

        #region Common module methods
        public override bool JobAndActionManagerEnabled
        {
            get { return (true); }
        }
        /// <summary>
        /// Resolves to SCOConnector.xml inside the base directory; for example, a BaseDirectory of
        /// Svc yields Svc\SCOConnector.xml.
        /// </summary>
        protected override string ConfigFilePath
        {
            get
            {
                string strFilePath = base.BaseDirectory;
                strFilePath = System.IO.Path.Combine( strFilePath, "SCOConnector.xml" );

                return (strFilePath);
            }
        }


        /// <summary>
        /// A JobCheckerInterval of zero or below sets JobExecutionInterval to null, while a value
        /// such as 30 becomes a 30-second TimeSpan. The base call runs last, and its result is
        /// returned.
        /// </summary>
        protected override bool AfterConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
        {
            if (JobCheckerInterval <= 0)
                JobAndActionManager.JobExecutionInterval = null;
            else
                JobAndActionManager.JobExecutionInterval = TimeSpan.FromSeconds( JobCheckerInterval );

            JobAndActionManager.UseSqlEventingForNewJobs = JobCheckerUseSqlEventing;

            return base.AfterConfigureService( xmlMessage, bServiceStart );
        }


        /// <summary>
        /// The base class obtains each new sub-service here, so every sub-service it creates is an
        /// SCOSubService.
        /// </summary>
        protected override SubService GetNewSubService()
        {
            return new SCOSubService();

        }
        #endregion

        #region Service Start & Stop & Change Culture
        protected override void Start()
        {
            base.Start();
        }

        protected override void Stop()
        {
            base.Stop();
        }


        /// <summary>
        /// The string table culture is switched before the base call, so localized strings follow
        /// the new culture.
        /// </summary>
        protected override void CultureChanged(System.Globalization.CultureInfo culture)
        {
            StringTables.StringTable.Culture = culture;
            base.CultureChanged(culture);
        }
        #endregion

        #endregion


        protected override void HandleCommandMessage(CXMLMessage xmlMessage)
        {
            string commandName = xmlMessage.GetCommandName();

            // The import runs on its own thread so this handler returns at once; concurrent
            // requests each start a thread but queue on the lock.
            if (commandName == "ImportRemoteActions") {
                var thread = new System.Threading.Thread(this.DoHandleCommandMessage);
                thread.Start(xmlMessage);
            } else {
                base.HandleCommandMessage(xmlMessage);
            }
        }

        private void DoHandleCommandMessage(object objXmlMessage)
        {

            lock (m_objHandleCommandMessageLock) {
                var xmlMessage = objXmlMessage as CXMLMessage;
                this.Logger.LogInfo(this, "HandleCommandMessage", String.Empty, "Handle Command {0}", "ImportRemoteActions");
                try {
                    var commandParams = xmlMessage.GetCommandParameters();

                    // For example, "A;;B" becomes [A, B], with empty entries dropped. A null or
                    // empty string leaves services null, which means all active sub-services are
                    // imported.
                    var servicesString = commandParams["Services"];
                    List<string> services = null;
                    if (!String.IsNullOrEmpty(servicesString)) {
                        services = new List<string>(servicesString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    }

                    var subServicesImportSuccess = new List<string>();
                    var subServicesImportFailure = new List<string>();

                    // The sub-service list stays locked for the whole loop, so it cannot change
                    // while it is being iterated.
                    lock (m_ListSubServices) {
                        foreach (EA.RemoteActions.IJobExecutor subService in m_ListSubServices) {
                            if (subService.Active == false)
                                continue;
                            // Names are matched exactly and case-sensitively by List.Contains.
                            if (services == null || (services != null && services.Contains(subService.Name))) {
                                try {
                                    bool subServiceStatusOK = true;
                                    // Only SCOSubService instances have their status checked;
                                    // other job executors are imported directly.
                                    if (subService is SCOSubService) {
                                        SCOSubService.ServiceStatuses serviceStatus = (subService as SCOSubService).SubServiceStatus;
                                        // A sub-service whose status is not OK is reported as
                                        // failed without an import attempt.
                                        if (serviceStatus != SCOSubService.ServiceStatuses.OK) {
                                            subServiceStatusOK = false;
                                            subServicesImportFailure.Add(subService.Name);
                                            this.Logger.LogError(this, "HandleCommandMessage", String.Empty, "Error importing Action Definitions for {0}. The status of the service is currently: {1}.", subService.Name, serviceStatus.ToString());
                                        }
                                    }
                                    if (subServiceStatusOK) {
                                        base.JobAndActionManager.ImportActionDefinitions(subService);
                                        subServicesImportSuccess.Add(subService.Name);
                                    }
                                } catch (Exception exc) {
                                    subServicesImportFailure.Add(subService.Name);
                                    this.Logger.LogError(this, "HandleCommandMessage", String.Empty, "Error importing Action Definitions for {0}.", subService.Name);
                                    base.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, null);
                                }
                            }
                        }
                    }

                    // Send back ImportRemoteActionsResponse
                    xmlMessage = CXMLMessage.CreateCommandMessage(
                        xmlMessage.GetNodeIntValue("mm_message/mm_header/@index"),
                        xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
                        xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
                        "ImportRemoteActionsResponse");
                    // Names are joined with ';', so [A, B] gives "A;B", and an empty list gives an
                    // empty string.
                    xmlMessage.PutCommandParameter("ImportForServicesSuccess", String.Join(";", subServicesImportSuccess.ToArray()));
                    xmlMessage.PutCommandParameter("ImportForServiceFailed", String.Join(";", subServicesImportFailure.ToArray()));
                    this.SendMessage(xmlMessage);

                    // The log line joins the names with ", " rather than the ';' used in the
                    // response.
                    this.Logger.LogInfo(this, "HandleCommandMessage", String.Empty, "Command {0} executed. Import success for {1}, failed for {2}.", "ImportRemoteActions", String.Join(", ", subServicesImportSuccess.ToArray()), String.Join(", ", subServicesImportFailure.ToArray()));
                } catch (Exception exc) {
                    // A failure outside the per-service loop, such as reading parameters or
                    // sending the response, logs an error and answers with an "error" status, code
                    // -1, and the exception message.
                    this.Logger.LogError(this, "HandleCommandMessage", String.Empty, "Error executing Command {0}.", "ImportRemoteActions");
                    base.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, null);

                    this.SendStatusMessage(xmlMessage, "error", -1, exc.Message);
                }
            }
        }
    }
}
