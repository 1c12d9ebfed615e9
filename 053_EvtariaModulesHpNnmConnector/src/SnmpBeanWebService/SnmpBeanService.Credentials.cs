namespace Evtaria.Modules.HpNnmConnector.SnmpBeanWebService {
    using System;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Diagnostics;    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NmsSnmpBinding", Namespace="http://snmp.sdk.nms.ov.hp.com/")]
    public partial class SnmpBeanService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Net.NetworkCredential m_Credential;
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
    }
}
