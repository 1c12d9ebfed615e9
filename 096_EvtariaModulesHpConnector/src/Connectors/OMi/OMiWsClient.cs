using Evtaria.Common.Logging;
using Evtaria.Net;
using Evtaria.Net.Rest;
using Evtaria.Modules.HpConnector.Exceptions;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    public class OMiWsClient : RestClient, IOMiClient
    {
        private string m_strAuthorizationString;
        private string m_strLanguage;
        private string m_strSecurityModifyToken;
        private DateTime m_dtSecurityTokenExpiration;
        private DateTime m_dtSecurityTokenHPServerTime;
        private DateTime m_dtSecurityTokenThisServerTime;
        private CookieCollection m_securityCookieCollection;
        public CTraceLogger Logger { get; set; }
        public Dictionary<string, string> AdditionalHeaders { get; set; }

        public OMiWsClient(string strBaseUrl, string strUsername, string strPassword, string strLanguage)
            : base()
        {
            Endpoint = new Uri(strBaseUrl);
            DefaultEncoding = Encoding.UTF8;
            var strAuth = $"{strUsername}:{strPassword}";
            m_strAuthorizationString = Convert.ToBase64String(Encoding.UTF8.GetBytes(strAuth));
            m_strLanguage = strLanguage;

            // Response content format XML
            ContentFormat = ContentFormats.Xml;
            AddResponseHeadersToResult = true;
        }
        protected HttpRequest GetRequest(string strUrl)
        {
            var request = new HttpRequest(strUrl)
            {
                IgnoreContentLengthInResponse = true,
                Authorization = "Basic " + m_strAuthorizationString,
                AcceptLanguage = m_strLanguage,
                ContentType = "application/xml",
            };
            AppendAdditionalHeaders(request);
            return request;
        }
        protected void AppendAdditionalHeaders(HttpRequest request)
        {
            if (AdditionalHeaders != null)
            {
                if (request.AdditionalHeaders == null)
                    request.AdditionalHeaders = new Dictionary<string, string>();
                foreach (var kvp in AdditionalHeaders)
                {
                    if (kvp.Key.Equals("Accept", StringComparison.InvariantCultureIgnoreCase))
                        request.Accept = kvp.Value;
                    else
                        request.AdditionalHeaders.Add(kvp.Key, kvp.Value);
                }
            }
        }
        protected HttpRequest GetModifyRequest(string strUrl, object objContentObject, RequestMethods requestMethod = RequestMethods.POST)
        {
            var request = new HttpRequest(strUrl)
            {
                IgnoreContentLengthInResponse = true,
                ContentType = "application/xml",
                RequestMethod = requestMethod,
                RequestCookies = new CookieCollection()
            };
            request.AdditionalHeaders = new Dictionary<string, string>();
            request.AdditionalHeaders.Add("X-Secure-Modify-Token", m_strSecurityModifyToken);
            AppendAdditionalHeaders(request);
            foreach (var cookie in m_securityCookieCollection)
            {
                request.RequestCookies.Add(cookie as Cookie);
            }
            request.ContentObject = objContentObject;
            return request;
        }

        public async Task<event_change_list_type> GetEventChangeList()
        {
            var response = await SendAsync<event_change_list_type>(GetRequest("/event_change_list"));
            return response?.Result;
        }
        private DateTime GetDateTime(string strDate, DateTime dtDefault)
        {
            if (string.IsNullOrEmpty(strDate))
                return dtDefault;
            if (DateTime.TryParse(strDate, CultureInfo.GetCultureInfo(m_strLanguage), DateTimeStyles.None, out DateTime dt))
                return dt;
            return dtDefault;
        }
        protected async Task SetSecurityCookie()
        {
            var request = GetRequest("");
            request.SetResponseCookies = true;
            request.CookieKey = "Set-Cookie";
            var response = await SendAsync<string>(request);
            if (response == null)
                throw new ServiceException("The server did not return a response.", HpConnectorSubService.ServiceStatuses.Soap, null);
            if (response.Cookies == null || response.Cookies.Count == 0)
                throw new ServiceException("The server did not return a security token.", HpConnectorSubService.ServiceStatuses.Security, null);
            if (response.Cookies["secureModifyToken"] == null)
                throw new ServiceException("The server did not return a security token.", HpConnectorSubService.ServiceStatuses.Security, null);

            var securityCookie = response.Cookies["secureModifyToken"];
            m_strSecurityModifyToken = securityCookie.Value;
            m_dtSecurityTokenExpiration = securityCookie.Expires;
            m_dtSecurityTokenHPServerTime = GetDateTime(response.Headers["Date"], DateTime.Now);
            m_dtSecurityTokenThisServerTime = DateTime.Now;
            m_securityCookieCollection = response.Cookies;

        }

        public async Task<T> GetResponse<T>(HttpRequest request, bool ignoreBadRequest = false)
        {
            var response = await SendAsync<T>(request);

            if (response == null || ( response.Result == null && response.StatusCode == HttpStatusCode.OK))
                throw new ServiceException(StringTable.SERVICE_STATUS_ERROR_SOAP, HpConnectorSubService.ServiceStatuses.ConnectionError, null);
            if (ignoreBadRequest && response.StatusCode == HttpStatusCode.BadRequest)
                 return default(T);
            if (response.StatusCode == HttpStatusCode.RequestTimeout)
                throw new ServiceException(StringTable.SERVICE_STATUS_ERROR_TIMEOUT, HpConnectorSubService.ServiceStatuses.Timeout, null);
            if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
                throw new ServiceException(StringTable.SERVICE_STATUS_ERROR_SECURITY, HpConnectorSubService.ServiceStatuses.AuthenticationError, null);
            if (response.Result == null)
                throw new ServiceException(
                    string.Format(StringTable.SERVICE_STATUS_ERROR_HTTP_STATUS_CODE, System.Web.HttpWorkerRequest.GetStatusDescription((int)response.StatusCode)),
                    HpConnectorSubService.ServiceStatuses.ConnectionError,
                    null);
            return response.Result;
        }
        public async Task<event_type> AssignUser(string strEventId, string strUsername)
        {
            await SetSecurityCookie();
            string strURL= $"/9.10/event_list/{strEventId}";
            var ev = new event_type()
            {
                assigned_user = new user_type() { login_name = strUsername }
            };
            LogRequest("AssignUser", strURL, ev);
            var request= GetModifyRequest(strURL, ev);
            var response= await GetResponse<event_type>(request);
            LogResponse("AssignUser", response);
            return response;
        }
        public async Task<event_type> ChangeState(string strEventId, string strNewState)
        {
            await SetSecurityCookie();
            string strURL = $"/9.10/event_list/{strEventId}";
            var ev = new event_type()
            {
                state = strNewState
            };
            LogRequest("ChangeState", strURL, ev);
            var request = GetModifyRequest($"/9.10/event_list/{strEventId}", ev);
            var response = await GetResponse<event_type>(request);
            LogResponse("ChangeState", response);
            return response;
        }
        public async Task<event_type> CreateEvent(string strTitle, string strDescription)
        {
            await SetSecurityCookie();
            // Create a new event in OMi and get the new event back
            var request= GetModifyRequest("/9.10/event_list", new event_type()
            {
                title = strTitle,
                description =strDescription
            }, RequestMethods.PUT);
            var response = await GetResponse<event_type>(request);
            return response;
        }
        public async Task<annotation_type> AddAnnotation(string strEventId, string strUser, string strAnnotation)
        {
            await SetSecurityCookie();
            
            var request = GetModifyRequest($"9.10/event_list/{strEventId}/annotation_list", new annotation_type()
            {
                author = !string.IsNullOrEmpty(strUser) ? strUser : null,
                text = strAnnotation
            }, RequestMethods.PUT);
            var response = await GetResponse<annotation_type>(request);
            return response;
        }

        public async Task<event_type> GetEvent(string strId)
        {
            var request= GetRequest($"event_list/{strId}");
            var response = await GetResponse<event_type>(request);
            return response;
        }
        public async Task<event_list_type> GetEventList(int nPageSize, int nStartIndex, DateTime dtChangeSinceUTC, bool bIncludeClosed, bool bIncludeRelationships, bool bIncludeHistory, bool bIncludeCI, string strOrderBy, bool bOrderAscending, string strQuery)
        {
            var sb = new StringBuilder("event_list");
            sb.AppendFormat("?watermark={0}", Uri.EscapeDataString(dtChangeSinceUTC.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:sszzz")));
            sb.AppendFormat("&page_size={0}", nPageSize);
            sb.AppendFormat("&start_index={0}", nStartIndex);
            sb.AppendFormat("&include_closed={0}", bIncludeClosed.ToString().ToLower());
            sb.AppendFormat("&include_relationships={0}", bIncludeRelationships.ToString().ToLower());
            sb.AppendFormat("&include_history={0}", bIncludeHistory.ToString().ToLower());
            sb.AppendFormat("&include_cis={0}", bIncludeCI.ToString().ToLower());
            if (!string.IsNullOrEmpty(strOrderBy))
            {
                sb.AppendFormat("&order_by={0}", strOrderBy);
                sb.AppendFormat("&order_direction={0}", bOrderAscending ? "ascending" : "descending");
            }
            if (!string.IsNullOrEmpty(strQuery))
                sb.AppendFormat("&query={0}", strQuery);
            string strUrl = sb.ToString();

            var request = GetRequest(sb.ToString());

            var response = await GetResponse<event_list_type>(request, nStartIndex > 1);
            return response;

        }
        private void LogRequest(string strMethod, string strURL, object requestObject)
        {
            if (Logger != null)
            {
                Logger.LogDebug(this, strMethod, "", $"Request URL: {strURL}");
                try
                {
                    Logger.LogDebug(this, strMethod, "", $"Request Object: {XmlObjectSerializer.GetObjectXmlString(requestObject)}");
                }
                catch (Exception e)
                {
                    if (Logger != null)
                        Logger.LogException(e);
                }
            }
        }
        private void LogResponse(string strMethod, object responseObject)
        {
            if (Logger != null)
            {

                try
                {
                    if (responseObject != null)
                        Logger.LogDebug(this, strMethod, "", $"Response Object: {XmlObjectSerializer.GetObjectXmlString(responseObject)}");
                    else
                        Logger.LogWarn(this, strMethod, "", "Response Object is null!!!");
                }
                catch (Exception e)
                {
                    if (Logger != null)
                        Logger.LogException(e);
                }
            }


        }
        /// <summary>
        /// Gets or sets the timeout of requests.
        /// </summary>
        int IOMiClient.Timeout
        {
            get { return base.Timeout; }
            set { base.Timeout = value; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(action_type))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hp.com/2009/software/opr/data_model")]
    [System.Xml.Serialization.XmlRootAttribute("action_base", Namespace="http://www.hp.com/2009/software/opr/data_model", IsNullable=false)]
    public abstract class action_base_type : resource_base_type {
        
        private node_info_type nodeField;
        
        private string callField;
        
        private string statusField;
        
        public node_info_type node {
            get {
                return this.nodeField;
            }
            set {
                this.nodeField = value;
            }
        }
        
        public string call {
            get {
                return this.callField;
            }
            set {
                this.callField = value;
            }
        }
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hp.com/2009/software/opr/data_model")]
    [System.Xml.Serialization.XmlRootAttribute("action", Namespace="http://www.hp.com/2009/software/opr/data_model", IsNullable=false)]
    public class action_type : action_base_type {
        
        private System.Xml.XmlElement[] anyField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(forwarding_info_type))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(node_info_type))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hp.com/2009/software/opr/data_model")]
    [System.Xml.Serialization.XmlRootAttribute("node_info_base", Namespace="http://www.hp.com/2009/software/opr/data_model", IsNullable=false)]
    public abstract class node_info_base_type : resource_base_type {
        
        private string dns_nameField;
        
        private string ip_addressField;
        
        private string core_idField;
        
        public string dns_name {
            get {
                return this.dns_nameField;
            }
            set {
                this.dns_nameField = value;
            }
        }
        
        public string ip_address {
            get {
                return this.ip_addressField;
            }
            set {
                this.ip_addressField = value;
            }
        }
        
        public string core_id {
            get {
                return this.core_idField;
            }
            set {
                this.core_idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.hp.com/2009/software/opr/data_model")]
    [System.Xml.Serialization.XmlRootAttribute("node_info", Namespace="http://www.hp.com/2009/software/opr/data_model", IsNullable=false)]
    public class node_info_type : node_info_base_type {
        
        private System.Xml.XmlElement[] anyField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("dashboard", Namespace="", IsNullable=false)]
    public class dashboardType {
        
        private object[] itemsField;
        
        private string titleField;
        
        private string idField;
        
        private string iconUrlField;
        
        [System.Xml.Serialization.XmlElementAttribute("group", typeof(groupWidgetType))]
        [System.Xml.Serialization.XmlElementAttribute("purposes", typeof(purposesType))]
        [System.Xml.Serialization.XmlElementAttribute("version", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("widget", typeof(simpleWidgetType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iconUrl {
            get {
                return this.iconUrlField;
            }
            set {
                this.iconUrlField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class groupWidgetType {
        
        private string labelField;
        
        private propertyType[] widgetPropertiesField;
        
        private simpleWidgetType[] widgetField;
        
        private string idField;
        
        private int xposField;
        
        private int yposField;
        
        private int widthField;
        
        private bool widthFieldSpecified;
        
        private int heightField;
        
        private bool heightFieldSpecified;
        
        public string label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("property", IsNullable=false)]
        public propertyType[] widgetProperties {
            get {
                return this.widgetPropertiesField;
            }
            set {
                this.widgetPropertiesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("widget")]
        public simpleWidgetType[] widget {
            get {
                return this.widgetField;
            }
            set {
                this.widgetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int xpos {
            get {
                return this.xposField;
            }
            set {
                this.xposField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ypos {
            get {
                return this.yposField;
            }
            set {
                this.yposField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified {
            get {
                return this.widthFieldSpecified;
            }
            set {
                this.widthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool heightSpecified {
            get {
                return this.heightFieldSpecified;
            }
            set {
                this.heightFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class simpleWidgetType {
        
        private string labelField;
        
        private string iconUrlField;
        
        private propertyType[] widgetPropertiesField;
        
        private string filterNameField;
        
        private string filterIdField;
        
        private string viewNameField;
        
        private widgetTypeEnum typeField;
        
        private string idField;
        
        private int xposField;
        
        private int yposField;
        
        private int widthField;
        
        private bool widthFieldSpecified;
        
        private int heightField;
        
        private bool heightFieldSpecified;
        
        public string label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        public string iconUrl {
            get {
                return this.iconUrlField;
            }
            set {
                this.iconUrlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("property", IsNullable=false)]
        public propertyType[] widgetProperties {
            get {
                return this.widgetPropertiesField;
            }
            set {
                this.widgetPropertiesField = value;
            }
        }
        
        public string filterName {
            get {
                return this.filterNameField;
            }
            set {
                this.filterNameField = value;
            }
        }
        
        public string filterId {
            get {
                return this.filterIdField;
            }
            set {
                this.filterIdField = value;
            }
        }
        
        public string viewName {
            get {
                return this.viewNameField;
            }
            set {
                this.viewNameField = value;
            }
        }
        
        public widgetTypeEnum type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int xpos {
            get {
                return this.xposField;
            }
            set {
                this.xposField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ypos {
            get {
                return this.yposField;
            }
            set {
                this.yposField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified {
            get {
                return this.widthFieldSpecified;
            }
            set {
                this.widthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool heightSpecified {
            get {
                return this.heightFieldSpecified;
            }
            set {
                this.heightFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class purposesType {
        
        private dashboardPurposeEnum[] purposeField;
        
        [System.Xml.Serialization.XmlElementAttribute("purpose")]
        public dashboardPurposeEnum[] purpose {
            get {
                return this.purposeField;
            }
            set {
                this.purposeField = value;
            }
        }
    }
}
