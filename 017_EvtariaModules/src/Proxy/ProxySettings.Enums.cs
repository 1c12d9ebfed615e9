namespace Evtaria.Modules.Proxy
{
    /// <summary>
    /// ProxyType ENUM
    /// </summary>
    public enum ProxyType
    {
        /// <summary>
        /// None is zero, so a default ProxyType means no proxy is used.
        /// </summary>
        None,
        Socks4,
        Socks5
    }

    /// <summary>
    /// ProxyFlags types
    /// </summary>
    public enum ProxyFlags
    {
        /// <summary>
        /// This enum has no Flags attribute, so combined values have no named member.
        /// </summary>
        None = 0,
        ProxyAcksBeforeResponse = 1             // Set true for all proxies that related to module's service connect ack with module before response to client
    }
}
