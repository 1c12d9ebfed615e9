namespace Evtaria.Messaging.CiscoRisPort {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    public partial class CmDevice {
        
        private string nameField;
        
        private string ipAddressField;
        
        private string dirNumberField;

        private System.Nullable<DeviceClass> classField;

        private System.Nullable<uint> modelField;
        
        private System.Nullable<uint> productField;
        
        private System.Nullable<uint> boxProductField;
        
        private System.Nullable<CmDevHttpd> httpdField;
        
        private uint registrationAttemptsField;
        
        private bool isCtiControllableField;
        
        private string loginUserIdField;
        
        private CmDevRegStat statusField;
        
        private System.Nullable<uint> statusReasonField;
        
        private System.Nullable<uint> perfMonObjectField;
        
        private System.Nullable<uint> dChannelField;
        
        private string descriptionField;
        
        private H323Trunk h323TrunkField;
        
        private System.Nullable<uint> timeStampField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string IpAddress {
            get {
                return this.ipAddressField;
            }
            set {
                this.ipAddressField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string DirNumber {
            get {
                return this.dirNumberField;
            }
            set {
                this.dirNumberField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<DeviceClass> Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Model {
            get {
                return this.modelField;
            }
            set {
                this.modelField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Product {
            get {
                return this.productField;
            }
            set {
                this.productField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> BoxProduct {
            get {
                return this.boxProductField;
            }
            set {
                this.boxProductField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CmDevHttpd> Httpd {
            get {
                return this.httpdField;
            }
            set {
                this.httpdField = value;
            }
        }
        
        public uint RegistrationAttempts {
            get {
                return this.registrationAttemptsField;
            }
            set {
                this.registrationAttemptsField = value;
            }
        }
        
        public bool IsCtiControllable {
            get {
                return this.isCtiControllableField;
            }
            set {
                this.isCtiControllableField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string LoginUserId {
            get {
                return this.loginUserIdField;
            }
            set {
                this.loginUserIdField = value;
            }
        }
        
        public CmDevRegStat Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> StatusReason {
            get {
                return this.statusReasonField;
            }
            set {
                this.statusReasonField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> PerfMonObject {
            get {
                return this.perfMonObjectField;
            }
            set {
                this.perfMonObjectField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> DChannel {
            get {
                return this.dChannelField;
            }
            set {
                this.dChannelField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public H323Trunk H323Trunk {
            get {
                return this.h323TrunkField;
            }
            set {
                this.h323TrunkField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    public partial class CmNode {
        
        private RisReturnCode returnCodeField;
        
        private string nameField;
        
        private bool noChangeField;
        
        private CmDevice[] cmDevicesField;
        
        public RisReturnCode ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool NoChange {
            get {
                return this.noChangeField;
            }
            set {
                this.noChangeField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CmDevice[] CmDevices {
            get {
                return this.cmDevicesField;
            }
            set {
                this.cmDevicesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    public partial class SelectCmDeviceResult {
        
        private uint totalDevicesFoundField;
        
        private CmNode[] cmNodesField;
        
        public uint TotalDevicesFound {
            get {
                return this.totalDevicesFoundField;
            }
            set {
                this.totalDevicesFoundField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CmNode[] CmNodes {
            get {
                return this.cmNodesField;
            }
            set {
                this.cmNodesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    public partial class CmSelectionCriteria {
        
        private System.Nullable<uint> maxReturnedDevicesField;
        
        private string classField;
        
        private System.Nullable<uint> modelField;
        
        private string statusField;
        
        private string nodeNameField;
        
        private string selectByField;
        
        private SelectItem[] selectItemsField;
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> MaxReturnedDevices {
            get {
                return this.maxReturnedDevicesField;
            }
            set {
                this.maxReturnedDevicesField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Model {
            get {
                return this.modelField;
            }
            set {
                this.modelField = value;
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string NodeName {
            get {
                return this.nodeNameField;
            }
            set {
                this.nodeNameField = value;
            }
        }
        
        public string SelectBy {
            get {
                return this.selectByField;
            }
            set {
                this.selectByField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public SelectItem[] SelectItems {
            get {
                return this.selectItemsField;
            }
            set {
                this.selectItemsField = value;
            }
        }
    }
}
