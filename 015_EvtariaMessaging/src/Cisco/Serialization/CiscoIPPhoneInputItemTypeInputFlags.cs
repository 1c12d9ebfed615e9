using System;
using System.Xml;
using System.Xml.Serialization;

namespace Evtaria.Messaging.Cisco.Serialization
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum CiscoIPPhoneInputItemTypeInputFlags
    {
        /// <remarks/>
        A,
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        N,
        
        /// <remarks/>
        E,
        
        /// <remarks/>
        U,
        
        /// <remarks/>
        L,
        
        /// <remarks/>
        AP,
        
        /// <remarks/>
        TP,
        
        /// <remarks/>
        NP,
        
        /// <remarks/>
        EP,
        
        /// <remarks/>
        UP,
        
        /// <remarks/>
        LP,
        
        /// <remarks/>
        PA,
        
        /// <remarks/>
        PT,
        
        /// <remarks/>
        PN,
        
        /// <remarks/>
        PE,
        
        /// <remarks/>
        PU,
        
        /// <remarks/>
        PL,
    }
}
