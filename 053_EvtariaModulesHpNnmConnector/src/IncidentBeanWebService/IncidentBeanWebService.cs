namespace Evtaria.Modules.HpNnmConnector.IncidentBeanWebService {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public enum nature {
        
        /// <remarks/>
        ROOTCAUSE,
        
        /// <remarks/>
        SECONDARYROOTCAUSE,
        
        /// <remarks/>
        SYMPTOM,
        
        /// <remarks/>
        SERVICEIMPACT,
        
        /// <remarks/>
        STREAMCORRELATION,
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        INFO,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public enum correlationType {
        
        /// <remarks/>
        APA,
        
        /// <remarks/>
        IMPACT,
        
        /// <remarks/>
        DEDUP,
        
        /// <remarks/>
        RATE,
        
        /// <remarks/>
        PAIRWISE,
        
        /// <remarks/>
        CUSTOM,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public enum @operator {
        
        /// <remarks/>
        EQ,
        
        /// <remarks/>
        NE,
        
        /// <remarks/>
        LT,
        
        /// <remarks/>
        GT,
        
        /// <remarks/>
        LE,
        
        /// <remarks/>
        GE,
        
        /// <remarks/>
        LIKE,
        
        /// <remarks/>
        NOT_IN,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public enum booleanOperator {
        
        /// <remarks/>
        AND,
        
        /// <remarks/>
        OR,
        
        /// <remarks/>
        NOT,
        
        /// <remarks/>
        EXISTS,
        
        /// <remarks/>
        NOT_EXISTS,
    }
}
