/*
 * Polls a SOAP incident service for incidents and turns them into alerts, and writes alert changes
 * back to the same incidents as notes, lifecycle states and assignments. PullAlerts queries two
 * filters in a modified-time window starting at LastPollingTime. HandleIncidents classifies each
 * result from its recorded known-state attribute and the cache, adds node data to the alerts it
 * forwards, and raises AlertsReceived. UpdateAlerts runs the other way through AnnotateIncident
 * and raises AlertsUpdated. The known state, written by UpdateIncidentKnownState into the incident
 * and into m_cacheIncidentStates, links both directions so that a later poll can tell new
 * incidents from changed ones. Initialize must run before polling to register the certificate
 * callback, and Uninitialize removes it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Evtaria.Modules.HpConnector;
using Evtaria.Modules.HpConnector.Connectors;
using Evtaria.Modules.HpNnmConnector.IncidentBeanWebService;

namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{   
    // The connector stands on the HP connector module's framework (096), whose change types,
    // exceptions and strings it uses.
    using AlertChangeType = Evtaria.Modules.HpConnector.Connectors.AlertChangeType;
    using Exceptions = Evtaria.Modules.HpConnector.Exceptions;
    using StringTable = Evtaria.Modules.HpConnector.StringTable;

    /// <summary>
    /// Keeps state between calls: the polling position, the lazily built clients and the
    /// known-state cache. One instance therefore carries its progress from one PullAlerts call to
    /// the next.
    /// </summary>
    public class ConnectorServiceNnm9 : ConnectorService
    {
        #region Configuration

        /// <summary>
        /// Base address for all four clients. An empty or "/" path is completed per service, and
        /// plain http without an explicit port gets port 8004 (see GetServiceUriBuilder).
        /// </summary>
        [ConfigurationParam]
        public string ServiceUrl { get; set; }
        /// <summary>
        /// Sent as the credential user of every client. It is also the assignee when OwnIncidents
        /// is set, and the current assignee is compared with it ignoring case.
        /// </summary>
        [ConfigurationParam]
        public string ServiceUser { get; set; }
        /// <summary>
        /// Sent together with ServiceUser to SetCredentials of each client when that client is
        /// first created.
        /// </summary>
        [ConfigurationParam(Encrypt = true)]
        public string ServicePassword { get; set; }
        /// <summary>
        /// When set, a lifecycle change that AnnotateIncident makes is also written as the
        /// incident's known state. The state the connector set then matches the value the
        /// status-changed filter compares against.
        /// </summary>
        [ConfigurationParam]
        public bool FilterConnectorUpdates { get; set; }
        /// <summary>
        /// Gates the note update in AnnotateIncident. Alerts with null or empty annotation text are
        /// skipped even when this is set.
        /// </summary>
        [ConfigurationParam]
        public bool AnnotateIncidents { get; set; }
        /// <summary>
        /// Gates the assignment step of AnnotateIncident.
        /// </summary>
        [ConfigurationParam]
        public bool OwnIncidents { get; set; }
        /// <summary>
        /// Gates the lifecycle step of AnnotateIncident, which moves the incident forward to
        /// whatever state the ticket status maps to, not only to Closed.
        /// </summary>
        [ConfigurationParam]
        public bool CloseIncidents { get; set; }
        /// <summary>
        /// Target state for ticket status "open". HandleIncidents forwards a new incident only when
        /// it is in this state. An incident now in Registered or in this state counts as reopened
        /// when its known state was Closed or Completed.
        /// </summary>
        [ConfigurationParam]
        public LifecycleStatesEnum MapIncidentStatusEAOpen { get; set; }
        /// <summary>
        /// Target lifecycle state for ticket status "acknowledged" in the lifecycle step of
        /// AnnotateIncident.
        /// </summary>
        [ConfigurationParam]
        public LifecycleStatesEnum MapIncidentStatusEAAcknowledged { get; set; }
        /// <summary>
        /// Target lifecycle state for ticket status "resolved" in the lifecycle step of
        /// AnnotateIncident.
        /// </summary>
        [ConfigurationParam]
        public LifecycleStatesEnum MapIncidentStatusEAResolved { get; set; }
        /// <summary>
        /// Set of lifecycle states reported as Closed. The test is (mask &amp; flag) == flag on the
        /// flag of the incident's current state, and it applies only when that state differs from
        /// the known state.
        /// </summary>
        [ConfigurationParam]
        public LifecycleStatesFlags MapEACloseAlertForIncidentStatus { get; set; }

        #endregion

        /// <summary>
        /// Lazily created SOAP proxies, one per bean service, each used only through the property
        /// of the same name without the m_ prefix.
        /// </summary>
        private IncidentBeanWebService.IncidentBeanService m_IncidentBeanClient;
        private NodeGroupBeanWebService.NodeGroupBeanService m_NodeGroupBeanClient;
        private NodeBeanWebService.NodeBeanService m_NodeBeanClient;
        private SnmpBeanWebService.SnmpBeanService m_SnmpBeanClient;

        /// <summary>
        /// The client is created once, under m_lockClient, from the service settings. It stays
        /// null while SubService is null, and later changes to the URL or credentials are not
        /// picked up.
        /// </summary>
        private IncidentBeanWebService.IncidentBeanService IncidentBeanClient
        {
            get
            {
                lock (m_lockClient)
                {
                    if (m_IncidentBeanClient == null
                        && SubService != null)
                    {
                        m_IncidentBeanClient = new IncidentBeanWebService.IncidentBeanService();
                        m_IncidentBeanClient.Url = GetIncidentServiceUrl(ServiceUrl);
                        m_IncidentBeanClient.SetCredentials(ServiceUser, ServicePassword, true);
                    }
                }
                return m_IncidentBeanClient;
            }
        }

        /// <summary>
        /// Built the same way as IncidentBeanClient, but pointed at the node-group path.
        /// RetrieveNodeInfo uses it to list the groups of each node.
        /// </summary>
        private NodeGroupBeanWebService.NodeGroupBeanService NodeGroupBeanClient
        {
            get
            {
                lock (m_lockClient)
                {
                    if (m_NodeGroupBeanClient == null
                        && SubService != null)
                    {
                        m_NodeGroupBeanClient = new NodeGroupBeanWebService.NodeGroupBeanService();
                        m_NodeGroupBeanClient.Url = GetNodeGroupServiceUrl(ServiceUrl);
                        m_NodeGroupBeanClient.SetCredentials(ServiceUser, ServicePassword, true);
                    }
                }
                return m_NodeGroupBeanClient;
            }
        }

        /// <summary>
        /// Built the same way as IncidentBeanClient, but pointed at the node path. RetrieveNodeInfo
        /// uses it to look up source nodes by uuid.
        /// </summary>
        private NodeBeanWebService.NodeBeanService NodeBeanClient
        {
            get
            {
                lock (m_lockClient)
                {
                    if (m_NodeBeanClient == null
                        && SubService != null)
                    {
                        m_NodeBeanClient = new NodeBeanWebService.NodeBeanService();
                        m_NodeBeanClient.Url = GetNodeServiceUrl(ServiceUrl);
                        m_NodeBeanClient.SetCredentials(ServiceUser, ServicePassword, true);
                    }
                }
                return m_NodeBeanClient;
            }
        }

        /// <summary>
        /// Built the same way as IncidentBeanClient, but pointed at the SNMP path. It is used only
        /// for nodes that report SNMP support.
        /// </summary>
        private SnmpBeanWebService.SnmpBeanService SnmpBeanClient
        {
            get
            {
                lock (m_lockClient)
                {
                    if (m_SnmpBeanClient == null
                        && SubService != null)
                    {
                        m_SnmpBeanClient = new SnmpBeanWebService.SnmpBeanService();
                        m_SnmpBeanClient.Url = GetSnmpServiceUrl(ServiceUrl);
                        m_SnmpBeanClient.SetCredentials(ServiceUser, ServicePassword, true);
                    }
                }
                return m_SnmpBeanClient;
            }
        }

        /// <summary>
        /// Selects incidents that are not Closed and have no EAIncidentStatusKnown attribute, which
        /// UpdateIncidentKnownState writes, so they carry no recorded state yet. The window is
        /// (modifiedAfter, modifiedBefore]: GT excludes the start and LE includes the end, so a
        /// window 10:00:00–10:15:00 excludes 10:00:00 and includes 10:15:00. Without
        /// modifiedBefore, null is passed in the upper-bound slot.
        /// </summary>
        private IncidentBeanWebService.filter GetFilterIncidentsNewAndNotClosed(DateTime modifiedAfter, DateTime? modifiedBefore)
        {
            return IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                IncidentsFilter.CreateConstraint_IncludeCIAs(true),

                IncidentsFilter.CreateCondition("modified", IncidentBeanWebService.@operator.GT, modifiedAfter),

                modifiedBefore.HasValue
                    ? IncidentsFilter.CreateCondition("modified", IncidentBeanWebService.@operator.LE, modifiedBefore.Value)
                    : null,

                IncidentsFilter.CreateCondition("lifecycleState", IncidentBeanWebService.@operator.NE, "com.hp.nms.incident.lifecycle.Closed"),

                IncidentsFilter.CreateCondition_CIAName("EAIncidentStatusKnown", IncidentBeanWebService.@operator.NOT_IN)
            );
        }

        /// <summary>
        /// Selects incidents in the same window that have the known-state attribute. Each OR branch
        /// pairs one current lifecycleState with a CIA-value NE condition on that same state
        /// string. The four branches cover the four states stepped through in AnnotateIncident.
        /// </summary>
        private IncidentBeanWebService.filter GetFilterIncidentsStatusChanged(DateTime modifiedAfter, DateTime? modifiedBefore)
        {
            return IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                IncidentsFilter.CreateConstraint_IncludeCIAs(true),

                IncidentsFilter.CreateCondition("modified", IncidentBeanWebService.@operator.GT, modifiedAfter),

                modifiedBefore.HasValue
                    ? IncidentsFilter.CreateCondition("modified", IncidentBeanWebService.@operator.LE, modifiedBefore.Value)
                    : null,

                IncidentsFilter.CreateCondition_CIAName("EAIncidentStatusKnown", IncidentBeanWebService.@operator.EQ),

                IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.OR,
                    IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                        IncidentsFilter.CreateCondition("lifecycleState", IncidentBeanWebService.@operator.EQ, "com.hp.nms.incident.lifecycle.Registered"),
                        IncidentsFilter.CreateCondition_CIAValue("com.hp.nms.incident.lifecycle.Registered", IncidentBeanWebService.@operator.NE)
                    ),

                    IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                        IncidentsFilter.CreateCondition("lifecycleState", IncidentBeanWebService.@operator.EQ, "com.hp.nms.incident.lifecycle.InProgress"),
                        IncidentsFilter.CreateCondition_CIAValue("com.hp.nms.incident.lifecycle.InProgress", IncidentBeanWebService.@operator.NE)
                    ),

                    IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                        IncidentsFilter.CreateCondition("lifecycleState", IncidentBeanWebService.@operator.EQ, "com.hp.nms.incident.lifecycle.Completed"),
                        IncidentsFilter.CreateCondition_CIAValue("com.hp.nms.incident.lifecycle.Completed", IncidentBeanWebService.@operator.NE)
                    ),

                    IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                        IncidentsFilter.CreateCondition("lifecycleState", IncidentBeanWebService.@operator.EQ, "com.hp.nms.incident.lifecycle.Closed"),
                        IncidentsFilter.CreateCondition_CIAValue("com.hp.nms.incident.lifecycle.Closed", IncidentBeanWebService.@operator.NE)
                    )
                )
            );
        }

        /// <summary>
        /// m_lockClient guards only lazy client creation. m_lockUpdate serializes HandleIncidents,
        /// UpdateAlerts and AnnotateIncident. AnnotateIncident takes it again while UpdateAlerts
        /// holds it, which works because Monitor locks are reentrant on the same thread.
        /// </summary>
        private readonly object m_lockClient = new object();
        /// <summary>
        /// Taken only in AnnotateIncident and always after m_lockUpdate. Keeping that order
        /// wherever both are taken prevents the two locks from deadlocking.
        /// </summary>
        private readonly object m_lockClientActivity = new object();
        private readonly object m_lockUpdate = new object();
        
        /// <summary>
        /// Maps an incident id to the lifecycle state last written as its known state. It is built
        /// with a ten-minute TimeSpan and locked on itself at each access. GetIncidentKnownState
        /// compares it with the incident's current state.
        /// </summary>
        private Evtaria.Common.Collections.KeyValueCache<string, string> m_cacheIncidentStates = new Evtaria.Common.Collections.KeyValueCache<string, string>(TimeSpan.FromMinutes(10));

        public ConnectorServiceNnm9(HpConnectorSubService subService)
            : base(subService)
        {
            // Starts one day back, so the first poll covers incidents modified in the last 24
            // hours, unless PullAlerts moves the start forward to the kernel's last-message time.
            LastPollingTime = DateTime.UtcNow.Subtract(TimeSpan.FromDays(1));
        }

        public override string ClientInfo
        {
            get
            {
                // Reading this property creates the incident client if it does not exist yet.
                return string.Format("Endpoint address: {0}", IncidentBeanClient.Url);
            }
        }

        /// <summary>
        /// Accepts a server certificate only when there are no SSL policy errors. Once registered,
        /// the callback is process-wide through ServicePointManager, not limited to this
        /// connector's calls.
        /// </summary>
        static bool OnServerCertificateValidation(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// HandleIncidents records the known state for each alert that the AlertsReceived handler
        /// returns. AlertsUpdated receives the input of UpdateAlerts after all write-backs.
        /// </summary>
        internal override event AlertsReceivedEventHandler AlertsReceived;
        internal override event AlertsUpdatedEventHandler AlertsUpdated;

        public override void Initialize()
        {
            base.Initialize();

            // Uninitialize removes the same static method, so each Initialize needs a matching
            // Uninitialize or the handler stays attached.
            ServicePointManager.ServerCertificateValidationCallback += OnServerCertificateValidation;
        }

        public override void Uninitialize()
        {
            base.Uninitialize();

            ServicePointManager.ServerCertificateValidationCallback -= OnServerCertificateValidation;
        }

        public override Boolean IsConnectionHealthy
        {
            get
            {
                // Returns true without contacting the server. Connection problems surface as
                // ServiceExceptions from PullAlerts and AnnotateIncident.
                return true;
            }
        }

        /// <summary>
        /// Exclusive lower bound of the modified time for the next poll, kept in UTC. It moves to
        /// the newest modified value received, to the kernel's last-message time, or window by
        /// window in fail-over mode.
        /// </summary>
        public DateTime LastPollingTime
        {
            get;
            set;
        }

        /// <summary>
        /// Per-call counters, reset at the start of PullAlerts and used only in log text: parse
        /// failures seen, and one-second windows skipped.
        /// </summary>
        private int _PollingErrors = 0;
        private int _IncidentErrors = 0;

        /// <summary>
        /// Returns the number of incidents handed to HandleIncidents in this call, or 0. Normal
        /// mode queries everything after LastPollingTime. A parse failure switches to fail-over
        /// mode, which queries bounded windows that shrink until a query succeeds or a one-second
        /// window is skipped.
        /// </summary>
        public override int PullAlerts()
        {
            int countIncidents = 0;
            _PollingErrors = 0;
            _IncidentErrors = 0;

            // Null means normal mode. A value is the fail-over window width, added to
            // LastPollingTime to form the upper bound of the query.
            TimeSpan? timeSpanModifiedBefore = null;

            // Each pass ends the call after a non-empty batch, moves on to the next window, or
            // ends the call. A batch with incidents always ends the call, so the rest is picked up
            // on the next call.
            while (true)
            {
                try
                {
                    try
                    {
                        var lastForwardedMessage = SubService.GetLastMessageSentToKernel();
                        // The kernel's last-message time only moves the start forward, and it is
                        // ignored when it lies more than 30 minutes in the future. For example, a
                        // start of 10:00 and a last message at 10:05 give a new start of 10:05.
                        if (lastForwardedMessage.HasValue
                            && lastForwardedMessage.Value > LastPollingTime
                            && lastForwardedMessage.Value < DateTime.UtcNow.AddMinutes(30))
                        {
                            // Rebuilt from the ticks so the value carries DateTimeKind.Utc
                            // whatever kind the returned value had.
                            LastPollingTime = new DateTime(lastForwardedMessage.Value.Ticks, DateTimeKind.Utc);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure here is only logged, and polling continues from the current
                        // LastPollingTime.
                        SubService.Logger.LogWarn(
                            this,
                            "PullAlerts",
                            SubService.Name,
                            "Could not load timestamp of last forwarded message to kernel: {0}",
                            SubService.Logger.FormatExceptionLogString(e));
                    }

                    // Window end: a start of 10:00:00 and a 900 s window give 10:15:00.
                    var modifiedBefore = (timeSpanModifiedBefore != null)
                        ? (DateTime?)LastPollingTime.Add(timeSpanModifiedBefore.Value)
                        : null;

                    if (modifiedBefore != null)
                    {
                        SubService.Logger.LogWarnFormat(
                            "Polling for incidents in fail-over mode modified between {0} and {1} UTC....",
                            LastPollingTime.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            modifiedBefore.Value.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    }
                    else
                        SubService.Logger.LogDebugFormat(
                            "Polling for incidents modified after {0} UTC...",
                            LastPollingTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        
                    // Both queries use the same window and their results are joined, so one call
                    // may forward new incidents and changed incidents together.
                    var listIncidents_New = IncidentBeanClient.getIncidents(GetFilterIncidentsNewAndNotClosed(LastPollingTime, modifiedBefore));

                    var listIncidents_StatusChanged = IncidentBeanClient.getIncidents(GetFilterIncidentsStatusChanged(LastPollingTime, modifiedBefore));

                    var allIncidents = listIncidents_New.Concat(listIncidents_StatusChanged).ToArray();

                    if (allIncidents.Length > 0)
                    {
                        // ToUniversalTime treats an Unspecified value as local time. The newest
                        // modified value becomes the exclusive start of the next poll.
                        var maxModified = allIncidents.Max(i => i.modified);
                        LastPollingTime = maxModified.ToUniversalTime();
                    }

                    // The batch is handled in fail-over mode too. The loop then stops, and because
                    // timeSpanModifiedBefore is local, the next call starts in normal mode from
                    // the newest modified time.
                    if (allIncidents != null && allIncidents.Length > 0)
                    {
                        HandleIncidents(allIncidents);
                        countIncidents = allIncidents.Length;
                        break;
                    }

                    // Empty window in fail-over mode: the start moves to the window end. The next
                    // GT window then begins exactly where the last LE window ended, with no gap
                    // and no overlap.
                    if (timeSpanModifiedBefore != null)
                    {
                        LastPollingTime = LastPollingTime.Add(timeSpanModifiedBefore.Value);

                        // After each empty window the width halves while it is at least 2 s, for
                        // example 900 → 450 → 225 → 112.5 s. These halvings keep fractional
                        // seconds, unlike the whole-second values set in the parse-error branch.
                        if (timeSpanModifiedBefore.Value.TotalSeconds >= 2)
                        {
                            timeSpanModifiedBefore = TimeSpan.FromSeconds(timeSpanModifiedBefore.Value.TotalSeconds / 2);
                        }

                        // Fail-over keeps going until the start reaches the present. The warning
                        // below is logged when it stops for that reason.
                        if (LastPollingTime < DateTime.UtcNow)
                        {
                            continue;
                        }
                        else
                        {
                            SubService.Logger.LogWarn("Stopping Fail-Over polling because minimum modified timestamp for incidents exceeds current time.");
                        }                       
                    }

                    // Normal mode with no results ends here and returns 0, with LastPollingTime as
                    // set above.
                    break;
                }
                catch (EndpointNotFoundException e)
                {
                    // EndpointNotFoundException, MessageSecurityException and FaultException
                    // derive from CommunicationException. Their handlers must stay above the
                    // CommunicationException handler to keep their own statuses.
                    throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, e);
                }
                catch (System.ServiceModel.Security.MessageSecurityException e)
                {
                    throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, e);
                }
                catch (FaultException e)
                {
                    // Subcodes TimedOut and InvalidEnumerationContext end the poll quietly with
                    // countIncidents still 0. Any other fault becomes a ServiceException with the
                    // Soap status.
                    if (e.Code.SubCode.Name != "TimedOut" && e.Code.SubCode.Name != "InvalidEnumerationContext")
                        throw new Exceptions.ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, e.Code.SubCode, e.Message), HpConnectorSubService.ServiceStatuses.Soap, e);

                    break;
                }
                catch (CommunicationException e)
                {
                    throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Protocol, e) { ErrorCode = 11150 };
                }
                catch (TimeoutException e)
                {
                    throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, e);
                }
                catch (WebException e)
                {
                    // With an HTTP response the status code decides: 401 and 403 mean security,
                    // 408 and 504 mean timeout, and anything else is an Http status. Without a
                    // response, the WebExceptionStatus below decides.
                    var httpResponse = e.Response as HttpWebResponse;
                    if (httpResponse != null)
                    {
                        switch (httpResponse.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                            case HttpStatusCode.Forbidden:
                                throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, e);

                            case HttpStatusCode.RequestTimeout:
                            case HttpStatusCode.GatewayTimeout:
                                throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, e);

                            default:
                                throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Http, e) { ErrorCode = 11150 };
                        }
                    }

                    // Any transport status not listed, such as ConnectFailure or
                    // NameResolutionFailure, is reported as an endpoint problem.
                    switch (e.Status)
                    {
                        case WebExceptionStatus.ProtocolError:
                        case WebExceptionStatus.ServerProtocolViolation:
                            throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_COMMUNICATION, HpConnectorSubService.ServiceStatuses.Protocol, e) { ErrorCode = 11150 };

                        case WebExceptionStatus.Timeout:
                            throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, e);

                        case WebExceptionStatus.UnknownError:
                            throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, e);

                        default:
                            throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, e);
                    }
                }
                catch (InvalidOperationException e)
                {
                    // Handled as a failure to parse the response. Narrowing the modified window
                    // isolates the incidents in the period that cannot be read.
                    _PollingErrors++;
                                        
                    // The full exception is logged only when the failure happens in normal mode.
                    // Failures during fail-over are reported by the messages below.
                    if (timeSpanModifiedBefore == null)
                    {
                        var strException = SubService.Logger.FormatExceptionLogString(e);
                        SubService.Logger.LogError("Polling failed due to an XML parser error: " + strException);
                    }

                    if (timeSpanModifiedBefore != null)
                    {
                        // A window of one second or less that still fails is given up. Its second
                        // is skipped and polling resumes in normal mode one second later: a
                        // failing window 10:07:12–10:07:13 gives a new start of 10:07:13, and a
                        // later failure starts fail-over again from there.
                        if (timeSpanModifiedBefore.Value.TotalSeconds <= 1)
                        {
                            _IncidentErrors++;

                            SubService.Logger.LogErrorFormat(
                                "Invalid Incident with modified date between {0} and {1} detected. Number of invalid incidents in current loop: {2}, Polling errors: {3}",
                                LastPollingTime.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                LastPollingTime.Add(timeSpanModifiedBefore.Value).ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                _IncidentErrors, 
                                _PollingErrors);

                            LastPollingTime = LastPollingTime.AddSeconds(1);
                            timeSpanModifiedBefore = null;

                            SubService.Logger.LogError("Polling failed due to an XML parser error, trying to poll incidents modified after one second of the last attempt.");

                            if (LastPollingTime < DateTime.UtcNow)
                            {
                                continue;
                            }

                            SubService.Logger.LogWarn("Stopping Fail-Over polling because minimum modified timestamp for incidents exceeds current time.");
                            break;
                        }
                    }
                    
                    // New width: in normal mode half the time from LastPollingTime to now, in
                    // fail-over half the current window, truncated to whole seconds with a minimum
                    // of 1. A start one hour back gives 1800 s, then 900, 450, 225, 112, 56, 28,
                    // 14, 7, 3 and 1 on repeated failures.
                    long intervalSeconds = 1;
                    if (timeSpanModifiedBefore == null)
                    {
                        intervalSeconds = Math.Max((long)(DateTime.UtcNow.Subtract(LastPollingTime).TotalSeconds / 2), 1);
                    }
                    else
                    {
                        intervalSeconds = Math.Max((long)(timeSpanModifiedBefore.Value.TotalSeconds / 2), 1);
                    }
                    
                    timeSpanModifiedBefore = TimeSpan.FromSeconds(intervalSeconds);

                    SubService.Logger.LogError(string.Format(
                        "Polling failed due to an XML parser error. Starting fail over mode to poll incidents modified in time spans of {0} seconds after last successfully polling time.",
                        intervalSeconds));

                    // The query is retried at once with the new window, with no delay between
                    // attempts.
                    if (LastPollingTime < DateTime.UtcNow)
                    {
                        continue;
                    }
                    else
                    {
                        SubService.Logger.LogWarn("Stopping Fail-Over polling because minimum modified timestamp for incidents exceeds current time.");
                    }

                    break;
                }
                catch (Exceptions.ServiceException)
                {
                    // ServiceExceptions raised inside the try, such as one for a bad URL while a
                    // client is created, pass through unchanged instead of being wrapped by the
                    // general handler below.
                    throw;
                }
                catch (Exception e)
                {
                    // Remaining failures are classified by message text only: "unauthorized"
                    // anywhere, ignoring case, gives the security status, and everything else is
                    // unknown.
                    if (e.Message.IndexOf("unauthorized", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, e);
                    else
                        throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, e);
                }
            }

            return countIncidents;
        }  

        /// <summary>
        /// Writes alert changes back one by one. A failure for one alert is stored on that alert
        /// and does not stop the others. A null input returns without raising AlertsUpdated.
        /// </summary>
        public override void UpdateAlerts(IEnumerable<Alert> updatedAlerts)
        {
            lock (m_lockUpdate)
            {
                if (updatedAlerts == null)
                {
                    return;
                }

                // Each element is cast to AlertNnm9, the type created by GetNewAlertObject and
                // HandleIncidents.
                foreach (AlertNnm9 alertNnm9 in updatedAlerts)
                {
                    try
                    {
                        AnnotateIncident(alertNnm9);
                    }
                    catch (Exception e)
                    {
                        // The innermost message is stored, so FailureReason shows the server or
                        // transport error rather than the text of the ServiceException wrapper.
                        while (e.InnerException != null)
                        {
                            e = e.InnerException;
                        }

                        alertNnm9.FailureReason = e.Message;
                    }
                }

                if (AlertsUpdated != null)
                {
                    // Raised once with the whole input, including alerts whose FailureReason was
                    // set above.
                    AlertsUpdated(updatedAlerts);
                }
            }
        }

        /// <summary>
        /// Matches a single incident by id and includes custom attributes, so a refreshed alert
        /// keeps its CIAs.
        /// </summary>
        private static filter CreateFilterGetIncidentByID(string strID)
        {
            return IncidentsFilter.CreateExpression(IncidentBeanWebService.booleanOperator.AND,
                IncidentsFilter.CreateConstraint_IncludeCIAs(true),
                IncidentsFilter.CreateCondition("id", IncidentBeanWebService.@operator.EQ, strID));
        }

        /// <summary>
        /// Matches nodes by uuid and includes custom attributes. RetrieveNodeInfo processes every
        /// node returned.
        /// </summary>
        private static NodeBeanWebService.filter CreateFilterGetNodeByUUID(string strUUID)
        {
            return NodesFilter.CreateExpression(NodeBeanWebService.booleanOperator.AND,
                NodesFilter.CreateConstraint_IncludeCustomAttributes(true),
                NodesFilter.CreateCondition("uuid", NodeBeanWebService.@operator.EQ, strUUID));
        }

        /// <summary>
        /// Reloads the alert from the server and parses the incident into it in place. It returns
        /// true or throws: zero or several matches give an ArgumentException, so callers use the
        /// result only as a "refreshed" flag.
        /// </summary>
        private bool RefreshAlertFromServer(AlertNnm9 alert)
        {
            var aIncidents = IncidentBeanClient.getIncidents(CreateFilterGetIncidentByID(alert.IncidentId));
            if (aIncidents != null && aIncidents.Length == 1)
            {
                alert.ParseFromIncident(aIncidents[0]);
                return true;
            }
            throw new ArgumentException(string.Format("Incident with id={0} not found.", alert.IncidentId));
        }

        /// <summary>
        /// Applies annotation, lifecycle change and assignment in that order, each only when
        /// enabled for the service. A failing step is logged and the next step still runs. The
        /// last failure is rethrown at the end and wrapped as a ServiceException.
        /// </summary>
        private void AnnotateIncident(AlertNnm9 alert)
        {
            if (alert == null)
            {
                return;
            }

            // Returns without writing anything back when TicketMember is the same object that
            // SubService.MainModule.GetServiceFrom(SubService, true) returns.
            if (alert.TicketMember == SubService.MainModule.GetServiceFrom(SubService, true))
            {
                return;
            }

            // Both locks are held for every server call below. A slow server therefore also blocks
            // HandleIncidents on this connector until all three steps finish.
            lock (m_lockUpdate)
            {
                lock (m_lockClientActivity)
                {
                    try
                    {
                        Exception lastException = null;
                        // The refresh is shared: the first step that runs loads the incident once
                        // and later steps reuse it. If loading throws, the flag stays false and
                        // the next enabled step tries again.
                        Boolean bAlertRefreshedFromServer = false;

                        #region Annotate Incident

                        if (AnnotateIncidents)
                        {
                            // Null text is treated as empty, so this step then makes no server
                            // call and no refresh.
                            string annotationText = alert.AlertAnnotationText ?? string.Empty;
                            if (!string.IsNullOrEmpty(annotationText))
                            {
                                if (string.IsNullOrEmpty(alert.AlertAnnotationUser))
                                {
                                    // Prefix example: text "disk full" from user "op" gives "[<UTC
                                    // time> (UTC)] op: disk full". Without a user the "op: " part
                                    // is left out.
                                    annotationText = string.Format("[{0} (UTC)] {1}", Xml.CXMLMessage.DateTimeToString(DateTime.UtcNow), annotationText);
                                }
                                else
                                {
                                    annotationText = string.Format("[{0} (UTC)] {1}: {2}", Xml.CXMLMessage.DateTimeToString(DateTime.UtcNow), alert.AlertAnnotationUser, annotationText);
                                }

                                SubService.Logger.LogInfoFormat("Annotating Incident '{0}' with '{1}'...", alert.ToString(), annotationText);
                                try
                                {
                                    if (!bAlertRefreshedFromServer)
                                    {
                                        // The refresh happens before the existing notes are read,
                                        // so the new text is appended to the server's current
                                        // notes.
                                        bAlertRefreshedFromServer = RefreshAlertFromServer(alert); 
                                    }

                                    if (!string.IsNullOrEmpty(alert.Notes))
                                    {
                                        // Notes are rewritten as a whole: the old notes, a
                                        // newline, then the new line. Old notes "a" and new text
                                        // "b" are sent as "a", a newline, "b".
                                        annotationText = alert.Notes + Environment.NewLine + annotationText;
                                    }

                                    IncidentBeanClient.updateNotes(alert.IncidentId, annotationText);
                                    // The local copy changes only after the server call returns,
                                    // so a failure leaves alert.Notes as loaded.
                                    alert.Notes = annotationText;
                                }
                                catch (Exception e)
                                {
                                    SubService.Logger.LogErrorFormat("Annotation of Incident '{0}' failed: {1}", alert.ToString(), SubService.Logger.FormatExceptionLogString(e));
                                    lastException = e;
                                }
                            }
                        }

                        #endregion

                        #region Close Incident

                        if (CloseIncidents)
                        {
                            try
                            {
                                if (!bAlertRefreshedFromServer)
                                {
                                    bAlertRefreshedFromServer = RefreshAlertFromServer(alert);
                                }

                                // Ticket status keys are lower case and matched case-sensitively.
                                // Any other status, such as "closed" or "Open", maps to empty and
                                // leaves the lifecycle unchanged.
                                var ticketStatuses = new Dictionary<string, string> {
                                        { "resolved", LifecycleStates.FromEnum(MapIncidentStatusEAResolved) },
                                        { "open", LifecycleStates.FromEnum(MapIncidentStatusEAOpen) },
                                        { "acknowledged", LifecycleStates.FromEnum(MapIncidentStatusEAAcknowledged) }
                                    };

                                var newLifecycleState = ticketStatuses.ContainsKey(alert.TicketStatus) ? ticketStatuses[alert.TicketStatus] : string.Empty;

                                if (!string.IsNullOrEmpty(newLifecycleState))
                                {
                                    // Compared as exact strings against the LifecycleState just
                                    // loaded from the server.
                                    if (newLifecycleState != alert.LifecycleState)
                                    {
                                        #region Change life cycle state the same order as HP NNM UI 

                                        // Order used to step through states one at a time. Current
                                        // Registered (index 0) and target Completed (index 2) send
                                        // InProgress, then Completed. A target at or before the
                                        // current state, or a current state not in this list,
                                        // sends nothing.
                                        var lifecycleStatuses = new List<string> { 
                                            "com.hp.nms.incident.lifecycle.Registered",
                                            "com.hp.nms.incident.lifecycle.InProgress",
                                            "com.hp.nms.incident.lifecycle.Completed",
                                            "com.hp.nms.incident.lifecycle.Closed"
                                        };

                                        var indexLifecycleCurrent = lifecycleStatuses.IndexOf(alert.LifecycleState);
                                        var indexLifecycleNew = lifecycleStatuses.IndexOf(newLifecycleState);

                                        // Only changes from earlier to more recent states are allowed, no going back
                                        if (indexLifecycleCurrent >= 0 && indexLifecycleNew > indexLifecycleCurrent)
                                        {
                                            var lastSetLifecycleState = (string)null;

                                            // A failed step is logged and the loop still tries the
                                            // following states. lastSetLifecycleState keeps the
                                            // last state the server accepted.
                                            for (int i = indexLifecycleCurrent + 1; i <= indexLifecycleNew; i++)
                                            {
                                                SubService.Logger.LogInfoFormat("Updating Life cycle State of Incident '{0}' to '{1}'...", alert.ToString(), lifecycleStatuses[i]);
                                                try
                                                {
                                                    IncidentBeanClient.updateLifecycleState(alert.IncidentId, lifecycleStatuses[i]);
                                                    lastSetLifecycleState = lifecycleStatuses[i];
                                                    alert.LifecycleState = lastSetLifecycleState;
                                                }
                                                catch (Exception e)
                                                {
                                                    SubService.Logger.LogErrorFormat("Updating Life cycle State of Incident '{0}' to '{1}' failed: {2}", alert.ToString(), lifecycleStatuses[i], SubService.Logger.FormatExceptionLogString(e));
                                                    lastException = e;
                                                }
                                            }

                                            // Only a state the server accepted is recorded as
                                            // known, and only when FilterConnectorUpdates is set.
                                            // UpdateIncidentKnownState also writes the cache
                                            // entry.
                                            if (FilterConnectorUpdates
                                                && !string.IsNullOrEmpty(lastSetLifecycleState))
                                            {
                                                try
                                                {
                                                    UpdateIncidentKnownState(alert, lastSetLifecycleState, false);
                                                    alert.LifecycleState = lastSetLifecycleState;
                                                }
                                                catch (Exception e)
                                                {
                                                    SubService.Logger.LogErrorFormat("Updating of known Life cycle State of Incident '{0}' to '{1}' failed: {2}", alert.ToString(), lastSetLifecycleState, SubService.Logger.FormatExceptionLogString(e));
                                                    lastException = e;
                                                }
                                            }
                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        SubService.Logger.LogDebugFormat(
                                            "Life cycle State of Incident '{0}' not changed.",
                                            alert.ToString());                                        
                                    }
                                }
                                else
                                {
                                    SubService.Logger.LogDebugFormat(
                                        "Life cycle State of Incident '{0}' not changed. CloseIncidents = FALSE",
                                        alert.ToString());
                                }
                            }
                            catch (Exception e)
                            {
                                SubService.Logger.LogErrorFormat("Loading of Incident '{0}' from server failed: {1}", alert.ToString(), SubService.Logger.FormatExceptionLogString(e));
                                lastException = e;
                            }
                        }

                        #endregion

                        #region Assign Incident

                        if (OwnIncidents)
                        {
                            try
                            {
                                if (!bAlertRefreshedFromServer)
                                {
                                    bAlertRefreshedFromServer = RefreshAlertFromServer(alert);
                                }

                                // Assignment happens only when the ticket status has just changed
                                // to acknowledged or resolved and alert.State is not Closed. A
                                // repeated acknowledged → acknowledged does nothing.
                                if ((alert.TicketStatus == "acknowledged" || alert.TicketStatus == "resolved")
                                    && alert.TicketStatusOld != alert.TicketStatus
                                    && alert.State != LifecycleStatesEnum.Closed)
                                {
                                    // An incident already assigned to ServiceUser, compared
                                    // ignoring case, needs no call.
                                    if (string.IsNullOrEmpty(alert.AssignedTo) || !alert.AssignedTo.Equals(ServiceUser, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        SubService.Logger.LogInfoFormat("Assigning Incident '{0}' to '{1}'...", alert.ToString(), ServiceUser);
                                        try
                                        {
                                            IncidentBeanClient.updateAssignedTo(alert.IncidentId, ServiceUser);
                                            alert.AssignedTo = ServiceUser;
                                        }
                                        catch (Exception e)
                                        {
                                            SubService.Logger.LogErrorFormat("Assigning Incident '{0}' to '{1}' failed: {2}", alert.ToString(), ServiceUser, SubService.Logger.FormatExceptionLogString(e));
                                            lastException = e;
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                SubService.Logger.LogErrorFormat("Loading of Incident '{0}' from server failed: {1}", alert.ToString(), SubService.Logger.FormatExceptionLogString(e));
                                lastException = e;
                            }
                        }

                        #endregion

                        // This throw goes to the handlers below, which wrap the exception by type
                        // into a ServiceException.
                        if (lastException != null)
                        {
                            throw lastException;
                        }
                    }
                    catch (EndpointNotFoundException e)
                    {
                        throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_ENDPOINT, HpConnectorSubService.ServiceStatuses.Endpoint, e);
                    }
                    catch (System.ServiceModel.Security.MessageSecurityException e)
                    {
                        throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY, HpConnectorSubService.ServiceStatuses.Security, e);
                    }
                    catch (FaultException e)
                    {
                        throw new Exceptions.ServiceException(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringTable.LOG_ERROR_SERVICE_SOAP, e.Code.SubCode, e.Message), HpConnectorSubService.ServiceStatuses.Soap, e);
                    }
                    catch (TimeoutException e)
                    {
                        throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, e);
                    }
                    catch (Exception e)
                    {
                        // Anything not matched above, including the ArgumentException from a
                        // failed refresh, gets the UnknownError status.
                        throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_UNKNOWN, HpConnectorSubService.ServiceStatuses.UnknownError, e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the incident's EAIncidentStatusKnown attribute, or null when there
        /// are no attributes or no such entry. The cache never changes the result. It only detects
        /// a polled incident whose cached known state already equals its current lifecycle state;
        /// such an alert gets CleanCias, so its next attribute write starts by clearing the
        /// incident's attributes.
        /// </summary>
        private string GetIncidentKnownState(AlertNnm9 alert)
        {
            string strCachedKnownState = null;
            string strIncidentKnownState = null;

            lock(m_cacheIncidentStates)
            {
                if(m_cacheIncidentStates.ContainsKey(alert.IncidentId))
                {
                    strCachedKnownState = m_cacheIncidentStates[alert.IncidentId];
                }
            }

            if(alert.Cias != null)
            {
                // FirstOrDefault reads the first of possibly several entries with this name, while
                // AddOrUpdateCias updates the last one.
                var cia = alert.Cias.FirstOrDefault(c => c.name == "EAIncidentStatusKnown");
                if(cia != null)
                {
                    strIncidentKnownState = cia.value;
                }
            }

            // The comparison ignores case using the current culture.
            if(strCachedKnownState != null
                && strCachedKnownState.Equals(alert.LifecycleState, StringComparison.CurrentCultureIgnoreCase))
            {
                SubService.Logger.LogInfoFormat(
                    "Same known state of Incident {0} detected in cache and incident. Re-adding cias on next cia update...",
                    alert.ToString());

                alert.CleanCias = true;                    
                return strIncidentKnownState;
            }

            return strIncidentKnownState;
        }

        /// <summary>
        /// Writes strKnownState into the EAIncidentStatusKnown attribute with type STRING, then
        /// records it in the cache. AddOrUpdateCias logs failed writes instead of throwing, so the
        /// cache is updated even when every write attempt failed.
        /// </summary>
        private void UpdateIncidentKnownState(AlertNnm9 alert, string strKnownState, Boolean bRefreshCiasFromServer)
        {
            var ciaKnownState = new IncidentBeanWebService.cia() { name = "EAIncidentStatusKnown", type = "STRING", value = strKnownState };

            SubService.Logger.LogInfoFormat(
                "Updating known State of Incident '{0}' to '{1}'...", alert.ToString(), strKnownState);

            AddOrUpdateCias(alert, bRefreshCiasFromServer, ciaKnownState);

            lock(m_cacheIncidentStates)
            {
                m_cacheIncidentStates[alert.IncidentId] = strKnownState;
            }
        }

        /// <summary>
        /// Merges the given attributes by name into the incident's list and sends the whole list
        /// with updateCias. The base list is the server's when a refresh is requested and exactly
        /// one incident matches, otherwise the alert's, otherwise an empty list.
        /// </summary>
        private void AddOrUpdateCias(AlertNnm9 alert, Boolean bRefreshCiasFromServer, params IncidentBeanWebService.cia[] cias)
        {
            #region Refresh CIAs

            List<IncidentBeanWebService.cia> listCias = null;

            if(bRefreshCiasFromServer)
            {
                var incidentsFromServer = IncidentBeanClient.getIncidents(CreateFilterGetIncidentByID(alert.IncidentId));
                if(incidentsFromServer != null && incidentsFromServer.Length == 1)
                {
                    listCias = incidentsFromServer[0].cias != null ? incidentsFromServer[0].cias.ToList() : null;
                }
            }

            if(listCias == null)
            {
                listCias = alert.Cias != null ? alert.Cias.ToList() : new List<IncidentBeanWebService.cia>();
            }

            #endregion

            foreach(IncidentBeanWebService.cia ciaNew in cias)
            {
                IncidentBeanWebService.cia cia = null;

                #region Find CIA

                // When several entries share the name, RemoveAt(0) drops the earlier matches from
                // this filtered copy only. The last entry is updated and the earlier ones are
                // still sent unchanged.
                var listCiasFiltered = listCias.Where(c => c.name == ciaNew.name).ToList();
                if(listCiasFiltered != null)
                {
                    while(listCiasFiltered.Count > 1)
                    {
                        listCiasFiltered.RemoveAt(0);
                    }

                    if(listCiasFiltered.Count > 0)
                    {
                        cia = listCiasFiltered[0];
                    }
                }

                #endregion

                #region Add or update CIA

                // A name not yet present appends the new object itself.
                if(cia == null)
                {
                    listCias.Add(ciaNew);

                    SubService.Logger.LogDebugFormat(
                        "Adding new cia '{0}' to Incident {1} with value='{2}'...",
                        ciaNew.name, alert.IncidentId, ciaNew.value);
                }
                else
                {
                    // Value and type are compared separately, and only the value change is logged.
                    if(cia.value != ciaNew.value)
                    {
                        cia.value = ciaNew.value;

                        SubService.Logger.LogDebugFormat(
                            "Updating cia '{0}' of Incident {1} to value='{2}'...",
                            cia.name, alert.IncidentId, cia.value);
                    }

                    if(cia.type != ciaNew.type)
                    {
                        cia.type = ciaNew.type;
                    }
                }

                #endregion
            }

            // CleanCias is set by GetIncidentKnownState. An empty attribute array is sent first,
            // up to three attempts, before the merged list is written. The flag is reset even when
            // all three clearing attempts failed.
            if(alert.CleanCias)
            {
                SubService.Logger.LogInfoFormat(
                    "Possibly a problem with duplicate CIA detected. Cleaning CIAs before setting new values to Incident {0}...",
                    alert.ToString()
                    );

                for(int i = 1; i <= 3; ++i)
                {
                    try
                    {
                        IncidentBeanClient.updateCias(alert.IncidentId, new IncidentBeanWebService.cia[] { });
                        if(i > 1)
                        {
                            SubService.Logger.LogInfoFormat(
                                "Cias of incident {0} successfully cleaned in attempt {1}/3.",
                                alert.ToString(),
                                i);
                        }

                        break;
                    }
                    catch(Exception e)
                    {
                        SubService.Logger.LogErrorFormat(
                            "Cleaning cias of incident {0} attempt {1}/3 failed: {2}",
                            alert.ToString(),
                            i,
                            SubService.Logger.FormatExceptionLogString(e));

                        if (i > 2)
                        {
                            SubService.Logger.LogErrorFormat(
                                "Cleaning cias of incident {0} failed.",
                                alert.ToString());
                        }

                        continue;
                    }
                }

                alert.CleanCias = false;
            }

            // The merged list replaces the params array, so the count logged and sent is the full
            // list, not only the new entries.
            cias = listCias.ToArray();

            if(SubService.Logger.IsDebugLogging)
            {
                SubService.Logger.LogDebugFormat("Updating {0} cias in incident {1}:",
                    cias.Length,
                    alert.ToString());

                for(int i = 0; i < cias.Length; ++i)
                {
                    SubService.Logger.LogDebugFormat(
                        "cia {0}: name={1} value={2} incident_id='{3}'...",
                        i,
                        cias[i].name,
                        cias[i].value,
                        alert.IncidentId);
                }
            }

            // Three attempts with no delay between them. After the third failure the method
            // returns normally, so callers learn of the failed write only from the log.
            for(int i = 1; i <= 3; ++i)
            {
                try
                {
                    IncidentBeanClient.updateCias(alert.IncidentId, cias);
                    if(i > 1)
                    {
                        SubService.Logger.LogInfoFormat(
                            "{0} cias of incident {1} successfully updated in attempt {2}/3.",
                            cias.Length,
                            alert.ToString(),
                            i);
                    }

                    break;
                }
                catch(Exception e)
                {
                    SubService.Logger.LogErrorFormat("Updating {0} cias of incident {1} attempt {2}/3 failed: {3}",
                        cias.Length,
                        alert.ToString(),
                        i,
                        SubService.Logger.FormatExceptionLogString(e));

                    if(i > 2)
                    {
                        SubService.Logger.LogErrorFormat("Updating {0} cias of incident {1} failed.",
                            cias.Length,
                            alert.ToString());
                    }

                    continue;
                }
            }
        }

        /// <summary>
        /// Creates the AlertNnm9 type that the casts in UpdateAlerts and HandleIncidents expect.
        /// </summary>
        public override Alert GetNewAlertObject()
        {
            return new AlertNnm9();
        }

        /// <summary>
        /// Turns polled incidents into alerts, sets each alert's change type from its known state,
        /// and forwards some of them through AlertsReceived. The known state is then recorded for
        /// each alert the handler returns, so a later poll can tell that it was already seen.
        /// </summary>
        private void HandleIncidents(IEnumerable<IncidentBeanWebService.incident> listIncidents)
        {
            lock (m_lockUpdate)
            {
                var allAlerts = new List<Alert>();
                allAlerts.AddRange(listIncidents.Select(incident => new AlertNnm9().ParseFromIncident(incident)));

                var listNewIncidents = new List<Alert>();

                foreach (AlertNnm9 a in allAlerts)
                {
                    // Starts as New and stays New when the incident has no attributes or no
                    // known-state value.
                    a.ChangeType = AlertChangeType.New;

                    #region Parse Change Type

                    if (a.Cias != null)
                    {
                        var strCachedKnownStatus = GetIncidentKnownState(a);

                        // With a known state the type is Modified, even when the state is
                        // unchanged. A different state gives Closed when its flag lies in
                        // MapEACloseAlertForIncidentStatus. Otherwise it gives Reopened when the
                        // incident is now Registered or in the configured open state and was
                        // Closed or Completed, for example known Completed and now Registered.
                        if (!string.IsNullOrEmpty(strCachedKnownStatus))
                        {                         
                            a.ChangeType = AlertChangeType.Modified;

                            if (!strCachedKnownStatus.Equals(a.LifecycleState, StringComparison.CurrentCultureIgnoreCase))
                            {
                                var lifecycleState = LifecycleStates.LifecycleStatesFlagsFromString(a.LifecycleState);

                                if ((MapEACloseAlertForIncidentStatus & lifecycleState) == lifecycleState)
                                {
                                    a.ChangeType = AlertChangeType.Closed;
                                }
                                else if 
                                    ( 
                                    a.LifecycleState.Equals("com.hp.nms.incident.lifecycle.Registered", StringComparison.CurrentCultureIgnoreCase) 
                                    || a.LifecycleState.Equals(LifecycleStates.FromEnum(MapIncidentStatusEAOpen), StringComparison.CurrentCultureIgnoreCase)
                                    )
                                {
                                    if (strCachedKnownStatus.Equals("com.hp.nms.incident.lifecycle.Closed", StringComparison.CurrentCultureIgnoreCase)
                                        || strCachedKnownStatus.Equals("com.hp.nms.incident.lifecycle.Completed", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        a.ChangeType = AlertChangeType.Reopened;
                                    }
                                }
                            }
                        }
                    }

                    #endregion


                    // A new incident not in the configured open state is not forwarded; only its
                    // current state is recorded. With open mapped to Registered, a new InProgress
                    // incident is recorded and not sent. Once its state changes it is classified
                    // from that record instead.
                    if(a.ChangeType == AlertChangeType.New
                        && a.LifecycleState != LifecycleStates.FromEnum(MapIncidentStatusEAOpen))
                    {
                        UpdateIncidentKnownState(a, a.LifecycleState, false);
                    }
                    else
                    {
                        // Node lookups happen only for forwarded alerts that have a source node
                        // uuid. RetrieveNodeInfo logs its own failures, so forwarding continues
                        // without node data.
                        if (!string.IsNullOrEmpty(a.SourceNodeUuid))
                        {
                            RetrieveNodeInfo(a);
                        }

                        listNewIncidents.Add(a);
                    }
                }

                if (AlertsReceived != null && listNewIncidents.Count > 0)
                {
                    // Known state is written only for the alerts the handler returns, not for
                    // every alert forwarded to it.
                    var updatedIncidents = AlertsReceived(listNewIncidents);
                    foreach (AlertNnm9 a in updatedIncidents)
                    {
                        UpdateIncidentKnownState(a, a.LifecycleState, false);
                    }
                }
            }
        }

        /// <summary>
        /// Fills alert.Nodes and alert.NodeGroups from the node, SNMP and node-group services for
        /// every node that matches SourceNodeUuid. A failure for one node is logged and the next
        /// node is still processed. An overall failure leaves both properties as they were.
        /// </summary>
        protected void RetrieveNodeInfo(AlertNnm9 alert)
        {
            SubService.Logger.LogInfoFormat("Retrieving Node Groups of new Incident {0}...", alert);

            try
            {
                #region Retrieve Nodes and Node Configurations

                SubService.Logger.LogDebugFormat("Requesting Source Node of new Incident {0} by uuid={1}...", alert, alert.SourceNodeUuid);
                var aNodes = NodeBeanClient.getNodes(CreateFilterGetNodeByUUID(alert.SourceNodeUuid));
                if (aNodes != null && aNodes.Length > 0)
                {
                    var listNodes = new List<NodeNnm9>();
                    var listNodeGroups = new List<NodeGroupBeanWebService.nodeGroup>();

                    foreach (NodeBeanWebService.node node in aNodes)
                    {
                        var snNode = new NodeNnm9();
                        snNode.FromNode(node);
                        listNodes.Add(snNode);

                        // SNMP configuration is requested only for nodes that report SNMP support,
                        // and only the first configuration returned is applied.
                        if (snNode.SnmpSupported)
                        {
                            try
                            {
                                SubService.Logger.LogDebugFormat("Snmp is enabled for node with id={0}, name={1}. Requesting Node Configuration...", node.id, node.name);

                                var aNodesSnmp = SnmpBeanClient.getNodeConfigByIds(new string[] { node.id });
                                if (aNodesSnmp != null && aNodesSnmp.Length > 0)
                                {
                                    SubService.Logger.LogDebugFormat("Node Configuration found for node with id={0}, name={1}.", node.id, node.name);
                                    snNode.FromConfig(aNodesSnmp[0]);
                                }
                                else
                                {
                                    SubService.Logger.LogWarnFormat("Node Configuration not found for node with id={0}, name={1}.", node.id, node.name);
                                }
                            }
                            catch (Exception e)
                            {
                                SubService.Logger.LogErrorFormat(
                                    "Retrieving Node Configuration for incident='{0}', Node UUID='{1}' failed: {2}",
                                    alert.ToString(),
                                    alert.SourceNodeUuid,
                                    SubService.Logger.FormatExceptionLogString(e));
                            }
                        }

                        try
                        {
                            SubService.Logger.LogDebugFormat("Requesting Node Groups for Node with id={0}, name={1}...", node.id, node.name);

                            var aNodeGroups = NodeGroupBeanClient.getNodeGroupsByNode(node.id);
                            if (aNodeGroups != null && aNodeGroups.Length > 0)
                            {
                                SubService.Logger.LogDebugFormat("{0} Node Groups found for node with id={1}, name={2}.", aNodeGroups.Length, node.id, node.name);
                                // Groups of all nodes go into one list without removing
                                // duplicates, so a group name appears twice when two nodes share
                                // it.
                                listNodeGroups.AddRange(aNodeGroups);
                            }
                            else
                            {
                                SubService.Logger.LogWarnFormat("No Node Groups found for node with id={0}, name={1}.", node.id, node.name);
                            }
                        }
                        catch (Exception e)
                        {
                            SubService.Logger.LogErrorFormat(
                                "Retrieving Node Groups for incident='{0}', Node UUID='{1}' failed: {2}",
                                alert.ToString(),
                                alert.SourceNodeUuid,
                                SubService.Logger.FormatExceptionLogString(e));
                        }
                    }

                    #endregion

                    #region Set NodeGroups to Alert

                    // Set only when at least one node was found. A node is kept even when its
                    // group lookup failed.
                    alert.Nodes = listNodes.ToArray();

                    alert.NodeGroups = listNodeGroups.Select(ng => ng.name).ToArray();
                    SubService.Logger.LogInfoFormat("Following Node Groups for Incident {0} found: {1}.", alert, string.Join(", ", alert.NodeGroups));
                    #endregion
                }
                else
                {
                    SubService.Logger.LogWarnFormat("No Source Nodes found with uuid={0} for incident={1}.", alert.SourceNodeUuid, alert);
                }
            }
            catch (Exception e)
            {
                SubService.Logger.LogErrorFormat(
                    "Retrieving Node Infos for incident='{0}', Node UUID='{1}' failed: {2}",
                    alert.ToString(),
                    alert.SourceNodeUuid,
                    SubService.Logger.FormatExceptionLogString(e));
            }
        }

        /// <summary>
        /// Parses ServiceUrl into a UriBuilder that each service URL method then gives its own
        /// path.
        /// </summary>
        protected UriBuilder GetServiceUriBuilder(string strServiceUrl)
        {
            try
            {
                var ubService = new UriBuilder(strServiceUrl);

                if (!strServiceUrl.Contains(":" + ubService.Port.ToString()))
                {
                    // No port in URL specified

                    if (ubService.Scheme == Uri.UriSchemeHttp)
                    {
                        ubService.Port = 8004;
                    }
                }

                return ubService;
            }
            catch (Exception e)
            {
                // Any exception while parsing, such as one for a malformed URL, becomes a
                // ServiceException with the UriFormat status.
                throw new Exceptions.ServiceException(StringTable.LOG_ERROR_SERVICE_URIFORMAT, HpConnectorSubService.ServiceStatuses.UriFormat, e);
            }
        }

        protected string GetIncidentServiceUrl(string strServiceUrl)
        {
            var ubService = GetServiceUriBuilder(strServiceUrl);

            if (string.IsNullOrEmpty(ubService.Path) || ubService.Path.Equals("/"))
            {
                ubService.Path = @"/IncidentBeanService/IncidentBean";
            }

            return ubService.ToString();
        }

        protected string GetNodeGroupServiceUrl(string strServiceUrl)
        {
            var ubService = GetServiceUriBuilder(strServiceUrl);
            // Unlike the incident URL, the path is always replaced, so any path in ServiceUrl is
            // dropped here, as it is for the node and SNMP URLs.
            ubService.Path = @"/NodeGroupBeanService/NodeGroupBean";
            return ubService.ToString();
        }

        protected string GetNodeServiceUrl(string strServiceUrl)
        {
            var ubService = GetServiceUriBuilder(strServiceUrl);
            ubService.Path = @"/NodeBeanService/NodeBean";
            return ubService.ToString();
        }

        protected string GetSnmpServiceUrl(string strServiceUrl)
        {
            var ubService = GetServiceUriBuilder(strServiceUrl);
            ubService.Path = @"/SnmpBeanService/SnmpBean";
            return ubService.ToString();
        }
    }   
}
