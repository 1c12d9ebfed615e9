using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Evtaria.Web
{
    /// <summary>
    /// Builds an HTTP POST request from parameters and files, sent URL-encoded or as
    /// multipart/form-data, from MIME parts, sent as multipart/mixed or related, or from raw
    /// content.
    /// </summary>
    public class CPostWebRequest : CWebRequest
    {
        /// <summary>
        /// The content types a post request is sent with. They are compared with the start of a
        /// request's Content-Type header, so they hold no parameters.
        /// </summary>
        public static class ContentTypes
        {
            public const string URLENCODED = "application/x-www-form-urlencoded";
            public const string MULTIPART_FORMDATA = "multipart/form-data";
            public const string MULTIPART_MIXED = "multipart/mixed";
            public const string MULTIPART_RELATED = "multipart/related";
        }

        private readonly string m_strUrl;
        private readonly string m_strContentType;
        private readonly string m_strBoundary = "----------" + Guid.NewGuid().ToString("N");
        private readonly string m_strPartsContentType;
        private readonly MemoryStream m_content = new MemoryStream();
        private readonly List<KeyValuePair<string, string>> m_parameters = new List<KeyValuePair<string, string>>();
        private readonly MemoryStream m_files = new MemoryStream();

        public CPostWebRequest(string strUrl, string strContentType)
        {
            m_strUrl = strUrl;
            m_strContentType = strContentType;
        }

        /// <summary>
        /// A multipart/mixed or related request whose parts are split by strBoundary; the first
        /// part's type is strPartsContentType.
        /// </summary>
        public CPostWebRequest(string strUrl, string strContentType, string strBoundary, string strPartsContentType)
            : this(strUrl, strContentType)
        {
            m_strBoundary = strBoundary;
            m_strPartsContentType = strPartsContentType;
        }

        public void AddParameter(string strName, string strValue)
        {
            m_parameters.Add(new KeyValuePair<string, string>(strName, strValue ?? ""));
        }

        /// <summary>
        /// Without bUrlEncode the values are taken as already URL-encoded and decoded first.
        /// </summary>
        public void AddParameters(NameValueCollection parameters, bool bUrlEncode)
        {
            foreach (string strName in parameters.AllKeys)
            {
                foreach (string strValue in parameters.GetValues(strName) ?? new string[] { "" })
                    AddParameter(strName, bUrlEncode ? strValue : HttpUtility.UrlDecode(strValue));
            }
        }

        /// <summary>
        /// Raw content, sent before the parameters and parts.
        /// </summary>
        public void AddAsciiPostContent(string strContent)
        {
            WriteAscii(m_content, strContent);
        }

        public void AddMimePart(string strHeader, string strBody, Encoding encoding)
        {
            WriteAscii(m_files, "--" + m_strBoundary + "\r\n" + strHeader + "\r\n\r\n");
            byte[] body = encoding.GetBytes(strBody);
            m_files.Write(body, 0, body.Length);
            WriteAscii(m_files, "\r\n");
        }

        public void AddFileParameter(string strName, string strFileName, string strContentType, string strContent)
        {
            AddFileParameter(strName, strFileName, strContentType, Encoding.UTF8.GetBytes(strContent ?? ""));
        }

        /// <summary>
        /// Adds a file part; files are sent in multipart/form-data requests only.
        /// </summary>
        public void AddFileParameter(string strName, string strFileName, string strContentType, byte[] content)
        {
            string strHeader = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                m_strBoundary, strName, strFileName, strContentType);
            WriteAscii(m_files, strHeader);
            m_files.Write(content, 0, content.Length);
            WriteAscii(m_files, "\r\n");
        }

        /// <summary>
        /// Creates the request with its body written.
        /// </summary>
        public override HttpWebRequest GenerateWebRequest()
        {
            byte[] body = GetBody();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_strUrl);
            request.Method = "POST";
            request.ContentType = m_strContentType == ContentTypes.MULTIPART_FORMDATA
                ? m_strContentType + "; boundary=" + m_strBoundary
                : m_strContentType;
            if (m_strContentType == ContentTypes.MULTIPART_MIXED || m_strContentType == ContentTypes.MULTIPART_RELATED)
                request.ContentType = m_strContentType + "; type=\"" + m_strPartsContentType + "\"; boundary=\"" + m_strBoundary + "\"";
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            return request;
        }

        private byte[] GetBody()
        {
            MemoryStream body = new MemoryStream();
            m_content.WriteTo(body);
            if (m_strContentType == ContentTypes.MULTIPART_MIXED || m_strContentType == ContentTypes.MULTIPART_RELATED)
            {
                m_files.WriteTo(body);
                WriteAscii(body, "--" + m_strBoundary + "--\r\n");
                return body.ToArray();
            }
            if (m_strContentType != ContentTypes.MULTIPART_FORMDATA)
            {
                if (m_parameters.Count == 0)
                    return body.ToArray();
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> parameter in m_parameters)
                    pairs.Add(HttpUtility.UrlEncode(parameter.Key) + "=" + HttpUtility.UrlEncode(parameter.Value));
                WriteAscii(body, string.Join("&", pairs.ToArray()));
                return body.ToArray();
            }
            foreach (KeyValuePair<string, string> parameter in m_parameters)
            {
                WriteAscii(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n", m_strBoundary, parameter.Key));
                byte[] value = Encoding.UTF8.GetBytes(parameter.Value);
                body.Write(value, 0, value.Length);
                WriteAscii(body, "\r\n");
            }
            m_files.WriteTo(body);
            WriteAscii(body, "--" + m_strBoundary + "--\r\n");
            return body.ToArray();
        }

        private static void WriteAscii(Stream stream, string strText)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(strText);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
