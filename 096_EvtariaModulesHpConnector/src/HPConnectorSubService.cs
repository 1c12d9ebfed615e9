#region Includes
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Evtaria.Common.Exceptions;
using Evtaria.Modules.EA;
using Evtaria.Modules.HpConnector.Common;
using Evtaria.Modules.HpConnector.Connectors;
using Evtaria.Modules.HpConnector.Exceptions;
using Evtaria.Xml;
#endregion

namespace Evtaria.Modules.HpConnector
{
	/// <summary>
	/// HpConnectorSubService implements a sub service.
	/// This sub service is able to transfer data from a third party system into Enterprise Alert.
	/// </summary>
	/// <remarks>
	/// If the parameter "Slowdown on exceptions" is activated the polling interval used to pull new and updated alerts from HP is changed after three exceptions are thrown in a row during polling.
	/// Exceptions that are not thrown in a row or are caused by different issues do not slow down polling.
	/// A warning is sent as soon as polling is slowed down which can be used to recognize unusual behavior of the connector.
	/// </remarks>
	public sealed class HpConnectorSubService : ConnectorSubServiceV2
	{
		/// <summary>
		/// Summary of status messages shown in the Enterprise Alert Service Overview.
		/// </summary>
		public enum ServiceStatuses
		{
			Unitialized = 0,
			Inactive = 1,
			OK = 2,
			UnknownError = 3,
			Starting = 4,
			ConnectionError = 5,
			AuthenticationError = 6,
			UriFormat = 7,
			Endpoint = 8,
			Security = 9,
			Soap = 10,
			Communication = 11,
			Protocol = 12,
			Timeout = 13,
			Https = 14,
			Argument = 15,
			Http = 16
		}

		private ConnectorService _connectorService;
		/// <summary>
		/// Number of consecutive polling failures whose innermost exception had the same type and
		/// message as the previous one.
		/// </summary>
		private int _pollingExceptionCount;
		/// <summary>
		/// Innermost exception of the last failed poll. It is compared with the next failure to
		/// decide whether the failures are in a row.
		/// </summary>
		private Exception _pollingLastException;
		private bool _pollingSlowed;
		private ServiceStatuses m_Status;

		/// <summary>
		/// The type of HPOM that is polled by this connector - OMU or OMI.
		/// </summary>
		[ConfigurationParam]
		public ConnectorServiceType HPOMVersion
		{
			// The enum member names must match the connector service class names, otherwise
			// Enum.Parse throws. This also requires a connector service to be set.
			get { return (ConnectorServiceType)Enum.Parse(typeof(ConnectorServiceType), _connectorService.GetType().Name); }
			set
			{
				// CreateInstance returns null when no class of that name exists in this assembly,
				// which leaves the connector service null.
				// The NNM9 connector (053) takes its sub service when it is created.
				ConnectorService cs = value == ConnectorServiceType.ConnectorServiceNnm9
					? new HpNnmConnector.Connectors.NNM9.ConnectorServiceNnm9(this)
					: (ConnectorService)Assembly.GetExecutingAssembly().CreateInstance(ConnectorService.GetAssembledClassName(value));
				_connectorService = cs;
				if (cs != null) cs.SubService = this;
			}
		}

		/// <summary>
		/// The underlying connector service implementation handling communication with HPOM
		/// (Reference to an OMU or OMI polling implementation).
		/// The value is set by update of HPOMVersion.
		/// The value cannot be modified by the user.
		/// </summary>
		[ConfigurationObject]
		public ConnectorService ConnectorService
		{
			get { return _connectorService; }
		}

		/// <summary>
		/// If activated the connector slows down polling if three exceptions are thrown in a row
		/// during polling. Different exceptions or exceptions that are not thrown in a row don't slow down polling.
		/// A warning is sent as soon as polling is slowed down which can be used to recognize
		/// unusual behavior of the connector.
		/// </summary>
		[ConfigurationParam]
		public bool SlowdownOnExceptions { get; set; }

		/// <summary>
		/// The maximum number of retries after message handling failed.
		/// </summary>
		[ConfigurationParam]
		public int MaximumHandleMessageRetries
		{
			get { return MessageHandleRetries; }
			set { MessageHandleRetries = value; }
		}

