namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentInterface_WS")]
    public enum Service_TypeType {
        
        [System.Xml.Serialization.XmlEnumAttribute("User Service Restoration")]
        UserServiceRestoration,
        
        [System.Xml.Serialization.XmlEnumAttribute("User Service Request")]
        UserServiceRequest,
        
        [System.Xml.Serialization.XmlEnumAttribute("Infrastructure Restoration")]
        InfrastructureRestoration,
        
        [System.Xml.Serialization.XmlEnumAttribute("Infrastructure Event")]
        InfrastructureEvent,
        
        [System.Xml.Serialization.XmlEnumAttribute("Security Incident")]
        SecurityIncident,
    }
}
