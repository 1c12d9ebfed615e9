/*
 * Abstract base for a connector back end that pulls entity events and handles messages coming from
 * EA. Initialize hooks a certificate validation callback into the process-wide ServicePointManager
 * and Uninitialize unhooks it, so the two calls should be paired. Subclasses supply the health
 * check, PullEntityEvents and HandleMessagesFromEA.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.DataAccess;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.EA;
using Evtaria.Xml;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Timers;

namespace Evtaria.Modules.HpSmConnector
{
    public abstract class HPSMSubService
    {
        /// <summary>
        /// Lock objects for subclasses to guard client activity and updates; this class never takes
        /// them itself.
        /// </summary>
        protected readonly object m_lockClientActivity = new object();
        protected readonly object m_lockUpdate = new object();

        public HpConnectorMainModule MainModule { get { return HpConnectorMainModule.Instance; } }
        public HpConnectorSubService SubService { get; set; }
        /// <summary>
        /// Reads through SubService, so it throws if SubService is null.
        /// </summary>
        public CTraceLogger Logger { get { return SubService.Logger; } }
        
        public HPSMSubService(HpConnectorSubService subService)
        {
            SubService = subService;
        }

        public virtual void Initialize()
        {
            // The callback is global to the process, so it also governs other HTTPS connections
            // there; calling Initialize twice registers it twice.
            ServicePointManager.ServerCertificateValidationCallback += OnServerCertificateValidation;
        }

        public virtual void Uninitialize()
        {
            ServicePointManager.ServerCertificateValidationCallback -= OnServerCertificateValidation;
        }

        public abstract bool IsConnectionHealthy { get;  }

        /// <summary>
        /// Does nothing by default; subclasses override it to react to a new polling interval.
        /// </summary>
        public virtual void SynchPollingInterval(int nPollingInterval)
        {

        }

        private static bool OnServerCertificateValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert,
                                  System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Accepts a server certificate only when SslPolicyErrors is None.
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        public abstract IEnumerable<ConnectorEntity> PullEntityEvents();

        public abstract List<MessageFromEAProcessingResult> HandleMessagesFromEA(List<CXMLMessage> messages);
    }
}
