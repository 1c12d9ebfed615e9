// Stands in for the Operations Manager 2012 SDK's connector framework
// (Microsoft.EnterpriseManagement.ConnectorFramework and .Administration in
// Microsoft.EnterpriseManagement.OperationsManager): connectors, their alert subscriptions and the
// alerts a connector gets and acknowledges, kept by the management server stand-in
// (OperationsManagerServer); and the SDK's exceptions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.EnterpriseManagement.Administration;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Monitoring;

namespace Microsoft.EnterpriseManagement.Common
{
    [Serializable]
    public class ServerDisconnectedException : Exception
    {
        public ServerDisconnectedException(string strMessage) : base(strMessage) { }
    }

    [Serializable]
    public class ServiceNotRunningException : Exception
    {
        public ServiceNotRunningException(string strMessage) : base(strMessage) { }
    }

    [Serializable]
    public class UnauthorizedAccessEnterpriseManagementException : Exception
    {
        public UnauthorizedAccessEnterpriseManagementException(string strMessage) : base(strMessage) { }
    }

    [Serializable]
    public class ConnectorAlreadyExistsException : Exception
    {
        public ConnectorAlreadyExistsException(string strMessage) : base(strMessage) { }
    }

    [Serializable]
    public class ConnectorAlreadyInStateException : Exception
    {
        public ConnectorAlreadyInStateException(string strMessage) : base(strMessage) { }
    }

    [Serializable]
    public class UserRoleUserUnresolvedException : Exception
    {
        public UserRoleUserUnresolvedException(string strMessage) : base(strMessage) { }
    }

    public class Pair<T, U>
    {
        public Pair(T first, U second)
        {
            First = first;
            Second = second;
        }

        public T First { get; set; }
        public U Second { get; set; }
    }
}

namespace Microsoft.EnterpriseManagement.Administration
{
    public enum AlertSubscriptionConfigurationType
    {
        Any,
        All
    }

    /// <summary>
    /// Which alerts a subscription takes in: those that meet the criteria.
    /// </summary>
    public class AlertChangedSubscriptionConfiguration
    {
        public AlertChangedSubscriptionConfiguration(AlertSubscriptionConfigurationType type)
        {
            Type = type;
        }

        public AlertSubscriptionConfigurationType Type { get; private set; }
        public string ThreeLetterWindowsLanguageName { get; set; }
        public DateTime ExpirationStartTime { get; set; }
        public int PollingIntervalMinutes { get; set; }
        public string Criteria { get; set; }
    }
}

namespace Microsoft.EnterpriseManagement.ConnectorFramework
{
    public class ConnectorInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    public class MonitoringConnectorSubscription
    {
        public MonitoringConnectorSubscription(string strName, Guid monitoringConnectorId, AlertChangedSubscriptionConfiguration configuration)
        {
            Name = strName;
            MonitoringConnectorId = monitoringConnectorId;
            Configuration = configuration;
        }

