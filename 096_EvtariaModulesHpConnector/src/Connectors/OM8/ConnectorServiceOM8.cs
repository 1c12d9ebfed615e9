/*
 * Connects to an incident web service through a lazily created client and keeps an enumeration
 * subscription whose filter comes from configuration. PullAlerts subscribes when needed, renews
 * once RenewalInterval seconds have passed, pulls incidents and raises AlertsReceived with them as
 * alerts. UpdateAlerts sends alert changes back as annotations, ownership and closure, then raises
 * AlertsUpdated. Changes the connector makes can be recorded in a static, process-wide dictionary,
 * so the incidents they produce are dropped when they come back in a pull. Three lock objects
 * serialize client creation, service calls and the update/receive paths, and service failures are
 * mapped to ServiceException with a status for each failure kind.
 */
#pragma warning disable SA1200 // Explicit using statements placed inside namespace

using Evtaria.Common;
using Evtaria.Modules.EA;
using Evtaria.Modules.HpConnector.Exceptions;
using Evtaria.Modules.HpConnector.Connectors.OM8.Reference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Security;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Annotation = Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Annotation;

#pragma warning restore SA1200

namespace Evtaria.Modules.HpConnector.Connectors.OM8
{
    /// <summary>
    /// Abstract because the base GetServiceUrl returns an empty string; a concrete subclass turns
    /// the configured ServiceUrl into the endpoint address.
    /// </summary>
    public abstract class ConnectorServiceOM8 : ConnectorService
    {
        #region Properties

        #region Configuration

        [ConfigurationParam]
        public string ServiceUrl { get; set; }
        [ConfigurationParam]
        public string ServiceDomain { get; set; }
        [ConfigurationParam]
        public string ServiceUser { get; set; }
        [ConfigurationParam(Encrypt = true)]
        public string ServicePassword { get; set; }
        /// <summary>
        /// Seconds between subscription renewals, compared in PullAlerts with the time since the
        /// last successful renewal; zero or a negative value renews on every pull.
        /// </summary>
        [ConfigurationParam]
        public int RenewalInterval { get; set; }
        /// <summary>
        /// When true, changes the connector makes are recorded and matching incidents are dropped
        /// from pulls; when false, AddUpdateInfo and RemoveUpdateInfo do nothing.
        /// </summary>
        [ConfigurationParam]
        public bool FilterConnectorUpdates { get; set; }
        /// <summary>
        /// 1 sets the filter's ForwardToNotification to true and 2 sets it to false; any other
        /// value leaves it unset (see GetFilter). FilterForwardToTroubleTicket follows the same
        /// scheme.
        /// </summary>
        [ConfigurationParam]
        public int FilterForwardToNotification { get; set; }
        [ConfigurationParam]
        public int FilterForwardToTroubleTicket { get; set; }
        [ConfigurationParam]
        public bool AnnotateIncidents { get; set; }
        [ConfigurationParam]
        public bool OwnIncidents { get; set; }
        [ConfigurationParam]
        public bool CloseIncidents { get; set; }

        #endregion

        #region Custom

        /// <summary>
        /// Filter and Subscription are null until InitSubscription succeeds, and again after
        /// ClearSubscription or an InvalidEnumerationContext fault; PullAlerts resubscribes
        /// whenever Subscription is null.
        /// </summary>
        private IncidentEventingFilter Filter { get; set; }
        private EnumerationContextType Subscription { get; set; }
        private DateTime LastRenewalTime
        {
            get { return m_dtLastRenewal; }
            set { m_dtLastRenewal = value; }
        }

        #region Client

        /// <summary>
        /// Guards only the release and creation of m_incidentClient inside the Client getter.
        /// </summary>
        private readonly object m_lockClient = new object();
        /// <summary>
        /// Held around subscribe, renew and unsubscribe, and around the annotate, own and close
        /// calls, so these service requests on the shared client do not run at the same time.
        /// </summary>
        private readonly object m_lockClientActivity = new object();
        /// <summary>
        /// Serializes UpdateAlerts, AnnotateIncident and HandleIncidents so that recording update
        /// info and matching pulled incidents against it do not interleave; Monitor locks are
        /// reentrant, so the nested acquisitions of this lock do not deadlock.
        /// </summary>
        private readonly object m_lockUpdate = new object();
        private IncidentAccessClient m_incidentClient;
        
