namespace Evtaria.Modules.MOMConnector.MCFWebService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public class Data {
        
        private Alert[] newAlertsField;
        
        private Alert[] updatedAlertsField;
        
        private DiscoveryEvent[] newDiscoveryEventsField;
        
        public Alert[] NewAlerts {
            get {
                return this.newAlertsField;
            }
            set {
                this.newAlertsField = value;
            }
        }
        
        public Alert[] UpdatedAlerts {
            get {
                return this.updatedAlertsField;
            }
            set {
                this.updatedAlertsField = value;
            }
        }
        
        public DiscoveryEvent[] NewDiscoveryEvents {
            get {
                return this.newDiscoveryEventsField;
            }
            set {
                this.newDiscoveryEventsField = value;
            }
        }
    }
}
