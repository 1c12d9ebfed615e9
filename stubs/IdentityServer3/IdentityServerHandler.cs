// Stands in for IdentityServer3's hosting (the sign-in service the mobile client API hosted; its
// OWIN host is not served): a plain stand-in as two Web API message handlers. The token endpoint
// signs a user in with the resource owner password grant through the user service and answers an
// access token, kept in memory for its lifetime; the bearer token handler gives a request that
// carries such a token the token's subject as its principal.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services.Default;

namespace IdentityServer3.Core.Configuration
{
    public class IdentityServerOptions
    {
        public IEnumerable<Scope> Scopes { get; set; }
        public UserServiceBase UserService { get; set; }
        /// <summary>Seconds an access token is valid.</summary>
        public int AccessTokenLifetime { get; set; } = 3600;
        public bool RequireSsl { get; set; } = true;
    }

    /// <summary>
    /// The token endpoint (POST .../connect/token, form fields grant_type=password, username,
    /// password and scope), to be the handler of its route.
    /// </summary>
    public class IdentityServerHandler : HttpMessageHandler
    {
        private readonly ConcurrentDictionary<string, Tuple<ClaimsPrincipal, DateTime>> m_dictTokens = new ConcurrentDictionary<string, Tuple<ClaimsPrincipal, DateTime>>();

        public IdentityServerHandler(IdentityServerOptions options)
        {
            Options = options;
        }

        public IdentityServerOptions Options { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (Options.RequireSsl && request.RequestUri.Scheme != Uri.UriSchemeHttps)
                return Error(request, HttpStatusCode.Forbidden, "https_required");
            if (request.Method != HttpMethod.Post || !request.RequestUri.AbsolutePath.EndsWith("/connect/token", StringComparison.OrdinalIgnoreCase))
                return request.CreateResponse(HttpStatusCode.NotFound);

            var form = await request.Content.ReadAsFormDataAsync(cancellationToken);
            if (form["grant_type"] != "password")
                return Error(request, HttpStatusCode.BadRequest, "unsupported_grant_type");
            string[] aScopes = (form["scope"] ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (aScopes.Any(strScope => !Options.Scopes.Any(scope => scope.Name == strScope)))
                return Error(request, HttpStatusCode.BadRequest, "invalid_scope");

            var signIn = new LocalAuthenticationContext { UserName = form["username"], Password = form["password"] };
            await Options.UserService.AuthenticateLocalAsync(signIn);
            if (signIn.AuthenticateResult == null)
                return Error(request, HttpStatusCode.BadRequest, "invalid_grant");
            var active = new IsActiveContext { Subject = signIn.AuthenticateResult.User };
            await Options.UserService.IsActiveAsync(active);
            if (!active.IsActive)
                return Error(request, HttpStatusCode.BadRequest, "invalid_grant");

            string strToken = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            m_dictTokens[strToken] = Tuple.Create(signIn.AuthenticateResult.User, DateTime.UtcNow.AddSeconds(Options.AccessTokenLifetime));
            return Json(request, HttpStatusCode.OK, string.Format("{{\"access_token\":\"{0}\",\"expires_in\":{1},\"token_type\":\"Bearer\"}}", strToken, Options.AccessTokenLifetime));
        }

        /// <summary>
        /// The subject the access token was issued to, as a bearer identity, or null for a token
        /// that is unknown or expired.
        /// </summary>
        public ClaimsPrincipal ValidateAccessToken(string strToken)
        {
            Tuple<ClaimsPrincipal, DateTime> token;
            if (strToken == null || !m_dictTokens.TryGetValue(strToken, out token) || token.Item2 < DateTime.UtcNow)
                return null;
            return new ClaimsPrincipal(new ClaimsIdentity(token.Item1.Claims, "Bearer", "name", "role"));
        }

        private static HttpResponseMessage Error(HttpRequestMessage request, HttpStatusCode status, string strError)
        {
            return Json(request, status, string.Format("{{\"error\":\"{0}\"}}", strError));
        }

        private static HttpResponseMessage Json(HttpRequestMessage request, HttpStatusCode status, string strJson)
        {
            return new HttpResponseMessage(status) { RequestMessage = request, Content = new StringContent(strJson, Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>
    /// Validates "Authorization: Bearer TOKEN" against the token endpoint's tokens; a valid
    /// token's subject becomes the request's principal.
    /// </summary>
    public class BearerTokenHandler : DelegatingHandler
    {
        private readonly IdentityServerHandler m_IdentityServer;

        public BearerTokenHandler(IdentityServerHandler identityServer)
        {
            m_IdentityServer = identityServer;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var authorization = request.Headers.Authorization;
            if (authorization != null && "Bearer".Equals(authorization.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                ClaimsPrincipal principal = m_IdentityServer.ValidateAccessToken(authorization.Parameter);
                if (principal != null)
                    request.GetRequestContext().Principal = principal;
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
