extern alias OpsMgr2012;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtaria.Modules.MOMConnector;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2012;
using Evtaria.Modules.MOMConnector.Data;
using Evtaria.Xml;
using OpsMgr2012::Microsoft.EnterpriseManagement;
using OpsMgr2012::Microsoft.EnterpriseManagement.Configuration;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// The proxy's own rules against the management group stand-in, in this process.
    /// </summary>
    [Collection("MOMConnectorMainModule")]
    public class ConnectorService2012ProxyTests : IDisposable
    {
        private readonly string m_strServer = "scom" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly List<AlertOpsMgr2012> m_listNew = new List<AlertOpsMgr2012>();
        private readonly List<AlertOpsMgr2012> m_listUpdated = new List<AlertOpsMgr2012>();

        private readonly List<Guid> m_listRaised = new List<Guid>();

        public ConnectorService2012ProxyTests()
        {
            // As the main module does: the alert tracking table and the property names of both
            // alert forms, which lie beside the module.
            SCOMDataManager.SetDatabaseConnection("Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea", true);
            AlertPropertyMatchMap.ModuleDirectory = Path.GetDirectoryName(new Uri(typeof(ConnectorService2012ProxyTests).Assembly.CodeBase).LocalPath);
        }

        public void Dispose()
        {
            foreach (Guid alertId in m_listRaised)
                SCOMDataManager.RemoveAlert(alertId);
            foreach (string strStore in new[] { "OperationsManagerStandIn", "ServiceManagerStandIn" })
                File.Delete(Path.Combine(Path.Combine(Path.GetTempPath(), strStore), m_strServer + ".xml"));
        }

        private ConnectorService2012Proxy Connect(Guid connectorId, List<Guid> idsReceived = null)
        {
            var proxy = new ConnectorService2012Proxy(new ConnectorService2012Settings(connectorId) { ServerName = m_strServer, SubscriptionName = "EA" });
            ConnectorService.EventConnectorIDReceivedHandler onId = id => { if (idsReceived != null) idsReceived.Add(id); };
            proxy.Initialize("Enterprise Alert", ConnectorService.AccessCredentialsTypes.WindowsServiceRunAsAccount, null, null, null, ref onId);
            return proxy;
        }

        private int Pull(ConnectorService2012Proxy proxy)
        {
            ConnectorService.EventForwardAlerts onNew = alerts => { m_listNew.AddRange(alerts.Cast<AlertOpsMgr2012>()); return alerts; };
            ConnectorService.EventForwardAlerts onUpdated = alerts => { m_listUpdated.AddRange(alerts.Cast<AlertOpsMgr2012>()); return alerts; };
            return proxy.PullAlerts(ref onNew, ref onUpdated);
        }

        /// <summary>
        /// A message of the server about the alert, as the connector reads it.
        /// </summary>
        private static AlertOpsMgr2012 ServerUpdate(Guid alertId, string strMeta, string strBody)
        {
            var alert = new AlertOpsMgr2012();
            alert.ParseFromXml(new CXMLMessage("<mm_message><mm_header type=\"event\" username=\"jdoe\" /><mm_event type=\"ConnectorEvent\" name=\"x\" /><mm_meta>"
                + "<item name=\"ExternalTicketID\"><value>" + alertId + "</value></item>" + strMeta + "</mm_meta><mm_body>" + strBody + "</mm_body></mm_message>"), "Enterprise Alert", 211);
            return alert;
        }

        private static string Meta(string strName, string strValue)
        {
            return "<item name=\"" + strName + "\"><value>" + strValue + "</value></item>";
        }

        [Fact]
        public void ServerUpdatesAcknowledgeOrAnnotateAlertsAndUnknownAlertsFail()
        {
            var server = OperationsManagerServer.Connect(m_strServer);
            var proxy = Connect(Guid.Empty);
            Guid alertId = server.RaiseAlert(ManagementPackAlertSeverity.Error, "Disk full", "Disk C: full", server.AddComputer("SRV04"));
            proxy.Settings.ChangeStatusOnAcknowleded = true;
            proxy.Settings.StatusForAcknowleded = proxy.GetAvailableAlertStates().Single(s => s.Value == "Acknowledged").Key;
            proxy.Settings.MaxAnnotationLength = 20;
            var succeeded = new List<Guid>();
            var failed = new List<Guid>();
            ConnectorService.EventHandlerAlertUpdateResultHandler onSuccess = (alert, strError) => succeeded.Add(alert.AlertId);
            ConnectorService.EventHandlerAlertUpdateResultHandler onFailure = (alert, strError) => failed.Add(alert.AlertId);

            // An acknowledged ticket acknowledges the alert (249) with the ticket's id.
            proxy.UpdateAlerts(new[] { ServerUpdate(alertId, Meta("EATicketStatus", "acknowledged") + Meta("EATicketID", "T-9"), "Taken") }, ref onSuccess, ref onFailure);
            var stored = server.GetAlert(alertId);
            Assert.Equal("249/T-9/Taken", stored.ResolutionState + "/" + stored.TicketId + "/" + stored.GetMonitoringAlertHistory().Last().Comments);

            // An annotation becomes a comment with its user, cut to the longest one allowed.
            proxy.UpdateAlerts(new[] { ServerUpdate(alertId, Meta("EANotificationType", "TicketAnnotation") + Meta("EAAnnotationText", "A very long note on the disk") + Meta("EAAnnotationUser", "jdoe"), "Note") }, ref onSuccess, ref onFailure);
            Assert.Equal("jdoe: A very long...", server.GetAlert(alertId).GetMonitoringAlertHistory().Last().Comments);
            Assert.Equal(new[] { alertId, alertId }, succeeded);

            // An alert Operations Manager does not hold can't be updated.
            Guid unknownId = Guid.NewGuid();
            proxy.UpdateAlerts(new[] { ServerUpdate(unknownId, "", "Closed") }, ref onSuccess, ref onFailure);
            Assert.Equal(new[] { unknownId }, failed);
        }

        [Fact]
        public void ConnectorIsInstalledOnceAndFoundByNameOrId()
        {
            var ids = new List<Guid>();
            var first = Connect(Guid.Empty, ids);
            Guid installed = first.Settings.ConnectorId;
            Assert.Equal(new[] { installed }, ids);
            first.Uninitialize();

            // Without an id the connector is found by its name and its id reported again; with
            // the id it is taken as it is.
            Assert.Equal(installed, Connect(Guid.Empty, ids).Settings.ConnectorId);
            Assert.Equal(installed, Connect(installed, ids).Settings.ConnectorId);
            Assert.Equal(new[] { installed, installed }, ids);

            // An id of another connector name is dropped and the connector of the name used.
            Assert.Equal(installed, Connect(Guid.NewGuid(), ids).Settings.ConnectorId);
            using (var group = new ManagementGroup(m_strServer))
            {
                Assert.Single(group.ConnectorFramework.GetConnectors());
                Assert.Single(group.ConnectorFramework.GetConnectorSubscriptions());
            }
        }

        [Fact]
        public void AlertsComeOnceAsNewThenAsUpdatesOfOthersChanges()
        {
            var server = OperationsManagerServer.Connect(m_strServer);
            var proxy = Connect(Guid.Empty);
            Guid computerId = server.AddComputer("SRV02");
            Guid alertId = server.RaiseAlert(ManagementPackAlertSeverity.Warning, "CPU high", "CPU at 99%", computerId);
            m_listRaised.Add(alertId);

            Assert.Equal(1, Pull(proxy));
            AlertOpsMgr2012 alert = m_listNew.Single();
            Assert.Equal(alertId, alert.AlertId);
            Assert.Equal(AlertOpsMgr.AlertSeverity.Warning, alert.Severity);
            Assert.Equal("SRV02", alert.ComputerName);
            Assert.Equal(AlertOpsMgr.AlertTypes.New, alert.AlertType);

            // Acknowledged alerts are not handed on again until someone else changes them.
            Assert.Equal(0, Pull(proxy));
            var changed = server.GetAlert(alertId);
            changed.Owner = "mmiller";
            changed.Update("Looking into it");
            Assert.Equal(1, Pull(proxy));
            AlertOpsMgr2012 update = m_listUpdated.Single();
            Assert.Equal(AlertOpsMgr.AlertTypes.Update, update.AlertType);
            Assert.Equal("mmiller", update.OwnerName);
            Assert.Equal("Looking into it", update.AlertHistory.Last().Comment);
            Assert.Single(m_listNew);
        }

        [Fact]
        public void AnAlertIsTrackedOnlyWhenAskedTo()
        {
            Guid alertId = Guid.NewGuid();
            m_listRaised.Add(alertId);

            // Asked not to insert (a resolved alert), the alert stays untracked and so new.
            Assert.True(SCOMDataManager.TrackAlert(alertId, DateTime.UtcNow, false));
            Assert.True(SCOMDataManager.TrackAlert(alertId, DateTime.UtcNow));
            Assert.False(SCOMDataManager.TrackAlert(alertId, DateTime.UtcNow));
        }

        [Fact]
        public void TasksGoThroughTheNewConnectionAfterAReconnect()
        {
            var server = OperationsManagerServer.Connect(m_strServer);
            Guid computerId = server.AddComputer("SRV03");
            server.AddTask("Ping", true);
            // The operation "run a task" and the scope "every task without credentials".
            server.AddRole("Operators", new[] { "jdoe" }, new[] { new Guid("efe45be5-1c16-4a07-9947-8f12550270bf") }, new[] { new Guid("1f2b89b6-404d-4b3e-a130-8d037b27ea56") }, new Guid[0]);
            var proxy = Connect(Guid.Empty);
            Assert.NotNull(proxy.Tasks);

            ConnectorService.EventConnectorIDReceivedHandler onId = null;
            proxy.Initialize("Enterprise Alert", ConnectorService.AccessCredentialsTypes.WindowsServiceRunAsAccount, null, null, null, ref onId);
            Assert.Equal(new[] { "Ping" }, proxy.Tasks.GetTasks(computerId, "jdoe", new[] { Evtaria.Models.RemoteActions.Scom.RemoteScomTaskType.Task }).Select(t => t.Name));
        }
    }
}
