/*
 * Implements the SOCKS5 client handshake as up to three request/reply exchanges on the transport
 * held by the base class. The first exchange offers exactly one authentication method. A
 * username/password sub-negotiation follows only if both sides chose that method. The last
 * exchange is a CONNECT request whose address form (IPv4, IPv6 or domain name) depends on the
 * Socks5Settings. After each exchange the code reads byte 1 of the reply and turns a failure code
 * into an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Evtaria.Messaging.Transports;

/* RFC 1928 says that an ipv6 socket should be 16 bytes https://www.ietf.org/rfc/rfc1928.txt 
 */
namespace Evtaria.Messaging.Proxy.SOCKS
{
    public class ProxyClientSocks5 : ProxyClientSocksBase
    {
        /// <summary>
        /// Value 255 is the server's answer that none of the offered methods is acceptable.
        /// VerifyCommandReply turns it into an UnauthorizedAccessException.
        /// </summary>
        internal static class AuthMethods
        {
            public const byte NoAuthenticationRequired          = 0;
            public const byte Gssapi                            = 1;
            public const byte UsernamePassword                  = 2;
            public const byte IanaAssignedRangeBegin            = 3;
            public const byte IanaAssignedRangeEnd              = 127;
            public const byte ReservedRangeBegin                = 128;
            public const byte ReservedRangeEnd                  = 254;
            public const byte ReplyNoAcceptableMethods          = 255;
        }

        internal static class Commands
        {
            public const byte Connect      = 1;
            public const byte Bind         = 2;
            public const byte UdpAssociate = 3;
        }

        internal static class Replies
        {
            public const byte Succeeded                 = 0;
            public const byte GeneralSocksServerFailure = 1;
            public const byte ConnectionNotAllowedByRuleset = 2;
            public const byte NetworkUnreachable        = 3;
            public const byte HostUnreachable           = 4;
            public const byte ConnectionRefused         = 5;
            public const byte TTLExpired                = 6;
            public const byte CommandNotSupported       = 7;
            public const byte AddressTypeNotSupported   = 8;
        }

        internal static class AddressTypes
        {
            public const byte IPV4          = 1;
            public const byte DomainName    = 3;
            public const byte IPV6          = 4;
        }

        public const byte VersionNumber = 5;
        public const byte Reserved = 0;

        public Socks5Settings.IPAddressVersions SupportedTargetHostIPAddressVersions => (this.Settings as Socks5Settings).SupportedTargetHostIPAddressVersions;

        public Socks5Settings.AddressTypesSupported SupportedTargetHostAddressTypes => (this.Settings as Socks5Settings).SupportedTargetHostAddressTypes;

        public NetworkCredential Credentials => (this.Settings as Socks5Settings).Credentials;

        public ProxyClientSocks5(Socks5Settings settings) : base(settings)
        {
        }

