namespace Evtaria.Modules.HpConnector.Connectors.OM8.Reference {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter")]
    public enum KeywordOperators {
        
        /// <remarks/>
        exactly,
        
        /// <remarks/>
        contains,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd", IncludeInSchema=false)]
    public enum ItemChoiceType {
        
        /// <remarks/>
        EPRInvalid,
        
        /// <remarks/>
        EPRUnknown,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("http://schemas.xmlsoap.org/ws/2004/08/addressing:EndpointReference")]
        EndpointReference,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.hp.com/ism/ServiceOperation/IncidentManagement/1/Incident", ConfigurationName="IncidentAccess")]
    public interface IncidentAccess {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/ism/ServiceOperation/Common/1/Close", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        CloseResponse Close(CloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/ism/ServiceOperation/Common/1/Reopen", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        ReopenResponse Reopen(ReopenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Get", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        GetResponse Get(GetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Put", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        PutResponse Put(PutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Create", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        CreateResponse Create(CreateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Delete", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        DeleteResponse Delete(DeleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Enumerate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        EnumerateOpResponse EnumerateOp(EnumerateOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Pull", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        PullOpResponse PullOp(PullOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Release", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        ReleaseOpResponse ReleaseOp(ReleaseOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Subscribe", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        SubscribeOpResponse SubscribeOp(SubscribeOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Renew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        RenewOpResponse RenewOp(RenewOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Unsubscribe", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        UnsubscribeOpResponse UnsubscribeOp(UnsubscribeOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/OwnMa" +
            "ny", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        OwnManyResponse OwnMany(OwnManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Disow" +
            "nMany", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        DisownManyResponse DisownMany(DisownManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/GetA" +
            "nnotations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        GetAnnotationsResponse GetAnnotations(GetAnnotationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/AddA" +
            "nnotation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        AddAnnotationResponse AddAnnotation(AddAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Updat" +
            "eAnnotation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        UpdateAnnotationResponse UpdateAnnotation(UpdateAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Delet" +
            "eAnnotation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        DeleteAnnotationResponse DeleteAnnotation(DeleteAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/SetCu" +
            "stomAttribute", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        SetCustomAttributeResponse SetCustomAttribute(SetCustomAttributeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Delet" +
            "eCustomAttribute", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        DeleteCustomAttributeResponse DeleteCustomAttribute(DeleteCustomAttributeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Close" +
            "Many", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        CloseManyResponse CloseMany(CloseManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Reope" +
            "nMany", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        ReopenManyResponse ReopenMany(ReopenManyRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface IncidentAccessCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/SubscriptionEnd")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        void SubscriptionEndOp(SubscriptionEndOp request);
    }
}
