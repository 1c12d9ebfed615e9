using System.Runtime.InteropServices;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1.Interop
{
	/// <summary>
	/// The ITaskTrigger interface of a V1 work item's trigger; the work item only hands it out, and
	/// nothing here calls its members.
	/// </summary>
	[ComImport]
	[Guid("148BD52B-A2AB-11CE-B11F-00AA00530503")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface ITaskTrigger
	{
	}	//End of interface ITaskTrigger.
}   //End of namespace.
