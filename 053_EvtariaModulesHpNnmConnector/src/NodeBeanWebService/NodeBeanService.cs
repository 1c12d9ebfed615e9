#pragma warning disable 1591

namespace Evtaria.Modules.HpNnmConnector.NodeBeanWebService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NmsNodeBinding", Namespace="http://node.sdk.nms.ov.hp.com/")]
    public class NodeBeanService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Net.NetworkCredential m_Credential;
        
        private System.Threading.SendOrPostCallback addCapabilitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback addCapabilitiesBulkOperationCompleted;
        
        private System.Threading.SendOrPostCallback addConclusionOperationCompleted;
        
        private System.Threading.SendOrPostCallback addCustomAttributesOperationCompleted;
        
        private System.Threading.SendOrPostCallback addCustomAttributesBulkOperationCompleted;
        
        private System.Threading.SendOrPostCallback addHintsOperationCompleted;
        
        private System.Threading.SendOrPostCallback addSeedsOperationCompleted;
        
        private System.Threading.SendOrPostCallback addSeedsForTenantOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteNodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteNodeByUuidOperationCompleted;
        
        private System.Threading.SendOrPostCallback getConclusionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getForwardableNodesOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNnmSystemNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodeCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNodesOperationCompleted;
        
        private System.Threading.SendOrPostCallback isForwardableOperationCompleted;
        
        private System.Threading.SendOrPostCallback isLocalOperationCompleted;
        
        private System.Threading.SendOrPostCallback pollHostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback rediscoverHostsOperationCompleted;
        
        private System.Threading.SendOrPostCallback removeCapabilitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback removeCapabilitiesBulkOperationCompleted;
        
        private System.Threading.SendOrPostCallback removeCustomAttributesOperationCompleted;
        
        private System.Threading.SendOrPostCallback removeCustomAttributesBulkOperationCompleted;
        
        private System.Threading.SendOrPostCallback removeSeedsOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateCustomAttributesOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateManagementModeOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateNotesOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public bool PreAddBasicAuthHeader { get; set; }

        public void SetCredentials(string userName, string userPassword, bool bPreAddBasicAuthHeader)
        {
            if (String.IsNullOrEmpty(userName))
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
                PreAuthenticate = true;
                Credentials = new System.Net.NetworkCredential(userName, userPassword);
            }
        }

        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            System.Net.WebRequest request = base.GetWebRequest(uri);

            if (PreAddBasicAuthHeader)
            {
                if (m_Credential != null && !String.IsNullOrEmpty(m_Credential.UserName))
                {
                    Evtaria.Messaging.HTTP.Authentication.BasicAuthenticationHelper.AddBasicAuthHeaderToWebRequest(request, m_Credential.UserName, m_Credential.Password);
                }
            }

            return request;
        }

        /// <remarks/>
        public NodeBeanService() {
            this.Url = global::Evtaria.Modules.HpNnmConnector.Properties.Settings.Default.HpNnmConnector_NodeBeanWebService_NodeBeanService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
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
        public event addCapabilitiesCompletedEventHandler addCapabilitiesCompleted;
        
        /// <remarks/>
        public event addCapabilitiesBulkCompletedEventHandler addCapabilitiesBulkCompleted;
        
        /// <remarks/>
        public event addConclusionCompletedEventHandler addConclusionCompleted;
        
        /// <remarks/>
        public event addCustomAttributesCompletedEventHandler addCustomAttributesCompleted;
        
        /// <remarks/>
        public event addCustomAttributesBulkCompletedEventHandler addCustomAttributesBulkCompleted;
        
        /// <remarks/>
        public event addHintsCompletedEventHandler addHintsCompleted;
        
        /// <remarks/>
        public event addSeedsCompletedEventHandler addSeedsCompleted;
        
        /// <remarks/>
        public event addSeedsForTenantCompletedEventHandler addSeedsForTenantCompleted;
        
        /// <remarks/>
        public event deleteNodeCompletedEventHandler deleteNodeCompleted;
        
        /// <remarks/>
        public event deleteNodeByUuidCompletedEventHandler deleteNodeByUuidCompleted;
        
        /// <remarks/>
        public event getConclusionsCompletedEventHandler getConclusionsCompleted;
        
        /// <remarks/>
        public event getForwardableNodesCompletedEventHandler getForwardableNodesCompleted;
        
        /// <remarks/>
        public event getNnmSystemNameCompletedEventHandler getNnmSystemNameCompleted;
        
        /// <remarks/>
        public event getNodeCountCompletedEventHandler getNodeCountCompleted;
        
        /// <remarks/>
        public event getNodesCompletedEventHandler getNodesCompleted;
        
        /// <remarks/>
        public event isForwardableCompletedEventHandler isForwardableCompleted;
        
        /// <remarks/>
        public event isLocalCompletedEventHandler isLocalCompleted;
        
        /// <remarks/>
        public event pollHostsCompletedEventHandler pollHostsCompleted;
        
        /// <remarks/>
        public event rediscoverHostsCompletedEventHandler rediscoverHostsCompleted;
        
        /// <remarks/>
        public event removeCapabilitiesCompletedEventHandler removeCapabilitiesCompleted;
        
        /// <remarks/>
        public event removeCapabilitiesBulkCompletedEventHandler removeCapabilitiesBulkCompleted;
        
        /// <remarks/>
        public event removeCustomAttributesCompletedEventHandler removeCustomAttributesCompleted;
        
        /// <remarks/>
        public event removeCustomAttributesBulkCompletedEventHandler removeCustomAttributesBulkCompleted;
        
        /// <remarks/>
        public event removeSeedsCompletedEventHandler removeSeedsCompleted;
        
        /// <remarks/>
        public event updateCustomAttributesCompletedEventHandler updateCustomAttributesCompleted;
        
        /// <remarks/>
        public event updateManagementModeCompletedEventHandler updateManagementModeCompleted;
        
        /// <remarks/>
        public event updateNotesCompletedEventHandler updateNotesCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void addCapabilities(string arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] capability[] arg1) {
            this.Invoke("addCapabilities", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void addCapabilitiesAsync(string arg0, capability[] arg1) {
            this.addCapabilitiesAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void addCapabilitiesAsync(string arg0, capability[] arg1, object userState) {
            if ((this.addCapabilitiesOperationCompleted == null)) {
                this.addCapabilitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddCapabilitiesOperationCompleted);
            }
            this.InvokeAsync("addCapabilities", new object[] {
                        arg0,
                        arg1}, this.addCapabilitiesOperationCompleted, userState);
        }
        
        private void OnaddCapabilitiesOperationCompleted(object arg) {
            if ((this.addCapabilitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addCapabilitiesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] addCapabilitiesBulk([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] capability[] arg1) {
            object[] results = this.Invoke("addCapabilitiesBulk", new object[] {
                        arg0,
                        arg1});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void addCapabilitiesBulkAsync(string[] arg0, capability[] arg1) {
            this.addCapabilitiesBulkAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void addCapabilitiesBulkAsync(string[] arg0, capability[] arg1, object userState) {
            if ((this.addCapabilitiesBulkOperationCompleted == null)) {
                this.addCapabilitiesBulkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddCapabilitiesBulkOperationCompleted);
            }
            this.InvokeAsync("addCapabilitiesBulk", new object[] {
                        arg0,
                        arg1}, this.addCapabilitiesBulkOperationCompleted, userState);
        }
        
        private void OnaddCapabilitiesBulkOperationCompleted(object arg) {
            if ((this.addCapabilitiesBulkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addCapabilitiesBulkCompleted(this, new addCapabilitiesBulkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void addConclusion(string arg0, string arg1, status arg2, string arg3, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg4) {
            this.Invoke("addConclusion", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4});
        }
        
        /// <remarks/>
        public void addConclusionAsync(string arg0, string arg1, status arg2, string arg3, string[] arg4) {
            this.addConclusionAsync(arg0, arg1, arg2, arg3, arg4, null);
        }
        
        /// <remarks/>
        public void addConclusionAsync(string arg0, string arg1, status arg2, string arg3, string[] arg4, object userState) {
            if ((this.addConclusionOperationCompleted == null)) {
                this.addConclusionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddConclusionOperationCompleted);
            }
            this.InvokeAsync("addConclusion", new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4}, this.addConclusionOperationCompleted, userState);
        }
        
        private void OnaddConclusionOperationCompleted(object arg) {
            if ((this.addConclusionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addConclusionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void addCustomAttributes(string arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] customAttribute[] arg1) {
            this.Invoke("addCustomAttributes", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void addCustomAttributesAsync(string arg0, customAttribute[] arg1) {
            this.addCustomAttributesAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void addCustomAttributesAsync(string arg0, customAttribute[] arg1, object userState) {
            if ((this.addCustomAttributesOperationCompleted == null)) {
                this.addCustomAttributesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddCustomAttributesOperationCompleted);
            }
            this.InvokeAsync("addCustomAttributes", new object[] {
                        arg0,
                        arg1}, this.addCustomAttributesOperationCompleted, userState);
        }
        
        private void OnaddCustomAttributesOperationCompleted(object arg) {
            if ((this.addCustomAttributesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addCustomAttributesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] addCustomAttributesBulk([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] customAttribute[] arg1) {
            object[] results = this.Invoke("addCustomAttributesBulk", new object[] {
                        arg0,
                        arg1});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void addCustomAttributesBulkAsync(string[] arg0, customAttribute[] arg1) {
            this.addCustomAttributesBulkAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void addCustomAttributesBulkAsync(string[] arg0, customAttribute[] arg1, object userState) {
            if ((this.addCustomAttributesBulkOperationCompleted == null)) {
                this.addCustomAttributesBulkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddCustomAttributesBulkOperationCompleted);
            }
            this.InvokeAsync("addCustomAttributesBulk", new object[] {
                        arg0,
                        arg1}, this.addCustomAttributesBulkOperationCompleted, userState);
        }
        
        private void OnaddCustomAttributesBulkOperationCompleted(object arg) {
            if ((this.addCustomAttributesBulkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addCustomAttributesBulkCompleted(this, new addCustomAttributesBulkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void addHints([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            this.Invoke("addHints", new object[] {
                        arg0});
        }
        
        /// <remarks/>
        public void addHintsAsync(string[] arg0) {
            this.addHintsAsync(arg0, null);
        }
        
        /// <remarks/>
        public void addHintsAsync(string[] arg0, object userState) {
            if ((this.addHintsOperationCompleted == null)) {
                this.addHintsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddHintsOperationCompleted);
            }
            this.InvokeAsync("addHints", new object[] {
                        arg0}, this.addHintsOperationCompleted, userState);
        }
        
        private void OnaddHintsOperationCompleted(object arg) {
            if ((this.addHintsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addHintsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void addSeeds([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            this.Invoke("addSeeds", new object[] {
                        arg0});
        }
        
        /// <remarks/>
        public void addSeedsAsync(string[] arg0) {
            this.addSeedsAsync(arg0, null);
        }
        
        /// <remarks/>
        public void addSeedsAsync(string[] arg0, object userState) {
            if ((this.addSeedsOperationCompleted == null)) {
                this.addSeedsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddSeedsOperationCompleted);
            }
            this.InvokeAsync("addSeeds", new object[] {
                        arg0}, this.addSeedsOperationCompleted, userState);
        }
        
        private void OnaddSeedsOperationCompleted(object arg) {
            if ((this.addSeedsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addSeedsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void addSeedsForTenant([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, string arg1, string arg2) {
            this.Invoke("addSeedsForTenant", new object[] {
                        arg0,
                        arg1,
                        arg2});
        }
        
        /// <remarks/>
        public void addSeedsForTenantAsync(string[] arg0, string arg1, string arg2) {
            this.addSeedsForTenantAsync(arg0, arg1, arg2, null);
        }
        
        /// <remarks/>
        public void addSeedsForTenantAsync(string[] arg0, string arg1, string arg2, object userState) {
            if ((this.addSeedsForTenantOperationCompleted == null)) {
                this.addSeedsForTenantOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddSeedsForTenantOperationCompleted);
            }
            this.InvokeAsync("addSeedsForTenant", new object[] {
                        arg0,
                        arg1,
                        arg2}, this.addSeedsForTenantOperationCompleted, userState);
        }
        
        private void OnaddSeedsForTenantOperationCompleted(object arg) {
            if ((this.addSeedsForTenantCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.addSeedsForTenantCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public bool deleteNode(string arg0) {
            object[] results = this.Invoke("deleteNode", new object[] {
                        arg0});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void deleteNodeAsync(string arg0) {
            this.deleteNodeAsync(arg0, null);
        }
        
        /// <remarks/>
        public void deleteNodeAsync(string arg0, object userState) {
            if ((this.deleteNodeOperationCompleted == null)) {
                this.deleteNodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteNodeOperationCompleted);
            }
            this.InvokeAsync("deleteNode", new object[] {
                        arg0}, this.deleteNodeOperationCompleted, userState);
        }
        
        private void OndeleteNodeOperationCompleted(object arg) {
            if ((this.deleteNodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteNodeCompleted(this, new deleteNodeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public bool deleteNodeByUuid(string arg0) {
            object[] results = this.Invoke("deleteNodeByUuid", new object[] {
                        arg0});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void deleteNodeByUuidAsync(string arg0) {
            this.deleteNodeByUuidAsync(arg0, null);
        }
        
        /// <remarks/>
        public void deleteNodeByUuidAsync(string arg0, object userState) {
            if ((this.deleteNodeByUuidOperationCompleted == null)) {
                this.deleteNodeByUuidOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteNodeByUuidOperationCompleted);
            }
            this.InvokeAsync("deleteNodeByUuid", new object[] {
                        arg0}, this.deleteNodeByUuidOperationCompleted, userState);
        }
        
        private void OndeleteNodeByUuidOperationCompleted(object arg) {
            if ((this.deleteNodeByUuidCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteNodeByUuidCompleted(this, new deleteNodeByUuidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public nodeConclusion[] getConclusions(string arg0) {
            object[] results = this.Invoke("getConclusions", new object[] {
                        arg0});
            return ((nodeConclusion[])(results[0]));
        }
        
        /// <remarks/>
        public void getConclusionsAsync(string arg0) {
            this.getConclusionsAsync(arg0, null);
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] getForwardableNodes([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            object[] results = this.Invoke("getForwardableNodes", new object[] {
                        arg0});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void getForwardableNodesAsync(string[] arg0) {
            this.getForwardableNodesAsync(arg0, null);
        }
        
        /// <remarks/>
        public void getForwardableNodesAsync(string[] arg0, object userState) {
            if ((this.getForwardableNodesOperationCompleted == null)) {
                this.getForwardableNodesOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetForwardableNodesOperationCompleted);
            }
            this.InvokeAsync("getForwardableNodes", new object[] {
                        arg0}, this.getForwardableNodesOperationCompleted, userState);
        }
        
        private void OngetForwardableNodesOperationCompleted(object arg) {
            if ((this.getForwardableNodesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getForwardableNodesCompleted(this, new getForwardableNodesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public string getNnmSystemName(string arg0) {
            object[] results = this.Invoke("getNnmSystemName", new object[] {
                        arg0});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void getNnmSystemNameAsync(string arg0) {
            this.getNnmSystemNameAsync(arg0, null);
        }
        
        /// <remarks/>
        public void getNnmSystemNameAsync(string arg0, object userState) {
            if ((this.getNnmSystemNameOperationCompleted == null)) {
                this.getNnmSystemNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNnmSystemNameOperationCompleted);
            }
            this.InvokeAsync("getNnmSystemName", new object[] {
                        arg0}, this.getNnmSystemNameOperationCompleted, userState);
        }
        
        private void OngetNnmSystemNameOperationCompleted(object arg) {
            if ((this.getNnmSystemNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNnmSystemNameCompleted(this, new getNnmSystemNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public int getNodeCount(filter arg0) {
            object[] results = this.Invoke("getNodeCount", new object[] {
                        arg0});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void getNodeCountAsync(filter arg0) {
            this.getNodeCountAsync(arg0, null);
        }
        
        /// <remarks/>
        public void getNodeCountAsync(filter arg0, object userState) {
            if ((this.getNodeCountOperationCompleted == null)) {
                this.getNodeCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodeCountOperationCompleted);
            }
            this.InvokeAsync("getNodeCount", new object[] {
                        arg0}, this.getNodeCountOperationCompleted, userState);
        }
        
        private void OngetNodeCountOperationCompleted(object arg) {
            if ((this.getNodeCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodeCountCompleted(this, new getNodeCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public node[] getNodes(filter arg0) {
            object[] results = this.Invoke("getNodes", new object[] {
                        arg0});
            return ((node[])(results[0]));
        }
        
        /// <remarks/>
        public void getNodesAsync(filter arg0) {
            this.getNodesAsync(arg0, null);
        }
        
        /// <remarks/>
        public void getNodesAsync(filter arg0, object userState) {
            if ((this.getNodesOperationCompleted == null)) {
                this.getNodesOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetNodesOperationCompleted);
            }
            this.InvokeAsync("getNodes", new object[] {
                        arg0}, this.getNodesOperationCompleted, userState);
        }
        
        private void OngetNodesOperationCompleted(object arg) {
            if ((this.getNodesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getNodesCompleted(this, new getNodesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public bool isForwardable(string arg0) {
            object[] results = this.Invoke("isForwardable", new object[] {
                        arg0});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void isForwardableAsync(string arg0) {
            this.isForwardableAsync(arg0, null);
        }
        
        /// <remarks/>
        public void isForwardableAsync(string arg0, object userState) {
            if ((this.isForwardableOperationCompleted == null)) {
                this.isForwardableOperationCompleted = new System.Threading.SendOrPostCallback(this.OnisForwardableOperationCompleted);
            }
            this.InvokeAsync("isForwardable", new object[] {
                        arg0}, this.isForwardableOperationCompleted, userState);
        }
        
        private void OnisForwardableOperationCompleted(object arg) {
            if ((this.isForwardableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isForwardableCompleted(this, new isForwardableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("return")]
        public bool isLocal(string arg0) {
            object[] results = this.Invoke("isLocal", new object[] {
                        arg0});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void isLocalAsync(string arg0) {
            this.isLocalAsync(arg0, null);
        }
        
        /// <remarks/>
        public void isLocalAsync(string arg0, object userState) {
            if ((this.isLocalOperationCompleted == null)) {
                this.isLocalOperationCompleted = new System.Threading.SendOrPostCallback(this.OnisLocalOperationCompleted);
            }
            this.InvokeAsync("isLocal", new object[] {
                        arg0}, this.isLocalOperationCompleted, userState);
        }
        
        private void OnisLocalOperationCompleted(object arg) {
            if ((this.isLocalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isLocalCompleted(this, new isLocalCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void pollHosts([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            this.Invoke("pollHosts", new object[] {
                        arg0});
        }
        
        /// <remarks/>
        public void pollHostsAsync(string[] arg0) {
            this.pollHostsAsync(arg0, null);
        }
        
        /// <remarks/>
        public void pollHostsAsync(string[] arg0, object userState) {
            if ((this.pollHostsOperationCompleted == null)) {
                this.pollHostsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnpollHostsOperationCompleted);
            }
            this.InvokeAsync("pollHosts", new object[] {
                        arg0}, this.pollHostsOperationCompleted, userState);
        }
        
        private void OnpollHostsOperationCompleted(object arg) {
            if ((this.pollHostsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.pollHostsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void rediscoverHosts([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            this.Invoke("rediscoverHosts", new object[] {
                        arg0});
        }
        
        /// <remarks/>
        public void rediscoverHostsAsync(string[] arg0) {
            this.rediscoverHostsAsync(arg0, null);
        }
        
        /// <remarks/>
        public void rediscoverHostsAsync(string[] arg0, object userState) {
            if ((this.rediscoverHostsOperationCompleted == null)) {
                this.rediscoverHostsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnrediscoverHostsOperationCompleted);
            }
            this.InvokeAsync("rediscoverHosts", new object[] {
                        arg0}, this.rediscoverHostsOperationCompleted, userState);
        }
        
        private void OnrediscoverHostsOperationCompleted(object arg) {
            if ((this.rediscoverHostsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.rediscoverHostsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void removeCapabilities(string arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1) {
            this.Invoke("removeCapabilities", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void removeCapabilitiesAsync(string arg0, string[] arg1) {
            this.removeCapabilitiesAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void removeCapabilitiesAsync(string arg0, string[] arg1, object userState) {
            if ((this.removeCapabilitiesOperationCompleted == null)) {
                this.removeCapabilitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnremoveCapabilitiesOperationCompleted);
            }
            this.InvokeAsync("removeCapabilities", new object[] {
                        arg0,
                        arg1}, this.removeCapabilitiesOperationCompleted, userState);
        }
        
        private void OnremoveCapabilitiesOperationCompleted(object arg) {
            if ((this.removeCapabilitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.removeCapabilitiesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] removeCapabilitiesBulk([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1) {
            object[] results = this.Invoke("removeCapabilitiesBulk", new object[] {
                        arg0,
                        arg1});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void removeCapabilitiesBulkAsync(string[] arg0, string[] arg1) {
            this.removeCapabilitiesBulkAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void removeCapabilitiesBulkAsync(string[] arg0, string[] arg1, object userState) {
            if ((this.removeCapabilitiesBulkOperationCompleted == null)) {
                this.removeCapabilitiesBulkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnremoveCapabilitiesBulkOperationCompleted);
            }
            this.InvokeAsync("removeCapabilitiesBulk", new object[] {
                        arg0,
                        arg1}, this.removeCapabilitiesBulkOperationCompleted, userState);
        }
        
        private void OnremoveCapabilitiesBulkOperationCompleted(object arg) {
            if ((this.removeCapabilitiesBulkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.removeCapabilitiesBulkCompleted(this, new removeCapabilitiesBulkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void removeCustomAttributes(string arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1) {
            this.Invoke("removeCustomAttributes", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void removeCustomAttributesAsync(string arg0, string[] arg1) {
            this.removeCustomAttributesAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void removeCustomAttributesAsync(string arg0, string[] arg1, object userState) {
            if ((this.removeCustomAttributesOperationCompleted == null)) {
                this.removeCustomAttributesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnremoveCustomAttributesOperationCompleted);
            }
            this.InvokeAsync("removeCustomAttributes", new object[] {
                        arg0,
                        arg1}, this.removeCustomAttributesOperationCompleted, userState);
        }
        
        private void OnremoveCustomAttributesOperationCompleted(object arg) {
            if ((this.removeCustomAttributesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.removeCustomAttributesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlArrayAttribute("return")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] removeCustomAttributesBulk([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg1) {
            object[] results = this.Invoke("removeCustomAttributesBulk", new object[] {
                        arg0,
                        arg1});
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public void removeCustomAttributesBulkAsync(string[] arg0, string[] arg1) {
            this.removeCustomAttributesBulkAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void removeCustomAttributesBulkAsync(string[] arg0, string[] arg1, object userState) {
            if ((this.removeCustomAttributesBulkOperationCompleted == null)) {
                this.removeCustomAttributesBulkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnremoveCustomAttributesBulkOperationCompleted);
            }
            this.InvokeAsync("removeCustomAttributesBulk", new object[] {
                        arg0,
                        arg1}, this.removeCustomAttributesBulkOperationCompleted, userState);
        }
        
        private void OnremoveCustomAttributesBulkOperationCompleted(object arg) {
            if ((this.removeCustomAttributesBulkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.removeCustomAttributesBulkCompleted(this, new removeCustomAttributesBulkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void removeSeeds([System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] arg0) {
            this.Invoke("removeSeeds", new object[] {
                        arg0});
        }
        
        /// <remarks/>
        public void removeSeedsAsync(string[] arg0) {
            this.removeSeedsAsync(arg0, null);
        }
        
        /// <remarks/>
        public void removeSeedsAsync(string[] arg0, object userState) {
            if ((this.removeSeedsOperationCompleted == null)) {
                this.removeSeedsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnremoveSeedsOperationCompleted);
            }
            this.InvokeAsync("removeSeeds", new object[] {
                        arg0}, this.removeSeedsOperationCompleted, userState);
        }
        
        private void OnremoveSeedsOperationCompleted(object arg) {
            if ((this.removeSeedsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.removeSeedsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateCustomAttributes(string arg0, [System.Xml.Serialization.XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] customAttribute[] arg1) {
            this.Invoke("updateCustomAttributes", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void updateCustomAttributesAsync(string arg0, customAttribute[] arg1) {
            this.updateCustomAttributesAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void updateCustomAttributesAsync(string arg0, customAttribute[] arg1, object userState) {
            if ((this.updateCustomAttributesOperationCompleted == null)) {
                this.updateCustomAttributesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateCustomAttributesOperationCompleted);
            }
            this.InvokeAsync("updateCustomAttributes", new object[] {
                        arg0,
                        arg1}, this.updateCustomAttributesOperationCompleted, userState);
        }
        
        private void OnupdateCustomAttributesOperationCompleted(object arg) {
            if ((this.updateCustomAttributesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateCustomAttributesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateManagementMode(string arg0, managementMode arg1) {
            this.Invoke("updateManagementMode", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void updateManagementModeAsync(string arg0, managementMode arg1) {
            this.updateManagementModeAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void updateManagementModeAsync(string arg0, managementMode arg1, object userState) {
            if ((this.updateManagementModeOperationCompleted == null)) {
                this.updateManagementModeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateManagementModeOperationCompleted);
            }
            this.InvokeAsync("updateManagementMode", new object[] {
                        arg0,
                        arg1}, this.updateManagementModeOperationCompleted, userState);
        }
        
        private void OnupdateManagementModeOperationCompleted(object arg) {
            if ((this.updateManagementModeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateManagementModeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://node.sdk.nms.ov.hp.com/", ResponseNamespace="http://node.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateNotes(string arg0, string arg1) {
            this.Invoke("updateNotes", new object[] {
                        arg0,
                        arg1});
        }
        
        /// <remarks/>
        public void updateNotesAsync(string arg0, string arg1) {
            this.updateNotesAsync(arg0, arg1, null);
        }
        
        /// <remarks/>
        public void updateNotesAsync(string arg0, string arg1, object userState) {
            if ((this.updateNotesOperationCompleted == null)) {
                this.updateNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateNotesOperationCompleted);
            }
            this.InvokeAsync("updateNotes", new object[] {
                        arg0,
                        arg1}, this.updateNotesOperationCompleted, userState);
        }
        
        private void OnupdateNotesOperationCompleted(object arg) {
            if ((this.updateNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateNotesCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

#pragma warning restore 1591
