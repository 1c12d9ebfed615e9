/*
 * Connects one messaging account through the Microsoft.Rtc collaboration library and uses it to
 * deliver queued XML alert messages as instant messages or voice calls, to accept incoming audio
 * and IM calls, and to track the presence of configured contacts. Startup is an asynchronous chain
 * in which each completion callback starts the next step: platform startup, endpoint registration,
 * local presence subscription and publication, and finally the point where initialization is
 * reported finished and remote presence and reporting timers start. Shutdown runs a mirrored chain
 * from deleting local presence through endpoint termination to platform shutdown. Steps report
 * progress through the base class initialization, uninitialization or connection-check status
 * objects and map failures onto ServiceStatuses, which SetStatus turns into a service health.
 * Active voice calls live in two locked lists that feed the call counts, the capacity limits and a
 * ten-minute processing report.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Evtaria.Common;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Timer;
using Evtaria.Common.Unicode;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.Communication;
using Evtaria.Modules.OcsModule.Common;
using Evtaria.Modules.OcsModule.Data;
using Evtaria.Modules.OcsModule.Exceptions;
using Evtaria.Telephony;
using Evtaria.Xml;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Signaling;

namespace Evtaria.Modules.OcsModule {
    /// <summary>
    /// Subservice driven by the communication service base. The base calls Initialize,
    /// Uninitialize, CheckConnectionHealth and HandleMessage, and this class answers through the
    /// inherited status objects (InitializatonStatus, UninitializatonStatus, ConnectionCheckStatus)
    /// rather than through return values, because its settings request asynchronous handling for
    /// all three operations.
    /// </summary>
    public class OcsSubService : CommunicationSubService {
        #region public enums
        /// <summary>
        /// Fine-grained state of this connection. SetStatus maps each value to a ServiceHealths
        /// value and, for errors, to a string-table key. Inactive is forced whenever the service is
        /// not active, whatever value was requested.
        /// </summary>
        public enum ServiceStatuses {
            Unitialized = 0,
            Inactive = 1,
            OK = 2,
            UnknownError = 3,
            Starting = 4,
            ConnectionError = 5,
            AuthenticationError = 6,
            ResponseTimeoutError = 7,
            MessageHandlingDisabled = 8,
            InvalidServerUri = 9,
            InvalidSIPUri = 10
        }
        #endregion

        #region private fields
        /// <summary>
        /// Profile ids whose SIP address could not be turned into a subscription target. An id is
        /// added on its first failure, so the warning and event-log entry in
        /// RemotePresenceSubscribeProc appear once per profile for the life of this object, not
        /// once per hourly pass.
        /// </summary>
        private readonly List<int> m_listInvalidSipProfileIds = new List<int>();
        /// <summary>
        /// Voice calls currently being handled, split by direction. Each list is locked on itself
        /// for every read and write. Entries are added when a call starts and removed by
        /// OnVoiceCallTerminated, and their counts drive the capacity checks and
        /// MessagesProcessing.
        /// </summary>
        private readonly List<VoiceCall> m_listVoiceCallsInbound = new List<VoiceCall>();
        private readonly List<VoiceCall> m_listVoiceCallsOutbound = new List<VoiceCall>();
        /// <summary>
        /// Machine-state presence document (manual="false") carrying the available code. It is
        /// published together with the user-state category at startup and on each connection check,
        /// and deleted on shutdown.
        /// </summary>
        private readonly CustomPresenceCategory m_localPresenceStateMachine = new CustomPresenceCategory(
            "state",
            string.Format(
                "<state xmlns=\"http://schemas.microsoft.com/2006/09/sip/state\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" manual=\"false\" xsi:type=\"machineState\"><availability>{0}</availability></state>",
                Constants.PRESENCE_CODE_AVAILABLE));

        /// <summary>
        /// User-state counterpart (manual="true") with the same availability code. Both categories
        /// share the name "state" and are always published or deleted as a pair.
        /// </summary>
        private readonly CustomPresenceCategory m_localPresenceStateUser = new CustomPresenceCategory(
            "state",
            string.Format(
                "<state xmlns=\"http://schemas.microsoft.com/2006/09/sip/state\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" manual=\"true\" xsi:type=\"userState\"><availability>{0}</availability></state>",
                Constants.PRESENCE_CODE_AVAILABLE));

        /// <summary>
        /// Owner presence of the established endpoint, assigned in InitializeLocalPresence and
        /// again in TerminateLocalPresence. It is null until then, and CheckConnectionHealth and
        /// the publish and delete callbacks all use it.
        /// </summary>
        private LocalOwnerPresence m_localPresence;
        /// <summary>
        /// Incoming audio calls declined since the last report, either because inbound calls are
        /// disabled or because the capacity limit was reached. Reset by CalculateProcessingReport.
        /// </summary>
        private int m_nDeclinedCallsInbound;
        /// <summary>
        /// Per-connection call limit, where -1 means unlimited. It is clamped against the
        /// module-wide limit by CorrectMaxParallelCalls on every read and write of
        /// MaxParallelCalls.
        /// </summary>
        private int m_nMaxParallelCalls = -1;
        /// <summary>
        /// Calls finished since the last report, counted by OnVoiceCallTerminated according to the
        /// list in which the call was found.
        /// </summary>
        private int m_nProcessedCallsInbound;
        private int m_nProcessedCallsOutbound;
        /// <summary>
        /// Running sum of MessagesStored, sampled at each call termination. The report divides it
        /// by m_nQueuedCallsOutboundDivisor to get an average backlog. Example: samples of 4, 6 and
        /// 8 give 18 / 3 = 6.
        /// </summary>
        private int m_nQueuedCallsOutbound;
        /// <summary>
        /// Number of samples added to m_nQueuedCallsOutbound since the last report. Zero means no
        /// call ended, and the report then shows a backlog of 0.
        /// </summary>
        private int m_nQueuedCallsOutboundDivisor;
        /// <summary>
        /// Lines held back for inbound calls out of MaxParallelCalls. When the limit is finite, -1
        /// is corrected to reserve the whole limit. The default is 2.
        /// </summary>
        private int m_nReservedInboundLines = 2;
        /// <summary>
        /// Remote presence view of the endpoint, set by InitializeRemotePresence.
        /// RemotePresenceSubscribeProc returns early while it is null.
        /// </summary>
        private RemotePresence m_remotePresence;
        private string m_strUserUri;
        /// <summary>
        /// Drives RemotePresenceSubscribeProc. It is created with 0 and 3600000 ms (one hour) as
        /// its timing arguments.
        /// </summary>
        private CallbackTimer m_timerRemotePresence;
        /// <summary>
        /// Drives CalculateProcessingReport. It is null while stopped, so StartReportingTimer can
        /// create it again.
        /// </summary>
        private CallbackTimer m_timerReporting;
        /// <summary>
        /// Backing field for Status. It is written only through SetStatus.
        /// </summary>
        private ServiceStatuses m_Status;
        #endregion

        #region Configuration params
        /// <summary>
        /// 1 selects Kerberos, 2 selects NTLM, and any other value allows both. Read once, by
        /// InitializeCollaborationPlatform.
        /// </summary>
        [ConfigurationParam]
        public int AllowedAuthenticationProtocols { get; set; }

        [ConfigurationParam]
        public int CallTimeout { get; set; }

        /// <summary>
        /// 0 uses UserName, UserPassword and UserDomain as explicit credentials. Any other value
        /// uses the default network credentials of the running process.
        /// </summary>
        [ConfigurationParam]
        public int CredentialsType { get; set; }

        /// <summary>
        /// When false, incoming audio calls are declined with a notice, MaxParallelInboundCalls is
        /// 0 and the whole MaxParallelCalls budget goes to outbound calls.
        /// </summary>
        [ConfigurationParam]
        public bool InboundCallsEnabled { get; set; }

        [ConfigurationParam]
        public char InputTerminator { get; set; }

        [ConfigurationParam]
        public int InputTimeout { get; set; }

        /// <summary>
        /// Reading or writing runs CorrectMaxParallelCalls, so the returned value is already
        /// clamped to the module-wide limit. The getter can therefore change the stored field as a
        /// side effect.
        /// </summary>
        [ConfigurationParam]
        public int MaxParallelCalls {
            get {
                CorrectMaxParallelCalls();
                return m_nMaxParallelCalls;
            }
            set {
                m_nMaxParallelCalls = value;
                CorrectMaxParallelCalls();
            }
        }

        /// <summary>
        /// Goes through the same correction as MaxParallelCalls, because the reserved count is
        /// capped by the corrected call limit. Reading it can therefore rewrite this field too.
        /// </summary>
        [ConfigurationParam]
        public int ReservedInboundLines {
            get {
                CorrectMaxParallelCalls();
                return m_nReservedInboundLines;
            }
            set {
                m_nReservedInboundLines = value;
                CorrectMaxParallelCalls();
            }
        }


        /// <summary>
        /// Values greater than 0 are passed to the endpoint settings. A value of 0 or less uses the
        /// UserEndpointSettings constructor without a port.
        /// </summary>
        [ConfigurationParam]
        public int ServerPort { get; set; }

        [ConfigurationParam]
        public string ServerUri { get; set; }

        /// <summary>
        /// 1 selects TCP. 0 and any unrecognised value select TLS.
        /// </summary>
        [ConfigurationParam]
        public int TransportType { get; set; }

        [ConfigurationParam]
        public string TtsEngine { get; set; }

        [ConfigurationParam]
        public int TtsRate { get; set; }

        [ConfigurationParam]
        public string UserDomain { get; set; }

        [ConfigurationParam]
        public string UserName { get; set; }

        /// <summary>
        /// Marked for encrypted storage in the module settings. It is used only when
        /// CredentialsType is 0.
        /// </summary>
        [ConfigurationParam( Encrypt = true )]
        public string UserPassword { get; set; }

        /// <summary>
        /// Setting the URI also derives SipDomain, which is passed along with every address to
        /// SipAddressHelper.ToSipAddress.
        /// </summary>
        [ConfigurationParam]
        public string UserUri {
            get {
                return m_strUserUri;
            }
            set {
                m_strUserUri = value;
                // SipDomain keeps the part from the "@" onward, inclusive: name@host gives
                // "@host", and a value without "@" gives an empty string. The value must not be
                // null, because Contains is called on it directly.
                SipDomain = m_strUserUri.Contains( "@" )
                                ? m_strUserUri.Substring( m_strUserUri.IndexOf( "@", StringComparison.OrdinalIgnoreCase ) )
                                : string.Empty;
            }
        }

        /// <summary>
        /// When true, the alert's priority attribute is converted by
        /// Convert.ToConversationPriority. When false, every conversation is sent with "Normal".
        /// </summary>
        [ConfigurationParam]
        public bool MapAlertSeverityToConversationPriority { get; set; }

        /// <summary>
        /// Base file name of the voice XML used for incoming calls. GetVoiceXmlFilePath adds a
        /// locale suffix and searches two directories for it.
        /// </summary>
        [ConfigurationParam]
        public string VoiceXmlFile { get; set; }

        /// <summary>
        /// Loaded content of the voice XML file, handed to each incoming VoiceCall. It is empty
        /// when the file could not be loaded. It is not a configuration parameter and is rebuilt by
        /// InitializeVoiceXml.
        /// </summary>
        public string VoiceXmlIncomingCall { get; set; }

        /// <summary>
        /// Ordered address rewrite rules applied to each voice call destination in SendVoiceCall.
        /// The first rule that changes an address ends the search for that address. Null skips
        /// rewriting.
        /// </summary>
        [ConfigurationParam]
        public NumberTransform[] NumberTransforms { get; set; }
        #endregion

        #region protected props
        /// <summary>
        /// Active voice calls in both directions; instant messages are not counted. Each list is
        /// locked separately, so the sum comes from two reads rather than one atomic snapshot.
        /// </summary>
        public int NumberOfCurrentCalls {
            get {
                return NumberOfCurrentOutboundCalls + NumberOfCurrentInboundCalls;
            }
        }
        #endregion

        #region private props
        private CollaborationPlatform CollabPlatform { get; set; }

        private LocalEndpoint Endpoint { get; set; }

        /// <summary>
        /// The count is read under the list lock so it does not race with adds and removes made
        /// from call threads.
        /// </summary>
        private int NumberOfCurrentInboundCalls {
            get {
                lock ( m_listVoiceCallsInbound ) {
                    return m_listVoiceCallsInbound.Count;
                }
            }
        }

        private int NumberOfCurrentOutboundCalls {
            get {
                lock ( m_listVoiceCallsOutbound ) {
                    return m_listVoiceCallsOutbound.Count;
                }
            }
        }

        /// <summary>
        /// Domain suffix derived in the UserUri setter, including the leading "@".
        /// </summary>
        private string SipDomain { get; set; }
        #endregion

        #region methods - life cycle
        /// <summary>
        /// Asks the base to run initialization, uninitialization and connection checks
        /// asynchronously, with a 60000 ms limit. The CommunicationService_* methods therefore only
        /// start work, and completion is reported later through the status objects.
        /// </summary>
        protected override CommunicationServiceSettings CommunicationService_GetSettings() {
            return new CommunicationServiceSettings {
                AsynchInitialization = true,
                AsynchUninitialization = true,
                AsynchConnectionCheck = true,
                AsynchOperationTimeout = 60000
            };
        }

        private ServiceStatuses Status {
            get {
                return m_Status;
            }
        }

        /// <summary>
        /// Extends the base status properties with the readable service status and with call and
        /// queue counts.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties( CultureInfo culture ) {
            NameValueCollection col = base.GetDynamicProperties( culture );
            col.Add( "ServiceStatus", ServiceStatusToString( culture ) );
            col.Add( "CurrentCalls", string.Format( "{0}", NumberOfCurrentCalls ) );
            // QueuedCalls counts the messages waiting in both base queues, and QueueStatus adds
            // the calls in progress. Example: 3 stored, 2 queued and 4 active calls give 5 and 9.
            col.Add( "QueuedCalls", ( MessagesStored + MessagesInQueue ).ToString() );
            col.Add( "QueueStatus", ( MessagesStored + MessagesInQueue + NumberOfCurrentCalls ).ToString() );
            return col;
        }

        /// <summary>
        /// Stores the state and translates it into the base health. If the service is not active,
        /// the requested state is replaced by Inactive first, so callers cannot raise an inactive
        /// service to OK or to an error.
        /// </summary>
        private void SetStatus( ServiceStatuses status, params object[] args ) {
            m_Status = status;
            if ( !IsActive ) {
                m_Status = ServiceStatuses.Inactive;
            }

            switch ( Status ) {
                case ServiceStatuses.OK:
                    SetServiceStatus( ServiceHealths.OK );
                    break;
                case ServiceStatuses.Inactive:
                    SetServiceStatus( ServiceHealths.Inactive );
                    break;
                case ServiceStatuses.Starting:
                    SetServiceStatus( ServiceHealths.Starting );
                    break;
                // The uninitialized state is reported as an invalid health rather than as an
                // error.
                case ServiceStatuses.Unitialized:
                    SetServiceStatus( ServiceHealths.Invalid );
                    break;
                case ServiceStatuses.ConnectionError:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_CONNECTION" );
                    break;
                case ServiceStatuses.AuthenticationError:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_AUTHENTICATION" );
                    break;
                case ServiceStatuses.ResponseTimeoutError:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_TIMEOUT" );
                    break;
                case ServiceStatuses.InvalidServerUri:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SERVER_URI" );
                    break;
                case ServiceStatuses.InvalidSIPUri:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SIP_URI" );
                    break;
                case ServiceStatuses.MessageHandlingDisabled:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_MESSAGE_HANDLING_DISABLED" );
                    break;
                // Any unmapped value, including UnknownError, ends as a generic error.
                default:
                    SetServiceStatus( ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN" );
                    break;
            }
        }

        /// <summary>
        /// Starts the asynchronous startup chain and returns before it completes, so the returned
        /// true only means the chain was started. Success is reported later by
        /// CommunicationService_InitializeCompleted, and failure by the callbacks through
        /// SetInitializationStatus.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Initialize() {
            try {
                Logger.LogDebug( "INITIALIZE START" );
                // Starting must be set before anything else.
                // CommunicationService_InitializeCompleted promotes the state to OK only while it
                // is still Starting, so an error set in between stays visible.
                SetStatus( ServiceStatuses.Starting );

                // Loads the incoming-call voice XML first. That method swallows its own errors and
                // falls back to an empty document, so a missing file does not stop startup.
                InitializeVoiceXml();
                InitializeCollaborationPlatform();

                return new CommunicationServiceTaskResult( true );
            } catch ( ServiceException svException ) {
                Logger.LogErrorFormat( "Service error while initializing communication service. Exception: {0}", Logger.FormatExceptionLogString( svException ) );
                Logger.LogErrorFormat( "Error Code: {0} | Flags: {1} | Level: {2} | Service Status: {3}", svException.ErrorCode, svException.ExceptionFlags, svException.ExceptionLevel, svException.ServiceStatus );
                // The exception carries the ServiceStatus chosen where it was created, so the
                // health reflects the specific failure before the exception is rethrown to the
                // base.
                SetStatus( svException.ServiceStatus );
                throw;
            } catch ( Exception exception ) {
                Logger.LogErrorFormat( "Unknown error while initializing communication service. Exception: {0}", Logger.FormatExceptionLogString( exception ) );
                SetStatus( ServiceStatuses.UnknownError );
                throw new ModuleException( StringTable.ERROR_SERVICE_INIT_UNKNOWN, exception );
            } finally {
                Logger.LogDebug( "INITIALIZE END" );
            }
        }

        /// <summary>
        /// Last link of the startup chain, called from LocalPresencePublishCompleted once local
        /// presence is published. It marks initialization finished, then subscribes remote presence
        /// and starts the reporting timer. Exceptions are turned into a status and handed to the
        /// module's handler instead of escaping, because this runs on a library callback thread.
        /// </summary>
        protected void CommunicationService_InitializeCompleted() {
            try {
                try {
                    // If the status object is missing or refuses the step, the rest is skipped, so
                    // remote presence and the timer are not started for an aborted initialization.
                    if ( !SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus.Finished, "Service successfully Initialized" ) ) {
                        return;
                    }

                    InitializeRemotePresence();
                    StartReportingTimer();

                    // Any other status, such as an error set by a connection check, is kept; in
                    // that case the success message is written only at debug level.
                    if ( Status == ServiceStatuses.Starting ) {
                        SetStatus( ServiceStatuses.OK );
                        Logger.LogInfo( string.Format( StringTable.INFO_SERVICE_INITIALIZED, Name ) );
                    } else {
                        Logger.LogDebug( string.Format( StringTable.INFO_SERVICE_INITIALIZED, Name ) );
                    }
                } catch ( ServiceException svException ) {
                    SetStatus( svException.ServiceStatus );
                    throw;
                } catch ( Exception exception ) {
                    SetStatus( ServiceStatuses.UnknownError );
                    throw new ModuleException( StringTable.ERROR_SERVICE_INIT_UNKNOWN, exception );
                }
            } catch ( Exception ex ) {
                OcsMainModule.Instance.HandleException( ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, this );
            }
        }

        /// <summary>
        /// Forwards a lifecycle step to the base initialization status. It returns false when there
        /// is no status object or the update is refused. The startup callbacks treat false as the
        /// signal to stop the chain.
        /// </summary>
        private bool SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus status, string strDescription, Exception exception = null)
        {
            if (InitializatonStatus == null)
            {
                return false;
            }

            try
            {
                InitializatonStatus.SetStatus(status, strDescription, exception);
                return true;
            }
            catch (AsynchOperationStatusException)
            {
                // Thrown when the status object already holds a later state, for example after it
                // was marked failed or finished.
                Logger.LogWarn("Initialization status was already set to a later lifecycle state. Asynch execution order may be faulty.");
                return false;
            }
            catch (Exception e)
            {
                Logger.LogWarnFormat("Unexpected error while setting initialization status. Exception: {0}", Logger.FormatExceptionLogString(e));
                return false;
            }
        }

        /// <summary>
        /// Tears the service down in order: calls first, then the remote subscription and the
        /// report timer. TerminateLocalPresence then starts the asynchronous chain of presence,
        /// endpoint and platform, whose last callback reports uninitialization finished. This
        /// method returns once that chain has started.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Uninitialize() {
            try {
                // Calls are terminated while the endpoint still exists, before any presence or
                // endpoint teardown begins.
                TerminateAllCalls();
                TerminateRemotePresence();
                StopReportingTimer();
                // Starting this step last keeps the endpoint alive for the synchronous
                // remote-presence cleanup above.
                TerminateLocalPresence();

                return new CommunicationServiceTaskResult( true );
            } catch ( ServiceException ) {
                throw;
            } catch ( Exception exception ) {
                throw new ModuleException( StringTable.ERROR_SERVICE_STOP_UNKNOWN, exception );
            }
        }

        /// <summary>
        /// Works like SetInitializationStatus for the uninitialization status, but returns no
        /// result. A missing object or a refused update only produces a warning.
        /// </summary>
        private void SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus status, string strDescription,
                                               Exception exception = null ) {
            if ( UninitializatonStatus == null ) {
                return;
            }

            try {
                UninitializatonStatus.SetStatus( status, strDescription, exception );
            } catch ( AsynchOperationStatusException ) {
                Logger.LogWarn(
                    "Uninitialization status was already set to a later lifecycle state. Asynch execution order may be faulty." );
            }
        }

        /// <summary>
        /// Health check that republishes both local presence categories; a completed round trip to
        /// the server confirms the connection. ConnectionCheckCompleted reports the result
        /// asynchronously. If the publish cannot even be started, the failure is wrapped, turned
        /// into a status and rethrown to the base.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth() {
            try {
                try {
                    // Passes the same categories and arguments as the startup publish in
                    // LocalPresenceSubscribeCompleted, so the check sends exactly what
                    // initialization sent.
                    m_localPresence.BeginPublishPresence( new[] { m_localPresenceStateUser, m_localPresenceStateMachine }, ConnectionCheckCompleted, true );
                    return new CommunicationServiceTaskResult( true );
                } catch ( PublishSubscribeException pubSubException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( pubSubException.Message, pubSubException ),
                        pubSubException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( rtException.Message, rtException ), rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( exception.Message, exception ), exception );
                }
            } catch (ServiceException serviceException ) {
                SetStatus( serviceException.ServiceStatus );
                throw;
            }
        }

        /// <summary>
        /// Finishes the check's publish. Success marks the check finished. Any failure becomes a
        /// ServiceInitException whose status is applied before the check is marked failed. Nothing
        /// is rethrown, because this runs as a library callback.
        /// </summary>
        private void ConnectionCheckCompleted( IAsyncResult result ) {
            try {
                try {
                    m_localPresence.EndPublishPresence( result );
                    SetConnectionCheckStatus( Evtaria.Modules.EA.AsynchOperationStatus.Finished, "Connection check successful." );
                } catch ( PublishSubscribeException pubSubException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation(StringTable.ERROR_PRESENCE_LOCAL_PUBLISH_SUBSCRIBE, pubSubException),
                        pubSubException );
                } catch ( OperationFailureException operationFailureException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH_OPERATION, operationFailureException ),
                        operationFailureException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH, rtException ),
                        rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH, exception ), exception );
                }
            } catch ( ServiceException serviceException ) {
                SetStatus( serviceException.ServiceStatus );
                SetConnectionCheckStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Connection check failed.", serviceException );
            }
        }

        /// <summary>
        /// Same guard as the other status helpers, applied to the connection-check status.
        /// </summary>
        private void SetConnectionCheckStatus( Evtaria.Modules.EA.AsynchOperationStatus status, string strDescription,
                                              Exception exception = null ) {
            if ( ConnectionCheckStatus == null ) {
                return;
            }

            try {
                ConnectionCheckStatus.SetStatus( status, strDescription, exception );
            } catch ( AsynchOperationStatusException ) {
                Logger.LogWarn(
                    "Connection check status was already set to a later lifecycle state. Asynch execution order may be faulty." );
            }
        }
        #endregion

        #region methods - single calls
        /// <summary>
        /// Entry point from the base for each queued message. The media type selects instant
        /// message or voice call, and any other type is ignored. async void lets the base call it
        /// without waiting; both send methods handle their own exceptions and report failures
        /// through status messages.
        /// </summary>
        protected override async void HandleMessage( CXMLMessage xmlMessage ) {
            switch ( Evtaria.Common.Definitions.MediaType.GetMediaTypeOfMessage( xmlMessage, false ) ) {
                case Evtaria.Common.Definitions.MediaType.MediaTypes.IM: {
                        await SendInstantMessage( xmlMessage );
                        break;
                    }
                case Evtaria.Common.Definitions.MediaType.MediaTypes.VTS: {
                        await SendVoiceCall( xmlMessage );
                        break;
                    }
            }
        }
        #endregion

        #region methods - collaboration platform
        /// <summary>
        /// First asynchronous startup step. It builds the platform from TransportType and
        /// AllowedAuthenticationProtocols and starts it, with CollaborationPlatformStartupCompleted
        /// as the continuation. Errors while starting are not thrown; they mark initialization
        /// failed with a connection error.
        /// </summary>
        public void InitializeCollaborationPlatform() {
            try {
                Logger.LogDebug( "INITIALIZE COLLABORATION PLATFORM START" );

                SipTransportType transportType;
                // Example: TransportType 1 gives TCP, while 0, 2 or -1 all give TLS.
                switch ( TransportType ) {
                    case 0:
                        transportType = SipTransportType.Tls;
                        break;
                    case 1:
                        transportType = SipTransportType.Tcp;
                        break;
                    default:
                        transportType = SipTransportType.Tls;
                        break;
                }

                // The first argument is the application name string the platform settings carry.
                var settings = new ClientPlatformSettings("Enterprise_Alert_OCS_Module", transportType);
                CollabPlatform = new CollaborationPlatform(settings);

                // Example: 2 allows only NTLM, while 0 or 3 allow both Kerberos and NTLM.
                switch (AllowedAuthenticationProtocols)
                {
                    case 1:
                        CollabPlatform.AllowedAuthenticationProtocol = SipAuthenticationProtocols.Kerberos;
                        break;
                    case 2:
                        CollabPlatform.AllowedAuthenticationProtocol = SipAuthenticationProtocols.Ntlm;
                        break;
                    default:
                        CollabPlatform.AllowedAuthenticationProtocol = (SipAuthenticationProtocols.Kerberos | SipAuthenticationProtocols.Ntlm);
                        break;
                }

                Logger.LogDebugFormat("Transport Type: {0} | Allowed authentication protocols: {1}", transportType, CollabPlatform.AllowedAuthenticationProtocol);

                Logger.LogDebug("Beginning platform startup...");
                CollabPlatform.BeginStartup(CollaborationPlatformStartupCompleted, null);
            } catch (Exception exception) {
                Logger.LogErrorFormat("Unexpected error while initializing collaboration platform. Exception: {0}", Logger.FormatExceptionLogString(exception));
                SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Collaboration platform initialization failed.", exception);
                SetStatus(ServiceStatuses.ConnectionError);
            } finally {
                Logger.LogDebug( "INITIALIZE COLLABORATION PLATFORM END" );
            }
        }

        /// <summary>
        /// Final step of the uninitialization chain. The platform comes back as the async state
        /// given in TerminateCollaborationPlatform. After EndShutdown the uninitialization status
        /// is moved to Running and then to Finished, which tells the base that teardown is
        /// complete. Failures mark uninitialization failed.
        /// </summary>
        private void CollaborationPlatformShutdownCompleted( IAsyncResult result ) {
            try {
                Logger.LogDebug( "COLLABORATION PLATFORM SHUTDOWN COMPLETED START" );

                try {
                    var platform = result.AsyncState as CollaborationPlatform;
                    if (platform != null) {
                        platform.EndShutdown( result );
                    }

                    SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Collaboration platform uninitialized.", null );
                    SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Finished, "Uninitialization completed.", null );
                    Logger.LogInfo( StringTable.INFO_PLATFORM_SHUTDOWN );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PLATFORM_SHUTDOWN, exception ), exception );
                }
            } catch ( ServiceException outerServiceException ) {
                Logger.LogErrorFormat( "Service error while completing collaboration platform shutdown. Exception: {0}", Logger.FormatExceptionLogString( outerServiceException ) );
                Logger.LogErrorFormat( "Error Code: {0} | Flags: {1} | Level: {2} | Service Status: {3}", outerServiceException.ErrorCode, outerServiceException.ExceptionFlags, outerServiceException.ExceptionLevel, outerServiceException.ServiceStatus );
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Local endpoint uninitialization failed.", outerServiceException );
            } catch ( Exception outerException ) {
                Logger.LogErrorFormat( "Unexpected error while completing collaboration platform shutdown. Exception: {0}", Logger.FormatExceptionLogString( outerException ) );
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Local endpoint uninitialization failed.", outerException );
            } finally {
                Logger.LogDebug( "COLLABORATION PLATFORM SHUTDOWN COMPLETED END" );
            }
        }

        /// <summary>
        /// Continuation of BeginStartup. After EndStartup succeeds and the status accepts the
        /// Running step, the endpoint is created. On any failure the platform is shut down again,
        /// the status is set and initialization is marked failed.
        /// </summary>
        private void CollaborationPlatformStartupCompleted( IAsyncResult result ) {
            try {
                Logger.LogDebug( "COLLABORATION PLATFORM STARTUP COMPLETED START" );
                try {
                    // A null platform is treated like any other failure and goes through the
                    // failure path below.
                    if (CollabPlatform == null) {
                        throw new ArgumentException( "The collaboration platform is null." );
                    }

                    Logger.LogDebug( "Getting startup result..." );
                    CollabPlatform.EndStartup( result );

                    Logger.LogInfo( StringTable.INFO_PLATFORM_STARTED );

                    if ( !SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus.Running, "Collaboration platform initialized.", null) ) {
                        return;
                    }

                    InitializeLocalEndpoint();
                } catch ( ConnectionFailureException connectionException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PLATFORM_START_CONNECTION, connectionException ),
                        ServiceStatuses.ConnectionError, connectionException );
                } catch ( OperationFailureException operationFailureException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PLATFORM_START_OPERATION, operationFailureException ),
                        operationFailureException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PLATFORM_START, rtException ), rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PLATFORM_START, exception ), exception );
                }
            } catch ( ServiceException outerServiceException ) {
                Logger.LogErrorFormat( "Service error while completing collaboration platform startup. Exception: {0}", Logger.FormatExceptionLogString( outerServiceException ) );
                Logger.LogErrorFormat( "Error Code: {0} | Flags: {1} | Level: {2} | Service Status: {3}", outerServiceException.ErrorCode, outerServiceException.ExceptionFlags, outerServiceException.ExceptionLevel, outerServiceException.ServiceStatus );
                // Shutdown is started before the status is written, so a failed startup does not
                // leave a running platform behind.
                TerminateCollaborationPlatform();
                SetStatus( outerServiceException.ServiceStatus );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Collaboration platform initialization failed.", outerServiceException );
            } catch ( Exception outerException ) {
                Logger.LogErrorFormat( "Unexpected error while completing collaboration platform startup. Exception: {0}", Logger.FormatExceptionLogString( outerException ) );
                TerminateCollaborationPlatform();
                SetStatus( ServiceStatuses.UnknownError );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Collaboration platform initialization failed.", outerException );
            } finally {
                Logger.LogDebug( "COLLABORATION PLATFORM STARTUP COMPLETED END" );
            }
        }

        /// <summary>
        /// Starts platform shutdown, passing the platform itself as async state so the callback can
        /// call EndShutdown on it. With no platform there is nothing to do, and no completion is
        /// reported.
        /// </summary>
        private void TerminateCollaborationPlatform() {
            try {
                Logger.LogDebug( "TERMINATE COLLABORATION PLATFORM START" );

                if (CollabPlatform == null) {
                    Logger.LogDebug( "No initialized collaboration platform found." );
                    return;
                }

                Logger.LogDebug( "Starting platform shutdown..." );
                CollabPlatform.BeginShutdown( CollaborationPlatformShutdownCompleted, CollabPlatform );
            } catch ( Exception exception ) {
                Logger.LogErrorFormat( "Unexpected error while terminating collaboration platform. Exception: {0}", Logger.FormatExceptionLogString( exception ) );
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Collaboration Platform uninitialization failed.", exception );
            } finally {
                Logger.LogDebug( "TERMINATE COLLABORATION PLATFORM END" );
            }
        }
        #endregion

        #region methods - local endpoint
        /// <summary>
        /// Second startup step. It builds user endpoint settings from UserUri, ServerUri,
        /// ServerPort and the chosen credentials, creates the endpoint and begins registration,
        /// with LocalEndpointEstablishCompleted as the continuation. Errors mark initialization
        /// failed with a connection error instead of throwing.
        /// </summary>
        private void InitializeLocalEndpoint() {
            try {
                Logger.LogDebug( "INITIALIZE LOCAL ENDPOINT START" );

                // The configured URI is passed through SipAddressHelper together with SipDomain
                // before it is used.
                string strUserUri = SipAddressHelper.ToSipAddress( UserUri, SipDomain );
                Logger.LogDebugFormat( "User URI: {0}", strUserUri );

                var endpointSettings = ServerPort > 0
                                           ? new UserEndpointSettings( strUserUri, ServerUri, ServerPort )
                                           : new UserEndpointSettings( strUserUri, ServerUri );

                Logger.LogDebugFormat( "Server: {0} | Port: {1}", ServerUri, ServerPort > 0 ? ServerPort.ToString() : "Default" );

                // Example: CredentialsType 0 sends the configured user, password and domain, while
                // 1 uses the identity of the running process. Only the user and domain are logged
                // below, not the password.
                endpointSettings.Credential = CredentialsType == 0
                                                  ? new NetworkCredential( UserName, UserPassword, UserDomain )
                                                  : CredentialCache.DefaultNetworkCredentials;

                if (CredentialsType == 0) {
                    Logger.LogDebugFormat( "Credentials - User: {0} | Domain: {1}", UserName, UserDomain );
                }
                else {
                    Logger.LogDebug( "Credentials - Default Network Credentials" );
                }

                Logger.LogDebug("Creating Endpoint...");
                Endpoint = new UserEndpoint(CollabPlatform, endpointSettings);

                Logger.LogDebug("Beginning endpoint startup...");
				// The endpoint is passed as async state, and the callback reads it from there
				// rather than from the property.
				Endpoint.BeginEstablish(LocalEndpointEstablishCompleted, Endpoint);
			} catch ( Exception exception ) {
                Logger.LogErrorFormat( "Unexpected error while initializing local endpoint startup. Exception: {0}", Logger.FormatExceptionLogString( exception ) );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Endpoint initialization failed.", exception );
                SetStatus( ServiceStatuses.ConnectionError );
            } finally {
                Logger.LogDebug( "INITIALIZE LOCAL ENDPOINT END" );
            }
        }

        /// <summary>
        /// Continuation of endpoint registration. After EndEstablish it registers handlers for
        /// incoming IM and audio/video calls, then moves on to local presence. Registration errors
        /// map to specific states: authentication, connection and timeout each get their own state,
        /// and a register diagnostic code of 4005 is reported as InvalidSIPUri.
        /// </summary>
        private void LocalEndpointEstablishCompleted( IAsyncResult result ) {
            try {
                Logger.LogDebug( "LOCAL ENDPOINT ESTABLISH COMPLETED START" );
                try {
                    var endpoint = result.AsyncState as UserEndpoint;
					if (endpoint == null)
					{
						throw new ArgumentException("The returned endpoint is null.");
					}

					Logger.LogDebug("Getting establish result...");
					endpoint.EndEstablish(result);

					Logger.LogDebug("Registering for incoming calls...");
					// Handlers are attached only once the endpoint is established. Incoming calls
					// can arrive from this point on, before presence is published.
					Endpoint.RegisterForIncomingCall<InstantMessagingCall>(InstantMessagingCallReceived);
					Endpoint.RegisterForIncomingCall<AudioVideoCall>(AudioVideoCallReceived);

					Logger.LogInfoFormat(StringTable.INFO_ENDPOINT_REGISTER_SUCCESS, endpoint.OwnerUri);

					if (!SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus.Running, "Endpoint initialized."))
					{
						return;
					}

					InitializeLocalPresence();
				} catch ( AuthenticationException authException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER_AUTHENTICATION, authException ),
                        ServiceStatuses.AuthenticationError, authException );
                } catch ( ConnectionFailureException connectionException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER_CONNECTION, connectionException ),
                        ServiceStatuses.ConnectionError, connectionException );
                } catch ( OperationFailureException operationFailureException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER_OPERATION, operationFailureException ),
                        operationFailureException );
                } catch ( OperationTimeoutException operationTimeoutException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER_TIMEOUT, operationTimeoutException ),
                        ServiceStatuses.ResponseTimeoutError, operationTimeoutException );
                } catch ( RegisterException registerException ) {
                    // DiagnosticInformation can be null, so it is checked before its error code is
                    // compared.
                    if ((registerException.DiagnosticInformation != null) && ( registerException.DiagnosticInformation.ErrorCode == 4005 ) ) {
                        throw new ServiceInitException(
                            ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER,
                                                                      registerException ), ServiceStatuses.InvalidSIPUri,
                            registerException );
                    }

                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER,
                                                                  registerException ), registerException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_REGISTER, rtException ),
                        rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation(StringTable.ERROR_ENDPOINT_REGISTER, exception), exception );
                }
            } catch ( ServiceException svException ) {
                Logger.LogErrorFormat( "Service error while completing endpoint establish. Exception: {0}", Logger.FormatExceptionLogString( svException ) );
                Logger.LogErrorFormat( "Error Code: {0} | Flags: {1} | Level: {2} | Service Status: {3}", svException.ErrorCode, svException.ExceptionFlags, svException.ExceptionLevel, svException.ServiceStatus );
                SetStatus( svException.ServiceStatus );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Endpoint initialization failed.", svException );
            } catch ( Exception exception ) {
                Logger.LogErrorFormat( "Unexpected error while completing endpoint establish. Exception: {0}", Logger.FormatExceptionLogString( exception ) );
                SetStatus( ServiceStatuses.UnknownError );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Endpoint initialization failed.", exception );
            }
        }

        /// <summary>
        /// Middle step of the uninitialization chain. Whatever the outcome of EndTerminate, the
        /// finally block starts platform shutdown, so the chain continues. A failure is recorded as
        /// a Running step that carries the exception.
        /// </summary>
        private void LocalEndpointTerminateCompleted( IAsyncResult result ) {
            try {
                try {
                    Endpoint.EndTerminate( result );
                    SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local endpoint uninitialized.", null );
                    Logger.LogInfoFormat( StringTable.INFO_ENDPOINT_TERMINATED, Endpoint.OwnerUri );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_ENDPOINT_TERMINATE, exception ),
                        exception );
                }
            } catch ( ServiceException svException ) {
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local endpoint uninitialization failed.", svException );
            } finally {
                TerminateCollaborationPlatform();
            }
        }

        /// <summary>
        /// Starts endpoint termination. If that cannot even be started, platform shutdown begins
        /// directly so the chain still continues.
        /// </summary>
        private void TerminateLocalEndpoint() {
            try {
                Endpoint.BeginTerminate( LocalEndpointTerminateCompleted, null );
                Logger.LogInfo( StringTable.INFO_ENDPONT_TERMINATING );
            } catch (Exception exception) {
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local endpoint uninitialization failed.", exception );
                TerminateCollaborationPlatform();
            }
        }
        #endregion

        #region methods - local presence
        /// <summary>
        /// Third startup step. It requires an established endpoint, takes the endpoint's owner
        /// presence and subscribes to it; the subscription continues in
        /// LocalPresenceSubscribeCompleted. Errors here only mark initialization failed and leave
        /// Status unchanged.
        /// </summary>
        private void InitializeLocalPresence() {
            try {
                if (Endpoint.State != LocalEndpointState.Established)
                {
                    throw new ServiceInitException("Endpoint is not in an established state.");
                }

                m_localPresence = Endpoint.LocalOwnerPresence;
                m_localPresence.BeginSubscribe(LocalPresenceSubscribeCompleted, null);
            } catch (Exception exception) {
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Local presence initialization failed.", exception );
            }
        }

        /// <summary>
        /// Completes the startup publication of both state categories. If the status accepts the
        /// step, it finishes initialization by calling CommunicationService_InitializeCompleted.
        /// Failures go to the module handler as warnings, are applied to Status and mark
        /// initialization failed.
        /// </summary>
        private void LocalPresencePublishCompleted( IAsyncResult result ) {
            try {
                try {
                    m_localPresence.EndPublishPresence( result );

                    if ( !SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local presence published.", null) ) {
                        return;
                    }

                    CommunicationService_InitializeCompleted();
                    Logger.LogInfo( StringTable.INFO_PRESENCE_LOCAL_PUBLISHED );
                } catch ( PublishSubscribeException pubSubException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH_SUBSCRIBE, pubSubException ),
                        pubSubException );
                } catch ( OperationFailureException operationFailureException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH_OPERATION, operationFailureException ),
                        operationFailureException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH, rtException ),
                        rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH, exception ), exception );
                }
            } catch ( ServiceException svException ) {
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Warning, ExceptionFlags.WriteEventLogEntry, -1, this );
                SetStatus( svException.ServiceStatus );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Local presence publication failed.", svException );
            }
        }

        /// <summary>
        /// First callback of the uninitialization chain, run after the local presence categories
        /// were deleted. The finally block starts endpoint termination, so a presence error does
        /// not stop the teardown.
        /// </summary>
        private void LocalPresenceRemoveCompleted( IAsyncResult result ) {
            try {
                try {
                    m_localPresence.EndDeletePresence( result );
                    SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local presence uninitialized.", null );
                    Logger.LogInfo( StringTable.INFO_PRESENCE_LOCAL_REMOVED );
                } catch ( PublishSubscribeException pubSubException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH_SUBSCRIBE, pubSubException ),
                        pubSubException );
                } catch ( OperationFailureException operationFailureException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH_OPERATION, operationFailureException ),
                        operationFailureException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH, rtException ),
                        rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_PUBLISH, exception ), exception );
                }
            } catch ( ServiceException svException ) {
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local presence uninitialization failed.", svException );
            } finally {
                TerminateLocalEndpoint();
            }
        }

        /// <summary>
        /// Completes the presence subscription and immediately begins publishing both state
        /// categories. The Running step is recorded after the publish has been started.
        /// </summary>
        private void LocalPresenceSubscribeCompleted( IAsyncResult result ) {
            try {
                try {
                    m_localPresence.EndSubscribe( result );
                    m_localPresence.BeginPublishPresence( new[] { m_localPresenceStateUser, m_localPresenceStateMachine }, LocalPresencePublishCompleted, true );

                    if ( !SetInitializationStatus(Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local presence initialized.", null) ) {
                        return;
                    }
                } catch ( PublishSubscribeException pubSubException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_SUBSCRIBE_PUBLISH, pubSubException ),
                        pubSubException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_SUBSCRIBE, rtException ),
                        rtException );
                } catch ( Exception exception ) {
                    throw new ServiceInitException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_LOCAL_SUBSCRIBE, exception ),
                        exception );
                }
            } catch ( ServiceException svException ) {
                SetStatus( svException.ServiceStatus );
                SetInitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Failed, "Local presence initialization failed.", svException );
            }
        }

        /// <summary>
        /// Starts uninitialization by deleting the two published categories, continuing in
        /// LocalPresenceRemoveCompleted. Without an established endpoint the exception path skips
        /// straight to endpoint termination, which in turn leads to platform shutdown.
        /// </summary>
        private void TerminateLocalPresence() {
            try {
                if (Endpoint.State != LocalEndpointState.Established)
                {
                    throw new ServiceInitException("Endpoint is not in an established state.");
                }

                // The presence object is fetched again from the endpoint, so this step does not
                // depend on InitializeLocalPresence having run.
                m_localPresence = Endpoint.LocalOwnerPresence;
                m_localPresence.BeginDeletePresence(new[] { m_localPresenceStateUser, m_localPresenceStateMachine }, LocalPresenceRemoveCompleted, false);
            } catch (Exception exception) {
                SetUninitializationStatus( Evtaria.Modules.EA.AsynchOperationStatus.Running, "Local presence uninitialization failed.", exception );
                TerminateLocalEndpoint();
            }
        }
        #endregion

        #region methods - remote presence
        /// <summary>
        /// Handles presence updates for subscribed contacts. For each notification it looks for a
        /// category named "state" and expects the document's first node to be &lt;state&gt; with
        /// &lt;availability&gt; as its first child. It parses that value as an integer and stores
        /// it through DataManager.UpdatePresence under the internal form of the contact URI. The
        /// method is static, so it touches no instance state.
        /// </summary>
        private static void RemotePresencePresenceNotificationReceived( object sender,
                                                                      RemotePresenceNotificationEventArgs e ) {
            foreach ( RemotePresentityNotificationData notification in e.Notifications ) {
                foreach ( PresenceCategoryWithMetaData category in notification.Categories ) {
                    if ( category.Name.Equals( "state" ) ) {
                        string strDataXml = category.CreateInnerDataXml();
                        // Missing or blank category data ends the scan of this notification's
                        // categories, so later categories are not checked.
                        if ( strDataXml == null ) {
                            break;
                        }
                        if ( strDataXml.Trim().Length == 0 ) {
                            break;
                        }
                        var doc = new XmlDocument();
                        doc.Load( new StringReader( strDataXml ) );
                        // An unexpected structure skips only this category. Any node placed before
                        // the root, such as an XML declaration, counts as the first node and also
                        // causes a skip.
                        XmlNodeList rootsubchildlist = doc.ChildNodes;
                        if ( rootsubchildlist.Count == 0 ) {
                            continue;
                        }
                        XmlNode stateNode = rootsubchildlist.Item( 0 );
                        if ( ( stateNode == null ) || ( stateNode.Name != "state" ) ) {
                            continue;
                        }
                        XmlNodeList stateSubChildList = stateNode.ChildNodes;
                        if ( stateSubChildList.Count == 0 ) {
                            continue;
                        }
                        XmlNode availabilityNode = stateSubChildList.Item( 0 );
                        if ( ( availabilityNode == null ) ||
                             ( availabilityNode.Name != "availability" ) ) {
                            continue;
                        }
                        // A non-numeric availability is ignored. Once an update is accepted, the
                        // remaining categories of the notification are skipped.
                        if ( int.TryParse( availabilityNode.InnerText, out int nAvailability ) ) {
                            if ( DataManager.UpdatePresence(
                                SipAddressHelper.ToInternalAddress( notification.Uri ), nAvailability ) ) {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called after initialization is finished. It hooks the notification handler and starts
        /// the timer that subscribes contacts.
        /// </summary>
        private void InitializeRemotePresence() {
            m_remotePresence = Endpoint.RemotePresence;
            m_remotePresence.PresenceNotificationReceived += RemotePresencePresenceNotificationReceived;
            // Each timer pass reads the profiles from DataManager again, so profiles added later
            // are picked up, while ones already cached are skipped.
            m_timerRemotePresence = new CallbackTimer( RemotePresenceSubscribeProc, this, 0, 3600000 );
            m_timerRemotePresence.Start();
        }

        /// <summary>
        /// Completes a subscription batch. Failures are reported to the module handler as warnings
        /// and do not change Status.
        /// </summary>
        private void RemotePresenceAddTargetsCompleted( IAsyncResult result ) {
            try {
                try {
                    m_remotePresence.EndAddTargets( result );
                    Logger.LogInfo( StringTable.INFO_PRESENCE_REMOTE_SUBSCRIBED );
                } catch ( PublishSubscribeException pubSubException ) {
                    throw new ServiceOperationException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_REMOTE_SUBSCRIBE_PUBLISH, pubSubException ),
                        pubSubException );
                } catch ( RealTimeException rtException ) {
                    throw new ServiceOperationException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_REMOTE_SUBSCRIBE, rtException ),
                        rtException );
                } catch ( Exception exception ) {
                    throw new ServiceOperationException(
                        ExceptionManager.GetExceptionInformation( StringTable.ERROR_PRESENCE_REMOTE_SUBSCRIBE, exception ),
                        exception );
                }
            } catch ( ServiceException svException ) {
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Warning, ExceptionFlags.WriteEventLogEntry, -1, this );
            }
        }

        /// <summary>
        /// Timer callback that subscribes presence for each SIP profile not yet in the subscription
        /// cache. It normalises addresses with SipDomain, skips blanks, removes duplicates within
        /// one pass ignoring case, and warns once about profiles whose address cannot form a
        /// RealTimeAddress. All collected targets are added in one BeginAddTargets call, and errors
        /// are only logged or reported.
        /// </summary>
        private void RemotePresenceSubscribeProc( object target ) {
            // Runs only while the endpoint is established and remote presence has been set up, so
            // passes during teardown do nothing.
            if (( Endpoint.State != LocalEndpointState.Established ) || ( m_remotePresence == null)) {
                return;
            }

            try {
                var targets = new List<RemotePresentitySubscriptionTarget>();

                foreach ( DataManager.SipProfile profile in DataManager.GetSipProfiles() ) {
                    if ( profile == null ) {
                        continue;
                    }

                    // The normalised address is written back into the profile object returned by
                    // DataManager.
                    profile.SipAddress = SipAddressHelper.ToSipAddress( profile.SipAddress, SipDomain );
                    if ( string.IsNullOrWhiteSpace( profile.SipAddress ) ) {
                        continue;
                    }

                    CollaborationSubscriptionState state;
                    try {
                        state = m_remotePresence.GetCurrentSubscriptionState( profile.SipAddress );
                    } catch (Exception exception) {
                        Logger.LogDebugFormat( "Error while getting current presence subscription state for '{0}'. Exception: {1}", profile.SipAddress, Logger.FormatExceptionLogString( exception ) );
                        state = CollaborationSubscriptionState.NotInCache;
                    }

                    if ( state == CollaborationSubscriptionState.NotInCache ) {
                        try {
                            // Example: two profiles with the same address in different letter case
                            // produce one target.
                            if ( targets.Any( x => string.Equals( x.Address.Uri, profile.SipAddress, StringComparison.OrdinalIgnoreCase ) ) ) {
                                continue;
                            }
                            targets.Add( new RemotePresentitySubscriptionTarget( new RealTimeAddress( profile.SipAddress ), null ) );
                        } catch (Exception idEx ) {
                            if ( !m_listInvalidSipProfileIds.Contains( profile.Id ) ) {
                                m_listInvalidSipProfileIds.Add( profile.Id );

                                string strWarning = string.Format( "User '{0}' has an invalid SIP address.", profile.ProfileName );
                                Logger.LogWarn( strWarning );
                                OcsMainModule.Instance.HandleException(
                                new ServiceOperationException( strWarning, idEx ),
                                    ExceptionLevel.Warning, ExceptionFlags.WriteEventLogEntry, -1, this );
                            }

                            continue;
                        }

                        Logger.LogDebug(
                                    string.Format( "Added presence subscription target: {0} ({1})", profile.ProfileName,
                                   profile.SipAddress ) );
                    }
                }

                // With nothing to add, every profile is already subscribed or unusable, and no
                // request is sent.
                if ( targets.Count <= 0 ) {
                    return;
                }

                Logger.LogDebug( "Beginning remote presence subscription..." );
                m_remotePresence.BeginAddTargets( targets.ToArray(), RemotePresenceAddTargetsCompleted, null );
            } catch ( ServiceException svException ) {
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Warning, ExceptionFlags.None, -1, this );
            } catch ( ArgumentException argEx ) {
                Logger.LogDebugFormat( "An argument exception occurred while subscribing remote presence. Exception Message: {0}", argEx.Message );
            } catch (Exception exception) {
                Logger.LogDebugFormat( "An exception occurred while subscribing remote presence. Exception Message: {0}", exception.Message );
            }
        }

        /// <summary>
        /// Stops the subscription refresh, detaches the handler and removes all targets. Begin and
        /// End are called back to back, so the method waits until the server call finishes; this
        /// happens before local presence is torn down.
        /// </summary>
        private void TerminateRemotePresence() {
            if ( ( m_timerRemotePresence != null ) && m_timerRemotePresence.IsStarted ) {
                m_timerRemotePresence.Stop();
            }

            if ( m_remotePresence != null ) {
                m_remotePresence.PresenceNotificationReceived -= RemotePresencePresenceNotificationReceived;
                IAsyncResult op;
                op = m_remotePresence.BeginRemoveAllTargets( null, null );
                m_remotePresence.EndRemoveAllTargets( op );
            }

            Logger.LogInfo( StringTable.INFO_PRESENCE_REMOTE_REMOVED );
        }
        #endregion

        #region methods - message handling
        /// <summary>
        /// Sends an instant message to each ';'-separated recipient, one after another, each in its
        /// own Task.Run with its InstantMessage disposed after use. A failure for one recipient
        /// sends a "failed" status and the loop continues. Errors before the loop become a
        /// ModuleException, which sends "failed" and is logged. A ServiceException also updates
        /// Status and triggers the base connection-failure handling.
        /// </summary>
        private async Task<bool> SendInstantMessage(CXMLMessage xmlMessage) {
            string strPriority, strSubject, strMessage;

            try {
                try {
                    string to = GetNodeValue( xmlMessage, "mm_message/mm_header/@to" );
                    strPriority = MapAlertSeverityToConversationPriority
                    ? Evtaria.Modules.OcsModule.Common.Convert
                    .ToConversationPriority( GetNodeValue( xmlMessage, "mm_message/mm_header/@priority" ) )
                            : "Normal";
                    strSubject = GetNodeValue( xmlMessage, "mm_message/mm_header/@subject" );
                    strMessage = GetNodeValue( xmlMessage, "mm_message/mm_body" );
                    // Empty entries are dropped, so "a;;b;" gives two recipients. A missing to
                    // attribute leaves null here, and the resulting exception is reported as a
                    // failed message.
                    string[] astrTo = to.Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries );

                    foreach ( string destination in astrTo) {
                        await Task.Run(() => {
                            using var message = new InstantMessage();
                            try {
                                message.SetLogger(Logger);
                                message.InitializeCall(Endpoint, SipAddressHelper.ToSipAddress( destination, SipDomain ), strPriority, strSubject, strMessage, xmlMessage, this);
                                message.HandleCall();
                            } catch ( Exception ex ) {
                                // Failures are reported per recipient, so a message to three
                                // recipients can produce up to three "failed" statuses.
                                OcsMainModule.Instance.SendStatusMessage( xmlMessage, "failed", -1, ex.Message );
                            }
                        });
                    }

                    // true means every recipient was attempted, not that each attempt succeeded.
                    return true;

                } catch ( ServiceException ) {
                    throw;
                } catch ( ModuleException moduleException ) {
                    throw new ModuleException( string.Format( StringTable.ERROR_CALL_OUTBOUND, moduleException.Message ),
                                               moduleException.InnerException );
                } catch ( Exception exception ) {
                    throw new ModuleException( StringTable.ERROR_CALL_OUTBOUND_UNKNOWN, exception );
                }
            } catch ( ServiceException svException ) {
                SetStatus( svException.ServiceStatus );
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
                HandleFailedConnectionAccess( svException, false );
            } catch ( ModuleException modException ) {
                OcsMainModule.Instance.SendStatusMessage(xmlMessage, "failed", -1, modException.Message);
                OcsMainModule.Instance.HandleException(modException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this);
            }

            return false;
        }

        /// <summary>
        /// Called when a voice call ends, from the finally block of each call task. It removes the
        /// call from whichever list holds it, counts it as processed for that direction, and
        /// samples MessagesStored for the average backlog in the next report. A call found in
        /// neither list is not counted as processed but still adds a backlog sample.
        /// </summary>
        internal void OnVoiceCallTerminated( VoiceCall voiceCall ) {
            try {
                if ( voiceCall == null ) {
                    return;
                }

                bool bEfrFound = false;
                lock ( m_listVoiceCallsOutbound ) {
                    if ( m_listVoiceCallsOutbound.Contains( voiceCall ) ) {
                        m_nProcessedCallsOutbound++;
                        m_listVoiceCallsOutbound.Remove( voiceCall );
                        bEfrFound = true;
                    }
                }
                // The inbound list is searched only if the call was not outbound, so a call is
                // counted at most once.
                if ( !bEfrFound ) {
                    lock ( m_listVoiceCallsInbound ) {
                        if ( m_listVoiceCallsInbound.Contains( voiceCall ) ) {
                            m_nProcessedCallsInbound++;
                            m_listVoiceCallsInbound.Remove( voiceCall );
                        }
                    }
                }
                // One backlog sample is taken per ended call; see m_nQueuedCallsOutbound for how
                // the report averages them.
                m_nQueuedCallsOutbound += MessagesStored;
                m_nQueuedCallsOutboundDivisor++;
            } catch ( Exception ex ) {
                OcsMainModule.Instance.HandleException( ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
            }
        }

        /// <summary>
        /// Delivers one message as a voice call to each recipient. It optionally decodes
        /// hex-encoded Unicode fields, rejects duplicates, and rejects the message when outbound
        /// capacity is 0. It then rewrites addresses through NumberTransforms and runs the calls
        /// one after another, each tracked in the outbound list while it runs. Result and error
        /// handling match SendInstantMessage.
        /// </summary>
        private async Task<bool> SendVoiceCall( CXMLMessage xmlMessage ) {
            string strPriority, strSubject, strMessage, strVxml, strAttachments;

            try {
                try {
                    int nMessageOptions = xmlMessage.GetNodeIntValue( "mm_message/mm_header/@msg_options" );
                    // Bit 64 of msg_options triggers decoding. The explicit -1 check keeps -1,
                    // which has every bit set, from passing the mask test. Example: 66 has the bit
                    // and is decoded, while 2 is not.
                    if(( nMessageOptions != -1 ) && ((nMessageOptions & 64) == 64 ) ) {
						PerformUnicodeDecoding(ref xmlMessage);
					}

                    string to = GetNodeValue( xmlMessage, "mm_message/mm_header/@to" );
                    strPriority = MapAlertSeverityToConversationPriority
                    ? Evtaria.Modules.OcsModule.Common.Convert.ToConversationPriority
                    (GetNodeValue( xmlMessage, "mm_message/mm_header/@priority" ) ) : "Normal";
                    strSubject = GetNodeValue( xmlMessage, "mm_message/mm_header/@subject" );
                    strMessage = GetNodeValue( xmlMessage, "mm_message/mm_body" );
                    // The vxml element is read as raw XML rather than as text, so its markup
                    // reaches the call intact.
                    strVxml = xmlMessage.GetXml( "mm_message/vxml" );
                    strAttachments = GetNodeValue( xmlMessage, "mm_message/mm_attachments/item[@name=\"attachments\"]/value" );
                    NameValueCollection metaItems = xmlMessage.GetMetaItems();
                    string strEaUsername = xmlMessage.GetNodeValue( "mm_message/mm_header/@username_to" );
                    string strEaFullname = metaItems["EAUserFullNameTo"];
                    int nEaUserId = xmlMessage.GetNodeIntValue( "mm_message/mm_header/@userid_to" );

                    // Duplicates get the final failure status with code -10001, while other
                    // failures use "failed" with -1.
                    if ( OcsMainModule.Instance.IsDuplicateAlertMessage( xmlMessage ) ) {
                        Logger.LogInfo( this, "SendVoiceCall", string.Empty, "Call to '{0}'({1}) detected as duplicate. Rejecting the message...", new object[] { strEaUsername, nEaUserId } );
                        OcsMainModule.Instance.SendStatusMessage( xmlMessage, "failed_final", -10001, StringTable.ERROR_MESSAGE_DUPLICATE );
                        return false;
                    }

                    // 0 means outbound calls are disabled for this connection, while -1
                    // (unlimited) and positive limits continue. MaxParallelOutboundCalls shows how
                    // reserved lines can lead to 0.
                    if ( MaxParallelOutboundCalls == 0 ) {
                        Logger.LogWarn( this, "SendVoiceCall", string.Empty, "Outbound calls disabled for this connection. Rejecting the message to '{0}'({1})...", new object[] { strEaUsername, nEaUserId } );
                        OcsMainModule.Instance.SendStatusMessage( xmlMessage, "rejected", -1, StringTable.ERROR_CALL_GENERAL_OUTBOUND_DISABLED );
                        return false;
                    }

                    // Leading and trailing spaces, tabs and line breaks are removed from the
                    // attachments value before it reaches the call.
                    if ( strAttachments != null ) {
                        strAttachments = strAttachments.Trim( " \r\n\t".ToCharArray() );
                    }

                    string[] astrTo = to.Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
                    if ( NumberTransforms != null ) {
                        var astrToTransformed = new List<string>();
                        foreach ( string strToSource in astrTo ) {
                            string strToDest = strToSource;
                            // Rules run against the address in configured order, and the first
                            // rule that changes it wins. Example: a rule "^00" with replacement
                            // "+" turns "0012" into "+12", and later rules are not tried.
                            foreach ( NumberTransform numberTransform in NumberTransforms ) {
                                try {
                                    string strResult = strToDest;
                                    try {
                                        strResult = Regex.Replace( strToDest, numberTransform.RegEx, numberTransform.Replacement );
                                    } catch ( ArgumentException exArgRegex ) {
                                        Logger.LogWarn( this, "SendVoiceCall", Name, "Number Transform '{0}' is not a valid regular expression '{1}': {2}. Trying again with simple string replacement....", new object[] { numberTransform.Name, numberTransform.RegEx, Logger.FormatExceptionLogString( exArgRegex ) } );
                                        strResult = Regex.Replace( strToDest, Regex.Escape( numberTransform.RegEx ), numberTransform.Replacement );
                                    }
                                    if ( strToDest != strResult ) {
                                        Logger.LogInfo( this, "SendVoiceCall", Name, "Transforming call address from {0} to {1}. (Number Transform: {2})", new object[] { strToDest, strResult, numberTransform.Name } );
                                        strToDest = strResult;
                                        break;
                                    }
                                } catch ( Exception exTransformation ) {
                                    Logger.LogError( this, "SendVoiceCall", Name, "Error transforming call address by number transform '{0}' with regular expression '{1}': {2}", new object[] { numberTransform.Name, numberTransform.RegEx, Logger.FormatExceptionLogString( exTransformation ) } );
                                }
                            }
                            astrToTransformed.Add( strToDest );
                        }
                        astrTo = astrToTransformed.ToArray();
                    }

                    // Each destination is awaited before the next one starts, so one message
                    // occupies at most one call at a time.
                    foreach ( string destination in astrTo ) {
                        await Task.Run(() => {
                            using var message = new VoiceCall();
                            try {
                                // The call is added before it is initialised so capacity checks
                                // see it immediately. The finally block removes it even when setup
                                // fails, before the using declaration disposes it.
                                lock (m_listVoiceCallsOutbound) {
                                    m_listVoiceCallsOutbound.Add(message);
                                }

                                message.SetLogger(Logger);
                                message.InitializeCall(Endpoint, SipAddressHelper.ToSipAddress(destination, SipDomain),
                                    strPriority, strSubject, strMessage,
                                    strVxml, strAttachments, xmlMessage, this);
                                message.HandleCall();
                            } catch ( Exception ex ) {
                                OcsMainModule.Instance.SendStatusMessage( xmlMessage, "failed", -1, ex.Message );
                            } finally {
                                OnVoiceCallTerminated( message );
                            }
                        });
                    }

                    return true;
                } catch ( ServiceException ) {
                    throw;
                } catch ( ModuleException modException ) {
                    throw new ModuleException( string.Format( StringTable.ERROR_CALL_OUTBOUND, modException.Message ),
                                               modException.InnerException );
                } catch ( Exception exception ) {
                    throw new ModuleException( StringTable.ERROR_CALL_OUTBOUND_UNKNOWN, exception );
                }
            } catch ( ServiceException svException ) {
                SetStatus( svException.ServiceStatus );
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
                HandleFailedConnectionAccess( svException, false );
            } catch ( ModuleException modException ) {
                OcsMainModule.Instance.SendStatusMessage( xmlMessage, "failed", -1, modException.Message );
                OcsMainModule.Instance.HandleException( modException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
            }

            return false;
        }

        /// <summary>
        /// Ends and disposes every tracked voice call under the list locks, then empties both
        /// lists. Calls removed here are not counted as processed, because OnVoiceCallTerminated no
        /// longer finds them.
        /// </summary>
        private void TerminateAllCalls() {
            try {
                lock ( m_listVoiceCallsInbound ) {
                    foreach ( VoiceCall call in m_listVoiceCallsInbound ) {
                        call.TerminateCall();
                        call.Dispose();
                    }
                    m_listVoiceCallsInbound.Clear();
                }

                lock ( m_listVoiceCallsOutbound ) {
                    foreach ( VoiceCall call in m_listVoiceCallsOutbound ) {
                        call.TerminateCall();
                        call.Dispose();
                    }
                    m_listVoiceCallsOutbound.Clear();
                }
            } catch ( Exception ex ) {
                OcsMainModule.Instance.HandleException( ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
            }
        }
        #endregion

        #region methods - incoming calls
        /// <summary>
        /// Handles an incoming audio/video call. When inbound calls are disabled or the capacity
        /// check fails, it declines the call with a notice, counts the decline and sends a warning
        /// info message with code 12206. Otherwise it runs a VoiceCall with the loaded voice XML on
        /// a pool thread and tracks it in the inbound list.
        /// </summary>
        private async void AudioVideoCallReceived( object sender, CallReceivedEventArgs<AudioVideoCall> e ) {
            try {
                try {
                    if ( e.Call == null ) {
                        return;
                    }

                    // Checked before capacity, so disabled inbound calls are declined with their
                    // own response option and message.
                    if (!InboundCallsEnabled)
                    {
                        m_nDeclinedCallsInbound++;
                        e.Call.Decline(Constants.RESPONSE_OPTIONS_INCOMING_DISABLED);
                        string strLogWarn = string.Format(StringTable.INFO_CALL_DECLINE_DISABLED, GetParticipant(e.Call));
                        Logger.LogWarnFormat(strLogWarn);
                        OcsMainModule.Instance.SendInfoMessage(this, "warning", strLogWarn, 12206);
                        return;
                    }

                    // The capacity check compares all current calls, inbound and outbound, against
                    // the inbound limit.
                    if ( !IsNewInboundCallAllowed ) {
                        m_nDeclinedCallsInbound++;
                        e.Call.Decline( Constants.RESPONSE_OPTIONS_INCOMING_MAX );
                        string strLogWarn = string.Format( StringTable.INFO_CALL_DECLINE_MAX, GetParticipant( e.Call ) );
                        Logger.LogWarnFormat( strLogWarn );
                        OcsMainModule.Instance.SendInfoMessage( this, "warning", strLogWarn, 12206 );
                        return;
                    }

                    // The handler returns to the library at this await, and the rest runs when the
                    // call task ends.
                    await Task.Run(() => {
                        using var message = new VoiceCall();
                        try {
                            lock (m_listVoiceCallsInbound) {
                                m_listVoiceCallsInbound.Add(message);
                            }
                            message.SetLogger(Logger);
                            message.InitializeCall(e.Call, VoiceXmlIncomingCall, this);
                            message.HandleCall();
                        } catch ( Exception ex ) {
                            OcsMainModule.Instance.HandleException( ex, ExceptionLevel.Error, ExceptionFlags.None, this );
                        } finally {
                            OnVoiceCallTerminated( message );
                        }
                    });
                } catch ( ServiceException ) {
                    throw;
                } catch ( ModuleException modException ) {
                    throw new ModuleException( string.Format( StringTable.ERROR_CALL_INBOUND, modException.Message ),
                                               modException.InnerException );
                } catch ( Exception exception ) {
                    throw new ModuleException( StringTable.ERROR_CALL_INBOUND_UNKNOWN, exception );
                }
            } catch ( ServiceException svException ) {
                SetStatus( svException.ServiceStatus );
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
                HandleFailedConnectionAccess( svException, false );
            } catch ( ModuleException modException ) {
                OcsMainModule.Instance.HandleException( modException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
            }
        }

        /// <summary>
        /// Handles an incoming instant messaging call on a new dedicated thread. These calls are
        /// not tracked in the call lists and pass no capacity check, and errors inside the thread
        /// go only to the module handler.
        /// </summary>
        private void InstantMessagingCallReceived( object sender, CallReceivedEventArgs<InstantMessagingCall> e ) {
            try {
                try {
                    if ( e.Call == null ) {
                        return;
                    }

                    var newThread = new Thread(() => {
                        using var message = new InstantMessage();
                        try {
                            message.SetLogger(Logger);
                            message.InitializeCall(e.Call, string.Empty, this);
                            message.HandleCall();
                        } catch ( Exception ex ) {
                            OcsMainModule.Instance.HandleException( ex, ExceptionLevel.Error, ExceptionFlags.None, this );
                        }
                    });
                    newThread.Start();
                } catch ( ServiceException ) {
                    throw;
                } catch ( ModuleException modException ) {
                    throw new ModuleException( string.Format( StringTable.ERROR_CALL_INBOUND, modException.Message ),
                                               modException.InnerException );
                } catch ( Exception exception ) {
                    throw new ModuleException( StringTable.ERROR_CALL_INBOUND_UNKNOWN, exception );
                }
            } catch ( ServiceException svException ) {
                SetStatus( svException.ServiceStatus );
                OcsMainModule.Instance.HandleException( svException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
                HandleFailedConnectionAccess( svException, false );
            } catch ( ModuleException modException ) {
                OcsMainModule.Instance.HandleException( modException, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, this );
            }
        }

        /// <summary>
        /// Finds the voice XML file. With culture name de-DE and VoiceXmlFile incoming.vxml, the
        /// candidates in order are incoming_de-DE.vxml and incoming.vxml in the module voice XML
        /// path, then the same two names in the base directory. The last candidate is returned even
        /// if it does not exist, which leaves the load to fail. The localised name keeps no
        /// directory part of VoiceXmlFile.
        /// </summary>
        private string GetVoiceXmlFilePath() {
            string strVoiceXmlBase = VoiceXmlFile;
            string strVoiceXmlFile = strVoiceXmlBase;

            string strLocale = string.Empty;
            try {
                strLocale = OcsMainModule.Instance.CultureAlertTexts.Name;
            } catch ( Exception exception ) {
                OcsMainModule.Instance.HandleException( exception, ExceptionLevel.Warning, ExceptionFlags.WriteEventLogEntry, this );
            }
            // An empty culture name, such as the invariant culture's or the one left after an
            // error, keeps only the unlocalised name.
            if ( !string.IsNullOrEmpty( strLocale ) ) {
                string strExt = Path.GetExtension( VoiceXmlFile );
                strVoiceXmlFile = Path.GetFileNameWithoutExtension( VoiceXmlFile );
                strVoiceXmlFile = string.Format( "{0}_{1}", strVoiceXmlFile, strLocale );
                if ( !string.IsNullOrEmpty( strExt ) ) {
                    strVoiceXmlFile += strExt;
                }
            }

            // Each fallback is tried only if the previous file does not exist.
            string strVoiceXmlPath = Path.Combine( OcsMainModule.Instance.VoiceXmlPath, strVoiceXmlFile );
            if ( !File.Exists( strVoiceXmlPath ) ) {
                strVoiceXmlPath = Path.Combine( OcsMainModule.Instance.VoiceXmlPath, strVoiceXmlBase );
                if ( !File.Exists( strVoiceXmlPath ) ) {
                    strVoiceXmlPath = Path.Combine( OcsMainModule.Instance.BaseDirectory, strVoiceXmlFile );
                    if ( !File.Exists( strVoiceXmlPath ) ) {
                        strVoiceXmlPath = Path.Combine( OcsMainModule.Instance.BaseDirectory, strVoiceXmlBase );
                    }
                }
            }
            return strVoiceXmlPath;
        }

        /// <summary>
        /// Loads the file found by GetVoiceXmlFilePath into VoiceXmlIncomingCall. Any failure
        /// leaves it empty and logs a warning instead of throwing, so startup and settings reloads
        /// continue.
        /// </summary>
        private void InitializeVoiceXml() {
            try {
                Logger.LogDebug( "Getting voice XML file path..." );
                string strVoiceXmlPath = GetVoiceXmlFilePath();

                Logger.LogDebugFormat( "Loading voice XML file: {0}", strVoiceXmlPath );
                var xmlDoc = new XmlDocument();
                xmlDoc.Load( strVoiceXmlPath );
                VoiceXmlIncomingCall = xmlDoc.InnerXml != null ? xmlDoc.InnerXml : string.Empty;
            } catch (Exception exception) {
                Logger.LogWarnFormat( "Couldn't load voice XML file. Using empty voice XML. Exception: {0}", Logger.FormatExceptionLogString( exception ) );
                VoiceXmlIncomingCall = string.Empty;
            }
        }
        #endregion

        #region methods - misc
        /// <summary>
        /// Null stands for both a missing node and a failed lookup, since every exception is
        /// swallowed.
        /// </summary>
        protected static string GetNodeValue( CXMLMessage xmlMessage, string strXPath ) {
            try {
                return xmlMessage.GetNodeValue( strXPath );
            } catch ( Exception ) {
                return null;
            }
        }

        /// <summary>
        /// Builds readable caller text: "Display Name (uri)" when both exist, the URI alone when
        /// there is no display name, and "Unknown" otherwise.
        /// </summary>
        private static string GetParticipant( Call call ) {
            if ( ( call == null ) || ( call.RemoteEndpoint == null ) || ( call.RemoteEndpoint.Participant == null ) ) {
                return "Unknown";
            }

            ConversationParticipant participant = call.RemoteEndpoint.Participant;
            if ( !string.IsNullOrEmpty( participant.Uri ) ) {
                if ( !string.IsNullOrEmpty( participant.DisplayName ) ) {
                    return string.Format( "{0} ({1})", participant.DisplayName, participant.Uri );
                }
                return participant.Uri;
            }
            return "Unknown";
        }

        /// <summary>
        /// Replaces the subject, body and vxml of the message with their hex-decoded text. The vxml
        /// is written back with PutRawXml, so the decoded markup becomes XML again instead of
        /// escaped text. Any failure becomes a ModuleException with the decode error text.
        /// </summary>
        private static void PerformUnicodeDecoding(ref CXMLMessage message) {
            try {
                var helper = new UnicodeHelper();
                string strTempVal = message.GetNodeValue("mm_message/mm_header/@subject");
                strTempVal = helper.UnicodeHexToText(strTempVal);
                message.SetNodeValue("mm_message/mm_header/@subject", strTempVal);
                strTempVal = message.GetNodeValue("mm_message/mm_body");
                strTempVal = helper.UnicodeHexToText(strTempVal);
                message.SetNodeValue("mm_message/mm_body", strTempVal);
                strTempVal = message.GetNodeValue("mm_message/vxml");
                strTempVal = helper.UnicodeHexToText(strTempVal);
                message.PutRawXml("mm_message/vxml", strTempVal);
            }
            catch (Exception exception)
            {
                throw new ModuleException(StringTable.ERROR_UNICODE_DECODE, exception);
            }
        }

        /// <summary>
        /// When new settings arrive, the voice XML is reloaded for a started service, so a changed
        /// VoiceXmlFile or locale takes effect for the next incoming call.
        /// </summary>
        protected override void OnNewModuleSettings( ModuleSettings moduleSettings ) {
            base.OnNewModuleSettings( moduleSettings );

            if ( IsStarted ) {
                InitializeVoiceXml();
            }
        }
        #endregion

        #region properties from base
        /// <summary>
        /// How many messages the base may hand over at once: the outbound limit, or 1 when outbound
        /// is disabled (0). An unlimited value of -1 is passed on unchanged.
        /// </summary>
        public override int CanHandleMessagesAtOnce {
            get {
                return (MaxParallelOutboundCalls != 0 ) ? MaxParallelOutboundCalls : 1;
            }
        }

        /// <summary>
        /// Reported as all active voice calls in both directions.
        /// </summary>
        public override int MessagesProcessing {
            get {
               return NumberOfCurrentCalls;
            }
        }
        #endregion

        #region other proprties
        /// <summary>
        /// False when the module as a whole refuses new calls. Otherwise it is true for an
        /// unlimited inbound limit, or while the total number of current calls is below that limit.
        /// Example: a limit of 10 with 6 outbound and 3 inbound calls allows one more.
        /// </summary>
        private bool IsNewInboundCallAllowed {
            get {
                if (!OcsMainModule.Instance.IsNewCallAllowed)
                {
                    return false;
                }

                if ((MaxParallelInboundCalls == -1) || (NumberOfCurrentCalls < MaxParallelInboundCalls))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 0 when inbound calls are disabled. Otherwise it is the full MaxParallelCalls, because
        /// reserved lines only reduce the outbound share.
        /// </summary>
        private int MaxParallelInboundCalls {
            get {
                if ( !InboundCallsEnabled ) {
                    return 0;
                }
                return MaxParallelCalls;
            }
        }

        /// <summary>
        /// Outbound share of the limit. With inbound disabled it is the whole limit. With reserved
        /// lines still -1 it is 0. Otherwise an unlimited -1 stays -1, and a finite limit loses the
        /// reserved lines. Example: a limit of 10 with 2 reserved gives 8, and reserved -1,
        /// corrected to 10, gives 0.
        /// </summary>
        private int MaxParallelOutboundCalls {
            get {
                if ( !InboundCallsEnabled ) {
                    return MaxParallelCalls;
                }
                if (ReservedInboundLines == -1) {
                    return 0;
                }
                return ( MaxParallelCalls == -1 ) ? -1 : MaxParallelCalls - ReservedInboundLines;
            }
        }
        #endregion

        #region methods - connection behaviour
        /// <summary>
        /// Applies the module-wide limit: when that limit is finite, an unlimited or larger
        /// connection limit is lowered to it. Then, for a finite connection limit, reserved lines
        /// that are -1 or larger than the limit are set to the limit. Example: module 8, connection
        /// 12 and reserved 10 become a limit of 8 with 8 reserved.
        /// </summary>
        private void CorrectMaxParallelCalls() {
            if ( OcsMainModule.Instance.MaxParallelCalls != -1 ) {
                if ( ( m_nMaxParallelCalls == -1 )
                     || ( m_nMaxParallelCalls > OcsMainModule.Instance.MaxParallelCalls ) ) {
                    m_nMaxParallelCalls = OcsMainModule.Instance.MaxParallelCalls;
                }
            }
            if (m_nMaxParallelCalls != -1 ) {
                if ( ( m_nReservedInboundLines == -1 ) ||
                     ( m_nReservedInboundLines > m_nMaxParallelCalls ) ) {
                    m_nReservedInboundLines = m_nMaxParallelCalls;
                }
            }
        }
        #endregion

        #region methods - calculate report
        /// <summary>
        /// Timer callback that writes the report for the last interval and then resets every
        /// counter. The report pattern receives 10 as the interval value, and both warnings use
        /// info code 3005.
        /// </summary>
        private void CalculateProcessingReport( object target ) {
            lock ( this ) {
                // The backlog sum becomes an average. Example: a sum of 90 over 3 samples gives
                // 30, and with no samples the value is set to 0.
                if ( m_nQueuedCallsOutboundDivisor > 0 ) {
                    m_nQueuedCallsOutbound /= m_nQueuedCallsOutboundDivisor;
                } else {
                    m_nQueuedCallsOutbound = 0;
                }
                string strInfo = string.Format(
                    StringTable.REPORT_PATTERN_PROCESSING, 10,
                    m_nProcessedCallsOutbound, m_nProcessedCallsInbound, m_nQueuedCallsOutbound,
                    m_nDeclinedCallsInbound );
                Logger.LogInfo( this, "CalculateProcessingReport", Name, strInfo );
                // Integer division: an average of 59 gives 5 and no warning, while 60 gives 6 and
                // warns.
                if ( ( m_nQueuedCallsOutbound / 10 ) >
                     5 ) {
                    string strWarn = string.Format( StringTable.WARN_CALL_TOO_MANY_QUEUED, m_nQueuedCallsOutbound, 10 );
                    OcsMainModule.Instance.SendInfoMessage( this, "warning", strWarn, 3005 );
                    Logger.LogWarn( strWarn );
                }
                // Declined calls warn from 30 on, since 29 / 10 = 2 and 30 / 10 = 3.
                if ( ( m_nDeclinedCallsInbound / 10 ) >
                     2 ) {
                    string strWarn = string.Format( StringTable.WARN_CALL_TOO_MANY_DECLINED, m_nDeclinedCallsInbound, 10 );
                    OcsMainModule.Instance.SendInfoMessage( this, "warning", strWarn, 3005 );
                    Logger.LogWarn( strWarn );
                }
                m_nProcessedCallsOutbound = 0;
                m_nProcessedCallsInbound = 0;
                m_nDeclinedCallsInbound = 0;
                m_nQueuedCallsOutbound = 0;
                m_nQueuedCallsOutboundDivisor = 0;
            }
        }

        /// <summary>
        /// Does nothing when a timer already exists. 600000 ms is ten minutes and is passed as both
        /// timing arguments.
        /// </summary>
        private void StartReportingTimer() {
            if ( m_timerReporting != null ) {
                return;
            }

            m_timerReporting = new CallbackTimer( CalculateProcessingReport, this,
                                                  600000,
                                                  600000 );
            m_timerReporting.Start();
        }

        /// <summary>
        /// Disposes and clears the timer so that a later StartReportingTimer creates a new one.
        /// </summary>
        private void StopReportingTimer() {
            if ( m_timerReporting == null ) {
                return;
            }

            m_timerReporting.Dispose();
            m_timerReporting = null;
        }
        #endregion

        #region methods - connection access
        /// <summary>
        /// Public hooks for reporting connection results from outside this class. They set Status
        /// and forward to the base access handling; a plain exception counts as UnknownError.
        /// </summary>
        public void ReportFailedConnectionAccess( ServiceException exService ) {
            SetStatus( exService.ServiceStatus );
            base.HandleFailedConnectionAccess( exService, false );
        }

        public void ReportFailedConnectionAccess( Exception ex ) {
            SetStatus( ServiceStatuses.UnknownError );
            base.HandleFailedConnectionAccess( ex, false );
        }

        /// <summary>
        /// A successful access sets the status to OK, which SetStatus still replaces with Inactive
        /// if the service is not active.
        /// </summary>
        public void ReportSuccessfulConnectionAccess() {
            SetStatus( ServiceStatuses.OK );
            base.HandleSuccessfulConnectionAccess();
        }
        #endregion
    }
}
