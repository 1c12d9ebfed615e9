namespace Evtaria.Modules.HpNnmConnector.NodeGroupBeanWebService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NmsNodeGroupBinding", Namespace="http://nodegroup.sdk.nms.ov.hp.com/")]
    public class NodeGroupBeanService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Net.NetworkCredential m_Credential;

        private System.Threading.SendOrPostCallback getConclusionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMemberIdsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodeGroupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodeGroupsByNodeOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public bool PreAddBasicAuthHeader { get; set; }
        public void SetCredentials(string userName, string userPassword, bool bPreAddBasicAuthHeader)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }
            PreAddBasicAuthHeader = bPreAddBasicAuthHeader;
            if (bPreAddBasicAuthHeader)
            {
                this.m_Credential = new System.Net.NetworkCredential(userName, userPassword);
            }
            else
            {
                this.PreAuthenticate = true;
                this.Credentials = new System.Net.NetworkCredential(userName, userPassword);
            }
        }
        protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
        {
            System.Net.WebRequest request = base.GetWebRequest(uri);
            if (PreAddBasicAuthHeader && m_Credential != null && !string.IsNullOrEmpty(m_Credential.UserName))
            {
                Evtaria.Messaging.HTTP.Authentication.BasicAuthenticationHelper.AddBasicAuthHeaderToWebRequest(request, m_Credential.UserName, m_Credential.Password);
            }
            return request;
        }
        
        public NodeGroupBeanService() {
            this.Url = global::Evtaria.Modules.HpNnmConnector.Properties.Settings.Default.HpNnmConnector_NodeGroupBeanWebService_NodeGroupBeanService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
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
        
        public event getConclusionsCompletedEventHandler getConclusionsCompleted;
        
        public event getMemberIdsCompletedEventHandler getMemberIdsCompleted;
        
        public event getNodeGroupsCompletedEventHandler getNodeGroupsCompleted;
        
        public event getNodeGroupsByNodeCompletedEventHandler getNodeGroupsByNodeCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://nodegroup.sdk.nms.ov.hp.com/", ResponseNamespace="http://nodegroup.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public nodeGroupConclusion[] getConclusions(string arg0) {
            object[] results = this.Invoke("getConclusions", new object[] {
                        arg0});
            return ((nodeGroupConclusion[])(results[0]));
        }
        
        public void getConclusionsAsync(string arg0) {
            this.getConclusionsAsync(arg0, null);
        }
        
        public void getConclusionsAsync(string arg0, object userState) {
            if ((this.getConclusionsOperationCompleted == null)) {
                this.getConclusionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetConclusionsOperationCompleted);
            }
            this.InvokeAsync("getConclusions", new object[] {
                        arg0}, this.getConclusionsOperationCompleted, userState);
        }
        
        private void OngetConclusionsOperationCompleted(object arg) {
            if ((this.getConclusionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getConclusionsCompleted(this, new getConclusionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://nodegroup.sdk.nms.ov.hp.com/", ResponseNamespace="http://nodegroup.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] getMemberIds(string arg0) {
            object[] results = this.Invoke("getMemberIds", new object[] {
                        arg0});
            return ((string[])(results[0]));
        }
        
        public void getMemberIdsAsync(string arg0) {
            this.getMemberIdsAsync(arg0, null);
        }
        
        public void getMemberIdsAsync(string arg0, object userState) {
            if ((this.getMemberIdsOperationCompleted == null)) {
                this.getMemberIdsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetMemberIdsOperationCompleted);
            }
            this.InvokeAsync("getMemberIds", new object[] {
                        arg0}, this.getMemberIdsOperationCompleted, userState);
        }
        
        private void OngetMemberIdsOperationCompleted(object arg) {
            if ((this.getMemberIdsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getMemberIdsCompleted(this, new getMemberIdsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://nodegroup.sdk.nms.ov.hp.com/", ResponseNamespace="http://nodegroup.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public nodeGroup[] getNodeGroups(filter arg0) {
            object[] results = this.Invoke("getNodeGroups", new object[] {
                        arg0});
            return ((nodeGroup[])(results[0]));
        }
        
        public void getNodeGroupsAsync(filter arg0) {
            this.getNodeGroupsAsync(arg0, null);
        }
        
        public void getNodeGroupsAsync(filter arg0, object userState) {
            if ((this.getNodeGroupsOperationCompleted == null)) {
                this.getNodeGroupsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodeGroupsOperationCompleted);
            }
            this.InvokeAsync("getNodeGroups", new object[] {
                        arg0}, this.getNodeGroupsOperationCompleted, userState);
        }
        
        private void OngetNodeGroupsOperationCompleted(object arg) {
            if ((this.getNodeGroupsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodeGroupsCompleted(this, new getNodeGroupsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://nodegroup.sdk.nms.ov.hp.com/", ResponseNamespace="http://nodegroup.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public nodeGroup[] getNodeGroupsByNode(string arg0) {
            object[] results = this.Invoke("getNodeGroupsByNode", new object[] {
                        arg0});
            return ((nodeGroup[])(results[0]));
        }
        
        public void getNodeGroupsByNodeAsync(string arg0) {
            this.getNodeGroupsByNodeAsync(arg0, null);
        }
        
        public void getNodeGroupsByNodeAsync(string arg0, object userState) {
            if ((this.getNodeGroupsByNodeOperationCompleted == null)) {
                this.getNodeGroupsByNodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodeGroupsByNodeOperationCompleted);
            }
            this.InvokeAsync("getNodeGroupsByNode", new object[] {
                        arg0}, this.getNodeGroupsByNodeOperationCompleted, userState);
        }
        
        private void OngetNodeGroupsByNodeOperationCompleted(object arg) {
            if ((this.getNodeGroupsByNodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodeGroupsByNodeCompleted(this, new getNodeGroupsByNodeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nodegroup.sdk.nms.ov.hp.com/")]
    public class nodeGroupConclusion {
        
        private string conclusionField;
        
        private string incidentUuidField;
        
        private string statusField;
        
        private System.DateTime timestampField;
        
        private bool timestampFieldSpecified;
        
        private string uuidField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string conclusion {
            get {
                return this.conclusionField;
            }
            set {
                this.conclusionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string incidentUuid {
            get {
                return this.incidentUuidField;
            }
            set {
                this.incidentUuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime timestamp {
            get {
                return this.timestampField;
            }
            set {
                this.timestampField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timestampSpecified {
            get {
                return this.timestampFieldSpecified;
            }
            set {
                this.timestampFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
    }
}
