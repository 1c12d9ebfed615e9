/*
 * Reads kernel instance rows from the Instances table, each query in its own short-lived data
 * context, to report which instance is running and whether this machine's instance counts as
 * alive. The host checks match on Environment.MachineName and require an Alive or ManualAlive
 * status. Unless skipped, they also require a LastAliveTimestamp no older than
 * FAULT_CHECK_INTERVAL before UtcNow. This machine's instance is cached in a static field, which
 * is loaded on first use or on request and cleared only through ClearCurrentServerInstanceBuffer.
 * CheckSystemHealth hands the combined check to a stored procedure and casts the status code it
 * returns to SystemHeathCheckResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Modules;

namespace Evtaria.DataAccess.EA.Kernel
{
    public class KernelInstanceDataManager : BaseDataManager
    {
        /// <summary>
        /// How far a heartbeat may lag before the instance is treated as down; it is a mutable
        /// static, so changing it affects every check here. Example: at 10:00:30 UTC, timestamps
        /// from 10:00:05 onward pass.
        /// </summary>
        public static TimeSpan FAULT_CHECK_INTERVAL = new TimeSpan(0, 0, 25);
        /// <summary>
        /// Matches any host whose Status is in KernelStatus.RunningStatuses (Alive, ManualAlive or
        /// Starting) and returns null if none does; with several matches no order is imposed, so
        /// which one comes back is not fixed.
        /// </summary>
        public static Instance GetActiveInstance()
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				return (from inst in dataContext.Instances
						where KernelStatus.RunningStatuses.Contains(inst.Status)
						select inst).FirstOrDefault();
			}
		}

		/// <summary>
		/// ToList runs the query before the context is disposed, so the rows are fetched while the
		/// connection is still open.
		/// </summary>
		public static List<Instance> GetKernelInstances()
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				return (from inst in dataContext.Instances
						orderby inst.HostName
						select inst).ToList();
			}
		}

		public static int GetInstanceCount()
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				return (from inst in dataContext.Instances select inst).Count();
			}
		}

        /// <summary>
        /// With checkAliveTime false only host and status are tested, so an instance whose
        /// heartbeat has stopped still counts as available.
        /// </summary>
        public static bool IsAvailable(bool checkAliveTime = true)
        {
            if (checkAliveTime)
            {
                return IsAvailable(FAULT_CHECK_INTERVAL);
            }
            else
            {
                using (MMEADataContext dataContext = GetDataContext())
                {
                    return (from kernelInstance in dataContext.Instances
                            where kernelInstance.HostName == Environment.MachineName && (kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.Alive || kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.ManualAlive)
                            select kernelInstance).Any();
                }
            }
        }


        public static bool IsAvailable(TimeSpan aliveTimeInterval)
		{
			// The cutoff comes from UtcNow, so the comparison below assumes LastAliveTimestamp
			// holds UTC times; an Alive row stamped one second before the cutoff fails.
			DateTime dtOlderThan = DateTime.UtcNow.Subtract(aliveTimeInterval);

			using (MMEADataContext dataContext = GetDataContext())
			{
				return (from kernelInstance in dataContext.Instances
						where kernelInstance.HostName == Environment.MachineName && 
								(kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.Alive || kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.ManualAlive) &&
								kernelInstance.LastAliveTimestamp >= dtOlderThan
						select kernelInstance).Any();
			}
		}

		/// <summary>
		/// Uses the same status and heartbeat rules as the host check but matches by ID, so it can
		/// test an instance on another machine.
		/// </summary>
		public static bool IsAvailable(int nInstanceId)
		{
			DateTime dtOlderThan = DateTime.UtcNow.Subtract(FAULT_CHECK_INTERVAL);

			using (MMEADataContext dataContext = GetDataContext())
			{
				return (from kernelInstance in dataContext.Instances
						where kernelInstance.ID == nInstanceId &&
								(kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.Alive || kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.ManualAlive) &&
								kernelInstance.LastAliveTimestamp >= dtOlderThan
						select kernelInstance).Any();
			}
		}

        public static int? GetInstanceIdIfAvailable()
        {
            DateTime dtOlderThan = DateTime.UtcNow.Subtract(FAULT_CHECK_INTERVAL);
            using (MMEADataContext dataContext = GetDataContext())
            {
                int instanceId = (from kernelInstance in dataContext.Instances
                    where kernelInstance.HostName == Environment.MachineName && (kernelInstance.StatusInt == (int) Evtaria.Kernel.InstanceStatuses.Alive || kernelInstance.StatusInt == (int)Evtaria.Kernel.InstanceStatuses.ManualAlive) &&
                    kernelInstance.LastAliveTimestamp >= dtOlderThan
                                  select kernelInstance.ID).FirstOrDefault();

                // FirstOrDefault yields 0 when no row matches, so 0 is turned into null; this
                // relies on real instance IDs being positive.
                if (instanceId > 0)
                {
                    return instanceId;
                }

                return null;
            }
        }

        public static SystemHeathCheckResults CheckSystemHealth()
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Both cutoffs have their milliseconds removed before they are passed to the
                // procedure.
                DateTime dtMin = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow.Subtract(FAULT_CHECK_INTERVAL));
                DateTime dtMinUpdateStatus = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow.Subtract(ModuleDataManager.LAST_STATUS_UPDATE_FAULT_THRESHOLD));
                int? status = null;
                // The procedure writes its result into status through the ref parameter; if it
                // stays null, status.Value throws InvalidOperationException, and a code outside
                // the enum still casts without error.
                context.sp_checkSystemHealth(Environment.MachineName, dtMin, dtMinUpdateStatus, ref status);
                return (SystemHeathCheckResults)status.Value;
            }
        }
                
        #region Current instance

		/// <summary>
		/// Process-wide cache of this host's row; it is not refreshed on its own, so status fields
		/// may be stale until a refresh or clear.
		/// </summary>
		private static Instance m_CurrentServerInstance = null;
		public static void ClearCurrentServerInstanceBuffer()
		{
			m_CurrentServerInstance = null;
		}

		public static Instance GetCurrentServerInstance()
		{
			return GetCurrentServerInstance(false);
		}

        public static Instance GetCurrentServerInstance(MMEADataContext context)
        {
            return GetCurrentServerInstance(context, false);
        }

        public static Instance GetCurrentServerInstance(bool bRefreshFromDatabase)
		{
			// The non-short-circuit | evaluates both operands but gives the same result as ||
			// here; pass true to reload even when a value is cached.
			if (m_CurrentServerInstance == null | bRefreshFromDatabase)
			{
				m_CurrentServerInstance = GetServerInstance(Environment.MachineName);
			}

			return m_CurrentServerInstance;
		}

        /// <summary>
        /// Same caching rule as the overload above, but the row is loaded through the caller's
        /// context rather than a new one.
        /// </summary>
        public static Instance GetCurrentServerInstance(MMEADataContext context, bool bRefreshFromDatabase)
		{
			if (m_CurrentServerInstance == null | bRefreshFromDatabase)
			{
				m_CurrentServerInstance = GetServerInstance(context, Environment.MachineName);
			}

			return m_CurrentServerInstance;
		}

		#endregion


		#region Foreign server requests

		public static Instance GetServerInstance(string strHostName)
		{
			using (MMEADataContext context = GetDataContext())
			{
				return GetServerInstance(context, strHostName);
			}
		}

        public static Instance GetServerInstance(MMEADataContext context, string strHostName)
        {
            // Returns null when no row has this host name and throws if more than one does.
            return context.Instances.SingleOrDefault(i => i.HostName == strHostName);
        }

		#endregion

        /// <summary>
        /// The integer status from sp_checkSystemHealth is cast straight to this type; 0 means
        /// healthy and the negative values name the part that failed.
        /// </summary>
        public enum SystemHeathCheckResults
        {
            OK = 0,
            KernelNotAvailable = -1,
            ModuleNotAvailable = -2,
        }
    }
}
