/*
 * Base for request managers; it holds the shared client they send requests through.
 */
namespace Evtaria.Net.Jalrolio
{
    internal class RequestManagerBase
    {
        protected readonly ApiClientBase Client;

        public RequestManagerBase(ApiClientBase client)
        {
            Client = client;
        }
    }
}
