using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules;
using Evtaria.Modules.BMCRConnector;
using Evtaria.Modules.BMCRConnector.Data;
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Xml;
using BackEnd.Tests.Modules;
using Xunit;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace BackEnd.Tests.BMC
{
    /// <summary>
    /// The BMC Remedy connector against a Remedy server played on loopback: the HPD incident web
    /// service's QueryList answers with the incidents each test gives.
    /// </summary>
    [Collection("BMCRConnectorMainModule")]
    public class BMCRConnectorTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static string Incident(string strNumber, string strStatus, string strUrgency, DateTime dtReported)
        {
            return "<ns0:getListValues><ns0:Assigned_Group>Backoffice</ns0:Assigned_Group><ns0:Summary>Mail server down</ns0:Summary>"
                + "<ns0:Impact>2-Significant/Large</ns0:Impact><ns0:Incident_Number>" + strNumber + "</ns0:Incident_Number>"
                + "<ns0:Priority>High</ns0:Priority><ns0:Reported_Date>" + dtReported.ToString("yyyy-MM-ddTHH:mm:ss") + "+00:00</ns0:Reported_Date>"
                + "<ns0:Service_Type>Infrastructure Event</ns0:Service_Type><ns0:Status>" + strStatus + "</ns0:Status>"
                + "<ns0:Urgency>" + strUrgency + "</ns0:Urgency></ns0:getListValues>";
        }

        private static string QueryListAnswer(params string[] incidents)
        {
            return FakeSoapServer.Envelope("<ns0:HelpDesk_QueryList_ServiceResponse xmlns:ns0=\"urn:HPD_IncidentInterface_WS\">"
                + string.Concat(incidents) + "</ns0:HelpDesk_QueryList_ServiceResponse>");
        }

        private static ConnectionSettings Settings(FakeSoapServer server)
        {
            return new ConnectionSettings
            {
                WebServiceUrl = "http://127.0.0.1:" + server.Port + "/arsys/services/ARService?server=127.0.0.1&webService=HPD_IncidentInterface_WS",
                Username = "Demo",
                Password = "Demo",
                QueryDateFormat = "MM/dd/yyyy HH:mm:ss",
                MapEAClosedToIncidentStatus = "Closed",
                ConditionalUpdateEventsEnabled = true,
                PollingRangeInDays = 7
            };
        }

        private static void RegisterInDatabase()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmbmcremedyconnector" && m.ModuleName == "BMCRConnector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmbmcremedyconnector", ModuleName = "BMCRConnector", QueueServerSide = true });
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Answers the module's settings requests with the database connection, as the server does.
        /// </summary>
        private static void AnswerSettingsRequests(MainModule module, RecordingCommunicator recorder, ManualResetEvent stop)
        {
            int nAnswered = 0;
            while (!stop.WaitOne(100))
            {
                CXMLMessage[] requests = recorder.All(m => m.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings");
                for (; nAnswered < requests.Length; nAnswered++)
                {
                    CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                        requests[nAnswered].GetNodeValue("mm_message/mm_header/@service_from"), "ModuleSettings");
                    xmlSettings.PutCommandParameter("DBConnectionString", ODBC_CONNECTION);
                    module.HandleXMLMessage(xmlSettings);
                }
            }
        }

        [Fact]
        public void ModuleStartsFromItsConfigurationPollsRemedyAndHandsOnNewIncidentsAsEvents()
        {
            RegisterInDatabase();
            string strIncident = "INC" + DateTime.UtcNow.Ticks;
            using (var server = new FakeSoapServer((strAction, strBody) =>
                QueryListAnswer(Incident(strIncident, "Assigned", "2-High", DateTime.UtcNow))))
            {
                string strDir = Path.Combine(Path.GetTempPath(), "bmcrconnector-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "BMCRConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BMCRConnector.xml"))
                    .Replace("127.0.0.1:18085", "127.0.0.1:" + server.Port));

                BMCRModuleMain module = BMCRModuleMain.Instance;
                module.BaseDirectory = strDir;
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
                var stopServer = new ManualResetEvent(false);
                new Thread(() => AnswerSettingsRequests(module, recorder, stopServer)).Start();
                try
                {
                    new Thread(() => module.StartModule()).Start();
                    CXMLMessage xmlEvent = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == strIncident, 120000);
                    Assert.NotNull(xmlEvent);
                    Assert.Equal("event", xmlEvent.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal("NewAlert", xmlEvent.GetNodeValue("mm_message/mm_event/@name"));
                    Assert.Equal("Mail server down", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Summary']/value"));
                    Assert.Equal("High", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Urgency']/value"));
                    Assert.Equal("Significant/Large", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Impact']/value"));
                    // priority High is the highest alert severity
                    Assert.Equal("2", xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
                    // the service logged on with the configured user and asked for open incidents
                    Assert.Contains(server.Bodies, b => b.Contains("<userName>Demo</userName>") && b.Contains("'Status' = \"In Progress\""));
                    // the incident is tracked for later updates
                    Assert.True(EventDataManager.IsEventRegistered(strIncident, "BMC Remedy"));
                }
                finally
                {
                    module.StopModule();
                    stopServer.Set();
                    EventDataManager.RemoveRegisteredEvent(strIncident, "BMC Remedy");
                    foreach (string strLeft in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(strDir) + "*"))
                    {
                        if (Directory.Exists(strLeft)) Directory.Delete(strLeft, true);
                        else File.Delete(strLeft);
                    }
                }
            }
        }

        private sealed class Probe : BMCRSubService
        {
            public bool Initialize() { return ConnectorSource_Initialize().WasSuccessful; }
        }

        [Fact]
        public void ACreateIncidentJobSubmitsTheJobsValuesToRemedy()
        {
            RecordingCommunicator.InstallInto(BMCRModuleMain.Instance);
            string strGroups = FakeSoapServer.Envelope("<ns0:Foundation_GetSupportGroupsListResponse xmlns:ns0=\"urn:EVTARIA_IncidentInterface_WS\"><ns0:ListSPGQuery><ns0:getListValues>"
                + "<ns0:SupportCompany>Calbro</ns0:SupportCompany><ns0:SupportOrganization>IT</ns0:SupportOrganization><ns0:SupportGroupName>Backoffice</ns0:SupportGroupName>"
                + "</ns0:getListValues></ns0:ListSPGQuery></ns0:Foundation_GetSupportGroupsListResponse>");
            string strNumber = FakeSoapServer.Envelope("<ns0:HelpDesk_Submit_ServiceResponse xmlns:ns0=\"urn:EVTARIA_IncidentInterface_WS\"><ns0:Incident_Number>INC42</ns0:Incident_Number></ns0:HelpDesk_Submit_ServiceResponse>");
            using (var server = new FakeSoapServer((strAction, strBody) => strAction.EndsWith("Foundation_GetSupportGroupsList") ? strGroups
                : strAction.EndsWith("HelpDesk_Submit_Service") ? strNumber : FakeSoapServer.Fault("ERROR (302): No matching requests")))
            {
                ConnectionSettings settings = Settings(server);
                var service = new Probe { Name = "bmcr-job", ServiceClient = Evtaria.Modules.BMCRConnector.Resources.ConnectorServices.EvtariaClient,
                    WebServiceUrl = settings.WebServiceUrl, Username = "Demo", Password = "Demo", QueryDateFormat = settings.QueryDateFormat };
                ((SubService)service).MainModule = BMCRModuleMain.Instance;
                Assert.True(service.Initialize());
                // the action offers the urgencies from the highest down
                Assert.Equal("Critical;High;Medium;Low", ((IJobExecutor)service.JobExecutor).GetActionDefinitions().Single()
                    .Parameters.Single(p => p.Name == "Urgency*").DefaultValue);

                // the job's parameters carry the reference IDs of the action's definitions
                var entity = new RemoteJob { RemoteAction = new RemoteAction { RemoteActionDefinition = new RemoteActionDefinition { ReferenceID = "1" } } };
                foreach (var parameter in new Dictionary<string, string> { { "Description", "Mail server down" }, { "Support Group*", "Backoffice" },
                    { "Service Type*", "Infrastructure Event" }, { "Impact*", "2-Significant/Large" }, { "Urgency*", "2-High" } })
                {
                    entity.RemoteJobParameters.Add(new RemoteJobParameter { Value = parameter.Value, RemoteActionParameter = new RemoteActionParameter
                        { RemoteActionDefinitionParameter = new RemoteActionDefinitionParameter { Name = parameter.Key, ReferenceID = parameter.Key } } });
                }
                JobExecutionStatus status = ((IJobExecutor)service.JobExecutor).ExecuteJob(new Job(entity));

                Assert.Equal(RemoteJobStatus.Executed, status.Status);
                Assert.Contains("INC42", status.StatusDescription);
                string strSubmit = server.Bodies.Single(b => b.Contains("HelpDesk_Submit_Service"));
                Assert.Contains("<Assigned_Group>Backoffice</Assigned_Group>", strSubmit);
                Assert.Contains("<Summary>Mail server down</Summary>", strSubmit);
            }
        }

        [Fact]
        public void TrackedIncidentsThatChangedBecomeUpdatesAndClosedOnesAreDropped()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strService = "bmcr-" + Guid.NewGuid().ToString("N");
            DateTime dtReported = DateTime.UtcNow.AddMinutes(-5);
            foreach (string strNumber in new[] { "INC1", "INC2", "INC3" })
            {
                EventDataManager.RegisterNewEvent(new TrackedEvent
                {
                    IncidentID = strNumber, ServiceName = strService, SupportGroup = "Backoffice", InsertTimestamp = DateTime.UtcNow,
                    Impact = "Item2SignificantLarge", Priority = "High", ServiceType = "InfrastructureEvent", Status = "Assigned", Urgency = "Item2High"
                });
            }
            // INC1 got more urgent, INC2 was closed, INC3 is as it was
            string strAnswer = QueryListAnswer(Incident("INC1", "Assigned", "1-Critical", dtReported), Incident("INC2", "Closed", "2-High", dtReported),
                Incident("INC3", "Assigned", "2-High", dtReported));
            try
            {
                // Remedy answers a query without matches with ERROR (302)
                using (var server = new FakeSoapServer((strAction, strBody) =>
                    strBody.Contains("Last Modified Date") ? strAnswer : FakeSoapServer.Fault("ERROR (302): No matching requests")))
                {
                    var connection = new ConnectionStandardClient(Settings(server), strService, null);
                    var received = new List<Evtaria.Modules.BMCRConnector.Events.EAEvent>();
                    connection.EventsReceived += events => received.AddRange(events);
                    Assert.True(connection.Connect());

                    // the service polls new incidents first, then the modified ones
                    Assert.Equal(0, connection.PullNewIncidents(100, DateTime.UtcNow.AddHours(-1)).IncidentCount);
                    connection.PullModifiedIncidents(100, DateTime.UtcNow.AddHours(-1));

                    Assert.Contains(server.Bodies, b => b.Contains("'Last Modified Date' &gt;"));
                    Assert.Equal(new[] { "INC1", "INC2" }, received.Select(e => e.EventId).OrderBy(s => s).ToArray());
                    CXMLMessage xmlUpdate = received.Single(e => e.EventId == "INC1").ConvertToXml("/BMCRConnector/Test", null);
                    Assert.Equal("AlertUpdate", xmlUpdate.GetNodeValue("mm_message/mm_event/@name"));
                    Assert.Equal("1", xmlUpdate.GetNodeValue("mm_message/mm_event/param[@name='Urgency_Changed']/value"));
                    Assert.Equal("", xmlUpdate.GetNodeValue("mm_message/mm_meta/item[@name='EATicketStatus']/value") ?? "");
                    CXMLMessage xmlClosed = received.Single(e => e.EventId == "INC2").ConvertToXml("/BMCRConnector/Test", null);
                    Assert.Equal("closed", xmlClosed.GetNodeValue("mm_message/mm_meta/item[@name='EATicketStatus']/value"));

                    // the closed incident is no longer tracked; the update is stored
                    Assert.False(EventDataManager.IsEventRegistered("INC2", strService));
                    Assert.Equal("Item1Critical", EventDataManager.GetEventByID("INC1", strService).Urgency);
                }
            }
            finally
            {
                foreach (string strNumber in new[] { "INC1", "INC2", "INC3" })
                    EventDataManager.RemoveRegisteredEvent(strNumber, strService);
            }
        }

        [Fact]
        public void TheIxdalinClientPollsItsOwnWebServiceAndHandsOnNewIncidents()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strService = "bmcr-" + Guid.NewGuid().ToString("N");
            string strAnswer = FakeSoapServer.Envelope("<ns0:HelpDesk_Query_ListResponse xmlns:ns0=\"urn:IXDALIN_HPD_IncidentInterface_Evtaria\"><ns0:getListValues>"
                + "<ns0:Incident_Number>INC7</ns0:Incident_Number><ns0:Summary>Printer on fire</ns0:Summary><ns0:Priority>Low</ns0:Priority>"
                + "<ns0:Status>Assigned</ns0:Status><ns0:Last_Modified_Date>2026-12-13T12:00:00</ns0:Last_Modified_Date><ns0:Assigned_Group>Backoffice</ns0:Assigned_Group>"
                + "<ns0:Impact>4-Minor/Localized</ns0:Impact><ns0:Urgency>4-Low</ns0:Urgency><ns0:Service_Type>User Service Request</ns0:Service_Type>"
                + "</ns0:getListValues></ns0:HelpDesk_Query_ListResponse>");
            try
            {
                using (var server = new FakeSoapServer((strAction, strBody) => strBody.Contains("$Last Modified Date$") ? strAnswer : FakeSoapServer.Fault("ERROR (302): No matching requests")))
                {
                    var connection = new ConnectionBRALELIN(Settings(server), strService, null);
                    var received = new List<Evtaria.Modules.BMCRConnector.Events.EAEvent>();
                    connection.EventsReceived += events => received.AddRange(events);
                    Assert.True(connection.Connect());

                    PullResult result = connection.PullNewIncidents(100, new DateTime(2026, 12, 13, 11, 0, 0));

                    Assert.Equal(new DateTime(2026, 12, 13, 12, 0, 0), result.NewestDate);
                    CXMLMessage xmlEvent = received.Single().ConvertToXml("/BMCRConnector/Test", null);
                    Assert.Equal("INC7", xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value"));
                    Assert.Equal("Printer on fire", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Summary']/value"));
                    // priority Low is the lowest alert severity
                    Assert.Equal("0", xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
                    Assert.True(EventDataManager.IsEventRegistered("INC7", strService));
                }
            }
            finally
            {
                EventDataManager.RemoveRegisteredEvent("INC7", strService);
            }
        }

        [Fact]
        public void ConnectingReportsAnAuthenticationFaultWithItsCodeAndTakesAnEmptyResultAsHealthy()
        {
            string strFault = "ARERR [623] Authentication failed";
            using (var server = new FakeSoapServer((strAction, strBody) => FakeSoapServer.Fault(strFault)))
            {
                var connection = new ConnectionStandardClient(Settings(server), "bmcr-auth", null);
                ConnectionException ex = Assert.Throws<ConnectionException>(() => connection.Connect());
                Assert.Equal(18010, ex.ErrorCode);
                Assert.Equal("SERVICE_STATUS_ERROR_AUTHENTICATION", ex.ErrorStringKey);

                // "ERROR (302)" is Remedy's answer for no matching entries
                strFault = "ERROR (302): Entry does not exist in database";
                Assert.True(connection.IsConnectionHealthy());
            }
        }

        [Fact]
        public void APollOfNewIncidentsThatRemedyRefusesFailsWithTheRefusalsCode()
        {
            string strFault = "ERROR (302): Entry does not exist in database";
            using (var server = new FakeSoapServer((strAction, strBody) => FakeSoapServer.Fault(strFault)))
            {
                var connection = new ConnectionStandardClient(Settings(server), "bmcr-poll", null);
                Assert.True(connection.Connect());

                strFault = "ERROR (8957): Invalid date format";
                ConnectionException ex = Assert.Throws<ConnectionException>(() => connection.PullNewIncidents(100, DateTime.UtcNow.AddHours(-1)));
                Assert.Equal(18020, ex.ErrorCode);
            }
        }

        /// <summary>
        /// Passes each TLS connection on a free loopback port, under a self-signed certificate (the
        /// OPC UA stand-in makes it), on to the plain port, and closes it when the plain side does.
        /// </summary>
        private static TcpListener TlsFront(int nPlainPort)
        {
            X509Certificate2 certificate = global::Opc.Ua.CertificateFactory.CreateCertificate(null, null, "127.0.0.1", null, 2048, 1);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    try
                    {
                        var tls = new SslStream(client.GetStream());
                        tls.AuthenticateAsServer(certificate);
                        NetworkStream plain = new TcpClient("127.0.0.1", nPlainPort).GetStream();
                        tls.CopyToAsync(plain);
                        plain.CopyToAsync(tls).ContinueWith(t => client.Close());
                    }
                    catch (Exception) { client.Close(); }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void AConnectionThatIgnoresSslWarningsStillDoesAfterAnotherOneConnects()
        {
            using (var server = new FakeSoapServer((strAction, strBody) => FakeSoapServer.Fault("ERROR (302): No matching requests")))
            {
                TcpListener tls = TlsFront(server.Port);
                try
                {
                    ConnectionSettings settings = Settings(server);
                    settings.WebServiceUrl = settings.WebServiceUrl.Replace("http://127.0.0.1:" + server.Port, "https://127.0.0.1:" + ((IPEndPoint)tls.LocalEndpoint).Port);
                    settings.IgnoreSSLWarnings = true;
                    var connection = new ConnectionJALVINO(settings, "bmcr-tls", null);
                    Assert.True(connection.Connect());

                    // another connection of the module, which checks certificates
                    Assert.True(new ConnectionJALVINO(Settings(server), "bmcr-plain", null).Connect());

                    Assert.True(connection.IsConnectionHealthy());
                }
                finally
                {
                    tls.Stop();
                }
            }
        }

        [Fact]
        public void AutoDetectionTakesTheOnlyFormatThatRemedyAnsweredThoughNoExactMatchProvedIt()
        {
            // Remedy finds the incident before now, and nothing for the later probes
            using (var server = new FakeSoapServer((strAction, strBody) => strBody.Contains("'Reported Date' &lt;")
                ? QueryListAnswer(Incident("INC9", "Assigned", "2-High", DateTime.UtcNow.AddMinutes(-5))) : FakeSoapServer.Fault("ERROR (302): No matching requests")))
            {
                ConnectionSettings settings = Settings(server);
                settings.QueryDateFormat = "Auto";
                settings.AutoDetectQueryDateFormats = new[] { "yyyy-MM-ddTHH:mm:ss" };

                Assert.True(new ConnectionStandardClient(settings, "bmcr-auto", null).Connect());

                Assert.Equal("yyyy-MM-ddTHH:mm:ss", settings.QueryDateFormat);
            }
        }
    }
}
