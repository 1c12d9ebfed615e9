using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Evtaria.Models.Opc;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Opc
{
    /// <summary>
    /// The OPC connector's OPC UA service as the module runs it: it subscribes the nodes and event
    /// subscriptions of the database, turns value changes past a node's limit into alerts and back,
    /// and hands the server's events on.
    /// </summary>
    [Collection("OPC server")]
    public class OpcUaConnectorTests
    {
        private readonly OpcServerFixture m_fixture;

        public OpcUaConnectorTests(OpcServerFixture fixture)
        {
            m_fixture = fixture;
            // the subscription is in place once the service reports the node the server doesn't know
            Assert.True(m_fixture.Recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/description") == "1 node subscriptions are invalid.", 60000) != null,
                string.Join("\n", m_fixture.Recorder.All(m => m.GetNodeValue("mm_message/mm_header/@type") == "info").Select(m => m.GetNodeValue("mm_message/mm_info/description"))));
        }

        private CXMLMessage WaitForEvent(string strName, string strParam, string strValue, int nTimeoutMs = 15000)
        {
            return m_fixture.Recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@service_from_guid") == m_fixture.ServiceGuid.ToString()
                && m.GetNodeValue("mm_message/mm_event/@name") == strName
                && m.GetNodeValue("mm_message/mm_event/param[@name='" + strParam + "']/value") == strValue, nTimeoutMs);
        }

        private static string Param(CXMLMessage xml, string strName)
        {
            return xml.GetNodeValue("mm_message/mm_event/param[@name='" + strName + "']/value");
        }

        [Fact]
        public void TwoValueChangesPastTheirLimitsBecomeTwoAlertsWithTheNodesValues()
        {
            m_fixture.Type("set ns=2;s=Boiler1.Temperature 85", "UA node ns=2;s=Boiler1.Temperature = Double:85 (1 monitored items)");
            CXMLMessage xmlTemperature = WaitForEvent("NewAlert", "Temperature", "85");
            Assert.NotNull(xmlTemperature);
            Assert.Equal("event", xmlTemperature.GetNodeValue("mm_message/mm_header/@type"));
            Assert.Equal("Boiler1.Temperature", Param(xmlTemperature, "TriggerNodes"));
            Assert.Equal("ValueChanged", Param(xmlTemperature, "ReadType"));
            Assert.Equal(m_fixture.ServiceGuid + "_Temperature", xmlTemperature.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value"));
            Assert.Equal("OpcUA", xmlTemperature.GetNodeValue("mm_message/mm_meta/item[@name='EventType']/value"));

            m_fixture.Type("set ns=2;s=Boiler1.Pressure 7.5", "UA node ns=2;s=Boiler1.Pressure");
            CXMLMessage xmlPressure = WaitForEvent("NewAlert", "Pressure", "7.5");
            Assert.NotNull(xmlPressure);
            Assert.Equal("Boiler1.Pressure", Param(xmlPressure, "TriggerNodes"));
            // every node's last value goes with the alert
            Assert.Equal("85", Param(xmlPressure, "Temperature"));
        }

        [Fact]
        public void ANodesAlertIsUpdatedWhileOverItsLimitAndClosedWhenBackUnder()
        {
            m_fixture.Type("set ns=2;s=Boiler1.Pressure 1", "UA node ns=2;s=Boiler1.Pressure");
            m_fixture.Type("set ns=2;s=Boiler1.Pressure 7", "UA node ns=2;s=Boiler1.Pressure");
            CXMLMessage xmlNew = WaitForEvent("NewAlert", "Pressure", "7");
            Assert.NotNull(xmlNew);
            Assert.Equal("1", Param(xmlNew, "EAEventIsNew"));

            // still past the limit: the open alert is updated
            m_fixture.Type("set ns=2;s=Boiler1.Pressure 8", "UA node ns=2;s=Boiler1.Pressure");
            CXMLMessage xmlUpdate = WaitForEvent("AlertUpdate", "Pressure", "8");
            Assert.NotNull(xmlUpdate);
            Assert.Equal("1", Param(xmlUpdate, "EAEventIsUpdate"));
            Assert.Null(Param(xmlUpdate, "EANewAlertStatus"));

            // back under it, with no reset condition: the alert is closed
            m_fixture.Type("set ns=2;s=Boiler1.Pressure 2", "UA node ns=2;s=Boiler1.Pressure");
            CXMLMessage xmlReset = WaitForEvent("AlertUpdate", "Pressure", "2");
            Assert.NotNull(xmlReset);
            Assert.Equal("closed", Param(xmlReset, "EANewAlertStatus"));
            Assert.Equal(xmlNew.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value"),
                xmlReset.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value"));

            // a change that stays under the limit sends nothing
            m_fixture.Type("set ns=2;s=Boiler1.Pressure 3", "UA node ns=2;s=Boiler1.Pressure");
            Assert.Null(WaitForEvent("AlertUpdate", "Pressure", "3", 3000));
            Assert.Null(WaitForEvent("NewAlert", "Pressure", "3", 1));
        }

        [Fact]
        public void AnEventOfTheServerBecomesANewAlertWithItsFields()
        {
            string strMessage = "Burner flame lost " + Guid.NewGuid().ToString("N");
            m_fixture.Type("event i=2253 700 " + strMessage, "UA event of i=2253 (1 monitored items)");
            CXMLMessage xmlEvent = WaitForEvent("NewAlert", "Message", strMessage);
            Assert.NotNull(xmlEvent);
            Assert.Equal("NewEvent", Param(xmlEvent, "ReadType"));
            Assert.Equal("700", Param(xmlEvent, "Severity"));
            Assert.Equal("Server", Param(xmlEvent, "SourceName"));
            Assert.Equal("Server", Param(xmlEvent, "ObjectName"));
            Assert.Equal("2253", Param(xmlEvent, "ObjectNodeId"));
            Assert.Equal("BaseEventType", Param(xmlEvent, "EventTypeName"));
            // the event id, a byte string, goes on as hex
            Assert.Matches("^[0-9a-f]{32}$", Param(xmlEvent, "EventId"));
        }

        [Fact]
        public void AServiceWithoutTheUaConfigurationFileReportsItAsItsStatus()
        {
            string strConfig = Path.Combine(m_fixture.Module.BaseDirectory, "OpcUaConfig.xml");
            File.Move(strConfig, strConfig + ".away");
            try
            {
                var service = new Evtaria.Modules.OPCConnector.OPCConnectorSubService { MainModule = m_fixture.Module, Name = "No UA configuration", ConnectionType = Evtaria.Modules.OPCConnector.OpcConnectionType.OpcUA };
                service.OpcService.Initialize();
                Assert.Equal("STATUS_ERROR_CONFIGURATION_NOT_FOUND", service.ServiceStatus.MessageStringTableKey);
            }
            finally
            {
                File.Move(strConfig + ".away", strConfig);
            }
        }

        [Fact]
        public void ASubscribedNodeCrossesTheServiceBoundaryWithItsAddress()
        {
            var serializer = new DataContractSerializer(typeof(OpcUaSubscriptionParameterInfo));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, new OpcUaSubscriptionParameterInfo { EventParameterName = "Volume", NodeId = "Tank1.Volume", Deadband = 5 });
                stream.Position = 0;
                var node = (OpcUaSubscriptionParameterInfo)serializer.ReadObject(stream);

                Assert.Equal("Volume", node.EventParameterName);
                Assert.Equal("Tank1.Volume", node.NodeId);
                Assert.Equal(5, node.Deadband);
            }
        }

        [Fact]
        public void TheSubscriptionTakesEachNodesDeadbandAndReportsTheNodesTheServerDoesNotKnow()
        {
            // Tank1.Volume alerts on every change, but only past its deadband of 5
            m_fixture.Type("set ns=2;s=Tank1.Volume 103", "UA node ns=2;s=Tank1.Volume");
            m_fixture.Type("set ns=2;s=Tank1.Volume 110", "UA node ns=2;s=Tank1.Volume");
            CXMLMessage xmlVolume = WaitForEvent("NewAlert", "Volume", "110");
            Assert.NotNull(xmlVolume);
            Assert.Equal("Tank1.Volume", Param(xmlVolume, "TriggerNodes"));
            Assert.Null(WaitForEvent("NewAlert", "Volume", "103", 1));

            // Boiler1.Flow is not on the server: the service runs with a warning that counts it
            CXMLMessage xmlStatus = m_fixture.Recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/description") == "1 node subscriptions are invalid.", 1);
            Assert.Equal("Warning", xmlStatus.GetNodeValue("mm_message/mm_info/service_status/@status"));
        }
    }
}
