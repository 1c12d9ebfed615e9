using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.BMCBPPM;
using Evtaria.Modules;
using Evtaria.Modules.BMCBPPMConnector;
using Evtaria.Modules.BMCBPPMConnector.Data;
using Evtaria.Modules.BMCBPPMConnector.Events;
using Evtaria.Modules.BMCBPPMConnector.Service;
using Evtaria.Xml;
using BackEnd.Tests.Modules;
using Xunit;

namespace BackEnd.Tests.BMC
{
    /// <summary>
    /// The BMC BPPM connector against an event manager's ImpactManager web service played on
    /// loopback.
    /// </summary>
    [Collection("BMCBPPMConnectorMainModule")]
    public class BMCBPPMConnectorTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";
        const string NS = "urn:ImpactManager";

        private static string Slot(string strName, string strValue)
        {
            return "<NameValue_element><name>" + strName + "</name><value><string_value>" + strValue + "</string_value></value><value_type>STRING</value_type></NameValue_element>";
        }

        /// <summary>
        /// The event manager's answers: one event open on the cell, whatever is queried.
        /// </summary>
        private static string Answer(string strAction, string strEventId)
        {
            switch (strAction.Substring(strAction.LastIndexOf('/') + 1))
            {
                case "Connect": return FakeSoapServer.Envelope("<Connect_output xmlns=\"" + NS + "\"><connectionId>4711</connectionId></Connect_output>");
                case "GetCellInfo": return FakeSoapServer.Envelope("<CellInfo_Array_output xmlns=\"" + NS + "\"><CellInfo_Array><cell_name>pncell_local</cell_name></CellInfo_Array>"
                    + "<CellInfo_Array><cell_name>pncell_backup</cell_name></CellInfo_Array></CellInfo_Array_output>");
                case "QueryEvents": return FakeSoapServer.Envelope("<QueryResultHandle_output xmlns=\"" + NS + "\"><resultHandle>h1</resultHandle><resultCount>1</resultCount></QueryResultHandle_output>");
                case "RetrieveQueryResults": return FakeSoapServer.Envelope("<RetrieveQueryResults_output xmlns=\"" + NS + "\"><results><Event>"
                    + Slot("mc_ueid", strEventId) + Slot("severity", "CRITICAL") + Slot("msg", "disk full on db01") + Slot("status", "OPEN")
                    + Slot("date", "20261213120000.000000+0000")
                    + "<NameValue_element><name>mc_notes</name><value><string_array><string_element>a</string_element><string_element>b</string_element></string_array></value><value_type>STRING_ARRAY</value_type></NameValue_element>"
                    + "</Event></results></RetrieveQueryResults_output>");
                default: return FakeSoapServer.Envelope("<" + strAction.Substring(strAction.LastIndexOf('/') + 1) + "_output xmlns=\"" + NS + "\"/>");
            }
        }

