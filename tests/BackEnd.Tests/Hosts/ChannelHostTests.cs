using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Modules.ChannelHost;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Hosts
{
    /// <summary>
    /// The channel host runs each configured channel as a sub-module: here the Node.js script
    /// channel in ChannelHost/ (manifest.json, Main.js, Outbox.xml), which writes each message it is
    /// handed into a file and answers with its status.
    /// </summary>
    public class ChannelHostTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static string ScriptFolder([CallerFilePath] string strThisFile = null)
        {
            return Path.Combine(Path.GetDirectoryName(strThisFile), "ChannelHost");
        }

        private static void RegisterInDatabase()
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                if (!dc.Instances.Any(i => i.HostName == Environment.MachineName))
                    dc.Instances.InsertOnSubmit(new Instance { HostName = Environment.MachineName, Status = "Running", LastAliveTimestamp = DateTime.UtcNow });
                if (!dc.Modules.Any(m => m.QueueName == "mmchannelhost" && m.ModuleName == "ChannelHost"))
                    dc.Modules.InsertOnSubmit(new Module { QueueName = "mmchannelhost", ModuleName = "ChannelHost", QueueServerSide = true });
                dc.SubmitChanges();
                dc.ModuleConfigurations.DeleteAllOnSubmit(dc.ModuleConfigurations.Where(c => c.Module.QueueName == "mmchannelhost"));
                dc.SubmitChanges();
            }
        }

        [Fact]
        public void TheHostHandsAUserMessageToTheConfiguredScriptChannelAndPassesOnItsStatus()
        {
            RegisterInDatabase();
            string strDir = Path.Combine(Path.GetTempPath(), "channelhost-" + Guid.NewGuid().ToString("N"));
            string strChannelDir = Path.Combine(strDir, "Channels", "Outbox");
            string strOutbox = Path.Combine(strDir, "outbox.txt");
            Directory.CreateDirectory(strChannelDir);
            foreach (string strFile in Directory.GetFiles(ScriptFolder()))
                File.WriteAllText(Path.Combine(strChannelDir, Path.GetFileName(strFile)), File.ReadAllText(strFile).Replace("<value>outbox.txt</value>", "<value>" + strOutbox + "</value>")
                    .Replace("\"backgroundJobs\": false", "\"backgroundJobs\": true"));
            File.WriteAllText(Path.Combine(strDir, "ChannelHost.xml"),
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChannelHost.xml")).Replace("</list_descriptor>",
                    "</list_descriptor><list_member id=\"1\"><param name=\"Name\"><value>Outbox</value></param><param name=\"Active\"><value>1</value></param></list_member>"));

            ChannelHostMain host = ChannelHostMain.Instance;
            host.BaseDirectory = strDir;
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(host);
            var stopServer = new ManualResetEvent(false);
            new Thread(() => ConnectorHostTests.AnswerSettingsRequests(host, recorder, stopServer)).Start();
            try
            {
                new Thread(() => host.StartModule()).Start();
                // the channel's service reports itself started (4200) before it takes messages
                Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "4200"
                    && m.GetNodeValue("mm_message/mm_header/@service_from") == "//q:mmchannelhost/Outbox/Mail", 120000));

                host.HandleXMLMessage(new CXMLMessage("<?xml version=\"1.0\"?><mm_message><mm_header type=\"user\" subtype=\"outbound\" service_from=\"//q:mmserver/Routing\" "
                    + "service_to=\"//q:mmchannelhost/Outbox/Mail\" to=\"alice@example.test\" from=\"ea\" subject=\"Disk\" index=\"7\" /><mm_body>disk full</mm_body></mm_message>"));

                CXMLMessage xmlStatus = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status", 30000);
                Assert.NotNull(xmlStatus);
                Assert.True(xmlStatus.GetNodeValue("mm_message/mm_status/@status") == "delivered", xmlStatus.GetXml());
                Assert.Equal("7", xmlStatus.GetNodeValue("mm_message/mm_header/@index"));
                Assert.Equal("alice@example.test: disk full\n", File.ReadAllText(strOutbox));

                // the background jobs that the manifest's message pattern enables were started, and
                // their mail goes out with the one part that it fills
                Assert.True(File.Exists(strOutbox + ".jobs"));
                CXMLMessage xmlMail = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "user", 30000);
                Assert.NotNull(xmlMail);
                Assert.True(xmlMail.GetNodeValue("mm_message/mm_body") == "<p>outbox started</p>", xmlMail.GetXml());
            }
            finally
            {
                stopServer.Set();
                host.StopModule();
                Directory.Delete(strDir, true);
            }
        }
    }
}
