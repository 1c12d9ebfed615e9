using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackEnd.Tests.HpOm;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.ITMConnector;
using Evtaria.Xml;
using ITMStandIn;
using Xunit;

namespace BackEnd.Tests.ITM
{
    /// <summary>
    /// The ITM connector as its service runs it: it reads its configuration and parameter mapping,
    /// polls the ITM SOAP service (the stand-in, on loopback) for situation events, hands raised
    /// situations on as new alerts, closes the alert of a situation closed there, and reports an
    /// answer it can't read.
    /// </summary>
    public class ITMConnectorModuleTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static void Cleanup()
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("DELETE FROM [ITMEvents] WHERE [ServiceName] = {0}", "ITM");
                dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmitmconnector");
            }
        }

        [Fact]
        public void RaisedSituationsBecomeAlertsAClosedOneClosesItsAlertAndABrokenAnswerIsReported()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmitmconnector" && m.ModuleName == "ITM Connector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmitmconnector", ModuleName = "ITM Connector", QueueServerSide = true });
                dc.SubmitChanges();
            }
            Cleanup();

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var itm = new TivoliSoapServer("http://127.0.0.1:" + nPort + "///cms/soap");
            itm.Start();

            // the configuration and the parameter mapping are read from the module's folder
            string strDir = Path.Combine(Path.GetTempPath(), "itmconnector-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parametermapping.xml"), Path.Combine(strDir, "parametermapping.xml"));
            File.WriteAllText(Path.Combine(strDir, "ITMConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ITMConnector.xml"))
                .Replace("http://127.0.0.1:1920/", "http://127.0.0.1:" + nPort + "/")
                .Replace("<param name=\"ThirdPartyPollingInterval\"><value>30000</value></param>", "<param name=\"ThirdPartyPollingInterval\"><value>1000</value></param>"));

            ITMConnectorMainModule module = ITMConnectorMainModule.Instance;
            module.BaseDirectory = strDir;
            WindowsService.GetInstance().MainModule = module;
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            var stopServer = new ManualResetEvent(false);
            new Thread(() => HpConnectorModuleTests.AnswerSettingsRequests(module, recorder, stopServer)).Start();
            var started = new ManualResetEvent(false);
            MainModule.ModuleStarted handler = m => started.Set();
            module.OnModuleStarted += handler;
            try
            {
                new Thread(() => module.StartModule()).Start();
                Assert.True(started.WaitOne(120000), "module not started");
                Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/service_status/@status") == "OK", 60000));

                itm.Type("Y;NT_Disk_Full;Primary:SRV01:NT;C:;Critical;Free space 3%");
                itm.Type("Y;Linux_Process_Down;SRV02:LZ;sshd;Warning");
                Func<CXMLMessage, string, bool> isAlertOf = (m, strSituation) => m.GetNodeValue("mm_message/mm_event/@name") == "NewAlert"
                    && m.GetNodeValue("mm_message/mm_event/param[@name='SituationName']/value") == strSituation;
                CXMLMessage xmlDisk = recorder.WaitFor(m => isAlertOf(m, "NT_Disk_Full"), 60000);
                CXMLMessage xmlProcess = recorder.WaitFor(m => isAlertOf(m, "Linux_Process_Down"), 60000);
                Assert.NotNull(xmlDisk);
                Assert.NotNull(xmlProcess);
                Assert.Equal("inbound", xmlDisk.GetNodeValue("mm_message/mm_header/@subtype"));
                Assert.Equal("C:", xmlDisk.GetNodeValue("mm_message/mm_event/param[@name='SituationAtomize']/value"));
                Assert.Equal("Free space 3%", xmlDisk.GetNodeValue("mm_message/mm_event/param[@name='SituationResults']/value"));
                Assert.Equal("2", xmlDisk.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
                Assert.Equal("1", xmlProcess.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
                string strDiskID = xmlDisk.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value");
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    Assert.Equal(1, dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [ITMEvents] WHERE [ID] = {0}", strDiskID).First());

                // closed in ITM, the situation closes its alert and is forgotten; a situation is handed on once
                itm.Type("N;NT_Disk_Full;Primary:SRV01:NT;C:");
                CXMLMessage xmlClosed = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_event/@name") == "AlertUpdate"
                    && m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == strDiskID, 60000);
                Assert.NotNull(xmlClosed);
                Assert.Equal("closed", xmlClosed.GetNodeValue("mm_message/mm_meta/item[@name='EATicketStatus']/value"));
                int nLeft = 1;
                for (int i = 0; i < 100 && nLeft > 0; i++, Thread.Sleep(100))
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        nLeft = dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [ITMEvents] WHERE [ID] = {0}", strDiskID).First();
                Assert.Equal(0, nLeft);
                Assert.Single(recorder.All(m => isAlertOf(m, "Linux_Process_Down")));

                // the alert accepted in Evtaria acknowledges its situation in ITM, which then waits for its closing
                string strProcessID = xmlProcess.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value");
                CXMLMessage xmlAccepted = CXMLMessage.CreateEventMessage("//q:mmevents/Kernel", "//q:mmitmconnector/ITM Connector/ITM", "Standard", "AlertUpdate", 0, "", "", "");
                xmlAccepted.PutMetaItem("ExternalTicketID", strProcessID);
                xmlAccepted.PutMetaItem("EATicketStatus", "accepted");
                module.HandleXMLMessage(xmlAccepted);
                int nLifeCycleState = 0;
                for (int i = 0; i < 100 && nLifeCycleState == 0; i++, Thread.Sleep(100))
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        nLifeCycleState = dc.ExecuteQuery<int>("SELECT [LifeCycleState] FROM [ITMEvents] WHERE [ID] = {0}", strProcessID).First();
                Assert.Equal(1, nLifeCycleState);

                // an answer cut short is reported as the service's status
                itm.Type("garble");
                Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/service_status/@status") == "Error"
                    && m.GetNodeValue("mm_message/mm_info/description") == "The ITM SOAP server's answer is no valid XML.", 60000));
            }
            finally
            {
                module.OnModuleStarted -= handler;
                module.StopModule();
                stopServer.Set();
                itm.Stop();
                Cleanup();
                Directory.Delete(strDir, true);
            }
        }
    }
}
