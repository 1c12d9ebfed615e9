using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Evtaria.Modules.BMCRConnector.IncidentInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1085.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
    public enum Service_TypeType
    {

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

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Security Incident")]
        SecurityIncident,
    }
}
