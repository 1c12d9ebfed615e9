namespace Evtaria.Modules.BMCRConnector.IncidentServiceInterface {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.Xml;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void Create_IncidentCompletedEventHandler(object sender, Create_IncidentCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void Add_WorkInfoCompletedEventHandler(object sender, Add_WorkInfoCompletedEventArgs e);
    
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
