namespace Evtaria.Messaging.CiscoRisPort70 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CmNode {
        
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCmDeviceResult {
        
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectItem {
        
        private string itemField;
        
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CmSelectionCriteria {
        
        private System.Nullable<uint> maxReturnedDevicesField;
        
        private string classField;
        
        private System.Nullable<uint> modelField;
        
        private string statusField;
        
        private string nodeNameField;
        
        private CmSelectBy selectByField;
        
        private SelectItem[] selectItemsField;

        private System.Nullable<ProtocolType> protocolField;

        private System.Nullable<DeviceDownloadStatus> downloadStatusField;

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
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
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
        
        public CmSelectBy SelectBy {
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
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<ProtocolType> Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<DeviceDownloadStatus> DownloadStatus {
            get {
                return this.downloadStatusField;
            }
            set {
                this.downloadStatusField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCmDeviceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SelectCmDeviceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SelectCmDeviceResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SelectCmDeviceResult)(this.results[0]));
            }
        }
        
        public string StateInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCtiItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SelectCtiItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SelectCtiItemResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SelectCtiItemResult)(this.results[0]));
            }
        }
        
        public string StateInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
}
