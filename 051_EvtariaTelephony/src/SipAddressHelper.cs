using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace Evtaria.Telephony
{
    /// <summary>
    /// Converts between bare addresses and sip:/tel: URIs.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Tel")]
    public class SipAddressHelper
    {
        public static string ToSipAddress(string strAddress)
        {
            return ToSipAddress(strAddress, string.Empty);
        }

        public static string ToSipAddress(string strAddress, string strSipDomain)
        {
            // Null and empty input is returned unchanged.
            if (string.IsNullOrEmpty(strAddress))
            {
                return strAddress;
            }

            if (!string.IsNullOrEmpty(strSipDomain)) // prefix the sipdomain with the '@'-char
            {
                // A domain given as "example.org" or "@example.org" ends up the same, always with
                // a single leading '@'.
                if (strSipDomain.Contains('@') == false)
                {
                    strSipDomain = string.Format("@{0}", strSipDomain);
                }
            }

            if (Regex.IsMatch(strAddress, @"^\+?\d+$"))
            {
                // we assume a phone number address in E164 format
                // 1) if a SIP domain is defined we finish the URI pattern
                // 2) otherwise we user a rfc2806-UFI
                if (!string.IsNullOrEmpty(strSipDomain))
                {
                    return string.Format("sip:{0}{1};user=phone", strAddress, strSipDomain);
                }
                else
                {
                    return string.Format("tel:{0}", strAddress);
                }
            }

            // The scheme is compared without regard to case, so "TEL:" and "SIP:" are kept as
            // given.
            if (strAddress.StartsWith("tel:", StringComparison.InvariantCultureIgnoreCase))
            {
                // if we got a tel-uri do not prefix with anything
                return strAddress;
            }
            else if (strAddress.StartsWith("sip:", StringComparison.InvariantCultureIgnoreCase) == false)
            {
                strAddress = string.Format("sip:{0}", strAddress);
            }

            if (!string.IsNullOrEmpty(strSipDomain))
            {
                // And add the sip domain only if the address has no domain.
                if (!strAddress.Contains("@"))
                {
                    strAddress = string.Format("{0}{1}", strAddress, strSipDomain);
                }
            }

            return strAddress;
        }

        public static string ToInternalAddress(string strAddress)
        {
            if (!string.IsNullOrEmpty(strAddress))
            {
                if (strAddress.StartsWith("sip:", StringComparison.InvariantCultureIgnoreCase) 
                    || strAddress.StartsWith("tel:", StringComparison.InvariantCultureIgnoreCase))
                {
                    // "sip:" and "tel:" are both four characters long, so one Substring removes
                    // either scheme. Any domain or ";user=phone" part is left in place.
                    return strAddress.Substring(4);
                }
            }
            return strAddress;
        }
  }
}
