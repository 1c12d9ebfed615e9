/*
 * Reads authentication settings from the application's appSettings each time a property is read,
 * with no caching, so every read reflects the current configuration. The mode is parsed through
 * EnumHelper with Windows passed as the fallback. The nested classes group ADFS and Azure AD
 * settings by their key prefix. Multi-valued claim settings are semicolon-separated lists that are
 * split into arrays.
 */
using System.Configuration;
using Evtaria.Common.Conversion;
using Evtaria.Web.Authentication;

namespace EAPortal.Auth
{
    public static class AuthConfiguration
    {
        /// <summary>
        /// Configures the authentication mode, or in result the used auth endpoint
        /// </summary>
        public static AuthenticationModes AuthenticationMode => EnumHelper.ParseToEnum(ConfigurationManager.AppSettings["ida:AuthMode"], AuthenticationModes.Windows);

        public static class ADFS
        {
            public static string AuthorityEndpoint => ConfigurationManager.AppSettings["idadfs:AuthorityEndpoint"];

            public static string MetadataEndpoint => ConfigurationManager.AppSettings["idadfs:MetadataEndpoint"];

            public static string ValidAudience => ConfigurationManager.AppSettings["idadfs:ValidAudience"];

            /// <summary>
            /// When the key is absent, this falls back to a single default claim type. A present
            /// value is split as it is: "a;b" gives ["a","b"], and an empty value gives one empty
            /// string rather than the default.
            /// </summary>
            public static string[] ClaimsForDistinguishedName =>
                ConfigurationManager.AppSettings["idadfs:ClaimsForDistinguishedName"]?.Split(';')
                ?? new[] { "http://schemas.evtaria.com/claims/distinguishedName" };

            public static string[] ClaimsForObjectGuid =>
                ConfigurationManager.AppSettings["idadfs:ClaimsForObjectGuid"]?.Split(';')
                ?? new[] { "http://schemas.evtaria.com/claims/objectGUID" };

            public static string TokenHandlerChain => ConfigurationManager.AppSettings["idadfs:TokenHandlerChain"];
        }

        public static class AAD
        {
            public static string AuthorityEndpoint => ConfigurationManager.AppSettings["idaad:AuthorityEndpoint"];

            public static string ClientId => ConfigurationManager.AppSettings["idaad:ClientId"];

            public static string RedirectUri => ConfigurationManager.AppSettings["idaad:RedirectUri"];

            /// <summary>
            /// Unlike the ADFS lists, the Azure AD claim lists have no default and are null when
            /// the key is missing, so callers must handle null.
            /// </summary>
            public static string[] ClaimsForDistinguishedName =>
                ConfigurationManager.AppSettings["idaad:ClaimsForDistinguishedName"]?.Split(';');

            public static string[] ClaimsForObjectGuid =>
                ConfigurationManager.AppSettings["idaad:ClaimsForObjectGuid"]?.Split(';');

            public static string[] ClaimsForEmail =>
                ConfigurationManager.AppSettings["idaad:ClaimsForEmail"]?.Split(';');

            public static string TokenHandlerChain => ConfigurationManager.AppSettings["idaad:TokenHandlerChain"];
        }
    }
}
