/*
 * Converts a forest Domain, a DirectoryEntry or a search result into an ActiveDirectoryEntry
 * model, and rewrites an entry's path and display name from a distinguished name. The Domain and
 * SearchResult overloads both go through the DirectoryEntry overload, then replace Name with the
 * domain's name or the result's "name" property.
 */
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Principal;
using Evtaria.Models.ActiveDirectory;

namespace Evtaria.ActiveDirectory.Models
{
    internal static class ActiveDirectoryEntryExtensions
    {
        internal static ActiveDirectoryEntry ToActiveDirectoryEntry(this Domain domain)
        {
            if (domain == null)
            {
                return null;
            }

            // on Fabric 11x0 I've seen cases (while running in domain context)
            // where we got two domains with the same domain directory entry 
            // GetDirectoryEntry() yields a ADSI 'Failed' exception
            //
            var entry = domain.GetDirectoryEntry().ToActiveDirectoryEntry(domain.Forest.Name, domain.Name);
            if (entry != null)
            {
                entry.Name = domain.Name;
            }

            return entry;
        }

        internal static ActiveDirectoryEntry ToActiveDirectoryEntry(this DirectoryEntry directoryEntry, string forest, string domain, string name = null)
        {
            if (directoryEntry == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(domain))
            {
                domain = new DistinguishedName(directoryEntry.Path).Domain;
            }

            string sid = null;
            // Any failure reading or converting objectSid, such as a missing value, is swallowed
            // and leaves SecurityId null instead of failing the conversion.
            try
            {
                // objectSID may be null for internal entries
                //
                var objectSidBytes = directoryEntry.Properties["objectSid"][0] as byte[];
                if (objectSidBytes != null && objectSidBytes.Length > 0)
                {
                    var identity = new SecurityIdentifier(directoryEntry.Properties["objectSid"][0] as byte[], 0);
                    if (identity != null)
                    {
                        sid = identity.Value;
                    }
                }
            }
            catch
            {
                // Nothing to do
            }

            return new ActiveDirectoryEntry
            {
                Name = string.IsNullOrEmpty(name) ? directoryEntry.Name : name,
                Guid = directoryEntry.Guid,
                DistinguishedName = directoryEntry.Path,
                Forest = forest,
                Domain = domain,
                SecurityId = sid
            };
        }

        internal static ActiveDirectoryEntry ToActiveDirectoryEntry(this SearchResult searchResult, string strForest, string strDomain)
        {
            if (searchResult == null)
            {
                return null;
            }

            var entry = searchResult.GetDirectoryEntry().ToActiveDirectoryEntry(strForest, strDomain);
            // Only a non-blank first "name" value replaces the name taken from the directory
            // entry.
            if (entry == null || searchResult.Properties["name"].Count <= 0)
            {
                return entry;
            }

            var strName = searchResult.Properties["name"][0] as string;
            if (!string.IsNullOrWhiteSpace(strName))
            {
                entry.Name = strName;
            }

            return entry;
        }

        internal static void SetDistinguishedName(this ActiveDirectoryEntry adEntry, string distName, bool updateNameOnly = false)
        {
            if (string.IsNullOrWhiteSpace(distName))
            {
                return;
            }

            // build up Name from distinguished name (patch together the first RDN)
            // IdentityStore keeps only samAcccountName - so we need this to make the cache entry sane
            //
            if (!(distName.Contains("CN=") || distName.Contains("OU=")))
            {
                return;
            }

            // Keeps only CN and OU components in their order, dropping DC and others; a name with
            // neither returns before anything changes.
            var strComponents = distName.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Where(p => p.StartsWith("CN=") || p.StartsWith("OU=")).ToArray();
            if (strComponents.Length <= 0)
            {
                return;
            }

            if (!updateNameOnly)
            {
                var strDistNameNew = string.Join(",", strComponents) + ",";
                adEntry.DistinguishedName = adEntry.DistinguishedName.Insert(adEntry.DistinguishedName.LastIndexOf('/') + 1, strDistNameNew);
            }

            // update the name of our entry
            //
            adEntry.Name = $"{strComponents[0].Substring(3)} ({adEntry.Name})";
        }
    }
}
