namespace Microsoft.EnterpriseManagement.ConnectorFramework {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public enum ConnectorState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uninitialized = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public enum ConnectorMonitoringAlertUpdateFailureReason : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlertNotFound = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlertChangedSinceLastRead = 2,
    }
}
