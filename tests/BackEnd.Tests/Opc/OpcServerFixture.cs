using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.OPCConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Opc
{
    /// <summary>
    /// The OPC server stand-in as its own process, with its UA nodes and DA item typed in, and the
    /// OPC connector started as its service starts, with one OPC UA service whose nodes and event
    /// subscription are in the database. The classic tests use the same module for their services.
    /// </summary>
    public sealed class OpcServerFixture : IDisposable
    {
        public const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private readonly Process m_server;
        private readonly List<string> m_listOutput = new List<string>();
        private readonly ManualResetEvent m_stopSettings = new ManualResetEvent(false);
        private readonly string m_strDir, m_strOldDir;

        public Guid ServiceGuid { get; } = Guid.NewGuid();
        public int UaPort { get; } = FreePort();
        public int ClassicPort { get; } = FreePort();
        public OPCConnectorMainModule Module { get; }
        internal RecordingCommunicator Recorder { get; }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return nPort;
        }

        public OpcServerFixture()
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpcServerStandIn.exe") + "\" " + UaPort + " " + ClassicPort)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            m_server = Process.Start(info);
            m_server.OutputDataReceived += (s, e) => { lock (m_listOutput) { m_listOutput.Add(e.Data ?? ""); Monitor.PulseAll(m_listOutput); } };
            m_server.BeginOutputReadLine();
            Assert.NotNull(WaitForOutput(l => l.StartsWith("OPC server stand-in"), 30000));
            Type("node ns=2;s=Boiler1.Temperature Double 20", "UA node ns=2;s=Boiler1.Temperature");
            Type("node ns=2;s=Boiler1.Pressure Double 2.5", "UA node ns=2;s=Boiler1.Pressure");
            Type("node ns=2;s=Tank1.Volume Double 100", "UA node ns=2;s=Tank1.Volume");

            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmopcconnector" && m.ModuleName == "OPCConnector"))
                    dc.Modules.InsertOnSubmit(new Evtaria.DataAccess.EA.Database.Module { QueueName = "mmopcconnector", ModuleName = "OPCConnector", QueueServerSide = true });
                dc.SubmitChanges();
                if (!dc.EventProviders.Any(p => p.Name == "OPCConnector"))
                    dc.ExecuteCommand("INSERT INTO [EventProviders] ([ProviderType], [Name], [ProviderOptions], [Type], [DateCreated], [RelatedMediaType]) VALUES (1, {0}, 0, 1, {1}, 0)", "OPCConnector", DateTime.UtcNow);
                // two nodes that alert above their limits, one the server doesn't know, one that alerts
                // on every change past its deadband of 5, and the Server object's events
                string strSql = "INSERT INTO [OpcUaNodes] ([Namespace], [NodeIdType], [NodeId], [GenerateEvents], [AlertCondition], [EventParameter], [EventGroup], [SynchOptions], [ModuleServiceGuid], [Options]) VALUES ('2', 1, {0}, 1, {1}, {2}, {2}, 0, {3}, 0)";
                dc.ExecuteCommand(strSql, "Boiler1.Temperature", "> 80", "Temperature", ServiceGuid.ToString());
                dc.ExecuteCommand(strSql, "Boiler1.Pressure", "> 6", "Pressure", ServiceGuid.ToString());
                dc.ExecuteCommand(strSql, "Boiler1.Flow", "> 100", "Flow", ServiceGuid.ToString());
                dc.ExecuteCommand("INSERT INTO [OpcUaNodes] ([Namespace], [NodeIdType], [NodeId], [Deadband], [DeadbandType], [GenerateEvents], [EventParameter], [EventGroup], [SynchOptions], [ModuleServiceGuid], [Options]) VALUES ('2', 1, 'Tank1.Volume', 5, 1, 1, 'Volume', 'Volume', 0, {0}, 0)", ServiceGuid.ToString());
                dc.ExecuteCommand("INSERT INTO [OpcUaEventSubscriptions] ([ObjectName], [Namespace], [NodeIdType], [NodeId], [EventTypes], [EventFields], [ModuleServiceGuid], [Options]) VALUES ('Server', '0', 0, '2253', '*', '*', {0}, 0)", ServiceGuid.ToString());
            }

            Module = OPCConnectorMainModule.MainModule;
            Recorder = RecordingCommunicator.InstallInto(Module);
            // the module reads OpcUaConfig.xml from the folder of its assembly, which xunit may have copied
            string strConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpcUaConfig.xml");
            if (!File.Exists(Path.Combine(Module.BaseDirectory, "OpcUaConfig.xml")))
                File.Copy(strConfig, Path.Combine(Module.BaseDirectory, "OpcUaConfig.xml"));

            // the module reads OPCConnector.xml from its working directory
            m_strDir = Path.Combine(Path.GetTempPath(), "opcconnector-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_strDir);
            File.WriteAllText(Path.Combine(m_strDir, "OPCConnector.xml"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OPCConnector.xml"))
                .Replace("0b9e5a7c-3f4d-4c2a-9a51-5e0f0c1d2e98", ServiceGuid.ToString())
                .Replace("opc.tcp://127.0.0.1:4840", "opc.tcp://127.0.0.1:" + UaPort));
            m_strOldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = m_strDir;

            new Thread(AnswerSettingsRequests).Start();
            var started = new ManualResetEvent(false);
            MainModule.ModuleStarted handler = m => started.Set();
            Module.OnModuleStarted += handler;
            new Thread(() => Module.StartModule()).Start();
            Assert.True(started.WaitOne(120000), "module not started");
            Module.OnModuleStarted -= handler;
        }

        private void AnswerSettingsRequests()
        {
            int nAnswered = 0;
            while (!m_stopSettings.WaitOne(100))
            {
                CXMLMessage[] requests = Recorder.All(m => m.GetNodeValue("mm_message/mm_command/@name") == "GetModuleSettings");
                for (; nAnswered < requests.Length; nAnswered++)
                {
                    CXMLMessage xmlSettings = CXMLMessage.CreateCommandMessage(0, CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                        requests[nAnswered].GetNodeValue("mm_message/mm_header/@service_from"), "ModuleSettings");
                    xmlSettings.PutCommandParameter("DBConnectionString", ODBC_CONNECTION);
                    Module.HandleXMLMessage(xmlSettings);
                }
            }
        }

        /// <summary>
        /// Types a line into the server stand-in and waits for its answer, which starts with strAnswer.
        /// </summary>
        public string Type(string strLine, string strAnswer)
        {
            int nSeen;
            lock (m_listOutput) nSeen = m_listOutput.Count;
            m_server.StandardInput.WriteLine(strLine);
            m_server.StandardInput.Flush();
            string strFound = WaitForOutput(l => l.StartsWith(strAnswer), 10000, nSeen);
            Assert.True(strFound != null, "no answer to " + strLine);
            return strFound;
        }

        public string WaitForOutput(Func<string, bool> match, int nTimeoutMs, int nFrom = 0)
        {
            DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(nTimeoutMs);
            lock (m_listOutput)
            {
                while (true)
                {
                    string found = m_listOutput.Skip(nFrom).FirstOrDefault(match);
                    TimeSpan tsLeft = dtEnd - DateTime.UtcNow;
                    if (found != null || tsLeft <= TimeSpan.Zero)
                        return found;
                    Monitor.Wait(m_listOutput, tsLeft);
                }
            }
        }

        public void Dispose()
        {
            Module.StopModule();
            m_stopSettings.Set();
            Environment.CurrentDirectory = m_strOldDir;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("DELETE FROM [OpcUaNodes] WHERE [ModuleServiceGuid] = {0}", ServiceGuid.ToString());
                dc.ExecuteCommand("DELETE FROM [OpcUaEventSubscriptions] WHERE [ModuleServiceGuid] = {0}", ServiceGuid.ToString());
                dc.ExecuteCommand("DELETE FROM [ModuleConfigurations] WHERE [ModuleID] IN (SELECT [ID] FROM [Modules] WHERE [QueueName] = {0})", "mmopcconnector");
            }
            m_server.Kill();
            m_server.Dispose();
            Directory.Delete(m_strDir, true);
        }
    }

    [CollectionDefinition("OPC server", DisableParallelization = true)]
    public class OpcServerCollection : ICollectionFixture<OpcServerFixture>
    {
    }
}
