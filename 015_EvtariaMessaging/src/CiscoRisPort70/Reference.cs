namespace Evtaria.Messaging.CiscoRisPort70 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RisBinding", Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CtiItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CtiNode))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectDirNumber))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectDevName))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectAppItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(IPAddressArrayType))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmDevSingleLineStatus))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmDevice))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmNode))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectItem))]
    public partial class RISService70 : System.Web.Services.Protocols.SoapHttpClientProtocol, global::Evtaria.Messaging.SOAP.ITraceable {
        
        private AstHeader astHeaderValueField;
        
        private System.Threading.SendOrPostCallback SelectCmDeviceOperationCompleted;
        private System.Threading.SendOrPostCallback SelectCtiItemOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;
        public bool PreAddBasicAuthHeader { get; set; }
        public void SetCredentials(string userName, string userPassword, bool bPreAddBasicAuthHeader)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            PreAddBasicAuthHeader = bPreAddBasicAuthHeader;
            Credentials = new System.Net.NetworkCredential(userName, userPassword);
            SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
            PreAuthenticate = true;
        }

        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            System.Net.WebRequest webRequest = base.GetWebRequest(uri);
            if (PreAddBasicAuthHeader)
            {
                var networkCredential = Credentials as System.Net.NetworkCredential;
                if (networkCredential != null && !string.IsNullOrEmpty(networkCredential.UserName))
                {
                    global::Evtaria.Messaging.HTTP.Authentication.BasicAuthenticationHelper.AddBasicAuthHeaderToWebRequest(webRequest, networkCredential.UserName, networkCredential.Password);
                }
            }
            return webRequest;
        }
        public bool IsTraceRequestEnabled { get; set; }
        public bool IsTraceResponseEnabled { get; set; }
        public string ComponentName { get; set; }
        public Evtaria.Common.Logging.CTraceLogger Logger { get; set; }
        public Evtaria.Common.Logging.CTraceLogger.ELoggingLevel LoggingLevel { get; set; } = Evtaria.Common.Logging.CTraceLogger.ELoggingLevel.INFO;

        /// <remarks/>
        public RISService70() {
            this.Url = global::Evtaria.Messaging.Properties.Settings.Default.Evtaria_Messaging_CiscoRisPort70_RISService70;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public AstHeader AstHeaderValue {
            get {
                return this.astHeaderValueField;
            }
            set {
                this.astHeaderValueField = value;
            }
        }

        /// <remarks/>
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

        /// <remarks/>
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
        public event SelectCmDeviceCompletedEventHandler SelectCmDeviceCompleted;

        /// <remarks/>
        public event SelectCtiItemCompletedEventHandler SelectCtiItemCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#RisPort#SelectCmDevice", RequestNamespace="http://ccm.cisco.com/serviceability/soap/risport70/", ResponseNamespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
        public SelectCmDeviceResult SelectCmDevice(ref string StateInfo, CmSelectionCriteria CmSelectionCriteria) {
            object[] results = this.Invoke("SelectCmDevice", new object[] {
                        StateInfo,
                        CmSelectionCriteria});
            StateInfo = ((string)(results[1]));
            return ((SelectCmDeviceResult)(results[0]));
        }
        
        /// <remarks/>
        public void SelectCmDeviceAsync(string StateInfo, CmSelectionCriteria CmSelectionCriteria) {
            this.SelectCmDeviceAsync(StateInfo, CmSelectionCriteria, null);
        }
        
        /// <remarks/>
        public void SelectCmDeviceAsync(string StateInfo, CmSelectionCriteria CmSelectionCriteria, object userState) {
            if ((this.SelectCmDeviceOperationCompleted == null)) {
                this.SelectCmDeviceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSelectCmDeviceOperationCompleted);
            }
            this.InvokeAsync("SelectCmDevice", new object[] {
                        StateInfo,
                        CmSelectionCriteria}, this.SelectCmDeviceOperationCompleted, userState);
        }
        
        private void OnSelectCmDeviceOperationCompleted(object arg) {
            if ((this.SelectCmDeviceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SelectCmDeviceCompleted(this, new SelectCmDeviceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#RisPort#SelectCtiItem", RequestNamespace="http://ccm.cisco.com/serviceability/soap/risport70/", ResponseNamespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
        public SelectCtiItemResult SelectCtiItem(ref string StateInfo, CtiSelectionCriteria CtiSelectionCriteria) {
            object[] results = this.Invoke("SelectCtiItem", new object[] {
                        StateInfo,
                        CtiSelectionCriteria});
            StateInfo = ((string)(results[1]));
            return ((SelectCtiItemResult)(results[0]));
        }
        
        /// <remarks/>
        public void SelectCtiItemAsync(string StateInfo, CtiSelectionCriteria CtiSelectionCriteria) {
            this.SelectCtiItemAsync(StateInfo, CtiSelectionCriteria, null);
        }
        
        /// <remarks/>
        public void SelectCtiItemAsync(string StateInfo, CtiSelectionCriteria CtiSelectionCriteria, object userState) {
            if ((this.SelectCtiItemOperationCompleted == null)) {
                this.SelectCtiItemOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSelectCtiItemOperationCompleted);
            }
            this.InvokeAsync("SelectCtiItem", new object[] {
                        StateInfo,
                        CtiSelectionCriteria}, this.SelectCtiItemOperationCompleted, userState);
        }
        
        private void OnSelectCtiItemOperationCompleted(object arg) {
            if ((this.SelectCtiItemCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SelectCtiItemCompleted(this, new SelectCtiItemCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class AstHeader : System.Web.Services.Protocols.SoapHeader {
        
        private string sessionIdField;
        
        /// <remarks/>
        public string SessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CtiLine {
        
        private string dirNumberField;
        
        private CtiStatus lineStatusField;
        
        private uint lineStatusReasonField;
        
        private uint lineTimeStampField;
        
        /// <remarks/>
        public string DirNumber {
            get {
                return this.dirNumberField;
            }
            set {
                this.dirNumberField = value;
            }
        }
        
        /// <remarks/>
        public CtiStatus LineStatus {
            get {
                return this.lineStatusField;
            }
            set {
                this.lineStatusField = value;
            }
        }
        
        /// <remarks/>
        public uint LineStatusReason {
            get {
                return this.lineStatusReasonField;
            }
            set {
                this.lineStatusReasonField = value;
            }
        }
        
        /// <remarks/>
        public uint LineTimeStamp {
            get {
                return this.lineTimeStampField;
            }
            set {
                this.lineTimeStampField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CtiDevice {
        
        private System.Nullable<bool> appControlsMediaField;
        
        private string deviceNameField;
        
        private System.Nullable<CtiStatus> deviceStatusField;
        
        private System.Nullable<uint> deviceStatusReasonField;
        
        private System.Nullable<uint> deviceTimeStampField;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AppControlsMedia {
            get {
                return this.appControlsMediaField;
            }
            set {
                this.appControlsMediaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string DeviceName {
            get {
                return this.deviceNameField;
            }
            set {
                this.deviceNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CtiStatus> DeviceStatus {
            get {
                return this.deviceStatusField;
            }
            set {
                this.deviceStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> DeviceStatusReason {
            get {
                return this.deviceStatusReasonField;
            }
            set {
                this.deviceStatusReasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> DeviceTimeStamp {
            get {
                return this.deviceTimeStampField;
            }
            set {
                this.deviceTimeStampField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CtiItem {
        
        private string appIdField;
        
        private string userIdField;
        
        private string appIpAddrField;
        
        private string appIpv6AddrField;
        
        private System.Nullable<CtiStatus> appStatusField;
        
        private System.Nullable<uint> appStatusReasonField;
        
        private System.Nullable<uint> appTimeStampField;
        
        private CtiDevice ctiDeviceField;
        
        private CtiLine ctiLineField;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string AppId {
            get {
                return this.appIdField;
            }
            set {
                this.appIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string AppIpAddr {
            get {
                return this.appIpAddrField;
            }
            set {
                this.appIpAddrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string AppIpv6Addr {
            get {
                return this.appIpv6AddrField;
            }
            set {
                this.appIpv6AddrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CtiStatus> AppStatus {
            get {
                return this.appStatusField;
            }
            set {
                this.appStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> AppStatusReason {
            get {
                return this.appStatusReasonField;
            }
            set {
                this.appStatusReasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> AppTimeStamp {
            get {
                return this.appTimeStampField;
            }
            set {
                this.appTimeStampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CtiDevice CtiDevice {
            get {
                return this.ctiDeviceField;
            }
            set {
                this.ctiDeviceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CtiLine CtiLine {
            get {
                return this.ctiLineField;
            }
            set {
                this.ctiLineField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CtiNode {
        
        private RisReturnCode returnCodeField;
        
        private string nameField;
        
        private bool noChangeField;
        
        private CtiItem[] ctiItemsField;
        
        /// <remarks/>
        public RisReturnCode ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public bool NoChange {
            get {
                return this.noChangeField;
            }
            set {
                this.noChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CtiItem[] CtiItems {
            get {
                return this.ctiItemsField;
            }
            set {
                this.ctiItemsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class SelectCtiItemResult {
        
        private uint totalItemsFoundField;
        
        private CtiNode[] ctiNodesField;
        
        /// <remarks/>
        public uint TotalItemsFound {
            get {
                return this.totalItemsFoundField;
            }
            set {
                this.totalItemsFoundField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CtiNode[] CtiNodes {
            get {
                return this.ctiNodesField;
            }
            set {
                this.ctiNodesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class SelectDirNumber {
        
        private string dirNumberField;
        
        /// <remarks/>
        public string DirNumber {
            get {
                return this.dirNumberField;
            }
            set {
                this.dirNumberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class SelectDevName {
        
        private string devNameField;
        
        /// <remarks/>
        public string DevName {
            get {
                return this.devNameField;
            }
            set {
                this.devNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class SelectAppItem {
        
        private string appItemField;
        
        /// <remarks/>
        public string AppItem {
            get {
                return this.appItemField;
            }
            set {
                this.appItemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CtiSelectionCriteria {
        
        private System.Nullable<uint> maxReturnedItemsField;
        
        private System.Nullable<CtiMgrClass> ctiMgrClassField;
        
        private System.Nullable<CtiStatus> statusField;
        
        private string nodeNameField;
        
        private System.Nullable<CtiSelectAppBy> selectAppByField;
        
        private SelectAppItem[] appItemsField;
        
        private SelectDevName[] devNamesField;
        
        private SelectDirNumber[] dirNumbersField;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> MaxReturnedItems {
            get {
                return this.maxReturnedItemsField;
            }
            set {
                this.maxReturnedItemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CtiMgrClass> CtiMgrClass {
            get {
                return this.ctiMgrClassField;
            }
            set {
                this.ctiMgrClassField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CtiStatus> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string NodeName {
            get {
                return this.nodeNameField;
            }
            set {
                this.nodeNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CtiSelectAppBy> SelectAppBy {
            get {
                return this.selectAppByField;
            }
            set {
                this.selectAppByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public SelectAppItem[] AppItems {
            get {
                return this.appItemsField;
            }
            set {
                this.appItemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public SelectDevName[] DevNames {
            get {
                return this.devNamesField;
            }
            set {
                this.devNamesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public SelectDirNumber[] DirNumbers {
            get {
                return this.dirNumbersField;
            }
            set {
                this.dirNumbersField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class IPAddressArrayType {
        
        private string ipField;
        
        private IPAddrType iPAddrTypeField;
        
        private AttributeType attributeField;
        
        /// <remarks/>
        public string IP {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }
        
        /// <remarks/>
        public IPAddrType IPAddrType {
            get {
                return this.iPAddrTypeField;
            }
            set {
                this.iPAddrTypeField = value;
            }
        }
        
        /// <remarks/>
        public AttributeType Attribute {
            get {
                return this.attributeField;
            }
            set {
                this.attributeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CmDevSingleLineStatus {
        
        private string directoryNumberField;
        
        private CmSingleLineStatus statusField;
        
        /// <remarks/>
        public string DirectoryNumber {
            get {
                return this.directoryNumberField;
            }
            set {
                this.directoryNumberField = value;
            }
        }
        
        /// <remarks/>
        public CmSingleLineStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class H323Trunk {
        
        private string configNameField;
        
        private string techPrefixField;
        
        private string zoneField;
        
        private string remoteCmServer1Field;
        
        private string remoteCmServer2Field;
        
        private string remoteCmServer3Field;
        
        private string altGkListField;
        
        private string activeGkField;
        
        private string callSignalAddrField;
        
        private string rasAddrField;
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string ConfigName {
            get {
                return this.configNameField;
            }
            set {
                this.configNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string TechPrefix {
            get {
                return this.techPrefixField;
            }
            set {
                this.techPrefixField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string Zone {
            get {
                return this.zoneField;
            }
            set {
                this.zoneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RemoteCmServer1 {
            get {
                return this.remoteCmServer1Field;
            }
            set {
                this.remoteCmServer1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RemoteCmServer2 {
            get {
                return this.remoteCmServer2Field;
            }
            set {
                this.remoteCmServer2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RemoteCmServer3 {
            get {
                return this.remoteCmServer3Field;
            }
            set {
                this.remoteCmServer3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string AltGkList {
            get {
                return this.altGkListField;
            }
            set {
                this.altGkListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string ActiveGk {
            get {
                return this.activeGkField;
            }
            set {
                this.activeGkField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string CallSignalAddr {
            get {
                return this.callSignalAddrField;
            }
            set {
                this.callSignalAddrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RasAddr {
            get {
                return this.rasAddrField;
            }
            set {
                this.rasAddrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://ccm.cisco.com/serviceability/soap/risport70/")]
    public partial class CmDevice {
        
        private string nameField;
        
        private string dirNumberField;
        
        private System.Nullable<DeviceClass> classField;
        
        private System.Nullable<uint> modelField;
        
        private System.Nullable<uint> productField;
        
        private System.Nullable<uint> boxProductField;
        
        private System.Nullable<CmDevHttpd> httpdField;
        
        private uint registrationAttemptsField;
        
        private bool isCtiControllableField;
        
        private string loginUserIdField;
        
        private CmDevRegStat statusField;
        
        private System.Nullable<uint> statusReasonField;
        
        private System.Nullable<uint> perfMonObjectField;
        
        private System.Nullable<uint> dChannelField;
        
        private string descriptionField;
        
        private H323Trunk h323TrunkField;
        
        private System.Nullable<uint> timeStampField;

        private ProtocolType protocolField;
        
        private uint numOfLinesField;
        
        private CmDevSingleLineStatus[] linesStatusField;
        
        private string activeLoadIDField;
        
        private string inactiveLoadIDField;
        
        private System.Nullable<DeviceDownloadStatus> downloadStatusField;
        
        private string downloadFailureReasonField;
        
        private string downloadServerField;
        
        private IPAddressArrayType[] iPAddressField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string DirNumber {
            get {
                return this.dirNumberField;
            }
            set {
                this.dirNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<DeviceClass> Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Model {
            get {
                return this.modelField;
            }
            set {
                this.modelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Product {
            get {
                return this.productField;
            }
            set {
                this.productField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> BoxProduct {
            get {
                return this.boxProductField;
            }
            set {
                this.boxProductField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CmDevHttpd> Httpd {
            get {
                return this.httpdField;
            }
            set {
                this.httpdField = value;
            }
        }
        
        /// <remarks/>
        public uint RegistrationAttempts {
            get {
                return this.registrationAttemptsField;
            }
            set {
                this.registrationAttemptsField = value;
            }
        }
        
        /// <remarks/>
        public bool IsCtiControllable {
            get {
                return this.isCtiControllableField;
            }
            set {
                this.isCtiControllableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string LoginUserId {
            get {
                return this.loginUserIdField;
            }
            set {
                this.loginUserIdField = value;
            }
        }
        
        /// <remarks/>
        public CmDevRegStat Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> StatusReason {
            get {
                return this.statusReasonField;
            }
            set {
                this.statusReasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> PerfMonObject {
            get {
                return this.perfMonObjectField;
            }
            set {
                this.perfMonObjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> DChannel {
            get {
                return this.dChannelField;
            }
            set {
                this.dChannelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public H323Trunk H323Trunk {
            get {
                return this.h323TrunkField;
            }
            set {
                this.h323TrunkField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public ProtocolType Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
            }
        }
        
        /// <remarks/>
        public uint NumOfLines {
            get {
                return this.numOfLinesField;
            }
            set {
                this.numOfLinesField = value;
            }
        }
        
        /// <remarks/>
        public CmDevSingleLineStatus[] LinesStatus {
            get {
                return this.linesStatusField;
            }
            set {
                this.linesStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string ActiveLoadID {
            get {
                return this.activeLoadIDField;
            }
            set {
                this.activeLoadIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string InactiveLoadID {
            get {
                return this.inactiveLoadIDField;
            }
            set {
                this.inactiveLoadIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<DeviceDownloadStatus> DownloadStatus {
            get {
                return this.downloadStatusField;
            }
            set {
                this.downloadStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string DownloadFailureReason {
            get {
                return this.downloadFailureReasonField;
            }
            set {
                this.downloadFailureReasonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string DownloadServer {
            get {
                return this.downloadServerField;
            }
            set {
                this.downloadServerField = value;
            }
        }
        
        /// <remarks/>
        public IPAddressArrayType[] IPAddress {
            get {
                return this.iPAddressField;
            }
            set {
                this.iPAddressField = value;
            }
        }
    }
}
