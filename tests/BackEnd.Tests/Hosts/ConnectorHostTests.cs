using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules;
using Evtaria.Modules.ConnectorHost;
using Evtaria.Modules.ConnectorHost.ConnectorTypes;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Hosts
{
    /// <summary>
    /// The connector host runs each configured connector as a sub-module: here the Node.js script
    /// connector in ConnectorHost/ (manifest.json, Main.js), whose events reach the server's queue.
    /// </summary>
    public class ConnectorHostTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static string ScriptFolder([CallerFilePath] string strThisFile = null)
        {
            return Path.Combine(Path.GetDirectoryName(strThisFile), "ConnectorHost");
        }

        /// <summary>
        /// A base directory as setup leaves it: the host's configuration naming the Heartbeat
        /// connector, and the connector's script and configuration under Connectors/, its manifest
        /// enabling background jobs.
        /// </summary>
        private static string CreateBaseDirectory()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "connectorhost-" + Guid.NewGuid().ToString("N"));
            string strConnectorDir = Path.Combine(strDir, "Connectors", "Heartbeat");
            Directory.CreateDirectory(strConnectorDir);
            foreach (string strFile in Directory.GetFiles(ScriptFolder()))
                File.WriteAllText(Path.Combine(strConnectorDir, Path.GetFileName(strFile)),
                    File.ReadAllText(strFile).Replace("\"backgroundJobs\": false", "\"backgroundJobs\": true"));
            File.WriteAllText(Path.Combine(strDir, "ConnectorHost.xml"),
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConnectorHost.xml")).Replace("</list_descriptor>",
                    "</list_descriptor><list_member id=\"1\"><param name=\"Name\"><value>Heartbeat</value></param><param name=\"Active\"><value>1</value></param></list_member>"));
            return strDir;
        }

        /// <summary>
        /// The instance and the host are known to the database, and no configuration of an
        /// earlier run stands in for the files.
        /// </summary>
        private static void RegisterInDatabase()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmconnectorhost" && m.ModuleName == "ConnectorHost"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmconnectorhost", ModuleName = "ConnectorHost", QueueServerSide = true });
                dc.SubmitChanges();
                dc.ModuleConfigurations.DeleteAllOnSubmit(dc.ModuleConfigurations.Where(c => c.Module.QueueName == "mmconnectorhost"));
                dc.SubmitChanges();
            }
        }

        /// <summary>
        /// Answers the settings requests of the host and of each sub-module, as the server does.
        /// </summary>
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
        public void TheHostStartsTheConfiguredScriptConnectorWhosePolledEventsReachTheServer()
        {
            RegisterInDatabase();
            string strDir = CreateBaseDirectory();
            ConnectorHostMain host = ConnectorHostMain.Instance;
            host.BaseDirectory = strDir;
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(host);
            var stopServer = new ManualResetEvent(false);
            new Thread(() => AnswerSettingsRequests(host, recorder, stopServer)).Start();
            try
            {
                new Thread(() => host.StartModule()).Start();

                CXMLMessage xmlEvent = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "event"
                    && m.GetNodeValue("mm_message/mm_header/@service_from") == "//q:mmconnectorhost/Heartbeat/Beat", 120000);
                Assert.NotNull(xmlEvent);
                Assert.Equal("NewAlert", xmlEvent.GetNodeValue("mm_message/mm_event/@name"));
                Assert.Equal("1", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='EAEventIsNew']/value"));
                Assert.Equal("Low", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name='severity']/value"));

                // the mail of the script's background jobs goes out with the one part that it fills
                CXMLMessage xmlMail = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "user", 30000);
                Assert.NotNull(xmlMail);
                Assert.True(xmlMail.GetNodeValue("mm_message/mm_body") == "<p>heartbeat started</p>", xmlMail.GetXml());
            }
            finally
            {
                stopServer.Set();
                host.StopModule();
                Directory.Delete(strDir, true);
            }
        }

        [Fact]
        public void ScriptConnectorsAreFoundInSubfoldersUnderTheNameTheirManifestGives()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "connectortypes-" + Guid.NewGuid().ToString("N"));
            string strScriptDir = Path.Combine(strDir, "Vendor", "Heartbeat");
            Directory.CreateDirectory(strScriptDir);
            File.Copy(Path.Combine(ScriptFolder(), "manifest.json"), Path.Combine(strScriptDir, "manifest.json"));
            File.WriteAllText(Path.Combine(strDir, "manifest.json"), "{ not json");
            try
            {
                var manager = new ConnectorTypeManager();
                manager.Init(Path.Combine(strDir, "types.log"), 0, "Test");

                ConnectorTypeInfo type = Assert.Single(manager.GetConnectors(strDir));

                Assert.Equal(ConnectorLoadTypes.NodeJS, type.LoadType);
                Assert.Equal("Heartbeat", type.Name);
                Assert.Equal(Path.Combine(strScriptDir, "manifest.json"), type.FilePath);
                Assert.False(type.LicenseRequired);
            }
            finally
            {
                Directory.Delete(strDir, true);
            }
        }
    }
}
