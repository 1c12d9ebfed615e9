namespace Evtaria.Messaging.MMS.MM7.REL_6_MM7_1_2 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("SubmitReq", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2",     IsNullable=false)]
    public class submitReqType : genericVASPRequestType {
        
        private recipientsType recipientsField;
        
        private serviceCodeType serviceCodeField;
        
        private string linkedIDField;
        
        private messageClassType messageClassField;
        
        private System.DateTime timeStampField;
        
        private bool timeStampFieldSpecified;
        
        private submitReqTypeReplyCharging replyChargingField;
        
        private string earliestDeliveryTimeField;
        
        private string expiryDateField;
        
        private bool deliveryReportField;
        
        private bool deliveryReportFieldSpecified;
        
        private bool readReplyField;
        
        private bool readReplyFieldSpecified;
        
        private priorityType priorityField;
        
        private bool priorityFieldSpecified;
        
        private string subjectField;
        
        private chargedPartyType chargedPartyField;
        
        private bool chargedPartyFieldSpecified;
        
        private string chargedPartyIDField;
        
        private bool distributionIndicatorField;
        
        private bool distributionIndicatorFieldSpecified;
        
        private contentReferenceType contentField;

        public submitReqType() {
            this.messageClassField = messageClassType.Informational;
        }
        
        public recipientsType Recipients {
            get {
                return this.recipientsField;
            }
            set {
                this.recipientsField = value;
            }
        }
        
        public serviceCodeType ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        public string LinkedID {
            get {
                return this.linkedIDField;
            }
            set {
                this.linkedIDField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(messageClassType.Informational)]
        public messageClassType MessageClass {
            get {
                return this.messageClassField;
            }
            set {
                this.messageClassField = value;
            }
        }
        
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeStampSpecified {
            get {
                return this.timeStampFieldSpecified;
            }
            set {
                this.timeStampFieldSpecified = value;
            }
        }
        
        public submitReqTypeReplyCharging ReplyCharging {
            get {
                return this.replyChargingField;
            }
            set {
                this.replyChargingField = value;
            }
        }
        
        public string EarliestDeliveryTime {
            get {
                return this.earliestDeliveryTimeField;
            }
            set {
                this.earliestDeliveryTimeField = value;
            }
        }
        
        public string ExpiryDate {
            get {
                return this.expiryDateField;
            }
            set {
                this.expiryDateField = value;
            }
        }
        
        public bool DeliveryReport {
            get {
                return this.deliveryReportField;
            }
            set {
                this.deliveryReportField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeliveryReportSpecified {
            get {
                return this.deliveryReportFieldSpecified;
            }
            set {
                this.deliveryReportFieldSpecified = value;
            }
        }
        
        public bool ReadReply {
            get {
                return this.readReplyField;
            }
            set {
                this.readReplyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReadReplySpecified {
            get {
                return this.readReplyFieldSpecified;
            }
            set {
                this.readReplyFieldSpecified = value;
            }
        }
        
        public priorityType Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified {
            get {
                return this.priorityFieldSpecified;
            }
            set {
                this.priorityFieldSpecified = value;
            }
        }
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public chargedPartyType ChargedParty {
            get {
                return this.chargedPartyField;
            }
            set {
                this.chargedPartyField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChargedPartySpecified {
            get {
                return this.chargedPartyFieldSpecified;
            }
            set {
                this.chargedPartyFieldSpecified = value;
            }
        }
        
        public string ChargedPartyID {
            get {
                return this.chargedPartyIDField;
            }
            set {
                this.chargedPartyIDField = value;
            }
        }

        public bool DistributionIndicator {
            get {
                return this.distributionIndicatorField;
            }
            set {
                this.distributionIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionIndicatorSpecified {
            get {
                return this.distributionIndicatorFieldSpecified;
            }
            set {
                this.distributionIndicatorFieldSpecified = value;
            }
        }
        
        public contentReferenceType Content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    public class submitReqTypeReplyCharging {
        
        private string replyChargingSizeField;
        
        private string replyDeadlineField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string replyChargingSize {
            get {
                return this.replyChargingSizeField;
            }
            set {
                this.replyChargingSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string replyDeadline {
            get {
                return this.replyDeadlineField;
            }
            set {
                this.replyDeadlineField = value;
            }
        }
    }
}
