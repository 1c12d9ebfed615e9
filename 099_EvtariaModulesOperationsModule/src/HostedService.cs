/*
 * Exposes the operations module as a single-instance WCF service in which each call hands off to
 * one service: IISManager, the log file cleaner, the Mobile API configuration or the tenants
 * integrity checker. For the last three, a private Exec helper reads the service's Instance and
 * returns an error CallResult carrying a resource key when that instance is null or not started;
 * otherwise it runs the caller's lambda and returns its result. Most methods catch failures and
 * pass them to ExceptionManager.HandleException, which wraps the exception, logs it and reports it
 * to the kernel through OperationsModuleMain.Instance. The method then returns an error CallResult
 * keyed to a string table entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.OperationsModule;
using Evtaria.Models.Tenants;
using Evtaria.Modules.OperationsModule.Services;
using Evtaria.ServiceModel.OperationsModule;

namespace Evtaria.Modules.OperationsModule
{
	/// <summary>
	/// Holds what HandleException produced: the exception it was given, the
	/// OperationsModuleServiceException that stands for it, and the context message with its
	/// default filled in.
	/// </summary>
	public class ExceptionHandlingResult
	{
		public Exception OriginatingException { get; set; }
		public OperationsModuleServiceException MainException { get; set; }
		public string ErrorContextMessage { get; set; }
	}

	public class ExceptionManager
	{
		/// <summary>
		/// Starts the walk at level 1 with a depth cap of 10 and returns the flattened list, which
		/// is empty for a null exception.
		/// </summary>
		private static List<Exception> GetExceptionList(Exception ex)
		{
			var listExc = new List<Exception>();
			GetExceptionList(listExc, ex, 1, 10);
			return listExc;
		}

		/// <summary>
		/// Adds exCurrent, then recurses depth-first, one level deeper per step, into each inner
		/// exception of an AggregateException or into the single InnerException of any other
		/// exception. The cap counts levels, not entries: an aggregate at level 1 holding three
		/// exceptions yields four entries, and anything beyond level 10 is dropped. Example: A
		/// wrapping B wrapping C gives [A, B, C].
		/// </summary>
		private static void GetExceptionList(List<Exception> listEx, Exception exCurrent, int nCurrentExceptionLevel, int nMaxExceptions)
		{
			if (nCurrentExceptionLevel > nMaxExceptions)
			{
				return;
			}

			if (exCurrent == null)
			{
				return;
			}

			listEx.Add(exCurrent);

			if (exCurrent is AggregateException)
			{
				var aggregateException = exCurrent as AggregateException;
				foreach (var exInner in aggregateException.InnerExceptions)
				{
					GetExceptionList(listEx, exInner, nCurrentExceptionLevel + 1, nMaxExceptions);
				}
			}
			// Note: for AggregateException(s) exCurrent.InnerException will give us the first exception of the collection.
			// the following check is needed, otherwise the exception would be added to the list multiple times.
			else if (exCurrent.InnerException != null)
			{
				GetExceptionList(listEx, exCurrent.InnerException, nCurrentExceptionLevel + 1, nMaxExceptions);
			}
		}

		/// <summary>
		/// Turns any caught exception into an OperationsModuleServiceException and, depending on
		/// the option flags, logs it and forwards it to the kernel. The caller's event code is used
		/// unless the exception already is an OperationsModuleServiceException with a nonzero code,
		/// which then replaces it in the kernel message too. Example: such an exception carrying
		/// 5309 and handled with 20171 is reported as 5309; if it carries 0, it is reported as
		/// 20171.
		/// </summary>
		public static ExceptionHandlingResult HandleException(string strContextError, Exception originatingException, ExceptionOptions options, CTraceLogger logger, SubService subService, int nEASystemEventErrorCode)
		{
			var result = new ExceptionHandlingResult();
			// Only the result's message falls back to the default text; the wrapping exception
			// created below receives strContextError as passed, even when it is null or empty.
			result.ErrorContextMessage = string.IsNullOrEmpty(strContextError) ? "An unexpected error occured." : strContextError;
			result.OriginatingException = originatingException;

			if (originatingException is OperationsModuleServiceException)
			{
				result.MainException = originatingException as OperationsModuleServiceException;
                if (result.MainException.EASystemErrorCodeOrNTEventID != 0)
                {
                    nEASystemEventErrorCode = result.MainException.EASystemErrorCodeOrNTEventID;
                }
			}
			else
			{
                // Wrapping keeps the original as InnerException and stamps the caller's event code
                // on the new exception.
                result.MainException = new OperationsModuleServiceException(strContextError, result.OriginatingException) { EASystemErrorCodeOrNTEventID = nEASystemEventErrorCode };
			}

			// Each flag is tested by masking, so callers can combine both with |; options without
			// either flag only build the result.
			if ((options & ExceptionOptions.LogExceptions) == ExceptionOptions.LogExceptions)
			{
				string logMsg = string.Format("{0} | Exception: {1}", result.ErrorContextMessage, logger.FormatExceptionLogString(result.MainException, true, 5));
				logger.LogError(logMsg);
			}

			if ((options & ExceptionOptions.SendErrorInfosToKernel) == ExceptionOptions.SendErrorInfosToKernel)
			{
				string kernelMsg = string.Format("{0} | Exception: {1}", result.ErrorContextMessage, result.MainException);
                // With a sub-service the message goes through the sub-service overload; a null
                // sub-service, as the IIS calls pass, uses the module-level overload.
                if (subService != null)
                {
                    ((MainModule)OperationsModuleMain.Instance).SendInfoMessage(subService, "error", kernelMsg, nEASystemEventErrorCode);
                }
                else
                {
                    ((MainModule)OperationsModuleMain.Instance).SendInfoMessage("error", kernelMsg, nEASystemEventErrorCode);
                }
			}

			return result;
		}
	}

	/// <summary>
	/// Module-level exception carrying an error or event code; HandleException prefers a nonzero
	/// value here over the code it is called with.
	/// </summary>
	public class OperationsModuleServiceException : Exception
	{
        public int EASystemErrorCodeOrNTEventID { get; set; }

        public OperationsModuleServiceException(string strMessage) : base(strMessage) { }
		public OperationsModuleServiceException(string strMessage, Exception innerException) : base(strMessage, innerException) { }
	}

	/// <summary>
	/// Single instance and single concurrency mean one service object answers every call and WCF
	/// dispatches the calls to it one at a time.
	/// </summary>
	[ServiceBehavior(
		Name = "OperationsModule",
		ConfigurationName = "OperationsModule",
		ConcurrencyMode = ConcurrencyMode.Single,
		InstanceContextMode = InstanceContextMode.Single)]
	public class HostedService : Evtaria.ServiceModel.OperationsModule.IOperationsModule
	{
		/// <summary>
		/// Read from the main module on every access, so it always reflects the logger that module
		/// currently holds.
		/// </summary>
		protected CTraceLogger Logger
		{
			get { return MainModule.Logger; }
		}

		protected MainModule MainModule { get; private set; }

		/// <summary>
		/// Rejects a null module, because Logger and the configuration calls dereference it.
		/// </summary>
		public HostedService(MainModule mainModule)
		{
			if (mainModule == null)
			{
				throw new ArgumentNullException("mainModule");
			}

			MainModule = mainModule;
		}

		/// <summary>
		/// Delegates to IISManager with false as its fourth argument; any exception is reported
		/// with event code 20171 and the client gets the ERROR_SET_HTTPS_BINDING message.
		/// </summary>
		public CallResult SetHttpsBindingInIIS(string strPublicDns, string strSite, bool bCreateNewCertAlways)
		{
			try
			{
				IISManager.SetHttpsBindingInIIS(strPublicDns, strSite, bCreateNewCertAlways, false, MainModule.Logger);

				return new CallResult() { Status = CallStatuses.OK };
			}
			catch (Exception ex)
			{
                ExceptionHandlingResult exResult = ExceptionManager.HandleException("Error updating Https binding in IIS", ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, null, 20171);
				return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "ERROR_SET_HTTPS_BINDING");
			}
		}

		public CallResult<X509Certificate2> GetCertificateOfHttpsBinding(string strSite)
		{
			try
			{
				X509Certificate2 cert = IISManager.GetCertificateOfHttpsBinding(strSite, MainModule.Logger);
				// Status is set explicitly after construction, so a successful read is reported as
				// OK whatever the constructor sets.
				return new CallResult<X509Certificate2>(cert) { Status = CallStatuses.OK };
			}
			catch (Exception ex)
			{
				ExceptionHandlingResult exResult = ExceptionManager.HandleException("Error exporting certificate from Https binding in IIS", ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, null, 20171);
				return new CallResult<X509Certificate2>(CallStatuses.Error, StringTable.ResourceManager, "ERROR_GET_HTTPS_CERT");
			}
		}


		#region LogCleaner

		/// <summary>
		/// Copies all three settings onto the running cleaner before OnNewCleanerSettings, so that
		/// call sees them together. There is no catch here, so an exception from the cleaner leaves
		/// this method instead of becoming an error CallResult.
		/// </summary>
		public CallResult SetLogCleanerConfig(LogCleanerConfig config)
		{
			return ExecLogCleaner((ServiceLogFileCleaner serviceLogFileCleaner) =>
			{
				serviceLogFileCleaner.MaxFileAge = config.MaxFileAge;
				serviceLogFileCleaner.TaskTimeIntervall = config.TaskTimeIntervall;
				serviceLogFileCleaner.MaxLogFolderSize = config.MaxLogFolderSize;
				serviceLogFileCleaner.OnNewCleanerSettings();

				this.Logger.LogInfo("LogFileCleaner", "LogFileCleaner config successfully changed. New Values: MaxLogsFolderSize: " + config.MaxLogFolderSize.ToString() + ", MaxFileAge: " + config.MaxFileAge.ToString() + ", TaskTimeIntervall: " + config.TaskTimeIntervall.ToString());
				return new CallResult(CallStatuses.OK, "LogFileCleaner config successfully changed.");
			});
		}

		public CallResult<LogCleanerConfig> GetLogCleanerConfig()
		{
			// Runs before the started check, so configuration updates are applied even when the
			// cleaner is not running and the call then returns LOG_FILE_CLEANER_ERROR_NOT_RUNNING.
			MainModule.CheckAndApplyConfigurationUpdates();
			return ExecLogCleaner((ServiceLogFileCleaner serviceLogFileCleaner) =>
			{
				try
				{
					var config = new LogCleanerConfig();
					config.MaxFileAge = serviceLogFileCleaner.MaxFileAge;
					config.TaskTimeIntervall = serviceLogFileCleaner.TaskTimeIntervall;
					config.MaxLogFolderSize = serviceLogFileCleaner.MaxLogFolderSize;
					Logger.LogInfo("LogFileCleaner", "LogFileCleaner config successfully read. Values sent to EAPortal: MaxLogsFolderSize: " + config.MaxLogFolderSize.ToString() + ", MaxFileAge: " + config.MaxFileAge.ToString() + ", TaskTimeIntervall: " + config.TaskTimeIntervall.ToString());
					return new CallResult<LogCleanerConfig>(config);
				}
				catch (Exception ex)
				{
					// Read errors are only logged here; unlike most handlers in this service,
					// nothing is sent to the kernel.
					Logger.LogError("LogFileCleaner", "Error reading LogFileCleaner config: " + Logger.FormatExceptionLogString(ex));
					return new CallResult<LogCleanerConfig>(CallStatuses.Error, StringTable.ResourceManager, "ERROR_CONFIG_READ");
				}
			});
		}

		/// <summary>
		/// Reads the singleton once into a local, so the check and the action use the same object.
		/// A null or stopped cleaner short-circuits with LOG_FILE_CLEANER_ERROR_NOT_RUNNING, and
		/// the action never runs.
		/// </summary>
		private CallResult<T> ExecLogCleaner<T>(Func<ServiceLogFileCleaner, CallResult<T>> action)
		{
			var logCleaner = ServiceLogFileCleaner.Instance;
			if (logCleaner == null || logCleaner.IsStarted == false)
			{
				return new CallResult<T>(CallStatuses.Error, StringTable.ResourceManager, "LOG_FILE_CLEANER_ERROR_NOT_RUNNING");
			}
			return action(logCleaner);
		}

		/// <summary>
		/// Same guard for actions that return a plain CallResult, as SetLogCleanerConfig does.
		/// </summary>
		private CallResult ExecLogCleaner(Func<ServiceLogFileCleaner, CallResult> action)
		{
			var logCleaner = ServiceLogFileCleaner.Instance;
			if (logCleaner == null || logCleaner.IsStarted == false)
			{
				return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "LOG_FILE_CLEANER_ERROR_NOT_RUNNING");
			}
			return action(logCleaner);
		}

		#endregion //LogCleaner

		#region MobileAPI

		public CallResult<UserAuthenticationConfiguration> GetUserAuthenticationSettings()
		{
			return ExecMobileAPI((ServiceMobileAPIConfig mobileAPI) =>
			{
				// Here configuration updates are applied after the started check and before the
				// read, the reverse of GetLogCleanerConfig's order, so a stopped Mobile API skips
				// them.
				MainModule.CheckAndApplyConfigurationUpdates();
				try
				{
					var result = mobileAPI.GetUserAuthenticationSettings();
					return new CallResult<UserAuthenticationConfiguration>(result);
				}
				catch (Exception ex)
				{
					// Passing mobileAPI.ParentService routes the kernel message through that
					// sub-service rather than the module-level overload.
					ExceptionHandlingResult exResult = ExceptionManager.HandleException("Error reading authentication settings", ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, mobileAPI.ParentService, 20171);
					return new CallResult<UserAuthenticationConfiguration>(CallStatuses.Error, Evtaria.Modules.OperationsModule.StringTable.ResourceManager, "ERROR_WEBCONFIG_READ");
				}
			});
		}

		public CallResult UpdateUserAuthenticationSettings(UserAuthenticationConfiguration settings)
		{
			return ExecMobileAPI((ServiceMobileAPIConfig mobileAPI) =>
			{
				try
				{
					mobileAPI.UpdateUserAuthenticationSettings(settings);
					return new CallResult() { Status = CallStatuses.OK };
				}
				catch (Exception ex)
				{
					ExceptionHandlingResult exResult = ExceptionManager.HandleException("Error updating authentication settings", ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, mobileAPI.ParentService, 20171);
					return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "ERROR_WEBCONFIG_SAVE");
				}
			});
		}

		public CallResult SetPublicDns(PublicDnsInfo publicDnsInfo, bool bUpdateAllMobileAPIs)
		{
			return ExecMobileAPI((ServiceMobileAPIConfig mobileAPI) =>
			{
				try
				{
					mobileAPI.SetPublicDns(publicDnsInfo, bUpdateAllMobileAPIs);
					return new CallResult() { Status = CallStatuses.OK };
				}
				catch (Exception ex)
				{
					ExceptionHandlingResult exResult = ExceptionManager.HandleException("Error updating public DNS in Mobile API configuration(s).", ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, mobileAPI.ParentService, 20171);
					return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "ERROR_SET_PUBLIC_DNS");
				}
			});
		}

		public CallResult ClearMobileAPISessions()
		{
			throw new NotSupportedException();
		}

		public CallResult SetMobileAPILoggingLevel(CTraceLogger.ELoggingLevel loggingLevel)
		{
			return ExecMobileAPI((ServiceMobileAPIConfig mobileAPI) =>
			{
				try
				{
					mobileAPI.SetLoggingLevel(loggingLevel);
					return new CallResult() { Status = CallStatuses.OK };
				}
				catch (Exception ex)
				{
					ExceptionHandlingResult exResult = ExceptionManager.HandleException("Error setting logging level.", ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, mobileAPI.ParentService, 20171);
					return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "ERROR_SET_LOGGING_LEVEL");
				}
			});
		}

		/// <summary>
		/// Same guard pattern as ExecLogCleaner, keyed MOBILE_API_ERROR_NOT_RUNNING. Both overloads
		/// exist because actions return either CallResult&lt;T&gt; or a plain CallResult.
		/// </summary>
		private CallResult<T> ExecMobileAPI<T>(Func<ServiceMobileAPIConfig, CallResult<T>> action)
		{
			var mobileAPI = ServiceMobileAPIConfig.Instance;
			if (mobileAPI == null || mobileAPI.IsStarted == false)
			{
				return new CallResult<T>(CallStatuses.Error, StringTable.ResourceManager, "MOBILE_API_ERROR_NOT_RUNNING");
			}
			return action(mobileAPI);
		}

		private CallResult ExecMobileAPI(Func<ServiceMobileAPIConfig, CallResult> action)
		{
			var mobileAPI = ServiceMobileAPIConfig.Instance;
			if (mobileAPI == null || mobileAPI.IsStarted == false)
			{
				return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "MOBILE_API_ERROR_NOT_RUNNING");
			}
			return action(mobileAPI);
		}

		#endregion //MobileAPI

		#region TenantsIntegrityChecker

		public CallResult<List<TenantInconsistencyInfo>> GetTenantInconsistencies(int? tenantId, EntityTypes? entityTypes, EntityRelationTypes? relationTypes, int? entityId)
		{
			return ExecTenantsIntegrityChecker((TenantsIntegrityChecker checker) =>
			{
				try
				{
					var result = checker.GetTenantInconsistencies(tenantId, entityTypes, relationTypes, entityId);
					return new CallResult<List<TenantInconsistencyInfo>>(result);
				}
				catch (Exception ex)
				{
					// Inconsistency lookups report event code 1001, the two recalculation paths
					// 5309, and the status read 20171.
					ExceptionHandlingResult exResult = ExceptionManager.HandleException(StringTable.SYSLOG_ERROR_LOADING_TENANT_INCONSISTENCIES, ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, checker.ParentService, 1001);
					return new CallResult<List<TenantInconsistencyInfo>>(CallStatuses.Error, Evtaria.Modules.OperationsModule.StringTable.ResourceManager, "ERROR_LOADING_TENANT_INCONSISTENCIES");
				}
			});
		}

		public CallResult<TenantsIntegrityCheckResult> RecalculateTenantInconsistencies(EntityTypes entityTypes, int entityId)
		{
			return ExecTenantsIntegrityChecker((TenantsIntegrityChecker checker) =>
			{
				try
				{
					var result = checker.RecalculateTenantInconsistencies(entityTypes, entityId);
					return new CallResult<TenantsIntegrityCheckResult>(result);
				}
				catch (Exception ex)
				{
					ExceptionHandlingResult exResult = ExceptionManager.HandleException(StringTable.SYSLOG_ERROR_INTEGRITY_CHECK, ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, checker.ParentService, 5309);
					return new CallResult<TenantsIntegrityCheckResult>(CallStatuses.Error, Evtaria.Modules.OperationsModule.StringTable.ResourceManager, "ERROR_INTEGRITY_CHECK");
				}
			});
		}

		public CallResult<bool> StartRecalculateTenantInconsistencies(int? tenantId, EntityTypes? entityTypes)
		{
			return ExecTenantsIntegrityChecker((TenantsIntegrityChecker checker) =>
			{
				try
				{
					// The checker's bool is returned unchanged as the payload of a successful
					// result.
					var result = checker.StartRecalculateTenantInconsistencies(tenantId, entityTypes);
					return new CallResult<bool>(result);
				}
				catch (Exception ex)
				{
					ExceptionHandlingResult exResult = ExceptionManager.HandleException(StringTable.SYSLOG_ERROR_START_INTEGRITY_CHECKER, ex, ExceptionOptions.LogExceptions | ExceptionOptions.SendErrorInfosToKernel, Logger, checker.ParentService, 5309);
					return new CallResult<bool>(CallStatuses.Error, Evtaria.Modules.OperationsModule.StringTable.ResourceManager, "ERROR_START_INTEGRITY_CHECKER");
				}
			});
		}

		public CallResult<TenantsIntegrityCheckStatus> GetIntegrityCheckStatus()
		{
			return ExecTenantsIntegrityChecker((TenantsIntegrityChecker checker) =>
			{
				try
				{
					var result = checker.GetIntegrityCheckStatus();
					return new CallResult<TenantsIntegrityCheckStatus>(result);
				}
				catch (Exception ex)
				{
					// Status read failures are logged only; SendErrorInfosToKernel is left out, so
					// nothing reaches the kernel.
					ExceptionHandlingResult exResult = ExceptionManager.HandleException(StringTable.ERROR_GET_INTEGRITY_CHECK_STATUS, ex, ExceptionOptions.LogExceptions, Logger, checker.ParentService, 20171);
					return new CallResult<TenantsIntegrityCheckStatus>(CallStatuses.Error, Evtaria.Modules.OperationsModule.StringTable.ResourceManager, "ERROR_GET_INTEGRITY_CHECK_STATUS");
				}
			});
		}

		/// <summary>
		/// Guard for the integrity checker, returning TENANTS_INTEGRITY_CHECKER_ERROR_NOT_RUNNING
		/// when its singleton is null or not started.
		/// </summary>
		private CallResult<T> ExecTenantsIntegrityChecker<T>(Func<TenantsIntegrityChecker, CallResult<T>> action)
		{
			var checker = TenantsIntegrityChecker.Instance;
			if (checker == null || checker.IsStarted == false)
			{
				return new CallResult<T>(CallStatuses.Error, StringTable.ResourceManager, "TENANTS_INTEGRITY_CHECKER_ERROR_NOT_RUNNING");
			}
			return action(checker);
		}

		private CallResult ExecTenantsIntegrityChecker(Func<TenantsIntegrityChecker, CallResult> action)
		{
			var checker = TenantsIntegrityChecker.Instance;
			if (checker == null || checker.IsStarted == false)
			{
				return new CallResult(CallStatuses.Error, StringTable.ResourceManager, "TENANTS_INTEGRITY_CHECKER_ERROR_NOT_RUNNING");
			}
			return action(checker);
		}
		#endregion //TenantsIntegrityChecker
	}
}
