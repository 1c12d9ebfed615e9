// Stands in for the Operations Manager 2012 SDK's tasks, monitors and user roles
// (Microsoft.EnterpriseManagement.Configuration, .Runtime and .Security in
// Microsoft.EnterpriseManagement.OperationsManager): the tasks, diagnostics and recoveries defined
// for monitored objects, running them, and the user roles that say who may run which, kept by the
// management server stand-in (OperationsManagerServer).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Monitoring;
using Microsoft.EnterpriseManagement.Runtime;
using Microsoft.EnterpriseManagement.Security;

namespace Microsoft.EnterpriseManagement.Configuration
{
    public enum ManagementPackElementStatus
    {
        Unchanged,
        PendingAdd,
        PendingUpdate,
        PendingDelete
    }

    /// <summary>
    /// An element defined by the management server stand-in's own pack.
    /// </summary>
    public abstract class ManagementPackMonitoringElement : ManagementPackElement
    {
        internal static readonly ManagementPack s_Pack = new ManagementPack("Microsoft.SystemCenter.OperationsManager.StandIn.Tasks", new Version(1, 0), null, false);

        internal ManagementPackMonitoringElement(string strName)
            : base(s_Pack, strName, IdFromName(s_Pack.Name, strName + "|" + Guid.NewGuid()))
        {
            DisplayName = strName;
            TimeAdded = DateTime.UtcNow;
        }

        public string Description { get; set; }
        public DateTime TimeAdded { get; private set; }

        public ManagementPackElementStatus Status
        {
            get { return ManagementPackElementStatus.Unchanged; }
        }
    }

    public class ManagementPackOverrideableParameter : ManagementPackMonitoringElement
    {
        internal ManagementPackOverrideableParameter(string strName)
            : base(strName)
        {
            Selector = "$Config/" + strName + "$";
        }

        public string Selector { get; private set; }
    }

    public class ManagementPackTask : ManagementPackMonitoringElement
    {
        private readonly List<ManagementPackOverrideableParameter> m_Parameters;

        internal ManagementPackTask(string strName, bool bEnabled, IEnumerable<string> parameterNames)
            : base(strName)
        {
            Enabled = bEnabled;
            Category = ManagementPackCategoryType.Operations;
            m_Parameters = parameterNames.Select(p => new ManagementPackOverrideableParameter(p)).ToList();
        }

        public bool Enabled { get; set; }
        public ManagementPackCategoryType Category { get; set; }

        public IList<ManagementPackOverrideableParameter> GetOverrideableParameters()
        {
            return m_Parameters.ToList();
        }
    }

    public class ManagementPackConsoleTaskParameter
    {
        public string Name { get; set; }
    }

    public class ManagementPackConsoleTask : ManagementPackMonitoringElement
    {
        internal ManagementPackConsoleTask(string strName)
            : base(strName)
        {
            ArgumentCollection = new List<ManagementPackConsoleTaskParameter>();
        }

        public bool Enabled { get; set; }
        public IList<ManagementPackConsoleTaskParameter> ArgumentCollection { get; private set; }
    }

    public class ManagementPackMonitor : ManagementPackMonitoringElement
    {
        internal ManagementPackMonitor(string strName)
            : base(strName)
        {
        }
    }

    public class ManagementPackElementReference<T> where T : ManagementPackElement
    {
        private readonly T m_Element;

        internal ManagementPackElementReference(T element)
        {
            m_Element = element;
        }

        public T GetElement()
        {
            return m_Element;
        }
    }

    /// <summary>
    /// A diagnostic or recovery: run for a monitor's change to an unhealthy state.
    /// </summary>
    public abstract class ManagementPackMonitorResponse : ManagementPackMonitoringElement
    {
        internal ManagementPackMonitorResponse(string strName, ManagementPackMonitor monitor)
            : base(strName)
        {
            Monitor = new ManagementPackElementReference<ManagementPackMonitor>(monitor);
            Enabled = ManagementPackMonitoringLevel.@true;
        }

        public ManagementPackMonitoringLevel Enabled { get; set; }
        public ManagementPackElementReference<ManagementPackMonitor> Monitor { get; private set; }

        public IList<ManagementPackOverrideableParameter> GetOverrideableParameters()
        {
            return new List<ManagementPackOverrideableParameter>();
        }
    }

    public class ManagementPackDiagnostic : ManagementPackMonitorResponse
    {
        internal ManagementPackDiagnostic(string strName, ManagementPackMonitor monitor) : base(strName, monitor) { }
    }

    public class ManagementPackRecovery : ManagementPackMonitorResponse
    {
        internal ManagementPackRecovery(string strName, ManagementPackMonitor monitor) : base(strName, monitor) { }
    }

    public class ManagementPackTaskCriteria
    {
        public static readonly ManagementPackTaskCriteria Empty = new ManagementPackTaskCriteria();
    }

    public class ManagementPackConsoleTaskCriteria
    {
        public static readonly ManagementPackConsoleTaskCriteria Empty = new ManagementPackConsoleTaskCriteria();
    }

