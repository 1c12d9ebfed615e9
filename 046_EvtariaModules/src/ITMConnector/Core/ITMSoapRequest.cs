/*
 * Sends SOAP calls by HTTP POST to one server URL and turns every outcome into either the reply
 * text or an ITMServiceException carrying a service status. Each public operation builds a
 * complete envelope into the shared message field from the escaped credentials, an optional hub
 * element and its own elements, then calls GetSoapResponse. That method creates a fresh web
 * request with fixed headers, writes the stored message, reads the whole reply, scans it for known
 * fault strings and maps transport errors to statuses. The message sits in one field between
 * building and sending, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.ServiceProcess;
using System.Web;
using Evtaria.Modules.ITMConnector.Core.Exceptions;
using Evtaria.Common;

namespace Evtaria.Modules.ITMConnector.Core
{
    /// <summary>
    /// Represents a SOAP-XML Request for the ITM SOAP server.
    /// </summary>
    sealed class ITMSoapRequest : ITivoliSoapRequest
    {
        /// <summary>
        /// Holds the user name already escaped for XML at construction, so the credential tags
        /// built later insert it as is; an empty value drops credentials from every message.
        /// </summary>
        private string m_strUserID;
        private string m_strPassword;
        /// <summary>
        /// Replaced by Initialize before every send, because one web request object serves a single
        /// request and response.
        /// </summary>
        private HttpWebRequest m_httpWebRequest;
        /// <summary>
        /// Supplies the connection timeout, the logging flag and the logger through its subservice,
        /// and holds the traffic counters that CTGet and GetSoapResponse add to.
        /// </summary>
        private ITMEventController m_itmEventController;

        private string m_strSoapMessageHeader = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\" standalone=\"no\"?><SOAP-ENV:Envelope xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:SOAP-ENC=\"http://www.schemas.xmlsoap.org/soap/encoding\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"; // Contains the envelope and body tags.
        private string m_strSoapMessageFooter = "</SOAP-ENV:Body></SOAP-ENV:Envelope>"; // Contains the envelope and body closing tags.

        /// <summary>
        /// Each operation stores the full envelope here, header and footer included; SendRequest
        /// sends exactly this text, and it stays here until the next operation overwrites it.
        /// </summary>
        private string m_strSoapMessage = ""; // Contains the message-content of the request. This message contains specific CT-SOAP request (without header and footer).
        private string m_strSoapMethod = ""; // A string specifying the soap method.

        private string m_strUrl = ""; // A string specifying the url of the Soap server


        /// <summary>
        /// Stores the http web status codes and descriptions
        /// </summary>
        Dictionary<int, string> dictStatusCodes = new Dictionary<int, string>();

        /// <summary>
        /// Default constructor for the ITMSoapRequest class with default headers.
        /// </summary>
        public ITMSoapRequest(ITMEventController controller, string url,
          string userid, string password, string soapMethod)
        {
            m_itmEventController = controller;

            // The URL is stored as given and only parsed when Initialize creates a request, so a
            // malformed URL fails on the first call, not here.
            m_strUrl = url;
            // Escaping turns XML special characters into entities once, e.g. a password a&b is
            // sent as a&amp;b; an empty string stays empty and so still selects the no-credential
            // or empty-password branch.
            m_strUserID = SecurityElement.Escape(userid);
            m_strPassword = SecurityElement.Escape(password);
            m_strSoapMethod = soapMethod;

            // Create dictionary of Web status codes
            dictStatusCodes.Add(400, "Bad Request");
            // Only these codes get a fixed description in GetSoapResponse; any other error status
            // falls back to the description text the server sent.
            dictStatusCodes.Add(401, "Unauthorized");
            dictStatusCodes.Add(403, "Forbidden");
            dictStatusCodes.Add(404, "Not Found");
            dictStatusCodes.Add(407, "Proxy Authentication Required");
            dictStatusCodes.Add(408, "Request Timeout");
            dictStatusCodes.Add(500, "Internal Server Error");
            dictStatusCodes.Add(502, "Bad Gateway");
            dictStatusCodes.Add(503, "Service Unavailable");
            dictStatusCodes.Add(505, "HTTP Version Not Supported");
        }

        /// <summary>
        /// Initializes the webrequest string required for a ITM Soap-Request.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Clearing first means that if Create throws, no request from an earlier call is
                // left behind.
                m_httpWebRequest = null;

                // A malformed URL raises UriFormatException here, which GetSoapResponse maps to
                // the URI status.
                m_httpWebRequest = (HttpWebRequest)WebRequest.Create(m_strUrl);
                // Buffering lets the whole body be written to the request stream before the
                // response is requested, which is the order SendRequest and GetSoapResponse use.
                m_httpWebRequest.AllowWriteStreamBuffering = true;
                // Each call opens and closes its own connection, matching the fresh request object
                // built per call.
                m_httpWebRequest.KeepAlive = false;

                // Create the HTTP header necessary for a ITM SOAP Server request
                CreateHttpHeader(m_strSoapMethod);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Accepts SSL Certificates that pass the platform's default validation
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="certification">ignored</param>
        /// <param name="chain">ignored</param>
        /// <param name="sslPolicyErrors">The errors found by the platform's default validation</param>
        /// <returns>true if the platform's default validation found no errors</returns>
        public bool AcceptAllCertifications(object sender, X509Certificate certification,
                                            X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only when the platform found no certificate errors, so it accepts
            // exactly what default validation would; any name mismatch or chain error rejects the
            // connection.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Creates the HTTP-Header this soap method to be called by the request object
        /// </summary>
        /// <param name="soapMethod"></param>
        private void CreateHttpHeader(string soapMethod)
        {
            // Headers must be set before SendRequest opens the request stream, since the request
            // cannot be changed after that.
            m_httpWebRequest.Method = "POST";
            m_httpWebRequest.Accept = "*/*";
            m_httpWebRequest.Headers.Add("Accept-Language", "en-US");
            m_httpWebRequest.ContentType = "text/xml";
            m_httpWebRequest.Headers.Add("InterfaceName", "CT_SOAP");
            // The method name comes from the constructor, so one instance always sends the same
            // MethodName header whichever operation builds the body.
            m_httpWebRequest.Headers.Add("MethodName", soapMethod);
            m_httpWebRequest.Headers.Add("MessageType", "Call");
            // The timeout is in milliseconds and covers getting the request stream and the
            // response; expiry surfaces as a WebException with status Timeout, mapped to
            // ConnectionError.
            m_httpWebRequest.Timeout = m_itmEventController.m_subservice.ConnectionTimeout;
        }


        /// <summary>
        /// Sends the request and gets the http webresponse stream.
        /// </summary>
        private void SendRequest()
        {
            // Get Bytes from String
            System.Text.Encoding encoding = System.Text.Encoding.Default;
            Stream stm = null;
            try
            {
                // The body is encoded with the system default code page; an empty message yields
                // zero bytes and still posts an empty body.
                byte[] bytes = encoding.GetBytes(m_strSoapMessage);

                // Sets the request message body
                stm = m_httpWebRequest.GetRequestStream();
                // The stream is closed in finally, completing the body before GetSoapResponse asks
                // for the response.
                stm.Write(bytes, 0, bytes.Length);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (stm != null)
                {
                    stm.Close();
                }
            }
        }

        /// <summary>
        /// Executes the HTTP-Post request and returns the response.
        /// </summary>
        /// <returns>The response string.</returns>
        private string GetSoapResponse(bool logOutput)
        {
            // A normal return carries the whole body read below, which may itself be empty; every
            // failure path throws instead.
            string str = "";
            // Declared before the try so the finally block can close whichever of them were opened
            // before a failure.
            HttpWebResponse httpWebResponse = null;
            Stream stream = null;
            StreamReader streamReader = null;

            // Order matters: Initialize builds a new request with headers, SendRequest writes the
            // stored message, and only then is GetResponse called; without Initialize a request
            // already sent would be reused.
            try
            {

                // Initializes the string member variable.
                this.Initialize();

                // Send the SOAP request
                SendRequest();

                // Get the Response
                httpWebResponse = (HttpWebResponse)this.m_httpWebRequest.GetResponse();

                // Get the Response stream
                stream = httpWebResponse.GetResponseStream();
                // StreamReader detects the encoding from a byte order mark and otherwise reads
                // UTF-8.
                streamReader = new StreamReader(stream);

                // Read the response stream into a string
                str = streamReader.ReadToEnd();

                // Update counter for incoming bytes
                m_itmEventController.BytesReceived += str.Length;

                // Check the service performance flag for logging the soap body.
                if (logOutput)
                {

                    // Write the response stream to the log.
                    ((SubService)m_itmEventController.m_subservice).Logger.LogDebug(str);
                }


                // Check for authentication errors
                if (str.Contains("<faultstring>CMS logon validation failed.</faultstring>"))
                {
                    // These checks run on the body of a successful HTTP reply, since the server
                    // reports these faults inside a normal response; each substring must match
                    // exactly, including case and the trailing period.
                    throw new ITMServiceException(StringTable.LOG_ERROR_AUTHENTICATION,
                                      ITMConnectorSubService.ServiceStatuses.AuthenticationError);
                }


                // Any body that merely contains this text, even inside returned data, is reported
                // as an internal server error.
                if (str.Contains("HTTP Status: 500"))
                {
                    throw new ITMServiceException(StringTable.LOG_ERROR_INTERNAL_SERVER,
                                      ITMConnectorSubService.ServiceStatuses.ErrorServerInternal);
                }

                // Check for errors due to maybe missing privileges in the TEM console
                if (str.Contains("<faultstring>Unable to contact CMS server.</faultstring>"))
                {
                    // Checks are tried in order and the first match throws, so a body with several
                    // fault strings reports the earliest one listed here.
                    throw new ITMServiceException(StringTable.LOG_ERROR_MISSING_PRIVILEGES,
                                      ITMConnectorSubService.ServiceStatuses.ErrorPrivileges);
                }

                // Check for errors due to wrong hub alias/hub component name
                if (str.Contains("<faultstring>Invalid Hub Alias.</faultstring>"))
                {
                    // A hub name the server does not know ends up here, with its own status so it
                    // can be told apart from logon faults.
                    throw new ITMServiceException(StringTable.LOG_ERROR_HUB_ALIAS,
                                      ITMConnectorSubService.ServiceStatuses.ErrorHubAlias);
                }

            }
            catch (ProtocolViolationException pe)
            {
                // Wrapped with the protocol status and the original exception kept as inner
                // exception.
                throw new ITMServiceException(StringTable.LOG_ERROR_PROTOCOL,
                  ITMConnectorSubService.ServiceStatuses.ErrorProtocol, pe);
            }
            catch (WebException we)
            {
                // If the Status property is WebExceptionStatus.ProtocolError, 
                // a protocol error occured. In the associated Response
                // property is a HttpWebResponse object containing
                // the HTTP status code returned by the server.
                if (we.Status == WebExceptionStatus.ProtocolError)
                {

                    // Get the status code
                    object[] statusCode = new object[]{
            (int)((HttpWebResponse)we.Response).StatusCode,
            (dictStatusCodes.ContainsKey((int)((HttpWebResponse)we.Response).StatusCode))
            ? dictStatusCodes[(int)((HttpWebResponse)we.Response).StatusCode]
            : ((HttpWebResponse)we.Response).StatusDescription};

                    // Create the message
                    string strHttpError;
                    // Example: a 404 reply gives the code 404 and the fixed text Not Found; a 429
                    // reply is not in the dictionary, so the server's own status description is
                    // used. The numeric code is also passed separately as an extra argument.
                    strHttpError = string.Format(StringTable.LOG_ERROR_HTTP_STATUS, statusCode[0], statusCode[1]);

                    // Throw the exception
                    throw new ITMServiceException(strHttpError,
                      ITMConnectorSubService.ServiceStatuses.ErrorHttp, new object[] { statusCode[0] }, we);
                }

                // Else the status has to be a WebExceptionStatus.Something
                string strStatus = we.Status.ToString();

                // Create the message
                string strError;
                // Other statuses, such as Timeout, ConnectFailure or NameResolutionFailure, are
                // formatted into the message by their enum name.
                strError = string.Format(StringTable.LOG_ERROR_CONNECTION_PROBLEM, strStatus);
                string strServiceStatus;
                strServiceStatus = string.Format(StringTable.SERVICE_STATUS_CONNECTION_ERROR, strStatus);

                // Throw the exception
                throw new ITMServiceException(strError,
                  ITMConnectorSubService.ServiceStatuses.ConnectionError, we);

            }
            catch (OutOfMemoryException oe)
            {
                // ReadToEnd holds the whole reply in one string, so a very large response can end
                // here.
                throw new ITMServiceException(StringTable.LOG_ERROR_RESPONSE_MEMORY,
                  ITMConnectorSubService.ServiceStatuses.ErrorMemory, oe);
            }
            catch (IOException ioe)
            {
                // Failures while writing the request body or reading the reply stream arrive here.
                throw new ITMServiceException(StringTable.LOG_ERROR_IO,
                  ITMConnectorSubService.ServiceStatuses.ErrorIO, ioe);
            }
            catch (SecurityException se)
            {
                throw new ITMServiceException(StringTable.LOG_ERROR_SERVICE_SECURITY,
                  ITMConnectorSubService.ServiceStatuses.ErrorSecurity, se);
            }
            catch (UriFormatException ue)
            {
                // A malformed URL from the constructor is first detected when Initialize calls
                // WebRequest.Create.
                throw new ITMServiceException(StringTable.LOG_ERROR_SERVICE_URIFORMAT,
                  ITMConnectorSubService.ServiceStatuses.ErrorURI, ue);
            }
            catch (ITMServiceException)
            {
                // Rethrown unchanged so the fault-string exceptions thrown above keep their
                // specific status instead of being wrapped by the general handler below.
                throw;
            }
            catch (Exception e)
            {
                // Anything else, such as an InvalidCastException or a NullReferenceException,
                // becomes a generic connection error with the cause kept as inner exception.
                throw new ITMServiceException(
                  StringTable.LOG_ERROR_CONNECTION_UNKNOWN,
                  ITMConnectorSubService.ServiceStatuses.ConnectionError, e);
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    // Closing the response releases the connection; the stream and reader are
                    // closed too, and closing an already closed stream does nothing.
                    httpWebResponse.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }

            // Reached only when no exception was thrown, so the caller gets the body after all
            // fault checks passed.
            return str;
        }


        /// <summary>
        /// Performs a query to the ITM data base. Note: The parameters hub and sql must not be null, since the sql string contains potential invalid characters.
        /// </summary>
        /// <param name="hub">Specifies a specific hub of the ITM to be queried (optional); can be null.</param>
        /// <param name="sql">The sql-syntax compatibale string to be sent</param>
        public string CTGet(string hub, string sql)
        {
            // Example: user admin with password secret gives
            // <userid>admin</userid><password>secret</password>; user admin with an empty password
            // gives an empty password element; an empty user omits both, whatever the password
            // holds.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";

            // An empty hub omits the element; a null hub is not equal to the empty string, so it
            // yields <hub></hub> because concatenating null adds nothing. The sql text follows as
            // given and must already be valid XML content.
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // creates the complete soap body for the CT_Get message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Get>" + strUseridTag + strHubTag + sql + "</CT_Get>" + m_strSoapMessageFooter;

            // Update bytes counter
            m_itmEventController.BytesSent += m_strSoapMessage.Length;

            // Update request counter
            m_itmEventController.RequestCounter += 1;

            // Only CTGet adds to the sent and request counters, using the character length of the
            // full envelope; the subservice flag decides whether the reply is logged at debug
            // level.
            return GetSoapResponse(m_itmEventController.m_subservice.LogSoapRequestAndResponse);
        }

        /// <summary>
        /// Performs a Acknowledge operation on the itm.
        /// </summary>
        /// <param name="hub">The hub variable to use in the soap message.</param>
        /// <param name="name">The name variable to use in the soap message.</param>
        /// <param name="source">The source variable to use in the soap message.</param>
        /// <param name="text">The text variable to use in the soap message.</param>
        /// <param name="item">The item variable to use in the soap message.</param>
        /// <param name="type">The type variable to use in the soap message.</param>
        /// <param name="expireTime">The time the event expires.</param>
        public void CTAcknowledge(string hub, string name, string source, string text, string item, string type, int expireTime)
        {
            // The credential and hub tags follow the same rules as in CTGet; the reply is read and
            // fault-checked but not returned.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";
            // Equals is called on source, so source must not be null here; hub and item are
            // compared with == and a null value yields an empty element.
            string strSourceTag = (source.Equals(string.Empty)) ? "" : "<source>" + source + "</source>";
            string strItemTag = (item == string.Empty) ? "" : "<item>" + item + "</item>";
            // The text is HTML-encoded before being placed in a CDATA section, so markup
            // characters reach the server as entities, e.g. a<b is sent as a&lt;b.
            string strData = System.Web.HttpUtility.HtmlEncode(text);
            // A zero expire time omits the element; e.g. 30 gives <expire>30</expire>, and
            // negative values are sent as they are.
            string strExpireTime = (expireTime == 0) ? "" : "<expire>" + expireTime.ToString() + "</expire>";

            // creates the complete soap body for the CT_Acknowledge message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Acknowledge>" + strUseridTag + strHubTag + "<name>" + name + "</name>" +
                                strSourceTag + "<data><![CDATA[" + strData + "]]></data>" + strItemTag + "<type>" + type + "</type>" + strExpireTime + "</CT_Acknowledge>" + m_strSoapMessageFooter;

            // Execute the soap request
            GetSoapResponse(false);
        }

        /// <summary>
        /// Performs a Reset operation on the itm.
        /// </summary>
        /// <param name="hub">The hub variable to use in the soap message.</param>
        /// <param name="name">The name variable to use in the soap message.</param>
        /// <param name="source">The source variable to use in the soap message.</param>
        /// <param name="item">The item variable to use in the soap message.</param>
        /// <param name="type">The type variable to use in the soap message.</param>
        /// <param name="text">The text variable to use in the soap message.</param>
        public void CTReset(string hub, string name, string source, string item, string type, string text)
        {
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";
            string strSourceTag = (source.Equals(string.Empty)) ? "" : "<source>" + source + "</source>";
            string strItemTag = (item == string.Empty) ? "" : "<item>" + item + "</item>";
            // Unlike CTAcknowledge, the type element is omitted when empty, and the element order
            // is source, item, type, then data.
            string strTypeTag = (type == string.Empty) ? "" : "<type>" + type + "</type>";
            // Same HTML encoding inside CDATA as in CTAcknowledge; a null text encodes to null and
            // leaves the data section empty.
            string strData = System.Web.HttpUtility.HtmlEncode(text);

            // creates the complete soap body for the CT_Reset message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Reset>" + strUseridTag + strHubTag + "<name>" + name + "</name>" +
                                strSourceTag + strItemTag + strTypeTag + "<data><![CDATA[" + strData + "]]></data></CT_Reset>" + m_strSoapMessageFooter;

            // Execute the soap request
            GetSoapResponse(false);
        }

        /// <summary>
        /// Performs a Activate operation on the itm.
        /// </summary>
        /// <param name="hub">The hub variable to use in the soap message.</param>
        /// <param name="name">The name variable to use in the soap message.</param>
        /// <param name="type">The type variable to use in the soap message.</param>
        public void CTActivate(string hub, string name, string type)
        {
            // Name and type go into the XML as given, so they must already be valid element text;
            // both elements are always present, even if empty.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // creates the complete soap body for the CT_Activate message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Activate>" + strUseridTag + strHubTag +
                                "<name>" + name + "</name>" + "<type>" + type + "</type>" + "</CT_Activate>" + m_strSoapMessageFooter;

            // Execute the soap request
            GetSoapResponse(false);
        }

        /// <summary>
        /// Performs a Deactivate operation on the itm.
        /// </summary>
        /// <param name="hub">The hub variable to use in the soap message.</param>
        /// <param name="name">The name variable to use in the soap message.</param>
        /// <param name="type">The type variable to use in the soap message.</param>
        public void CTDeactivate(string hub, string name, string type)
        {
            // Builds the same body shape as CTActivate under CT_Deactivate; the reply is checked
            // for faults and then discarded.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // creates the complete soap body for the CT_Deactivate message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Deactivate>" + strUseridTag + strHubTag +
                                "<name>" + name + "</name>" + "<type>" + type + "</type>" + "</CT_Deactivate>" + m_strSoapMessageFooter;

            // Execute the soap request
            GetSoapResponse(false);
        }

        /// <summary>
        /// Performs a Alert operation on the itm.
        /// </summary>
        /// <param name="hub">The hub variable to use in the soap message.</param>
        /// <param name="name">The name variable to use in the soap message.</param>
        /// <param name="source">The source variable to use in the soap message.</param>
        /// <param name="item">The item variable to use in the soap message.</param>
        /// <param name="data">The data variable to use in the soap message.</param>
        public void CTAlert(string hub, string name, string source, string item, string data)
        {
            // Source, item and data are always sent, and data is plain element text rather than a
            // CDATA section as in CTAcknowledge and CTReset, so it must already be valid XML text.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // creates the complete soap body for the CT_Alert message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Alert>" + strUseridTag + strHubTag + "<name>" + name + "</name>"
                                + "<source>" + source + "</source>" + "<item>" + item + "</item>" + "<data>" + data + "</data>" + "</CT_Alert>" + m_strSoapMessageFooter;

            // Execute the soap request
            GetSoapResponse(false);
        }

        /// <summary>
        /// Current SOAP communication implementation releies on CT_GET method for triggering remote commands, but does not receive their output, as implementation described here: http://www-01.ibm.com/support/knowledgecenter/SSTFXA_6.3.0/com.ibm.itm.doc_6.3/cms/soap/soapsdk.htm%23dgotmasr194?cp=SSTFXA_6.3.0%2F1-3-0-6-30-3-4&lang=en
        /// </summary>
        /// <param name="command">exact command to run at destination system</param>
        /// <param name="hub">A TEMS hub name or an empty string to use the default TEMS hub</param>
        /// <param name="originNode">System name</param>
        /// <param name="agentCode">RKS fprefix code</param>
        public void ExecuteRemoteCommand(string command, string hub, string originNode, string agentCode)
        {
            // The command is requested through a CT_Get on the Remote_System_Command object; the
            // reply is checked for faults, but the command's output is not returned.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // Build the affected TEMS parameter
            string strAFilter = "";
            // The codes are compared in lower case, so only nt, lz or ux select a filter; any
            // other code, including NT, leaves the afilter element empty. Example: agent nt with
            // command dir sends Command;EQ;start dir, and agent lz with command ls sends
            // Command;EQ;ls &.
            if (agentCode == "NT".ToLower())
            {
                // Microsoft Windows OS
                strAFilter = "<![CDATA[Command;EQ;start " + command + "]]>";
            }
            else if (agentCode == "LZ".ToLower() || agentCode == "UX".ToLower())
            {
                // Linux OS, Unix OS, 
                strAFilter = "<![CDATA[Command;EQ;" + command + " &]]>";
            }

            // creates the complete soap body for the CT_Get message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Get>" +
                strUseridTag + strHubTag + "<target>" + originNode + "</target>" +
                "<object>Remote_System_Command</object>" +
                "<afilter>" + strAFilter + "</afilter>" +
                "</CT_Get>" + m_strSoapMessageFooter;

            // Execute the soap request
            GetSoapResponse(false);
        }

        /// <summary>
        /// Calls the CT_Get command with the IBM TEMS query (CT front end) defining 
        /// the local time of the TEMSquerying node/agent
        /// </summary>
        /// <param name="hub">A TEMS hub name or an empty string to use the default TEMS hub</param>
        /// <returns>The portal server local time</returns>
        public string GetPortalLocalTime(string hub)
        {

            // Asks for the Timestamp attribute of Local_Time and returns the whole SOAP reply
            // unparsed; unlike CTGet it does not touch the counters and never logs the reply.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // creates the complete soap body for the CT_Get message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Get>" +
                strUseridTag + strHubTag +
                "<object>Local_Time</object>" +
                "<attribute>Timestamp</attribute>" +
                "</CT_Get>" + m_strSoapMessageFooter;

            return GetSoapResponse(false);
        }

        /// <summary>
        /// Calls the CT_Get command with the IBM TEMS query (CT front end) defining the
        /// standard coordinated universal time.
        /// </summary>
        /// <param name="hub">A TEMS hub name or an empty string to use the default TEMS hub</param>
        /// <returns>The portal server universal time</returns>
        public string GetPortalUniversalTime(string hub)
        {

            // Same request as GetPortalLocalTime but for the Universal_Time object; the returned
            // string is the whole envelope.
            string strUseridTag = (m_strUserID == string.Empty) ? "" : (m_strPassword == string.Empty) ? "<userid>" + m_strUserID + "</userid><password></password>" : "<userid>" + m_strUserID + "</userid><password>" + m_strPassword + "</password>";
            string strHubTag = (hub == string.Empty) ? "" : "<hub>" + hub + "</hub>";

            // creates the complete soap body for the CT_Get message.
            m_strSoapMessage = m_strSoapMessageHeader + "<CT_Get>" +
                strUseridTag + strHubTag +
                "<object>Universal_Time</object>" +
                "<attribute>Timestamp</attribute>" +
                "</CT_Get>" + m_strSoapMessageFooter;

            return GetSoapResponse(false);
        }

    }
}
