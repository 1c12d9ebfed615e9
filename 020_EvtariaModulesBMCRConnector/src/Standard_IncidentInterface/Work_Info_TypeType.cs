namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentInterface_WS")]
    public enum Work_Info_TypeType {
        
        [System.Xml.Serialization.XmlEnumAttribute("----- Customer Inbound -----")]
        CustomerInbound,
        
        [System.Xml.Serialization.XmlEnumAttribute("Customer Communication")]
        CustomerCommunication,
        
        [System.Xml.Serialization.XmlEnumAttribute("Customer Follow-up")]
        CustomerFollowup,
        
        [System.Xml.Serialization.XmlEnumAttribute("Customer Status Update")]
        CustomerStatusUpdate,
        
        [System.Xml.Serialization.XmlEnumAttribute("----- Customer Outbound -----")]
        CustomerOutbound,
        
        [System.Xml.Serialization.XmlEnumAttribute("Closure Follow Up")]
        ClosureFollowUp,
        
        [System.Xml.Serialization.XmlEnumAttribute("Detail Clarification")]
        DetailClarification,
        
        [System.Xml.Serialization.XmlEnumAttribute("General Information")]
        GeneralInformation,
        
        [System.Xml.Serialization.XmlEnumAttribute("Resolution Communications")]
        ResolutionCommunications,
        
        [System.Xml.Serialization.XmlEnumAttribute("Satisfaction Survey")]
        SatisfactionSurvey,
        
        [System.Xml.Serialization.XmlEnumAttribute("Status Update")]
        StatusUpdate,
        
        [System.Xml.Serialization.XmlEnumAttribute("----- General -----")]
        General,
        
        [System.Xml.Serialization.XmlEnumAttribute("Incident Task / Action")]
        IncidentTaskAction,
        
        [System.Xml.Serialization.XmlEnumAttribute("Problem Script")]
        ProblemScript,
        
        [System.Xml.Serialization.XmlEnumAttribute("Working Log")]
        WorkingLog,
        
        [System.Xml.Serialization.XmlEnumAttribute("Email System")]
        EmailSystem,
        
        [System.Xml.Serialization.XmlEnumAttribute("Paging System")]
        PagingSystem,
        
        [System.Xml.Serialization.XmlEnumAttribute("BMC Impact Manager Update")]
        BMCImpactManagerUpdate,
        
        Chat,
        
        [System.Xml.Serialization.XmlEnumAttribute("----- Vendor -----")]
        Vendor,
        
        [System.Xml.Serialization.XmlEnumAttribute("Vendor Communication")]
        VendorCommunication,
    }
}
