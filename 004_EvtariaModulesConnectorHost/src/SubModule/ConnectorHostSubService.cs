/*
 * Runs one IConnector as a connector service. The base service's hooks drive it: AfterConfigure
 * creates or loads the event provider record, Initialize runs Connector.Init and Start, the health
 * check and polling watch it, and Uninitialize and Stop shut it down. In active-passive high
 * availability mode, a reservation under the key "Processing" on the ActionSynchronizer decides
 * whether this instance runs the connector. Without the reservation the instance stops its
 * connector and reports Suspended. A later health check or poll that gets the reservation brings
 * it back. Two status values are kept in step: the private ConnectorServiceStatus code and the
 * base ServiceStatus health, through SetStatus and the SetServiceStatus override. An inactive
 * service is always shown as Inactive.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evtaria.Modules.Connectors;
using System.Globalization;
using Evtaria.Xml;
using Evtaria.Modules.EA;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Models.Events;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Modules.ConnectorHost.SubModule
{
    public class ConnectorHostSubService : EA.ConnectorSubServiceV2
    {
        /// <summary>
        /// Every ReserveAction and ReleaseAction call here passes this key together with
        /// ModuleServiceID, so they all refer to one reservation.
        /// </summary>
        private const string ActionReservationKeyProcessing = "Processing";

        /// <summary>
        /// Set up lazily through MainModule.InitActionSynchronizerV2 in Init and the health check,
        /// and Exit releases only once Initialized is true.
        /// </summary>
        private ActionSynchronizer ActionSynchronizer { get; } = new ActionSynchronizer();

        /// <summary>
        /// Null when MainModule is not a ConnectorHostSubModuleMain, because of the as cast.
        /// </summary>
        private ConnectorHostSubModuleMain ConnectorHostSubModuleMain { get { return MainModule as ConnectorHostSubModuleMain; } }
        /// <summary>
        /// True while another holder has the reservation and this connector is stopped. While it is
        /// set, SetServiceStatus turns Stopped or Unknown health into Suspended and skips the
        /// success report.
        /// </summary>
        private bool IsSupended { get; set; }
        /// <summary>
        /// Assigned by InitEventProvider during AfterConfigure, so RegisterEventParameters, which
        /// dereferences it, needs AfterConfigure to have run first.
        /// </summary>
        public EventProviderInfo EventProvider { get; private set; }

        /// <summary>
        /// Set by the constructor and may be null, in which case Init and the health check report
        /// Invalid.
        /// </summary>
        [ConfigurationObject()]
        public IConnector Connector { get; set; }

        /// <summary>
        /// UpdateServiceStatus runs first, so an inactive service already shows Inactive before the
        /// base properties and the Status entry are read.
        /// </summary>
        protected override NameValueCollection GetDynamicProperties(CultureInfo culture)
        {
            this.UpdateServiceStatus();
            var result = base.GetDynamicProperties(culture);
            result.Add("Status", this.ServiceStatusToString(culture));
            return result;
        }

        /// <summary>
        /// The initial health seeds ConnectorServiceStatus through ToConnectorServiceStatusCode,
        /// which throws ArgumentException for a health it has no case for, such as Stopped.
        /// </summary>
        internal ConnectorHostSubService(MainModule mainModule, IConnector connector, ServiceStatus status)
            : base()
        {
            this.MainModule = mainModule;

            this.Connector = connector;

            if (Connector != null)
            {
                // Only a non-null connector gets a context bound to this service.
                Connector.Context = new ConnectorContext(this);
            }

            if (status.ServiceHealth == ServiceHealths.Inactive)
            {
                // Only an Inactive initial health clears IsActive, and SetStatus then forces
                // Inactive for every later status.
                IsActive = false;
            }

            this.ConnectorServiceStatus = status.ServiceHealth.ToConnectorServiceStatusCode();

            // 60 * 1000 = 60000 ms, one minute; Init doubles it to 120000 ms as the reservation
            // window for modes other than OnExternalCall.
            this.IntervalsAndDelays.ThirdPartyConnectivityCheckInterval = 60 * 1000;
        }

        /// <summary>
        /// Looks up the provider by service id and the InternalConnectorModule type. If none is
        /// found, it creates one with forwarding enabled, adds response-back when the connector
        /// accepts it, and saves it. If one is found but its names differ from the service name, it
        /// updates them and saves.
        /// </summary>
        private void InitEventProvider()
        {
            this.EventProvider = EventProviderDataManager.GetEventProviderInfoByServiceId(this.ServiceID.ToString(),
                    EventProviderTypes.InternalConnectorModule, true);

            if (this.EventProvider == null)
            {
                var options = EventProviderOptions.ForwardingEnabled;

                // Connector is dereferenced here, so a null connector throws only when a new
                // record is needed; AfterConfigure catches that.
                if (Connector.Definition.Options.HasFlag(ConnectorOptions.AcceptsResponseBack))
                {
                    options |= EventProviderOptions.ResponseBackEnabled;
                }

                this.EventProvider = new EventProviderInfo()
                {
                    ServiceID = this.ServiceID.ToString(),
                    Name = this.Name,
                    DisplayName = this.Name,
                    Type = EventProviderTypes.InternalConnectorModule,
                    CreatedAt = DateTime.UtcNow,
                    Options = options
                };

                // Saving the new record lets the lookup above find it on the next configuration.
                EventProviderDataManager.AddOrUpdateEventProvider(this.EventProvider);
            }
            else if (this.EventProvider.Name != this.Name || this.EventProvider.DisplayName != this.Name)
            {
                // Both names follow the service name, and the store is written only when either
                // one differs.
                this.EventProvider.Name = this.Name;
                this.EventProvider.DisplayName = this.Name;

                EventProviderDataManager.AddOrUpdateEventProvider(this.EventProvider);
            }
        }


        /// <summary>
        /// Adds each received parameter that has a "path" attribute and whose name is not yet
        /// registered. It then makes sure the three fixed match fields exist and saves the whole
        /// provider. A null or empty collection returns before anything is saved. Errors are
        /// logged, not thrown.
        /// </summary>
        internal void RegisterEventParameters(XmlEventParameterCollection eventParameters)
        {
            if (eventParameters == null || !eventParameters.Any())
            {
                return;
            }

            // The list is created on first use so the name checks below can run on it.
            if (this.EventProvider.EventParameters == null)
            {
                this.EventProvider.EventParameters = new List<EventParameterInfo>();
            }

            try
            {
                Logger.LogInfo(this, "RegisterEventParameters", this.Name,
                    "No parameters registered. Registering all parameters of the received event...");

                foreach (XmlEventParameter param in eventParameters)
                {
                    // Path comes from the "path" attribute, so parameters without it are skipped;
                    // a name already in the list is never added twice.
                    if (param.Attributes != null && param.Attributes.ContainsKey("path")
                        && !this.EventProvider.EventParameters.Any(p => p.Name == param.Name))
                    {
                        var paramInfo = new EventParameterInfo()
                        {
                            Name = param.Name,
                            DisplayName = param.Name,
                            Path = param.Attributes["path"],
                            Options = EventParameterOptions.None
                        };

                        this.EventProvider.EventParameters.Add(paramInfo);
                    }
                }

                // Each fixed field is added once, with no Path and default Options, whatever the
                // received event contains.
                if (!this.EventProvider.EventParameters.Any(p => p.Name == "EAEventIsNew"))
                {
                    this.EventProvider.EventParameters.Add(new EventParameterInfo()
                    {
                        Name = "EAEventIsNew",
                        DisplayName = "MATCHFIELD_IS_EVENT_NEW",
                    });
                }

                if (!this.EventProvider.EventParameters.Any(p => p.Name == "EAEventIsUpdate"))
                {
                    this.EventProvider.EventParameters.Add(new EventParameterInfo()
                    {
                        Name = "EAEventIsUpdate",
                        DisplayName = "MATCHFIELD_IS_EVENT_UPDATE",
                    });
                }

                if (!this.EventProvider.EventParameters.Any(p => p.Name == "EANewAlertStatus"))
                {
                    this.EventProvider.EventParameters.Add(new EventParameterInfo()
                    {
                        Name = "EANewAlertStatus",
                        DisplayName = "MATCHFIELD_NEW_ALERT_STATUS",
                    });
                }

                // Saved even when no new parameter was added.
                EventProviderDataManager.AddOrUpdateEventProvider(this.EventProvider);

                // The count is that of the received collection, including parameters skipped
                // above.
                Logger.LogInfo(this, "RegisterEventParameters", this.Name, string.Format("{0} parameters from received event registered.", eventParameters.Count));
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "RegisterEventParameters", this.Name, "Could not register event parameters. " + this.Logger.FormatExceptionLogString(ex) + ".");
            }
        }


        #region ConnectorServiceV2

        /// <summary>
        /// ThirdPartyPolling is true only when a connector exists and polls OnExternalCall; with a
        /// null connector the lifted comparison yields false.
        /// </summary>
        protected override ConnectorServiceSettings ConnectorSource_GetSettings()
        {
            return new ConnectorServiceSettings()
            {
                ThirdPartyPolling = this.Connector?.Definition.PollingMode == PollingModes.OnExternalCall,
                ThirdPartyPollingMode = ConnectorPollingMode.Normal,
            };
        }

        /// <summary>
        /// Errors from InitEventProvider are reported as Fatal but do not keep base.AfterConfigure
        /// from running.
        /// </summary>
        protected override bool AfterConfigure(bool bServiceStart)
        {
            try
            {
                this.InitEventProvider();
            }
            catch (Exception ex)
            {
                MainModule.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.None, this);
            }

            return base.AfterConfigure(bServiceStart);
        }

        /// <summary>
        /// Init reports its own failures through HandleException and the status, so this returns
        /// true unless something escapes that handling.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Initialize()
        {
            try
            {
                this.Init();
                return new ConnectorServiceTaskResult(true);
            }
            catch (Exception ex)
            {
                throw new ModuleException("Unexpected error while initializing service.", ex);
            }
        }

        /// <summary>
        /// Exit releases the reservation and stops the connector.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize()
        {
            try
            {
                this.Exit();
                return new ConnectorServiceTaskResult(true);
            }
            catch (Exception ex)
            {
                throw new ModuleException("Unexpected error while uninitializing service.", ex);
            }
        }

        /// <summary>
        /// IsSupended is cleared before base.Stop, so SetServiceStatus no longer rewrites Stopped
        /// or Unknown health into Suspended; CleanUp runs after the base stop.
        /// </summary>
        protected override void Stop()
        {
            IsSupended = false;
            base.Stop();
            if (this.Connector != null)
            {
                this.Connector.CleanUp();
            }
        }

        /// <summary>
        /// The checks run in this order: inactive, missing connector, the sub-module's license or
        /// validity, the high availability reservation, then the connector's own health. Each early
        /// exit returns success after setting the status.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth()
        {
            try
            {
                if (!IsActive)
                {
                    SetStatus(ConnectorServiceStatusCodes.Inactive);
                    return new ConnectorServiceTaskResult(true);
                }

                if (Connector == null)
                {
                    SetStatus(ConnectorServiceStatusCodes.Invalid);
                    return new ConnectorServiceTaskResult(true);
                }

                // The sub-module status from the main module takes precedence: NotLicensed, Error
                // and Invalid are published in place of the connector's own health.
                ServiceStatus subModuleStatus = this.ConnectorHostSubModuleMain.GetConnectorSubModuleStatus();

                if (subModuleStatus.ServiceHealth == ServiceHealths.NotLicensed)
                {
                    // The code is set directly rather than through SetStatus, so the sub-module's
                    // own message reaches SetServiceStatus.
                    ConnectorServiceStatus = ConnectorServiceStatusCodes.NotLicensed;
                    SetServiceStatus(subModuleStatus);
                    return new ConnectorServiceTaskResult(true);
                }

                if (subModuleStatus.ServiceHealth == ServiceHealths.Error || subModuleStatus.ServiceHealth == ServiceHealths.Invalid)
                {
                    ConnectorServiceStatus = ConnectorServiceStatusCodes.Invalid;
                    SetServiceStatus(subModuleStatus);
                    return new ConnectorServiceTaskResult(true);
                }

                // When polling is not OnExternalCall, this check moves the instance between
                // suspended and running. When it is OnExternalCall, PullThirdPartyItems handles
                // the reservation, and a suspended instance returns here without asking the
                // connector.
                if (Connector.Definition.HighAvailabilityMode == HighAvailabilityModes.ActivePassive)
                {
                    if (Connector.Definition.PollingMode != PollingModes.OnExternalCall)
                    {
                        if (!ActionSynchronizer.Initialized)
                        {
                            MainModule.InitActionSynchronizerV2(ActionSynchronizer);
                        }
                        // Called on every check. The window comes from ReserveUntilOffset set in
                        // Init, for example 2 × 60000 = 120000 ms with the default check interval.
                        var reservation = ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeyProcessing);

                        // Without the reservation the connector is stopped only once, and later
                        // checks just return success.
                        if (!reservation.Reserved)
                        {
                            if (!this.IsSupended)
                            {
                                this.Suspend();
                            }

                            return new ConnectorServiceTaskResult(true);
                        }

                        // The reservation was won while suspended: the connector is restarted, and
                        // the result is whether Resume succeeded.
                        if (IsSupended)    
                        {
                            return new ConnectorServiceTaskResult(Resume());
                        }
                    }
                    else if (IsSupended) 
                    {
                        return new ConnectorServiceTaskResult(true);
                    }
                }

                // The connector's result is turned into a ServiceStatus that carries the
                // definition's resource manager.
                var status = Connector.CheckConnectionHealth().ToServiceStatus(Connector.Definition.ResourceManager);
                // OK health with a sub-module Warning shows that warning under code OK. OK health
                // with any other sub-module status leaves the current status alone. Any non-OK
                // connector status is published as it is.
                if (status.ServiceHealth == ServiceHealths.OK)
                {
                    if (subModuleStatus.ServiceHealth == ServiceHealths.Warning)
                    {
                        ConnectorServiceStatus = ConnectorServiceStatusCodes.OK;
                        SetServiceStatus(subModuleStatus);
                    }
                }
                else
                {
                    SetServiceStatus(status);
                }

                // The reservation is freed before throwing, so this instance does not keep it
                // while in error.
                if (status.ServiceHealth == ServiceHealths.Error)
                {
                    ActionSynchronizer.ReleaseAction(ModuleServiceID, ActionReservationKeyProcessing);

                    throw new ModuleException("Service status is Error: " + status);
                }

                return new ConnectorServiceTaskResult(true);
            }
            catch
            {
                // Every exception, including the Error one above, leaves UnknownError in place
                // before it is rethrown to the base service.
                this.SetStatus(ConnectorServiceStatusCodes.UnknownError);
                throw;
            }
        }

        /// <summary>
        /// Exit stops the connector and the flag is set afterwards. If Exit throws, IsSupended
        /// stays false and the error is reported as Fatal, so the next check tries to suspend
        /// again.
        /// </summary>
        private void Suspend()
        {
            try
            {
                this.Logger.LogInfo($"Suspending service...");

                this.Exit();

                this.IsSupended = true;

                this.SetStatus(ConnectorServiceStatusCodes.Suspended);

                this.Logger.LogInfo($"Service suspended.");
            }
            catch (Exception ex)
            {
                MainModule.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry, -1, this);
            }
        }

        /// <summary>
        /// Starting is shown and the flag is cleared before Connector.Start. Afterwards OK is set
        /// only if the status still says Starting, so a status the connector set during Start is
        /// kept. On failure the error is reported, Starting or OK becomes UnknownError, and false
        /// is returned. IsSupended is already false then, so later checks go on to the connector's
        /// health rather than retrying Resume.
        /// </summary>
        private bool Resume()
        {
            try
            {
                try
                {
                    this.Logger.LogInfo($"Resuming service...");

                    this.SetStatus(ConnectorServiceStatusCodes.Starting);

                    this.IsSupended = false;

                    Connector.Start();

                    if (this.ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                    {
                        this.SetStatus(ConnectorServiceStatusCodes.OK);
                    }

                    this.Logger.LogInfo($"Service resumed.");


                    return true;
                }
                catch (ModuleException mex)
                {
                    // The message gets a prefix and the inner exception is kept; the outer catch
                    // below handles both forms.
                    throw new ModuleException(string.Format("Error while initializing service. {0}", mex.Message), mex.InnerException);
                }
                catch (Exception ex)
                {
                    throw new ModuleException("Unexpected error while initializing service.", ex);
                }
            }
            catch (ModuleException ex)
            {
                MainModule.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry, -1, this);

                if (this.ConnectorServiceStatus == ConnectorServiceStatusCodes.Starting 
                    || this.ConnectorServiceStatus == ConnectorServiceStatusCodes.OK)
                {
                    this.SetStatus(ConnectorServiceStatusCodes.UnknownError);
                }

                return false;
            }
        }
        /// <summary>
        /// Runs the same gates as the health check, then Connector.Init. In active-passive mode it
        /// then tries the reservation, and if that fails it marks the service suspended without
        /// starting the connector. Otherwise it starts the connector and sets OK if the status is
        /// still Starting, or shows a sub-module Warning under code OK.
        /// </summary>
        private void Init()
        {
            try
            {
                try
                {
                    if (!IsActive)
                    {
                        SetStatus(ConnectorServiceStatusCodes.Inactive);
                        return;
                    }

                    if (Connector == null)
                    {
                        SetStatus(ConnectorServiceStatusCodes.Invalid);
                        return;
                    }

                    ServiceStatus subModuleStatus = this.ConnectorHostSubModuleMain.GetConnectorSubModuleStatus();

                    if (subModuleStatus.ServiceHealth == ServiceHealths.NotLicensed)
                    {
                        ConnectorServiceStatus = ConnectorServiceStatusCodes.NotLicensed;
                        SetServiceStatus(subModuleStatus);
                        return;
                    }

                    if (subModuleStatus.ServiceHealth == ServiceHealths.Error || subModuleStatus.ServiceHealth == ServiceHealths.Invalid)
                    {
                        ConnectorServiceStatus = ConnectorServiceStatusCodes.Invalid;
                        SetServiceStatus(subModuleStatus);
                        return;
                    }

                    Connector.Init();

                    if(Connector.Definition.HighAvailabilityMode == HighAvailabilityModes.ActivePassive)
                    {
                        // The window is twice the interval between reservation calls: the polling
                        // interval for OnExternalCall, otherwise the connectivity check interval
                        // (2 × 60000 = 120000 ms by default).
                        this.ActionSynchronizer.ReserveUntilOffset = Connector.Definition.PollingMode == PollingModes.OnExternalCall
                            ? TimeSpan.FromMilliseconds(this.IntervalsAndDelays.ThirdPartyPollingInterval * 2)
                            : TimeSpan.FromMilliseconds(this.IntervalsAndDelays.ThirdPartyConnectivityCheckInterval * 2);

                        if (!this.ActionSynchronizer.Initialized)
                        {
                            MainModule.InitActionSynchronizerV2(this.ActionSynchronizer);
                        }

                        var reservation = this.ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeyProcessing);

                        if (!reservation.Reserved)
                        {
                            // Connector.Init has run but Start has not; a later health check that
                            // wins the reservation calls Resume, which starts it.
                            IsSupended = true;
                            SetStatus(ConnectorServiceStatusCodes.Suspended);
                            return;
                        }
                    }

                    SetStatus(ConnectorServiceStatusCodes.Starting);

                    Connector.Start();

                    // A non-OK, non-Starting status that the connector set during Start is left as
                    // it is.
                    if (ServiceStatus.ServiceHealth == ServiceHealths.OK
                        || ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                    {
                        if (subModuleStatus.ServiceHealth == ServiceHealths.Warning)
                        {
                            ConnectorServiceStatus = ConnectorServiceStatusCodes.OK;
                            SetServiceStatus(subModuleStatus);
                            return;
                        }

                        if (ServiceStatus.ServiceHealth == ServiceHealths.Starting)
                        {
                            SetStatus(ConnectorServiceStatusCodes.OK);
                        }
                    }
                }
                catch (ModuleException mex)
                {
                    // NewServiceStatus is copied so the outer catch can publish the status the
                    // thrower supplied.
                    throw new ModuleException(string.Format("Error while initializing service. {0}", mex.Message), mex.InnerException) 
                    { 
                        NewServiceStatus = mex.NewServiceStatus 
                    };
                }
                catch (Exception ex)
                {
                    throw new ModuleException("Unexpected error while initializing service.", ex);
                }
            }
            catch (ModuleException ex)
            {
                MainModule.HandleException(ex, ExceptionLevel.Fatal, ExceptionFlags.WriteEventLogEntry, -1, this);

                // The status is overwritten only if it still says Starting or OK, so a more
                // specific error that was already set stays; a supplied NewServiceStatus is
                // published in place of the generic unknown error.
                if (this.ConnectorServiceStatus == ConnectorServiceStatusCodes.Starting
                    || this.ConnectorServiceStatus == ConnectorServiceStatusCodes.OK)
                {
                    if (ex.NewServiceStatus != null)
                    {
                        this.ConnectorServiceStatus = ConnectorServiceStatusCodes.UnknownError;
                        SetServiceStatus(ex.NewServiceStatus);
                    }
                    else
                    {
                        this.SetStatus(ConnectorServiceStatusCodes.UnknownError);
                    }
                }
            }
        }

        /// <summary>
        /// Releases only once the synchronizer is initialized, and stops the connector only if
        /// there is one.
        /// </summary>
        private void Exit()
        {
            if (ActionSynchronizer.Initialized)
            {
                ActionSynchronizer.ReleaseAction(ModuleServiceID, ActionReservationKeyProcessing);
            }

            if (Connector != null)
            {
                Connector.Stop();
            }
        }

        protected override void OnNewModuleSettings(Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            base.OnNewModuleSettings(moduleSettings);
        }

        #endregion

        #region Status management

        /// <summary>
        /// Connector-level code, kept apart from the base's ServiceStatus health and used to decide
        /// transitions; for example, Suspended maps to OK health.
        /// </summary>
        private ConnectorServiceStatusCodes ConnectorServiceStatus { get; set; }

        /// <summary>
        /// Records the code and publishes the matching health and message key through the base.
        /// While the service is inactive, any code is replaced by Inactive. An unmapped code falls
        /// to the unknown-error case.
        /// </summary>
        private void SetStatus(ConnectorServiceStatusCodes status)
        {
            ConnectorServiceStatus = status;

            if (!IsActive)
            {
                ConnectorServiceStatus = ConnectorServiceStatusCodes.Inactive;
            }

            switch (ConnectorServiceStatus)
            {
                case ConnectorServiceStatusCodes.OK:
                    base.SetServiceStatus(ServiceHealths.OK);
                    break;
                case ConnectorServiceStatusCodes.Inactive:
                    base.SetServiceStatus(ServiceHealths.Inactive);
                    break;
                case ConnectorServiceStatusCodes.Starting:
                    base.SetServiceStatus(ServiceHealths.Starting);
                    break;
                case ConnectorServiceStatusCodes.Unitialized:
                    base.SetServiceStatus(ServiceHealths.Unknown);
                    break;
                case ConnectorServiceStatusCodes.Suspended:
                    // A suspended instance is shown with OK health and the suspended message, not
                    // as an error.
                    base.SetServiceStatus(ServiceHealths.OK, "SERVICE_STATUS_SUSPENDED");
                    break;
                case ConnectorServiceStatusCodes.NotLicensed:
                    base.SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_NOT_LICENSED");
                    break;
                case ConnectorServiceStatusCodes.Invalid:
                    base.SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_CONNECTOR");
                    break;
                case ConnectorServiceStatusCodes.UnknownError:
                default:
                    base.SetServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_UNKNOWN");
                    break;
            }
        }

        /// <summary>
        /// An inactive service always ends up Inactive. While suspended, Stopped and Unknown health
        /// become Suspended. Otherwise the connector's resource manager is attached and the status
        /// is published. A published OK health on a service that is not suspended also counts as a
        /// successful connection access.
        /// </summary>
        public override void SetServiceStatus(ServiceStatus status)
        {
            if (!IsActive && status.ServiceHealth != ServiceHealths.Inactive)
            {
                SetStatus(ConnectorServiceStatusCodes.Inactive);
                return;
            }

            if (IsSupended)
            {
                if (status.ServiceHealth == ServiceHealths.Stopped
                    || status.ServiceHealth == ServiceHealths.Unknown)
                {
                    this.SetStatus(ConnectorServiceStatusCodes.Suspended);
                    return;
                }
            }

            // This changes the status object the caller passed in.
            if (Connector?.Definition?.ResourceManager != null)
            {
                status.ResourceManager = Connector.Definition.ResourceManager;
            }

            base.SetServiceStatus(status);

            if (status.ServiceHealth == ServiceHealths.OK && !IsSupended)
            {
                this.ReportSuccessfulConnectionAccess();
            }
        }

        /// <summary>
        /// Only the inactive case is handled here; an active service keeps its current status.
        /// </summary>
        protected override void UpdateServiceStatus()
        {
            if (!IsActive)
            {
                SetStatus(ConnectorServiceStatusCodes.Inactive);
                return;
            }
        }

        #endregion

        /// <summary>
        /// A null connector accepts every message; otherwise the XML message is wrapped and the
        /// connector decides.
        /// </summary>
        public override bool CanHandleMessage(CXMLMessage message)
        {
            return Connector == null || Connector.CanHandleMessage(Messages.MessageBase.Create(message));
        }

        /// <summary>
        /// Both the base and the connector must allow message handling; with no connector only the
        /// base value counts.
        /// </summary>
        public override bool CanHandleMessages
        {
            get
            {
                if (Connector != null)
                {
                    return base.CanHandleMessages && Connector.CanHandleMessages;
                }
                else
                {
                    return base.CanHandleMessages;
                }
            }
            protected set
            {
                base.CanHandleMessages = value;
            }
        }

        /// <summary>
        /// Moves the code to OK only if it is not OK already, then always passes the success to the
        /// base handling.
        /// </summary>
        public void ReportSuccessfulConnectionAccess()
        {
            if (ConnectorServiceStatus != ConnectorServiceStatusCodes.OK)
            {
                SetStatus(ConnectorServiceStatusCodes.OK);
            }
            HandleSuccessfulConnectionAccess();
        }

        /// <summary>
        /// Only OK or Starting drop to UnknownError, so Invalid, NotLicensed and Suspended stay as
        /// they are; the failure is always passed to the base handling.
        /// </summary>
        public void ReportFailedConnectionAccess(Exception ex)
        {
            if (ConnectorServiceStatus == ConnectorServiceStatusCodes.OK || ConnectorServiceStatus == ConnectorServiceStatusCodes.Starting)
            {
                SetStatus(ConnectorServiceStatusCodes.UnknownError);
            }
            HandleFailedConnectionAccess(ex);
        }

        /// <summary>
        /// Valid only with a connector that polls OnExternalCall. In active-passive mode every poll
        /// tries the reservation. Without it, the service marks itself suspended and returns 0
        /// items without calling the connector. With it, the suspension is cleared and Suspended
        /// becomes OK.
        /// </summary>
        protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems()
        {
            if (Connector == null)
            {
                throw new Exception("No valid connector information loaded for handling message.");
            }

            if (Connector.Definition.PollingMode != PollingModes.OnExternalCall)
            {
                throw new InvalidOperationException("Polling is disabled for this connection");
            }

            if (Connector.Definition.HighAvailabilityMode == HighAvailabilityModes.ActivePassive)
            {
                var reservation = this.ActionSynchronizer.ReserveAction(ModuleServiceID, ActionReservationKeyProcessing);

                if (!reservation.Reserved)
                {
                    IsSupended = true;
                    if (ConnectorServiceStatus != ConnectorServiceStatusCodes.Suspended)
                    {
                        SetStatus(ConnectorServiceStatusCodes.Suspended);
                    }
                    return new ConnectorServicePollingResult(0);
                }
                else
                {
                    IsSupended = false;
                    if (ConnectorServiceStatus == ConnectorServiceStatusCodes.Suspended)
                    {
                        SetStatus(ConnectorServiceStatusCodes.OK);
                    }
                }
            }

            var pullResult = Connector.PullEvents();

            // The connector's item count and success flag are passed through unchanged.
            return new ConnectorServicePollingResult(pullResult.ItemCount, pullResult.Success);
        }

        /// <summary>
        /// Errors, including a missing connector, are logged and not rethrown, so the result is
        /// always success.
        /// </summary>
        protected override ConnectorServiceTaskResult ConnectorSource_HandleMessage(CXMLMessage message)
        {
            try
            {
                if (Connector == null)
                {
                    throw new Exception("No valid connector information loaded for handling message.");
                }

                Connector.HandleMessage(Messages.MessageBase.Create(message));
            }
            catch (Exception ex)
            {
                this.Logger.LogError(this, "ConnectorSource_HandleMessage", "", "Unable to handle xml message: " + ex.Message);
            }

            return new ConnectorServiceTaskResult(true);
        }

        /// <summary>
        /// Routes the base message hook through the same handling as ConnectorSource_HandleMessage.
        /// </summary>
        protected override void HandleMessage(CXMLMessage xmlMessage)
        {
            ConnectorSource_HandleMessage(xmlMessage);
        }
    }
}
