/*
 * Enumerates HTTP request methods, with member names spelled as the standard verbs.
 */
namespace Evtaria.Net
{
    public enum RequestMethods
    {
        GET,
        HEAD,
        POST,
        PUT,
        DELETE,
        TRACE,
        CONNECT
    }
}
