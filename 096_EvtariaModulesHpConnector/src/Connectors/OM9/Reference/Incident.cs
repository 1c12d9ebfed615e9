namespace Evtaria.Modules.HpConnector.Connectors.OM9.Reference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddAnnotationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public string AnnotationText;
        
        public AddAnnotationRequest() {
        }
        
        public AddAnnotationRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, string AnnotationText) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.AnnotationText = AnnotationText;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class UpdateAnnotationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public UpdateAnnotation UpdateAnnotation;
        
        public UpdateAnnotationRequest() {
        }
        
        public UpdateAnnotationRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.UpdateAnnotation UpdateAnnotation) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.UpdateAnnotation = UpdateAnnotation;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteAnnotationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public string AnnotationId;
        
        public DeleteAnnotationRequest() {
        }
        
        public DeleteAnnotationRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, string AnnotationId) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.AnnotationId = AnnotationId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SetCustomAttributeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public CustomAttribute CustomAttribute;
        
        public SetCustomAttributeRequest() {
        }
        
        public SetCustomAttributeRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, CustomAttribute CustomAttribute) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.CustomAttribute = CustomAttribute;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteCustomAttributeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public string CustomAttributeKey;
        
        public DeleteCustomAttributeRequest() {
        }
        
        public DeleteCustomAttributeRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, string CustomAttributeKey) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.CustomAttributeKey = CustomAttributeKey;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CloseManyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("id", IsNullable=false)]
        public string[] IncidentIDs;
        
        public CloseManyRequest() {
        }
        
        public CloseManyRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            this.ResourceURI = ResourceURI;
            this.OperationTimeout = OperationTimeout;
            this.IncidentIDs = IncidentIDs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReopenManyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("id", IsNullable=false)]
        public string[] IncidentIDs;
        
        public ReopenManyRequest() {
        }
        
        public ReopenManyRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            this.ResourceURI = ResourceURI;
            this.OperationTimeout = OperationTimeout;
            this.IncidentIDs = IncidentIDs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class StartActionRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public ActionType ActionType;
        
        public StartActionRequest() {
        }
        
        public StartActionRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, ActionType ActionType) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.ActionType = ActionType;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class StopActionRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public ActionType ActionType;
        
        public StopActionRequest() {
        }
        
        public StopActionRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout, ActionType ActionType) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.ActionType = ActionType;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetInstructionTextRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout;
        
        public GetInstructionTextRequest() {
        }
        
        public GetInstructionTextRequest(Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM9.Reference.attributableDuration OperationTimeout) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
        }
    }
}
