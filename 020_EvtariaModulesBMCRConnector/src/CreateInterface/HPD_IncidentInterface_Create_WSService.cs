namespace Evtaria.Modules.BMCRConnector.CreateInterface
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.6.1055.0")]
    [WebServiceBinding(Name="HPD_IncidentInterface_Create_WSPortTypeSoapBinding", Namespace="urn:HPD_IncidentInterface_Create_WS")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class HPD_IncidentInterface_Create_WSService : SoapHttpClientProtocol
    {
        private AuthenticationInfo authenticationInfoValueField;

        private bool useDefaultCredentialsSetExplicitly;

        private SendOrPostCallback HelpDesk_Submit_ServiceOperationCompleted;

        public AuthenticationInfo AuthenticationInfoValue
        {
            get
            {
                return this.authenticationInfoValueField;
            }
            set
            {
                this.authenticationInfoValueField = value;
            }
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if (this.IsLocalFileSystemWebService(base.Url) && !this.useDefaultCredentialsSetExplicitly && !this.IsLocalFileSystemWebService(value))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public event HelpDesk_Submit_ServiceCompletedEventHandler HelpDesk_Submit_ServiceCompleted;

        public HPD_IncidentInterface_Create_WSService()
        {
            this.Url = Evtaria.Modules.BMCRConnector.Properties.Settings.Default.Evtaria_Modules_BMCRConnector_StandardClient_CreateInterface_HPD_IncidentInterface_Create_WSService;
            if (this.IsLocalFileSystemWebService(this.Url))
            {
                base.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        [SoapHeader("AuthenticationInfoValue")]
        [SoapDocumentMethod("urn:HPD_IncidentInterface_Create_WS/HelpDesk_Submit_Service", RequestNamespace="urn:HPD_IncidentInterface_Create_WS", ResponseNamespace="urn:HPD_IncidentInterface_Create_WS", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("Incident_Number")]
        public string HelpDesk_Submit_Service(string Assigned_Group, string Assigned_Group_Shift_Name, string Assigned_Support_Company, string Assigned_Support_Organization, string Assignee, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string CI_Name, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Department, string First_Name, [XmlElement(IsNullable=true)] ImpactType? Impact, string Last_Name, string Lookup_Keyword, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, [XmlElement(IsNullable=true)] Reported_SourceType? Reported_Source, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, [XmlElement(IsNullable=true)] Service_TypeType? Service_Type, StatusType Status, string Action, Create_RequestType Create_Request, [XmlIgnore] bool Create_RequestSpecified, string Summary, string Notes, [XmlElement(IsNullable=true)] UrgencyType? Urgency, string Work_Info_Summary, string Work_Info_Notes, Work_Info_TypeType Work_Info_Type, [XmlIgnore] bool Work_Info_TypeSpecified, DateTime Work_Info_Date, [XmlIgnore] bool Work_Info_DateSpecified, Work_Info_SourceType Work_Info_Source, [XmlIgnore] bool Work_Info_SourceSpecified, [DefaultValue(Create_RequestType.No)] Create_RequestType Work_Info_Locked, [DefaultValue(Work_Info_View_AccessType.Internal)] Work_Info_View_AccessType Work_Info_View_Access, string Middle_Initial, Status_ReasonType Status_Reason, [XmlIgnore] bool Status_ReasonSpecified, string Direct_Contact_First_Name, string Direct_Contact_Middle_Initial, string Direct_Contact_Last_Name, string TemplateID, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string WorkInfoAttachment1Name, [XmlElement(DataType="base64Binary")] byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, [XmlIgnore] bool WorkInfoAttachment1OrigSizeSpecified, string Login_ID, string Customer_Company, string Corporate_ID)
        {
            object[] array = base.Invoke("HelpDesk_Submit_Service", new object[] { Assigned_Group, Assigned_Group_Shift_Name, Assigned_Support_Company, Assigned_Support_Organization, Assignee, Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, CI_Name, Closure_Manufacturer, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Department, First_Name, Impact, Last_Name, Lookup_Keyword, Manufacturer, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Reported_Source, Resolution, Resolution_Category_Tier_1, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Service_Type, Status, Action, Create_Request, Create_RequestSpecified, Summary, Notes, Urgency, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_Date, Work_Info_DateSpecified, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_Locked, Work_Info_View_Access, Middle_Initial, Status_Reason, Status_ReasonSpecified, Direct_Contact_First_Name, Direct_Contact_Middle_Initial, Direct_Contact_Last_Name, TemplateID, ServiceCI, ServiceCI_ReconID, HPD_CI, HPD_CI_ReconID, HPD_CI_FormName, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, Login_ID, Customer_Company, Corporate_ID });
            return (string)array[0];
        }

        public void HelpDesk_Submit_ServiceAsync(string Assigned_Group, string Assigned_Group_Shift_Name, string Assigned_Support_Company, string Assigned_Support_Organization, string Assignee, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string CI_Name, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Department, string First_Name, ImpactType? Impact, string Last_Name, string Lookup_Keyword, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, Reported_SourceType? Reported_Source, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, Service_TypeType? Service_Type, StatusType Status, string Action, Create_RequestType Create_Request, bool Create_RequestSpecified, string Summary, string Notes, UrgencyType? Urgency, string Work_Info_Summary, string Work_Info_Notes, Work_Info_TypeType Work_Info_Type, bool Work_Info_TypeSpecified, DateTime Work_Info_Date, bool Work_Info_DateSpecified, Work_Info_SourceType Work_Info_Source, bool Work_Info_SourceSpecified, Create_RequestType Work_Info_Locked, Work_Info_View_AccessType Work_Info_View_Access, string Middle_Initial, Status_ReasonType Status_Reason, bool Status_ReasonSpecified, string Direct_Contact_First_Name, string Direct_Contact_Middle_Initial, string Direct_Contact_Last_Name, string TemplateID, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, string Login_ID, string Customer_Company, string Corporate_ID)
        {
            this.HelpDesk_Submit_ServiceAsync(Assigned_Group, Assigned_Group_Shift_Name, Assigned_Support_Company, Assigned_Support_Organization, Assignee, Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, CI_Name, Closure_Manufacturer, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Department, First_Name, Impact, Last_Name, Lookup_Keyword, Manufacturer, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Reported_Source, Resolution, Resolution_Category_Tier_1, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Service_Type, Status, Action, Create_Request, Create_RequestSpecified, Summary, Notes, Urgency, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_Date, Work_Info_DateSpecified, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_Locked, Work_Info_View_Access, Middle_Initial, Status_Reason, Status_ReasonSpecified, Direct_Contact_First_Name, Direct_Contact_Middle_Initial, Direct_Contact_Last_Name, TemplateID, ServiceCI, ServiceCI_ReconID, HPD_CI, HPD_CI_ReconID, HPD_CI_FormName, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, Login_ID, Customer_Company, Corporate_ID, null);
        }

        public void HelpDesk_Submit_ServiceAsync(string Assigned_Group, string Assigned_Group_Shift_Name, string Assigned_Support_Company, string Assigned_Support_Organization, string Assignee, string Categorization_Tier_1, string Categorization_Tier_2, string Categorization_Tier_3, string CI_Name, string Closure_Manufacturer, string Closure_Product_Category_Tier1, string Closure_Product_Category_Tier2, string Closure_Product_Category_Tier3, string Closure_Product_Model_Version, string Closure_Product_Name, string Department, string First_Name, ImpactType? Impact, string Last_Name, string Lookup_Keyword, string Manufacturer, string Product_Categorization_Tier_1, string Product_Categorization_Tier_2, string Product_Categorization_Tier_3, string Product_Model_Version, string Product_Name, Reported_SourceType? Reported_Source, string Resolution, string Resolution_Category_Tier_1, string Resolution_Category_Tier_2, string Resolution_Category_Tier_3, Service_TypeType? Service_Type, StatusType Status, string Action, Create_RequestType Create_Request, bool Create_RequestSpecified, string Summary, string Notes, UrgencyType? Urgency, string Work_Info_Summary, string Work_Info_Notes, Work_Info_TypeType Work_Info_Type, bool Work_Info_TypeSpecified, DateTime Work_Info_Date, bool Work_Info_DateSpecified, Work_Info_SourceType Work_Info_Source, bool Work_Info_SourceSpecified, Create_RequestType Work_Info_Locked, Work_Info_View_AccessType Work_Info_View_Access, string Middle_Initial, Status_ReasonType Status_Reason, bool Status_ReasonSpecified, string Direct_Contact_First_Name, string Direct_Contact_Middle_Initial, string Direct_Contact_Last_Name, string TemplateID, string ServiceCI, string ServiceCI_ReconID, string HPD_CI, string HPD_CI_ReconID, string HPD_CI_FormName, string WorkInfoAttachment1Name, byte[] WorkInfoAttachment1Data, int WorkInfoAttachment1OrigSize, bool WorkInfoAttachment1OrigSizeSpecified, string Login_ID, string Customer_Company, string Corporate_ID, object userState)
        {
            if (this.HelpDesk_Submit_ServiceOperationCompleted == null)
            {
                this.HelpDesk_Submit_ServiceOperationCompleted = this.OnHelpDesk_Submit_ServiceOperationCompleted;
            }
            object[] parameters = new object[] { Assigned_Group, Assigned_Group_Shift_Name, Assigned_Support_Company, Assigned_Support_Organization, Assignee, Categorization_Tier_1, Categorization_Tier_2, Categorization_Tier_3, CI_Name, Closure_Manufacturer, Closure_Product_Category_Tier1, Closure_Product_Category_Tier2, Closure_Product_Category_Tier3, Closure_Product_Model_Version, Closure_Product_Name, Department, First_Name, Impact, Last_Name, Lookup_Keyword, Manufacturer, Product_Categorization_Tier_1, Product_Categorization_Tier_2, Product_Categorization_Tier_3, Product_Model_Version, Product_Name, Reported_Source, Resolution, Resolution_Category_Tier_1, Resolution_Category_Tier_2, Resolution_Category_Tier_3, Service_Type, Status, Action, Create_Request, Create_RequestSpecified, Summary, Notes, Urgency, Work_Info_Summary, Work_Info_Notes, Work_Info_Type, Work_Info_TypeSpecified, Work_Info_Date, Work_Info_DateSpecified, Work_Info_Source, Work_Info_SourceSpecified, Work_Info_Locked, Work_Info_View_Access, Middle_Initial, Status_Reason, Status_ReasonSpecified, Direct_Contact_First_Name, Direct_Contact_Middle_Initial, Direct_Contact_Last_Name, TemplateID, ServiceCI, ServiceCI_ReconID, HPD_CI, HPD_CI_ReconID, HPD_CI_FormName, WorkInfoAttachment1Name, WorkInfoAttachment1Data, WorkInfoAttachment1OrigSize, WorkInfoAttachment1OrigSizeSpecified, Login_ID, Customer_Company, Corporate_ID };
            base.InvokeAsync("HelpDesk_Submit_Service", parameters, this.HelpDesk_Submit_ServiceOperationCompleted, userState);
        }

        private void OnHelpDesk_Submit_ServiceOperationCompleted(object arg)
        {
            if (this.HelpDesk_Submit_ServiceCompleted != null)
            {
                InvokeCompletedEventArgs invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
                this.HelpDesk_Submit_ServiceCompleted(this, new HelpDesk_Submit_ServiceCompletedEventArgs(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
            }
        }

        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if ((url == null) || (url == string.Empty))
            {
                return false;
            }
            Uri uri = new Uri(url);
            return (uri.Port >= 0x400) && (string.Compare(uri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
