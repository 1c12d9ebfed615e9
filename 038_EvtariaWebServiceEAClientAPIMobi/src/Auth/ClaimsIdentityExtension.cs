/*
 * Extension helpers that pull single values out of a claim set by claim type or by predicate. Each
 * ClaimsIdentity overload forwards its Claims to the matching IEnumerable<Claim> overload. The
 * string-type forms wrap an exact, case-sensitive type comparison in a predicate. Results can be
 * normalized to a Guid string or parsed as an integer. The GetFirst variants walk a list of claim
 * types in order and return the first non-null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Evtaria.WebService.EAClientAPI.Mobile.Auth
{

	public static class ClaimsIdentityExtension
	{

		public static string GetClaimValue( this ClaimsIdentity claimsIdentity, string strType, bool bIsGuid )
		{
			return GetClaimValue(claimsIdentity.Claims, strType, bIsGuid);
		}
		public static string GetClaimValue(this ClaimsIdentity claimsIdentity, Func<Claim, bool> match, bool bIsGuid)
		{
			return GetClaimValue(claimsIdentity.Claims, match, bIsGuid);
		}
		public static string GetClaimValue( IEnumerable<Claim> claims, string strType, bool bIsGuid )
		{
			return GetClaimValue(claims, c => c.Type == strType, bIsGuid);
		}
		/// <summary>
		/// Only the first matching claim is examined. If it fails Guid conversion, the result is
		/// null even when a later claim of the same type would convert.
		/// </summary>
		public static string GetClaimValue(IEnumerable<Claim> claims, Func<Claim, bool> match, bool bIsGuid)
		{
			if (match == null)
				return null;

			var claim = claims.FirstOrDefault( match );

			if ( claim == null )
				return null;

			// The output uses the default hyphenated lowercase form of Guid.ToString, whatever
			// form the claim held.
			if ( bIsGuid )
			{
				var guid = ConvertToGuid( claim.Value );
				return guid != null ? guid.ToString() : null;
			}

			return claim.Value;
		}

		public static Nullable<int> GetClaimValueInt( this ClaimsIdentity claimsIdentity, string strType )
		{
			return GetClaimValueInt(claimsIdentity.Claims, strType);
		}
		public static Nullable<int> GetClaimValueInt(this ClaimsIdentity claimsIdentity, Func<Claim, bool> match)
		{
			return GetClaimValueInt(claimsIdentity.Claims, match);
		}
		public static Nullable<int> GetClaimValueInt( IEnumerable<Claim> claims, string strType )
		{
			return GetClaimValueInt(claims, c => c.Type == strType);
		}
		public static Nullable<int> GetClaimValueInt(IEnumerable<Claim> claims, Func<Claim, bool> match)
		{
			int result;

			// A missing claim gives a null string, which TryParse rejects, so null means either no
			// claim or a non-numeric value.
			if (int.TryParse(GetClaimValue(claims, match, false), out result))
				return result;

			return null;
		}

		public static string GetFirstClaimValue( this ClaimsIdentity claimsIdentity, IEnumerable<string> aTypes, bool bIsGuid )
		{
			return GetFirstClaimValue(claimsIdentity.Claims, aTypes, bIsGuid);
		}
		public static string GetFirstClaimValue( this IEnumerable<Claim> claims, IEnumerable<string> aTypes, bool bIsGuid )
		{
			if (claims == null || aTypes == null)
				return null;

			// Tries the types in the order of aTypes and returns the first usable value.
			foreach (var strType in aTypes)
			{
				var value = GetClaimValue(claims, strType, bIsGuid);
				if (value != null)
					return value;
			}

			return null;
		}
		/// <summary>
		/// Returns an empty string for null, otherwise the items joined with ", ".
		/// </summary>
		public static string ClaimsToString( this IEnumerable<string> claims )
		{
			if (claims == null)
				return String.Empty;

			return String.Join(", ", claims);
		}

		public static Nullable<int> GetFirstClaimValueInt( this ClaimsIdentity claimsIdentity, IEnumerable<string> aTypes )
		{
			return GetFirstClaimValueInt(claimsIdentity.Claims, aTypes);
		}
		/// <summary>
		/// Integer counterpart of GetFirstClaimValue: a type whose claim is missing or non-numeric
		/// is skipped.
		/// </summary>
		public static Nullable<int> GetFirstClaimValueInt( this IEnumerable<Claim> claims, IEnumerable<string> aTypes)
		{
			if (aTypes == null)
				return null;

			foreach (var strType in aTypes)
			{
				var value = GetClaimValueInt(claims, strType);
				if (value != null)
					return value;
			}

			return null;
		}

		/// <summary>
        /// Helper to convert a Base64 string to a <see cref="Guid"/>.
        /// </summary>
        /// <returns>Null, if conversion fails</returns>
        private static Nullable<Guid> ConvertToGuid(string strValue)
        {
            try
            {
                // Base64 is tried first and must decode to exactly 16 bytes. For example, a
                // 32-hex-digit Guid without hyphens is valid Base64 but decodes to 24 bytes, so it
                // fails here and is parsed as text below.
                return new Guid((Convert.FromBase64String(strValue)));
            }
            catch
            {
            }

            try
            {
                // Accepts the textual formats the Guid constructor understands. Any failure falls
                // through to null.
                return new Guid(strValue);
            }
            catch
            {
            }

            return null;
        }

	}

}
