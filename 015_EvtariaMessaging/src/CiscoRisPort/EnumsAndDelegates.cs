namespace Evtaria.Messaging.CiscoRisPort {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
        Unknown,
        
        /// <remarks/>
        [System.Xml.Serialization.SoapEnumAttribute("SIP Trunk")]
        SIPTrunk,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
    public enum CtiSelectAppBy {
        
        /// <remarks/>
        AppId,
        
        /// <remarks/>
        AppIpAddress,
        
        /// <remarks/>
        UserId,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.Xml.Serialization.SoapTypeAttribute(Namespace=@"http://schemas.cisco.com/ast/soap/")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void ExecuteCCMSQLStatementCompletedEventHandler(object sender, ExecuteCCMSQLStatementCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void GetServerInfoCompletedEventHandler(object sender, GetServerInfoCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void SelectCmDeviceCompletedEventHandler(object sender, SelectCmDeviceCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void SelectCmDeviceSIPCompletedEventHandler(object sender, SelectCmDeviceSIPCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public delegate void SelectCtiItemCompletedEventHandler(object sender, SelectCtiItemCompletedEventArgs e);
}
