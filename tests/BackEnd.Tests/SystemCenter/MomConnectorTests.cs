using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BackEnd.Tests.Modules;
using Evtaria.Modules;
using Evtaria.Modules.MOMConnector;
using Evtaria.Modules.MOMConnector.Alerts;
using Evtaria.Modules.MOMConnector.Exceptions;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2007;
using Evtaria.Xml;
using Microsoft.EnterpriseManagement.Configuration;
using OperationsManagerStandIn;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// Runs the Operations Manager connector against the connector framework stand-in, in an
    /// application domain of its own: the connector's web service client takes its endpoint from
    /// MOMConnector.exe.config, which is that domain's configuration file.
    /// </summary>
    public sealed class MomConnectorRun : MarshalByRefObject
    {
        private ConnectorFrameworkStandIn m_standIn;
        private RecordingCommunicator m_recorder;
        private MOMConnectorSubService m_service;

        public override object InitializeLifetimeService() { return null; }

        public void Start(int nPort, string strConnectorName)
        {
            string strUrl = string.Format("http://127.0.0.1:{0}/ConnectorFramework", nPort);
            m_standIn = new ConnectorFrameworkStandIn { Output = TextWriter.Null };
            m_standIn.Open(strUrl);

            var module = new MOMConnectorMainModule();
            WindowsService.GetInstance().MainModule = module;
            m_recorder = RecordingCommunicator.InstallInto(module);
            m_service = new MOMConnectorSubService { MainModule = module, Name = "Operations Manager", IsActive = true };
            m_service.OpsMgrVersion = ConnectorService.ConnectorServices.ConnectorService2007;
            m_service.IntervalsAndDelays.ThirdPartyPollingInterval = 300;
            var connector = (ConnectorService2007)m_service.ConnectorService;
            connector.ConnectorName = strConnectorName;
            connector.WebServiceUrl = strUrl;
            m_service.StartService(true);
        }

        public Guid RaiseAlert(string strName, string strMonitoringObject)
        {
            return m_standIn.RaiseAlert(ManagementPackAlertSeverity.Error, strName, strName + " on " + strMonitoringObject, strMonitoringObject);
        }

        /// <summary>The first event handed on for the alert, as XML; null if none came in time.</summary>
        public string WaitForEvent(Guid alertId, string strEventName)
        {
            CXMLMessage found = m_recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_event/@name") == strEventName
                && m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == alertId.ToString(), 15000);
            return found == null ? null : found.GetXml();
        }

        /// <summary>The status the connector answered the message with index nIndex; null if none.</summary>
        public string WaitForStatus(int nIndex)
        {
            CXMLMessage found = m_recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status"
                && m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString(), 15000);
            return found == null ? null : found.GetXml();
        }

        /// <summary>Hands the connector a message from the server, as its queue would.</summary>
        public void Receive(string strXml)
        {
            m_service.AddMessage(new CXMLMessage(strXml));
        }

        public Guid ConnectorId { get { return m_service.ConnectorService.ConnectorID; } }

        public string AlertState(Guid alertId)
        {
            var alert = m_standIn.GetAlert(alertId);
            return alert.resolutionState + "/" + alert.ticketId;
        }

        public void Stop()
        {
            m_service.StopService(true);
            m_standIn.Close();
        }
    }

    /// <summary>
    /// Starts the module in an application domain of its own, where no database connection is
    /// set; gives the module's directory and the one the alert property match map is read from.
    /// </summary>
    public sealed class MomModuleStart : MarshalByRefObject
    {
        public string[] StartWithoutDatabase()
        {
            var module = new MOMConnectorMainModule();
            typeof(MOMConnectorMainModule).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(module, null);
            return new[] { module.GetModuleDirectory(), AlertPropertyMatchMap.ModuleDirectory };
        }
    }

    [Collection("MOMConnectorMainModule")]
    public class MomConnectorTests
    {
        [Fact]
        public void AStartWhoseTrackingCleanupFailsStillSetsTheMatchMapDirectory()
        {
            string strBin = Path.GetDirectoryName(new Uri(typeof(MomConnectorTests).Assembly.CodeBase).LocalPath);
            AppDomain domain = AppDomain.CreateDomain("MOMConnectorStart", null, new AppDomainSetup { ApplicationBase = strBin });
            var start = (MomModuleStart)domain.CreateInstanceAndUnwrap(typeof(MomModuleStart).Assembly.FullName, typeof(MomModuleStart).FullName);
            string[] directories = start.StartWithoutDatabase();
            Assert.Equal(directories[0], directories[1]);
        }

        private static int FreeTcpPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return nPort;
        }

        /// <summary>
        /// The server's answer to a forwarded alert, as it sends it to the connector: the event's
        /// own parameters with the ticket's status and id, and the comment that goes into the
        /// alert's history.
        /// </summary>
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

        private static AlertOpsMgr2007 Parse(string strMeta, string strOptions, string strBody, string strParams = "")
        {
            var alert = new AlertOpsMgr2007();
            alert.ParseFromXml(new CXMLMessage("<mm_message><mm_header type=\"event\"" + strOptions + " /><mm_event type=\"ConnectorEvent\" name=\"x\">" + strParams + "</mm_event>"
                + "<mm_meta>" + strMeta + "</mm_meta><mm_body>" + strBody + "</mm_body></mm_message>"), "Enterprise Alert", 211);
            return alert;
        }

        [Fact]
        public void ServerMessagesBecomeNewOrUpdatedAlerts()
        {
            Guid alertId = Guid.NewGuid();
            string strId = "<item name=\"ExternalTicketID\"><value>" + alertId + "</value></item>";

            // A message that creates an alert ticket is a new alert, its body the description.
            AlertOpsMgr2007 created = Parse(strId, " msg_options=\"4096\"", "Disk full");
            Assert.Equal(AlertOpsMgr.AlertTypes.New, created.AlertType);
            Assert.Equal("Disk full", created.Description);
            Assert.Empty(created.AlertHistory);

            // Any other message updates the alert; its body becomes a history comment, and a
            // closed ticket resolves the alert.
            AlertOpsMgr2007 closed = Parse(strId + "<item name=\"EATicketStatus\"><value>closed</value></item>", "", "Closed by jdoe");
            Assert.Equal(AlertOpsMgr.AlertTypes.Update, closed.AlertType);
            Assert.Equal(alertId, closed.AlertId);
            Assert.True(closed.IsResolved);
            Assert.Equal("Closed by jdoe", closed.AlertHistory.Single().Comment);
            Assert.False(Parse(strId, "", "").IsResolved);

            // Without an alert id the message can't be matched to an alert.
            Assert.Throws<InvalidAlertException>(() => Parse("", "", "x"));
        }

        [Fact]
        public void HistoryEntriesAddedByTheServerAreRead()
        {
            string strId = "<item name=\"ExternalTicketID\"><value>" + Guid.NewGuid() + "</value></item>";
            AlertOpsMgr2007 alert = Parse(strId, "", "", "<param name=\"AlertHistory\"><value><list_member id=\"0\" action=\"add\">"
                + "<item name=\"Comment\"><value>Taken by alice</value></item><item name=\"ModifiedBy\"><value>alice</value></item></list_member></value></param>");

            AlertHistoryEntry entry = alert.AlertHistory.Single();
            Assert.Equal("Taken by alice", entry.Comment);
            Assert.Equal("alice", entry.ModifiedBy);
        }

        [Fact]
        public void AlertsRaisedInOperationsManagerBecomeEventsAndClosingOneResolvesIt()
        {
            // The test assembly may run from a shadow copy: its original folder holds the module.
            string strBin = Path.GetDirectoryName(new Uri(typeof(MomConnectorTests).Assembly.CodeBase).LocalPath);
            var setup = new AppDomainSetup { ApplicationBase = strBin, ConfigurationFile = Path.Combine(strBin, "MOMConnector.exe.config") };
            // The domain is not unloaded: Mono's unload of a domain whose WCF threads were
            // aborted can fail an assertion that ends the whole test process.
            AppDomain domain = AppDomain.CreateDomain("MOMConnector", null, setup);
            {
                var run = (MomConnectorRun)domain.CreateInstanceAndUnwrap(typeof(MomConnectorRun).Assembly.FullName, typeof(MomConnectorRun).FullName);
                run.Start(FreeTcpPort(), "Enterprise Alert");
                try
                {
                    // With no connector id configured, the connector installs itself first.
                    Guid alertId = run.RaiseAlert("Disk full", "SRV01");
                    var newAlert = new CXMLMessage(run.WaitForEvent(alertId, "NewAlert"));
                    Assert.NotEqual(Guid.Empty, run.ConnectorId);
                    Assert.Equal("event", newAlert.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal("SRV01", newAlert.GetNodeValue("mm_message/mm_event/param[@name='MonitoringObjectName']/value"));
                    // An Error alert is critical for the server.
                    Assert.Equal("2", newAlert.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));

                    // The server closes the alert: it is resolved (255) with the server's ticket.
                    run.Receive(UpdateMessage(newAlert, 7, alertId, "closed", "T-1"));
                    Assert.Contains("transmitted", run.WaitForStatus(7));
                    Assert.Equal("255/T-1", run.AlertState(alertId));
                }
                finally
                {
                    run.Stop();
                }
            }
        }
    }
}
