namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:HPD_IncidentInterface_WS")]
    public partial class GetListOutputMapGetListValues {
        
        private string assigned_GroupField;
        
        private string assigneeField;
        
        private string summaryField;
        
        private string notesField;
        
        private ImpactType? impactField;
        
        private string incident_NumberField;
        
        private PriorityType? priorityField;
        
        private System.DateTime reported_DateField;
        
        private Service_TypeType? service_TypeField;
        
        private StatusType statusField;
        
        private UrgencyType? urgencyField;
        
        /// <remarks/>
        public string Assigned_Group {
            get {
                return this.assigned_GroupField;
            }
            set {
                this.assigned_GroupField = value;
            }
        }
        
        /// <remarks/>
        public string Assignee {
            get {
                return this.assigneeField;
            }
            set {
                this.assigneeField = value;
            }
        }
        
        /// <remarks/>
        public string Summary {
            get {
                return this.summaryField;
            }
            set {
                this.summaryField = value;
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ImpactType? Impact {
            get {
                return this.impactField;
            }
            set {
                this.impactField = value;
            }
        }
        
        /// <remarks/>
        public string Incident_Number {
            get {
                return this.incident_NumberField;
            }
            set {
                this.incident_NumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PriorityType? Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Reported_Date {
            get {
                return this.reported_DateField;
            }
            set {
                this.reported_DateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Service_TypeType? Service_Type {
            get {
                return this.service_TypeField;
            }
            set {
                this.service_TypeField = value;
            }
        }
        
        /// <remarks/>
        public StatusType Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UrgencyType? Urgency {
            get {
                return this.urgencyField;
            }
            set {
                this.urgencyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpDesk_Query_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_Query_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpDesk_QueryList_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_QueryList_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public GetListOutputMapGetListValues[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((GetListOutputMapGetListValues[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpDesk_GetWorkInfoListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_GetWorkInfoListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ListWOObjectQueryGetListValues[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ListWOObjectQueryGetListValues[])(this.results[0]));
            }
        }
    }
}
