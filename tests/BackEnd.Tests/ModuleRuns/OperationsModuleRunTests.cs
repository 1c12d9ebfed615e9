using System;
using System.IO;
using System.Net;
using Xunit;

namespace BackEnd.Tests.ModuleRuns
{
    public class OperationsModuleRunTests
    {
        [Fact]
        public void TheLogCleanerDeletesTheOldLogsOfTheServersLoggingDirectoryAndAnswersOnTheService()
        {
            using (var run = new ModuleRun("099_EvtariaModulesOperationsModule", "register-operations-module.sql", "mmopmodule mmopmodule-cfg"))
            {
                string strLogs = Path.Combine(run.Directory, "ServerLogs");
                Directory.CreateDirectory(strLogs);
                File.WriteAllText(Path.Combine(strLogs, "old.log"), "old");
                File.SetLastWriteTime(Path.Combine(strLogs, "old.log"), DateTime.Now.AddDays(-40));
                File.WriteAllText(Path.Combine(strLogs, "new.log"), "new");
                run.Start("Evtaria.Modules.OperationsModule.exe");
                Assert.True(ModuleRun.WaitUntil(() => run.Output().Contains("Module settings sent to //q:mmopmodule"), 60), run.Output());

                // The server names its logging directory in the module settings it sends.
                run.Type("<mm_message><mm_header type=\"command\" subtype=\"outbound\" index=\"0\" service_from=\"//q:mmserver/Internal MQ Manager\" service_to=\"//q:mmopmodule/OperationsModule\" timestamp=\""
                    + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "\" sessionid=\"0\"/><mm_command name=\"ModuleSettings\"><param name=\"DBConnectionString\"><value>"
                    + ModuleRun.ODBC_CONNECTION + "</value></param><param name=\"LoggingDir\"><value>" + strLogs + "</value></param></mm_command></mm_message>");

                Assert.True(ModuleRun.WaitUntil(() => !File.Exists(Path.Combine(strLogs, "old.log")), 60), "the old log was not deleted");
                Assert.True(File.Exists(Path.Combine(strLogs, "new.log")));
                string strAnswer = null;
                ModuleRun.WaitUntil(() =>
                {
                    using (var client = new WebClient())
                    {
                        client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                        client.Headers["SOAPAction"] = "\"http://tempuri.org/OperationsModule/GetLogCleanerConfig\"";
                        try { strAnswer = client.UploadString("http://127.0.0.1:5731/OperationsModule", "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetLogCleanerConfig xmlns=\"http://tempuri.org/\"/></s:Body></s:Envelope>"); }
                        catch (WebException) { }
                        return strAnswer != null;
                    }
                }, 60);
                Assert.Contains("<d4p1:Status>OK</d4p1:Status>", strAnswer);
                Assert.Contains("<d5p1:MaxFileAge>30</d5p1:MaxFileAge>", strAnswer);
            }
        }
    }
}
