using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Evtaria.Common.Security;
using Evtaria.Models;
using Evtaria.ServiceModel.ChannelHost;
using Xunit;

namespace BackEnd.Tests.Hosts
{
    /// <summary>
    /// The channel host as the README starts it: under mono-service beside the server's stand-in,
    /// its WCF service answering the portal's question about a cloud team on loopback by asking
    /// the cloud (here a fake of its remote action list), and ending on TERM.
    /// </summary>
    public class ChannelHostServiceTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";
        const string CLOUD_URL = "http://127.0.0.1:18727/";

        static string RootDirectory([CallerFilePath] string strThisFile = null)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strThisFile), "..", "..", ".."));
        }

        static object Sql(string strSql, params object[] values)
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                var command = new OdbcCommand(strSql, connection);
                foreach (object value in values)
                    command.Parameters.AddWithValue("p" + command.Parameters.Count, value);
                return command.ExecuteScalar();
            }
        }

        static bool WaitUntil(Func<bool> condition, int nSeconds)
        {
            DateTime dtUntil = DateTime.Now.AddSeconds(nSeconds);
            while (!condition() && DateTime.Now < dtUntil)
                Thread.Sleep(200);
            return condition();
        }

        /// <summary>
        /// The portal's call, through a WCF client of the service's contract; the listener opens
        /// while the host configures itself, so the call is retried for a while.
        /// </summary>
        static CallResult<bool> CloudTeamHasRemoteActionsFromOtherEAInstance(int teamId)
        {
            DateTime dtUntil = DateTime.Now.AddSeconds(60);
            while (true)
            {
                var factory = new ChannelFactory<IChannelHost>(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:5727/ChannelHost"));
                try
                {
                    return factory.CreateChannel().CloudTeamHasRemoteActionsFromOtherEAInstance(teamId);
                }
                catch (CommunicationException) when (DateTime.Now < dtUntil)
                {
                    Thread.Sleep(500);
                }
                finally
                {
                    factory.Abort();
                }
            }
        }

        /// <summary>
        /// The cloud's API as far as the question goes: the account's remote action list is the
        /// given JSON, and everything else is not found; the bodies of posts are kept.
        /// </summary>
        static Thread ServeCloud(HttpListener listener, Func<string> remoteActions, StringBuilder posts)
        {
            var thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    // the bridge's own requests may still be under way when the test stops it
                    try
                    {
                        bool bActions = context.Request.Url.AbsolutePath == "/api/v2/eaRemoteActions";
                        if (context.Request.HttpMethod == "POST")
                            lock (posts) posts.Append(new StreamReader(context.Request.InputStream).ReadToEnd());
                        byte[] body = Encoding.UTF8.GetBytes(bActions ? remoteActions() : "{\"code\":404,\"message\":\"not found\"}");
                        context.Response.StatusCode = bActions ? 200 : 404;
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            thread.Start();
            return thread;
        }

        [Fact]
        public void TheServiceTellsWhetherACloudTeamHasRemoteActionsOfAnotherInstance()
        {
            string strRoot = RootDirectory();
            // A copy of the bin folder: the host writes the configuration it loads into its folder,
            // which the other tests copy with it.
            string strBin = Path.Combine(Path.GetTempPath(), "hosts2-" + Guid.NewGuid().ToString("N"));
            using (Process copy = Process.Start("cp", "-r \"" + Path.Combine(strRoot, "003_EvtariaModulesChannelHost", "bin", "Debug", "net48") + "\" \"" + strBin + "\""))
                copy.WaitForExit();
            foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-channel-host.sql"))
                Sql(strStatement);

            // The team as setup leaves it: its API key encrypted with the configuration keys for
            // this server.
            string strSystemId;
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                new OdbcCommand("CALL sp_GetSystemID(@systemId)", connection).ExecuteNonQuery();
                strSystemId = ((string)new OdbcCommand("SELECT @systemId", connection).ExecuteScalar()).ToLower();
            }
            var crypt = new CryptHelper(true);
            string strApiKey = crypt.EncryptTextToBase64RSA(crypt.GetRSAKeysFromKeyStore("Enterprise Alert Configuration Keys"), "hosts2-key");
            string strTeam = "hosts2-" + Guid.NewGuid().ToString("N");
            Sql("INSERT INTO CloudTeams (ExternalID, Name, ExternalName, Enabled, Deleted, LastUpdate, Options) VALUES (?, ?, ?, 1, 0, UTC_TIMESTAMP(), 0)", strTeam, strTeam, strTeam);
            int teamId = Convert.ToInt32(Sql("SELECT ID FROM CloudTeams WHERE ExternalID = ?", strTeam));
            Sql("INSERT INTO CloudTeamConfigurations (TeamID, ServerID, APIKey, StatusCode, LastUpdate, Options) SELECT ?, ID, ?, 1000, UTC_TIMESTAMP(), 0 FROM Instances WHERE HostName = @@hostname", teamId, strApiKey);

            // The cloud bridge's settings point it at the fake cloud.
            string strCloudBridgeXml = Path.Combine(strBin, "CloudBridge.xml");
            var config = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><mm_message><mm_header type=\"config\" subtype=\"\" service_from=\"\" service_to=\"\" timestamp=\"\" sessionid=\"0\" /><mm_config group=\"CloudBridge\">");
            config.Append("<param name=\"Signl4ApiUrl\" type=\"STRING\"><value>" + CLOUD_URL + "</value></param>");
            foreach (string strParam in new[] { "LoggingLevel=2", "ConnectionHealthCheckInterval=60", "AddSignlAnnotiationsOnAlertUpdates=127", "SignlPollingIntervalOpenAlerts=10", "SignlPollingIntervalClosedAlerts=60",
                "SignlPollingAcknowledgedAlertsTimeout=86400", "SignlPollingClosedAlertsTimeout=86400", "UserImportInterval=300", "RemoteActionSynchInterval=30", "RemoteJobSynchInterval=15" })
                config.Append("<param name=\"" + strParam.Split('=')[0] + "\" type=\"INTEGER\"><value>" + strParam.Split('=')[1] + "</value></param>");
            File.WriteAllText(strCloudBridgeXml, config.Append("</mm_config></mm_message>").ToString());

            string strActions = "[{\"id\":\"1\",\"externalId\":\"" + strSystemId + "_7\"}]";
            var cloud = new HttpListener();
            cloud.Prefixes.Add(CLOUD_URL);
            cloud.Start();
            var posts = new StringBuilder();
            ServeCloud(cloud, () => strActions, posts);

            var server = new StringBuilder();
            string strLock = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lock");
            var standIn = new ProcessStartInfo("mono", "\"" + Path.Combine(strRoot, "stubs", "ServerStandIn", "bin", "Debug", "net48", "ServerStandIn.exe") + "\" \"" + ODBC_CONNECTION + "\" mmchannelhost mmchannelhost-cfg")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            standIn.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            var module = new ProcessStartInfo("mono-service", "-l:" + strLock + " Evtaria.Modules.ChannelHost.exe")
            {
                WorkingDirectory = strBin,
                UseShellExecute = false,
            };
            module.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";

            Process serverProcess = Process.Start(standIn);
            Process moduleProcess = null;
            string strPid = null;
            try
            {
                serverProcess.OutputDataReceived += (sender, e) => { lock (server) server.Append(e.Data).Append('\n'); };
                serverProcess.BeginOutputReadLine();
                Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("Listening on mmchannelhost-cfg"); }, 60));

                moduleProcess = Process.Start(module);
                Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("Module settings sent to //q:mmchannelhost"); }, 60));

                // Only this system's own action is in the cloud.
                CallResult<bool> result = CloudTeamHasRemoteActionsFromOtherEAInstance(teamId);
                Assert.Equal(CallStatuses.OK, result.Status);
                Assert.False(result.Data);

                // An action whose id carries another system's prefix.
                strActions = "[{\"id\":\"1\",\"externalId\":\"" + strSystemId + "_7\"},{\"id\":\"2\",\"externalId\":\"0ther-system_3\"}]";
                result = CloudTeamHasRemoteActionsFromOtherEAInstance(teamId);
                Assert.Equal(CallStatuses.OK, result.Status);
                Assert.True(result.Data);

                // No cloud team has this id, even after the teams are read again.
                result = CloudTeamHasRemoteActionsFromOtherEAInstance(-1);
                Assert.Equal(CallStatuses.Error, result.Status);
                Assert.Equal(404, result.StatusCode);

                // An alert for the team where one member acknowledges for all (ticket priority
                // ManualAck) is raised in the cloud's single acknowledgement scenario.
                serverProcess.StandardInput.WriteLine("<mm_message><mm_header type=\"user\" subtype=\"\" service_from=\"//q:mmserver/Server\" service_to=\"//q:mmchannelhost/CloudBridge\" usertype_to=\"8\" userid_to=\""
                    + teamId + "\" subject=\"Disk full\" sessionid=\"0\" /><mm_body>Disk C: is full</mm_body><mm_meta><item name=\"EAUniqueTicketID\"><value>9310053</value></item>"
                    + "<item name=\"EAAlertDestinationID\"><value>1</value></item><item name=\"EATicketPriority\"><value>2</value></item></mm_meta></mm_message>");
                serverProcess.StandardInput.Flush();
                Assert.True(WaitUntil(() => { lock (posts) return posts.ToString().Contains("X-S4-AlertingScenario"); }, 60), server.ToString());
                lock (posts)
                    Assert.Matches("X-S4-AlertingScenario\"[^}]*\"value\":\"single_ack\"", posts.ToString());

                strPid = File.ReadAllText(strLock).Trim();
                using (Process kill = Process.Start("kill", "-TERM " + strPid))
                    kill.WaitForExit();
                Assert.True(WaitUntil(() => !Directory.Exists("/proc/" + strPid), 90), "the host's process is still alive after TERM");
            }
            finally
            {
                if (strPid == null && File.Exists(strLock))
                    strPid = File.ReadAllText(strLock).Trim();
                if (strPid != null && Directory.Exists("/proc/" + strPid))
                {
                    using (Process kill = Process.Start("kill", "-KILL " + strPid))
                        kill.WaitForExit();
                }
                File.Delete(strLock);
                moduleProcess?.Dispose();
                if (!serverProcess.HasExited) serverProcess.Kill();
                serverProcess.Dispose();
                cloud.Close();
                Directory.Delete(strBin, true);
                Sql("DELETE FROM CloudTeamConfigurations WHERE TeamID = ?", teamId);
                Sql("DELETE FROM KeyValueCollections WHERE Component = 'CloudTeams' AND `Key` = ?", teamId.ToString());
                Sql("DELETE FROM CloudTeams WHERE ID = ?", teamId);
            }
        }
    }
}
