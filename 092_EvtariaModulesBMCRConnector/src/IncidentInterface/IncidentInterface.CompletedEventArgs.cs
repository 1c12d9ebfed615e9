namespace Evtaria.Modules.BMCRConnector.IncidentInterface {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:EVTARIA_IncidentInterface_WS")]
    public enum Contact_SensitivityType {
        
        /// <remarks/>
        Sensitive,
        
        /// <remarks/>
        Standard,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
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
        
        /// <remarks/>
        public string Assigned_Group_Shift_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public string Assigned_Support_Company {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        /// <remarks/>
        public string Assigned_Support_Organization {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        /// <remarks/>
        public string Assignee {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
        
        /// <remarks/>
        public string Categorization_Tier_1 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
        
        /// <remarks/>
        public string Categorization_Tier_2 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[6]));
            }
        }
        
        /// <remarks/>
        public string Categorization_Tier_3 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[7]));
            }
        }
        
        /// <remarks/>
        public string City {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[8]));
            }
        }
        
        /// <remarks/>
        public string Closure_Manufacturer {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[9]));
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Category_Tier1 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[10]));
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Category_Tier2 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[11]));
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Category_Tier3 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[12]));
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Model_Version {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[13]));
            }
        }
        
        /// <remarks/>
        public string Closure_Product_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[14]));
            }
        }
        
        /// <remarks/>
        public string Company {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[15]));
            }
        }
        
        /// <remarks/>
        public string Contact_Company {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[16]));
            }
        }
        
        /// <remarks/>
        public Contact_SensitivityType?Contact_Sensitivity {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Contact_SensitivityType?)(this.results[17]));
            }
        }
        
        /// <remarks/>
        public string Country {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[18]));
            }
        }
        
        /// <remarks/>
        public string Department {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[19]));
            }
        }
        
        /// <remarks/>
        public string Summary {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[20]));
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[21]));
            }
        }
        
        /// <remarks/>
        public string First_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[22]));
            }
        }
        
        /// <remarks/>
        public ImpactType? Impact {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ImpactType?)(this.results[23]));
            }
        }
        
        /// <remarks/>
        public string Last_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[24]));
            }
        }
        
        /// <remarks/>
        public string Manufacturer {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[25]));
            }
        }
        
        /// <remarks/>
        public string Middle_Initial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[26]));
            }
        }
        
        /// <remarks/>
        public string Organization {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[27]));
            }
        }
        
        /// <remarks/>
        public string Phone_Number {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[28]));
            }
        }
        
        /// <remarks/>
        public PriorityType? Priority {
            get {
                this.RaiseExceptionIfNecessary();
                return ((PriorityType?)(this.results[29]));
            }
        }
        
        /// <remarks/>
        public int? Priority_Weight {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int?)(this.results[30]));
            }
        }
        
        /// <remarks/>
        public string Product_Categorization_Tier_1 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[31]));
            }
        }
        
        /// <remarks/>
        public string Product_Categorization_Tier_2 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[32]));
            }
        }
        
        /// <remarks/>
        public string Product_Categorization_Tier_3 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[33]));
            }
        }
        
        /// <remarks/>
        public string Product_Model_Version {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[34]));
            }
        }
        
        /// <remarks/>
        public string Product_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[35]));
            }
        }
        
        /// <remarks/>
        public string Region {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[36]));
            }
        }
        
        /// <remarks/>
        public Reported_SourceType? Reported_Source {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Reported_SourceType?)(this.results[37]));
            }
        }
        
        /// <remarks/>
        public string Resolution {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[38]));
            }
        }
        
        /// <remarks/>
        public string Resolution_Category {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[39]));
            }
        }
        
        /// <remarks/>
        public string Resolution_Category_Tier_2 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[40]));
            }
        }
        
        /// <remarks/>
        public string Resolution_Category_Tier_3 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[41]));
            }
        }
        
        /// <remarks/>
        public Service_TypeType? Service_Type {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Service_TypeType?)(this.results[42]));
            }
        }
        
        /// <remarks/>
        public string Site {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[43]));
            }
        }
        
        /// <remarks/>
        public string Site_Group {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[44]));
            }
        }
        
        /// <remarks/>
        public StatusType Status {
            get {
                this.RaiseExceptionIfNecessary();
                return ((StatusType)(this.results[45]));
            }
        }
        
        /// <remarks/>
        public Status_ReasonType? Status_Reason {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Status_ReasonType?)(this.results[46]));
            }
        }
        
        /// <remarks/>
        public bool Status_ReasonSpecified {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[47]));
            }
        }
        
        /// <remarks/>
        public UrgencyType? Urgency {
            get {
                this.RaiseExceptionIfNecessary();
                return ((UrgencyType?)(this.results[48]));
            }
        }
        
        /// <remarks/>
        public VIPType? VIP {
            get {
                this.RaiseExceptionIfNecessary();
                return ((VIPType?)(this.results[49]));
            }
        }
        
        /// <remarks/>
        public string ServiceCI {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[50]));
            }
        }
        
        /// <remarks/>
        public string ServiceCI_ReconID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[51]));
            }
        }
        
        /// <remarks/>
        public string HPD_CI {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[52]));
            }
        }
        
        /// <remarks/>
        public string HPD_CI_ReconID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[53]));
            }
        }
        
        /// <remarks/>
        public string HPD_CI_FormName {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[54]));
            }
        }
        
        /// <remarks/>
        public string z1D_CI_FormName {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[55]));
            }
        }
        
        /// <remarks/>
        public string Reported_Date {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[56]));
            }
        }
        
        /// <remarks/>
        public string Target_Date {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[57]));
            }
        }
        
        /// <remarks/>
        public string Submit_Date {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[58]));
            }
        }
        
        /// <remarks/>
        public string Submitted_By {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[59]));
            }
        }
        
        /// <remarks/>
        public string Closed_Date {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[60]));
            }
        }
        
        /// <remarks/>
        public string Required_Resolution_Date {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[61]));
            }
        }
        
        /// <remarks/>
        public string Last_Modified_Date {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[62]));
            }
        }
        
        /// <remarks/>
        public string Last_Modified_By {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[63]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpDesk_Modify_DoAction_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_Modify_DoAction_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpDesk_Modify_DoActionWithWorklog_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_Modify_DoActionWithWorklog_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Foundation_GetSupportGroupsListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal Foundation_GetSupportGroupsListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OutputMapping9GetListValues[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OutputMapping9GetListValues[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Foundation_GetSupportGroupMembersListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal Foundation_GetSupportGroupMembersListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OutputMapping10GetListValues[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OutputMapping10GetListValues[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Foundation_GetSupportGroupMemberData_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal Foundation_GetSupportGroupMemberData_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        
        /// <remarks/>
        public string PhoneNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public string MobileNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        /// <remarks/>
        public string PagerNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        /// <remarks/>
        public string ACDNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Foundation_GetPersonData_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal Foundation_GetPersonData_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
        
        /// <remarks/>
        public string First_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        /// <remarks/>
        public string Last_Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        /// <remarks/>
        public string Email {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        /// <remarks/>
        public string PhoneNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
        
        /// <remarks/>
        public string MobileNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
        
        /// <remarks/>
        public string PagerNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[6]));
            }
        }
        
        /// <remarks/>
        public string ACDNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[7]));
            }
        }
        
        /// <remarks/>
        public string RemedyLoginID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[8]));
            }
        }
        
        /// <remarks/>
        public string CorporateID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[9]));
            }
        }
        
        /// <remarks/>
        public string Company {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[10]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HelpDesk_Submit_ServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_Submit_ServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void HelpDesk_Modify_ServiceCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void HelpDesk_Modify_Assignment_ServiceCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void HelpDesk_Modify_DoAction_ServiceCompletedEventHandler(object sender, HelpDesk_Modify_DoAction_ServiceCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void HelpDesk_Modify_DoActionWithWorklog_ServiceCompletedEventHandler(object sender, HelpDesk_Modify_DoActionWithWorklog_ServiceCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void Foundation_GetSupportGroupsListCompletedEventHandler(object sender, Foundation_GetSupportGroupsListCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void Foundation_GetSupportGroupMembersListCompletedEventHandler(object sender, Foundation_GetSupportGroupMembersListCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void Foundation_GetSupportGroupMemberData_ServiceCompletedEventHandler(object sender, Foundation_GetSupportGroupMemberData_ServiceCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void Foundation_GetPersonData_ServiceCompletedEventHandler(object sender, Foundation_GetPersonData_ServiceCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void HelpDesk_GetWorkInfoListCompletedEventHandler(object sender, HelpDesk_GetWorkInfoListCompletedEventArgs e);
}
