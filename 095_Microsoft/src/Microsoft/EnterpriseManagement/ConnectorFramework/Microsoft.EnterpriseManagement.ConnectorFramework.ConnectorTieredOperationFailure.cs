namespace Microsoft.EnterpriseManagement.ConnectorFramework {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.MonitoringException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyExistsException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyInStateException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.DataAccessLayerException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.QueryDefinitionDoesNotExistException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.DataItemDoesNotExistException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.NullConstraintException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.UniquenessConstraintException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.DatabaseObjectDoesNotExistException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidConnectionException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.SystemException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.ArgumentException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.ArgumentOutOfRangeException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.ArgumentNullException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.TimeoutException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.InvalidOperationException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Runtime.InteropServices.ExternalException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Runtime.InteropServices.COMException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Data.Common.DbException))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Data.SqlClient.SqlException))]
    public class ConnectorTieredOperationFailure : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Exception TieredExceptionField;
        
        private System.Guid TieredManagementGroupIdField;
        
        private string TieredManagementGroupNameField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Exception TieredException {
            get {
                return this.TieredExceptionField;
            }
            set {
                this.TieredExceptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TieredManagementGroupId {
            get {
                return this.TieredManagementGroupIdField;
            }
            set {
                this.TieredManagementGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TieredManagementGroupName {
            get {
                return this.TieredManagementGroupNameField;
            }
            set {
                this.TieredManagementGroupNameField = value;
            }
        }
    }

}
