using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Evtaria.Modules.BMCRConnector.IncidentInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1085.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
    public enum PriorityType
    {

        /// <remarks/>
        Critical,

        /// <remarks/>
        High,

        /// <remarks/>
        Medium,

        /// <remarks/>
        Low,
    }
}
