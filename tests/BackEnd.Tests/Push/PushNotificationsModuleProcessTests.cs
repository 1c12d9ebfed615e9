using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace BackEnd.Tests.Push
{
    /// <summary>
    /// The module as the README starts it: under mono-service beside the server's stand-in, it
    /// reads its configuration (a BES push service whose MDS server is 127.0.0.1:8081), takes a
    /// push request from its queue, posts it to the loopback MDS server and reports it transmitted.
    /// </summary>
    [Collection("PushNotificationsModule")]
    public class PushNotificationsModuleProcessTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        static string RootDirectory()
        {
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strDir, "BackEnd.sln")))
                strDir = Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar));
            return strDir;
        }

        static void Sql(string strSql, params object[] values)
        {
            using (var connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                var command = new OdbcCommand(strSql, connection);
                foreach (object value in values)
                    command.Parameters.AddWithValue("p" + command.Parameters.Count, value);
                command.ExecuteNonQuery();
            }
        }

        static bool WaitUntil(Func<bool> condition, int nSeconds)
        {
            DateTime dtUntil = DateTime.Now.AddSeconds(nSeconds);
            while (!condition() && DateTime.Now < dtUntil)
                Thread.Sleep(200);
            return condition();
        }

        [Fact]
        public void UnderMonoServiceAPushRequestGoesToTheMdsServerAndIsReportedTransmitted()
        {
            string strRoot = RootDirectory();
            foreach (string strStatement in OperationsAndTaskScheduler.ModuleProcessTests.RegisterStatements("register-push-notifications.sql"))
                Sql(strStatement);
            const string REQUEST = "<mm_message><mm_header type=\"user\" subtype=\"\" index=\"9310010\" service_from=\"//q:mmserver/Server\" service_to=\"//q:mmpushnotifications/PushNotificationsModule/BlackBerry BES\" to=\"2100000D\" subject=\"Disk full\" username_to=\"pushtester\" sessionid=\"0\" /><mm_body>Disk C: on srv01 is full</mm_body></mm_message>";
            Sql("INSERT INTO MMOUTBOUND (MSGINDEX, MSGDATA, LASTTIMESTAMP) VALUES (?, ?, UTC_TIMESTAMP(3))", 9310010, REQUEST);

            var server = new StringBuilder();
            var pushes = new StringBuilder();
            string strLock = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lock");
            var mds = new HttpListener();
            mds.Prefixes.Add("http://127.0.0.1:8081/");
            mds.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = mds.GetContext();
                        lock (pushes)
                            pushes.Append(context.Request.RawUrl).Append(' ').Append(new StreamReader(context.Request.InputStream).ReadToEnd()).Append('\n');
                        context.Response.StatusCode = 200;
                        context.Response.Close();
                    }
                }
                catch { }
            }) { IsBackground = true }.Start();

            var standIn = new ProcessStartInfo("mono", "\"" + Path.Combine(strRoot, "stubs", "ServerStandIn", "bin", "Debug", "net48", "ServerStandIn.exe") + "\" \"" + ODBC_CONNECTION + "\" mmpushnotifications mmpushnotifications-cfg")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            standIn.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            var module = new ProcessStartInfo("mono-service", "-l:" + strLock + " -n:Evtaria_PNService Evtaria.Modules.PushNotifications.exe")
            {
                WorkingDirectory = Path.Combine(strRoot, "100_EvtariaModules", "bin", "Debug", "net48"),
                UseShellExecute = false,
            };
            module.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";

            using (Process serverProcess = Process.Start(standIn))
            {
                Process moduleProcess = null;
                string strPid = null;
                try
                {
                    serverProcess.OutputDataReceived += (sender, e) => { lock (server) server.Append(e.Data).Append('\n'); };
                    serverProcess.BeginOutputReadLine();
                    Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("Listening on mmpushnotifications-cfg"); }, 60));

                    moduleProcess = Process.Start(module);
                    Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("Module settings sent to //q:mmpushnotifications/PushNotificationsModule"); }, 60));
                    Thread.Sleep(5000);

                    serverProcess.StandardInput.WriteLine(REQUEST);
                    serverProcess.StandardInput.Flush();
                    Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("<mm_status status=\"transmitted\""); }, 60), server.ToString());
                    lock (pushes)
                        Assert.Contains("/push?DESTINATION=2100000D&PORT=100&REQUESTURI=/ <?xml", pushes.ToString());
                    lock (server)
                        Assert.Contains("index=\"9310010\" service_from=\"//q:mmpushnotifications/PushNotificationsModule/BlackBerry BES\"", server.ToString());

                    strPid = File.ReadAllText(strLock).Trim();
                    using (Process kill = Process.Start("kill", "-TERM " + strPid))
                        kill.WaitForExit();
                    Assert.True(WaitUntil(() => !Directory.Exists("/proc/" + strPid), 60), "the module's process is still alive after TERM");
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
                    mds.Close();
                    Sql("DELETE FROM MMOUTBOUND WHERE MSGINDEX = ?", 9310010);
                }
            }
        }
    }
}
