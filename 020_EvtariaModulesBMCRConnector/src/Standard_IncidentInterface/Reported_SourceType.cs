namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentInterface_WS")]
    public enum Reported_SourceType {
        
        [System.Xml.Serialization.XmlEnumAttribute("Direct Input")]
        DirectInput,
        
        Email,
        
        [System.Xml.Serialization.XmlEnumAttribute("External Escalation")]
        ExternalEscalation,
        
        Fax,
        
        [System.Xml.Serialization.XmlEnumAttribute("Self Service")]
        SelfService,
        
        [System.Xml.Serialization.XmlEnumAttribute("Systems Management")]
        SystemsManagement,
        
        Phone,
        
        [System.Xml.Serialization.XmlEnumAttribute("Voice Mail")]
        VoiceMail,
        
        [System.Xml.Serialization.XmlEnumAttribute("Walk In")]
        WalkIn,
        
        Web,
        
        Other,
        
        [System.Xml.Serialization.XmlEnumAttribute("BMC Impact Manager Event")]
        BMCImpactManagerEvent,
    }
}
