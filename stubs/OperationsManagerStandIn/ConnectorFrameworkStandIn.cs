// Stands in for the Operations Manager 2007 server's connector framework web service (not part of
// this code; the product runs against a real management server). A plain stand-in: it serves the
// connector framework contract that 095's client speaks, over basicHttpBinding, for one management
// group held in memory. Alerts are raised on it by hand; a connector installs itself, pulls the
// alerts changed since its last acknowledged bookmark, acknowledges them and writes updates back,
// and every such call is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Microsoft.EnterpriseManagement.Common.Internal;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Monitoring;

namespace OperationsManagerStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConnectorFrameworkStandIn : IConnectorFramework
    {
        private class Connector
        {
            public string Name;
            public bool Active;
            public DateTime Bookmark = DateTime.MinValue;
        }

        private readonly object m_lock = new object();
        private readonly Dictionary<Guid, Connector> m_connectors = new Dictionary<Guid, Connector>();
        private readonly List<ConnectorMonitoringAlert> m_alerts = new List<ConnectorMonitoringAlert>();
        private ServiceHost m_host;

        public ConnectorFrameworkStandIn()
        {
            ManagementGroupId = Guid.NewGuid();
            ManagementGroupName = "StandIn";
            Output = Console.Out;
        }

        public Guid ManagementGroupId { get; private set; }

        public string ManagementGroupName { get; private set; }

        /// <summary>Where the calls are printed.</summary>
        public System.IO.TextWriter Output { get; set; }

        public void Open(string strUrl)
        {
            m_host = new ServiceHost(this);
            m_host.AddServiceEndpoint(typeof(IConnectorFramework), new BasicHttpBinding(), strUrl);
            m_host.Open();
        }

        public void Close()
        {
            if (m_host != null)
                m_host.Close();
        }

        /// <summary>Raises a new alert, as a rule or monitor of the management group would.</summary>
        public Guid RaiseAlert(ManagementPackAlertSeverity severity, string strName, string strDescription, string strMonitoringObject)
        {
            DateTime dtNow = DateTime.UtcNow;
            var alert = new ConnectorMonitoringAlert
            {
                alertGenerated = new AlertGenerated
                {
                    id = Guid.NewGuid(),
                    name = strName,
                    description = strDescription,
                    severity = severity,
                    priority = ManagementPackWorkflowPriority.Normal,
                    monitoringObjectId = Guid.NewGuid(),
                    monitoringObjectName = strMonitoringObject,
                    monitoringObjectDisplayName = strMonitoringObject,
                    monitoringObjectFullName = strMonitoringObject,
                    monitoringObjectPath = strMonitoringObject,
                    monitoringObjectHealthState = severity == ManagementPackAlertSeverity.Error ? HealthState.Error : HealthState.Warning,
                    monitoringObjectInMaintenanceMode = false,
                    netbiosComputerName = strMonitoringObject,
                    category = "Alert",
                    languageCode = "ENU",
                    repeatCount = 0,
                    resolutionState = 0,
                    timeRaised = dtNow,
                    timeAdded = dtNow,
                    lastModified = dtNow,
                    lastModifiedByNonConnector = dtNow,
                    maintenanceModeLastModified = dtNow,
                    stateLastModified = dtNow,
                    timeResolutionStateLastModified = dtNow,
                    connectorStatus = MonitoringAlertConnectorStatus.Pending,
                },
                category = "Alert",
                displayString = strName,
                managementGroupId = ManagementGroupId,
                managementGroupName = ManagementGroupName,
                parameters = new string[0],
            };
            lock (m_lock)
                m_alerts.Add(alert);
            Print("Alert raised: {0} '{1}' ({2})", alert.alertGenerated.id, strName, severity);
            return alert.alertGenerated.id;
        }

        /// <summary>The alert as the management group holds it now; null for an unknown id.</summary>
        public AlertGenerated GetAlert(Guid alertId)
        {
            lock (m_lock)
                return m_alerts.Where(a => a.alertGenerated.id == alertId).Select(a => a.alertGenerated).FirstOrDefault();
        }

        private void Print(string strFormat, params object[] args)
        {
            lock (Output)
            {
                Output.WriteLine(strFormat, args);
                Output.Flush();
            }
        }

        /// <summary>
        /// The connector of this id. The stand-in keeps no state between runs, so an id it doesn't
        /// know is taken as a connector installed in an earlier run; only the empty id is refused.
        /// </summary>
        private Connector GetConnector(Guid connectorId)
        {
            Connector connector;
            if (connectorId == Guid.Empty)
                throw new FaultException<Microsoft.EnterpriseManagement.Common.ConnectorInvalidException>(
                    new Microsoft.EnterpriseManagement.Common.ConnectorInvalidException("No connector id given."), "No connector id given.");
            if (!m_connectors.TryGetValue(connectorId, out connector))
                m_connectors[connectorId] = connector = new Connector { Name = "Connector " + connectorId };
            return connector;
        }

        public Guid Setup(ConnectorInfo connectorInfo)
        {
            Guid connectorId = Guid.NewGuid();
            lock (m_lock)
                m_connectors[connectorId] = new Connector { Name = connectorInfo.Name };
            Print("Connector installed: '{0}' {1}", connectorInfo.Name, connectorId);
            return connectorId;
        }

        public void SetupWithConnectorId(ConnectorInfo connectorInfo, Guid connectorId)
        {
            lock (m_lock)
                m_connectors[connectorId] = new Connector { Name = connectorInfo.Name };
            Print("Connector installed: '{0}' {1}", connectorInfo.Name, connectorId);
        }

        public void Cleanup(Guid connectorId)
        {
            lock (m_lock)
                m_connectors.Remove(connectorId);
            Print("Connector removed: {0}", connectorId);
        }

        public void Initialize(Guid connectorId)
        {
            lock (m_lock)
                GetConnector(connectorId).Active = true;
            Print("Connector initialized: {0}", connectorId);
        }

        public void Uninitialize(Guid connectorId)
        {
            lock (m_lock)
                GetConnector(connectorId).Active = false;
            Print("Connector uninitialized: {0}", connectorId);
        }

        public ConnectorState GetConnectorState(Guid connectorId)
        {
            lock (m_lock)
                return GetConnector(connectorId).Active ? ConnectorState.Active : ConnectorState.Uninitialized;
        }

        public ConnectorMonitoringAlert[] GetMonitoringAlerts(Guid connectorId, string languageCodes)
        {
            return GetMonitoringAlertsWithBatchSize(connectorId, languageCodes, -1);
        }

        /// <summary>The alerts changed since the connector's last acknowledged bookmark, oldest first.</summary>
        public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBatchSize(Guid connectorId, string languageCodes, int batchSize)
        {
            lock (m_lock)
            {
                Connector connector = GetConnector(connectorId);
                var alerts = m_alerts.Where(a => a.alertGenerated.lastModified > connector.Bookmark).OrderBy(a => a.alertGenerated.lastModified);
                ConnectorMonitoringAlert[] result = (batchSize > 0 ? alerts.Take(batchSize) : alerts).ToArray();
                if (result.Length > 0)
                    Print("Alerts pulled by {0}: {1}", connectorId, result.Length);
                return result;
            }
        }

        public void AcknowledgeMonitoringAlerts(Guid connectorId, DateTime utcBookmarkTime)
        {
            lock (m_lock)
            {
                GetConnector(connectorId).Bookmark = utcBookmarkTime;
                foreach (var alert in m_alerts.Where(a => a.alertGenerated.lastModified <= utcBookmarkTime))
                    alert.alertGenerated.connectorStatus = MonitoringAlertConnectorStatus.SuccessfullyForwarded;
            }
            Print("Alerts acknowledged by {0} up to {1:o}", connectorId, utcBookmarkTime);
        }

        public ConnectorMonitoringAlert[] GetMonitoringAlertsByIds(Guid connectorId, Guid[] alertIds, string languageCodes)
        {
            lock (m_lock)
            {
                GetConnector(connectorId);
                return m_alerts.Where(a => alertIds.Contains(a.alertGenerated.id)).ToArray();
            }
        }

        /// <summary>
        /// Writes the connector's changes (resolution state, owner, ticket id, custom fields) to the
        /// held alerts; an alert changed since the connector read it fails, as on the server.
        /// </summary>
        public ConnectorMonitoringAlertUpdateFailure[] UpdateMonitoringAlerts(Guid connectorId, string comments, ConnectorMonitoringAlert[] alertsToUpdate)
        {
            var failures = new List<ConnectorMonitoringAlertUpdateFailure>();
            lock (m_lock)
            {
                GetConnector(connectorId);
                foreach (ConnectorMonitoringAlert update in alertsToUpdate)
                {
                    AlertGenerated alert = m_alerts.Where(a => a.alertGenerated.id == update.alertGenerated.id).Select(a => a.alertGenerated).FirstOrDefault();
                    if (alert == null)
                    {
                        failures.Add(new ConnectorMonitoringAlertUpdateFailure { MonitoringAlertId = update.alertGenerated.id, Reason = ConnectorMonitoringAlertUpdateFailureReason.AlertNotFound, Message = "The alert does not exist." });
                        continue;
                    }
                    if (alert.lastModified != update.alertGenerated.lastModified)
                    {
                        failures.Add(new ConnectorMonitoringAlertUpdateFailure { MonitoringAlertId = alert.id, Reason = ConnectorMonitoringAlertUpdateFailureReason.AlertChangedSinceLastRead, Message = "The alert changed since it was read." });
                        continue;
                    }
                    alert.resolutionState = update.alertGenerated.resolutionState;
                    alert.owner = update.alertGenerated.owner;
                    alert.ticketId = update.alertGenerated.ticketId;
                    alert.customField1 = update.alertGenerated.customField1;
                    alert.customField2 = update.alertGenerated.customField2;
                    alert.customField3 = update.alertGenerated.customField3;
                    alert.customField4 = update.alertGenerated.customField4;
                    alert.customField5 = update.alertGenerated.customField5;
                    alert.connectorStatus = update.alertGenerated.connectorStatus;
                    alert.lastModifiedBy = m_connectors[connectorId].Name;
                    Print("Alert updated by {0}: {1} resolution state {2}, ticket '{3}', owner '{4}': {5}", connectorId, alert.id, alert.resolutionState, alert.ticketId, alert.owner, comments);
                }
            }
            return failures.ToArray();
        }

        public MonitoringAlertHistory[] GetMonitoringAlertHistoryByAlertIds(Guid connectorId, Guid[] alertIds)
        {
            // No history is kept: every alert reads as never forwarded before.
            return new MonitoringAlertHistory[0];
        }

        public ConnectorGlobalConfiguration GetGlobalConfiguration()
        {
            return new ConnectorGlobalConfiguration { Id = ManagementGroupId, Name = ManagementGroupName };
        }

        public DateTime GetConnectorBookmark(Guid connectorId)
        {
            lock (m_lock)
                return GetConnector(connectorId).Bookmark;
        }

        // Tiered management groups, bookmarks given by the connector, and performance data and
        // events sent in are not served.
        public ConnectorTieredOperationFailure[] InitializeForTiers(Guid connectorId) { throw new NotSupportedException(); }
        public void InitializeWithBookmark(Guid connectorId, DateTime utcBookmarkTime) { throw new NotSupportedException(); }
        public ConnectorTieredOperationFailure[] InitializeWithBookmarkForTiers(Guid connectorId, DateTime utcBookmarkTime) { throw new NotSupportedException(); }
        public ConnectorTieredOperationFailure[] UninitializeForTiers(Guid connectorId) { throw new NotSupportedException(); }
        public void InsertMonitoringPerformanceData(Guid connectorId, Guid monitoringObjectId, CustomMonitoringPerformanceData[] performanceData) { throw new NotSupportedException(); }
        public void InsertMonitoringEvents(Guid connectorId, Guid monitoringObjectId, CustomMonitoringEvent[] events) { throw new NotSupportedException(); }
        public ConnectorMonitoringAlert[] GetMonitoringAlertsForTiers(out ConnectorTieredOperationFailure[] failures, Guid connectorId, string languageCodes) { throw new NotSupportedException(); }
        public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBatchSizeForTiers(out ConnectorTieredOperationFailure[] failures, Guid connectorId, string languageCodes, int batchSize) { throw new NotSupportedException(); }
        public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmark(Guid connectorId, string languageCodes, DateTime utcBookmarkTime) { throw new NotSupportedException(); }
        public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkWithBatchSize(Guid connectorId, string languageCodes, DateTime utcBookmarkTime, int batchSize) { throw new NotSupportedException(); }
        public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkForTiers(out ConnectorTieredOperationFailure[] failures, Guid connectorId, string languageCodes, DateTime utcBookmarkTime) { throw new NotSupportedException(); }
        public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkWithBatchSizeForTiers(out ConnectorTieredOperationFailure[] failures, Guid connectorId, string languageCodes, DateTime utcBookmarkTime, int batchSize) { throw new NotSupportedException(); }
        public ConnectorTieredOperationFailure[] AcknowledgeMonitoringAlertsForTiers(Guid connectorId, DateTime utcBookmarkTime) { throw new NotSupportedException(); }
        public ConnectorTieredOperationFailure[] AcknowledgeMonitoringAlertsForSpecificTiers(Guid connectorId, DateTime utcBookmarkTime, string[] tieredManagementGroupNames) { throw new NotSupportedException(); }
    }
}
