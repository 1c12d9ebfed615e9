namespace Evtaria.Messaging.CiscoRisPort {

    // Types of the RIS service that its proxy names. Only SelectItem is filled by code; the others
    // are declared without members until something reads them.

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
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

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ServerInformation {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ColumnValueType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ColumnType {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CtiItem {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CtiNode {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectDirNumber {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectDevName {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectAppItem {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CtiSelectionCriteria {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCtiItemResult {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CmSelectionCriteriaSIP {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCmDeviceResultSIP {
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCmDeviceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SelectCmDeviceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCtiItemCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SelectCtiItemCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ExecuteCCMSQLStatementCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ExecuteCCMSQLStatementCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetServerInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetServerInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SelectCmDeviceSIPCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SelectCmDeviceSIPCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
}
