// Stands in for IdentityServer3 (the sign-in service the mobile client API hosted): a plain
// stand-in holding only the models and context types that the API's user service and scope list use.
using System.Collections.Generic;
using System.Security.Claims;

namespace IdentityServer3.Core.Models
{
    public enum ScopeType
    {
        Identity,
        Resource
    }

    public class Scope
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public ScopeType Type { get; set; }
        public bool Emphasize { get; set; }
        public bool IncludeAllClaimsForUser { get; set; }
    }

    public static class StandardScopes
    {
        public static Scope OpenId { get { return new Scope { Name = "openid", DisplayName = "Your user identifier", Type = ScopeType.Identity }; } }
        public static Scope Profile { get { return new Scope { Name = "profile", DisplayName = "User profile", Type = ScopeType.Identity, Emphasize = true }; } }
        public static Scope Email { get { return new Scope { Name = "email", DisplayName = "Your email address", Type = ScopeType.Identity, Emphasize = true }; } }
        public static Scope Address { get { return new Scope { Name = "address", DisplayName = "Your postal address", Type = ScopeType.Identity, Emphasize = true }; } }
        public static Scope OfflineAccess { get { return new Scope { Name = "offline_access", DisplayName = "Offline access", Type = ScopeType.Resource, Emphasize = true }; } }
        public static Scope RolesAlwaysInclude { get { return new Scope { Name = "roles", DisplayName = "User roles", Type = ScopeType.Identity, Emphasize = true }; } }
        public static Scope AllClaims { get { return new Scope { Name = "all_claims", DisplayName = "All user information", Type = ScopeType.Identity, Emphasize = true, IncludeAllClaimsForUser = true }; } }
    }

    /// <summary>
    /// A signed-in subject: its "sub", "name" and "idp" claims plus any given.
    /// </summary>
    public class AuthenticateResult
    {
        public AuthenticateResult(string subject, string name, string identityProvider, IEnumerable<Claim> claims)
        {
            var listClaims = new List<Claim> { new Claim("sub", subject), new Claim("name", name), new Claim("idp", identityProvider) };
            if (claims != null)
                listClaims.AddRange(claims);
            User = new ClaimsPrincipal(new ClaimsIdentity(listClaims, "idsrv"));
        }

        public ClaimsPrincipal User { get; private set; }
    }

    public class ExternalIdentity
    {
        public IEnumerable<Claim> Claims { get; set; }
    }

    public class ExternalAuthenticationContext
    {
        public ExternalIdentity ExternalIdentity { get; set; }
        public AuthenticateResult AuthenticateResult { get; set; }
    }

    public class LocalAuthenticationContext
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public AuthenticateResult AuthenticateResult { get; set; }
    }

    public class ProfileDataRequestContext
    {
        public ClaimsPrincipal Subject { get; set; }
        public bool AllClaimsRequested { get; set; }
        public IEnumerable<string> RequestedClaimTypes { get; set; }
        public IEnumerable<Claim> IssuedClaims { get; set; }
    }

    public class IsActiveContext
    {
        public ClaimsPrincipal Subject { get; set; }
        public bool IsActive { get; set; }
    }
}
