using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using Evtaria.Models.ActiveDirectory;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using Evtaria.ActiveDirectory.Exceptions;
using Evtaria.ActiveDirectory.Models;
using Domain = System.DirectoryServices.ActiveDirectory.Domain;

namespace Evtaria.ActiveDirectory
{
    internal class ContextManager : IDisposable
    {
        #region Constructors

        internal ContextManager()
        {
            // Nothing to do here
        }

        internal ContextManager(IEnumerable<ActiveDirectoryCredentials> credentials)
        {
            // Replaces any earlier list; a null argument leaves an empty list, so every lookup
            // falls back to default credentials.
            SetCredentials(credentials);
        }

        #endregion

        // previously tried getting credentials for that domain, as well as the forest this domain is a member of
        //
        private readonly Dictionary<string, string> _domainForestCache = new Dictionary<string, string>();

        // holding all known principal context, per domain/container key - generation of principal contexts is reaaalllly expensive
        //
        private readonly Dictionary<string, PrincipalContext> _contextCache = new Dictionary<string, PrincipalContext>();
        private List<ActiveDirectoryCredentials> _credentials = new List<ActiveDirectoryCredentials>();


        /// <summary>
        /// Gets the matching credentials for a domain, falling back to the credentials belonging to the domain's forest
        /// This will only return validated credentials for this domain/forest
        /// </summary>
        /// <param name="strDomain">The domain to get the credentials for</param>
        /// <returns>The custom credentials for the associated domain or forest or null, if using default credentials</returns>
        private ActiveDirectoryCredentials GetDomainCredentials(string strDomain)
        {
            // Domain credentials win over forest credentials; the domain name is compared with
            // ordinal case, unlike the forest membership check below, so "Corp.Example" and
            // "corp.example" do not match here.
            var forCredentials = _credentials.FirstOrDefault(c => (c.IsValidForDomain || c.IsValidForDistName) && c.Domain == strDomain);
            if (forCredentials != null)
            {
                return forCredentials;
            }

            // try to get credentials for the forest the domain belongs to
            //
            if (!_domainForestCache.ContainsKey(strDomain))
            {
                // Each listed forest is fetched in turn until one holds the domain, which can mean
                // several directory round trips; the result is cached per domain so this runs once
                // per domain unless no forest matched.
                foreach (var strForest in _credentials.Where(c => c.IsValidForForest).Select(c => c.Forest))
                {
                    var forest = ActiveDirectoryManager.GetForest(this, strForest);
                    if (forest == null)
                    {
                        continue;
                    }

                    if (forest.Domains.Cast<Domain>().Any(domain => domain.Name.Equals(strDomain, StringComparison.OrdinalIgnoreCase)))
                    {
                        // we found the forest that the requested domain belongs to, it has working credentials attached
                        // cache it for our shotgun approach afterwards
                        _domainForestCache[strDomain] = forest.Name;
                        break;
                    }
                }
            }

            // A domain that matched no forest is cached with an empty forest name, so later calls
            // skip the forest scan and use default credentials.
            if (!_domainForestCache.ContainsKey(strDomain))
            {
                // there's not any forest credentials matching to the requested domain, fall back to default credentials
                _domainForestCache[strDomain] = string.Empty;
            }

            // A cached empty or whitespace forest name means default credentials, signalled by
            // returning null rather than throwing.
            var strDomainForest = _domainForestCache[strDomain];
            if (string.IsNullOrWhiteSpace(strDomainForest))
            {
                return null; // no need for credentials while using non-custom credentials
            }

            // get the validated credentials of the domain's forest
            //
            return _credentials.FirstOrDefault(c => c.IsValidForForest && c.Forest == strDomainForest);
        }

        private void SetCredentials(IEnumerable<ActiveDirectoryCredentials> credentials)
        {
            _credentials = new List<ActiveDirectoryCredentials>();

            if (credentials == null)
            {
                return;
            }

            _credentials.AddRange(credentials);
        }

        #region Directory contexts

        public DirectoryContext GetForestContext(string strForest)
        {
            // Only credentials flagged valid for a forest are used, and the forest name must match
            // exactly with ordinal case.
            var forCredentialsForest = _credentials.FirstOrDefault(c => c.IsValidForForest && c.Forest == strForest);
            if (forCredentialsForest != null)
            {
                return GetForestContext(strForest, forCredentialsForest.AccountName, forCredentialsForest.Password);
            }

            return GetForestContext(strForest, null, null);
        }
        
