namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentInterface_WS")]
    public enum UrgencyType {
        
        [System.Xml.Serialization.XmlEnumAttribute("1-Critical")]
        Item1Critical,
        
        [System.Xml.Serialization.XmlEnumAttribute("2-High")]
        Item2High,
        
        [System.Xml.Serialization.XmlEnumAttribute("3-Medium")]
        Item3Medium,
        
        [System.Xml.Serialization.XmlEnumAttribute("4-Low")]
        Item4Low,
    }
}
