using System;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Web service client for the HP SM incident management service. Supports the
    /// version 6 and the version 7 endpoint and switches to the other version if
    /// the very first call fails.
    /// </summary>
    public class HPSMIncidentWebClient : WebServiceClient
    {
        /// <summary>
        /// Enumerates the supported HP SM web service versions.
        /// </summary>
        public enum WebServiceVersions
        {
            Unknown = 0,
            Version6 = 1,
            Version7 = 2
        }

        #region Member Variables

        /// <summary>
        /// Set once any call has succeeded. From then on a failing call no longer switches
        /// versions.
        /// </summary>
        private bool m_bWebServiceCalledSuccessfully;
        /// <summary>
        /// Set by the failure path that follows an earlier success. It also blocks version
        /// switching until Initialize resets both flags.
        /// </summary>
        private bool m_bWebServiceCalledFailed;
        private readonly object m_lockClient = new object();

        #endregion

        #region Public Properties

        /// <summary>
        /// The web service version the client has been initialized with.
        /// </summary>
        public WebServiceVersions InitializedVersion { get; set; }

        /// <summary>
        /// The web service url the client has been initialized with.
        /// </summary>
        public string InitializedServiceUrl { get; set; }

        /// <summary>
        /// The incident manager matching the initialized web service version.
        /// </summary>
        public IIncidentManager IncidentManager { get; set; }

        /// <summary>
        /// Gets the web service version derived from the configured service url.
        /// </summary>
        public WebServiceVersions DefaultServiceVersion
        {
            get
            {
                // Without a configured url the client assumes version 7.
                if (SubService == null || SubService.SubServiceImplementor == null || SubService.SubServiceImplementor.ServiceUrl == null)
                    return WebServiceVersions.Version7;

                // Example: a url containing "sc62server", in any case, selects version 6. Every
                // other url selects version 7.
                if (SubService.SubServiceImplementor.ServiceUrl.IndexOf("62server", StringComparison.InvariantCultureIgnoreCase) != -1)
                    return WebServiceVersions.Version6;

                return WebServiceVersions.Version7;
            }
        }

        /// <summary>
        /// Gets the web service url for the default service version.
        /// </summary>
        public string DefaultServiceUrl
        {
            get { return GetServiceURL(DefaultServiceVersion); }
        }

        #endregion

        #region Construction

        public HPSMIncidentWebClient(HpConnectorSubService subService)
        {
            SubService = subService;
        }

        #endregion

        #region Private Functions

        private string GetServiceURL(WebServiceVersions serviceVersion)
        {
            // Returns null when no url is configured. The version 6 and version 7 paths are
            // combined with the same configured url.
            if (SubService == null || SubService.SubServiceImplementor == null || SubService.SubServiceImplementor.ServiceUrl == null)
                return null;

            string strServiceUrl = SubService.SubServiceImplementor.ServiceUrl;

            if (serviceVersion == WebServiceVersions.Version6)
                return GetServiceUrl(strServiceUrl, "/sc62server/PWS/IncidentManagement", 13080);

            return GetServiceUrl(strServiceUrl, "/SM/7/IncidentManagement", 13080);
        }

        private void InitiateWebServiceClient6(bool bAuthenticate, string strServiceURL, string strUserName, string strPassword)
        {
            HPSM.sc62server.IncidentManagement.IncidentManagement client = new HPSM.sc62server.IncidentManagement.IncidentManagement();
            // The manager wraps the same proxy object, so the url and credentials set below also
            // apply to calls made through it.
            IncidentManager = new Connectors.sc62server.IncidentManager(this, client);

            client.Url = strServiceURL;
            if (bAuthenticate)
                client.SetCredentials(strUserName, strPassword, true);

            // PerformWebServiceCall reads this to decide which version to switch to.
            InitializedVersion = WebServiceVersions.Version6;
            InitializedServiceUrl = strServiceURL;
        }

        private void InitiateWebServiceClient7(bool bAuthenticate, string strServiceURL, string strUserName, string strPassword)
        {
            HPSM.SM7.IncidentManagement.IncidentManagement client = new HPSM.SM7.IncidentManagement.IncidentManagement();
            IncidentManager = new Connectors.SM7.IncidentManager(this, client);

            client.Url = strServiceURL;
            if (bAuthenticate)
                client.SetCredentials(strUserName, strPassword, true);

            InitializedVersion = WebServiceVersions.Version7;
            InitializedServiceUrl = strServiceURL;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Performs a web service call. If the very first call fails, the client is
        /// re-initialized with the other web service version and the call is repeated.
        /// </summary>
        /// <param name="action">The web service call to be performed.</param>
        public override void PerformWebServiceCall(Action action)
        {
            // Only the very first failing call is repeated with the other version. Later failures
            // are rethrown unchanged.
            try
            {
                base.PerformWebServiceCall(action);
                m_bWebServiceCalledSuccessfully = true;
            }
            catch (Exception eException)
            {
                // Also true after a retry that failed, because that path rethrows without setting
                // either flag. The next failing call switches versions again.
                if (!m_bWebServiceCalledFailed && !m_bWebServiceCalledSuccessfully)
                {
                    try
                    {
                        string strServiceUrl;
                        if (InitializedVersion == WebServiceVersions.Version6)
                            strServiceUrl = GetServiceURL(WebServiceVersions.Version7);
                        else
                            strServiceUrl = GetServiceURL(WebServiceVersions.Version6);

                        SubService.Logger.LogInfoFormat("1st Web service call failed for '{0}'. Trying a 2nd time with '{1}'", new object[] { InitializedServiceUrl, strServiceUrl });

                        // Replaces IncidentManager and the initialized version and url. The client
                        // stays on the other version even if the retry below fails.
                        if (InitializedVersion == WebServiceVersions.Version6)
                            InitiateWebServiceClient7(SubService.SubServiceImplementor.Authenticate, strServiceUrl, SubService.SubServiceImplementor.ServiceUser, SubService.SubServiceImplementor.ServicePassword);
                        else
                            InitiateWebServiceClient6(SubService.SubServiceImplementor.Authenticate, strServiceUrl, SubService.SubServiceImplementor.ServiceUser, SubService.SubServiceImplementor.ServicePassword);

                        // The same action runs again. Any side effect of the first attempt is
                        // repeated if that attempt got partly through.
                        base.PerformWebServiceCall(action);
                        m_bWebServiceCalledSuccessfully = true;
                        return;
                    }
                    catch (Exception eRetryException)
                    {
                        SubService.Logger.LogErrorFormat("End Web service call failed for '{0}'. Error: {1}", new object[] { InitializedServiceUrl, SubService.Logger.FormatExceptionLogString(eRetryException) });
                        // The caller gets the first failure. The retry failure is only logged.
                        throw eException;
                    }
                }

                // The flag is set here only after a call has already succeeded.
                m_bWebServiceCalledFailed = true;
                throw eException;
            }
        }

        /// <summary>
        /// Initializes the client with the default web service version and url.
        /// </summary>
        public void Initialize()
        {
            // Resetting both flags allows exactly one version switch again after
            // re-initialisation.
            m_bWebServiceCalledFailed = false;
            m_bWebServiceCalledSuccessfully = false;

            // Unlike DefaultServiceVersion, this path dereferences
            // SubService.SubServiceImplementor directly, so both must be set.
            if (DefaultServiceVersion == WebServiceVersions.Version6)
            {
                InitiateWebServiceClient6(SubService.SubServiceImplementor.Authenticate, DefaultServiceUrl, SubService.SubServiceImplementor.ServiceUser, SubService.SubServiceImplementor.ServicePassword);
                return;
            }

            InitiateWebServiceClient7(SubService.SubServiceImplementor.Authenticate, DefaultServiceUrl, SubService.SubServiceImplementor.ServiceUser, SubService.SubServiceImplementor.ServicePassword);
        }

        #endregion
    }
}
