using System.Globalization;
using System.Resources;
using Evtaria.Modules.EA;

namespace Evtaria.Modules.TaskSchedulerModule
{
    /// <summary>
    /// The task scheduler module: one sub service per configured task scheduler, whose job
    /// executor runs the due remote actions of type task on it.
    /// </summary>
    public class TaskSchedulerMainModule : ConnectorModuleMain
    {
        private static TaskSchedulerMainModule m_Instance = null;

        private TaskSchedulerMainModule() : base(true)
        {
            m_strMSMQName = "mmtaskschedulermodule";
            m_strMSMQHost = ".";
            m_strMSMQConfigName = "mmtaskschedulermodule-cfg";
            m_strMSMQConfigHost = ".";

            m_nMaxAllowedSubServices = -1;

            // Tasks are imported once a day; a running task's status is asked every 5 seconds.
            JobAndActionManager.ActionDefinitionImportInterval = new System.TimeSpan(24, 0, 0);
            JobAndActionManager.JobStatusUpdateInterval = new System.TimeSpan(0, 0, 5);
        }

        public static TaskSchedulerMainModule Instance
        {
            get { return m_Instance ?? (m_Instance = new TaskSchedulerMainModule()); }
        }

        public override bool JobAndActionManagerEnabled { get { return true; } }

        public override string MMServiceName { get { return "TaskSchedulerModule"; } }

        public override string NTServiceName { get { return StringTable.SERVICE_NAME; } }

        public override ResourceManager ResourceManager { get { return StringTable.ResourceManager; } }

        protected override void CultureChanged(CultureInfo culture)
        {
            StringTable.Culture = culture;
            base.CultureChanged(culture);
        }

        protected override SubService GetNewSubService()
        {
            return new TaskSchedulerSubService();
        }
    }
}