		/// <summary>
		/// If polling is slowed down because of frequent exceptions
		/// polling is slowed down to the defined amount of miliseconds.
		/// </summary>
		private static int SlowDownPollingInterval
		{
			// 55 * 1000 = 55000 ms, so polling runs every 55 seconds while slowed.
			get { return 55 * 1000; }
		}

		/// <summary>
		/// If the specified number of exceptions are thrown in a row during polling polling is slowed down.
		/// </summary>
		private static int SlowDownExceptionLimit
		{
			// With a limit of 3, the first two identical failures are reported as warnings and the
			// third triggers the slowdown.
			get { return 3; }
		}

		private static HpConnectorMainModule HpConnector
		{
			get { return HpConnectorMainModule.Instance; }
		}

		protected override ConnectorServiceSettings ConnectorSource_GetSettings()
		{
			// OMi is polled in ticket mode. Every other HPOM type is polled in notification mode.
			return new ConnectorServiceSettings()
			{
				ThirdPartyPolling = true,
				ThirdPartyPollingMode = HPOMVersion == ConnectorServiceType.ConnectorServiceOMi ? ConnectorPollingMode.Normal : ConnectorPollingMode.Normal
			};
		}
		#region private methods
		#region status helpers

		private ServiceStatuses Status
		{
			get { return m_Status; }
		}

		private void SetStatus(ServiceStatuses status, params object[] args)
		{
			m_Status = status;

			// An inactive sub service always reports Inactive, whatever status was requested.
			if (!IsActive)
			{
				m_Status = ServiceStatuses.Inactive;
			}
			// NOTE: Update the stringtbe if the ServiceStatuses enum is updated!
			switch (Status)
			{
				case ServiceStatuses.OK:
					SetServiceStatus(ServiceHealths.OK);
					break;
				case ServiceStatuses.Inactive:
					SetServiceStatus(ServiceHealths.Inactive);
					break;
				case ServiceStatuses.Starting:
					SetServiceStatus(ServiceHealths.Starting);
					break;
				case ServiceStatuses.Unitialized:
					SetServiceStatus(ServiceHealths.Unknown);
					break;
				case ServiceStatuses.ConnectionError:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION");
					break;
				// AuthenticationError and Security show the same message key.
				case ServiceStatuses.AuthenticationError:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SECURITY");
					break;
				case ServiceStatuses.UriFormat:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_URI");
					break;
				case ServiceStatuses.Endpoint:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_ENDPOINT");
					break;
				case ServiceStatuses.Security:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SECURITY");
					break;
				case ServiceStatuses.Https:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_HTTPS");
					break;
				case ServiceStatuses.Http:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_HTTP_STATUS_CODE");
					break;
				case ServiceStatuses.Argument:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_ARGUMENT");
					break;
				case ServiceStatuses.Soap:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_SOAP");
					break;
				case ServiceStatuses.Communication:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_COMMUNICATION");
					break;
				case ServiceStatuses.Protocol:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_PROTOCOL");
					break;
				case ServiceStatuses.Timeout:
					// A timeout is reported with Error health but with a warning text key.
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_WARNING_TIMEOUT");
					break;
				default:
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
					break;
			}
		}
		#endregion
		#endregion


		public override string ServiceStatusToString(CultureInfo culture)
		{
			return base.ServiceStatusToString(culture);
		}


		protected override bool AfterConfigure(bool bServiceStart)
		{
			bool res = base.AfterConfigure(bServiceStart);
			Processing.SetServiceType(HPOMVersion.ToString());
			return res;
		}


		protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
		{
			try
			{
				SetStatus(ServiceStatuses.Starting);
				this.Logger.LogDebug(StringTable.INFO_CONNECTOR_INITIALIZING);

				this.ConnectorService.Initialize();
				// Handlers are attached only after Initialize succeeds. Uninitialize detaches them
				// before calling Uninitialize on the connector service.
				this.ConnectorService.AlertsReceived += OnAlertsReceived;
				this.ConnectorService.AlertsUpdated += OnAlertsUpdated;
				this.ConnectorService.SynchPollingInterval(this.IntervalsAndDelays.ThirdPartyPollingInterval);

				// ResetPolling calls Initialize on the connector service again before restoring
				// the normal interval.
				if (_pollingSlowed)
				{
					ResetPolling();
				}

				return (new ConnectorServiceTaskResult(true));
			}
			catch (ServiceException ex)
			{
				// A ServiceException is rethrown unchanged after the status is set. Any other
				// exception is wrapped.
				SetStatus(ex.ServiceStatus, ex.ServiceStatusArgs);
				throw;
			}
			catch (Exception ex)
			{
				SetStatus(ServiceStatuses.UnknownError);
				throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOR_INIT, ex);
			}
		}


		protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
		{
			try
			{
				if (this.ConnectorService != null)
				{
					this.ConnectorService.AlertsReceived -= OnAlertsReceived;
					this.ConnectorService.AlertsUpdated -= OnAlertsUpdated;
					this.ConnectorService.Uninitialize();
				}

				return (new ConnectorServiceTaskResult(true));
			}
			catch (ServiceException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOR_EXIT, ex);
			}
		}


		protected override ConnectorServiceTaskResult ConnectorSource_HandleMessage(CXMLMessage xmlMessage)
		{
			var alert = this.ConnectorService.GetNewAlertObject();
			alert.ParseFromXml(xmlMessage);
			alert.StatusMessageProcessor = new StatusMessageProcessor(xmlMessage);

			// UpdateAlerts takes a list, so the single alert is wrapped in one.
			var alerts = new[] { alert }.ToList();
			this.ConnectorService.UpdateAlerts(alerts);

			// OnAlertsUpdated marks a processor as sent. Any processor still unmarked gets a
			// "rejected" reply, so every status message is answered.
			foreach (var statusMessageProcessor in alerts.Select(a => a.StatusMessageProcessor as StatusMessageProcessor).Where(
				statusMessageProcessor => statusMessageProcessor != null && !statusMessageProcessor.StatusMessageSent))
			{
				HpConnector.SendStatusMessage(statusMessageProcessor.Message, "rejected", -1, StringTable.STATUS_MESSAGE_HANDLING_UNKNOWN);
			}

			return new ConnectorServiceTaskResult(true);
		}


		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			// A single message takes the same path as a batch.
			ConnectorSource_HandleMessages(new CXMLMessage[] { xmlMessage });
		}


		protected override void ConnectorSource_OnHandleMessageUnhandledException(Exception ex)
		{
			if (ex is ServiceException)
			{
				ServiceException serviceexception = ex as ServiceException;
				SetStatus(serviceexception.ServiceStatus, serviceexception.ServiceStatusArgs);
			}
			else
			{
				SetStatus(ServiceStatuses.UnknownError);
			}
		}


		protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
		{
			bool healthChecked = (this.ConnectorService != null ? this.ConnectorService.IsConnectionHealthy : false);
			// Normal polling is restored only when the slowdown is active and the connection
			// reports healthy.
			if (_pollingSlowed & healthChecked)
			{
				ResetPolling();
			}
			return new ConnectorServiceTaskResult() { WasSuccessful = healthChecked };
		}


		protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
		{
			try
			{
				try
				{
					// The result is handled in the SubService-class.
					int nAlertCount = this.ConnectorService.PullAlerts();

					if (Status != ServiceStatuses.OK)
					{
						// The initialized message is logged only on the first successful pull
						// after Starting.
						if (Status == ServiceStatuses.Starting)
							this.Logger.LogInfo(StringTable.INFO_CONNECTOR_INITIALIZED);

						SetStatus(ServiceStatuses.OK);
					}

					// A single successful pull ends the slowdown.
					if (_pollingSlowed)
					{
						ResetPolling();
					}

					return new ConnectorServicePollingResult(nAlertCount, true);
				}
				catch (ServiceException ex)
				{
					SetStatus(ex.ServiceStatus, ex.ServiceStatusArgs);

					// The exception is rewrapped with the ServiceException's inner exception and
					// error code, so the outer catch handles it like any other polling failure.
					throw new ConnectorException(ex.Message, ex.InnerException) { ErrorCode = ex.ErrorCode };
				}
				catch (Exception ex)
				{
					SetStatus(ServiceStatuses.UnknownError);

					throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, ex);
				}
			}
			catch (ConnectorException ex)
			{
				// With slowdown disabled, every failure is reported and the counters stay
				// untouched.
				if (!this.SlowdownOnExceptions)
				{
					// Interface the Connector's underlying mechanism to handle exceptions.
					HpConnector.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.SendInfoMessage, ex.ErrorCode, this);

					// Do not count exceptions and skip throttling.
					return new ConnectorServicePollingResult(0, false);
				}

				// Count the number of exceptions in a row and slow down polling if a defined count of exceptions are thrown in a row.
				// Get the last exception which is not wrapped due to an exception of the transport layer.
				Exception innerMostException = ex;
				// The wrappers differ between the two inner catches. Only the root cause is
				// compared, so repeated failures are recognised as identical.
				while (innerMostException.InnerException != null)
					innerMostException = innerMostException.InnerException;

				// For example, three consecutive failures with the same type and message count 1,
				// 2, 3.
				if (_pollingLastException != null && innerMostException.GetType().Equals(_pollingLastException.GetType()) //Same exception type
					&& innerMostException.Message.Equals(_pollingLastException.Message)) //Same exception message
				{
					_pollingExceptionCount++;
				}
				else //A new exception type or message or polling has been reset since the last exception.
				{
					// A different failure restarts the count at 1. If polling is slowed, the
					// normal interval is restored first.
					_pollingExceptionCount = 1;
					if (_pollingSlowed) ResetPolling();
				}
				_pollingLastException = innerMostException;

				// While slowed, further identical failures are only counted and not reported
				// again.
				if (!_pollingSlowed)
				{
					if (_pollingExceptionCount >= SlowDownExceptionLimit)
					{
						SlowDownPolling();
					}
					else
					{
						// Interface the Connector's underlying mechanism to handle exceptions.
						HpConnector.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.SendInfoMessage, ex.ErrorCode, this);
					}
				}
			}
			// Reached only after a failure with slowdown enabled. It reports zero items and no
			// success.
			return new ConnectorServicePollingResult(0, false);
		}


		private bool SynchPollingInterval(int nPollingInterval, bool bResetSubscription)
		{
			try
			{
				// When requested, the subscription is re-created before the interval is applied.
				// Failures are reported and turned into false, never thrown.
				if (bResetSubscription) this.ConnectorService.Initialize();
				ConnectorService.SynchPollingInterval(nPollingInterval);

				return true;
			}
			catch (ModuleException ex)
			{
				// Interface the Connector's underlying mechanism to handle exceptions.
				HpConnector.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.SendInfoMessage, ex.ErrorCode, this);
				// A ModuleException keeps its own error code. Any other exception is reported with
				// -1.
				return false;
			}
			catch (Exception ex)
			{
				// Interface the Connector's underlying mechanism to handle exceptions.
				HpConnector.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.SendInfoMessage, -1, this);
				return false;
			}
		}


		private void SlowDownPolling()
		{
			try
			{
				// State changes only if the interval was applied. Otherwise the flag stays false,
				// so the next identical failure triggers another attempt.
				if (SynchPollingInterval(SlowDownPollingInterval, false))
				{
					// To avoid that the connection is reset each time polling fails apply the slow interval for the following exceptions.
					IntervalsAndDelays.ThirdPartyAccessIntervalAfterError = SlowDownPollingInterval;

					_pollingSlowed = true;

					HpConnector.SendInfoMessage(this, "warning", string.Format(StringTable.STATUS_POLLING_SLOWED, this.Name), -1);
					base.Logger.LogInfo(string.Format(StringTable.STATUS_POLLING_SLOWED, this.Name));
				}
			}
			catch (ServiceException ex)
			{
				SetStatus(ex.ServiceStatus, ex.ServiceStatusArgs);
				throw new ConnectorException(ex.Message, ex.InnerException) { ErrorCode = ex.ErrorCode };
			}
			catch (Exception ex)
			{
				throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, ex);
			}
		}


		private void ResetPolling()
		{
			try
			{
				// The configured interval is restored both for normal polling and for access after
				// an error.
				int newPollInterval = IntervalsAndDelays.ThirdPartyPollingInterval;
				if (SynchPollingInterval(newPollInterval, true))
				{
					IntervalsAndDelays.ThirdPartyAccessIntervalAfterError = newPollInterval;

					_pollingSlowed = false;
					// If the next failure matches the last one, the count restarts at 1.
					_pollingExceptionCount = 0;

					HpConnector.SendInfoMessage(this, "information", string.Format(StringTable.STATUS_POLLING_RESET, this.Name), 0);
					base.Logger.LogInfo(string.Format(StringTable.STATUS_POLLING_RESET, this.Name));
				}
			}
			catch (ServiceException ex)
			{
				SetStatus(ex.ServiceStatus, ex.ServiceStatusArgs);
				throw new ConnectorException(ex.Message, ex.InnerException) { ErrorCode = ex.ErrorCode };
			}
			catch (Exception ex)
			{
				throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_PULLALERTS, ex);
			}
		}

		#region Event handlers

		/// <summary>
		/// Event handler called by the connector service whenever new alerts are received 
		/// </summary>
		private IEnumerable<Alert> OnAlertsReceived(IEnumerable<Alert> listAlerts)
		{
			// The returned list holds only the alerts that were forwarded successfully.
			if (listAlerts == null)
				return null; // null gets returned when new alerts are used to update/close alerts an no new alerts are returned

			var succeeded = new List<Alert>(1);

			foreach (var alert in listAlerts)
			{
				var xmlMessage = alert.ConvertToXml(HpConnector.GetServiceFrom(this));

				var alertOrUpdate = (alert.ChangeType == AlertChangeType.New) ? "new alert" : "alert update";
				// The sender GUID is always this sub service's ID, whatever ConvertToXml wrote.
				xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", this.ServiceID.ToString());


				alert.EventProcessingResult = HpConnector.SendMessage(xmlMessage, alert.LastTimestamp, this, "SendMessage", true).StatusCode;

				var alertOrUpdateDetails = "ID: " + alert.IncidentId + " Timestamp: " + CXMLMessage.DateTimeToString(alert.LastTimestamp) + " Title: " + alert.Title;

				switch (alert.EventProcessingResult)
				{
					// Only Success adds the alert to the result. NoChange, Error and unknown codes
					// leave it out.
					case MainModule.SendMessageStatusCodes.MessageSent:
						this.Logger.LogInfo("The following " + alertOrUpdate + " was successfully forwarded to Enterprise Alert. " + alertOrUpdateDetails);
						succeeded.Add(alert);
						break;
					case MainModule.SendMessageStatusCodes.DuplicateDetected:
						this.Logger.LogInfo("The following " + alertOrUpdate + " was not forwarded to Enterprise Alert. It was already forwarded by another instance. " + alertOrUpdateDetails);
						break;
					case MainModule.SendMessageStatusCodes.Error:
						this.Logger.LogError("The following " + alertOrUpdate + " could not be forwarded to Enterprise Alert. " + alertOrUpdateDetails);
						break;
					default: // Signals a programming error.
						this.Logger.LogError("An unknown status was returned while sending the following " + alertOrUpdate + " to Enterprise Alert. " + alertOrUpdateDetails);
						break;
				}
			}

			return succeeded;
		}


		/// <summary>
		/// Event handler called by the connector service whenever the state of reported alerts is changed 
		/// </summary>
		private void OnAlertsUpdated(IEnumerable<Alert> updatedAlerts)
		{
			foreach (var updatedAlert in updatedAlerts)
			{
				if (updatedAlert == null)
					continue;

				var statusMessageProcessor = updatedAlert.StatusMessageProcessor as StatusMessageProcessor;
				if (statusMessageProcessor == null)
					continue; // in this case the connector itself caused the alert update -> no status message needed

				string statusMessage;
				// A null or empty FailureReason counts as a successful update.
				if (string.IsNullOrEmpty(updatedAlert.FailureReason))
				{
					statusMessage = string.Format(CultureInfo.CurrentCulture, StringTable.STATUS_ALERT_UPDATE_SUCCESSFUL,
						 updatedAlert.IncidentId);
					HpConnector.SendStatusMessage(statusMessageProcessor.Message, "transmitted", 0, statusMessage);
				}
				else
				{
					statusMessage = string.Format(CultureInfo.CurrentCulture, StringTable.STATUS_ALERT_UPDATE_FAILED,
						updatedAlert.IncidentId, updatedAlert.FailureReason);
					HpConnector.SendStatusMessage(statusMessageProcessor.Message, "failed", -1, statusMessage);
				}

				Logger.LogInfo(statusMessage);
				// Marking the message as sent stops ConnectorSource_HandleMessage from also
				// sending "rejected" for it.
				statusMessageProcessor.StatusMessageSent = true;
			}
		}
		#endregion Event handlers

		protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
		{
			// The status text is added under "ServiceStatus" so notifications can read it.
			var collection = base.GetDynamicProperties(culture);

			//Add the service status needed by the notifications
			collection.Add("ServiceStatus", ((SubService)this).ServiceStatusToString(culture));

			return collection;
		}
	}
}
