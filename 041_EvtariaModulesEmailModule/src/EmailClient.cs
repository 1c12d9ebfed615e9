using System;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Logging;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.EA;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The base of the e-mail clients. A client is made in its own AppDomain by the service, gets
	/// its configuration parameters from the service's configuration, starts, tests and stops its
	/// connections, sends the messages it is given and answers each with its send status.
	/// </summary>
	public abstract class EmailClient : MarshalByRefObject, IEmailClient, IDisposable
	{
		public EmailClientContext ClientContext { get; private set; }
		public CTraceLogger Logger { get; private set; }

		/// <summary>
		/// The mailbox whose received mails the client keeps track of.
		/// </summary>
		public ClientMailBox ClientMailBox { get; private set; } = new ClientMailBox();

		public ServiceStatuses Status
		{
			get { return ClientContext.Status; }
		}

		public virtual MessageProcessingType MessageProcessingType
		{
			get { return MessageProcessingType.Sending | MessageProcessingType.Receiving; }
		}

		public virtual int AsynchInitializationTimeout
		{
			get { return 30000; }
		}

		protected abstract void InitializeClient();
		protected virtual void UninitializeClient()
		{
		}

		protected abstract void TestClientConnection();
		protected abstract SendStatus HandleSendMessage(CXMLMessage xmlMessage);

		#region IEmailClient

		public void Init(EmailClientContext context)
		{
			ClientContext = context;
			CreateLogger();
		}

		/// <summary>
		/// The client writes its log to the service's log file, at the service's level; the
		/// service's log is set up after the client is made, so the start takes it again.
		/// </summary>
		private void CreateLogger()
		{
			Logger = string.IsNullOrEmpty(ClientContext.LogFilePath) ? new CTraceLogger() : new CTraceLogger(ClientContext.LogFilePath, true);
			Logger.LoggingLevel = ClientContext.LoggingLevel;
			Logger.EnableLogging = ClientContext.LoggingEnabled;
		}

		public void Configure(ConfigObject config)
		{
			ModuleConfiguration.WriteObjectPropertiesFromConfigObject(this, config);
		}

		public ConfigObject GetConfig()
		{
			return ModuleConfiguration.GetConfigObject(this);
		}

		public void Start()
		{
			CreateLogger();
			SetStatus(ServiceStatuses.Starting);
			InitializeClient();
			SetStatus(ServiceStatuses.OK);
		}

		public virtual void Uninit()
		{
			UninitializeClient();
		}

		/// <summary>
		/// A failed test sets the service's status from the error and throws; a passed one counts
		/// as a server response and ends a connection error.
		/// </summary>
		public void TestConnection()
		{
			try
			{
				TestClientConnection();
			}
			catch (ModuleStatusException ex)
			{
				SetStatus(ex.Status, ex.FormattingParams);
				throw;
			}
			catch (Exception ex)
			{
				SetStatus(ServiceStatuses.ConnectionError);
				throw new ModuleStatusException(ServiceStatuses.ConnectionError, ex);
			}
			UpdateServerResponse();
			switch (Status)
			{
				case ServiceStatuses.ConnectionError:
				case ServiceStatuses.InvalidServerUri:
				case ServiceStatuses.AuthenticationError:
				case ServiceStatuses.ResponseTimeoutError:
					SetStatus(ServiceStatuses.OK);
					break;
			}
		}

		public virtual void BeforeDelete()
		{
		}

		/// <summary>
		/// Sends the message and answers it with the send status; a status exception (the
		/// connection must be restarted) sets the service's status and goes to the caller.
		/// </summary>
		public void SendMessage(CXMLMessage xmlMessage)
		{
			SendStatus sendStatus;
			try
			{
				sendStatus = HandleSendMessage(xmlMessage);
			}
			catch (ModuleStatusException ex)
			{
				SetStatus(ex.Status, ex.FormattingParams);
				throw;
			}
			if (sendStatus != null)
			{
				if (sendStatus.ReportedException != null)
				{
					Logger.LogDebugFormat("Send status {0}: {1}", sendStatus.SendStatusType, sendStatus.MessageStatusDescription);
				}
				ClientContext.SendStatusMessage(xmlMessage, sendStatus.MessageStatus, sendStatus.StatusCode, sendStatus.MessageStatusDescription);
			}
		}

		#endregion

		#region Helpers for the clients

		public void SetStatus(ServiceStatuses status, params object[] formattingParameters)
		{
			ClientContext.SetStatus(status, formattingParameters);
		}

		public void HandleException(Exception ex, ExceptionLevel exLevel = ExceptionLevel.Error, ExceptionFlags flags = ExceptionFlags.None)
		{
			ClientContext.HandleException(ex.AsSerializable(), exLevel, flags);
		}

		/// <summary>
		/// Reports a step of the start to the service, while the client starts (bIsInit).
		/// </summary>
		public void SetInitializationStatus(string strMethod, bool bIsInit, AsynchOperationStatus status, string strDescription, Exception exception = null)
		{
			Logger.LogDebug(this, strMethod, ClientContext.Name, strDescription);
			if (bIsInit)
			{
				ClientContext.SetInitializationStatus(status, strDescription, exception?.AsSerializable());
			}
		}

		/// <summary>
		/// Reports a step of the stop to the service, while the client stops (bIsUninit).
		/// </summary>
		public void SetUninitializationStatus(string strMethod, bool bIsUninit, AsynchOperationStatus status, string strDescription, Exception exception = null)
		{
			Logger.LogDebug(this, strMethod, ClientContext.Name, strDescription);
			if (bIsUninit)
			{
				ClientContext.SetUninitializationStatus(status, strDescription, exception?.AsSerializable());
			}
		}

		/// <summary>
		/// The server answered: the connection is healthy.
		/// </summary>
		public void UpdateServerResponse()
		{
			ClientContext.UpdateConnectionAccess();
		}

		public void UpdateNegativeServerResponse(Exception ex)
		{
			ClientContext.UpdateNegativeConnectionAccess(ex.AsSerializable());
		}

		/// <summary>
		/// The status text of the string table, formatted with the given values.
		/// </summary>
		public static string GetDefaultStatusDescription(ServiceStatuses status, object[] args = null)
		{
			string strText;
			switch (status)
			{
				case ServiceStatuses.Unitialized: strText = StringTable.SERVICE_STATUS_UNINITIALIZED; break;
				case ServiceStatuses.Inactive: strText = StringTable.SERVICE_STATUS_INACTIVE; break;
				case ServiceStatuses.Starting: strText = StringTable.SERVICE_STATUS_STARTING; break;
				case ServiceStatuses.OK: strText = StringTable.SERVICE_STATUS_OK; break;
				case ServiceStatuses.ReadingEmails: strText = StringTable.SERVICE_STATUS_READING_EMAILS; break;
				case ServiceStatuses.UnknownError: strText = StringTable.SERVICE_STATUS_ERROR_UNKNOWN; break;
				case ServiceStatuses.ConnectionError: strText = StringTable.SERVICE_STATUS_ERROR_CONNECTION; break;
				case ServiceStatuses.AuthenticationError: strText = StringTable.SERVICE_STATUS_ERROR_AUTHENTICATION; break;
				case ServiceStatuses.InvalidServerUri: strText = StringTable.SERVICE_STATUS_ERROR_INVALID_SERVER_URI; break;
				case ServiceStatuses.ResponseTimeoutError: strText = StringTable.SERVICE_STATUS_ERROR_TIMEOUT; break;
				case ServiceStatuses.FolderNotFound: strText = StringTable.SERVICE_STATUS_ERROR_FOLDER; break;
				case ServiceStatuses.ErrorOpeningPort: strText = StringTable.SERVICE_STATUS_ERROR_PORT; break;
				case ServiceStatuses.ErrorReadingEmails: strText = StringTable.SERVICE_STATUS_ERROR_READ; break;
				case ServiceStatuses.ErrorSubscribing: strText = StringTable.SERVICE_STATUS_ERROR_SUBSCRIBE; break;
				case ServiceStatuses.ErrorSubscription: strText = StringTable.SERVICE_STATUS_ERROR_SUBSCRIBED; break;
				case ServiceStatuses.ErrorAutoDiscover: strText = StringTable.SERVICE_STATUS_ERROR_AUTODISCOVER; break;
				case ServiceStatuses.ErrorUnknownMailAddress: strText = StringTable.SERVICE_STATUS_ERROR_UNKNOWN_MAIL_ADDRESS; break;
				case ServiceStatuses.ErrorDBAccess: strText = StringTable.SERVICE_STATUS_ERROR_DB_ACCESS; break;
				case ServiceStatuses.AzureADApplicationNotFound: strText = StringTable.SERVICE_STATUS_ERROR_AZURE_AD_APP_NOT_FOUND; break;
				case ServiceStatuses.InvalidAppCredentials: strText = StringTable.SERVICE_STATUS_ERROR_INVALID_APP_CREDENTIALS; break;
				case ServiceStatuses.AppCredentialsRequired: strText = StringTable.SERVICE_STATUS_ERROR_APP_CREDENTIALS_REQUIRED; break;
				case ServiceStatuses.AuthMethodNotSupported: strText = StringTable.SERVICE_STATUS_ERROR_AUTH_METHOD_NOT_SUPPORTED; break;
				case ServiceStatuses.SendingAndReceivingOff: strText = StringTable.SERVICE_STATUS_SENDING_AND_RECEIVING_OFF; break;
				default: strText = StringTable.SERVICE_STATUS_NONE; break;
			}
			if (string.IsNullOrEmpty(strText) || args == null || args.Length == 0)
			{
				return strText ?? status.ToString();
			}
			try
			{
				return string.Format(strText, args);
			}
			catch (FormatException)
			{
				return strText;
			}
		}

		#endregion

		public virtual void Dispose()
		{
		}
	}
}
