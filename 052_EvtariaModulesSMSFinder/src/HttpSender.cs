/*
 * Wraps an XML message so its header attributes and body can be read and written as typed
 * properties. It also sends outgoing requests, either as an HTTP GET through HttpWebRequest or as
 * a single raw line over TCP. Both request paths fill an HttpRequestResponse and store any
 * exception in it instead of throwing, so callers must inspect InternalException and StatusCode.
 * Message reads every value from the wrapped CXMLMessage on each access. UseDefaultValuesForNull
 * decides whether missing or unparsable values come back as null or as fixed defaults.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Net;
using System.Text;
using System.Threading;
using Evtaria.Common;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Common.Logging;
using Evtaria.Xml;
using System.Web;
using System.Net.Sockets;

namespace Evtaria.Modules.SMSFinder
{
    #region -- Messaging --

    /// <summary>
    /// Every property reads or writes the wrapped CXMLMessage directly, so nothing is cached and
    /// changes appear in the XML at once.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// When true, getters return defaults instead of null: an empty string for text, -1 for the
        /// integer properties that go through GetIntValue, and 0 for MessageOptions.
        /// </summary>
        public bool UseDefaultValuesForNull { get; set; }

        public CXMLMessage XMLMessage { get; private set; }

        public int? MessageOptions
        {
            get
            {
                int nValue;
                // A missing attribute and a non-numeric one both land here; the default for this
                // property is 0, not the -1 used by GetIntValue.
                if (!int.TryParse(XMLMessage.GetNodeValue("mm_message/mm_header/@msg_options"), out nValue))
                {
                    if (UseDefaultValuesForNull)
                        return 0;
                    return null;
                }

                return nValue;
            }
            set
            {
                // Nullable ToString gives an empty string when there is no value, so assigning
                // null writes an empty attribute, which the getter then treats as unparsable.
                XMLMessage.PutNode("mm_message/mm_header/@msg_options", value.ToString());
            }
        }

        public bool DeliveryNotification
        {
            get
            {
                // If MessageOptions is null, the lifted & yields null and the comparison is false,
                // so a message without options reports no notification.
                if ((MessageOptions & (int) XMLMessageOptions.NOTIFICATION) == (int) XMLMessageOptions.NOTIFICATION)
                {
                    return true;
                }
                else return false;
            }
            set
            {
                // Sets or clears only the notification bit; the other options stay.
                int nValue = MessageOptions ?? 0;
                if (value)
                    nValue |= (int)XMLMessageOptions.NOTIFICATION;
                else
                    nValue &= ~(int)XMLMessageOptions.NOTIFICATION;
                // Writing back goes through MessageOptions, so a missing attribute is created,
                // starting from 0 plus the notification bit.
                MessageOptions = nValue;
            }
        }

        public bool MessageOptionsSet
        {
            get
            {
                // Only checks that the attribute yields a value; a present but non-numeric value
                // still counts as set, even though MessageOptions reads it as missing.
                return XMLMessage.GetNodeValue("mm_message/mm_header/@msg_options") != null;
            }
        }

        public string From
        {
            // GetString turns a missing value into an empty string only when
            // UseDefaultValuesForNull is on; the same holds for To, StringReference and Body.
            get { return GetString(XMLMessage.GetNodeValue("mm_message/mm_header/@from")); }
            set { XMLMessage.PutNode("mm_message/mm_header/@from", value); }
        }

        public string To
        {
            get { return GetString(XMLMessage.GetNodeValue("mm_message/mm_header/@to")); }
            set { XMLMessage.PutNode("mm_message/mm_header/@to", value); }
        }

        public string StringReference
        {
            get { return GetString(XMLMessage.GetNodeValue("mm_message/mm_header/@strref")); }
            set { XMLMessage.PutNode("mm_message/mm_header/@strref", value); }
        }

        public string Body
        {
            get { return GetString(XMLMessage.GetNodeValue("mm_message/mm_body")); }
            set { XMLMessage.PutNode("mm_message/mm_body", value); }
        }

        public int? Index
        {
            get { return GetIntValue("mm_message/mm_header/@index"); }
            // As with MessageOptions, a null Index is written as an empty attribute, which
            // GetIntValue later reads as null or -1.
            set { XMLMessage.PutNode("mm_message/mm_header/@index", value.ToString()); }
        }

        public int? SessionId
        {
            get { return GetIntValue("mm_message/mm_header/@sessionid"); }
            set { XMLMessage.PutNode("mm_message/mm_header/@sessionid", value.ToString()); }
        }

        public DateTime? TimeStamp
        {
            get
            {
                string strTimeStamp = XMLMessage.GetNodeValue("mm_message/mm_header/@timestamp");
                // An absent or empty attribute means no timestamp; any other text goes to
                // DateTime.Parse, which throws on text it cannot parse instead of returning null.
                if (string.IsNullOrEmpty(strTimeStamp))
                    return null;
                else return DateTime.Parse(strTimeStamp);
            }
            set
            {
                // Clearing removes the attribute entirely rather than writing an empty one, unlike
                // the integer setters.
                if (value == null)
                {
                    if (XMLMessage.HasNode("mm_message/mm_header/@timestamp"))
                        XMLMessage.RemoveNode("mm_message/mm_header/@timestamp");
                }
                else
                {
                    XMLMessage.PutNode("mm_message/mm_header/@timestamp", value.Value);
                }
            }
        }


        public int? ResponsePriority
        {
            get { return GetIntValue("mm_message/mm_header/@response_priority"); }
            set { XMLMessage.PutNode("mm_message/mm_header/@response_priority", value.ToString()); }
        }

        /// <summary>
        /// The message is held by reference, so property setters change the caller's CXMLMessage.
        /// </summary>
        public Message(CXMLMessage message)
        {
            XMLMessage = message;
        }

        /// <summary>
        /// If the internal value is null and UseDefaultValuesForNull return empty string. If not return the input nullable value
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private string GetString(string strValue)
        {
            // An empty string in the XML is returned unchanged; only null is replaced.
            if (UseDefaultValuesForNull && strValue == null)
            {
                return string.Empty;
            }
            else return strValue;
        }

        private int? GetIntValue(string strPath)
        {
            // A missing node and unparsable text are treated alike. For example, an index
            // attribute of "abc" yields -1 with defaults on and null with them off.
            if (!XMLMessage.HasNode(strPath))
            {
                if (UseDefaultValuesForNull)
                    return -1;
                else return null;
            }

            int iTemp;
            if (int.TryParse(XMLMessage.GetNodeValue(strPath), out iTemp))
                return iTemp;
            else
            {
                if (UseDefaultValuesForNull)
                    return -1;
                else return null;
            }
        }
    }

    public class HttpRequestResponse
    {
        public System.Net.HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public string Response { get; set; }
        public Exception InternalException { get; set; }

        /// <summary>
        /// Gathers every field of the result into one text for the debug log; InternalException is
        /// expanded through ExceptionHelper when present.
        /// </summary>
        public string GetDebugString()
        {
            StringBuilder sb = new StringBuilder();
            // Both the numeric and the named form are written, so a status that has no name, such
            // as 0 when a request failed before any response, still shows up readably.
            sb.AppendFormat("StatusCode (int): {0}", (int)this.StatusCode);
            sb.AppendFormat("StatusCode: {0}", this.StatusCode);
            sb.AppendFormat("StatusDescription: {0}", this.StatusDescription == null ? "" : this.StatusDescription);
            sb.AppendFormat("Response: {0}", this.Response);
            if (this.InternalException != null)
            {
                sb.AppendFormat("Exception: {0}", ExceptionHelper.GetExceptionAsText(this.InternalException));
            }
            else sb.AppendLine("No exception reported.");

            return sb.ToString();
        }
    }

    #endregion -- Messaging --

    /// <summary>
    /// A class to deal with HTTP senders
    /// </summary>
    /// <typeparam name="TypeModule"></typeparam>
    /// <typeparam name="TypeSubService"></typeparam>
    public class HttpSender<TypeModule, TypeSubService> : ServiceClassBase<TypeModule, TypeSubService>
        where TypeModule : MainModule
        where TypeSubService : SubService
    {
        /// <summary>
        /// The encoding used by the one-argument EncodeUrl overload; nothing in this class changes
        /// it after construction.
        /// </summary>
        private UrlEncodeMethod m_urlEncodeMethod = UrlEncodeMethod.EscapeDataString;

        public HttpSender(TypeSubService subService) : base(subService)
        {
        }

        /// <summary>
        /// Encodes each character on its own according to its range, so the result mixes encodings.
        /// ASCII goes through Uri.EscapeDataString: 'a' stays "a" and a space becomes "%20".
        /// Characters 128–255 become bytes via Encoding.Default, the system ANSI code page, and are
        /// then percent-encoded; on a Windows-1252 system 'é' becomes "%e9". Characters above 255
        /// use HttpUtility.UrlEncode with its UTF-8 default, so '€' becomes "%e2%82%ac".
        /// </summary>
        protected string EncodedMessageText(string strMsg)
        {
            StringBuilder sb = new StringBuilder();

            string strIn = strMsg;
            // strMsg must not be null, or reading Length throws.
            for (int i = 0; i < strIn.Length; i++)
            {
                char cCurrent = strIn[i];
                if (cCurrent < 128)
                {
                    sb.Append(Uri.EscapeDataString(cCurrent.ToString()));
                }
                else if (cCurrent < 256)
                {
                    sb.Append(HttpUtility.UrlEncode(Encoding.Default.GetBytes(cCurrent.ToString())));
                }
                else
                {
                    sb.Append(HttpUtility.UrlEncode(cCurrent.ToString()));
                }
            }

            return sb.ToString();
        }

        protected string EncodeUrl(string strEncodeString)
        {
            return EncodeUrl(m_urlEncodeMethod, strEncodeString);
        }

        /// <summary>
        /// Any value outside the four listed methods returns the input unencoded. EscapeDataString
        /// also escapes reserved characters such as "/" and "?", which EscapeUriString and
        /// UrlPathEncode leave alone. HttpUtility.UrlEncode turns spaces into "+" rather than
        /// "%20".
        /// </summary>
        protected string EncodeUrl(UrlEncodeMethod encodeMethod, string strEncodeString)
        {
            switch (encodeMethod)
            {
                case UrlEncodeMethod.UrlEncode:
                    {
                        return HttpUtility.UrlEncode(strEncodeString);
                    }
                case UrlEncodeMethod.UrlPathEncode:
                    {
                        return HttpUtility.UrlPathEncode(strEncodeString);
                    }
                case UrlEncodeMethod.EscapeDataString:
                    {
                        return Uri.EscapeDataString(strEncodeString);
                    }
                case UrlEncodeMethod.EscapeUriString:
                    {
                        return Uri.EscapeUriString(strEncodeString);
                    }
                default:
                    {
                        return strEncodeString;
                    }
            }
        }

        /// <summary>
        /// Make a request via GET
        /// </summary>
        /// <param name="strRequest"></param>
        /// <returns></returns>
        public HttpRequestResponse MakeGetRequest(string strRequest, string strUnencodedRequest)
        {
            // strRequest must already be encoded and is what gets sent; strUnencodedRequest is
            // used only for the log line.
            HttpRequestResponse httpRequestResponse = new HttpRequestResponse();
            try
            {
                System.Net.HttpWebRequest req = System.Net.WebRequest.Create(strRequest) as System.Net.HttpWebRequest;
                req.Method = "GET";
                // The timeout is in milliseconds, so the request may take up to 30 seconds before
                // a WebException ends it.
                req.Timeout = 30000;

                LogDebugFormat("Making request: {0}", strUnencodedRequest);

                // GetResponse throws a WebException for error statuses such as 404 or 500. Those
                // cases therefore reach the catch block, and StatusCode keeps its default of 0
                // instead of the server's code.
                using (System.Net.HttpWebResponse resp = req.GetResponse() as System.Net.HttpWebResponse)
                {
                    using (var responseStream = resp.GetResponseStream())
                    {
                        httpRequestResponse.StatusCode = resp.StatusCode;
                        httpRequestResponse.StatusDescription = resp.StatusDescription;

                        using (var sr = new System.IO.StreamReader(responseStream))
                        {
                            string strResultData = sr.ReadToEnd();
                            httpRequestResponse.Response = strResultData;
                        }

                    }

                    LogDebugFormat("Response details: {0}", httpRequestResponse.GetDebugString().Trim());
                }
            }
            catch (Exception e)
            {
                // Errors are returned rather than thrown; callers must check InternalException to
                // tell a failure from an empty response.
                httpRequestResponse.InternalException = e;

                LogErrorFormat("Error in GET request: {0}", e);
            }

            return httpRequestResponse;
        }

        public bool TestConnection(string strAddress, int iPort)
        {
            try
            {
                // A successful Connect is the whole test; the client is closed right afterwards
                // without sending anything.
                using (TcpClient client = new TcpClient())
                {
                    client.SendTimeout = 15 * 1000;
                    client.ReceiveTimeout = 15 * 1000; 
                    client.Connect(strAddress, iPort);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a refused connection or an unresolvable host, is logged and
                // reported as false.
                Logger.LogErrorFormat("Error testing send connection: {0}", ExceptionHelper.GetExceptionAsText(ex));
                return false;
            }
        }

        /// <summary>
        /// Make a request via GET
        /// </summary>
        /// <param name="strRequest"></param>
        /// <returns></returns>
        public HttpRequestResponse MakeGetRequest(string strAddress, int iPort, string strContent)
        {
            // Sends strContent as one CRLF-terminated ASCII line over a plain TCP connection and
            // reads back a single reply; no HTTP request line or headers are added.
            HttpRequestResponse result = new HttpRequestResponse();
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.SendTimeout = 30 * 1000;
                    client.ReceiveTimeout = 30 * 1000;
                    client.Connect(strAddress, iPort);

                    var networkStream = client.GetStream();

                    strContent = strContent + "\r\n";
                    // Encoding.ASCII replaces any character above 127 with '?', so non-ASCII text
                    // in strContent does not arrive as written.
                    byte[] contentBuffer = Encoding.ASCII.GetBytes(strContent);

                    networkStream.Write(contentBuffer, 0, contentBuffer.Length);
                    var buffer = new Byte[client.ReceiveBufferSize];
                    // Only the bytes returned by this single Read are kept, at most
                    // ReceiveBufferSize of them; Read returns 0 once the peer has closed the
                    // connection without sending.
                    var bufferLength = networkStream.Read(buffer, 0, client.ReceiveBufferSize);
                    if(bufferLength > 0)
                    {
                        var actionResult = Encoding.ASCII.GetString(buffer, 0, bufferLength);
                        // These status codes are set here rather than received: OK means some
                        // reply bytes arrived, and NoContent means the connection closed with
                        // none.
                        result.StatusCode = HttpStatusCode.OK;
                        result.Response = actionResult;
                    }
                    else
                    {
                        result.StatusCode = HttpStatusCode.NoContent;
                    }
                }

                // Reached only when no exception occurred; failures are logged in the catch block
                // instead.
                LogDebugFormat("Response details: {0}", result.GetDebugString().Trim());
            }
            catch (Exception e)
            {
                result.InternalException = e;

                LogErrorFormat("Error in GET request: {0}", e);
            }
            return result;
        }

    }
}
