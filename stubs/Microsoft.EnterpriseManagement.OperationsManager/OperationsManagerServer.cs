// Stands in for an Operations Manager 2012 management server, which can't be had here: a plain
// stand-in for the server's operational data. It holds the connectors, their subscriptions, the
// alerts with their history and what each connector has acknowledged, kept in a file under the
// temporary folder (OperationsManagerStandIn/<name>.xml) so that the processes that connect to the
// same server share them; the monitoring objects and groups are kept by the Service Manager
// stand-in's store of the same name. Tasks, monitors and user roles are defined in the process
// (AddTask, AddRole, ...), as a management pack would define them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Monitoring;
using Microsoft.EnterpriseManagement.Security;

namespace Microsoft.EnterpriseManagement
{
    public sealed class OperationsManagerServer
    {
        internal sealed class ConnectorData
        {
            public Guid Id;
            public string Name;
            public string DisplayName;
            public string Description;
            public bool Initialized;
        }

        internal sealed class SubscriptionData
        {
            public string Name;
            public Guid ConnectorId;
            public string DisplayName;
            public string Description;
            public string Criteria;
        }

        internal sealed class AlertData
        {
            public Guid Id;
            public string Name;
            public string Description;
            public ManagementPackAlertSeverity Severity;
            public ManagementPackWorkflowPriority Priority;
            public byte ResolutionState;
            public Guid MonitoringObjectId;
            public string MonitoringObjectName;
            public string MonitoringObjectDisplayName;
            public string MonitoringObjectFullName;
            public Guid ClassId;
            public Guid MonitoringRuleId;
            public string NetbiosComputerName;
            public string Owner;
            public string TicketId;
            public string LastModifiedBy;
            public int RepeatCount;
            public DateTime TimeRaised;
            public DateTime TimeAdded;
            public DateTime LastModified;
            public DateTime LastModifiedByNonConnector;
            public DateTime TimeResolutionStateLastModified;
            public List<HistoryData> History = new List<HistoryData>();

            /// <summary>
            /// A copy for a caller: its changes reach the store only through UpdateAlert.
            /// </summary>
            public AlertData Copy()
            {
                var copy = (AlertData)MemberwiseClone();
                copy.History = History.ToList();
                return copy;
            }
        }

        internal sealed class HistoryData
        {
            public Guid AlertHistoryId;
            public string Comments;
            public string ModifiedBy;
            public string Owner;
            public byte ResolutionState;
            public string TicketId;
            public DateTime TimeAdded;
        }

        private static readonly Dictionary<string, OperationsManagerServer> s_Servers = new Dictionary<string, OperationsManagerServer>();

        private readonly object m_Lock = new object();
        private readonly string m_strFilePath;
        private DateTime m_FileTime = DateTime.MinValue;
        private readonly List<ConnectorData> m_Connectors = new List<ConnectorData>();
        private readonly List<SubscriptionData> m_Subscriptions = new List<SubscriptionData>();
        private readonly List<AlertData> m_Alerts = new List<AlertData>();
        // Connector id -> alert id -> the alert's LastModified the connector acknowledged.
        private readonly Dictionary<Guid, Dictionary<Guid, DateTime>> m_Acknowledged = new Dictionary<Guid, Dictionary<Guid, DateTime>>();

        internal readonly List<ManagementPackTask> m_Tasks = new List<ManagementPackTask>();
        internal readonly List<ManagementPackConsoleTask> m_ConsoleTasks = new List<ManagementPackConsoleTask>();
        internal readonly List<ManagementPackDiagnostic> m_Diagnostics = new List<ManagementPackDiagnostic>();
        internal readonly List<ManagementPackRecovery> m_Recoveries = new List<ManagementPackRecovery>();
        internal readonly List<MonitoringState> m_States = new List<MonitoringState>();
        internal readonly List<UserRole> m_Roles = new List<UserRole>();
        internal readonly List<string> m_Submitted = new List<string>();

        private OperationsManagerServer(string strName)
        {
            Name = strName;
            m_strFilePath = Path.Combine(Path.Combine(Path.GetTempPath(), "OperationsManagerStandIn"), strName + ".xml");
            Id = ManagementPackElementIds.FromName("ManagementGroup", strName);
        }

