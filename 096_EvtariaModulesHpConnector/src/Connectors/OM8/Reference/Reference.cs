namespace Evtaria.Modules.HpConnector.Connectors.OM8.Reference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident")]
    public enum ActionStatus {
        
        /// <remarks/>
        notAvailable,
        
        /// <remarks/>
        available,
        
        /// <remarks/>
        running,
        
        /// <remarks/>
        succeeded,
        
        /// <remarks/>
        failed,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter" +
        "")]
    public enum DateOperators {
        
        /// <remarks/>
        to,
        
        /// <remarks/>
        from,
        
        /// <remarks/>
        at,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident")]
    public enum EscalationStatus {
        
        /// <remarks/>
        notEscalated,
        
        /// <remarks/>
        escalationReceived,
        
        /// <remarks/>
        escalationSent,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SetCustomAttributeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CustomAttribute1 CustomAttribute;
        
        public SetCustomAttributeRequest() {
        }
        
        public SetCustomAttributeRequest(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CustomAttribute1 CustomAttribute) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.CustomAttribute = CustomAttribute;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SetCustomAttributeResponse {
        
        public SetCustomAttributeResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteCustomAttributeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        public string CustomAttributeKey;
        
        public DeleteCustomAttributeRequest() {
        }
        
        public DeleteCustomAttributeRequest(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string CustomAttributeKey) {
            this.ResourceURI = ResourceURI;
            this.SelectorSet = SelectorSet;
            this.OperationTimeout = OperationTimeout;
            this.CustomAttributeKey = CustomAttributeKey;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class DeleteCustomAttributeResponse {
        
        public DeleteCustomAttributeResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CloseManyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("id", IsNullable=false)]
        public string[] IncidentIDs;
        
        public CloseManyRequest() {
        }
        
        public CloseManyRequest(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            this.ResourceURI = ResourceURI;
            this.OperationTimeout = OperationTimeout;
            this.IncidentIDs = IncidentIDs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CloseManyResponse {
        
        public CloseManyResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReopenManyRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd")]
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("id", IsNullable=false)]
        public string[] IncidentIDs;
        
        public ReopenManyRequest() {
        }
        
        public ReopenManyRequest(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            this.ResourceURI = ResourceURI;
            this.OperationTimeout = OperationTimeout;
            this.IncidentIDs = IncidentIDs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ReopenManyResponse {
        
        public ReopenManyResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class IncidentAccessClient : System.ServiceModel.ClientBase<Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess>, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess {
        
        public IncidentAccessClient() {
        }
        
        public IncidentAccessClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IncidentAccessClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IncidentAccessClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IncidentAccessClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.Close(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseRequest request) {
            return base.Channel.Close(request);
        }
        
        public void Close(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).Close(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.Reopen(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenRequest request) {
            return base.Channel.Reopen(request);
        }
        
        public void Reopen(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).Reopen(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.Get(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetRequest request) {
            return base.Channel.Get(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Incident Get(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).Get(inValue);
            return retVal.Incident;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PutResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.Put(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PutRequest request) {
            return base.Channel.Put(request);
        }
        
        public void Put(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, ref Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Incident Incident) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PutRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PutRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Incident = Incident;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PutResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).Put(inValue);
            Incident = retVal.Incident;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CreateResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.Create(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CreateRequest request) {
            return base.Channel.Create(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EndpointReferenceType Create(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Incident Incident) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CreateRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CreateRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Incident = Incident;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CreateResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).Create(inValue);
            return retVal.ResourceCreated;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.Delete(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteRequest request) {
            return base.Channel.Delete(request);
        }
        
        public void Delete(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).Delete(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EnumerateOpResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.EnumerateOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EnumerateOpRequest request) {
            return base.Channel.EnumerateOp(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EnumerateResponse EnumerateOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Enumerate Enumerate) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EnumerateOpRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EnumerateOpRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Enumerate = Enumerate;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.EnumerateOpResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).EnumerateOp(inValue);
            return retVal.EnumerateResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PullOpResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.PullOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PullOpRequest request) {
            return base.Channel.PullOp(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PullResponse PullOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Pull Pull) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PullOpRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PullOpRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Pull = Pull;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.PullOpResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).PullOp(inValue);
            return retVal.PullResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReleaseOpResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.ReleaseOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReleaseOpRequest request) {
            return base.Channel.ReleaseOp(request);
        }
        
        public void ReleaseOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Release Release) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReleaseOpRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReleaseOpRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Release = Release;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReleaseOpResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).ReleaseOp(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SubscribeOpResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.SubscribeOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SubscribeOpRequest request) {
            return base.Channel.SubscribeOp(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SubscribeResponse SubscribeOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Subscribe Subscribe) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SubscribeOpRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SubscribeOpRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Subscribe = Subscribe;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SubscribeOpResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).SubscribeOp(inValue);
            return retVal.SubscribeResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.RenewOpResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.RenewOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.RenewOpRequest request) {
            return base.Channel.RenewOp(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.RenewResponse RenewOp(string Identifier, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Renew Renew) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.RenewOpRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.RenewOpRequest();
            inValue.Identifier = Identifier;
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Renew = Renew;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.RenewOpResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).RenewOp(inValue);
            return retVal.RenewResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UnsubscribeOpResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.UnsubscribeOp(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UnsubscribeOpRequest request) {
            return base.Channel.UnsubscribeOp(request);
        }
        
        public void UnsubscribeOp(string Identifier, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Unsubscribe Unsubscribe) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UnsubscribeOpRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UnsubscribeOpRequest();
            inValue.Identifier = Identifier;
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.Unsubscribe = Unsubscribe;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UnsubscribeOpResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).UnsubscribeOp(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.OwnManyResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.OwnMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.OwnManyRequest request) {
            return base.Channel.OwnMany(request);
        }
        
        public void OwnMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.OwnManyRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.OwnManyRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.IncidentIDs = IncidentIDs;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.OwnManyResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).OwnMany(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DisownManyResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.DisownMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DisownManyRequest request) {
            return base.Channel.DisownMany(request);
        }
        
        public void DisownMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DisownManyRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DisownManyRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.IncidentIDs = IncidentIDs;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DisownManyResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).DisownMany(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetAnnotationsResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.GetAnnotations(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetAnnotationsRequest request) {
            return base.Channel.GetAnnotations(request);
        }
        
        public Evtaria.Modules.HpConnector.Connectors.OM8.Reference.Annotation[] GetAnnotations(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetAnnotationsRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetAnnotationsRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.GetAnnotationsResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).GetAnnotations(inValue);
            return retVal.Annotations;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.AddAnnotationResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.AddAnnotation(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.AddAnnotationRequest request) {
            return base.Channel.AddAnnotation(request);
        }
        
        public string AddAnnotation(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string AnnotationText) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.AddAnnotationRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.AddAnnotationRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.AnnotationText = AnnotationText;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.AddAnnotationResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).AddAnnotation(inValue);
            return retVal.AnnotationId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UpdateAnnotationResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.UpdateAnnotation(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UpdateAnnotationRequest request) {
            return base.Channel.UpdateAnnotation(request);
        }
        
        public void UpdateAnnotation(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UpdateAnnotation UpdateAnnotation1) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UpdateAnnotationRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UpdateAnnotationRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.UpdateAnnotation = UpdateAnnotation1;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.UpdateAnnotationResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).UpdateAnnotation(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteAnnotationResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.DeleteAnnotation(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteAnnotationRequest request) {
            return base.Channel.DeleteAnnotation(request);
        }
        
        public void DeleteAnnotation(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string AnnotationId) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteAnnotationRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteAnnotationRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.AnnotationId = AnnotationId;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteAnnotationResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).DeleteAnnotation(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SetCustomAttributeResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.SetCustomAttribute(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SetCustomAttributeRequest request) {
            return base.Channel.SetCustomAttribute(request);
        }
        
        public void SetCustomAttribute(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CustomAttribute1 CustomAttribute) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SetCustomAttributeRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SetCustomAttributeRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.CustomAttribute = CustomAttribute;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SetCustomAttributeResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).SetCustomAttribute(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteCustomAttributeResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.DeleteCustomAttribute(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteCustomAttributeRequest request) {
            return base.Channel.DeleteCustomAttribute(request);
        }
        
        public void DeleteCustomAttribute(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.SelectorSetType SelectorSet, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string CustomAttributeKey) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteCustomAttributeRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteCustomAttributeRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.SelectorSet = SelectorSet;
            inValue.OperationTimeout = OperationTimeout;
            inValue.CustomAttributeKey = CustomAttributeKey;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.DeleteCustomAttributeResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).DeleteCustomAttribute(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseManyResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.CloseMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseManyRequest request) {
            return base.Channel.CloseMany(request);
        }
        
        public void CloseMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseManyRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseManyRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.IncidentIDs = IncidentIDs;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.CloseManyResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).CloseMany(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenManyResponse Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess.ReopenMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenManyRequest request) {
            return base.Channel.ReopenMany(request);
        }
        
        public void ReopenMany(Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableURI ResourceURI, Evtaria.Modules.HpConnector.Connectors.OM8.Reference.attributableDuration OperationTimeout, string[] IncidentIDs) {
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenManyRequest inValue = new Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenManyRequest();
            inValue.ResourceURI = ResourceURI;
            inValue.OperationTimeout = OperationTimeout;
            inValue.IncidentIDs = IncidentIDs;
            Evtaria.Modules.HpConnector.Connectors.OM8.Reference.ReopenManyResponse retVal = ((Evtaria.Modules.HpConnector.Connectors.OM8.Reference.IncidentAccess)(this)).ReopenMany(inValue);
        }
    }
}
