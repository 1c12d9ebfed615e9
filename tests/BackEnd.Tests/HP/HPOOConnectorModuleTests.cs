using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.HPOOConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.HP
{
    /// <summary>
    /// The HPOO connector as its service runs it: it reads its configuration, connects to the
    /// Operations Orchestration server (played here on loopback), imports the server's flows as
    /// action definitions, and runs a job that is due on one of them until the server reports
    /// the run complete. The test answers the module's settings request as the server would, on
    /// the MariaDB that 011_EvtariaDatabase/sql/create.sh starts.
    /// </summary>
    public class HPOOConnectorModuleTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        internal static Tuple<int, string> HPOOServer(FakeHttpServer.Request request)
        {
            string strPath = request.PathAndQuery.Substring("/oo/rest/v1".Length);
            if (strPath == "/version")
                return Tuple.Create(200, "{\"version\":\"10.80\",\"revision\":\"r1\",\"build number\":\"42\"}");
            if (strPath == "/flows/tree/level?path=Library")
                return Tuple.Create(200, "[{\"id\":\"f-restart\",\"name\":\"Restart Service\",\"path\":\"Library/Restart Service\",\"leaf\":true,\"runnable\":true},"
                    + "{\"id\":\"d-ops\",\"name\":\"Ops\",\"path\":\"Library/Ops\",\"leaf\":false,\"runnable\":false}]");
            if (strPath == "/flows/tree/level?path=Library/Ops")
                return Tuple.Create(200, "[{\"id\":\"f-ping\",\"name\":\"Ping\",\"path\":\"Library/Ops/Ping\",\"leaf\":true,\"runnable\":true},"
                    + "{\"id\":\"f-draft\",\"name\":\"Draft\",\"path\":\"Library/Ops/Draft\",\"leaf\":true,\"runnable\":false}]");
            if (strPath.StartsWith("/flows/") && strPath.EndsWith("/inputs"))
                return Tuple.Create(200, "[{\"uuid\":\"i-host\",\"name\":\"host\",\"mandatory\":true,\"type\":\"String\",\"defaultValue\":\"127.0.0.1\"},"
                    + "{\"uuid\":\"i-note\",\"name\":\"note\",\"mandatory\":false,\"type\":\"String\"}]");
            if (strPath.StartsWith("/flows/"))
                return Tuple.Create(200, "{\"id\":\"" + strPath.Substring(7) + "\",\"description\":\"Restarts a service.\",\"cpName\":\"Base\",\"version\":\"1.2\"}");
            if (request.Method == "POST" && strPath == "/executions")
                return Tuple.Create(201, "{\"executionId\":\"run-7\",\"feedUrl\":\"\",\"errorCode\":\"0\"}");
            if (strPath == "/executions/run-7/execution-log")
                return Tuple.Create(200, "{\"executionSummary\":{\"executionId\":\"run-7\",\"status\":\"COMPLETED\",\"resultStatusType\":\"RESOLVED\",\"resultStatusName\":\"success\"},"
                    + "\"flowOutput\":{\"Result\":\"restarted\"}}");
            return Tuple.Create(404, "");
        }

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

        private static T WaitFor<T>(Func<T> poll, int nTimeoutMs) where T : class
        {
            DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(nTimeoutMs);
            T result;
            while ((result = poll()) == null && DateTime.UtcNow < dtEnd)
                Thread.Sleep(500);
            return result;
        }

        [Fact]
        public void StartImportsTheRunnableFlowsAndADueJobRunsToCompletion()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmhpooconnector" && m.ModuleName == "HPOOConnector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmhpooconnector", ModuleName = "HPOOConnector", QueueServerSide = true });
                dc.SubmitChanges();
            }

            using (var server = new FakeHttpServer(HPOOServer))
            {
                string strDir = Path.Combine(Path.GetTempPath(), "hpooconnector-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "HPOOConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HPOOConnector.xml"))
                    .Replace("http://127.0.0.1:8080/", "http://127.0.0.1:" + server.Port + "/"));

                HPOOModuleMain module = HPOOModuleMain.Instance;
                module.BaseDirectory = strDir;
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
                var stopServer = new ManualResetEvent(false);
                new Thread(() => AnswerSettingsRequests(module, recorder, stopServer)).Start();
                var started = new ManualResetEvent(false);
                MainModule.ModuleStarted handler = m => started.Set();
                module.OnModuleStarted += handler;
                string strModuleService = null;
                int nJobID = 0;
                try
                {
                    new Thread(() => module.StartModule()).Start();
                    Assert.True(started.WaitOne(120000), "module not started");

                    // the runnable leaves of the library tree, folders walked, become action definitions
                    RemoteActionDefinition[] definitions = WaitFor(() =>
                    {
                        using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        {
                            var found = dc.RemoteActionDefinitions.Where(d => d.Type == 8 && d.ModuleService.StartsWith("HPOOConnector/")).ToArray()
                                .Where(d => d.ReferenceID == "f-restart" || d.ReferenceID == "f-ping").ToArray();
                            return found.Length == 2 ? found : null;
                        }
                    }, 60000);
                    Assert.NotNull(definitions);
                    RemoteActionDefinition restart = definitions.Single(d => d.ReferenceID == "f-restart");
                    Assert.Equal("Library/Restart Service", restart.Location);
                    Assert.Contains("Content Pack: Base", restart.Description);
                    strModuleService = restart.ModuleService;

                    // a job on it, due now, is handed to the server and followed to its end
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    {
                        int nActionID = dc.ExecuteQuery<int>("SELECT IFNULL(MAX([ID]), 0) + 1 FROM [RemoteActions]").Single();
                        dc.ExecuteCommand("INSERT INTO [RemoteActions] ([ID], [AccessControlItemID], [ActionDefinitionID], [ActionStatus], [ActionType], [Created], [CredentialsID], [ExecutorType], [LastExecuted], [Name], [Status], [Options]) VALUES ({0}, 0, {1}, 1, 8, {2}, 0, 0, {2}, {3}, 1, 0)",
                            nActionID, restart.ID, DateTime.UtcNow, "Restart web server");
                        nJobID = dc.ExecuteQuery<int>("SELECT IFNULL(MAX([ID]), 0) + 1 FROM [RemoteJobs]").Single();
                        dc.ExecuteCommand("INSERT INTO [RemoteJobs] ([ID], [ActionID], [CreationTime], [JobStatus], [StartTime], [Status]) VALUES ({0}, {1}, {2}, 1, {2}, 1)",
                            nJobID, nActionID, DateTime.UtcNow.AddSeconds(-1));
                    }
                    RemoteJob job = WaitFor(() =>
                    {
                        using (MMEADataContext dc = BaseDataManager.GetDataContext())
                            return dc.RemoteJobs.SingleOrDefault(j => j.ID == nJobID && j.Status == 3);
                    }, 90000);
                    Assert.NotNull(job);
                    Assert.Equal("run-7", job.InternalReferenceID);
                    Assert.Contains("Completed - Success", job.StatusDescription);
                    Assert.Contains("Result: restarted", job.StatusDescription);

                    FakeHttpServer.Request post = server.Requests.Single(r => r.Method == "POST");
                    Assert.Contains("\"uuid\":\"f-restart\"", post.Body);
                    Assert.Contains("\"runName\":\"Restart web server\"", post.Body);
                    Assert.Equal("Basic YWRtaW46YWRtaW4=", post.Authorization);
                }
                finally
                {
                    module.OnModuleStarted -= handler;
                    module.StopModule();
                    stopServer.Set();
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    {
                        dc.ExecuteCommand("DELETE FROM [RemoteJobs] WHERE [ID] = {0}", nJobID);
                        // the configuration the module stored names this test's port
                        dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmhpooconnector");
                        if (strModuleService != null)
                        {
                            dc.ExecuteCommand("DELETE FROM [RemoteActions] WHERE [ActionDefinitionID] IN (SELECT [ID] FROM [RemoteActionDefinitions] WHERE [ModuleService] = {0})", strModuleService);
                            dc.ExecuteCommand("DELETE FROM [RemoteActionDefinitions] WHERE [ModuleService] = {0}", strModuleService);
                        }
                    }
                    foreach (string strLeft in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(strDir) + "*"))
                    {
                        if (Directory.Exists(strLeft)) Directory.Delete(strLeft, true);
                        else File.Delete(strLeft);
                    }
                }
            }
        }
    }
}