        /// <summary>
        /// Gets a directory context for a given forest and credentials (can be null/emtpy for default creds)
        /// </summary>
        public DirectoryContext GetForestContext(string strForest, string strUsername, string strPassword)
        {
            if (string.IsNullOrWhiteSpace(strForest))
            {
                // return default forest for the current computer
                return new DirectoryContext(DirectoryContextType.Forest);
            }

            // Only the user name is checked; a null password with a user name still builds a
            // credentialed context.
            if (!string.IsNullOrEmpty(strUsername))
            {
                // custom configured credentials are configured (username must be valid, though)
                return new DirectoryContext(DirectoryContextType.Forest, strForest, strUsername, strPassword);
            }

            // default credentials
            return new DirectoryContext(DirectoryContextType.Forest, strForest);
        }

        public DirectoryContext GetDomainContext(string strDomain)
        {
            // Unlike GetDomainCredentials, credentials valid only for a distinguished name are not
            // used here.
            var forCredentialsDomain = _credentials.FirstOrDefault(c => c.IsValidForDomain && c.Domain == strDomain);
            if (forCredentialsDomain != null)
            {
                return GetDomainContext(strDomain, forCredentialsDomain.AccountName, forCredentialsDomain.Password);
            }

            return GetDomainContext(strDomain, null, null);
        }

        /// <summary>
        /// Gets a directory context for a given domain and credentials (can be null/emtpy for default creds)
        /// </summary>
        public DirectoryContext GetDomainContext(string strDomain, string strUsername, string strPassword)
        {
            if (string.IsNullOrWhiteSpace(strDomain))
            {
                // return default domain for the current computer
                return new DirectoryContext(DirectoryContextType.Domain);
            }

            if (!string.IsNullOrEmpty(strUsername))
            {
                // custom configured credentials are configured (username must be valid, though)
                return new DirectoryContext(DirectoryContextType.Domain, strDomain, strUsername, strPassword);
            }

            // default credentials
            return new DirectoryContext(DirectoryContextType.Domain, strDomain);
        }

        #endregion

        #region Principal contexts

        private ActiveDirectoryEntry GetAccessibleDomainByPrincipalSID(string strSecurityId)
        {
            if (string.IsNullOrWhiteSpace(strSecurityId))
            {
                return null;
            }

            foreach (var credentials in _credentials)
            {
                // Matches by SID prefix: a principal SID such as S-1-5-21-1-2-3-1105 matches a
                // domain whose SID is S-1-5-21-1-2-3. The first credentials in list order with a
                // matching domain win.
                var entry = credentials.AccessibleDomains.FirstOrDefault(domain => strSecurityId.StartsWith(domain.SecurityId, StringComparison.OrdinalIgnoreCase));
                if (entry != null)
                {
                    return entry;
                }
            }

            return null;
        }

        /// <summary>
        /// Throws on an empty or unparseable name; the overload below returns null for a null name
        /// instead.
        /// </summary>
        public PrincipalContext GetPrincipalContext(string strDistinguishedName = null, ActiveDirectoryCredentials credentials = null, bool bIgnoreOU = false)
        {
            if (string.IsNullOrWhiteSpace(strDistinguishedName))
            {
                throw new ActiveDirectoryException("Error while getting principal context. The provided distinguished name is empty.", ErrorReasons.Unknown);
            }

            if (!DistinguishedName.TryParse(strDistinguishedName, out var dn))
            {
                throw new ActiveDirectoryException($"Error while getting principal context. Couldn't parse the provided distinguished name. DN: {strDistinguishedName}", ErrorReasons.Unknown);
            }

            return GetPrincipalContext(dn, credentials, bIgnoreOU);
        }

