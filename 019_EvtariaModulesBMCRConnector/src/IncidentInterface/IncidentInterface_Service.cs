using System;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Evtaria.Modules.BMCRConnector.IncidentInterface
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1085.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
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
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1085.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
public enum Status_ReasonType {
    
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
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Business Case Rejected")]
    BusinessCaseRejected,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
public enum VIPType {
    
    /// <remarks/>
    Yes,
    
    /// <remarks/>
    No,
}

}
