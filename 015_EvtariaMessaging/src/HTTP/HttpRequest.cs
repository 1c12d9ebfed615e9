/*
 * Parses a raw HTTP request from bytes into a request line, headers and a body, keeps the headers
 * in a MimeMessage, and can write the request back out or build simple text replies. Parse creates
 * that MimeMessage, so it must be called before any other member, the TextEncoding and NewLine
 * properties included. Header lookups try the name as given, then fall back to a case-insensitive
 * match. Host and port come from the Host header or the request target, with defaults of 80 and
 * 443.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace Evtaria.Messaging.HTTP
{
    public class HttpRequest
    {
        /// <summary>
        /// Assigned only in Parse; before that every member that reads it throws
        /// NullReferenceException.
        /// </summary>
        private Evtaria.Messaging.Mime.MimeMessage Mime { get; set; }

        public string RequestLine { get; private set; }
        public string Method { get; private set; }
        public string HttpVersion { get; private set; }
        public string Target { get; private set; }
        public byte[] Content { get; private set; }
        public Encoding TextEncoding
        {
            get 
            {
                return Mime.HeaderTextEncoding;
            }
            set
            {
                Mime.HeaderTextEncoding = value;
            }
        }
        public string NewLine
        {
            get
            {
                return Mime.NewLine;
            }
            set
            {
                Mime.NewLine = value;
            }
        }

        public void Parse(byte[] byteMessage)
        {
            Mime = new Evtaria.Messaging.Mime.MimeMessage();
            // Mime was just recreated, so the separator uses the new MimeMessage's default
            // encoding and newline, not values set before Parse.
            var doubleNewLine = TextEncoding.GetBytes(NewLine + NewLine);
            var headerEnd = Evtaria.Messaging.Mime.MimeMessage.IndexOfBinary(byteMessage, doubleNewLine, 0);
            // headerEnd is the byte offset of the blank line. When it is 0 (the message starts
            // with a blank line) or the line is not found, the else branch runs.
            if (headerEnd > 0)
            {
                // With a limit of 2, the first part is the request line and the second holds every
                // header line as one string. If the header has no NewLine at all, there is one
                // part and no header lines are set.
                var header = TextEncoding.GetString(byteMessage, 0, headerEnd).Split(new string[] { NewLine }, 2, StringSplitOptions.None);
                ParseRequestLine(header[0]);
                if (header.Length > 1)
                    Mime.SetHeadersFromString(header[1]);

                // Example with CRLF: a blank line at offset 120 puts the body at 124, and the body
                // runs to the end of byteMessage.
                headerEnd += doubleNewLine.Length;
                var msgLenght = byteMessage.Length - headerEnd;
                Content = new byte[msgLenght];
                Array.Copy(byteMessage, headerEnd, Content, 0, msgLenght);
            }
            else //malformed message (no body)
            {
                // Treats the whole message as request line plus headers; this needs at least one
                // NewLine, because header[1] is read without a length check.
                var header = Mime.HeaderTextEncoding.GetString(byteMessage).Split(new string[] { NewLine }, 2, StringSplitOptions.None);
                ParseRequestLine(header[0]);
                Mime.SetHeadersFromString(header[1]);

                Content = null;
            }
        }

        private void ParseRequestLine(string requestLine)
        {
            RequestLine = requestLine;
            var reqLn = requestLine.Split(' ');
            // Needs exactly three space-separated tokens, so "GET /a b HTTP/1.1" or a double space
            // fails with 400.
            if (reqLn.Length != 3)
            {
                throw new HttpException((int)System.Net.HttpStatusCode.BadRequest, "Invalid Request Line");
            }
            Method = reqLn[0];
            Target = reqLn[1];
            HttpVersion = reqLn[2];
        }
        

        public string GetHeaderValue(string name)
        {
            var ret = Mime.GetHeaderValue(name);
            if (ret != null)
                return ret;

            // The fallback compares with the current culture ignoring case and takes the first
            // matching name.
            var hName = Mime.GetHeaderNames().FirstOrDefault(h => h.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            if (string.IsNullOrEmpty(hName))
                return null;

            return Mime.GetHeaderValue(hName);
        }

        public List<string> GetHeaderNames()
        {
            return Mime.GetHeaderNames();
        }

        public bool RemoveHeader(string name)
        {
            if (Mime.RemoveHeader(name))
                return true;

            var hName = Mime.GetHeaderNames().FirstOrDefault(h => h.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            if (string.IsNullOrEmpty(hName))
                return false;

            return Mime.RemoveHeader(hName);
        }

        /// <summary>
        /// Only RequestLine changes; Method, Target and HttpVersion keep their parsed values, while
        /// ToBytes writes RequestLine.
        /// </summary>
        public void SetRequestLine(string method, string target, string httpVersion)
        {
            RequestLine = method + " " + target + " " + httpVersion;
        }

        public string GetRequestPath()
        {
            if (Target == null)
                return null;

            Uri reqUrl;
            if (Uri.TryCreate(Target, UriKind.Absolute, out reqUrl))
            {
                return reqUrl.PathAndQuery + reqUrl.Fragment;
            }
            else
            {
                // For targets that are not absolute URIs, the path search starts after "://" or
                // the first ':', so "host:8080/x" gives "/x" and "host:443" gives "/".
                var idx = Target.IndexOf("://");
                if (idx > 0)
                {
                    idx += 3;
                }
                else
                {
                    idx = Target.IndexOf(":");
                    if (idx > 0)
                    {
                        idx += 1;
                    }
                    else
                        idx = 0;
                }
                var pathStart = Target.IndexOf("/", idx);
                if (pathStart >= 0)
                    return Target.Substring(pathStart);
                return "/";
            }

        }

        /// <summary>
        /// Tries three sources in turn: the Host header, then Target as an absolute URI, then
        /// Target split at its first ':'. Each step fills only what is still missing, and a port
        /// below 1 counts as missing.
        /// </summary>
        public bool TryGetTargetHostAndPort(out string host, out int port)
        {
            port = 0;
            host = GetHeaderValue("Host");
            if (!string.IsNullOrEmpty(host))
            {
                // Example: a Host of "example.com:8443" gives "example.com" and 8443; a port that
                // is not a number leaves port at 0.
                var parts = host.Split(new char[] { ':' }, 2);
                if (parts.Length > 1)
                {
                    host = parts[0];

                    int.TryParse(parts[1], out port);
                }
            }
            if (string.IsNullOrEmpty(host) || port < 1)
            {
                Uri reqUrl;
                if (Uri.TryCreate(Target, UriKind.Absolute, out reqUrl))
                {
                    if (string.IsNullOrEmpty(host))
                        host = reqUrl.Host;
                    if (port < 1)
                        port = reqUrl.Port;
                }
            }
            if (string.IsNullOrEmpty(host) || port < 1)
            {
                // Example: "example.com:8080/x" splits into "example.com" and "8080/x", and the
                // digits before '/' become the port.
                var parts = Target.Split(new char[] { ':' }, 2);

                if (parts.Length > 1 && port < 1)
                {
                    var portIdx = parts[1].IndexOf("/");
                    if (portIdx > 0)
                    {
                        int.TryParse(parts[1].Substring(0, portIdx), out port);
                    }
                    else
                    {
                        int.TryParse(parts[1], out port);
                    }
                }
                if (string.IsNullOrEmpty(host))
                {
                    host = parts[0];

                    var hostIdx = host.LastIndexOf("/");
                    if (hostIdx > 0)
                    {
                        host = host.Substring(hostIdx + 1);
                    }
                }
            }

            if (string.IsNullOrEmpty(host))
                return false;

            // With no port found, the default is 443 when Target starts with "https:" and 80
            // otherwise, so a Host "example.com" with Target "/index" gives example.com:80.
            if (port < 1)
                port = Target.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? 443 : 80;
            return true;
        }

        /// <summary>
        /// Writes the request line, a newline, the header string, a newline, the body and a final
        /// newline. Content must not be null, which excludes a request parsed without a blank line.
        /// </summary>
        public byte[] ToBytes()
        {
            var nl = Mime.HeaderTextEncoding.GetBytes(Mime.NewLine);

            var str = new MemoryStream();
            var startLine = Mime.HeaderTextEncoding.GetBytes(RequestLine);
            str.Write(startLine, 0, startLine.Length);
            str.Write(nl, 0, nl.Length);

            var header = Mime.HeaderTextEncoding.GetBytes(Mime.GetHeadersAsString());
            str.Write(header, 0, header.Length);
            str.Write(nl, 0, nl.Length);
            str.Write(Content, 0, Content.Length);
            str.Write(nl, 0, nl.Length);
            return str.ToArray();
        }

        /// <summary>
        /// Example with HttpVersion "HTTP/1.1" and CRLF: NotFound, "Not Found" and an empty message
        /// give "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n".
        /// </summary>
        public string CreateTextResponse(HttpStatusCode statusCode, string statusReason, string message, params string[] headers)
        {
            var str = new StringBuilder(HttpVersion + " " + (int)statusCode + " " + statusReason + NewLine);
            foreach (var header in headers)
            {
                str.Append(header).Append(NewLine);
            }
            if (string.IsNullOrEmpty(message))
            {
                str.Append("Content-Length: " + 0).Append(NewLine).Append(NewLine);
            }
            else
            {
                str.Append("Content-Type: " + "text/plain").Append(NewLine);
                // Content-Length is the character count of message, which equals the byte count
                // only when every character encodes to one byte in TextEncoding.
                str.Append("Content-Length: " + message.Length).Append(NewLine).Append(NewLine);
                str.Append(message).Append(NewLine);
            }
            return str.ToString();
        }

        public byte[] CreateTextResponseBytes(HttpStatusCode statusCode, string statusReason, string message, params string[] headers)
        {
            // Encodes the reply with the header encoding taken from the parsed request.
            return TextEncoding.GetBytes(CreateTextResponse(statusCode, statusReason, message, headers));
        }
    }

}
