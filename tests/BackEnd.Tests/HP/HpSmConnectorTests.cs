using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.HPSM;
using Evtaria.Modules;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.HpSmConnector;
using Evtaria.Modules.HpSmConnector.Exceptions;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;
using Xunit;

namespace BackEnd.Tests.HP
{
    /// <summary>
    /// The rules the HP Service Manager connector's polling rests on: which web service version it
    /// talks to, and how the server's failures reach it.
    /// </summary>
    public class HpSmConnectorTests
    {
        private static HpConnectorSubService NewSubService(FakeHttpServer server, bool bAuthenticate)
        {
            var subService = new HpConnectorSubService { MainModule = HpConnectorMainModule.Instance, Name = "HPSM rules" };
            subService.SubServiceImplementor.ServiceUrl = "http://127.0.0.1:" + server.Port + "/";
            subService.SubServiceImplementor.Authenticate = bAuthenticate;
            subService.SubServiceImplementor.ServiceUser = "falcon";
            subService.SubServiceImplementor.ServicePassword = "wrong";
            return subService;
        }

        private static HPSMIncidentWebClient NewClient(FakeHttpServer server, bool bAuthenticate)
        {
            var client = new HPSMIncidentWebClient(NewSubService(server, bAuthenticate));
            client.Initialize();
            return client;
        }

        private static Tuple<int, string> KeysList(string strNamespace, string strStatus, string strMessage, string strKeys)
        {
            return Tuple.Create(200, HpSmConnectorModuleTests.SoapResponse("<RetrieveIncidentKeysListResponse xmlns=\"" + strNamespace + "\" status=\"" + strStatus
                + "\" message=\"" + strMessage + "\" returnCode=\"0\">" + strKeys + "</RetrieveIncidentKeysListResponse>"));
        }

        [Fact]
        public void AFirstCallThatFailsSwitchesTheClientToTheOtherServiceVersion()
        {
            using (var server = new FakeHttpServer(r => r.PathAndQuery == "/sc62server/PWS/IncidentManagement"
                ? KeysList("http://servicecenter.peregrine.com/PWS", "SUCCESS", "Success", "<keys><IncidentID>IM6</IncidentID></keys>")
                : Tuple.Create(404, ""), "text/xml; charset=utf-8"))
            {
                HPSMIncidentWebClient client = NewClient(server, false);
                Assert.Equal(HPSMIncidentWebClient.WebServiceVersions.Version7, client.InitializedVersion);

                // the call that failed is repeated through the manager it was made with
                Assert.Throws<ServiceException>(() => client.IncidentManager.GetIncidentIdsForQuery("update.time>'12/11/2026 00:00:00'"));
                Assert.Equal(HPSMIncidentWebClient.WebServiceVersions.Version6, client.InitializedVersion);

                List<string> ids = client.IncidentManager.GetIncidentIdsForQuery("update.time>'12/11/2026 00:00:00'");

                Assert.Equal(new[] { "IM6" }, ids);
                Assert.Equal("/sc62server/PWS/IncidentManagement", server.Requests.Last().PathAndQuery);
                Assert.All(server.Requests.Take(server.Requests.Length - 1), r => Assert.Equal("/SM/7/IncidentManagement", r.PathAndQuery));
            }
        }

        [Fact]
        public void NoMoreRecordsIsAnEmptyListAndAnyOtherFailureIsThrown()
        {
            string strMessage = "No (more) records found";
            using (var server = new FakeHttpServer(r => KeysList("http://schemas.hp.com/SM/7", "FAILURE", strMessage, ""), "text/xml; charset=utf-8"))
            {
                HPSMIncidentWebClient client = NewClient(server, false);

                Assert.Empty(client.IncidentManager.GetIncidentIdsForQuery("update.time>'x'"));

                strMessage = "Invalid query";
                var ex = Assert.Throws<ServiceException>(() => client.IncidentManager.GetIncidentIdsForQuery("update.time>'x'"));
                Assert.Contains("Invalid query", ex.Message);
            }
        }

        [Fact]
        public void ARefusedSignInIsASecurityError()
        {
            using (var server = new FakeHttpServer(r => Tuple.Create(401, ""), "text/xml; charset=utf-8"))
            {
                HPSMIncidentWebClient client = NewClient(server, true);

                var ex = Assert.Throws<ServiceException>(() => client.IncidentManager.GetIncidentIdsForQuery("update.time>'x'"));

                Assert.Equal(HpConnectorSubService.ServiceStatuses.Security, ex.ServiceStatus);
                Assert.Equal("Basic ZmFsY29uOndyb25n", server.Requests.First().Authorization);
            }
        }

