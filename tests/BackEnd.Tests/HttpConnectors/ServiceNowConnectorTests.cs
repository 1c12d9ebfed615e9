extern alias ServiceNow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA.RemoteActions;
using ServiceNow::Evtaria.Modules.ServiceNowConnector;
using Evtaria.Xml;
using Xunit;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace BackEnd.Tests.HttpConnectors
{
    /// <summary>
    /// The ServiceNow connector against a loopback ServiceNow: incidents changed there become
    /// events for the server, a remote job creates an incident there, and a refused login is
    /// reported; its incident cache lives in the MariaDB of 011_EvtariaDatabase/sql/create.sh.
    /// </summary>
    [Collection("ServiceNowConnectorMainModule")]
    public class ServiceNowConnectorTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";
        const string GROUPS = "{\"records\":[{\"active\":\"true\",\"name\":\"Database\",\"sys_id\":\"g1\"}]}";

        private static string Incident(string strId, string strNumber, string strState, string strShortDescription)
        {
            return Incident(strId, strNumber, strState, strShortDescription, DateTime.UtcNow);
        }

        private static string Incident(string strId, string strNumber, string strState, string strShortDescription, DateTime dtUpdated)
        {
            return "{\"sys_id\":\"" + strId + "\",\"number\":\"" + strNumber + "\",\"short_description\":\"" + strShortDescription
                + "\",\"state\":\"" + strState + "\",\"urgency\":\"2\",\"impact\":\"2\",\"priority\":\"3\",\"sys_mod_count\":\"0\",\"reassignment_count\":\"0\""
                + ",\"assignment_group\":\"g1\",\"sys_updated_on\":\"" + dtUpdated.ToString("yyyy-MM-dd HH:mm:ss") + "\"}";
        }

        private static ServiceNowSubService NewService(string strUrl, string strPassword, out RecordingCommunicator recorder)
        {
            BaseDataManager.SetDatabaseConnection(ODBC_CONNECTION, true);
            ServiceNowModuleMain module = ServiceNowModuleMain.Instance;
            recorder = RecordingCommunicator.InstallInto(module);
            var service = new ServiceNowSubService
            {
                MainModule = module,
                Name = "ServiceNow " + Guid.NewGuid().ToString("N"),
                ID = new Random().Next(1000000, int.MaxValue),
                IsActive = true,
                WebServiceUrl = strUrl,
                Username = "eaconnector",
                Password = strPassword,
                UpdateType = UpdateTypes.Direct,
                IncidentStatesForClosingEAAlerts = new[] { "6", "7" },
            };
            service.IntervalsAndDelays.ThirdPartyPollingInterval = 500;
            return service;
        }

        private static void ForgetConnection(ServiceNowSubService service)
        {
            string strConnectionId = service.ID.ToString();
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ServiceNowIncidents.DeleteAllOnSubmit(dc.ServiceNowIncidents.Where(i => i.ConnectionID == strConnectionId));
                dc.SubmitChanges();
            }
            Evtaria.DataAccess.EA.KeyValueCollectionManager.UpdateValue("ServiceNowConnector", "ServiceNowQueryTimestamp_" + strConnectionId, null, null);
        }

        [Fact]
        public void IncidentsChangedInServiceNowBecomeEventsOnce()
        {
            string strId = Guid.NewGuid().ToString("N");
            DateTime dtUpdated = DateTime.UtcNow.AddMinutes(-5);
            const string QUERY_CHANGED = "/incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=sys_updated_on>";
            using (var snow = new LoopbackHttpServer((request, body) =>
            {
                string strUrl = Uri.UnescapeDataString(request.RawUrl);
                if (strUrl.StartsWith("/sys_user_group.do"))
                    return Tuple.Create(200, GROUPS);
                // as ServiceNow does, only incidents changed after the query's time come back
                if (strUrl.StartsWith(QUERY_CHANGED) && DateTime.Parse(strUrl.Substring(QUERY_CHANGED.Length)) < dtUpdated.AddSeconds(-1))
                    return Tuple.Create(200, "{\"records\":[" + Incident(strId, "INC0040001", "2", "disk full on db1", dtUpdated) + "]}");
                return Tuple.Create(200, "{\"records\":[]}");
            }))
            {
                ServiceNowSubService service = NewService(snow.Url, "s3cret", out RecordingCommunicator recorder);
                service.StartService(true);
                try
                {
                    CXMLMessage xmlEvent = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == strId, 30000);
                    Assert.NotNull(xmlEvent);
                    Assert.Equal("event", xmlEvent.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal(service.ServiceID.ToString(), xmlEvent.GetNodeValue("mm_message/mm_header/@service_from_guid"));
                    Assert.Contains("disk full on db1", xmlEvent.GetXml());
                    // urgency 2 is a major alert
                    Assert.Equal("1", xmlEvent.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
                    Assert.All(snow.Authorizations, a => Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("eaconnector:s3cret")), a));

                    // later polls ask for changes after the incident's own time, so it comes once
                    int nPolls = snow.Seen("GET /incident.do").Length;
                    for (int i = 0; i < 100 && snow.Seen("GET /incident.do").Length < nPolls + 2; i++)
                        Thread.Sleep(100);
                    Assert.Single(recorder.All(m => m.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value") == strId));
                }
                finally
                {
                    service.StopService(true);
                    ForgetConnection(service);
                }
            }
        }

        private static Job CreateIncidentJob(params KeyValuePair<string, string>[] parameters)
        {
            var entity = new RemoteJob
            {
                RemoteAction = new RemoteAction { RemoteActionDefinition = new RemoteActionDefinition { ReferenceID = ((int)TaskTypes.CreateIncident).ToString() } }
            };
            foreach (var parameter in parameters)
            {
                entity.RemoteJobParameters.Add(new RemoteJobParameter
                {
                    Value = parameter.Value,
                    RemoteActionParameter = new RemoteActionParameter { RemoteActionDefinitionParameter = new RemoteActionDefinitionParameter { Name = parameter.Key, ReferenceID = parameter.Key } }
                });
            }
            return new Job(entity);
        }

        [Fact]
        public void ACreateIncidentJobInsertsTheIncidentAndReportsItsNumber()
        {
            using (var snow = new LoopbackHttpServer((request, body) =>
            {
                string strUrl = Uri.UnescapeDataString(request.RawUrl);
                if (strUrl.StartsWith("/sys_user_group.do"))
                    return Tuple.Create(200, GROUPS);
                if (strUrl.StartsWith("/incident.do?JSONv2&sysparm_action=insert"))
                    return Tuple.Create(200, "{\"records\":[" + Incident("n1", "INC0040002", "1", "printer on fire") + "]}");
                if (strUrl == "/incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=number=INC0040002")
                    return Tuple.Create(200, "{\"records\":[" + Incident("n1", "INC0040002", "1", "printer on fire") + "]}");
                return Tuple.Create(200, "{\"records\":[]}");
            }))
            {
                ServiceNowSubService service = NewService(snow.Url, "s3cret", out RecordingCommunicator recorder);
                service.IntervalsAndDelays.ThirdPartyPollingInterval = 0;
                service.StartService(true);
                try
                {
                    for (int i = 0; i < 100 && !service.JobExecutor.IsActive; i++)
                        Thread.Sleep(100);
                    Assert.True(service.JobExecutor.IsActive);

                    JobExecutionStatus status = ((IJobExecutor)service.JobExecutor).ExecuteJob(CreateIncidentJob(
                        new KeyValuePair<string, string>(JobExecutionParameters.ShortDescription, "printer on fire"),
                        new KeyValuePair<string, string>(JobExecutionParameters.Urgency, "1 - High")));

                    Assert.Equal(RemoteJobStatus.Executed, status.Status);
                    // the inserted incident is read back by its number
                    Assert.Single(snow.Seen("GET /incident.do?JSONv2&sysparm_action=getRecords&sysparm_query=number=INC0040002"));
                    string strInsert = snow.Seen("POST /incident.do?JSONv2&sysparm_action=insert").Single();
                    Assert.Contains("printer on fire", strInsert);
                    Assert.Contains("1 - High", strInsert);

                    // a job for another action is refused with an error status, not thrown
                    JobExecutionStatus unknown = ((IJobExecutor)service.JobExecutor).ExecuteJob(new Job(new RemoteJob
                    {
                        RemoteAction = new RemoteAction { RemoteActionDefinition = new RemoteActionDefinition { ReferenceID = "99" } }
                    }));
                    Assert.Equal(RemoteJobStatus.Error, unknown.Status);
                }
                finally
                {
                    service.StopService(true);
                    ForgetConnection(service);
                }
            }
        }

        private sealed class Probe : ServiceNowSubService
        {
            public void Handle(params CXMLMessage[] messages) { ConnectorSource_HandleMessages(messages); }
            public bool Initialize() { return ConnectorSource_Initialize().WasSuccessful; }
            public bool CheckHealth() { return ConnectorSource_CheckConnectionHealth().WasSuccessful; }
        }

        [Fact]
        public void AnAcknowledgedAlertSetsTheIncidentsStateAndIsReportedTransmitted()
        {
            using (var snow = new LoopbackHttpServer((request, body) =>
            {
                string strUrl = Uri.UnescapeDataString(request.RawUrl);
                if (strUrl.StartsWith("/sys_user_group.do"))
                    return Tuple.Create(200, GROUPS);
                if (strUrl == "/incident.do?JSONv2&sysparm_query=sys_id=u1&sysparm_action=update")
                    return Tuple.Create(200, "{\"records\":[" + Incident("u1", "INC0040003", "2", "disk full on db2") + "]}");
                return Tuple.Create(200, "{\"records\":[]}");
            }))
            {
                ServiceNowSubService template = NewService(snow.Url, "s3cret", out RecordingCommunicator recorder);
                var service = new Probe
                {
                    MainModule = template.MainModule, Name = template.Name, ID = template.ID, IsActive = true,
                    WebServiceUrl = snow.Url, Username = "eaconnector", Password = "s3cret", UpdateType = UpdateTypes.Direct,
                    IncidentStatesForClosingEAAlerts = new string[0], ChangeStateOnAcknowledged = true, StateForAlertAcknowledged = 2,
                };
                service.IntervalsAndDelays.ThirdPartyPollingInterval = 0;
                service.StartService(true);
                try
                {
                    for (int i = 0; i < 100 && !service.JobExecutor.IsActive; i++)
                        Thread.Sleep(100);

                    CXMLMessage acknowledged = CXMLMessage.CreateEventMessage();
                    acknowledged.PutNode("mm_message/mm_header/@index", "7101");
                    acknowledged.PutNode("mm_message/mm_header/@service_from", "/Routing");
                    acknowledged.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EAUniqueTicketID\"]/value", "T-7101");
                    acknowledged.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "Accepted");
                    acknowledged.AddNodeRecursive("mm_message/mm_event/param[@name=\"IncidentId\"]/value", "u1");
                    service.Handle(acknowledged);

                    string strUpdate = snow.Seen("POST /incident.do?JSONv2&sysparm_query=sys_id=u1&sysparm_action=update").Single();
                    Assert.Contains("\"state\":\"2\"", strUpdate);
                    CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@type") == "status" && m.GetNodeValue("mm_message/mm_header/@index") == "7101");
                    Assert.NotNull(status);
                    Assert.Equal("transmitted", status.GetNodeValue("mm_message/mm_status/@status"));
                }
                finally
                {
                    service.StopService(true);
                    ForgetConnection(service);
                }
            }
        }

        [Fact]
        public void AHealthCheckThatServiceNowLeavesUnansweredFailsAtItsTimeout()
        {
            var release = new ManualResetEvent(false);
            int nRequests = 0;
            // the assignment groups come at the initialization, then no more
            using (var snow = new LoopbackHttpServer((request, body) =>
            {
                if (++nRequests > 1)
                    release.WaitOne();
                return Tuple.Create(200, GROUPS);
            }))
            {
                ServiceNowSubService template = NewService(snow.Url, "s3cret", out RecordingCommunicator recorder);
                var service = new Probe { MainModule = template.MainModule, Name = template.Name, ID = template.ID, WebServiceUrl = snow.Url,
                    Username = "eaconnector", Password = "s3cret", IncidentStatesForClosingEAAlerts = new string[0] };
                try
                {
                    Assert.True(service.Initialize());

                    // the check gives up after its 60 s
                    var check = System.Threading.Tasks.Task.Run(() => service.CheckHealth());
                    Assert.True(check.Wait(90000), "the health check still waits");
                    Assert.False(check.Result);
                }
                finally
                {
                    release.Set();
                    ForgetConnection(service);
                }
            }
        }

        [Fact]
        public void ARefusedLoginIsReportedAsAnAuthenticationError()
        {
            using (var snow = new LoopbackHttpServer((request, body) => Tuple.Create(401, "{\"error\":\"User Not Authenticated\"}")))
            {
                ServiceNowSubService service = NewService(snow.Url, "wrong", out RecordingCommunicator recorder);
                service.StartService(true);
                try
                {
                    // 20162: the user could not be authenticated (the assignment groups query maps it first)
                    CXMLMessage info = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "20162"
                        && m.GetNodeValue("mm_message/mm_header/@service_from").EndsWith("/" + service.Name), 30000);
                    Assert.NotNull(info);
                    Assert.Contains("'eaconnector' could not be authenticated", info.GetNodeValue("mm_message/mm_info/description"));
                    Assert.Equal("Error", info.GetNodeValue("mm_message/mm_info/service_status/@status"));
                    Assert.False(service.JobExecutor.IsActive);
                }
                finally
                {
                    service.StopService(true);
                    ForgetConnection(service);
                }
            }
        }
    }
}