        /// <summary>
        /// The server of this name; "localhost", "." and this machine's name are one server.
        /// </summary>
        public static OperationsManagerServer Connect(string strServerName)
        {
            string strName = (strServerName ?? "").Trim().ToLowerInvariant();
            if (strName == "" || strName == "." || strName == "127.0.0.1" || strName == Environment.MachineName.ToLowerInvariant())
                strName = "localhost";
            if (strName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("The server name is not valid: " + strServerName);
            lock (s_Servers)
            {
                OperationsManagerServer server;
                if (!s_Servers.TryGetValue(strName, out server))
                {
                    server = new OperationsManagerServer(strName);
                    s_Servers.Add(strName, server);
                }
                return server;
            }
        }

        public string Name { get; private set; }
        public Guid Id { get; private set; }

        // ==================================================
        // What the server's rules and monitors do: objects, alerts, tasks, roles
        //

        /// <summary>
        /// A computer the server monitors, stored in the management group's objects once.
        /// </summary>
        public Guid AddComputer(string strName)
        {
            using (var group = new ManagementGroup(new ManagementGroupConnectionSettings(Name)))
            {
                ManagementPackClass computerClass = group.EntityTypes.GetClass(SystemClass.Computer);
                EnterpriseManagementObject found = group.Server.ReadObjects(group).FirstOrDefault(o => o.IsInstanceOf(computerClass) && o.DisplayName == strName);
                if (found != null)
                    return found.Id;
                var computer = new CreatableEnterpriseManagementObject(group, computerClass);
                computer.m_Values["DisplayName"] = strName;
                computer.Commit();
                return computer.Id;
            }
        }

        /// <summary>
        /// A group of the given name that contains the object.
        /// </summary>
        public void AddToGroup(string strGroupName, Guid objectId)
        {
            using (var group = new ManagementGroup(new ManagementGroupConnectionSettings(Name)))
            {
                ManagementPackClass groupClass = group.EntityTypes.GetClass(SystemClass.Group);
                EnterpriseManagementObject emo = group.Server.ReadObjects(group).FirstOrDefault(o => o.IsInstanceOf(groupClass) && o.DisplayName == strGroupName);
                if (emo == null)
                {
                    emo = new CreatableEnterpriseManagementObject(group, groupClass);
                    emo.m_Values["DisplayName"] = strGroupName;
                    emo.Commit();
                }
                group.Server.AddRelationship(Guid.NewGuid(), group.EntityTypes.GetRelationshipClass(SystemRelationship.Containment), emo.Id, objectId);
            }
        }

        /// <summary>
        /// A rule raises a new alert on the object.
        /// </summary>
        public Guid RaiseAlert(ManagementPackAlertSeverity severity, string strName, string strDescription, Guid monitoringObjectId)
        {
            using (var group = new ManagementGroup(new ManagementGroupConnectionSettings(Name)))
            {
                EnterpriseManagementObject emo = group.Server.ReadObject(group, monitoringObjectId);
                if (emo == null)
                    throw new ObjectNotFoundException(string.Format("An object with id {0} was not found.", monitoringObjectId));
                DateTime now = DateTime.UtcNow;
                var alert = new AlertData
                {
                    Id = Guid.NewGuid(), Name = strName, Description = strDescription, Severity = severity, Priority = ManagementPackWorkflowPriority.Normal,
                    MonitoringObjectId = emo.Id, MonitoringObjectName = emo.DisplayName, MonitoringObjectDisplayName = emo.DisplayName,
                    MonitoringObjectFullName = emo.GetClasses()[0].Name + ":" + emo.DisplayName, ClassId = emo.GetClasses()[0].Id,
                    MonitoringRuleId = ManagementPackElementIds.FromName("Rule", strName), NetbiosComputerName = emo.DisplayName,
                    TimeRaised = now, TimeAdded = now, LastModified = now, LastModifiedByNonConnector = now, TimeResolutionStateLastModified = now,
                    LastModifiedBy = "System"
                };
                alert.History.Add(new HistoryData { AlertHistoryId = Guid.NewGuid(), ModifiedBy = "System", TimeAdded = now });
                Change(() => m_Alerts.Add(alert));
                return alert.Id;
            }
        }

        /// <summary>
        /// The alert as the server holds it, for an operator's console.
        /// </summary>
        public MonitoringAlert GetAlert(Guid alertId)
        {
            AlertData data = Read(() => m_Alerts.FirstOrDefault(a => a.Id == alertId));
            return data == null ? null : new MonitoringAlert(this, data);
        }

        public ManagementPackTask AddTask(string strName, bool bEnabled, params string[] parameterNames)
        {
            var task = new ManagementPackTask(strName, bEnabled, parameterNames);
            m_Tasks.Add(task);
            return task;
        }

        public UserRole AddRole(string strName, IEnumerable<string> users, IEnumerable<Guid> operations, IEnumerable<Guid> nonCredentialTasks, IEnumerable<Guid> consoleTasks)
        {
            var role = new UserRole(strName, users, operations, nonCredentialTasks, consoleTasks);
            m_Roles.Add(role);
            return role;
        }

        /// <summary>
        /// The tasks submitted so far: "task name on object id" with the overrides.
        /// </summary>
        public IList<string> SubmittedTasks
        {
            get { lock (m_Submitted) return m_Submitted.ToList(); }
        }

        // ==================================================
        // Connectors and alerts
        //

        internal IList<ConnectorData> Connectors
        {
            get { return Read(() => m_Connectors.ToList()); }
        }

        internal IList<SubscriptionData> Subscriptions
        {
            get { return Read(() => m_Subscriptions.ToList()); }
        }

        internal ConnectorData AddConnector(ConnectorData connector)
        {
            Change(() =>
            {
                if (m_Connectors.Any(c => c.Name == connector.Name))
                    throw new ConnectorAlreadyExistsException(string.Format("A connector named {0} already exists.", connector.Name));
                m_Connectors.Add(connector);
            });
            return connector;
        }

        internal void SetInitialized(Guid connectorId, bool bInitialized)
        {
            Change(() =>
            {
                ConnectorData connector = m_Connectors.FirstOrDefault(c => c.Id == connectorId);
                if (connector == null)
                    throw new ObjectNotFoundException(string.Format("The connector {0} was not found.", connectorId));
                if (connector.Initialized == bInitialized)
                    throw new ConnectorAlreadyInStateException(string.Format("The connector {0} is already {1}.", connector.Name, bInitialized ? "initialized" : "uninitialized"));
                connector.Initialized = bInitialized;
            });
        }

        internal void AddSubscription(SubscriptionData subscription)
        {
            Change(() =>
            {
                if (!m_Connectors.Any(c => c.Id == subscription.ConnectorId))
                    throw new ObjectNotFoundException(string.Format("The connector {0} was not found.", subscription.ConnectorId));
                m_Subscriptions.Add(subscription);
            });
        }

        internal AlertData[] FindAlerts(Func<AlertData, bool> predicate)
        {
            return Read(() => m_Alerts.Where(predicate).Select(a => a.Copy()).ToArray());
        }

        /// <summary>
        /// The alerts the connector's subscriptions take in that changed since the connector last
        /// acknowledged them, oldest change first.
        /// </summary>
        internal AlertData[] AlertsFor(Guid connectorId, DateTime? since, int nMax)
        {
            return Read(() =>
            {
                ConnectorData connector = m_Connectors.FirstOrDefault(c => c.Id == connectorId);
                if (connector == null)
                    throw new ObjectNotFoundException(string.Format("The connector {0} was not found.", connectorId));
                if (!connector.Initialized)
                    throw new InvalidOperationException(string.Format("The connector {0} is not initialized.", connector.Name));
                Dictionary<Guid, DateTime> acknowledged;
                m_Acknowledged.TryGetValue(connectorId, out acknowledged);
                var subscriptions = m_Subscriptions.Where(s => s.ConnectorId == connectorId).ToList();
                return m_Alerts
                    .Where(a => subscriptions.Any(s => AlertCriteria.Matches(s.Criteria, a)))
                    .Where(a => since == null || a.LastModified >= since.Value)
                    .Where(a => acknowledged == null || !acknowledged.ContainsKey(a.Id) || acknowledged[a.Id] < a.LastModified)
                    .OrderBy(a => a.LastModified)
                    .Take(nMax)
                    .Select(a => a.Copy())
                    .ToArray();
            });
        }

        internal void Acknowledge(Guid connectorId, IEnumerable<MonitoringAlert> alerts)
        {
            Change(() =>
            {
                Dictionary<Guid, DateTime> acknowledged;
                if (!m_Acknowledged.TryGetValue(connectorId, out acknowledged))
                    m_Acknowledged[connectorId] = acknowledged = new Dictionary<Guid, DateTime>();
                foreach (MonitoringAlert alert in alerts)
                    acknowledged[alert.Id] = alert.LastModified;
            });
        }

        /// <summary>
        /// Stores the alert's changed values with a history entry holding the comment; a change
        /// made through a connector counts as acknowledged by it.
        /// </summary>
        internal void UpdateAlert(AlertData changed, string strComment, Guid? connectorId, string strModifiedBy)
        {
            Change(() =>
            {
                AlertData stored = m_Alerts.FirstOrDefault(a => a.Id == changed.Id);
                if (stored == null)
                    throw new ObjectNotFoundException(string.Format("The alert {0} was not found.", changed.Id));
                DateTime now = DateTime.UtcNow;
                if (now <= stored.LastModified)
                    now = stored.LastModified.AddTicks(1);
                if (stored.ResolutionState != changed.ResolutionState)
                    stored.TimeResolutionStateLastModified = now;
                stored.ResolutionState = changed.ResolutionState;
                stored.Owner = changed.Owner;
                stored.TicketId = changed.TicketId;
                stored.LastModified = now;
                stored.LastModifiedBy = strModifiedBy;
                if (connectorId == null)
                    stored.LastModifiedByNonConnector = now;
                stored.History.Add(new HistoryData { AlertHistoryId = Guid.NewGuid(), Comments = strComment, ModifiedBy = strModifiedBy, Owner = stored.Owner, ResolutionState = stored.ResolutionState, TicketId = stored.TicketId, TimeAdded = now });
                if (connectorId != null)
                {
                    Dictionary<Guid, DateTime> acknowledged;
                    if (!m_Acknowledged.TryGetValue(connectorId.Value, out acknowledged))
                        m_Acknowledged[connectorId.Value] = acknowledged = new Dictionary<Guid, DateTime>();
                    acknowledged[stored.Id] = now;
                }
                changed.LastModified = now;
            });
        }

        // ==================================================
        // The store's file
        //

        private T Read<T>(Func<T> read)
        {
            lock (m_Lock)
            {
                Refresh();
                return read();
            }
        }

        private void Change(Action change)
        {
            lock (m_Lock)
            {
                Refresh();
                change();
                Save();
            }
        }

        private void Refresh()
        {
            DateTime fileTime = File.Exists(m_strFilePath) ? File.GetLastWriteTimeUtc(m_strFilePath) : DateTime.MinValue;
            if (fileTime == m_FileTime)
                return;
            m_Connectors.Clear();
            m_Subscriptions.Clear();
            m_Alerts.Clear();
            m_Acknowledged.Clear();
            m_FileTime = fileTime;
            if (!File.Exists(m_strFilePath))
                return;
            XElement root = XDocument.Load(m_strFilePath).Root;
            m_Connectors.AddRange(root.Elements("Connector").Select(FromXml<ConnectorData>));
            m_Subscriptions.AddRange(root.Elements("Subscription").Select(FromXml<SubscriptionData>));
            foreach (XElement alert in root.Elements("Alert"))
            {
                AlertData data = FromXml<AlertData>(alert);
                data.History.AddRange(alert.Elements("History").Select(FromXml<HistoryData>));
                m_Alerts.Add(data);
            }
            foreach (XElement ack in root.Elements("Acknowledged"))
            {
                Guid connectorId = (Guid)ack.Attribute("Connector");
                if (!m_Acknowledged.ContainsKey(connectorId))
                    m_Acknowledged[connectorId] = new Dictionary<Guid, DateTime>();
                m_Acknowledged[connectorId][(Guid)ack.Attribute("Alert")] = DateTime.Parse((string)ack.Attribute("LastModified"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
        }

        private void Save()
        {
            var root = new XElement("OperationsManagerStandIn",
                m_Connectors.Select(c => ToXml("Connector", c)),
                m_Subscriptions.Select(s => ToXml("Subscription", s)),
                m_Alerts.Select(a => ToXml("Alert", a, a.History.Select(h => ToXml("History", h)))),
                m_Acknowledged.SelectMany(c => c.Value.Select(a => new XElement("Acknowledged", new XAttribute("Connector", c.Key), new XAttribute("Alert", a.Key),
                    new XAttribute("LastModified", a.Value.ToString("o", CultureInfo.InvariantCulture))))));
            Directory.CreateDirectory(Path.GetDirectoryName(m_strFilePath));
            string strTemp = m_strFilePath + "." + System.Diagnostics.Process.GetCurrentProcess().Id + ".tmp";
            root.Save(strTemp);
            if (File.Exists(m_strFilePath))
                File.Delete(m_strFilePath);
            File.Move(strTemp, m_strFilePath);
            m_FileTime = File.GetLastWriteTimeUtc(m_strFilePath);
        }

        private static XElement ToXml(string strName, object data, params object[] content)
        {
            var element = new XElement(strName, content);
            foreach (FieldInfo field in data.GetType().GetFields())
            {
                object value = field.GetValue(data);
                if (value == null || value is System.Collections.IList)
                    continue;
                element.SetAttributeValue(field.Name, value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            return element;
        }

        private static T FromXml<T>(XElement element) where T : new()
        {
            var data = new T();
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                string strValue = (string)element.Attribute(field.Name);
                if (strValue == null)
                    continue;
                Type type = field.FieldType;
                object value = type == typeof(string) ? strValue
                    : type == typeof(Guid) ? (object)Guid.Parse(strValue)
                    : type == typeof(DateTime) ? (object)DateTime.Parse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    : type.IsEnum ? Enum.Parse(type, strValue)
                    : Convert.ChangeType(strValue, type, CultureInfo.InvariantCulture);
                field.SetValue(data, value);
            }
            return data;
        }
    }

    internal static class ManagementPackElementIds
    {
        internal static Guid FromName(string strKind, string strName)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strKind + "|" + strName)));
        }
    }

