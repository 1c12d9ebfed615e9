using System;

namespace Evtaria.Modules.Proxy.Socks
{
    /// <summary>
    /// Defines the address types which are supported by the server or which should be supported by the client.
    /// </summary>
    public enum AddressTypesSupported
    {
        /// <summary>
        /// These are alternatives rather than flags, and zero matches no member.
        /// </summary>
        IPOnly = 1,
        DomainNameOrIP = 2,
    }

    /// <summary>
    /// Defines the IP address versions which are supported by the server or which should be supported by the client.
    /// <remarks>
    /// These flags can be combined.
    /// </remarks>
    /// </summary>
    [Flags]
    public enum IPAddressVersions
    {
        /// <summary>
        /// IP address version 4.
        /// </summary>
        Version4 = 1,
        /// <summary>
        /// IP address version 6. NOT supported for SOCKS proxies at this time.
        /// </summary>
        Version6 = 2,
    }
}
