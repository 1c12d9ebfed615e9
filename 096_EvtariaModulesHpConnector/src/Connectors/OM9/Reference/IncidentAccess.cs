namespace Evtaria.Modules.HpConnector.Connectors.OM9.Reference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.hp.com/ism/ServiceOperation/IncidentManagement/1/Incident", ConfigurationName="IncidentAccess", CallbackContract=typeof(IncidentAccessCallback))]
    public interface IncidentAccess {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/ism/ServiceOperation/Common/1/Close", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        CloseResponse Close(CloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/ism/ServiceOperation/Common/1/Close", ReplyAction="*")]
        System.Threading.Tasks.Task<CloseResponse> CloseAsync(CloseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/ism/ServiceOperation/Common/1/Reopen", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        ReopenResponse Reopen(ReopenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/ism/ServiceOperation/Common/1/Reopen", ReplyAction="*")]
        System.Threading.Tasks.Task<ReopenResponse> ReopenAsync(ReopenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Get", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        GetResponse Get(GetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Get", ReplyAction="*")]
        System.Threading.Tasks.Task<GetResponse> GetAsync(GetRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Put", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        PutResponse Put(PutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Put", ReplyAction="*")]
        System.Threading.Tasks.Task<PutResponse> PutAsync(PutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Create", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        CreateResponse Create(CreateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Create", ReplyAction="*")]
        System.Threading.Tasks.Task<CreateResponse> CreateAsync(CreateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Delete", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        DeleteResponse Delete(DeleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/transfer/Delete", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteResponse> DeleteAsync(DeleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Enumerate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        EnumerateOpResponse EnumerateOp(EnumerateOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Enumerate", ReplyAction="*")]
        System.Threading.Tasks.Task<EnumerateOpResponse> EnumerateOpAsync(EnumerateOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Pull", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        PullOpResponse PullOp(PullOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Pull", ReplyAction="*")]
        System.Threading.Tasks.Task<PullOpResponse> PullOpAsync(PullOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Release", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        ReleaseOpResponse ReleaseOp(ReleaseOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/09/enumeration/Release", ReplyAction="*")]
        System.Threading.Tasks.Task<ReleaseOpResponse> ReleaseOpAsync(ReleaseOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Subscribe", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        SubscribeOpResponse SubscribeOp(SubscribeOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Subscribe", ReplyAction="*")]
        System.Threading.Tasks.Task<SubscribeOpResponse> SubscribeOpAsync(SubscribeOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Renew", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        RenewOpResponse RenewOp(RenewOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Renew", ReplyAction="*")]
        System.Threading.Tasks.Task<RenewOpResponse> RenewOpAsync(RenewOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Unsubscribe", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        UnsubscribeOpResponse UnsubscribeOp(UnsubscribeOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.xmlsoap.org/ws/2004/08/eventing/Unsubscribe", ReplyAction="*")]
        System.Threading.Tasks.Task<UnsubscribeOpResponse> UnsubscribeOpAsync(UnsubscribeOpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/OwnMany" +
            "", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        OwnManyResponse OwnMany(OwnManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/OwnMany" +
            "", ReplyAction="*")]
        System.Threading.Tasks.Task<OwnManyResponse> OwnManyAsync(OwnManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Disown" +
            "Many", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        DisownManyResponse DisownMany(DisownManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/Disown" +
            "Many", ReplyAction="*")]
        System.Threading.Tasks.Task<DisownManyResponse> DisownManyAsync(DisownManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/GetAnnot" +
            "ations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        GetAnnotationsResponse GetAnnotations(GetAnnotationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/GetAnnot" +
            "ations", ReplyAction="*")]
        System.Threading.Tasks.Task<GetAnnotationsResponse> GetAnnotationsAsync(GetAnnotationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/AddAnno" +
            "tation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        AddAnnotationResponse AddAnnotation(AddAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/AddAnno" +
            "tation", ReplyAction="*")]
        System.Threading.Tasks.Task<AddAnnotationResponse> AddAnnotationAsync(AddAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/UpdateAnn" +
            "otation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        UpdateAnnotationResponse UpdateAnnotation(UpdateAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/UpdateAnn" +
            "otation", ReplyAction="*")]
        System.Threading.Tasks.Task<UpdateAnnotationResponse> UpdateAnnotationAsync(UpdateAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/DeleteAn" +
            "notation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        DeleteAnnotationResponse DeleteAnnotation(DeleteAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/DeleteAn" +
            "notation", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteAnnotationResponse> DeleteAnnotationAsync(DeleteAnnotationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/SetCustom" +
            "Attribute", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        SetCustomAttributeResponse SetCustomAttribute(SetCustomAttributeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/SetCustom" +
            "Attribute", ReplyAction="*")]
        System.Threading.Tasks.Task<SetCustomAttributeResponse> SetCustomAttributeAsync(SetCustomAttributeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/DeleteCu" +
            "stomAttribute", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        DeleteCustomAttributeResponse DeleteCustomAttribute(DeleteCustomAttributeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/DeleteCu" +
            "stomAttribute", ReplyAction="*")]
        System.Threading.Tasks.Task<DeleteCustomAttributeResponse> DeleteCustomAttributeAsync(DeleteCustomAttributeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/CloseMa" +
            "ny", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        CloseManyResponse CloseMany(CloseManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/CloseMa" +
            "ny", ReplyAction="*")]
        System.Threading.Tasks.Task<CloseManyResponse> CloseManyAsync(CloseManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/ReopenMa" +
            "ny", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        ReopenManyResponse ReopenMany(ReopenManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/ReopenMa" +
            "ny", ReplyAction="*")]
        System.Threading.Tasks.Task<ReopenManyResponse> ReopenManyAsync(ReopenManyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/StartAct" +
            "ion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        StartActionResponse StartAction(StartActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/StartAct" +
            "ion", ReplyAction="*")]
        System.Threading.Tasks.Task<StartActionResponse> StartActionAsync(StartActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/StopActio" +
            "n", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        StopActionResponse StopAction(StopActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/StopActio" +
            "n", ReplyAction="*")]
        System.Threading.Tasks.Task<StopActionResponse> StopActionAsync(StopActionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/GetInstr" +
            "uctionText", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEventingFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IncidentEnumerationFilter))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(EventsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(attributableAny))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(anyListType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestedEPRType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WorkItemBase))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CreateResponseType))]
        GetInstructionTextResponse GetInstructionText(GetInstructionTextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/Incident/GetInstr" +
            "uctionText", ReplyAction="*")]
        System.Threading.Tasks.Task<GetInstructionTextResponse> GetInstructionTextAsync(GetInstructionTextRequest request);
    }
}
