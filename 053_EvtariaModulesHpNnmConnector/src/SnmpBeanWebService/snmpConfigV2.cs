namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public class snmpConfigV2 {
        
        private string[] readCommunityStringsField;
        
        private string writeCommunityStringField;
        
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
        public string writeCommunityString {
            get {
                return this.writeCommunityStringField;
            }
            set {
                this.writeCommunityStringField = value;
            }
        }
    }
}