        private static Evtaria.Modules.BMCBPPMConnector.ConnectionSettings Settings(FakeSoapServer server, string strSyncKey)
        {
            return new Evtaria.Modules.BMCBPPMConnector.ConnectionSettings
            {
                WebServiceUrl = "http://127.0.0.1:" + server.Port + "/imws/services/ImpactManager",
                EventManager = new List<EventManagerInfo> { new EventManagerInfo { EventManager = "pncell_local" } },
                QueryNewEvents = ConnectionV1.DefaultQueryNewEvents,
                QueryModifiedEvents = ConnectionV1.DefaultQueryModifiedEvents,
                NewEventsQueryDateSlot = "date",
                MapEaClosedToEventStatuses = new[] { "Closed" },
                PollingSyncKey = strSyncKey
            };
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

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        [Fact]
        public void ModuleStartsFromItsConfigurationConnectsToItsEventManagersAndDisconnectsOnStop()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmbmcbppmconnector" && m.ModuleName == "BMCBPPMConnector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmbmcbppmconnector", ModuleName = "BMCBPPMConnector", QueueServerSide = true });
                dc.SubmitChanges();
            }
            using (var server = new FakeSoapServer((strAction, strBody) => Answer(strAction, "mc.pncell.start")))
            {
                string strDir = Path.Combine(Path.GetTempPath(), "bmcbppmconnector-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "BMCBPPMConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BMCBPPMConnector.xml"))
                    .Replace("127.0.0.1:18086", "127.0.0.1:" + server.Port));

                BMCBPPMModuleMain module = BMCBPPMModuleMain.Instance;
                module.BaseDirectory = strDir;
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
                var stopServer = new ManualResetEvent(false);
                new Thread(() => AnswerSettingsRequests(module, recorder, stopServer)).Start();
                try
                {
                    new Thread(() => module.StartModule()).Start();
                    // the service connects to the configured event manager, then checks the connection
                    Assert.True(WaitFor(() => server.Bodies.Any(b => b.Contains("GetCellInfo"))), "no health check");
                    Assert.Contains(server.Bodies, b => b.Contains("<Connect") && b.Contains("<imname>pncell_local</imname>"));
                    Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "4200"
                        && m.GetNodeValue("mm_message/mm_header/@service_from").EndsWith("/BMC BPPM")));
                }
                finally
                {
                    module.StopModule();
                    stopServer.Set();
                    foreach (string strLeft in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(strDir) + "*"))
                    {
                        if (Directory.Exists(strLeft)) Directory.Delete(strLeft, true);
                        else File.Delete(strLeft);
                    }
                }
                // stopping closes the connection the event manager gave
                Assert.Contains(server.Bodies, b => b.Contains("<Disconnect") && b.Contains("<connection>4711</connection>"));
            }
        }

        [Fact]
        public void NewEventsOfTheEventManagerBecomeNewAlertsOnceAndAreTracked()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            string strSyncKey = "bppm-" + Guid.NewGuid().ToString("N");
            string strEventId = "mc.pncell." + DateTime.UtcNow.Ticks;
            try
            {
                using (var server = new FakeSoapServer((strAction, strBody) => Answer(strAction, strEventId)))
                {
                    var connection = new ConnectionV1(Settings(server, strSyncKey), "BMC BPPM", null);
                    var received = new List<EaEvent>();
                    connection.EventsReceived += events => received.AddRange(events);
                    Assert.True(connection.Connect());

                    GetEventsResult result = connection.GetEvents(100, new DateTime(2026, 12, 13, 11, 0, 0));

                    Assert.Equal(1, result.EventCount);
                    // the new-events query names the last reported date in the event manager's format
                    Assert.Contains(server.Bodies, b => b.Contains("<query>select ALL format BAROC from EVENT where [status: not_equals CLOSED AND date: &gt;= '20261213110000'] END</query>"));
                    Assert.Contains(server.Bodies, b => b.Contains("<EndQuery") && b.Contains("<resultHandle>h1</resultHandle>"));
                    CXMLMessage xmlEvent = received.Single().ConvertToXml("/BMCBPPMConnector/BMC BPPM", null);
                    Assert.Equal("NewAlert", xmlEvent.GetNodeValue("mm_message/mm_event/@name"));
                    Assert.Equal(strEventId, xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value"));
                    Assert.Equal("disk full on db01", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='msg']/value"));
                    Assert.Equal("['a','b']", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='mc_notes']/value"));
                    // CRITICAL is the highest alert severity
                    Assert.Equal("2", xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
                    Assert.True(EventDataManager.IsEventRegistered(strEventId, strSyncKey, "BMC BPPM"));

                    // polled again, the same event is not handed on a second time
                    received.Clear();
                    Assert.Equal(0, connection.GetEvents(100, result.NewestReportedDate).EventCount);
                    Assert.Empty(received);
                }
            }
            finally
            {
                EventDataManager.RemoveRegisteredEvent(strEventId, strSyncKey, "BMC BPPM");
            }
        }

        [Fact]
        public void ThePortalsConnectionCheckListsTheEventManagersOrRejectsAnUnknownService()
        {
            using (var server = new FakeSoapServer((strAction, strBody) => Answer(strAction, "mc.pncell.check")))
            {
                var hosted = new BppmHostedService(BMCBPPMModuleMain.Instance);
                var settings = new Evtaria.Models.BMCBPPM.ConnectionSettings { ServiceUrl = "http://127.0.0.1:" + server.Port + "/imws/services/ImpactManager" };

                CallResult<List<EventManagerInfo>> result = hosted.ValidateConnectionAndGetEventManager(settings);
                Assert.Equal(CallStatuses.OK, result.Status);
                Assert.Equal(new[] { "pncell_local", "pncell_backup" }, result.Data.Select(e => e.EventManager).ToArray());

                settings.SubServiceId = Guid.NewGuid().ToString();
                result = hosted.ValidateConnectionAndGetEventManager(settings);
                Assert.Equal(CallStatuses.Error, result.Status);
                Assert.Equal(7, result.StatusCode);
            }
        }
    }
}
