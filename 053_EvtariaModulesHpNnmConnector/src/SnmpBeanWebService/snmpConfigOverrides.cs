namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(snmpConfigResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(snmpConfigOverrides))]
    public class snmpConfig {
        
        private string managementAddressField;
        
        private int msTimeoutField;
        
        private bool msTimeoutFieldSpecified;
        
        private int retriesField;
        
        private bool retriesFieldSpecified;
        
        private int snmpPortField;
        
        private bool snmpPortFieldSpecified;
        
        private string snmpProxyAddressField;
        
        private int snmpProxyPortField;
        
        private bool snmpProxyPortFieldSpecified;
        
        private bool snmpProxyTargetVarbindEnabledField;
        
        private bool snmpProxyTargetVarbindEnabledFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string managementAddress {
            get {
                return this.managementAddressField;
            }
            set {
                this.managementAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int msTimeout {
            get {
                return this.msTimeoutField;
            }
            set {
                this.msTimeoutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool msTimeoutSpecified {
            get {
                return this.msTimeoutFieldSpecified;
            }
            set {
                this.msTimeoutFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int retries {
            get {
                return this.retriesField;
            }
            set {
                this.retriesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool retriesSpecified {
            get {
                return this.retriesFieldSpecified;
            }
            set {
                this.retriesFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int snmpPort {
            get {
                return this.snmpPortField;
            }
            set {
                this.snmpPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool snmpPortSpecified {
            get {
                return this.snmpPortFieldSpecified;
            }
            set {
                this.snmpPortFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string snmpProxyAddress {
            get {
                return this.snmpProxyAddressField;
            }
            set {
                this.snmpProxyAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int snmpProxyPort {
            get {
                return this.snmpProxyPortField;
            }
            set {
                this.snmpProxyPortField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool snmpProxyPortSpecified {
            get {
                return this.snmpProxyPortFieldSpecified;
            }
            set {
                this.snmpProxyPortFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool snmpProxyTargetVarbindEnabled {
            get {
                return this.snmpProxyTargetVarbindEnabledField;
            }
            set {
                this.snmpProxyTargetVarbindEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool snmpProxyTargetVarbindEnabledSpecified {
            get {
                return this.snmpProxyTargetVarbindEnabledFieldSpecified;
            }
            set {
                this.snmpProxyTargetVarbindEnabledFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpConfigOverrides : snmpConfig {
        
        private int snmpVersionField;
        
        private bool snmpVersionFieldSpecified;
        
        private string v2ReadCommunityStringField;
        
        private string v2WriteCommunityStringField;
        
        private snmpConfigV3 v3ConfigField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int snmpVersion {
            get {
                return this.snmpVersionField;
            }
            set {
                this.snmpVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool snmpVersionSpecified {
            get {
                return this.snmpVersionFieldSpecified;
            }
            set {
                this.snmpVersionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string v2ReadCommunityString {
            get {
                return this.v2ReadCommunityStringField;
            }
            set {
                this.v2ReadCommunityStringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string v2WriteCommunityString {
            get {
                return this.v2WriteCommunityStringField;
            }
            set {
                this.v2WriteCommunityStringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public snmpConfigV3 v3Config {
            get {
                return this.v3ConfigField;
            }
            set {
                this.v3ConfigField = value;
            }
        }
    }
}
