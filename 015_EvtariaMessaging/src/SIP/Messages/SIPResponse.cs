using System;
using System.Linq;
using System.Text;

namespace Evtaria.Messaging.SIP.Messages
{
    /// <summary>
    /// SIP response: a status line followed by the shared header fields and body.
    /// </summary>
    public class SIPResponse : SIPMessage
    {
        public SIPStatus Status { get; set; }
        public string SipVersion { get; set; }
        #region SIP Header properties defined in RFC 3261 , 8.1.1

        /// <summary>
        /// Contact is an array and optional, so a response can list several contacts.
        /// </summary>
        [SIPHeaderField("Contact", 7u, false)]
        public Contact[] Contact { get; set; }

        #endregion

        #region SIP Header properties defined in RFC 3261 , 20

        // Accept: application/sdp, application/pidf+xml, application/xpidf+xml, application/simple-message-summary
        [SIPHeaderField("Accept", false)]
        public string Accept { get; set; }

        // Accept-Encoding: gzip
        [SIPHeaderField("Accept-Encoding", false)]
        public string AcceptEncoding { get; set; }

        // Accept-Language: de, en
        [SIPHeaderField("Accept-Language", false)]
        public string AcceptLanguage { get; set; }

        [SIPHeaderField("Alert-Info", false)]
        public string AlertInfo { get; set; }

        // Allow: INVITE, ACK, CANCEL, BYE, INFO, PRACK
        [SIPHeaderField("Allow", false)]
        public string Allow { get; set; }

        // Authentication-Info: Header used in RFC 2069 authentication
        [SIPHeaderField("Authentication-Info", false)]
        public string AuthenticationInfo { get; set; }

        [SIPHeaderField("Call-Info", false)]
        public string CallInfo { get; set; }

        // Expires: 7200
        [SIPHeaderField("Expires", false)]
        public int Expires { get; set; }

        // Min-Expires: 60
        [SIPHeaderField("Min-Expires", false)]
        public int MinExpires { get; set; }

        [SIPHeaderField("Error-Info", false)]
        public string ErrorInfo { get; set; }

        [SIPHeaderField("Organization", false)]
        public string Organization { get; set; }

        [SIPHeaderField("Proxy-Authenticate", false)]
        public string ProxyAuthenticate { get; set; }

        [SIPHeaderField("WWW-Authenticate", false)]
        public string WWWAuthenticate { get; set; }

        // Retry-After: 18000;duration=3600 (optional seconds)
        [SIPHeaderField("Retry-After", false)]
        public int RetryAfter { get; set; }

        [SIPHeaderField("Server", false)]
        public string Server { get; set; }

        // Unsupported: foo
        [SIPHeaderField("Unsupported", false)]
        public string Unsupported { get; set; }

        // Warning: 307 isi.edu "Session parameter 'foo' not understood" 
        [SIPHeaderField("Warning", false)]
        public SIPWarning[] Warnings { get; set; }

        #endregion


        #region Helper functions

