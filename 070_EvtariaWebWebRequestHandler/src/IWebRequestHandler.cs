/*
 * Defines the name and logger that every handler exposes, and the request-processing contract for
 * handlers driven by an IMessageMasterProxy.
 */
using System.Web;

using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequestHandler
{
    public interface IWebRequestHandlerBase
    {
        string Name
        {
            get;
            set;
        }

        CTraceLogger Logger
        {
            get;
            set;
        }

    }

    public interface IWebRequestHandler : IWebRequestHandlerBase
    {
        void ProcessRequest(IMessageMasterProxy mmProxy, HttpContext httpContext);
    }
}
