extern alias OpsMgr2012;
using System;
using System.IO;
using System.Linq;
using BackEnd.Tests.Modules;
using Evtaria.Modules;
using Evtaria.Modules.MOMConnector;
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
    /// Runs the Operations Manager connector with OpsMgrVersion 3 (2012) against the management
    /// group stand-in, in an application domain of its own with MOMConnector.exe.config.
    /// </summary>
    public sealed class MomConnector2012Run : MarshalByRefObject
    {
        private OperationsManagerServer m_server;
        private RecordingCommunicator m_recorder;
        private MOMConnectorSubService m_service;

        public override object InitializeLifetimeService() { return null; }

        public void Start(string strServerName, string strConnectorName)
        {
            // The alert tracking table, as the service's database settings give it.
            SCOMDataManager.SetDatabaseConnection("Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea", true);
            m_server = OperationsManagerServer.Connect(strServerName);
            var module = new MOMConnectorMainModule();
            WindowsService.GetInstance().MainModule = module;
            m_recorder = RecordingCommunicator.InstallInto(module);
            m_service = new MOMConnectorSubService { MainModule = module, Name = "Operations Manager 2012", IsActive = true };
            m_service.OpsMgrVersion = ConnectorService.ConnectorServices.ConnectorService2012;
            m_service.IntervalsAndDelays.ThirdPartyPollingInterval = 300;
            var connector = (ConnectorService2012)m_service.ConnectorService;
            connector.ConnectorName = strConnectorName;
            connector.ServerName = strServerName;
            // A closed ticket closes the alert (the management group's "Closed" state).
            connector.ChangeStatusOnResolved = true;
            using (var group = new ManagementGroup(strServerName))
                connector.StatusForAlertResolvedGuid = group.OperationalData.GetMonitoringAlertResolutionStates().Single(s => s.Name == "Closed").Id.ToString();
            m_service.StartService(true);
        }

        public Guid RaiseAlert(string strName, string strComputer, string strGroup)
        {
            Guid computerId = m_server.AddComputer(strComputer);
            m_server.AddToGroup(strGroup, computerId);
            return m_server.RaiseAlert(ManagementPackAlertSeverity.Error, strName, strName + " on " + strComputer, computerId);
        }

        /// <summary>The first event handed on for the alert, as XML; null if none came in time.</summary>
        public string WaitForEvent(Guid alertId, string strEventName)
        {
            CXMLMessage found = m_recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_event/@name") == strEventName
                && m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == alertId.ToString(), 20000);
            return found == null ? null : found.GetXml();
        }

        public string WaitForStatus(int nIndex)
        {
            CXMLMessage found = m_recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status"
                && m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString(), 20000);
            return found == null ? null : found.GetXml();
        }

        /// <summary>An operator takes the alert over in the console.</summary>
        public void OperatorUpdate(Guid alertId, string strOwner, string strComment)
        {
            var alert = m_server.GetAlert(alertId);
            alert.Owner = strOwner;
            alert.Update(strComment);
        }

        public int CountEvents(Guid alertId, string strEventName)
        {
            return m_recorder.All(m => m.GetNodeValue("mm_message/mm_event/@name") == strEventName
                && m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == alertId.ToString()).Length;
        }

        public void Receive(string strXml)
        {
            m_service.AddMessage(new CXMLMessage(strXml));
        }

        public Guid ConnectorId { get { return m_service.ConnectorService.ConnectorID; } }

        /// <summary>The alert's resolution state, ticket id and last history comment.</summary>
        public string AlertState(Guid alertId)
        {
            var alert = m_server.GetAlert(alertId);
            return alert.ResolutionState + "/" + alert.TicketId + "/" + alert.GetMonitoringAlertHistory().Last().Comments;
        }

        public void Stop()
        {
            m_service.StopService(true);
        }
    }

    [Collection("MOMConnectorMainModule")]
    public class MomConnector2012Tests
    {
        private static string UpdateMessage(CXMLMessage forwarded, int nIndex, Guid alertId, string strTicketStatus, string strTicketId)
        {
            var update = new CXMLMessage(forwarded.GetXml());
            update.PutNode("mm_message/mm_header/@index", nIndex);
            update.PutNode("mm_message/mm_header/@subtype", "outbound");
            update.PutNode("mm_message/mm_header/@username", "jdoe");
            update.PutNode("mm_message/mm_body", "Closed by jdoe");
            update.PutNode("mm_message/mm_meta/item[@name='ExternalTicketID']/value", alertId.ToString());
            update.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", strTicketStatus);
            update.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketID\"]/value", strTicketId);
            return update.GetXml();
        }

        [Fact]
        public void AlertsOfTheManagementGroupBecomeEventsAndClosingOneClosesIt()
        {
            string strBin = Path.GetDirectoryName(new Uri(typeof(MomConnector2012Tests).Assembly.CodeBase).LocalPath);
            var setup = new AppDomainSetup { ApplicationBase = strBin, ConfigurationFile = Path.Combine(strBin, "MOMConnector.exe.config") };
            // Not unloaded, as in MomConnectorTests: Mono's unload can end the test process.
            AppDomain domain = AppDomain.CreateDomain("MOMConnector2012", null, setup);
            string strServer = "scom" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                var run = (MomConnector2012Run)domain.CreateInstanceAndUnwrap(typeof(MomConnector2012Run).Assembly.FullName, typeof(MomConnector2012Run).FullName);
                run.Start(strServer, "Enterprise Alert");
                try
                {
                    // The connector installs itself in the management group, subscribes and
                    // hands the alert on with the object's groups and classes.
                    Guid alertId = run.RaiseAlert("Disk full", "SRV01", "Web Servers");
                    string strNewAlert = run.WaitForEvent(alertId, "NewAlert");
                    Assert.NotNull(strNewAlert);
                    var newAlert = new CXMLMessage(strNewAlert);
                    Assert.NotEqual(Guid.Empty, run.ConnectorId);
                    Assert.Equal("SRV01", newAlert.GetNodeValue("mm_message/mm_event/param[@name='MonitoringObjectName']/value"));
                    Assert.Equal(";Web Servers;", newAlert.GetNodeValue("mm_message/mm_event/param[@name='Groups']/value"));
                    Assert.Contains(";Windows Computer;", newAlert.GetNodeValue("mm_message/mm_event/param[@name='Classes']/value"));
                    Assert.Equal("2", newAlert.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));

                    // An operator's change in the console is handed on as an update.
                    run.OperatorUpdate(alertId, "mmiller", "Looking into it");
                    var update = new CXMLMessage(run.WaitForEvent(alertId, "AlertUpdate"));
                    Assert.Equal("mmiller", update.GetNodeValue("mm_message/mm_event/param[@name='OwnerName']/value"));

                    // The server closes the ticket: the alert is closed (255) with its ticket id
                    // and the comment in its history; the connector's own change does not come
                    // back to it.
                    run.Receive(UpdateMessage(newAlert, 7, alertId, "closed", "T-1"));
                    Assert.Contains("transmitted", run.WaitForStatus(7));
                    Assert.Equal("255/T-1/Closed by jdoe", run.AlertState(alertId));
                    System.Threading.Thread.Sleep(1500);
                    Assert.Equal(1, run.CountEvents(alertId, "AlertUpdate"));
                }
                finally
                {
                    run.Stop();
                }
            }
            finally
            {
                foreach (string strStore in new[] { "OperationsManagerStandIn", "ServiceManagerStandIn" })
                    File.Delete(Path.Combine(Path.Combine(Path.GetTempPath(), strStore), strServer + ".xml"));
            }
        }
    }
}
