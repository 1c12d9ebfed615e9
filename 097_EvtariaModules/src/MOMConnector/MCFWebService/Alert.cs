namespace Evtaria.Modules.MOMConnector.MCFWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.microsoft.com/EnterpriseManagement/Mom/Connector/V2")]
    public class Alert {
        
        private System.Guid ackIdField;
        
        private System.Guid alertIdField;
        
        private string nameField;
        
        private System.Guid computerIdField;
        
        private bool computerIdFieldSpecified;
        
        private string computerNameField;
        
        private string computerDomainField;
        
        private string descriptionField;
        
        private string uRLField;
        
        private Severity severityField;
        
        private string ownerNameField;
        
        private string customField1Field;
        
        private string customField2Field;
        
        private string customField3Field;
        
        private string customField4Field;
        
        private string customField5Field;
        
        private System.Guid ruleIdField;
        
        private System.Guid ruleGroupIdField;
        
        private string sourceField;
        
        private int repeatCountField;
        
        private bool repeatCountFieldSpecified;
        
        private System.DateTime timeRaisedField;
        
        private System.DateTime timeAddedField;
        
        private byte resolutionStateField;
        
        private string resolvedByField;
        
        private System.DateTime lastTimeStateModifiedField;
        
        private System.DateTime timeLastModifiedField;
        
        private string modifiedByField;
        
        private string serverRoleField;
        
        private string serverRoleInstanceField;
        
        private string componentField;
        
        private string componentInstanceField;
        
        private ProblemState problemStateField;
        
        private bool problemStateFieldSpecified;
        
        private string ticketIDField;
        
        private System.DateTime timeOfFirstEventField;
        
        private System.DateTime timeOfLastEventField;
        
        private AlertHistoryEntry[] alertHistoryField;
        
        public System.Guid AckId {
            get {
                return this.ackIdField;
            }
            set {
                this.ackIdField = value;
            }
        }
        
        public System.Guid AlertId {
            get {
                return this.alertIdField;
            }
            set {
                this.alertIdField = value;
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
        
        public System.Guid ComputerId {
            get {
                return this.computerIdField;
            }
            set {
                this.computerIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ComputerIdSpecified {
            get {
                return this.computerIdFieldSpecified;
            }
            set {
                this.computerIdFieldSpecified = value;
            }
        }
        
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        public string ComputerDomain {
            get {
                return this.computerDomainField;
            }
            set {
                this.computerDomainField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string URL {
            get {
                return this.uRLField;
            }
            set {
                this.uRLField = value;
            }
        }
        
        public Severity Severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        public string OwnerName {
            get {
                return this.ownerNameField;
            }
            set {
                this.ownerNameField = value;
            }
        }
        
        public string CustomField1 {
            get {
                return this.customField1Field;
            }
            set {
                this.customField1Field = value;
            }
        }
        
        public string CustomField2 {
            get {
                return this.customField2Field;
            }
            set {
                this.customField2Field = value;
            }
        }
        
        public string CustomField3 {
            get {
                return this.customField3Field;
            }
            set {
                this.customField3Field = value;
            }
        }
        
        public string CustomField4 {
            get {
                return this.customField4Field;
            }
            set {
                this.customField4Field = value;
            }
        }
        
        public string CustomField5 {
            get {
                return this.customField5Field;
            }
            set {
                this.customField5Field = value;
            }
        }
        
        public System.Guid RuleId {
            get {
                return this.ruleIdField;
            }
            set {
                this.ruleIdField = value;
            }
        }
        
        public System.Guid RuleGroupId {
            get {
                return this.ruleGroupIdField;
            }
            set {
                this.ruleGroupIdField = value;
            }
        }
        
        public string Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        public int RepeatCount {
            get {
                return this.repeatCountField;
            }
            set {
                this.repeatCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RepeatCountSpecified {
            get {
                return this.repeatCountFieldSpecified;
            }
            set {
                this.repeatCountFieldSpecified = value;
            }
        }
        
        public System.DateTime TimeRaised {
            get {
                return this.timeRaisedField;
            }
            set {
                this.timeRaisedField = value;
            }
        }
        
        public System.DateTime TimeAdded {
            get {
                return this.timeAddedField;
            }
            set {
                this.timeAddedField = value;
            }
        }
        
        public byte ResolutionState {
            get {
                return this.resolutionStateField;
            }
            set {
                this.resolutionStateField = value;
            }
        }
        
        public string ResolvedBy {
            get {
                return this.resolvedByField;
            }
            set {
                this.resolvedByField = value;
            }
        }
        
        public System.DateTime LastTimeStateModified {
            get {
                return this.lastTimeStateModifiedField;
            }
            set {
                this.lastTimeStateModifiedField = value;
            }
        }
        
        public System.DateTime TimeLastModified {
            get {
                return this.timeLastModifiedField;
            }
            set {
                this.timeLastModifiedField = value;
            }
        }
        
        public string ModifiedBy {
            get {
                return this.modifiedByField;
            }
            set {
                this.modifiedByField = value;
            }
        }
        
        public string ServerRole {
            get {
                return this.serverRoleField;
            }
            set {
                this.serverRoleField = value;
            }
        }
        
        public string ServerRoleInstance {
            get {
                return this.serverRoleInstanceField;
            }
            set {
                this.serverRoleInstanceField = value;
            }
        }
        
        public string Component {
            get {
                return this.componentField;
            }
            set {
                this.componentField = value;
            }
        }
        
        public string ComponentInstance {
            get {
                return this.componentInstanceField;
            }
            set {
                this.componentInstanceField = value;
            }
        }
        
        public ProblemState ProblemState {
            get {
                return this.problemStateField;
            }
            set {
                this.problemStateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProblemStateSpecified {
            get {
                return this.problemStateFieldSpecified;
            }
            set {
                this.problemStateFieldSpecified = value;
            }
        }
        
        public string TicketID {
            get {
                return this.ticketIDField;
            }
            set {
                this.ticketIDField = value;
            }
        }
        
        public System.DateTime TimeOfFirstEvent {
            get {
                return this.timeOfFirstEventField;
            }
            set {
                this.timeOfFirstEventField = value;
            }
        }
        
        public System.DateTime TimeOfLastEvent {
            get {
                return this.timeOfLastEventField;
            }
            set {
                this.timeOfLastEventField = value;
            }
        }
        
        public AlertHistoryEntry[] AlertHistory {
            get {
                return this.alertHistoryField;
            }
            set {
                this.alertHistoryField = value;
            }
        }
    }
}
