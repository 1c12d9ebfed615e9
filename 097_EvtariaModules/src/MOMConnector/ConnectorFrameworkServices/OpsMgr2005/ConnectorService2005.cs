/*
 * Connects this connector to a connector web service and drives its lifecycle: Setup checks the
 * server's version and resolution states and installs the connector if needed. Initialize then
 * registers the connector for the configured alert kinds, and PullAlerts and UpdateAlerts move
 * alerts in each direction. All calls share one lazily created web service proxy that uses default
 * credentials. PullAlerts and UpdateAlerts share a lock, so forwarding and acknowledging a batch
 * never overlaps with pushing updates. Callers must run Setup, then Initialize, before pulling
 * alerts.
 */
using System;
using Evtaria.Modules.MOMConnector.MCFWebService;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Exceptions;

namespace Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2005
{
    public class ConnectorService2005 : ConnectorService
    {
        #region Private Fields

        /// <summary>
        /// Created on first use by CFWebService and shared with the alert updater, so a URL set
        /// through WebServiceUrl_MCF applies to every call, including updates.
        /// </summary>
        private MCFWebService.ConnectorServiceV2 m_cfWebService;

        private const String SUPPORTED_MINOR_VERSION = "0";
        private const String SUPPORTED_MAJOR_VERSION = "5";

        /// <summary>
        /// Held for all of PullAlerts' forwarding and acknowledging and for all of UpdateAlerts, so
        /// on one instance the two run one after the other.
        /// </summary>
        private object m_lockObjectAlertAcknowledgement = new object();


        /// <summary>
        /// Defaults to both new and updated alerts; a value of None makes PullAlerts return 0
        /// without calling the service.
        /// </summary>
        private MCFWebService.DataChanges m_AlertTypesToRetrieve = MCFWebService.DataChanges.NewAlerts | MCFWebService.DataChanges.UpdatedAlerts;
        #endregion // Private Fields

        #region Public Fields
        /// <summary>
        /// Built on first access of the OpsMgrAlertUpdater2005 property, around the same web
        /// service object used here.
        /// </summary>
        private OpsMgrAlertUpdater2005 m_OpsMgrAlertUpdater2005;
        /// <summary>
        /// Number of hours written into history entries' offset fields by UpdateAlerts; 0 leaves
        /// the entries untouched.
        /// </summary>
        private int m_nAlertUpdateHourOffset;
        /// <summary>
        /// Passed as the size limit to GetData, so one PullAlerts call handles at most one batch.
        /// </summary>
        private int m_nMaxAlertsAtOnce;
        #endregion //Public Fields

        #region Properties

        #region Getter
        private Evtaria.Modules.MOMConnector.MCFWebService.ConnectorServiceV2 CFWebService
        {
            get
            {
                // Init Web Service object
                if (this.m_cfWebService == null)
                {
                    m_cfWebService = new Evtaria.Modules.MOMConnector.MCFWebService.ConnectorServiceV2();
                    // CredentialCache.DefaultCredentials are the credentials of the current
                    // security context, so the service sees the process's own identity.
                    m_cfWebService.Credentials = System.Net.CredentialCache.DefaultCredentials;
                }

                return m_cfWebService;
            }
        }
        #endregion // Getter

        #region OpsMgr Updater
        /// <summary>
        /// OpsMgr updater object 
        /// </summary>
        [Evtaria.Modules.ConfigurationObject]
        public OpsMgrAlertUpdater2005 OpsMgrAlertUpdater2005
        {
            get
            {
                if (this.m_OpsMgrAlertUpdater2005 == null)
                {
                    // Hands the updater the shared web service, so it uses the same URL and
                    // credentials.
                    m_OpsMgrAlertUpdater2005 = new OpsMgrAlertUpdater2005(CFWebService);
                }
                return m_OpsMgrAlertUpdater2005;
            }
        }
        /// <summary>
        /// Compared with the first dot-separated part of the server's version in
        /// DetermineInstallationStatus; the minor version is compared with the second part.
        /// </summary>
        public override string SupportedOpsMgrMajorVersion
        {
            get { return SUPPORTED_MAJOR_VERSION; }
        }

        public override string SupportedOpsMgrMinorVersion
        {
            get { return SUPPORTED_MINOR_VERSION; }
        }
        #endregion // OpsMgr Updater

