/*
 * Runs one IChannel inside a communication sub-service and keeps the published service status in
 * step with the channel. Initialize calls Init, which checks the channel, the sub-module status
 * and IsActive before starting the channel. Uninitialize and suspension call Exit, which releases
 * the reservation and stops the channel. The periodic connection health check repeats Init's
 * checks and, in ActivePassive mode, tries the "Processing" reservation on each round: it suspends
 * when the reservation is not won and resumes when it is. Status changes mostly go through
 * SetStatus, which maps the private ChannelServiceStatus code to a ServiceHealth and forces
 * Inactive whenever IsActive is false.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Resources;
using System.Threading;

using Evtaria.Common;
using Evtaria.Common.ModuleSettings;
using Evtaria.Modules;
using Evtaria.Modules.Channels;
using Evtaria.Modules.EA;
using Evtaria.Modules.EA.Communication;
using Evtaria.Modules.Messages;
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.ChannelHost.SubModule
{
    /// <summary>
    /// Hosts one IChannel as a communication sub-service. It maps the channel's lifecycle and
    /// health onto the service status. In HighAvailabilityModes.ActivePassive, whichever server holds the
    /// "Processing" reservation runs the channel, and the others stay suspended.
    /// </summary>
    public class ChannelHostSubService : CommunicationSubService
    {
        #region Fields and properties

        /// <summary>
        /// Evaluated from MainModule on each access with an as cast, so it yields null when the
        /// main module is of another type.
        /// </summary>
        private ChannelHostSubModuleMain ChannelHostSubModuleMain => MainModule as ChannelHostSubModuleMain;        

        /// <summary>
        /// Initialized lazily by MainModule.InitActionSynchronizerV2 the first time Init or the
        /// health check needs a reservation; Exit releases through it only once it is initialized.
        /// </summary>
        private ActionSynchronizer ActionSynchronizer { get; } = new ActionSynchronizer();

        /// <summary>
        /// Reservation key shared by Init, the health check and Exit, always paired with
        /// ModuleServiceID, so reserve and release address the same action.
        /// </summary>
        private const string ActionReservationKeyProcessing = "Processing";

        /// <summary>
        /// True while the channel is stopped because the reservation was not won. Suspend and the
        /// not-reserved branch of Init set it, and Resume and Stop clear it. While it is set,
        /// SetServiceStatus turns Warning or Unknown reports into Suspended.
        /// </summary>
        private bool IsSupended { get; set; }

        /// <summary>
        /// May be null; the health check and Init then report Invalid, and HandleMessage refuses
        /// messages by throwing.
        /// </summary>
        [ConfigurationObject]
        public IChannel Channel { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Links the channel back to this service through a ChannelContext and seeds the status
        /// code from the given status. A health missing from ToConnectorServiceStatusCode's switch,
        /// such as Warning, makes the constructor throw ArgumentException.
        /// </summary>
        internal ChannelHostSubService(MainModule mainModule, IChannel channel, ServiceStatus status)
        {
            MainModule = mainModule;

            Channel = channel;

            if (Channel != null)
            {
                Channel.Context = new ChannelContext(this);
            }

            // Clearing IsActive here means every later SetStatus call publishes Inactive until
            // IsActive is set again.
            if (status.ServiceHealth == ServiceHealths.Inactive)
            {
                IsActive = false;
            }

            ChannelServiceStatus = status.ServiceHealth.ToConnectorServiceStatusCode();

            // 60000 ms gives one health check a minute; Init derives the reservation's
            // ReserveUntilOffset from this as 2 × 60000 = 120000 ms.
            IntervalsAndDelays.ConnectionHealthCheckInterval = 60000;
        }

        #endregion

        #region CommunicationSubService

        /// <summary>
        /// Refreshes the status first, so a disabled service shows Inactive. It then adds the
        /// status text and QueueStatus, which is -1 unless the status code is OK.
        /// </summary>
        protected override System.Collections.Specialized.NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            UpdateServiceStatus();

            var properties = base.GetDynamicProperties(culture);

            properties.Add("Status", ServiceStatusToString(culture));
            properties.Add("QueueStatus", GetQueueStatus().ToString());

            return properties;
        }

        protected override CommunicationServiceSettings CommunicationService_GetSettings()
        {
            // Initialization is not asynchronous, asynchronous operations get 30000 ms, and
            // connection checks stay enabled so CommunicationService_CheckConnectionHealth is
            // called periodically.
            var settings = new CommunicationServiceSettings
            {
                AsynchInitialization = false,
                AsynchOperationTimeout = 30000,
                ConnectionCheckDisabled = false
            };
            return settings;
        }

        /// <summary>
        /// Init reports its own ModuleExceptions through HandleException and the initialization
        /// status, so this catch only sees exceptions that escape that handling.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Initialize()
        {
            try
            {
                Init();
                return new CommunicationServiceTaskResult(true);
            }
            catch (Exception exception)
            {
                throw new ModuleException("Unexpected error while initializing service.", exception);
            }
        }

        /// <summary>
        /// Does nothing when there is no initialization status object. If SetStatus rejects the
        /// change with AsynchOperationStatusException, the rejection is logged as a warning instead
        /// of being raised.
        /// </summary>
        private void SetInitializationStatus(AsynchOperationStatus status, string strDescription,
            Exception exception = null)
        {
            if (InitializatonStatus == null)
            {
                return;
            }
            try
            {
                InitializatonStatus.SetStatus(status, strDescription, exception);
            }
            catch (AsynchOperationStatusException)
            {
                Logger.LogWarn("Initialization status was already set to a later lifecycle state. Asynch execution order may be faulty.");
            }
        }

        /// <summary>
        /// Exit releases the reservation and stops the channel; any failure is wrapped in a
        /// ModuleException.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_Uninitialize()
        {
            try
            {
                Exit();
                return new CommunicationServiceTaskResult(true);
            }
            catch (Exception exception)
            {
                throw new ModuleException("Unexpected error while uninitializing service.", exception);
            }
        }

        /// <summary>
        /// Clears the suspended flag before base.Stop, so later status reports are not turned into
        /// Suspended, and cleans up the channel only after the base stop.
        /// </summary>
        protected override void Stop()
        {
            IsSupended = false;
            base.Stop();

            Channel?.CleanUp();
        }

        /// <summary>
        /// The checks run in the same order as Init: missing channel, not licensed, invalid or
        /// error, then inactive. Each of these returns success after publishing its status, so the
        /// channel itself is not checked.
        /// </summary>
        protected override CommunicationServiceTaskResult CommunicationService_CheckConnectionHealth()
        {
            try
            {
                if (Channel == null)
                {
                    SetStatus(ChannelServiceStatusCodes.Invalid);
                    return new CommunicationServiceTaskResult(true);
                }

                // Sub-module status takes precedence over the channel's own health.
                var serviceStatus = ChannelHostSubModuleMain.GetChannelHostSubModuleStatus();

                if (serviceStatus.ServiceHealth == ServiceHealths.NotLicensed)
                {
                    // The code is set directly rather than through SetStatus, so the sub-module's
                    // ServiceStatus is published with its own message instead of SetStatus's fixed
                    // text.
                    ChannelServiceStatus = ChannelServiceStatusCodes.NotLicensed;
                    SetServiceStatus(serviceStatus);
                    return new CommunicationServiceTaskResult(true);
                }

                if (serviceStatus.ServiceHealth == ServiceHealths.Invalid ||
                    serviceStatus.ServiceHealth == ServiceHealths.Error)
                {
                    ChannelServiceStatus = ChannelServiceStatusCodes.Invalid;
                    SetServiceStatus(serviceStatus);
                    return new CommunicationServiceTaskResult(true);
                }

                if (IsActive == false)
                {
                    SetStatus(ChannelServiceStatusCodes.Inactive);
                    return new CommunicationServiceTaskResult(true);
                }

                // Example: in ActivePassive mode, a server that fails to reserve becomes Suspended
                // on its first losing check. When a later check wins the reservation, it resumes
                // and skips the channel check for that round.
                if (Channel.Definition.HighAvailabilityMode == HighAvailabilityModes.ActivePassive)
                {
                    if (!ActionSynchronizer.Initialized)
                    {
                        MainModule.InitActionSynchronizerV2(ActionSynchronizer);
                    }
                    // The reservation is attempted on every health check, not only at startup.
                    var result = ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeyProcessing);
                    if (!result.Reserved)
                    {
                        // Suspends only once; later losing checks return success without touching
                        // the stopped channel.
                        if (!IsSupended)
                        {
                            Suspend();
                        }
                        return new CommunicationServiceTaskResult(true);
                    }

                    if (IsSupended)
                    {
                        // The health check's result is Resume's result, and the channel's own
                        // health is read again at the next check.
                        return new CommunicationServiceTaskResult(Resume());
                    }
                }

                // Maps the channel's status code to a ServiceHealth and attaches the channel
                // definition's resource manager for message lookup.
                var channelServiceStatus = Channel.CheckConnectionHealth().ToServiceStatus(Channel.Definition.ResourceManager);

                SetServiceStatus(channelServiceStatus);

                if (channelServiceStatus.ServiceHealth == ServiceHealths.Error)
                {
                    // The reservation is released before throwing, so it is not held while the
                    // channel reports Error.
                    ActionSynchronizer.ReleaseAction(ModuleServiceID, ActionReservationKeyProcessing);
                    throw new ModuleException("Service status is Error: " + channelServiceStatus.ToString());
                }

                return new CommunicationServiceTaskResult(true);
            }
            catch
            {
                // This also catches the ModuleException thrown above, so an Error health ends with
                // the UnknownError code before the exception is rethrown.
                SetStatus(ChannelServiceStatusCodes.UnknownError);
                throw;
            }
        }

        #endregion

        #region HighAvailabilityMode.Single

        /// <summary>
        /// Stops the channel and releases the reservation through Exit, then publishes Suspended.
        /// If Exit fails, the error is handled as fatal and IsSupended stays false, so the next
        /// losing check calls Suspend again.
        /// </summary>
        private void Suspend()
        {
            try
            {
                Logger.LogInfo("Suspending service...");

                Exit();
                IsSupended = true;

                SetStatus(ChannelServiceStatusCodes.Suspended);

                Logger.LogInfo("Service suspended.");
            }
            catch (Exception exception)
            {
                MainModule.HandleException(exception, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, -1, this);
            }
        }

        /// <summary>
        /// Restarts the channel after the reservation is won. IsSupended is cleared before Start,
        /// so if Start fails, later checks go straight to the channel's own health instead of
        /// calling Resume again. On failure the error is handled as fatal, a Starting or OK code
        /// becomes UnknownError, and false is returned as the health check result.
        /// </summary>
        private bool Resume()
        {
            try
            {
                try
                {
                    Logger.LogInfo("Resuming service...");

                    SetStatus(ChannelServiceStatusCodes.Starting);
                    IsSupended = false;
                    Channel.Start();

                    // Only Starting is promoted to OK; a status that changed during Start is kept.
                    if (ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                    {
                        SetStatus(ChannelServiceStatusCodes.OK);
                    }
                    
                    Logger.LogInfo("Service resumed.");
                    return true;
                }
                catch (ModuleException moduleEx)
                {
                    // Prefixes the message and keeps the original inner exception as the cause.
                    throw new ModuleException($"Error while initializing service. {moduleEx.Message}", moduleEx.InnerException);
                }
                catch (Exception exception)
                {
                    throw new ModuleException("Unexpected error while initializing service.", exception);
                }
            }
            catch (ModuleException exception)
            {
                MainModule.HandleException(exception, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, -1, this);
                if (ChannelServiceStatus == ChannelServiceStatusCodes.Starting ||
                    ChannelServiceStatus == ChannelServiceStatusCodes.OK)
                {
                    SetStatus(ChannelServiceStatusCodes.UnknownError);
                }

                return false;
            }
        }

        #endregion

        #region Common

        /// <summary>
        /// Validity, licence and activity checks come before Channel.Init, and Channel.Init runs
        /// before the reservation attempt, so a server that loses the reservation has an
        /// initialized but unstarted channel. Every early return still marks initialization
        /// Finished; only the exception path marks it Failed.
        /// </summary>
        private void Init()
        {
            try
            {
                try
                {
                    if (Channel == null)
                    {
                        SetStatus(ChannelServiceStatusCodes.Invalid);
                        SetInitializationStatus(AsynchOperationStatus.Finished, "Invalid channel definition.");
                        return;
                    }

                    var serviceStatus = ChannelHostSubModuleMain.GetChannelHostSubModuleStatus();

                    if (serviceStatus.ServiceHealth == ServiceHealths.NotLicensed)
                    {
                        ChannelServiceStatus = ChannelServiceStatusCodes.NotLicensed;
                        SetServiceStatus(serviceStatus);
                        SetInitializationStatus(AsynchOperationStatus.Finished, "Channel definition not licensed.");
                        return;
                    }

                    if (serviceStatus.ServiceHealth == ServiceHealths.Invalid ||
                        serviceStatus.ServiceHealth == ServiceHealths.Error)
                    {
                        ChannelServiceStatus = ChannelServiceStatusCodes.Invalid;
                        SetServiceStatus(serviceStatus);
                        SetInitializationStatus(AsynchOperationStatus.Finished, "Channel definition invalid.");
                        return;
                    }

                    if (IsActive == false)
                    {
                        SetStatus(ChannelServiceStatusCodes.Inactive);
                        SetInitializationStatus(AsynchOperationStatus.Finished, "Channel inactive.");
                        return;
                    }

                    Channel.Init();

                    if (Channel.Definition.HighAvailabilityMode == HighAvailabilityModes.ActivePassive)
                    {
                        // Example: with the 60000 ms interval, the offset is 120000 ms, which is
                        // two health check intervals.
                        ActionSynchronizer.ReserveUntilOffset = TimeSpan.FromMilliseconds(IntervalsAndDelays.ConnectionHealthCheckInterval * 2);
                        if (!ActionSynchronizer.Initialized)
                        {
                            MainModule.InitActionSynchronizerV2(ActionSynchronizer);
                        }
                        var result = ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeyProcessing);
                        if (!result.Reserved)
                        {
                            // Another server holds the reservation, so the channel is not started.
                            // Initialization is still marked Finished on this path.
                            IsSupended = true;
                            SetStatus(ChannelServiceStatusCodes.Suspended);
                            SetInitializationStatus(AsynchOperationStatus.Finished, "Service suspended.");
                            return;
                        }
                    }

                    // Starting is set before Start, so the check below can tell whether the status
                    // changed during Start.
                    SetStatus(ChannelServiceStatusCodes.Starting);
                    Channel.Start();

                    // Initialization is marked Finished before the status is promoted to OK.
                    SetInitializationStatus(AsynchOperationStatus.Finished, "Service successfully initialized.");

                    if (ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                    {
                        SetStatus(ChannelServiceStatusCodes.OK);
                    }
                }
                catch (ModuleException moduleEx)
                {
                    // NewServiceStatus is copied, so the outer handler can publish that status
                    // instead of the generic UnknownError.
                    throw new ModuleException($"Error while initializing service. {moduleEx.Message}", moduleEx.InnerException)
                    {
                        NewServiceStatus = moduleEx.NewServiceStatus
                    };
                }
                catch (Exception exception)
                {
                    throw new ModuleException("Unexpected error while initializing service.", exception);
                }
            }
            catch (ModuleException exception)
            {
                MainModule.HandleException(exception, ExceptionLevel.Fatal, ExceptionFlags.SendInfoMessage, -1, this);

                // Only a code that still claims progress or success is overwritten; any other code
                // already set is left as it is.
                if (ChannelServiceStatus == ChannelServiceStatusCodes.Starting ||
                    ChannelServiceStatus == ChannelServiceStatusCodes.OK)
                {
                    if (exception.NewServiceStatus != null)
                    {
                        ChannelServiceStatus = ChannelServiceStatusCodes.UnknownError;
                        // Publishes the supplied status while the code records UnknownError, so
                        // GetQueueStatus returns -1.
                        SetServiceStatus(exception.NewServiceStatus);
                    }
                    else
                    {
                        SetStatus(ChannelServiceStatusCodes.UnknownError);
                    }
                }

                SetInitializationStatus(AsynchOperationStatus.Failed, "Unexpected error while initializing service.", exception);
            }
        }

        private void Exit()
        {
            // Skips the release when no reservation path has initialized the synchronizer.
            if (ActionSynchronizer.Initialized)
            {
                ActionSynchronizer.ReleaseAction(ModuleServiceID, ActionReservationKeyProcessing);
            }
            Channel?.Stop();
        }

        protected override void OnNewModuleSettings(ModuleSettings moduleSettings)
        {
            base.OnNewModuleSettings(moduleSettings);
        }

        #endregion

        #region Status

        /// <summary>
        /// Drives the published health through SetStatus and decides GetQueueStatus. Some paths set
        /// it directly and then publish a ServiceStatus of their own.
        /// </summary>
        private ChannelServiceStatusCodes ChannelServiceStatus { get; set; }

        /// <summary>
        /// IsActive false overrides any requested code with Inactive; for example, SetStatus(OK) on
        /// an inactive service publishes Inactive. Suspended is published as OK health with the
        /// suspended message, Unitialized maps to Unknown, and UnknownError or any unlisted code
        /// maps to Error with the unknown-error text.
        /// </summary>
        private void SetStatus(ChannelServiceStatusCodes status)
        {
            ChannelServiceStatus = status;

            if (IsActive == false)
            {
                ChannelServiceStatus = ChannelServiceStatusCodes.Inactive;
            }

            switch (ChannelServiceStatus)
            {
                case ChannelServiceStatusCodes.OK:
                    SetServiceStatus(ServiceHealths.OK);
                    break;
                case ChannelServiceStatusCodes.Inactive:
                    SetServiceStatus(ServiceHealths.Inactive);
                    break;
                case ChannelServiceStatusCodes.Starting:
                    SetServiceStatus(ServiceHealths.Starting);
                    break;
                case ChannelServiceStatusCodes.Unitialized:
                    SetServiceStatus(ServiceHealths.Unknown);
                    break;
                case ChannelServiceStatusCodes.Suspended:
                    SetServiceStatus(ServiceHealths.OK, nameof(StringTable.SERVICE_STATUS_SUSPENDED));
                    break;
                case ChannelServiceStatusCodes.NotLicensed:
                    SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_NOT_LICENSED");
                    break;
                case ChannelServiceStatusCodes.Invalid:
                    SetServiceStatus(ServiceHealths.Error, nameof(StringTable.SERVICE_STATUS_ERROR_INVALID_CHANNEL));
                    break;
                default:
                    SetServiceStatus(ServiceHealths.Error, nameof(StringTable.SERVICE_STATUS_ERROR_UNKNOWN));
                    break;
            }
        }

        /// <summary>
        /// Every ServiceStatus passes here. On an inactive service, any non-Inactive status is
        /// replaced by SetStatus(Inactive). While suspended, Warning or Unknown reports become
        /// Suspended, and other healths pass through.
        /// </summary>
        public override void SetServiceStatus(ServiceStatus status)
        {
            if (IsActive == false && status.ServiceHealth != ServiceHealths.Inactive)
            {
                SetStatus(ChannelServiceStatusCodes.Inactive);
                return;
            }

            if (IsSupended)
            {
                if (status.ServiceHealth == ServiceHealths.Warning || status.ServiceHealth == ServiceHealths.Unknown)
                {
                    SetStatus(ChannelServiceStatusCodes.Suspended);
                    return;
                }
            }

            // Attaches the channel definition's resource manager, so the status message key is
            // resolved against the channel's strings.
            if (Channel?.Definition?.ResourceManager != null)
            {
                status.ResourceManager = Channel.Definition.ResourceManager;
            }

            base.SetServiceStatus(status);

            // Example: an OK status while not suspended calls ReportSuccessfulConnectionAccess,
            // which sets the code to OK if it was not OK already.
            if (status.ServiceHealth == ServiceHealths.OK && IsSupended == false)
            {
                ReportSuccessfulConnectionAccess();
            }
        }
        
        /// <summary>
        /// Only enforces Inactive; an active service keeps its last status until the next check or
        /// report.
        /// </summary>
        protected override void UpdateServiceStatus()
        {
            if (IsActive == false)
            {
                SetStatus(ChannelServiceStatusCodes.Inactive);
                return;
            }
        }

        #endregion

        #region Queue

        /// <summary>
        /// Counts messages only when the code is OK. Example: 3 stored and 2 queued gives 5, while
        /// any other code, including Suspended, gives -1.
        /// </summary>
        public int GetQueueStatus()
        {
            if (ChannelServiceStatus == ChannelServiceStatusCodes.OK)
            {
                return MessagesStored + MessagesInQueue;
            }
            else
            {
                return -1;
            }
        }

        #endregion

        #region Channel

        /// <summary>
        /// Without a channel every message is accepted; HandleMessage then throws and reports the
        /// message as failed.
        /// </summary>
        public override bool CanHandleMessage(Xml.CXMLMessage message)
        {
            if (Channel == null)
            {
                return true;
            }
            return Channel.CanHandleMessage(MessageBase.Create(message));
        }

        /// <summary>
        /// With a channel, both the base flag and the channel must allow handling. The setter only
        /// writes the base flag.
        /// </summary>
        public override bool CanHandleMessages
        {
            get => Channel != null
                ? base.CanHandleMessages && Channel.CanHandleMessages
                : base.CanHandleMessages;
            protected set => base.CanHandleMessages = value;
        }

        /// <summary>
        /// A thread interrupt is swallowed, and an abort is reset so the thread keeps running. Any
        /// other failure sets Error health with STATUS_ERROR_SENDING, reports the exception and
        /// tries to send a "failed" status for the message.
        /// </summary>
        protected override void HandleMessage(Xml.CXMLMessage xmlMessage)
        {
            try
            {
                if (Channel == null)
                {
                    throw new Exception("No valid channel information loaded for handling message.");
                }

                Channel.HandleMessage(MessageBase.Create(xmlMessage));
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (Exception exception)
            {
                SetServiceStatus(ServiceHealths.Error, "STATUS_ERROR_SENDING");
                MainModule.HandleException(exception, ExceptionLevel.Error, ExceptionFlags.None, this);

                // A failure to send the status message is ignored, so it does not replace the
                // original error.
                try
                {
                    MainModule.SendStatusMessage(xmlMessage, "failed", -1, exception.Message);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Connection Status

        /// <summary>
        /// Sets OK only when the code is not OK already, then lets the base class record the
        /// success.
        /// </summary>
        public void ReportSuccessfulConnectionAccess()
        {
            if (ChannelServiceStatus != ChannelServiceStatusCodes.OK)
            {
                SetStatus(ChannelServiceStatusCodes.OK);
            }
            HandleSuccessfulConnectionAccess();
        }

        /// <summary>
        /// Only a Starting or OK code is lowered to UnknownError; Suspended, Inactive or a specific
        /// error code is kept.
        /// </summary>
        public void ReportFailedConnectionAccess(Exception ex)
        {
            if (ChannelServiceStatus == ChannelServiceStatusCodes.OK || ChannelServiceStatus == ChannelServiceStatusCodes.Starting)
            {
                SetStatus(ChannelServiceStatusCodes.UnknownError);
            }
            HandleFailedConnectionAccess(ex);
        }

        #endregion
    }
}
