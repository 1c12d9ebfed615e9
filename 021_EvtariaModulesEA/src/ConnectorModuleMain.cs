/*
 * Serves as the base for connector modules that, when a subclass enables it, run a
 * JobAndActionManager alongside the module lifecycle. The constructor creates a retry timer and
 * the manager, and Start starts the timer. The timer's callback tries to start the manager on each
 * tick until one attempt succeeds, then stops the timer. Configuration registers the sub services
 * and the module as job executors and, on reconfiguration, reimports action definitions, while a
 * changed database connection string from the module settings is passed on to the manager. Stop
 * halts the timer and the manager and unregisters the executors; the manager object is the lock
 * shared by the start, stop and connection-change paths.
 */
using System;
using System.Collections.Generic;

using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Timer;
using Evtaria.Modules.Communication;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Xml;

namespace Evtaria.Modules.EA
{
	public abstract class ConnectorModuleMain : MainModuleEA, IJobAndActionManagerCallbackHandler
	{
		#region Static Members

		public static CXMLMessage GetXmlConfigurationTemplate()
		{
			return new CXMLMessage(StringTable.ConnectorModuleConfig);
		}

		#endregion

		#region Additionals

		public JobAndActionManager JobAndActionManager { get; private set; }
		private CallbackTimer m_TimerStartJobAndActionManager;

		/// <summary>
		/// Subclasses override this to turn the manager on. It is read in the base constructor,
		/// before any derived constructor body runs, so an override must not depend on fields set
		/// there; when it is false, the timer and manager stay null and the guarded methods below
		/// return early.
		/// </summary>
		public virtual bool JobAndActionManagerEnabled
		{
			get { return false; }
		}

		#endregion

		protected ConnectorModuleMain() { }
		protected ConnectorModuleMain(bool bStoredQueue)
			: base(bStoredQueue)
		{
			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;

			ModuleCommunicator = new ModuleCommunicator2(this, bStoredQueue);

			if (JobAndActionManagerEnabled)
			{
				// The timer gets a zero due time and a 30-second period; the retry log message
				// reports that period in seconds.
				m_TimerStartJobAndActionManager = new CallbackTimer(JobAndActionManagerStart_Proc, this, TimeSpan.Zero, new TimeSpan(0, 0, 30));
				JobAndActionManager = new JobAndActionManager(this);
			}
		}

		public string DBConnectionString { get; set; }

		protected override void Start()
		{
			base.Start();

			if (JobAndActionManagerEnabled)
			{
				m_TimerStartJobAndActionManager.Start();
			}
		}

		protected override bool AfterConfigureService(CXMLMessage xmlMessage, bool bServiceStart)
		{
			JobAndActionManagerConfigure(bServiceStart);

			return base.AfterConfigureService(xmlMessage, bServiceStart);
		}

		protected override void Stop()
		{
			JobAndActionManagerStop();
			base.Stop();
		}

		protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
		{
			// The connection string is taken only when the settings are initialized, non-empty and
			// different from the current one, so identical settings never trigger a restart.
			// Before the module has started, the string is only stored, and
			// JobAndActionManagerStart picks it up later.
			if (moduleSettings.Initialized &&
				!string.IsNullOrEmpty(moduleSettings.DBConnectionString) &&
				moduleSettings.DBConnectionString != DBConnectionString)
			{
				DBConnectionString = moduleSettings.DBConnectionString;
				if (m_bStarted)
				{
					JobAndActionManagerSetDBConnectionString(moduleSettings.DBConnectionString);
				}
			}

			return base.OnNewModuleSettings(moduleSettings);
		}

		private void JobAndActionManagerStart_Proc(object target)
		{
			lock (JobAndActionManager)
			{
				try
				{
					JobAndActionManagerStart();
					// This line is reached only when the start did not throw, so the timer stops
					// retrying; an exception skips it, and the timer fires again.
					m_TimerStartJobAndActionManager.Stop();
				}
				catch (Exception ex)
				{
					Logger.LogError(this,
						"StartJobAndActionManager", "",
						string.Format("JobAndActionManager could not be started. Next try in {0} seconds...", m_TimerStartJobAndActionManager.Interval.Value.TotalSeconds));
					HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
				}
			}
		}

