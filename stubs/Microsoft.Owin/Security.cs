// Plain stand-in for the Microsoft.Owin.Security.* packages (not served by NuGet): the options
// the portal's startup sets, and the sign-in manager of a request (see AppBuilder.cs).
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    public interface IOwinResponse
    {
        void Redirect(string strLocation);
    }

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }
        IOwinResponse Response { get; }
    }

    /// <summary>
    /// The OWIN view of a System.Web request.
    /// </summary>
    public class OwinContext : IOwinContext, IOwinResponse, IAuthenticationManager
    {
        private readonly HttpContextBase m_context;

        public OwinContext(HttpContextBase context)
        {
            m_context = context;
        }

        public IAuthenticationManager Authentication
        {
            get { return this; }
        }

        public IOwinResponse Response
        {
            get { return this; }
        }

        public void Redirect(string strLocation)
        {
            m_context.Response.Redirect(strLocation, false);
        }

        public void SignOut(params string[] arrayAuthenticationTypes)
        {
            SignOut(null, arrayAuthenticationTypes);
        }

        /// <summary>
        /// Drops the sign-in cookie of each type (".AspNet." + type) and the request's user, then
        /// goes to the properties' RedirectUri where one is given.
        /// </summary>
        public void SignOut(AuthenticationProperties properties, params string[] arrayAuthenticationTypes)
        {
            foreach (string strType in arrayAuthenticationTypes)
            {
                HttpCookie cookie = new HttpCookie(".AspNet." + strType, "") { Expires = DateTime.UtcNow.AddDays(-1) };
                m_context.Response.Cookies.Add(cookie);
            }
            m_context.User = new GenericPrincipal(new GenericIdentity(""), new string[0]);
            if (properties != null && !String.IsNullOrEmpty(properties.RedirectUri))
                Redirect(properties.RedirectUri);
        }

        /// <summary>
        /// No identity provider stands behind the stand-in: the request is answered 401.
        /// </summary>
        public void Challenge(AuthenticationProperties properties, params string[] arrayAuthenticationTypes)
        {
            m_context.Response.StatusCode = 401;
        }
    }
}

namespace System.Web
{
    using Microsoft.Owin;

    public static class HttpContextExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContext context)
        {
            return new OwinContext(new HttpContextWrapper(context));
        }
    }
}

namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        public string RedirectUri { get; set; }
    }

    public interface IAuthenticationManager
    {
        void SignOut(params string[] arrayAuthenticationTypes);
        void SignOut(AuthenticationProperties properties, params string[] arrayAuthenticationTypes);
        void Challenge(AuthenticationProperties properties, params string[] arrayAuthenticationTypes);
    }

    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties;
        }

        public ClaimsIdentity Identity { get; private set; }
        public AuthenticationProperties Properties { get; private set; }
    }
}

namespace Microsoft.Owin.Security.Notifications
{
    public class AuthenticationFailedNotification
    {
        public Exception Exception { get; set; }
        public IOwinResponse Response { get; set; }
        public bool HandledResponse { get; private set; }

        // Marks that the notification answered the request itself (the portal's AuthenticationFailed
        // redirects); a sign-in middleware would then not rethrow the failure.
        public void HandleResponse()
        {
            HandledResponse = true;
        }
    }

    public class SecurityTokenValidatedNotification
    {
        public AuthenticationTicket AuthenticationTicket { get; set; }
        public IOwinResponse Response { get; set; }
    }
}

namespace Microsoft.Owin.Security.Cookies
{
    public static class CookieAuthenticationDefaults
    {
        public const string AuthenticationType = "Cookies";
    }

    public class CookieAuthenticationOptions
    {
        public string AuthenticationType { get; set; } = CookieAuthenticationDefaults.AuthenticationType;
    }
}

namespace Microsoft.Owin.Security.OpenIdConnect
{
    using Microsoft.Owin.Security.Notifications;

    public class OpenIdConnectAuthenticationNotifications
    {
        public Func<AuthenticationFailedNotification, Task> AuthenticationFailed { get; set; }
        public Func<SecurityTokenValidatedNotification, Task> SecurityTokenValidated { get; set; }
    }

    public class OpenIdConnectAuthenticationOptions
    {
        public string ClientId { get; set; }
        public string Authority { get; set; }
        public string RedirectUri { get; set; }
        public string PostLogoutRedirectUri { get; set; }
        public OpenIdConnectAuthenticationNotifications Notifications { get; set; }
    }
}

namespace Microsoft.Owin.Security.WsFederation
{
    public class WsFederationAuthenticationOptions
    {
        public string Wtrealm { get; set; }
        public string MetadataAddress { get; set; }

        /// <summary>
        /// The token validators (Microsoft.IdentityModel.Tokens.ISecurityTokenValidator).
        /// </summary>
        public IEnumerable<object> SecurityTokenHandlers { get; set; }
    }
}
