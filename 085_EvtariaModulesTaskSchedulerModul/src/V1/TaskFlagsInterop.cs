/*
 * Declares task behaviour flags where each member is a single distinct bit, so settings combine
 * with bitwise OR.
 */
using System;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1
{
	/// <summary>
	/// Example: Interactive | Hidden gives 0x201.
	/// </summary>
	[Flags]
	public enum TaskFlagsInterop
	{
		Interactive = 0x1,	
		DeleteWhenDone = 0x2,	
		Disabled = 0x4,	
		StartOnlyIfIdle = 0x10,	
		KillOnIdleEnd = 0x20,	
		DontStartIfOnBatteries = 0x40,	
		KillIfGoingOnBatteries = 0x80,	
		RunOnlyIfDocked = 0x100,	
		Hidden = 0x200,	
		RunIfConnectedToInternet = 0x400,	
		RestartOnIdleResume = 0x800,	
		SystemRequired = 0x1000,	
		RunOnlyIfLoggedOn = 0x2000	
	};
}
