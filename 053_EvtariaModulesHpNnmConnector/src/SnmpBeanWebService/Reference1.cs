namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpConfigResponse : snmpConfig {
        
        private snmpConfigActive activeConfigField;
        
        private string hostnameField;
        
        private string nodeIDField;
        
        private bool snmpSupportedField;
        
        private snmpConfigV2 v2ConfigField;
        
        private snmpConfigV3[] v3ConfigField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public snmpConfigActive activeConfig {
            get {
                return this.activeConfigField;
            }
            set {
                this.activeConfigField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string hostname {
            get {
                return this.hostnameField;
            }
            set {
                this.hostnameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string nodeID {
            get {
                return this.nodeIDField;
            }
            set {
                this.nodeIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool snmpSupported {
            get {
                return this.snmpSupportedField;
            }
            set {
                this.snmpSupportedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public snmpConfigV2 v2Config {
            get {
                return this.v2ConfigField;
            }
            set {
                this.v2ConfigField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("v3Config", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public snmpConfigV3[] v3Config {
            get {
                return this.v3ConfigField;
            }
            set {
                this.v3ConfigField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpConfigActive {
        
        private string managementAddressField;
        
        private string snmpVersionField;
        
        private string v2ReadCommunityStringField;
        
        private snmpConfigV3 v3ConfigField;
        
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
        public string snmpVersion {
            get {
                return this.snmpVersionField;
            }
            set {
                this.snmpVersionField = value;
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
        public snmpConfigV3 v3Config {
            get {
                return this.v3ConfigField;
            }
            set {
                this.v3ConfigField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpConfigV3 {
        
        private string authPassphraseField;
        
        private string authProtocolField;
        
        private string contextNameField;
        
        private string privPassphraseField;
        
        private string privProtocolField;
        
        private string userNameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string authPassphrase {
            get {
                return this.authPassphraseField;
            }
            set {
                this.authPassphraseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string authProtocol {
            get {
                return this.authProtocolField;
            }
            set {
                this.authProtocolField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string contextName {
            get {
                return this.contextNameField;
            }
            set {
                this.contextNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string privPassphrase {
            get {
                return this.privPassphraseField;
            }
            set {
                this.privPassphraseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string privProtocol {
            get {
                return this.privProtocolField;
            }
            set {
                this.privProtocolField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class varBindResponse {
        
        private string mnemonicField;
        
        private string nameField;
        
        private string typeField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string mnemonic {
            get {
                return this.mnemonicField;
            }
            set {
                this.mnemonicField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
