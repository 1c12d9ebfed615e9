namespace Evtaria.Modules.Proxy
{
    /// <summary>
    /// GeneralError is negative while the specific errors count up from 1, so zero matches no
    /// member.
    /// </summary>
    public enum ProxyErrorTypes
    {
        GeneralError = -1,  // Internal error in the server while it tries to process the request, not necessarily due to a problem with the server itself (e.g. unconsistent proxy configuration)
        Unauthorized = 1,   // Authentication with the proxy failed
        Timeout = 2,        // The destination is not responding
        BadGateway = 3      // Bad Ip that maps to nothing
    }
}
