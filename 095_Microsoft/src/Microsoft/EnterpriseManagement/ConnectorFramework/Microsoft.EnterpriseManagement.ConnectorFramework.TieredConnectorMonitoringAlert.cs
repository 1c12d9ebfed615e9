namespace Microsoft.EnterpriseManagement.ConnectorFramework {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ConnectorMonitoringAlert : Microsoft.EnterpriseManagement.Monitoring.MonitoringAlert {
        
        private string managementGroupNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string managementGroupName {
            get {
                return this.managementGroupNameField;
            }
            set {
                this.managementGroupNameField = value;
            }
        }
    }

}
