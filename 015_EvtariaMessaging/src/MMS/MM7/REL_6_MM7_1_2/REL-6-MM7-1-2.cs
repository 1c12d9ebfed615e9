namespace Evtaria.Messaging.MMS.MM7.REL_6_MM7_1_2
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("SubmitRsp", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class submitRspType : genericResponseType {
        
        private string messageIDField;
        
        /// <remarks/>
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(deliverRspType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(submitRspType))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("CancelRsp", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class genericResponseType {
        
        private versionType mM7VersionField;
        
        private responseStatusType statusField;
        
        /// <remarks/>
        public versionType MM7Version {
            get {
                return this.mM7VersionField;
            }
            set {
                this.mM7VersionField = value;
            }
        }

        /// <remarks/>
        public responseStatusType Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("DeliverReq", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class deliverReqType : genericRSReqType {
        
        private string linkedIDField;
        
        private addressType senderField;
        
        private recipientsType recipientsField;

        private userAgentInfoType[] previouslysentbyField;
        
        private userAgentDateTimeType[] previouslysentdateandtimeField;
        
        private string senderSPIField;
        
        private string recipientSPIField;
        
        private System.DateTime timeStampField;
        
        private bool timeStampFieldSpecified;
        
        private string replyChargingIDField;
        
        private priorityType priorityField;
        
        private bool priorityFieldSpecified;
        
        private string subjectField;
        
        private contentReferenceType contentField;
        
        /// <remarks/>
        public string LinkedID {
            get {
                return this.linkedIDField;
            }
            set {
                this.linkedIDField = value;
            }
        }
        
        /// <remarks/>
        public addressType Sender {
            get {
                return this.senderField;
            }
            set {
                this.senderField = value;
            }
        }
        
        /// <remarks/>
        public recipientsType Recipients {
            get {
                return this.recipientsField;
            }
            set {
                this.recipientsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("UserAgent", IsNullable=false)]
        public userAgentInfoType[] Previouslysentby {
            get {
                return this.previouslysentbyField;
            }
            set {
                this.previouslysentbyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("DateTime", IsNullable=false)]
        public userAgentDateTimeType[] Previouslysentdateandtime {
            get {
                return this.previouslysentdateandtimeField;
            }
            set {
                this.previouslysentdateandtimeField = value;
            }
        }
        
        /// <remarks/>
        public string SenderSPI {
            get {
                return this.senderSPIField;
            }
            set {
                this.senderSPIField = value;
            }
        }
        
        /// <remarks/>
        public string RecipientSPI {
            get {
                return this.recipientSPIField;
            }
            set {
                this.recipientSPIField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeStampSpecified {
            get {
                return this.timeStampFieldSpecified;
            }
            set {
                this.timeStampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ReplyChargingID {
            get {
                return this.replyChargingIDField;
            }
            set {
                this.replyChargingIDField = value;
            }
        }
        
        /// <remarks/>
        public priorityType Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified {
            get {
                return this.priorityFieldSpecified;
            }
            set {
                this.priorityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        /// <remarks/>
        public contentReferenceType Content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("DeliverRsp", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class deliverRspType : genericResponseType {
        
        private serviceCodeType serviceCodeField;
        
        /// <remarks/>
        public serviceCodeType ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("CancelReq", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class cancelReqType : genericVASPRequestType {
        
        private string messageIDField;
        
        /// <remarks/>
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("ReplaceReq", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class replaceReqType : genericVASPRequestType {
        
        private string messageIDField;
        
        private serviceCodeType serviceCodeField;
        
        private System.DateTime timeStampField;
        
        private bool timeStampFieldSpecified;
        
        private bool readReplyField;
        
        private bool readReplyFieldSpecified;
        
        private string earliestDeliveryTimeField;
        
        private bool distributionIndicatorField;
        
        private bool distributionIndicatorFieldSpecified;
        
        private contentReferenceType contentField;
        
        /// <remarks/>
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
        
        /// <remarks/>
        public serviceCodeType ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeStampSpecified {
            get {
                return this.timeStampFieldSpecified;
            }
            set {
                this.timeStampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ReadReply {
            get {
                return this.readReplyField;
            }
            set {
                this.readReplyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReadReplySpecified {
            get {
                return this.readReplyFieldSpecified;
            }
            set {
                this.readReplyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string EarliestDeliveryTime {
            get {
                return this.earliestDeliveryTimeField;
            }
            set {
                this.earliestDeliveryTimeField = value;
            }
        }
        
        /// <remarks/>
        public bool DistributionIndicator {
            get {
                return this.distributionIndicatorField;
            }
            set {
                this.distributionIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributionIndicatorSpecified {
            get {
                return this.distributionIndicatorFieldSpecified;
            }
            set {
                this.distributionIndicatorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public contentReferenceType Content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("DeliveryReportReq", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class deliveryReportReqType : genericRSReqType {
        
        private string messageIDField;
        
        private addressType recipientField;
        
        private addressType senderField;
        
        private System.DateTime dateField;
        
        private mmDeliveryStatusType mMStatusField;
        
        private MMStatusExtensionType mMStatusExtensionField;
        
        private bool mMStatusExtensionFieldSpecified;
        
        private string statusTextField;
        
        /// <remarks/>
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
        
        /// <remarks/>
        public addressType Recipient {
            get {
                return this.recipientField;
            }
            set {
                this.recipientField = value;
            }
        }
        
        /// <remarks/>
        public addressType Sender {
            get {
                return this.senderField;
            }
            set {
                this.senderField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public mmDeliveryStatusType MMStatus {
            get {
                return this.mMStatusField;
            }
            set {
                this.mMStatusField = value;
            }
        }
        
        /// <remarks/>
        public MMStatusExtensionType MMStatusExtension {
            get {
                return this.mMStatusExtensionField;
            }
            set {
                this.mMStatusExtensionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MMStatusExtensionSpecified {
            get {
                return this.mMStatusExtensionFieldSpecified;
            }
            set {
                this.mMStatusExtensionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string StatusText {
            get {
                return this.statusTextField;
            }
            set {
                this.statusTextField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2")]
    [System.Xml.Serialization.XmlRootAttribute("ReadReplyReq", Namespace="http://www.3gpp.org/ftp/Specs/archive/23_series/23.140/schema/REL-6-MM7-1-2", IsNullable=false)]
    public partial class readReplyReqType : genericRSReqType {
        
        private string messageIDField;
        
        private addressType recipientField;
        
        private addressType senderField;
        
        private System.DateTime timeStampField;
        
        private mmReadStatusType mMStatusField;
        
        private string statusTextField;
        
        /// <remarks/>
        public string MessageID {
            get {
                return this.messageIDField;
            }
            set {
                this.messageIDField = value;
            }
        }
        
        /// <remarks/>
        public addressType Recipient {
            get {
                return this.recipientField;
            }
            set {
                this.recipientField = value;
            }
        }
        
        /// <remarks/>
        public addressType Sender {
            get {
                return this.senderField;
            }
            set {
                this.senderField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public mmReadStatusType MMStatus {
            get {
                return this.mMStatusField;
            }
            set {
                this.mMStatusField = value;
            }
        }
        
        /// <remarks/>
        public string StatusText {
            get {
                return this.statusTextField;
            }
            set {
                this.statusTextField = value;
            }
        }
    }
}
