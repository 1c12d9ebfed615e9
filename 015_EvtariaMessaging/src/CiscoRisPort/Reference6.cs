namespace Evtaria.Messaging.CiscoRisPort {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RisBinding", Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmDevSingleLineStatus))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmDeviceSIP))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmNodeSIP))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ServerInformation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ColumnValueType))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ColumnType))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CtiItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CtiNode))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectDirNumber))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectDevName))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectAppItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmDevice))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CmNode))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(SelectItem))]
    public class RISService : System.Web.Services.Protocols.SoapHttpClientProtocol, Evtaria.Messaging.SOAP.ITraceable {
        private AstHeader astHeaderValueField;

        private System.Threading.SendOrPostCallback SelectCmDeviceOperationCompleted;

        private System.Threading.SendOrPostCallback SelectCtiItemOperationCompleted;

        private System.Threading.SendOrPostCallback ExecuteCCMSQLStatementOperationCompleted;

        private System.Threading.SendOrPostCallback GetServerInfoOperationCompleted;

        private System.Threading.SendOrPostCallback SelectCmDeviceSIPOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public bool PreAddBasicAuthHeader { get; set; }

        public void SetCredentials(string userName, string userPassword, bool bPreAddBasicAuthHeader) {
            if (string.IsNullOrEmpty(userName))
                return;
            PreAddBasicAuthHeader = bPreAddBasicAuthHeader;
            Credentials = new System.Net.NetworkCredential(userName, userPassword);
            SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
            PreAuthenticate = true;
        }

        protected override System.Net.WebRequest GetWebRequest(System.Uri uri) {
            System.Net.WebRequest request = base.GetWebRequest(uri);
            if (PreAddBasicAuthHeader) {
                System.Net.NetworkCredential credentials = Credentials as System.Net.NetworkCredential;
                if (credentials != null && !string.IsNullOrEmpty(credentials.UserName))
                    Evtaria.Messaging.HTTP.Authentication.BasicAuthenticationHelper.AddBasicAuthHeaderToWebRequest(request, credentials.UserName, credentials.Password);
            }
            return request;
        }

        public bool IsTraceRequestEnabled { get; set; }

        public bool IsTraceResponseEnabled { get; set; }

        public string ComponentName { get; set; }

        public Evtaria.Common.Logging.CTraceLogger Logger { get; set; }

        public Evtaria.Common.Logging.CTraceLogger.ELoggingLevel LoggingLevel { get; set; } = Evtaria.Common.Logging.CTraceLogger.ELoggingLevel.OFF;

        public RISService() {
            this.Url = global::Evtaria.Messaging.Properties.Settings.Default.Evtaria_Messaging_CiscoRisPort_RISService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public AstHeader AstHeaderValue {
            get {
                return this.astHeaderValueField;
            }
            set {
                this.astHeaderValueField = value;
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
        
        public event SelectCmDeviceCompletedEventHandler SelectCmDeviceCompleted;
        
        public event SelectCtiItemCompletedEventHandler SelectCtiItemCompleted;
        
        public event ExecuteCCMSQLStatementCompletedEventHandler ExecuteCCMSQLStatementCompleted;
        
        public event GetServerInfoCompletedEventHandler GetServerInfoCompleted;
        
        public event SelectCmDeviceSIPCompletedEventHandler SelectCmDeviceSIPCompleted;
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#RisPort#SelectCmDevice", RequestNamespace="http://schemas.cisco.com/ast/soap/", ResponseNamespace="http://schemas.cisco.com/ast/soap/")]
        public SelectCmDeviceResult SelectCmDevice(ref string StateInfo, CmSelectionCriteria CmSelectionCriteria) {
            object[] results = this.Invoke("SelectCmDevice", new object[] {
                        StateInfo,
                        CmSelectionCriteria});
            StateInfo = ((string)(results[1]));
            return ((SelectCmDeviceResult)(results[0]));
        }
        
        public void SelectCmDeviceAsync(string StateInfo, CmSelectionCriteria CmSelectionCriteria) {
            this.SelectCmDeviceAsync(StateInfo, CmSelectionCriteria, null);
        }
        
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
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#RisPort#SelectCtiItem", RequestNamespace="http://schemas.cisco.com/ast/soap/", ResponseNamespace="http://schemas.cisco.com/ast/soap/")]
        public SelectCtiItemResult SelectCtiItem(ref string StateInfo, CtiSelectionCriteria CtiSelectionCriteria) {
            object[] results = this.Invoke("SelectCtiItem", new object[] {
                        StateInfo,
                        CtiSelectionCriteria});
            StateInfo = ((string)(results[1]));
            return ((SelectCtiItemResult)(results[0]));
        }
        
        public void SelectCtiItemAsync(string StateInfo, CtiSelectionCriteria CtiSelectionCriteria) {
            this.SelectCtiItemAsync(StateInfo, CtiSelectionCriteria, null);
        }
        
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
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#PerfmonPort#ExecuteCCMSQLStatement", RequestNamespace="http://schemas.cisco.com/ast/soap/", ResponseNamespace="http://schemas.cisco.com/ast/soap/")]
        [return: System.Xml.Serialization.SoapElementAttribute("ExcuteSQLOutputData")]
        public ColumnValueType[] ExecuteCCMSQLStatement(string ExecuteSQLInputData, ColumnType[] GetColumns) {
            object[] results = this.Invoke("ExecuteCCMSQLStatement", new object[] {
                        ExecuteSQLInputData,
                        GetColumns});
            return ((ColumnValueType[])(results[0]));
        }
        
        public void ExecuteCCMSQLStatementAsync(string ExecuteSQLInputData, ColumnType[] GetColumns) {
            this.ExecuteCCMSQLStatementAsync(ExecuteSQLInputData, GetColumns, null);
        }
        
        public void ExecuteCCMSQLStatementAsync(string ExecuteSQLInputData, ColumnType[] GetColumns, object userState) {
            if ((this.ExecuteCCMSQLStatementOperationCompleted == null)) {
                this.ExecuteCCMSQLStatementOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExecuteCCMSQLStatementOperationCompleted);
            }
            this.InvokeAsync("ExecuteCCMSQLStatement", new object[] {
                        ExecuteSQLInputData,
                        GetColumns}, this.ExecuteCCMSQLStatementOperationCompleted, userState);
        }
        
        private void OnExecuteCCMSQLStatementOperationCompleted(object arg) {
            if ((this.ExecuteCCMSQLStatementCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExecuteCCMSQLStatementCompleted(this, new ExecuteCCMSQLStatementCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#PerfmonPort#GetServerInfo", RequestNamespace="http://schemas.cisco.com/ast/soap/", ResponseNamespace="http://schemas.cisco.com/ast/soap/")]
        [return: System.Xml.Serialization.SoapElementAttribute("ServerInfo")]
        public ServerInformation[] GetServerInfo(string[] Hosts) {
            object[] results = this.Invoke("GetServerInfo", new object[] {
                        Hosts});
            return ((ServerInformation[])(results[0]));
        }
        
        public void GetServerInfoAsync(string[] Hosts) {
            this.GetServerInfoAsync(Hosts, null);
        }
        
        public void GetServerInfoAsync(string[] Hosts, object userState) {
            if ((this.GetServerInfoOperationCompleted == null)) {
                this.GetServerInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServerInfoOperationCompleted);
            }
            this.InvokeAsync("GetServerInfo", new object[] {
                        Hosts}, this.GetServerInfoOperationCompleted, userState);
        }
        
        private void OnGetServerInfoOperationCompleted(object arg) {
            if ((this.GetServerInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServerInfoCompleted(this, new GetServerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AstHeaderValue", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://schemas.cisco.com/ast/soap/action/#RisPort#SelectCmDeviceSIP", RequestNamespace="http://schemas.cisco.com/ast/soap/", ResponseNamespace="http://schemas.cisco.com/ast/soap/")]
        [return: System.Xml.Serialization.SoapElementAttribute("SelectCmDeviceResultSIP")]
        public SelectCmDeviceResultSIP SelectCmDeviceSIP(ref string StateInfo, CmSelectionCriteriaSIP CmSelectionCriteriaSIP) {
            object[] results = this.Invoke("SelectCmDeviceSIP", new object[] {
                        StateInfo,
                        CmSelectionCriteriaSIP});
            StateInfo = ((string)(results[1]));
            return ((SelectCmDeviceResultSIP)(results[0]));
        }
        
        public void SelectCmDeviceSIPAsync(string StateInfo, CmSelectionCriteriaSIP CmSelectionCriteriaSIP) {
            this.SelectCmDeviceSIPAsync(StateInfo, CmSelectionCriteriaSIP, null);
        }
        
        public void SelectCmDeviceSIPAsync(string StateInfo, CmSelectionCriteriaSIP CmSelectionCriteriaSIP, object userState) {
            if ((this.SelectCmDeviceSIPOperationCompleted == null)) {
                this.SelectCmDeviceSIPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSelectCmDeviceSIPOperationCompleted);
            }
            this.InvokeAsync("SelectCmDeviceSIP", new object[] {
                        StateInfo,
                        CmSelectionCriteriaSIP}, this.SelectCmDeviceSIPOperationCompleted, userState);
        }
        
        private void OnSelectCmDeviceSIPOperationCompleted(object arg) {
            if ((this.SelectCmDeviceSIPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SelectCmDeviceSIPCompleted(this, new SelectCmDeviceSIPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AstHeader : System.Web.Services.Protocols.SoapHeader {
        
        private string sessionIdField;
        
        public string SessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CmDevSingleLineStatus {
        
        private string directoryNumberField;
        
        private CmSingleLineStatus statusField;
        
        public string DirectoryNumber {
            get {
                return this.directoryNumberField;
            }
            set {
                this.directoryNumberField = value;
            }
        }
        
        public CmSingleLineStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CmDeviceSIP {
        
        private string nameField;
        
        private string ipAddressField;
        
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
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string IpAddress {
            get {
                return this.ipAddressField;
            }
            set {
                this.ipAddressField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string DirNumber {
            get {
                return this.dirNumberField;
            }
            set {
                this.dirNumberField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<DeviceClass> Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Model {
            get {
                return this.modelField;
            }
            set {
                this.modelField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> Product {
            get {
                return this.productField;
            }
            set {
                this.productField = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> BoxProduct {
            get {
                return this.boxProductField;
            }
            set {
                this.boxProductField = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<CmDevHttpd> Httpd {
            get {
                return this.httpdField;
            }
            set {
                this.httpdField = value;
            }
        }
        
        public uint RegistrationAttempts {
            get {
                return this.registrationAttemptsField;
            }
            set {
                this.registrationAttemptsField = value;
            }
        }
        
        public bool IsCtiControllable {
            get {
                return this.isCtiControllableField;
            }
            set {
                this.isCtiControllableField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string LoginUserId {
            get {
                return this.loginUserIdField;
            }
            set {
                this.loginUserIdField = value;
            }
        }
        
        public CmDevRegStat Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> StatusReason {
            get {
                return this.statusReasonField;
            }
            set {
                this.statusReasonField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> PerfMonObject {
            get {
                return this.perfMonObjectField;
            }
            set {
                this.perfMonObjectField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> DChannel {
            get {
                return this.dChannelField;
            }
            set {
                this.dChannelField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public H323Trunk H323Trunk {
            get {
                return this.h323TrunkField;
            }
            set {
                this.h323TrunkField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public System.Nullable<uint> TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        public ProtocolType Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
            }
        }
        
        public uint NumOfLines {
            get {
                return this.numOfLinesField;
            }
            set {
                this.numOfLinesField = value;
            }
        }
        
        public CmDevSingleLineStatus[] LinesStatus {
            get {
                return this.linesStatusField;
            }
            set {
                this.linesStatusField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class H323Trunk {
        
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

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string ConfigName {
            get {
                return this.configNameField;
            }
            set {
                this.configNameField = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string TechPrefix {
            get {
                return this.techPrefixField;
            }
            set {
                this.techPrefixField = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string Zone {
            get {
                return this.zoneField;
            }
            set {
                this.zoneField = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RemoteCmServer1 {
            get {
                return this.remoteCmServer1Field;
            }
            set {
                this.remoteCmServer1Field = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RemoteCmServer2 {
            get {
                return this.remoteCmServer2Field;
            }
            set {
                this.remoteCmServer2Field = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string RemoteCmServer3 {
            get {
                return this.remoteCmServer3Field;
            }
            set {
                this.remoteCmServer3Field = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string AltGkList {
            get {
                return this.altGkListField;
            }
            set {
                this.altGkListField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string ActiveGk {
            get {
                return this.activeGkField;
            }
            set {
                this.activeGkField = value;
            }
        }

        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string CallSignalAddr {
            get {
                return this.callSignalAddrField;
            }
            set {
                this.callSignalAddrField = value;
            }
        }
        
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://schemas.cisco.com/ast/soap/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CmNodeSIP {
        
        private RisReturnCode returnCodeField;
        
        private string nameField;
        
        private bool noChangeField;
        
        private CmDeviceSIP[] cmDevicesField;
        
        public RisReturnCode ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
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
        
        public bool NoChange {
            get {
                return this.noChangeField;
            }
            set {
                this.noChangeField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CmDeviceSIP[] CmDevices {
            get {
                return this.cmDevicesField;
            }
            set {
                this.cmDevicesField = value;
            }
        }
    }
}
