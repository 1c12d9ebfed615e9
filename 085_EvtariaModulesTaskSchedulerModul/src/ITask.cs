using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler
{
    /// <summary>
    /// Version-neutral states that the executor maps to job status; Running, Ready and Queued all
    /// count as a job still running.
    /// </summary>
    internal enum TaskStatus
    {
        Unknown,
        Disabled,
        Queued,
        Ready,
        Running,
    }   //End of enum TaskStatus.

    /// <summary>Abstraction for execution of tasks for all Task Scheduler interface versions.</summary>
    internal interface ITask
    {
        /// <summary>Gets the name/identifier of the task.</summary>
        string Name { get; }

        /// <summary>Gets the path/identifier of the task.</summary>
        string Path { get; }

        /// <summary>Gets the execution data, e.g. the name of the executable.</summary>
        string ExecutionData { get; }

        /// <summary>Gets all parameters supported by the task.</summary>
        IEnumerable<TaskParameter> Parameters { get; }

        /// <summary>Gets the description of the task.</summary>
        string Description { get; }

        /// <summary>Gets the time the task was executed for the last time.</summary>
        DateTime LastRuntime { get; }

        /// <summary>Gets the last execution result.</summary>
        TaskSchedulerWin32Result GetLastResult();

        /// <summary>Gets the status of the task.</summary>
        TaskStatus Status { get; }

        /// <summary>Gets the status of the task instance.</summary>
        /// <param name="strInstanceID">The ID of the task instance.</param>
        /// <returns></returns>
        TaskStatus GetInstanceStatus(string strInstanceID);

        /// <summary>Executes the task.</summary>
        /// <param name="astrArguments">The arguemnts that should to the task.</param>
        /// <returns>Returns task instance ID</returns>
        /// <exception cref="System.ArgumentException">Thrown in case of invalid arugments.</exception>
        string Run(string[] astrArguments);
    }   //End of interface ITask.
}   //End of namespace.
