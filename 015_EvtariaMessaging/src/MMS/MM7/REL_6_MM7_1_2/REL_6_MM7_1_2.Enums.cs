#pragma warning disable 1591

namespace Evtaria.Messaging.MMS.MM7.REL_6_MM7_1_2 {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum mmReadStatusType {
        
        /// <remarks/>
        Indeterminate,
        
        /// <remarks/>
        Read,
        
        /// <remarks/>
        Deleted,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum mmDeliveryStatusType {
        
        /// <remarks/>
        Expired,
        
        /// <remarks/>
        Retrieved,
        
        /// <remarks/>
        Rejected,
        
        /// <remarks/>
        Indeterminate,
        
        /// <remarks/>
        Forwarded,
        
        /// <remarks/>
        Unrecognised,
        
        /// <remarks/>
        Deferred,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum MMStatusExtensionType {
        
        /// <remarks/>
        RejectionByMMSRecipient,
        
        /// <remarks/>
        RejectionByOtherRS,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum priorityType {
        Normal,
        High,
        Low,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum versionType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("6.5.0")]
        Item650,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("6.4.0")]
        Item640,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("6.3.0")]
        Item630,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.10.0")]
        Item5100,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.8.0")]
        Item580,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.6.0")]
        Item560,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.5.0")]
        Item550,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.3.0")]
        Item530,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum chargedPartyType {
        
        /// <remarks/>
        Sender,
        
        /// <remarks/>
        Recipient,
        
        /// <remarks/>
        Both,
        
        /// <remarks/>
        Neither,
        
        /// <remarks/>
        ThirdParty,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum addressCodingType {
        
        /// <remarks/>
        encrypted,
        
        /// <remarks/>
        obfuscated,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public enum messageClassType {
        Personal,
        Informational,
        Advertisement,
        Auto,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        /// <remarks/>
        Bcc,
        
        /// <remarks/>
        Cc,
        
        /// <remarks/>
        To,
    }
}

#pragma warning restore 1591