        [Fact]
        public void ACreateIncidentTaskSendsTheIncidentWithTheServersImpactAndUrgencyNumbers()
        {
            using (var server = new FakeHttpServer(r => r.SoapAction == "\"Create\""
                ? Tuple.Create(200, HpSmConnectorModuleTests.SoapResponse("<CreateIncidentResponse xmlns=\"http://schemas.hp.com/SM/7\" status=\"SUCCESS\" message=\"Success\" returnCode=\"0\">"
                    + "<model><keys><IncidentID>IM777</IncidentID></keys><instance><IncidentID>IM777</IncidentID><Title>Disk full</Title><Status>Open</Status></instance></model></CreateIncidentResponse>"))
                : Tuple.Create(404, ""), "text/xml; charset=utf-8"))
            {
                HpConnectorSubService subService = NewSubService(server, false);
                subService.SubServiceImplementor.Initialize();
                var entity = new RemoteJob { RemoteAction = new RemoteAction { RemoteActionDefinition = new RemoteActionDefinition { ReferenceID = "1" } } };
                foreach (var parameter in new[] { Tuple.Create("Title", "Disk full"), Tuple.Create("Description", "Volume /var is full"), Tuple.Create("Impact", "Site/Dept"), Tuple.Create("Urgency", "Critical") })
                {
                    entity.RemoteJobParameters.Add(new RemoteJobParameter
                    {
                        Value = parameter.Item2,
                        RemoteActionParameter = new RemoteActionParameter { RemoteActionDefinitionParameter = new RemoteActionDefinitionParameter { ReferenceID = parameter.Item1, Name = parameter.Item1 } },
                    });
                }

                JobExecutionStatus status = ((IJobExecutor)subService.JobExecutor).ExecuteJob(new Job(entity));

                Assert.Equal(RemoteJobStatus.Executed, status.Status);
                Assert.Equal("Incident IM777 created.", status.StatusDescription);
                string strBody = server.Requests.Single().Body;
                Assert.Contains("<Title>Disk full</Title>", strBody);
                Assert.Contains("<Category>incident</Category>", strBody);
                Assert.Contains("<Impact>2</Impact>", strBody);
                Assert.Contains("<Urgency>1</Urgency>", strBody);
                Assert.Contains("<Description><Description>Volume /var is full</Description></Description>", strBody);
            }
        }

        [Fact]
        public void AnIncidentWhoseEventTheQueueRefusedIsHandedOnAtTheNextPoll()
        {
            BaseDataManager.SetDatabaseConnection("Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea", true);
            string strIncidentID = "IM" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int nModuleServiceID = new Random().Next(1000000, 2000000);
            using (var server = new FakeHttpServer(r => HpSmConnectorModuleTests.HPSMServer(r, strIncidentID, "Open", "2026-12-13T11:00:00Z"), "text/xml; charset=utf-8"))
            {
                HpConnectorSubService subService = NewSubService(server, false);
                typeof(SubService).GetField("m_ModuleServiceID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(subService, (int?)nModuleServiceID);
                subService.SubServiceImplementor.QueryDateFormat = "MM/dd/yyyy H:m:ss";
                subService.SubServiceImplementor.Initialize();
                RecordingCommunicator recorder = RecordingCommunicator.InstallInto(HpConnectorMainModule.Instance);
                Func<Evtaria.Xml.CXMLMessage, bool> ofIncident = m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == strIncidentID;
                recorder.Refuse = ofIncident;
                try
                {
                    subService.SubServiceImplementor.PullEntityEvents();
                    recorder.Refuse = null;
                    subService.SubServiceImplementor.PullEntityEvents();

                    Assert.Equal("New", recorder.All(ofIncident).Single().GetNodeValue("mm_message/mm_event/param[@name='ChangeType']/value"));
                    Assert.NotNull(HPSMDataManager.GetByObjectID(strIncidentID, nModuleServiceID));
                }
                finally
                {
                    recorder.Refuse = null;
                    using (MMEADataContext dc = BaseDataManager.GetDataContext())
                        dc.ExecuteCommand("DELETE FROM [HPSMObjects] WHERE [ObjectID] = {0}", strIncidentID);
                }
            }
        }
    }
}
