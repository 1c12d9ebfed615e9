/*
 * Links one configured service to a remote ticketing web service through one of several connection
 * classes, chosen by configuration. Initialize builds the connection settings from the
 * configuration parameters and the module's auto-detect date formats. It then subscribes to the
 * connection's events, connects and turns on the job executor; Uninitialize undoes the
 * subscription and turns the executor off. Each poll reads two stored timestamps,
 * "LastReportedDate" and "LastModifiedDate", and keeps them within the polling range. It then
 * pulls new and modified incidents and moves the timestamps forward. Outgoing messages become
 * alert updates on the connection, and incoming events are turned into XML and forwarded through
 * the main module. Failures become error info messages and an Error service status.
 */
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.EA;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Globalization;
using System.Linq;
using System.Resources;
using Evtaria.DataAccess.EA;

namespace Evtaria.Modules.BMCRConnector
{
	public class BMCRSubService : ConnectorSubService
	{
		#region member variables
		private JobExecutor m_jobExecutor;
		/// <summary>
		/// This is the number of attempts UpdateServiceEvent makes before it gives up.
		/// </summary>
		private const int MaxDbRetries = 3;
		#endregion

		public BMCRModuleMain MainModule => BMCRModuleMain.Instance;

		/// <summary>
		/// For example, a ServiceID of 5 gives "BMCRConnector/5".
		/// </summary>
		public string ModuleService => $"{BMCRModuleMain.Instance.MMServiceName}/{ServiceID}";
		public JobExecutor JobExecutor => m_jobExecutor;
		internal Connection ServiceConnection { get; private set; }
		[ConfigurationParam(Encrypt = true)]
		public string Password { get; set; }
		[ConfigurationParam]
		public string Username { get; set; }
		[ConfigurationParam]
		public string WebServiceUrl { get; set; }
		[ConfigurationParam]
		public int MaxEntriesPerPollingInterval { get; set; }
		[ConfigurationParam]
		public string MapIncidentStatusEAAcknowledged { get; set; }
		[ConfigurationParam]
		public string MapIncidentStatusEAResolved { get; set; }
		[ConfigurationParam]
		public Resources.ConnectorServices ServiceClient { get; set; }
		[ConfigurationParam]
		public bool OverrideAssignee { get; set; }
		[ConfigurationParam]
		public string QueryDateFormat { get; set; }
		[ConfigurationParam]
		public bool IgnoreSSLWarnings { get; set; }
		[ConfigurationParam]
		public string MapEAClosedToIncidentStatus { get; set; }
		[ConfigurationParam]
		public bool ConditionalUpdateEventsEnabled { get; set; }
		[ConfigurationParam]
		public int PollingRangeInDays { get; set; }

		protected override ConnectorServiceSettings ConnectorSource_GetSettings()
		{
			return new ConnectorServiceSettings()
			{
				ThirdPartyPolling = true,
			};
		}

		public BMCRSubService()
		{
			// The executor exists for the life of the sub-service but is active only between
			// Initialize and Uninitialize.
			m_jobExecutor = new JobExecutor(this);
		}

		protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity()
		{
			try
			{
				// Before Initialize, or after Uninitialize, ServiceConnection is null; the
				// NullReferenceException then lands in the general catch below.
				var result = ServiceConnection.IsConnectionHealthy();
				return new ConnectorServiceTaskResult() { WasSuccessful = result };
			}
			catch (Exception ex)
			{
				Logger.LogError(this, nameof(ConnectorSource_CheckThirdPartySystemConnectivity), "", Logger.FormatExceptionLogString(ex));
				
				// A wrapped connection exception reports its own message and error code; anything
				// else reports the general message with code 20171.
				if(ex.InnerException is ConnectionException connEx)
				{
					HandleException(ex.InnerException.Message, connEx);
				}
				else
				{
					HandleException("Error while checking connection health.", ex, 20171);
				}
			}

			return new ConnectorServiceTaskResult() { WasSuccessful = false };
		}

		protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
		{
			var handledMessages = new List<CXMLMessage>();
			foreach (var message in arrayMessages)
			{
				// Each update is waited on in turn and its result collected; an exception here is
				// not caught and leaves the method.
				var result = ServiceConnection.UpdateAlert(message).Result;
				handledMessages.Add(result);
			}

			// The result reports success whenever every message was handled without an exception.
			return new ConnectorServiceHandleResult<CXMLMessage> { HandledItems = handledMessages.ToArray(), WasSuccessful = true };
		}

		protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
		{
			try
			{
				SetServiceStatus(ServiceHealths.Starting);

				var connectionSettings = new ConnectionSettings
				{
					WebServiceUrl = WebServiceUrl,
					Username = Username,
					Password = Password,
					MapIncidentStatusEAAcknowledged = MapIncidentStatusEAAcknowledged,
					MapIncidentStatusEAResolved = MapIncidentStatusEAResolved,
					OverrideAssignee = OverrideAssignee,
					QueryDateFormat = QueryDateFormat,
					AutoDetectQueryDateFormats = MainModule.AutoDetectQueryDateFormats,
					IgnoreSSLWarnings = IgnoreSSLWarnings,
					MapEAClosedToIncidentStatus = MapEAClosedToIncidentStatus,
					ConditionalUpdateEventsEnabled = ConditionalUpdateEventsEnabled,
					PollingRangeInDays = PollingRangeInDays
				};
				// Any value not listed falls back to the standard client.
				switch (ServiceClient)
				{
					case Resources.ConnectorServices.StandardClient:
						ServiceConnection = new ConnectionStandardClient(connectionSettings, Name, Logger);
						break;
					case Resources.ConnectorServices.EvtariaClient:
						ServiceConnection = new ConnectionV1(connectionSettings, Name, Logger);
						break;
					case Resources.ConnectorServices.IxdalinClient:
						ServiceConnection = new ConnectionBRALELIN(connectionSettings, Name, Logger);
						break;
					case Resources.ConnectorServices.DradeVioClient:
						ServiceConnection = new ConnectionJALVINO(connectionSettings, Name, Logger);
						break;
					default:
						ServiceConnection = new ConnectionStandardClient(connectionSettings, Name, Logger);
						break;
				}
				ServiceConnection.Logger = this.Logger;
				// This subscription is removed in ConnectorSource_Uninitialize, which keeps a
				// later connection from receiving the handler twice.
				ServiceConnection.EventsReceived += OnEventsReceived;
				var result = ServiceConnection.Connect();
				if (result)
				{
					SetServiceStatus(ServiceHealths.OK);

					// Sync connection fields with connection settings as they might have been modified by the service connection.
					if (QueryDateFormat != connectionSettings.QueryDateFormat)
					{
						QueryDateFormat = connectionSettings.QueryDateFormat;
						MainModule.SaveConfiguration(false);
					}
				}

				// The executor is activated even when Connect returns false; that outcome is
				// passed on only through WasSuccessful.
				m_jobExecutor.IsActive = true;

				return new ConnectorServiceTaskResult() { WasSuccessful = result };
			}
			catch (ConnectionException cex)
			{
				Logger.LogError(this, nameof(ConnectorSource_Initialize), "", Logger.FormatExceptionLogString(cex));
				HandleException(cex.Message, cex);
			}
			catch (Exception ex)
			{
				Logger.LogError(this, nameof(ConnectorSource_Initialize), "", Logger.FormatExceptionLogString(ex));
				if (ex.InnerException is ConnectionException conEx)
				{
					HandleException(ex.InnerException.Message, conEx);
				}
				else
				{
					HandleException("An error occurred while connecting.", ex, 20180);
				}
			}

			return new ConnectorServiceTaskResult() { WasSuccessful = false };
		}

		protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
		{
			try
			{
				// With PollingRangeInDays = 7, a stored timestamp from 10 days ago is moved to now
				// minus 7 days and saved with state 0. On first start, LastModifiedDate begins at
				// now and LastReportedDate at now minus 7 days.
				DateTime? ticksLastModified = Processing.GetServiceEventTimestamp("LastModifiedDate");
				if (!ticksLastModified.HasValue)
				{
					//first start
					ticksLastModified = DateTime.UtcNow;
					Processing.InsertServiceEvent("LastModifiedDate", 0, ticksLastModified.Value, DateTime.UtcNow);
				}
				else if (ticksLastModified.Value < DateTime.UtcNow.AddDays(-PollingRangeInDays))
				{
					ticksLastModified = DateTime.UtcNow.AddDays(-PollingRangeInDays);
					UpdateServiceEvent("LastModifiedDate", 0, ticksLastModified.Value, DateTime.UtcNow);
				}

				DateTime? ticksLastReported = Processing.GetServiceEventTimestamp("LastReportedDate");
				if (!ticksLastReported.HasValue)
				{
					//first start
					ticksLastReported = DateTime.UtcNow.AddDays(-PollingRangeInDays);
					Processing.InsertServiceEvent("LastReportedDate", 0, ticksLastReported.Value, DateTime.UtcNow);
				}
				else if (ticksLastReported < DateTime.UtcNow.AddDays(-PollingRangeInDays))
				{
					ticksLastReported = DateTime.UtcNow.AddDays(-PollingRangeInDays);
					UpdateServiceEvent("LastReportedDate", 0, ticksLastReported.Value, DateTime.UtcNow);
				}

				// Set the proper DateTimeKind based on the connection.
				if (ServiceConnection.PullResultDateTimeKind != DateTimeKind.Unspecified)
				{
					ticksLastModified = DateTime.SpecifyKind(ticksLastModified.Value, ServiceConnection.PullResultDateTimeKind);
					ticksLastReported = DateTime.SpecifyKind(ticksLastReported.Value, ServiceConnection.PullResultDateTimeKind);
				}

				PullResult newIncidents = ServiceConnection.PullNewIncidents(MaxEntriesPerPollingInterval, ticksLastReported.Value);

				// A negative count throws, lands in the general catch (code 20141) and the poll
				// returns 0.
				if (newIncidents.IncidentCount < 0)
				{
					throw new Exception("Polling of new Events failed. The Result-Count was < 0. (" + newIncidents.IncidentCount + ")");
				}
				else if (newIncidents.IncidentCount > 0)
				{
					if (newIncidents.NewestDate != null)
					{
						// New incidents move the reported timestamp to the newest date received,
						// saved with state 1.
						UpdateServiceEvent("LastReportedDate", 1, newIncidents.NewestDate.Value, DateTime.UtcNow);
					}
				}

				if (ticksLastModified != null)
				{
					PullResult modChangeIncidents = ServiceConnection.PullModifiedIncidents(MaxEntriesPerPollingInterval, ticksLastModified);

					// The timestamp is saved only when the newest modified date differs from the
					// one just used.
					if (modChangeIncidents != null && modChangeIncidents.NewestDate != null && modChangeIncidents.NewestDate.Value != ticksLastModified.Value)
					{
						Logger.LogDebug("Retrieved new modified date: " + modChangeIncidents);
						UpdateServiceEvent("LastModifiedDate", 1, modChangeIncidents.NewestDate.Value, DateTime.UtcNow);
					}
				}
				else
				{
					Logger.LogDebug("Skipping polling of mod. incidents due to initial start up.");
				}

				SetServiceStatus(ServiceHealths.OK);

				return new ConnectorServicePollingResult(newIncidents.IncidentCount, true);
			}
			catch (ConnectionException cex)
			{
				Logger.LogError(this, "ConnectorSource_PullIncidents", "", Logger.FormatExceptionLogString(cex));
				HandleException(cex.Message, cex);
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "ConnectorSource_PullIncidents", "", Logger.FormatExceptionLogString(ex));
				if (ex.InnerException is ConnectionException conEx)
				{
					HandleException(ex.InnerException.Message, conEx);
				}
				else
				{
					HandleException("Error while polling external items.", ex, 20141);
				}
			}

