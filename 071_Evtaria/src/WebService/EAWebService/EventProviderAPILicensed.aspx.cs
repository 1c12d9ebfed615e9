/*
 * Serves the licensed event provider operations as page methods marked with
 * MMHTTPRequestHandlerAttribute for the HttpInterfaceBasePage base, each returning the response
 * text. Most operations come in two forms. The Basic form logs on with a username and password.
 * The Signature form passes a timestamp and signature on to the proxy call. Registration, raising
 * events, status queries and license info all go through the MessageMasterProxyEA of the event
 * provider main module. MMHttpInterfaceException failures, such as an event that was not
 * transmitted, are written by the CreateErrorResponse override as plain text with the configured
 * HTTP error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.IO;

using Evtaria.Common.ModuleSettings;
using Evtaria.Web.WebService;
using Evtaria.Web.Services.WebService;
using Evtaria.Xml;
using Evtaria.Web.EnterpriseAlert;

namespace Evtaria.WebService.EAWebService
{
    public partial class EventProviderAPILicensed : HttpInterfaceBasePage
    {
        #region public methods

        #region DEPRECATED
        [MMHTTPRequestHandlerAttribute]
        public virtual string About()
        {
            ModuleInformation moduleInfo = MainModuleEventConnectorServer.GetModuleInformation();

            return string.Format(App_GlobalResources.StringTable.ABOUT_ENTERPRISE_ALERT_HTTP,
                moduleInfo.AssemblyVersion.ToString(3),
                moduleInfo.CopyRight);
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string RegisterEventProviderBasic(string strUsername, string strPassword, string strLicenseName, string strProviderName, string strProviderDescription, string strEventParameters, string strResponseURI)
        {
            // The provider name is the only argument checked up front; all other arguments are
            // passed on as received.
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);

            MessageMasterProxy.Logon(strUsername, strPassword);


            // When a response URI is given, the receiver becomes the HTTP_EVENT service address of
            // the EventProviderAPI web connector followed by "/" and the URI; a URI of cb gives
            // the address plus "/cb". Without a URI, the receiver stays empty.
            string strResponseReceiver = "";
            if (string.IsNullOrEmpty(strResponseURI) == false)
            {
                strResponseReceiver = CXMLMessage.CreateServiceAddress(
                    "mmwebconnector",
                    "EventProviderAPI",
                    "HTTP_EVENT");

                //we need the servicename for licensed providers
                strResponseReceiver += "/" + strResponseURI;
            }


            // Convert event parameters to new format
            List<EventParameterDefinition> parameterCollection = new List<EventParameterDefinition>();
            
            // No validation. Simply fill EventParameterDefinition fields
            foreach (string paramName in strEventParameters.Split(';'))
            {
                // Each ;-separated name becomes a definition whose display name is the name
                // itself. Split keeps empty parts, so "a;b;" yields a, b and a third entry with an
                // empty name.
                parameterCollection.Add(new EventParameterDefinition() {
                    Name = paramName,
                    DisplayName = paramName,
                    Description = ""
                });
            }
                        
            // The provider name fills both name arguments. The two trailing nulls occupy the
            // timestamp and signature slots that RegisterEventProviderSignature fills.
            int nresult = this.MessageMasterProxy.RegisterLicensedEventProvider(
                strLicenseName,
                strProviderName,
                strProviderName,
                strProviderDescription,
                parameterCollection.ToArray(),
                strResponseReceiver,
                null,
                null);

            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_PROVIDER_REGISTERED, nresult);
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string RegisterEventProviderSignature(string strLicenseName, string strTimeStamp,
            string strSignature, string strUsername, string strProviderName, string strProviderDescription, 
            string strEventParameters, string strResponseURI)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
            
            // No password is given here. The timestamp and signature are instead passed along with
            // the registration call below.
            MessageMasterProxy.Logon(strUsername, null);
            

            string strResponseReceiver = "";
            if (string.IsNullOrEmpty(strResponseURI) == false)
            {
                strResponseReceiver = CXMLMessage.CreateServiceAddress(
                    "mmwebconnector",
                    "EventProviderAPI",
                    "HTTP_EVENT");

                //we need the servicename for licensed providers
                strResponseReceiver += "/" + strResponseURI;
            }

            
            List<EventParameterDefinition> parameterCollection = new List<EventParameterDefinition>();
            
            // No validation. Simply fill EventParameterDefinition fields
            foreach (string paramName in strEventParameters.Split(';'))
            {
                parameterCollection.Add(new EventParameterDefinition()
                {
                    Name = paramName,
                    DisplayName = paramName,
                    Description = ""
                });
            }


            int nresult = this.MessageMasterProxy.RegisterLicensedEventProvider(
                strLicenseName,
                strProviderName,
                strProviderName,
                strProviderDescription,
                parameterCollection.ToArray(),
                strResponseReceiver,
                strTimeStamp,
                strSignature);
            
            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_PROVIDER_REGISTERED, nresult);
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string UnregisterEventProviderBasic(string strUsername, string strPassword, string strProviderName)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);


            MessageMasterProxy.Logon(strUsername, strPassword);

            // The provider is removed by its name alone; the nulls stand in the timestamp and
            // signature slots.
            this.MessageMasterProxy.UnregisterLicensedEventProvider(
                strProviderName,
                null,
                null);

            return "OK";
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string UnregisterEventProviderSignature(string strTimeStamp,
            string strSignature, string strProviderName)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);


            // This variant makes no Logon call; only the timestamp and signature reach the proxy.
            this.MessageMasterProxy.UnregisterLicensedEventProvider(
                strProviderName,
                strTimeStamp,
                strSignature);

            return "OK";
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string RaiseEventBasic(string strUsername, string strPassword, string strProviderName,
            Dictionary<string, string> dictEventParameters, HttpFileCollection Attachments, string strExternalID)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);



            // This Basic method calls LogonAndVerify, where the other Basic methods call Logon.
            MessageMasterProxy.LogonAndVerify(strUsername, strPassword);


            // Parameters arrive as a dictionary, so each name appears only once. They are copied
            // into name/value pairs in the dictionary's enumeration order.
            var eventParameters = new List<EventParameter>();
            foreach (string key in dictEventParameters.Keys)
            {
                eventParameters.Add(new EventParameter() { Name = key, Value = dictEventParameters[key] });
            }


            string strDownloadablePath = "";
            // Posted files with no content are skipped. The attachment subfolder is created only
            // when the first non-empty file arrives, so a request containing only empty files
            // creates no folder and raises the event with an empty path.
            if (Attachments != null && Attachments.Count > 0)
            {
                string strDownloadCacheSubFolder = null;
                String strPath = null;

                foreach (string strFileName in Attachments.Keys)
                {
                    HttpPostedFile oFile = Attachments[strFileName];
                    if (oFile.ContentLength == 0) continue;

                    // Path.GetFileName keeps only the last part of the client's path, so
                    // "C:\docs\a.pdf" is saved as "a.pdf". strPath is concatenated with the name
                    // directly, without inserting a separator.
                    String strFile = Path.GetFileName(oFile.FileName);
                    if (string.IsNullOrEmpty(strPath)) 
                    {
                        strPath = MessageMasterProxy.CreateAttachmentsSubFolder(out strDownloadCacheSubFolder);
                    }

                    oFile.SaveAs(strPath + strFile);

                    if (strDownloadablePath.Length > 0)
                    {
                        strDownloadablePath += ";";
                    }

                    // Entries are the cache subfolder joined with each file name and separated by
                    // ";". Two files a.pdf and b.pdf give subfolder+"a.pdf;"+subfolder+"b.pdf".
                    strDownloadablePath += strDownloadCacheSubFolder + strFile;
                }
            }


            // always external
            var eStatus = this.MessageMasterProxy.RaiseEventForLicensedEventProvider(strProviderName, Common.Definitions.EnterpriseAlert.EventProviderTypes.TemplateBasedConnector,  
                eventParameters.ToArray(), strDownloadablePath, strExternalID, null, null);

            // Any LastStatus other than transmitted becomes an MMHttpInterfaceException carrying
            // the proxy's status description and code. On success, the message index is returned.
            if (eStatus.LastStatus != "transmitted")
                throw new MMHttpInterfaceException(eStatus.StatusDescription, eStatus.StatusCode);

            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_RAISED, eStatus.MsgIndex);
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string RaiseEventSignature(string strTimeStamp,
            string strSignature, string strUsername, string strProviderName, 
            Dictionary<string, string> dictEventParameters, HttpFileCollection Attachments, string strExternalID)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
            
            MessageMasterProxy.Logon(strUsername, null);
            
            
            // The provider, timestamp and signature are checked before any parameter is copied or
            // any attachment is saved.
            MessageMasterProxy.VerifyLicensedProviderAndCredentials(strProviderName, strTimeStamp, strSignature);

            var eventParameters = new List<EventParameter>();
            foreach (string key in dictEventParameters.Keys)
            {
                eventParameters.Add(new EventParameter() { Name = key, Value = dictEventParameters[key] });
            }


            string strDownloadablePath = "";
            if (Attachments != null && Attachments.Count > 0)
            {
                string strCacheSubFolder = null;
                String strPath = null;

                foreach (string strFileName in Attachments.Keys)
                {
                    HttpPostedFile oFile = Attachments[strFileName];
                    if (oFile.ContentLength == 0) continue;

                    String strFile = Path.GetFileName(oFile.FileName);
                    if (string.IsNullOrEmpty(strPath))
                    {
                        strPath = MessageMasterProxy.CreateAttachmentsSubFolder(out strCacheSubFolder);
                    }

                    oFile.SaveAs(strPath + strFile);

                    if (strDownloadablePath.Length > 0)
                    {
                        strDownloadablePath += ";";
                    }

                    strDownloadablePath += strCacheSubFolder + strFile;
                }
            }

            // always external
            var eStatus = this.MessageMasterProxy.RaiseEventForLicensedEventProvider(strProviderName, Common.Definitions.EnterpriseAlert.EventProviderTypes.TemplateBasedConnector,  
                eventParameters.ToArray(), strDownloadablePath, strExternalID, strTimeStamp, strSignature);

            if (eStatus.LastStatus != "transmitted")
                throw new MMHttpInterfaceException(eStatus.StatusDescription, eStatus.StatusCode);

            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_RAISED, eStatus.MsgIndex);
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string GetEventStatusBasic(string strUsername, string strPassword, int nEventID, string strProviderName, string strExternalEventID)
        {
            // An event id or an external id is required. The check looks at the external id, with
            // the id appended when it is positive: id 0 with an external id of "" gives an empty
            // value and fails, while id 42 gives "42" and passes. Without a positive id, the
            // provider name is also required.
            MessageMasterProxy.CheckRequiredMethodArgument("EventID or ExternalEventID", strExternalEventID + (nEventID <= 0 ? "" : nEventID.ToString()));
            if (nEventID <= 0)
            {
                MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
            }


            MessageMasterProxy.Logon(strUsername, strPassword);


            // The result is formatted with the old status response text, filled in order with
            // event id, status, code, description and reference id.
            EventStatus eventStatus = this.MessageMasterProxy.APIGetEventStatus(nEventID, strProviderName, strExternalEventID) ;            
            
            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_STATUS_OLD,
                eventStatus.EventID, eventStatus.Status, eventStatus.StatusCode,
                eventStatus.StatusDescription, eventStatus.ReferenceID);
        }

        [MMHTTPRequestHandlerAttribute]
        public virtual string GetEventStatusSignature(string strLicenseName, string strTimeStamp,
            string strSignature, int nEventID, string strProviderName, string strExternalEventID)
        {
            MessageMasterProxy.CheckRequiredMethodArgument("EventID or ExternalEventID", strExternalEventID + (nEventID <= 0 ? "" : nEventID.ToString()));
            if (nEventID <= 0)
            {
                MessageMasterProxy.CheckRequiredMethodArgument("strProviderName", strProviderName);
            }

            // This variant makes no Logon call. The license name, timestamp and signature all go
            // to the proxy together with the query.
            EventStatus eventStatus = this.MessageMasterProxy.GetEventStatusForLicensedEventProvider(nEventID,
                strProviderName, strExternalEventID, strLicenseName, strTimeStamp, strSignature);


            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_EVENT_STATUS_OLD,
                eventStatus.EventID, eventStatus.Status, eventStatus.StatusCode,
                eventStatus.StatusDescription, eventStatus.ReferenceID);
        }

        /// <summary>
        /// Looks up ticket status by ticket id alone. It is marked Obsolete, so any compiled caller
        /// gets a warning.
        /// </summary>
        [MMHTTPRequestHandlerAttribute(Hidden=true)]
        [Obsolete]
        public virtual string GetTicketStatusBasic(string strUsername, string strPassword, int nTicketID)
        {
            MessageMasterProxy.Logon(strUsername, strPassword);


            TicketStatus ticketStatus = this.MessageMasterProxy.APIGetTicketStatus(nTicketID);

            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_TICKET_STATUS,
                ticketStatus.TicketID, ticketStatus.Status, ticketStatus.StatusCode,
                ticketStatus.StatusDescription);
        }

        [MMHTTPRequestHandlerAttribute(Hidden = true)]
        [Obsolete]
        public virtual string GetTicketStatusSignature(string strLicenseName, string strTimeStamp,
            string strSignature, int nTicketID)
        {
            TicketStatus ticketStatus = this.MessageMasterProxy.GetTicketStatusForLicensedEventProvider(nTicketID, 
                strLicenseName, strTimeStamp, strSignature);

            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_TICKET_STATUS,
                ticketStatus.TicketID, ticketStatus.Status, ticketStatus.StatusCode,
                ticketStatus.StatusDescription);
        }

        /// <summary>
        /// Returns the license info object serialized to XML. GetLicenseInfoRaw returns the raw
        /// message stored on the same object, and neither method calls Logon.
        /// </summary>
        [MMHTTPRequestHandlerAttribute(ResponseContentType="text/xml")]
        public virtual string GetLicenseInfo(string strProviderLicenseName)
        {
            return XmlObjectSerializer.GetObjectXmlString(
                this.MessageMasterProxy.GetLicenseInfo(strProviderLicenseName), true);
        }

        [MMHTTPRequestHandlerAttribute(ResponseContentType = "text/xml")]
        public virtual string GetLicenseInfoRaw(string strProviderLicenseName)
        {
            return this.MessageMasterProxy.GetLicenseInfo(strProviderLicenseName).RawLicenseInfoMessage;
        }
        #endregion
        #endregion

        #region private and protected methods
        /// <summary>
        /// The as cast yields null when the main module's proxy is not a MessageMasterProxyEA. In
        /// that case every method above throws NullReferenceException on its first proxy call.
        /// </summary>
        protected MessageMasterProxyEA MessageMasterProxy
        {
            get
            {
                return this.MainModule.MessageMasterProxy as MessageMasterProxyEA;
            }
        }

        #region overwritten methods
        protected override string GetDefaultResponseText(int nErrorCode, string strText)
        {
            // The error code and message are filled into the HTTP_RESPONSE_ERROR resource text,
            // and that result is the whole response body.
            return string.Format(App_GlobalResources.StringTable.HTTP_RESPONSE_ERROR, nErrorCode, strText);
        }
        protected override void CreateErrorResponse(MMHttpInterfaceException exception)
        {
            // The body is written as plain text first. The status code is then taken from
            // MainModuleEventProvider's HTTPErrorCodeOnFailure, not from the exception's
            // ErrorCode.
            string strResponseText  = this.GetDefaultResponseText(exception.ErrorCode, exception.Message);
            Response.ContentType = "text/plain";
            Response.Write(strResponseText);
            // always set HttpResponse code anyway in order to get an exception from client when invoking webservice methods 
            Response.StatusCode = MainModuleEventProvider.Instance.HTTPErrorCodeOnFailure;
        }
        #endregion

        #endregion


        /// <summary>
        /// Supplies the event provider singleton in place of the connector server module, so this
        /// page and its MessageMasterProxy both use MainModuleEventProvider.
        /// </summary>
        public override MainModuleBase MainModule
        {
            get
            {
                return MainModuleEventProvider.Instance;
            }
        }
    }
}
