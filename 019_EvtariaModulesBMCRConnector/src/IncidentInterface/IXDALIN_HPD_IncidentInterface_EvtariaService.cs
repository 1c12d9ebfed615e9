namespace Evtaria.Modules.BMCRConnector.IncidentInterface {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IXDALIN_HPD_IncidentInterface_EvtariaPortTypeSoapBinding", Namespace="urn:IXDALIN_HPD_IncidentInterface_Evtaria")]
    public partial class IXDALIN_HPD_IncidentInterface_EvtariaService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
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
        
        public IXDALIN_HPD_IncidentInterface_EvtariaService() {
            this.Url = global::Evtaria.Modules.BMCRConnector.Properties.Settings.Default.Evtaria_Modules_BMCRConnector_V1_IncidentInterface_IXDALIN_HPD_IncidentInterface_EvtariaService;
        }
        
        public AuthenticationInfo AuthenticationInfoValue {
            get {
                return this.authenticationInfoValueField;
            }
            set {
                this.authenticationInfoValueField = value;
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationInfoValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:IXDALIN_HPD_IncidentInterface_Evtaria/HelpDesk_Query_List", RequestNamespace="urn:IXDALIN_HPD_IncidentInterface_Evtaria", ResponseNamespace="urn:IXDALIN_HPD_IncidentInterface_Evtaria", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("getListValues")]
        public OutputMapping1GetListValues[] HelpDesk_Query_List(string Qualification, string startRecord, string maxLimit) {
            object[] results = this.Invoke("HelpDesk_Query_List", new object[] {
                        Qualification,
                        startRecord,
                        maxLimit});
            return ((OutputMapping1GetListValues[])(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HelpDesk_Query_ListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HelpDesk_Query_ListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public OutputMapping1GetListValues[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OutputMapping1GetListValues[])(this.results[0]));
            }
        }
    }
}
