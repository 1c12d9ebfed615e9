/*
 * Compile-time SecurityProtocolType presets; TlsAll ORs together TLS 1.0 through 1.3.
 */
using System.Net;

namespace Evtaria.Common.Security
{
    public static class SecurityProtocolDefaults
    {
        public const SecurityProtocolType TlsAll = SecurityProtocolType.Tls |
            SecurityProtocolType.Tls11 |
            SecurityProtocolType.Tls12 |
            SecurityProtocolType.Tls13;

        /// <summary>
        /// TLS 1.3 only, so a peer without TLS 1.3 cannot complete a handshake.
        /// </summary>
        public const SecurityProtocolType TlsSecure = SecurityProtocolType.Tls13;

        /// <summary>
        /// Same as TlsAll; SSL 3.0 is not included.
        /// </summary>
        public const SecurityProtocolType ClientBestInteroperability = TlsAll;
    }
}