        public PrincipalContext GetPrincipalContext(DistinguishedName distinguishedName, ActiveDirectoryCredentials credentials = null, bool bIgnoreOU = false)
        {
            if (distinguishedName == null)
            {
                return null;
            }

            var strContainer = string.Empty;
            var strDomain = string.Empty;

            try
            {
                if (distinguishedName.IsForeignSecurityPrincipal)
                {
                    // this is a ~user has been added to another domain group~ thingie
                    // we need to query the SID part of that object - https://msdn.microsoft.com/en-us/library/ms679833(v=vs.85).aspx

                    var adDomain = GetAccessibleDomainByPrincipalSID(distinguishedName.ForeignSecurityPrincipalSID);
                    if (adDomain == null)
                    {
                        throw new ActiveDirectoryException($"Error while getting principal context. No accessible domain found matching the foreign security principal. SID : {distinguishedName.ForeignSecurityPrincipalSID}", ErrorReasons.NoAccessToForeignSecurityPrincipal);
                    }

                    // A foreign security principal is looked up at domain level, so no container
                    // is used and the cache key is the domain alone.
                    strContainer = null;
                    strDomain = adDomain.Domain;

                }
                else
                {
                    // Create list of OUs
                    //
                    var lObjects = new List<string>();
                    if (bIgnoreOU == false)
                    {
                        if (!string.IsNullOrWhiteSpace(distinguishedName.CommonNameSegment))
                        {
                            lObjects.Add(distinguishedName.CommonNameSegment);
                        }

                        if (!string.IsNullOrWhiteSpace(distinguishedName.OrganizationalUnitsSegment))
                        {
                            lObjects.Add(distinguishedName.OrganizationalUnitsSegment);
                        }

                        // The domain components are appended only when there is a CN or OU part;
                        // otherwise the container is the bare DC list, e.g.
                        // CN=Bob,OU=Sales,DC=corp,DC=example gives that whole string, and
                        // DC=corp,DC=example gives DC=corp,DC=example.
                        if (lObjects.Count > 0)
                        {
                            lObjects.Add(distinguishedName.DomainComponentsSegment);
                        }
                    }

                    // append OUs and Domain Components eg. OU=Domain Controllers,DC=corp,DC=example
                    //
                    strContainer = lObjects.Count > 0 ? string.Join(",", lObjects) : distinguishedName.DomainComponentsSegment;
                    strDomain = distinguishedName.Domain;

                    // if we were not able to extract the domain from the distinguished name
                    // we are falling back to the root domain of the current forest
                    //
                    if (string.IsNullOrEmpty(strDomain))
                    {
                        strDomain = ActiveDirectoryManager.GetCurrentForest(false)?.RootDomain.Name;
                    }
                }

                // Cache key is "domain|container", e.g.
                // "corp.example|OU=Sales,DC=corp,DC=example", or just the domain when there is no
                // container; both empty gives null and nothing is cached.
                var strKey = string.IsNullOrWhiteSpace(strContainer) ? strDomain : $"{strDomain}|{strContainer}";
                if (string.IsNullOrEmpty(strKey))
                {
                    return null;
                }

                // Search for an existing principalcontext
                //
                if (!_contextCache.TryGetValue(strKey, out var context))
                {
                    // Credentials are resolved only on a cache miss, so a context cached under one
                    // set of credentials is returned for later calls even when they pass different
                    // credentials.
                    if (credentials == null)
                    {
                        credentials = GetDomainCredentials(strDomain);
                    }

                    context = credentials != null ? GetPrincipalContext(strDomain, strContainer, credentials.AccountName, credentials.Password, credentials.UseSsl) 
                                                  : GetPrincipalContext(strDomain, strContainer, null, null, false);

                    _contextCache[strKey] = context;
                }

                return context;
            }
            catch (ActiveDirectoryException)
            {
                // Rethrown unchanged so callers keep the specific error reason; any other error is
                // wrapped with the name and container.
                throw;
            }
            catch (Exception ex)
            {
                throw new ActiveDirectoryException($"Unexpected error while getting principal context. Distinguished Name: {distinguishedName.Value} | Container: {strContainer} | Exception: {ex.Message}", ex);
            }
        }

        public PrincipalContext GetPrincipalContext(string strDomain, string strContainer, string strUsername, string strPassword, bool useSsl)
        {
            // Empty strings become null so PrincipalContext picks the default domain or root
            // container instead of rejecting an empty name.
            if (strDomain == string.Empty)
            {
                strDomain = null;
            }

            if (strContainer == string.Empty)
            {
                strContainer = null;
            }

            if (string.IsNullOrEmpty(strUsername))
            {
                return useSsl 
                     ? new PrincipalContext(ContextType.Domain, strDomain, strContainer, ContextOptionsSsl) 
                     : new PrincipalContext(ContextType.Domain, strDomain, strContainer);
            }

            return useSsl
                ? new PrincipalContext(ContextType.Domain, strDomain, strContainer, ContextOptionsSsl, strUsername, strPassword)
                : new PrincipalContext(ContextType.Domain, strDomain, strContainer, strUsername, strPassword);
        }

        /// <summary>
        /// Negotiate is combined with SSL so that SSL connections still use Negotiate
        /// authentication.
        /// </summary>
        private static ContextOptions ContextOptionsSsl = ContextOptions.Negotiate | ContextOptions.SecureSocketLayer;

        #endregion

        #region IDispose

        /// <summary>
        /// Owns every cached context; they must not be used after this. The cache is not cleared,
        /// so a second call disposes them again.
        /// </summary>
        public void Dispose()
        {
            // dispose all cached principal contexts
            //
            if (_contextCache != null)
            {
                foreach (var context in _contextCache.Values)
                {
                    context.Dispose();
                }
            }
        }
        #endregion
    }
}
