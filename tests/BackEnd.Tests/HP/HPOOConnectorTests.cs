using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BackEnd.Tests.Modules;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;
using Evtaria.Modules;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.HPOOConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.HP
{
    /// <summary>
    /// The rules the HPOO connector's job rests on: which API a URL selects, how the server's run
    /// states map onto job states, and how the server's refusals reach the service status.
    /// </summary>
    public class HPOOConnectorTests
    {
        private static Job NewJob(string strFlowID, string strExecutionID, params string[] parameters)
        {
            var entity = new RemoteJob
            {
                InternalReferenceID = strExecutionID,
                RemoteAction = new RemoteAction { Name = "Restart web server", RemoteActionDefinition = new RemoteActionDefinition { ReferenceID = strFlowID } },
            };
            for (int i = 0; i < parameters.Length; i += 2)
            {
                entity.RemoteJobParameters.Add(new RemoteJobParameter
                {
                    Value = parameters[i + 1],
                    RemoteActionParameter = new RemoteActionParameter { RemoteActionDefinitionParameter = new RemoteActionDefinitionParameter { Name = parameters[i] } },
                });
            }
            return new Job(entity);
        }

        private static ServiceConnector10 NewConnector(FakeHttpServer server, string strApi)
        {
            var settings = new ServiceConnectorSettings { WebserviceUrl = "http://127.0.0.1:" + server.Port + "/oo/rest/" + strApi, UseAuthentication = false, LibraryPath = "Library" };
            return new ServiceConnector10(settings, CTraceLogger.GetDefaultLogger());
        }

        [Fact]
        public async Task AUrlEndingInV2StartsRunsByFlowUuidAndTakesTheBareExecutionID()
        {
            using (var server = new FakeHttpServer(r => r.Method == "POST" ? Tuple.Create(201, "run-v2") : Tuple.Create(404, "")))
            {
                JobExecutionStatus status = await NewConnector(server, "v2/").ExecuteJob(NewJob("f-restart", null, "host", "web01"));

                Assert.Equal(RemoteJobStatus.Running, status.Status);
                Assert.Equal("run-v2", status.ReferenceID);
                FakeHttpServer.Request post = server.Requests.Single();
                Assert.Equal("/oo/rest/v2/executions", post.PathAndQuery);
                Assert.Contains("\"flowUuid\":\"f-restart\"", post.Body);
                Assert.Contains("\"logLevel\":\"EXTENDED\"", post.Body);
                Assert.Contains("\"inputs\":{\"host\":\"web01\"}", post.Body);
                Assert.True(string.IsNullOrEmpty(post.Authorization));
            }
        }

        [Theory]
        [InlineData("{\"executionSummary\":{\"executionId\":\"r\",\"status\":\"COMPLETED\",\"resultStatusType\":\"ERROR\",\"resultStatusName\":\"error\"},\"flowOutput\":{\"Result\":\"disk full\",\"error\":\"disk full\",\"host\":\"web01\"}}",
            RemoteJobStatus.Error, "Completed - Error\r\nerror: disk full\r\nhost: web01\r\n")]
        [InlineData("{\"executionSummary\":{\"executionId\":\"r\",\"status\":\"PAUSED\",\"pauseReason\":\"Library/Approve\"},\"flowOutput\":{\"Result\":\"x\"}}",
            RemoteJobStatus.Running, "Paused\r\nPause Reason: Library/Approve\r\n")]
        [InlineData("{\"executionSummary\":{\"executionId\":\"r\",\"status\":\"RUNNING\"}}",
            RemoteJobStatus.Running, "Running\r\n")]
        public async Task TheRunStateDecidesTheJobStatusAndItsDescription(string strExecutionLog, RemoteJobStatus expected, string strDescription)
        {
            using (var server = new FakeHttpServer(r => Tuple.Create(200, strExecutionLog)))
            {
                JobExecutionStatus status = await NewConnector(server, "v1").GetJobStatus(NewJob("f", "r"));

                Assert.Equal(expected, status.Status);
                Assert.Equal(strDescription.Replace("\r\n", Environment.NewLine), status.StatusDescription);
                Assert.Equal("/oo/rest/v1/executions/r/execution-log", server.Requests.Single().PathAndQuery);
            }
        }

        [Fact]
        public async Task AnUnknownRunOrAMissingExecutionIDEndsTheJobInError()
        {
            using (var server = new FakeHttpServer(r => Tuple.Create(404, "")))
            {
                ServiceConnector10 connector = NewConnector(server, "v1");

                JobExecutionStatus unknown = await connector.GetJobStatus(NewJob("f", "gone"));
                Assert.Equal(RemoteJobStatus.Error, unknown.Status);
                Assert.Equal("gone", unknown.ReferenceID);

                JobExecutionStatus notStarted = await connector.GetJobStatus(NewJob("f", null));
                Assert.Equal(RemoteJobStatus.Error, notStarted.Status);
                // the unknown run's log and then its summary were asked for, nothing for the other
                Assert.Equal(new[] { "/oo/rest/v1/executions/gone/execution-log", "/oo/rest/v1/executions/gone/summary" },
                    server.Requests.Select(r => r.PathAndQuery).ToArray());
            }
        }

        [Fact]
        public async Task AnExecutionLogRefusedWith404IsReplacedByTheRunsSummary()
        {
            using (var server = new FakeHttpServer(r => r.PathAndQuery.EndsWith("/summary")
                ? Tuple.Create(200, "[{\"executionId\":\"r\",\"status\":\"COMPLETED\",\"resultStatusType\":\"RESOLVED\",\"resultStatusName\":\"success\"}]")
                : Tuple.Create(404, "")))
            {
                JobExecutionStatus status = await NewConnector(server, "v1").GetJobStatus(NewJob("f", "r"));

                Assert.Equal(RemoteJobStatus.Executed, status.Status);
                Assert.Equal("r", status.ReferenceID);
            }
        }

        [Fact]
        public async Task AFolderWithAnAmpersandInItsNameIsWalkedForItsFlows()
        {
            using (var server = new FakeHttpServer(r =>
                r.PathAndQuery == "/oo/rest/v1/flows/tree/level?path=Library" ? Tuple.Create(200, "[{\"id\":\"d-rd\",\"name\":\"R&D\",\"path\":\"Library/R&D\",\"leaf\":false}]")
                : r.PathAndQuery == "/oo/rest/v1/flows/tree/level?path=Library/R%26D" ? Tuple.Create(200, "[{\"id\":\"f-build\",\"name\":\"Build\",\"path\":\"Library/R&D/Build\",\"leaf\":true,\"runnable\":true}]")
                : r.PathAndQuery.EndsWith("/inputs") ? Tuple.Create(200, "[]")
                : Tuple.Create(200, "{\"id\":\"f-build\"}")))
            {
                var definitions = await NewConnector(server, "v1").GetActionDefinitions();

                Assert.Equal("Library/R&D/Build", definitions.Single().Location);
            }
        }

        private sealed class Probe : HPOOSubService
        {
            public bool Initialize() { return ConnectorSource_Initialize().WasSuccessful; }
            public bool CheckConnectivity() { return ConnectorSource_CheckThirdPartySystemConnectivity().WasSuccessful; }
        }

        [Fact]
        public void AServerWithoutVersionInfoFailsTheInitializationAndOneThatStopsAnsweringTheHealthCheck()
        {
            RecordingCommunicator.InstallInto(HPOOModuleMain.Instance);
            var release = new ManualResetEvent(false);
            int nRequests = 0;
            // the first answer holds no version info, the second does, the third never comes
            using (var server = new FakeHttpServer(r =>
            {
                if (++nRequests == 1)
                    return Tuple.Create(200, "");
                if (nRequests > 2)
                    release.WaitOne();
                return Tuple.Create(200, "{\"version\":\"10.80\"}");
            }))
            {
                var service = new Probe { MainModule = HPOOModuleMain.Instance, Name = "HPOO silent", WebserviceUrl = "http://127.0.0.1:" + server.Port + "/oo/rest/v1", LibraryPath = "Library" };
                try
                {
                    Assert.False(service.Initialize());
                    Assert.NotEqual(ServiceHealths.OK, service.ServiceStatus.ServiceHealth);
                    Assert.True(service.Initialize());

                    // the check gives up after its 60 s
                    Task<bool> check = Task.Run(() => service.CheckConnectivity());
                    Assert.True(check.Wait(90000), "the health check still waits");
                    Assert.False(check.Result);
                }
                finally
                {
                    release.Set();
                }
            }
        }

        [Fact]
        public void ARefusedSignInMakesTheServiceFaultyAndIsReported()
        {
            HPOOModuleMain module = HPOOModuleMain.Instance;
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            using (var server = new FakeHttpServer(r => Tuple.Create(401, "")))
            {
                var service = new HPOOSubService
                {
                    MainModule = module, Name = "HPOO refused", IsActive = true, UseAuthentication = true, Username = "admin", Password = "wrong",
                    WebserviceUrl = "http://127.0.0.1:" + server.Port + "/oo/rest/v1", LibraryPath = "Library",
                };
                service.StartService(true);
                try
                {
                    CXMLMessage info = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "20181"
                        && m.GetNodeValue("mm_message/mm_header/@service_from").EndsWith("/HPOO refused"));
                    Assert.NotNull(info);
                    Assert.Equal("error", info.GetNodeValue("mm_message/mm_info/@status"));
                    Assert.Contains("The user 'admin' could not be authenticated.", info.GetNodeValue("mm_message/mm_info/description"));
                    Assert.Equal(ServiceHealths.Error, service.ServiceStatus.ServiceHealth);
                    Assert.Equal("SERVICE_STATUS_ERROR_AUTHENTICATION", service.ServiceStatus.MessageStringTableKey);
                    Assert.Equal("Basic YWRtaW46d3Jvbmc=", server.Requests.First().Authorization);
                }
                finally
                {
                    service.StopService(true);
                }
            }
        }
    }
}