        /// <summary>
        /// Returns the cached client. A faulted or closing client is released first and then
        /// replaced by a new one built from the configured URL and credentials; the client stays
        /// null while SubService is null.
        /// </summary>
        private IncidentAccessClient Client
        {
            get
            {
                lock (m_lockClient)
                {
                    if (m_incidentClient != null)
                    {
                        // A faulted WCF channel cannot be used again, so it is dropped and
                        // recreated below instead of being reused.
                        if (m_incidentClient.State == CommunicationState.Faulted || m_incidentClient.State == CommunicationState.Closing)
                        {
                            IncidentServiceManager.ReleaseClient(ref m_incidentClient);
                        }
                    }

                    if (m_incidentClient == null && SubService != null)
                    {
                        m_incidentClient = IncidentServiceManager.CreateClient(GetServiceUrl(ServiceUrl), ServiceDomain, ServiceUser, ServicePassword);
                    }
                }
                return m_incidentClient;
            }
        }

        /// <summary>
        /// Reads Client, so evaluating this text can create a new client.
        /// </summary>
        public override string ClientInfo => $"Endpoint address: {Client.Endpoint.Address.Uri} Listen URI: {Client.Endpoint.ListenUri}";

        #endregion

        #endregion

        #endregion
        #region Events
        internal override event AlertsReceivedEventHandler AlertsReceived;
        internal override event AlertsUpdatedEventHandler AlertsUpdated;

        #endregion

        /// <summary>
        /// RenewSubscription renews or resubscribes and returns true, or it throws
        /// ServiceException. This check therefore has side effects and never reports false.
        /// </summary>
        public override bool IsConnectionHealthy => RenewSubscription();

        #region Startup/Shutdown

        /// <summary>
        /// InitSubscription throws ServiceException when it fails, so the handler is attached only
        /// after a subscription exists.
        /// </summary>
        public override void Initialize()
        {
            InitSubscription();
            ((HpConnectorMainModule)SubService.MainModule).OnEventParametersChanged += OnEventParametersChanged;
        }

        /// <summary>
        /// The subscription is released before the handler is detached; if ClearSubscription
        /// throws, the detach line does not run.
        /// </summary>
        public override void Uninitialize()
        {
            ClearSubscription();
            ((HpConnectorMainModule)SubService.MainModule).OnEventParametersChanged -= OnEventParametersChanged;
        }

        #endregion
        #region API Methods

