using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BackEnd.Tests.HP;
using Xunit;

namespace BackEnd.Tests.ModuleRuns
{
    public class HpSmConnectorRunTests
    {
        [Fact]
        public void TheShippedDateFormatPutsTheThresholdsCutoffIntoTheQuery()
        {
            using (var server = new FakeHttpServer(r => HpSmConnectorModuleTests.HPSMServer(r, "IM7001", "Closed", "2026-12-13T11:00:00Z"), "text/xml; charset=utf-8"))
            using (var run = new ModuleRun("073_EvtariaModulesHpSmConnector", "register-hp-connectors.sql", "mmhpsmconnector mmhpsmconnector-cfg mmevents"))
            {
                string strConfig = Path.Combine(run.Directory, "HpSmConnector.xml");
                File.WriteAllText(strConfig, File.ReadAllText(strConfig).Replace("http://127.0.0.1:13080/", "http://127.0.0.1:" + server.Port + "/")
                    .Replace("<param name=\"ThirdPartyPollingInterval\"><value>30000</value></param>", "<param name=\"ThirdPartyPollingInterval\"><value>1000</value></param>"));
                run.Start("Evtaria.Modules.HpSmConnector.exe");

                Assert.True(ModuleRun.WaitUntil(() => server.Requests.Any(r => r.SoapAction == "\"RetrieveKeysList\""), 120), run.Output());
                string strBody = server.Requests.First(r => r.SoapAction == "\"RetrieveKeysList\"").Body;
                int nStart = strBody.IndexOf("update.time&gt;'") + "update.time&gt;'".Length;
                DateTime dtCutoff = DateTime.ParseExact(strBody.Substring(nStart, strBody.IndexOf('\'', nStart) - nStart), "MM/dd/yyyy H:m:ss", CultureInfo.InvariantCulture);
                Assert.True(Math.Abs((DateTime.UtcNow.AddDays(-2) - dtCutoff).TotalMinutes) < 3, strBody);
            }
        }
    }
}
