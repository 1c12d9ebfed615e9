using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.HP;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.HpConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.HpOm
{
    /// <summary>
    /// The HP Operations / OMi connector as its service runs it: it reads its configuration, polls
    /// the OMi event web service (played here on loopback) for changed events, hands an open event
    /// on as a new alert, tracks it, and closes the alert when the event is closed there.
    /// </summary>
    [CollectionDefinition("Working directory", DisableParallelization = true)]
    public class WorkingDirectoryCollection
    {
    }

    [Collection("Working directory")]
    public class HpConnectorModuleTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";
        const string DATA_MODEL = "http://www.hp.com/2009/software/opr/data_model";

        internal static string EventXml(string strTag, string strId, string strState, string strSeverity, string strChanged)
        {
            return "<" + strTag + " xmlns=\"" + DATA_MODEL + "\"><id>" + strId + "</id><title>Disk full on srv01</title>"
                + "<description>The disk C: is full</description><state>" + strState + "</state><severity>" + strSeverity + "</severity>"
                + "<time_created>2026-12-13T10:00:00Z</time_created><time_changed>" + strChanged + "</time_changed>"
                + "<time_received>2026-12-13T10:00:00Z</time_received><time_first_received>2026-12-13T10:00:00Z</time_first_received>"
                + "<time_state_changed>2026-12-13T10:00:00Z</time_state_changed></" + strTag + ">";
        }

        internal static Tuple<int, string> OMiServer(FakeHttpServer.Request request, string strId, string strState, string strChanged)
        {
            if (request.PathAndQuery.Contains("/event_list?"))
                return Tuple.Create(200, "<event_list xmlns=\"" + DATA_MODEL + "\">" + EventXml("event", strId, strState, "critical", strChanged)
                    + "<total_size>1</total_size></event_list>");
            return Tuple.Create(404, "");
        }

        internal static void AnswerSettingsRequests(MainModule module, RecordingCommunicator recorder, ManualResetEvent stop)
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
        public void AnOpenEventBecomesANewAlertIsTrackedAndItsClosingClosesTheAlert()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmhpomconnector" && m.ModuleName == "HPOMConnector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmhpomconnector", ModuleName = "HPOMConnector", QueueServerSide = true });
                dc.SubmitChanges();
            }

            string strId = Guid.NewGuid().ToString();
            string strState = "open", strChanged = "2026-12-13T11:00:00Z";
            using (var server = new FakeHttpServer(r => OMiServer(r, strId, strState, strChanged), "application/xml"))
            {
                // the module reads HpConnector.xml from its working directory, so this test runs alone
                string strDir = Path.Combine(Path.GetTempPath(), "hpomconnector-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "HpConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HpConnector.xml"))
                    .Replace("http://127.0.0.1:13096/", "http://127.0.0.1:" + server.Port + "/")
                    .Replace("<param name=\"ThirdPartyPollingInterval\"><value>30000</value></param>", "<param name=\"ThirdPartyPollingInterval\"><value>1000</value></param>"));
                string strOldDir = Environment.CurrentDirectory;
                Environment.CurrentDirectory = strDir;

                HpConnectorMainModule module = HpConnectorMainModule.Instance;
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
                var stopServer = new ManualResetEvent(false);
                new Thread(() => AnswerSettingsRequests(module, recorder, stopServer)).Start();
                var started = new ManualResetEvent(false);
                MainModule.ModuleStarted handler = m => started.Set();
                module.OnModuleStarted += handler;
                try
                {
                    new Thread(() => module.StartModule()).Start();
                    Assert.True(started.WaitOne(120000), "module not started");

                    CXMLMessage xmlEvent = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == strId, 60000);
                    Assert.NotNull(xmlEvent);
                    Assert.Equal("event", xmlEvent.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal("inbound", xmlEvent.GetNodeValue("mm_message/mm_header/@subtype"));
                    Assert.Equal("NewAlert", xmlEvent.GetNodeValue("mm_message/mm_event/@name"));
                    Assert.Equal("Disk full on srv01", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Title']/value"));
                    // critical in OMi is the Critical alert severity
                    Assert.Equal("2", xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));

                    FakeHttpServer.Request poll = server.Requests.First(r => r.PathAndQuery.Contains("page_size=100"));
                    Assert.Equal("/omi/opr-console/rest/event_list", poll.PathAndQuery.Substring(0, poll.PathAndQuery.IndexOf('?')));
                    Assert.Contains("order_by=time_changed", poll.PathAndQuery);
                    Assert.Equal("Basic YWRtaW46YWRtaW4=", poll.Authorization);
                    // the event is tracked once it was handed on
                    bool bTracked = false;
                    for (int i = 0; i < 100 && !bTracked; i++, Thread.Sleep(100))
                        using (MMEADataContext dc = BaseDataManager.GetDataContext())
                            bTracked = dc.ModuleServiceEvents.Any(o => o.ObjectID == strId);
                    Assert.True(bTracked, "event not tracked");

                    // closed in OMi, the tracked event closes its alert
                    strState = "closed";
                    strChanged = "2026-12-13T12:00:00Z";
                    CXMLMessage xmlClosed = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == strId
                        && m.GetNodeValue("mm_message/mm_meta/item[@name='EATicketStatus']/value") == "closed", 60000);
                    Assert.NotNull(xmlClosed);
                    Assert.Equal("AlertUpdate", xmlClosed.GetNodeValue("mm_message/mm_event/@name"));
                }
                finally
                {
                    module.OnModuleStarted -= handler;
                    module.StopModule();
                    stopServer.Set();
                    Environment.CurrentDirectory = strOldDir;
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    {
                        dc.ExecuteCommand("DELETE FROM [ModuleServiceEvents] WHERE [ObjectID] = {0}", strId);
                        // the configuration the module stored names this test's port
                        dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmhpomconnector");
                    }
                    Directory.Delete(strDir, true);
                }
            }
        }
    }
}
