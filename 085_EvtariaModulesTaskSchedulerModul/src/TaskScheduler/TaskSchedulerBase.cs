using System.Collections.Generic;
using System.Security;
using Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V2;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler
{
    /// <summary>Connection settings shared by the Task Scheduler versions, and the factory.</summary>
    internal abstract class TaskSchedulerBase : ITaskScheduler
    {
        /// <summary>
        /// Creates the task scheduler for the version index. The task scheduler service of version 2
        /// also serves the tasks of version 1, so every index is served by the version 2 interface.
        /// </summary>
        public static ITaskScheduler CreateTaskScheduler(uint nVersion)
        {
            return new TaskSchedulerV2();
        }   //End of CreateTaskScheduler.

        public string TargetMachine { get; set; }
        public string Domain { get; set; }
        public string User { get; set; }
        public SecureString Password { get; set; }

        public abstract uint HighestVersion { get; }
        public abstract void Connect();
        public abstract ITask GetTask(string strName);
        public abstract IEnumerable<ITask> GetAllTasks();
    }   //End of class TaskSchedulerBase.
}   //End of namespace.
