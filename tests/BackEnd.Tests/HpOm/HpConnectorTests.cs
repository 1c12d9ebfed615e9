using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using BackEnd.Tests.HP;
using Evtaria.Modules.HpConnector;
using Evtaria.Modules.HpConnector.Connectors;
using Evtaria.Modules.HpConnector.Connectors.OMi;
using Evtaria.Modules.HpConnector.Exceptions;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.HpOm
{
    /// <summary>
    /// The rules the OMi connector's polling rests on: how an OMi event turns into an alert
    /// message, which configured states count, which connector a configured version starts, and
    /// how the web service's refusals are reported.
    /// </summary>
    public class HpConnectorTests
    {
        private static OMiEvent ParseEvent(string strSeverity, string strState)
        {
            string strXml = HpConnectorModuleTests.EventXml("event", "ev-1", strState, strSeverity, "2026-12-13T11:00:00Z");
            var evt = (event_type)new XmlSerializer(typeof(event_type)).Deserialize(new StringReader(strXml));
            OMiEvent e = OMiEventFactory.Create(evt);
            e.Timestamp = new DateTime(2026, 12, 13, 11, 0, 0, DateTimeKind.Utc);
            return e;
        }

        [Fact]
        public void AnEventsSeverityAndChangeTypeDecideTheAlertMessage()
        {
            OMiEvent e = ParseEvent("major", "open");
            Assert.Equal("ev-1", e.Id);
            Assert.Equal("Disk full on srv01", e.Title);

            e.ChangeType = AlertChangeType.New;
            CXMLMessage xmlNew = e.ConvertToXml("//q:mmhpomconnector/HPOMConnector/OMi");
            Assert.Equal("NewAlert", xmlNew.GetNodeValue("mm_message/mm_event/@name"));
            Assert.Equal("1", xmlNew.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
            Assert.Null(xmlNew.GetNodeValue("mm_message/mm_meta/item[@name='EATicketStatus']/value"));

            // minor takes the lowest alert severity; a modified event is an update
            e = ParseEvent("minor", "open");
            e.ChangeType = AlertChangeType.Modified;
            CXMLMessage xmlModified = e.ConvertToXml("//q:mmhpomconnector/HPOMConnector/OMi");
            Assert.Equal("AlertUpdate", xmlModified.GetNodeValue("mm_message/mm_event/@name"));
            Assert.Equal("0", xmlModified.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));

            // a severity the mapping does not know sends none; a closed event closes the ticket
            e = ParseEvent("warning", "closed");
            e.ChangeType = AlertChangeType.Closed;
            CXMLMessage xmlClosed = e.ConvertToXml("//q:mmhpomconnector/HPOMConnector/OMi");
            Assert.Null(xmlClosed.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
            Assert.Equal("closed", xmlClosed.GetNodeValue("mm_message/mm_meta/item[@name='EATicketStatus']/value"));
        }

        [Fact]
        public void ConfiguredStatesAndVersionsAreTranslated()
        {
            Assert.Equal(new[] { "open", "in_progress", "resolved", "custom" },
                ConnectorServiceOMi.LifecycleStates.TranslateToOMiState(" Open; In Progress,Resolved;;custom "));
            Assert.Empty(ConnectorServiceOMi.LifecycleStates.TranslateToOMiState("  "));

            // the configured version names the class that polls
            Assert.Equal(typeof(ConnectorServiceOMi).FullName, ConnectorService.GetAssembledClassName(ConnectorServiceType.ConnectorServiceOMi));
            var service = new ConnectorServiceOMi { OMiServiceUrl = "omi.example:443" };
            Assert.Equal("https://omi.example:443/omi/opr-console/rest", service.ServiceUrl);
            service.AdditionalHttpHeaders = "X-Tenant: 7\r\nbroken line\n: no name\nX-Url: http://a:b\n";
            var headers = service.GetAdditionalHttpHeaders();
            Assert.Equal(2, headers.Count);
            Assert.Equal("7", headers["X-Tenant"]);
            Assert.Equal("http://a:b", headers["X-Url"]);
        }

        [Fact]
        public void ARefusedOrEmptyAnswerIsReportedWithItsServiceStatus()
        {
            int nStatus = 401;
            using (var server = new FakeHttpServer(r => Tuple.Create(nStatus, nStatus == 200 ? "" : "<error/>"), "application/xml"))
            {
                IOMiClient client = OMiClientBuilder.GetOMiClient("http://127.0.0.1:" + server.Port + "/omi/opr-console/rest", "admin", "wrong", "en-US");
                var ex = Assert.Throws<AggregateException>(() => client.GetEventList(10, 1, DateTime.UtcNow, false, false, false, false, null, true, null).Result);
                var serviceEx = Assert.IsType<ServiceException>(ex.InnerException);
                Assert.Equal(HpConnectorSubService.ServiceStatuses.AuthenticationError, serviceEx.ServiceStatus);

                nStatus = 200;
                ex = Assert.Throws<AggregateException>(() => client.GetEventList(10, 1, DateTime.UtcNow, false, false, false, false, null, true, null).Result);
                Assert.Equal(HpConnectorSubService.ServiceStatuses.ConnectionError, Assert.IsType<ServiceException>(ex.InnerException).ServiceStatus);
            }
        }
    }
}
