namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentInterface_WS")]
    public enum Work_Info_View_AccessType {
        
        Internal,
        
        Public,
    }
}
