namespace Evtaria.Modules.BMCRConnector.IncidentServiceInterface {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.Xml;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentServiceInterface")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.Serializable()]
    public enum EventStatusType {
        
        /// <remarks/>
        Open,
        
        /// <remarks/>
        Closed,
    }
}
