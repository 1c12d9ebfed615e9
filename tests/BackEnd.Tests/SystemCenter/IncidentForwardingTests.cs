using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Workflow.Runtime;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Client;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// The Service Manager side of the connector against the Service Manager stand-in: the
    /// connector's framework installs its management packs and connector, an incident is created,
    /// a Service Manager workflow forwards it with its activity, and the connector's query finds
    /// it with the workflow's automation task until it is acknowledged.
    /// </summary>
    [Collection("ServiceManager")]
    public class IncidentForwardingTests : IDisposable
    {
        // The workflow activity always connects to the local server.
        private const string SERVER = "localhost";

        private readonly ClientFramework m_Framework = new ClientFramework();

        public IncidentForwardingTests()
        {
            File.Delete(Path.Combine(Path.Combine(Path.GetTempPath(), "ServiceManagerStandIn"), SERVER + ".xml"));
            m_Framework.OnMPFilePathRequired += mp => Path.Combine(MPFolder(), mp.Version, mp.Name + (mp.MPType == ManagementPackMeta.MPTypes.MPB_unsealed ? ".mpb" : ".mp"));
            m_Framework.Connect(new ConnectionSettings { ServerName = SERVER, ConnectorDisplayName = "Test connector", EnsureWorkflowMP = false });
        }

        public void Dispose()
        {
            m_Framework.Dispose();
        }

        /// <summary>
        /// The connector module's management pack files, found from this source file's place.
        /// </summary>
        private static string MPFolder([System.Runtime.CompilerServices.CallerFilePath] string strSourceFile = "")
        {
            string strRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strSourceFile), "..", "..", ".."));
            return Path.Combine(strRoot, "101_EvtariaModulesSCSMConnector", "EvtariaMP");
        }

        private Guid CreateIncident(string strTitle)
        {
            CreateableIncident incident = m_Framework.GetCreateableIncident();
            incident.IncidentTemplateId = m_Framework.MetaDataProvider.GetIncidentTemplates().First().Key;
            incident.Title = strTitle;
            incident.Description = "Disk C: is full";
            incident.CreatedBy = "nobody";
            return incident.Create().Id;
        }

        private static Exception RunWorkflow(Type workflowType, object objectId)
        {
            Exception failure = null;
            bool bCompleted = false;
            using (var runtime = new WorkflowRuntime())
            {
                runtime.WorkflowCompleted += (sender, e) => bCompleted = true;
                runtime.WorkflowTerminated += (sender, e) => failure = e.Exception;
                runtime.CreateWorkflow(workflowType, new Dictionary<string, object> { { "forwardToEnterpriseAlert1_ObjectID", objectId.ToString() } }).Start();
            }
            Assert.True(bCompleted || failure != null);
            return failure;
        }

        [Fact]
        public void AWorkflowForwardsAnIncidentThatTheConnectorThenReadsAndAcknowledges()
        {
            Guid incidentId = CreateIncident("Server down");

            Assert.Null(RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), incidentId));

            QueryResult result = m_Framework.QueryWorkItems();
            Incident incident = result.IncidentManagement.GetAllIncidents().Cast<Incident>().Single();
            Assert.Equal(incidentId, incident.Id);
            Assert.Equal(";UpdateTicketStatus;", incident.Properties["AutomationTasks"]);
            Assert.Contains("Server down", incident.Properties["DisplayName"]);

            m_Framework.RemoveRelationship(incident);
            result.IncidentManagement.AcknowledgeEmo(incident);

            Assert.Empty(m_Framework.QueryWorkItems().IncidentManagement.GetAllIncidents());
        }

        [Fact]
        public void ATaskForwardedTwiceIsListedOnce()
        {
            Guid incidentId = CreateIncident("Printer jammed");

            RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), incidentId);
            RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), incidentId);

            Incident incident = m_Framework.QueryWorkItems().IncidentManagement.GetAllIncidents().Cast<Incident>().Single();
            Assert.Equal(";UpdateTicketStatus;", incident.Properties["AutomationTasks"]);
        }

        [Fact]
        public void AWorkflowForAnUnknownObjectForwardsNothingAndOneWithoutAnIdFaults()
        {
            CreateIncident("Not forwarded");

            Assert.Null(RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), Guid.NewGuid()));
            Assert.NotNull(RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), "IR1"));
            Assert.Empty(m_Framework.QueryWorkItems().IncidentManagement.GetAllIncidents());
        }

        [Fact]
        public void AFailedConnectionIsPassedOnAndTheWorkflowFaults()
        {
            Guid incidentId = CreateIncident("Backup failed");
            // The server now lacks the connector's management packs.
            File.Delete(Path.Combine(Path.Combine(Path.GetTempPath(), "ServiceManagerStandIn"), SERVER + ".xml"));

            // A console command connects to the local server, the workflow's activity too.
            using (var server = new ServerFramework())
                Assert.ThrowsAny<Exception>(() => server.Connect());
            Assert.NotNull(RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), incidentId));
        }

        [Fact]
        public void AnAnalystStatusChangeMovesTheIncidentForwardOnly()
        {
            Guid incidentId = CreateIncident("Mail queue stuck");
            var statuses = m_Framework.MetaDataProvider.GetIncidentStatuses().ToDictionary(s => s.Value, s => s.Key);

            UpdateableIncident resolving = m_Framework.GetUpdateableIncident(incidentId);
            Assert.Throws<Exception>(() => resolving.SetStatus(statuses["Resolved"]));
            resolving.OnIncidentResolutionDataRequired += () => new IncidentResolutionData
            {
                ResolutionInformation = new ResolutionInformation { ClassificationGUID = m_Framework.MetaDataProvider.GetIncidentResolutionClassifications().First().Key, Description = "Restarted", ResolvedBy = "analyst" },
                Annotation = new Annotation { Text = "Restarted the service" }
            };
            resolving.SetStatus(statuses["Resolved"]);
            m_Framework.GetUpdateableIncident(incidentId).SetStatus(statuses["Active"]);

            RunWorkflow(typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets), incidentId);
            Incident incident = m_Framework.QueryWorkItems().IncidentManagement.GetAllIncidents().Cast<Incident>().Single();
            Assert.Equal("Resolved", incident.Properties["Status"]);
        }
    }
}
