using System;
using System.Net;

namespace Evtaria.Web
{
    /// <summary>
    /// An HTTP request that is built first and then sent with the timeout it holds.
    /// </summary>
    public abstract class CWebRequest
    {
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

        public abstract HttpWebRequest GenerateWebRequest();

        /// <summary>
        /// Sends the request and waits for the response; an HTTP error status throws a
        /// WebException that holds the response.
        /// </summary>
        public WebResponse GetResponse()
        {
            HttpWebRequest request = GenerateWebRequest();
            request.Timeout = (int)Timeout.TotalMilliseconds;
            return request.GetResponse();
        }
    }
}