        #region Configuration

        /// <summary>
        /// The URL of the connector web service.
        /// </summary>
        [ConfigurationParam]
        public string WebServiceUrl_MCF
        {
            get
            {
                // The URL lives only on the proxy, so reading or setting it creates the proxy
                // first if needed.
                return CFWebService.Url;
            }
            set
            {
                CFWebService.Url = value;
            }
        }

        /// <summary>
        /// Type of alerts to retireve from the OpsMgr.
        /// </summary>
        [ConfigurationParam]
        public DataChanges AlertTypesToRetrieve
        {
            get
            {
                return this.m_AlertTypesToRetrieve;
            }
            set
            {
                this.m_AlertTypesToRetrieve = value;
            }
        }

        [ConfigurationParam]
        public int AlertUpdateHourOffset
        {
            get
            {
                return this.m_nAlertUpdateHourOffset;
            }
            set
            {
                this.m_nAlertUpdateHourOffset = value;
            }
        }
        [ConfigurationParam]
        public int MaxAlertsAtOnce
        {
            get
            {
                return this.m_nMaxAlertsAtOnce;
            }
            set
            {
                this.m_nMaxAlertsAtOnce = value;
            }
        }
        #endregion // Configuration

        #endregion // Properties

        #region CTOR
        public ConnectorService2005()
            : base()
        {
        }
        #endregion // CTOR

        #region Methods
        /// <summary>
        /// Decides installation state from the server; an Uninstalled result triggers installation.
        /// Exceptions from the version or resolution-state checks pass to the caller unwrapped.
        /// </summary>
        public override void Setup()
        {
            DetermineInstallationStatus();

            if (InstallationState == ConnectorInstallationStates.Uninstalled)
            {
                InstallConnector();
            }

            // check installation state to be sure install was successful
            if (InstallationState != ConnectorInstallationStates.Installed)
            {
                throw new ConnectorServiceSetupException("The connector could not be installed in OpsMgr.");
            }
        }
        public override void Initialize()
        {
            // Initialize needs Setup to have reached Installed; it does nothing if already
            // initialized.
            if (InstallationState != ConnectorInstallationStates.Installed)
            {
                throw new ConnectorServiceSetupException("A connector cannot be initialized before it was installed in OpsMgs. Please call Setup() first.");
            }

            if (this.IsInitialized)
            {
                return;
            }

            try
            {
                CFWebService.Initialize(this.ConnectorID, this.AlertTypesToRetrieve);
                IsInitialized = true;
                return;
            }
            catch (Exception ex)
            {
                // If the service reports that the connector is already initialized, the connector
                // is uninitialized and initialized again, so it ends up registered with the
                // current AlertTypesToRetrieve. Any other error is rethrown.
                if (ex.Message.Contains(StringTable.INITIALIZE_ALREADY_INITIALIZED))
                {
                    CFWebService.Uninitialize(this.ConnectorID, this.AlertTypesToRetrieve);
                    CFWebService.Initialize(this.ConnectorID, this.AlertTypesToRetrieve);
                    IsInitialized = true;
                }
                else
                {
                    throw ex;
                }
            }
        }
        public override void Uninitialize()
        {
            // Only call Unit if it was initialized before
            if (!this.IsInitialized)
            {
                return;
            }

            // If this call throws, IsInitialized stays true.
            CFWebService.Uninitialize(this.ConnectorID, this.AlertTypesToRetrieve);
            IsInitialized = false;
        }

