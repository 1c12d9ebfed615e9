/*
 * Reads authentication settings from appSettings and groups them by mode: ADFS, Azure AD and an
 * identity server. Each getter reads ConfigurationManager itself, and nothing is stored in this
 * class. Claim type settings are semicolon-separated lists that fall back to built-in defaults
 * when the key is missing. Each group's AuthorizeAttributeOptions property builds a new options
 * object from that group's own getters, for use by the authorize attribute.
 */
using System;
using System.Configuration;
using Evtaria.Common.Conversion;
using Evtaria.Net.Authentication;

namespace Evtaria.WebService.EAClientAPI.Mobile.Auth
{
	
	public static class AuthConfiguration
	{

		/// <summary>
		/// Returns the current mode used for authentication.
		/// </summary>
		public static AuthenticationModes AuthenticationMode
		{
			// The raw mapi:AuthMode value is handed to EnumHelper, with None passed as the default
			// mode.
			get { return EnumHelper.ParseToEnum( ConfigurationManager.AppSettings[ "mapi:AuthMode" ], AuthenticationModes.None ); }
		}

		/// <summary>
		/// Settings under the idadfs: prefix. MetadataEndpoint is also read by IdentityServer.ADFS.
		/// </summary>
		public static class ADFS
		{
			public static string AuthorityEndpoint		{ get { return ConfigurationManager.AppSettings["idadfs:AuthorityEndpoint"]; } }
			
			public static string[] ClaimsForDistinguishedName
			{
				get
				{
					// Only a missing key selects the default. A present value is split on ';'
					// without dropping empty entries, so "a;b;" yields three types and the last
					// one is empty.
					if ( ConfigurationManager.AppSettings["idadfs:ClaimsForDistinguishedName"] != null )
						return ConfigurationManager.AppSettings["idadfs:ClaimsForDistinguishedName"].Split(';');
					
					return new string[] { "http://schemas.evtaria.com/claims/distinguishedName" };
				}
			}
			public static string[] ClaimsForObjectGuid
			{
				get
				{
					if ( ConfigurationManager.AppSettings["idadfs:ClaimsForObjectGuid"] != null )
						return ConfigurationManager.AppSettings["idadfs:ClaimsForObjectGuid"].Split(';');

					return new string[] { "http://schemas.evtaria.com/claims/objectGUID" };
				}
			}

			public static string MetadataEndpoint		{ get { return ConfigurationManager.AppSettings["idadfs:MetadataEndpoint"]; } }
			
			/// <summary>
			/// The key must be present, because Split is called on the value directly.
			/// </summary>
			public static string[] ValidAudiences		{ get { return ConfigurationManager.AppSettings["idadfs:ValidAudiences"].Split( ';' ); } }

			public static AuthorizeAttributeOptions AuthorizeAttributeOptions
			{
				get
				{
					// Only the mode, the authority and the two AD claim lists are filled.
					// MetadataEndpoint and ValidAudiences are not part of this object.
					return new AuthorizeAttributeOptions()
					{
						AuthenticationMode = AuthenticationModes.Adfs,
						AuthorityEndpoint = AuthorityEndpoint,
						ClaimsForADObjectGuid = ClaimsForObjectGuid,
						ClaimsForADDistinguishedName = ClaimsForDistinguishedName,
					};
				}
			}
		}

		public static class AzureAD
		{
			public static string AuthorityEndpoint { get { return ConfigurationManager.AppSettings["idaad:AuthorityEndpoint"]; } }

			public static string[] ClaimsForDistinguishedName
			{
				get
				{
					// Same rule as the ADFS group, written with ?. and ??: a missing key gives the
					// single default type.
					return ConfigurationManager
						.AppSettings["idaad:ClaimsForDistinguishedName"]
						?.Split(';')
						?? new string[] { "http://schemas.evtaria.com/claims/distinguishedName" };
				}
			}

			public static string[] ClaimsForObjectGuid
			{
				get
				{
					return ConfigurationManager
						.AppSettings["idaad:ClaimsForObjectGuid"]
						?.Split(';')
						?? new string[] { "http://schemas.evtaria.com/claims/objectGUID" };
				}
			}

			public static string[] ClaimsForEmail
			{
				get
				{
					// Without the key, no e-mail claim types are configured and an empty array is
					// returned, not null.
					return ConfigurationManager
						.AppSettings["idaad:ClaimsForEmail"]
						?.Split(';')
						?? new string[] {};
				}
			}

			public static string MetadataEndpoint { get { return ConfigurationManager.AppSettings["idaad:MetadataEndpoint"]; } }

			public static string[] ValidAudiences { get { return ConfigurationManager.AppSettings["idaad:ValidAudiences"].Split(';'); } }

