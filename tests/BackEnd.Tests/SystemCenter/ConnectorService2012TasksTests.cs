extern alias OpsMgr2012;
using System;
using System.IO;
using System.Linq;
using Evtaria.Models.RemoteActions.Scom;
using Evtaria.Modules.MOMConnector.ConnectorFrameworkServices.OpsMgr2012;
using Evtaria.Modules.MOMConnector.Exceptions;
using OpsMgr2012::Microsoft.EnterpriseManagement;
using Xunit;

namespace BackEnd.Tests.SystemCenter
{
    /// <summary>
    /// The tasks a user may run on a monitored object, as the user roles of the management group
    /// allow them, and running one.
    /// </summary>
    public class ConnectorService2012TasksTests : IDisposable
    {
        // The operation "run a task" and the scope "every task without credentials".
        private static readonly Guid TASK_EXECUTE = new Guid("efe45be5-1c16-4a07-9947-8f12550270bf");
        private static readonly Guid ALL_TASKS = new Guid("1f2b89b6-404d-4b3e-a130-8d037b27ea56");

        private readonly string m_strServer = "scom" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public void Dispose()
        {
            foreach (string strStore in new[] { "OperationsManagerStandIn", "ServiceManagerStandIn" })
                File.Delete(Path.Combine(Path.Combine(Path.GetTempPath(), strStore), m_strServer + ".xml"));
        }

        [Fact]
        public void UsersGetTheTasksTheirRolesAllowAndRunThemWithTheirValues()
        {
            var server = OperationsManagerServer.Connect(m_strServer);
            Guid computerId = server.AddComputer("SRV03");
            var ping = server.AddTask("Ping", true, "Count");
            var restart = server.AddTask("Restart Service", true);
            server.AddTask("Disabled", false);
            server.AddRole("Operators", new[] { "jdoe" }, new[] { TASK_EXECUTE }, new[] { ping.Id }, new Guid[0]);
            server.AddRole("Administrators", new[] { "admin" }, new[] { TASK_EXECUTE }, new[] { ALL_TASKS }, new Guid[0]);
            server.AddRole("Readers", new[] { "reader" }, new Guid[0], new[] { ALL_TASKS }, new Guid[0]);
            var tasks = new ConnectorService2012Tasks(new ManagementGroup(m_strServer));
            var types = new[] { RemoteScomTaskType.Task };

            // A role's own tasks, or every enabled task for the "all tasks" scope; none without
            // the operation; an unknown user is refused.
            Assert.Equal(new[] { "Ping" }, tasks.GetTasks(computerId, "jdoe", types).Select(t => t.Name));
            Assert.Equal(new[] { "Ping", "Restart Service" }, tasks.GetTasks(computerId, "admin", types).Select(t => t.Name).OrderBy(n => n));
            Assert.Empty(tasks.GetTasks(computerId, "reader", types));
            Assert.Throws<ConnectorSecurityException>(() => tasks.GetTasks(computerId, "nobody", types));

            // The task runs on the object with the values given for its parameters.
            RemoteScomTask task = tasks.GetTasks(computerId, "jdoe", types).Single();
            Assert.Equal(computerId, task.TargetObjectId);
            ((RemoteScomTaskParameter)task.Parameters.Single()).ParameterValue = "3";
            tasks.ExecuteTask(task);
            Assert.Equal(new[] { "Ping on " + computerId + " Count=3" }, server.SubmittedTasks);
        }

        [Fact]
        public void AUserWithAnAllTasksRoleGetsEveryTaskWhateverItsOtherRoles()
        {
            var server = OperationsManagerServer.Connect(m_strServer);
            Guid computerId = server.AddComputer("SRV03");
            var ping = server.AddTask("Ping", true);
            server.AddTask("Restart Service", true);
            server.AddRole("Operators", new[] { "lead" }, new[] { TASK_EXECUTE }, new[] { ping.Id }, new Guid[0]);
            server.AddRole("Administrators", new[] { "lead" }, new[] { TASK_EXECUTE }, new[] { ALL_TASKS }, new Guid[0]);
            var tasks = new ConnectorService2012Tasks(new ManagementGroup(m_strServer));

            Assert.Equal(new[] { "Ping", "Restart Service" }, tasks.GetTasks(computerId, "lead", new[] { RemoteScomTaskType.Task }).Select(t => t.Name).OrderBy(n => n));
        }
    }
}
