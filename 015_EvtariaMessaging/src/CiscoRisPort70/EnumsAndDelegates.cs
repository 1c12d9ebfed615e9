namespace Evtaria.Messaging.CiscoRisPort70 {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum AttributeType {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Adminstrative,
        
        /// <remarks/>
        Signaling,
        
        /// <remarks/>
        AdministrativeAndSignaling,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum DeviceClass {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Phone,
        
        /// <remarks/>
        Gateway,
        
        /// <remarks/>
        H323,
        
        /// <remarks/>
        Cti,
        
        /// <remarks/>
        VoiceMail,
        
        /// <remarks/>
        MediaResources,
        
        /// <remarks/>
        [System.Xml.Serialization.SoapEnumAttribute("SIP Trunk")]
        SIPTrunk,
        
        /// <remarks/>
        HuntList,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum ProtocolType {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        SCCP,
        
        /// <remarks/>
        SIP,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum RisReturnCode {
        
        /// <remarks/>
        Ok,
        
        /// <remarks/>
        NotFound,
        
        /// <remarks/>
        InvalidRequest,
        
        /// <remarks/>
        InternalError,
        
        /// <remarks/>
        NodeNotResponding,
        
        /// <remarks/>
        InvalidNodeName,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CmSingleLineStatus {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Registered,
        
        /// <remarks/>
        UnRegistered,
        
        /// <remarks/>
        Rejected,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CmDevRegStat {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Registered,
        
        /// <remarks/>
        UnRegistered,
        
        /// <remarks/>
        Rejected,
        
        /// <remarks/>
        PartiallyRegistered,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CmDevHttpd {
        
        /// <remarks/>
        Yes,
        
        /// <remarks/>
        No,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum DeviceDownloadStatus {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Upgrading,
        
        /// <remarks/>
        Successful,
        
        /// <remarks/>
        Failed,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CtiSelectAppBy {
        
        /// <remarks/>
        AppId,
        
        /// <remarks/>
        AppIPV4Address,
        
        /// <remarks/>
        AppIPV6Address,
        
        /// <remarks/>
        UserId,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CtiMgrClass {
        
        /// <remarks/>
        Provider,
        
        /// <remarks/>
        Device,
        
        /// <remarks/>
        Line,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CtiStatus {
        
        /// <remarks/>
        Any,
        
        /// <remarks/>
        Open,
        
        /// <remarks/>
        Closed,
        
        /// <remarks/>
        OpenFailed,
        
        /// <remarks/>
        Unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum CmSelectBy {
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        IPV4Address,
        
        /// <remarks/>
        IPV6Address,
        
        /// <remarks/>
        DirNumber,
        
        /// <remarks/>
        Description,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public enum IPAddrType {
        
        /// <remarks/>
        ipv4,
        
        /// <remarks/>
        ipv6,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void SelectCmDeviceCompletedEventHandler(object sender, SelectCmDeviceCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void SelectCtiItemCompletedEventHandler(object sender, SelectCtiItemCompletedEventArgs e);
}
