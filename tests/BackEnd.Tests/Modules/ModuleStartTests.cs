using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.SnmpConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// A module's start as its service runs it: it asks the server for its settings, reads its
    /// configuration, starts its services, and stops them again. The test answers as the server
    /// would, on the MariaDB that 011_EvtariaDatabase/sql/create.sh starts.
    /// </summary>
    [Collection("SnmpConnectorMainModule")]
    public class ModuleStartTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static bool PortInUse(int nPort)
        {
            try
            {
                using (new UdpClient(new IPEndPoint(IPAddress.Loopback, nPort))) { }
                return false;
            }
            catch (SocketException)
            {
                return true;
            }
        }

        /// <summary>
        /// Answers every GetModuleSettings request the module sends, as the server's Internal MQ
        /// Manager does, until stopped.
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

        /// <summary>
        /// The server instance and the module are known to the database, as setup registers them.
        /// </summary>
        private static void RegisterInDatabase()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmsnmpconnector" && m.ModuleName == "SnmpConnector"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmsnmpconnector", ModuleName = "SnmpConnector", QueueServerSide = true });
                dc.SubmitChanges();
            }
        }

        private static void StartAndStop(SnmpConnectorMainModule module, RecordingCommunicator recorder, int nPort)
        {
            var started = new ManualResetEvent(false);
            MainModule.ModuleStarted handler = m => started.Set();
            module.OnModuleStarted += handler;
            Func<CXMLMessage, bool> serviceStarted = m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "4200"
                && m.GetNodeValue("mm_message/mm_header/@service_from").EndsWith("/SNMP Traps");
            CXMLMessage[] before = recorder.All(serviceStarted);
            try
            {
                new Thread(() => module.StartModule()).Start();
                Assert.True(started.WaitOne(120000), "module not started");
                // the service of the configuration listens on the port the configuration names
                Assert.NotNull(recorder.WaitFor(m => serviceStarted(m) && !before.Contains(m)));
                Assert.True(PortInUse(nPort), "port " + nPort + " not in use");
            }
            finally
            {
                module.OnModuleStarted -= handler;
                module.StopModule();
            }
            Assert.False(PortInUse(nPort));
        }

        [Fact]
        public void StartReadsTheConfigurationFromItsFileThenFromTheDatabaseAndStopFreesThePort()
        {
            RegisterInDatabase();
            int nPort;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                nPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            // The module reads SnmpConnector.xml from its base directory.
            string strDir = Path.Combine(Path.GetTempPath(), "snmpconnector-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            string strConfigFile = Path.Combine(strDir, "SnmpConnector.xml");
            File.WriteAllText(strConfigFile, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SnmpConnector.xml"))
                .Replace("<param name=\"Port\"><value>162</value></param>", "<param name=\"Port\"><value>" + nPort + "</value></param>"));

            SnmpConnectorMainModule module = SnmpConnectorMainModule.Instance;
            module.BaseDirectory = strDir;
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            var stopServer = new ManualResetEvent(false);
            new Thread(() => AnswerSettingsRequests(module, recorder, stopServer)).Start();
            try
            {
                // first start: the database holds no configuration yet, the file's is taken and stored
                StartAndStop(module, recorder, nPort);
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                {
                    int nModuleID = dc.Modules.Single(m => m.QueueName == "mmsnmpconnector" && m.ModuleName == "SnmpConnector").ID;
                    Assert.Contains(dc.ModuleConfigurations.Where(c => c.ModuleID == nModuleID).Select(c => c.Configuration).ToList(),
                        strStored => strStored.Contains("<value>" + nPort + "</value>"));
                }

                // second start: without the file, the configuration comes from the database
                File.Delete(strConfigFile);
                StartAndStop(module, recorder, nPort);
            }
            finally
            {
                stopServer.Set();
                // the module also writes beside the directory, names joined with a backslash
                foreach (string strLeft in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(strDir) + "*"))
                {
                    if (Directory.Exists(strLeft)) Directory.Delete(strLeft, true);
                    else File.Delete(strLeft);
                }
            }
        }
    }
}
