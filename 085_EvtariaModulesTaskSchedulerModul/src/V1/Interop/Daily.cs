using System.Runtime.InteropServices;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1.Interop
{
    /// <summary>
    /// Sequential layout keeps the field order for marshalling to the V1 scheduler structures.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Daily
    {
        /// <summary>
        /// Number of days between runs for a daily trigger.
        /// </summary>
        public ushort DaysInterval;
    }	//End of struct Daily.
}	//End of namespace.
