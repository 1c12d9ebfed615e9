using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

namespace BackEnd.Tests.ModuleRuns
{
    /// <summary>
    /// The connector host and the channel host with the script connector and channel of
    /// tests/BackEnd.Tests/Hosts under their bin folders, as setup leaves them.
    /// </summary>
    public class HostRunTests
    {
        private static string ScriptFolder(string strName, [CallerFilePath] string strThisFile = null)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(strThisFile)), "Hosts", strName);
        }

        private static void AddService(ModuleRun run, string strHostFile, string strKind, string strScripts, string strName, string strFrom, string strTo)
        {
            string strDir = Path.Combine(run.Directory, strKind, strName);
            Directory.CreateDirectory(strDir);
            foreach (string strFile in Directory.GetFiles(ScriptFolder(strScripts)))
                File.WriteAllText(Path.Combine(strDir, Path.GetFileName(strFile)), File.ReadAllText(strFile).Replace(strFrom, strTo));
            string strConfig = Path.Combine(run.Directory, strHostFile);
            File.WriteAllText(strConfig, File.ReadAllText(strConfig).Replace("</list_descriptor>",
                "</list_descriptor><list_member id=\"1\"><param name=\"Name\"><value>" + strName + "</value></param><param name=\"Active\"><value>1</value></param></list_member>"));
        }

        [Fact]
        public void AConnectorsTitleAndTextReachTheServerAndTheWebhooksServiceWaitsForItsLicence()
        {
            ModuleRun.Sql("DELETE FROM Modules WHERE ModuleName = 'Outbound Webhooks'");
            using (var run = new ModuleRun("004_EvtariaModulesConnectorHost", "register-connector-host.sql", "mmconnectorhost mmconnectorhost-cfg mmevents"))
            {
                AddService(run, "ConnectorHost.xml", "Connectors", "ConnectorHost", "Heartbeat", "title: 'heartbeat',", "title: 'heartbeat', text: 'all beats well',");
                run.Start("Evtaria.Modules.ConnectorHost.exe", "EnterpriseAlertConnectorHost");

                Assert.True(ModuleRun.WaitUntil(() => run.Output().Contains("all beats well"), 120), run.Output());
                string strOutput = run.Output();
                Assert.Contains("<param name=\"Title\"", strOutput);
                Assert.Contains("<param name=\"Text\"", strOutput);
                // The built-in webhooks service is started, and waits for its licence, which the
                // stand-in never sends, instead of standing in error unstarted.
                Assert.True(ModuleRun.WaitUntil(() => "5".Equals(ModuleRun.Sql("SELECT Status FROM Modules WHERE ModuleName = 'Outbound Webhooks'")?.ToString()), 30),
                    "status " + ModuleRun.Sql("SELECT Status FROM Modules WHERE ModuleName = 'Outbound Webhooks'"));
            }
        }

        [Fact]
        public void AChannelScriptsStatusGoesBackToTheMessagesSender()
        {
            using (var run = new ModuleRun("003_EvtariaModulesChannelHost", "register-channel-host.sql", "mmchannelhost mmchannelhost-cfg mmevents"))
            {
                AddService(run, "ChannelHost.xml", "Channels", "ChannelHost", "Outbox", "<value>outbox.txt</value>", "<value>" + Path.Combine(run.Directory, "outbox.txt") + "</value>");
                run.Start("Evtaria.Modules.ChannelHost.exe", "%SERVICE_NAME_PREFIX%Host_%INSTANCE%");
                Assert.True(ModuleRun.WaitUntil(() => run.Output().Contains("errorcode=\"4200\""), 120), run.Output());

                run.Type("<mm_message><mm_header type=\"user\" subtype=\"outbound\" service_from=\"//q:mmserver/Routing\" service_to=\"//q:mmchannelhost/Outbox/Mail\" "
                    + "to=\"alice@example.test\" from=\"ea\" subject=\"Disk\" index=\"7301\" sessionid=\"0\"/><mm_body>disk full</mm_body></mm_message>");

                string strStatus = null;
                Assert.True(ModuleRun.WaitUntil(() => (strStatus = run.Output().Split('\n').FirstOrDefault(l => l.Contains("type=\"status\"") && l.Contains("index=\"7301\""))) != null, 60), run.Output());
                Assert.Contains("service_to=\"//q:mmserver/Routing\"", strStatus);
            }
        }
    }
}
