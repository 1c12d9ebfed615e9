// Stands in for the Operations Manager 2012 SDK's operational data
// (Microsoft.EnterpriseManagement.Monitoring in Microsoft.EnterpriseManagement.OperationsManager):
// alerts with their history and resolution states, monitored objects and their monitors' states,
// read from and written to the management server stand-in (OperationsManagerServer).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;

namespace Microsoft.EnterpriseManagement.Configuration
{
    public enum ManagementPackAlertSeverity
    {
        Information = 0,
        Warning = 1,
        Error = 2,
        MatchMonitorHealth = 3
    }

    public enum ManagementPackWorkflowPriority
    {
        Low = 0,
        Normal = 1,
        High = 2
    }

    public enum ManagementPackCategoryType
    {
        Alert,
        Notification,
        Maintenance,
        Operations
    }

    public enum HealthState
    {
        Uninitialized = 0,
        Success = 1,
        Warning = 2,
        Error = 3
    }

    public enum ManagementPackMonitoringLevel
    {
        @false = 0,
        @true = 1,
        onEssentialMonitoring = 2,
        onStandardMonitoring = 3
    }
}

namespace Microsoft.EnterpriseManagement.Monitoring
{
    public enum MonitoringAlertConnectorStatus
    {
        NotMarkedForForwarding = 0,
        Pending = 1,
        SuccessfullyForwarded = 2
    }

    /// <summary>
    /// An alert as read from the server; Update writes the changed owner, resolution state and
    /// ticket id back with a comment.
    /// </summary>
    public class MonitoringAlert
    {
        private readonly OperationsManagerServer m_Server;
        internal readonly OperationsManagerServer.AlertData m_Data;

        internal MonitoringAlert(OperationsManagerServer server, OperationsManagerServer.AlertData data)
        {
            m_Server = server;
            m_Data = data;
        }

        public Guid Id { get { return m_Data.Id; } }
        public Guid ManagementGroupId { get { return m_Server.Id; } }
        public string Name { get { return m_Data.Name; } }
        public string Description { get { return m_Data.Description; } }
        public ManagementPackAlertSeverity Severity { get { return m_Data.Severity; } }
        public ManagementPackWorkflowPriority Priority { get { return m_Data.Priority; } }
        public ManagementPackCategoryType Category { get { return ManagementPackCategoryType.Alert; } }
        public Guid MonitoringObjectId { get { return m_Data.MonitoringObjectId; } }
        public string MonitoringObjectName { get { return m_Data.MonitoringObjectName; } }
        public string MonitoringObjectDisplayName { get { return m_Data.MonitoringObjectDisplayName; } }
        public string MonitoringObjectFullName { get { return m_Data.MonitoringObjectFullName; } }
        public Guid ClassId { get { return m_Data.ClassId; } }
        public Guid MonitoringClassId { get { return m_Data.ClassId; } }
        public Guid MonitoringRuleId { get { return m_Data.MonitoringRuleId; } }
        public string NetbiosComputerName { get { return m_Data.NetbiosComputerName; } }
        public string LastModifiedBy { get { return m_Data.LastModifiedBy; } }
        public int RepeatCount { get { return m_Data.RepeatCount; } }
        public DateTime TimeRaised { get { return m_Data.TimeRaised; } }
        public DateTime TimeAdded { get { return m_Data.TimeAdded; } }
        public DateTime LastModified { get { return m_Data.LastModified; } }
        public DateTime LastModifiedByNonConnector { get { return m_Data.LastModifiedByNonConnector; } }
        public DateTime TimeResolutionStateLastModified { get { return m_Data.TimeResolutionStateLastModified; } }

        public string Owner
        {
            get { return m_Data.Owner; }
            set { m_Data.Owner = value; }
        }

        public byte ResolutionState
        {
            get { return m_Data.ResolutionState; }
            set { m_Data.ResolutionState = value; }
        }

        public string TicketId
        {
            get { return m_Data.TicketId; }
            set { m_Data.TicketId = value; }
        }

        /// <summary>
        /// Writes the changes through the connector: the connector does not get them back.
        /// </summary>
        public void Update(string strComment, MonitoringConnector connector)
        {
            m_Server.UpdateAlert(m_Data, strComment, connector.Id, connector.Name);
        }

        /// <summary>
        /// Writes the changes as an operator does in the console.
        /// </summary>
        public void Update(string strComment)
        {
            m_Server.UpdateAlert(m_Data, strComment, null, Environment.UserName);
        }

