/*
 * Receives SNMP traps and forwards each one to the service manager as an XML message. Initialize
 * builds a trap receiver from the configured interface and port, starts it, and subscribes the two
 * event handlers. Uninitialize unsubscribes them and stops the receiver. Health is taken from the
 * receiver's Status and Error, so UpdateServiceStatus, the connectivity check and
 * GetDynamicProperties all depend on the field set during initialization. Message handling and
 * polling are stubbed because data only arrives through trap events.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

using Evtaria.Modules.SnmpConnector.Exceptions;
using Evtaria.Xml;

using Evtaria.Modules.EA;
using Evtaria.Messaging.SNMP;

namespace Evtaria.Modules.SnmpConnector
{
	//---------------------------------------------------------------------------
	// SnmpConnector sub service
	// ...this is the main instance of the SnmpConnector sub service. Typically,
	// it extends AbstractConnectorSubService, which extends AbstractSubService,
	// since SubServices are the most important part of the dispatching concept
	// of Evtaria Framework.
	//---------------------------------------------------------------------------
	public sealed class SnmpConnectorSubService : ConnectorSubService
	{
		/// <summary>
		/// Stays null until ConnectorSource_Initialize runs, which is why the status, shutdown and
		/// connectivity code checks it for null first.
		/// </summary>
		SnmpTrapReceiver2 m_trapReciver;

    #region ConfigurationParam
    /// <summary>
    /// Copied into the receiver settings together with Port when ConnectorSource_Initialize creates
    /// the receiver, so a change takes effect only on the next initialization.
    /// </summary>
    [ConfigurationParam]
	public string InterfaceIP { get; set; }

	[ConfigurationParam]
	public int Port { get; set; }
	#endregion

	#region Properties
	private static SnmpConnectorMainModule SnmpConnector
		{
			get { return SnmpConnectorMainModule.Instance; }
		}

		private SnmpTrapReceiver2 TrapReceiver
		{
			get { return m_trapReciver; }
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Maps the receiver's state onto the service health. An inactive service, or one with no
		/// receiver yet, is reported as Inactive whatever the receiver would say. For example, a
		/// receiver in Initializing shows as Warning.
		/// </summary>
		protected override void UpdateServiceStatus()
		{
			if (!IsActive || TrapReceiver == null)
			{
				SetServiceStatus( ServiceHealths.Inactive);
				return;
			}

			switch ( TrapReceiver.Status )
			{
				case SnmpTrapReceiverStatus.Unknown:
					SetServiceStatus( ServiceHealths.Unknown);
					break;

				case SnmpTrapReceiverStatus.Inactive:
					SetServiceStatus( ServiceHealths.Inactive);
					break;

				case SnmpTrapReceiverStatus.Initializing:
					SetServiceStatus( ServiceHealths.Warning);
					break;

				case SnmpTrapReceiverStatus.OK:
					SetServiceStatus( ServiceHealths.OK);
					break;

				case SnmpTrapReceiverStatus.Error:
					// Only the Error case passes a string-table key, taken from the receiver's
					// last error code, so the status can carry a reason.
					SetServiceStatus( ServiceHealths.Error, GetStringTableKeyFromErrorCode(TrapReceiver.Error));
					break;

				// A receiver shutting down is reported as stopping, not as an error.
				case SnmpTrapReceiverStatus.ShuttingDown:
					SetServiceStatus( ServiceHealths.Stopping);
					break;

				default:
					SetServiceStatus( ServiceHealths.Unknown);
					break;
			}
		}


		// ConnectorSource_Initialize()
		// ...this is the connector's implementation of its custom initialization
		// actions. This method is overwritten from AbstractSubService.
		protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
		{
			try
			{
				// Set service status
				SetServiceStatus( ServiceHealths.Warning);
				// Health stays at Warning from the step above until the receiver has started and
				// the handlers are attached; only then is OK set.
				Logger.LogDebug("Initializing the connection...");

				// initialize trap receiver
				this.m_trapReciver = new SnmpTrapReceiver2(new SnmpTrapReceiverSettings() { Port = this.Port, InterfaceIP = this.InterfaceIP});

				// Start receiving traps
				Logger.LogDebug("Starting trap receiver...");
				// Start is called before the event handlers are subscribed and before the receiver
				// gets the logger.
				TrapReceiver.Start();

				// bind events
				Logger.LogDebug("Appending event handlers...");
				TrapReceiver.OnMessageReceived += OnMessageReceived;
				TrapReceiver.OnMessageError += OnMessageError;
				TrapReceiver.Logger = this.Logger;

				// Set service status
				SetServiceStatus( ServiceHealths.OK);
				return new ConnectorServiceTaskResult( true);
			}
			//catch when Trap not started
			catch (SnmpException sex)
			{
				// Set service status
				SetServiceStatus( ServiceHealths.Error, GetStringTableKeyFromErrorCode(TrapReceiver.Error));

				// SNMP failures become a ServiceException whose text is the localized message for
				// the receiver's error code.
				throw new ServiceException(
					String.Format(StringTable.LOG_ERROR_STATUS_INIT, GetErrorMessageFromCode(TrapReceiver.Error, CurrentCulture)), sex);

				
			}
			catch (Exception ex)
			{
				// Set service status
				SetServiceStatus( ServiceHealths.Error, GetStringTableKeyFromErrorCode(TrapReceiver.Error));
				// Any other failure is wrapped in ConnectorException with the generic
				// initialization message.
				throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOR_INIT, ex);
			}
		}


		// ConnectorSource_Uninitialize()
		// ...this is the connector's implementation of its custom clean-up
		// actions. This method is overwritten from AbstractSubService.
		protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
		{
			try
			{
				// If no receiver was ever created, this skips straight to marking the service
				// inactive and still reports success.
				Logger.LogDebug("Closing the connection...");

				
				// Stop the trap receiver and the remove event handlers 
				if (TrapReceiver != null)
				{
					// remove event handlers
					Logger.LogDebug("Removing event handlers...");
					// Handlers are detached before Stop, so no callbacks reach this sub service
					// during or after shutdown.
					TrapReceiver.OnMessageReceived -= OnMessageReceived;
					TrapReceiver.OnMessageError -= OnMessageError;

					// stop trap receiver
					Logger.LogDebug("Stopping trap receiver...");
					TrapReceiver.Stop();
				}

				this.IsActive = false;
				Logger.LogInfo("The connection has been closed successfully.");
				return new ConnectorServiceTaskResult( true);
			}
			catch (SnmpException sex)
			{
				throw new ServiceException(
					String.Format(StringTable.LOG_ERROR_STATUS_EXIT, GetErrorMessageFromCode(TrapReceiver.Error, CurrentCulture)), sex);
			}
			catch (Exception ex)
			{
				throw new ConnectorException(StringTable.LOG_ERROR_GENERIC_ISSUE_CONNECTOR_EXIT, ex);
			}
		}

		// ConnectorSource_CheckThirdPartySystemConnectivity()
		// ...this is the connector's implementation of its custom check for
		// third party connectivity. This method is overwritten from
		// AbstractSubService.
		protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity()
		{
			// All three must hold: a receiver exists, its last error is still unset (Unknown), and its own
			// health check passes.
			return new ConnectorServiceTaskResult(TrapReceiver != null
													&& TrapReceiver.Error == SnmpTrapReceiverErrorCodes.Unknown
													&& TrapReceiver.CheckConnectionHealth());
		}

		#endregion

		#region Service specific Methods

		/// <summary>
		/// Runs for each trap the receiver raises. A null message is logged and dropped. Otherwise
		/// the trap is converted to XML, stamped with this sub service's ID as the sender, and sent
		/// through the main module.
		/// </summary>
		private void OnMessageReceived(object sender, SnmpMessage snmpMessage)
		{
			//log and validate input parameters
			if(snmpMessage == null)
			{
				Logger.LogDebug("Message event received but trap message is NULL.");
				return;
			}

			Logger.LogDebugFormat("SNMP Trap Message received from agent at address '{0}'", snmpMessage.AgentAddress);

			//convert to EA-message
			Logger.LogDebug("Converting SNMP message to XML...");
			// Conversion is given the service-from value that the main module resolves for this
			// sub service.
			CXMLMessage outputXmlMessage = snmpMessage.ConvertSnmpToXml(SnmpConnector.GetServiceFrom(this));

			//set connectorId to message
			outputXmlMessage.PutNode("mm_message/mm_header/@service_from_guid", ServiceID.ToString());

			// Send message to service manager
			Logger.LogDebug("Sending XML message...");

			// A failed send is only logged at info level. The trap is not retried or queued.
			if (SnmpConnector.SendMessage(outputXmlMessage))
				Logger.LogInfo(String.Format("The trap from agent '{0}' was successfully forwarded to Enterprise Alert.", snmpMessage.AgentAddress));
			else
				Logger.LogInfo(String.Format("The traps from agent '{0}' could not be forwarded to Enterprise Alert.", snmpMessage.AgentAddress));
		}

		/// <summary>
		/// Maps receive errors to a string-table key. Only SnmpFormatException with one of the
		/// three listed codes gets a specific key. A null exception, any other exception type, or
		/// any other format code falls back to the generic receive-message key.
		/// </summary>
		private void OnMessageError(object sender, Exception exception)
		{
			string errorMessageStringKey = null;

			if (exception != null)
			{
				// parse exception type
				if (exception is SnmpFormatException)
				{
					switch (((SnmpFormatException)exception).ErrorCode)
					{
						case SnmpFormatError.VersionNotSupported:
							errorMessageStringKey = StringTable.LOG_ERROR_VERSION_NOT_SUPPORTED;
							break;

						case SnmpFormatError.ParseError:
							errorMessageStringKey = StringTable.LOG_ERROR_PARSE_ERROR;
							break;

						case SnmpFormatError.UnexpectedEndOfMessage:
							errorMessageStringKey = StringTable.LOG_ERROR_UNEXPECTET_END_OF_MESSAGE;
							break;
					}
				}
			}

			// unknown error
			if (string.IsNullOrEmpty(errorMessageStringKey))
				errorMessageStringKey = StringTable.LOG_ERROR_GENERIC_ISSUE_RECEIVE_MESSAGE;

			Logger.LogError(errorMessageStringKey);
			// Besides the log entry, a "warning" info message with the same key is sent through
			// the main module.
			SnmpConnector.SendInfoMessage(this, "warning", errorMessageStringKey, 14020);
		}

		protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
		{
			var nameValues = base.GetDynamicProperties(culture);
			// Refreshed first, so the ServiceStatus property reflects the receiver's state at the
			// moment it is read.
			UpdateServiceStatus();
			nameValues.Add("ServiceStatus", ServiceStatusToString(culture));
			
			return nameValues;
		}

		/// <summary>
		/// Several codes share a key. NetworkDown, AddressAlreadyInUse and NetworkUnreachable all
		/// return the address-in-use key, and ResourceUnavailable, BadAddress, AlreadyConnected,
		/// ConnectionReset and any unlisted code return the unknown key.
		/// </summary>
		private string GetStringTableKeyFromErrorCode(SnmpTrapReceiverErrorCodes errorCode)
		{
			switch (errorCode)
			{
				case SnmpTrapReceiverErrorCodes.InvalidPort:
					return "SERVICE_STATUS_ERROR_INVALID_PORT";
				case SnmpTrapReceiverErrorCodes.InvalidIpAddress:
					return "SERVICE_STATUS_ERROR_INVALID_IPADRESS";
				case SnmpTrapReceiverErrorCodes.InvalidArgument:
					return "SERVICE_STATUS_ERROR_INVALID_ARGUMENT";
				case SnmpTrapReceiverErrorCodes.PermissionDenied:
					return "SERVICE_STATUS_ERROR_NO_PERMISSION";
				case SnmpTrapReceiverErrorCodes.NetworkDown:
					return "SERVICE_STATUS_ERROR_ADDRESS_IN_USE";
				case SnmpTrapReceiverErrorCodes.AddressAlreadyInUse:
					return "SERVICE_STATUS_ERROR_ADDRESS_IN_USE";
				case SnmpTrapReceiverErrorCodes.ResourceUnavailable:
					return "SERVICE_STATUS_ERROR_UNKNOWN";
				case SnmpTrapReceiverErrorCodes.BadAddress:
					return "SERVICE_STATUS_ERROR_UNKNOWN";
				case SnmpTrapReceiverErrorCodes.AlreadyConnected:
					return "SERVICE_STATUS_ERROR_UNKNOWN";
				case SnmpTrapReceiverErrorCodes.ConnectionReset:
					return "SERVICE_STATUS_ERROR_UNKNOWN";
				case SnmpTrapReceiverErrorCodes.NetworkUnreachable:
					return "SERVICE_STATUS_ERROR_ADDRESS_IN_USE";
				default:
					return "SERVICE_STATUS_ERROR_UNKNOWN";
			}
		}

		private string GetErrorMessageFromCode(SnmpTrapReceiverErrorCodes errorCode, CultureInfo culture)
		{
			// Resolves the key to text in the requested culture through the StringTable resources.
			return StringTable.ResourceManager.GetString(GetStringTableKeyFromErrorCode(errorCode), culture);
		}
		#endregion

		#region Unused Methods

		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			Logger.LogDebug("HandleMessage() was called, but this subservice does not handle messages!");
		}

		protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
		{
			Logger.LogDebug("HandleMessages() was called, but this subservice does not handle messages!");
			// Reports success with a single empty message as the handled items, whatever was
			// passed in.
			var handledMessages = new CXMLMessage[] { new CXMLMessage() };

			return new ConnectorServiceHandleResult<CXMLMessage>()
					{
						HandledItems = handledMessages,
						WasSuccessful = true
					};
		}

		protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
		{
			Logger.LogWarn("PullThirdPartyItems() was called, but this subservice does not use polling!");
			// Reports zero pulled items as a success.
			return new ConnectorServicePollingResult(0, true);
		}

		protected override ConnectorServiceSettings ConnectorSource_GetSettings()
		{
			// Declares that this connector does not poll the third-party system; traps come in
			// through the receiver's events instead.
			return new ConnectorServiceSettings() { ThirdPartyPolling = false };
		}
		#endregion
	}
}
