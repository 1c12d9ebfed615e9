using TaskScheduler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V2
{
    /// <summary>Task Scheduler 2.0: tasks in folders, run with arguments.</summary>
    internal class TaskSchedulerV2 : TaskSchedulerBase, ITaskSchedulerV2
    {
        private ITaskService m_service;
        private string m_strBaseFolderPath = "\\";

        public string BaseFolderPath
        {
            get { return m_strBaseFolderPath; }
            set { m_strBaseFolderPath = string.IsNullOrEmpty(value) ? "\\" : value; }
        }

        /// <summary>The zero based index of the service's major version (version 1.x is Task Scheduler 2.0).</summary>
        public override uint HighestVersion
        {
            get { return Service.HighestVersion >> 16; }
        }

        private ITaskService Service
        {
            get { return m_service ?? (m_service = new TaskSchedulerClass()); }
        }

        public override void Connect()
        {
            IntPtr ptrPassword = IntPtr.Zero;
            try
            {
                string strPassword = null;
                if (Password != null)
                {
                    ptrPassword = Marshal.SecureStringToGlobalAllocUnicode(Password);
                    strPassword = Marshal.PtrToStringUni(ptrPassword);
                }
                Service.Connect(TargetMachine, string.IsNullOrEmpty(User) ? null : User, string.IsNullOrEmpty(Domain) ? null : Domain, strPassword);
            }
            finally
            {
                if (ptrPassword != IntPtr.Zero)
                    Marshal.ZeroFreeGlobalAllocUnicode(ptrPassword);
            }
        }   //End of Connect.

        public override ITask GetTask(string strName)
        {
            // A name without folder is looked up in the base folder.
            ITaskFolder folder = Service.GetFolder(BaseFolderPath);
            return new TaskV2(folder.GetTask(strName));
        }   //End of GetTask.

        public override IEnumerable<ITask> GetAllTasks()
        {
            var listTasks = new List<ITask>();
            AddTasks(Service.GetFolder(BaseFolderPath), listTasks);
            return listTasks;
        }   //End of GetAllTasks.

        private static void AddTasks(ITaskFolder folder, List<ITask> listTasks)
        {
            foreach (IRegisteredTask task in folder.GetTasks(0))
                listTasks.Add(new TaskV2(task));
            foreach (ITaskFolder subFolder in folder.GetFolders(0))
                AddTasks(subFolder, listTasks);
        }   //End of AddTasks.

        public string[] GetAllFolderPaths()
        {
            var listPaths = new List<string>();
            AddFolderPaths(Service.GetFolder("\\"), listPaths);
            return listPaths.ToArray();
        }   //End of GetAllFolderPaths.

        private static void AddFolderPaths(ITaskFolder folder, List<string> listPaths)
        {
            listPaths.Add(folder.Path);
            foreach (ITaskFolder subFolder in folder.GetFolders(0))
                AddFolderPaths(subFolder, listPaths);
        }   //End of AddFolderPaths.
    }   //End of class TaskSchedulerV2.

    /// <summary>A registered task of Task Scheduler 2.0.</summary>
    internal class TaskV2 : ITask
    {
        private readonly IRegisteredTask m_task;

        public TaskV2(IRegisteredTask task)
        {
            m_task = task;
        }

        private IExecAction ExecAction
        {
            get { return m_task.Definition.Actions.OfType<IExecAction>().FirstOrDefault(); }
        }

        public string Name { get { return m_task.Name; } }
        public string Path { get { return m_task.Path; } }
        public string ExecutionData { get { return ExecAction?.Path; } }
        public IEnumerable<TaskParameter> Parameters { get { return TaskParameterHelper.GetTaskParameters(ExecAction?.Arguments); } }
        public string Description { get { return m_task.Definition.RegistrationInfo.Description; } }
        public DateTime LastRuntime { get { return m_task.LastRunTime; } }

        public TaskSchedulerWin32Result GetLastResult()
        {
            return new TaskSchedulerWin32Result(m_task.LastTaskResult);
        }

        public TaskStatus Status { get { return ToTaskStatus(m_task.State); } }

        /// <summary>An instance that is no longer listed has ended: Unknown.</summary>
        public TaskStatus GetInstanceStatus(string strInstanceID)
        {
            foreach (IRunningTask instance in m_task.GetInstances(0))
            {
                if (string.Equals(instance.InstanceGuid, strInstanceID, StringComparison.OrdinalIgnoreCase))
                    return ToTaskStatus(instance.State);
            }
            return TaskStatus.Unknown;
        }

        public string Run(string[] astrArguments)
        {
            IRunningTask instance = m_task.Run(astrArguments != null && astrArguments.Length > 0 ? astrArguments : null);
            return instance.InstanceGuid;
        }

        private static TaskStatus ToTaskStatus(_TASK_STATE state)
        {
            switch (state)
            {
                case _TASK_STATE.TASK_STATE_DISABLED: return TaskStatus.Disabled;
                case _TASK_STATE.TASK_STATE_QUEUED: return TaskStatus.Queued;
                case _TASK_STATE.TASK_STATE_READY: return TaskStatus.Ready;
                case _TASK_STATE.TASK_STATE_RUNNING: return TaskStatus.Running;
                default: return TaskStatus.Unknown;
            }
        }
    }   //End of class TaskV2.
}   //End of namespace.
