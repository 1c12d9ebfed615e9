/*
 * Two message handlers that put credentials on every outgoing request: one sets a bearer
 * Authorization header from a token, and the other adds an X-S4-Api-Key header. Each creates its
 * own HttpClientHandler as the inner handler, so it can be passed straight to an HttpClient, as
 * the API-key factory does.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Net.Jalrolio
{
    public class ApiClientHttpHandlerAccessToken : DelegatingHandler
    {
        protected string Token { get; }

        public ApiClientHttpHandlerAccessToken(string token)
        {
            Token = token;
            // A DelegatingHandler with no inner handler cannot forward the request, so sending
            // would fail.
            InnerHandler = new HttpClientHandler();
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("bearer", Token);
            cancellationToken.ThrowIfCancellationRequested();

            return await base.SendAsync(request, cancellationToken);
        }
    }

    public class ApiClientHttpHandlerApiKey : DelegatingHandler
    {
        protected string ApiKey { get; }

        public ApiClientHttpHandlerApiKey(string apiKey)
        {
            ApiKey = apiKey;
            InnerHandler = new HttpClientHandler();
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Add("X-S4-Api-Key", ApiKey);
            cancellationToken.ThrowIfCancellationRequested();

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
