namespace Evtaria.Modules.BMCRConnector.IncidentServiceInterface {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Incident_OperationsSoapBinding", Namespace="urn:HPD_IncidentServiceInterface")]
    public class HPD_IncidentServiceInterfaceService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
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
        
        private System.Threading.SendOrPostCallback Process_EventOperationCompleted;
        
        private System.Threading.SendOrPostCallback Create_IncidentOperationCompleted;
        
        private System.Threading.SendOrPostCallback Add_WorkInfoOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public HPD_IncidentServiceInterfaceService() {
            this.Url = global::Evtaria.Modules.BMCRConnector.Properties.Settings.Default.Evtaria_Modules_BMCRConnector_V1_IncidentServiceInterface_HPD_IncidentServiceInterfaceService;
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
        
        /// <remarks/>
        public event Process_EventCompletedEventHandler Process_EventCompleted;
        
        /// <remarks/>
        public event Create_IncidentCompletedEventHandler Create_IncidentCompleted;
        
        /// <remarks/>
        public event Add_WorkInfoCompletedEventHandler Add_WorkInfoCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentServiceInterface/Process_Event", RequestNamespace="urn:HPD_IncidentServiceInterface", ResponseNamespace="urn:HPD_IncidentServiceInterface", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Request_ID")]
        public string Process_Event([System.ComponentModel.DefaultValueAttribute("PROCESS_EVENT")] string Action, string Incident_Number, string Company, string Summary, string Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_TypeType> Incident_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Incident_TypeSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Reported_SourceType> Reported_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Reported_SourceSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<ImpactType> Impact, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool ImpactSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<UrgencyType> Urgency, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool UrgencySpecified, ref string HPD_CI, string HPD_CI_ReconID, string ServiceCI, string ServiceCI_ReconID, string CI_Name, string ReconciliationIdentity, string PersonInstanceID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Flag_Create_RequestType> Flag_Create_Request, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Flag_Create_RequestSpecified, string IncidentTemplateID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_StatusType> Incident_Status, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Incident_StatusSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_Status_ReasonType> Incident_Status_Reason, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Incident_Status_ReasonSpecified, string Work_Info_Details, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_SourceType> Work_Info_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_SourceSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Flag_Create_RequestType> Work_Info_SecureLog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_SecureLogSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_TypeType> Work_Info_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_TypeSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_ViewAccessType> Work_Info_ViewAccess, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_ViewAccessSpecified, string policy_type, string policy_name, string use_case, string Impact_OR_Root, string root_component_id_list, string Component_ID, string mc_ueid, string cell_name, string Created_By, string Status_Event, string Component_SubStatus, string isSubStatusEnabled, string TMP_StatusReason, string TMP_Status, string bOrphanedRoot, string prop_destination, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_ForType> Incident_For, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Incident_ForSpecified, System.DateTime TimeOfEvent, [System.Xml.Serialization.XmlIgnoreAttribute()] bool TimeOfEventSpecified, string Resolution, string Categorization_Tier1, string Categorization_Tier2, string Categorization_Tier3, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Name, string Closure_Manufacturer, string Product_Category_Tier1, string Product_Category_Tier2, string Product_Category_Tier3, string Manufacturer, string Product_Name, string Product_Model_Version, string Assigned_Suport_Company, string Assigned_Suport_Organization, string Assigned_Suport_Group, string Assignee, string Temp_Value1, string Temp_Value2, string Temp_Value3, string Temp_Value4, string Temp_Value5, string Temp_Value6, string Temp_Value7, string Temp_Value8, string Temp_Value9, string Temp_Value10, string EventData, string EventMOM, string EventSource, string EventPriority, string EventSeverity, string EventURL1, string EventURL2, System.DateTime EventDetectedAt, [System.Xml.Serialization.XmlIgnoreAttribute()] bool EventDetectedAtSpecified, System.DateTime EventArrivedAtServer, [System.Xml.Serialization.XmlIgnoreAttribute()] bool EventArrivedAtServerSpecified, System.DateTime EventClearedAt, [System.Xml.Serialization.XmlIgnoreAttribute()] bool EventClearedAtSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<EventStatusType> EventStatus, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool EventStatusSpecified, string OutboundIdentifier, [System.Xml.Serialization.XmlElementAttribute("incident_status")] out string incident_status1) {
            object[] results = this.Invoke("Process_Event", new object[] {
                        Action,
                        Incident_Number,
                        Company,
                        Summary,
                        Notes,
                        Incident_Type,
                        Incident_TypeSpecified,
                        Reported_Source,
                        Reported_SourceSpecified,
                        Impact,
                        ImpactSpecified,
                        Urgency,
                        UrgencySpecified,
                        HPD_CI,
                        HPD_CI_ReconID,
                        ServiceCI,
                        ServiceCI_ReconID,
                        CI_Name,
                        ReconciliationIdentity,
                        PersonInstanceID,
                        Flag_Create_Request,
                        Flag_Create_RequestSpecified,
                        IncidentTemplateID,
                        Incident_Status,
                        Incident_StatusSpecified,
                        Incident_Status_Reason,
                        Incident_Status_ReasonSpecified,
                        Work_Info_Details,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_SecureLog,
                        Work_Info_SecureLogSpecified,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_ViewAccess,
                        Work_Info_ViewAccessSpecified,
                        policy_type,
                        policy_name,
                        use_case,
                        Impact_OR_Root,
                        root_component_id_list,
                        Component_ID,
                        mc_ueid,
                        cell_name,
                        Created_By,
                        Status_Event,
                        Component_SubStatus,
                        isSubStatusEnabled,
                        TMP_StatusReason,
                        TMP_Status,
                        bOrphanedRoot,
                        prop_destination,
                        Incident_For,
                        Incident_ForSpecified,
                        TimeOfEvent,
                        TimeOfEventSpecified,
                        Resolution,
                        Categorization_Tier1,
                        Categorization_Tier2,
                        Categorization_Tier3,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Name,
                        Closure_Manufacturer,
                        Product_Category_Tier1,
                        Product_Category_Tier2,
                        Product_Category_Tier3,
                        Manufacturer,
                        Product_Name,
                        Product_Model_Version,
                        Assigned_Suport_Company,
                        Assigned_Suport_Organization,
                        Assigned_Suport_Group,
                        Assignee,
                        Temp_Value1,
                        Temp_Value2,
                        Temp_Value3,
                        Temp_Value4,
                        Temp_Value5,
                        Temp_Value6,
                        Temp_Value7,
                        Temp_Value8,
                        Temp_Value9,
                        Temp_Value10,
                        EventData,
                        EventMOM,
                        EventSource,
                        EventPriority,
                        EventSeverity,
                        EventURL1,
                        EventURL2,
                        EventDetectedAt,
                        EventDetectedAtSpecified,
                        EventArrivedAtServer,
                        EventArrivedAtServerSpecified,
                        EventClearedAt,
                        EventClearedAtSpecified,
                        EventStatus,
                        EventStatusSpecified,
                        OutboundIdentifier});
            HPD_CI = ((string)(results[1]));
            incident_status1 = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Process_EventAsync(string Action, string Incident_Number, string Company, string Summary, string Notes, System.Nullable<Incident_TypeType> Incident_Type, bool Incident_TypeSpecified, System.Nullable<Reported_SourceType> Reported_Source, bool Reported_SourceSpecified, System.Nullable<ImpactType> Impact, bool ImpactSpecified, System.Nullable<UrgencyType> Urgency, bool UrgencySpecified, string HPD_CI, string HPD_CI_ReconID, string ServiceCI, string ServiceCI_ReconID, string CI_Name, string ReconciliationIdentity, string PersonInstanceID, System.Nullable<Flag_Create_RequestType> Flag_Create_Request, bool Flag_Create_RequestSpecified, string IncidentTemplateID, System.Nullable<Incident_StatusType> Incident_Status, bool Incident_StatusSpecified, System.Nullable<Incident_Status_ReasonType> Incident_Status_Reason, bool Incident_Status_ReasonSpecified, string Work_Info_Details, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<Flag_Create_RequestType> Work_Info_SecureLog, bool Work_Info_SecureLogSpecified, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, System.Nullable<Work_Info_ViewAccessType> Work_Info_ViewAccess, bool Work_Info_ViewAccessSpecified, string policy_type, string policy_name, string use_case, string Impact_OR_Root, string root_component_id_list, string Component_ID, string mc_ueid, string cell_name, string Created_By, string Status_Event, string Component_SubStatus, string isSubStatusEnabled, string TMP_StatusReason, string TMP_Status, string bOrphanedRoot, string prop_destination, System.Nullable<Incident_ForType> Incident_For, bool Incident_ForSpecified, System.DateTime TimeOfEvent, bool TimeOfEventSpecified, string Resolution, string Categorization_Tier1, string Categorization_Tier2, string Categorization_Tier3, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Name, string Closure_Manufacturer, string Product_Category_Tier1, string Product_Category_Tier2, string Product_Category_Tier3, string Manufacturer, string Product_Name, string Product_Model_Version, string Assigned_Suport_Company, string Assigned_Suport_Organization, string Assigned_Suport_Group, string Assignee, string Temp_Value1, string Temp_Value2, string Temp_Value3, string Temp_Value4, string Temp_Value5, string Temp_Value6, string Temp_Value7, string Temp_Value8, string Temp_Value9, string Temp_Value10, string EventData, string EventMOM, string EventSource, string EventPriority, string EventSeverity, string EventURL1, string EventURL2, System.DateTime EventDetectedAt, bool EventDetectedAtSpecified, System.DateTime EventArrivedAtServer, bool EventArrivedAtServerSpecified, System.DateTime EventClearedAt, bool EventClearedAtSpecified, System.Nullable<EventStatusType> EventStatus, bool EventStatusSpecified, string OutboundIdentifier) {
            this.Process_EventAsync(Action, Incident_Number, Company, Summary, Notes, Incident_Type, Incident_TypeSpecified, Reported_Source, Reported_SourceSpecified, Impact, ImpactSpecified, Urgency, UrgencySpecified, HPD_CI, HPD_CI_ReconID, ServiceCI, ServiceCI_ReconID, CI_Name, ReconciliationIdentity, PersonInstanceID, Flag_Create_Request, Flag_Create_RequestSpecified, IncidentTemplateID, Incident_Status, Incident_StatusSpecified, Incident_Status_Reason, Incident_Status_ReasonSpecified, Work_Info_Details, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_SecureLog, Work_Info_SecureLogSpecified, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_ViewAccess, Work_Info_ViewAccessSpecified, policy_type, policy_name, use_case, Impact_OR_Root, root_component_id_list, Component_ID, mc_ueid, cell_name, Created_By, Status_Event, Component_SubStatus, isSubStatusEnabled, TMP_StatusReason, TMP_Status, bOrphanedRoot, prop_destination, Incident_For, Incident_ForSpecified, TimeOfEvent, TimeOfEventSpecified, Resolution, Categorization_Tier1, Categorization_Tier2, Categorization_Tier3, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Name, Closure_Manufacturer, Product_Category_Tier1, Product_Category_Tier2, Product_Category_Tier3, Manufacturer, Product_Name, Product_Model_Version, Assigned_Suport_Company, Assigned_Suport_Organization, Assigned_Suport_Group, Assignee, Temp_Value1, Temp_Value2, Temp_Value3, Temp_Value4, Temp_Value5, Temp_Value6, Temp_Value7, Temp_Value8, Temp_Value9, Temp_Value10, EventData, EventMOM, EventSource, EventPriority, EventSeverity, EventURL1, EventURL2, EventDetectedAt, EventDetectedAtSpecified, EventArrivedAtServer, EventArrivedAtServerSpecified, EventClearedAt, EventClearedAtSpecified, EventStatus, EventStatusSpecified, OutboundIdentifier, null);
        }
        
        /// <remarks/>
        public void Process_EventAsync(string Action, string Incident_Number, string Company, string Summary, string Notes, System.Nullable<Incident_TypeType> Incident_Type, bool Incident_TypeSpecified, System.Nullable<Reported_SourceType> Reported_Source, bool Reported_SourceSpecified, System.Nullable<ImpactType> Impact, bool ImpactSpecified, System.Nullable<UrgencyType> Urgency, bool UrgencySpecified, string HPD_CI, string HPD_CI_ReconID, string ServiceCI, string ServiceCI_ReconID, string CI_Name, string ReconciliationIdentity, string PersonInstanceID, System.Nullable<Flag_Create_RequestType> Flag_Create_Request, bool Flag_Create_RequestSpecified, string IncidentTemplateID, System.Nullable<Incident_StatusType> Incident_Status, bool Incident_StatusSpecified, System.Nullable<Incident_Status_ReasonType> Incident_Status_Reason, bool Incident_Status_ReasonSpecified, string Work_Info_Details, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<Flag_Create_RequestType> Work_Info_SecureLog, bool Work_Info_SecureLogSpecified, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, System.Nullable<Work_Info_ViewAccessType> Work_Info_ViewAccess, bool Work_Info_ViewAccessSpecified, string policy_type, string policy_name, string use_case, string Impact_OR_Root, string root_component_id_list, string Component_ID, string mc_ueid, string cell_name, string Created_By, string Status_Event, string Component_SubStatus, string isSubStatusEnabled, string TMP_StatusReason, string TMP_Status, string bOrphanedRoot, string prop_destination, System.Nullable<Incident_ForType> Incident_For, bool Incident_ForSpecified, System.DateTime TimeOfEvent, bool TimeOfEventSpecified, string Resolution, string Categorization_Tier1, string Categorization_Tier2, string Categorization_Tier3, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Name, string Closure_Manufacturer, string Product_Category_Tier1, string Product_Category_Tier2, string Product_Category_Tier3, string Manufacturer, string Product_Name, string Product_Model_Version, string Assigned_Suport_Company, string Assigned_Suport_Organization, string Assigned_Suport_Group, string Assignee, string Temp_Value1, string Temp_Value2, string Temp_Value3, string Temp_Value4, string Temp_Value5, string Temp_Value6, string Temp_Value7, string Temp_Value8, string Temp_Value9, string Temp_Value10, string EventData, string EventMOM, string EventSource, string EventPriority, string EventSeverity, string EventURL1, string EventURL2, System.DateTime EventDetectedAt, bool EventDetectedAtSpecified, System.DateTime EventArrivedAtServer, bool EventArrivedAtServerSpecified, System.DateTime EventClearedAt, bool EventClearedAtSpecified, System.Nullable<EventStatusType> EventStatus, bool EventStatusSpecified, string OutboundIdentifier, object userState) {
            if ((this.Process_EventOperationCompleted == null)) {
                this.Process_EventOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProcess_EventOperationCompleted);
            }
            this.InvokeAsync("Process_Event", new object[] {
                        Action,
                        Incident_Number,
                        Company,
                        Summary,
                        Notes,
                        Incident_Type,
                        Incident_TypeSpecified,
                        Reported_Source,
                        Reported_SourceSpecified,
                        Impact,
                        ImpactSpecified,
                        Urgency,
                        UrgencySpecified,
                        HPD_CI,
                        HPD_CI_ReconID,
                        ServiceCI,
                        ServiceCI_ReconID,
                        CI_Name,
                        ReconciliationIdentity,
                        PersonInstanceID,
                        Flag_Create_Request,
                        Flag_Create_RequestSpecified,
                        IncidentTemplateID,
                        Incident_Status,
                        Incident_StatusSpecified,
                        Incident_Status_Reason,
                        Incident_Status_ReasonSpecified,
                        Work_Info_Details,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_SecureLog,
                        Work_Info_SecureLogSpecified,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_ViewAccess,
                        Work_Info_ViewAccessSpecified,
                        policy_type,
                        policy_name,
                        use_case,
                        Impact_OR_Root,
                        root_component_id_list,
                        Component_ID,
                        mc_ueid,
                        cell_name,
                        Created_By,
                        Status_Event,
                        Component_SubStatus,
                        isSubStatusEnabled,
                        TMP_StatusReason,
                        TMP_Status,
                        bOrphanedRoot,
                        prop_destination,
                        Incident_For,
                        Incident_ForSpecified,
                        TimeOfEvent,
                        TimeOfEventSpecified,
                        Resolution,
                        Categorization_Tier1,
                        Categorization_Tier2,
                        Categorization_Tier3,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Name,
                        Closure_Manufacturer,
                        Product_Category_Tier1,
                        Product_Category_Tier2,
                        Product_Category_Tier3,
                        Manufacturer,
                        Product_Name,
                        Product_Model_Version,
                        Assigned_Suport_Company,
                        Assigned_Suport_Organization,
                        Assigned_Suport_Group,
                        Assignee,
                        Temp_Value1,
                        Temp_Value2,
                        Temp_Value3,
                        Temp_Value4,
                        Temp_Value5,
                        Temp_Value6,
                        Temp_Value7,
                        Temp_Value8,
                        Temp_Value9,
                        Temp_Value10,
                        EventData,
                        EventMOM,
                        EventSource,
                        EventPriority,
                        EventSeverity,
                        EventURL1,
                        EventURL2,
                        EventDetectedAt,
                        EventDetectedAtSpecified,
                        EventArrivedAtServer,
                        EventArrivedAtServerSpecified,
                        EventClearedAt,
                        EventClearedAtSpecified,
                        EventStatus,
                        EventStatusSpecified,
                        OutboundIdentifier}, this.Process_EventOperationCompleted, userState);
        }
        
        private void OnProcess_EventOperationCompleted(object arg) {
            if ((this.Process_EventCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Process_EventCompleted(this, new Process_EventCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentServiceInterface/Create_Incident", RequestNamespace="urn:HPD_IncidentServiceInterface", ResponseNamespace="urn:HPD_IncidentServiceInterface", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Incident_Number")]
        public string Create_Incident([System.ComponentModel.DefaultValueAttribute("CREATE_INCIDENT")] string Action, string Summary, string Notes, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_TypeType> Incident_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Incident_TypeSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Reported_SourceType> Reported_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Reported_SourceSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<ImpactType> Impact, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool ImpactSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<UrgencyType> Urgency, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool UrgencySpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_StatusType> Status, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool StatusSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Incident_Status_ReasonType> Status_Reason, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Status_ReasonSpecified, string Customer_FirstName, string Customer_LastName, string Customer_MiddleInitial, string Customer_CorporateID, string Customer_Company, string Customer_LoginID, string Person_InstanceID, string Direct_Contact_Company, string Direct_Contact_FirstName, string Direct_Contact_LastName, string Direct_Contact_MiddleInitial, string Direct_Contact_LoginID, string Direct_Contact_CorporateID, string HPD_CI, string HPD_CI_ReconID, string ServiceCI, string ServiceCI_ReconID, string CI_Name, string ReconciliationIdentity, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, string Manufacturer, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Closure_Manufacturer, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assigned_Group_Shift_Name, string Assignee, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_SourceType> Work_Info_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_SourceSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Flag_Create_RequestType> Work_Info_SecureLog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_SecureLogSpecified, string Work_Info_Details, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_TypeType> Work_Info_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_TypeSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_ViewAccessType> Work_Info_ViewAccess, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Work_Info_ViewAccessSpecified, string WorkInfoAttachment1Name, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, [System.Xml.Serialization.XmlIgnoreAttribute()] bool WorkInfoAttachment1OrigSizeSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Flag_Create_RequestType> Create_Service_Request, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool Create_Service_RequestSpecified, string TemplateInstanceID) {
            object[] results = this.Invoke("Create_Incident", new object[] {
                        Action,
                        Summary,
                        Notes,
                        Incident_Type,
                        Incident_TypeSpecified,
                        Reported_Source,
                        Reported_SourceSpecified,
                        Impact,
                        ImpactSpecified,
                        Urgency,
                        UrgencySpecified,
                        Status,
                        StatusSpecified,
                        Status_Reason,
                        Status_ReasonSpecified,
                        Customer_FirstName,
                        Customer_LastName,
                        Customer_MiddleInitial,
                        Customer_CorporateID,
                        Customer_Company,
                        Customer_LoginID,
                        Person_InstanceID,
                        Direct_Contact_Company,
                        Direct_Contact_FirstName,
                        Direct_Contact_LastName,
                        Direct_Contact_MiddleInitial,
                        Direct_Contact_LoginID,
                        Direct_Contact_CorporateID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        ServiceCI,
                        ServiceCI_ReconID,
                        CI_Name,
                        ReconciliationIdentity,
                        Product_Categorization_Tier_1,
                        Product_Categorization_Tier_2,
                        Product_Categorization_Tier_3,
                        Product_Model_Version,
                        Product_Name,
                        Manufacturer,
                        Categorization_Tier_1,
                        Categorization_Tier_2,
                        Categorization_Tier_3,
                        Resolution,
                        Resolution_Category_Tier_1,
                        Resolution_Category_Tier_2,
                        Resolution_Category_Tier_3,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Model_Version,
                        Closure_Product_Name,
                        Closure_Manufacturer,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assigned_Group,
                        Assigned_Group_Shift_Name,
                        Assignee,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_SecureLog,
                        Work_Info_SecureLogSpecified,
                        Work_Info_Details,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_ViewAccess,
                        Work_Info_ViewAccessSpecified,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified,
                        Create_Service_Request,
                        Create_Service_RequestSpecified,
                        TemplateInstanceID});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Create_IncidentAsync(string Action, string Summary, string Notes, System.Nullable<Incident_TypeType> Incident_Type, bool Incident_TypeSpecified, System.Nullable<Reported_SourceType> Reported_Source, bool Reported_SourceSpecified, System.Nullable<ImpactType> Impact, bool ImpactSpecified, System.Nullable<UrgencyType> Urgency, bool UrgencySpecified, System.Nullable<Incident_StatusType> Status, bool StatusSpecified, System.Nullable<Incident_Status_ReasonType> Status_Reason, bool Status_ReasonSpecified, string Customer_FirstName, string Customer_LastName, string Customer_MiddleInitial, string Customer_CorporateID, string Customer_Company, string Customer_LoginID, string Person_InstanceID, string Direct_Contact_Company, string Direct_Contact_FirstName, string Direct_Contact_LastName, string Direct_Contact_MiddleInitial, string Direct_Contact_LoginID, string Direct_Contact_CorporateID, string HPD_CI, string HPD_CI_ReconID, string ServiceCI, string ServiceCI_ReconID, string CI_Name, string ReconciliationIdentity, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, string Manufacturer, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Closure_Manufacturer, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assigned_Group_Shift_Name, string Assignee, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<Flag_Create_RequestType> Work_Info_SecureLog, bool Work_Info_SecureLogSpecified, string Work_Info_Details, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, System.Nullable<Work_Info_ViewAccessType> Work_Info_ViewAccess, bool Work_Info_ViewAccessSpecified, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, System.Nullable<Flag_Create_RequestType> Create_Service_Request, bool Create_Service_RequestSpecified, string TemplateInstanceID) {
            this.Create_IncidentAsync(Action, Summary, Notes, Incident_Type, Incident_TypeSpecified, Reported_Source, Reported_SourceSpecified, Impact, ImpactSpecified, Urgency, UrgencySpecified, Status, StatusSpecified, Status_Reason, Status_ReasonSpecified, Customer_FirstName, Customer_LastName, Customer_MiddleInitial, Customer_CorporateID, Customer_Company, Customer_LoginID, Person_InstanceID, Direct_Contact_Company, Direct_Contact_FirstName, Direct_Contact_LastName, Direct_Contact_MiddleInitial, Direct_Contact_LoginID, Direct_Contact_CorporateID, HPD_CI, HPD_CI_ReconID, ServiceCI, ServiceCI_ReconID, CI_Name, ReconciliationIdentity, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Manufacturer, Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, Resolution, Resolution_Category_Tier_1, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Closure_Manufacturer, Assigned_Support_Company, Assigned_Support_Organization, Assigned_Group, Assigned_Group_Shift_Name, Assignee, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_SecureLog, Work_Info_SecureLogSpecified, Work_Info_Details, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_ViewAccess, Work_Info_ViewAccessSpecified, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, Create_Service_Request, Create_Service_RequestSpecified, TemplateInstanceID, null);
        }
        
        /// <remarks/>
        public void Create_IncidentAsync(string Action, string Summary, string Notes, System.Nullable<Incident_TypeType> Incident_Type, bool Incident_TypeSpecified, System.Nullable<Reported_SourceType> Reported_Source, bool Reported_SourceSpecified, System.Nullable<ImpactType> Impact, bool ImpactSpecified, System.Nullable<UrgencyType> Urgency, bool UrgencySpecified, System.Nullable<Incident_StatusType> Status, bool StatusSpecified, System.Nullable<Incident_Status_ReasonType> Status_Reason, bool Status_ReasonSpecified, string Customer_FirstName, string Customer_LastName, string Customer_MiddleInitial, string Customer_CorporateID, string Customer_Company, string Customer_LoginID, string Person_InstanceID, string Direct_Contact_Company, string Direct_Contact_FirstName, string Direct_Contact_LastName, string Direct_Contact_MiddleInitial, string Direct_Contact_LoginID, string Direct_Contact_CorporateID, string HPD_CI, string HPD_CI_ReconID, string ServiceCI, string ServiceCI_ReconID, string CI_Name, string ReconciliationIdentity, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, string Manufacturer, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Closure_Manufacturer, string Assigned_Support_Company, string Assigned_Support_Organization, string Assigned_Group, string Assigned_Group_Shift_Name, string Assignee, System.Nullable<Work_Info_SourceType> Work_Info_Source, bool Work_Info_SourceSpecified, System.Nullable<Flag_Create_RequestType> Work_Info_SecureLog, bool Work_Info_SecureLogSpecified, string Work_Info_Details, System.Nullable<Work_Info_TypeType> Work_Info_Type, bool Work_Info_TypeSpecified, System.Nullable<Work_Info_ViewAccessType> Work_Info_ViewAccess, bool Work_Info_ViewAccessSpecified, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, System.Nullable<Flag_Create_RequestType> Create_Service_Request, bool Create_Service_RequestSpecified, string TemplateInstanceID, object userState) {
            if ((this.Create_IncidentOperationCompleted == null)) {
                this.Create_IncidentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreate_IncidentOperationCompleted);
            }
            this.InvokeAsync("Create_Incident", new object[] {
                        Action,
                        Summary,
                        Notes,
                        Incident_Type,
                        Incident_TypeSpecified,
                        Reported_Source,
                        Reported_SourceSpecified,
                        Impact,
                        ImpactSpecified,
                        Urgency,
                        UrgencySpecified,
                        Status,
                        StatusSpecified,
                        Status_Reason,
                        Status_ReasonSpecified,
                        Customer_FirstName,
                        Customer_LastName,
                        Customer_MiddleInitial,
                        Customer_CorporateID,
                        Customer_Company,
                        Customer_LoginID,
                        Person_InstanceID,
                        Direct_Contact_Company,
                        Direct_Contact_FirstName,
                        Direct_Contact_LastName,
                        Direct_Contact_MiddleInitial,
                        Direct_Contact_LoginID,
                        Direct_Contact_CorporateID,
                        HPD_CI,
                        HPD_CI_ReconID,
                        ServiceCI,
                        ServiceCI_ReconID,
                        CI_Name,
                        ReconciliationIdentity,
                        Product_Categorization_Tier_1,
                        Product_Categorization_Tier_2,
                        Product_Categorization_Tier_3,
                        Product_Model_Version,
                        Product_Name,
                        Manufacturer,
                        Categorization_Tier_1,
                        Categorization_Tier_2,
                        Categorization_Tier_3,
                        Resolution,
                        Resolution_Category_Tier_1,
                        Resolution_Category_Tier_2,
                        Resolution_Category_Tier_3,
                        Closure_Product_Category_Tier1,
                        Closure_Product_Category_Tier2,
                        Closure_Product_Category_Tier3,
                        Closure_Product_Model_Version,
                        Closure_Product_Name,
                        Closure_Manufacturer,
                        Assigned_Support_Company,
                        Assigned_Support_Organization,
                        Assigned_Group,
                        Assigned_Group_Shift_Name,
                        Assignee,
                        Work_Info_Source,
                        Work_Info_SourceSpecified,
                        Work_Info_SecureLog,
                        Work_Info_SecureLogSpecified,
                        Work_Info_Details,
                        Work_Info_Type,
                        Work_Info_TypeSpecified,
                        Work_Info_ViewAccess,
                        Work_Info_ViewAccessSpecified,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        WorkInfoAttachment1OrigSizeSpecified,
                        Create_Service_Request,
                        Create_Service_RequestSpecified,
                        TemplateInstanceID}, this.Create_IncidentOperationCompleted, userState);
        }
        
        private void OnCreate_IncidentOperationCompleted(object arg) {
            if ((this.Create_IncidentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Create_IncidentCompleted(this, new Create_IncidentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:HPD_IncidentServiceInterface/Add_WorkInfo", RequestNamespace="urn:HPD_IncidentServiceInterface", ResponseNamespace="urn:HPD_IncidentServiceInterface", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Add_WorkInfo(string Action, ref string Incident_Number, string Work_Info_Details, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_TypeType> Work_Info_Type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_SourceType> Work_Info_Source, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Flag_Create_RequestType> Work_Info_Locked, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<Work_Info_ViewAccessType> Work_Info_View_Access, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string WorkInfoAttachment1Name, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)] byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> Work_Info_Date) {
            object[] results = this.Invoke("Add_WorkInfo", new object[] {
                        Action,
                        Incident_Number,
                        Work_Info_Details,
                        Work_Info_Type,
                        Work_Info_Source,
                        Work_Info_Locked,
                        Work_Info_View_Access,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        Work_Info_Date});
            Incident_Number = ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Add_WorkInfoAsync(string Action, string Incident_Number, string Work_Info_Details, System.Nullable<Work_Info_TypeType> Work_Info_Type, System.Nullable<Work_Info_SourceType> Work_Info_Source, System.Nullable<Flag_Create_RequestType> Work_Info_Locked, System.Nullable<Work_Info_ViewAccessType> Work_Info_View_Access, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, System.Nullable<System.DateTime> Work_Info_Date) {
            this.Add_WorkInfoAsync(Action, Incident_Number, Work_Info_Details, Work_Info_Type, Work_Info_Source, Work_Info_Locked, Work_Info_View_Access, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, Work_Info_Date, null);
        }
        
        /// <remarks/>
        public void Add_WorkInfoAsync(string Action, string Incident_Number, string Work_Info_Details, System.Nullable<Work_Info_TypeType> Work_Info_Type, System.Nullable<Work_Info_SourceType> Work_Info_Source, System.Nullable<Flag_Create_RequestType> Work_Info_Locked, System.Nullable<Work_Info_ViewAccessType> Work_Info_View_Access, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, System.Nullable<System.DateTime> Work_Info_Date, object userState) {
            if ((this.Add_WorkInfoOperationCompleted == null)) {
                this.Add_WorkInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAdd_WorkInfoOperationCompleted);
            }
            this.InvokeAsync("Add_WorkInfo", new object[] {
                        Action,
                        Incident_Number,
                        Work_Info_Details,
                        Work_Info_Type,
                        Work_Info_Source,
                        Work_Info_Locked,
                        Work_Info_View_Access,
                        WorkInfoAttachment1Name,
                        WorkInfoAttachment1Data,
                        WorkInfoAttachment1OrigSize,
                        Work_Info_Date}, this.Add_WorkInfoOperationCompleted, userState);
        }
        
        private void OnAdd_WorkInfoOperationCompleted(object arg) {
            if ((this.Add_WorkInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Add_WorkInfoCompleted(this, new Add_WorkInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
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
