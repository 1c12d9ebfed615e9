using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Monitoring;
using System;
using System.ServiceModel;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class ConnectorFrameworkClient : System.ServiceModel.ClientBase<IConnectorFramework>, IConnectorFramework
{
    public ConnectorFrameworkClient()
    {
    }
    
    public ConnectorFrameworkClient(string endpointConfigurationName) : 
            base(endpointConfigurationName)
    {
    }
    
    public ConnectorFrameworkClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }
    
    public ConnectorFrameworkClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }
    
    public ConnectorFrameworkClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress)
    {
    }

    public System.Guid Setup(ConnectorInfo connectorInfo)
    {
        return base.Channel.Setup(connectorInfo);
    }
    
    public void SetupWithConnectorId(ConnectorInfo connectorInfo, System.Guid connectorId)
    {
        base.Channel.SetupWithConnectorId(connectorInfo, connectorId);
    }
    
    public void Cleanup(System.Guid connectorId)
    {
        base.Channel.Cleanup(connectorId);
    }
    
    public void Initialize(System.Guid connectorId)
    {
        base.Channel.Initialize(connectorId);
    }
    
    public ConnectorTieredOperationFailure[] InitializeForTiers(System.Guid connectorId)
    {
        return base.Channel.InitializeForTiers(connectorId);
    }
    
    public void InitializeWithBookmark(System.Guid connectorId, System.DateTime utcBookmarkTime)
    {
        base.Channel.InitializeWithBookmark(connectorId, utcBookmarkTime);
    }
    
    public ConnectorTieredOperationFailure[] InitializeWithBookmarkForTiers(System.Guid connectorId, System.DateTime utcBookmarkTime)
    {
        return base.Channel.InitializeWithBookmarkForTiers(connectorId, utcBookmarkTime);
    }
    
    public void Uninitialize(System.Guid connectorId)
    {
        base.Channel.Uninitialize(connectorId);
    }
    
    public ConnectorTieredOperationFailure[] UninitializeForTiers(System.Guid connectorId)
    {
        return base.Channel.UninitializeForTiers(connectorId);
    }
    
    public ConnectorState GetConnectorState(System.Guid connectorId)
    {
        return base.Channel.GetConnectorState(connectorId);
    }
    
    public System.DateTime GetConnectorBookmark(System.Guid connectorId)
    {
        return base.Channel.GetConnectorBookmark(connectorId);
    }
    
    public void InsertMonitoringPerformanceData(System.Guid connectorId, System.Guid monitoringObjectId, CustomMonitoringPerformanceData[] performanceData)
    {
        base.Channel.InsertMonitoringPerformanceData(connectorId, monitoringObjectId, performanceData);
    }
    
    public void InsertMonitoringEvents(System.Guid connectorId, System.Guid monitoringObjectId, CustomMonitoringEvent[] events)
    {
        base.Channel.InsertMonitoringEvents(connectorId, monitoringObjectId, events);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlerts(System.Guid connectorId, string languageCodes)
    {
        return base.Channel.GetMonitoringAlerts(connectorId, languageCodes);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBatchSize(System.Guid connectorId, string languageCodes, int batchSize)
    {
        return base.Channel.GetMonitoringAlertsWithBatchSize(connectorId, languageCodes, batchSize);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsForTiers(out ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes)
    {
        return base.Channel.GetMonitoringAlertsForTiers(out failures, connectorId, languageCodes);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBatchSizeForTiers(out ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes, int batchSize)
    {
        return base.Channel.GetMonitoringAlertsWithBatchSizeForTiers(out failures, connectorId, languageCodes, batchSize);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmark(System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime)
    {
        return base.Channel.GetMonitoringAlertsWithBookmark(connectorId, languageCodes, utcBookmarkTime);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkWithBatchSize(System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime, int batchSize)
    {
        return base.Channel.GetMonitoringAlertsWithBookmarkWithBatchSize(connectorId, languageCodes, utcBookmarkTime, batchSize);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkForTiers(out ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime)
    {
        return base.Channel.GetMonitoringAlertsWithBookmarkForTiers(out failures, connectorId, languageCodes, utcBookmarkTime);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkWithBatchSizeForTiers(out ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime, int batchSize)
    {
        return base.Channel.GetMonitoringAlertsWithBookmarkWithBatchSizeForTiers(out failures, connectorId, languageCodes, utcBookmarkTime, batchSize);
    }
    
    public void AcknowledgeMonitoringAlerts(System.Guid connectorId, System.DateTime utcBookmarkTime)
    {
        base.Channel.AcknowledgeMonitoringAlerts(connectorId, utcBookmarkTime);
    }
    
    public ConnectorTieredOperationFailure[] AcknowledgeMonitoringAlertsForTiers(System.Guid connectorId, System.DateTime utcBookmarkTime)
    {
        return base.Channel.AcknowledgeMonitoringAlertsForTiers(connectorId, utcBookmarkTime);
    }
    
    public ConnectorTieredOperationFailure[] AcknowledgeMonitoringAlertsForSpecificTiers(System.Guid connectorId, System.DateTime utcBookmarkTime, string[] tieredManagementGroupNames)
    {
        return base.Channel.AcknowledgeMonitoringAlertsForSpecificTiers(connectorId, utcBookmarkTime, tieredManagementGroupNames);
    }
    
    public ConnectorGlobalConfiguration GetGlobalConfiguration()
    {
        return base.Channel.GetGlobalConfiguration();
    }
    
    public ConnectorMonitoringAlertUpdateFailure[] UpdateMonitoringAlerts(System.Guid connectorId, string comments, ConnectorMonitoringAlert[] alertsToUpdate)
    {
        return base.Channel.UpdateMonitoringAlerts(connectorId, comments, alertsToUpdate);
    }
    
    public ConnectorMonitoringAlert[] GetMonitoringAlertsByIds(System.Guid connectorId, System.Guid[] alertIds, string languageCodes)
    {
        return base.Channel.GetMonitoringAlertsByIds(connectorId, alertIds, languageCodes);
    }
    
    public MonitoringAlertHistory[] GetMonitoringAlertHistoryByAlertIds(System.Guid connectorId, System.Guid[] alertIds)
    {
        return base.Channel.GetMonitoringAlertHistoryByAlertIds(connectorId, alertIds);
    }
}
