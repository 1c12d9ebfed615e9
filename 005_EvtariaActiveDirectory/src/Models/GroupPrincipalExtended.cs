using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace Evtaria.ActiveDirectory.Models
{
    /// <summary>
    /// These attributes let AccountManagement map this type to directory "group" objects so that
    /// FindByIdentityWithType can return it.
    /// </summary>
    [DirectoryRdnPrefix("CN")]
    [DirectoryObjectClass("group")]
    internal class GroupPrincipalExtended : GroupPrincipal
    {
        public GroupPrincipalExtended(PrincipalContext context) : base(context)
        {
        }

        public GroupPrincipalExtended(PrincipalContext context, string samAccountName) : base(context, samAccountName)
        {
        }

        internal object TryGetPropertyValue(string strPropertyKey)
        {
            if (string.IsNullOrEmpty(strPropertyKey))
            {
                return null;
            }

            try
            {
                // TryGetPropertyValue wasn't using ExtensionGet (the funny way)
                // but _searchResultEntry.Properties[ldapName] - THIS brought the ~not (yet) available
                // properties NULL issue WTH OMG WTF :-) 

                // due to:
                // https://msdn.microsoft.com/en-us/library/system.directoryservices.searchresult.properties(v=vs.110).aspx
                // The collection is populated only for the properties requested in the search.
                // Because of that, TryGetPropertyValue can return NULL, without throwing any exception:

                var aEntries = ExtensionGet(strPropertyKey);
                if (aEntries == null || aEntries.Length == 0)
                {
                    return null;
                }

                // Only the first non-null value is returned; multi-valued attributes lose the
                // rest. Any failure also yields null, so null does not tell a missing value from
                // an error.
                return aEntries.FirstOrDefault(o => o != null);
            }
            catch
            {
                return null;
            }
        }

        public new static GroupPrincipalExtended FindByIdentity(PrincipalContext context, string identityValue)
        {
            // Hides the base FindByIdentity so results come back as this type; the cast assumes
            // the store returns this type or null.
            return (GroupPrincipalExtended)FindByIdentityWithType(context, typeof(GroupPrincipalExtended), identityValue);
        }

        public new static GroupPrincipalExtended FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return (GroupPrincipalExtended)FindByIdentityWithType(context, typeof(GroupPrincipalExtended), identityType, identityValue);
        }
    }
}
