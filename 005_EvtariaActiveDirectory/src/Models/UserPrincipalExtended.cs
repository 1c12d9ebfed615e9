/*
 * Subclass of UserPrincipal that exposes raw directory attributes by name and makes identity
 * lookups return the subclass. Its attributes map it to "user" objects named by CN, which the
 * account-management library requires for derived principal types.
 */
using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace Evtaria.ActiveDirectory.Models
{
    [DirectoryRdnPrefix("CN")]
    [DirectoryObjectClass("user")]
    internal class UserPrincipalExtended : UserPrincipal
    {
        public UserPrincipalExtended(PrincipalContext context) : base(context)
        {
        }

        public UserPrincipalExtended(PrincipalContext context, string samAccountName, string password, bool enabled) : base(context, samAccountName, password, enabled)
        {
        }

        /// <summary>
        /// Returns null for an empty key, for no values or on any exception. Otherwise it returns
        /// the first non-null value of a possibly multi-valued attribute.
        /// </summary>
        internal object TryGetPropertyValue(string strPropertyKey)
        {
            if (string.IsNullOrEmpty(strPropertyKey))
            {
                return null;
            }

            try
            {
                var values = ExtensionGet(strPropertyKey);
                if (values == null || values.Length == 0)
                {
                    return null;
                }

                return values.FirstOrDefault(o => o != null);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Hides the base lookup so that results are created as UserPrincipalExtended, which
        /// LoadExtendedProperties requires. A lookup that finds nothing returns null, and the cast
        /// keeps it null.
        /// </summary>
        public new static UserPrincipalExtended FindByIdentity(PrincipalContext context, string identityValue)
        {
            return (UserPrincipalExtended)FindByIdentityWithType(context, typeof(UserPrincipalExtended), identityValue);
        }

        public new static UserPrincipalExtended FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return (UserPrincipalExtended)FindByIdentityWithType(context, typeof(UserPrincipalExtended), identityType, identityValue);
        }
    }
}