        protected override void Negotiate(string host, int port)
        {
            // Username/password is offered only when credentials with a non-null user name are
            // configured; otherwise the request offers no authentication.
            var authMethod = this.Credentials?.UserName == null ? AuthMethods.NoAuthenticationRequired : AuthMethods.UsernamePassword;

            byte[] request = this.CreateInitialRequest(authMethod);
            byte[] reply = this.SendAndReceive(request);
            // Byte 1 of the method-selection reply is the method the server picked.
            var authReply = reply[1];

            // The sub-negotiation runs only when username/password was both offered and chosen.
            // Any other selected method goes through VerifyCommandReply: 0 passes, 255 throws an
            // authorization failure, and any other value is read as a command reply code.
            if (authMethod == AuthMethods.UsernamePassword && authReply == AuthMethods.UsernamePassword)
            {
                string username = this.Credentials?.UserName;
                string password = this.Credentials?.Password;

                request = this.CreateAuthRequest(username, password);
                reply = this.SendAndReceive(request);
                authReply = reply[1];
                // The sub-negotiation reply uses 0 for success, the same value as
                // Replies.Succeeded.
                if (authReply != Replies.Succeeded)
                {
                    // WebProxyLocal answers this exception type with 401 Unauthorized to its local
                    // client.
                    throw new UnauthorizedAccessException($"Unable to authenticate proxy-server. Reply code: {authReply}.");
                }
            }
            else
            {
                VerifyCommandReply(authReply);
            }

            // The CONNECT request is sent only after the authentication step has passed.
            request = this.CreateCommandRequest(Commands.Connect, host, port);
            reply = this.SendAndReceive(request);
            var commandReply = reply[1];
            VerifyCommandReply(commandReply);
        }
        /// <summary>
        /// A single method is offered, so NMETHODS is always 1 and the request is always 3 bytes
        /// long.
        /// </summary>
        private byte[] CreateInitialRequest(byte authMethod)
        {
            /*
             The client connects to the server, and sends a version
             identifier/method selection message:

                    +----+----------+----------+
                    |VER | NMETHODS | METHODS  |
                    +----+----------+----------+
                    | 1  |    1     | 1 to 255 |
                    +----+----------+----------+

            The VER field is set to X'05' for this version of the protocol.  The
            NMETHODS field contains the number of method identifier octets that
            appear in the METHODS field.
            */
            return new byte[] { VersionNumber, 0x01, authMethod };
        }
        /// <summary>
        /// The request is laid out as sub-negotiation version 1, user length, user bytes, password
        /// length and password bytes. For example, user "u" and password "pw" give 01 01 75 02 70
        /// 77. A null or empty value is sent with length 0.
        /// </summary>
        private byte[] CreateAuthRequest(string username, string password)
        {
            byte[] user = string.IsNullOrEmpty(username) ? new byte[0] : Encoding.ASCII.GetBytes(username);
            byte[] pass = string.IsNullOrEmpty(password) ? new byte[0] : Encoding.ASCII.GetBytes(password);

            using (var ms = new MemoryStream(user.Length + pass.Length + 3))
            {
                ms.WriteByte(0x01);
                ms.WriteByte((byte)user.Length);
                ms.Write(user, 0, user.Length);
                ms.WriteByte((byte)pass.Length);
                ms.Write(pass, 0, pass.Length);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// The request is laid out as VER, CMD, RSV, ATYP, the address bytes and a two-byte port.
        /// ipAddress stays null only while the host is kept as a domain name, and that choice
        /// decides between the raw address bytes and the length-prefixed name.
        /// </summary>
        private byte[] CreateCommandRequest(byte command, string destinationHost, int destinationPort)
        {
            byte addressType;
            IPAddress ipAddress;

            addressType = GetAddressType(destinationHost, out ipAddress);
            // In IPOnly mode, a domain name is resolved on this machine. The first address of an
            // allowed family is chosen, and if none matches, the first resolved address is used.
            // The address type is then recomputed from the address that was picked.
            if(this.SupportedTargetHostAddressTypes == Socks5Settings.AddressTypesSupported.IPOnly && addressType == AddressTypes.DomainName)
            {
                var ipAddresses = this.GetIPAddresses(destinationHost);
                // The nested conditionals check the settings in this order: both versions allowed,
                // only IPv4, only IPv6. Any other flag value yields null here and falls back to
                // the first address below.
                ipAddress = this.SupportedTargetHostIPAddressVersions == (Socks5Settings.IPAddressVersions.Version4 | Socks5Settings.IPAddressVersions.Version6) ? ipAddresses.FirstOrDefault(i => i.AddressFamily == AddressFamily.InterNetwork || i.AddressFamily == AddressFamily.InterNetworkV6) : this.SupportedTargetHostIPAddressVersions == Socks5Settings.IPAddressVersions.Version4 ? ipAddresses.FirstOrDefault(i => i.AddressFamily == AddressFamily.InterNetwork) : this.SupportedTargetHostIPAddressVersions == Socks5Settings.IPAddressVersions.Version6 ? ipAddresses.FirstOrDefault(i => i.AddressFamily == AddressFamily.InterNetworkV6) : null;
                if(ipAddress == null)
                {
                    ipAddress = ipAddresses.First();
                }
                addressType = GetAddressType(ipAddress);
            }

            if(this.SupportedTargetHostIPAddressVersions == Socks5Settings.IPAddressVersions.Version4 && addressType == AddressTypes.IPV6)
            {
                ipAddress = ipAddress.MapToIPv4();
                addressType = GetAddressType(ipAddress);
            }
            else if(this.SupportedTargetHostIPAddressVersions == Socks5Settings.IPAddressVersions.Version6 && addressType == AddressTypes.IPV4)
            {
                ipAddress = ipAddress.MapToIPv6();
                addressType = GetAddressType(ipAddress);
            }

            byte[] ipData = ipAddress != null ? ipAddress.GetAddressBytes() : GetDomainNameAddressBytes(destinationHost);
            byte[] portData = GetPortBytes(destinationPort);

            using (var ms = new MemoryStream(4 + ipData.Length + 2))
            {
                ms.WriteByte(VersionNumber);
                ms.WriteByte(command);
                ms.WriteByte(Reserved);
                ms.WriteByte(addressType);
                ms.Write(ipData, 0, ipData.Length);
                ms.Write(portData, 0, portData.Length);
                return ms.ToArray();
            }
        }
        private static byte GetAddressType(string host, out IPAddress ipAddr)
        {
            // Any text that is not a literal IP address is treated as a domain name, and ipAddr is
            // left null in that case.
            if(!IPAddress.TryParse(host, out ipAddr))
            {
                return AddressTypes.DomainName;
            }
            return GetAddressType(ipAddr);
        }
        private static byte GetAddressType(IPAddress ipAddr)
        {
            switch(ipAddr.AddressFamily)
            {
                case AddressFamily.InterNetwork:
                    return AddressTypes.IPV4;
                case AddressFamily.InterNetworkV6:
                    return AddressTypes.IPV6; //this can be a mapped IPv6 for an IPv4 Address..
                default:
                    // Address families other than IPv4 and IPv6 are rejected with reply code 0.
                    throw new ProxyClientException($"Not supported address type {ipAddr.ToString()}", 0);
            }
        }
        /// <summary>
        /// The domain-name form is one length byte followed by the ASCII name. For example, "ab"
        /// gives 02 61 62. ASCII encoding produces one byte per character, so host.Length matches
        /// the number of bytes copied.
        /// </summary>
        private static byte[] GetDomainNameAddressBytes(string host)
        {
            byte[] hostData = new byte[host.Length + 1];
            hostData[0] = (byte)host.Length;
            Encoding.ASCII.GetBytes(host).CopyTo(hostData, 1);
            return hostData;
        }
        /// <summary>
        /// This check is shared by the method-selection reply and the CONNECT reply, which is why
        /// the method code 255 sits among the command reply codes. Only 0 returns normally.
        /// </summary>
        private static void VerifyCommandReply(byte reply)
        {
            switch(reply)
            {
                case Replies.Succeeded:
                    return;
                case AuthMethods.ReplyNoAcceptableMethods :
                    throw new UnauthorizedAccessException($"Auth failed: not acceptable method. Reply code: {reply}.");
                case Replies.GeneralSocksServerFailure:
                    throw new ProxyClientException("General socks server failure", reply);
                case Replies.ConnectionNotAllowedByRuleset:
                    throw new ProxyClientException("Connection not allowed by ruleset", reply);
                case Replies.NetworkUnreachable:
                    throw new ProxyClientException("Network unreachable", reply);
                case Replies.HostUnreachable:
                    throw new ProxyClientException("Host unreachable", reply);
                case Replies.ConnectionRefused:
                    throw new ProxyClientException("Connection refused", reply);
                case Replies.TTLExpired:
                    throw new ProxyClientException("TTL Expired", reply);
                case Replies.CommandNotSupported:
                    throw new ProxyClientException("Command not supported", reply);
                case Replies.AddressTypeNotSupported:
                    throw new ProxyClientException("Address type not supported", reply);
                default:
                    throw new ProxyClientException("Unknown socks error", reply);
            }
        }
    }
}
