/*
 * Runs one configured SIP connection for the voice messaging module. It connects to a SIP server
 * and, for phone endpoints, registers with it; it then places outbound calls from queued XML
 * messages and answers inbound calls with a VoiceXML menu. Init loads the VoiceXML files and TTS
 * word mappings, builds the transport and SIPVoIPClient, registers, and starts a two-minute
 * reporting timer; Exit undoes these steps, and Suspend and Resume wrap Exit and Init. An outbound
 * message passes from HandleMessage to SendVoIPCall, which resolves duplicate, transfer and
 * conference context, transforms numbers and may merge the message into an open alert call;
 * otherwise it lists a new VoIPCall and dials it on a worker task. Both call lists are locked on
 * themselves, their counts drive the parallel-call limits, and OnCallDroped removes finished calls
 * or re-dials them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using Evtaria.Common.Logging;
using Evtaria.Messaging.Transports;
using System.Globalization;
using Evtaria.Xml;
using Evtaria.Messaging.SIP;
using Evtaria.Messaging.SIP.Messages;
using System.Xml;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evtaria.Modules.EA;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using Evtaria.Modules.EA.Communication;
using Evtaria.Messaging.SIP.Transactions;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.Common.Conversion;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Common.Definitions;
using Evtaria.Modules.VoIPModule.Common;
using Evtaria.Modules.VoIPModule.Conferencing;
using Evtaria.Modules.VoIPModule.CallTransfer;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Common.Unicode;

#pragma warning disable 0168

namespace Evtaria.Modules.VoIPModule
{
	/// <summary>
	/// Each instance is one connection; module-wide limits, certificates, directories and outgoing
	/// messages come from the VoIPMainModule singleton.
	/// </summary>
	public class VoIPSubService : CommunicationSubService
	{
		#region Members

		/// <summary>
		/// Returns the singleton on every access rather than caching it.
		/// </summary>
		private VoIPMainModule VoIPModuleMain
		{
			get { return VoIPMainModule.Instance; }
		}

		/// <summary>
		/// Word-to-replacement pairs for text-to-speech. InitializeTTSWordMappings fills it and
		/// ApplyTTSWordMappings applies every pair to a text.
		/// </summary>
		private Dictionary<string, string> WordMappingCollection { get; set; }

		/// <summary>
		/// -1 means no limit of this connection's own; CorrectMaxParallelCalls lowers it to the
		/// module-wide limit whenever one exists.
		/// </summary>
		private int m_nMaxParallelCalls = -1;

		/// <summary>
		/// Lines held back for inbound calls. Once a total limit exists, CorrectMaxParallelCalls
		/// replaces -1 or any larger value with that limit, so -1 survives only while the total is
		/// unlimited.
		/// </summary>
		private int m_nReservedInboundLines = 2;

		/// <summary>
		/// Set by VoIPConnect and set back to null by VoIPDisconnect, so it is null between Exit
		/// and the next successful connect.
		/// </summary>
		internal SIPVoIPClient VoIPClient { get; private set; }

		// Status of service
		private Exception m_LastInitException = null;

		/// <summary>
		/// Detailed status kept by this class; SetStatus maps each value to a coarser
		/// ServiceHealths value plus a resource key.
		/// </summary>
		private enum ServiceStatuses
		{
			Unitialized = 0,
			Inactive,
			OK,
			UnknownError,
			Starting,
			Stopping,
			Suspended,
			ConnectionError,
			ConnectionErrorLocalAddressInUse,
			AuthenticationError,
			ResponseTimeoutError,
			InvalidServerUri,
			InvalidSIPUri,
			InvalidServerCertificate
		}

		private ServiceStatuses m_Status = ServiceStatuses.Unitialized;

		/// <summary>
		/// Holds the last error-class status passed to SetStatus; non-error statuses reset it to
		/// OK. UpdateServiceStatus reapplies it while the client is disconnected.
		/// </summary>
		private ServiceStatuses m_lastConnectionError = ServiceStatuses.OK;

		/// <summary>
		/// Inbound and outbound calls are kept apart because the limits count them differently;
		/// each list is locked on itself.
		/// </summary>
		private List<VoIPCall> m_listVoIPCallsInbound = new List<VoIPCall>();

		private List<VoIPCall> m_listVoIPCallsOutbound = new List<VoIPCall>();

		/// <summary>
		/// Default inbound VoiceXML menu, loaded from VoiceXmlFile, used when no per-destination
		/// mapping matches.
		/// </summary>
		private string m_strVoiceXmlIncomingCall = null;

		/// <summary>
		/// Loaded only while CombineAlertCalls is set; if it is null or blank, alerts are not
		/// merged into open calls.
		/// </summary>
		private string m_strVoiceXmlCombineAlertCalls = null;

		/// <summary>
		/// These counters cover one reporting period; CalculateProcessingReport reads them and
		/// resets them to zero.
		/// </summary>
		private int m_nProcessedCallsOutbound = 0;

		private int m_nProcessedCallsInbound = 0;

		private int m_nDeclinedCallsInbound = 0;

		/// <summary>
		/// Running sum of MessagesStored taken at each call drop; together with the divisor below
		/// it gives the average queue length of the period.
		/// </summary>
		private int m_nQueuedCallsOutbound = 0;

		private int m_nQueuedCallsOutboundDivisor = 0;

		private System.Threading.Timer m_timerReporting = null;

		/// <summary>
		/// TLS changes the default server port to 5061 and is the only transport under which secure
		/// RTP is enabled.
		/// </summary>
		public enum SIPTransportProtocols
		{
			UDP,
			TCP,
			TLS
		}

		/// <summary>
		/// Phone endpoints must register with the server; a trunk skips registration, binds local
		/// port 5060 by default and may present a trunk certificate under TLS.
		/// </summary>
		public enum ConnectionTypes
		{
			SIPTrunk,
			SIPPhoneEndpoint
		}

		public enum CallTransferModes
		{
			DirectStreaming = 1,
			TransferAttended = 2
		}

		/// <summary>
		/// Read from the header's callmode attribute. It affects dialing only when a message has
		/// exactly two destinations; one destination is called directly and three or more always
		/// form a conference.
		/// </summary>
		public enum MultipleDestinationsCallMode
		{
			Separate = 0,
			Conference = 1,
			TransferAttended = 2,
			TransferUnattended = 3
		}

		#endregion

		#region Constructor

		public VoIPSubService()
		{
			// The dictionary is created once here and only cleared on later loads.
			this.WordMappingCollection = new Dictionary<string, string>();

			// Sets the health check interval used by the base service to 60000.
			IntervalsAndDelays.ConnectionHealthCheckInterval = 60000;
		}

		#endregion

		#region Service Configuration

		[ConfigurationParam] public string SIPUser { get; set; }

		/// <summary>
		/// When this is empty, VoIPRegister falls back to any password embedded in the SIPUser
		/// address.
		/// </summary>
		[ConfigurationParam(Encrypt = true)] public string Password { get; set; }

		/// <summary>
		/// Accepts a host, optionally followed by ":port"; VoIPConnect splits it.
		/// </summary>
		[ConfigurationParam] public string VoIPServer { get; set; }

		/// <summary>
		/// Accepts "ip:port", a bare port, a bare IP or an empty value; VoIPConnect falls back to
		/// any local address and port 0.
		/// </summary>
		[ConfigurationParam] public string LocalAddress { get; set; }

		[ConfigurationParam] public string LocalPublicAddress { get; set; }

		[ConfigurationParam] public string PublicCallbackAddress { get; set; }

		[ConfigurationParam] public string TTSEngine { get; set; }

		[ConfigurationParam] public int TTSRate { get; set; }

		[ConfigurationParam] public int InputTimeout { get; set; }

		[ConfigurationParam] public char InputTerminator { get; set; }

		[ConfigurationParam] public string VoiceXmlFile { get; set; }

		[ConfigurationParam] public CallTransferModes CallTransferMode { get; set; }

		[ConfigurationParam] public bool CallTransferUseSameConnection { get; set; }

		/// <summary>
		/// Resolved against the module base directory; if that file is missing, DefaultMapping.xml
		/// is loaded.
		/// </summary>
		[ConfigurationParam] public string MappingFileName { get; set; }
		
		[ConfigurationParam] public int CallTimeout { get; set; }

		[ConfigurationParam] public int ProceedingTimeout { get; set; }

		[ConfigurationParam] public bool QosEnabled { get; set; }

		[ConfigurationParam] public ConnectionTypes ConnectionType { get; set; }

		[ConfigurationParam] public SIPTransportProtocols SIPTransport { get; set; }

		[ConfigurationParam] public bool EnableSecureRTP { get; set; }

		[ConfigurationParam] public TLSAcceptServerCertificates AcceptServerCertificates { get; set; }

		[ConfigurationParam] public string AcceptServerCertificate { get; set; }

		[ConfigurationParam] public string TrunkServerCertificate { get; set; }

		[ConfigurationParam] public bool UseCompactSIPHeaders { get; set; }

		/// <summary>
		/// Sent as the requested registration expiry and overwritten with the value the client
		/// holds after registering.
		/// </summary>
		[ConfigurationParam] public int RegistrationInterval { get; set; }

		[ConfigurationParam] public int RTPPortRangeBegin { get; set; }

		[ConfigurationParam] public int RTPPortRangeEnd { get; set; }

		[ConfigurationParam] public int ReInviteAttempts { get; set; }

		/// <summary>
		/// Semicolon-separated list; entries that are not integers are skipped while connecting.
		/// </summary>
		[ConfigurationParam] public string DontReInviteOnResponseStatusCodes { get; set; }

		[ConfigurationParam] public int ReInviteSleepTimeInMS { get; set; }

		/// <summary>
		/// Both accessors run CorrectMaxParallelCalls, so reads stay clamped even if the module
		/// limit changes after the value was set. With a module limit of 8, a configured 12 or -1
		/// reads as 8, and a configured 5 stays 5.
		/// </summary>
		[ConfigurationParam] 
		public int MaxParallelCalls
		{
			get
			{
				CorrectMaxParallelCalls();
				return m_nMaxParallelCalls;
			}
			set
			{
				m_nMaxParallelCalls = value;
				CorrectMaxParallelCalls();
			}
		} 

		[ConfigurationParam] public bool InboundCallsEnabled { get; set; }

		/// <summary>
		/// Clamped like MaxParallelCalls: with a total of 4, a configured 6 or -1 reads as 4.
		/// </summary>
		[ConfigurationParam] 
		public int ReservedInboundLines 
		{
			get
			{
				CorrectMaxParallelCalls();
				return m_nReservedInboundLines;
			}
			set
			{
				m_nReservedInboundLines = value;
				CorrectMaxParallelCalls();
			}
		}

		[ConfigurationParam] public bool CombineAlertCalls { get; set; }

		[ConfigurationParam] public string CombineAlertCallsVoiceXmlFile { get; set; }

		/// <summary>
		/// Tried in order on every destination; the first transform that changes an address is the
		/// only one applied to it.
		/// </summary>
		[ConfigurationParam] public NumberTransform[] NumberTransforms { get; set; }

		/// <summary>
		/// Each entry's VoiceXml text is filled by InitializeVoiceXml from its file; entries are
		/// matched against the dialed user name of inbound calls.
		/// </summary>
		[ConfigurationParam] public VoiceXmlMapping[] VoiceXmlPerDestination { get; set; }

		
		/// <summary>
		/// Refreshes the status from the client first, so the reported "Status" matches the present
		/// connection state; "QueuedCalls" adds stored messages to those still waiting in the
		/// queue.
		/// </summary>
		protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
		{
			UpdateServiceStatus();

			NameValueCollection dynamicProperties = base.GetDynamicProperties(culture);

			dynamicProperties.Add("Status", this.ServiceStatusToString(culture));
			dynamicProperties.Add("CurrentCalls", string.Format("{0}", NumberOfCurrentCalls));
			dynamicProperties.Add("QueuedCalls", (MessagesStored + this.MessagesInQueue).ToString());
			dynamicProperties.Add("QueueStatus", this.GetQueueStatus().ToString());
			
			return dynamicProperties;
		}

		#endregion

		#region Service Creation

		protected override CommunicationServiceSettings CommunicationService_GetSettings()
		{
			// Initialization runs synchronously, with a 30000 operation timeout, and the periodic
			// connection check stays enabled.
			return new CommunicationServiceSettings()
			{
				AsynchInitialization = false,
				AsynchOperationTimeout = 30000,
				ConnectionCheckDisabled = false
			};
		}

		/// <summary>
		/// When the module is suspended in StopInternalProcessing mode, the service is only marked
		/// suspended and reports success without connecting; a later health check resumes it once
		/// the suspension is lifted. Any other failure is wrapped in a ModuleException.
		/// </summary>
		protected override CommunicationServiceTaskResult CommunicationService_Initialize()
		{
			try
			{
				if (MainModule.ModuleSettings?.Suspended == true && MainModule.ModuleSettings.SuspendMode == Xml.Commands.ModuleSettings.SuspendMode.StopInternalProcessing)
				{
					Logger.LogInfo(this, nameof(CommunicationService_Initialize), this.Name, "Starting Service as suspended...");
					this.IsSupended = true;
					SetStatus(ServiceStatuses.Suspended);
					return new CommunicationServiceTaskResult(true);
				}

				Init();

				return new CommunicationServiceTaskResult(true);
			}
			catch (Exception ex)
			{
				throw new ModuleException("Unexpected error while initializing service.", ex);
			}
		}

		/// <summary>
		/// Does nothing when no initialization tracker exists. If the tracker refuses a state
		/// because a later one was already set, only a warning is logged, so initialization itself
		/// does not fail.
		/// </summary>
		private void SetInitializationStatus(AsynchOperationStatus status, string strDescription, Exception exception = null)
		{
			if (this.InitializatonStatus == null)
			{
				return;
			}
			
			try
			{
				this.InitializatonStatus.SetStatus(status, strDescription, exception);
			}
			catch (AsynchOperationStatusException)
			{
				Logger.LogWarn("Initialization status was already set to a later lifecycle state. Asynch execution order may be faulty."); 
			}
		}

		#endregion

		#region Service Cleanup

		/// <summary>
		/// Exit logs its own step failures, so exceptions reaching the catch here come only from
		/// unexpected paths.
		/// </summary>
		protected override CommunicationServiceTaskResult CommunicationService_Uninitialize()
		{
			try
			{
				Exit();

				return new CommunicationServiceTaskResult(true);
			}
			catch (Exception ex)
			{
				throw new ModuleException("Unexpected error while uninitializing service.", ex);
			}
		}

		#endregion

		#region Service Maintenance

		/// <summary>
		/// The order of checks matters. An unavailable local kernel instance in
		/// StopInternalProcessing mode suspends the service, or keeps it suspended, and still
		/// reports healthy. A suspended service either stays suspended while the settings ask for
		/// it or is resumed. Only after that is the live connection tested.
		/// </summary>
		protected override CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth()
		{
			try
			{
				if (MainModule.ModuleSettings.SuspendMode == Xml.Commands.ModuleSettings.SuspendMode.StopInternalProcessing && !KernelInstanceDataManager.IsAvailable(false))
				{
					if (IsSupended)
					{
						Logger.LogWarn(this, nameof(CommunicationService_CheckConnectionHealth), this.Name, "Local kernel instance is not available. -> Keeping service suspended.");
					}
					else
					{
						Logger.LogWarn(this, nameof(CommunicationService_CheckConnectionHealth), this.Name, "Local kernel instance is not available. -> Suspending...");
						this.Suspend();
					}

					return new CommunicationServiceTaskResult(true);
				}

				if (IsSupended)
				{
					if (this.MainModule.ModuleSettings?.Suspended == true && this.MainModule.ModuleSettings.SuspendMode == Xml.Commands.ModuleSettings.SuspendMode.StopInternalProcessing)
					{
						Logger.LogInfo(this, nameof(CommunicationService_CheckConnectionHealth), this.Name, "Service suspended -> Connection Check OK");
						return new CommunicationServiceTaskResult(true);
					}
					else
					{
						this.Resume();
						return new CommunicationServiceTaskResult(true);
					}
				}

				// Reached when no client exists, for example after a failed Resume; this reports
				// failure without throwing.
				if (this.VoIPClient == null)
				{
					Logger.LogWarn(this, nameof(CommunicationService_CheckConnectionHealth), this.Name, "Voip Client not initialized.");
					SetStatus(ServiceStatuses.UnknownError);
					return new CommunicationServiceTaskResult(false);
				}

				// Throws when the server cannot be reached; the catch below converts that into a
				// connection status.
				this.VoIPClient.TestConnection();

				// A connection that works now still fails the check while the last Init failed, so
				// the base service keeps treating it as broken.
				if (m_LastInitException != null)
				{
					throw m_LastInitException;
				}

				// Transitional statuses are left alone so a check during start, suspend or stop
				// does not mark the service OK.
				if (Status != ServiceStatuses.Starting && Status != ServiceStatuses.Suspended && Status != ServiceStatuses.Stopping)
				{
					SetStatus(ServiceStatuses.OK);
				}
			}
			catch
			{
				// Only these states are downgraded; a more specific error such as
				// AuthenticationError stays visible after the rethrow.
				if (Status == ServiceStatuses.Starting || Status == ServiceStatuses.OK || Status == ServiceStatuses.Stopping)
				{
					SetStatus(ServiceStatuses.ConnectionError);
				}

				throw;
			}

			return new CommunicationServiceTaskResult(true);
		}

		#endregion

		#region MSMQ MessageHandler

		/// <summary>
		/// Tells the base handler how many queued messages may be taken. With outbound calls
		/// disabled it still takes one at a time, which SendVoIPCall then rejects. With inbound
		/// calls disabled every line is outbound, and -1 means no limit.
		/// </summary>
		public override int CanHandleMessagesAtOnce
		{
			get
			{
				if (MaxParallelOutboundCalls == 0)
				{
					return 1;
				}
				else if (InboundCallsEnabled == false)
				{
					return MaxParallelCalls;
				}
				else if (ReservedInboundLines == -1)
				{
					return 0;
				}
				else if (MaxParallelCalls == -1)
				{
					return -1;
				}
				else
				{
					// Reserved lines already taken by inbound calls no longer reduce outbound
					// capacity. Example: 10 lines, 3 reserved and 1 inbound call give 10 - max(3 -
					// 1, 0) = 8; with 5 inbound calls the result is 10 - 0 = 10.
					return MaxParallelCalls - Math.Max(ReservedInboundLines - NumberOfCurrentInboundCalls, 0);
				}
			}
		}

		/// <summary>
		/// While alert calls are combined, a message that the base check puts off is taken at once
		/// when an alert call to the same destination is already open on any connection, as it joins
		/// that call and needs no line of its own.
		/// </summary>
		protected override MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
		{
			MessageHandlerCheckResults baseCheckResult = base.CheckReceivedMessage(message); 

			// Check for already existing VAC to same destination when we combine alert calls if not ok then retry
			if (baseCheckResult == MessageHandlerCheckResults.CannotHandleMessageNow && this.CombineAlertCalls)
			{
				if (this.IsAlertCallToDestinationInProgress(message))
				{
					return MessageHandlerCheckResults.CanHandleMessage;
				}
				else
				{
					return MessageHandlerCheckResults.CannotHandleMessageNow;
				}
			}

			return baseCheckResult;
		}

		#endregion

		#region API

		/// <summary>
		/// Counts inbound calls as well as outbound ones, so answered calls also count as work in
		/// progress for the base service.
		/// </summary>
		public override int MessagesProcessing
		{
			get
			{
				return NumberOfCurrentCalls;
			}
		}

		/// <summary>
		/// Each part takes its own list lock, so the sum is not one atomic snapshot of both lists.
		/// </summary>
		internal int NumberOfCurrentCalls
		{
			get
			{
				return NumberOfCurrentOutboundCalls + NumberOfCurrentInboundCalls;
			}
		}

		internal int NumberOfCurrentOutboundCalls
		{
			get
			{
				lock (m_listVoIPCallsOutbound)
				{
					return m_listVoIPCallsOutbound.Count;
				}
			}
		}

		internal int NumberOfCurrentInboundCalls
		{
			get
			{
				lock (m_listVoIPCallsInbound)
				{
					return m_listVoIPCallsInbound.Count;
				}
			}
		}

		#endregion

		#region Initialization and Shutdown

		/// <summary>
		/// Steps run in order: VoiceXML, word mappings, connection and registration, reporting
		/// timer. The outer catch records the failure for the health check. It sets UnknownError
		/// only while the status is still Starting or OK, so a specific status already set by
		/// VoIPInit remains, and it marks the tracker failed before rethrowing.
		/// </summary>
		private void Init()
		{
			try
			{
				try
				{
					// init this class
					SetStatus(ServiceStatuses.Starting);

					InitializeVoiceXml();

					// init TTS word mappings
					InitializeTTSWordMappings();

					SetInitializationStatus(AsynchOperationStatus.Running, "Voice xml and word mappings successfully initialized.");

					// init VoIP connection
					VoIPInit();

					SetInitializationStatus(AsynchOperationStatus.Running, "VoIP connection successfully initialzed.");

					StartReportingTimer();

					// all ok
					SetInitializationStatus(AsynchOperationStatus.Finished, "Service successfully initialized.");
					SetStatus(ServiceStatuses.OK);

					m_LastInitException = null;
				}
				catch (ModuleException mex)
				{
					// Unwraps one level: the new exception keeps the inner ModuleException's
					// message as a suffix and its inner exception as its own.
					throw new ModuleException($"Error while initializing service. {mex.Message}", mex.InnerException);
				}
				catch (Exception ex)
				{
					throw new ModuleException("Unexpected error while initializing service.", ex);
				}
			}
			catch (ModuleException initException)
			{
				m_LastInitException = initException;

				if (Status == ServiceStatuses.Starting || Status == ServiceStatuses.OK)
				{
					SetStatus(ServiceStatuses.UnknownError);
				}

				SetInitializationStatus(AsynchOperationStatus.Failed, "Unexpected error while initializing service.", initException);
				throw;
			}
		}

		/// <summary>
		/// Each step has its own try, so a failing step is logged and the rest still run. Calls are
		/// dropped before unregistering and disconnecting, while the client can still end them.
		/// </summary>
		private void Exit()
		{
			try
			{
				this.StopReportingTimer();
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "Exit", Name, "Error Stopping ReportingTimer: {0}", Logger.FormatExceptionLogString(ex));
			}

			try
			{
				this.DropAllCalls();
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "Exit", Name, "Error Dropping open calls: {0}", Logger.FormatExceptionLogString(ex));
			}

			try
			{
				VoIPUnregister();
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "Exit", Name, "Error unregistering client from VoIP Server: {0}", Logger.FormatExceptionLogString(ex));
			}

			try
			{
				VoIPDisconnect();
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "Exit", Name, "Error disconnecting client from VoIP Server: {0}", Logger.FormatExceptionLogString(ex));
			}
		}

		#endregion

		#region Module Settings

		/// <summary>
		/// Nothing changes while the service is inactive. Suspension requested in
		/// StopInternalProcessing mode suspends the service and returns at once; otherwise a
		/// suspended service is resumed. A new alert language reloads the VoiceXML, because
		/// GetVoiceXMLFilePath picks files by that culture; a reload failure is reported but not
		/// thrown.
		/// </summary>
		protected override void OnNewModuleSettings(Evtaria.Common.ModuleSettings.ModuleSettings moduleSettings)
		{
			base.OnNewModuleSettings(moduleSettings);

			if (!this.IsActive)
			{
				return;
			}

			if (moduleSettings.Suspended && moduleSettings.SuspendMode == Xml.Commands.ModuleSettings.SuspendMode.StopInternalProcessing && !this.IsSupended)
			{
				Suspend();
				return;
			}

			if (!moduleSettings.Suspended || moduleSettings.SuspendMode != Xml.Commands.ModuleSettings.SuspendMode.StopInternalProcessing)
			{
				if (this.IsSupended)
				{
					Resume();
				}

			}

			if (!string.IsNullOrEmpty(moduleSettings.LanguageAlerts))
			{
				try
				{
					InitializeVoiceXml();
				}
				catch(Exception ex)
				{
					this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, this);
				}
			}
		}

		#endregion

		#region Suspend and Resume

		/// <summary>
		/// Set only after Exit finishes in Suspend and cleared before Init in Resume.
		/// </summary>
		private bool IsSupended { get; set; }

		// Stop accepting new inputs
		private void Suspend()
		{
			// Errors are handed to the main module instead of being thrown, so a failed suspend
			// can leave the status at Stopping with the flag still unset.
			try
			{
				SetStatus(ServiceStatuses.Stopping);
				Logger.LogInfo(this, "Suspend", Name, "Suspending service...");
				Exit();
				IsSupended = true;

				SetStatus(ServiceStatuses.Suspended);
				Logger.LogInfo(this, "Suspend", Name, "Service suspended.");
			}
			catch (Exception ex)
			{
				this.MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage | ExceptionFlags.WriteEventLogEntry, -1, this);
			}
		}

		// Resume functionality
		private void Resume()
		{
			// The flag is cleared before Init, so if Init fails the error is reported and later
			// health checks no longer resume the service; they test its connection instead.
			try
			{
				Logger.LogInfo(this, nameof(Resume), this.Name, "Resuming service...");
				IsSupended = false;
				Init();
				Logger.LogInfo(this, nameof(Resume), this.Name, "Service resumed.");
			}
			catch (Exception ex)
			{
				this.MainModule.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage | ExceptionFlags.WriteEventLogEntry, -1, this);
			}
		}

		#endregion

		#region Connection Status

		private ServiceStatuses Status
		{
			get { return m_Status; }
		}

		/// <summary>
		/// An inactive service is recorded as Inactive whatever status is passed. Error statuses
		/// are remembered in m_lastConnectionError for UpdateServiceStatus, and every other status
		/// clears it.
		/// </summary>
		private void SetStatus(ServiceStatuses status, params object[] args)
		{
			m_Status = status;

			if (!IsActive)
			{
				m_Status = ServiceStatuses.Inactive;
			}

			switch (Status)
			{
				case ServiceStatuses.OK:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.OK);
					break;
				case ServiceStatuses.Inactive:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.Inactive);
					break;
				case ServiceStatuses.Starting:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.Starting);
					break;
				case ServiceStatuses.Stopping:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.Stopping);
					break;
				// A suspended service reports a healthy state, marked only by its resource key.
				case ServiceStatuses.Suspended:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.OK, "SERVICE_STATUS_SUSPENDED");
					break;
				case ServiceStatuses.Unitialized:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.Stopped);
					break;
				case ServiceStatuses.ConnectionError:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION");
					break;
				case ServiceStatuses.ConnectionErrorLocalAddressInUse:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION_ADDRESS_IN_USE");
					break;
				case ServiceStatuses.AuthenticationError:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTHENTICATION");
					break;
				case ServiceStatuses.ResponseTimeoutError:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_TIMEOUT");
					break;
				case ServiceStatuses.InvalidServerUri:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SERVER_URI");
					break;
				case ServiceStatuses.InvalidSIPUri:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SIP_URI");
					break;
				case ServiceStatuses.InvalidServerCertificate:
					m_lastConnectionError = status;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SERVER_CERTIFICATE");
					break;
				// UnknownError and any status without its own case end here; they report an error
				// but do not count as a connection error.
				default:
					m_lastConnectionError = ServiceStatuses.OK;
					SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
					break;
			}
		}

		/// <summary>
		/// Derives the status from the live client. Nothing changes before start or while no client
		/// exists. A disconnected client reapplies the last connection error. Only phone endpoints
		/// are checked for registration; a connected trunk keeps its current status.
		/// </summary>
		protected override void UpdateServiceStatus()
		{
			if (!IsActive)
			{
				SetStatus(ServiceStatuses.Inactive);
				return;
			}

			if (!IsStarted)
			{
				return;
			}

			if (VoIPClient == null)
			{
				return;
			}

			if (!VoIPClient.IsConnected)
			{
				if (m_lastConnectionError != ServiceStatuses.OK)
				{
					SetStatus(m_lastConnectionError);
				}

				return;
			}

			if (ConnectionType == ConnectionTypes.SIPPhoneEndpoint)
			{
				if (!VoIPClient.IsRegistered)
				{
					try
					{
						// Rethrows the stored registration failure so its type can be mapped to a
						// status; if nothing is thrown, the status is left as it is.
						VoIPClient.ThrowLastRegisterException();
					}
					catch (TimeoutException)
					{
						SetStatus(ServiceStatuses.ResponseTimeoutError);
					}
					catch (UnauthorizedAccessException)
					{
						SetStatus(ServiceStatuses.AuthenticationError);
					}
					catch (Exception)
					{
						SetStatus(ServiceStatuses.ConnectionError);
					}

					return;
				}

				SetStatus(ServiceStatuses.OK);
			}
		}

		/// <summary>
		/// Only an OK service reports a count: stored plus queued messages plus current calls.
		/// Every other status, listed or not, gives -1.
		/// </summary>
		public int GetQueueStatus()
		{
			switch (this.Status)
			{
				case ServiceStatuses.OK:
					return this.MessagesStored + this.MessagesInQueue + this.NumberOfCurrentCalls;
				case ServiceStatuses.Unitialized:
				case ServiceStatuses.Inactive:
				case ServiceStatuses.Starting:
				case ServiceStatuses.ConnectionError:
				case ServiceStatuses.ConnectionErrorLocalAddressInUse:
				case ServiceStatuses.AuthenticationError:
				case ServiceStatuses.ResponseTimeoutError:
				case ServiceStatuses.InvalidServerUri:
				case ServiceStatuses.InvalidSIPUri:
					return -1;
				default:
					return -1;
			}
		}

		#endregion

		#region VoIParallel Calls

		/// <summary>
		/// Inbound calls may use every line, reserved or not, because IsNewInboundCallAllowed
		/// compares this value with the total of all current calls.
		/// </summary>
		private int MaxParallelInboundCalls
		{
			get
			{
				if (!InboundCallsEnabled)
				{
					return 0;
				}
				else
				{
					return MaxParallelCalls;
				}
			}
		}

		/// <summary>
		/// Outbound calls get the lines left after the reservation: 10 lines with 3 reserved give
		/// 7. A reservation of -1 with inbound enabled gives 0, and an unlimited total with a
		/// finite reservation stays unlimited (-1).
		/// </summary>
		private int MaxParallelOutboundCalls
		{
			get
			{
				if (!InboundCallsEnabled)
				{
					return MaxParallelCalls;
				}
				else if (ReservedInboundLines == -1)
				{
					return 0;
				}
				else if (MaxParallelCalls == -1)
				{
					return -1;
				}
				else
				{
					return MaxParallelCalls - ReservedInboundLines;
				}
			}
		}

		/// <summary>
		/// The connection limit is capped by the module limit, then the reservation by the
		/// connection limit. Example: module 8, connection -1 gives 8; connection 5 with
		/// reservation 7 or -1 gives a reservation of 5. With both limits at -1 the reservation is
		/// left untouched.
		/// </summary>
		private void CorrectMaxParallelCalls()
		{
			if (VoIPModuleMain.MaxParallelCalls > -1)
			{
				if (m_nMaxParallelCalls <= -1 || m_nMaxParallelCalls > this.VoIPModuleMain.MaxParallelCalls)
				{
					m_nMaxParallelCalls = this.VoIPModuleMain.MaxParallelCalls;
				}
			}

			if (m_nMaxParallelCalls > -1)
			{
				if (m_nReservedInboundLines <= -1 ||
					m_nReservedInboundLines > m_nMaxParallelCalls)
				{
					m_nReservedInboundLines = m_nMaxParallelCalls;
				}
			}
		}
		/// <summary>
		/// The module-wide check comes first. The new call is then counted against all current
		/// calls: with 4 lines and 3 outbound calls one inbound call is accepted, and at 4 calls
		/// the next one is refused.
		/// </summary>
		internal bool IsNewInboundCallAllowed()
		{
			if (!this.VoIPModuleMain.IsNewCallAllowed())
			{
				return false;
			}

			if (MaxParallelInboundCalls == -1 || this.NumberOfCurrentCalls < MaxParallelInboundCalls)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only outbound calls are counted here; with 10 lines and 3 reserved, the eighth parallel
		/// outbound call is refused.
		/// </summary>
		private bool IsNewOutboundCallAllowed()
		{
			if (!this.VoIPModuleMain.IsNewCallAllowed())
			{
				return false;
			}

			if (MaxParallelOutboundCalls == -1 || this.NumberOfCurrentOutboundCalls < MaxParallelOutboundCalls)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Call Handling

		/// <summary>
		/// Only "user" messages are handled; other message types are ignored without a status
		/// reply. Media types other than VTS are rejected.
		/// </summary>
		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "user")
			{
				if (MediaType.GetMediaTypeOfMessage(xmlMessage, false) == MediaType.MediaTypes.VTS)
				{
					SendVoIPCall(xmlMessage);
				}
				else
				{
					VoIPModuleMain.SendStatusMessage(xmlMessage, "rejected", -1, "Unsupported media type");
				}
			}
		}

		/// <summary>
		/// Server host without the port, set by VoIPConnect; later SIP addresses are parsed with it
		/// as the default domain, so connecting must come before registering or dialing.
		/// </summary>
		private string VoIPServerHostNameOrIP { get; set; }

		#endregion

		#region VoIP Connection Helpers

		#region Connect

		/// <summary>
		/// Connect errors are mapped to statuses before rethrowing: an address already in use, one
		/// specific authentication HResult as an invalid server certificate, and anything else as a
		/// connection error. Media codecs are added before registration. Init's UnknownError does
		/// not overwrite these statuses.
		/// </summary>
		private void VoIPInit()
		{
			try
			{
				VoIPConnect();
			}
			catch (SocketException sex)
			{
				if (sex.SocketErrorCode == SocketError.AddressAlreadyInUse)
				{
					SetStatus(ServiceStatuses.ConnectionErrorLocalAddressInUse);
				}
				else
				{
					SetStatus(ServiceStatuses.ConnectionError);
				}

				throw;
			}
			catch (AuthenticationException aex)
			{
				if (aex.HResult == -2146233087)
				{
					SetStatus(ServiceStatuses.InvalidServerCertificate);
				}
				else
				{
					SetStatus(ServiceStatuses.ConnectionError);
				}

				throw;
			}
			catch (Exception)
			{
				SetStatus(ServiceStatuses.ConnectionError);
				throw;
			}

			VoIPSetRTPMediaChain();

			// register client to SIP server
			try
			{
				VoIPRegister();
			}
			catch (TimeoutException)
			{
				// Registration timeouts and rejected credentials get their own statuses; any other
				// failure counts as a connection error.
				SetStatus(ServiceStatuses.ResponseTimeoutError);
				throw;
			}
			catch (UnauthorizedAccessException)
			{
				SetStatus(ServiceStatuses.AuthenticationError);
				throw;
			}
			catch (Exception)
			{
				SetStatus(ServiceStatuses.ConnectionError);
				throw;
			}
		}

		/// <summary>
		/// Same unregister-then-disconnect order as Exit, with errors passed to the module's
		/// exception handler instead of the log.
		/// </summary>
		private void VoIPExit()
		{
			// unregister client from SIP server
			try
			{
				VoIPUnregister();
			}
			catch (Exception ex)
			{
				this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
			}

			// disconnect client from SIP server
			try
			{
				VoIPDisconnect();
			}
			catch (Exception ex)
			{
				this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);
			}
		}

		/// <summary>
		/// Splits "host:port" only when the colon is not the first character. "server:5080" gives
		/// host "server" and port 5080; "server:abc" or "server" falls back to 5061 for TLS,
		/// otherwise 5060.
		/// </summary>
		private void VoIPConnect()
		{
			string strVoIPServer = this.VoIPServer;

			int nPort = (this.SIPTransport == SIPTransportProtocols.TLS) ? 5061 : 5060;

			int nPortSeparator = strVoIPServer.IndexOf(':');

			if (nPortSeparator > 0)
			{
				// delimited port
				if (!int.TryParse(strVoIPServer.Substring(nPortSeparator + 1).Trim(), out nPort))
				{
					nPort = (this.SIPTransport == SIPTransportProtocols.TLS) ? 5061 : 5060;
				}

				strVoIPServer = strVoIPServer.Substring(0, nPortSeparator);
			}

			this.VoIPServerHostNameOrIP = strVoIPServer;

			// The first IPv4 address returned is preferred; if there is none, the first address of
			// any family is used.
			IPAddress[] remoteAddresses = Dns.GetHostAddresses(strVoIPServer);

			IPAddress remoteAddress = remoteAddresses[0];

			foreach (IPAddress addr in remoteAddresses)
			{
				if (addr.AddressFamily == AddressFamily.InterNetwork)
				{
					remoteAddress = addr;
					break;
				}
			}

			// Determine local end point
			IPAddress localAddress = IPAddress.Any;

			// A value without a colon that parses as an integer is a bare port: "5070" binds any
			// local address on 5070. An unparsable port after a colon gives port 0.
			string strLocalAddress = this.LocalAddress;

			int nLocalPort = 0;

			nPortSeparator = strLocalAddress.IndexOf(':');

			if (nPortSeparator > 0)
			{
				if (!int.TryParse(strLocalAddress.Substring(nPortSeparator + 1).Trim(), out nLocalPort))
				{
					nLocalPort = 0;
				}

				strLocalAddress = strLocalAddress.Substring(0, nPortSeparator);
			}
			else
			{
				// Maybe only port is configured
				if (int.TryParse(strLocalAddress.Trim(), out nLocalPort))
				{
					strLocalAddress = string.Empty;
				}
				else
				{
					nLocalPort = 0;
				}
			}

			// An invalid IP is logged and thrown as ApplicationException, which VoIPInit records
			// as a connection error.
			if (string.IsNullOrEmpty(strLocalAddress) == false)
			{
				try
				{
					localAddress = IPAddress.Parse(strLocalAddress);
				}
				catch (Exception ex)
				{
					this.Logger.LogError(this, "VoIPConnect", Name, "Configured local IP is not valid: " + Logger.FormatExceptionLogString(ex));
					throw new ApplicationException("Configured local IP is not valid");
				}
			}

			// A trunk without a configured port binds 5060; a phone endpoint keeps port 0, leaving
			// the port to the socket layer.
			if (ConnectionType == ConnectionTypes.SIPTrunk && nLocalPort == 0)
			{
				nLocalPort = 5060;
			}

			// Every transport gets the same remote end point, local end point and a 30-second
			// receive timeout; only TLS adds certificates.
			Transport transport = null;

			if (this.SIPTransport == SIPTransportProtocols.UDP)
			{
				transport = new TransportUDP()
				{
					IPAddressFamily = remoteAddress.AddressFamily,
					RemoteEndPoint = new IPEndPoint(remoteAddress, nPort),
					ReceiveTimeout = new TimeSpan(0, 0, 30),
					LocalEndPoint = new IPEndPoint(localAddress, nLocalPort)
				};
			}
			else if (this.SIPTransport == SIPTransportProtocols.TCP)
			{
				transport = new TransportTCP()
				{
					IPAddressFamily = remoteAddress.AddressFamily,
					RemoteEndPoint = new IPEndPoint(remoteAddress, nPort),
					ReceiveTimeout = new TimeSpan(0, 0, 30),
					LocalEndPoint = new IPEndPoint(localAddress, nLocalPort)
				};
			}
			else
			{
				// A trunk presents a configured certificate, looked up by display name; the server
				// certificate to accept is looked up only in Specified mode, otherwise left null.
				X509Certificate2 serverCert = null;
				X509Certificate2 acceptServerCert = null;

				if (this.ConnectionType == ConnectionTypes.SIPTrunk)
				{
					serverCert = this.VoIPModuleMain.GetCertFromConfigDisplayName(this.TrunkServerCertificate);
				}

				if (this.AcceptServerCertificates == TLSAcceptServerCertificates.Specified)
				{
					acceptServerCert = this.VoIPModuleMain.GetCertFromConfigDisplayName(this.AcceptServerCertificate);
				}

				transport = new TransportTLS()
				{
					IPAddressFamily = remoteAddress.AddressFamily,
					RemoteEndPoint = new IPEndPoint(remoteAddress, nPort),
					ReceiveTimeout = new TimeSpan(0, 0, 30),
					LocalEndPoint = new IPEndPoint(localAddress, nLocalPort),
					ServerCertificate = serverCert,
					AcceptServerCertificates = this.AcceptServerCertificates,
					AcceptServerCertificate = acceptServerCert,
				};
			}

			// "486;603;x" becomes [486, 603]: empty and non-numeric entries are dropped.
			List<int> dontReInviteOnResponseStatusCodes = new List<int>();
			string[] strs = this.DontReInviteOnResponseStatusCodes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string str in strs)
			{
				int statuscode;
				if (int.TryParse(str, out statuscode))
				{
					dontReInviteOnResponseStatusCodes.Add(statuscode);
				}
			}


			// Registration is required only for phone endpoints, and secure RTP needs both TLS
			// transport and EnableSecureRTP.
			SIPVoIPClient sipClient = new SIPVoIPClient(transport)
			{
				Logger = this.Logger,
				RTPLogger = this.Logger,
				LogRTPCommunication = false,
				RTPPortRangeBegin = this.RTPPortRangeBegin,
				RTPPortRangeEnd = this.RTPPortRangeEnd,
				ReInviteAttempts = this.ReInviteAttempts,
				DontReInviteOnResponseStatusCodes = dontReInviteOnResponseStatusCodes.ToArray(),
				ReInviteSleepTimeInMS = this.ReInviteSleepTimeInMS,
				IsRegistrationRequired = (ConnectionType == ConnectionTypes.SIPPhoneEndpoint),
				LocalPublicAddress = this.LocalPublicAddress,
				UseCompactSIPHeaders = this.UseCompactSIPHeaders,
				UseSecureRTP = (this.SIPTransport == SIPTransportProtocols.TLS) && this.EnableSecureRTP
			};

			// The client is stored before Start, so if Start throws, a later Exit still stops it
			// through VoIPDisconnect.
			this.VoIPClient = sipClient;

			VoIPClient.Start();
		}

		private void VoIPDisconnect()
		{
			if (VoIPClient == null)
			{
				return;
			}

			VoIPClient.Stop();
			this.VoIPClient = null;
		}

		private void VoIPRegister()
		{
			// The server host is the default domain. A missing display name falls back to the user
			// name, and an empty configured Password falls back to the one in the address.
			SIPUserAddress SIPUserAddress = SIPUserAddress.Parse(SIPUser, this.VoIPServerHostNameOrIP);

			if (string.IsNullOrEmpty(SIPUserAddress.DisplayName))
			{
				SIPUserAddress.DisplayName = SIPUserAddress.Address.UserName;
			}

			string password = this.Password;

			if (string.IsNullOrEmpty(password))
			{
				password = SIPUserAddress.Address.Password;
			}

			VoIPClient.Credential = new NetworkCredential(SIPUserAddress.Address.UserName, password);


			VoIPClient.UserAgent = "Evtaria VoIP Module";

			VoIPClient.CallTimeout = this.CallTimeout;
			VoIPClient.ProceedingTimeout = this.ProceedingTimeout;
			VoIPClient.EnableQOS = this.QosEnabled;

			VoIPClient.UserAddress = SIPUserAddress;

			// The invite handler is attached before registering, so calls arriving right after
			// registration already reach OnIncomingCall.
			VoIPClient.OnIncomingInvite = OnIncomingCall;

			if (VoIPClient.IsRegistrationRequired)
			{
				VoIPClient.RegisterExpireTime = this.RegistrationInterval;
				VoIPClient.Register();
				// Copies back the expiry the client holds after Register, which the server may
				// have changed from the requested interval.
				this.RegistrationInterval = VoIPClient.RegisterExpireTime;
			}
			else
			{
				// A trunk has no registration, so a passing connection test alone marks the
				// service OK.
				VoIPClient.TestConnection();
				SetStatus(ServiceStatuses.OK);
			}
		}

		/// <summary>
		/// Unregisters only when registered, but always detaches the invite handler so no new
		/// inbound calls reach this instance.
		/// </summary>
		private void VoIPUnregister()
		{
			if (this.VoIPClient == null)
			{
				return;
			}

			if (VoIPClient.IsRegistered)
			{
				VoIPClient.UnRegister();
			}

			VoIPClient.OnIncomingInvite = null;
		}

		private void VoIPSetRTPMediaChain()
		{
			// PCMU, PCMA and telephone events are offered, each with the same second argument.
			VoIPClient.MediaChain.AddMedia(Messaging.RTP.RTPPayloadType.PCMU, 20580);
			VoIPClient.MediaChain.AddMedia(Messaging.RTP.RTPPayloadType.PCMA, 20580);
			VoIPClient.MediaChain.AddMedia(Messaging.RTP.RTPPayloadType.Telephone_Event, 20580);
		}

		#endregion

		#endregion

		#region Messaging Logic

		/// <summary>
		/// Outbound pipeline: reject when outbound is disabled, decode Unicode, read header fields,
		/// screen duplicates, transfer and conference context, transform and parse destinations,
		/// then merge into an open alert call or start a new one. Any exception not handled inside
		/// ends in a "failed" status for the message.
		/// </summary>
		private void SendVoIPCall(CXMLMessage xmlMessage)
		{
			try
			{
				string strUsername_To = xmlMessage.GetNodeValue(XPaths.MM_HEADER_USERNAME_TO);
				Int32 attrUserID_To = xmlMessage.GetNodeIntValue(XPaths.MM_HEADER_USERID_TO);

				if (MaxParallelOutboundCalls == 0)
				{
					// Outbound calls for this connection are disabled
					Logger.LogWarn(this, "SendVoIPCall", "", "Outbound calls disabled for this connection. Rejecting the message to '{0}'({1})...", strUsername_To, attrUserID_To);

					VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "rejected", -1, StringTable.STATUS_ERROR_OUTBOUND_MESSAGING_DISABLED);
					return;
				}

				Int32 MsgOptions = xmlMessage.GetNodeIntValue(XPaths.MM_HEADER_MSG_OPTIONS);
				// -1 means the options header is absent; only when it is present with bit 64 set
				// are the subject, body and voice XML decoded before they are read below.
				if (MsgOptions != -1 && ((MsgOptions & 64) == 64))
				{
					PerformUnicodeDecoding(ref xmlMessage);
				}

				// Determine outgoing address
				//***************************
				string dest_to = GetNodeValue(xmlMessage, XPaths.MM_HEADER_TO);

				//***************************
				// Subject
				//***************************
				string strSubject = GetNodeValue(xmlMessage, XPaths.MM_HEADER_SUBJECT);
				//***************************
				// Text
				//***************************
				string strText = GetNodeValue(xmlMessage, XPaths.MM_BODY);

				string voiceXml = xmlMessage.GetXml(XPaths.MM_VOICE_XML);

				string strFilePath = GetNodeValue(xmlMessage, XPaths.MM_ATTACHMENTS_ITEM_VALUE);
				NameValueCollection eaSpecificMetaInfos = xmlMessage.GetMetaItems();
				string UserFullName_to = eaSpecificMetaInfos[USER_FULLNAME_TO];

				// Null for messages without alert information; such messages skip the duplicate,
				// transfer and conference steps.
				var alertNotificationInfo = AlertNotificationInfo.FromXmlMessage(xmlMessage);

				CallTransferInfo callTransferInfo = null;

				VoIPConference conference = null;

				if (alertNotificationInfo != null)
				{
					// Check for duplicate calls
					if (VoIPMainModule.Instance.IsDuplicateAlertMessage(alertNotificationInfo) == true)
					{
						Logger.LogInfo(this, nameof(SendVoIPCall), "", "Call to '{0}'({1}) detected as duplicate. Rejecting the message...", strUsername_To, attrUserID_To);
						VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "failed_final", -10001, StringTable.ERROR_MESSAGE_DUPLICATE);
						return;
					}

					// Check if this is a transfer call
					if (alertNotificationInfo.Type == AlertNotificationType.CallTransfer)
					{
						// The ticket must be the GUID of a transfer that is still known. An
						// unparsable or unknown ticket fails the message for good, and an empty
						// ticket lets it continue as an ordinary call.
						string ticketid = eaSpecificMetaInfos["ExternalTicketID"];

						if (string.IsNullOrEmpty(ticketid) == false)
						{
							Guid transferid;

							if (Guid.TryParse(ticketid, out transferid))
							{
								callTransferInfo = CallTransferManager.Instance.GetTransferInfo(transferid);
							}

							if (callTransferInfo == null)
							{
								VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "failed_final", -1, "Source has dropped the call to transfer.");
								return;
							}

							callTransferInfo.OnLastKernelResponse();

							// A transfer across connections is refused only when the source
							// connection uses attended transfer; other modes may continue here.
							if (callTransferInfo.VoIPSubService != this)
							{
								if (callTransferInfo.VoIPSubService.CallTransferMode == CallTransferModes.TransferAttended)
								{
									VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "failed", -1, string.Format("Source call from other connection ({0}) cannot be transfered via this connection.", callTransferInfo.VoIPSubService.Name));
									return;
								}
							}
						}
					}
					else if ((alertNotificationInfo.Type == AlertNotificationType.JoinConference || alertNotificationInfo.Type == AlertNotificationType.CreateConference))
					{
						// The conference ID is taken from EAConferenceGUID, then ExternalTicketID,
						// then EAUniqueTicketID. If all are empty, the message is placed as an
						// ordinary call without a conference.
						if (this.VoIPModuleMain.VoipConferenceLicensed == false)
						{
							VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "rejected", -1, StringTable.STATUS_REJECTED_CONFERENCE_NOT_LICENSED);
							return;
						}

						string ticketid = eaSpecificMetaInfos["EAConferenceGUID"];

						if (string.IsNullOrEmpty(ticketid))
						{
							ticketid = eaSpecificMetaInfos["ExternalTicketID"];
						}

						if (string.IsNullOrEmpty(ticketid))
						{
							ticketid = eaSpecificMetaInfos["EAUniqueTicketID"];
						}

						if (string.IsNullOrEmpty(ticketid) == false)
						{
							var cm = VoIPConferenceManager.Instance;

							// Lookup, creation and buffering happen under the manager lock that
							// Conference_OnVoIPCallJoined also takes, so a buffered message cannot
							// slip past the replay.
							lock (cm)
							{
								conference = VoIPConferenceManager.Instance.GetConference(ticketid);

								var confOptions = eaSpecificMetaInfos["EAConferenceOptions"].ParseToEnum(EAConferenceOptions.NoConferenceOptions);

								if (conference == null)
								{
									var username_from = xmlMessage.GetNodeValue(XPaths.MM_HEADER_USERNAME);
									var attrUserID_from = xmlMessage.GetNodeIntValue(XPaths.MM_HEADER_USERID);

									// With WaitForInitiator, a message to anyone other than the
									// initiator is buffered until the first call joins. If the
									// initiator is 5, a message to 7 is buffered and a message to
									// 5 creates the conference.
									if ((confOptions & EAConferenceOptions.WaitForInitiator) > 0 && attrUserID_from != attrUserID_To)
									{
										// Initiator has to be called first. First call is to recipient. Buffer message...
										Logger.LogInfo(this, nameof(SendVoIPCall), "", "Call to initiator='{0}'({1}) not (yet) established and conference not created. Buffering call to recipient '{2}'({3})...",
											username_from, attrUserID_from, strUsername_To, attrUserID_To);

										VoIPConferenceManager.Instance.BufferMessageForConference(ticketid, xmlMessage);

										return;
									}


									XmlDocument xmlVoiceXml = new XmlDocument();
									xmlVoiceXml.LoadXml(voiceXml);

									// A sender ID of zero or less leaves the conference without an
									// initiator.
									conference = new VoIPConference(VoIPClient, ticketid)
									{
										InitiatorID = attrUserID_from > 0 ? attrUserID_from : (int?)null
									};

									conference.OnConferenceCompleted += this.Conference_OnConferenceCompleted;
									conference.OnVoIPCallJoined += this.Conference_OnVoIPCallJoined;
									conference.LoadVoiceXml(xmlVoiceXml);

									VoIPConferenceManager.Instance.BufferNewConference(conference);
									conference.Start();

									Logger.LogInfo(this, nameof(SendVoIPCall), "", "New VoIP Conference with ID={0} created.", conference.ID.ToString());
								}
								else if ((confOptions & EAConferenceOptions.WaitForInitiator) > 0)
								{
									// Buffering also applies while an existing conference has no
									// calls yet and this recipient is not its initiator.
									if (conference.GetCurrentNumberOfCalls() == 0 && conference.InitiatorID != attrUserID_To)
									{
										// The initiator has to be called first. Buffer message...
										var username_from = xmlMessage.GetNodeValue(XPaths.MM_HEADER_USERNAME);
										Logger.LogInfo(this, nameof(SendVoIPCall), "", "Call to initiator='{0}'({1}) of VoIP Conference with ID={2} not (yet) established. Buffering call to recipient '{3}'({4})...",
											username_from, conference.InitiatorID, conference.ID.ToString(), strUsername_To, attrUserID_To);

										VoIPConferenceManager.Instance.BufferMessageForConference(ticketid, xmlMessage);

										return;
									}
								}
							}
						}
					}
				}

				// A missing or unparsable callmode gives Separate.
				var MultipleDestCallMode = xmlMessage.GetNodeValue(XPaths.MM_HEADER + "/@callmode").ParseToEnum(MultipleDestinationsCallMode.Separate);


				if (string.IsNullOrEmpty(strFilePath) == false)
				{
					strFilePath = strFilePath.Trim(" \r\n\t".ToCharArray());
				}

				List<SIPUserAddress> destinations = new List<SIPUserAddress>();

				// Empty entries between semicolons are dropped, so "a;;b" gives two destinations.
				string[] addresses = dest_to.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

				foreach (string sAddress in addresses)
				{
					string addr = sAddress;

					foreach (NumberTransform transform in this.NumberTransforms)
					{
						try
						{
							string newaddress = addr;

							try
							{
								// An invalid pattern is retried as a literal match. With pattern
								// "^0" and replacement "9", "0123" becomes "9123".
								newaddress = Regex.Replace(addr, transform.RegEx, transform.Replacement);
							}
							catch (ArgumentException aex)
							{
								// Try again with simple string replacement
								Logger.LogWarn(this, nameof(SendVoIPCall), Name, "Number Transform '{0}' is not a valid regular expression '{1}': {2}. Trying again with simple string replacement....", transform.Name, transform.RegEx, Logger.FormatExceptionLogString(aex));
								newaddress = Regex.Replace(addr, Regex.Escape(transform.RegEx), transform.Replacement);
							}

							if (addr != newaddress)
							{
								Logger.LogInfo(this, nameof(SendVoIPCall), Name, "Transforming call address from {0} to {1}. (Number Transform: {2})", addr, newaddress, transform.Name);
								addr = newaddress;
								// Stops after the first transform that changes the address, so
								// transforms never chain.
								break;
							}
						}
						catch (Exception ex)
						{
							// Any other error in a transform is logged and the next transform is
							// tried with the address unchanged.
							Logger.LogError(this, nameof(SendVoIPCall), Name, "Error transforming call address by number transform '{0}' with regular expression '{1}': {2}", transform.Name, transform.RegEx, Logger.FormatExceptionLogString(ex));
						}
					}

					SIPUserAddress addressUri = SIPUserAddress.Parse(addr, this.VoIPServerHostNameOrIP);

					if (string.IsNullOrEmpty(addressUri.DisplayName))
					{
						addressUri.DisplayName = addressUri.Address.UserName;
					}

					destinations.Add(addressUri);
				} 

				// Destinations already in this conference through this connection's outbound calls
				// are dropped with a "delivered" status. If an EATicketID exists, an inbound
				// message from that destination is also sent with the body "<ticket>: 1".
				if (conference != null)
				{
					// Iterates over a copy, so removing from the list inside the loop is allowed.
					var destinationArray = destinations.ToArray();

					for (int i = 0; i < destinationArray.Length; i++)
					{
						var dest = destinationArray[i];

						bool destInConferenceAlready = false;
						lock (m_listVoIPCallsOutbound)
						{
							destInConferenceAlready = this.m_listVoIPCallsOutbound.Any(call =>
							{
								return call.VoIPConference == conference && call.Destinations.Any(d => d.Equals(dest, true));
							});
						}

						if (destInConferenceAlready)
						{
							Logger.LogWarn(this, nameof(SendVoIPCall), Name, "Destination {0} is already participant of the conference. No call will be made.", dest.ToString());
							destinations.Remove(dest);
							VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "delivered", 0, StringTable.MSG_STATUS_USER_ALREADY_IN_CONFERENCE);

							string eaTicketID = eaSpecificMetaInfos["EATicketID"];

							if (string.IsNullOrEmpty(eaTicketID) == false)
							{
								CXMLMessage xmlMessageInfo = CXMLMessage.CreateUserMessage();
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_SUBTYPE, XMLMessageSubTypes.INBOUND);
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_TO, "");
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_USERNAME, strUsername_To);
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_USERID, attrUserID_To);
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_FROM, VoIPCall.CreateAddressForMMMessage(dest));
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_SERVICE_FROM, this.VoIPModuleMain.GetServiceFrom(this));
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_TIMESTAMP, DateTime.UtcNow);
								xmlMessageInfo.PutNode(XPaths.MM_HEADER_SERVICE_FROM_GUID, this.ServiceID.ToString());
								xmlMessageInfo.PutNode(XPaths.MM_BODY, $"{eaTicketID}: 1");
								VoIPMainModule.Instance.SendMessage(xmlMessageInfo);
							}
						}
					}

					// Nothing is dialed when every destination is already in the conference.
					if (destinations.Count == 0)
					{
						return;
					}
				}

				MessageContext messageContext = new MessageContext()
				{
					Text = strText,
					XmlMessage = xmlMessage,
					Attachments = strFilePath,
					AlertNotificationInfo = alertNotificationInfo
				};

				// When merged into an open alert call to the same destination, no new call is
				// made.
				if (AddMessageToExistingCall(messageContext))
				{
					return;
				}

				VoIPCall voipCall = new VoIPCall(this, messageContext)
				{
					VoiceXml = voiceXml,
					CallTransferInfo = callTransferInfo,
					VoIPConference = conference,
					UserID = attrUserID_To,
					UserName = strUsername_To,
					UserFullName = UserFullName_to,
					Destinations = destinations
				};

				// A new alert call is put into combined mode so later alerts for the same
				// destination can join it.
				if (this.CombineAlertCalls && !string.IsNullOrEmpty(this.m_strVoiceXmlCombineAlertCalls))
				{
					if (messageContext.AlertNotificationInfo?.Type == AlertNotificationType.AlertCall)
					{
						voipCall.StartCombinedProcessing(this.m_strVoiceXmlCombineAlertCalls);
					}
				}

				// The transfer is linked to this call before dialing.
				if (callTransferInfo != null)
				{
					callTransferInfo.SetDestinationCall(voipCall);
				}

				// init call
				try
				{
					// The call is listed before dialing starts, so the limits count it at once and
					// OnCallDroped can find it. Dialing runs on a worker task and this method
					// returns immediately.
					voipCall.Init();

					// call
					lock (m_listVoIPCallsOutbound)
					{
						m_listVoIPCallsOutbound.Add(voipCall);
					}

					Task.Run(() => this.SendVoIPCallAsync(voipCall, MultipleDestCallMode));
				}
				catch (Exception ex)
				{
					Logger.LogError(this, "SendVoIPCall", Name, Logger.FormatExceptionLogString(ex));
					VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "failed", -1, ex.Message);
					// Raising the drop lets OnCallDroped run the usual cleanup even though the
					// call never started.
					voipCall.RaiseOnCallDroped();
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "SendVoIPCall", Name, Logger.FormatExceptionLogString(ex));
				VoIPMainModule.Instance.SendStatusMessage(xmlMessage, "failed", -1, ex.Message);
			}
		}

		/// <summary>
		/// Dialing strategy follows the destination count. Failures become status replies: the
		/// "Proceeding Timeout" and "Call Timeout" messages and a SIP 480 response become
		/// "failed_final" with their own status codes, and everything else stays "failed" with code
		/// -1.
		/// </summary>
		private async Task SendVoIPCallAsync(VoIPCall call, MultipleDestinationsCallMode callMode)
		{
			try
			{
				var destinations = call.Destinations;
				if (destinations.Count == 1)
				{
					call.InitiateCall(destinations.First());
				}
				else if (destinations.Count == 2)
				{
					if (callMode == MultipleDestinationsCallMode.TransferAttended)
					{
						call.TransferAttended(destinations.First(), destinations.Last());
					}
					else if (callMode == MultipleDestinationsCallMode.TransferUnattended)
					{
						call.TransferUnattended(destinations.First(), destinations.Last());
					}
					else
					{
						call.MakeConference(destinations);
					}
				}
				else
				{
					call.MakeConference(destinations);
				}
			}
			catch (Exception ex)
			{
				int statusCode = -1;
				string strStatusDescr = ex.Message;
				string strStatus = "failed";

				if (ex is TimeoutException)
				{
					switch (strStatusDescr)
					{
						case "Proceeding Timeout":
							{
								strStatus = "failed_final";
								strStatusDescr = StringTable.MESSAGE_STATUS_PROCEEDING_TIMEOUT;
								statusCode = 11121;
								break;
							}
						case "Call Timeout":
							{
								strStatus = "failed_final";
								strStatusDescr = StringTable.MESSAGE_STATUS_CALL_TIMEOUT;
								statusCode = 11151;
								break;
							}
					}
				}
				else if (ex is SIPNegativeResponseException)
				{
					var sipnresException = ex as SIPNegativeResponseException;

					if (sipnresException?.Response?.Status != null)
					{
						if ((int)sipnresException.Response.Status.SIPStatusCode == 480)
						{
							// Temporary Unavailable
							strStatus = "failed_final";
							statusCode = 11151;
						}
					}
				}

				// Timeouts are expected outcomes and are not logged as errors.
				if (!(ex is TimeoutException))
				{
					Logger.LogError(this, "SendVoIPCall", Name, Logger.FormatExceptionLogString(ex));
				}

				call.MessageContext.SendStatusMessage(strStatus, statusCode, strStatusDescr);
				call.RaiseOnCallDroped();
			}

			// No await comes before this line, so the body runs synchronously on the task started
			// by the caller.
			await Task.FromResult(true);
		}

		/// <summary>
		/// When the module cannot handle inbound events, the invite is ignored so another active
		/// instance answers it. Otherwise handling moves to a worker task, and the invite callback
		/// returns at once.
		/// </summary>
		private void OnIncomingCall(SIPServerTransactionInvite inviteTransaction)
		{
			if (!this.VoIPModuleMain.CanHandleInboundEvents)
			{
				Logger.LogInfo(this, nameof(OnIncomingCall), this.Name, "This instance is supended. The incomming call from {0} will be ignored. The active instance will accept the call.", inviteTransaction.InitialInviteRequest.From.UserAddress.ToString());
				return;
			}

			// Handle incoming calls in another thread
			Task.Run<bool>(() => this.OnIncomingCallAsync(inviteTransaction));
		}

		/// <summary>
		/// Over the limit, the call is counted as declined, refused with Busy Here and reported as
		/// a warning. Otherwise a call without a message context is set up with the menu chosen for
		/// the dialed user name, initialized before accepting, listed and then handled.
		/// </summary>
		private async Task<bool> OnIncomingCallAsync(SIPServerTransactionInvite inviteTransaction)
		{
			VoIPCall voipCall = null;

			try
			{
				if (!this.IsNewInboundCallAllowed())
				{
					this.m_nDeclinedCallsInbound++;

					this.VoIPClient.DeclineIncommingCall(inviteTransaction, Messaging.SIP.Constants.SIPStatusCodes.Busy_Here);

					string warnMessage = string.Format(StringTable.INFOMSG_WARN_REJECT_INBOUND_CALL, inviteTransaction.InitialRequest.From.UserAddress.ToString());
					this.VoIPModuleMain.SendInfoMessage(this, "warning", warnMessage, Evtaria.Xml.InfoMessages.ErrorCodes.Messaging.RejectInboundBecauseBusy);

					return await Task.FromResult(false);
				}

				voipCall = new VoIPCall(this, null)
				{
					VoiceXml = this.GetVoiceXMLForIncomingCall(inviteTransaction)
				};

				voipCall.Init();

				SIPVoIPSession newSession = this.VoIPClient.AcceptIncommingCall(inviteTransaction);

				string strMsg = string.Format(StringTable.INFOMSG_INFO_INBOUND_CALL, inviteTransaction.InitialRequest.From.UserAddress.ToString());
				this.VoIPModuleMain.SendInfoMessage(this, "information", strMsg, 12000);

				lock (m_listVoIPCallsInbound)
				{
					m_listVoIPCallsInbound.Add(voipCall);
				}

				voipCall.HandleCall(newSession);

				strMsg = string.Format(StringTable.INFOMSG_INFO_INBOUND_CALL_HANDLED, inviteTransaction.InitialRequest.From.UserAddress.ToString());
				this.VoIPModuleMain.SendInfoMessage(this, "information", strMsg, 12000);

				return await Task.FromResult(true);
			}
			catch (Exception ex)
			{
				string strError = string.Format(StringTable.INFOMSG_ERROR_HANDLING_INBOUND_CALL, inviteTransaction.InitialRequest.From.UserAddress.ToString());
				this.VoIPModuleMain.SendInfoMessage(this, "error", strError, Evtaria.Xml.InfoMessages.ErrorCodes.Messaging.ReceivedMessageProcessingFailed);

				this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this);

				// The session is released and the drop raised, so the call is removed from the
				// list through OnCallDroped.
				this.VoIPClient.CleanUpAfterVoipSession(voipCall.VoIPSession);
				voipCall.RaiseOnCallDroped();

				return await Task.FromResult(false);
			}
		}

		/// <summary>
		/// Removes a finished call from its list. An outbound call that still has unprocessed
		/// merged alert messages is cloned and dialed again one-to-one, and that path returns
		/// without queue statistics. All exceptions are swallowed, so a failure here stops nothing.
		/// </summary>
		internal void OnCallDroped(VoIPCall voipCall)
		{
			try
			{
				// It might be dropped before init completed.
				if (voipCall == null)
				{
					return;
				}

				voipCall.Exit();

				bool hasRepeatedCall = false;

				// Unregister call
				lock (m_listVoIPCallsOutbound)
				{
					if (m_listVoIPCallsOutbound.Contains(voipCall))
					{
						m_nProcessedCallsOutbound++;
						m_listVoIPCallsOutbound.Remove(voipCall);
						// Despite its name, the flag is set for every outbound call found in the
						// list; re-dialing depends on the check below.
						hasRepeatedCall = true;
					}
				}

				if (hasRepeatedCall)
				{
					if (voipCall.HasMessagesToProcess(true))
					{
						Logger.LogInfo(this, "OnCallDroped", voipCall.CallID, "Call dropped but not all alert messages processed. Re-Calling the user " + voipCall.UserName + "...");

						VoIPCall newVoIPCall = voipCall.Clone();
						newVoIPCall.Init();

						lock (m_listVoIPCallsOutbound)
						{
							m_listVoIPCallsOutbound.Add(newVoIPCall);
						}

						Task.Run(() => this.SendVoIPCallAsync(newVoIPCall, MultipleDestinationsCallMode.Separate));
						return;
					}
				}
				else
				{
					lock (m_listVoIPCallsInbound)
					{
						if (m_listVoIPCallsInbound.Contains(voipCall))
						{
							m_nProcessedCallsInbound++;
							m_listVoIPCallsInbound.Remove(voipCall);
						}
					}
				}

				// Adds the current stored-message count to the period sum; the report divides it
				// by the number of drops.
				m_nQueuedCallsOutbound += MessagesStored;
				m_nQueuedCallsOutboundDivisor++;
			}
			catch
			{ }
		}

		/// <summary>
		/// Calls are copied out and the lists cleared under their locks, then dropped outside them.
		/// If dropping leads back to OnCallDroped, the call is in neither list, so it is neither
		/// counted as processed nor re-dialed.
		/// </summary>
		private void DropAllCalls()
		{
			List<VoIPCall> callsToDrop = new List<VoIPCall>();

			lock (m_listVoIPCallsInbound)
			{
				callsToDrop.AddRange(this.m_listVoIPCallsInbound);
				this.m_listVoIPCallsInbound.Clear();
			}

			lock (m_listVoIPCallsOutbound)
			{
				callsToDrop.AddRange(this.m_listVoIPCallsOutbound);
				this.m_listVoIPCallsOutbound.Clear();
			}

			foreach (VoIPCall call in callsToDrop)
			{
				call.DropCall();
			}
		}
		/// <summary>
		/// Runs once per conference because the handler is detached first. The buffered messages
		/// are taken under the manager lock and fed back into the main module's message handling,
		/// where SendVoIPCall now finds the existing conference.
		/// </summary>
		internal void Conference_OnVoIPCallJoined(VoIPCall voipCall)
		{
			voipCall.VoIPConference.OnVoIPCallJoined -= this.Conference_OnVoIPCallJoined;

			List<CXMLMessage> messages = null;

			lock (VoIPConferenceManager.Instance)
			{
				messages = VoIPConferenceManager.Instance.GetAndClearMessageBufferForConference(voipCall.VoIPConference.ID);
			}

			foreach (var message in messages)
			{
				var username_to = message.GetNodeValue(XPaths.MM_HEADER_USERNAME_TO);
				var attrUserID_to = message.GetNodeIntValue(XPaths.MM_HEADER_USERID_TO);

				Logger.LogInfo(this, nameof(SendVoIPCall), "", "Recipient='{0}'({1}) of VoIP Conference with ID={2} will be called now...", username_to, attrUserID_to, voipCall.VoIPConference.ID);

				// Recall this message. Now, conference exists...
				this.MainModule.HandleXMLMessage(message);
			}
		}

		/// <summary>
		/// Detaches both handlers so the finished conference no longer calls back into this
		/// service.
		/// </summary>
		private void Conference_OnConferenceCompleted(VoIPConference conference, ConferenceCompletedStates state)
		{
			conference.OnVoIPCallJoined -= this.Conference_OnVoIPCallJoined;
			conference.OnConferenceCompleted -= this.Conference_OnConferenceCompleted;
		}

		/// <summary>
		/// Only alert calls with a positive user ID qualify; the search for an open call to the
		/// destination goes through the main module.
		/// </summary>
		private bool IsAlertCallToDestinationInProgress(CXMLMessage message)
		{
			var alertInfo = AlertNotificationInfo.FromXmlMessage(message);

			if (alertInfo == null || alertInfo.Type != AlertNotificationType.AlertCall)
			{
				return false;
			}

			if (alertInfo?.UserID > 0 && this.VoIPModuleMain.FindOpenAlertCallByDestination(alertInfo.To) != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the first outbound alert call whose alert destination matches, ignoring case; an
		/// empty destination matches nothing.
		/// </summary>
		internal VoIPCall FindOpenAlertCallByDestination(string to)
		{
			if (string.IsNullOrEmpty(to))
			{
				return null;
			}

			lock (this.m_listVoIPCallsOutbound)
			{
				return this.m_listVoIPCallsOutbound.FirstOrDefault(c => to.Equals(c.AlertNotificationInfo?.To, StringComparison.CurrentCultureIgnoreCase) && c.AlertNotificationInfo?.Type == AlertNotificationType.AlertCall);
			}

		}

		/// <summary>
		/// Needs CombineAlertCalls, an alert-call message and loaded combining VoiceXML. The open
		/// call is searched through the main module, so a call on another connection can take the
		/// message.
		/// </summary>
		private bool AddMessageToExistingCall(MessageContext messageContext)
		{
			// Combine Alerts to Phone
			if (!this.CombineAlertCalls)
			{
				return false;
			}

			if (messageContext.AlertNotificationInfo?.Type == AlertNotificationType.AlertCall)
			{
				if (string.IsNullOrWhiteSpace(this.m_strVoiceXmlCombineAlertCalls))
				{
					Logger.LogWarn(this, nameof(SendVoIPCall), this.Name, "Could not combine new alert infos with existing call. Voice XML for combining alert calls is invalid.");
					return false;
				}

				VoIPCall voipCall = this.VoIPModuleMain.FindOpenAlertCallByDestination(messageContext.AlertNotificationInfo.To);

				if (voipCall != null)
				{
					Logger.LogInfo(this, nameof(SendVoIPCall), this.Name, $"Alert call for user {voipCall.UserName} ({voipCall.UserID}) already in progress, combining existing call with new alert infos of alert {messageContext.AlertNotificationInfo.AlertID}...");

					voipCall.AddMessageToProcess(messageContext, this.m_strVoiceXmlCombineAlertCalls);

					Logger.LogInfo(this, nameof(SendVoIPCall), this.Name, "New alert infos successfully combined with existing call to user.");
					return true;
				}	
			}

			return false;
		}

		#endregion

		#region TTS Features Helper

		/// <summary>
		/// One XmlDocument is reused: each Load replaces its content before InnerXml is read. A
		/// file that cannot be found gives an empty path whose Load fails, and any failure becomes
		/// a ModuleException that stops Init.
		/// </summary>
		private void InitializeVoiceXml()
		{
			var xmlDocument = new XmlDocument();

			try
			{
				var baseVoiceXmlPath = GetVoiceXMLFilePath(this.VoiceXmlFile, null);

				xmlDocument.Load(baseVoiceXmlPath);

				this.m_strVoiceXmlIncomingCall = xmlDocument.InnerXml;

				foreach (var mapping in this.VoiceXmlPerDestination)
				{
					var voiceXmlPath = GetVoiceXMLFilePath(mapping.VoiceXmlFile, null);

					xmlDocument.Load(voiceXmlPath);

					mapping.VoiceXml = xmlDocument.InnerXml;
				}

				if (this.CombineAlertCalls)
				{
					// The combining menu is looked up in the "CombineAlerts" subdirectory of each
					// VoiceXML directory.
					var combineAlertVoiceXml = GetVoiceXMLFilePath(this.CombineAlertCallsVoiceXmlFile, "CombineAlerts");

					xmlDocument.Load(combineAlertVoiceXml);

					this.m_strVoiceXmlCombineAlertCalls = xmlDocument.InnerXml;
				}
			}
			catch (Exception ex)
			{
				throw ex.ToModuleException(string.Empty);
			}
		}

		/// <summary>
		/// Each directory is searched in order, the localized name before the plain one, and the
		/// first existing file wins; "" means nothing was found. A culture of "fr-FR" turns
		/// "Inbound.vxml" into "Inbound_fr-FR.vxml"; a failed culture lookup is logged and only the
		/// plain name is tried.
		/// </summary>
		private string GetVoiceXMLFilePath(string strFileName, string subDirName = null)
		{
			string strLocalizedFileName = strFileName;

			string strCultureName = "";
			try
			{
				strCultureName = VoIPMainModule.Instance.CultureAlertTexts.Name;
			}
			catch (Exception ex)
			{
				this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Warning, ExceptionFlags.WriteEventLogEntry, this);
			}

			if (!string.IsNullOrEmpty(strCultureName))
			{
				// Try to use localized file i.e. for culture "de-DE": "VoiceXMLMenu_de-DE.xml" instead of "VoiceXMLMenu.xml"

				string strExtension = Path.GetExtension(strFileName);

				strLocalizedFileName = Path.GetFileNameWithoutExtension(strFileName);
				strLocalizedFileName = string.Format("{0}_{1}", strLocalizedFileName, strCultureName);


				if (!string.IsNullOrEmpty(strExtension))
				{
					strLocalizedFileName += strExtension;
				}
			}

			var voiceXmlDirectories = this.VoIPModuleMain.GetVoiceXmlDirectories();

			foreach (var baseDictionary in voiceXmlDirectories)
			{
				var directory = string.IsNullOrWhiteSpace(subDirName) ? baseDictionary : Path.Combine(baseDictionary, subDirName);

				string fullpath = Path.Combine(directory, strLocalizedFileName);

				if (File.Exists(fullpath))
				{
					return fullpath;
				}

				fullpath = Path.Combine(directory, strFileName);

				if (File.Exists(fullpath))
				{
					return fullpath;
				}
			}
			
			return "";
		}

		/// <summary>
		/// Matches the dialed user name from the To header against each mapping's pattern in order;
		/// the first match wins. Invalid patterns are retried as literal text, a mapping that
		/// throws is skipped, and an unreadable To header or no match gives the default menu.
		/// </summary>
		private string GetVoiceXMLForIncomingCall(global::Evtaria.Messaging.SIP.Transactions.SIPServerTransactionInvite inviteTransaction)
		{
			if (this.VoiceXmlPerDestination.Length == 0)
			{
				return m_strVoiceXmlIncomingCall;
			}

			string addr = null;

			try
			{
				addr = inviteTransaction.InitialInviteRequest.To.UserAddress.Address.UserName;
			}
			catch (Exception ex)
			{
				this.Logger.LogError(this, nameof(GetVoiceXMLForIncomingCall), this.Name, "Error in destination address. Using default menu ({0}): {1}", this.VoiceXmlFile, Logger.FormatExceptionLogString(ex));
				return m_strVoiceXmlIncomingCall;
			}

			foreach (VoiceXmlMapping mapping in this.VoiceXmlPerDestination)
			{
				try
				{
					bool isMatch = false;

					try
					{
						isMatch = Regex.Match(addr, mapping.RegEx).Success;
					}
					catch (ArgumentException aex)
					{
						// Try again with simple string replacement
						Logger.LogWarn(this, nameof(GetVoiceXMLForIncomingCall), Name, "Regex '{0}' is not a valid regular expression: {1}. Trying again with simple string replacement....", mapping.RegEx, Logger.FormatExceptionLogString(aex));
						isMatch = Regex.Match(addr, Regex.Escape(mapping.RegEx)).Success;
					}

					if (isMatch)
					{
						this.Logger.LogInfo(this, nameof(GetVoiceXMLForIncomingCall), this.Name, "Matching VXml inbound menu found: {0}.", mapping.VoiceXmlFile);

						return mapping.VoiceXml;
					}
				}
				catch (Exception ex)
				{
					this.Logger.LogError(this, nameof(GetVoiceXMLForIncomingCall), this.Name, "Error matching call address by RegEx of the VoiceXML mapping '{0}': {1}", mapping.RegEx, Logger.FormatExceptionLogString(ex));
				}
			}

			this.Logger.LogInfo(this, nameof(GetVoiceXMLForIncomingCall), this.Name, "No matching VXml inbound menu found by caller address. Using default menu ({0}).", this.VoiceXmlFile);

			return m_strVoiceXmlIncomingCall;
		}

		/// <summary>
		/// The file must have only &lt;word&gt; children under the root, each holding only
		/// &lt;original&gt; and &lt;replacement&gt; with non-empty text. Any other element or an
		/// empty value throws. A repeated original also throws from Dictionary.Add, and mappings
		/// read before the failure remain.
		/// </summary>
		private void InitializeTTSWordMappings()
		{
			this.WordMappingCollection.Clear();

			string basePath = Path.Combine(this.VoIPModuleMain.BaseDirectory, this.MappingFileName);

			XmlDocument xmlMapping = new XmlDocument();

			if (!File.Exists(basePath))
			{
				basePath = Path.Combine(this.VoIPModuleMain.BaseDirectory, "DefaultMapping.xml");
			}

			xmlMapping.Load(basePath);

			XmlElement xmlRoot = xmlMapping.DocumentElement;

			foreach (XmlNode xmlNode in xmlRoot.ChildNodes)
			{
				if (xmlNode.Name != "word")
				{
					throw new ApplicationException(string.Format("Unexpected element in mapping file found: {0}", xmlNode.Name));
				}

				string original = "";
				string replacement = "";

				foreach (XmlNode xmlChildNode in xmlNode.ChildNodes)
				{
					if (xmlChildNode.Name == "original")
					{
						original = xmlChildNode.InnerText;
					}
					else if (xmlChildNode.Name == "replacement")
					{
						replacement = xmlChildNode.InnerText;
					}
					else
					{
						throw new ApplicationException(string.Format("Unexpected element in mapping file found: {0}", xmlChildNode.Name));
					}
				}

				if (original == null || replacement == null || original.Length == 0 || replacement.Length == 0)
				{
					throw new ApplicationException("The data required to map a word is incomplete.");
				}

				this.WordMappingCollection.Add(original, replacement);
			}
		}

		/// <summary>
		/// Each pair is applied in turn to the result of the previous one with case-sensitive
		/// replacement; "km" mapped to "kilometres" turns "5 km" into "5 kilometres".
		/// </summary>
		internal void ApplyTTSWordMappings(ref string strText)
		{
			foreach (string szTmp in this.WordMappingCollection.Keys)
			{
				strText = strText.Replace(szTmp, this.WordMappingCollection[szTmp]);
			}
		}

		#endregion

		#region XML Helper Method

		/// <summary>
		/// Returns null instead of throwing when the node cannot be read.
		/// </summary>
		protected static string GetNodeValue(CXMLMessage xmlMessage, string strXPath)
		{
			try
			{
				return xmlMessage.GetNodeValue(strXPath);
			}
			catch (Exception)
			{
				return null;
			}
		}


		/// <summary>
		/// Subject, body and voice XML are converted from Unicode hex to text. The voice XML is
		/// written back as raw XML, so it becomes elements again rather than escaped text. Any
		/// failure is wrapped in a ModuleException.
		/// </summary>
		private void PerformUnicodeDecoding(ref CXMLMessage message)
		{
			try
			{
				string strBuffer = string.Empty;
				UnicodeHelper objUh = new UnicodeHelper();

				// get and decode data from msg_header->subject
				strBuffer = message.GetNodeValue(
					XPaths.MM_HEADER_SUBJECT);
				strBuffer = objUh.UnicodeHexToText(strBuffer);
				// encode and put data into msg_header->subject
				message.SetNodeValue(
					XPaths.MM_HEADER_SUBJECT,
					strBuffer);

				// get and decode data from msg_body
				strBuffer = message.GetNodeValue(
					XPaths.MM_BODY);
				strBuffer = objUh.UnicodeHexToText(strBuffer);
				// encode and put data into msg_body
				message.SetNodeValue(
					XPaths.MM_BODY,
					strBuffer);

				// get and decode data from <vxml/>
				strBuffer = message.GetNodeValue(
					XPaths.MM_VOICE_XML);
				strBuffer = objUh.UnicodeHexToText(strBuffer);
				// encode and put data into <vxml/>
				message.PutRawXml(
					XPaths.MM_VOICE_XML,
					strBuffer);
			}
			catch (Exception ex)
			{
				throw new ModuleException(StringTable.LOG_ERROR_UNICODE_DECODE, ex);
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// The "sip:" check ignores case: "SIP:100" stays unchanged and "100" becomes "sip:100".
		/// </summary>
		static private string AddSipPrefix(string strAddress)
		{
			if (!strAddress.StartsWith("sip:", StringComparison.InvariantCultureIgnoreCase))
			{
				return "sip:" + strAddress;
			}
			return strAddress;
		}

		/// <summary>
		/// "SIP:100" and "sip:100" both become "100".
		/// </summary>
		static private string RemoveSipPrefix(string strAddress)
		{
			if (strAddress.StartsWith("sip:", StringComparison.InvariantCultureIgnoreCase))
			{
				return strAddress.Substring(4);
			}
			return strAddress;
		}

		/// <summary>
		/// Does nothing while a timer exists. The first report comes two minutes after start and
		/// then every two minutes; the period matches the duration used in the report.
		/// </summary>
		private void StartReportingTimer()
		{
			if (m_timerReporting != null)
			{
				return;
			}

			TimeSpan activationPeriod = new TimeSpan(0, 2, 0); // 2 Min

			m_timerReporting = new System.Threading.Timer(CalculateProcessingReport, this, activationPeriod, activationPeriod);
		}

		private void StopReportingTimer()
		{
			if (m_timerReporting == null)
			{
				return;
			}

			m_timerReporting.Dispose();
			m_timerReporting = null;
		}

		/// <summary>
		/// Call counts are read before taking the lock because each takes its own list lock.
		/// Example: three drops with 4, 6 and 8 stored messages average 18 / 3 = 6. Integer
		/// division makes 6 / 2 = 3 per minute, below the limit of 5. At least 12 queued (6 per
		/// minute) or 6 declined (3 per minute) trigger a warning.
		/// </summary>
		private void CalculateProcessingReport(object target)
		{
			int currentOutboundCalls = this.NumberOfCurrentOutboundCalls;
			int currentInboundCalls = this.NumberOfCurrentInboundCalls;

			lock (this)
			{
				if (m_nQueuedCallsOutboundDivisor > 0)
				{
					m_nQueuedCallsOutbound = m_nQueuedCallsOutbound / m_nQueuedCallsOutboundDivisor;
				}
				else
				{
					m_nQueuedCallsOutbound = 0;
				}

				// Must match the timer period in StartReportingTimer, or the per-minute rates are
				// wrong.
				var duration = 2;

				string strInfoMessage =
					string.Format(StringTable.PROCESSING_REPORT_PATTERN, duration, m_nProcessedCallsOutbound, m_nProcessedCallsInbound, m_nQueuedCallsOutbound, m_nDeclinedCallsInbound, currentInboundCalls, currentOutboundCalls);

				this.Logger.LogInfo(this, nameof(CalculateProcessingReport), this.Name, strInfoMessage);

				if ((m_nQueuedCallsOutbound / duration) > 5) // per Minute
				{
					string warnMessage = string.Format(StringTable.WARN_TOO_MUCH_CALLS_QUEUED, m_nQueuedCallsOutbound, duration);
					this.VoIPModuleMain.SendInfoMessage(this, "warning", warnMessage, 3005);

					this.Logger.LogWarn(this, nameof(CalculateProcessingReport), this.Name, warnMessage);
				}

				if ((m_nDeclinedCallsInbound / duration) > 2) // per Minute
				{
					string warnMessage = string.Format(StringTable.WARN_TOO_MUCH_CALLS_DECLINED, m_nDeclinedCallsInbound, duration);
					this.VoIPModuleMain.SendInfoMessage(this, "warning", warnMessage, 3005);

					this.Logger.LogWarn(this, nameof(CalculateProcessingReport), this.Name, warnMessage);
				}

				// Every counter restarts for the next period.
				m_nProcessedCallsOutbound = 0;
				m_nProcessedCallsInbound = 0;
				m_nDeclinedCallsInbound = 0;
				m_nQueuedCallsOutbound = 0;
				m_nQueuedCallsOutboundDivisor = 0;
			}
		}

		#endregion

		#region IService Overrides

		/// <summary>
		/// Marks the service OK and notifies the base service of the successful access.
		/// </summary>
		public void ReportSuccessfulConnectionAccess()
		{
			SetStatus(ServiceStatuses.OK);
			this.HandleSuccessfulConnectionAccess();
		}

		/// <summary>
		/// Downgrades only OK or Starting to UnknownError, so a more specific error status stays
		/// visible.
		/// </summary>
		public void ReportFailedConnectionAccess(Exception ex)
		{
			if (Status == ServiceStatuses.OK || Status == ServiceStatuses.Starting)
			{
				SetStatus(ServiceStatuses.UnknownError);
			}


			this.HandleFailedConnectionAccess(ex, false);
		}

		#endregion
	}
}
