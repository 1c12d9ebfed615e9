namespace Evtaria.Modules.BMCRConnector.Standard_IncidentInterface {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="HPD_IncidentInterface_WSPortTypeSoapBinding", Namespace="urn:HPD_IncidentInterface_WS")]
    public class HPD_IncidentInterface_WSService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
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

        private bool useDefaultCredentialsSetExplicitly;
        
        public HPD_IncidentInterface_WSService() {
            this.Url = global::Evtaria.Modules.BMCRConnector.Properties.Settings.Default.Evtaria_Modules_BMCRConnector_StandardClient_Standard_IncidentInterface_HPD_IncidentInterface_WSService;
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
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentInterface_WS/HelpDesk_Query_Service", RequestNamespace="urn:HPD_IncidentInterface_WS", ResponseNamespace="urn:HPD_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Assigned_Group")]
        public string HelpDesk_Query_Service(string Incident_Number, out string Assigned_Group_Shift_Name, out string Assigned_Support_Company, out string Assigned_Support_Organization, out string Assignee, out string Categorization_Tier_1, out string Categorization_Tier_2, out string Categorization_Tier_3, out string City, out string Closure_Manufacturer, out string Closure_Product_Category_Tier1, out string Closure_Product_Category_Tier2, out string Closure_Product_Category_Tier3, out string Closure_Product_Model_Version, out string Closure_Product_Name, out string Company, out string Contact_Company, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out Contact_SensitivityType?  Contact_Sensitivity, out string Country, out string Department, out string Summary, out string Notes, out string First_Name, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out ImpactType?  Impact, out string Last_Name, out string Manufacturer, out string Middle_Initial, out string Organization, out string Phone_Number, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out PriorityType?  Priority, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<int>  Priority_Weight, out string Product_Categorization_Tier_1, out string Product_Categorization_Tier_2, out string Product_Categorization_Tier_3, out string Product_Model_Version, out string Product_Name, out string Region, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out Reported_SourceType?  Reported_Source, out string Resolution, out string Resolution_Category, out string Resolution_Category_Tier_2, out string Resolution_Category_Tier_3, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out Service_TypeType?  Service_Type, out string Site, out string Site_Group, out StatusType Status, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out Status_ReasonType?  Status_Reason, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] out bool Status_ReasonSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out UrgencyType?  Urgency, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out VIPType?  VIP, out string ServiceCI, out string ServiceCI_ReconID, out string HPD_CI, out string HPD_CI_ReconID, out string HPD_CI_FormName, out string z1D_CI_FormName) {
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
            Contact_Sensitivity = ((Contact_SensitivityType?)(results[17]));
            Country = ((string)(results[18]));
            Department = ((string)(results[19]));
            Summary = ((string)(results[20]));
            Notes = ((string)(results[21]));
            First_Name = ((string)(results[22]));
            Impact = ((ImpactType?)(results[23]));
            Last_Name = ((string)(results[24]));
            Manufacturer = ((string)(results[25]));
            Middle_Initial = ((string)(results[26]));
            Organization = ((string)(results[27]));
            Phone_Number = ((string)(results[28]));
            Priority = ((PriorityType?)(results[29]));
            Priority_Weight = ((System.Nullable<int>)(results[30]));
            Product_Categorization_Tier_1 = ((string)(results[31]));
            Product_Categorization_Tier_2 = ((string)(results[32]));
            Product_Categorization_Tier_3 = ((string)(results[33]));
            Product_Model_Version = ((string)(results[34]));
            Product_Name = ((string)(results[35]));
            Region = ((string)(results[36]));
            Reported_Source = ((Reported_SourceType?)(results[37]));
            Resolution = ((string)(results[38]));
            Resolution_Category = ((string)(results[39]));
            Resolution_Category_Tier_2 = ((string)(results[40]));
            Resolution_Category_Tier_3 = ((string)(results[41]));
            Service_Type = ((Service_TypeType?)(results[42]));
            Site = ((string)(results[43]));
            Site_Group = ((string)(results[44]));
            Status = ((StatusType)(results[45]));
            Status_Reason = ((Status_ReasonType?)(results[46]));
            Status_ReasonSpecified = ((bool)(results[47]));
            Urgency = ((UrgencyType?)(results[48]));
            VIP = ((VIPType?)(results[49]));
            ServiceCI = ((string)(results[50]));
            ServiceCI_ReconID = ((string)(results[51]));
            HPD_CI = ((string)(results[52]));
            HPD_CI_ReconID = ((string)(results[53]));
            HPD_CI_FormName = ((string)(results[54]));
            z1D_CI_FormName = ((string)(results[55]));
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentInterface_WS/HelpDesk_QueryList_Service", RequestNamespace="urn:HPD_IncidentInterface_WS", ResponseNamespace="urn:HPD_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentInterface_WS/HelpDesk_Modify_Service", RequestNamespace="urn:HPD_IncidentInterface_WS", ResponseNamespace="urn:HPD_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HelpDesk_Modify_Service(string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Company, string Summary, string Notes, ImpactType Impact, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, Reported_SourceType Reported_Source, string Resolution, string Resolution_Category, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Resolution_Method, Service_TypeType Service_Type, StatusType Status, UrgencyType Urgency, string Action, string Work_Info_Summary, string Work_Info_Notes, Work_Info_TypeType Work_Info_Type, System.DateTime Work_Info_Date, Work_Info_SourceType Work_Info_Source, VIPType Work_Info_Locked, Work_Info_View_AccessType Work_Info_View_Access, string Incident_Number, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.ComponentModel.DefaultValueAttribute(Status_ReasonType.InfrastructureChangeCreated)] Status_ReasonType? Status_Reason, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string z1D_CI_FormName, string WorkInfoAttachment1Name, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, [System.Xml.Serialization.XmlIgnoreAttribute()] bool WorkInfoAttachment1OrigSizeSpecified) {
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
                        ServiceCI,
                        ServiceCI_ReconID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        HPD_CI_FormName,
                        z1D_CI_FormName,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified});
        }
        
        public void HelpDesk_Modify_ServiceAsync(string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Company, string Summary, string Notes, ImpactType Impact, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, Reported_SourceType Reported_Source, string Resolution, string Resolution_Category, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Resolution_Method, Service_TypeType Service_Type, StatusType Status, UrgencyType Urgency, string Action, string Work_Info_Summary, string Work_Info_Notes, Work_Info_TypeType Work_Info_Type, System.DateTime Work_Info_Date, Work_Info_SourceType Work_Info_Source, VIPType Work_Info_Locked, Work_Info_View_AccessType Work_Info_View_Access, string Incident_Number, Nullable<Status_ReasonType> Status_Reason, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string z1D_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified) {
            this.HelpDesk_Modify_ServiceAsync(Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, Closure_Manufacturer, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Company, Summary, Notes, Impact, Manufacturer, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Reported_Source, Resolution, Resolution_Category, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Resolution_Method, Service_Type, Status, Urgency, Action, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_Date, Work_Info_Source, Work_Info_Locked, Work_Info_View_Access, Incident_Number, Status_Reason, ServiceCI, ServiceCI_ReconID, HPD_CI, HPD_CI_ReconID, HPD_CI_FormName, z1D_CI_FormName, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, null);
        }
        
        public void HelpDesk_Modify_ServiceAsync(string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Company, string Summary, string Notes, ImpactType Impact, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, Reported_SourceType Reported_Source, string Resolution, string Resolution_Category, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Resolution_Method, Service_TypeType Service_Type, StatusType Status, UrgencyType Urgency, string Action, string Work_Info_Summary, string Work_Info_Notes, Work_Info_TypeType Work_Info_Type, System.DateTime Work_Info_Date, Work_Info_SourceType Work_Info_Source, VIPType Work_Info_Locked, Work_Info_View_AccessType Work_Info_View_Access, string Incident_Number, Nullable<Status_ReasonType> Status_Reason, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string z1D_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, object userState) {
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
                        ServiceCI,
                        ServiceCI_ReconID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        HPD_CI_FormName,
                        z1D_CI_FormName,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified}, this.HelpDesk_Modify_ServiceOperationCompleted, userState);
        }
        
        private void OnHelpDesk_Modify_ServiceOperationCompleted(object arg) {
            if ((this.HelpDesk_Modify_ServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelpDesk_Modify_ServiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentInterface_WS/HelpDesk_GetWorkInfoList", RequestNamespace="urn:HPD_IncidentInterface_WS", ResponseNamespace="urn:HPD_IncidentInterface_WS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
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
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1055.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:HPD_IncidentInterface_WS")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:HPD_IncidentInterface_WS", IsNullable=false)]
    public class AuthenticationInfo : System.Web.Services.Protocols.SoapHeader {
        
        private string userNameField;
        
        private string passwordField;
        
        private string authenticationField;
        
        private string localeField;
        
        private string timeZoneField;
        
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public string authentication {
            get {
                return this.authenticationField;
            }
            set {
                this.authenticationField = value;
            }
        }
        
        public string locale {
            get {
                return this.localeField;
            }
            set {
                this.localeField = value;
            }
        }
        
        public string timeZone {
            get {
                return this.timeZoneField;
            }
            set {
                this.timeZoneField = value;
            }
        }
    }
}