        /// <summary>
        /// Returns the number of incidents the service delivered, counted before
        /// FilterConnectorUpdates removes connector-made ones, so it can exceed the number of
        /// alerts raised.
        /// </summary>
        public override int PullAlerts()
        {
            try
            {
                // Subscription is null before the first successful InitSubscription and after an
                // InvalidEnumerationContext fault, so this reopens it.
                if (Subscription == null)
                    InitSubscription();
                // LastRenewalTime starts at DateTime.MinValue, so the first pull always renews;
                // with RenewalInterval 300, a renewal 299 s ago is skipped and one 300 s ago is
                // repeated.
                if ((DateTime.UtcNow.Subtract(LastRenewalTime).TotalSeconds >= RenewalInterval))
                    RenewSubscription();

                List<Incident> listIncidents = IncidentServiceManager.Pull(Subscription, Client);
                if (listIncidents != null && listIncidents.Count > 0)
                    HandleIncidents(listIncidents);
                return listIncidents?.Count ?? 0;
            }
            catch (EndpointNotFoundException ex)
            {
                // EndpointNotFoundException, MessageSecurityException and FaultException all
                // derive from CommunicationException, so their catches must stay above the
                // CommunicationException catch; otherwise they would get the communication status.
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
            }
            catch (MessageSecurityException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
            }
            catch (FaultException ex)
            {
                // A TimedOut fault is swallowed, and control falls through to return 0.
                if (ex.Code.SubCode.Name == "TimedOut")
                {
                    // TimedOut: Nothing to do
                }
                else if (ex.Code.SubCode.Name == "InvalidEnumerationContext")
                {
                    // The service rejected the enumeration context. Both fields are cleared so the
                    // next PullAlerts call subscribes again with a newly built filter, and this
                    // call returns 0.
                    Subscription = null;
                    Filter = null;
                }
                else
                {
                    throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message),
                                               HpConnectorSubService.ServiceStatuses.Soap, new[] { ex.Code.SubCode.ToString() }, ex);
                }
            }
            catch (CommunicationException ex)
            {
                // Reached only by communication errors that none of the more specific catches
                // above handled.
                ServiceException castEx = new ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Communication, ex);
                castEx.ErrorCode = 11150;
                throw castEx;
            }
            catch (TimeoutException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);
            }
            catch (ServiceException)
            {
                // Errors already mapped by InitSubscription, RenewSubscription or HandleIncidents
                // pass through unchanged, so their status is kept instead of being rewritten as
                // UnknownError.
                throw;
            }
            catch (Exception ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
            }

            // Reached only after a TimedOut or InvalidEnumerationContext fault.
            return 0;
        }

        /// <summary>
        /// Alerts are processed one at a time. A failure is stored on that alert and the loop
        /// continues, and AlertsUpdated is then raised with the whole sequence, failed alerts
        /// included. Each item is cast to AlertOM8, the type GetNewAlertObject creates.
        /// </summary>
        public override void UpdateAlerts(IEnumerable<Alert> updatedAlerts)
        {
            lock (m_lockUpdate)
            {
                if (updatedAlerts == null)
                    return;

                foreach (AlertOM8 alert in updatedAlerts)
                {
                    try
                    {
                        AnnotateIncident(alert);
                    }
                    catch (Exception ex)
                    {
                        // AnnotateIncident wraps every error in a ServiceException, so walking to
                        // the innermost exception stores the service or transport message instead
                        // of the wrapper's text.
                        while (ex.InnerException != null)
                            ex = ex.InnerException;

                        alert.FailureReason = ex.Message;
                    }
                }

                if (AlertsUpdated != null)
                    AlertsUpdated(updatedAlerts);
            }
        }

        /// <summary>
        /// Only forwards the interval to IncidentServiceManager; no state in this class changes.
        /// </summary>
        public override void SynchPollingInterval(int nPollingInterval)
        {
            IncidentServiceManager.SynchPollingInterval(nPollingInterval);
        }
        #region Alert Acknowledgements

        /// <summary>
        /// Alerts whose notification type is TicketAnnotation only post their annotation text. All
        /// other alerts post the ticket message and may also own or close the incident, each step
        /// gated by its configuration flag.
        /// </summary>
        private void AnnotateIncident(AlertOM8 alert)
        {
            if (alert == null)
                return;

            lock (m_lockUpdate)
            {
                // True when the ticket member is the fixed connector member name, compared
                // case-insensitively; such incidents are not closed again below.
                bool bClosedByHPOM = (alert.TicketMember != null) && alert.TicketMember.Equals("HPOMConnector", StringComparison.InvariantCultureIgnoreCase);
                // Converts the status in place. The comparisons with "acknowledged" and "resolved"
                // below see the converted value, and AlertsUpdated later receives the alert
                // carrying it.
                alert.TicketStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(alert.TicketStatus);
                // A null ticket message becomes empty text, which is still posted when
                // AnnotateIncidents is on.
                string sAnnotationText = alert.TicketMessage ?? string.Empty;

                lock (m_lockClientActivity)
                {
                    try
                    {
                        if (alert.AlertNotificationType == "TicketAnnotation")
                        {
                            // Blank or whitespace-only text skips the alert with a warning; the
                            // return leaves both locks and posts nothing.
                            if (string.IsNullOrWhiteSpace(alert.AlertAnnotationText))
                            {
                                Logger.LogWarnFormat("No annotation found for alert with ID {0} ...", alert.IncidentId);
                                return;
                            }

                            string sUpdatedText = alert.AlertAnnotationText;
                            if (!string.IsNullOrEmpty(alert.AlertAnnotationUser))
                            {
                                // For user ops1 and text restarted this posts "ops1: restarted";
                                // with an empty user the text is posted alone.
                                sUpdatedText = $"{alert.AlertAnnotationUser}: {alert.AlertAnnotationText}";
                            }

                            //Annotate incident (only if enabled in config)
                            if (AnnotateIncidents)
                            {
                                // The annotation ID returned by the service is stored with the
                                // text, so IsConnectorUpdate can match this exact annotation
                                // later; AddUpdateInfo records it only when FilterConnectorUpdates
                                // is on.
                                string annotationId = IncidentServiceManager.AddAnnotation(alert.IncidentId, sUpdatedText, Client);
                                // The stored text is sUpdatedText, the text that was posted.
                                // IsConnectorUpdate compares against this stored text.
                                AddUpdateInfo(new UpdateInformation { UpdateType = UpdateType.Annotation, AnnotationId = annotationId, AnnotationText = sUpdatedText, IncidentId = alert.IncidentId });
                            }
                        }
                        else
                        {
                            //Annotate incident (only if enabled in config)
                            if (AnnotateIncidents)
                            {
                                string annotationId = IncidentServiceManager.AddAnnotation(alert.IncidentId, sAnnotationText, Client);
                                AddUpdateInfo(new UpdateInformation { UpdateType = UpdateType.Annotation, AnnotationId = annotationId, AnnotationText = sAnnotationText, IncidentId = alert.IncidentId });
                            }

                            //Own incident (only if enabled config)
                            if (OwnIncidents && alert.TicketStatus == "acknowledged" && alert.Lifecycle != LifecycleState.Closed)
                            {
                                // Skips owning when the incident is already assigned to
                                // ServiceUser (case-insensitive), so repeated updates do not own
                                // it again; an empty operator counts as unassigned.
                                if (string.IsNullOrEmpty(alert.AssignedOperator) || !alert.AssignedOperator.Equals(ServiceUser, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    IncidentServiceManager.OwnMany(new[] { alert.IncidentId }, Client);
                                    // Recorded so that the incident coming back assigned to
                                    // ServiceUser is recognised as a change made by this
                                    // connector.
                                    AddUpdateInfo(new UpdateInformation { UpdateType = UpdateType.Own, IncidentId = alert.IncidentId });
                                }
                            }

                            //Close incident (only if enabled in config)
                            if (alert.TicketStatus == "resolved")
                            {
                                if (CloseIncidents)
                                {
                                    // A null Lifecycle compares unequal to Closed, so it does not
                                    // block closing.
                                    if (!bClosedByHPOM && alert.Lifecycle != LifecycleState.Closed)
                                    {
                                        // Closing adds no UpdateInformation, so
                                        // FilterConnectorUpdates does not drop the closed incident
                                        // when it returns in a pull.
                                        IncidentServiceManager.Close(alert.IncidentId, Client);
                                        SubService.Logger.LogDebugFormat("Incident {0} acknowledged", alert.IncidentId);
                                    }
                                    else
                                    {
                                        string sClosedByOM = bClosedByHPOM ? "TRUE" : "FALSE";
                                        string sLifecycle = (alert.Lifecycle == null) ? "NULL" : ((LifecycleState)alert.Lifecycle).ToString();
                                        SubService.Logger.LogDebugFormat("Incident {0} not acknowledged. ClosedByOM = {1} ResolvedBy = {2} LifecycleState = {3}", alert.IncidentId, sClosedByOM, alert.TicketMember, sLifecycle);
                                    }
                                }
                                else
                                {
                                    SubService.Logger.LogDebugFormat("Incident {0} not acknowledged. CloseIncidents = FALSE", alert.IncidentId);
                                }
                            }
                        }
                    }
                    catch (EndpointNotFoundException ex)
                    {
                        // Each failure kind maps to its own status, and anything else becomes
                        // UnknownError; UpdateAlerts unwraps these again to fill FailureReason.
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
                    }
                    catch (MessageSecurityException ex)
                    {
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
                    }
                    catch (FaultException ex)
                    {
                        throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message),
                            HpConnectorSubService.ServiceStatuses.Soap, new[] { ex.Code.SubCode.ToString() }, ex);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);
                    }
                    catch (Exception ex)
                    {
                        throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gives callers the AlertOM8 type that UpdateAlerts casts each alert to.
        /// </summary>
        public override Alert GetNewAlertObject()
        {
            return new AlertOM8();
        }

        #endregion

        #endregion

        #region Helper Methods

        #region Subscription

        /// <summary>
        /// Builds the filter, which also sets the static AlertOM8 forwarding flags, and then
        /// subscribes; it returns true or throws ServiceException, never false. It does not set
        /// LastRenewalTime, so the next PullAlerts still renews once the interval has passed.
        /// </summary>
        private bool InitSubscription()
        {
            try
            {
                Filter = GetFilter();
                lock (m_lockClientActivity)
                {
                    Subscription = IncidentServiceManager.Subscribe(Client, Filter);
                }

                SubService.Logger.LogDebug(this, "InitSubscription", null, StringTable.INFO_SUBSCRIPTION_CREATED, SubService.Name);
                SubService.MainModule.SendInfoMessage(SubService, "information", string.Format(StringTable.INFO_SUBSCRIPTION_CREATED, SubService.Name), 0);
                return true;
            }
            catch (UriFormatException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_URIFORMAT, HpConnectorSubService.ServiceStatuses.UriFormat, ex);
            }
            catch (EndpointNotFoundException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
            }
            catch (ArgumentException ex)
            {
                // A case-sensitive substring test on the message separates https-related argument
                // errors from other argument errors.
                if (ex.Message.Contains("https"))
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_HTTPS, HpConnectorSubService.ServiceStatuses.Https, ex);
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ARGUMENT, HpConnectorSubService.ServiceStatuses.Argument, ex);
            }
            catch (MessageSecurityException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
            }
            catch (FaultException ex)
            {
                throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message),
                    HpConnectorSubService.ServiceStatuses.Soap, new[] { ex.Code.SubCode.ToString() }, ex);
            }
            catch (TimeoutException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
            }
        }

        /// <summary>
        /// LastRenewalTime moves only after a successful renewal. When the endpoint is not found, a
        /// fresh subscription is tried and its result returned; that path leaves LastRenewalTime
        /// unchanged, so the next due check renews again.
        /// </summary>
        private bool RenewSubscription()
        {
            try
            {
                lock (m_lockClientActivity)
                {
                    IncidentServiceManager.Renew(Subscription, Client);
                }
                LastRenewalTime = DateTime.UtcNow;
                return true;
            }
            catch (EndpointNotFoundException)
            {
                try
                {
                    return InitSubscription();
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
                }
            }
            catch (MessageSecurityException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
            }
            catch (FaultException ex)
            {
                throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message),
                    HpConnectorSubService.ServiceStatuses.Soap, new[] { ex.Code.SubCode.ToString() }, ex);
            }
            catch (TimeoutException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, ex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
            }
        }

        /// <summary>
        /// Does nothing when there is no subscription. Subscription and Filter are cleared only
        /// after Unsubscribe succeeds, so after a failed call they stay set and PullAlerts keeps
        /// using the old subscription.
        /// </summary>
        private void ClearSubscription()
        {
            try
            {
                if (Subscription == null)
                    return;

                lock (m_lockClientActivity)
                {
                    IncidentServiceManager.Unsubscribe(Subscription, Client);
                }
                Subscription = null;
                Filter = null;

                SubService.Logger.LogDebug(this, "ClearSubscription", null, StringTable.INFO_SUBSCRIPTION_RELEASED, SubService.Name);
                SubService.MainModule.SendInfoMessage(SubService, "information", string.Format(StringTable.INFO_SUBSCRIPTION_RELEASED, SubService.Name), 0);
            }
            catch (EndpointNotFoundException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
            }
            catch (MessageSecurityException ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
            }
            catch (FaultException ex)
            {
                throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message),
                    HpConnectorSubService.ServiceStatuses.Soap, new[] { ex.Code.SubCode.ToString() }, ex);
            }
            catch (Exception ex)
            {
                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
            }
        }

        /// <summary>
        /// For each setting, 1 sets the value to true with its Specified flag, 2 sets it to false
        /// with its Specified flag, and any other value leaves the filter field unset. The same
        /// choice is written as true, false or null to static AlertOM8 properties, which every
        /// connector instance shares, so the last GetFilter call wins.
        /// </summary>
        private IncidentEventingFilter GetFilter()
        {
            IncidentEventingFilter eventFilter = new IncidentEventingFilter();

            if (FilterForwardToNotification == 1) //Forward to Notification
            {
                eventFilter.ForwardToNotification = true;
                eventFilter.ForwardToNotificationSpecified = true;
                AlertOM8.ForwardToNotification = true;
            }
            else if (FilterForwardToNotification == 2)
            {
                eventFilter.ForwardToNotification = false;
                eventFilter.ForwardToNotificationSpecified = true;
                AlertOM8.ForwardToNotification = false;
            }
            else
            {
                AlertOM8.ForwardToNotification = null;
            }

            if (FilterForwardToTroubleTicket == 1) //Forward to external TT
            {
                eventFilter.ForwardToTroubleTicket = true;
                eventFilter.ForwardToTroubleTicketSpecified = true;
                AlertOM8.ForwardToTroubleTicket = true;
            }
            else if (FilterForwardToTroubleTicket == 2)
            {
                eventFilter.ForwardToTroubleTicket = false;
                eventFilter.ForwardToTroubleTicketSpecified = true;
                AlertOM8.ForwardToTroubleTicket = false;
            }
            else
            {
                AlertOM8.ForwardToTroubleTicket = null;
            }

            return eventFilter;
        }

        #endregion

        private static void OnEventParametersChanged()
        {
        }

        #region Receiving Events

        /// <summary>
        /// The base returns an empty string; ConnectorServiceOM8Unix and ConnectorServiceOM8Windows
        /// turn the configured value into a full URL.
        /// </summary>
        protected virtual string GetServiceUrl(string serviceUrl) => string.Empty;

        /// <summary>
        /// Starts at MinValue, so the first PullAlerts sees an elapsed time far beyond any
        /// RenewalInterval and renews.
        /// </summary>
        private DateTime m_dtLastRenewal = DateTime.MinValue;

        /// <summary>
        /// Runs under m_lockUpdate, so alerts being annotated cannot record update info while
        /// pulled incidents are matched against it. With FilterConnectorUpdates on, each incident
        /// goes through IsConnectorUpdate, which may call the service and uses up a matching entry.
        /// The remaining incidents become AlertOM8 objects through ParseFromIncident, and
        /// AlertsReceived fires only when at least one remains.
        /// </summary>
        private void HandleIncidents(IEnumerable<Incident> listIncidents)
        {
            lock (m_lockUpdate)
            {
                List<Incident> listIncidentsFiltered = new List<Incident>(1);
                List<Alert> alerts = new List<Alert>(1);

                if (FilterConnectorUpdates)
                {
                    lock (m_lockUpdate)
                    {
                        lock (s_listUpdateFilter)
                        {
                            listIncidentsFiltered.AddRange(listIncidents.Where(incident => !IsConnectorUpdate(incident)));
                        }
                    }
                }
                else
                {
                    listIncidentsFiltered.AddRange(listIncidents);
                }

                alerts.AddRange(listIncidentsFiltered.Select(incident => new AlertOM8().ParseFromIncident(incident)));
                if (AlertsReceived != null && alerts.Count > 0)
                    AlertsReceived(alerts);
            }
        }
        #endregion

        #region Update Filter

        /// <summary>
        /// Static, so all connector instances in the process share it. It is keyed by incident ID,
        /// and each list holds pending changes the connector made; AddUpdateInfo and
        /// RemoveUpdateInfo modify it under a lock on the dictionary itself. Matched entries are
        /// removed, but their keys stay with empty lists.
        /// </summary>
        private static readonly Dictionary<string, List<UpdateInformation>> s_listUpdateFilter = new Dictionary<string, List<UpdateInformation>>();

        /// <summary>
        /// Returns true when the incident matches one pending change. An annotation entry matches
        /// when the incident's annotations, fetched from the service, contain the same ID and text,
        /// both compared case-insensitively. An own entry matches when the text of the assigned
        /// operator's person attributes equals ServiceUser. The first match is removed, so each
        /// recorded change suppresses one pulled incident.
        /// </summary>
        private bool IsConnectorUpdate(IncidentBase incident)
        {
            if (incident == null)
                return false;
            if (!s_listUpdateFilter.ContainsKey(incident.IncidentID))
                return false;

            lock (s_listUpdateFilter)
            {
                // Removing an entry is followed at once by a return, so the list is not enumerated
                // after it changes; break only leaves the switch and moves on to the next entry.
                foreach (UpdateInformation updateInfo in s_listUpdateFilter[incident.IncidentID])
                {
                    switch (updateInfo.UpdateType)
                    {
                        case UpdateType.Annotation:
                            Annotation[] annotations;

                            try
                            {
                                // Fetched again for every pending annotation entry of the
                                // incident.
                                annotations = IncidentServiceManager.GetAnnotations(incident.IncidentID, Client);
                            }
                            catch (EndpointNotFoundException ex)
                            {
                                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, ex);
                            }
                            catch (MessageSecurityException ex)
                            {
                                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, ex);
                            }
                            catch (FaultException ex)
                            {
                                throw new ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, ex.Code.SubCode, ex.Message),
                                                           HpConnectorSubService.ServiceStatuses.Soap, new[] { ex.Code.SubCode.ToString() }, ex);
                            }
                            catch (Exception ex)
                            {
                                throw new ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, ex);
                            }

                            // ID and text must both match; the stored text is the text that
                            // was posted.
                            if (annotations.Any(annotation => annotation.ID.Equals(updateInfo.AnnotationId, StringComparison.InvariantCultureIgnoreCase) &&
                                                              annotation.Text.Equals(updateInfo.AnnotationText, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                RemoveUpdateInfo(updateInfo);
                                return true;
                            }
                            break;
                        case UpdateType.Own:
                            if (incident.AssignedOperator != null && incident.AssignedOperator.PersonAttributes != null && incident.AssignedOperator.PersonAttributes.InnerText.Equals(ServiceUser, StringComparison.InvariantCultureIgnoreCase))
                            {
                                RemoveUpdateInfo(updateInfo);
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Records only when FilterConnectorUpdates is on. A missing or null list for the incident
        /// is created first, and duplicates are appended, so each one needs its own match.
        /// </summary>
        private void AddUpdateInfo(UpdateInformation updateInfo)
        {
            if (FilterConnectorUpdates)
            {
                lock (s_listUpdateFilter)
                {
                    if (!s_listUpdateFilter.ContainsKey(updateInfo.IncidentId) || s_listUpdateFilter[updateInfo.IncidentId] == null)
                        s_listUpdateFilter[updateInfo.IncidentId] = new List<UpdateInformation>();
                    s_listUpdateFilter[updateInfo.IncidentId].Add(updateInfo);
                }
            }
        }

        /// <summary>
        /// Removes the first equal entry from the incident's list, and the key stays even when the
        /// list becomes empty. It is called from IsConnectorUpdate while that method already holds
        /// the dictionary lock, which is reentrant.
        /// </summary>
        private void RemoveUpdateInfo(UpdateInformation updateInfo)
        {
            if (FilterConnectorUpdates)
            {
                lock (s_listUpdateFilter)
                {
                    s_listUpdateFilter[updateInfo.IncidentId].Remove(updateInfo);
                }
            }
        }

        #endregion

        #endregion
    }
}