        public ReadOnlyCollection<MonitoringAlertHistory> GetMonitoringAlertHistory()
        {
            OperationsManagerServer.AlertData stored = m_Server.FindAlerts(a => a.Id == m_Data.Id).FirstOrDefault() ?? m_Data;
            return new ReadOnlyCollection<MonitoringAlertHistory>(stored.History.Select(h => new MonitoringAlertHistory(stored.Id, h)).ToList());
        }
    }

    public class MonitoringAlertHistory
    {
        private readonly OperationsManagerServer.HistoryData m_Data;

        internal MonitoringAlertHistory(Guid alertId, OperationsManagerServer.HistoryData data)
        {
            AlertId = alertId;
            m_Data = data;
        }

        public Guid AlertId { get; private set; }
        public string Comments { get { return m_Data.Comments; } }
        public string ModifiedBy { get { return m_Data.ModifiedBy; } }
        public string Owner { get { return m_Data.Owner; } }
        public byte ResolutionState { get { return m_Data.ResolutionState; } }
        public string TicketId { get { return m_Data.TicketId; } }
        public DateTime TimeAdded { get { return m_Data.TimeAdded; } }
    }

    /// <summary>
    /// Alert criteria: "Id IN ('a', 'b')" or the XML form.
    /// </summary>
    public class MonitoringAlertCriteria
    {
        public MonitoringAlertCriteria(string strCriteria)
        {
            Criteria = strCriteria;
        }

        public string Criteria { get; private set; }
    }

    public class MonitoringAlertReader : IDisposable
    {
        private readonly IEnumerator<MonitoringAlert> m_Alerts;

        internal MonitoringAlertReader(IEnumerable<MonitoringAlert> alerts)
        {
            m_Alerts = alerts.GetEnumerator();
            BufferSize = 100;
        }

        public int BufferSize { get; set; }

        public bool Read()
        {
            return m_Alerts.MoveNext();
        }

        public MonitoringAlert GetMonitoringAlert()
        {
            return m_Alerts.Current;
        }

        public void Dispose()
        {
            m_Alerts.Dispose();
        }
    }

    public class MonitoringAlertResolutionState
    {
        internal MonitoringAlertResolutionState(byte resolutionState, string strName)
        {
            ResolutionState = resolutionState;
            Name = strName;
            Id = ManagementPackElementIds.FromName("ResolutionState", strName);
        }

        public Guid? Id { get; private set; }
        public string Name { get; private set; }
        public byte ResolutionState { get; private set; }
    }

    public class OperationalDataManagement
    {
        private readonly ManagementGroup m_Group;

        internal OperationalDataManagement(ManagementGroup group)
        {
            m_Group = group;
        }

        /// <summary>
        /// The alerts that meet the criteria and, if given, changed since the time.
        /// </summary>
        public MonitoringAlertReader GetMonitoringAlertReader(MonitoringAlertCriteria criteria, DateTime? lastModified)
        {
            m_Group.CheckConnected();
            OperationsManagerServer server = m_Group.OpsMgrServer;
            return new MonitoringAlertReader(server.FindAlerts(a => AlertCriteria.Matches(criteria.Criteria, a) && (lastModified == null || a.LastModified >= lastModified.Value))
                .Select(a => new MonitoringAlert(server, a)).ToList());
        }

        /// <summary>
        /// The resolution states a management group has from the start.
        /// </summary>
        public IList<MonitoringAlertResolutionState> GetMonitoringAlertResolutionStates()
        {
            m_Group.CheckConnected();
            return new List<MonitoringAlertResolutionState>
            {
                new MonitoringAlertResolutionState(0, "New"),
                new MonitoringAlertResolutionState(247, "Awaiting Evidence"),
                new MonitoringAlertResolutionState(248, "Assigned to Engineering"),
                new MonitoringAlertResolutionState(249, "Acknowledged"),
                new MonitoringAlertResolutionState(250, "Scheduled"),
                new MonitoringAlertResolutionState(254, "Resolved"),
                new MonitoringAlertResolutionState(255, "Closed")
            };
        }
    }

    /// <summary>
    /// A monitored object.
    /// </summary>
    public class MonitoringObject : EnterpriseManagementObject
    {
        internal MonitoringObject(EnterpriseManagementObject emo)
            : base(emo.m_Group, emo.Id, emo.Name, emo.m_Classes, emo.m_Values, emo.LastModified)
        {
        }

        private OperationsManagerServer OpsMgrServer
        {
            get { return ((ManagementGroup)m_Group).OpsMgrServer; }
        }

        public ManagementPackClass GetLeastDerivedNonAbstractClass()
        {
            return m_Classes.FirstOrDefault();
        }

