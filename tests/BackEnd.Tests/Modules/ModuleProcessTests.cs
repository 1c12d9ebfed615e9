using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// A module as its own process under mono-service, as the README starts it: a TERM stops the
    /// service and ends the process.
    /// </summary>
    [Collection("SnmpConnectorMainModule")]
    public class ModuleProcessTests
    {
        static string BinDirectory()
        {
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strDir, "BackEnd.sln")))
                strDir = Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(strDir, "103_EvtariaModulesSnmpConnector", "bin", "Debug", "net48");
        }

        [Fact]
        public void TermStopsTheServiceAndEndsItsProcess()
        {
            string strLock = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lock");
            var info = new ProcessStartInfo("mono-service", "--debug -l:" + strLock + " -n:EASNMPConnector Evtaria.Modules.SnmpConnector.exe")
            {
                WorkingDirectory = BinDirectory(),
                UseShellExecute = false,
            };
            info.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            using (Process process = Process.Start(info))
            {
                try
                {
                    // mono-service writes its pid to the lock file once the service runs
                    DateTime dtUntil = DateTime.Now.AddSeconds(60);
                    while (!(File.Exists(strLock) && new FileInfo(strLock).Length > 0) && DateTime.Now < dtUntil)
                        Thread.Sleep(200);
                    Thread.Sleep(3000);
                    Assert.False(process.HasExited);

                    using (Process kill = Process.Start("kill", "-TERM " + process.Id))
                        kill.WaitForExit();
                    Assert.True(process.WaitForExit(30000), "the module's process is still alive after TERM");
                }
                finally
                {
                    if (!process.HasExited) process.Kill();
                    File.Delete(strLock);
                }
            }
        }
    }
}
