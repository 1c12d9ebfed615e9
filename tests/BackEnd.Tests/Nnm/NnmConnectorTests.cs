using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.HpConnector;
using Evtaria.Modules.HpConnector.Connectors;
using LifecycleStatesEnum = Evtaria.Modules.HpNnmConnector.Connectors.LifecycleStatesEnum;
using LifecycleStatesFlags = Evtaria.Modules.HpNnmConnector.Connectors.LifecycleStatesFlags;
using Evtaria.Modules.HpNnmConnector.Connectors.NNM9;
using Evtaria.Xml;
using NnmStandIn;
using Xunit;

namespace BackEnd.Tests.Nnm
{
    /// <summary>
    /// The HP NNM connector (053) as the HP connector module runs it, against the NNM incident web
    /// service stand-in: incidents become alerts, their lifecycle changes update or close them, and
    /// alert changes go back to the incidents.
    /// </summary>
    [Collection("Working directory")]
    public class NnmConnectorTests
    {
        private static IncidentWebService StandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var standIn = new IncidentWebService();
            standIn.Open("http://127.0.0.1:" + nPort + "/");
            return standIn;
        }

        private static string Param(CXMLMessage xmlEvent, string strName)
        {
            return xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='" + strName + "']/value");
        }

        private static string Meta(CXMLMessage xmlEvent, string strName)
        {
            return xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='" + strName + "']/value");
        }

        /// <summary>The incident ids start at 1 on each stand-in, so an incident is found by its title, which each test makes its own.</summary>
        private static Func<CXMLMessage, bool> EventFor(string strTitle, string strEvent)
        {
            return m => m.GetNodeValue("mm_message/mm_header/@type") == "event" && Param(m, "Title") == strTitle
                && m.GetNodeValue("mm_message/mm_event/@name") == strEvent;
        }

        private static string Title(string strTitle)
        {
            return strTitle + " " + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>A service of the module polling the stand-in, its alerts handed on to the recorder.</summary>
        private static HpConnectorSubService Service(IncidentWebService standIn)
        {
            var service = new HpConnectorSubService { MainModule = HpConnectorMainModule.Instance, Name = "NNM", IsActive = true };
            service.HPOMVersion = ConnectorServiceType.ConnectorServiceNnm9;
            var connector = (ConnectorServiceNnm9)service.ConnectorService;
            connector.ServiceUrl = standIn.Root;
            connector.ServiceUser = "admin";
            connector.ServicePassword = "admin";
            connector.AnnotateIncidents = connector.CloseIncidents = connector.FilterConnectorUpdates = true;
            connector.MapIncidentStatusEAOpen = LifecycleStatesEnum.Registered;
            connector.MapIncidentStatusEAAcknowledged = LifecycleStatesEnum.InProgress;
            connector.MapIncidentStatusEAResolved = LifecycleStatesEnum.Completed;
            connector.MapEACloseAlertForIncidentStatus = LifecycleStatesFlags.Completed | LifecycleStatesFlags.Closed;
            typeof(HpConnectorSubService).GetMethod("ConnectorSource_Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
            return service;
        }

        [Fact]
        public void TwoIncidentsBecomeAlertsAndAClosedIncidentClosesItsAlert()
        {
            FieldInfo instance = typeof(HpConnectorMainModule).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
            object previousModule = instance.GetValue(null);
            IncidentWebService standIn = StandIn();
            // the module reads HpConnector.xml from its working directory: its NNM service polls the stand-in, its OMi service is off
            string strDir = Path.Combine(Path.GetTempPath(), "nnmconnector-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            string strConfig = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HpConnector.xml"))
                .Replace("http://127.0.0.1:8004", standIn.Root.TrimEnd('/'))
                .Replace("<param name=\"ThirdPartyPollingInterval\"><value>30000</value></param>", "<param name=\"ThirdPartyPollingInterval\"><value>1000</value></param>");
            int nOMiActive = strConfig.IndexOf("<param name=\"Active\"><value>1</value></param>");
            File.WriteAllText(Path.Combine(strDir, "HpConnector.xml"), strConfig.Substring(0, nOMiActive) + "<param name=\"Active\"><value>0</value></param>"
                + strConfig.Substring(nOMiActive + "<param name=\"Active\"><value>1</value></param>".Length));
            string strOldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = strDir;

            var module = new HpConnectorMainModule();
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            ManualResetEvent stop = null;
            try
            {
                stop = Fax.FaxModuleTests.Start(module, recorder, "mmhpomconnector", "HPOMConnector", null);
                string strDisk = Title("Disk full"), strNode = Title("Node down");
                string strDiskId = standIn.AddIncident("Critical", strDisk, "srv01");
                string strNodeId = standIn.AddIncident("Major", strNode, "srv02");
                CXMLMessage xmlDisk = recorder.WaitFor(EventFor(strDisk, "NewAlert"), 60000);
                CXMLMessage xmlNode = recorder.WaitFor(EventFor(strNode, "NewAlert"), 60000);
                Assert.NotNull(xmlDisk);
                Assert.NotNull(xmlNode);
                Assert.Equal(strDiskId, Meta(xmlDisk, "ExternalTicketID"));
                Assert.Equal("srv02", Param(xmlNode, "SourceNodeName"));
                Assert.Equal("inbound", xmlDisk.GetNodeValue("mm_message/mm_header/@subtype"));
                // handed on, the incidents are marked as known to the connector
                for (int i = 0; i < 100 && !standIn.Describe(strNodeId).Contains("EAIncidentStatusKnown=com.hp.nms.incident.lifecycle.Registered"); i++)
                    Thread.Sleep(100);
                Assert.Contains("EAIncidentStatusKnown=com.hp.nms.incident.lifecycle.Registered", standIn.Describe(strNodeId));

                standIn.SetLifecycleState(strNodeId, IncidentWebService.LIFECYCLE + "Closed");
                CXMLMessage xmlClosed = recorder.WaitFor(EventFor(strNode, "AlertUpdate"), 60000);
                Assert.NotNull(xmlClosed);
                Assert.Equal("closed", Meta(xmlClosed, "EATicketStatus"));
                Assert.Empty(recorder.All(EventFor(strDisk, "AlertUpdate")));
            }
            finally
            {
                module.StopModule();
                stop?.Set();
                standIn.Close();
                instance.SetValue(null, previousModule);
                Environment.CurrentDirectory = strOldDir;
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmhpomconnector");
                Directory.Delete(strDir, true);
            }
        }

        [Fact]
        public void AnIncidentsSeverityAndLifecycleChangesDecideItsAlert()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(HpConnectorMainModule.Instance);
            IncidentWebService standIn = StandIn();
            try
            {
                HpConnectorSubService service = Service(standIn);
                string strCriticalTitle = Title("Disk full"), strWarningTitle = Title("CPU high"), strInProgressTitle = Title("Node down");
                string strCritical = standIn.AddIncident("Critical", strCriticalTitle, "srv01");
                standIn.AddIncident("Warning", strWarningTitle, "srv01");
                // an incident already in progress is not the open state: it is only marked as known
                string strInProgress = standIn.AddIncident("Major", strInProgressTitle, "srv02");
                standIn.SetLifecycleState(strInProgress, IncidentWebService.LIFECYCLE + "InProgress");

                Assert.Equal(3, service.ConnectorService.PullAlerts());
                Assert.Equal("2", Meta(recorder.WaitFor(EventFor(strCriticalTitle, "NewAlert")), "EAEventSeverity"));
                CXMLMessage xmlWarning = recorder.WaitFor(EventFor(strWarningTitle, "NewAlert"));
                Assert.Equal("0", Meta(xmlWarning, "EAEventSeverity"));
                Assert.Equal("Registered", Param(xmlWarning, "LifecycleState"));
                Assert.Equal("com.hp.nms.incident.lifecycle.Registered", Param(xmlWarning, "LifecycleStateRaw"));
                Assert.Empty(recorder.All(m => Param(m, "Title") == strInProgressTitle));
                Assert.Contains("EAIncidentStatusKnown=com.hp.nms.incident.lifecycle.InProgress", standIn.Describe(strInProgress));
                // nothing changed since: nothing is handed on again
                Assert.Equal(0, service.ConnectorService.PullAlerts());

                // back to registered: an update; completed: closes the alert; registered again: reopens it
                standIn.SetLifecycleState(strInProgress, IncidentWebService.LIFECYCLE + "Registered");
                service.ConnectorService.PullAlerts();
                CXMLMessage xmlModified = recorder.WaitFor(EventFor(strInProgressTitle, "AlertUpdate"));
                Assert.Equal("Modified", Param(xmlModified, "ChangeType"));
                Assert.Null(Meta(xmlModified, "EATicketStatus"));

                standIn.SetLifecycleState(strCritical, IncidentWebService.LIFECYCLE + "Completed");
                service.ConnectorService.PullAlerts();
                CXMLMessage xmlCompleted = recorder.WaitFor(EventFor(strCriticalTitle, "AlertUpdate"));
                Assert.Equal("closed", Meta(xmlCompleted, "EATicketStatus"));
                Assert.Equal("com.hp.nms.incident.lifecycle.Registered", Param(xmlCompleted, "Cia:EAIncidentStatusKnown"));

                standIn.SetLifecycleState(strCritical, IncidentWebService.LIFECYCLE + "Registered");
                service.ConnectorService.PullAlerts();
                CXMLMessage xmlReopened = recorder.WaitFor(m => EventFor(strCriticalTitle, "AlertUpdate")(m) && Param(m, "ChangeType") == "Reopened");
                Assert.NotNull(xmlReopened);
                Assert.Null(Meta(xmlReopened, "EATicketStatus"));
            }
            finally
            {
                standIn.Close();
            }
        }

        [Fact]
        public void AResolvedAlertMovesItsIncidentOnAndAnnotatesIt()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(HpConnectorMainModule.Instance);
            IncidentWebService standIn = StandIn();
            try
            {
                HpConnectorSubService service = Service(standIn);
                MethodInfo handle = typeof(HpConnectorSubService).GetMethod("ConnectorSource_HandleMessage", BindingFlags.Instance | BindingFlags.NonPublic);
                string strId = standIn.AddIncident("Critical", "Disk full", "srv01");
                service.ConnectorService.PullAlerts();

                CXMLMessage xmlResolved = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "", "ConnectorEvent", "AlertUpdate", 7301, "", "", "");
                xmlResolved.PutNode("mm_message/mm_header/@index", "7301");
                xmlResolved.PutMetaItem("ExternalTicketID", strId);
                xmlResolved.PutMetaItem("EATicketStatus", "closed");
                xmlResolved.PutMetaItem("EATicketStatusOld", "open");
                xmlResolved.PutMetaItem("EANotificationType", "TicketAnnotation");
                xmlResolved.PutMetaItem("EAAnnotationText", "Disk cleaned");
                xmlResolved.PutMetaItem("EAAnnotationUser", "alice");
                handle.Invoke(service, new object[] { xmlResolved });

                // resolved ("closed", as the server sends it) is mapped to Completed, reached through the states before it; the note is appended
                CXMLMessage xmlStatus = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == "7301");
                Assert.Equal("transmitted", xmlStatus.GetNodeValue("mm_message/mm_status/@status"));
                string strIncident = standIn.Describe(strId);
                Assert.Contains(": Completed,", strIncident);
                Assert.Matches(@"notes '\[[^\]]+ \(UTC\)\] alice: Disk cleaned'", strIncident);
                // the connector's own change is known, so it is not handed back as a change
                Assert.Contains("EAIncidentStatusKnown=com.hp.nms.incident.lifecycle.Completed", strIncident);
                Assert.Equal(0, service.ConnectorService.PullAlerts());

                // an incident is never moved back to an earlier state
                CXMLMessage xmlOpened = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "", "ConnectorEvent", "AlertUpdate", 7302, "", "", "");
                xmlOpened.PutNode("mm_message/mm_header/@index", "7302");
                xmlOpened.PutMetaItem("ExternalTicketID", strId);
                xmlOpened.PutMetaItem("EATicketStatus", "open");
                handle.Invoke(service, new object[] { xmlOpened });
                Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "7302" && m.GetNodeValue("mm_message/mm_status/@status") == "transmitted"));
                Assert.Contains(": Completed,", standIn.Describe(strId));

                // an annotation alone, without a ticket status, is written and answered transmitted
                CXMLMessage xmlNote = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "", "ConnectorEvent", "AlertUpdate", 7303, "", "", "");
                xmlNote.PutNode("mm_message/mm_header/@index", "7303");
                xmlNote.PutMetaItem("ExternalTicketID", strId);
                xmlNote.PutMetaItem("EANotificationType", "TicketAnnotation");
                xmlNote.PutMetaItem("EAAnnotationText", "Checked again");
                handle.Invoke(service, new object[] { xmlNote });
                Assert.Equal("transmitted", recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "7303" && m.GetNodeValue("mm_message/mm_header/@type") == "status").GetNodeValue("mm_message/mm_status/@status"));
                Assert.Contains("Checked again", standIn.Describe(strId));
            }
            finally
            {
                standIn.Close();
            }
        }

        [Fact]
        public void TheServiceUrlNamesTheIncidentWebService()
        {
            var service = new HpConnectorSubService { MainModule = HpConnectorMainModule.Instance, Name = "NNM" };
            service.HPOMVersion = ConnectorServiceType.ConnectorServiceNnm9;
            var connector = (ConnectorServiceNnm9)service.ConnectorService;
            Assert.Equal(ConnectorServiceType.ConnectorServiceNnm9, service.HPOMVersion);
            // an http address without a port takes NNM's web service port; a path given is kept
            connector.ServiceUrl = "http://nnm.example";
            Assert.Equal("Endpoint address: http://nnm.example:8004/IncidentBeanService/IncidentBean", connector.ClientInfo);

            service.HPOMVersion = ConnectorServiceType.ConnectorServiceNnm9;
            connector = (ConnectorServiceNnm9)service.ConnectorService;
            connector.ServiceUrl = "http://nnm.example:9000/nnm/Incidents";
            Assert.Equal("Endpoint address: http://nnm.example:9000/nnm/Incidents", connector.ClientInfo);

            service.HPOMVersion = ConnectorServiceType.ConnectorServiceNnm9;
            ((ConnectorServiceNnm9)service.ConnectorService).ServiceUrl = "not a url";
            var error = Assert.Throws<Evtaria.Modules.HpConnector.Exceptions.ServiceException>(() => service.ConnectorService.ClientInfo);
            Assert.Equal(HpConnectorSubService.ServiceStatuses.UriFormat, error.ServiceStatus);
        }
    }
}
