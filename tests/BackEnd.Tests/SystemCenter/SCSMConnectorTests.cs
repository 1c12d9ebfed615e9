using System;
using System.IO;
using System.Linq;
using System.Threading;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Client;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server;
using Evtaria.Modules.SCSMConnector;
using Evtaria.Xml;
using BackEnd.Tests.Modules;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// The SCSM connector module (101) against the Service Manager stand-in: its service connects,
    /// installs the connector's management packs, hands each incident a workflow forwarded to the
    /// server as an event, and writes the server's answer back to the incident.
    /// </summary>
    [Collection("ServiceManager")]
    public class SCSMConnectorTests
    {
        private static readonly Guid ACTIVE = new Guid("5e2d3932-ca6d-1515-7310-6f58584df73e");
        private static readonly Guid RESOLVED = new Guid("2b8830b6-59f0-f574-9c2a-f4b4682f1681");
        private static readonly Guid FIXED_BY_ANALYST = new Guid("ad01253c-1eb6-b20f-10c4-fa780f9a7c2f");

        private static void WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>
        /// Puts the connector's management pack files beside the module, as setup does (the test
        /// runner may run the module from a copy of it).
        /// </summary>
        private static void InstallManagementPacks(string strModuleDir, [System.Runtime.CompilerServices.CallerFilePath] string strSourceFile = "")
        {
            string strSource = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strSourceFile), "..", "..", "..", "101_EvtariaModulesSCSMConnector", "EvtariaMP"));
            foreach (string strFile in Directory.GetFiles(strSource, "*", SearchOption.AllDirectories))
            {
                string strTarget = Path.Combine(strModuleDir, "EvtariaMP", strFile.Substring(strSource.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
                File.Copy(strFile, strTarget, true);
            }
        }

        private static SCSMConnectorSubService NewService(SCSMConnectorMainModule module, string strServer, SCSMConnectorSubService.ServiceManagerVersions version)
        {
            var service = new SCSMConnectorSubService { MainModule = module, Name = "Service Manager", IsActive = true, ServiceManagerVersion = version };
            ConnectorService connector = service.ConnectorService;
            // Each version's connector service has its own server settings.
            connector.GetType().GetProperty("ServiceManagerServer").SetValue(connector, strServer);
            connector.GetType().GetProperty("DisplayMMEAPortalInSCSMConsole").SetValue(connector, false);
            connector.ConnectorName = "Enterprise Alert";
            connector.SynchronizationSettings.IncidentStatusForTicketAcknowledgedGUID = ACTIVE.ToString();
            connector.SynchronizationSettings.IncidentStatusForTicketResolvedGUID = RESOLVED.ToString();
            connector.SynchronizationSettings.IncidentResolutionClassificationGUID = FIXED_BY_ANALYST.ToString();
            service.IntervalsAndDelays.ThirdPartyPollingInterval = 300;
            return service;
        }

        [Theory]
        [InlineData(SCSMConnectorSubService.ServiceManagerVersions.SCSM2012)]
        [InlineData(SCSMConnectorSubService.ServiceManagerVersions.SCSM2012SP1)]
        public void AForwardedIncidentBecomesAnEventAndTheClosingAnswerResolvesIt(SCSMConnectorSubService.ServiceManagerVersions version)
        {
            string strServer = "scsm-" + Guid.NewGuid().ToString("N");
            var module = new SCSMConnectorMainModule();
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            SCSMConnectorSubService service = NewService(module, strServer, version);

            InstallManagementPacks(module.GetModuleDirectory());
            service.StartService(true);
            try
            {
                WaitUntil(() => service.ConnectorService.IsInitialized);

                // An analyst's incident, forwarded by a Service Manager workflow on that server.
                Func<string, string[], Guid> forward = (strTitle, arrTasks) =>
                {
                    Guid id;
                    using (var framework = new ClientFramework())
                    {
                        framework.Connect(new ConnectionSettings { ServerName = strServer, ConnectorDisplayName = "Enterprise Alert", EnsureWorkflowMP = false });
                        CreateableIncident create = framework.GetCreateableIncident();
                        create.IncidentTemplateId = framework.MetaDataProvider.GetIncidentTemplates().First().Key;
                        create.Title = strTitle;
                        create.Description = "Job 7 ended with errors";
                        create.CreatedBy = "analyst";
                        id = create.Create().Id;
                    }
                    // Nothing of it goes out until all its tasks are there.
                    recorder.Refuse = m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == id.ToString();
                    using (var server = new ServerFramework())
                    {
                        server.Connect(strServer);
                        foreach (string strTask in arrTasks)
                            server.ForwardWorkItemToEA(new IncidentForwardArgs(id, "EAWorkflowSimplyForward", strTask));
                    }
                    Thread.Sleep(1000);
                    recorder.Refuse = null;
                    return id;
                };
                Guid incidentId = forward("Backup failed", new[] { "NewEvent" });

                CXMLMessage xmlEvent = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == incidentId.ToString());
                Assert.NotNull(xmlEvent);
                Assert.Equal("Backup failed", xmlEvent.GetNodeValue("mm_message/mm_event/param[@name=\"Title\"]/value"));
                Assert.Equal(service.ServiceID.ToString(), xmlEvent.GetNodeValue("mm_message/mm_header/@service_from_guid"));

                // Forwarded once: the incident is acknowledged and not sent again.
                Thread.Sleep(1000);
                Assert.Single(recorder.All(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == incidentId.ToString()));

                // The server's answer: the alert was closed.
                CXMLMessage xmlAnswer = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "UpdateTicket", 0, "", "", "");
                xmlAnswer.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", incidentId.ToString());
                xmlAnswer.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", "closed");
                xmlAnswer.AddNodeRecursive("mm_message/mm_event/param[@name=\"EAWorkflowSimplyForward\"]/value", "True");
                service.AddMessage(xmlAnswer);

                var group = new Microsoft.EnterpriseManagement.EnterpriseManagementGroup(strServer);
                WaitUntil(() => group.EntityObjects.GetObject<Microsoft.EnterpriseManagement.Common.EnterpriseManagementObject>(incidentId, Microsoft.EnterpriseManagement.Common.ObjectQueryOptions.Default)
                    .Values.Single(v => v.Type.Name == "Status").Value.ToString() == "IncidentStatusEnum.Resolved");

                // Of two tasks, the update can't be handed on at first: the incident keeps both
                // until it can.
                Guid twoTasksId = forward("Restore failed", new[] { "NewEvent", "UpdateTicketStatus" });
                Func<CXMLMessage, bool> isUpdate = m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == twoTasksId.ToString()
                    && m.GetNodeValue("mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value") == "1";
                recorder.Refuse = isUpdate;
                Assert.NotNull(recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value") == twoTasksId.ToString()));
                Thread.Sleep(1000);
                recorder.Refuse = null;
                Assert.NotNull(recorder.WaitFor(isUpdate));
            }
            finally
            {
                service.StopService(true);
            }
        }

        [Fact]
        public void MessagesAreToldApartByTheirTask()
        {
            CXMLMessage create = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "Incident Creation", 0, "", "", "");
            Assert.Equal(ConnectorTasks.IncidentCreate, SCSMConnectorSubService.GetConnectorTask(create));

            CXMLMessage comment = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "Comment", 0, "", "", "");
            comment.AddNodeRecursive("mm_message/mm_event/param[@name=\"AnalystComment\"]/value", "Looking into it");
            Assert.Equal(ConnectorTasks.IncidentAddAnalystComment, SCSMConnectorSubService.GetConnectorTask(comment));

            CXMLMessage annotation = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "Annotation", 0, "", "", "");
            annotation.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EANotificationType\"]/value", "TicketAnnotation");
            Assert.Equal(ConnectorTasks.AddAnnotation, SCSMConnectorSubService.GetConnectorTask(annotation));

            CXMLMessage status = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "UpdateTicket", 0, "", "", "");
            Assert.Equal(ConnectorTasks.SynchronizeLifecycleStatus, SCSMConnectorSubService.GetConnectorTask(status));
        }
    }
}
