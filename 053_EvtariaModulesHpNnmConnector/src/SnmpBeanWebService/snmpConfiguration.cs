namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpConfiguration {
        
        private string activeManagementAddressField;
        
        private string activeReadCommunityStringField;
        
        private string managementAddressField;
        
        private string nodeIDField;
        
        private string[] readCommunityStringsField;
        
        private int retriesField;
        
        private int snmpPortField;
        
        private bool snmpSupportedField;
        
        private string snmpVersionField;
        
        private int timeoutField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string activeManagementAddress {
            get {
                return this.activeManagementAddressField;
            }
            set {
                this.activeManagementAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string activeReadCommunityString {
            get {
                return this.activeReadCommunityStringField;
            }
            set {
                this.activeReadCommunityStringField = value;
            }
        }
        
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
        public string nodeID {
            get {
                return this.nodeIDField;
            }
            set {
                this.nodeIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("readCommunityStrings", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] readCommunityStrings {
            get {
                return this.readCommunityStringsField;
            }
            set {
                this.readCommunityStringsField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int snmpPort {
            get {
                return this.snmpPortField;
            }
            set {
                this.snmpPortField = value;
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
        public string snmpVersion {
            get {
                return this.snmpVersionField;
            }
            set {
                this.snmpVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }
    }
}
