using System.Web;

namespace Evtaria.Web.WebRequestHandler
{
    /// <summary>
    /// Implemented by classes which can handle specific web requests like SOAP messages, REST requests or SOAP faults.
    /// </summary>
    public interface IHttpRequestMatcher
    {
        /// <summary>
        /// Used to test whether this object takes the request, before any processing starts.
        /// </summary>
        bool CanHandleRequest(HttpContext httpContext);
    }
}
