/*
 * Builds the HTTP message handlers used by Google API clients, so that their traffic goes through
 * WebProxy whenever one has been assigned.
 */
using System.Net;
using System.Net.Http;
using Google.Apis.Http;

namespace Evtaria.Modules.PushNotifications.Services.Firebase.Http
{
    /// <summary>
    /// custom <see cref="HttpClientFactory"/> client supporting a proxy.
    /// </summary>
    class HttpClientFactoryProxySupport : HttpClientFactory
    {
        public IWebProxy WebProxy { get; set; }

        protected override HttpMessageHandler CreateHandler(CreateHttpClientArgs args)
        {
            // With no proxy set, the base factory's default handler is returned unchanged, and the
            // property is read only when a handler is built.
            if (WebProxy != null)
            {
                var httpHandler = new HttpClientHandler
                {
                    Proxy = WebProxy,
                    UseProxy = true,
                };
                return httpHandler;
            }
            else
            {
                return base.CreateHandler(args);
            }
        }
    }
}
