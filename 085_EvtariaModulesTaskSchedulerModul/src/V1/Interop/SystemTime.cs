using System.Runtime.InteropServices;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1.Interop
{
	/// <summary>
	/// The Win32 SYSTEMTIME structure that the V1 scheduler takes and returns run times in.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SystemTime
	{
		public ushort Year;
		public ushort Month;
		public ushort DayOfWeek;
		public ushort Day;
		public ushort Hour;
		public ushort Minute;
		public ushort Second;
		public ushort Milliseconds;
	}	//End of struct SystemTime.
}	//End of namespace.