        /// <summary>
        /// The states of the given monitors on this object.
        /// </summary>
        public IList<MonitoringState> GetMonitoringStates(IEnumerable<ManagementPackMonitor> monitors)
        {
            var ids = monitors.Select(m => m.Id).ToList();
            lock (OpsMgrServer.m_States)
                return OpsMgrServer.m_States.Where(s => s.MonitoringObjectId == Id && ids.Contains(s.MonitorId)).ToList();
        }
    }

    /// <summary>
    /// A monitor's health on an object, with the changes that led to it.
    /// </summary>
    public class MonitoringState
    {
        internal readonly List<MonitoringStateChangeEvent> m_Changes = new List<MonitoringStateChangeEvent>();

        internal MonitoringState(Guid monitoringObjectId, Guid monitorId)
        {
            MonitoringObjectId = monitoringObjectId;
            MonitorId = monitorId;
        }

        public Guid MonitoringObjectId { get; private set; }
        public Guid MonitorId { get; private set; }

        public HealthState HealthState
        {
            get { return m_Changes.Count == 0 ? HealthState.Uninitialized : m_Changes.OrderBy(c => c.TimeGenerated).Last().NewHealthState; }
        }

        public IList<MonitoringStateChangeEvent> GetStateChangeEvents()
        {
            return m_Changes.ToList();
        }
    }

    public class MonitoringStateChangeEvent
    {
        private readonly OperationsManagerServer m_Server;
        private readonly Guid m_MonitoringObjectId;

        internal MonitoringStateChangeEvent(OperationsManagerServer server, Guid monitoringObjectId, HealthState newHealthState, DateTime timeGenerated)
        {
            m_Server = server;
            m_MonitoringObjectId = monitoringObjectId;
            NewHealthState = newHealthState;
            TimeGenerated = timeGenerated;
        }

        public HealthState NewHealthState { get; private set; }
        public DateTime TimeGenerated { get; private set; }

        /// <summary>
        /// Runs the diagnostic for this change: the server records it.
        /// </summary>
        public void SubmitDiagnostic(ManagementPackDiagnostic diagnostic)
        {
            lock (m_Server.m_Submitted)
                m_Server.m_Submitted.Add(diagnostic.Name + " on " + m_MonitoringObjectId);
        }

        public void SubmitRecovery(ManagementPackRecovery recovery)
        {
            lock (m_Server.m_Submitted)
                m_Server.m_Submitted.Add(recovery.Name + " on " + m_MonitoringObjectId);
        }
    }

    /// <summary>
    /// The diagnostics and recoveries of the monitors that watch an object.
    /// </summary>
    public class MonitoringManagement
    {
        private readonly ManagementGroup m_Group;

        internal MonitoringManagement(ManagementGroup group)
        {
            m_Group = group;
        }

        public IList<ManagementPackDiagnostic> GetDiagnostics(MonitoringObject monitoringObject, ManagementPackDiagnosticCriteria criteria)
        {
            var monitors = MonitorsOf(monitoringObject);
            return m_Group.OpsMgrServer.m_Diagnostics.Where(d => monitors.Contains(d.Monitor.GetElement().Id)).ToList();
        }

        public IList<ManagementPackRecovery> GetRecoveries(MonitoringObject monitoringObject, ManagementPackRecoveryCriteria criteria)
        {
            var monitors = MonitorsOf(monitoringObject);
            return m_Group.OpsMgrServer.m_Recoveries.Where(r => monitors.Contains(r.Monitor.GetElement().Id)).ToList();
        }

        public ManagementPackDiagnostic GetDiagnostic(Guid id)
        {
            return Find(m_Group.OpsMgrServer.m_Diagnostics, id);
        }

        public ManagementPackRecovery GetRecovery(Guid id)
        {
            return Find(m_Group.OpsMgrServer.m_Recoveries, id);
        }

        private List<Guid> MonitorsOf(MonitoringObject monitoringObject)
        {
            lock (m_Group.OpsMgrServer.m_States)
                return m_Group.OpsMgrServer.m_States.Where(s => s.MonitoringObjectId == monitoringObject.Id).Select(s => s.MonitorId).ToList();
        }

        internal static T Find<T>(IEnumerable<T> elements, Guid id) where T : ManagementPackElement
        {
            T element = elements.FirstOrDefault(e => e.Id == id);
            if (element == null)
                throw new ObjectNotFoundException(string.Format("An object of class {0} with id {1} was not found.", typeof(T).Name, id));
            return element;
        }
    }
}
