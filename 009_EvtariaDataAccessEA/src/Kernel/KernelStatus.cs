/*
 * Defines the kernel status strings and sorts them into running, suspended and stopped groups.
 * Running means Alive, ManualAlive or Starting, both in IsRunning and in the RunningStatuses list
 * used by queries. IsStopped treats an unknown or null string as stopped, while the other two
 * checks return false for it.
 */
using System.Collections.Generic;

namespace Evtaria.DataAccess.EA.Kernel
{
    public class KernelStatus
    {
		public const string ALIVE = "Alive";
		public const string MANUALALIVE = "ManualAlive";
		public const string STARTING = "Starting";
		public const string RESUMING = "Resuming";
        public const string MANUALRESUMING = "ManualResuming";
        public const string STOPPING = "Stopping";
		public const string STOPPED = "Stopped";
		public const string SUSPENDING = "Suspending";
		public const string SUSPENDED = "Suspended";
		public const string INVALID = "Invalid";
		public const string ERROR = "Error";


		private static List<string> m_listRunningStatuses;
		/// <summary>
		/// Built on first access and then shared; the same list object is returned each time, so a
		/// caller that edits it changes the running set for every later caller.
		/// </summary>
		public static List<string> RunningStatuses
		{
			get
			{
				if (m_listRunningStatuses == null)
				{
					m_listRunningStatuses = new List<string>();
					m_listRunningStatuses.Add(KernelStatus.ALIVE);
					m_listRunningStatuses.Add(KernelStatus.MANUALALIVE);
					m_listRunningStatuses.Add(KernelStatus.STARTING);
				}

				return m_listRunningStatuses;
			}
		}

        /// <summary>
        /// Resuming and ManualResuming count as suspended along with Suspending and Suspended; any
        /// other value, including null, returns false.
        /// </summary>
        public static bool IsSuspended(string strStatus)
		{
			switch(strStatus)
			{
				case RESUMING:
				case MANUALRESUMING:
				case SUSPENDING:
				case SUSPENDED:
					return true;
				default:
					return false;
			}
		}

		public static bool IsStopped(string strStatus)
		{
			switch (strStatus)
			{
				case ALIVE:
				case MANUALALIVE:
				case STARTING:
				case RESUMING:
				case MANUALRESUMING:
				case SUSPENDING:
				case SUSPENDED:
					return false;
				// Stopping, Stopped, Invalid and Error share the default branch, so any unlisted
				// string or null also counts as stopped.
				case STOPPING:
				case STOPPED:
				case INVALID:
				case ERROR:
				default:
					return true;
			}
		}

		public static bool IsRunning(string strStatus)
		{
			switch (strStatus)
			{
				case ALIVE:
				case MANUALALIVE:
				case STARTING:
					return true;
				default:
					return false;
			}
		}
	}
}
