namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NmsSnmpBinding", Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(snmpConfig))]
    public class SnmpBeanService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Net.NetworkCredential m_Credential;
        
        private System.Threading.SendOrPostCallback getNameForOidOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodeConfigOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodeConfigByIdsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodeConfigurationOperationCompleted;
        
        private System.Threading.SendOrPostCallback getOidForNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback setNodeConfigOperationCompleted;
        
        private System.Threading.SendOrPostCallback setNodeConfigurationOperationCompleted;
        
        private System.Threading.SendOrPostCallback snmpGetOperationCompleted;
        
        private System.Threading.SendOrPostCallback snmpGetBulkOperationCompleted;
        
        private System.Threading.SendOrPostCallback snmpGetNextOperationCompleted;
        
        private System.Threading.SendOrPostCallback snmpSetOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public bool PreAddBasicAuthHeader
        {
            get;
            set;
        }

        public void SetCredentials(string userName, string userPassword, bool bPreAddBasicAuthHeader)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            PreAddBasicAuthHeader = bPreAddBasicAuthHeader;

            if (bPreAddBasicAuthHeader)
            {
                m_Credential = new System.Net.NetworkCredential(userName, userPassword);
            }
            else
            {
                this.PreAuthenticate = true;
                this.Credentials = new System.Net.NetworkCredential(userName, userPassword);
            }
        }

        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            var request = base.GetWebRequest(uri);

            if ((PreAddBasicAuthHeader == true) && (m_Credential != null) && (!string.IsNullOrEmpty(m_Credential.UserName)))
            {
                Evtaria.Messaging.HTTP.Authentication.BasicAuthenticationHelper.AddBasicAuthHeaderToWebRequest(request, m_Credential.UserName, m_Credential.Password);
            }

            return request;
        }

        public SnmpBeanService() {
            this.Url = Evtaria.Modules.HpNnmConnector.Properties.Settings.Default.HpNnmConnector_SnmpBeanWebService_SnmpBeanService;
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
        
        public event getNameForOidCompletedEventHandler getNameForOidCompleted;
        
        public event getNodeConfigCompletedEventHandler getNodeConfigCompleted;
        
        public event getNodeConfigByIdsCompletedEventHandler getNodeConfigByIdsCompleted;
        
        public event getNodeConfigurationCompletedEventHandler getNodeConfigurationCompleted;
        
        public event getOidForNameCompletedEventHandler getOidForNameCompleted;
        
        public event setNodeConfigCompletedEventHandler setNodeConfigCompleted;
        
        public event setNodeConfigurationCompletedEventHandler setNodeConfigurationCompleted;
        
        public event snmpGetCompletedEventHandler snmpGetCompleted;
        
        public event snmpGetBulkCompletedEventHandler snmpGetBulkCompleted;
        
        public event snmpGetNextCompletedEventHandler snmpGetNextCompleted;
        
        public event snmpSetCompletedEventHandler snmpSetCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public string getNameForOid(string arg0) {
            object[] results = this.Invoke("getNameForOid", new object[] {
                        arg0});
            return ((string)(results[0]));
        }
        
        public void getNameForOidAsync(string arg0) {
            this.getNameForOidAsync(arg0, null);
        }
        
        public void getNameForOidAsync(string arg0, object userState) {
            if ((this.getNameForOidOperationCompleted == null)) {
                this.getNameForOidOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNameForOidOperationCompleted);
            }
            this.InvokeAsync("getNameForOid", new object[] {
                        arg0}, this.getNameForOidOperationCompleted, userState);
        }
        
        private void OngetNameForOidOperationCompleted(object arg) {
            if ((this.getNameForOidCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNameForOidCompleted(this, new getNameForOidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpConfigResponse[] getNodeConfig([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            object[] results = this.Invoke("getNodeConfig", new object[] {
                        arg0});
            return ((snmpConfigResponse[])(results[0]));
        }
        
        public void getNodeConfigAsync(string[] arg0) {
            this.getNodeConfigAsync(arg0, null);
        }
        
        public void getNodeConfigAsync(string[] arg0, object userState) {
            if ((this.getNodeConfigOperationCompleted == null)) {
                this.getNodeConfigOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodeConfigOperationCompleted);
            }
            this.InvokeAsync("getNodeConfig", new object[] {
                        arg0}, this.getNodeConfigOperationCompleted, userState);
        }
        
        private void OngetNodeConfigOperationCompleted(object arg) {
            if ((this.getNodeConfigCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodeConfigCompleted(this, new getNodeConfigCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpConfigResponse[] getNodeConfigByIds([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            object[] results = this.Invoke("getNodeConfigByIds", new object[] {
                        arg0});
            return ((snmpConfigResponse[])(results[0]));
        }
        
        public void getNodeConfigByIdsAsync(string[] arg0) {
            this.getNodeConfigByIdsAsync(arg0, null);
        }
        
        public void getNodeConfigByIdsAsync(string[] arg0, object userState) {
            if ((this.getNodeConfigByIdsOperationCompleted == null)) {
                this.getNodeConfigByIdsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodeConfigByIdsOperationCompleted);
            }
            this.InvokeAsync("getNodeConfigByIds", new object[] {
                        arg0}, this.getNodeConfigByIdsOperationCompleted, userState);
        }
        
        private void OngetNodeConfigByIdsOperationCompleted(object arg) {
            if ((this.getNodeConfigByIdsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodeConfigByIdsCompleted(this, new getNodeConfigByIdsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpConfiguration[] getNodeConfiguration([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            object[] results = this.Invoke("getNodeConfiguration", new object[] {
                        arg0});
            return ((snmpConfiguration[])(results[0]));
        }
        
        public void getNodeConfigurationAsync(string[] arg0) {
            this.getNodeConfigurationAsync(arg0, null);
        }
        
        public void getNodeConfigurationAsync(string[] arg0, object userState) {
            if ((this.getNodeConfigurationOperationCompleted == null)) {
                this.getNodeConfigurationOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodeConfigurationOperationCompleted);
            }
            this.InvokeAsync("getNodeConfiguration", new object[] {
                        arg0}, this.getNodeConfigurationOperationCompleted, userState);
        }
        
        private void OngetNodeConfigurationOperationCompleted(object arg) {
            if ((this.getNodeConfigurationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodeConfigurationCompleted(this, new getNodeConfigurationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public string getOidForName(string arg0) {
            object[] results = this.Invoke("getOidForName", new object[] {
                        arg0});
            return ((string)(results[0]));
        }
        
        public void getOidForNameAsync(string arg0) {
            this.getOidForNameAsync(arg0, null);
        }
        
        public void getOidForNameAsync(string arg0, object userState) {
            if ((this.getOidForNameOperationCompleted == null)) {
                this.getOidForNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetOidForNameOperationCompleted);
            }
            this.InvokeAsync("getOidForName", new object[] {
                        arg0}, this.getOidForNameOperationCompleted, userState);
        }
        
        private void OngetOidForNameOperationCompleted(object arg) {
            if ((this.getOidForNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getOidForNameCompleted(this, new getOidForNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void setNodeConfig([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, snmpConfigOverrides arg1) {
            this.Invoke("setNodeConfig", new object[] {
                        arg0,
                        arg1});
        }
        
        public void setNodeConfigAsync(string[] arg0, snmpConfigOverrides arg1) {
            this.setNodeConfigAsync(arg0, arg1, null);
        }
        
        public void setNodeConfigAsync(string[] arg0, snmpConfigOverrides arg1, object userState) {
            if ((this.setNodeConfigOperationCompleted == null)) {
                this.setNodeConfigOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetNodeConfigOperationCompleted);
            }
            this.InvokeAsync("setNodeConfig", new object[] {
                        arg0,
                        arg1}, this.setNodeConfigOperationCompleted, userState);
        }
        
        private void OnsetNodeConfigOperationCompleted(object arg) {
            if ((this.setNodeConfigCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setNodeConfigCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void setNodeConfiguration([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1, string arg2, int arg3, int arg4, int arg5) {
            this.Invoke("setNodeConfiguration", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4,
                        arg5});
        }
        
        public void setNodeConfigurationAsync(string[] arg0, string[] arg1, string arg2, int arg3, int arg4, int arg5) {
            this.setNodeConfigurationAsync(arg0, arg1, arg2, arg3, arg4, arg5, null);
        }
        
        public void setNodeConfigurationAsync(string[] arg0, string[] arg1, string arg2, int arg3, int arg4, int arg5, object userState) {
            if ((this.setNodeConfigurationOperationCompleted == null)) {
                this.setNodeConfigurationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetNodeConfigurationOperationCompleted);
            }
            this.InvokeAsync("setNodeConfiguration", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4,
                        arg5}, this.setNodeConfigurationOperationCompleted, userState);
        }
        
        private void OnsetNodeConfigurationOperationCompleted(object arg) {
            if ((this.setNodeConfigurationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.setNodeConfigurationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpResponse[] snmpGet([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1, snmpConfigOverrides arg2) {
            object[] results = this.Invoke("snmpGet", new object[] {
                        arg0,
                        arg1,
                        arg2});
            return ((snmpResponse[])(results[0]));
        }
        
        public void snmpGetAsync(string[] arg0, string[] arg1, snmpConfigOverrides arg2) {
            this.snmpGetAsync(arg0, arg1, arg2, null);
        }
        
        public void snmpGetAsync(string[] arg0, string[] arg1, snmpConfigOverrides arg2, object userState) {
            if ((this.snmpGetOperationCompleted == null)) {
                this.snmpGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsnmpGetOperationCompleted);
            }
            this.InvokeAsync("snmpGet", new object[] {
                        arg0,
                        arg1,
                        arg2}, this.snmpGetOperationCompleted, userState);
        }
        
        private void OnsnmpGetOperationCompleted(object arg) {
            if ((this.snmpGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.snmpGetCompleted(this, new snmpGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpResponse[] snmpGetBulk([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1, snmpConfigOverrides arg2, int arg3, int arg4) {
            object[] results = this.Invoke("snmpGetBulk", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4});
            return ((snmpResponse[])(results[0]));
        }
        
        public void snmpGetBulkAsync(string[] arg0, string[] arg1, snmpConfigOverrides arg2, int arg3, int arg4) {
            this.snmpGetBulkAsync(arg0, arg1, arg2, arg3, arg4, null);
        }
        
        public void snmpGetBulkAsync(string[] arg0, string[] arg1, snmpConfigOverrides arg2, int arg3, int arg4, object userState) {
            if ((this.snmpGetBulkOperationCompleted == null)) {
                this.snmpGetBulkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsnmpGetBulkOperationCompleted);
            }
            this.InvokeAsync("snmpGetBulk", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4}, this.snmpGetBulkOperationCompleted, userState);
        }
        
        private void OnsnmpGetBulkOperationCompleted(object arg) {
            if ((this.snmpGetBulkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.snmpGetBulkCompleted(this, new snmpGetBulkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpResponse[] snmpGetNext([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1, snmpConfigOverrides arg2) {
            object[] results = this.Invoke("snmpGetNext", new object[] {
                        arg0,
                        arg1,
                        arg2});
            return ((snmpResponse[])(results[0]));
        }
        
        public void snmpGetNextAsync(string[] arg0, string[] arg1, snmpConfigOverrides arg2) {
            this.snmpGetNextAsync(arg0, arg1, arg2, null);
        }
        
        public void snmpGetNextAsync(string[] arg0, string[] arg1, snmpConfigOverrides arg2, object userState) {
            if ((this.snmpGetNextOperationCompleted == null)) {
                this.snmpGetNextOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsnmpGetNextOperationCompleted);
            }
            this.InvokeAsync("snmpGetNext", new object[] {
                        arg0,
                        arg1,
                        arg2}, this.snmpGetNextOperationCompleted, userState);
        }
        
        private void OnsnmpGetNextOperationCompleted(object arg) {
            if ((this.snmpGetNextCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.snmpGetNextCompleted(this, new snmpGetNextCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://snmp.sdk.nms.ov.hp.com/", ResponseNamespace="http://snmp.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        public snmpResponse[] snmpSet(string arg0, string arg1, asn1Constant arg2, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg3, snmpConfigOverrides arg4) {
            object[] results = this.Invoke("snmpSet", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4});
            return ((snmpResponse[])(results[0]));
        }
        
        public void snmpSetAsync(string arg0, string arg1, asn1Constant arg2, string[] arg3, snmpConfigOverrides arg4) {
            this.snmpSetAsync(arg0, arg1, arg2, arg3, arg4, null);
        }
        
        public void snmpSetAsync(string arg0, string arg1, asn1Constant arg2, string[] arg3, snmpConfigOverrides arg4, object userState) {
            if ((this.snmpSetOperationCompleted == null)) {
                this.snmpSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsnmpSetOperationCompleted);
            }
            this.InvokeAsync("snmpSet", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4}, this.snmpSetOperationCompleted, userState);
        }
        
        private void OnsnmpSetOperationCompleted(object arg) {
            if ((this.snmpSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.snmpSetCompleted(this, new snmpSetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