        /// <summary>
        /// Fetches one batch and forwards new alerts, then updated alerts, to their handlers. For
        /// each kind, the alerts returned by the handler are acknowledged, and the total number of
        /// parsed alerts is returned.
        /// </summary>
        public override int PullAlerts()
        {
            int nPulledAlerts = 0;

            if (!this.IsInitialized)
            {
                throw new ConnectorServiceInvalidStatusException("The ConnectorService is not initialized.");
            }

            if (this.AlertTypesToRetrieve == DataChanges.None)
            {
                return nPulledAlerts;
            }

            // One call fetches both kinds, limited by MaxAlertsAtOnce.
            MCFWebService.Data AlertsData = CFWebService.GetData(this.ConnectorID, this.AlertTypesToRetrieve, this.MaxAlertsAtOnce);

            lock (m_lockObjectAlertAcknowledgement)
            {
                // first forward new alerts
                if ((this.AlertTypesToRetrieve & DataChanges.NewAlerts) == DataChanges.NewAlerts)
                {
                    if (AlertsData.NewAlerts.Length > 0)
                    {
                        AlertOpsMgr2005[] arrayNewAlertOpsMgr =
                            AlertOpsMgr.ParseFromAlertObjectCollection<AlertOpsMgr2005, Alert>(AlertsData.NewAlerts,
                                                                                        AlertOpsMgr.AlertTypes.New);
                        // Counted even when no handler is attached; in that case nothing is
                        // acknowledged for them.
                        nPulledAlerts += arrayNewAlertOpsMgr.Length;


                        if (OnForwardNewAlerts != null)
                        {
                            // The handler's return value is cast back to AlertOpsMgr2005[], and
                            // GetAckIdArray turns it into the IDs sent to AckData.
                            Guid[] arrayAlertIdsToAcknowledge =
                                AlertOpsMgr2005.GetAckIdArray((AlertOpsMgr2005[])OnForwardNewAlerts(arrayNewAlertOpsMgr));

                            AcknowledgeAlerts(arrayAlertIdsToAcknowledge);
                        }
                    }
                }
                // Update alerts have to be forwarded after new alerts!
                if ((this.AlertTypesToRetrieve & DataChanges.UpdatedAlerts) == DataChanges.UpdatedAlerts)
                {
                    // Handled after new alerts, inside the same lock, so a new alert is forwarded
                    // before any update from the same batch.
                    if (AlertsData.UpdatedAlerts.Length > 0)
                    {
                        AlertOpsMgr2005[] arrayUpdateAlertOpsMgr =
                            AlertOpsMgr.ParseFromAlertObjectCollection<AlertOpsMgr2005, Alert>(AlertsData.UpdatedAlerts,
                                                                                        AlertOpsMgr.AlertTypes.Update);
                        nPulledAlerts += arrayUpdateAlertOpsMgr.Length;


                        if (OnForwardUpdatedAlerts != null)
                        {
                            Guid[] arrayAlertIdsToAcknowledge =
                                AlertOpsMgr2005.GetAckIdArray((AlertOpsMgr2005[])OnForwardUpdatedAlerts(arrayUpdateAlertOpsMgr));

                            AcknowledgeAlerts(arrayAlertIdsToAcknowledge);
                        }
                    }
                }

                // Example: 3 new and 2 updated alerts parsed gives 5, whether or not handlers
                // acknowledged them.
                return nPulledAlerts;
            }
        }
        /// <summary>
        /// Adds the configured hour offset to history entries that lack one, then passes the alerts
        /// and the success and failure callbacks to the updater, all under the shared lock.
        /// </summary>
        public override void UpdateAlerts(AlertOpsMgr[] arrayAlerts)
        {
            lock (m_lockObjectAlertAcknowledgement)
            {
                // The array cast succeeds only if the passed array was created as
                // AlertOpsMgr2005[] (or a derived type); otherwise it throws InvalidCastException.
                AlertOpsMgr2005[] arrayAlert2005 = (AlertOpsMgr2005[])arrayAlerts;


                // Update time modifed and time resolution state last modified value of the alert
                // history entry with the connector's time correction value.
                // If the value of the connector is set, the client library won't modifiy the value.
                // Otherwise, the value will be modified when the client library is updating the
                // alert.
                foreach (AlertOpsMgr2005 alert in arrayAlert2005)
                {
                    foreach (Alerts.AlertHistoryEntry entry in alert.AlertHistory)
                    {
                        // set time modified offset
                        if (!entry.TimeModifiedOffsetSpecified &&
                            AlertUpdateHourOffset != 0 &&
                            entry.TimeModifiedSpecified)
                        {
                            // Example: with AlertUpdateHourOffset 2, an entry that has
                            // TimeModified but no offset gets offset 2; an entry that already
                            // carries an offset keeps it.
                            entry.TimeModifiedOffset = AlertUpdateHourOffset;
                        }
                        // set time resolution state last modifed
                        if (!entry.TimeResolutionStateLastModifiedOffsetSpecified &&
                            AlertUpdateHourOffset != 0 &&
                            entry.TimeResolutionStateLastModifiedSpecified)
                        {
                            entry.TimeResolutionStateLastModifiedOffset = AlertUpdateHourOffset;
                        }
                    }
                }



                // Runs inside the lock, so a concurrent PullAlerts waits until the updater
                // returns.
                this.OpsMgrAlertUpdater2005.UpdateAlerts(arrayAlert2005, OnAlertUpdateSuccessful, OnAlertUpdateFailed);
            }
        }

