using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using BackEnd.Tests.OperationsAndTaskScheduler;
using Xunit;

namespace BackEnd.Tests.ModuleRuns
{
    /// <summary>
    /// A module as the README starts it: its bin folder (copied, so that the test may change its
    /// files), registered in the database, beside the server's stand-in on its queues, under
    /// mono-service. Disposing stops the module with TERM and the stand-in, and drops the copy.
    /// </summary>
    internal sealed class ModuleRun : IDisposable
    {
        internal const string ODBC_CONNECTION = ModuleProcessTests.ODBC_CONNECTION;

        private readonly StringBuilder m_output = new StringBuilder();
        private readonly Process m_standIn;
        private readonly string m_strLock = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lock");
        public readonly string Directory;

        internal static string Root() { return ModuleProcessTests.RootDirectory(); }

        internal static object Sql(string strSql, params object[] values) { return ModuleProcessTests.Sql(strSql, values); }

        internal static bool WaitUntil(Func<bool> condition, int nSeconds) { return ModuleProcessTests.WaitUntil(condition, nSeconds); }

        public ModuleRun(string strFolder, string strRegisterSql, string strQueues)
        {
            string strRoot = Root();
            foreach (string strStatement in ModuleProcessTests.RegisterStatements(strRegisterSql))
                Sql(strStatement);

            Directory = Path.Combine(Path.GetTempPath(), "m7-" + Guid.NewGuid().ToString("N"));
            using (Process copy = Process.Start("cp", "-r \"" + Path.Combine(strRoot, strFolder, "bin", "Debug", "net48") + "\" \"" + Directory + "\""))
                copy.WaitForExit();

            var standIn = new ProcessStartInfo("mono", "\"" + Path.Combine(strRoot, "stubs", "ServerStandIn", "bin", "Debug", "net48", "ServerStandIn.exe") + "\" \"" + ODBC_CONNECTION + "\" " + strQueues)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            standIn.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            m_standIn = Process.Start(standIn);
            m_standIn.OutputDataReceived += (sender, e) => { lock (m_output) m_output.Append(e.Data).Append('\n'); };
            m_standIn.BeginOutputReadLine();
            Assert.True(WaitUntil(() => Output().Contains("Listening on " + strQueues.Split(' ').Last() + " "), 60));
        }

        /// <summary>What the server's stand-in printed so far.</summary>
        public string Output()
        {
            lock (m_output) return m_output.ToString();
        }

        /// <summary>A line typed into the stand-in: a server message to the module's queue.</summary>
        public void Type(string strLine)
        {
            m_standIn.StandardInput.WriteLine(strLine);
            m_standIn.StandardInput.Flush();
        }

        public void Start(string strExe, string strServiceName = null)
        {
            var module = new ProcessStartInfo("mono-service", "-l:" + m_strLock + (strServiceName == null ? "" : " \"-n:" + strServiceName + "\"") + " " + strExe)
            {
                WorkingDirectory = Directory,
                UseShellExecute = false,
            };
            module.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            Process.Start(module).Dispose();
        }

        public void Dispose()
        {
            string strPid = File.Exists(m_strLock) ? File.ReadAllText(m_strLock).Trim() : null;
            if (strPid != null)
            {
                using (Process kill = Process.Start("kill", "-TERM " + strPid))
                    kill.WaitForExit();
                if (!WaitUntil(() => !System.IO.Directory.Exists("/proc/" + strPid), 60))
                    using (Process kill = Process.Start("kill", "-KILL " + strPid))
                        kill.WaitForExit();
                File.Delete(m_strLock);
            }
            if (!m_standIn.HasExited) m_standIn.Kill();
            m_standIn.Dispose();
            System.IO.Directory.Delete(Directory, true);
        }
    }
}
