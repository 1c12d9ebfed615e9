/*
 * Lists the supported connector service types and declares the abstract ConnectorService that each
 * concrete connector implements. A connector belongs to an HpConnectorSubService, from which it
 * also takes its logger. GetAssembledClassName turns a service type into the full name of its
 * implementing class. Implementations pull alerts, send updates back, and report through the
 * AlertsReceived and AlertsUpdated events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Common.Logging;

namespace Evtaria.Modules.HpConnector.Connectors {
    /// <summary>
    /// GetAssembledClassName uses the member names, not their numeric values.
    /// </summary>
    public enum ConnectorServiceType {
        ConnectorServiceOM8Windows = 1,
        ConnectorServiceOM8Unix = 2,
        ConnectorServiceBsm_91 = 91,
        ConnectorServiceBsm_92 = 92,
        ConnectorServiceOMi = 8,
        ConnectorServiceNnm9 = 9
    }

    public abstract class ConnectorService {
        /// <summary>
        /// Leaves SubService null, so Logger throws until SubService is assigned.
        /// </summary>
        protected ConnectorService() {
        }

        protected ConnectorService(HpConnectorSubService subService) {
            SubService = subService;
        }

        public HpConnectorSubService SubService { get; set; }

        public CTraceLogger Logger {
            get { return SubService.Logger; }
        }

        /// <summary>
        /// Removing every letter keeps only the digits and underscores, e.g. ConnectorServiceBsm_91
        /// gives "_91" and namespace OM_91, and ConnectorServiceOM8Windows gives OM8. OMi has no
        /// digits, hence the explicit "i".
        /// </summary>
        public static string GetAssembledClassName(ConnectorServiceType connectorServiceType) {
            var strConnectorServiceTypeBsm = System.Text.RegularExpressions.Regex.Replace(connectorServiceType.ToString(), "[a-zA-Z]*", "");
            if (connectorServiceType == ConnectorServiceType.ConnectorServiceOMi)
                strConnectorServiceTypeBsm = "i";

            return $"Evtaria.Modules.HpConnector.Connectors.OM{strConnectorServiceTypeBsm}.{connectorServiceType}";
        }

        #region BSM HTTP headers
        [ConfigurationParam]
        public string AdditionalHttpHeaders { get; set; }

        /// <summary>
        /// Each non-blank line is one "Name: Value" header, split at the first colon, e.g. "X-Key:
        /// a:b" gives name "X-Key" and value "a:b". Trim also removes the '\r' of CRLF lines.
        /// </summary>
        public Dictionary<string, string> GetAdditionalHttpHeaders() {
            var tmpDic = new Dictionary<string, string>();

            var connectorServices = AdditionalHttpHeaders.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => h.Trim()).Where(h => h.Length > 0).ToList();

            foreach (var strHeader in connectorServices) {
                var intPos = strHeader.IndexOf(":");
                // Lines without a colon, or starting with one, have no name and are skipped.
                if(intPos <= 0) continue;
                var strName = strHeader.Substring(0, intPos).Trim();
                var strValue = "";
                if ( intPos < strHeader.Length-1 )
                    strValue = strHeader.Substring(intPos+1).Trim();

                // Dictionary.Add throws on a repeated header name.
                tmpDic.Add(strName, strValue);
            }

            return tmpDic;

        }
        #endregion

        #region events

        /// <summary>
        /// Handlers receive the batch of pulled alerts and return a collection of alerts.
        /// </summary>
        internal delegate IEnumerable<Alert> AlertsReceivedEventHandler(IEnumerable<Alert> receivedAlerts);
        internal abstract event AlertsReceivedEventHandler AlertsReceived;

        internal delegate void AlertsUpdatedEventHandler(IEnumerable<Alert> updatedAlerts);
        internal abstract event AlertsUpdatedEventHandler AlertsUpdated;
        #endregion

        public virtual void Initialize() {
        }

        public virtual void Uninitialize() {
        }

        public abstract string ClientInfo { get; }
        public abstract int PullAlerts();

        public abstract void UpdateAlerts(IEnumerable<Alert> updatedAlerts);

        public abstract Alert GetNewAlertObject();

        public virtual void SynchPollingInterval(int nPollingInterval) {
        }

        public abstract bool IsConnectionHealthy { get; }
    }
}
