namespace Evtaria.Modules.MOMConnector.MCFWebService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1064.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ConnectorServiceV2Soap", Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DiscoveryEvent))]
    public partial class ConnectorServiceV2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ConnectorServiceV2() {
            this.Url = "http://127.0.0.1:1271/ConnectorServiceV2.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/Setup", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid Setup(ForwardeeInfo forwardeeInfo, byte resolutionState) {
            object[] results = this.Invoke("Setup", new object[] {
                        forwardeeInfo,
                        resolutionState});
            return ((System.Guid)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/Initialize", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Initialize(System.Guid connectorId, DataChanges dataChanges) {
            this.Invoke("Initialize", new object[] {
                        connectorId,
                        dataChanges});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/Uninitialize", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Uninitialize(System.Guid connectorId, DataChanges dataChanges) {
            this.Invoke("Uninitialize", new object[] {
                        connectorId,
                        dataChanges});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/GetData", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Data GetData(System.Guid connectorId, DataChanges dataChanges, int maxCount) {
            object[] results = this.Invoke("GetData", new object[] {
                        connectorId,
                        dataChanges,
                        maxCount});
            return ((Data)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/AckData", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AckData(System.Guid connectorId, System.Guid[] ackIds) {
            this.Invoke("AckData", new object[] {
                        connectorId,
                        ackIds});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/GetGlobalConfig", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GlobalConfig GetGlobalConfig() {
            object[] results = this.Invoke("GetGlobalConfig", new object[0]);
            return ((GlobalConfig)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2/UpdateAlerts", RequestNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", ResponseNamespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UpdateAlertsResults UpdateAlerts(System.Guid connectorId, AlertUpdate[] alertUpdates, bool returnFailedUpdates) {
            object[] results = this.Invoke("UpdateAlerts", new object[] {
                        connectorId,
                        alertUpdates,
                        returnFailedUpdates});
            return ((UpdateAlertsResults)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.FlagsAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public enum DataChanges {
        
        /// <remarks/>
        None = 0,
        
        /// <remarks/>
        NewAlerts = 1,
        
        /// <remarks/>
        UpdatedAlerts = 2,
        
        /// <remarks/>
        NewDiscoveryEvents = 4,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public enum Severity {
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        Information,
        
        /// <remarks/>
        Warning,
        
        /// <remarks/>
        Error,
        
        /// <remarks/>
        CriticalError,
        
        /// <remarks/>
        SecurityIssue,
        
        /// <remarks/>
        ServiceUnavailable,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public enum ProblemState {
        
        /// <remarks/>
        Investigate,
        
        /// <remarks/>
        Inactive,
        
        /// <remarks/>
        Active,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class DiscoveryEvent {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class ForwardeeInfo {
        
        /// <remarks/>
        public string ForwardeeName { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class GlobalConfig {
        
        /// <remarks/>
        public string Version { get; set; }
        
        /// <remarks/>
        public ResolutionState[] ResolutionStates { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class ResolutionState {
        
        /// <remarks/>
        public byte Id { get; set; }
        
        /// <remarks/>
        public string Name { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class AlertUpdate {
        
        /// <remarks/>
        public System.Guid AlertId { get; set; }
        
        /// <remarks/>
        public string OwnerName { get; set; }
        
        /// <remarks/>
        public bool OwnerNameUseExisting { get; set; }
        
        /// <remarks/>
        public byte ResolutionState { get; set; }
        
        /// <remarks/>
        public bool ResolutionStateUseExisting { get; set; }
        
        /// <remarks/>
        public Severity Severity { get; set; }
        
        /// <remarks/>
        public bool SeverityUseExisting { get; set; }
        
        /// <remarks/>
        public string CustomField1 { get; set; }
        
        /// <remarks/>
        public bool CustomField1UseExisting { get; set; }
        
        /// <remarks/>
        public string CustomField2 { get; set; }
        
        /// <remarks/>
        public bool CustomField2UseExisting { get; set; }
        
        /// <remarks/>
        public string CustomField3 { get; set; }
        
        /// <remarks/>
        public bool CustomField3UseExisting { get; set; }
        
        /// <remarks/>
        public string CustomField4 { get; set; }
        
        /// <remarks/>
        public bool CustomField4UseExisting { get; set; }
        
        /// <remarks/>
        public string CustomField5 { get; set; }
        
        /// <remarks/>
        public bool CustomField5UseExisting { get; set; }
        
        /// <remarks/>
        public int RepeatCount { get; set; }
        
        /// <remarks/>
        public bool RepeatCountUseExisting { get; set; }
        
        /// <remarks/>
        public string LastModifiedBy { get; set; }
        
        /// <remarks/>
        public bool LastModifiedByUseExisting { get; set; }
        
        /// <remarks/>
        public string TicketId { get; set; }
        
        /// <remarks/>
        public bool TicketIdUseExisting { get; set; }
        
        /// <remarks/>
        public System.DateTime TimeOfFirstEvent { get; set; }
        
        /// <remarks/>
        public bool TimeOfFirstEventUseExisting { get; set; }
        
        /// <remarks/>
        public System.DateTime TimeOfLastEvent { get; set; }
        
        /// <remarks/>
        public bool TimeOfLastEventUseExisting { get; set; }
        
        /// <remarks/>
        public ProblemState ProblemState { get; set; }
        
        /// <remarks/>
        public bool ProblemStateUseExisting { get; set; }
        
        /// <remarks/>
        public AlertHistoryEntry[] AlertHistoryEntries { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class UpdateAlertsResults {
        
        /// <remarks/>
        public System.Guid[] UpdatedAlerts { get; set; }
        
        /// <remarks/>
        public FailedAlertUpdate[] FailedUpdatedAlerts { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public partial class FailedAlertUpdate {
        
        /// <remarks/>
        public System.Guid FailedAlertId { get; set; }
        
        /// <remarks/>
        public int AlertUpdateIndex { get; set; }
        
        /// <remarks/>
        public string Error { get; set; }
        
        /// <remarks/>
        public string ErrorDetail { get; set; }
    }
}