    /// <summary>
    /// Evaluates alert criteria: the subscription's XML form (Or/And/Expression/SimpleExpression
    /// of a Property and a Value) and the short form "Id IN ('a', 'b')".
    /// </summary>
    internal static class AlertCriteria
    {
        internal static bool Matches(string strCriteria, OperationsManagerServer.AlertData alert)
        {
            strCriteria = (strCriteria ?? "").Trim();
            if (strCriteria == "")
                return true;
            if (strCriteria.StartsWith("<"))
                return MatchesXml(XElement.Parse(strCriteria), alert);
            var match = System.Text.RegularExpressions.Regex.Match(strCriteria, @"^(\w+)\s+IN\s*\((.*)\)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!match.Success)
                throw new ArgumentException("The criteria are not valid: " + strCriteria);
            string strValue = Value(alert, match.Groups[1].Value);
            return match.Groups[2].Value.Split(',').Any(v => string.Equals(v.Trim().Trim('\''), strValue, StringComparison.OrdinalIgnoreCase));
        }

        private static bool MatchesXml(XElement element, OperationsManagerServer.AlertData alert)
        {
            switch (element.Name.LocalName)
            {
                case "Criteria":
                case "Expression":
                case "And":
                    return element.Elements().All(e => MatchesXml(e, alert));
                case "Or":
                    return element.Elements().Any(e => MatchesXml(e, alert));
                case "SimpleExpression":
                    var values = element.Elements().Where(e => e.Name.LocalName.StartsWith("ValueExpression")).Select(e => e.Elements().First()).ToList();
                    string strLeft = values[0].Name.LocalName == "Property" ? Value(alert, values[0].Value.Trim()) : values[0].Value.Trim();
                    string strRight = values[1].Name.LocalName == "Property" ? Value(alert, values[1].Value.Trim()) : values[1].Value.Trim();
                    string strOperator = element.Elements().First(e => e.Name.LocalName == "Operator").Value.Trim();
                    bool bEqual = string.Equals(strLeft, strRight, StringComparison.OrdinalIgnoreCase);
                    if (strOperator == "Equal")
                        return bEqual;
                    if (strOperator == "NotEqual")
                        return !bEqual;
                    throw new NotSupportedException("The operator " + strOperator + " is not supported.");
                default:
                    throw new NotSupportedException("The criteria element " + element.Name.LocalName + " is not supported.");
            }
        }

        /// <summary>
        /// A property's value as criteria compare it: enumerations by number.
        /// </summary>
        private static string Value(OperationsManagerServer.AlertData alert, string strProperty)
        {
            FieldInfo field = typeof(OperationsManagerServer.AlertData).GetField(strProperty, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (field == null)
                throw new ArgumentException("Alerts have no property " + strProperty + ".");
            object value = field.GetValue(alert);
            if (value is Enum)
                value = Convert.ToInt32(value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
