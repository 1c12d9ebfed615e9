/*
 * Looks up claim values by claim type or by predicate and returns them as strings, GUID strings or
 * nullable ints. Every public overload ends in GetClaimValue(IEnumerable<Claim>, Func<Claim,
 * bool>, bool), which takes the first matching claim. The ClaimsIdentity extensions pass
 * identity.Claims, the string overloads build an exact Type comparison, and the list overloads
 * test membership in aTypes. A missing claim, a null predicate or type list, and an unparseable
 * GUID or integer all give null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Evtaria.Web.Authentication
{

    public static class ClaimsIdentityExtension
    {
        public static bool ClaimValueIsNullOrEmpty(this ClaimsIdentity claimsIdentity, string strType)
        {
            // A missing claim and a claim with an empty value both give true.
            return string.IsNullOrEmpty(ClaimsIdentityExtension.GetClaimValue(claimsIdentity.Claims, strType, false));
        }

        public static string GetClaimValue(this ClaimsIdentity claimsIdentity, string strType, bool bIsGuid = false)
        {
            return ClaimsIdentityExtension.GetClaimValue(claimsIdentity.Claims, strType, bIsGuid);
        }

        public static string GetClaimValue(this ClaimsIdentity claimsIdentity, Func<Claim, bool> match, bool bIsGuid = false)
        {
            return ClaimsIdentityExtension.GetClaimValue(claimsIdentity.Claims, match, bIsGuid);
        }

        public static string GetClaimValue(IEnumerable<Claim> claims, string strType, bool bIsGuid = false)
        {
            // The comparison is ordinal and case-sensitive through string ==, so a claim type that
            // differs only in case is not found.
            return ClaimsIdentityExtension.GetClaimValue(claims, c => c.Type == strType, bIsGuid);
        }

        public static string GetClaimValue(IEnumerable<Claim> claims, Func<Claim, bool> match, bool bIsGuid = false)
        {
            // A null predicate returns null here, before FirstOrDefault would throw
            // ArgumentNullException.
            if (match == null)
                return null;
            
            // Only the first match counts: when several claims share a type, later values are
            // ignored, so the order of the Claims sequence decides the result.
            Claim claim = claims.FirstOrDefault(match);
            if (claim == null)
                return null;

            // With bIsGuid the value is normalised to Guid.ToString() format, so a base64 form of
            // 16 bytes and any text form the Guid constructor accepts come out the same way, e.g.
            // a value written in braces comes back without them; a value that is neither gives
            // null, not the raw text.
            if(bIsGuid)
            {
                var uuid = ConvertToGuid(claim.Value);
                return uuid == null ? null : uuid.ToString();
            }

            return claim.Value;
        }

        public static int? GetClaimValueInt(this ClaimsIdentity claimsIdentity, string strType)
        {
            return ClaimsIdentityExtension.GetClaimValueInt(claimsIdentity.Claims, strType);
        }

        public static int? GetClaimValueInt(this ClaimsIdentity claimsIdentity, Func<Claim, bool> match)
        {
            return ClaimsIdentityExtension.GetClaimValueInt(claimsIdentity.Claims, match);
        }

        public static int? GetClaimValueInt(IEnumerable<Claim> claims, string strType)
        {
            return ClaimsIdentityExtension.GetClaimValueInt(claims, c => c.Type == strType);
        }

        public static int? GetClaimValueInt(IEnumerable<Claim> claims, Func<Claim, bool> match)
        {
            int iValue;
            // int.TryParse also fails on null, so a missing claim and a non-numeric value both
            // give null; '42' gives 42, ' 42 ' also parses because the default style allows
            // surrounding whitespace, and '4.2' gives null.
            if (int.TryParse(ClaimsIdentityExtension.GetClaimValue(claims, match, false), out iValue))
                return iValue;
            return null;
        }

        public static string GetFirstClaimValue(this ClaimsIdentity claimsIdentity, IEnumerable<string> aTypes, bool bIsGuid = false)
        {
            return ClaimsIdentityExtension.GetFirstClaimValue(claimsIdentity.Claims, aTypes, bIsGuid);
        }

        public static string GetFirstClaimValue(IEnumerable<Claim> claims, IEnumerable<string> aTypes, bool bIsGuid = false)
        {
            // Returns null before the lambda below would call Contains on a null list.
            if (aTypes == null)
                return null;
            // Picks the first claim in Claims order whose type is anywhere in aTypes, not the
            // claim for the first listed type; with aTypes {A, B} and claims [B, A], the B value
            // wins.
            return ClaimsIdentityExtension.GetClaimValue(claims, c => aTypes.Contains(c.Type), bIsGuid);
        }

        public static int? GetFirstClaimValueInt(this ClaimsIdentity claimsIdentity, IEnumerable<string> aTypes)
        {
            return ClaimsIdentityExtension.GetFirstClaimValueInt(claimsIdentity.Claims, aTypes);
        }

        public static int? GetFirstClaimValueInt(IEnumerable<Claim> claims, IEnumerable<string> aTypes)
        {
            if (aTypes == null)
                return null;
            // The same ordering rule applies: the first claim whose type is in aTypes decides, and
            // if its value is not an integer the result is null even when a later claim of a
            // listed type holds a number.
            return ClaimsIdentityExtension.GetClaimValueInt(claims, c => aTypes.Contains(c.Type));
        }

        /// <summary>
        /// Tries base64 first and then the text forms the Guid constructor accepts; each failure,
        /// including a null input, is swallowed, so the caller gets null.
        /// </summary>
        private static Guid? ConvertToGuid(string strValue)
        {
            try
            {
                // Guid(byte[]) needs exactly 16 bytes, so only a base64 string that decodes to 16
                // bytes (24 characters with padding) succeeds here.
                return new Guid(Convert.FromBase64String(strValue));
            }
            catch { }
            try
            {
                return new Guid(strValue);
            }
            catch { }
            return null;
        }
    }
}
