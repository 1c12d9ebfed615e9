/*
 * Holds the OpenID Connect scope names and a settings class that builds the client's requested
 * scopes from them. ClientScopes builds the list, and ClientScopeString joins it into one string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.OpenIdConnect;
using Microsoft.Owin.Security.WsFederation;

namespace EAPortal
{
    public static class CustomScopeNames
    {
        public const string AccountPortal = "account_portal";
        public const string PublicApiRead = "public_api_read";
        public const string PublicApiWrite = "public_api_write";
        public const string PublicApiProvisioning = "public_api_prov";
        public const string ResellerPortal = "reseller_portal";
        public const string MobileApi = "mobile_api";
    }

    /// <summary>
    /// Holds only a constant and, being abstract, cannot be created with new.
    /// </summary>
    public abstract class StandardScopeNames
    {
        public const string OfflineAccess = "offline_access";
    }

    public class OpenIdConnectSettings
    {
        public string AuthorityEndpoint { get; set; }
        public string ClientId { get { return "YOUR_CLIENT_ID"; } }
        /// <summary>
        /// Each read builds a new list of five names: four custom scopes and offline_access.
        /// ResellerPortal and MobileApi are left out. AsReadOnly keeps callers from changing the
        /// list.
        /// </summary>
        public IReadOnlyCollection<string> ClientScopes
        {
            get
            {
                return new List<string>()
                {
                    CustomScopeNames.AccountPortal,
                    CustomScopeNames.PublicApiRead,
                    CustomScopeNames.PublicApiWrite,
                    CustomScopeNames.PublicApiProvisioning,
                    StandardScopeNames.OfflineAccess,
                }.AsReadOnly();
            }
        }
        /// <summary>
        /// Joins with single spaces, giving "account_portal public_api_read public_api_write
        /// public_api_prov offline_access".
        /// </summary>
        public string ClientScopeString { get { return string.Join(" ", ClientScopes); } }
        public string ClientSecret { get { return "YOUR_CLIENT_SECRET"; } }
        public bool CorrectHostNameOfRequest { get; set; }
        public string Flow { get; set; }
        public string PublicRootUrl { get; set; }
    }
}
