using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BackEnd.Tests.Modules;
using Evtaria.Modules.HpConnector;
using Evtaria.Modules.HpConnector.Connectors;
using Evtaria.Modules.HpConnector.Connectors.OM8;
using Evtaria.Modules.HpConnector.Connectors.OM8.Reference;
using Evtaria.Xml;
using HpOmStandIn;
using Xunit;

namespace BackEnd.Tests.HpOm
{
    /// <summary>
    /// The HP Operations Manager for Windows connector (OM8) as the HP connector module runs it,
    /// against the incident web service stand-in: it subscribes, pulls the changed incidents and
    /// hands new ones on as alerts; an acknowledged alert annotates and owns its incident.
    /// </summary>
    [Collection("Working directory")]
    public class HpOmConnectorTests
    {
        private static string Meta(CXMLMessage xmlEvent, string strName)
        {
            return xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='" + strName + "']/value");
        }

        private static Func<CXMLMessage, bool> EventFor(string strId, string strEvent)
        {
            return m => m.GetNodeValue("mm_message/mm_header/@type") == "event" && Meta(m, "ExternalTicketID") == strId
                && m.GetNodeValue("mm_message/mm_event/@name") == strEvent;
        }

        [Fact]
        public void TwoIncidentsBecomeAlertsAndAnAcknowledgedAlertAnnotatesAndOwnsItsIncident()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(HpConnectorMainModule.Instance);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string strUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/opr-webservice/Incident.svc";
            probe.Stop();
            var standIn = new IncidentWebService("admin", "admin");
            standIn.Open(strUrl);
            var service = new HpConnectorSubService { MainModule = HpConnectorMainModule.Instance, Name = "OM8", IsActive = true };
            try
            {
                service.HPOMVersion = ConnectorServiceType.ConnectorServiceOM8Windows;
                var connector = (ConnectorServiceOM8Windows)service.ConnectorService;
                connector.ServiceUrl = strUrl;
                connector.ServiceUser = "admin";
                connector.ServicePassword = "admin";
                connector.AnnotateIncidents = connector.OwnIncidents = connector.CloseIncidents = connector.FilterConnectorUpdates = true;
                typeof(HpConnectorSubService).GetMethod("ConnectorSource_Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);

                string strDisk = standIn.RaiseIncident("Critical", "Disk full", "The disk C: is full", "srv01");
                string strCpu = standIn.RaiseIncident("Major", "CPU load high", "CPU load above 95 %", "srv02");
                Assert.Equal(2, connector.PullAlerts());
                CXMLMessage xmlDisk = recorder.WaitFor(EventFor(strDisk, "NewAlert"));
                Assert.NotNull(xmlDisk);
                Assert.Equal("2", Meta(xmlDisk, "EAEventSeverity"));
                Assert.Equal("Disk full", xmlDisk.GetNodeValue("mm_message/mm_event/param[@name='Title']/value"));
                Assert.Equal("1", Meta(recorder.WaitFor(EventFor(strCpu, "NewAlert")), "EAEventSeverity"));

                CXMLMessage xmlAccepted = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "", "ConnectorEvent", "AlertUpdate", 7401, "", "", "");
                xmlAccepted.PutNode("mm_message/mm_header/@index", "7401");
                xmlAccepted.PutMetaItem("ExternalTicketID", strDisk);
                xmlAccepted.PutMetaItem("EATicketStatus", "accepted");
                xmlAccepted.PutNode("mm_message/mm_body", "Taken by alice");
                typeof(HpConnectorSubService).GetMethod("ConnectorSource_HandleMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { xmlAccepted });

                CXMLMessage xmlStatus = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == "7401");
                Assert.Equal("transmitted", xmlStatus.GetNodeValue("mm_message/mm_status/@status"));
                Assert.Contains("work in progress, owned by 'admin', annotations: Taken by alice", standIn.Describe(strDisk));
                // the connector's own annotation and ownership come back as changes, and are not handed on
                Assert.Equal(2, connector.PullAlerts());
                Assert.Empty(recorder.All(EventFor(strDisk, "AlertUpdate")));
            }
            finally
            {
                typeof(HpConnectorSubService).GetMethod("ConnectorSource_Uninitialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
                standIn.Close();
            }
        }

        [Fact]
        public void AUsersAnnotationIsPostedWithItsAuthorAndItsEchoIsNotHandedOn()
        {
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(HpConnectorMainModule.Instance);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string strUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/opr-webservice/Incident.svc";
            probe.Stop();
            var standIn = new IncidentWebService("admin", "admin");
            standIn.Open(strUrl);
            var service = new HpConnectorSubService { MainModule = HpConnectorMainModule.Instance, Name = "OM8", IsActive = true };
            try
            {
                service.HPOMVersion = ConnectorServiceType.ConnectorServiceOM8Windows;
                var connector = (ConnectorServiceOM8Windows)service.ConnectorService;
                connector.ServiceUrl = strUrl;
                connector.ServiceUser = "admin";
                connector.ServicePassword = "admin";
                connector.AnnotateIncidents = connector.FilterConnectorUpdates = true;
                typeof(HpConnectorSubService).GetMethod("ConnectorSource_Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);

                string strDisk = standIn.RaiseIncident("Critical", "Disk full", "The disk C: is full", "srv01");
                Assert.Equal(1, connector.PullAlerts());
                Assert.NotNull(recorder.WaitFor(EventFor(strDisk, "NewAlert")));

                CXMLMessage xmlAnnotation = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "", "ConnectorEvent", "AlertUpdate", 7402, "", "", "");
                xmlAnnotation.PutNode("mm_message/mm_header/@index", "7402");
                xmlAnnotation.PutMetaItem("ExternalTicketID", strDisk);
                xmlAnnotation.PutMetaItem("EANotificationType", "TicketAnnotation");
                xmlAnnotation.PutMetaItem("EAAnnotationText", "Looking into it");
                xmlAnnotation.PutMetaItem("EAAnnotationUser", "alice");
                typeof(HpConnectorSubService).GetMethod("ConnectorSource_HandleMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { xmlAnnotation });

                Assert.Contains("annotations: alice: Looking into it", standIn.Describe(strDisk));
                // the connector's own annotation comes back as a change, and is not handed on
                Assert.Equal(1, connector.PullAlerts());
                Assert.Empty(recorder.All(EventFor(strDisk, "AlertUpdate")));
            }
            finally
            {
                typeof(HpConnectorSubService).GetMethod("ConnectorSource_Uninitialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
                standIn.Close();
            }
        }

        [Fact]
        public void AnIncidentWorkedOnReadsBackAsWorkInProgress()
        {
            AlertOM8 alert = new AlertOM8().ParseFromIncident(new Incident { IncidentID = "4711", Title = "Disk full", LifecycleState = "work in progress", ChangeType = "Modified" });
            Assert.Equal(LifecycleState.WorkInProgress, alert.Lifecycle);
        }
    }
}
