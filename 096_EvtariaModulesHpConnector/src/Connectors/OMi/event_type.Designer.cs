namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hp.com/2009/software/opr/data_model")]
    [System.Xml.Serialization.XmlRootAttribute("event", Namespace="http://www.hp.com/2009/software/opr/data_model", IsNullable=false)]
    public class event_type : resource_base_type {
        
        private long sequence_numberField;
        
        private bool sequence_numberFieldSpecified;
        
        private string titleField;
        
        private string descriptionField;
        
        private string solutionField;
        
        private string drilldown_urlField;
        
        private string stateField;
        
        private string severityField;
        
        private string priorityField;
        
        private string categoryField;
        
        private string sub_categoryField;
        
        private string applicationField;
        
        private string objectField;
        
        private string type1Field;
        
        private int duplicate_countField;
        
        private bool duplicate_countFieldSpecified;
        
        private bool received_on_ci_downtimeField;
        
        private bool received_on_ci_downtimeFieldSpecified;

        private System.DateTime time_createdField;

        private bool time_createdFieldSpecified;

        private System.DateTime time_changedField;

        private bool time_changedFieldSpecified;

        private System.DateTime time_receivedField;

        private bool time_receivedFieldSpecified;

        private System.DateTime time_first_receivedField;

        private bool time_first_receivedFieldSpecified;

        private System.DateTime time_state_changedField;

        private bool time_state_changedFieldSpecified;

        private user_type assigned_userField;
        
        private group_type assigned_groupField;

        private action_type user_actionField;

        private action_type auto_actionField;

        private event_ref_type causeField;
        
        private symptom_list_type symptom_listField;
        
        private custom_attribute_list_type custom_attribute_listField;

        private annotation_list_type annotation_listField;

        private related_ci_hints_type related_ci_hintsField;

        private related_ci_type related_ciField;

        private source_ci_hints_type source_ci_hintsField;

        private related_ci_type source_ciField;

        private node_hints_type node_hintsField;

        private node_ref_type node_refField;

        private ci_resolution_info_type ci_resolution_infoField;

        private node_info_type originating_serverField;

        private node_info_type sending_serverField;

        private string om_service_idField;

        private string om_userField;

        private string eti_hintField;

        private eti_value_type eti_valueField;

        private string keyField;

        private string close_key_patternField;

        private correlation_rule_type correlation_ruleField;

        private match_info_type match_infoField;

        private string original_idField;

        private string original_dataField;

        private bool control_transferredField;
        
        private bool control_transferredFieldSpecified;
        
        private control_transfer_info_type control_transferred_toField;

        private forwarding_info_list_type forwarding_info_listField;

        private history_line_list_ref_type history_line_list_refField;

        private source_info_type sourced_fromField;

        private bool log_onlyField;
        
        private bool log_onlyFieldSpecified;

        private bool skip_duplicate_suppressionField;

        private bool skip_duplicate_suppressionFieldSpecified;

        private bool instruction_availableField;

        private bool instruction_availableFieldSpecified;

        private bool received_as_notifyField;
        
        private bool received_as_notifyFieldSpecified;
        
        private affects_business_service_type[] affects_business_service_listField;

        private string time_created_labelField;

        private string time_changed_labelField;

        private string time_received_labelField;

        private string time_first_received_labelField;

        private string time_state_changed_labelField;

        private System.Xml.XmlElement[] anyField;
        
        private bool relationships_includedField;
        
        private bool relationships_includedFieldSpecified;

        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        public long sequence_number {
            get {
                return this.sequence_numberField;
            }
            set {
                this.sequence_numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sequence_numberSpecified {
            get {
                return this.sequence_numberFieldSpecified;
            }
            set {
                this.sequence_numberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string solution {
            get {
                return this.solutionField;
            }
            set {
                this.solutionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string drilldown_url {
            get {
                return this.drilldown_urlField;
            }
            set {
                this.drilldown_urlField = value;
            }
        }
        
        /// <remarks/>
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        public string severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        /// <remarks/>
        public string priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        public string category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        /// <remarks/>
        public string sub_category {
            get {
                return this.sub_categoryField;
            }
            set {
                this.sub_categoryField = value;
            }
        }
        
        /// <remarks/>
        public string application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
            }
        }
        
        /// <remarks/>
        [XmlCustAttribute("@object")]
        public string @object {
            get {
                return this.objectField;
            }
            set {
                this.objectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("type")]
        public string type1 {
            get {
                return this.type1Field;
            }
            set {
                this.type1Field = value;
            }
        }
        
        /// <remarks/>
        public int duplicate_count {
            get {
                return this.duplicate_countField;
            }
            set {
                this.duplicate_countField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool duplicate_countSpecified {
            get {
                return this.duplicate_countFieldSpecified;
            }
            set {
                this.duplicate_countFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool received_on_ci_downtime {
            get {
                return this.received_on_ci_downtimeField;
            }
            set {
                this.received_on_ci_downtimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool received_on_ci_downtimeSpecified {
            get {
                return this.received_on_ci_downtimeFieldSpecified;
            }
            set {
                this.received_on_ci_downtimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime time_created {
            get {
                return this.time_createdField;
            }
            set {
                this.time_createdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool time_createdSpecified {
            get {
                return this.time_createdFieldSpecified;
            }
            set {
                this.time_createdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime time_changed {
            get {
                return this.time_changedField;
            }
            set {
                this.time_changedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool time_changedSpecified {
            get {
                return this.time_changedFieldSpecified;
            }
            set {
                this.time_changedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime time_received {
            get {
                return this.time_receivedField;
            }
            set {
                this.time_receivedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool time_receivedSpecified {
            get {
                return this.time_receivedFieldSpecified;
            }
            set {
                this.time_receivedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime time_first_received {
            get {
                return this.time_first_receivedField;
            }
            set {
                this.time_first_receivedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool time_first_receivedSpecified {
            get {
                return this.time_first_receivedFieldSpecified;
            }
            set {
                this.time_first_receivedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime time_state_changed {
            get {
                return this.time_state_changedField;
            }
            set {
                this.time_state_changedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool time_state_changedSpecified {
            get {
                return this.time_state_changedFieldSpecified;
            }
            set {
                this.time_state_changedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public user_type assigned_user {
            get {
                return this.assigned_userField;
            }
            set {
                this.assigned_userField = value;
            }
        }
        
        /// <remarks/>
        public group_type assigned_group {
            get {
                return this.assigned_groupField;
            }
            set {
                this.assigned_groupField = value;
            }
        }
        
        /// <remarks/>
        public action_type user_action {
            get {
                return this.user_actionField;
            }
            set {
                this.user_actionField = value;
            }
        }
        
        /// <remarks/>
        public action_type auto_action {
            get {
                return this.auto_actionField;
            }
            set {
                this.auto_actionField = value;
            }
        }
        
        /// <remarks/>
        public event_ref_type cause {
            get {
                return this.causeField;
            }
            set {
                this.causeField = value;
            }
        }
        
        /// <remarks/>
        public symptom_list_type symptom_list {
            get {
                return this.symptom_listField;
            }
            set {
                this.symptom_listField = value;
            }
        }
        
        /// <remarks/>
        public custom_attribute_list_type custom_attribute_list {
            get {
                return this.custom_attribute_listField;
            }
            set {
                this.custom_attribute_listField = value;
            }
        }
        
        /// <remarks/>
        public annotation_list_type annotation_list {
            get {
                return this.annotation_listField;
            }
            set {
                this.annotation_listField = value;
            }
        }
        
        /// <remarks/>
        public related_ci_hints_type related_ci_hints {
            get {
                return this.related_ci_hintsField;
            }
            set {
                this.related_ci_hintsField = value;
            }
        }
        
        /// <remarks/>
        public related_ci_type related_ci {
            get {
                return this.related_ciField;
            }
            set {
                this.related_ciField = value;
            }
        }
        
        /// <remarks/>
        public source_ci_hints_type source_ci_hints {
            get {
                return this.source_ci_hintsField;
            }
            set {
                this.source_ci_hintsField = value;
            }
        }
        
        /// <remarks/>
        public related_ci_type source_ci {
            get {
                return this.source_ciField;
            }
            set {
                this.source_ciField = value;
            }
        }
        
        /// <remarks/>
        public node_hints_type node_hints {
            get {
                return this.node_hintsField;
            }
            set {
                this.node_hintsField = value;
            }
        }
        
        /// <remarks/>
        public node_ref_type node_ref {
            get {
                return this.node_refField;
            }
            set {
                this.node_refField = value;
            }
        }
        
        /// <remarks/>
        public ci_resolution_info_type ci_resolution_info {
            get {
                return this.ci_resolution_infoField;
            }
            set {
                this.ci_resolution_infoField = value;
            }
        }
        
        /// <remarks/>
        public node_info_type originating_server {
            get {
                return this.originating_serverField;
            }
            set {
                this.originating_serverField = value;
            }
        }
        
        /// <remarks/>
        public node_info_type sending_server {
            get {
                return this.sending_serverField;
            }
            set {
                this.sending_serverField = value;
            }
        }
        
        /// <remarks/>
        public string om_service_id {
            get {
                return this.om_service_idField;
            }
            set {
                this.om_service_idField = value;
            }
        }
        
        /// <remarks/>
        public string om_user {
            get {
                return this.om_userField;
            }
            set {
                this.om_userField = value;
            }
        }
        
        /// <remarks/>
        public string eti_hint {
            get {
                return this.eti_hintField;
            }
            set {
                this.eti_hintField = value;
            }
        }
        
        /// <remarks/>
        public eti_value_type eti_value {
            get {
                return this.eti_valueField;
            }
            set {
                this.eti_valueField = value;
            }
        }
        
        /// <remarks/>
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string close_key_pattern {
            get {
                return this.close_key_patternField;
            }
            set {
                this.close_key_patternField = value;
            }
        }
        
        /// <remarks/>
        public correlation_rule_type correlation_rule {
            get {
                return this.correlation_ruleField;
            }
            set {
                this.correlation_ruleField = value;
            }
        }
        
        /// <remarks/>
        public match_info_type match_info {
            get {
                return this.match_infoField;
            }
            set {
                this.match_infoField = value;
            }
        }
        
        /// <remarks/>
        public string original_id {
            get {
                return this.original_idField;
            }
            set {
                this.original_idField = value;
            }
        }
        
        /// <remarks/>
        public string original_data {
            get {
                return this.original_dataField;
            }
            set {
                this.original_dataField = value;
            }
        }
        
        /// <remarks/>
        public bool control_transferred {
            get {
                return this.control_transferredField;
            }
            set {
                this.control_transferredField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool control_transferredSpecified {
            get {
                return this.control_transferredFieldSpecified;
            }
            set {
                this.control_transferredFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public control_transfer_info_type control_transferred_to {
            get {
                return this.control_transferred_toField;
            }
            set {
                this.control_transferred_toField = value;
            }
        }
        
        /// <remarks/>
        public forwarding_info_list_type forwarding_info_list {
            get {
                return this.forwarding_info_listField;
            }
            set {
                this.forwarding_info_listField = value;
            }
        }
        
        /// <remarks/>
        public history_line_list_ref_type history_line_list_ref {
            get {
                return this.history_line_list_refField;
            }
            set {
                this.history_line_list_refField = value;
            }
        }
        
        /// <remarks/>
        public source_info_type sourced_from {
            get {
                return this.sourced_fromField;
            }
            set {
                this.sourced_fromField = value;
            }
        }
        
        /// <remarks/>
        public bool log_only {
            get {
                return this.log_onlyField;
            }
            set {
                this.log_onlyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool log_onlySpecified {
            get {
                return this.log_onlyFieldSpecified;
            }
            set {
                this.log_onlyFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool skip_duplicate_suppression {
            get {
                return this.skip_duplicate_suppressionField;
            }
            set {
                this.skip_duplicate_suppressionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool skip_duplicate_suppressionSpecified {
            get {
                return this.skip_duplicate_suppressionFieldSpecified;
            }
            set {
                this.skip_duplicate_suppressionFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool instruction_available {
            get {
                return this.instruction_availableField;
            }
            set {
                this.instruction_availableField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool instruction_availableSpecified {
            get {
                return this.instruction_availableFieldSpecified;
            }
            set {
                this.instruction_availableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool received_as_notify {
            get {
                return this.received_as_notifyField;
            }
            set {
                this.received_as_notifyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool received_as_notifySpecified {
            get {
                return this.received_as_notifyFieldSpecified;
            }
            set {
                this.received_as_notifyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("affects_business_service", IsNullable=false)]
        public affects_business_service_type[] affects_business_service_list {
            get {
                return this.affects_business_service_listField;
            }
            set {
                this.affects_business_service_listField = value;
            }
        }
        
        /// <remarks/>
        public string time_created_label {
            get {
                return this.time_created_labelField;
            }
            set {
                this.time_created_labelField = value;
            }
        }
        
        /// <remarks/>
        public string time_changed_label {
            get {
                return this.time_changed_labelField;
            }
            set {
                this.time_changed_labelField = value;
            }
        }
        
        /// <remarks/>
        public string time_received_label {
            get {
                return this.time_received_labelField;
            }
            set {
                this.time_received_labelField = value;
            }
        }
        
        /// <remarks/>
        public string time_first_received_label {
            get {
                return this.time_first_received_labelField;
            }
            set {
                this.time_first_received_labelField = value;
            }
        }
        
        /// <remarks/>
        public string time_state_changed_label {
            get {
                return this.time_state_changed_labelField;
            }
            set {
                this.time_state_changed_labelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool relationships_included {
            get {
                return this.relationships_includedField;
            }
            set {
                this.relationships_includedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool relationships_includedSpecified {
            get {
                return this.relationships_includedFieldSpecified;
            }
            set {
                this.relationships_includedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
}
