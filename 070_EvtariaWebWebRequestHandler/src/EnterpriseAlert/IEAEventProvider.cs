/*
 * A named event provider that publishes its parameter metadata and handles HTTP requests through
 * the EA proxy.
 */
namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    public interface IEAEventProvider : IWebRequestHandlerBase
    {
        EAEventProviderMetaData GetEventProviderMetaData();

        void ProcessRequest(IMessageMasterProxyEA mmProxy, System.Web.HttpContext httpContext);
    }
}
