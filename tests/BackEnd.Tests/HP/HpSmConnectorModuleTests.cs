using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.HpSmConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.HP
{
    /// <summary>
    /// The HP Service Manager connector as its service runs it: it reads its configuration, polls
    /// Service Manager's IncidentManagement web service (played here on loopback) for recently
    /// updated incidents, and hands an open incident on as a new event, which it then tracks.
    /// </summary>
    public class HpSmConnectorModuleTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        internal static string SoapResponse(string strBody)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                + strBody + "</SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        internal static Tuple<int, string> HPSMServer(FakeHttpServer.Request request, string strIncidentID, string strStatus, string strUpdatedTime)
        {
            if (request.SoapAction == "\"RetrieveKeysList\"")
                return Tuple.Create(200, SoapResponse("<RetrieveIncidentKeysListResponse xmlns=\"http://schemas.hp.com/SM/7\" status=\"SUCCESS\" message=\"Success\" returnCode=\"0\">"
                    + "<keys><IncidentID>" + strIncidentID + "</IncidentID></keys></RetrieveIncidentKeysListResponse>"));
            if (request.SoapAction == "\"RetrieveList\"")
                return Tuple.Create(200, SoapResponse("<RetrieveIncidentListResponse xmlns=\"http://schemas.hp.com/SM/7\" status=\"SUCCESS\" message=\"Success\" returnCode=\"0\"><instance>"
                    + "<IncidentID>" + strIncidentID + "</IncidentID><Category>incident</Category><OpenTime>2026-12-13T10:00:00Z</OpenTime><Urgency>2</Urgency>"
                    + "<UpdatedTime>" + strUpdatedTime + "</UpdatedTime><Description><Description>Mail server down</Description></Description>"
                    + "<Title>Mail server down</Title><Status>" + strStatus + "</Status><Impact>3</Impact></instance></RetrieveIncidentListResponse>"));
            return Tuple.Create(500, SoapResponse("<SOAP-ENV:Fault><faultcode>SOAP-ENV:Client</faultcode><faultstring>unknown</faultstring></SOAP-ENV:Fault>"));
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

        [Fact]
        public void AnOpenIncidentUpdatedLatelyBecomesANewEventAndIsTrackedUntilItCloses()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmhpsmconnector" && m.ModuleName == "HPSMConnector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmhpsmconnector", ModuleName = "HPSMConnector", QueueServerSide = true });
                dc.SubmitChanges();
            }

            string strIncidentID = "IM" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string strStatus = "Open", strUpdatedTime = "2026-12-13T11:00:00Z";
            using (var server = new FakeHttpServer(r => HPSMServer(r, strIncidentID, strStatus, strUpdatedTime), "text/xml; charset=utf-8"))
            {
                string strDir = Path.Combine(Path.GetTempPath(), "hpsmconnector-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, "HpSmConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HpSmConnector.xml"))
                    .Replace("http://127.0.0.1:13080/", "http://127.0.0.1:" + server.Port + "/")
                    .Replace("<param name=\"ThirdPartyPollingInterval\"><value>30000</value></param>", "<param name=\"ThirdPartyPollingInterval\"><value>1000</value></param>"));

                HpConnectorMainModule module = HpConnectorMainModule.Instance;
                module.BaseDirectory = strDir;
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

                    CXMLMessage xmlEvent = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == strIncidentID, 60000);
                    Assert.NotNull(xmlEvent);
                    Assert.Equal("event", xmlEvent.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal("inbound", xmlEvent.GetNodeValue("mm_message/mm_header/@subtype"));
                    Assert.Equal("New", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='ChangeType']/value"));
                    Assert.Equal("Mail server down", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Title']/value"));
                    // the server's urgency and impact numbers arrive as their texts
                    Assert.Equal("High", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Urgency']/value"));
                    Assert.Equal("Multiple Users", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='Impact']/value"));

                    FakeHttpServer.Request keys = server.Requests.First(r => r.SoapAction == "\"RetrieveKeysList\"");
                    Assert.Contains("update.time&gt;'", keys.Body);
                    Assert.Equal("Basic ZmFsY29uOmZhbGNvbg==", keys.Authorization);
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        Assert.True(dc.HPSMObjects.Any(o => o.ObjectID == strIncidentID));

                    // closed on the server, the tracked incident closes its alert and is no longer tracked
                    strStatus = "Closed";
                    strUpdatedTime = "2026-12-13T12:00:00Z";
                    CXMLMessage xmlClosed = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == strIncidentID
                        && m.GetNodeValue("mm_message/mm_event/param[@name='ChangeType']/value") == "Closed", 60000);
                    Assert.NotNull(xmlClosed);
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        Assert.False(dc.HPSMObjects.Any(o => o.ObjectID == strIncidentID));
                }
                finally
                {
                    module.OnModuleStarted -= handler;
                    module.StopModule();
                    stopServer.Set();
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    {
                        dc.ExecuteCommand("DELETE FROM [HPSMObjects] WHERE [ObjectID] = {0}", strIncidentID);
                        // the configuration the module stored names this test's port
                        dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmhpsmconnector");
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
