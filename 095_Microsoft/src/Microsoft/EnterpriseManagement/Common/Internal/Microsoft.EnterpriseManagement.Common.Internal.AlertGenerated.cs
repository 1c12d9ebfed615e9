namespace Microsoft.EnterpriseManagement.Common.Internal {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class AlertGenerated : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string alertParamsField;
        
        private string categoryField;
        
        private System.Nullable<System.Guid> connectorIdField;
        
        private Microsoft.EnterpriseManagement.Monitoring.MonitoringAlertConnectorStatus connectorStatusField;
        
        private string contextField;
        
        private string customField1Field;
        
        private string customField10Field;
        
        private string customField2Field;
        
        private string customField3Field;
        
        private string customField4Field;
        
        private string customField5Field;
        
        private string customField6Field;
        
        private string customField7Field;
        
        private string customField8Field;
        
        private string customField9Field;
        
        private string descriptionField;
        
        private System.Guid idField;
        
        private bool isMonitorAlertField;
        
        private string languageCodeField;
        
        private System.DateTime lastModifiedField;
        
        private string lastModifiedByField;
        
        private System.DateTime lastModifiedByNonConnectorField;
        
        private System.DateTime maintenanceModeLastModifiedField;
        
        private System.Guid monitoringClassIdField;
        
        private string monitoringObjectDisplayNameField;
        
        private string monitoringObjectFullNameField;
        
        private Microsoft.EnterpriseManagement.Configuration.HealthState monitoringObjectHealthStateField;
        
        private System.Guid monitoringObjectIdField;
        
        private System.Nullable<bool> monitoringObjectInMaintenanceModeField;
        
        private string monitoringObjectNameField;
        
        private string monitoringObjectPathField;
        
        private System.Guid monitoringRuleIdField;
        
        private string nameField;
        
        private string netbiosComputerNameField;
        
        private string netbiosDomainNameField;
        
        private string ownerField;
        
        private string principalNameField;
        
        private Microsoft.EnterpriseManagement.Configuration.ManagementPackWorkflowPriority priorityField;
        
        private System.Guid problemIdField;
        
        private int repeatCountField;
        
        private byte resolutionStateField;
        
        private string resolvedByField;
        
        private Microsoft.EnterpriseManagement.Configuration.ManagementPackAlertSeverity severityField;
        
        private string siteNameField;
        
        private System.DateTime stateLastModifiedField;
        
        private string ticketIdField;
        
        private System.DateTime timeAddedField;
        
        private System.DateTime timeRaisedField;
        
        private System.DateTime timeResolutionStateLastModifiedField;
        
        private System.Nullable<System.DateTime> timeResolvedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string alertParams {
            get {
                return this.alertParamsField;
            }
            set {
                this.alertParamsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<System.Guid> connectorId {
            get {
                return this.connectorIdField;
            }
            set {
                this.connectorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Microsoft.EnterpriseManagement.Monitoring.MonitoringAlertConnectorStatus connectorStatus {
            get {
                return this.connectorStatusField;
            }
            set {
                this.connectorStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string context {
            get {
                return this.contextField;
            }
            set {
                this.contextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField1 {
            get {
                return this.customField1Field;
            }
            set {
                this.customField1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField10 {
            get {
                return this.customField10Field;
            }
            set {
                this.customField10Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField2 {
            get {
                return this.customField2Field;
            }
            set {
                this.customField2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField3 {
            get {
                return this.customField3Field;
            }
            set {
                this.customField3Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField4 {
            get {
                return this.customField4Field;
            }
            set {
                this.customField4Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField5 {
            get {
                return this.customField5Field;
            }
            set {
                this.customField5Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField6 {
            get {
                return this.customField6Field;
            }
            set {
                this.customField6Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField7 {
            get {
                return this.customField7Field;
            }
            set {
                this.customField7Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField8 {
            get {
                return this.customField8Field;
            }
            set {
                this.customField8Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string customField9 {
            get {
                return this.customField9Field;
            }
            set {
                this.customField9Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool isMonitorAlert {
            get {
                return this.isMonitorAlertField;
            }
            set {
                this.isMonitorAlertField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string languageCode {
            get {
                return this.languageCodeField;
            }
            set {
                this.languageCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime lastModified {
            get {
                return this.lastModifiedField;
            }
            set {
                this.lastModifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string lastModifiedBy {
            get {
                return this.lastModifiedByField;
            }
            set {
                this.lastModifiedByField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime lastModifiedByNonConnector {
            get {
                return this.lastModifiedByNonConnectorField;
            }
            set {
                this.lastModifiedByNonConnectorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime maintenanceModeLastModified {
            get {
                return this.maintenanceModeLastModifiedField;
            }
            set {
                this.maintenanceModeLastModifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid monitoringClassId {
            get {
                return this.monitoringClassIdField;
            }
            set {
                this.monitoringClassIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string monitoringObjectDisplayName {
            get {
                return this.monitoringObjectDisplayNameField;
            }
            set {
                this.monitoringObjectDisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string monitoringObjectFullName {
            get {
                return this.monitoringObjectFullNameField;
            }
            set {
                this.monitoringObjectFullNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Microsoft.EnterpriseManagement.Configuration.HealthState monitoringObjectHealthState {
            get {
                return this.monitoringObjectHealthStateField;
            }
            set {
                this.monitoringObjectHealthStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid monitoringObjectId {
            get {
                return this.monitoringObjectIdField;
            }
            set {
                this.monitoringObjectIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<bool> monitoringObjectInMaintenanceMode {
            get {
                return this.monitoringObjectInMaintenanceModeField;
            }
            set {
                this.monitoringObjectInMaintenanceModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string monitoringObjectName {
            get {
                return this.monitoringObjectNameField;
            }
            set {
                this.monitoringObjectNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string monitoringObjectPath {
            get {
                return this.monitoringObjectPathField;
            }
            set {
                this.monitoringObjectPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid monitoringRuleId {
            get {
                return this.monitoringRuleIdField;
            }
            set {
                this.monitoringRuleIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string netbiosComputerName {
            get {
                return this.netbiosComputerNameField;
            }
            set {
                this.netbiosComputerNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string netbiosDomainName {
            get {
                return this.netbiosDomainNameField;
            }
            set {
                this.netbiosDomainNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string owner {
            get {
                return this.ownerField;
            }
            set {
                this.ownerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string principalName {
            get {
                return this.principalNameField;
            }
            set {
                this.principalNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Microsoft.EnterpriseManagement.Configuration.ManagementPackWorkflowPriority priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid problemId {
            get {
                return this.problemIdField;
            }
            set {
                this.problemIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int repeatCount {
            get {
                return this.repeatCountField;
            }
            set {
                this.repeatCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public byte resolutionState {
            get {
                return this.resolutionStateField;
            }
            set {
                this.resolutionStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string resolvedBy {
            get {
                return this.resolvedByField;
            }
            set {
                this.resolvedByField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Microsoft.EnterpriseManagement.Configuration.ManagementPackAlertSeverity severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string siteName {
            get {
                return this.siteNameField;
            }
            set {
                this.siteNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime stateLastModified {
            get {
                return this.stateLastModifiedField;
            }
            set {
                this.stateLastModifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string ticketId {
            get {
                return this.ticketIdField;
            }
            set {
                this.ticketIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime timeAdded {
            get {
                return this.timeAddedField;
            }
            set {
                this.timeAddedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime timeRaised {
            get {
                return this.timeRaisedField;
            }
            set {
                this.timeRaisedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime timeResolutionStateLastModified {
            get {
                return this.timeResolutionStateLastModifiedField;
            }
            set {
                this.timeResolutionStateLastModifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<System.DateTime> timeResolved {
            get {
                return this.timeResolvedField;
            }
            set {
                this.timeResolvedField = value;
            }
        }
    }

}
