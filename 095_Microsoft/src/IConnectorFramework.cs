    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework", ConfigurationName="IConnectorFramework")]
    public interface IConnectorFramework
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tup", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/SetupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentOutOfRangeException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupArgumentOutOfRangeExceptionFault", Name="ArgumentOutOfRangeException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyExistsException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupConnectorAlreadyExistsExceptionFault", Name="ConnectorAlreadyExistsException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        System.Guid Setup(Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorInfo connectorInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorId", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/SetupWithConnectorIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentOutOfRangeException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdArgumentOutOfRangeExceptionFault", Name="ArgumentOutOfRangeException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyExistsException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdConnectorAlreadyExistsExceptionFault", Name="ConnectorAlreadyExistsException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Se" +
            "tupWithConnectorIdArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void SetupWithConnectorId(Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorInfo connectorInfo, System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanup", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/CleanupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Cl" +
            "eanupConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        void Cleanup(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itialize", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/InitializeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyInStateException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeConnectorAlreadyInStateExceptionFault", Name="ConnectorAlreadyInStateException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void Initialize(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/InitializeForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="failures")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] InitializeForTiers(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmark", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/InitializeWithBookmarkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyInStateException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkConnectorAlreadyInStateExceptionFault", Name="ConnectorAlreadyInStateException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        void InitializeWithBookmark(System.Guid connectorId, System.DateTime utcBookmarkTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/InitializeWithBookmarkForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "itializeWithBookmarkForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="failures")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] InitializeWithBookmarkForTiers(System.Guid connectorId, System.DateTime utcBookmarkTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initialize", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/UninitializeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorAlreadyInStateException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeConnectorAlreadyInStateExceptionFault", Name="ConnectorAlreadyInStateException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        void Uninitialize(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/UninitializeForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Un" +
            "initializeForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="failures")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] UninitializeForTiers(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorState", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetConnectorStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorStateConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorState GetConnectorState(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmark", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetConnectorBookmarkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tConnectorBookmarkInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        System.DateTime GetConnectorBookmark(System.Guid connectorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceData", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/InsertMonitoringPerformanceDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentOutOfRangeException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringPerformanceDataArgumentOutOfRangeExceptionFault", Name="ArgumentOutOfRangeException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        void InsertMonitoringPerformanceData(System.Guid connectorId, System.Guid monitoringObjectId, Microsoft.EnterpriseManagement.Monitoring.CustomMonitoringPerformanceData[] performanceData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEvents", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/InsertMonitoringEventsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentOutOfRangeException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsArgumentOutOfRangeExceptionFault", Name="ArgumentOutOfRangeException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/In" +
            "sertMonitoringEventsUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        void InsertMonitoringEvents(System.Guid connectorId, System.Guid monitoringObjectId, Microsoft.EnterpriseManagement.Monitoring.CustomMonitoringEvent[] events);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlerts", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlerts(System.Guid connectorId, string languageCodes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSize", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsWithBatchSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsWithBatchSize(System.Guid connectorId, string languageCodes, int batchSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsForTiersConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsForTiers(out Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsWithBatchSizeForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBatchSizeForTiersInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsWithBatchSizeForTiers(out Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes, int batchSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmark", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsWithBookmarkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmark(System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSize", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsWithBookmarkWithBatchSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkWithBatchSize(System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime, int batchSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsWithBookmarkForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkForTiersConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkForTiers(out Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsWithBookmarkWithBatchSizeForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ObjectNotFoundException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersObjectNotFoundExceptionFault", Name="ObjectNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsWithBookmarkWithBatchSizeForTiersInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsWithBookmarkWithBatchSizeForTiers(out Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] failures, System.Guid connectorId, string languageCodes, System.DateTime utcBookmarkTime, int batchSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlerts", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/AcknowledgeMonitoringAlertsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        void AcknowledgeMonitoringAlerts(System.Guid connectorId, System.DateTime utcBookmarkTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/AcknowledgeMonitoringAlertsForTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="failures")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] AcknowledgeMonitoringAlertsForTiers(System.Guid connectorId, System.DateTime utcBookmarkTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiers", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/AcknowledgeMonitoringAlertsForSpecificTiersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ac" +
            "knowledgeMonitoringAlertsForSpecificTiersInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="failures")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorTieredOperationFailure[] AcknowledgeMonitoringAlertsForSpecificTiers(System.Guid connectorId, System.DateTime utcBookmarkTime, string[] tieredManagementGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfiguration", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetGlobalConfigurationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tGlobalConfigurationUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorGlobalConfiguration GetGlobalConfiguration();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlerts", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/UpdateMonitoringAlertsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentOutOfRangeException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsArgumentOutOfRangeExceptionFault", Name="ArgumentOutOfRangeException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Up" +
            "dateMonitoringAlertsUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlertUpdateFailure[] UpdateMonitoringAlerts(System.Guid connectorId, string comments, Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] alertsToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIds", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertsByIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentNullException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsArgumentNullExceptionFault", Name="ArgumentNullException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertsByIdsUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.ConnectorFramework.ConnectorMonitoringAlert[] GetMonitoringAlertsByIds(System.Guid connectorId, System.Guid[] alertIds, string languageCodes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIds", ReplyAction="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramewor" +
            "k/GetMonitoringAlertHistoryByAlertIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.TimeoutException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsTimeoutExceptionFault", Name="TimeoutException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnauthorizedAccessMonitoringException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsUnauthorizedAccessMonitoringExceptionFault", Name="UnauthorizedAccessMonitoringException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServiceNotRunningException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsServiceNotRunningExceptionFault", Name="ServiceNotRunningException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownAuthorizationStoreException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsUnknownAuthorizationStoreExceptionFault", Name="UnknownAuthorizationStoreException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownDatabaseException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsUnknownDatabaseExceptionFault", Name="UnknownDatabaseException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.InvalidDatabaseDataException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsInvalidDatabaseDataExceptionFault", Name="InvalidDatabaseDataException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownChannelException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsUnknownChannelExceptionFault", Name="UnknownChannelException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ConnectorInvalidException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsConnectorInvalidExceptionFault", Name="ConnectorInvalidException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.InvalidOperationException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsInvalidOperationExceptionFault", Name="InvalidOperationException", Namespace="http://schemas.datacontract.org/2004/07/System")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.UnknownServiceException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsUnknownServiceExceptionFault", Name="UnknownServiceException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        [System.ServiceModel.FaultContractAttribute(typeof(Microsoft.EnterpriseManagement.Common.ServerDisconnectedException), Action="http://www.microsoft.com/EnterpriseManagement/ConnectorFramework/IConnectorFramework/Ge" +
            "tMonitoringAlertHistoryByAlertIdsServerDisconnectedExceptionFault", Name="ServerDisconnectedException", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.EnterpriseManagement.Common")]
        Microsoft.EnterpriseManagement.Monitoring.MonitoringAlertHistory[] GetMonitoringAlertHistoryByAlertIds(System.Guid connectorId, System.Guid[] alertIds);
    }
