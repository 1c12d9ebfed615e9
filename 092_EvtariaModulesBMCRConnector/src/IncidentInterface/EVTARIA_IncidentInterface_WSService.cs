namespace Evtaria.Modules.BMCRConnector.IncidentInterface {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EVTARIA_IncidentInterface_WSPortTypePortTypeSoapBinding", Namespace="urn:EVTARIA_IncidentInterface_WS")]
    public partial class EVTARIA_IncidentInterface_WSService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Checks the server certificate of this client's requests alone; when null, the
        /// process-wide check of ServicePointManager applies.
        /// </summary>
        public System.Net.Security.RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; set; }
        
        protected override System.Net.WebRequest GetWebRequest(System.Uri uri) {
            System.Net.WebRequest request = base.GetWebRequest(uri);
            if (request is System.Net.HttpWebRequest httpRequest) {
                httpRequest.ServerCertificateValidationCallback = this.ServerCertificateValidationCallback;
            }
            return request;
        }
        
        private AuthenticationInfo authenticationInfoValueField;
        
        private System.Threading.SendOrPostCallback HelpDesk_Query_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_QueryList_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_Modify_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_GetWorkInfoListOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_Modify_Assignment_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_Modify_DoAction_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_Modify_DoActionWithWorklog_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback Foundation_GetSupportGroupsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback Foundation_GetSupportGroupMembersListOperationCompleted;
        
        private System.Threading.SendOrPostCallback Foundation_GetSupportGroupMemberData_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback Foundation_GetPersonData_ServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback HelpDesk_Submit_ServiceOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public EVTARIA_IncidentInterface_WSService() {
            this.Url = global::Evtaria.Modules.BMCRConnector.Properties.Settings.Default.Evtaria_Modules_BMCRConnector_JALVINO_IncidentInterface_EVTARIA_IncidentInterface_WSService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public AuthenticationInfo AuthenticationInfoValue {
            get {
                return this.authenticationInfoValueField;
            }
            set {
                this.authenticationInfoValueField = value;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event HelpDesk_Query_ServiceCompletedEventHandler HelpDesk_Query_ServiceCompleted;
        
        public event HelpDesk_QueryList_ServiceCompletedEventHandler HelpDesk_QueryList_ServiceCompleted;
        
        public event HelpDesk_Modify_ServiceCompletedEventHandler HelpDesk_Modify_ServiceCompleted;
        
        public event HelpDesk_GetWorkInfoListCompletedEventHandler HelpDesk_GetWorkInfoListCompleted;
        
        public event HelpDesk_Modify_Assignment_ServiceCompletedEventHandler HelpDesk_Modify_Assignment_ServiceCompleted;
        
        public event HelpDesk_Modify_DoAction_ServiceCompletedEventHandler HelpDesk_Modify_DoAction_ServiceCompleted;
        
        public event HelpDesk_Modify_DoActionWithWorklog_ServiceCompletedEventHandler HelpDesk_Modify_DoActionWithWorklog_ServiceCompleted;
        
        public event Foundation_GetSupportGroupsListCompletedEventHandler Foundation_GetSupportGroupsListCompleted;
        
        public event Foundation_GetSupportGroupMembersListCompletedEventHandler Foundation_GetSupportGroupMembersListCompleted;
        
        public event Foundation_GetSupportGroupMemberData_ServiceCompletedEventHandler Foundation_GetSupportGroupMemberData_ServiceCompleted;
        
        public event Foundation_GetPersonData_ServiceCompletedEventHandler Foundation_GetPersonData_ServiceCompleted;
        
        public event HelpDesk_Submit_ServiceCompletedEventHandler HelpDesk_Submit_ServiceCompleted;
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_Query_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Assigned_Group")]
        public string HelpDesk_Query_Service(string Incident_Number, out string Assigned_Group_Shift_Name, out string Assigned_Support_Company, out string Assigned_Support_Organization, out string Assignee, out string Categorization_Tier_1, out string Categorization_Tier_2, out string Categorization_Tier_3, out string City, out string Closure_Manufacturer, out string Closure_Product_Category_Tier1, out string Closure_Product_Category_Tier2, out string Closure_Product_Category_Tier3, out string Closure_Product_Model_Version, out string Closure_Product_Name, out string Company, out string Contact_Company, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<Contact_SensitivityType> Contact_Sensitivity, out string Country, out string Department, out string Summary, out string Notes, out string First_Name, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<ImpactType> Impact, out string Last_Name, out string Manufacturer, out string Middle_Initial, out string Organization, out string Phone_Number, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<PriorityType> Priority, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<int> Priority_Weight, out string Product_Categorization_Tier_1, out string Product_Categorization_Tier_2, out string Product_Categorization_Tier_3, out string Product_Model_Version, out string Product_Name, out string Region, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<Reported_SourceType> Reported_Source, out string Resolution, out string Resolution_Category, out string Resolution_Category_Tier_2, out string Resolution_Category_Tier_3, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<Service_TypeType> Service_Type, out string Site, out string Site_Group, out StatusType Status, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<Status_ReasonType> Status_Reason, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] out bool Status_ReasonSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<UrgencyType> Urgency, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<VIPType> VIP, out string ServiceCI, out string ServiceCI_ReconID, out string HPD_CI, out string HPD_CI_ReconID, out string HPD_CI_FormName, out string z1D_CI_FormName, out string Reported_Date, out string Target_Date, out string Submit_Date, out string Submitted_By, out string Closed_Date, out string Required_Resolution_Date, out string Last_Modified_Date, out string Last_Modified_By) {
            object[] results = this.Invoke("HelpDesk_Query_Service", new object[] {
                        Incident_Number});
            Assigned_Group_Shift_Name = ((string)(results[1]));
            Assigned_Support_Company = ((string)(results[2]));
            Assigned_Support_Organization = ((string)(results[3]));
            Assignee = ((string)(results[4]));
            Categorization_Tier_1 = ((string)(results[5]));
            Categorization_Tier_2 = ((string)(results[6]));
            Categorization_Tier_3 = ((string)(results[7]));
            City = ((string)(results[8]));
            Closure_Manufacturer = ((string)(results[9]));
            Closure_Product_Category_Tier1 = ((string)(results[10]));
            Closure_Product_Category_Tier2 = ((string)(results[11]));
            Closure_Product_Category_Tier3 = ((string)(results[12]));
            Closure_Product_Model_Version = ((string)(results[13]));
            Closure_Product_Name = ((string)(results[14]));
            Company = ((string)(results[15]));
            Contact_Company = ((string)(results[16]));
            Contact_Sensitivity = ((System.Nullable<Contact_SensitivityType>)(results[17]));
            Country = ((string)(results[18]));
            Department = ((string)(results[19]));
            Summary = ((string)(results[20]));
            Notes = ((string)(results[21]));
            First_Name = ((string)(results[22]));
            Impact = ((System.Nullable<ImpactType>)(results[23]));
            Last_Name = ((string)(results[24]));
            Manufacturer = ((string)(results[25]));
            Middle_Initial = ((string)(results[26]));
            Organization = ((string)(results[27]));
            Phone_Number = ((string)(results[28]));
            Priority = ((System.Nullable<PriorityType>)(results[29]));
            Priority_Weight = ((System.Nullable<int>)(results[30]));
            Product_Categorization_Tier_1 = ((string)(results[31]));
            Product_Categorization_Tier_2 = ((string)(results[32]));
            Product_Categorization_Tier_3 = ((string)(results[33]));
            Product_Model_Version = ((string)(results[34]));
            Product_Name = ((string)(results[35]));
            Region = ((string)(results[36]));
            Reported_Source = ((System.Nullable<Reported_SourceType>)(results[37]));
            Resolution = ((string)(results[38]));
            Resolution_Category = ((string)(results[39]));
            Resolution_Category_Tier_2 = ((string)(results[40]));
            Resolution_Category_Tier_3 = ((string)(results[41]));
            Service_Type = ((System.Nullable<Service_TypeType>)(results[42]));
            Site = ((string)(results[43]));
            Site_Group = ((string)(results[44]));
            Status = ((StatusType)(results[45]));
            Status_Reason = ((System.Nullable<Status_ReasonType>)(results[46]));
            Status_ReasonSpecified = ((bool)(results[47]));
            Urgency = ((System.Nullable<UrgencyType>)(results[48]));
            VIP = ((System.Nullable<VIPType>)(results[49]));
            ServiceCI = ((string)(results[50]));
            ServiceCI_ReconID = ((string)(results[51]));
            HPD_CI = ((string)(results[52]));
            HPD_CI_ReconID = ((string)(results[53]));
            HPD_CI_FormName = ((string)(results[54]));
            z1D_CI_FormName = ((string)(results[55]));
            Reported_Date = ((string)(results[56]));
            Target_Date = ((string)(results[57]));
            Submit_Date = ((string)(results[58]));
            Submitted_By = ((string)(results[59]));
            Closed_Date = ((string)(results[60]));
            Required_Resolution_Date = ((string)(results[61]));
            Last_Modified_Date = ((string)(results[62]));
            Last_Modified_By = ((string)(results[63]));
            return ((string)(results[0]));
        }
        
        public void HelpDesk_Query_ServiceAsync(string Incident_Number) {
            this.HelpDesk_Query_ServiceAsync(Incident_Number, null);
        }
        
        public void HelpDesk_Query_ServiceAsync(string Incident_Number, object userState) {
            if ((this.HelpDesk_Query_ServiceOperationCompleted == null)) {
                this.HelpDesk_Query_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_Query_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_Query_Service", new object[] {
                        Incident_Number}, this.HelpDesk_Query_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Query_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Query_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Query_ServiceCompleted(this, new HelpDesk_Query_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_QueryList_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getListValues")]
        public GetListOutputMapGetListValues[] HelpDesk_QueryList_Service(string Qualification, string startRecord, string maxLimit) {
            object[] results = this.Invoke("HelpDesk_QueryList_Service", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit});
            return ((GetListOutputMapGetListValues[])(results[0]));
        }
        
        public void HelpDesk_QueryList_ServiceAsync(string Qualification, string startRecord, string maxLimit) {
            this.HelpDesk_QueryList_ServiceAsync(Qualification, startRecord, maxLimit, null);
        }
        
        public void HelpDesk_QueryList_ServiceAsync(string Qualification, string startRecord, string maxLimit, object userState) {
            if ((this.HelpDesk_QueryList_ServiceOperationCompleted == null)) {
                this.HelpDesk_QueryList_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_QueryList_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_QueryList_Service", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit}, this.HelpDesk_QueryList_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_QueryList_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_QueryList_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_QueryList_ServiceCompleted(this, new HelpDesk_QueryList_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_Modify_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HelpDesk_Modify_Service(string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Company, string Summary, string Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<ImpactType> Impact, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Reported_SourceType> Reported_Source, string Resolution, string Resolution_Category, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Resolution_Method, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Service_TypeType> Service_Type, StatusType Status, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<UrgencyType> Urgency, string Action, string Work_Info_Summary, string Work_Info_Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_TypeType> Work_Info_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> Work_Info_Date, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_SourceType> Work_Info_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<VIPType> Work_Info_Locked, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, string Incident_Number, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Status_ReasonType> Status_Reason, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Status_ReasonSpecified, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string z1D_CI_FormName, string WorkInfoAttachment1Name, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, [System.Xml.Serialization.XmlIgnoreAttribute()] bool WorkInfoAttachment1OrigSizeSpecified, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assignee, string Assignee_Login_ID) {
            this.Invoke("HelpDesk_Modify_Service", new object[] {
                        Categorization_Tier_1,
                        Categorization_Tier_2,
                        Categorization_Tier_3,
                        Closure_Manufacturer,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Model_Version,
                        Closure_Product_Name,
                        Company,
                        Summary,
                        Notes,
                        Impact,
                        Manufacturer,
                        Product_Categorization_Tier_1,
                        Product_Categorization_Tier_2,
                        Product_Categorization_Tier_3,
                        Product_Model_Version,
                        Product_Name,
                        Reported_Source,
                        Resolution,
                        Resolution_Category,
                        Resolution_Category_Tier_2,
                        Resolution_Category_Tier_3,
                        Resolution_Method,
                        Service_Type,
                        Status,
                        Urgency,
                        Action,
                        Work_Info_Summary,
                        Work_Info_Notes,
                        Work_Info_Type,
                        Work_Info_Date,
                        Work_Info_Source,
                        Work_Info_Locked,
                        Work_Info_View_Access,
                        Incident_Number,
                        Status_Reason,
                        Status_ReasonSpecified,
                        ServiceCI,
                        ServiceCI_ReconID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        HPD_CI_FormName,
                        z1D_CI_FormName,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assigned_Group,
                        Assignee,
                        Assignee_Login_ID});
        }
        
        public void HelpDesk_Modify_ServiceAsync(string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Company, string Summary, string Notes, System.Nullable<ImpactType> Impact, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, System.Nullable<Reported_SourceType> Reported_Source, string Resolution, string Resolution_Category, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Resolution_Method, System.Nullable<Service_TypeType> Service_Type, StatusType Status, System.Nullable<UrgencyType> Urgency, string Action, string Work_Info_Summary, string Work_Info_Notes, System.Nullable<Work_Info_TypeType> Work_Info_Type, System.Nullable<System.DateTime> Work_Info_Date, System.Nullable<Work_Info_SourceType> Work_Info_Source, System.Nullable<VIPType> Work_Info_Locked, System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, string Incident_Number, System.Nullable<Status_ReasonType> Status_Reason, bool Status_ReasonSpecified, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string z1D_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assignee, string Assignee_Login_ID) {
            this.HelpDesk_Modify_ServiceAsync(Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, Closure_Manufacturer, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Company, Summary, Notes, Impact, Manufacturer, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Reported_Source, Resolution, Resolution_Category, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Resolution_Method, Service_Type, Status, Urgency, Action, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_Date, Work_Info_Source, Work_Info_Locked, Work_Info_View_Access, Incident_Number, Status_Reason, Status_ReasonSpecified, ServiceCI, ServiceCI_ReconID, HPD_CI, HPD_CI_ReconID, HPD_CI_FormName, z1D_CI_FormName, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, Assigned_Support_Company, Assigned_Support_Organization, Assigned_Group, Assignee, Assignee_Login_ID, null);
        }
        
        public void HelpDesk_Modify_ServiceAsync(string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Company, string Summary, string Notes, System.Nullable<ImpactType> Impact, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, System.Nullable<Reported_SourceType> Reported_Source, string Resolution, string Resolution_Category, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Resolution_Method, System.Nullable<Service_TypeType> Service_Type, StatusType Status, System.Nullable<UrgencyType> Urgency, string Action, string Work_Info_Summary, string Work_Info_Notes, System.Nullable<Work_Info_TypeType> Work_Info_Type, System.Nullable<System.DateTime> Work_Info_Date, System.Nullable<Work_Info_SourceType> Work_Info_Source, System.Nullable<VIPType> Work_Info_Locked, System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, string Incident_Number, System.Nullable<Status_ReasonType> Status_Reason, bool Status_ReasonSpecified, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string z1D_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assignee, string Assignee_Login_ID, object userState) {
            if ((this.HelpDesk_Modify_ServiceOperationCompleted == null)) {
                this.HelpDesk_Modify_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_Modify_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_Modify_Service", new object[] {
                        Categorization_Tier_1,
                        Categorization_Tier_2,
                        Categorization_Tier_3,
                        Closure_Manufacturer,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Model_Version,
                        Closure_Product_Name,
                        Company,
                        Summary,
                        Notes,
                        Impact,
                        Manufacturer,
                        Product_Categorization_Tier_1,
                        Product_Categorization_Tier_2,
                        Product_Categorization_Tier_3,
                        Product_Model_Version,
                        Product_Name,
                        Reported_Source,
                        Resolution,
                        Resolution_Category,
                        Resolution_Category_Tier_2,
                        Resolution_Category_Tier_3,
                        Resolution_Method,
                        Service_Type,
                        Status,
                        Urgency,
                        Action,
                        Work_Info_Summary,
                        Work_Info_Notes,
                        Work_Info_Type,
                        Work_Info_Date,
                        Work_Info_Source,
                        Work_Info_Locked,
                        Work_Info_View_Access,
                        Incident_Number,
                        Status_Reason,
                        Status_ReasonSpecified,
                        ServiceCI,
                        ServiceCI_ReconID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        HPD_CI_FormName,
                        z1D_CI_FormName,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assigned_Group,
                        Assignee,
                        Assignee_Login_ID}, this.HelpDesk_Modify_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Modify_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Modify_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Modify_ServiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_GetWorkInfoList", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ListWOQuery")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("getListValues", IsNullable=false)]
        public ListWOObjectQueryGetListValues[] HelpDesk_GetWorkInfoList(string Qualification, string startRecord, string maxLimit) {
            object[] results = this.Invoke("HelpDesk_GetWorkInfoList", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit});
            return ((ListWOObjectQueryGetListValues[])(results[0]));
        }
        
        public void HelpDesk_GetWorkInfoListAsync(string Qualification, string startRecord, string maxLimit) {
            this.HelpDesk_GetWorkInfoListAsync(Qualification, startRecord, maxLimit, null);
        }
        
        public void HelpDesk_GetWorkInfoListAsync(string Qualification, string startRecord, string maxLimit, object userState) {
            if ((this.HelpDesk_GetWorkInfoListOperationCompleted == null)) {
                this.HelpDesk_GetWorkInfoListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_GetWorkInfoListOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_GetWorkInfoList", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit}, this.HelpDesk_GetWorkInfoListOperationCompleted, userState);
        }
        
        private void OnHelpDesk_GetWorkInfoListOperationCompleted(object arg) {
            if ((this.HelpDesk_GetWorkInfoListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_GetWorkInfoListCompleted(this, new HelpDesk_GetWorkInfoListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_Modify_Assignment_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HelpDesk_Modify_Assignment_Service(string Incident_Number, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<StatusType> Status, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool StatusSpecified, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assignee, string Assignee_Login_ID, string Action, string Resolution) {
            this.Invoke("HelpDesk_Modify_Assignment_Service", new object[] {
                        Incident_Number,
                        Status,
                        StatusSpecified,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assigned_Group,
                        Assignee,
                        Assignee_Login_ID,
                        Action,
                        Resolution});
        }
        
        public void HelpDesk_Modify_Assignment_ServiceAsync(string Incident_Number, System.Nullable<StatusType> Status, bool StatusSpecified, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assignee, string Assignee_Login_ID, string Action, string Resolution) {
            this.HelpDesk_Modify_Assignment_ServiceAsync(Incident_Number, Status, StatusSpecified, Assigned_Support_Company, Assigned_Support_Organization, Assigned_Group, Assignee, Assignee_Login_ID, Action, Resolution, null);
        }
        
        public void HelpDesk_Modify_Assignment_ServiceAsync(string Incident_Number, System.Nullable<StatusType> Status, bool StatusSpecified, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assignee, string Assignee_Login_ID, string Action, string Resolution, object userState) {
            if ((this.HelpDesk_Modify_Assignment_ServiceOperationCompleted == null)) {
                this.HelpDesk_Modify_Assignment_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_Modify_Assignment_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_Modify_Assignment_Service", new object[] {
                        Incident_Number,
                        Status,
                        StatusSpecified,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assigned_Group,
                        Assignee,
                        Assignee_Login_ID,
                        Action,
                        Resolution}, this.HelpDesk_Modify_Assignment_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Modify_Assignment_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Modify_Assignment_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Modify_Assignment_ServiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_Modify_DoAction_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Result")]
        public string HelpDesk_Modify_DoAction_Service(string Incident_Number, string Action, string Parameter1, string Parameter2, string Parameter3, string Parameter4, string Parameter5, string Parameter6, string Parameter7, string Parameter8, string Parameter9, string Parameter10) {
            object[] results = this.Invoke("HelpDesk_Modify_DoAction_Service", new object[] {
                        Incident_Number,
                        Action,
                        Parameter1,
                        Parameter2,
                        Parameter3,
                        Parameter4,
                        Parameter5,
                        Parameter6,
                        Parameter7,
                        Parameter8,
                        Parameter9,
                        Parameter10});
            return ((string)(results[0]));
        }
        
        public void HelpDesk_Modify_DoAction_ServiceAsync(string Incident_Number, string Action, string Parameter1, string Parameter2, string Parameter3, string Parameter4, string Parameter5, string Parameter6, string Parameter7, string Parameter8, string Parameter9, string Parameter10) {
            this.HelpDesk_Modify_DoAction_ServiceAsync(Incident_Number, Action, Parameter1, Parameter2, Parameter3, Parameter4, Parameter5, Parameter6, Parameter7, Parameter8, Parameter9, Parameter10, null);
        }
        
        public void HelpDesk_Modify_DoAction_ServiceAsync(string Incident_Number, string Action, string Parameter1, string Parameter2, string Parameter3, string Parameter4, string Parameter5, string Parameter6, string Parameter7, string Parameter8, string Parameter9, string Parameter10, object userState) {
            if ((this.HelpDesk_Modify_DoAction_ServiceOperationCompleted == null)) {
                this.HelpDesk_Modify_DoAction_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_Modify_DoAction_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_Modify_DoAction_Service", new object[] {
                        Incident_Number,
                        Action,
                        Parameter1,
                        Parameter2,
                        Parameter3,
                        Parameter4,
                        Parameter5,
                        Parameter6,
                        Parameter7,
                        Parameter8,
                        Parameter9,
                        Parameter10}, this.HelpDesk_Modify_DoAction_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Modify_DoAction_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Modify_DoAction_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Modify_DoAction_ServiceCompleted(this, new HelpDesk_Modify_DoAction_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_Modify_DoActionWithWorklog_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Result")]
        public string HelpDesk_Modify_DoActionWithWorklog_Service(string Incident_Number, string Action, string Parameter1, string Parameter2, string Parameter3, string Parameter4, string Parameter5, string Parameter6, string Parameter7, string Parameter8, string Parameter9, string Parameter10, string Work_Info_Summary, string Work_Info_Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_TypeType> Work_Info_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_TypeSpecified, string Work_Info_Date, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_SourceType> Work_Info_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_SourceSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<VIPType> Work_Info_Locked, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_LockedSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_View_AccessSpecified) {
            object[] results = this.Invoke("HelpDesk_Modify_DoActionWithWorklog_Service", new object[] {
                        Incident_Number,
                        Action,
                        Parameter1,
                        Parameter2,
                        Parameter3,
                        Parameter4,
                        Parameter5,
                        Parameter6,
                        Parameter7,
                        Parameter8,
                        Parameter9,
                        Parameter10,
                        Work_Info_Summary,
                        Work_Info_Notes,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_Date,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_Locked,
                        Work_Info_LockedSpecified,
                        Work_Info_View_Access,
                        Work_Info_View_AccessSpecified});
            return ((string)(results[0]));
        }
        
        public void HelpDesk_Modify_DoActionWithWorklog_ServiceAsync(string Incident_Number, string Action, string Parameter1, string Parameter2, string Parameter3, string Parameter4, string Parameter5, string Parameter6, string Parameter7, string Parameter8, string Parameter9, string Parameter10, string Work_Info_Summary, string Work_Info_Notes, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, string Work_Info_Date, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<VIPType> Work_Info_Locked, bool Work_Info_LockedSpecified, System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, bool Work_Info_View_AccessSpecified) {
            this.HelpDesk_Modify_DoActionWithWorklog_ServiceAsync(Incident_Number, Action, Parameter1, Parameter2, Parameter3, Parameter4, Parameter5, Parameter6, Parameter7, Parameter8, Parameter9, Parameter10, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_Date, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_Locked, Work_Info_LockedSpecified, Work_Info_View_Access, Work_Info_View_AccessSpecified, null);
        }
        
        public void HelpDesk_Modify_DoActionWithWorklog_ServiceAsync(string Incident_Number, string Action, string Parameter1, string Parameter2, string Parameter3, string Parameter4, string Parameter5, string Parameter6, string Parameter7, string Parameter8, string Parameter9, string Parameter10, string Work_Info_Summary, string Work_Info_Notes, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, string Work_Info_Date, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<VIPType> Work_Info_Locked, bool Work_Info_LockedSpecified, System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, bool Work_Info_View_AccessSpecified, object userState) {
            if ((this.HelpDesk_Modify_DoActionWithWorklog_ServiceOperationCompleted == null)) {
                this.HelpDesk_Modify_DoActionWithWorklog_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_Modify_DoActionWithWorklog_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_Modify_DoActionWithWorklog_Service", new object[] {
                        Incident_Number,
                        Action,
                        Parameter1,
                        Parameter2,
                        Parameter3,
                        Parameter4,
                        Parameter5,
                        Parameter6,
                        Parameter7,
                        Parameter8,
                        Parameter9,
                        Parameter10,
                        Work_Info_Summary,
                        Work_Info_Notes,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_Date,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_Locked,
                        Work_Info_LockedSpecified,
                        Work_Info_View_Access,
                        Work_Info_View_AccessSpecified}, this.HelpDesk_Modify_DoActionWithWorklog_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Modify_DoActionWithWorklog_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Modify_DoActionWithWorklog_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Modify_DoActionWithWorklog_ServiceCompleted(this, new HelpDesk_Modify_DoActionWithWorklog_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/Foundation_GetSupportGroupsList", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ListSPGQuery")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("getListValues", IsNullable=false)]
        public OutputMapping9GetListValues[] Foundation_GetSupportGroupsList(string Qualification, string startRecord, string maxLimit) {
            object[] results = this.Invoke("Foundation_GetSupportGroupsList", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit});
            return ((OutputMapping9GetListValues[])(results[0]));
        }
        
        public void Foundation_GetSupportGroupsListAsync(string Qualification, string startRecord, string maxLimit) {
            this.Foundation_GetSupportGroupsListAsync(Qualification, startRecord, maxLimit, null);
        }
        
        public void Foundation_GetSupportGroupsListAsync(string Qualification, string startRecord, string maxLimit, object userState) {
            if ((this.Foundation_GetSupportGroupsListOperationCompleted == null)) {
                this.Foundation_GetSupportGroupsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFoundation_GetSupportGroupsListOperationCompleted);
            }
            this.InvokeAsync("Foundation_GetSupportGroupsList", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit}, this.Foundation_GetSupportGroupsListOperationCompleted, userState);
        }
        
        private void OnFoundation_GetSupportGroupsListOperationCompleted(object arg) {
            if ((this.Foundation_GetSupportGroupsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Foundation_GetSupportGroupsListCompleted(this, new Foundation_GetSupportGroupsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/Foundation_GetSupportGroupMembersList", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getListValues")]
        public OutputMapping10GetListValues[] Foundation_GetSupportGroupMembersList(string Qualification, string startRecord, string maxLimit) {
            object[] results = this.Invoke("Foundation_GetSupportGroupMembersList", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit});
            return ((OutputMapping10GetListValues[])(results[0]));
        }
        
        public void Foundation_GetSupportGroupMembersListAsync(string Qualification, string startRecord, string maxLimit) {
            this.Foundation_GetSupportGroupMembersListAsync(Qualification, startRecord, maxLimit, null);
        }
        
        public void Foundation_GetSupportGroupMembersListAsync(string Qualification, string startRecord, string maxLimit, object userState) {
            if ((this.Foundation_GetSupportGroupMembersListOperationCompleted == null)) {
                this.Foundation_GetSupportGroupMembersListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFoundation_GetSupportGroupMembersListOperationCompleted);
            }
            this.InvokeAsync("Foundation_GetSupportGroupMembersList", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit}, this.Foundation_GetSupportGroupMembersListOperationCompleted, userState);
        }
        
        private void OnFoundation_GetSupportGroupMembersListOperationCompleted(object arg) {
            if ((this.Foundation_GetSupportGroupMembersListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Foundation_GetSupportGroupMembersListCompleted(this, new Foundation_GetSupportGroupMembersListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/Foundation_GetSupportGroupMemberData_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Email")]
        public string Foundation_GetSupportGroupMemberData_Service(string PersonID, out string PhoneNumber, out string MobileNumber, out string PagerNumber, out string ACDNumber) {
            object[] results = this.Invoke("Foundation_GetSupportGroupMemberData_Service", new object[] {
                        PersonID});
            PhoneNumber = ((string)(results[1]));
            MobileNumber = ((string)(results[2]));
            PagerNumber = ((string)(results[3]));
            ACDNumber = ((string)(results[4]));
            return ((string)(results[0]));
        }
        
        public void Foundation_GetSupportGroupMemberData_ServiceAsync(string PersonID) {
            this.Foundation_GetSupportGroupMemberData_ServiceAsync(PersonID, null);
        }
        
        public void Foundation_GetSupportGroupMemberData_ServiceAsync(string PersonID, object userState) {
            if ((this.Foundation_GetSupportGroupMemberData_ServiceOperationCompleted == null)) {
                this.Foundation_GetSupportGroupMemberData_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFoundation_GetSupportGroupMemberData_ServiceOperationCompleted);
            }
            this.InvokeAsync("Foundation_GetSupportGroupMemberData_Service", new object[] {
                        PersonID}, this.Foundation_GetSupportGroupMemberData_ServiceOperationCompleted, userState);
        }
        
        private void OnFoundation_GetSupportGroupMemberData_ServiceOperationCompleted(object arg) {
            if ((this.Foundation_GetSupportGroupMemberData_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Foundation_GetSupportGroupMemberData_ServiceCompleted(this, new Foundation_GetSupportGroupMemberData_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/Foundation_GetPersonData_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Person_ID")]
        public string Foundation_GetPersonData_Service(string Qualification, string startRecord, string maxLimit, out string First_Name, out string Last_Name, out string Email, out string PhoneNumber, out string MobileNumber, out string PagerNumber, out string ACDNumber, out string RemedyLoginID, out string CorporateID, out string Company) {
            object[] results = this.Invoke("Foundation_GetPersonData_Service", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit});
            First_Name = ((string)(results[1]));
            Last_Name = ((string)(results[2]));
            Email = ((string)(results[3]));
            PhoneNumber = ((string)(results[4]));
            MobileNumber = ((string)(results[5]));
            PagerNumber = ((string)(results[6]));
            ACDNumber = ((string)(results[7]));
            RemedyLoginID = ((string)(results[8]));
            CorporateID = ((string)(results[9]));
            Company = ((string)(results[10]));
            return ((string)(results[0]));
        }
        
        public void Foundation_GetPersonData_ServiceAsync(string Qualification, string startRecord, string maxLimit) {
            this.Foundation_GetPersonData_ServiceAsync(Qualification, startRecord, maxLimit, null);
        }
        
        public void Foundation_GetPersonData_ServiceAsync(string Qualification, string startRecord, string maxLimit, object userState) {
            if ((this.Foundation_GetPersonData_ServiceOperationCompleted == null)) {
                this.Foundation_GetPersonData_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFoundation_GetPersonData_ServiceOperationCompleted);
            }
            this.InvokeAsync("Foundation_GetPersonData_Service", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit}, this.Foundation_GetPersonData_ServiceOperationCompleted, userState);
        }
        
        private void OnFoundation_GetPersonData_ServiceOperationCompleted(object arg) {
            if ((this.Foundation_GetPersonData_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Foundation_GetPersonData_ServiceCompleted(this, new Foundation_GetPersonData_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:EVTARIA_IncidentInterface_WS/HelpDesk_Submit_Service", RequestNamespace="urn:EVTARIA_IncidentInterface_WS", ResponseNamespace="urn:EVTARIA_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Incident_Number")]
        [return: System.ComponentModel.DefaultValueAttribute("INC")]
        public string HelpDesk_Submit_Service(string Assigned_Group, string Assigned_Group_Shift_Name, string Assigned_Support_Company, string Assigned_Support_Organization, string Assignee, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string CI_Name, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Department, string First_Name, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<ImpactType> Impact, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool ImpactSpecified, string Last_Name, string Lookup_Keyword, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Reported_SourceType> Reported_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Reported_SourceSpecified, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Service_TypeType> Service_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Service_TypeSpecified, StatusType Status, string Action, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<VIPType> Create_Request, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Create_RequestSpecified, string Summary, string Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<UrgencyType> Urgency, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool UrgencySpecified, string Work_Info_Summary, string Work_Info_Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_TypeType> Work_Info_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_TypeSpecified, string Work_Info_Date, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_SourceType> Work_Info_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_SourceSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<VIPType> Work_Info_Locked, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_LockedSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_View_AccessSpecified, string Middle_Initial, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Status_ReasonType> Status_Reason, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Status_ReasonSpecified, string Direct_Contact_First_Name, string Direct_Contact_Middle_Initial, string Direct_Contact_Last_Name, string TemplateID, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string WorkInfoAttachment1Name, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, [System.Xml.Serialization.XmlIgnoreAttribute()] bool WorkInfoAttachment1OrigSizeSpecified, string Login_ID, string Customer_Company, string Corporate_ID) {
            object[] results = this.Invoke("HelpDesk_Submit_Service", new object[] {
                        Assigned_Group,
                        Assigned_Group_Shift_Name,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assignee,
                        Categorization_Tier_1,
                        Categorization_Tier_2,
                        Categorization_Tier_3,
                        CI_Name,
                        Closure_Manufacturer,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Model_Version,
                        Closure_Product_Name,
                        Department,
                        First_Name,
                        Impact,
                        ImpactSpecified,
                        Last_Name,
                        Lookup_Keyword,
                        Manufacturer,
                        Product_Categorization_Tier_1,
                        Product_Categorization_Tier_2,
                        Product_Categorization_Tier_3,
                        Product_Model_Version,
                        Product_Name,
                        Reported_Source,
                        Reported_SourceSpecified,
                        Resolution,
                        Resolution_Category_Tier_1,
                        Resolution_Category_Tier_2,
                        Resolution_Category_Tier_3,
                        Service_Type,
                        Service_TypeSpecified,
                        Status,
                        Action,
                        Create_Request,
                        Create_RequestSpecified,
                        Summary,
                        Notes,
                        Urgency,
                        UrgencySpecified,
                        Work_Info_Summary,
                        Work_Info_Notes,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_Date,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_Locked,
                        Work_Info_LockedSpecified,
                        Work_Info_View_Access,
                        Work_Info_View_AccessSpecified,
                        Middle_Initial,
                        Status_Reason,
                        Status_ReasonSpecified,
                        Direct_Contact_First_Name,
                        Direct_Contact_Middle_Initial,
                        Direct_Contact_Last_Name,
                        TemplateID,
                        ServiceCI,
                        ServiceCI_ReconID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        HPD_CI_FormName,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified,
                        Login_ID,
                        Customer_Company,
                        Corporate_ID});
            return ((string)(results[0]));
        }
        
        public void HelpDesk_Submit_ServiceAsync(string Assigned_Group, string Assigned_Group_Shift_Name, string Assigned_Support_Company, string Assigned_Support_Organization, string Assignee, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string CI_Name, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Department, string First_Name, System.Nullable<ImpactType> Impact, bool ImpactSpecified, string Last_Name, string Lookup_Keyword, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, System.Nullable<Reported_SourceType> Reported_Source, bool Reported_SourceSpecified, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, System.Nullable<Service_TypeType> Service_Type, bool Service_TypeSpecified, StatusType Status, string Action, System.Nullable<VIPType> Create_Request, bool Create_RequestSpecified, string Summary, string Notes, System.Nullable<UrgencyType> Urgency, bool UrgencySpecified, string Work_Info_Summary, string Work_Info_Notes, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, string Work_Info_Date, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<VIPType> Work_Info_Locked, bool Work_Info_LockedSpecified, System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, bool Work_Info_View_AccessSpecified, string Middle_Initial, System.Nullable<Status_ReasonType> Status_Reason, bool Status_ReasonSpecified, string Direct_Contact_First_Name, string Direct_Contact_Middle_Initial, string Direct_Contact_Last_Name, string TemplateID, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, string Login_ID, string Customer_Company, string Corporate_ID) {
            this.HelpDesk_Submit_ServiceAsync(Assigned_Group, Assigned_Group_Shift_Name, Assigned_Support_Company, Assigned_Support_Organization, Assignee, Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, CI_Name, Closure_Manufacturer, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Department, First_Name, Impact, ImpactSpecified, Last_Name, Lookup_Keyword, Manufacturer, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Reported_Source, Reported_SourceSpecified, Resolution, Resolution_Category_Tier_1, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Service_Type, Service_TypeSpecified, Status, Action, Create_Request, Create_RequestSpecified, Summary, Notes, Urgency, UrgencySpecified, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_Date, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_Locked, Work_Info_LockedSpecified, Work_Info_View_Access, Work_Info_View_AccessSpecified, Middle_Initial, Status_Reason, Status_ReasonSpecified, Direct_Contact_First_Name, Direct_Contact_Middle_Initial, Direct_Contact_Last_Name, TemplateID, ServiceCI, ServiceCI_ReconID, HPD_CI, HPD_CI_ReconID, HPD_CI_FormName, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, Login_ID, Customer_Company, Corporate_ID, null);
        }
        
        public void HelpDesk_Submit_ServiceAsync(string Assigned_Group, string Assigned_Group_Shift_Name, string Assigned_Support_Company, string Assigned_Support_Organization, string Assignee, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string CI_Name, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Department, string First_Name, System.Nullable<ImpactType> Impact, bool ImpactSpecified, string Last_Name, string Lookup_Keyword, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, System.Nullable<Reported_SourceType> Reported_Source, bool Reported_SourceSpecified, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, System.Nullable<Service_TypeType> Service_Type, bool Service_TypeSpecified, StatusType Status, string Action, System.Nullable<VIPType> Create_Request, bool Create_RequestSpecified, string Summary, string Notes, System.Nullable<UrgencyType> Urgency, bool UrgencySpecified, string Work_Info_Summary, string Work_Info_Notes, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, string Work_Info_Date, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<VIPType> Work_Info_Locked, bool Work_Info_LockedSpecified, System.Nullable<Work_Info_View_AccessType> Work_Info_View_Access, bool Work_Info_View_AccessSpecified, string Middle_Initial, System.Nullable<Status_ReasonType> Status_Reason, bool Status_ReasonSpecified, string Direct_Contact_First_Name, string Direct_Contact_Middle_Initial, string Direct_Contact_Last_Name, string TemplateID, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, string Login_ID, string Customer_Company, string Corporate_ID, object userState) {
            if ((this.HelpDesk_Submit_ServiceOperationCompleted == null)) {
                this.HelpDesk_Submit_ServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelpDesk_Submit_ServiceOperationCompleted);
            }
            this.InvokeAsync("HelpDesk_Submit_Service", new object[] {
                        Assigned_Group,
                        Assigned_Group_Shift_Name,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assignee,
                        Categorization_Tier_1,
                        Categorization_Tier_2,
                        Categorization_Tier_3,
                        CI_Name,
                        Closure_Manufacturer,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Model_Version,
                        Closure_Product_Name,
                        Department,
                        First_Name,
                        Impact,
                        ImpactSpecified,
                        Last_Name,
                        Lookup_Keyword,
                        Manufacturer,
                        Product_Categorization_Tier_1,
                        Product_Categorization_Tier_2,
                        Product_Categorization_Tier_3,
                        Product_Model_Version,
                        Product_Name,
                        Reported_Source,
                        Reported_SourceSpecified,
                        Resolution,
                        Resolution_Category_Tier_1,
                        Resolution_Category_Tier_2,
                        Resolution_Category_Tier_3,
                        Service_Type,
                        Service_TypeSpecified,
                        Status,
                        Action,
                        Create_Request,
                        Create_RequestSpecified,
                        Summary,
                        Notes,
                        Urgency,
                        UrgencySpecified,
                        Work_Info_Summary,
                        Work_Info_Notes,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_Date,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_Locked,
                        Work_Info_LockedSpecified,
                        Work_Info_View_Access,
                        Work_Info_View_AccessSpecified,
                        Middle_Initial,
                        Status_Reason,
                        Status_ReasonSpecified,
                        Direct_Contact_First_Name,
                        Direct_Contact_Middle_Initial,
                        Direct_Contact_Last_Name,
                        TemplateID,
                        ServiceCI,
                        ServiceCI_ReconID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        HPD_CI_FormName,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified,
                        Login_ID,
                        Customer_Company,
                        Corporate_ID}, this.HelpDesk_Submit_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Submit_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Submit_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Submit_ServiceCompleted(this, new HelpDesk_Submit_ServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
