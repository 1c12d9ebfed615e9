using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace BackEnd.Tests.OperationsAndTaskScheduler
{
    /// <summary>
    /// The operations module and the task scheduler module as the README starts them: under
    /// mono-service beside the server's stand-in, each doing its job, and ending on TERM.
    /// </summary>
    [Collection("OperationsAndTaskScheduler")]
    public class ModuleProcessTests
    {
        internal const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        internal static string RootDirectory()
        {
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(strDir, "BackEnd.sln")))
                strDir = Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar));
            return strDir;
        }

        /// <summary>The INSERT statements of a register script in 011_EvtariaDatabase/sql, as the README runs it.</summary>
        internal static string[] RegisterStatements(string strRegisterSql)
        {
            return File.ReadAllText(Path.Combine(RootDirectory(), "011_EvtariaDatabase", "sql", strRegisterSql)).Split(';').Where(s => s.Contains("INSERT")).ToArray();
        }

        internal static object Sql(string strSql, params object[] values)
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

        internal static bool WaitUntil(Func<bool> condition, int nSeconds)
        {
            DateTime dtUntil = DateTime.Now.AddSeconds(nSeconds);
            while (!condition() && DateTime.Now < dtUntil)
                Thread.Sleep(200);
            return condition();
        }

        static string Soap(string strOperation, string strBody)
        {
            using (var client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                client.Headers["SOAPAction"] = "\"http://tempuri.org/OperationsModule/" + strOperation + "\"";
                return client.UploadString("http://127.0.0.1:5731/OperationsModule",
                    "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + strOperation + " xmlns=\"http://tempuri.org/\">" + strBody + "</" + strOperation + "></s:Body></s:Envelope>");
            }
        }

        /// <summary>
        /// Runs the module in its bin folder beside the server's stand-in for its queue, hands the
        /// stand-in's output to the job, then stops the module with TERM and waits for its end.
        /// </summary>
        static void RunModule(string strFolder, string strExe, string strQueue, string strRegisterSql, Action<ProcessStartInfo> setUp, Action<Func<string>> job)
        {
            string strRoot = RootDirectory();
            foreach (string strStatement in RegisterStatements(strRegisterSql))
                Sql(strStatement);

            var server = new StringBuilder();
            string strLock = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lock");
            var standIn = new ProcessStartInfo("mono", "\"" + Path.Combine(strRoot, "stubs", "ServerStandIn", "bin", "Debug", "net48", "ServerStandIn.exe") + "\" \"" + ODBC_CONNECTION + "\" " + strQueue + " " + strQueue + "-cfg")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            standIn.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            var module = new ProcessStartInfo("mono-service", "-l:" + strLock + " " + strExe)
            {
                WorkingDirectory = Path.Combine(strRoot, strFolder, "bin", "Debug", "net48"),
                UseShellExecute = false,
            };
            module.EnvironmentVariables["MONO_MESSAGING_PROVIDER"] = "rabbitmq";
            setUp(module);

            using (Process serverProcess = Process.Start(standIn))
            {
                Process moduleProcess = null;
                string strPid = null;
                try
                {
                    serverProcess.OutputDataReceived += (sender, e) => { lock (server) server.Append(e.Data).Append('\n'); };
                    serverProcess.BeginOutputReadLine();
                    Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("Listening on " + strQueue + "-cfg"); }, 60));

                    moduleProcess = Process.Start(module);
                    Assert.True(WaitUntil(() => { lock (server) return server.ToString().Contains("Module settings sent to //q:" + strQueue); }, 60));

                    job(() => { lock (server) return server.ToString(); });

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
                }
            }
        }

        [Fact]
        public void TheOperationsModuleChecksTheTenantsIntegrityAndAnswersOnItsService()
        {
            RunModule("099_EvtariaModulesOperationsModule", "Evtaria.Modules.OperationsModule.exe", "mmopmodule", "register-operations-module.sql", module => { }, server =>
            {
                // The first check starts 10 seconds after the start; when it is done the policy
                // manager is told to reload the inconsistencies.
                Assert.True(WaitUntil(() => server().Contains("<mm_command name=\"ReloadTenantInconsistencies\""), 90), server());

                string strStatus = Soap("GetIntegrityCheckStatus", "");
                Assert.Contains("<d4p1:Status>OK</d4p1:Status>", strStatus);
                Assert.Contains("<d5p1:IsRunning>false</d5p1:IsRunning>", strStatus);

                string strStart = Soap("StartRecalculateTenantInconsistencies", "<tenantId>-1</tenantId>");
                Assert.Contains("<d4p1:Status>OK</d4p1:Status>", strStart);
            });
        }

        [Fact]
        public void TheTaskSchedulerModuleRunsADueJobsTaskWithItsValues()
        {
            string strTasks = Path.Combine(Path.GetTempPath(), "m6-tasks-" + Guid.NewGuid().ToString("N"));
            string strTaskName = "Backup" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string strOut = Path.Combine(strTasks, "backup.txt");
            Directory.CreateDirectory(Path.Combine(strTasks, "M6"));
            File.WriteAllText(Path.Combine(strTasks, "M6", strTaskName + ".xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Task version=\"1.2\" xmlns=\"http://schemas.microsoft.com/windows/2004/02/mit/task\">" +
                "<RegistrationInfo><Description>Writes a backup mark</Description></RegistrationInfo>" +
                "<Actions><Exec><Command>/bin/sh</Command><Arguments>-c \"echo backup of $1 &gt; '" + strOut + "'\" sh $(Arg0)</Arguments></Exec></Actions></Task>");
            string strReference = "\\M6\\" + strTaskName;
            object definitionID = null, actionID = null, jobID = null, actionParameterID = null;
            try
            {
                RunModule("085_EvtariaModulesTaskSchedulerModul", "Evtaria.Modules.TaskSchedulerModule.exe", "mmtaskschedulermodule", "register-task-scheduler-module.sql",
                    module => module.EnvironmentVariables["TASKSCHEDULER_TASKS"] = strTasks, server =>
                {
                    // The task is imported as a remote action definition, and setup makes its action.
                    Assert.True(WaitUntil(() => (actionID = Sql("SELECT a.ID FROM RemoteActions a JOIN RemoteActionDefinitions d ON d.ID = a.ActionDefinitionID WHERE d.ReferenceID = ? AND d.Type = 1", strReference)) != null, 90));
                    definitionID = Sql("SELECT ActionDefinitionID FROM RemoteActions WHERE ID = ?", actionID);
                    Sql("UPDATE RemoteActions SET ActionStatus = 1, Status = 1 WHERE ID = ?", actionID);
                    Sql("INSERT INTO RemoteActionParameters (DisplayName, ParameterType, Options, IsDefinite, `Order`, Name, IsRequired, ParameterOptions, DefaultValue, ActionID, ActionDefinitionParameterID) " +
                        "SELECT 'Arg0', 0, 0, 0, 1, '$(Arg0)', 0, 0, '', ?, MAX(ID) FROM RemoteActionDefinitionParameters WHERE Name = '$(Arg0)'", actionID);
                    actionParameterID = Sql("SELECT MAX(ID) FROM RemoteActionParameters WHERE ActionID = ?", actionID);
                    Sql("INSERT INTO RemoteJobs (ActionID, CreationTime, JobStatus, StartTime, ProfileName) VALUES (?, UTC_TIMESTAMP(), 1, UTC_TIMESTAMP() - INTERVAL 1 MINUTE, 'm6')", actionID);
                    jobID = Sql("SELECT MAX(ID) FROM RemoteJobs WHERE ActionID = ?", actionID);
                    Sql("INSERT INTO RemoteJobParameters (JobID, ActionParameterID, Value) VALUES (?, ?, 'db01')", jobID, actionParameterID);

                    Assert.True(WaitUntil(() => File.Exists(strOut), 60), "the due job's task did not run");
                    Assert.Equal("backup of db01", File.ReadAllText(strOut).Trim());
                    Assert.True(WaitUntil(() => "Executed".Equals(Sql("SELECT StatusDescription FROM RemoteJobs WHERE ID = ?", jobID)), 60));
                });
            }
            finally
            {
                if (jobID != null) Sql("DELETE FROM RemoteJobParameters WHERE JobID = ?", jobID);
                if (jobID != null) Sql("DELETE FROM RemoteJobs WHERE ID = ?", jobID);
                if (actionParameterID != null) Sql("DELETE FROM RemoteActionParameters WHERE ID = ?", actionParameterID);
                if (actionID != null) Sql("DELETE FROM RemoteActions WHERE ID = ?", actionID);
                if (definitionID != null) Sql("DELETE FROM RemoteActionDefinitions WHERE ID = ?", definitionID);
                Directory.Delete(strTasks, true);
            }
        }
    }
}