			// After any failure the poll reports zero items; the error state has already been set
			// by HandleException.
			return new ConnectorServicePollingResult(0, true);
		}

		protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
		{
			if (ServiceConnection != null)
			{
				ServiceConnection.EventsReceived -= OnEventsReceived;
				ServiceConnection = null;
			}
			m_jobExecutor.IsActive = false;
			return new ConnectorServiceTaskResult() { WasSuccessful = true };
		}

		protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
		{
			var nvc = base.GetDynamicProperties(culture);
			nvc.Add("ServiceStatus", ServiceStatusToString(culture));
			return nvc;
		}

		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			// Messages arriving through this path are always answered with a "failed" status.
			BMCRModuleMain.Instance.SendStatusMessage(xmlMessage, "failed", -1, "Not implemented.");
		}

		/// <summary>
		/// The method stops at the first successful update and never throws. Only a
		/// ChangeConflictException is kept for the final error log; other exceptions are logged as
		/// warnings and retried. After three failed attempts, an error is logged and the method
		/// returns.
		/// </summary>
		protected void UpdateServiceEvent(string strId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc)
		{
			int tryCounter = 0;
			Exception lastException = null;
			while (tryCounter < MaxDbRetries)
			{
				tryCounter++;
				try
				{
					Processing.UpdateServiceEvent(strId, nState, dtExternalTimestampUtc, dtServiceTimestampUtc);
					return;
				}
				//Row was not found or under unknown condition has been changed
				catch (ChangeConflictException ex)
				{
					lastException = ex;
					Logger.LogWarn("Failed to update ServiceEvent with id " + strId + " due to either a conflict or a missing row. Current Try: " + tryCounter);
				}
				catch (Exception ex)
				{
					Logger.LogWarn("Failed to update ServiceEvent with id " + strId + ". Exception: " + ex);
				}
			}
			if (lastException != null)
			{
				Logger.LogError("Failed to update ServiceEvent with id " + strId + " for all retries. Exception: " + lastException);
			}
			else
			{
				Logger.LogError("Failed to update ServiceEvent with id " + strId + " for all retries.");
			}
		}

		protected void HandleException(string strContextError, ConnectionException exception)
		{
			// A connection exception supplies both the error code sent to the server and the
			// string key shown with the Error status.
			MainModule.SendInfoMessage("error", strContextError, exception.ErrorCode);
			SetServiceStatus(ServiceHealths.Error, exception.ErrorStringKey);
		}

		protected void HandleException(string strContextError, Exception exception, int errorCode)
		{
			// The message sent joins the context text with the exception's full ToString output
			// under the given error code.
			MainModule.SendInfoMessage("error", $"{strContextError}: {exception.ToString()}", errorCode);
			SetServiceStatus(ServiceHealths.Error);
		}

		private void OnEventsReceived(IEnumerable<EAEvent> receivedEvents)
		{
			foreach (var receivedEvent in receivedEvents)
			{
				// Each event becomes an XML message carrying this service's sender and ID, stamped
				// with the event's UTC time when sent.
				CXMLMessage xmlMessage = receivedEvent.ConvertToXml(MainModule.GetServiceFrom(this), ServiceID.ToString());
				var sendMessageStatus = MainModule.SendMessage(xmlMessage, receivedEvent.UtcTimestamp);
				// An event that is not sent is only logged with the status's enum name; it is not
				// retried.
				if (sendMessageStatus != BMCRModuleMain.SendMessageStatusCodes.MessageSent)
				{
					Logger.LogInfo($"The item with id '{receivedEvent.EventId}' was not forwarded to the Enterprise Alert server. Reason: {Enum.GetName(typeof(BMCRModuleMain.SendMessageStatusCodes), sendMessageStatus)}");
				}
			}
		}
	}
}
