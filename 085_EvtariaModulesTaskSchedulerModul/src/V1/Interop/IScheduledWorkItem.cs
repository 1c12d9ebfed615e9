using System.Runtime.InteropServices;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1.Interop
{
	/// <summary>
	/// The IScheduledWorkItem interface is implemented by objects to provide the schedule, trigger, 
	/// and runtime instance data for a task.
	/// </summary>
	[ComImport]
	[Guid("a6b952f0-a4b1-11d0-997d-00aa006887ec")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IScheduledWorkItem
	{
		//
		// Work item trigger methods
		//

		/// <summary>
		/// Use the CreateTrigger method to create a task trigger for the scheduled work item. 
		/// A task can support multiple triggers, but each item can support only one task.
		/// </summary>
		void CreateTrigger(out ushort NewTriggerIndex, [MarshalAs(UnmanagedType.Interface)] out ITaskTrigger Trigger);
		/// <summary>
		/// Use the DeleteTrigger method to delete a trigger associated with a work item.
		/// </summary>
		void DeleteTrigger([In] ushort TriggerIndex);
		/// <summary>
		/// Use the GetTriggerCount method to obtain the number of triggers for a scheduled work item.
		/// </summary>
		void GetTriggerCount(out ushort Count);
		/// <summary>
		/// Use the GetTrigger method to obtain a trigger that specifies when to run a task.
		/// </summary>
		void GetTrigger([In] ushort TriggerIndex, [MarshalAs(UnmanagedType.Interface)] out ITaskTrigger Trigger);
		/// <summary>
		/// Use the GetTriggerString method to convert a task trigger into a string.
		/// </summary>
		void GetTriggerString([In] ushort TriggerIndex, [MarshalAs(UnmanagedType.LPWStr)] out string TriggerString);
		/// <summary>
		/// Use the GetRunTimes method to get the run times of a task within a specified period. 
		/// When this method is called, all run-times in the Begin-End period are computed for the item 
		/// regardless of whether the item is enabled.
		/// </summary>
		void GetRunTimes([In, MarshalAs(UnmanagedType.Struct)] SystemTime Begin, [In, MarshalAs(UnmanagedType.Struct)] SystemTime End, ref ushort Count, out System.IntPtr TaskTimes);
		/// <summary>
		/// Use the GetNextRunTime method to get the next run time of a task.
		/// </summary>
		void GetNextRunTime([In, Out, MarshalAs(UnmanagedType.Struct)] ref SystemTime NextRun);

		//
		// Work item status methods
		//

		/// <summary>
		/// Use the SetIdleWait method to specify how long to wait if the system is not idle. The task can 
		/// be configured to start only after a specified period of idle time is available on the computer. 
		/// However, the task start does not wait indefinitely for an idle state to occur. Instead, the task 
		/// scheduler waits for the amount of time specified in the IdleDeadline parameter for the system to 
		/// become idle. If the system does not become idle within that time, the task scheduler starts the 
		/// task anyway. If the deadline is 0, the task scheduler waits until the system is idle before starting 
		/// the task. 
		/// </summary>
		void SetIdleWait([In] ushort IdleMinutes, [In] ushort DeadlineMinutes);
		/// <summary>
		/// Use the GetIdleWait method to get the amount of time to wait for a system to become idle.
		/// </summary>
		void GetIdleWait(out ushort IdleMinutes, out ushort DeadlineMinutes);
		/// <summary>
		/// Use the Run method to run the task immediately, 
		/// regardless of whether the item is enabled, disabled.
		/// </summary>
		void Run();
		/// <summary>
		/// Use the Terminate method to terminate the process started by the Run method.
		/// </summary>
		void Terminate();
		/// <summary>
		/// The EditWorkItem method is unimplemented.
		/// Returns E_NOTIMPL
		/// </summary>
		void EditWorkItem([In] uint hParent, [In] uint dwReserved);
		/// <summary>
		/// Use the GetMostRecentRunTime method to obtain the most recent run time of the work item.
		/// </summary>
		void GetMostRecentRunTime([In, Out, MarshalAs(UnmanagedType.Struct)] ref SystemTime LastRun);
		/// <summary>
		/// Use the GetStatus method to obtain the hresult code from the last run task.
		/// </summary>
		/// <param name="Status">The hresult code from the last run task.</param>
		void GetStatus([MarshalAs(UnmanagedType.Error)] out int Status);
		/// <summary>
		/// Use the GetExitCode method to obtain the exit code received when the task finished.
		/// </summary>
		void GetExitCode(out uint ExitCode);
		/// <summary>
		/// Use the SetComment method to set the comment associated with the work item.
		/// </summary>
		void SetComment([In, MarshalAs(UnmanagedType.LPWStr)] string Comment);
		/// <summary>
		/// Use the GetComment method to obtain the comment associated with the work item.
		/// </summary>
		void GetComment([MarshalAs(UnmanagedType.LPWStr)] out string Comment);
		/// <summary>
		/// Use the SetCreator method to set the creator associated with the task.
		/// </summary>
		void SetCreator([In, MarshalAs(UnmanagedType.LPWStr)] string Creator);
		/// <summary>
		/// Use the GetCreator method to obtain the name of the creator of the task.
		/// </summary>
		void GetCreator([MarshalAs(UnmanagedType.LPWStr)] out string Creator);
		/// <summary>
		/// The SetWorkItemData method is unimplemented.
		/// </summary>
		void SetWorkItemData([In] ushort DataLen, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] byte[] Data);
		/// <summary>
		/// The GetWorkItemData method is unimplemented.
		/// </summary>
		void GetWorkItemData(out ushort DataLen, out System.IntPtr Data);
		/// <summary>
		/// Use the SetErrorRetryCount method to specify the number of times to retry the task if 
		/// the task fails to start. 
		/// </summary>
		void SetErrorRetryCount([In] ushort RetryCount);
		/// <summary>
		/// Use the GetErrorRetryCount method to specify the number of times to retry a task if a task 
		/// fails to execute. 
		/// </summary>
		void GetErrorRetryCount(out ushort RetryCount);
		/// <summary>
		/// Use the SetErrorRetryInterval method to specify. If the task scheduler is unable to start a task, 
		/// how long to wait in minutes before retrying the task. If the retry count specified is 0, this parameter is ignored. 
		/// </summary>
		void SetErrorRetryInterval([In] ushort RetryInterval);
		/// <summary>
		/// Use the GetErrorRetryInterval method to get the error retry interval.
		/// </summary>
		void GetErrorRetryInterval(out ushort RetryInterval);
		/// <summary>
		/// Use the SetFlags method to set behavior flags for the scheduled work item.
		/// </summary>
		void SetFlags([In] uint Flags);
		/// <summary>
		/// Use the GetFlags method to get the behavior flags for the item.
		/// </summary>
		void GetFlags(out uint Flags);
		/// <summary>
		/// 	<para>
		/// Use the SetAccountInformation method to set account information for a scheduled
		/// work item. The information provided is used to start the job represented by the item.
		/// </para>
		/// 	<para>Pass NULL values for the AccountName and Password parameters to indicate that
		/// no account information is available.</para>
		/// </summary>
		void SetAccountInformation([In, MarshalAs(UnmanagedType.LPWStr)] string AccountName, [In, MarshalAs(UnmanagedType.LPWStr)] string Password);
		/// <summary>
		/// Use the GetAccountInformation method to obtain the name of the account under which
		/// the task should be run. You must call the Release method to release the memory
		/// associated with the AccountName parameter.
		/// </summary>
		void GetAccountInformation([MarshalAs(UnmanagedType.LPWStr)] out string AccountName);
	}	//End of IScheduledWorkItem.
}   //End of namespace.
