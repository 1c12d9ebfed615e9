namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpResponse {
        
        private int errorIndexField;
        
        private int errorStatusField;
        
        private string errorStatusTranslationField;
        
        private snmpConfigResponse snmpConfigField;
        
        private varBindResponse[] varBindsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int errorIndex {
            get {
                return this.errorIndexField;
            }
            set {
                this.errorIndexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int errorStatus {
            get {
                return this.errorStatusField;
            }
            set {
                this.errorStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string errorStatusTranslation {
            get {
                return this.errorStatusTranslationField;
            }
            set {
                this.errorStatusTranslationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public snmpConfigResponse snmpConfig {
            get {
                return this.snmpConfigField;
            }
            set {
                this.snmpConfigField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("varBinds", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public varBindResponse[] varBinds {
            get {
                return this.varBindsField;
            }
            set {
                this.varBindsField = value;
            }
        }
    }
}