		private void JobAndActionManagerStart()
		{
			if (!JobAndActionManagerEnabled)
				return;

			if (!string.IsNullOrEmpty(DBConnectionString))
			{
				try
				{
					JobAndActionManager.SetDatabaseConnection(DBConnectionString);
				}
				catch (Exception)
				{
					Logger.LogError(this, "StartJobAndActionManager", "",
						"Could not initialize database connection by given connection string.");
					throw;
				}
			}

			JobAndActionManager.Start();
			if (JobAndActionManager.Started)
			{
				JobAndActionManager.RemoveActionDefinitionsExceptForRegisteredJobExecutors();
				JobAndActionManager.BeginImportAllActionDefinitions(true);
			}
		}

		private void JobAndActionManagerStop()
		{
			if (!JobAndActionManagerEnabled)
				return;

			lock (JobAndActionManager)
			{
				m_TimerStartJobAndActionManager.Stop();

				JobAndActionManager.Stop();
				JobAndActionManager.UnregisterAllJobExecutors(false);
			}
		}

		private void JobAndActionManagerConfigure(bool bServiceStart)
		{
			if (!JobAndActionManagerEnabled)
				return;

			// The lock keeps the sub-service list from changing while it is copied; the module
			// itself is added last as an executor as well.
			lock(m_ListSubServices)
			{
				List<object> listExecuters = new List<object>();
				foreach (SubService service in m_ListSubServices)
				{
					listExecuters.Add(service);
				}
				listExecuters.Add(this);

				JobAndActionManager.FindAndRegisterAllJobExecutors(listExecuters.ToArray());
			}

			try
			{
				// On service start the import happens in JobAndActionManagerStart instead. Here it
				// runs only when a started manager is reconfigured, so the argument below is
				// always true.
				if (!bServiceStart && JobAndActionManager.Started)
				{
					JobAndActionManager.RemoveActionDefinitionsExceptForRegisteredJobExecutors();
					JobAndActionManager.BeginImportAllActionDefinitions(!bServiceStart);
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "AfterConfigureService", "", "Could not import action definitions.");
				HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
			}

		}

		private void JobAndActionManagerSetDBConnectionString(string strDBConnectionString)
		{
			if (!JobAndActionManagerEnabled)
				return;

			lock (JobAndActionManager)
			{
				try
				{
					JobAndActionManager.SetDatabaseConnection(strDBConnectionString);
					// The manager is restarted through the retry timer only when the timer is
					// idle, the manager is running and it uses SQL eventing for new jobs;
					// otherwise the new connection is only set.
					if (!m_TimerStartJobAndActionManager.IsStarted
						&& JobAndActionManager.Started
						&& JobAndActionManager.UseSqlEventingForNewJobs)
					{
						Logger.LogInfo(this, "OnNewModuleSettings", MMServiceName,
							"DB Connection settings changed. Restart JobAndAction Manager.");
						JobAndActionManager.Stop();
						m_TimerStartJobAndActionManager.Start();
					}
				}
				catch (Exception ex)
				{
					Logger.LogError(this, "OnNewModuleSettings", MMServiceName,
						"Could not initialize database connection by given connection string.");
					HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, null);
				}
			}
		}


		#region IJobAndActionManagerCallbackHandler Members

		/// <summary>
		/// These explicit interface members give the manager this module's logger, info messages
		/// and exception handling.
		/// </summary>
		CTraceLogger IJobAndActionManagerCallbackHandler.Logger
		{
			get { return Logger; }
		}

		bool IJobAndActionManagerCallbackHandler.SendInfoMessage(
			string strServiceFrom, string strInfoType, string strDescription, int nErrorCode)
		{
			return SendInfoMessage(strServiceFrom, strInfoType, strDescription, nErrorCode);
		}

		void IJobAndActionManagerCallbackHandler.HandleException(
			Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource, string strSource, CTraceLogger logger)
		{
			HandleException(ex, exLevel, flags, nErrorCode, objSource, strSource, logger);
		}

		#endregion
	}
}
