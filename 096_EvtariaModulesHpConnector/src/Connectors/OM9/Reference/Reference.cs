namespace Evtaria.Modules.HpConnector.Connectors.OM9.Reference {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter")]
    public class IncidentEventingFilter {
        
        private string[] severityField;
        
        private EmittingNode emittingNodeField;
        
        private string categoryField;
        
        private string applicationField;
        
        private string objectField;
        
        private EmittingCI emittingCIField;
        
        private string correlationKeyField;
        
        private string typeField;
        
        private string escalationStatusField;
        
        private bool conditionMatchedField;
        
        private bool conditionMatchedFieldSpecified;
        
        private bool forwardToTroubleTicketField;
        
        private bool forwardToTroubleTicketFieldSpecified;
        
        private bool forwardToNotificationField;
        
        private bool forwardToNotificationFieldSpecified;
        
        private KeywordFilter titleField;
        
        private string[] changeTypeField;
        
        private CustomAttribute1[] customAttributesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Severity", Order=0)]
        public string[] Severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public EmittingNode EmittingNode {
            get {
                return this.emittingNodeField;
            }
            set {
                this.emittingNodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Object {
            get {
                return this.objectField;
            }
            set {
                this.objectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public EmittingCI EmittingCI {
            get {
                return this.emittingCIField;
            }
            set {
                this.emittingCIField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string CorrelationKey {
            get {
                return this.correlationKeyField;
            }
            set {
                this.correlationKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string EscalationStatus {
            get {
                return this.escalationStatusField;
            }
            set {
                this.escalationStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool ConditionMatched {
            get {
                return this.conditionMatchedField;
            }
            set {
                this.conditionMatchedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConditionMatchedSpecified {
            get {
                return this.conditionMatchedFieldSpecified;
            }
            set {
                this.conditionMatchedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool ForwardToTroubleTicket {
            get {
                return this.forwardToTroubleTicketField;
            }
            set {
                this.forwardToTroubleTicketField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ForwardToTroubleTicketSpecified {
            get {
                return this.forwardToTroubleTicketFieldSpecified;
            }
            set {
                this.forwardToTroubleTicketFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool ForwardToNotification {
            get {
                return this.forwardToNotificationField;
            }
            set {
                this.forwardToNotificationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ForwardToNotificationSpecified {
            get {
                return this.forwardToNotificationFieldSpecified;
            }
            set {
                this.forwardToNotificationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public KeywordFilter Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ChangeType", Order=13)]
        public string[] ChangeType {
            get {
                return this.changeTypeField;
            }
            set {
                this.changeTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=14)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public CustomAttribute1[] CustomAttributes {
            get {
                return this.customAttributesField;
            }
            set {
                this.customAttributesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.hp.com/opr/ws/ServiceOperation/IncidentManagement/1/IncidentFilter" +
        "")]
    public class IncidentEnumerationFilter {
        
        private string[] severityField;
        
        private EmittingNode emittingNodeField;
        
        private string categoryField;
        
        private string applicationField;
        
        private string objectField;
        
        private EmittingCI emittingCIField;
        
        private string correlationKeyField;
        
        private string escalationStatusField;
        
        private bool conditionMatchedField;
        
        private bool conditionMatchedFieldSpecified;
        
        private TimeFilter receivedTimeField;
        
        private KeywordFilter titleField;
        
        private CustomAttribute1[] customAttributesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Severity", Order=0)]
        public string[] Severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public EmittingNode EmittingNode {
            get {
                return this.emittingNodeField;
            }
            set {
                this.emittingNodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Object {
            get {
                return this.objectField;
            }
            set {
                this.objectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public EmittingCI EmittingCI {
            get {
                return this.emittingCIField;
            }
            set {
                this.emittingCIField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string CorrelationKey {
            get {
                return this.correlationKeyField;
            }
            set {
                this.correlationKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string EscalationStatus {
            get {
                return this.escalationStatusField;
            }
            set {
                this.escalationStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool ConditionMatched {
            get {
                return this.conditionMatchedField;
            }
            set {
                this.conditionMatchedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConditionMatchedSpecified {
            get {
                return this.conditionMatchedFieldSpecified;
            }
            set {
                this.conditionMatchedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public TimeFilter ReceivedTime {
            get {
                return this.receivedTimeField;
            }
            set {
                this.receivedTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public KeywordFilter Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=11)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public CustomAttribute1[] CustomAttributes {
            get {
                return this.customAttributesField;
            }
            set {
                this.customAttributesField = value;
            }
        }
    }
}
