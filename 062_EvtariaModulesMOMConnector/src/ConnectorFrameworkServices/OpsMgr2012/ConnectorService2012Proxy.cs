/*
 * Keeps one connection to an Operations Manager management group and one connector-framework
 * monitoring connector, and moves alerts both ways through them. Initialize connects, then finds
 * or installs the connector and its subscription and reads two app settings. PullAlerts fetches
 * pending alerts, converts them in parallel, sorts each into new or update through the tracking
 * store, and acknowledges what the forwarding callbacks report as handled. UpdateAlerts writes
 * owner, resolution state, ticket id and annotation back to the matching alerts. One lock object
 * serializes connecting, pulling and updating. Group and class lookups rely on caches that
 * InitializeGroupQueryProperties and InitializeClassQueryProperties create after a connection
 * exists.
 */
using Evtaria.Common.Collections;
using Evtaria.Common.Logging;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Data;
using Evtaria.Modules.MOMConnector.Exceptions;
using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Administration;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Monitoring;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Security;
using System.Text;
using System.ServiceModel;
using System.Security.Authentication;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2012
{
    /// <summary>
    /// Each instance holds at most one management group and one monitoring connector at a time. It
    /// also writes the connector id it resolves back into the shared settings object, so the
    /// caller's settings change during Initialize.
    /// </summary>
    public class ConnectorService2012Proxy : IConnectorService2012Proxy
    {
        #region ATTRIBUTES

        /// <summary>
        /// Criteria XML handed to every subscription that InstallSubscription creates: an Or of six
        /// equality tests that matches an alert whose Severity is 0, 1 or 2, or whose Priority is
        /// 0, 1 or 2. Initialize creates a subscription only when the connector has none, so a
        /// change here reaches only subscriptions created afterwards.
        /// </summary>
        private const string SUBSCRIPTION_CRITERIA = @"<Or>
                        <Expression>
                            <SimpleExpression>
                                <ValueExpression>
                                    <Property>Severity</Property>
                                </ValueExpression>
                                <Operator>Equal</Operator>
                                <ValueExpression>
                                    <Value>0</Value>
                                </ValueExpression>
                            </SimpleExpression>
                        </Expression>
                        <Expression>
                            <SimpleExpression>
                                <ValueExpression>
                                    <Property>Severity</Property>
                                </ValueExpression>
                                <Operator>Equal</Operator>
                                <ValueExpression>
                                    <Value>1</Value>
                                </ValueExpression>
                            </SimpleExpression>
                        </Expression>
                        <Expression>
                            <SimpleExpression>
                                <ValueExpression>
                                    <Property>Severity</Property>
                                </ValueExpression>
                                <Operator>Equal</Operator>
                                <ValueExpression>
                                    <Value>2</Value>
                                </ValueExpression>
                            </SimpleExpression>
                        </Expression>
                        <Expression>
                            <SimpleExpression>
                                <ValueExpression>
                                    <Property>Priority</Property>
                                </ValueExpression>
                                <Operator>Equal</Operator>
                                <ValueExpression>
                                    <Value>0</Value>
                                </ValueExpression>
                            </SimpleExpression>
                        </Expression>
                        <Expression>
                            <SimpleExpression>
                                <ValueExpression>
                                    <Property>Priority</Property>
                                </ValueExpression>
                                <Operator>Equal</Operator>
                                <ValueExpression>
                                    <Value>1</Value>
                                </ValueExpression>
                            </SimpleExpression>
                        </Expression>
                        <Expression>
                            <SimpleExpression>
                                <ValueExpression>
                                    <Property>Priority</Property>
                                </ValueExpression>
                                <Operator>Equal</Operator>
                                <ValueExpression>
                                    <Value>2</Value>
                                </ValueExpression>
                            </SimpleExpression>
                        </Expression>
                    </Or>";

        // This logger is a local logger for this class, for detailed logging
        private CTraceLogger m_logger = null;

        /// <summary>
        /// Built on first read of Tasks and reset to null by ConnectToManagementGroup, so it always
        /// wraps the management group that was current when it was built.
        /// </summary>
        private ConnectorService2012Tasks m_tasks = null;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Set to true only as the last step of a successful Initialize and to false by
        /// Uninitialize; the public setter lets callers change it without any connection change.
        /// </summary>
        public bool IsInitialized { get; set; }

        #region Logging

        /// <summary>
        /// The getter creates a default CTraceLogger when none is set, so assigning null only makes
        /// the next read build a fresh one.
        /// </summary>
        public CTraceLogger Logger
        {
            get
            {
                // The lazy creation is not locked, so two threads reading at the same moment can
                // each build a logger; the last assignment is the one kept.
                if (m_logger == null)
                {
                    m_logger = new CTraceLogger();
                }

                return m_logger;
            }
            set
            {
                m_logger = value;
            }
        }

        #endregion

        /// <summary>
        /// Returns Guid.Empty while there is no connection, for example before Initialize or after
        /// Uninitialize.
        /// </summary>
        public Guid ManagementGroupId
        {
            get
            {
                if (ManagementGroup == null) return Guid.Empty;
                return ManagementGroup.Id;
            }
        }

        /// <summary>
        /// Shared with the caller; Initialize overwrites ConnectorId in it whenever the connector
        /// is found by name or freshly installed.
        /// </summary>
        public ConnectorService2012Settings Settings { get; set; }

        /// <summary>
        /// A read before any connection passes a null management group to the tasks constructor,
        /// and that object is then kept until the next connection clears it.
        /// </summary>
        public ConnectorService2012Tasks Tasks
        {
            get
            {
                if (m_tasks == null)
                {
                    // The tasks object is created with the management group current at that
                    // moment. A new connection clears it so it is rebuilt on the next read.
                    m_tasks = new ConnectorService2012Tasks(ManagementGroup);
                }

                return m_tasks;
            }
        }

        #region PRIVATE PROPERTIES

        //This is an optional alert bookmark that can be set needed on connector start up
        private DateTime? AlertBookmark { get; set; }

        /// <summary>
        /// Cache for class queries
        /// </summary>
        private KeyValueCache<Guid, string> ClassCache { get; set; }

        /// <summary>
        /// Cached single derived class depth value for all future class queries
        /// </summary>
        private DerivedClassTraversalDepth ClassDerivedClassDepth { get; set; }

        private ManagementPackRelationship ClassRelationship { get; set; }

        private TraversalDepth ClassTraversalDepth { get; set; }

        // Set this boolean switch if alert history retrieval shall be disabled (i.e. if the SCOM database is very large)
        private bool DisableAlertHistoryRetrieval { get; set; }

        /// <summary>
        /// Cache for group queries
        /// </summary>
        private KeyValueCache<Guid, string> GroupCache { get; set; }

        /// <summary>
        /// Cached single group class for further related group queries
        /// </summary>
        private ManagementPackClass GroupClass { get; set; }

        /// <summary>
        /// Cached single derived class depth value for all future group queries
        /// </summary>
        private DerivedClassTraversalDepth GroupDerivedClassDepth { get; set; }

        /// <summary>
        /// Cached single query opitons value for all future group queries
        /// </summary>
        private ObjectQueryOptions GroupQueryOptions { get; set; }

        /// <summary>
        /// Cached single relationship type for all future group queries
        /// </summary>
        private ManagementPackRelationship GroupRelationship { get; set; }

        /// <summary>
        /// Cached single traversal depth for all future group queries
        /// </summary>
        private TraversalDepth GroupTraversalDepth { get; set; }

        /// <summary>
        /// Flag to determine if related groups should be retrieved or not (default: true)
        /// </summary>
        private bool RetriveParentGroups { get; set; }

        // The management group @ the SCOM 12 Framework server
        private ManagementGroup ManagementGroup { get; set; }

        // The MomConnector @ the SCOM 12 Framework server
        private MonitoringConnector MonitoringConnector { get; set; }

        // Lock to coordinate access to SCOM SDK - DataAccess
        private readonly object m_lockSDKAccess = new object();

        #endregion

        #endregion

        /// <summary>
        /// Only stores the settings; no connection is made and the group and class caches stay null
        /// until the query-property initializers run.
        /// </summary>
        public ConnectorService2012Proxy(ConnectorService2012Settings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Builds an id/name pair for every resolution state that has both an id and a non-empty
        /// name. No SDK lock is taken. Without a connection, or when the state query times out,
        /// GetAlertResolutionStates yields null and the result is an empty array. Other errors are
        /// logged and whatever was added before the failure is returned, unless throwOnError is
        /// set.
        /// </summary>
        public KeyValuePair<Guid, string>[] GetAvailableAlertStates(bool throwOnError = false)
        {
            List<KeyValuePair<Guid, string>> availableAlertStates = new List<KeyValuePair<Guid, string>>();

            try
            {
                var alertStates = GetAlertResolutionStates(ManagementGroup);

                if (alertStates != null)
                {
                    foreach (var alertState in alertStates)
                    {
                        if (alertState.Id.HasValue && !string.IsNullOrEmpty(alertState.Name))
                        {
                            availableAlertStates.Add(new KeyValuePair<Guid, string>(alertState.Id.Value, alertState.Name));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // A bare throw keeps the original exception type and stack for callers that asked
                // for errors.
                if (throwOnError) throw;

                Logger.LogErrorFormat(
                             "An unexpected error while querying alert resolution states from SCOM. Exception: {0}",
                             Logger.FormatExceptionLogString(ex)
                             );
            }

            // Never returns null; an empty array stands for no states, no connection or a logged
            // failure.
            return availableAlertStates.ToArray();
        }

        #region PUBLIC METHODS

        #region LIFECYCLE

        // This method creates a new instance of MomConnector on the server and call it's initializaiton
        public void Initialize(string strConnectorName, ConnectorService.AccessCredentialsTypes accessCredentialsType, string strDomain, string strUsername, SecureString strPassword, ref ConnectorService.EventConnectorIDReceivedHandler onConnectorIDReceived)
        {
            // Can be called again at any time to reconnect; an existing connection is torn down
            // first inside the lock.
            Logger.LogInfo("(Re)Initializing connector service...");

            // Holding the lock for the whole sequence keeps PullAlerts and UpdateAlerts from using
            // a half-built connection. Uninitialize takes the same lock, which works here because
            // a thread may re-enter a monitor it already holds.
            lock (m_lockSDKAccess)
            {
                #region Validations

                // This check runs before any teardown, so a missing server name leaves a previous
                // connection untouched.
                if (String.IsNullOrEmpty(Settings.ServerName))
                {
                    throw new ConnectorInitializationException("The server name is null or empty. A valid name is required to initialize a connection to the SCOM server.");
                }

                #endregion

                // A previous connection is dropped when either the flag is set or a group is still
                // held; the group check also catches an earlier Initialize that failed after
                // connecting, since that path leaves IsInitialized false but the group set.
                if (IsInitialized || ManagementGroup != null)
                {
                    Logger.LogInfo("Connector service previously initialized. Uninitializing...");

                    Uninitialize();
                }

                try
                {
                    //Connect to MOM
                    Logger.LogInfo(string.Format("Attempting to connect to the management group on server '{0}'...", Settings.ServerName));

                    // Only CustomCredentials passes domain, user name and password; every other
                    // credentials type connects as the service's own account.
                    // ConnectToManagementGroup also stores the group and clears the tasks object
                    // itself.
                    if (accessCredentialsType == ConnectorService.AccessCredentialsTypes.CustomCredentials)
                    {
                        ManagementGroup = ConnectToManagementGroup(Settings.ServerName, ConnectorService.AccessCredentialsTypes.CustomCredentials, strDomain, strUsername, strPassword);
                    }
                    else
                    {
                        ManagementGroup = ConnectToManagementGroup(Settings.ServerName);
                    }

                    Logger.LogInfo(
                        string.Format(
                            "Successfully connected to the management group '{0}' on server '{1}'.",
                            ManagementGroup.Name,
                            Settings.ServerName
                            )
                        );

                    //Install Monitoring Connector
                    if (MonitoringConnector != null)
                    {
                        // The connector is resolved in four steps, each tried only while
                        // MonitoringConnector is still null: the instance already held, a lookup
                        // by Settings.ConnectorId, a lookup by name, and finally a fresh install.
                        // Name checks on a held or id-found connector ignore case.
                        if (MonitoringConnector.Name.Equals(strConnectorName, StringComparison.OrdinalIgnoreCase))
                        {
                            Logger.LogInfo("Using existing monitoring connector object instance.");
                        }
                        else
                        {
                            Logger.LogInfo("Existing monitoring connector object instance name does not match.");

                            DisposeMonitoringConnector();
                        }
                    }

                    if (MonitoringConnector == null)
                    {
                        // Guid.Empty means no id has been stored yet, so the id lookup is skipped
                        // and resolution goes straight to the name lookup.
                        if (!Settings.ConnectorId.Equals(Guid.Empty))
                        {
                            Logger.LogInfo(string.Format("Attempting to retrieve the configured monitoring connector instance with GUID '{0}'.", Settings.ConnectorId));

                            MonitoringConnector = GetMonitoringConnector(ManagementGroup, Settings.ConnectorId);

                            if (MonitoringConnector != null)
                            {
                                if (MonitoringConnector.Name.Equals(strConnectorName, StringComparison.OrdinalIgnoreCase))
                                {
                                    Logger.LogInfo("Monitoring connector object instance successfully retrieved.");
                                }
                                else
                                {
                                    Logger.LogInfo("Monitoring connector object instance successfully retrieved, but the name does not match.");

                                    // A connector found by id with another name is uninitialized
                                    // on the server through DisposeMonitoringConnector, not just
                                    // forgotten, before the lookup by name is tried.
                                    DisposeMonitoringConnector();
                                }
                            }
                        }
                    }

                    // Reached when there was no stored id, the id was not found
                    // (GetMonitoringConnector returns null for that) or the names differed.
                    if (MonitoringConnector == null)
                    {
                        Logger.LogInfo(string.Format("Attempting to retrieve the configured monitoring connector instance by name '{0}'.", strConnectorName));

                        // The lookup by name compares names with ==, so it is case-sensitive. On
                        // success the stored id is replaced and the callback lets the caller
                        // persist the new id; with an empty stored id this is how the id is first
                        // learned.
                        MonitoringConnector = GetMonitoringConnector(ManagementGroup, strConnectorName);

                        if (MonitoringConnector != null)
                        {
                            Settings.ConnectorId = MonitoringConnector.Id;

                            Logger.LogInfo(string.Format("Monitoring connector object instance successfully retrieved. New connector GUID is '{0}'", Settings.ConnectorId));

                            if (onConnectorIDReceived != null)
                            {
                                onConnectorIDReceived(Settings.ConnectorId);
                            }
                        }
                    }

                    // Only when neither lookup found a connector is a new one set up; that call
                    // may also set a one-shot alert bookmark from app settings.
                    if (MonitoringConnector == null)
                    {
                        Logger.LogInfo("Attempting to install a new monitoring connector...");

                        // If a connector with this name already exists, InstallMonitoringConnector
                        // falls back to looking it up by name and returns that one.
                        MonitoringConnector = InstallMonitoringConnector(ManagementGroup, strConnectorName);

                        if (MonitoringConnector != null)
                        {
                            Settings.ConnectorId = MonitoringConnector.Id;

                            Logger.LogInfo(
                                string.Format(
                                    "Monitoring connector with GUID '{0}' successfully installed.",
                                    Settings.ConnectorId
                                    )
                                );

                            if (onConnectorIDReceived != null)
                            {
                                onConnectorIDReceived(Settings.ConnectorId);
                            }
                        }
                    }

                    // InstallMonitoringConnector throws instead of returning null, so this check
                    // guards only against a null that somehow gets past the steps above.
                    if (MonitoringConnector == null)
                    {
                        throw new ConnectorInitializationException("No valid monitoring connector could be installed/retrieved.");
                    }

                    // An empty id here gets its own status, EmptyGuid, so callers can tell this
                    // case from other initialization errors.
                    if (Settings.ConnectorId.Equals(Guid.Empty))
                    {
                        throw new ConnectorInitializationException(
                            "The monitoring connector GUID is empty, and thus invalid.",
                            ServiceStatuses.EmptyGuid,
                            null
                            );
                    }

                    //Install a Subscription if none exists
                    if (ManagementGroup.ConnectorFramework.GetConnectorSubscriptions().Where(s => s.MonitoringConnectorId.Equals(Settings.ConnectorId)).Count() == 0)
                    {
                        // The subscription is created only when none of the group's connector
                        // subscriptions belongs to this connector id; an existing subscription is
                        // kept as it is, whatever its criteria.
                        Logger.LogInfo("No subscription has been found for this monitoring connector, attempting to create one...");
                        InstallSubscription(ManagementGroup, Settings.ConnectorId, Settings.SubscriptionName, Settings.SubscriptionDescription);
                        Logger.LogInfo("Monitoring connector subscription created successfully.");
                    }

                    //Initialize the Connector if required
                    if (!MonitoringConnector.Initialized)
                    {
                        // Server-side initialization is requested only for a connector not yet
                        // initialized, so reusing a running connector leaves its state as it is.
                        Logger.LogInfo("Attempting to initialize the monitoring connector...");

                        MonitoringConnector.Initialize();

                        Logger.LogInfo("Monitoring connector successfully initialized.");
                    }

                    // Check if the related SCOM groups should be retrieved or not
                    if (ConfigurationManager.AppSettings["RetrieveSCOMGroupsDisabled"] != null &&
                        ConfigurationManager.AppSettings["RetrieveSCOMGroupsDisabled"].Equals("1"))
                    {
                        // Only the exact value "1" disables group and class retrieval; a missing
                        // key or any other value, such as "true", keeps it on.
                        RetriveParentGroups = false;
                    }
                    else
                    {
                        RetriveParentGroups = true;
                    }

                    // Check if the alert history should be retrieved or not
                    if (ConfigurationManager.AppSettings["DisableAlertHistoryRetrieval"] != null &&
                        ConfigurationManager.AppSettings["DisableAlertHistoryRetrieval"].Equals("1"))
                    {
                        // Same rule as above: only "1" turns off the per-alert history query in
                        // PullAlerts.
                        DisableAlertHistoryRetrieval = true;
                    }
                    else
                    {
                        DisableAlertHistoryRetrieval = false;
                    }

                    //Mark as "Initialized" if everything above was successful
                    IsInitialized = true;
                }
                catch (ConnectorInitializationException e)
                {
                    // The three connector exception types are logged and rethrown unchanged so
                    // their status codes reach the caller.
                    Logger.LogError(e.Message);

                    throw;
                }
                catch (ConnectorInstallationException e)
                {
                    Logger.LogError(e.Message);

                    throw;
                }
                catch (SubscriptionCreationException e)
                {
                    Logger.LogError(e.Message);

                    throw;
                }
                catch (Exception e)
                {
                    // On any failure the group and connector already set are left in place with
                    // IsInitialized false; the next Initialize tears them down through the check
                    // at the start.
                    Logger.LogError(e.Message);

                    // Anything else, such as an SDK error from subscription lookup or connector
                    // initialization, is wrapped so callers only ever see the three connector
                    // exception types.
                    throw new ConnectorInitializationException("An unexpected error occurred while initializing the connector service.", e);
                }
            }

            Logger.LogInfo("Connector service successfully initialized.");
        }

        // This method disposes and performs cleanup of the already initialized MomConnector instance (if any)
        public void Uninitialize()
        {
            // Uninitializes the connector first, then disposes the group, all under the SDK lock.
            try
            {
                Logger.LogInfo("Uninitializing connector service...");

                // Both dispose helpers null their field in a finally block. If uninitializing the
                // connector throws, the group is not disposed and stays set, and IsInitialized
                // keeps its old value; a later Initialize then tries the teardown again.
                lock (m_lockSDKAccess)
                {
                    DisposeMonitoringConnector();

                    DisposeManagementGroup();

                    IsInitialized = false;
                }

                Logger.LogInfo("Connector service successfully uninitialized.");
            }
            catch (ConnectorInitializationException e)
            {
                // The dispose helpers already wrap their errors as
                // ConnectorInitializationException, so those pass through unchanged.
                Logger.LogError(e.Message);

                throw;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);

                // Any other error is wrapped so callers only have to catch
                // ConnectorInitializationException.
                throw new ConnectorInitializationException(
                    "An unexpected error occurred while uninitializing the connector service.",
                    e
                    );
            }
        }

        #endregion

        #region PULLING AND UPDATING ALERTS

        // Pulling new Alerts from SCOM... separated to new and updated alerts
        // onForwardNewAlerts is called only if new alerts found
        // onForwardUpdatedAlerts is called only if updated alerts found
        // This function returns the number of alerts processed
        public int PullAlerts(ref ConnectorService.EventForwardAlerts onForwardNewAlerts, ref ConnectorService.EventForwardAlerts onForwardUpdatedAlerts)
        {
            // Concurrent bags because the parallel conversion loop below adds to them from several
            // threads at once.
            ConcurrentBag<AlertOpsMgr2012> listInternalNewAlerts;
            ConcurrentBag<AlertOpsMgr2012> listInternalUpdatedAlerts;
            ConcurrentBag<ConnectorMonitoringAlert> listAlertProcessingError;
            ReadOnlyCollection<ConnectorMonitoringAlert> listRetrievedAlerts;
            int totalAlerts = 0;

            try
            {
                // The lock is held for the whole pull, the forwarding callbacks included, so an
                // update or reinitialization from another thread waits until forwarding finishes.
                // Initialize must have succeeded first: with no connector the call below fails and
                // the error is wrapped at the end.
                lock (m_lockSDKAccess)
                {
                    Logger.LogDebug("Attempting to pull new alerts now..");

                    // MaxAlertsAtOnce of zero or less means no limit. Example: 0 with no bookmark
                    // calls GetMonitoringAlerts(); 500 with a bookmark calls
                    // GetMonitoringAlerts(bookmark, 500).
                    if (Settings.MaxAlertsAtOnce <= 0)
                    {
                        if (AlertBookmark == null)
                        {
                            listRetrievedAlerts = MonitoringConnector.GetMonitoringAlerts();
                        }
                        else
                        {
                            listRetrievedAlerts = MonitoringConnector.GetMonitoringAlerts((DateTime)AlertBookmark);
                        }
                    }
                    else
                    {
                        if (AlertBookmark == null)
                        {
                            listRetrievedAlerts = MonitoringConnector.GetMonitoringAlerts(Settings.MaxAlertsAtOnce);
                        }
                        else
                        {
                            listRetrievedAlerts = MonitoringConnector.GetMonitoringAlerts((DateTime)AlertBookmark, Settings.MaxAlertsAtOnce);
                        }
                    }

                    // The bookmark applies once. It is cleared only after retrieval returns, so a
                    // failed retrieval keeps it for the next pull, and only the first successful
                    // pull after an install uses it.
                    AlertBookmark = null;

                    // With nothing retrieved, neither callback is called and 0 is returned.
                    if (listRetrievedAlerts.Count == 0)
                    {
                        Logger.LogDebug("Alerts pulled but nothing retrieved from the SCOM-CF.");

                        return totalAlerts;
                    }

                    Logger.LogInfo(String.Format("Alerts pulled. Retrieved alerts: {0}", listRetrievedAlerts.Count));

                    // The returned count is the number retrieved, not the number forwarded; null
                    // entries and alerts that fail conversion are counted too.
                    totalAlerts = listRetrievedAlerts.Count;

                    #region Convert to Internal Objects

                    listInternalNewAlerts = new ConcurrentBag<AlertOpsMgr2012>();
                    listInternalUpdatedAlerts = new ConcurrentBag<AlertOpsMgr2012>();
                    listAlertProcessingError = new ConcurrentBag<ConnectorMonitoringAlert>();

                    // Perform parallel processing of alerts
                    Parallel.ForEach<ConnectorMonitoringAlert>(listRetrievedAlerts, (monitoringAlert) =>
                    {
                        try
                        {
                            // A null entry is counted in the total but lands in neither bag and is
                            // never acknowledged.
                            if (monitoringAlert == null)
                            {
                                return;
                            }

                            // The internal object is filled from the retrieved alert before
                            // groups, classes and history are added to it.
                            AlertOpsMgr2012 newAlertOpsMgr = new AlertOpsMgr2012();
                            newAlertOpsMgr.ParseFromAlertObject(monitoringAlert, newAlertOpsMgr);

                            #region Group and Class Retrieval

                            // Retrieve related groups if configured
                            if (RetriveParentGroups)
                            {
                                // Groups and classes are both controlled by the group flag. Each
                                // yields null on error, an empty string when nothing is found, or
                                // semicolon-wrapped names, and each is cached per monitoring
                                // object for the configured minutes.
                                newAlertOpsMgr.Groups = GetRelatedInstanceGroups(monitoringAlert);

                                // Retrieve Classes
                                newAlertOpsMgr.Classes = GetClasses(monitoringAlert);
                            }

                            #endregion

                            #region Alert History

                            // Retrieve the Alert History
                            if (!DisableAlertHistoryRetrieval)
                            {
                                // One history query per alert, issued from inside the parallel
                                // loop; the app setting read in Initialize switches it off.
                                Logger.LogDebug(
                                    string.Format(
                                        "Retrieving the alert history of the following alert: {0}",
                                        monitoringAlert.Id
                                        )
                                    );

                                newAlertOpsMgr.ParseAlertHistoryFromArray(
                                    monitoringAlert.GetMonitoringAlertHistory().ToArray()
                                );
                            }

                            #endregion

                            #region New or Updated

                            //Check if this alert already exists in the internal database
                            bool bIsNewAlert = true; //Default is yes

                            Logger.LogDebug(
                                string.Format(
                                    "Checking for existing tracking entry to determine type of alert '{0}'.",
                                    newAlertOpsMgr.AlertId
                                    )
                                );

                            if (newAlertOpsMgr != null)
                            {
                                try
                                {
                                    // TrackAlert reports whether the alert id is new and is given
                                    // the last-modified time and whether the alert is still open.
                                    // If it throws, the flag keeps its default of true and the
                                    // alert is forwarded as new.
                                    bIsNewAlert = SCOMDataManager.TrackAlert(
                                        newAlertOpsMgr.AlertId,
                                        newAlertOpsMgr.TimeLastModified,
                                        !newAlertOpsMgr.IsResolved);
                                }
                                catch (Exception ex)
                                {
                                    Logger.LogError(
                                        string.Format(
                                            "Error while checking tracking entry for alert '{0}'. Exception: {1}",
                                            newAlertOpsMgr.AlertId,
                                            Logger.FormatExceptionLogString(ex)
                                            )
                                        );
                                }
                            }

                            // The alert type set here is what UpdateAlerts later checks when the
                            // same objects come back as updates.
                            if (bIsNewAlert)
                            {
                                //Flag the alert as new
                                newAlertOpsMgr.AlertType = AlertOpsMgr.AlertTypes.New;

                                //Add the new alert to the internal collection
                                listInternalNewAlerts.Add(newAlertOpsMgr);

                                Logger.LogDebug(
                                    string.Format(
                                        "The alert will be processed as a new alert: {0}",
                                        newAlertOpsMgr.AlertId
                                        )
                                    );
                            }
                            else
                            {
                                //Flag this alert as an alert update
                                newAlertOpsMgr.AlertType = AlertOpsMgr.AlertTypes.Update;

                                //Add the alert update to the collection
                                listInternalUpdatedAlerts.Add(newAlertOpsMgr);

                                Logger.LogDebug(
                                    string.Format(
                                        "The alert will be processed as an old alert: {0}",
                                        newAlertOpsMgr.AlertId
                                        )
                                    );
                            }
                        }
                        #endregion
                        catch (Exception ex)
                        {
                            // The failed alert is logged and queued for acknowledgement below, so
                            // the error does not affect the others.
                            Logger.LogErrorFormat(
                                "Error while converting alert to internal object. Monitoring Alert ID: {0} | Exception: {1}",
                                monitoringAlert.Id,
                                Logger.FormatExceptionLogString(ex)
                            );

                            listAlertProcessingError.Add(monitoringAlert);
                        }
                    });

                    // Alerts that failed conversion are acknowledged with the same call used for
                    // forwarded alerts. A failure of that call is only logged, so forwarding of
                    // the converted alerts still goes ahead.
                    if (listAlertProcessingError.Count > 0)
                    {
                        Logger.LogWarnFormat("Processing errors for {0} alerts have occured.", listAlertProcessingError.Count);

                        try
                        {
                            Logger.LogDebugFormat("Attempting to acknowledge {0} alert(s) which could not be processed.", listAlertProcessingError.Count);

                            // The whole bag is acknowledged in one call.
                            MonitoringConnector.AcknowledgeMonitoringAlerts(listAlertProcessingError.ToArray());

                            Logger.LogDebugFormat("{0} alert(s) successfully acknowledged.", listAlertProcessingError.Count);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogErrorFormat("An unexpected error occurred while trying to acknowledge one or more alert(s) in SCOM: {0}", Logger.FormatExceptionLogString(ex));
                        }
                    }

                    Logger.LogInfo("Alerts converted to internal objects.");
                    Logger.LogInfo(string.Format("New alerts: {0}", listInternalNewAlerts.Count));
                    Logger.LogInfo(string.Format("Alert updates: {0}", listInternalUpdatedAlerts.Count));

                    #endregion

                    #region Acknowledge in SCOM

                    // Track the alerts that need to be acknowledged
                    List<ConnectorMonitoringAlert> listTrackAlertToAcknowledge = new List<ConnectorMonitoringAlert>();
                    // Collects every alert that was forwarded and acknowledged, new and updated,
                    // for the final count.
                    List<ConnectorMonitoringAlert> listTrackTracedAlerts = new List<ConnectorMonitoringAlert>();

                    // Acknowledge in SCOM (if there are any new alerts)
                    if (onForwardNewAlerts != null && listInternalNewAlerts.Count > 0)
                    {
                        // The callback must return an AlertOpsMgr2012[] holding the alerts it
                        // handled; only those are acknowledged. Each is matched back to its
                        // retrieved alert by id with Single, which needs exactly one match.
                        // Example: 5 new alerts, callback returns 3, so 3 are acknowledged and 2
                        // stay unacknowledged.
                        var processedNewAlerts = onForwardNewAlerts(listInternalNewAlerts.ToArray()) as AlertOpsMgr2012[];
                        listTrackAlertToAcknowledge.AddRange(
                            processedNewAlerts.Select(forwardedAlert => listRetrievedAlerts.Single(a => a.Id.Equals(forwardedAlert.AlertId)))
                        );

                        if (listTrackAlertToAcknowledge.Count > 0)
                        {
                            try
                            {
                                Logger.LogDebug(string.Format("Attempting to acknowledge {0} new alert(s).", listTrackAlertToAcknowledge.Count));
                                // https://docs.microsoft.com/en-us/dotnet/api/microsoft.enterprisemanagement.connectorframework.monitoringconnector.acknowledgealerts?view=scom-2019
                                MonitoringConnector.AcknowledgeMonitoringAlerts(listTrackAlertToAcknowledge);

                                Logger.LogDebug(string.Format("{0} new alert(s) successfully acknowledged.", listTrackAlertToAcknowledge.Count));
                            }
                            catch (Exception ex)
                            {
                                // A failed acknowledgement aborts the pull, so updates are not
                                // forwarded this round. The outer catch wraps this exception once
                                // more as ConnectorServiceOperationException.
                                throw new ConnectorServiceAlertAcknowledgementException(
                                    "An unexpected error occurred while trying to acknowledge one or more alert(s) in SCOM.",
                                    ex
                                    );
                            }
                        }
                    }

                    // The acknowledged new alerts move to the traced list and the working list is
                    // emptied so it can be reused for updates.
                    listTrackTracedAlerts.AddRange(listTrackAlertToAcknowledge);
                    listTrackAlertToAcknowledge.Clear();

                    // Acknowledge in SCOM (if there are any updated alerts)
                    if (onForwardUpdatedAlerts != null && listInternalUpdatedAlerts.Count > 0)
                    {
                        // Same contract as the new-alert callback: only the returned alerts are
                        // matched back by id and acknowledged.
                        var processedAlertUpdates = onForwardUpdatedAlerts(listInternalUpdatedAlerts.ToArray()) as AlertOpsMgr2012[];
                        listTrackAlertToAcknowledge.AddRange(processedAlertUpdates.Select(forwardedAlert => listRetrievedAlerts.Single(a => a.Id.Equals(forwardedAlert.AlertId))));

                        if (listTrackAlertToAcknowledge.Count > 0)
                        {
                            try
                            {
                                Logger.LogDebug(String.Format("Attempting to acknowledge {0} alert update(s).", listTrackAlertToAcknowledge.Count));

                                // https://docs.microsoft.com/en-us/dotnet/api/microsoft.enterprisemanagement.connectorframework.monitoringconnector.acknowledgealerts?view=scom-2019
                                MonitoringConnector.AcknowledgeMonitoringAlerts(listTrackAlertToAcknowledge);

                                Logger.LogDebug(String.Format("{0} alert update(s) successfully acknowledged.", listTrackAlertToAcknowledge.Count));

                                // Tracking entries are removed for resolved updates only after
                                // their acknowledgement succeeded. A failed removal is logged per
                                // alert and does not stop the rest.
                                foreach (AlertOpsMgr2012 updatedAlert in processedAlertUpdates)
                                {
                                    if (updatedAlert != null && updatedAlert.IsResolved)
                                    {
                                        //Alert is resolved... we can remove the alert tracking info since there are to updates expected
                                        Logger.LogDebug(
                                            string.Format(
                                                "Removing tracking entry for alert '{0}' because it was resolved.",
                                                updatedAlert.AlertId
                                                )
                                            );

                                        try
                                        {
                                            SCOMDataManager.RemoveAlert(updatedAlert.AlertId);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.LogError(
                                                string.Format(
                                                    "Error while removing tracking entry for alert '{0}'. Exception: {1}",
                                                    updatedAlert.AlertId,
                                                    Logger.FormatExceptionLogString(ex)
                                                    )
                                                );
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                throw new ConnectorServiceAlertAcknowledgementException(
                                    "An unexpected error occurred while trying to acknowledge one or more alert(s) in SCOM.",
                                    ex
                                    );
                            }
                        }
                    }

                    // Example: 10 retrieved, 4 new and 3 updates returned by the callbacks and
                    // acknowledged, so the log reads 7 of 10.
                    listTrackTracedAlerts.AddRange(listTrackAlertToAcknowledge);

                    Logger.LogInfo(
                        String.Format(
                            "{0} of {1} retrieved alerts successfully forwarded to Enterprise Alert.",
                            listTrackTracedAlerts.Count,
                            totalAlerts
                            )
                        );

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Every error in the pull, the acknowledgement exception included, surfaces as
                // ConnectorServiceOperationException with the cause as inner exception.
                throw new ConnectorServiceOperationException(
                    "Unexpected error while attempting to pull alerts from SCOM, please evaluate the inner exception.",
                    ex
                    );
            }

            // Same value as the retrieved count set above, or 0 when nothing came back.
            return totalAlerts;
        }

        // This method looks for the alert by its id and updates some of its modifiable properties / modifies the resolution state
        public void UpdateAlerts(AlertOpsMgr[] arrayAlerts, ref ConnectorService.EventHandlerAlertUpdateResultHandler onAlertUpdateSuccessful, ref ConnectorService.EventHandlerAlertUpdateResultHandler onAlertUpdateFailed)
        {
            // Loads the SCOM alerts named by the given updates in one query, changes each one
            // according to its ticket data, commits it with an annotation, and then reports every
            // input as updated or failed. Everything runs under the SDK lock, and any error
            // outside the per-alert handling is wrapped as ConnectorServiceOperationException.
            try
            {
                lock (m_lockSDKAccess)
                {
                    // Null or empty input returns at once and neither callback is called.
                    if (arrayAlerts == null || arrayAlerts.Length == 0)
                    {
                        Logger.LogDebug("No alerts to update.");
                        return;
                    }

                    #region Read Alerts

                    Logger.LogInfo(String.Format("Attempting to update {0} alert(s).", arrayAlerts.Length));

                    // The array passed in must really be an AlertOpsMgr2012[] at runtime;
                    // otherwise the cast throws and the error is wrapped by the outer catch.
                    AlertOpsMgr2012[] arrayAlertUpdates = (AlertOpsMgr2012[])arrayAlerts;

                    List<MonitoringAlert> listMonitoringAlerts = new List<MonitoringAlert>();

                    // Create the monitoring reader
                    StringBuilder sbQueryCriteria = new StringBuilder("Id IN (");

                    // Counts ids written so far so that commas go only between them. Example: ids
                    // g1 and g2 produce Id IN ('g1', 'g2'); a repeated id is listed twice.
                    int i = 0;

                    //Create the criteria and determine the last modified timestamp
                    DateTime dLastModifiedTimestamp = DateTime.MaxValue;

                    foreach (AlertOpsMgr2012 alertUpdate in arrayAlertUpdates)
                    {
                        // Keeps the earliest TimeLastModified among the updates; DateTime.MaxValue
                        // remains only if no update has an earlier time.
                        if (alertUpdate.TimeLastModified.CompareTo(dLastModifiedTimestamp) < 0)
                        {
                            dLastModifiedTimestamp = alertUpdate.TimeLastModified;
                        }

                        if (i > 0)
                        {
                            sbQueryCriteria.Append(", ");
                        }

                        sbQueryCriteria.Append("'");
                        sbQueryCriteria.Append(alertUpdate.AlertId.ToString());
                        sbQueryCriteria.Append("'");

                        i++;
                    }

                    sbQueryCriteria.Append(")");

                    MonitoringAlertCriteria arrayCriteria = new MonitoringAlertCriteria(sbQueryCriteria.ToString());

                    DateTime? dtLastModified;

                    // Either extreme becomes null. Example: updates whose times are all
                    // default(DateTime), which is MinValue, give null.
                    if (dLastModifiedTimestamp.CompareTo(DateTime.MaxValue) != 0 && dLastModifiedTimestamp.CompareTo(DateTime.MinValue) != 0)
                    {
                        dtLastModified = dLastModifiedTimestamp;
                    }
                    else
                    {
                        dtLastModified = null;
                    }

                    Logger.LogDebug(
                        string.Format(
                            "Retrieving alerts to update from SCOM with this query criteria is {0} and this LastModified timestamp '{1}'...",
                            arrayCriteria.Criteria,
                            dtLastModified
                            )
                        );

                    // The reader gets only the id criteria and a null time, so every alert
                    // matching an id is read whatever its modification time. Ids not found in SCOM
                    // are simply missing from the list and end up reported as failed.
                    using (MonitoringAlertReader monitoringReader = ManagementGroup.OperationalData.GetMonitoringAlertReader(arrayCriteria, (DateTime?)null))
                    {
                        // The reader's buffer is changed only when MaxAlertsAtOnce is above 100;
                        // otherwise the reader's own default is kept.
                        if (Settings.MaxAlertsAtOnce > 100)
                            monitoringReader.BufferSize = Settings.MaxAlertsAtOnce;

                        while (monitoringReader.Read())
                        {
                            listMonitoringAlerts.Add(monitoringReader.GetMonitoringAlert());
                        }
                    }

                    Logger.LogDebug(
                        string.Format("Retrieved {0} alerts from SCOM which will now be updated..", listMonitoringAlerts.Count)
                        );

                    #endregion

                    List<Guid> listSuccessfulUpdatedAlertIds = new List<Guid>();

                    //Prepare the alert resolution states if required.
                    MonitoringAlertResolutionState stateAcknowleded = null;
                    MonitoringAlertResolutionState stateResolved = null;

                    // Resolution states are fetched only when at least one alert was found and a
                    // status change is enabled for acknowledged or resolved tickets.
                    if (listMonitoringAlerts != null && listMonitoringAlerts.Count > 0)
                    {
                        // A fetch failure, or a timeout that yields null, leaves both states null.
                        // Owner and ticket id changes still apply; only the resolution-state
                        // change is skipped.
                        if (Settings.ChangeStatusOnAcknowleded || Settings.ChangeStatusOnResolved)
                        {
                            try
                            {
                                var alertStates = GetAlertResolutionStates(ManagementGroup);

                                if (alertStates != null)
                                {
                                    // A configured Guid.Empty, or an id not among the server's
                                    // states, leaves that state null, so that status never changes
                                    // the resolution state.
                                    if (Settings.StatusForAcknowleded != Guid.Empty) stateAcknowleded = alertStates.FirstOrDefault(s => s.Id.Equals(Settings.StatusForAcknowleded));
                                    if (Settings.StatusForResolved != Guid.Empty) stateResolved = alertStates.FirstOrDefault(s => s.Id.Equals(Settings.StatusForResolved));
                                }
                            }
                            catch(Exception ex)
                            {
                                Logger.LogErrorFormat("An unexpected error while querying alert resolution states from SCOM. Exception: {0}", Logger.FormatExceptionLogString(ex));
                            }
                        }
                    }
                    
                    #region Update Alerts

                    foreach (MonitoringAlert monitoringAlert in listMonitoringAlerts)
                    {
                        try
                        {
                            // Single needs each SCOM alert id to appear exactly once in the input;
                            // a repeated id throws here, is caught below, and the alert is
                            // reported as failed.
                            var sourceUpdate = arrayAlertUpdates.Single(a => a.AlertId.Equals(monitoringAlert.Id));

                            // Skipped inputs are not added to the success list, so they are
                            // reported through the failure callback.
                            if (
                                sourceUpdate.AlertType != AlertOpsMgr.AlertTypes.Update ||
                                sourceUpdate.UpdateData == null)
                            {
                                Logger.LogWarn(
                                    string.Format(
                                        "The following internal alert is no alert update {0}",
                                        sourceUpdate.AlertId
                                        )
                                    );

                                continue;
                            }

                            Logger.LogDebugFormat("Updating OM alert with ID {0} ...", monitoringAlert.Id);

                            //Set the alert properties to their new state

                            #region Annotation

                            if (sourceUpdate.TicketNotificationType == "TicketAnnotation")
                            {
                                //This is a special case: An annotation, which is a 3rd party update, in that case, we can only 
                                //attach the new information to the alert as a comment, nothing else
                                if (string.IsNullOrWhiteSpace(sourceUpdate.TicketAnnotationText))
                                {
                                    // An annotation update without text is skipped and likewise
                                    // reported as failed.
                                    Logger.LogWarnFormat("No annotation found for alert with ID {0} ...", monitoringAlert.Id);
                                    continue;
                                }

                                // Carriage returns are dropped and line feeds become spaces.
                                // Example: "a\r\nb" becomes "a b".
                                sourceUpdate.UpdateData.Annotation = sourceUpdate.TicketAnnotationText.Replace("\r", "").Replace("\n", " ");

                                // A non-empty user name is put in front, giving "user: text".
                                if (!string.IsNullOrEmpty(sourceUpdate.TicketAnnotationUser))
                                    sourceUpdate.UpdateData.Annotation = string.Format("{0}: {1}", sourceUpdate.TicketAnnotationUser, sourceUpdate.UpdateData.Annotation);
                            }
                            #endregion

                            else
                            {
                                #region Acknowledge

                                // Ticket statuses are compared as exact, case-sensitive strings.
                                // Any other status changes no alert field, but the annotation is
                                // still committed below.
                                if (sourceUpdate.TicketStatus == "acknowledged" ||
                                sourceUpdate.TicketStatus == "accepted")
                                {
                                    //Acknowledged (or Accepted)
                                    if (Settings.ChangeStatusOnAcknowleded)
                                    {
                                        //Change Owner
                                        if (monitoringAlert.Owner != sourceUpdate.UpdateData.Owner)
                                        {
                                            // The owner is copied only when the setting for
                                            // acknowledged tickets is on and the values differ.
                                            Logger.LogDebugFormat("Owner: {0} -> {1}", monitoringAlert.Owner, sourceUpdate.UpdateData.Owner);
                                            monitoringAlert.Owner = sourceUpdate.UpdateData.Owner;
                                        }

                                        //Change State
                                        if (stateAcknowleded != null)
                                        {
                                            // The resolution state changes only when the
                                            // configured state was found on the server.
                                            Logger.LogDebugFormat(
                                                "Resolution State: {0} -> {1} ({2})",
                                                monitoringAlert.ResolutionState,
                                                stateAcknowleded.ResolutionState,
                                                stateAcknowleded.Name
                                                );

                                            monitoringAlert.ResolutionState = stateAcknowleded.ResolutionState;
                                        }

                                        //Set the TicketId if required
                                        //See https://docs.microsoft.com/en-us/previous-versions/system-center/developer/dd703359(v%3dmsdn.10)
                                        if (string.IsNullOrEmpty(monitoringAlert.TicketId) &&
                                            !string.IsNullOrEmpty(sourceUpdate.TicketId))
                                        {
                                            // A ticket id already present in SCOM is never
                                            // overwritten; it is set only when empty there and
                                            // present in the update.
                                            Logger.LogDebugFormat("Ticket ID: {0} -> {1}", monitoringAlert.TicketId, sourceUpdate.TicketId);
                                            monitoringAlert.TicketId = sourceUpdate.TicketId;
                                        }
                                    }
                                }
                                #endregion

                                #region Resolved

                                else if (sourceUpdate.TicketStatus == "resolved" ||
                                    sourceUpdate.TicketStatus == "closed")
                                {
                                    //Resolved (or Closed)
                                    if (Settings.ChangeStatusOnResolved)
                                    {
                                        //Change Owner
                                        if (monitoringAlert.Owner != sourceUpdate.UpdateData.Owner)
                                        {
                                            // Resolved or closed tickets follow the same three
                                            // steps, owner, state and ticket id, gated by the
                                            // setting for resolved tickets and using the resolved
                                            // state.
                                            Logger.LogDebugFormat("Owner: {0} -> {1}", monitoringAlert.Owner, sourceUpdate.UpdateData.Owner);
                                            monitoringAlert.Owner = sourceUpdate.UpdateData.Owner;
                                        }

                                        //Change State
                                        if (stateResolved != null)
                                        {
                                            Logger.LogDebugFormat(
                                                "Resolution State: {0} -> {1} ({2})",
                                                monitoringAlert.ResolutionState,
                                                stateResolved.ResolutionState,
                                                stateResolved.Name
                                                );

                                            monitoringAlert.ResolutionState = stateResolved.ResolutionState;
                                        }

                                        //Set the TicketId if required
                                        //See https://docs.microsoft.com/en-us/previous-versions/system-center/developer/dd703359(v%3dmsdn.10)
                                        if (string.IsNullOrEmpty(monitoringAlert.TicketId) &&
                                            !string.IsNullOrEmpty(sourceUpdate.TicketId))
                                        {
                                            Logger.LogDebugFormat("Ticket ID: {0} -> {1}", monitoringAlert.TicketId, sourceUpdate.TicketId);
                                            monitoringAlert.TicketId = sourceUpdate.TicketId;
                                        }
                                    }
                                }
                                #endregion
                            }

                            #region Commit Changed Alert
                            Logger.LogDebugFormat("New annotation: {0}", sourceUpdate.UpdateData.Annotation);

                            string annotation = sourceUpdate.UpdateData.Annotation;

                            // An annotation longer than MaxAnnotationLength is cut so that it ends
                            // with "...". Example: maximum 10 and 15 characters keep the first 7
                            // and append "...", 10 in total.
                            if (annotation.Length > Settings.MaxAnnotationLength)
                            {
                                if (annotation.Length > 3)
                                {
                                    annotation = string.Format("{0}...", annotation.Substring(0, Settings.MaxAnnotationLength - 3));
                                }
                                else
                                {
                                    annotation = string.Format("{0}", annotation.Substring(0, Settings.MaxAnnotationLength));
                                }
                            }

                            Logger.LogDebug("Commiting updated alert to the server...");

                            // The annotation is stored as the update comment and the connector is
                            // passed as the source of the change; only after this returns is the
                            // alert counted as updated.
                            monitoringAlert.Update(annotation, MonitoringConnector);

                            //Track all alerts that have been updated successfully
                            listSuccessfulUpdatedAlertIds.Add(monitoringAlert.Id);

                            Logger.LogInfo(string.Format("Alert {0} has been updated successfully.", monitoringAlert.Id));
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged with an alert summary; the alert is left out of
                            // the success list and so reported as failed.
                            Logger.LogErrorFormat(
                                "An unexpected error occurred while trying to update this alert in SCOM: {0} | Exception: {1}",
                                ConnectorService.GetAlertSummaryString(
                                    monitoringAlert.Id,
                                    monitoringAlert.Description,
                                    monitoringAlert.TimeRaised,
                                    monitoringAlert.MonitoringObjectFullName
                                    ),
                                Logger.FormatExceptionLogString(ex)
                                );
                        }
                    }
                    #endregion

                    #region Event Call

                    //Raise an event for each alert that has been updated successfully.
                    if (onAlertUpdateSuccessful != null)
                    {
                        // The success callback gets the caller's own update object, matched by id,
                        // with an empty message.
                        foreach (var alertUpdateSuccessful in listSuccessfulUpdatedAlertIds)
                        {
                            var updatedAlert = arrayAlertUpdates.FirstOrDefault(a => a.AlertId.Equals(alertUpdateSuccessful));

                            if (updatedAlert != null)
                            {
                                onAlertUpdateSuccessful(updatedAlert, string.Empty);

                                // Uses the resolved flag of the caller's update object, not the
                                // state now stored in SCOM, to drop the tracking entry.
                                if (updatedAlert.IsResolved)
                                {
                                    //Alert is resolved... we can remove the alert tracking info since there are to updates expected
                                    Logger.LogDebug(
                                        string.Format(
                                            "Removing tracking entry for alert '{0}' because it was resolved.",
                                            updatedAlert.AlertId
                                            )
                                        );

                                    try
                                    {
                                        SCOMDataManager.RemoveAlert(updatedAlert.AlertId);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogError(
                                            string.Format(
                                                "Error while removing tracking entry for alert '{0}'. Exception: {1}",
                                                updatedAlert.AlertId,
                                                Logger.FormatExceptionLogString(ex)
                                                )
                                            );
                                    }
                                }
                            }
                        }
                    }

                    if (onAlertUpdateFailed != null)
                    {
                        // Every input whose id is not in the success list is reported as failed:
                        // skipped inputs, ids not found in SCOM and alerts whose update threw.
                        // Example: 3 inputs and 2 successful updates give one failure callback.
                        var alertUpdateFailed = arrayAlertUpdates.Where(a => Array.IndexOf(listSuccessfulUpdatedAlertIds.ToArray(), a.AlertId) == -1);

                        foreach (var failedAlert in alertUpdateFailed)
                        {
                            onAlertUpdateFailed(failedAlert, string.Empty);
                        }
                    }

                    #endregion

                }
            }
            catch(Exception ex)
            {
                // Errors outside the per-alert handling, such as the cast or the reader, end the
                // call with no callbacks at all.
                throw new ConnectorServiceOperationException("Unexpected error while attempting to update alerts in SCOM, please evaluate the inner exception.", ex);
            }
        }

        #endregion
        #endregion

        #region PRIVATE METHODS

        #region SCOM ENTITY PARSING

        /// <summary>
        /// Builds the class names for an alert: its own class, taken from the alert's ClassId, plus
        /// its parent classes, cached by monitoring object id. Returns null for a null alert or on
        /// any error, which is not cached, an empty string when the class is not found, which is
        /// cached, or ";A;B;" otherwise.
        /// </summary>
        private string GetClasses(ConnectorMonitoringAlert monitoringAlert)
        {
            // Called from the parallel loop in PullAlerts, so the cache is read without a lock and
            // only written under one.
            if (monitoringAlert == null) return null;

            try
            {
                Logger.LogDebugFormat("Getting base classes for alert (ID: {0} | Monitoring Object ID: {1})...", monitoringAlert.Id, monitoringAlert.MonitoringObjectId);

                Guid objid = monitoringAlert.MonitoringObjectId;

                // A null result counts as a miss. Before InitializeClassQueryProperties has run
                // the cache is null, this line throws, and the catch below returns null.
                string classes = ClassCache[objid];

                if (classes != null)
                {
                    if (Logger.IsDebugLogging)
                    {
                        Logger.LogDebugFormat(
                            "Returning cached result for monitoring object (ID: {0}) because it was already queried within the last {1} minutes...",
                            objid, ClassCache.CachingTime.TotalMinutes
                            );

                        Logger.LogDebugFormat("Base Classes: {0}", classes);
                    }

                    return classes;
                }

                Logger.LogDebugFormat("Querying class for monitoring object with id '{0}'...", objid);

                // Get the monitoring object
                ManagementPackClass mpClass = ManagementGroup
                    .EntityTypes
                    .GetClass(monitoringAlert.ClassId);

                // A class that cannot be found is cached as an empty string, so the lookup is not
                // repeated until the entry expires.
                if (mpClass == null)
                {
                    Logger.LogDebugFormat("No class for monitoring object with id '{0}' found.", objid);

                    lock (ClassCache)
                    {
                        AddToCache(ClassCache, objid, String.Empty);
                    }

                    return string.Empty;
                }

                List<string> listClasses = new List<string>();

                // Display strings are always requested in this fixed language, while the
                // connection itself uses the thread's culture.
                var languageCode = "ENU";

                Logger.LogDebugFormat(
                    "Language Code: {0}", languageCode
                    );

                var strClassDisplayName = GetClassString(mpClass, languageCode);

                if (!string.IsNullOrWhiteSpace(strClassDisplayName))
                {
                    listClasses.Add(strClassDisplayName);
                }

                // Query the class and all base classes

                Logger.LogDebugFormat(
                    "Querying base classes for monitoring object with id '{0}' and class '{1}'...",
                    objid, mpClass.DisplayName
                    );

                // Uses the depth and relationship set by InitializeClassQueryProperties; until
                // that runs, these hold their default values.
                var classDerivedClass = mpClass.GetParentClasses(ClassDerivedClassDepth, ClassRelationship, ClassTraversalDepth);

                if (classDerivedClass != null && classDerivedClass.Count > 0)
                {
                    foreach (var derivedClass in classDerivedClass)
                    {
                        if (derivedClass == null)
                        {
                            continue;
                        }

                        var strDerivedClassDisplayName = GetClassString(derivedClass, languageCode);

                        if (!string.IsNullOrWhiteSpace(strDerivedClassDisplayName))
                        {
                            listClasses.Add(strDerivedClassDisplayName);
                        }
                    }
                }

                string strClasses;

                if (listClasses.Count > 0)
                {
                    // Repeated names are removed and every name, first and last included, ends up
                    // enclosed by semicolons. Example: Windows Computer, Computer, Computer gives
                    // ";Windows Computer;Computer;".
                    strClasses = String.Format(";{0};", String.Join(";", listClasses.Distinct()));
                }
                else
                {
                    strClasses = String.Empty;
                }

                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebugFormat("{0} classes recursively found for monitoring object with id '{1}'.", listClasses.Count, objid);
                    Logger.LogDebugFormat("Classes: {0}", strClasses);
                }

                // Two threads may query the same object at the same time; AddToCache overwrites an
                // existing key instead of failing.
                lock (ClassCache)
                {
                    AddToCache(ClassCache, objid, strClasses);
                }

                return strClasses;
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Error retrieving base classes. Exception: {0}", Logger.FormatExceptionLogString(e));

                // Errors are not cached, so the next alert for this object queries again.
                return null;
            }
        }

        /// <summary>
        /// Returns the class's display string in the given language, or null when there is none or
        /// it is blank, and the caller then drops it. Any exception falls back to the class's
        /// DisplayName property.
        /// </summary>
        private string GetClassString(ManagementPackClass monitoringObjectClass, string strLanguageCode)
        {
            try
            {
                ManagementPackDisplayString clsMPDisplayName = monitoringObjectClass.GetDisplayString(strLanguageCode);

                // A null here leaves the class out of the result instead of falling back to
                // DisplayName.
                if (clsMPDisplayName == null ||  string.IsNullOrWhiteSpace(clsMPDisplayName.Name)) return null;

                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebugFormat(
                         "Name: {0} | Instance Name: {1} | Identifier: {2}",
                         clsMPDisplayName.Name,
                         clsMPDisplayName.InstanceName,
                         clsMPDisplayName.Identifier
                         );
                }

                return clsMPDisplayName.Name;
            }
            catch (Exception)
            {
                // Only the exception path falls back, so a class with no string in the language
                // but no error is still skipped.
                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebugFormat(
                         "Name: {0} | Display Name: {3} | Instance Name: {1} | Identifier: {2}",
                         monitoringObjectClass.Name,
                         monitoringObjectClass.InstanceName,
                         monitoringObjectClass.Identifier,
                         monitoringObjectClass.DisplayName
                         );
                }

                return monitoringObjectClass.DisplayName;
            }
        }

        /// <summary>
        /// Turns configuration numbers into class query settings and a new class cache. Only the
        /// value 2 selects Recursive; anything else selects None or OneLevel. Example: (30, 2, 1)
        /// gives a 30-minute cache, recursive derived classes and one-level traversal. Errors are
        /// logged, not thrown.
        /// </summary>
        public void InitializeClassQueryProperties(
            int classCacheDuration,
            int classDerivedClassDepth,
            int classTraversalDepth
            )
        {
            try
            {
                Logger.LogDebug("Initializing class query properties...");

                // The duration is in minutes; a zero duration gives a zero time-to-live for the
                // cache.
                TimeSpan ttlCache = TimeSpan.FromMinutes(classCacheDuration);

                // Like the traversal depth below, only 2 means recursive, so 1, 0 or any other
                // number give the non-recursive choice.
                DerivedClassTraversalDepth intClassDerivedClassDepth = (classDerivedClassDepth == 2) ?
                    DerivedClassTraversalDepth.Recursive : DerivedClassTraversalDepth.None;

                TraversalDepth intClassTraversalDepth = (classTraversalDepth == 2) ?
                    TraversalDepth.Recursive : TraversalDepth.OneLevel;

                Logger.LogDebugFormat(
                    "Cache Duration: {0} minutes | Derived Class Depth: {1} | Traversal Depth: {2}",
                    ttlCache.TotalMinutes,
                    intClassDerivedClassDepth,
                    intClassTraversalDepth
                    );

                // The cache is replaced before the group is touched, so without a connection the
                // cache still exists but the relationship stays unset; calling again discards all
                // cached entries.
                ClassCache = new KeyValueCache<Guid, string>(ttlCache);

                // Parent classes are queried along the Reference relationship of the connected
                // group.
                ClassRelationship = ManagementGroup.EntityTypes.GetRelationshipClass(SystemRelationship.Reference);
                ClassDerivedClassDepth = intClassDerivedClassDepth;

                ClassTraversalDepth = intClassTraversalDepth;
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Error while initializing group query proerties. Exception: {0}", Logger.FormatExceptionLogString(e));
            }
}

        /// <summary>
        /// Finds the groups that contain an alert's monitoring object: Containment relationships
        /// where the object is the target, keeping only sources whose class is a subtype of the
        /// group class. Cache use and results follow the same rules as GetClasses: null on error,
        /// empty when none, ";A;B;" otherwise.
        /// </summary>
        private string GetRelatedInstanceGroups(ConnectorMonitoringAlert monitoringAlert)
        {
            if (monitoringAlert == null) return null;

            try
            {
                Guid objid = monitoringAlert.MonitoringObjectId;

                Logger.LogDebugFormat("Getting related instance groups for alert (ID: {0} | Monitoring Object ID: {1})...", monitoringAlert.Id, objid);

                // Needs InitializeGroupQueryProperties to have run; with a null cache this throws
                // and the method returns null.
                string groups = GroupCache[objid];

                if (groups != null)
                {
                    if (Logger.IsDebugLogging)
                    {
                        Logger.LogDebugFormat(
                            "Returning cached result for monitoring object (ID: {0}) because it was already queried within the last {1} minutes...",
                            objid,
                            GroupCache.CachingTime.TotalMinutes
                            );

                        Logger.LogDebugFormat("Related instance groups: {0}", groups);
                    }

                    return groups;
                }

                // Depth, relationship and query options all come from
                // InitializeGroupQueryProperties.
                Logger.LogDebugFormat("Querying relationships for monitoring object with id '{0}'...", objid);

                // Get the monitoring object
                List<EnterpriseManagementRelationshipObject<MonitoringObject>> relations = ManagementGroup
                    .EntityObjects
                    .GetRelationshipObjectsWhereTarget<MonitoringObject>(
                        objid,
                        GroupRelationship,
                        GroupDerivedClassDepth,
                        GroupTraversalDepth,
                        GroupQueryOptions
                        ).ToList();

                // An object with no parent relations is cached as an empty string.
                if (relations == null || relations.Count == 0)
                {
                    Logger.LogDebugFormat("No parent relations found for monitoring object with id '{0}'.", objid);

                    lock (GroupCache)
                    {
                        AddToCache(GroupCache, objid, String.Empty);
                    }

                    return string.Empty;
                }

                Logger.LogDebugFormat(
                    "{0} parent relationships found for monitoring object with id '{1}'.", relations.Count.ToString(), objid
                    );

                List<string> listGroups = new List<string>();

                foreach (EnterpriseManagementRelationshipObject<MonitoringObject> parent in relations)
                {
                    if (parent != null && parent.SourceObject != null)
                    {
                        // Each source is judged by its least derived non-abstract class, so a
                        // source counts only when that class derives from the group class.
                        ManagementPackClass clsObjLeast = parent.SourceObject.GetLeastDerivedNonAbstractClass();

                        if (clsObjLeast != null)
                        {
                            // Containers that are not groups are seen but not listed.
                            bool isSystemGroup = clsObjLeast.IsSubtypeOf(GroupClass);

                            if (Logger.IsDebugLogging)
                            {
                                Logger.LogDebugFormat(
                                    "Source: {0} | Class: {1} | Is System Group Subclass: {2}",
                                    parent.SourceObject.DisplayName,
                                    clsObjLeast.DisplayName,
                                    isSystemGroup);
                            }

                            if (isSystemGroup)
                            {
                                listGroups.Add(parent.SourceObject.DisplayName);
                            }
                        }
                    }
                }

                string strGroups;

                if (listGroups.Count > 0)
                {
                    // Display names are deduplicated and wrapped in semicolons as in GetClasses.
                    // Example: two relations to group A and one to group B give ";A;B;".
                    strGroups = String.Format(";{0};", String.Join(";", listGroups.Distinct()));
                }
                else
                {
                    strGroups = String.Empty;
                }

                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebugFormat(
                        "{0} related instance groups recursively found for monitoring object with id '{1}'.",
                        listGroups.Count,
                        objid
                        );

                    Logger.LogDebugFormat("Related instance groups: {0}", strGroups);
                }

                lock (GroupCache)
                {
                    AddToCache(GroupCache, objid, strGroups);
                }

                return strGroups;
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat(
                    "Error retrieving related instance groups. Exception: {0}",
                    Logger.FormatExceptionLogString(e)
                    );

                return null;
            }
        }

        /// <summary>
        /// Adds the value or overwrites an existing entry, so repeated queries for one key never
        /// fail on a duplicate. A null cache is ignored. Callers lock the cache instance around
        /// this call.
        /// </summary>
        private void AddToCache(KeyValueCache<Guid, string> cache, Guid key, string value)
        {
            if (cache == null) return;

            // The check and the write are two steps, which is why callers hold the cache's lock
            // around this call.
            if (cache.ContainsKey(key))
            {
                cache[key] = value;
            }
            else
            {
                cache.Add(key, value);
            }
        }

        /// <summary>
        /// Same mapping as InitializeClassQueryProperties: only 2 selects Recursive. Sets the group
        /// cache, the group class, the Containment relationship and query options. It needs a
        /// connection and logs instead of throwing.
        /// </summary>
        public void InitializeGroupQueryProperties(
            int groupCacheDuration,
            int groupDerivedClassDepth,
            int groupTraversalDepth
            )
        {
            try
            {
                Logger.LogDebug("Initializing group query properties...");

                TimeSpan ttlCache = TimeSpan.FromMinutes(groupCacheDuration);

                // Example: (60, 1, 2) gives a 60-minute cache, no derived-class traversal and
                // recursive containment traversal.
                DerivedClassTraversalDepth intGroupDerivedClassDepth = (groupDerivedClassDepth == 2) ?
                    DerivedClassTraversalDepth.Recursive : DerivedClassTraversalDepth.None;

                TraversalDepth intGroupTraversalDepth = (groupTraversalDepth == 2) ?
                    TraversalDepth.Recursive : TraversalDepth.OneLevel;

                Logger.LogDebugFormat(
                    "Cache Duration: {0} minutes | Derived Class Depth: {1} | Traversal Depth: {2}",
                    ttlCache.TotalMinutes,
                    intGroupDerivedClassDepth,
                    intGroupTraversalDepth
                    );

                // A new cache each call, so calling again discards earlier group results.
                GroupCache = new KeyValueCache<Guid, string>(ttlCache);

                // Base class that GetRelatedInstanceGroups checks each container class against.
                GroupClass = ManagementGroup.EntityTypes.GetClass(SystemClass.Group);
                GroupRelationship = ManagementGroup.EntityTypes.GetRelationshipClass(SystemRelationship.Containment);
                GroupDerivedClassDepth = intGroupDerivedClassDepth;

                GroupTraversalDepth = intGroupTraversalDepth;
                // Asks the SDK not to load object properties by default for the relationship
                // query.
                GroupQueryOptions = new ObjectQueryOptions
                {
                    DefaultPropertyRetrievalBehavior = ObjectPropertyRetrievalBehavior.None
                };
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Error while initializing group query proerties. Exception: {0}", Logger.FormatExceptionLogString(e));
            }
        }

        #endregion

        #region LIFECYCLE

        /// <summary>
        /// Connects as the service's own account.
        /// </summary>
        private ManagementGroup ConnectToManagementGroup(string strServerName)
        {
            return ConnectToManagementGroup(strServerName, ConnectorService.AccessCredentialsTypes.WindowsServiceRunAsAccount);
        }

        /// <summary>
        /// Connects to the named server and makes the result the current group. Every failure, its
        /// own exceptions included, is wrapped by CreateConnectorInitializationException, which
        /// adds a status and extra text for known SDK exception types.
        /// </summary>
        private ManagementGroup ConnectToManagementGroup(string strServerName, ConnectorService.AccessCredentialsTypes credentialsType, string strDomain = null, string strUserName = null, SecureString strPassword = null)
        {
            try
            {
                // Sets the connection's language to the calling thread's culture.
                ManagementGroupConnectionSettings settings =
                   new ManagementGroupConnectionSettings(strServerName)
                   {
                       ThreeLetterWindowsLanguageName = System.Threading.Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName
                   };

                // Custom credentials need a user name; domain and password may be null.
                if (credentialsType == ConnectorService.AccessCredentialsTypes.CustomCredentials)
                {
                    if (String.IsNullOrEmpty(strUserName)) throw new ArgumentNullException("strUserName");

                    settings.Domain = strDomain;
                    settings.UserName = strUserName;
                    settings.Password = strPassword;
                }

                // The connected group replaces ManagementGroup only after the check below passes.
                ManagementGroup mgNewManagementGroup = ManagementGroup.Connect(settings);

                // A group returned but not connected is treated the same as a failed connect.
                if (mgNewManagementGroup == null || !mgNewManagementGroup.IsConnected)
                {
                    throw new ConnectorInitializationException(
                        String.Format("Connection to the Management Group on server '{0}' failed.", strServerName)
                        );
                }

                //Set this as the current management group
                ManagementGroup = mgNewManagementGroup;
                // Drops the tasks object so Tasks rebuilds it with the new group on its next read.
                m_tasks = null;

                return mgNewManagementGroup;
            }
            catch (Exception e)
            {
                // A ConnectorInitializationException thrown just above is wrapped again here, with
                // status UnknownError, because it matches none of the mapped types.
                throw CreateConnectorInitializationException(
                    e,
                    String.Format("Connection to the Management Group on server '{0}' failed.", strServerName)
                    );
            }
        }

        /// <summary>
        /// Disposes the group and clears the field; the finally block clears it even when Dispose
        /// throws.
        /// </summary>
        private void DisposeManagementGroup()
        {
            try
            {
                if (ManagementGroup == null) return;

                ManagementGroup.Dispose();
            }
            catch (Exception e)
            {
                throw CreateConnectorInitializationException(
                    e,
                    "Disposing the management group failed."
                    );
            }
            finally
            {
                // Runs on every path, also the early return, so the field is null afterwards
                // either way.
                ManagementGroup = null;
            }
        }

        /// <summary>
        /// Uninitializes the monitoring connector on the server and clears the field, even when
        /// that fails.
        /// </summary>
        private void DisposeMonitoringConnector()
        {
            try
            {
                if (MonitoringConnector == null) return;

                // A connector that is already uninitialized raises
                // ConnectorAlreadyInStateException, which is ignored below.
                MonitoringConnector.Uninitialize();
            }
            catch (ConnectorAlreadyInStateException)
            {
                //We just ignore that exception as the connector then has already the state we want. This should not really happen but...
            }
            catch (Exception e)
            {
                throw CreateConnectorInitializationException(
                    e,
                    "Disposing the monitoring connector failed."
                    );
            }
            finally
            {
                // Clearing the field here makes Initialize look the connector up again.
                MonitoringConnector = null;
            }
        }

        /// <summary>
        /// Runs the resolution-state query on a thread-pool task and waits at most 5000 ms. A null
        /// group gives null; an aggregate holding a TimeoutException gives null too. Otherwise the
        /// first inner ConnectorInitializationException is rethrown, and anything else is wrapped.
        /// </summary>
        private IList<MonitoringAlertResolutionState> GetAlertResolutionStates(ManagementGroup managementGroup)
        {
            ManagementGroup managementGroupTaskReference;

            try
            {
                if (managementGroup == null)
                {
                    Logger.LogDebugFormat("Could not query alert resolution states from SCOM. Connection is not initialized yet.");
                    return null;
                }

                // The group is copied into a local so the task uses the group passed in, not
                // whatever the field holds when the task runs.
                managementGroupTaskReference = managementGroup;

                var getAlertResolutionStatesTask = Task<IList<MonitoringAlertResolutionState>>.Factory.StartNew(() =>
                {
                    return GetAlertResolutionStatesTask(managementGroupTaskReference);
                });

                // The returned task is waited on; faults arrive as AggregateException, handled
                // below.
                TaskHelper.TimeoutAfter(getAlertResolutionStatesTask, 5000).Wait();

                return getAlertResolutionStatesTask.Result;
            }
            catch (AggregateException ex)
            {
                //https://docs.microsoft.com/en-us/archive/blogs/ptorr/parallelaggregateexception-offers-opportunities-and-challenges-for-net-4

                if (ex.InnerExceptions.Any(x => x is TimeoutException))
                {
                    // A timeout gives the same result as no connection, so callers treat it as no
                    // states.
                    return null;
                }

                // Flattening brings nested aggregate exceptions to one level so that the search
                // below finds an inner ConnectorInitializationException.
                ex = ex.Flatten();

                // Only the first matching exception is rethrown; other inner exceptions are
                // dropped.
                var innerConnectorInitializationException = ex.InnerExceptions.FirstOrDefault(e => e is ConnectorInitializationException);

                if (innerConnectorInitializationException != null)
                {
                    throw innerConnectorInitializationException;
                }

                throw new ConnectorInitializationException(
                    "Unknown error while querying available alert resolution states.", ex
                );
            }
            catch (Exception ex)
            {
                // Any non-aggregate error in starting or waiting is wrapped with the same message.
                throw new ConnectorInitializationException(
                     "Unknown error while querying available alert resolution states.",
                     ex
                     );
            }
        }

        /// <summary>
        /// Body of the task above. SDK errors are wrapped with a status so the caller can find and
        /// rethrow them out of the AggregateException.
        /// </summary>
        private IList<MonitoringAlertResolutionState> GetAlertResolutionStatesTask(ManagementGroup managementGroup)
        {
            if (managementGroup == null)
            {
                return null;
            }

            try
            {
                // The SDK call that GetAlertResolutionStates runs on a worker task and waits for.
                return managementGroup
                .OperationalData
                .GetMonitoringAlertResolutionStates();
            }
            catch (Exception e)
            {
                throw CreateConnectorInitializationException(
                    e,
                     "Error while querying available alert resolution states."
                    );
            }
        }

        /// <summary>
        /// Returns the first connector whose name matches exactly, case-sensitively, or null when
        /// none does. Argument errors are wrapped like SDK errors.
        /// </summary>
        private MonitoringConnector GetMonitoringConnector(ManagementGroup managementGroup, string strConnectorName)
        {
            try
            {
                if (managementGroup == null) throw new ArgumentNullException("managementGroup");
                // An empty name throws, and the catch below wraps it as an initialization error.
                if (string.IsNullOrEmpty(strConnectorName)) throw new ArgumentNullException("strConnectorName");

                // New SCOM 12 DataAccess - Released Version of Connector Framework
                return managementGroup
                    .ConnectorFramework
                    .GetConnectors()
                    .Where(c => c.Name == strConnectorName)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                throw CreateConnectorInitializationException(
                    e,
                    String.Format("Retrieving the Monitoring Connector '{0}' failed.", strConnectorName)
                    );
            }
        }

        /// <summary>
        /// Looks the connector up by id; an id that does not exist gives null so Initialize can go
        /// on to the lookup by name.
        /// </summary>
        private MonitoringConnector GetMonitoringConnector(ManagementGroup managementGroup, Guid connectorGuid)
        {
            try
            {
                if (managementGroup == null) throw new ArgumentNullException("managementGroup");

                // New SCOM 12 DataAccess - Released Version of Connector Framework
                return managementGroup
                    .ConnectorFramework
                    .GetConnector(connectorGuid);
            }
            catch (ObjectNotFoundException)
            {
                // Only the not-found case turns into null; every other error aborts Initialize.
                return null;
            }
            catch (Exception e)
            {
                // Every other error is wrapped with this fixed message, whatever its cause.
                throw CreateConnectorInitializationException(
                    e,
                    String.Format(
                        "Retrieving the monitoring connector with GUID '{0}' failed. SDK error due to installed SCSM Console.",
                        connectorGuid
                        )
                    );
            }
        }

        /// <summary>
        /// Sets up a connector with this name as both name and display name. If one already exists
        /// it is looked up by name instead. Every failure ends as ConnectorInstallationException,
        /// apart from a ConnectorInitializationException thrown outside the inner try, which passes
        /// through unchanged.
        /// </summary>
        private MonitoringConnector InstallMonitoringConnector(ManagementGroup managementGroup, string strConnectorName)
        {
            try
            {
                #region Validations

                if (managementGroup == null) throw new ArgumentNullException("managementGroup");
                if (string.IsNullOrEmpty(strConnectorName)) throw new ArgumentNullException("strConnectorName");

                #endregion

                // Stays null only when the existing-connector lookup below finds nothing, and that
                // case is turned into an exception.
                MonitoringConnector newMonitoringConnector = null;

                try
                {
                    // New SCOM 12 DataAccess - Released Version of Connector Framework
                    newMonitoringConnector = managementGroup
                        .ConnectorFramework
                        .Setup(new ConnectorInfo
                        {
                            Name = strConnectorName,
                            DisplayName = strConnectorName,
                            Description = StringTable.CONNECTOR_DESCRIPTION
                        });

                    // The bookmark is read only after a successful fresh setup, not when the
                    // connector already existed. Example: "24" sets AlertBookmark to the current
                    // UTC time minus 24 hours; "0", "-5", "abc" or a missing key set none.
                    int? BookmarkHoursOnFirstRetrieval = null;
                    int iBookmarkHoursOnFirstRetrieval;

                    if (ConfigurationManager.AppSettings["BookmarkHoursOnFirstRetrieval"] != null && int.TryParse(ConfigurationManager.AppSettings["BookmarkHoursOnFirstRetrieval"], out iBookmarkHoursOnFirstRetrieval))
                    {
                        BookmarkHoursOnFirstRetrieval = iBookmarkHoursOnFirstRetrieval;
                    }

                    //Set an alert bookmark if required
                    if (BookmarkHoursOnFirstRetrieval != null && BookmarkHoursOnFirstRetrieval > 0)
                    {
                        // PullAlerts uses this bookmark on its next pull and then clears it.
                        AlertBookmark = DateTime
                                            .UtcNow
                                            .Subtract(
                                                new TimeSpan(0, (int)BookmarkHoursOnFirstRetrieval, 0, 0)
                                                );
                    }
                }
                catch (ConnectorAlreadyExistsException)
                {
                    try
                    {
                        // Errors from this lookup, ConnectorInitializationException included, are
                        // caught just below and turned into ConnectorInstallationException.
                        newMonitoringConnector = GetMonitoringConnector(managementGroup, strConnectorName);

                        // A bare rethrow here is caught by the handler below and becomes
                        // ConnectorInstallationException with ConnectorInstallError.
                        if (newMonitoringConnector == null) throw;
                    }
                    catch (Exception ex)
                    {
                        throw new ConnectorInstallationException(
                            "Installation of the Monitoring Connector failed.",
                            ServiceStatuses.ConnectorInstallError,
                            ex
                        );
                    }
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    // Serialization errors, disconnects and a stopped SDK service get their own
                    // handlers; the first two map to ConnectorInstallError, the stopped service to
                    // SDKServiceNotRunning.
                    throw new ConnectorInstallationException(
                        "Installation of the Monitoring Connector failed.",
                        ServiceStatuses.ConnectorInstallError,
                        ex);
                }
                catch (Microsoft.EnterpriseManagement.Common.ServerDisconnectedException ex)
                {
                    throw new ConnectorInstallationException(
                        "Installation of the Monitoring Connector failed.",
                        ServiceStatuses.ConnectorInstallError,
                        ex);
                }
                catch (ServiceNotRunningException ex)
                {
                    // Only this case gets a status other than ConnectorInstallError.
                    throw new ConnectorInstallationException(
                        "Installation of the Monitoring Connector failed. The SDK Service is not running.",
                        ServiceStatuses.SDKServiceNotRunning,
                        ex);
                }

                // Guards against a setup call that returns null without an error.
                if (newMonitoringConnector == null)
                {
                    throw new ConnectorInstallationException(
                        "Installation of the Monitoring Connector failed. The returned Monitoring Connector is null.", ServiceStatuses.ConnectorInstallError, null
                    );
                }

                return newMonitoringConnector;
            }
            catch (ConnectorInstallationException)
            {
                // Already mapped exceptions pass through unchanged; the final handler wraps only
                // other errors.
                throw;
            }
            catch (ConnectorInitializationException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Other errors, such as the argument checks at the top, become
                // ConnectorInstallationException with ConnectorInstallError.
                throw new ConnectorInstallationException(
                    "An unexpected error occurred while trying to the setup a Product Connector in SCOM. This problem might happen if the Run-As account of the \"MOM Connector\" Windows Service does not have appropriate permissions in SCOM.",
                    ServiceStatuses.ConnectorInstallError, e
                );
            }
        }

        /// <summary>
        /// Creates an alert-changed subscription for the connector with the fixed criteria, a
        /// polling interval of one minute and an expiration start twelve hours before now.
        /// Disconnects and a stopped SDK service become ConnectorInitializationException; every
        /// other error, the argument check included, becomes SubscriptionCreationException.
        /// </summary>
        private void InstallSubscription(ManagementGroup managementGroup, Guid connectorGuid, string strDisplayName, string strDescription)
        {
            try
            {
                // This argument error is wrapped as SubscriptionCreationException by the last
                // handler.
                if (managementGroup == null) throw new ArgumentNullException("managementGroup");

                //BUG: "AlertChangedSubscriptionConfiguration" subscriptions appear to be obsolete in more recent versions
                // of SCOM. They are still created correctly and any connector will operate correctly in the SCOM console UI.
                // You can view, edit and remove them from the UI. Confirmed broken in SCOM 2012 R2 (12.0.9538.0). May go back
                // longer than this version.
                //
                // Dependency of known issue: Connector gets updates via extra subscription the MIB contains a bug(!).If the MIB would be fine,
                // and an event such as "alert -> updated" is configured, everything is fine... but sadly because of the bug, we have to create
                // additional, unnecessary subscriptions...
                //
                //KNOWN BUG: If an update was received via the alertupdate sub, and another alert is modified afterwards (so the reader works on the same
                //collection of changes), the update alert is NOT included !!!!

                AlertChangedSubscriptionConfiguration subConfig = new AlertChangedSubscriptionConfiguration(AlertSubscriptionConfigurationType.Any)
                {
                    ThreeLetterWindowsLanguageName = Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName,
                    ExpirationStartTime = DateTime.UtcNow.Subtract(new TimeSpan(0, 12, 0, 0)),
                    PollingIntervalMinutes = 1,
                    Criteria = SUBSCRIPTION_CRITERIA
                };

                // The name is "MMEA_" followed by the absolute hash of the connector id. Example:
                // a hash of -123456789 gives "MMEA_123456789".
                MonitoringConnectorSubscription conSub = new MonitoringConnectorSubscription(
                        String.Format(
                            "MMEA_{0}",
                            Convert.ToString(Math.Abs(connectorGuid.GetHashCode()))
                            ),
                        connectorGuid,
                        subConfig)
                {
                    DisplayName = strDisplayName,
                    Description = strDescription
                };

                // Inserted into the management group; Initialize only calls this when the
                // connector has no subscription yet.
                managementGroup.ConnectorFramework.InsertConnectorSubscription(conSub);
            }
            catch (ServerDisconnectedException ex)
            {
                // A disconnect keeps status UnknownError, while a stopped SDK service below sets
                // SDKServiceNotRunning.
                throw new ConnectorInitializationException(
                    String.Format("Installing a default subscription for the monitoring connector with GUID '{0}' failed.", connectorGuid),
                    ex
                    );
            }
            catch (ServiceNotRunningException ex)
            {
                throw new ConnectorInitializationException(
                    String.Format("Installing a default subscription for the monitoring connector with GUID '{0}' failed. The SDK Service is not running.", connectorGuid),
                    ServiceStatuses.SDKServiceNotRunning,
                    ex
                    );
            }
            catch (Exception ex)
            {
                // Every other error, the argument check included, becomes
                // SubscriptionCreationException.
                throw new SubscriptionCreationException(
                    String.Format("Installing a default subscription for the monitoring connector with GUID '{0}' failed.", connectorGuid),
                    ex
                    );
            }
        }

        #endregion

        #region ERROR HANDLING

        /// <summary>
        /// Builds a ConnectorInitializationException whose status and message depend on the type of
        /// the causing exception, which is kept as the inner exception.
        /// </summary>
        private Exception CreateConnectorInitializationException(Exception exCausedBy, string message)
        {
            ServiceStatuses status;

            // The message may get extra text appended before it is used.
            GetConnectorExceptionData(exCausedBy, ref message, out status);

            return new ConnectorInitializationException(message, status, exCausedBy);
        }

        /// <summary>
        /// UnknownError is the default status. A disconnect keeps it unchanged, so callers can
        /// retry later, and only the listed SDK exception types change the message or the status.
        /// </summary>
        private void GetConnectorExceptionData(Exception exCausedBy, ref string message, out ServiceStatuses status)
        {
            // Only the outer exception's type is checked, never its inner exceptions, and the
            // first matching branch wins.
            status = ServiceStatuses.UnknownError;

            // A disconnect returns with the default status and no added text.
            if (exCausedBy is Microsoft.EnterpriseManagement.Common.ServerDisconnectedException)
            {
                //The server was shut down or somehow disconnected but the service is still running... just try again later
                return;
            }
            else if (exCausedBy is ServiceNotRunningException)
            {
                // A stopped SDK service appends one sentence and sets SDKServiceNotRunning.
                message += " The SDK Service is not running.";
                status = ServiceStatuses.SDKServiceNotRunning;
                return;
            }
            else if (exCausedBy is TypeLoadException || exCausedBy is System.MissingMethodException)
            {
                // A TypeLoadException or MissingMethodException appends multi-line setup guidance
                // and sets its own dedicated status.
                message += " SDK error due to installed SCSM Console.\r\n";
                message += "-----------------------------------------\r\n";
                message += "The connector cannot work if the SCSM console is locally installed in addition to the SCOM console.\r\n";
                message += "To resolve the problem, please activate the developmentMode in MOMConnector.exe.config (at the end of the file),\r\n";
                message += "set the environment system variable \"DEVPATH\"\r\n";
                message += "for SCOM Console 2016 to \"C:\\Program Files\\Microsoft System Center 2016\\Operations Manager\\Console\\SDK Binaries\" or \r\n";
                message += "for SCOM Console v1801 to \"C:\\Program Files\\Microsoft System Center\\Operations Manager\\Console\\SDK Binaries\"\r\n";
                message += "and restart the \"Enterprise Alert® SCOM Connector\" Windows Service.\r\n";
                message += "-----------------------------------------";
                status = ServiceStatuses.SDKErrorDueToInstalledSCSMConsole;
                return;
            }
            else if (exCausedBy is SecurityNegotiationException)
            {
                // A SecurityNegotiationException and an unauthorized-access SDK exception both map
                // to AuthenticationError, each with its own sentence.
                message += " The configured user could not be authenticated.";
                status = ServiceStatuses.AuthenticationError;
                return;
            }
            else if (exCausedBy is UnauthorizedAccessEnterpriseManagementException)
            {
                // The SDK's unauthorized-access exception maps to the same status, with a sentence
                // that also covers missing access rights.
                message += " The configured user could not be authenticated or does not have sufficient access rights.";
                status = ServiceStatuses.AuthenticationError;
                return;
            }
        }

        #endregion

        #endregion
    }
}