    public class ManagementPackDiagnosticCriteria
    {
        public static readonly ManagementPackDiagnosticCriteria Empty = new ManagementPackDiagnosticCriteria();
    }

    public class ManagementPackRecoveryCriteria
    {
        public static readonly ManagementPackRecoveryCriteria Empty = new ManagementPackRecoveryCriteria();
    }

    public class TaskConfigurationManagement
    {
        private readonly ManagementGroup m_Group;

        internal TaskConfigurationManagement(ManagementGroup group)
        {
            m_Group = group;
        }

        public IList<ManagementPackTask> GetTasks(MonitoringObject monitoringObject, ManagementPackTaskCriteria criteria)
        {
            m_Group.CheckConnected();
            return m_Group.OpsMgrServer.m_Tasks.ToList();
        }

        public IList<ManagementPackConsoleTask> GetConsoleTasks(MonitoringObject monitoringObject, ManagementPackConsoleTaskCriteria criteria)
        {
            m_Group.CheckConnected();
            return m_Group.OpsMgrServer.m_ConsoleTasks.ToList();
        }

        public ManagementPackTask GetTask(Guid id)
        {
            return MonitoringManagement.Find(m_Group.OpsMgrServer.m_Tasks, id);
        }

        public ManagementPackConsoleTask GetConsoleTask(Guid id)
        {
            return MonitoringManagement.Find(m_Group.OpsMgrServer.m_ConsoleTasks, id);
        }
    }
}

namespace Microsoft.EnterpriseManagement.Runtime
{
    /// <summary>
    /// The values a task runs with in place of its parameters' defaults.
    /// </summary>
    public class TaskConfiguration
    {
        public TaskConfiguration()
        {
            Overrides = new List<Pair<ManagementPackOverrideableParameter, string>>();
        }

        public IList<Pair<ManagementPackOverrideableParameter, string>> Overrides { get; private set; }
    }

    public class TaskRuntimeManagement
    {
        private readonly ManagementGroup m_Group;

        internal TaskRuntimeManagement(ManagementGroup group)
        {
            m_Group = group;
        }

        /// <summary>
        /// Runs the task on the object: the server records "task on object" with the overrides.
        /// </summary>
        public void SubmitTask(MonitoringObject target, ManagementPackTask task, TaskConfiguration configuration, object callback)
        {
            m_Group.CheckConnected();
            if (!task.Enabled)
                throw new InvalidOperationException(string.Format("The task {0} is disabled.", task.Name));
            string strRun = task.Name + " on " + target.Id + string.Concat(configuration.Overrides.Select(o => " " + o.First.Name + "=" + o.Second));
            lock (m_Group.OpsMgrServer.m_Submitted)
                m_Group.OpsMgrServer.m_Submitted.Add(strRun);
        }
    }
}

namespace Microsoft.EnterpriseManagement.Security
{
    public class UserRoleScope
    {
        internal UserRoleScope(IEnumerable<Guid> nonCredentialTasks, IEnumerable<Guid> consoleTasks)
        {
            NonCredentialTasks = nonCredentialTasks.Select(t => new Pair<Guid, string>(t, null)).ToList();
            ConsoleTasks = consoleTasks.ToList();
        }

        public IList<Pair<Guid, string>> NonCredentialTasks { get; private set; }
        public IList<Guid> ConsoleTasks { get; private set; }
    }

    /// <summary>
    /// A user role: its users, the operations they may do and the tasks they may run.
    /// </summary>
    public class UserRole
    {
        internal UserRole(string strName, IEnumerable<string> users, IEnumerable<Guid> operations, IEnumerable<Guid> nonCredentialTasks, IEnumerable<Guid> consoleTasks)
        {
            Id = Guid.NewGuid();
            Name = strName;
            Users = users.ToList();
            Operations = operations.ToList();
            Scope = new UserRoleScope(nonCredentialTasks, consoleTasks);
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public IList<string> Users { get; private set; }
        public IList<Guid> Operations { get; private set; }
        public UserRoleScope Scope { get; private set; }
    }

    public class SecurityManagement
    {
        private readonly ManagementGroup m_Group;

        internal SecurityManagement(ManagementGroup group)
        {
            m_Group = group;
        }

        public UserRole GetUserRole(Guid id)
        {
            m_Group.CheckConnected();
            UserRole role = m_Group.OpsMgrServer.m_Roles.FirstOrDefault(r => r.Id == id);
            if (role == null)
                throw new ObjectNotFoundException(string.Format("The user role {0} was not found.", id));
            return role;
        }

        /// <summary>
        /// The roles that let the user do the operation; a user in no role is not known here.
        /// </summary>
        public IList<Guid> GetUserRolesForOperationAndUser(Guid operationId, string strUserName)
        {
            m_Group.CheckConnected();
            var roles = m_Group.OpsMgrServer.m_Roles.Where(r => r.Users.Contains(strUserName, StringComparer.OrdinalIgnoreCase)).ToList();
            if (roles.Count == 0)
                throw new UserRoleUserUnresolvedException(string.Format("The user {0} could not be resolved.", strUserName));
            return roles.Where(r => r.Operations.Contains(operationId)).Select(r => r.Id).ToList();
        }
    }
}
