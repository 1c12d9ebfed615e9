using Evtaria.Net.Authentication;
using System.Collections.Generic;

namespace Evtaria.WebService.EAClientAPI.Mobile.Auth
{
	/// <summary>
	/// Defines properties for <see cref="AuthorizeAttribute"/> 
	/// </summary>
	public class AuthorizeAttributeOptions
	{
		/// <summary>
		/// Authentication mode for both - 
		///		Web application (Swagger) and
		///		native (mobile) apps
		/// </summary>
		public AuthenticationModes AuthenticationMode { get; set; }

		/// <summary>
		/// Authority identity server endpoint 
		/// </summary>
		public string AuthorityEndpoint { get; set; }
		
		/// <summary>
		/// Enumerates claim AD DistinguishedName types to be checked one by one till first match
		/// </summary>
		public IEnumerable<string> ClaimsForADDistinguishedName { get; set; }
		
		/// <summary>
		/// Enumerates claim AD ID types to be checked one by one till first match
		/// </summary>
		public IEnumerable<string> ClaimsForADObjectGuid { get; set; }

		/// <summary>
		/// Enumerates claim profile id types to be checked one by one till first match
		/// </summary>
		public IEnumerable<string> ClaimsForProfileID { get; set; }

		/// <summary>
		/// Enumerates claim profile name types to be checked one by one till first match
		/// </summary>
		public IEnumerable<string> ClaimsForProfileName { get; set; }

		/// <summary>
		/// Identity provider endpoint to be redirect after log out
		/// </summary>
		public string EndSessionEndpoint { get; set; }
	}
}