        public string Name { get; private set; }
        public Guid MonitoringConnectorId { get; private set; }
        public AlertChangedSubscriptionConfiguration Configuration { get; private set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// An alert as a connector gets it.
    /// </summary>
    public class ConnectorMonitoringAlert : MonitoringAlert
    {
        internal ConnectorMonitoringAlert(OperationsManagerServer server, OperationsManagerServer.AlertData data, Guid connectorId)
            : base(server, data)
        {
            ConnectorId = connectorId;
        }

        public Guid? ConnectorId { get; private set; }
    }

    /// <summary>
    /// A connector: once initialized it gets the alerts its subscriptions take in that changed
    /// since it last acknowledged them.
    /// </summary>
    public class MonitoringConnector
    {
        private readonly ManagementGroup m_Group;

        internal MonitoringConnector(ManagementGroup group, OperationsManagerServer.ConnectorData data)
        {
            m_Group = group;
            Id = data.Id;
            Name = data.Name;
            DisplayName = data.DisplayName;
            Description = data.Description;
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; private set; }

        public bool Initialized
        {
            get { return m_Group.OpsMgrServer.Connectors.First(c => c.Id == Id).Initialized; }
        }

        public void Initialize()
        {
            m_Group.CheckConnected();
            m_Group.OpsMgrServer.SetInitialized(Id, true);
        }

        public void Uninitialize()
        {
            m_Group.CheckConnected();
            m_Group.OpsMgrServer.SetInitialized(Id, false);
        }

        public ReadOnlyCollection<ConnectorMonitoringAlert> GetMonitoringAlerts()
        {
            return GetAlerts(null, int.MaxValue);
        }

        public ReadOnlyCollection<ConnectorMonitoringAlert> GetMonitoringAlerts(int nMaxCount)
        {
            return GetAlerts(null, nMaxCount);
        }

        public ReadOnlyCollection<ConnectorMonitoringAlert> GetMonitoringAlerts(DateTime bookmark)
        {
            return GetAlerts(bookmark, int.MaxValue);
        }

        public ReadOnlyCollection<ConnectorMonitoringAlert> GetMonitoringAlerts(DateTime bookmark, int nMaxCount)
        {
            return GetAlerts(bookmark, nMaxCount);
        }

        public void AcknowledgeMonitoringAlerts(IEnumerable<ConnectorMonitoringAlert> alerts)
        {
            m_Group.CheckConnected();
            m_Group.OpsMgrServer.Acknowledge(Id, alerts.Cast<MonitoringAlert>());
        }

        private ReadOnlyCollection<ConnectorMonitoringAlert> GetAlerts(DateTime? bookmark, int nMaxCount)
        {
            m_Group.CheckConnected();
            return new ReadOnlyCollection<ConnectorMonitoringAlert>(m_Group.OpsMgrServer.AlertsFor(Id, bookmark, nMaxCount)
                .Select(a => new ConnectorMonitoringAlert(m_Group.OpsMgrServer, a, Id)).ToList());
        }
    }

    public class ConnectorFrameworkManagement
    {
        private readonly ManagementGroup m_Group;

        internal ConnectorFrameworkManagement(ManagementGroup group)
        {
            m_Group = group;
        }

        public IList<MonitoringConnector> GetConnectors()
        {
            m_Group.CheckConnected();
            return m_Group.OpsMgrServer.Connectors.Select(c => new MonitoringConnector(m_Group, c)).ToList();
        }

        public MonitoringConnector GetConnector(Guid id)
        {
            MonitoringConnector connector = GetConnectors().FirstOrDefault(c => c.Id == id);
            if (connector == null)
                throw new ObjectNotFoundException(string.Format("The connector {0} was not found.", id));
            return connector;
        }

        public MonitoringConnector Setup(ConnectorInfo connectorInfo)
        {
            m_Group.CheckConnected();
            var data = new OperationsManagerServer.ConnectorData { Id = Guid.NewGuid(), Name = connectorInfo.Name, DisplayName = connectorInfo.DisplayName, Description = connectorInfo.Description };
            return new MonitoringConnector(m_Group, m_Group.OpsMgrServer.AddConnector(data));
        }

        public IList<MonitoringConnectorSubscription> GetConnectorSubscriptions()
        {
            m_Group.CheckConnected();
            return m_Group.OpsMgrServer.Subscriptions.Select(s => new MonitoringConnectorSubscription(s.Name, s.ConnectorId, new AlertChangedSubscriptionConfiguration(AlertSubscriptionConfigurationType.Any) { Criteria = s.Criteria })
            {
                DisplayName = s.DisplayName,
                Description = s.Description
            }).ToList();
        }

        public void InsertConnectorSubscription(MonitoringConnectorSubscription subscription)
        {
            m_Group.CheckConnected();
            m_Group.OpsMgrServer.AddSubscription(new OperationsManagerServer.SubscriptionData
            {
                Name = subscription.Name,
                ConnectorId = subscription.MonitoringConnectorId,
                DisplayName = subscription.DisplayName,
                Description = subscription.Description,
                Criteria = subscription.Configuration.Criteria
            });
        }
    }
}
