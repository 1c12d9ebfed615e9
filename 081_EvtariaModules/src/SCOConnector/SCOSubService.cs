/*
 * Connects this module to an orchestration server as a sub-service and job executor. It builds a
 * client from the configured URL and credentials, opens a local notification host, and then runs,
 * lists and polls runbook jobs through that client. ConnectorSource_Initialize sets things up in a
 * fixed order (definition key migration, client, local host, first health check), and
 * ConnectorSource_Uninitialize tears the host down. Each call maps the exceptions it catches to a
 * ServiceStatuses value through SubServiceStatus, whose setter recomputes the reported health, so
 * that field is the state the methods share.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Transactions;
using System.Xml.Serialization;
using Evtaria.Common.ExceptionHandling;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.SCOConnector.Exceptions;
using Evtaria.Modules.SCOConnector.SCOServiceClients;
using Evtaria.Modules.SCOConnector.ServiceProvider;
using Evtaria.Modules.SCOConnector.StringTables;
using Evtaria.Xml;

namespace Evtaria.Modules.SCOConnector;

public class SCOSubService : ConnectorSubService, IJobExecutor
{
	/// <summary>
	/// Connection states of this sub-service. UpdateServiceStatus maps each one to a service health
	/// and a status string key; Unknown, and any value not listed there, is reported as an unknown
	/// error.
	/// </summary>
	public enum ServiceStatuses
	{
		OK,
		Connecting,
		Inactive,
		ConnectionError,
		AuthenticationError,
		InvalidServerUri,
		InvalidServicePort,
		ServiceProviderError,
		ServiceProviderAccess,
		Unknown
	}

	/// <summary>
	/// The most attempts of each client call below.
	/// </summary>
	private const int JOBEXECUTOR_FUNCTIONS_RETRYS = 3;

	/// <summary>
	/// The only storage behind AccessCredentialsType. True means GetCredentials hands out the
	/// process's default network credentials instead of the configured username, password and
	/// domain.
	/// </summary>
	private bool m_bUseRunAs;

	/// <summary>
	/// Assigned directly only inside UpdateServiceStatus, to Inactive. Every other write goes
	/// through SubServiceStatus so that the health is recomputed.
	/// </summary>
	private ServiceStatuses m_subServiceStatus;

	bool IJobExecutor.Active => base.IsActive;

	string IJobExecutor.Name => base.Name;

	SubService IJobExecutor.SubService => this;

	public RemoteActionTypes JobTypeSupported => RemoteActionTypes.Orchestrator;

	public RemoteExecuteNextJobOptions ExecuteNextJobOptions => RemoteExecuteNextJobOptions.None;

	private SCOModuleMain ScoConnectorMain => SCOModuleMain.Instance;

	[ConfigurationParam]
	public string SCOHostURL { get; set; }

	[ConfigurationParam]
	public int SCOVersion { get; set; }

	/// <summary>
	/// Kept only as the m_bUseRunAs flag. A value of 1 selects the configured credentials, while 2
	/// and any other value select the run-as account. Setting 0 or 5 therefore reads back as 2.
	/// </summary>
	[ConfigurationParam]
	public int AccessCredentialsType
	{
		get
		{
			if (!m_bUseRunAs)
			{
				return 1;
			}
			return 2;
		}
		set
		{
			switch (value)
			{
			case 1:
				m_bUseRunAs = false;
				break;
			case 2:
				m_bUseRunAs = true;
				break;
			default:
				m_bUseRunAs = true;
				break;
			}
		}
	}

	[ConfigurationParam]
	public string AccessCredentialsDomain { get; set; }

	[ConfigurationParam]
	public string AccessCredentialsUsername { get; set; }

	[ConfigurationParam(Encrypt = true)]
	public string AccessCredentialsPassword { get; set; }

	[ConfigurationParam]
	public int ServiceProviderPort { get; set; }

	/// <summary>
	/// Each assignment recomputes the health through UpdateServiceStatus. When the service is
	/// inactive, that call overwrites the stored value with Inactive, so reading the property right
	/// after setting it can return a different value.
	/// </summary>
	public ServiceStatuses SubServiceStatus
	{
		get
		{
			return m_subServiceStatus;
		}
		set
		{
			m_subServiceStatus = value;
			UpdateServiceStatus();
		}
	}

	/// <summary>
	/// Builds the key "&lt;MMServiceName&gt;/&lt;ServiceID&gt;". While ServiceID is still
	/// Guid.Empty it falls back to the name-based ModuleServiceOld key, so a service named X
	/// without an ID yields "&lt;MMServiceName&gt;/X".
	/// </summary>
	public string ModuleService
	{
		get
		{
			Guid empty = Guid.Empty;
			if (empty.Equals(base.ServiceID))
			{
				return ModuleServiceOld;
			}
			return string.Format("{0}/{1}", SCOModuleMain.Instance.MMServiceName, base.ServiceID);
		}
	}

	public string ModuleServiceOld => string.Format("{0}/{1}", SCOModuleMain.Instance.MMServiceName, base.Name);

	int? IJobExecutor.ModuleID => SCOModuleMain.Instance.ModuleID;

	string IJobExecutor.ServiceID => base.ServiceID.ToString();

	public JobExecutorStatus Status { get; set; }

	/// <summary>
	/// Status precedence is fixed. An inactive service is always healthy. Next, certain job
	/// executor states from the job manager decide the result. Only then does the stored connection
	/// status choose the health and message key.
	/// </summary>
	protected override void UpdateServiceStatus()
	{
		if (!base.IsActive)
		{
			m_subServiceStatus = ServiceStatuses.Inactive;
			SetServiceStatus(ServiceHealths.OK);
			return;
		}
		// Inactive, DBError and UnknownError from the job manager override the connection status
		// and return early. Any other executor status falls through to the switch on
		// m_subServiceStatus.
		switch (ScoConnectorMain.JobAndActionManager.GetJobExecutorStatus(this))
		{
		case JobExecutorStatus.Inactive:
			SetServiceStatus(ServiceHealths.OK);
			return;
		case JobExecutorStatus.DBError:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_DB");
			return;
		case JobExecutorStatus.UnknownError:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
			return;
		}
		// This switch maps each connection status to a health value. OK and Inactive are healthy,
		// Connecting counts as starting, and every error status becomes Error with its own string
		// key.
		switch (m_subServiceStatus)
		{
		case ServiceStatuses.OK:
			SetServiceStatus(ServiceHealths.OK);
			break;
		case ServiceStatuses.Connecting:
			SetServiceStatus(ServiceHealths.Starting, "SERVICE_STATUS_CONNECTING");
			break;
		case ServiceStatuses.Inactive:
			SetServiceStatus(ServiceHealths.OK);
			break;
		case ServiceStatuses.ConnectionError:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION");
			break;
		case ServiceStatuses.AuthenticationError:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTHENTICATION");
			break;
		case ServiceStatuses.InvalidServerUri:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_INVALID_SERVER_URI");
			break;
		case ServiceStatuses.InvalidServicePort:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_INVALID_SERVICE_PORT");
			break;
		case ServiceStatuses.ServiceProviderError:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_INVALID_SERVICE_PROVIDER");
			break;
		case ServiceStatuses.ServiceProviderAccess:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_INVALID_SERVICE_ACCESS");
			break;
		default:
			SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
			break;
		}
	}

	/// <summary>
	/// Status is refreshed before it is read, so the Status property reflects the current job
	/// executor and connection state rather than the last value that was set.
	/// </summary>
	protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
	{
		NameValueCollection dynamicProperties = base.GetDynamicProperties(culture);
		UpdateServiceStatus();
		dynamicProperties["Status"] = base.ServiceStatusToString(culture);
		return dynamicProperties;
	}

	public int NumberOfAvailableRunbooks { get; set; }

	internal ISCOServiceClient ScoClient { get; private set; }

	internal ServiceHost ScoServiceProvider { get; private set; }

	/// <summary>
	/// Starts a runbook job through ScoClient. Failures are turned into a JobExecutionStatus with
	/// Status Error. Data-service errors are reported at Error level and swallowed. URI, web and
	/// other errors are wrapped in SCOConnectorException, caught by the outer block, and reported
	/// as Fatal.
	/// </summary>
	public JobExecutionStatus ExecuteJob(Job job)
	{
		base.Logger.LogInfo("----- EXECUTING JOB -----");
		// Placeholder description. Each catch below overwrites it before control reaches the final
		// return.
		string text = "Exception";
		try
		{
			try
			{
				// The action definition reference is parsed as a Guid. A malformed value throws a
				// FormatException, which lands in the general catch and sets the status to
				// Unknown.
				if (ScoClient.CheckRunbookHasFlag(new Guid(job.ActionDefinitionReferenceID)))
				{
					return ScoClient.ExecuteRunbook(job, JOBEXECUTOR_FUNCTIONS_RETRYS);
				}
				// The runbook no longer carries the flag. Definitions are re-imported so the list
				// is rebuilt, and the job is answered with an error status without being run.
				ScoConnectorMain.JobAndActionManager.ImportActionDefinitions(this);
				return new JobExecutionStatus
				{
					LastTimestamp = DateTime.UtcNow,
					ReferenceID = job.ActionDefinitionReferenceID,
					Status = RemoteJobStatus.Error,
					StatusDescription = "Action is invalid. Seems the flag in this Runbook has been removed."
				};
			}
			catch (UriFormatException ex)
			{
				// For URI, web and unknown errors, text keeps the original exception message. That
				// raw message, not the formatted ErrorMessages text, becomes the returned
				// StatusDescription.
				SubServiceStatus = ServiceStatuses.InvalidServerUri;
				base.Logger.LogError(this, "ExecuteJob", null, string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name));
				text = ex.Message;
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name), ex);
			}
			catch (System.Data.Services.Client.DataServiceQueryException ex)
			{
				// An "Unauthorized" anywhere in the exception text counts as a credentials
				// problem. Every other query failure counts as a connection problem.
				if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
				{
					SubServiceStatus = ServiceStatuses.AuthenticationError;
					text = string.Format(ErrorMessages.ERROR_AUTHENTICATION_EX, base.Name);
				}
				else
				{
					SubServiceStatus = ServiceStatuses.ConnectionError;
					text = string.Format(ErrorMessages.ERROR_QUERY_EX, base.Name);
				}
				base.Logger.LogWarn(this, "ExecuteJob", null, text);
				// This exception is not rethrown. Execution continues to the final return, with
				// text as the description.
				ScoConnectorMain.HandleException(new Exception(text, ex), ExceptionLevel.Error, ExceptionFlags.None, -1, this);
			}
			catch (System.Data.Services.Client.DataServiceRequestException ex)
			{
				if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
				{
					SubServiceStatus = ServiceStatuses.AuthenticationError;
					text = string.Format(ErrorMessages.ERROR_AUTHENTICATION_EX, base.Name);
				}
				else if (ex.InnerException.Message.Contains("checked out"))
				{
					// The "checked out" and "number of parameters" cases leave SubServiceStatus
					// unchanged. Only their message differs from the generic query error.
					text = string.Format(ErrorMessages.ERROR_CHECKED_OUT_EX, base.Name);
				}
				else if (ex.InnerException.Message.Contains("number of parameters"))
				{
					text = string.Format(ErrorMessages.ERROR_RUNBOOK_NUMBER_PARAMETERS, base.Name);
				}
				else
				{
					SubServiceStatus = ServiceStatuses.ConnectionError;
					text = string.Format(ErrorMessages.ERROR_QUERY_EX, base.Name);
				}
				base.Logger.LogWarn(this, "ExecuteJob", null, text);
				ScoConnectorMain.HandleException(new Exception(text, ex), ExceptionLevel.Error, ExceptionFlags.None, -1, this);
			}
			catch (WebException ex)
			{
				SubServiceStatus = ServiceStatuses.ConnectionError;
				base.Logger.LogError(this, "ExecuteJob", null, string.Format(ErrorMessages.ERROR_CONNECTION_EX, base.Name));
				text = ex.Message;
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_CONNECTION_EX, base.Name), ex);
			}
			catch (Exception ex)
			{
				SubServiceStatus = ServiceStatuses.Unknown;
				base.Logger.LogError(this, "ExecuteJob", null, string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name));
				text = ex.Message;
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name), ex);
			}
		}
		catch (SCOConnectorException ex)
		{
			// Exceptions rethrown from the inner catches are reported as Fatal here. The method
			// then still returns an error status instead of propagating the exception.
			ScoConnectorMain.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, -1, this);
		}
		return new JobExecutionStatus
		{
			LastTimestamp = DateTime.UtcNow,
			ReferenceID = job.ActionDefinitionReferenceID,
			Status = RemoteJobStatus.Error,
			StatusDescription = text
		};
	}

	/// <summary>
	/// Lists the flagged runbooks as action definitions. Unlike the job calls, every failure is
	/// rethrown to the caller after the status is set. Data-service errors become an
	/// ApplicationException reported at Error level; the rest become SCOConnectorException reported
	/// as Fatal.
	/// </summary>
	public IEnumerable<ActionDefinition> GetActionDefinitions()
	{
		base.Logger.WriteToLog("\n\r\n\r");
		try
		{
			try
			{
				return ScoClient.GetRunbooksWithFlag(JOBEXECUTOR_FUNCTIONS_RETRYS);
			}
			catch (UriFormatException innerException)
			{
				SubServiceStatus = ServiceStatuses.InvalidServerUri;
				base.Logger.LogError(this, "GetActionDefinitions", null, string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name), innerException);
			}
			catch (System.Data.Services.Client.DataServiceQueryException ex)
			{
				string text;
				if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
				{
					SubServiceStatus = ServiceStatuses.AuthenticationError;
					text = string.Format(ErrorMessages.ERROR_AUTHENTICATION_EX, base.Name);
				}
				else
				{
					SubServiceStatus = ServiceStatuses.ConnectionError;
					text = string.Format(ErrorMessages.ERROR_QUERY_EX, base.Name);
				}
				base.Logger.LogWarn(this, "GetActionDefinitions", null, text);
				// The same ApplicationException instance is reported and then thrown. It does not
				// match the outer SCOConnectorException catch, so it is not reported a second
				// time.
				ApplicationException applicationException = new ApplicationException(text, ex);
				ScoConnectorMain.HandleException(applicationException, ExceptionLevel.Error, ExceptionFlags.None, -1, this);
				throw applicationException;
			}
			catch (System.Data.Services.Client.DataServiceRequestException ex)
			{
				string text;
				if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
				{
					SubServiceStatus = ServiceStatuses.AuthenticationError;
					text = string.Format(ErrorMessages.ERROR_AUTHENTICATION_EX, base.Name);
				}
				else
				{
					SubServiceStatus = ServiceStatuses.ConnectionError;
					text = string.Format(ErrorMessages.ERROR_QUERY_EX, base.Name);
				}
				base.Logger.LogWarn(this, "GetActionDefinitions", null, text);
				ApplicationException applicationException = new ApplicationException(text, ex);
				ScoConnectorMain.HandleException(applicationException, ExceptionLevel.Error, ExceptionFlags.None, -1, this);
				throw applicationException;
			}
			catch (WebException ex)
			{
				SubServiceStatus = ServiceStatuses.ConnectionError;
				base.Logger.LogError(this, "GetActionDefinitions", null, string.Format(ErrorMessages.ERROR_CONNECTION_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_CONNECTION_EX, base.Name), ex);
			}
			catch (Exception ex)
			{
				SubServiceStatus = ServiceStatuses.Unknown;
				base.Logger.LogError(this, "GetActionDefinitions", null, string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name), ex);
			}
		}
		catch (SCOConnectorException ex)
		{
			ScoConnectorMain.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, -1, this);
			throw;
		}
		catch
		{
			throw;
		}
	}

	/// <summary>
	/// Fetches a job's state through ScoClient. Query, request and null-reference failures are
	/// reported at Error level and produce an error status holding the exception message. URI, web
	/// and other failures are wrapped, reported as Fatal by the outer catch, and end in the same
	/// kind of error status.
	/// </summary>
	public JobExecutionStatus GetJobStatus(Job job)
	{
		base.Logger.WriteToLog("\n\r\n\r");
		string text = "Exception";
		try
		{
			try
			{
				return ScoClient.GetJobStatus(job, JOBEXECUTOR_FUNCTIONS_RETRYS);
			}
			catch (UriFormatException ex)
			{
				SubServiceStatus = ServiceStatuses.InvalidServerUri;
				base.Logger.LogError(this, "GetJobStatus", null, string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name));
				text = ex.Message;
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name), ex);
			}
			catch (System.Data.Services.Client.DataServiceQueryException ex)
			{
				if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
				{
					SubServiceStatus = ServiceStatuses.AuthenticationError;
				}
				else
				{
					SubServiceStatus = ServiceStatuses.ConnectionError;
				}
				base.Logger.LogError(this, "GetJobStatus", null, StringTable.EXCEPTION_DATASERVICE_CONNECTION);
				text = ex.Message;
				ScoConnectorMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this);
			}
			catch (System.Data.Services.Client.DataServiceRequestException ex)
			{
				if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
				{
					SubServiceStatus = ServiceStatuses.AuthenticationError;
				}
				else
				{
					SubServiceStatus = ServiceStatuses.ConnectionError;
				}
				base.Logger.LogWarn(this, "GetJobStatus", null, StringTable.EXCEPTION_DATASERVICE_LOGIN);
				text = ex.Message;
				ScoConnectorMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this);
			}
			catch (WebException ex)
			{
				SubServiceStatus = ServiceStatuses.ConnectionError;
				base.Logger.LogError(this, "GetJobStatus", null, StringTable.EXCEPTION_WEBEXCEPTION);
				text = ex.Message;
				throw new SCOConnectorException(StringTable.EXCEPTION_WEBEXCEPTION, ex);
			}
			catch (NullReferenceException ex)
			{
				SubServiceStatus = ServiceStatuses.Unknown;
				base.Logger.LogError(this, "GetJobStatus", null, ex.Message);
				text = ex.Message;
				ScoConnectorMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this);
			}
			catch (Exception ex)
			{
				SubServiceStatus = ServiceStatuses.Unknown;
				base.Logger.LogError(this, "GetJobStatus", null, string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name));
				text = ex.Message;
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name), ex);
			}
		}
		catch (SCOConnectorException ex)
		{
			ScoConnectorMain.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, -1, this);
		}
		return new JobExecutionStatus
		{
			LastTimestamp = DateTime.UtcNow,
			ReferenceID = job.ActionDefinitionReferenceID,
			Status = RemoteJobStatus.Error,
			StatusDescription = text
		};
	}

	public SCOSubService()
	{
	}

	/// <summary>
	/// The run-as path uses the identity of the running process. The other path builds credentials
	/// from the three configured strings as they are, whatever their values.
	/// </summary>
	private NetworkCredential GetCredentials()
	{
		if (m_bUseRunAs)
		{
			base.Logger.LogDebug("Building connection credentials, using Run-As-Account");
			return CredentialCache.DefaultNetworkCredentials;
		}
		base.Logger.LogDebug("Building connection credentials, using user settings");
		return new NetworkCredential(AccessCredentialsUsername, AccessCredentialsPassword, AccessCredentialsDomain);
	}

	/// <summary>
	/// Sets the status to Connecting before building the client. On success the status stays
	/// Connecting until the first health check sets OK. Any failure is reported as Fatal and turned
	/// into a false return.
	/// </summary>
	private bool InitializeScoClient()
	{
		SubServiceStatus = ServiceStatuses.Connecting;
		if (SCOVersion == 0)
		{
			ScoClient = new SCOServiceClient2012();
		}
		else
		{
			ScoClient = new SCOServiceClient2012();
		}
		try
		{
			try
			{
				ScoClient.Initialize(SCOHostURL, GetCredentials(), this);
			}
			catch (UriFormatException innerException)
			{
				SubServiceStatus = ServiceStatuses.InvalidServerUri;
				base.Logger.LogError(this, "InitializeScoClient", null, string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name), innerException);
			}
			catch (Exception ex)
			{
				SubServiceStatus = ServiceStatuses.Unknown;
				base.Logger.LogError(this, "InitializeScoClient", null, string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name), ex);
			}
		}
		catch (SCOConnectorException ex)
		{
			ScoConnectorMain.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, -1, this);
			return false;
		}
		base.Logger.LogDebug(this, "InitializeScoClient", null, "SCO Client is successfully initialized.");
		return true;
	}

	/// <summary>
	/// Hosts the local notification service for integration pack activities. The status is set to
	/// Connecting first. Each failure is mapped to a status, wrapped, reported as Fatal, and turned
	/// into a false return.
	/// </summary>
	private bool StartServiceProvider()
	{
		SubServiceStatus = ServiceStatuses.Connecting;
		try
		{
			try
			{
				// The port is checked before the host is built. A busy port is then reported as
				// InvalidServicePort instead of surfacing as a failure inside Open.
				if (!CheckPortIsAvailable())
				{
					throw new AddressAlreadyInUseException();
				}
				base.Logger.LogDebug(this, "StartServiceProvider", null, "Creating SCO Service Provider for Integration Pack Activities");
				UriBuilder uriBuilder = new UriBuilder("http://127.0.0.1");
				uriBuilder.Port = ServiceProviderPort;
				Uri[] baseAddresses = new Uri[1] { uriBuilder.Uri };
				NotifierService instance = new NotifierService(this);
				// A single NotifierService instance, given this sub-service, serves every call
				// made to the host.
				ScoServiceProvider = new ServiceHost(instance, baseAddresses);
				base.Logger.LogDebug(this, "StartServiceProvider", null, "Adding Endpoint (BasicHttp) to SCO Service Provider");
				// The empty relative address places the BasicHttp endpoint at the base address
				// itself.
				ScoServiceProvider.AddServiceEndpoint(typeof(INotifierService), new BasicHttpBinding(), "");
				base.Logger.LogDebug(this, "StartServiceProvider", null, "Opening SCO Service Provider...");
				// Mono's Open leaves the transaction of the host's help page listener (a binding with
				// transaction flow) as this thread's ambient one, which later database work on this
				// pool thread would enlist in; the caller's ambient transaction is put back.
				Transaction ambient = Transaction.Current;
				try
				{
					ScoServiceProvider.Open();
				}
				finally
				{
					Transaction.Current = ambient;
				}
			}
			catch (UriFormatException innerException)
			{
				SubServiceStatus = ServiceStatuses.InvalidServerUri;
				base.Logger.LogError(this, "StartServiceProvider", null, string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name), innerException);
			}
			catch (ArgumentNullException ex)
			{
				// An ArgumentNullException is mapped to ServiceProviderError, but it is logged
				// with the same endpoint-exists message as a busy port.
				SubServiceStatus = ServiceStatuses.ServiceProviderError;
				base.Logger.LogError(this, "StartServiceProvider", null, string.Format(ErrorMessages.ERROR_ENDPOINT_EXISTS_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_ENDPOINT_EXISTS_EX, base.Name), ex);
			}
			catch (AddressAlreadyInUseException ex)
			{
				SubServiceStatus = ServiceStatuses.InvalidServicePort;
				base.Logger.LogError(this, "StartServiceProvider", null, string.Format(ErrorMessages.ERROR_ENDPOINT_EXISTS_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_ENDPOINT_EXISTS_EX, base.Name), ex);
			}
			catch (AddressAccessDeniedException ex)
			{
				SubServiceStatus = ServiceStatuses.ServiceProviderAccess;
				base.Logger.LogError(this, "StartServiceProvider", null, string.Format(ErrorMessages.ERROR_ENDPOINT_ACCESS_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_ENDPOINT_ACCESS_EX, base.Name), ex);
			}
			catch (Exception ex)
			{
				SubServiceStatus = ServiceStatuses.Unknown;
				base.Logger.LogError(this, "StartServiceProvider", null, string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name));
				throw new SCOConnectorException(string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name), ex);
			}
			base.Logger.LogDebug(this, "StartServiceProvider", null, "Service Provider is successfully initialized.");
		}
		catch (SCOConnectorException ex)
		{
			ScoConnectorMain.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, -1, null);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Aborts and then closes the host, and clears the property. Calling this again, or before any
	/// host exists, does nothing.
	/// </summary>
	private void StopServiceProvider()
	{
		if (ScoServiceProvider != null)
		{
			ScoServiceProvider.Abort();
			ScoServiceProvider.Close();
			ScoServiceProvider = null;
		}
	}

	/// <summary>
	/// Returns false if ServiceProviderPort appears as the local port of any active TCP connection
	/// or as the port of any active TCP listener. Both lists are always read before scanning.
	/// </summary>
	private bool CheckPortIsAvailable()
	{
		bool result = true;
		IPGlobalProperties iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
		TcpConnectionInformation[] activeTcpConnections = iPGlobalProperties.GetActiveTcpConnections();
		IPEndPoint[] activeTcpListeners = iPGlobalProperties.GetActiveTcpListeners();
		foreach (TcpConnectionInformation tcpConnectionInformation in activeTcpConnections)
		{
			if (tcpConnectionInformation.LocalEndPoint.Port == ServiceProviderPort)
			{
				result = false;
				break;
			}
		}
		foreach (IPEndPoint iPEndPoint in activeTcpListeners)
		{
			if (iPEndPoint.Port == ServiceProviderPort)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Incoming messages are not processed. Each one is answered with a "failed" status message and
	/// the text "not implemented".
	/// </summary>
	protected override void HandleMessage(CXMLMessage xmlMessage)
	{
		xmlMessage.GetNodeValue("mm_message/mm_body");
		ScoConnectorMain.SendStatusMessage(xmlMessage, "failed", -1, "not implemented");
	}

	/// <summary>
	/// Third-party polling is turned off for this connector.
	/// </summary>
	protected override ConnectorServiceSettings ConnectorSource_GetSettings()
	{
		return new ConnectorServiceSettings
		{
			ThirdPartyPolling = false
		};
	}

	/// <summary>
	/// Reports success without looking at arrayMessages. The handled list always holds exactly one
	/// new, empty message.
	/// </summary>
	protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
	{
		CXMLMessage[] handledItems = new CXMLMessage[1] { new CXMLMessage() };
		return new ConnectorServiceHandleResult<CXMLMessage>
		{
			HandledItems = handledItems,
			WasSuccessful = true
		};
	}

	/// <summary>
	/// The order matters here. The client must exist before the health check calls it, and the
	/// &amp;&amp; chain skips every later step once one fails.
	/// </summary>
	protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
	{
		base.Logger.WriteToLog("\n\r\n\r");
		SubServiceStatus = ServiceStatuses.Connecting;
		try
		{
			// Moves stored definitions from the name-based key to the ID-based key. A failure is
			// only logged, and initialization continues.
			ActionDataManager.UpdateModuleServiceInDefinitions(ModuleServiceOld, ModuleService);
		}
		catch (Exception ex)
		{
			base.Logger.LogError(this, "ConnectorSource_Initialize", Name, "Error updating Module Service Definition in database: {0}", base.Logger.FormatExceptionLogString(ex));
		}
		if (InitializeScoClient() && StartServiceProvider() && IntervallHealthCheck(bInitialCall: true).WasSuccessful)
		{
			return new ConnectorServiceTaskResult
			{
				WasSuccessful = true
			};
		}
		// A provider that was already opened is torn down again when a later step fails.
		StopServiceProvider();
		// If no step recorded a more specific error, a status still left at Connecting is turned
		// into ConnectionError. This keeps the service from appearing to be starting forever.
		if (SubServiceStatus == ServiceStatuses.Connecting)
		{
			SubServiceStatus = ServiceStatuses.ConnectionError;
		}
		ConnectorServiceTaskResult connectorServiceTaskResult = new ConnectorServiceTaskResult();
		connectorServiceTaskResult.WasSuccessful = false;
		return connectorServiceTaskResult;
	}

	protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
	{
		StopServiceProvider();
		return new ConnectorServiceTaskResult
		{
			WasSuccessful = true
		};
	}

	/// <summary>
	/// The periodic connectivity check runs the same probe as the initial one, with bInitialCall
	/// false.
	/// </summary>
	protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity()
	{
		return IntervallHealthCheck(bInitialCall: false);
	}

	/// <summary>
	/// Probes the server with ScoClient.CheckConnection and sets the status from the outcome.
	/// bInitialCall does not change the behaviour. The result is successful on a clean probe, and
	/// also on query or request errors that are not authorization errors.
	/// </summary>
	private ConnectorServiceTaskResult IntervallHealthCheck(bool bInitialCall)
	{
		base.Logger.WriteToLog("\n\r\n\r");
		ConnectorServiceTaskResult connectorServiceTaskResult = new ConnectorServiceTaskResult();
		connectorServiceTaskResult.WasSuccessful = false;
		try
		{
			ScoClient.CheckConnection();
			connectorServiceTaskResult.WasSuccessful = true;
			SubServiceStatus = ServiceStatuses.OK;
		}
		catch (UriFormatException)
		{
			SubServiceStatus = ServiceStatuses.InvalidServerUri;
			base.Logger.LogError(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_URIFORMAT_EX, base.Name));
		}
		catch (System.Data.Services.Client.DataServiceQueryException ex)
		{
			if (ExceptionHelper.ExceptionTextContains(ex, "Unauthorized"))
			{
				SubServiceStatus = ServiceStatuses.AuthenticationError;
				base.Logger.LogWarn(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_AUTHENTICATION_EX, base.Name));
				return connectorServiceTaskResult;
			}
			SubServiceStatus = ServiceStatuses.ConnectionError;
			base.Logger.LogWarn(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_QUERY_EX, base.Name));
			base.Logger.LogWarn(this, "IntervallHealthCheck", null, base.Logger.FormatExceptionLogString(ex));
			// The status becomes ConnectionError, yet the check still counts as successful. As a
			// result, the initial call in ConnectorSource_Initialize does not fail on such query
			// errors.
			connectorServiceTaskResult.WasSuccessful = true;
		}
		catch (System.Data.Services.Client.DataServiceRequestException ex)
		{
			// Here only the exception's own Message is searched for "Unauthorized". The query
			// catch above searches the full exception text instead.
			if (ex.Message.Contains("Unauthorized"))
			{
				SubServiceStatus = ServiceStatuses.AuthenticationError;
				base.Logger.LogWarn(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_AUTHENTICATION_EX, base.Name));
				return connectorServiceTaskResult;
			}
			SubServiceStatus = ServiceStatuses.ConnectionError;
			base.Logger.LogWarn(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_QUERY_EX, base.Name));
			base.Logger.LogWarn(this, "IntervallHealthCheck", null, base.Logger.FormatExceptionLogString(ex));
			connectorServiceTaskResult.WasSuccessful = true;
		}
		catch (WebException ex)
		{
			// Web errors and unknown errors leave WasSuccessful false. An invalid URI does too.
			SubServiceStatus = ServiceStatuses.ConnectionError;
			base.Logger.LogError(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_CONNECTION_EX, base.Name));
			base.Logger.LogError(this, "IntervallHealthCheck", null, base.Logger.FormatExceptionLogString(ex));
		}
		catch (Exception ex)
		{
			SubServiceStatus = ServiceStatuses.Unknown;
			base.Logger.LogError(this, "IntervallHealthCheck", null, string.Format(ErrorMessages.ERROR_UNKNOWN_EX, base.Name));
			base.Logger.LogError(this, "IntervallHealthCheck", null, base.Logger.FormatExceptionLogString(ex));
		}
		return connectorServiceTaskResult;
	}
}
