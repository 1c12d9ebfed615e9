using System;
using System.Security;
using Evtaria.Modules.TaskSchedulerModule.JobExecution;
using Evtaria.Xml;

namespace Evtaria.Modules.TaskSchedulerModule
{
    /// <summary>
    /// One task scheduler (a machine's, as the configuration names it): its job executor runs the
    /// module's due jobs there, and the scheduler's state is the service's status.
    /// </summary>
    public class TaskSchedulerSubService : SubService
    {
        private readonly JobExecutorTaskScheduler m_jobExecutor;

        public TaskSchedulerSubService()
        {
            m_jobExecutor = new JobExecutorTaskScheduler(this);
        }

        /// <summary>Found and registered by the job and action manager.</summary>
        public JobExecutorTaskScheduler JobExecutor { get { return m_jobExecutor; } }

        [ConfigurationParam]
        public string TargetMachine { get { return m_jobExecutor.TargetMachine; } set { m_jobExecutor.TargetMachine = value; } }

        [ConfigurationParam]
        public string Domain { get { return m_jobExecutor.Domain; } set { m_jobExecutor.Domain = value; } }

        [ConfigurationParam]
        public string Username { get { return m_jobExecutor.Username; } set { m_jobExecutor.Username = value; } }

        [ConfigurationParam]
        public string Password
        {
            get { return m_strPassword; }
            set
            {
                m_strPassword = value;
                SecureString password = new SecureString();
                foreach (char c in value ?? "")
                    password.AppendChar(c);
                password.MakeReadOnly();
                m_jobExecutor.Password = password;
            }
        }
        private string m_strPassword;

        [ConfigurationParam]
        public int TaskSchedulerVersion { get { return (int)m_jobExecutor.TaskSchedulerVersion; } set { m_jobExecutor.TaskSchedulerVersion = (uint)value; } }

        [ConfigurationParam]
        public string TasksBaseFolderPath { get { return m_jobExecutor.TasksBaseFolderPath; } set { m_jobExecutor.TasksBaseFolderPath = value; } }

        protected override void Start()
        {
            m_jobExecutor.Active = IsActive;
            base.Start();
            if (!IsActive)
            {
                m_jobExecutor.TaskSchedulerStatus = JobExecutorTaskSchedulerStatus.Inactive;
                return;
            }
            try
            {
                m_jobExecutor.TestConnection();
            }
            catch (Exception ex)
            {
                // The status tells of the failure; the manager tries again with the next job.
                Logger.LogError(this, "Start", Name, "The task scheduler at {0} could not be connected: {1}", new object[] { TargetMachine, ex.Message });
            }
        }

        protected override void Stop()
        {
            m_jobExecutor.Active = false;
            base.Stop();
        }

        /// <summary>Nothing comes on the queue for a task scheduler; its jobs come from the database.</summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
        }

        internal void SetTaskSchedulerStatus(JobExecutorTaskSchedulerStatus status)
        {
            switch (status)
            {
                case JobExecutorTaskSchedulerStatus.OK:
                    SetServiceStatus(ServiceHealths.OK);
                    break;
                case JobExecutorTaskSchedulerStatus.Inactive:
                    SetServiceStatus(ServiceHealths.Inactive);
                    break;
                case JobExecutorTaskSchedulerStatus.Connecting:
                    SetServiceStatus(ServiceHealths.Starting);
                    break;
                case JobExecutorTaskSchedulerStatus.AccessDenied:
                    SetServiceStatus(ServiceHealths.Error, "STATUS_ACCESS_DENIED", TargetMachine);
                    break;
                case JobExecutorTaskSchedulerStatus.HostNotFound:
                    SetServiceStatus(ServiceHealths.Error, "STATUS_HOST_NOT_FOUND", TargetMachine);
                    break;
                case JobExecutorTaskSchedulerStatus.UnknownError:
                    SetServiceStatus(ServiceHealths.Error);
                    break;
                default:
                    SetServiceStatus(ServiceHealths.Unknown);
                    break;
            }
        }
    }
}
