using System;
using Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler
{
    /// <summary>
    /// The last result of a task as the task scheduler reports it: the exit code of its action, or
    /// one of the scheduler's own status codes (ready, running, not scheduled), which are no error.
    /// </summary>
    internal class TaskSchedulerWin32Result
    {
        public TaskSchedulerWin32Result(int nResult)
        {
            ErrorCode = nResult;
        }

        /// <summary>Gets the result code.</summary>
        public int ErrorCode { get; private set; }

        /// <summary>Gets whether the result is an error.</summary>
        public bool IsError
        {
            get { return ErrorCode != 0 && !Enum.IsDefined(typeof(TaskStatusInterop), ErrorCode); }
        }

        /// <summary>Gets the text of an error result, null for none.</summary>
        public string ErrorText
        {
            get { return IsError ? string.Format("The task ended with result {0} (0x{0:X}).", ErrorCode) : null; }
        }
    }   //End of class TaskSchedulerWin32Result.
}   //End of namespace.
