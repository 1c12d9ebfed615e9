using System;
using System.Globalization;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules.OPCConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Opc
{
    /// <summary>
    /// The OPC connector's classic service, as the module's sub service runs it: a DA server's items
    /// named by the ItemName event parameter values hand their value changes on, an AE server's
    /// conditions become events, and an alert's status acknowledges its condition there.
    /// </summary>
    [Collection("OPC server")]
    public class OpcClassicConnectorTests
    {
        private readonly OpcServerFixture m_fixture;

        public OpcClassicConnectorTests(OpcServerFixture fixture)
        {
            m_fixture = fixture;
        }

        private OPCConnectorSubService NewService(string strAddress, out OpcServiceClassic service)
        {
            var subService = new OPCConnectorSubService { MainModule = m_fixture.Module, Name = "Classic", ServiceID = Guid.NewGuid(), IsActive = true };
            subService.ConnectionType = OpcConnectionType.ClassicOPC;
            service = (OpcServiceClassic)subService.OpcService;
            service.ServerAddress = strAddress.Replace("4841", m_fixture.ClassicPort.ToString());
            service.RefreshTimeout = 5000;
            return subService;
        }

        private CXMLMessage WaitForEvent(OPCConnectorSubService subService, string strName, string strParam, string strValue, int nTimeoutMs = 15000)
        {
            return m_fixture.Recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@service_from_guid") == subService.ServiceID.ToString()
                && m.GetNodeValue("mm_message/mm_event/@name") == strName
                && m.GetNodeValue("mm_message/mm_event/param[@name='" + strParam + "']/value") == strValue, nTimeoutMs);
        }

        /// <summary>
        /// What the server sends the connector about an alert; the connector answers with a status of the same index.
        /// </summary>
        private static CXMLMessage AlertMessage(int nIndex)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "//q:mmopcconnector/OPCConnector/Classic", "ConnectorEvent", "AlertStatus", 0, "", "", "");
            xmlMessage.PutNode("mm_message/mm_header/@index", nIndex.ToString());
            xmlMessage.PutNode("mm_message/mm_header/@timestamp", CXMLMessage.DateTimeToString(DateTime.UtcNow));
            return xmlMessage;
        }

        private CXMLMessage Status(OpcServiceClassic service, int nTicketID, string strTicketStatus, CXMLMessage xmlEvent)
        {
            CXMLMessage xmlStatus = AlertMessage(nTicketID);
            xmlStatus.PutNode("mm_message/mm_body", "Acknowledged in the test");
            xmlStatus.PutMetaItem("EATicketID", nTicketID.ToString());
            xmlStatus.PutMetaItem("EATicketStatus", strTicketStatus);
            xmlStatus.PutMetaItem("EAResolvedBy", "operator");
            foreach (string strName in new[] { "EventType", "EventCategory", "Source", "ConditionName", "SubConditionName", "Cookie", "AckRequired", "Severity" })
                xmlStatus.PutEventParameter(strName, xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='" + strName + "']/value"));
            // the alert's status gives the active time in ticks
            xmlStatus.PutEventParameter("ActiveTime", DateTime.Parse(xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='ActiveTime']/value"), CultureInfo.InvariantCulture).Ticks.ToString());
            service.HandleMessage(xmlStatus);
            return m_fixture.Recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == nTicketID.ToString(), 15000);
        }

        [Fact]
        public void ADaItemsValueChangesAreHandedOn()
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("INSERT INTO [EventParameters] ([Name], [ForbiddenEvaluations], [ProviderID], [ParameterOptions], [ParameterForbiddenEvaluations], [UseableForDuplicateSuppression]) "
                    + "SELECT 'ItemName', 0, p.[ID], 0, 0, 0 FROM [EventProviders] p WHERE p.[Name] = {0} AND NOT EXISTS (SELECT 1 FROM [EventParameters] e WHERE e.[ProviderID] = p.[ID] AND e.[Name] = 'ItemName')", "OPCConnector");
                dc.ExecuteCommand("DELETE FROM [EventParameterValues] WHERE [ParameterID] IN (SELECT e.[ID] FROM [EventParameters] e INNER JOIN [EventProviders] p ON p.[ID] = e.[ProviderID] WHERE p.[Name] = {0})", "OPCConnector");
                dc.ExecuteCommand("INSERT INTO [EventParameterValues] ([ParameterID], [Value], [Options]) SELECT e.[ID], 'Tank1.Level', 0 FROM [EventParameters] e "
                    + "INNER JOIN [EventProviders] p ON p.[ID] = e.[ProviderID] WHERE p.[Name] = {0} AND e.[Name] = 'ItemName'", "OPCConnector");
            }
            m_fixture.Type("da Tank1.Level Double 40", "DA item Tank1.Level");

            OPCConnectorSubService subService = NewService("opcda://127.0.0.1:4841/OpcServerStandIn.DA.1", out OpcServiceClassic service);
            try
            {
                service.Initialize();
                Assert.NotNull(service.DaConnector);
                Assert.True(service.CheckConnection());
                // the subscription's first refresh hands the current value on
                Assert.NotNull(WaitForEvent(subService, "DA_ValueChange", "Value", "40"));

                m_fixture.Type("daset Tank1.Level 95", "DA item Tank1.Level = Double:95 (1 subscriptions)");
                CXMLMessage xmlChange = WaitForEvent(subService, "DA_ValueChange", "Value", "95");
                Assert.NotNull(xmlChange);
                Assert.Equal("Tank1.Level", xmlChange.GetNodeValue("mm_message/mm_event/param[@name='ItemName']/value"));
                Assert.Equal("192", xmlChange.GetNodeValue("mm_message/mm_event/param[@name='Quality.QualityBits']/value"));
                Assert.Equal("S_OK", xmlChange.GetNodeValue("mm_message/mm_event/param[@name='ResultID.Name']/value"));
            }
            finally
            {
                service.Uninitialize();
            }
        }

        [Fact]
        public void ANewServerAddressIsTheOneTheNextInitializationConnects()
        {
            NewService("opcae://127.0.0.1:4841/OpcServerStandIn.AE.1", out OpcServiceClassic service);
            try
            {
                service.Initialize();
                Assert.True(service.CheckConnection());

                // the server moved to an address where nothing answers
                service.ServerAddress = "opcae://127.0.0.1:1/OpcServerStandIn.AE.1";
                Assert.ThrowsAny<Exception>(() => service.Initialize());
                Assert.False(service.CheckConnection());
            }
            finally
            {
                service.Uninitialize();
            }
        }

        [Fact]
        public void AnAeConditionBecomesAnEventAndItsAlertsStatusAcknowledgesItOnce()
        {
            OPCConnectorSubService subService = NewService("opcae://127.0.0.1:4841/OpcServerStandIn.AE.1", out OpcServiceClassic service);
            try
            {
                service.Initialize();
                Assert.NotNull(service.AeConnector);

                string strCondition = "LowWater" + Guid.NewGuid().ToString("N").Substring(0, 8);
                m_fixture.Type("ae Boiler1 " + strCondition + " 500 Boiler water level low", "AE condition " + strCondition);
                CXMLMessage xmlEvent = WaitForEvent(subService, "AE_Event", "ConditionName", strCondition);
                Assert.NotNull(xmlEvent);
                Assert.Equal("Boiler1", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Source']/value"));
                Assert.Equal("500", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Severity']/value"));
                Assert.Equal("True", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='AckRequired']/value"));

                // an open alert doesn't acknowledge the condition
                CXMLMessage xmlOpen = Status(service, 9001, "Open", xmlEvent);
                Assert.True(xmlOpen.GetNodeValue("mm_message/mm_status/@status") == "transmitted", xmlOpen.GetXml());
                Assert.Contains("The alert status Open does not acknowledge the condition.", xmlOpen.GetXml());

                // an accepted alert acknowledges it on the server
                CXMLMessage xmlAccepted = Status(service, 9002, "Accepted", xmlEvent);
                Assert.Contains("the condition is acknowledged", xmlAccepted.GetXml());
                Assert.NotNull(m_fixture.WaitForOutput(l => l == "AE: Boiler1 " + strCondition + " acknowledged by operator: Acknowledged in the test", 5000));

                // once acknowledged, the next status finds it so and doesn't acknowledge it again
                CXMLMessage xmlAgain = Status(service, 9003, "Accepted", xmlEvent);
                Assert.Contains("the condition is not acknowledged: The condition is already acknowledged on the OPC server.", xmlAgain.GetXml());
            }
            finally
            {
                service.Uninitialize();
            }
        }

        [Fact]
        public void AnEnabledConditionThatIsNoLongerActiveIsStillAcknowledged()
        {
            OPCConnectorSubService subService = NewService("opcae://127.0.0.1:4841/OpcServerStandIn.AE.1", out OpcServiceClassic service);
            try
            {
                service.Initialize();
                string strCondition = "LowWater" + Guid.NewGuid().ToString("N").Substring(0, 8);
                m_fixture.Type("ae Boiler1 " + strCondition + " 500 Boiler water level low", "AE condition " + strCondition);
                CXMLMessage xmlEvent = WaitForEvent(subService, "AE_Event", "ConditionName", strCondition);
                Assert.NotNull(xmlEvent);
                m_fixture.Type("aeclear Boiler1 " + strCondition, "AE condition " + strCondition + " of Boiler1 inactive");

                CXMLMessage xmlAccepted = Status(service, 9004, "Accepted", xmlEvent);
                Assert.NotNull(xmlAccepted);
                Assert.True(xmlAccepted.GetXml().Contains("the condition is acknowledged"), xmlAccepted.GetXml());
                Assert.NotNull(m_fixture.WaitForOutput(l => l == "AE: Boiler1 " + strCondition + " acknowledged by operator: Acknowledged in the test", 5000));
            }
            finally
            {
                service.Uninitialize();
            }
        }

        [Fact]
        public void AMessageWithoutAConnectorIsRejectedAndAnAeStatusWithoutItsTicketToo()
        {
            NewService("opcae://127.0.0.1:4841/OpcServerStandIn.AE.1", out OpcServiceClassic service);
            Func<int, string> rejected = nIndex =>
            {
                service.HandleMessage(AlertMessage(nIndex));
                return m_fixture.Recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString()
                    && m.GetNodeValue("mm_message/mm_status/@status") == "rejected")?.GetNodeValue("mm_message/mm_status/description");
            };
            Assert.Equal("Unable to handle the message: No OPC server connection is configured.", rejected(9101));

            try
            {
                service.Initialize();
                Assert.Equal("Unable to handle the message: The message holds no alert.", rejected(9102));
            }
            finally
            {
                service.Uninitialize();
            }
        }
    }
}
