// The incident web service client (IncidentBean, RPC/literal SOAP) with the calls the NNM9
// connector makes, its types and the asynchronous call plumbing that IncidentService.cs names,
// as the web service client generator writes them.
namespace Evtaria.Modules.HpNnmConnector.IncidentBeanWebService {
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NmsIncidentBinding", Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public partial class IncidentBeanService : System.Web.Services.Protocols.SoapHttpClientProtocol {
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

        /// <remarks/>
        [SoapRpcMethodAttribute("", RequestNamespace="http://incident.sdk.nms.ov.hp.com/", ResponseNamespace="http://incident.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: XmlArrayAttribute("return")]
        [return: XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public incident[] getIncidents(filter arg0) {
            object[] results = this.Invoke("getIncidents", new object[] {
                        arg0});
            return ((incident[])(results[0]));
        }

        /// <remarks/>
        [SoapRpcMethodAttribute("", RequestNamespace="http://incident.sdk.nms.ov.hp.com/", ResponseNamespace="http://incident.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateNotes(string arg0, string arg1) {
            this.Invoke("updateNotes", new object[] {
                        arg0,
                        arg1});
        }

        /// <remarks/>
        [SoapRpcMethodAttribute("", RequestNamespace="http://incident.sdk.nms.ov.hp.com/", ResponseNamespace="http://incident.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateLifecycleState(string arg0, string arg1) {
            this.Invoke("updateLifecycleState", new object[] {
                        arg0,
                        arg1});
        }

        /// <remarks/>
        [SoapRpcMethodAttribute("", RequestNamespace="http://incident.sdk.nms.ov.hp.com/", ResponseNamespace="http://incident.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateAssignedTo(string arg0, string arg1) {
            this.Invoke("updateAssignedTo", new object[] {
                        arg0,
                        arg1});
        }

        /// <remarks/>
        [SoapRpcMethodAttribute("", RequestNamespace="http://incident.sdk.nms.ov.hp.com/", ResponseNamespace="http://incident.sdk.nms.ov.hp.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public void updateCias(string arg0, [XmlArrayItemAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] cia[] arg1) {
            this.Invoke("updateCias", new object[] {
                        arg0,
                        arg1});
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public partial class incident {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string assignedTo { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string category { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("cias", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public cia[] cias { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime created { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool createdSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int duplicateCount { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string family { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime firstOccurrenceTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool firstOccurrenceTimeSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string formattedMessage { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime lastOccurrenceTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastOccurrenceTimeSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lifecycleState { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime modified { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool modifiedSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public nature nature { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool natureSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string notes { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public origin origin { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool originSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime originOccurrenceTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool originOccurrenceTimeSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string priority { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool rcaActive { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public severity severity { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool severitySpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sourceName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sourceNodeName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sourceNodeUuid { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sourceType { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sourceUuid { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uuid { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public partial class cia {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string type { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public enum severity {
        NORMAL,
        WARNING,
        MINOR,
        MAJOR,
        CRITICAL,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://incident.sdk.nms.ov.hp.com/")]
    public enum origin {
        MANAGEMENTSOFTWARE,
        MANUALLYCREATED,
        REMOTELYGENERATED,
        SNMPTRAP,
        SYSLOG,
        OTHER,
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(expression))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(constraint))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(condition))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class filter {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class condition : filter {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public @operator @operator { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operatorSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class constraint : filter {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://filter.sdk.nms.ov.hp.com/")]
    public partial class expression : filter {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public booleanOperator @operator { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operatorSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("subFilters", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public filter[] subFilters { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class deleteIncidentByUuidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal deleteIncidentByUuidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class deleteIncidentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal deleteIncidentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getAssignToPrincipalsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getAssignToPrincipalsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getChildCorrelationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getChildCorrelationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getChildIncidentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getChildIncidentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    public partial class getIncidentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getIncidentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
