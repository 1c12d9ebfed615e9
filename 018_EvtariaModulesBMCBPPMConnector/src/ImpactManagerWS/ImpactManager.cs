namespace Evtaria.Modules.BMCBPPMConnector.ImpactManagerWS {
    using System;
    using System.IO;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Evtaria.Common.Logging;
    
    
    /// <summary>
    /// Client of the event manager's ImpactManager web service (document/literal, each request and
    /// answer one element of the service's namespace).
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ImpactManagerSoapBinding", Namespace="urn:ImpactManager")]
    public partial class ImpactManager : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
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
        
        private CTraceLogger soapPduLogger;
        
        private CTraceLogger.ELoggingLevel soapPduLoggingLevel;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/Connect", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("Connect_output", Namespace="urn:ImpactManager")]
        public Connect_output Connect([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] Connect Connect) {
            object[] results = this.Invoke("Connect", new object[] {
                        Connect});
            return ((Connect_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/Disconnect", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("Disconnect_output", Namespace="urn:ImpactManager")]
        public Disconnect_output Disconnect([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] Disconnect Disconnect) {
            object[] results = this.Invoke("Disconnect", new object[] {
                        Disconnect});
            return ((Disconnect_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/GetCellInfo", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("CellInfo_Array_output", Namespace="urn:ImpactManager")]
        public CellInfo_Array_output GetCellInfo([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] GetCellInfo GetCellInfo) {
            object[] results = this.Invoke("GetCellInfo", new object[] {
                        GetCellInfo});
            return ((CellInfo_Array_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/QueryEvents", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("QueryResultHandle_output", Namespace="urn:ImpactManager")]
        public QueryResultHandle_output QueryEvents([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] QueryEvents QueryEvents) {
            object[] results = this.Invoke("QueryEvents", new object[] {
                        QueryEvents});
            return ((QueryResultHandle_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/QueryEventByID", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("QueryResultHandle_output", Namespace="urn:ImpactManager")]
        public QueryResultHandle_output QueryEventByID([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] QueryEventByID QueryEventByID) {
            object[] results = this.Invoke("QueryEventByID", new object[] {
                        QueryEventByID});
            return ((QueryResultHandle_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/RetrieveQueryResults", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("RetrieveQueryResults_output", Namespace="urn:ImpactManager")]
        public RetrieveQueryResults_output RetrieveQueryResults([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] RetrieveQueryResults RetrieveQueryResults) {
            object[] results = this.Invoke("RetrieveQueryResults", new object[] {
                        RetrieveQueryResults});
            return ((RetrieveQueryResults_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/EndQuery", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("EndQuery_output", Namespace="urn:ImpactManager")]
        public EndQuery_output EndQuery([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] EndQuery EndQuery) {
            object[] results = this.Invoke("EndQuery", new object[] {
                        EndQuery});
            return ((EndQuery_output)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ImpactManager/SendEvent", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SendEvent_output", Namespace="urn:ImpactManager")]
        public SendEvent_output SendEvent([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:ImpactManager")] SendEvent SendEvent) {
            object[] results = this.Invoke("SendEvent", new object[] {
                        SendEvent});
            return ((SendEvent_output)(results[0]));
        }
        
        /// <summary>
        /// Writes the SOAP request and answer of each later call to the logger at the given level,
        /// when the logger logs that level; false when it doesn't.
        /// </summary>
        public bool EnableSoapPduLogging(CTraceLogger logger, CTraceLogger.ELoggingLevel level) {
            if (logger == null || logger.LoggingLevel > level) {
                return false;
            }
            this.soapPduLogger = logger;
            this.soapPduLoggingLevel = level;
            return true;
        }
        
        public void DisableSoapPduLogging() {
            this.soapPduLogger = null;
        }
        
        protected override System.Xml.XmlReader GetReaderForMessage(SoapClientMessage message, int bufferSize) {
            if (this.soapPduLogger == null) {
                return base.GetReaderForMessage(message, bufferSize);
            }
            // The answer is read here and handed on from a copy, so the client still reads it.
            var copy = new MemoryStream();
            message.Stream.CopyTo(copy);
            copy.Position = 0;
            this.soapPduLogger.Log(this.soapPduLoggingLevel, "ImpactManager", "SOAP answer to " + message.MethodInfo.Name + ": " + new StreamReader(copy).ReadToEnd());
            copy.Position = 0;
            return System.Xml.XmlReader.Create(copy);
        }
    }
}
