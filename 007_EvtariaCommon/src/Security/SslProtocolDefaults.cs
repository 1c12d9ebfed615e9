/*
 * Compile-time SslProtocols presets; TlsAll ORs together TLS 1.0 through 1.3.
 */
using System.Security.Authentication;

namespace Evtaria.Common.Security
{
    public static class SslProtocolDefaults
    {
        public const SslProtocols TlsAll = SslProtocols.Tls |
            SslProtocols.Tls11 |
            SslProtocols.Tls12 |
            SslProtocols.Tls13;

        /// <summary>
        /// TLS 1.3 only, so a peer without it cannot negotiate.
        /// </summary>
        public const SslProtocols TlsSecure = SslProtocols.Tls13;

        /// <summary>
        /// Same as TlsAll; SSL 3.0 is not included.
        /// </summary>
        public const SslProtocols ClientBestInteroperability = TlsAll;
    }
}
