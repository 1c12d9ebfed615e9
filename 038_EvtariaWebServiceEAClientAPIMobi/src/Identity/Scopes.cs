/*
 * Lists the IdentityServer3 scopes: the standard OpenID Connect scopes plus a resource scope named
 * api that includes all of the user's claims.
 */
using System.Collections.Generic;
using IdentityServer3.Core.Models;

namespace Evtaria.WebService.EAClientAPI.Mobile.Identity
{
	public class Scopes
	{
		public static IEnumerable<Scope> Get()
		{
			return new[]
			{
				StandardScopes.OpenId,
				StandardScopes.Profile,
				StandardScopes.Email,
				StandardScopes.Address,
				StandardScopes.OfflineAccess,
				StandardScopes.RolesAlwaysInclude,
				StandardScopes.AllClaims,

				new Scope
				{
					Name = "api",
					DisplayName = "EA Mobile API",
					Type = ScopeType.Resource,
					Emphasize = false,
					IncludeAllClaimsForUser = true
				}
			};
		}
	}
}
