/*
 * Base class for the sub-services of the operations module. Start and Stop wrap the OnStart and
 * OnStop hooks with debug logging and set IsStarted only after the hook returns, so a hook that
 * throws leaves the flag unchanged. Reading and syncing module configuration files pass through
 * one shared lock, so the two cannot overlap on the same instance. Derived classes override the
 * On… hooks, and logging goes through the parent service's logger.
 */
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.OperationsModule.Services
{
	public abstract class ServiceBase
	{
		/// <summary>
		/// Constant identifiers for the known sub-service kinds.
		/// </summary>
		public static class ServiceTypeNames
		{
			public const string MobileAPI = "MobileAPI";
			public const string LogFileCleaner = "LogFileCleaner";
			public const string HealthMonitor = "HealthMonitor";
			public const string TenantsIntegrityChecker = "TenantsIntegrityChecker";
		}

		public OperationsModuleSubService ParentService { get; protected set; }
		public CTraceLogger Logger
		{
			// Delegates to the parent, so a null parent service makes every logging call throw.
			get { return ParentService.Logger; }
		}

		public string ServiceName { get; protected set; }
		public bool IsStarted { get; protected set; }

		/// <summary>
		/// Shared by GetModuleConfigurationFiles and SetModuleConfigurationFiles; it is protected,
		/// so derived classes can take the same lock.
		/// </summary>
		protected object m_objOperationLock = new object();

		public ServiceBase(OperationsModuleSubService parentService, string strServiceName)
		{
			ParentService = parentService;
			ServiceName = strServiceName;
		}

		public void Start()
		{
			Logger.LogDebugFormat("The {0} service is starting...", ServiceName);
			OnStart();
			Logger.LogDebugFormat("The {0} service has started successfully.", ServiceName);
			IsStarted = true;
		}

		protected virtual void OnStart()
		{
		}

		public void Stop()
		{
			Logger.LogDebugFormat("The {0} service is stopping...", ServiceName);
			OnStop();
			Logger.LogDebugFormat("The {0} service has stopped successfully.", ServiceName);
			IsStarted = false;
		}

		protected virtual void OnStop()
		{
		}

		public List<Evtaria.DataAccess.EA.Database.FileContent> GetModuleConfigurationFiles()
		{
			lock (m_objOperationLock)
			{
				// A null or empty result is returned as is, so callers must handle null.
				var result = OnGetModuleConfigurationFiles();
				if (result == null || result.Count == 0)
				{
					Logger.LogDebugFormat("There were no additional configuration files found for the {0} service...", ServiceName);
					return result;
				}

				// Names are joined with commas, skipping empty ones, only for the log message.
				var strList =
					string.Join(",", result.Where(f => !string.IsNullOrEmpty(f.Name)).Select(f => f.Name));

				Logger.LogDebugFormat("Adding configuration files for the {0} service. Files: {1}...", ServiceName, strList);
				return result;
			}
		}

		protected virtual List<Evtaria.DataAccess.EA.Database.FileContent> OnGetModuleConfigurationFiles()
		{
			return new List<Evtaria.DataAccess.EA.Database.FileContent>();
		}

		// ReSharper disable once UnusedParameter.Global
		public virtual void OnNewModuleSettings(Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings)
		{
		}

		public void SetModuleConfigurationFiles(List<Evtaria.DataAccess.EA.Database.FileContent> listFiles)
		{
			lock (m_objOperationLock)
			{
				// For a null or empty list the hook is not called at all.
				if (listFiles == null || listFiles.Count == 0)
				{
					Logger.LogDebugFormat("There are no files to sync for the {0} service...", ServiceName);
					return;
				}

				var strList =
					string.Join(",", listFiles.Where(f => !string.IsNullOrEmpty(f.Name)).Select(f => f.Name));

				Logger.LogDebugFormat("Synching configuration files of the {0} service. Files: {1}...", ServiceName,
					strList);

				OnSetModuleConfigurationFiles(listFiles);

				Logger.LogDebugFormat("Synching configuration files complete for the {0} service.", ServiceName);
			}
		}

		// ReSharper disable once UnusedParameter.Global
		protected virtual void OnSetModuleConfigurationFiles(List<Evtaria.DataAccess.EA.Database.FileContent> listFiles)
		{
		}
	}
}
