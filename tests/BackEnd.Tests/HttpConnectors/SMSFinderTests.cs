using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.SMSFinder;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.HttpConnectors
{
    /// <summary>
    /// The SMS finder module against a loopback SMS finder gateway: messages go out over its HTTP
    /// API and get their status, incoming SMS pushed to the module's listener go on to the server.
    /// </summary>
    [Collection("SMSFinderModule")]
    public class SMSFinderTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private sealed class Probe : SMSFinderSubService
        {
            public void Handle(CXMLMessage xmlMessage) { HandleMessage(xmlMessage); }
        }

        private static int FreeTcpPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return nPort;
        }

        private static Probe NewService(LoopbackHttpServer gateway, out RecordingCommunicator recorder)
        {
            var module = new SMSFinderModuleMain();
            module.ModuleSettings.DBConnectionString = ODBC_CONNECTION;
            module.ModuleSettings.Initialized = true;
            recorder = RecordingCommunicator.InstallInto(module);
            var uri = new Uri(gateway.Url);
            return new Probe
            {
                MainModule = module,
                Name = "SMS Finder " + Guid.NewGuid().ToString("N"),
                IsActive = true,
                Address = uri.Host,
                Port = uri.Port,
                Username = "admin",
                Password = "pw",
                ListeningActivated = true,
                ListenerAddress = "127.0.0.1",
                ListenerPort = FreeTcpPort(),
            };
        }

        private static CXMLMessage UserMessage(int nIndex, string strTo, string strBody, int? nOptions)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateUserMessage();
            xmlMessage.PutNode("mm_message/mm_header/@index", nIndex.ToString());
            xmlMessage.PutNode("mm_message/mm_header/@service_from", "/Routing");
            xmlMessage.PutNode("mm_message/mm_header/@to", strTo);
            xmlMessage.PutNode("mm_message/mm_body", strBody);
            if (nOptions.HasValue)
                xmlMessage.PutNode("mm_message/mm_header/@msg_options", nOptions.Value.ToString());
            return xmlMessage;
        }

        private static Func<CXMLMessage, bool> StatusOf(int nIndex, string strStatus)
        {
            return m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == nIndex.ToString()
                && m.GetNodeValue("mm_message/mm_status/@status") == strStatus;
        }

        [Fact]
        public void AMessageGoesOutThroughTheGatewayAndIsReportedTransmitted()
        {
            using (var gateway = new LoopbackHttpServer((request, body) => Tuple.Create(200, request.Url.AbsolutePath == "/sendmsg" ? "ID: 42\n" : "")))
            {
                Probe service = NewService(gateway, out RecordingCommunicator recorder);
                service.StartService(true);
                try
                {
                    service.Handle(UserMessage(7001, "+4915100000001", "disk full", null));

                    Assert.NotNull(recorder.WaitFor(StatusOf(7001, "transmitted")));
                    string strSend = gateway.Seen("GET /sendmsg").Single();
                    Assert.Contains("user=admin&passwd=pw&cat=1&to=\"+4915100000001\"&text=disk full", strSend);
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void TheFirstMatchingPrefixOfTheDestinationIsReplaced()
        {
            using (var gateway = new LoopbackHttpServer((request, body) => Tuple.Create(200, "ID: 44\n")))
            {
                Probe service = NewService(gateway, out RecordingCommunicator recorder);
                service.ReplacePrefix = true;
                service.PrefixesToReplace = "0049;0";
                service.ReplacementPrefix = "+49";
                service.StartService(true);
                try
                {
                    service.Handle(UserMessage(7004, "00491510000004", "disk full", null));
                    service.Handle(UserMessage(7005, "01510000005", "disk full", null));
                    service.Handle(UserMessage(7006, "+441510000006", "disk full", null));

                    Assert.NotNull(recorder.WaitFor(StatusOf(7006, "transmitted")));
                    string[] sends = gateway.Seen("GET /sendmsg");
                    Assert.Contains("to=\"+491510000004\"", sends[0]);
                    Assert.Contains("to=\"+491510000005\"", sends[1]);
                    Assert.Contains("to=\"+441510000006\"", sends[2]);
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void AGatewayErrorFailsTheMessage()
        {
            using (var gateway = new LoopbackHttpServer((request, body) => Tuple.Create(200, "Err: 602\n")))
            {
                Probe service = NewService(gateway, out RecordingCommunicator recorder);
                service.StartService(true);
                try
                {
                    service.Handle(UserMessage(7002, "+4915100000002", "disk full", null));

                    CXMLMessage failed = recorder.WaitFor(StatusOf(7002, "failed"));
                    Assert.NotNull(failed);
                    Assert.Contains("602", failed.GetNodeValue("mm_message/mm_status/description"));
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void ADeliveryNotificationIsCheckedUntilTheGatewayReportsDelivery()
        {
            int nQueries = 0;
            using (var gateway = new LoopbackHttpServer((request, body) =>
            {
                if (request.Url.AbsolutePath == "/sendmsg")
                    return Tuple.Create(200, "ID: 43\n");
                // first still pending, then delivered
                return Tuple.Create(200, Interlocked.Increment(ref nQueries) == 1 ? "ID: 43 Status: 3\n" : "ID: 43 Status: 0\n");
            }))
            {
                Probe service = NewService(gateway, out RecordingCommunicator recorder);
                service.StatusCheckInterval = 200;
                service.StartService(true);
                try
                {
                    // 2: the message asks for a delivery notification
                    service.Handle(UserMessage(7003, "+4915100000003", "disk full", 2));

                    Assert.NotNull(recorder.WaitFor(StatusOf(7003, "buffered")));
                    Assert.NotNull(recorder.WaitFor(StatusOf(7003, "delivered")));
                    Assert.Contains("apimsgid=43", gateway.Seen("GET /querymsg").First());
                    Assert.True(nQueries >= 2);
                }
                finally
                {
                    service.StopService(true);
                    using (var connection = new System.Data.Odbc.OdbcConnection(ODBC_CONNECTION))
                    using (var command = new System.Data.Odbc.OdbcCommand("DELETE FROM [MMINDEXREF] WHERE [MODULESERVICE] LIKE ?", connection))
                    {
                        connection.Open();
                        command.Parameters.AddWithValue("p", "%" + service.Name);
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        [Fact]
        public void DeliveryNotificationCanBeTurnedOffAgain()
        {
            var message = new Message(UserMessage(7010, "+4915100000010", "disk full", (int)XMLMessageOptions.NOTIFICATION | 64));
            message.DeliveryNotification = false;
            Assert.False(message.DeliveryNotification);
            Assert.Equal(64, message.MessageOptions);
        }

        [Fact]
        public void AConnectionThatSendsNothingDoesNotHoldUpAnIncomingSms()
        {
            using (var gateway = new LoopbackHttpServer((request, body) => Tuple.Create(200, "")))
            {
                Probe service = NewService(gateway, out RecordingCommunicator recorder);
                service.StartService(true);
                var silent = new TcpClient();
                try
                {
                    for (int i = 0; i < 50 && !silent.Connected; i++)
                    {
                        try { silent.Connect("127.0.0.1", service.ListenerPort); }
                        catch (SocketException) { Thread.Sleep(100); }
                    }
                    Thread.Sleep(500);
                    using (var client = new TcpClient("127.0.0.1", service.ListenerPort) { ReceiveTimeout = 10000 })
                    {
                        byte[] push = Encoding.ASCII.GetBytes("\r\nFrom: MultiModem iSMS/1.30\r\nAuthentication: OFF\r\nData-Length: 40\r\n\r\n+445550100124\r\n10/07/08\r\n13:23:20\r\ndisk full on db2\r\n");
                        client.GetStream().Write(push, 0, push.Length);
                        var buffer = new byte[16];
                        Assert.Equal("OK\n", Encoding.ASCII.GetString(buffer, 0, client.GetStream().Read(buffer, 0, buffer.Length)));
                    }
                }
                finally
                {
                    silent.Close();
                    service.StopService(true);
                }
            }
        }

        [Fact]
        public void AnIncomingSmsIsAcknowledgedAndHandedOnAsInboundUserMessage()
        {
            using (var gateway = new LoopbackHttpServer((request, body) => Tuple.Create(200, "")))
            {
                Probe service = NewService(gateway, out RecordingCommunicator recorder);
                service.StartService(true);
                try
                {
                    string strAnswer;
                    // the listener opens just after the start
                    var client = new TcpClient();
                    for (int i = 0; i < 50 && !client.Connected; i++)
                    {
                        try { client.Connect("127.0.0.1", service.ListenerPort); }
                        catch (SocketException) { Thread.Sleep(100); }
                    }
                    using (client)
                    {
                        byte[] push = Encoding.ASCII.GetBytes("\r\nFrom: MultiModem iSMS/1.30\r\nAuthentication: OFF\r\nData-Length: 40\r\n\r\n+445550100123\r\n10/07/08\r\n13:23:20\r\ndisk full on db1\r\n");
                        client.GetStream().Write(push, 0, push.Length);
                        var buffer = new byte[16];
                        strAnswer = Encoding.ASCII.GetString(buffer, 0, client.GetStream().Read(buffer, 0, buffer.Length));
                    }
                    Assert.Equal("OK\n", strAnswer);

                    CXMLMessage inbound = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@from") == "+445550100123"
                        && m.GetNodeValue("mm_message/mm_header/@service_from_guid") == service.ServiceID.ToString());
                    Assert.NotNull(inbound);
                    Assert.Equal("user", inbound.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal("inbound", inbound.GetNodeValue("mm_message/mm_header/@subtype"));
                    Assert.StartsWith("disk full on db1", inbound.GetNodeValue("mm_message/mm_body"));
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }
    }
}
