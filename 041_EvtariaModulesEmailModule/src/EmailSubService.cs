/*
 * Wraps an email client that is loaded at run time from this module's own assembly and fits it
 * into the communication sub-service lifecycle. Setting ConnectionType builds the client by type
 * name, AfterConfigure pushes configuration into it, and the client's returned config is kept in
 * _LastClientConfig so Init, which runs on its own thread, can rebuild and reconfigure a client
 * after an uninitialize. Outgoing messages reach the client only after Init has set
 * m_bInitialized; until then a failed status message is sent instead. SetStatus records a detailed
 * status and maps it to a health and a string-table key for the base class. Most failures go to
 * the main module's HandleException with an event log ID from GetNTEventLogID.
 */
namespace Evtaria.Modules.EmailModule
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    using Evtaria.Modules;
    using Evtaria.Modules.EA.Communication;
    using Evtaria.Xml;
    using Evtaria.Common;
    using Evtaria.Common.DynamicAssemblies;
    using Evtaria.Common.Definitions;
    using Evtaria.Common.Definitions.EnterpriseAlert;
    using Evtaria.Common.Logging;
    using Evtaria.Common.Exceptions;
    using Evtaria.Common.Helper;
    using Evtaria.Modules.EA;
    using Evtaria.Modules.Configuration;
	
	/// <summary>
	/// Implementation of the email sub service. 
	/// </summary>
	/// <csistatus>Completed</csistatus>
	public class EmailSubService : CommunicationSubService
	{
		#region Member data
		
		/// <summary>
		/// Set through the ConnectionType setter; its enum name is appended to the EmailClient
		/// type's full name to choose the class that CreateEmailClient loads.
		/// </summary>
		private ConnectionTypes _ConnectionType;
		/// <summary>
		/// Copied from the client after each successful Configure in AfterConfigure;
		/// IsSendingStatusOK reads it as a flag set, and GetAttributes reports it.
		/// </summary>
		private MessageProcessingType _MessageProcessingType;
		/// <summary>
		/// Cached config of the live client; AfterConfigure clears it so that the next ClientConfig
		/// read fetches fresh values.
		/// </summary>
		private ConfigObject _ClientConfig;
		/// <summary>
		/// Snapshot of the client's config taken after configuring and before uninitializing; Init
		/// applies it to a newly built client, and ClientConfig falls back to it when no client
		/// config is available.
		/// </summary>
		private ConfigObject _LastClientConfig;
		/// <summary>
		/// Set only after Init has started the client, and cleared on a successful uninitialize;
		/// HandleMessage refuses to send while it is false.
		/// </summary>
		private bool m_bInitialized;

		private int HEALTH_CHECK_INTERVAL = 60000;

		//
		//RUNTIME STATUS
		//
		private ServiceStatuses m_Status = ServiceStatuses.Unitialized;
		
		#endregion Member data
		#region Constructor
		
		public EmailSubService() : base()
		{
			IntervalsAndDelays.ConnectionHealthCheckInterval = HEALTH_CHECK_INTERVAL;
		}
		
		#endregion Constructor

		/// <summary>
		/// Always resolves to the module singleton, which this service uses for exception handling,
		/// status messages and template directory lookup.
		/// </summary>
		public EmailMainModule EmailModuleMain
		{
			get 
			{ 
				return EmailMainModule.Instance;
			}
		}

		/// <summary>
		/// A fixed 100, whatever the client or connection type.
		/// </summary>
		public override int CanHandleMessagesAtOnce
		{
			get 
			{ 
				return 100;
			}
		}

		/// <summary>
		/// Setting the value at once tears down any existing client and loads one of the matching
		/// type. A failure does not propagate: both client references are cleared, the status is
		/// set (from a ModuleStatusException's status and parameters, or UnknownError for any other
		/// exception), and the error goes to the main module with the matching event log ID.
		/// </summary>
		[
			ConfigurationParam
		]
		public ConnectionTypes ConnectionType
		{
			get { return _ConnectionType; }
			set 
			{
				_ConnectionType = value;
				try
				{
					CreateEmailClient();
				}
				catch (ModuleStatusException statusEx)
				{
					// If loading or the client's Init failed after the references were set,
					// clearing them here leaves no half-initialized client in use.
					this.EmailClient = null;
					this.EmailClientWrapperStub = null;
					SetStatus(statusEx.Status, statusEx.FormattingParams);
					EmailModuleMain.HandleException(statusEx, ExceptionLevel.Error, ExceptionFlags.None, -1, this, Logger, GetNTEventLogID(statusEx.Status));
				}
				catch (Exception ex)
				{
					this.EmailClient = null;
					this.EmailClientWrapperStub = null;
					SetStatus(ServiceStatuses.UnknownError);
					EmailModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this, Logger, GetNTEventLogID(ServiceStatuses.UnknownError));
				}
			}
		}

		/// <summary>
		/// Destroys the current client first, so at most one client is held. The type is loaded
		/// through DynamicObjectManager from this module's assembly file, rooted at that file's
		/// directory, as an EmailClientWrapperStub that also serves as IEmailClient. The client's
		/// Init is called last, and any exception from loading or Init reaches the caller.
		/// </summary>
		private void CreateEmailClient()
		{
			DestroyEmailClient();

			// Example: for a ConnectionType value named X, typeName is the full name of
			// EmailClient followed directly by X.
			string typeName = typeof(EmailClient).FullName + _ConnectionType.ToString();

			Assembly selfAssembly = typeof(EmailMainModule).Assembly;
			DynamicObjectManager loader = new DynamicObjectManager(Logger, Path.GetDirectoryName(selfAssembly.Location), null);
			EmailClientWrapperStub dynObject = loader.LoadDynamicObjectFromAssembly<EmailClientWrapperStub, IEmailClient>("EmailClientWrapperStub", typeName, selfAssembly.Location);

			// The same wrapper object is kept both as the disposable stub and as the IEmailClient
			// used for all calls.
			this.EmailClientWrapperStub = dynObject;
			this.EmailClient = dynObject;

			this.EmailClient.Init(new EmailClientContext(this));
		}

		/// <summary>
		/// Disposes the wrapper on a helper with a 30-second limit; a timeout is only logged.
		/// Exceptions are unwrapped before handling, and an AppDomainUnloadedException only yields
		/// a warning. The finally block clears both references in every case, so EmailClient is
		/// null once this method returns.
		/// </summary>
		private void DestroyEmailClient()
		{
			try
			{
				if(this.EmailClientWrapperStub != null)
				{
					// If Dispose does not finish within 30 seconds it is left running, and the
					// references are still cleared in the finally block.
					bool bFinished = AsyncHelper.RunAsyncAndWait(()=>((IDisposable)this.EmailClientWrapperStub).Dispose(), TimeSpan.FromSeconds(30));
					if(!bFinished)
					{
						Logger.LogError("Timeout on closing Email client after 30 seconds");
					}
				}
			}
			catch(Exception ex)
			{
				// Unwrapping first lets the AppDomainUnloadedException check below see the real
				// error even when it came through a reflection call or a task.
				TargetInvocationException targetInvEx = ex as TargetInvocationException;
				if (targetInvEx != null && targetInvEx.InnerException != null)
				{
					ex = targetInvEx.InnerException;
				}
				AggregateException aggregateException = ex as AggregateException;
				if (aggregateException != null)
				{
					ex = aggregateException.GetBaseException();
				}
				
				if (ex is AppDomainUnloadedException)
				{
					// if there is no channel to close, we can ignore the exception
					Logger.LogWarn("App Domain already unloaded.");
				}
				else
				{
					EmailModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
				}
			}
			finally
			{
				this.EmailClient = null;
				this.EmailClientWrapperStub = null;
			}
		}

		/// <summary>
		/// Fetches the client's config once and caches it in _ClientConfig. Any exception from
		/// GetConfig is swallowed. When no client exists or the fetch failed, the snapshot in
		/// _LastClientConfig is returned instead, and the result is null only if neither is set.
		/// </summary>
		[
			ConfigurationObject
		]
		public ConfigObject ClientConfig
		{
			get
			{ 
				try
				{
					if (_ClientConfig == null)
					{
						if (this.EmailClient != null)
						{
							_ClientConfig = this.EmailClient.GetConfig();
						}
					}
				}
				catch {}
				return _ClientConfig ?? _LastClientConfig; 
			}
		}
		
		/// <summary>
		/// Call interface of the loaded client; it is null whenever no client is loaded, and most
		/// members check for that before using it.
		/// </summary>
		private IEmailClient EmailClient
		{
			get; set;
		}

		/// <summary>
		/// The same object as EmailClient, held so that DestroyEmailClient can dispose it.
		/// </summary>
		private IDynamicObjectWrapperStub EmailClientWrapperStub
		{
			get; set;
		}
		/// <summary>
		/// The last value passed to SetStatus; IsSendingStatusOK reads it, and so do the event log
		/// ID lookups.
		/// </summary>
		internal ServiceStatuses Status
		{
			get { return m_Status; }
		}

		/// <summary>
		/// Changes only two cases: an inactive service becomes Inactive, and an active one without
		/// a client becomes Unitialized. Otherwise the status set elsewhere is kept.
		/// </summary>
		protected override void UpdateServiceStatus()
		{
			if(!IsActive)
			{
				SetStatus(ServiceStatuses.Inactive);
				return;
			}
			else
			{
				if(this.EmailClient == null)
				{
					SetStatus(ServiceStatuses.Unitialized);
					return;
				}
			}
		}

		/// <summary>
		/// Always records the detailed status first, then maps it to a health and an optional
		/// string-table key for the base class's SetServiceStatus. ReadingEmails returns right
		/// after recording, so the base status is left unchanged for it. Any value not listed
		/// reports Unknown health with the same key as None.
		/// </summary>
		public void SetStatus(ServiceStatuses serviceStatus, params object[] formattingParameters)
		{
			m_Status = serviceStatus;

			//this is done within the client. 
			if (serviceStatus == ServiceStatuses.ReadingEmails)
			{
				return;
			}

			switch(serviceStatus)
			{
				case ServiceStatuses.None:
				{
					SetServiceStatus(ServiceHealths.Unknown, "SERVICE_STATUS_NONE");
					return;
				}
				case ServiceStatuses.Unitialized:
				{
					// An uninitialized service is reported with unknown health.
					SetServiceStatus(ServiceHealths.Unknown);
					return;
				}
				case ServiceStatuses.Inactive:
				{
					SetServiceStatus(ServiceHealths.Inactive);
					return;
				}
				case ServiceStatuses.OK:
				{
					SetServiceStatus(ServiceHealths.OK);
					return;
				}
				case ServiceStatuses.UnknownError:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
					return;
				}
				case ServiceStatuses.Starting:
				{
					SetServiceStatus(ServiceHealths.Starting);
					return;
				}
				case ServiceStatuses.ConnectionError:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION");
					return;
				}
				case ServiceStatuses.AuthenticationError:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTHENTICATION");
					return;
				}
				case ServiceStatuses.InvalidServerUri:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SERVER_URI");
					return;
				}
				case ServiceStatuses.ErrorSubscribing:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SUBSCRIBE");
					return;
				}
				case ServiceStatuses.ErrorSubscription:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SUBSCRIBED");
					return;
				}
				case ServiceStatuses.ReadingEmails:
				{
					SetServiceStatus(ServiceHealths.OK, "SERVICE_STATUS_READING_EMAILS");
					return;
				}
				// This case and ErrorOpeningPort are the only ones that pass the formatting
				// parameters on to the base class.
				case ServiceStatuses.FolderNotFound:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_FOLDER", formattingParameters);
					return;
				}
				case ServiceStatuses.ErrorOpeningPort:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_PORT", formattingParameters);
					return;
				}
				case ServiceStatuses.ErrorReadingEmails:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_READ");
					return;
				}
				case ServiceStatuses.ErrorAutoDiscover:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTODISCOVER");
					return;
				}
				case ServiceStatuses.ErrorUnknownMailAddress:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN_MAIL_ADDRESS");
					return;
				}
				case ServiceStatuses.ErrorDBAccess:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_DB_ACCESS");
					return;
				}
				case ServiceStatuses.ResponseTimeoutError:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_TIMEOUT");
					return;
				}
				case ServiceStatuses.AzureADApplicationNotFound:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AZURE_AD_APP_NOT_FOUND");
					return;
				}
				case ServiceStatuses.InvalidAppCredentials:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_APP_CREDENTIALS");
					return;
				}
				case ServiceStatuses.AppCredentialsRequired:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_APP_CREDENTIALS_REQUIRED");
					return;
				}
				case ServiceStatuses.AuthMethodNotSupported:
				{
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTH_METHOD_NOT_SUPPORTED");
					return;
				}
				// The only status reported with Warning health.
				case ServiceStatuses.SendingAndReceivingOff:
				{
					SetServiceStatus(ServiceHealths.Warning, "SERVICE_STATUS_SENDING_AND_RECEIVING_OFF");
					return;
				}
				default:
				{
					SetServiceStatus(ServiceHealths.Unknown, "SERVICE_STATUS_NONE");
					return;
				}
			}
		}
		
		/// <summary>
		/// Refreshes the status with UpdateServiceStatus before adding it, so the reported Status
		/// reflects inactivity or a missing client at the moment of the call.
		/// </summary>
		protected override NameValueCollection GetDynamicProperties(System.Globalization.CultureInfo culture)
		{
			NameValueCollection nvc = base.GetDynamicProperties(culture);

			UpdateServiceStatus();
			nvc.Add("Status",  ServiceStatusToString(culture));

			return(nvc);
		}

		/// <summary>
		/// Reports the stored plus queued message counts as text; for example, 3 stored and 2
		/// queued gives "5". It reports "-1" whenever IsSendingStatusOK is false.
		/// </summary>
		[ConfigurationParam]
		public string QueueStatus
		{
			get
			{
				if (IsSendingStatusOK)
				{
					int cnt = MessagesStored + MessagesInQueue;
					return cnt.ToString();
				}
				return "-1";
			}
			set { }
		}

		/// <summary>
		/// True only when a client exists, the processing type includes the Receiving flag, and the
		/// last status is one of the six listed values. Any other status, including the connection
		/// and authentication errors, gives false.
		/// </summary>
		public bool IsSendingStatusOK
		{
			get
			{
				if (EmailClient == null)
				{
					return false;
				}
				if ((MessageProcessingType.Receiving & _MessageProcessingType) != MessageProcessingType.Receiving)
				{
					return false;
				}

				switch (Status)
				{
					case ServiceStatuses.OK:
					case ServiceStatuses.ReadingEmails:
					case ServiceStatuses.FolderNotFound:
					case ServiceStatuses.ErrorReadingEmails:
					case ServiceStatuses.ErrorSubscribing:
					case ServiceStatuses.ErrorSubscription:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Adds messageProcessing only while a client exists; the value is whatever AfterConfigure
		/// last copied from the client.
		/// </summary>
		protected override NameValueCollection GetAttributes()
		{
			NameValueCollection nameValueCollection = base.GetAttributes();
			if (EmailClient != null)
			{
				nameValueCollection.Add("messageProcessing", _MessageProcessingType.ToString());
			}
			return nameValueCollection;
		}

		/// <summary>
		/// Returns rooted paths unchanged. Otherwise a culture-suffixed name is built, and each
		/// template directory is searched in order, first for the localized name and then for the
		/// plain one, so a localized file wins only within the same directory. For example,
		/// "alert.html" with culture "de-DE" tries "alert_de-DE.html" and then "alert.html" in the
		/// first directory before moving on. Throws FileNotFoundException if nothing matches.
		/// </summary>
		public string GetHtmlTemplateFilePath(string fileName)
		{
			if (Path.IsPathRooted(fileName))
			{
				return fileName;
			}

			string localizedFileName = fileName;
			string cultureName = "";
			// A failure to read the culture is only reported as a warning; cultureName then stays
			// empty and only the plain file name is searched.
			try
			{
				cultureName = EmailMainModule.Instance.CultureAlertTexts.Name;
			}
			catch (Exception ex)
			{
				EmailModuleMain.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.None, this);
			}
			if (!string.IsNullOrEmpty(cultureName))
			{
				string extension = Path.GetExtension(fileName);
				localizedFileName = Path.GetFileNameWithoutExtension(fileName);
				localizedFileName = localizedFileName + "_" + cultureName;
				// A name without an extension gets only the suffix; for example, "alert" becomes
				// "alert_de-DE".
				if (!string.IsNullOrEmpty(extension))
				{
					localizedFileName = localizedFileName + extension;
				}
			}
			
			foreach (string dir in EmailModuleMain.GetHtmlTemplateDirectories())
			{
				string fullPath = Path.Combine(dir, localizedFileName);
				if (File.Exists(fullPath))
				{
					return fullPath;
				}
				fullPath = Path.Combine(dir, fileName);
				if (File.Exists(fullPath))
				{
					return fullPath;
				}
			}
			throw new FileNotFoundException("HTML template file " + fileName + " not found in any of the HTML template directories");
		}


		public void UpdateConnectionAccess()
		{
			HandleSuccessfulConnectionAccess();
		}
		public void UpdateNegativeConnectionAccess(Exception ex)
		{
			HandleFailedConnectionAccess(ex, true);
		}

		#region CommunicationSubService
		
		/// <summary>
		/// Starts Init on a new thread and reports success at once; the real outcome arrives later
		/// through SetInitializationStatus. Only errors in creating or starting the thread are
		/// caught here.
		/// </summary>
		protected override CommunicationServiceTaskResult CommunicationService_Initialize()
		{
			try
			{
				Thread thread = new Thread(Init);
				thread.Start();

				return new CommunicationServiceTaskResult(true);
			}
			catch (Exception ex)
			{
				throw new ModuleException("Unexpected error while initializing service.", ex);
			}
		}

		/// <summary>
		/// Pushes the current ClientConfig into an existing client, then snapshots the client's
		/// config and processing type; with no client, nothing is configured. Errors are turned
		/// into a status and a ModuleException, then reported with an event log ID and a failed
		/// initialization status. They never escape, and the base AfterConfigure runs in every
		/// case.
		/// </summary>
		protected override bool AfterConfigure(bool bServiceStart)
		{
			try
			{
				//Configure step
				try
				{
					try
					{
						if (EmailClient != null)
						{
							// ClientConfig is read before _ClientConfig is cleared, so the client
							// receives the cached or freshly fetched values, and the next read
							// reloads from the client.
							EmailClient.Configure(ClientConfig);
							_ClientConfig = null;
							// Taken right after configuring, so that Init can reapply the same
							// settings if the client is rebuilt.
							_LastClientConfig = this.EmailClient.GetConfig();
							_MessageProcessingType = this.EmailClient.MessageProcessingType;
						}
					}
					catch (TargetInvocationException tie)
					{
						// Rethrowing the inner exception lets the typed catches below see a
						// ModuleStatusException or ModuleException thrown inside the client.
						throw tie.InnerException;
					}
				}
				catch (ModuleStatusException statusEx)
				{
					SetStatus(statusEx.Status, statusEx.FormattingParams);
					throw new ModuleException(string.Format("Error while initializing service. {0}", statusEx.Message), statusEx.InnerException);
				}
				catch (ModuleException ex)
				{
					SetStatus(ServiceStatuses.UnknownError);
					throw new ModuleException(string.Format("Error while initializing service. {0}", ex.Message), ex.InnerException);
				}
				catch (Exception ex)
				{
					SetStatus(ServiceStatuses.UnknownError);
					throw new ModuleException("Unexpected error while initializing service.", ex);
				}
			}
			catch (ModuleException moduleException)
			{
				// Without a client the status stays None, which GetNTEventLogID maps to -1.
				ServiceStatuses statusCode = ServiceStatuses.None;
				if(EmailClient != null)
				{
					statusCode = Status;
				}
				EmailModuleMain.HandleException(moduleException, ExceptionLevel.Error, ExceptionFlags.None, -1, this, Logger, GetNTEventLogID(statusCode));
				SetInitializationStatus(AsynchOperationStatus.Failed, "Unexpected error while configuring service.", moduleException);
			}
			return base.AfterConfigure(bServiceStart);
		}

		/// <summary>
		/// Runs on the thread started by CommunicationService_Initialize. If no client exists, for
		/// example after an uninitialize, it builds one and configures it from _LastClientConfig,
		/// and fails when no snapshot was ever taken. It then starts the client. On success it sets
		/// m_bInitialized and a finished initialization status; any failure becomes a
		/// ModuleException, the client is destroyed, and the error is reported with a failed
		/// status.
		/// </summary>
		private void Init()
		{
			try
			{
				try
				{
					try
					{
						if (EmailClient == null)
						{
							CreateEmailClient();
							if (_LastClientConfig == null)
							{
								throw new ModuleException("Config not initialized.");
							}
							EmailClient.Configure(_LastClientConfig);
						}

						try
						{
							// Client  initialize step.
							EmailClient.Start();
						}
						catch (Exception initializationException)
						{
							TargetInvocationException targetInvocationException = initializationException as TargetInvocationException;
							if (targetInvocationException != null && targetInvocationException.InnerException != null)
							{
								initializationException = targetInvocationException.InnerException;
							}
							AggregateException aggregateException = initializationException as AggregateException;
							if (aggregateException != null)
							{
								initializationException = aggregateException.GetBaseException();
							}

							// Only this error is retried, and just once: if the rebuild or restart
							// fails, the error goes to the outer handlers.
							if (initializationException is AppDomainUnloadedException)
							{
								Logger.LogWarn("App Domain already unloaded.");
								CreateEmailClient();
								EmailClient.Start();
							}
							else
							{
								throw initializationException;
							}
						}

						m_bInitialized = true;

						SetInitializationStatus(AsynchOperationStatus.Finished, "Service successfully initialized.");
					}
					catch (TargetInvocationException tie)
					{
						throw tie.InnerException;
					}
				}
				catch (ModuleStatusException statusEx)
				{
					SetStatus(statusEx.Status, statusEx.FormattingParams);
					throw new ModuleException(string.Format("Error while initializing service. {0}", statusEx.Message), statusEx.InnerException);
				}
				catch (ModuleException ex)
				{
					SetStatus(ServiceStatuses.UnknownError);
					throw new ModuleException(string.Format("Error while initializing service. {0}", ex.Message), ex.InnerException);
				}
				catch (Exception ex)
				{
					SetStatus(ServiceStatuses.UnknownError);
					throw new ModuleException("Unexpected error while initializing service.", ex);
				}
			}
			catch (ModuleException moduleException)
			{
				// A failed Init always ends with no client held, so the next Init attempt begins
				// by creating a new one.
				DestroyEmailClient();
				ServiceStatuses statusCode = ServiceStatuses.None;
				if(EmailClient != null)
				{
					statusCode = Status;
				}
				EmailModuleMain.HandleException(moduleException, ExceptionLevel.Error, ExceptionFlags.None, -1, this, Logger, GetNTEventLogID(statusCode));
				SetInitializationStatus(AsynchOperationStatus.Failed, "Unexpected error while initializing service.", moduleException);
			}
		}

		/// <summary>
		/// Maps ten error statuses to fixed IDs; every other status, including None and OK, returns
		/// -1.
		/// </summary>
		private int GetNTEventLogID(ServiceStatuses status)
		{
			switch(status)
			{
				case ServiceStatuses.UnknownError: return 20184;
				case ServiceStatuses.ConnectionError: return 20180;
				case ServiceStatuses.AuthenticationError: return 20181;
				case ServiceStatuses.ResponseTimeoutError: return 20185;
				case ServiceStatuses.InvalidServerUri: return 20186;
				case ServiceStatuses.FolderNotFound: return 20187;
				case ServiceStatuses.ErrorOpeningPort: return 20182;
				case ServiceStatuses.ErrorReadingEmails: return 20188;
				case ServiceStatuses.ErrorSubscribing: return 20183;
				case ServiceStatuses.ErrorDBAccess: return 20155;
			}
			return -1;
		}

		
		#region Utility methods

		/// <summary>
		/// Does nothing when there is no initialization status object. An
		/// AsynchOperationStatusException raised by the status change is logged as a warning and
		/// swallowed, so late reports from Init or AfterConfigure do not throw.
		/// </summary>
		internal void SetInitializationStatus(AsynchOperationStatus status, string strDescription, Exception exception = null)
		{
			if (InitializatonStatus == null)
			{
				return;
			}
			try
			{
				InitializatonStatus.SetStatus(status, strDescription, exception);
			}
			catch (AsynchOperationStatusException) // already set by initializer thread
			{
				Logger.LogWarn("Initialization status was already set to a later lifecycle state. Asynch execution order may be faulty.");
				//ignore
			}
		}

		/// <summary>
		/// Uses the same null guard and the same swallow-and-warn handling for the uninitialization
		/// status object.
		/// </summary>
		internal void SetUninitializationStatus(AsynchOperationStatus status, string strDescription, Exception exception = null)
		{
			if (UninitializatonStatus == null)
			{
				return;
			}
			try
			{
				UninitializatonStatus.SetStatus(status, strDescription, exception);
			}
			catch (AsynchOperationStatusException) // already set by uninitializer thread
			{
				Logger.LogWarn("Initialization status was already set to a later lifecycle state. Asynch execution order may be faulty.");
				//ignore
			}
		}


		#endregion

		/// <summary>
		/// Requests asynchronous initialization with the client's own timeout, or 30000 when no
		/// client is loaded, for example before ConnectionType is set or after a failed Init.
		/// </summary>
		protected override CommunicationServiceSettings CommunicationService_GetSettings()
		{
			int timeout = EmailClient?.AsynchInitializationTimeout ?? 30000;

			return new CommunicationServiceSettings()
			{
				AsynchInitialization = true,
				AsynchOperationTimeout = timeout,
				ConnectionCheckDisabled = false
			};
		}

		/// <summary>
		/// Reports success without testing when no client exists. A failed TestConnection is
		/// reported with the event log ID of the current status and makes the result false instead
		/// of throwing; one TargetInvocationException level is unwrapped.
		/// </summary>
		protected override CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth()
		{
			bool success = true;
			if (EmailClient != null)
			{
				try
				{
					EmailClient.TestConnection();
				}
				catch (TargetInvocationException tie)
				{
					EmailModuleMain.HandleException(tie.InnerException, ExceptionLevel.Error, ExceptionFlags.None, -1, this, Logger, GetNTEventLogID(this.Status));
					success = false;
				}
				catch (Exception ex)
				{
					EmailModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this, Logger, GetNTEventLogID(this.Status));
					success = false;
				}
			}
			return new CommunicationServiceTaskResult(success);
		}
		
		/// <summary>
		/// Snapshots the client's config into _LastClientConfig before CleanUp destroys the client,
		/// so a later Init can rebuild and configure it. Any error is wrapped in a ModuleException
		/// and thrown, and m_bInitialized is cleared only when cleanup succeeds.
		/// </summary>
		protected override CommunicationServiceTaskResult CommunicationService_Uninitialize()
		{
			try
			{
				try
				{
					if (EmailClient != null)
					{
						_LastClientConfig = this.EmailClient.GetConfig();
					}
					CleanUp();
				}
				catch (TargetInvocationException tie)
				{
					throw tie.InnerException;
				}
				m_bInitialized = false;
				return new CommunicationServiceTaskResult(true);
			}
			catch (Exception ex)
			{
				throw new ModuleException("Unexpected error while uninitializing service.", ex);
			}
		}
		
		/// <summary>
		/// Asks the client to Uninit and ignores any failure, so disposal still happens. It then
		/// destroys the client and runs the base cleanup, reporting rather than throwing any error;
		/// if DestroyEmailClient throws, base.CleanUp is skipped.
		/// </summary>
		protected override void CleanUp()
		{
			try
			{
				if (EmailClient != null)
				{
					EmailClient.Uninit();
				}
			}
			catch { }
			
			
			try
			{
				DestroyEmailClient();
				base.CleanUp();
			}
			catch (Exception ex)
			{
				TargetInvocationException targetInvEx = ex as TargetInvocationException;
				if (targetInvEx != null && targetInvEx.InnerException != null)
				{
					ex = targetInvEx.InnerException;
				}

				EmailModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
			}
		}
		
		/// <summary>
		/// Lets the client act first and then the base class; a TargetInvocationException is
		/// unwrapped and its inner exception rethrown.
		/// </summary>
		public override void BeforeDelete()
		{
			try
			{
				if (EmailClient != null)
				{
					EmailClient.BeforeDelete();
				}
				base.BeforeDelete();
			}
			catch (TargetInvocationException tie)
			{
				throw tie.InnerException;
			}
		}

		/// <summary>
		/// Sends through the client only when a client exists and Init has finished. Otherwise it
		/// sends back a "failed" status message for the message with the uninitializing error text,
		/// instead of throwing.
		/// </summary>
		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			try
			{
				if (EmailClient != null && m_bInitialized)
				{
					EmailClient.SendMessage(xmlMessage);
				}
				else
				{
					EmailModuleMain.SendStatusMessage(xmlMessage, "failed", 0, StringTable.SEND_ERR_UNINITIALIZING);
				}
			}
			catch (TargetInvocationException tie)
			{
				throw tie.InnerException;
			}
		}
		
		#endregion CommunicationSubService

	}
}
