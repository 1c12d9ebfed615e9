using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Workflow.Runtime;
using Evtaria.EnterpriseAlert.Interop.SCSM;
using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Common;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// The Service Manager 2010 workflow (049) and its activity (078) on the Service Manager
    /// stand-in: the 2010 client (012) installs the connector's 1.0 management packs and connector,
    /// the workflow forwards an analyst's incident, and the client then lists it to forward.
    /// </summary>
    [Collection("ServiceManager")]
    public class ServiceManager2010WorkflowTests
    {
        private static string MPFile(string strName, [System.Runtime.CompilerServices.CallerFilePath] string strSourceFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strSourceFile), "..", "..", "..", "101_EvtariaModulesSCSMConnector", "EvtariaMP", "1.0.0.0", strName));
        }

        [Fact]
        public void TheWorkflowForwardsAnIncidentForTheConnectorToPick()
        {
            // The 2010 activity always works on the local server.
            File.Delete(Path.Combine(Path.Combine(Path.GetTempPath(), "ServiceManagerStandIn"), "localhost.xml"));
            using (var client = new FrameworkClient())
            {
                client.ServerName = "localhost";
                client.InstallMP(MPFile("Evtaria.EnterpriseAlert.Library.mp"));
                client.InstallMP(MPFile("Evtaria.EnterpriseAlert.Templates.mp"));
                client.InstallMPB(MPFile("Evtaria.EnterpriseAlert.Resources.mpb"));
                client.InitMP(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, "2e109d131ff74bfd"));
                client.CreateEnterpriseAlertConnector("Enterprise Alert");
            }

            // An analyst's incident in the Service Manager console.
            var group = new EnterpriseManagementGroup("localhost");
            var incident = new CreatableEnterpriseManagementObject(group, group.ManagementPacks.GetManagementPacks().Single(p => p.Name == "System.WorkItem.Incident.Library").GetClass("System.WorkItem.Incident"));
            incident.Values.Single(v => v.Type.Name == "Id").Value = "IR" + incident.Name;
            incident.Values.Single(v => v.Type.Name == "Title").Value = "Printer offline";
            incident.Commit();

            bool bCompleted = false;
            using (var runtime = new WorkflowRuntime())
            {
                runtime.WorkflowCompleted += (sender, e) => bCompleted = true;
                runtime.CreateWorkflow(typeof(WorkflowAuthoring.BrasaDex), new Dictionary<string, object> { { "forwardToEnterpriseAlert1_ObjectID", incident.Id.ToString() } }).Start();
            }
            Assert.True(bCompleted);

            using (var client = new FrameworkClient())
            {
                client.ServerName = "localhost";
                client.InitMP(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, "2e109d131ff74bfd"));
                Assert.Equal(new[] { incident.Id }, client.GetIncidentsToForwardToEA().Select(e => e.Id).ToArray());
            }
        }
    }
}
