using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.SCOConnector;
using Evtaria.Xml;
using Microsoft.SystemCenter.Orchestrator.Integration;
using MMEAIntegrationPack;
using OrchestratorStandIn;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// The runbook server's side of an activity run: its input values, and the errors it reports.
    /// </summary>
    internal sealed class ActivityRun : IActivityRequest, IActivityResponse
    {
        public ActivityRun(params string[] nameValuePairs)
        {
            Inputs = new InputCollection();
            for (int i = 0; i < nameValuePairs.Length; i += 2)
                Inputs[nameValuePairs[i]] = new RuntimeValue(nameValuePairs[i + 1]);
            Errors = new List<string>();
        }

        public InputCollection Inputs { get; private set; }

        public List<string> Errors { get; private set; }

        public void ReportErrorEvent(string summary, string details) { Errors.Add(details); }

        public void LogErrorMessage(string message) { }
    }

    /// <summary>
    /// The System Center Orchestrator connector as its service runs it: it reads its configuration,
    /// reaches the Orchestrator web service (its stand-in, on loopback), imports the runbooks that
    /// hold the integration pack's flag as action definitions, runs a due job on one of them, and
    /// hands what the integration pack's runbook activities send it on as events. The test answers
    /// the module's settings request as the server would, on the MariaDB that
    /// 011_EvtariaDatabase/sql/create.sh starts.
    /// </summary>
    [Collection("SCOModuleMain")]
    public class ScoConnectorTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static int FreeTcpPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return nPort;
        }

        private static T WaitFor<T>(Func<T> poll, int nTimeoutMs) where T : class
        {
            DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(nTimeoutMs);
            T result;
            while ((result = poll()) == null && DateTime.UtcNow < dtEnd)
                Thread.Sleep(500);
            return result;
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

        /// <summary>Runs an integration pack activity (the pack's classes are internal) against the connector at nPort.</summary>
        private static void RunActivity(string strActivity, int nPort, ActivityRun run)
        {
            var activity = (NotifierBase)Activator.CreateInstance(typeof(NotifierBase).Assembly.GetType("MMEAIntegrationPack.Activities." + strActivity), true);
            activity.ConnectorClient = new SCOConnectorServiceProviderClient { ServiceHost = "127.0.0.1", ServicePort = nPort };
            activity.Execute(run, run);
        }

        private static string Param(CXMLMessage xmlMessage, string strName)
        {
            return xmlMessage.GetNodeValue("mm_message/mm_event/param[@name='" + strName + "']/value");
        }

        [Fact]
        public void FlaggedRunbooksBecomeActionsJobsRunAndRunbookActivitiesBecomeEvents()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmscoconnector" && m.ModuleName == "SCO Connector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmscoconnector", ModuleName = "SCO Connector", QueueServerSide = true });
                dc.SubmitChanges();
                // definitions an interrupted run left behind
                dc.ExecuteCommand("DELETE FROM [RemoteActionDefinitions] WHERE [Type] = 4 AND [ModuleService] LIKE 'SCO Connector/%'");
            }

            var orchestrator = new OrchestratorWebService { Output = TextWriter.Null };
            int nOrchestratorPort = FreeTcpPort();
            orchestrator.Open(string.Format("http://127.0.0.1:{0}/Orchestrator2012/Orchestrator.svc", nOrchestratorPort));
            Guid restartId = orchestrator.AddRunbook("Restart service", true, "ServiceName");
            orchestrator.AddRunbook("Unflagged runbook", false);

            int nPort = FreeTcpPort();
            string strDir = Path.Combine(Path.GetTempPath(), "scoconnector-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            File.WriteAllText(Path.Combine(strDir, "SCOConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SCOConnector.xml"))
                .Replace("127.0.0.1:81/", "127.0.0.1:" + nOrchestratorPort + "/").Replace(">59672<", ">" + nPort + "<")
                .Replace("<param name=\"JobCheckerInterval\" type=\"INTEGER\" default=\"30\"><value>30</value>", "<param name=\"JobCheckerInterval\" type=\"INTEGER\" default=\"30\"><value>2</value>"));

            SCOModuleMain module = SCOModuleMain.Instance;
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

                // Only the flagged runbook becomes an action definition, with its input.
                RemoteActionDefinition definition = WaitFor(() =>
                {
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        return dc.RemoteActionDefinitions.Where(d => d.Type == 4 && d.ModuleService.StartsWith("SCO Connector/")).ToArray().SingleOrDefault();
                }, 60000);
                Assert.NotNull(definition);
                Assert.Equal(restartId.ToString(), definition.ReferenceID);
                Assert.Equal("\\Restart service", definition.Location);
                strModuleService = definition.ModuleService;

                // A job on it, due now, starts the runbook and is followed to its end.
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                {
                    int nActionID = dc.ExecuteQuery<int>("SELECT IFNULL(MAX([ID]), 0) + 1 FROM [RemoteActions]").Single();
                    dc.ExecuteCommand("INSERT INTO [RemoteActions] ([ID], [AccessControlItemID], [ActionDefinitionID], [ActionStatus], [ActionType], [Created], [CredentialsID], [ExecutorType], [LastExecuted], [Name], [Status], [Options]) VALUES ({0}, 0, {1}, 1, 4, {2}, 0, 0, {2}, {3}, 1, 0)",
                        nActionID, definition.ID, DateTime.UtcNow, "Restart the spooler");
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
                Assert.Equal("Completed", job.StatusDescription);
                Assert.Equal(restartId, orchestrator.Jobs.Single().Key);

                // What a runbook's activity sends becomes an event, with exactly its channel on.
                RunActivity("SendSMS", nPort, new ActivityRun("Originator", "runbook", "Recipient", "jdoe", "Message", "Disk full on SRV01", "Custom Field 1", "c1"));
                CXMLMessage sms = recorder.WaitFor(m => Param(m, "Recipient") == "jdoe");
                Assert.NotNull(sms);
                Assert.Equal("NewConnectorEvent", sms.GetNodeValue("mm_message/mm_event/@name"));
                Assert.Equal("Disk full on SRV01", Param(sms, "Message"));
                Assert.Equal("c1", Param(sms, "CustomField1"));
                Assert.Equal("true", Param(sms, "SMS"));
                Assert.Equal("false", Param(sms, "VoiceCall"));

                // An unknown channel of the multi channel activity falls back to "Find Me, Follow Me".
                RunActivity("SendNotification", nPort, new ActivityRun("EA Notification Channel", "Pager", "Recipient", "team1", "Message", "m"));
                CXMLMessage notification = recorder.WaitFor(m => Param(m, "Recipient") == "team1");
                Assert.Equal("true", Param(notification, "WorkflowFastForward"));
                Assert.Equal("false", Param(notification, "Callback"));
            }
            finally
            {
                module.OnModuleStarted -= handler;
                // Mono aborts a WCF listener thread that hasn't ended 500 ms after its host was
                // aborted, and an abort landing while that thread accepts the next channel, just
                // after a call, brings the whole test process down: the last call settles first.
                Thread.Sleep(2000);
                module.StopModule();
                stopServer.Set();
                orchestrator.Close();
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                {
                    dc.ExecuteCommand("DELETE FROM [RemoteJobs] WHERE [ID] = {0}", nJobID);
                    if (strModuleService != null)
                    {
                        dc.ExecuteCommand("DELETE FROM [RemoteActions] WHERE [ActionDefinitionID] IN (SELECT [ID] FROM [RemoteActionDefinitions] WHERE [ModuleService] = {0})", strModuleService);
                        dc.ExecuteCommand("DELETE FROM [RemoteActionDefinitionParameters] WHERE [ActionDefinitionID] IN (SELECT [ID] FROM [RemoteActionDefinitions] WHERE [ModuleService] = {0})", strModuleService);
                        dc.ExecuteCommand("DELETE FROM [RemoteActionDefinitions] WHERE [ModuleService] = {0}", strModuleService);
                    }
                }
                Directory.Delete(strDir, true);
            }

            // With the connector stopped, the activity fails the runbook with the error it reports.
            var failed = new ActivityRun("Recipient", "jdoe", "Message", "m");
            var fault = Assert.Throws<FaultException>(() => RunActivity("VoiceCall", nPort, failed));
            Assert.Equal(fault.Message, failed.Errors.Single());
        }
    }
}