        public override void Remove()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public override AlertOpsMgr GetNewAlertObject()
        {
            return new AlertOpsMgr2005();
        }


        /// <summary>
        /// Sets the state to Installed or Uninstalled, or throws. It rejects a server whose version
        /// parts differ from the supported ones and checks the resolution state that has this
        /// connector's ResolutionState id.
        /// </summary>
        private void DetermineInstallationStatus()
        {
            m_InstallationState = ConnectorInstallationStates.Unknown;
            Evtaria.Modules.MOMConnector.MCFWebService.GlobalConfig gc = CFWebService.GetGlobalConfig();

            // Check Version
            String[] arrayOpsMgrVersion = gc.Version.Split('.');
            // Example: a version "5.0.x" splits into "5", "0", …; only the first two parts are
            // compared, as strings.
            if ((this.SupportedOpsMgrMajorVersion != arrayOpsMgrVersion[0])
                || (this.SupportedOpsMgrMinorVersion != arrayOpsMgrVersion[1]))
            {
                throw new UnsupportedOpsMgrVersion(
                    this.SupportedOpsMgrMajorVersion,
                    this.SupportedOpsMgrMinorVersion,
                    arrayOpsMgrVersion[0],
                    arrayOpsMgrVersion[1]);
            }

            // Only the state with this connector's id matters; finding it ends the scan, either
            // with Installed or with an exception.
            foreach (ResolutionState res in gc.ResolutionStates)
            {
                if (res.Id == this.ResolutionState)
                {
                    // The id exists but under a different name, so the id is taken and
                    // installation cannot go ahead.
                    if (res.Name != ConnectorName)
                    {
                        // This should only occcur when the resolution state id of the connector is already take
                        // by another state.
                        throw new ResolutionStateExistsException("The resolution state of the connector already exists in OpsMgr.", this.ResolutionState);
                    }
                    // Its the ID of OUR resolution state, check the ID of the connector itself
                    if (this.ConnectorID == Guid.Empty)
                    {
                        // So far so good, but the resolution state exists without that the ID of the connector is filled up
                        throw new InvalidConnectorIDException("The ID of the connector is empty while the resolution state and the connector name are present in OpsMgr.");
                    }
                    else
                    {
                        // Everything seems to be fine
                        m_InstallationState = ConnectorInstallationStates.Installed;
                        return;
                    }
                }
            }

            // No matching resolution state found in OpsMgr
            m_InstallationState = ConnectorInstallationStates.Uninstalled;
            // No resolution state with this connector's id, so Setup will call InstallConnector.
            return;
        }

        /// <summary>
        /// Registers the connector name together with ResolutionState and stores the returned ID.
        /// An empty ID throws; otherwise OnConnectorIDReceived subscribers get the new ID before
        /// the state becomes Installed.
        /// </summary>
        private void InstallConnector()
        {
            ForwardeeInfo oConnectorInfo = new ForwardeeInfo();
            oConnectorInfo.ForwardeeName = this.ConnectorName;

            this.ConnectorID = CFWebService.Setup(oConnectorInfo, this.ResolutionState);
            if (this.ConnectorID == Guid.Empty)
            {
                throw new Exceptions.ConnectorInstallationException("The received GUID from the MCF was empty.");
            }
            if (this.OnConnectorIDReceived != null)
            {
                OnConnectorIDReceived(ConnectorID);
            }
            this.m_InstallationState = ConnectorInstallationStates.Installed;
        }

        private void AcknowledgeAlerts(Guid[] arrayAlertIdsToAcknowledge)
        {
            // An empty acknowledgement list skips the web service call.
            if (arrayAlertIdsToAcknowledge.Length == 0)
            {
                return;
            }

            this.CFWebService.AckData(this.ConnectorID, arrayAlertIdsToAcknowledge);
        }
        #endregion // Methods
    }
}
