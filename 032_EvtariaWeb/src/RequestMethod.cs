/*
 * Explicit values fix GET at 0 and POST at 1, whatever the member order.
 */
namespace Evtaria.Web
{
    public enum RequestMethod
    {
        GET = 0,
        POST = 1
    }
}
