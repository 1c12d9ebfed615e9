using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Web;

namespace Evtaria.Web
{
    /// <summary>
    /// Builds an HTTP GET request whose parameters are appended to the URL's query string.
    /// </summary>
    public class CGetWebRequest : CWebRequest
    {
        private readonly string m_strUrl;
        private readonly List<string> m_parameters = new List<string>();

        public CGetWebRequest(string strUrl)
        {
            m_strUrl = strUrl;
        }

        /// <summary>
        /// With bUrlEncode the names and values are URL-encoded; without it they are taken as
        /// already encoded.
        /// </summary>
        public void AddParameters(NameValueCollection parameters, bool bUrlEncode)
        {
            foreach (string strName in parameters.AllKeys)
            {
                foreach (string strValue in parameters.GetValues(strName) ?? new string[] { "" })
                {
                    m_parameters.Add(bUrlEncode ? HttpUtility.UrlEncode(strName) + "=" + HttpUtility.UrlEncode(strValue) : strName + "=" + strValue);
                }
            }
        }

        public override HttpWebRequest GenerateWebRequest()
        {
            string strUrl = m_strUrl;
            if (m_parameters.Count > 0)
            {
                strUrl += (strUrl.IndexOf('?') > 0 ? "&" : "?") + string.Join("&", m_parameters.ToArray());
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
            request.Method = "GET";
            return request;
        }
    }
}
