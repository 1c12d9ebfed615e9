namespace Microsoft.EnterpriseManagement.Monitoring {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert))]
    public class MonitoringAlert : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Microsoft.EnterpriseManagement.Common.Internal.AlertGenerated alertGeneratedField;
        
        private string categoryField;
        
        private string displayStringField;
        
        private string lockObjectField;
        
        private System.Guid managementGroupIdField;
        
        private string[] parametersField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Microsoft.EnterpriseManagement.Common.Internal.AlertGenerated alertGenerated {
            get {
                return this.alertGeneratedField;
            }
            set {
                this.alertGeneratedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string displayString {
            get {
                return this.displayStringField;
            }
            set {
                this.displayStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string lockObject {
            get {
                return this.lockObjectField;
            }
            set {
                this.lockObjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid managementGroupId {
            get {
                return this.managementGroupIdField;
            }
            set {
                this.managementGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] parameters {
            get {
                return this.parametersField;
            }
            set {
                this.parametersField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class MonitoringAlertHistory : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated alertHistoryGeneratedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Microsoft.EnterpriseManagement.Common.Internal.AlertHistoryGenerated alertHistoryGenerated {
            get {
                return this.alertHistoryGeneratedField;
            }
            set {
                this.alertHistoryGeneratedField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class CustomMonitoringEvent : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class CustomMonitoringPerformanceData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public enum MonitoringAlertConnectorStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotMarkedForForwarding = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pending = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SuccessfullyForwarded = 2,
    }
}