        /// <summary>
        /// Returns the message header as SIP Header string. The SIP Status will be added to the start.
        /// </summary>
        /// <returns>The SIP Header as string.</returns>
        public override string GetHeaderAsString()
        {
            StringBuilder builder = new StringBuilder();
            // Status line comes first, built from this response's SipVersion and not from
            // Status.SipVersion, e.g. "SIP/2.0 200 OK". Status must not be null here.
            builder.AppendFormat("{0} {1} {2}{3}", SipVersion, Status.StatusCode, Status.StatusText, NewLine);
            builder.Append(base.GetHeaderAsString());
            return builder.ToString();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SIPResponse"/> class.
        /// </summary>
        public SIPResponse()
        {
            SipVersion = "SIP/2.0";
            // Expires, MinExpires and RetryAfter start at -1 to mark them as not set, since 0 is a
            // valid value for these headers.
            Expires = -1;
            MinExpires = -1;
            RetryAfter = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SIPResponse"/> class.
        /// </summary>
        /// <param name="status">The status to use in this message</param>
        public SIPResponse(SIPStatus status) : this()
        {
            Status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SIPResponse"/> class.
        /// </summary>
        /// <param name="statusCode">The status code to use in this message</param>
        public SIPResponse(Constants.SIPStatusCodes statusCode) : this()
        {
            // Status text is looked up from the code, so callers need not supply it.
            Status = new SIPStatus((int) statusCode, Constants.SIPStatusText.GetText(statusCode));
        }

        #endregion

        /// <summary>
        /// Creates a Response header with message mandatory header values
        /// </summary>
        /// <param name="request">The originated SIP request message</param>
        /// <param name="status">The SIP status to use in this response</param>
        /// <returns>The initialized SIPResponse</returns>
        public static SIPResponse CreateResponse(SIPRequest request, SIPStatus status)
        {
            // To, From, Via, CSeq and RecordRoutes are assigned by reference, not copied, so a tag
            // generated below is also written into the request's To object.
            SIPResponse response = new SIPResponse
                                       {
                                           Status = status,
                                           To = request.To,
                                           From = request.From,
                                           CallID = request.CallID,
                                           Via = request.Via,
                                           CSeq = request.CSeq
                                       };
            //If the To header does not have a tag, you MUST add a tag.
            if (response.To != null && string.IsNullOrEmpty(response.To.Tag))
                response.To.GenerateTag();
            
            //Proxies must add record-route, but clients don't need to.
            response.RecordRoutes = request.RecordRoutes;
            return response;
        }

        /// <summary>
        /// Parses a SIP Response from a byte event data
        /// </summary>
        /// <param name="byteData">The data stream from which the Response should be created.</param>
        /// <returns>The SIPResponse initialized from the parsed data</returns>
        public static SIPResponse Parse(byte[] byteData)
        {
            string strHeader;
            byte [] arrBody;
            // Returns null when no header part can be found, instead of throwing.
            SplitHeaderAndBody(byteData, out strHeader, out arrBody);

            if (string.IsNullOrEmpty(strHeader))
                return null;

            return Parse(strHeader, arrBody);            
        }

        /// <summary>
        /// Parses a SIP Response from a headerstring and bodybyte array
        /// </summary>
        /// <param name="strHeader">A string containting the SIP herders to use as headerdata</param>
        /// <param name="byteBody">A byte array that contains the message body</param>
        /// <returns>The initialized SIPResponse</returns>
        public static SIPResponse Parse(string strHeader, byte[] byteBody)
        {
            // Splits only once: the first line is the status line and the rest stays one block for
            // the header parser. Leading empty lines are dropped by RemoveEmptyEntries.
            string[] strLines = strHeader.Split(new string[] {DefaultNewLine}, 2, StringSplitOptions.RemoveEmptyEntries);            
            if (strLines.Length < 1)
                return null;

            SIPResponse response = new SIPResponse();
            try
            {
                // SIPStatus.Parse throws on a bad status line; this is turned into a null result
                // so callers only need to check for null.
                response.Status = SIPStatus.Parse(strLines[0]);
            }
            catch
            {
                return null;
            }

            //Process Response
            if (strLines.Length > 1)
                response.SetHeaderFieldsFromString(strLines[1]);

            // Body is kept as given, so a null body stays null.
            response.Body = byteBody;
            return response;
        }

        /// <summary>
        /// Tests wether the byte stream contains a SIP response message
        /// </summary>
        /// <param name="byteData">The byte stream which should be tested.</param>
        /// <returns>TRUE= byte stream contains a response message; FALSE= no Response</returns>
        public static bool IsResponse(byte[] byteData)
        {
            // This instance is only a place to parse the status into; nothing from it is returned.
            SIPResponse respMessage = new SIPResponse();

            string strHeader;
            byte[] arrBody;
            SplitHeaderAndBody(byteData, out strHeader, out arrBody);

            if (string.IsNullOrEmpty(strHeader))
                return false;

            string[] strLines = strHeader.Split(new string[] {DefaultNewLine}, 2, StringSplitOptions.RemoveEmptyEntries);            
            if (strLines.Length < 1)
                return false;

            try
            {
                // Requests begin with a method name, so the "SIP" prefix tells them apart before
                // the full status parse is tried.
                if (!strLines[0].StartsWith("SIP", StringComparison.CurrentCultureIgnoreCase))
                    return false;

                respMessage.Status = SIPStatus.Parse(strLines[0]);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
