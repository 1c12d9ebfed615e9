namespace Evtaria.Modules.BMCRConnector.IncidentInterface {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:EVTARIA_IncidentInterface_WS")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:EVTARIA_IncidentInterface_WS", IsNullable=false)]
    public partial class AuthenticationInfo : System.Web.Services.Protocols.SoapHeader {
        
        private string userNameField;
        
        private string passwordField;
        
        private string authenticationField;
        
        private string localeField;
        
        private string timeZoneField;
        
        /// <remarks/>
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public string authentication {
            get {
                return this.authenticationField;
            }
            set {
                this.authenticationField = value;
            }
        }
        
        /// <remarks/>
        public string locale {
            get {
                return this.localeField;
            }
            set {
                this.localeField = value;
            }
        }
        
        /// <remarks/>
        public string timeZone {
            get {
                return this.timeZoneField;
            }
            set {
                this.timeZoneField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:EVTARIA_IncidentInterface_WS")]
    public partial class GetListOutputMapGetListValues {
        
        private string assigned_GroupField;
        
        private string assigned_Group_Shift_NameField;
        
        private string assigned_Support_CompanyField;
        
        private string assigned_Support_OrganizationField;
        
        private string assigneeField;
        
        private string categorization_Tier_1Field;
        
        private string categorization_Tier_2Field;
        
        private string categorization_Tier_3Field;
        
        private string cityField;
        
        private string closure_ManufacturerField;
        
        private string closure_Product_Category_Tier1Field;
        
        private string closure_Product_Category_Tier2Field;
        
        private string closure_Product_Category_Tier3Field;
        
        private string closure_Product_Model_VersionField;
        
        private string closure_Product_NameField;
        
        private string companyField;
        
        private string contact_CompanyField;
        
        private Contact_SensitivityType? contact_SensitivityField;
        
        private string countryField;
        
        private string departmentField;
        
        private string summaryField;

        private string notesField;
        
        private string first_NameField;
        
        private ImpactType? impactField;
        
        private string incident_NumberField;
        
        private string internet_EmailField;
        
        private string last_NameField;
        
        private string manufacturerField;
        
        private string middle_InitialField;
        
        private string organizationField;
        
        private string phone_NumberField;
        
        private PriorityType? priorityField;
        
        private int? priority_WeightField;
        
        private string product_Categorization_Tier_1Field;
        
        private string product_Categorization_Tier_2Field;
        
        private string product_Categorization_Tier_3Field;
        
        private string product_Model_VersionField;
        
        private string product_NameField;
        
        private string regionField;
        
        private Reported_SourceType? reported_SourceField;
        
        private string resolutionField;
        
        private string resolution_CategoryField;
        
        private string resolution_Category_Tier_2Field;
        
        private string resolution_Category_Tier_3Field;
        
        private Service_TypeType? service_TypeField;
        
        private string siteField;
        
        private string site_GroupField;
        
        private StatusType statusField;
        
        private Status_ReasonType? status_ReasonField;

        private bool status_ReasonFieldSpecified;

        private UrgencyType? urgencyField;
        
        private VIPType? vIPField;
        
        private string serviceCIField;
        
        private string serviceCI_ReconIDField;
        
        private string hPD_CIField;
        
        private string hPD_CI_ReconIDField;
        
        private string hPD_CI_FormNameField;
        
        private string z1D_CI_FormNameField;
        
        private System.DateTime reported_DateField;

        private bool reported_DateFieldSpecified;

        private System.DateTime? target_DateField;
        
        private bool target_DateFieldSpecified;

        private System.DateTime? submit_DateField;
        
        private bool submit_DateFieldSpecified;

        private string submitted_ByField;
        
        private System.DateTime? closed_DateField;
        
        private bool closed_DateFieldSpecified;

        private System.DateTime? required_Resolution_DateField;

        private bool required_Resolution_DateFieldSpecified;

        private string last_Modified_DateField;
        
        private string last_Modified_ByField;
        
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
        public string Assigned_Group_Shift_Name {
            get {
                return this.assigned_Group_Shift_NameField;
            }
            set {
                this.assigned_Group_Shift_NameField = value;
            }
        }
        
        /// <remarks/>
        public string Assigned_Support_Company {
            get {
                return this.assigned_Support_CompanyField;
            }
            set {
                this.assigned_Support_CompanyField = value;
            }
        }
        
        /// <remarks/>
        public string Assigned_Support_Organization {
            get {
                return this.assigned_Support_OrganizationField;
            }
            set {
                this.assigned_Support_OrganizationField = value;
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
        public string Categorization_Tier_1 {
            get {
                return this.categorization_Tier_1Field;
            }
            set {
                this.categorization_Tier_1Field = value;
            }
        }
        
        /// <remarks/>
        public string Categorization_Tier_2 {
            get {
                return this.categorization_Tier_2Field;
            }
            set {
                this.categorization_Tier_2Field = value;
            }
        }
        
        /// <remarks/>
        public string Categorization_Tier_3 {
            get {
                return this.categorization_Tier_3Field;
            }
            set {
                this.categorization_Tier_3Field = value;
            }
        }
        
        /// <remarks/>
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        /// <remarks/>
        public string Closure_Manufacturer {
            get {
                return this.closure_ManufacturerField;
            }
            set {
                this.closure_ManufacturerField = value;
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Category_Tier1 {
            get {
                return this.closure_Product_Category_Tier1Field;
            }
            set {
                this.closure_Product_Category_Tier1Field = value;
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Category_Tier2 {
            get {
                return this.closure_Product_Category_Tier2Field;
            }
            set {
                this.closure_Product_Category_Tier2Field = value;
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Category_Tier3 {
            get {
                return this.closure_Product_Category_Tier3Field;
            }
            set {
                this.closure_Product_Category_Tier3Field = value;
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Model_Version {
            get {
                return this.closure_Product_Model_VersionField;
            }
            set {
                this.closure_Product_Model_VersionField = value;
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Name {
            get {
                return this.closure_Product_NameField;
            }
            set {
                this.closure_Product_NameField = value;
            }
        }
        
        /// <remarks/>
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        /// <remarks/>
        public string Contact_Company {
            get {
                return this.contact_CompanyField;
            }
            set {
                this.contact_CompanyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Contact_SensitivityType? Contact_Sensitivity {
            get {
                return this.contact_SensitivityField;
            }
            set {
                this.contact_SensitivityField = value;
            }
        }
        
        /// <remarks/>
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        /// <remarks/>
        public string Department {
            get {
                return this.departmentField;
            }
            set {
                this.departmentField = value;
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
        public string First_Name {
            get {
                return this.first_NameField;
            }
            set {
                this.first_NameField = value;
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
        [System.Xml.Serialization.XmlElementAttribute("Internet_E-mail")]
        public string Internet_Email {
            get {
                return this.internet_EmailField;
            }
            set {
                this.internet_EmailField = value;
            }
        }
        
        /// <remarks/>
        public string Last_Name {
            get {
                return this.last_NameField;
            }
            set {
                this.last_NameField = value;
            }
        }
        
        /// <remarks/>
        public string Manufacturer {
            get {
                return this.manufacturerField;
            }
            set {
                this.manufacturerField = value;
            }
        }
        
        /// <remarks/>
        public string Middle_Initial {
            get {
                return this.middle_InitialField;
            }
            set {
                this.middle_InitialField = value;
            }
        }
        
        /// <remarks/>
        public string Organization {
            get {
                return this.organizationField;
            }
            set {
                this.organizationField = value;
            }
        }
        
        /// <remarks/>
        public string Phone_Number {
            get {
                return this.phone_NumberField;
            }
            set {
                this.phone_NumberField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? Priority_Weight {
            get {
                return this.priority_WeightField;
            }
            set {
                this.priority_WeightField = value;
            }
        }
        
        /// <remarks/>
        public string Product_Categorization_Tier_1 {
            get {
                return this.product_Categorization_Tier_1Field;
            }
            set {
                this.product_Categorization_Tier_1Field = value;
            }
        }
        
        /// <remarks/>
        public string Product_Categorization_Tier_2 {
            get {
                return this.product_Categorization_Tier_2Field;
            }
            set {
                this.product_Categorization_Tier_2Field = value;
            }
        }
        
        /// <remarks/>
        public string Product_Categorization_Tier_3 {
            get {
                return this.product_Categorization_Tier_3Field;
            }
            set {
                this.product_Categorization_Tier_3Field = value;
            }
        }
        
        /// <remarks/>
        public string Product_Model_Version {
            get {
                return this.product_Model_VersionField;
            }
            set {
                this.product_Model_VersionField = value;
            }
        }
        
        /// <remarks/>
        public string Product_Name {
            get {
                return this.product_NameField;
            }
            set {
                this.product_NameField = value;
            }
        }
        
        /// <remarks/>
        public string Region {
            get {
                return this.regionField;
            }
            set {
                this.regionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Reported_SourceType? Reported_Source {
            get {
                return this.reported_SourceField;
            }
            set {
                this.reported_SourceField = value;
            }
        }
        
        /// <remarks/>
        public string Resolution {
            get {
                return this.resolutionField;
            }
            set {
                this.resolutionField = value;
            }
        }
        
        /// <remarks/>
        public string Resolution_Category {
            get {
                return this.resolution_CategoryField;
            }
            set {
                this.resolution_CategoryField = value;
            }
        }
        
        /// <remarks/>
        public string Resolution_Category_Tier_2 {
            get {
                return this.resolution_Category_Tier_2Field;
            }
            set {
                this.resolution_Category_Tier_2Field = value;
            }
        }
        
        /// <remarks/>
        public string Resolution_Category_Tier_3 {
            get {
                return this.resolution_Category_Tier_3Field;
            }
            set {
                this.resolution_Category_Tier_3Field = value;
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
        public string Site {
            get {
                return this.siteField;
            }
            set {
                this.siteField = value;
            }
        }
        
        /// <remarks/>
        public string Site_Group {
            get {
                return this.site_GroupField;
            }
            set {
                this.site_GroupField = value;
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
        public Status_ReasonType? Status_Reason {
            get {
                return this.status_ReasonField;
            }
            set {
                this.status_ReasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Status_ReasonSpecified {
            get {
                return this.status_ReasonFieldSpecified;
            }
            set {
                this.status_ReasonFieldSpecified = value;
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public VIPType? VIP {
            get {
                return this.vIPField;
            }
            set {
                this.vIPField = value;
            }
        }
        
        /// <remarks/>
        public string ServiceCI {
            get {
                return this.serviceCIField;
            }
            set {
                this.serviceCIField = value;
            }
        }
        
        /// <remarks/>
        public string ServiceCI_ReconID {
            get {
                return this.serviceCI_ReconIDField;
            }
            set {
                this.serviceCI_ReconIDField = value;
            }
        }
        
        /// <remarks/>
        public string HPD_CI {
            get {
                return this.hPD_CIField;
            }
            set {
                this.hPD_CIField = value;
            }
        }
        
        /// <remarks/>
        public string HPD_CI_ReconID {
            get {
                return this.hPD_CI_ReconIDField;
            }
            set {
                this.hPD_CI_ReconIDField = value;
            }
        }
        
        /// <remarks/>
        public string HPD_CI_FormName {
            get {
                return this.hPD_CI_FormNameField;
            }
            set {
                this.hPD_CI_FormNameField = value;
            }
        }
        
        /// <remarks/>
        public string z1D_CI_FormName {
            get {
                return this.z1D_CI_FormNameField;
            }
            set {
                this.z1D_CI_FormNameField = value;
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Reported_DateSpecified {
            get {
                return this.reported_DateFieldSpecified;
            }
            set {
                this.reported_DateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? Target_Date {
            get {
                return this.target_DateField;
            }
            set {
                this.target_DateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Target_DateSpecified {
            get {
                return this.target_DateFieldSpecified;
            }
            set {
                this.target_DateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? Submit_Date {
            get {
                return this.submit_DateField;
            }
            set {
                this.submit_DateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Submit_DateSpecified {
            get {
                return this.submit_DateFieldSpecified;
            }
            set {
                this.submit_DateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Submitted_By {
            get {
                return this.submitted_ByField;
            }
            set {
                this.submitted_ByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? Closed_Date {
            get {
                return this.closed_DateField;
            }
            set {
                this.closed_DateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Closed_DateSpecified {
            get {
                return this.closed_DateFieldSpecified;
            }
            set {
                this.closed_DateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? Required_Resolution_Date {
            get {
                return this.required_Resolution_DateField;
            }
            set {
                this.required_Resolution_DateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Required_Resolution_DateSpecified {
            get {
                return this.required_Resolution_DateFieldSpecified;
            }
            set {
                this.required_Resolution_DateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Last_Modified_Date {
            get {
                return this.last_Modified_DateField;
            }
            set {
                this.last_Modified_DateField = value;
            }
        }
        
        /// <remarks/>
        public string Last_Modified_By {
            get {
                return this.last_Modified_ByField;
            }
            set {
                this.last_Modified_ByField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:EVTARIA_IncidentInterface_WS")]
    public partial class ListWOObjectQueryGetListValues {
        
        private string workInfoInstanceIDField;
        
        private WorkInfoStatusType workInfoStatusField;
        
        private Work_Info_TypeType? workInfoTypeField;
        
        private Work_Info_SourceType? workInfoCommSourceField;
        
        private string workInfoSummaryField;
        
        private string workInfoNotesField;
        
        private string parentIDField;
        
        private VIPType? workInfoSecureLogField;
        
        private System.DateTime workInfoSubmitDateField;

        private bool workInfoSubmitDateFieldSpecified;

        private string workInfoAttachment1NameField;
        
        private byte[] workInfoAttachment1DataField;
        
        private int workInfoAttachment1OrigSizeField;
        
        private string workInfoAttachment2NameField;
        
        private byte[] workInfoAttachment2DataField;
        
        private int workInfoAttachment2OrigSizeField;
        
        private string workInfoAttachment3NameField;
        
        private byte[] workInfoAttachment3DataField;
        
        private int workInfoAttachment3OrigSizeField;
        
        /// <remarks/>
        public string WorkInfoInstanceID {
            get {
                return this.workInfoInstanceIDField;
            }
            set {
                this.workInfoInstanceIDField = value;
            }
        }
        
        /// <remarks/>
        public WorkInfoStatusType WorkInfoStatus {
            get {
                return this.workInfoStatusField;
            }
            set {
                this.workInfoStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Work_Info_TypeType? WorkInfoType {
            get {
                return this.workInfoTypeField;
            }
            set {
                this.workInfoTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public Work_Info_SourceType? WorkInfoCommSource {
            get {
                return this.workInfoCommSourceField;
            }
            set {
                this.workInfoCommSourceField = value;
            }
        }
        
        /// <remarks/>
        public string WorkInfoSummary {
            get {
                return this.workInfoSummaryField;
            }
            set {
                this.workInfoSummaryField = value;
            }
        }
        
        /// <remarks/>
        public string WorkInfoNotes {
            get {
                return this.workInfoNotesField;
            }
            set {
                this.workInfoNotesField = value;
            }
        }
        
        /// <remarks/>
        public string ParentID {
            get {
                return this.parentIDField;
            }
            set {
                this.parentIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public VIPType? WorkInfoSecureLog {
            get {
                return this.workInfoSecureLogField;
            }
            set {
                this.workInfoSecureLogField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime WorkInfoSubmitDate {
            get {
                return this.workInfoSubmitDateField;
            }
            set {
                this.workInfoSubmitDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WorkInfoSubmitDateSpecified {
            get {
                return this.workInfoSubmitDateFieldSpecified;
            }
            set {
                this.workInfoSubmitDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string WorkInfoAttachment1Name {
            get {
                return this.workInfoAttachment1NameField;
            }
            set {
                this.workInfoAttachment1NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] WorkInfoAttachment1Data {
            get {
                return this.workInfoAttachment1DataField;
            }
            set {
                this.workInfoAttachment1DataField = value;
            }
        }
        
        /// <remarks/>
        public int WorkInfoAttachment1OrigSize {
            get {
                return this.workInfoAttachment1OrigSizeField;
            }
            set {
                this.workInfoAttachment1OrigSizeField = value;
            }
        }
        
        /// <remarks/>
        public string WorkInfoAttachment2Name {
            get {
                return this.workInfoAttachment2NameField;
            }
            set {
                this.workInfoAttachment2NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] WorkInfoAttachment2Data {
            get {
                return this.workInfoAttachment2DataField;
            }
            set {
                this.workInfoAttachment2DataField = value;
            }
        }
        
        /// <remarks/>
        public int WorkInfoAttachment2OrigSize {
            get {
                return this.workInfoAttachment2OrigSizeField;
            }
            set {
                this.workInfoAttachment2OrigSizeField = value;
            }
        }
        
        /// <remarks/>
        public string WorkInfoAttachment3Name {
            get {
                return this.workInfoAttachment3NameField;
            }
            set {
                this.workInfoAttachment3NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] WorkInfoAttachment3Data {
            get {
                return this.workInfoAttachment3DataField;
            }
            set {
                this.workInfoAttachment3DataField = value;
            }
        }
        
        /// <remarks/>
        public int WorkInfoAttachment3OrigSize {
            get {
                return this.workInfoAttachment3OrigSizeField;
            }
            set {
                this.workInfoAttachment3OrigSizeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:EVTARIA_IncidentInterface_WS")]
    public partial class OutputMapping9GetListValues {
        
        private string supportCompanyField;
        
        private string supportOrganizationField;
        
        private string supportGroupNameField;
        
        private string supportGroupRoleField;
        
        private string supportGroupIDField;
        
        private string supportGroupInstanceIDField;
        
        private WorkInfoStatusType supportGroupStatusField;
        
        /// <remarks/>
        public string SupportCompany {
            get {
                return this.supportCompanyField;
            }
            set {
                this.supportCompanyField = value;
            }
        }
        
        /// <remarks/>
        public string SupportOrganization {
            get {
                return this.supportOrganizationField;
            }
            set {
                this.supportOrganizationField = value;
            }
        }
        
        /// <remarks/>
        public string SupportGroupName {
            get {
                return this.supportGroupNameField;
            }
            set {
                this.supportGroupNameField = value;
            }
        }
        
        /// <remarks/>
        public string SupportGroupRole {
            get {
                return this.supportGroupRoleField;
            }
            set {
                this.supportGroupRoleField = value;
            }
        }
        
        /// <remarks/>
        public string SupportGroupID {
            get {
                return this.supportGroupIDField;
            }
            set {
                this.supportGroupIDField = value;
            }
        }
        
        /// <remarks/>
        public string SupportGroupInstanceID {
            get {
                return this.supportGroupInstanceIDField;
            }
            set {
                this.supportGroupInstanceIDField = value;
            }
        }
        
        /// <remarks/>
        public WorkInfoStatusType SupportGroupStatus {
            get {
                return this.supportGroupStatusField;
            }
            set {
                this.supportGroupStatusField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:EVTARIA_IncidentInterface_WS")]
    public partial class OutputMapping10GetListValues {
        
        private string companyField;
        
        private string first_NameField;
        
        private string last_NameField;
        
        private string remedyLoginIDField;
        
        private string personIDField;
        
        private WorkInfoStatusType? status_SGPField;
        
        private WorkInfoStatusType? status_SGAField;
        
        private string supportCompanyField;
        
        private string supportOrgnaizationField;
        
        private string supportGroupNameField;
        
        private string supportGroupIDField;
        
        private VIPType? defaultSupportGroupField;
        
        /// <remarks/>
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        /// <remarks/>
        public string First_Name {
            get {
                return this.first_NameField;
            }
            set {
                this.first_NameField = value;
            }
        }
        
        /// <remarks/>
        public string Last_Name {
            get {
                return this.last_NameField;
            }
            set {
                this.last_NameField = value;
            }
        }
        
        /// <remarks/>
        public string RemedyLoginID {
            get {
                return this.remedyLoginIDField;
            }
            set {
                this.remedyLoginIDField = value;
            }
        }
        
        /// <remarks/>
        public string PersonID {
            get {
                return this.personIDField;
            }
            set {
                this.personIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public WorkInfoStatusType? Status_SGP {
            get {
                return this.status_SGPField;
            }
            set {
                this.status_SGPField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public WorkInfoStatusType? Status_SGA {
            get {
                return this.status_SGAField;
            }
            set {
                this.status_SGAField = value;
            }
        }
        
        /// <remarks/>
        public string SupportCompany {
            get {
                return this.supportCompanyField;
            }
            set {
                this.supportCompanyField = value;
            }
        }
        
        /// <remarks/>
        public string SupportOrgnaization {
            get {
                return this.supportOrgnaizationField;
            }
            set {
                this.supportOrgnaizationField = value;
            }
        }
        
        /// <remarks/>
        public string SupportGroupName {
            get {
                return this.supportGroupNameField;
            }
            set {
                this.supportGroupNameField = value;
            }
        }
        
        /// <remarks/>
        public string SupportGroupID {
            get {
                return this.supportGroupIDField;
            }
            set {
                this.supportGroupIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public VIPType? DefaultSupportGroup {
            get {
                return this.defaultSupportGroupField;
            }
            set {
                this.defaultSupportGroupField = value;
            }
        }
    }
}