			public static AuthorizeAttributeOptions AuthorizeAttributeOptions
			{
				get
				{
					// Built like the ADFS options, but with mode Aad and with settings from the
					// idaad: keys.
					return new AuthorizeAttributeOptions()
					{
						AuthenticationMode = AuthenticationModes.Aad,
						AuthorityEndpoint = AuthorityEndpoint,
						ClaimsForADObjectGuid = ClaimsForObjectGuid,
						ClaimsForADDistinguishedName = ClaimsForDistinguishedName,
					};
				}
			}
		}

		public static class IdentityServer
		{
			public static int AccessTokenLifetime
			{
				get
				{
					int result;

					// A missing or non-integer idserv:AccessTokenLifetime yields 3600.
					if ( int.TryParse(ConfigurationManager.AppSettings[ "idserv:AccessTokenLifetime" ], out result) )
						return result;

					return 3600;
				}
			}
			public static string AuthorityEndpoint			{ get { return ConfigurationManager.AppSettings["idserv:AuthorityEndpoint"]; } }
			
			public static AuthorizeAttributeOptions AuthorizeAttributeOptions
			{
				get
				{
					// Both endpoints come from the configured authority plus a fixed path:
					// authority X yields X + "/connect/authorize" and X + "/connect/endsession",
					// so a trailing slash in the setting gives a double slash. Here the options
					// carry profile ID and name claims instead of AD claim lists.
					return new AuthorizeAttributeOptions()
					{
						AuthenticationMode = AuthenticationModes.IdentityServer,
						AuthorityEndpoint = AuthorityEndpoint + "/connect/authorize",
						EndSessionEndpoint = AuthorityEndpoint + "/connect/endsession",
						ClaimsForProfileID  = ClaimsForProfileID,
						ClaimsForProfileName = ClaimsForProfileName,
					};
				}
			}

			/// <summary>
			/// The default claim type is "sub". AuthorizeAttribute uses this list to find the
			/// profile ID.
			/// </summary>
			public static string[] ClaimsForProfileID
			{
				get
				{
					return ConfigurationManager
						.AppSettings[ "idserv:ClaimsForProfileID" ]
						?.Split(';')
						?? new string[] { "sub" };
				}
			}

			public static string[] ClaimsForProfileName
			{
				get
				{
					return ConfigurationManager
						.AppSettings["idserv:ClaimsForProfileName"]
						?.Split(';')
						?? new string[] { "name" };
				}
			}

			public static string PublicOrigin { get { return ConfigurationManager.AppSettings["idserv:PublicOrigin"]; } }

			// Used to expose origin settings to exterior services (e.g. Mobile application), assuming differentiation between internal and external URLs. If internal (i.e. local or "public" domain and HTTPS is enabled), the public origin URI is exposed, if external, the URI the user entered on-premise is exposed.
			public static string PublicOriginEntered { get { return ConfigurationManager.AppSettings["idserv:PublicOriginEntered"]; } }

			public static bool RefreshTokenExpirationSliding
			{
				// The comparison is exact and case-sensitive, so a missing key, "False" or any
				// other text counts as sliding.
				get { return ConfigurationManager.AppSettings[ "idserv:RefreshTokenExpirationSliding" ] != "false"; }
			}

			public static int RefreshTokenLifetime
			{
				get
				{
					int result;

					if ( int.TryParse(ConfigurationManager.AppSettings[ "idserv:RefreshTokenLifetime" ], out result) )
						return result;

					// Without a valid integer setting, the default depends on sliding. For
					// example, sliding "false" and no lifetime key gives 2592000, while a missing
					// sliding key gives 1296000.
					if ( !RefreshTokenExpirationSliding )
						return 2592000; // 30 Days.
					
					return 1296000; // 15 Days.
				}
			}

			public static bool RequireSsl
			{
				// As with sliding, only the exact string "false" turns SSL off.
				get { return ConfigurationManager.AppSettings["idserv:RequireSsl"] != "false"; }
			}

			public static class AAD
			{
				/// <summary>
				/// This is the opposite of RequireSsl: only the exact string "true" enables it, and
				/// a missing key means disabled.
				/// </summary>
				public static bool Enabled				{ get { return ConfigurationManager.AppSettings["idserv:AadEnabled"] == "true"; } }
				public static string Authority			{ get { return ConfigurationManager.AppSettings["idserv:AadAuthority"]; } }
				public static string ClientId			{ get { return ConfigurationManager.AppSettings["idserv:AadClientId"]; } }		}

			public static class ADFS
			{
				public static bool Enabled				{ get { return ConfigurationManager.AppSettings["idserv:AdfsEnabled"] == "true"; } }
				/// <summary>
				/// Shares the idadfs:MetadataEndpoint key with AuthConfiguration.ADFS, so both
				/// return the same value.
				/// </summary>
				public static string MetadataEndpoint	{ get { return ConfigurationManager.AppSettings["idadfs:MetadataEndpoint"]; } }
				public static string WtRealm			{ get { return ConfigurationManager.AppSettings["idserv:AdfsWtRealm"]; } }			}
		}
	}
}
