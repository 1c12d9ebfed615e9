/*
 * Defines the connection settings for SOCKS4 and SOCKS5 proxies and the shared base class of both
 * clients. Connect opens a TCP or TLS transport to the proxy's own address and stores it. It then
 * hands the target host and port to the subclass's Negotiate, which talks to the proxy through
 * SendAndReceive on that stored transport, and returns the transport once negotiation has passed.
 * The address helpers resolve host names through DNS unless the text is already a literal IP
 * address.
 */
using Evtaria.Common.Logging;
using Evtaria.Messaging.Transports;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Evtaria.Messaging.Proxy.SOCKS
{
    public class SocksSettings
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public bool UseSSL { get; set; }
    }
    public class Socks4Settings : SocksSettings
    {
        public string UserID { get; set; }
    }
    public class Socks5Settings : SocksSettings
    {
        /// <summary>
        /// This is a flags enum so that both versions can be combined. The default below allows
        /// both.
        /// </summary>
        [Flags]
        public enum IPAddressVersions
        {
            Version4 = 1,
            Version6 = 2
        }
        public enum AddressTypesSupported
        {
            IPOnly = 1,
            DomainNameOrIP = 2
        }
        public IPAddressVersions SupportedTargetHostIPAddressVersions { get; set; } = IPAddressVersions.Version4 | IPAddressVersions.Version6;
        /// <summary>
        /// With DomainNameOrIP, which is the default, a host name is passed to the proxy unresolved
        /// instead of being looked up on this machine.
        /// </summary>
        public AddressTypesSupported SupportedTargetHostAddressTypes { get; set; } = AddressTypesSupported.DomainNameOrIP;
        public NetworkCredential Credentials { get; set; }
    }

    public abstract class ProxyClientSocksBase : IProxyClient
    {
        public SocksSettings Settings { get; private set; }

        public CTraceLogger Logger { get; set; } = CTraceLogger.GetDefaultLogger();
        /// <summary>
        /// Only Connect assigns this property, so SendAndReceive and Negotiate work only after
        /// Connect has created the transport.
        /// </summary>
        private Transport Transport { get; set; }

        public bool CommuniationDebugLogging { get; set; }
        protected ProxyClientSocksBase(SocksSettings settings)
        {
            Settings = settings ?? throw new ArgumentNullException("settings", "settings must not be null");
        }
        protected byte[] SendAndReceive(byte[] request)
        {
            return this.Transport.SendAndReceiveData(request, this.CommuniationDebugLogging).Data;
        }

        public Transport Connect(string host, int port)
        {
            // UseSSL decides whether the link to the proxy itself is wrapped in TLS.
            this.Transport = this.Settings.UseSSL ? new TransportTLS() : (Transport)new TransportTCP();
            
            this.Transport.Logger = this.Logger;
            this.Transport.DebugLoggingCommunicationFormat = Transport.DebugLoggingCommunicationFormats.Hex;
            this.Transport.Identifier = "Target";
            // The proxy's own host is resolved, and its first address is used.
            this.Transport.RemoteEndPoint = new IPEndPoint(GetIPAddress(Settings.Host), Settings.Port);
            this.Transport.BindAndConnect();
            // Negotiate runs only after the socket to the proxy is connected. Its exceptions
            // propagate to the caller without the transport being closed here.
            this.Negotiate(host, port);
            return this.Transport;
        }
        protected abstract void Negotiate(string host, int port);
        protected IPAddress GetIPAddress(string host)
        {
            return this.GetIPAddresses(host).First();
        }
        protected IPAddress GetIPV4Address(string host)
        {
            var addresses = this.GetIPAddresses(host);
            // An IPv4 address is preferred; otherwise the first address is mapped to IPv4. The
            // result is therefore always an IPv4 address.
            return addresses.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork) ?? addresses.First().MapToIPv4();
        }
        /// <summary>
        /// A literal IP address is returned without a DNS lookup. An empty lookup result, a
        /// SocketException and an ArgumentException all surface as ProxyClientException, and other
        /// exceptions are rethrown unchanged. The exception thrown for an empty result passes
        /// through the catch and is rethrown as it is.
        /// </summary>
        protected IPAddress[] GetIPAddresses(string host)
        {
            if(IPAddress.TryParse(host, out var ip))
            {
                return new IPAddress[] { ip };
            }
            try
            {
                var ipAddresses = Dns.GetHostAddresses(host);
                if (ipAddresses.Any())
                {
                    return ipAddresses;
                }
                throw new ProxyClientException($"Failed to get ip addresses for {host}", 0);
            }
            catch(Exception ex)
            {
                if(ex is SocketException || ex is ArgumentException)
                {
                    throw new ProxyClientException($"Failed to get ip address for {host}", ex);
                }
                throw;
            }
        }
        /// <summary>
        /// The port is written big-endian. For example, 8080 gives 31 (8080 / 256) and 144 (8080 %
        /// 256).
        /// </summary>
        protected static byte[] GetPortBytes(int port) => new byte[] { (byte)(port / 256), (byte)(port % 256) };
    }
}
