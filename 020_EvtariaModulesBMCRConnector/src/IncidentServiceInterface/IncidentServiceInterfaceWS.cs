namespace Evtaria.Modules.BMCRConnector.IncidentServiceInterface {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Flag_Create_RequestType {
        
        /// <remarks/>
        Yes,
        
        /// <remarks/>
        No,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum ImpactType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1-Extensive/Widespread")]
        Item1ExtensiveWidespread,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2-Significant/Large")]
        Item2SignificantLarge,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3-Moderate/Limited")]
        Item3ModerateLimited,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4-Minor/Localized")]
        Item4MinorLocalized,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Incident_ForType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Impacted Component")]
        ImpactedComponent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Causal Component")]
        CausalComponent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Impacted and Causal Components")]
        ImpactedandCausalComponents,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Impacted and Causal Component-Optimized")]
        ImpactedandCausalComponentOptimized,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Causal Component-Optimized")]
        CausalComponentOptimized,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Incident_StatusType {
        
        /// <remarks/>
        New,
        
        /// <remarks/>
        Assigned,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("In Progress")]
        InProgress,
        
        /// <remarks/>
        Pending,
        
        /// <remarks/>
        Resolved,
        
        /// <remarks/>
        Closed,
        
        /// <remarks/>
        Cancelled,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Incident_Status_ReasonType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Infrastructure Change Created")]
        InfrastructureChangeCreated,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Local Site Action Required")]
        LocalSiteActionRequired,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Purchase Order Approval")]
        PurchaseOrderApproval,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Registration Approval")]
        RegistrationApproval,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Supplier Delivery")]
        SupplierDelivery,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Support Contact Hold")]
        SupportContactHold,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Third Party Vendor Action Reqd")]
        ThirdPartyVendorActionReqd,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Client Action Required")]
        ClientActionRequired,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Infrastructure Change")]
        InfrastructureChange,
        
        /// <remarks/>
        Request,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Future Enhancement")]
        FutureEnhancement,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Pending Original Incident")]
        PendingOriginalIncident,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Client Hold")]
        ClientHold,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Monitoring Incident")]
        MonitoringIncident,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Customer Follow-Up Required")]
        CustomerFollowUpRequired,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Temporary Corrective Action")]
        TemporaryCorrectiveAction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("No Further Action Required")]
        NoFurtherActionRequired,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resolved by Original Incident")]
        ResolvedbyOriginalIncident,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Automated Resolution Reported")]
        AutomatedResolutionReported,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("No longer a Causal CI")]
        NolongeraCausalCI,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Pending Causal Incident Resolution")]
        PendingCausalIncidentResolution,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resolved by Causal Incident")]
        ResolvedbyCausalIncident,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Incident_TypeType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("User Service Restoration")]
        UserServiceRestoration,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("User Service Request")]
        UserServiceRequest,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Infrastructure Restoration")]
        InfrastructureRestoration,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Infrastructure Event")]
        InfrastructureEvent,
    }
    

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Reported_SourceType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Direct Input")]
        DirectInput,
        
        /// <remarks/>
        Email,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("External Escalation")]
        ExternalEscalation,
        
        /// <remarks/>
        Fax,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Self Service")]
        SelfService,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Systems Management")]
        SystemsManagement,
        
        /// <remarks/>
        Phone,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Voice Mail")]
        VoiceMail,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Walk In")]
        WalkIn,
        
        /// <remarks/>
        Web,
        
        /// <remarks/>
        Other,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BMC Impact Manager Event")]
        BMCImpactManagerEvent,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum UrgencyType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1-Critical")]
        Item1Critical,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2-High")]
        Item2High,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3-Medium")]
        Item3Medium,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4-Low")]
        Item4Low,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Work_Info_SourceType {
        
        /// <remarks/>
        Email,
        
        /// <remarks/>
        Fax,
        
        /// <remarks/>
        Phone,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Voice Mail")]
        VoiceMail,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Walk In")]
        WalkIn,
        
        /// <remarks/>
        Pager,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("System Assignment")]
        SystemAssignment,
        
        /// <remarks/>
        Web,
        
        /// <remarks/>
        Other,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BMC Impact Manager Event")]
        BMCImpactManagerEvent,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Work_Info_TypeType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("----- Customer Inbound -----")]
        CustomerInbound,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Customer Communication")]
        CustomerCommunication,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Customer Follow-up")]
        CustomerFollowup,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Customer Status Update")]
        CustomerStatusUpdate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("----- Customer Outbound -----")]
        CustomerOutbound,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Closure Follow Up")]
        ClosureFollowUp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Detail Clarification")]
        DetailClarification,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("General Information")]
        GeneralInformation,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resolution Communications")]
        ResolutionCommunications,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Satisfaction Survey")]
        SatisfactionSurvey,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Status Update")]
        StatusUpdate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("----- General -----")]
        General,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Incident Task / Action")]
        IncidentTaskAction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Problem Script")]
        ProblemScript,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Working Log")]
        WorkingLog,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Email System")]
        EmailSystem,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Paging System")]
        PagingSystem,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("BMC Impact Manager Update")]
        BMCImpactManagerUpdate,
        
        /// <remarks/>
        Chat,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    public enum Work_Info_ViewAccessType {
        
        /// <remarks/>
        Internal,
        
        /// <remarks/>
        Public,
    }
}
