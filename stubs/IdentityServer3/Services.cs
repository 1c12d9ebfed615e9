// Stands in for IdentityServer3 (the sign-in service the mobile client API hosted): a plain
// stand-in holding the user service base class and the subject extension that the API calls.
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer3.Core.Models;

namespace IdentityServer3.Core.Services.Default
{
    /// <summary>
    /// A user service that signs no one in and reports every subject active, till overridden.
    /// </summary>
    public abstract class UserServiceBase
    {
        public virtual Task AuthenticateExternalAsync(ExternalAuthenticationContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task AuthenticateLocalAsync(LocalAuthenticationContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task GetProfileDataAsync(ProfileDataRequestContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task IsActiveAsync(IsActiveContext context)
        {
            context.IsActive = true;
            return Task.FromResult(0);
        }
    }
}

namespace IdentityServer3.Core.Extensions
{
    public static class PrincipalExtensions
    {
        /// <summary>
        /// The subject's "sub" claim, or null.
        /// </summary>
        public static string GetSubjectId(this ClaimsPrincipal principal)
        {
            return principal?.FindFirst("sub")?.Value;
        }
    }
}
