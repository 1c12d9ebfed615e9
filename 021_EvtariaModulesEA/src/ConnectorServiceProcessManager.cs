/*
 * Gives a connector sub service access to its persisted state, keyed by the sub service's module
 * service ID: a last-processed timestamp, the service type, and per-event tracking rows with a
 * state byte and external and service timestamps. Every call goes through
 * ModuleServiceDataManager. Only the ID and the last timestamp are cached in memory, and the
 * timestamp is refreshed from the database when a reload is forced or the cached value is too old.
 */
using System;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;

namespace Evtaria.Modules.EA
{
	public class ConnectorServiceProcessManager
	{
		private int? m_nModuleServiceID;
		private DateTime? m_dtLastTimestamp;
		
		public SubService SubService { get; protected set; }

		protected CTraceLogger Logger
		{
			get { return SubService.Logger; }
		}

		/// <summary>
		/// The ID is fetched from the sub service on first access and cached. While the sub service
		/// reports none, it stays unresolved, and every access throws.
		/// </summary>
		public int ModuleServiceID
		{
			get
			{
				if (!m_nModuleServiceID.HasValue)
				{
					m_nModuleServiceID = SubService.ModuleServiceID;
					if (!m_nModuleServiceID.HasValue)
						throw new ArgumentNullException("The module service ID is null. Service event tracking is there not possible.");
				}

				return m_nModuleServiceID.Value;
			}
		}

		public ConnectorServiceProcessManager(SubService subService)
		{
			SubService = subService;
		}

		/// <summary>
		/// Returns the cached timestamp when it exists, no reload is forced and it is newer than
		/// now minus the given number of days. Otherwise it reads LastTimestamp from the database
		/// and clamps it to that limit. For example, with 7 days and a stored value 10 days old,
		/// the result is now minus 7 days, and that value is written back so the next run starts
		/// there.
		/// </summary>
		public DateTime GetLastTimestampUtc(int nMaxTimestampAgeInDays, bool forceDBReload)
		{
			DateTime maxAge = DateTime.UtcNow.AddDays(-1 * nMaxTimestampAgeInDays);

			if (m_dtLastTimestamp.HasValue && !forceDBReload)
			{
				if (m_dtLastTimestamp.Value.ToUniversalTime() > maxAge)
				{
					Logger.LogDebugFormat("Using timestamp '{0}'", m_dtLastTimestamp);
					return m_dtLastTimestamp.Value;
				}
			}

			m_dtLastTimestamp = ModuleServiceDataManager.GetModuleServicePropertyDateTime(ModuleServiceID, "LastTimestamp");

			if (!m_dtLastTimestamp.HasValue || m_dtLastTimestamp.Value.ToUniversalTime() < maxAge)
			{
				m_dtLastTimestamp = maxAge;
				SetLastTimestamp(m_dtLastTimestamp.Value);
			}
			else
			{
				// The value is converted so callers always get UTC; ToUniversalTime treats a value
				// of unspecified kind as local time.
				m_dtLastTimestamp = m_dtLastTimestamp.Value.ToUniversalTime();
			}

			Logger.LogDebugFormat("Using timestamp '{0}'", m_dtLastTimestamp);
			return m_dtLastTimestamp.Value;
		}

		public void SetLastTimestamp(DateTime dtValueUtc)
		{
			// The database is written before the cache, so a failed write leaves the cached value
			// unchanged.
			ModuleServiceDataManager.SetModuleServiceProperty(ModuleServiceID, "LastTimestamp", dtValueUtc);
			m_dtLastTimestamp = dtValueUtc;
		}

		public void SetServiceType(string strType)
		{
			ModuleServiceDataManager.SetModuleServiceProperty(ModuleServiceID, "ServiceType", strType);
		}
		
		public DateTime? GetServiceEventTimestamp(string strId)
		{
			return ModuleServiceDataManager.GetServiceEventTimestamp(ModuleServiceID, strId);
		}

		public bool ServiceEventExists(string strId)
		{
			return ModuleServiceDataManager.ServiceEventExists(strId, ModuleServiceID);
		}

		public void UpdateServiceEvent(string strId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc)
		{
			Logger.LogDebugFormat("Updating timestamp for event '{0}' with '{1}'", strId, dtExternalTimestampUtc);
			ModuleServiceDataManager.UpdateServiceEvent(ModuleServiceID, strId, nState, dtExternalTimestampUtc, dtServiceTimestampUtc);
		}

		public void InsertServiceEvent(string strId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc)
		{
			Logger.LogDebugFormat("Inserting tracking for event '{0}' with timestamp '{1}'", strId, dtExternalTimestampUtc);
			ModuleServiceDataManager.InsertServiceEvent(ModuleServiceID, strId, nState, dtExternalTimestampUtc, dtServiceTimestampUtc);
		}

		public void DeleteServiceEvents(byte nState, DateTime dtServiceTimeOlderThanUtc)
		{
			Logger.LogDebugFormat("Removing event tracking for state '{0}' for timestamps older than '{1}'", nState, dtServiceTimeOlderThanUtc);
			int numRows = ModuleServiceDataManager.DeleteServiceEventsWithState(ModuleServiceID, nState, dtServiceTimeOlderThanUtc);
			if (numRows > 0)
				Logger.LogDebugFormat("Event tracking removed for '{0}' events", numRows);
		}

		public void DeleteServiceEvent(string strId)
		{
			Logger.LogDebugFormat("Removing event tracking for '{0}'", strId);
			ModuleServiceDataManager.DeleteServiceEvent(ModuleServiceID, strId);
		}

		public ModuleServiceEventInfo GetServiceEvent(string strId)
		{
			return ModuleServiceDataManager.GetServiceEvent(ModuleServiceID, strId);
		}
	}
}
