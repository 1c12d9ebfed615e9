/*
 * Implements the SOCKS4 client handshake as a single exchange. Negotiate resolves the target host
 * to an IPv4 address on this machine and builds one CONNECT request that also carries the
 * configured user ID. It sends the request through the base class's SendAndReceive and then checks
 * the status byte of the reply.
 */
using System.IO;
using System.Text;

namespace Evtaria.Messaging.Proxy.SOCKS
{
    public class ProxyClientSocks4 : ProxyClientSocksBase
    {
        public static class Replies
        {
            public const byte RequestGranted                        = 90;
            public const byte RequestRejectedOrFailed               = 91;
            public const byte RequestRejectedCannotConnectToIdentd  = 92;
            public const byte RequestRejectedDifferentIdentd        = 93;
        }

        public static class Commands
        {
            public const byte Connect  = 1;
            public const byte Bind     = 2;
        }

        /// <summary>
        /// Only code 90 returns normally. Every other value, including codes not listed in Replies,
        /// throws a ProxyClientException that carries the raw code, which WebProxyLocal reports as
        /// a Bad Gateway.
        /// </summary>
        protected internal static void VerifyCommandReply(byte reply)
        {
            switch(reply)
            {
                case Replies.RequestGranted:
                    return;
                case Replies.RequestRejectedOrFailed:
                    throw new ProxyClientException("Request rejected or failed", reply);
                case Replies.RequestRejectedCannotConnectToIdentd:
                    throw new ProxyClientException("Request rejected: cannot connect to identd", reply);
                case Replies.RequestRejectedDifferentIdentd:
                    throw new ProxyClientException("Request rejected: different identd", reply);
                default:
                    throw new ProxyClientException("Unknown socks error", reply);
            }
        }

        public const byte VersionNumber = 4;
        /// <summary>
        /// The constructor accepts only Socks4Settings, so this cast always finds the settings
        /// object passed in.
        /// </summary>
        public string UserID => (this.Settings as Socks4Settings).UserID;
        public ProxyClientSocks4(Socks4Settings settings) : base(settings)
        {
        }        
        protected override void Negotiate(string host, int port)
        {
            var request = this.CreateCommandRequest(Commands.Connect, host, port, this.UserID);
            var reply = this.SendAndReceive(request);
            // Index 1 of the reply is the status code; index 0 is the reply version.
            VerifyCommandReply(reply[1]);
        }
        protected internal virtual byte[] CreateCommandRequest(byte command, string destinationHost, int destinationPort, string username = null, bool withDestAddress = false)
        {
            // GetIPV4Address either returns an IPv4 address or maps the first address it finds to
            // IPv4, so destIP has 4 bytes, as the Write below expects.
            byte[] destIP = this.GetIPV4Address(destinationHost).GetAddressBytes();
            byte[] destPort = GetPortBytes(destinationPort);
            byte[] userName = string.IsNullOrEmpty(username) ? new byte[0] : Encoding.ASCII.GetBytes(username);
            byte[] destAddress = withDestAddress ? Encoding.ASCII.GetBytes(destinationHost) : null;
            // The fixed 9 bytes are version, command, two port bytes, four address bytes and the
            // terminator. The value is only a starting capacity, because MemoryStream grows when
            // needed.
            var len = 9 + userName.Length;
            if (destAddress != null)
            {
                len += destAddress.Length + 1;
            }
            using (var ms = new MemoryStream(len))
            {
                ms.WriteByte(VersionNumber);
                ms.WriteByte(command);
                ms.Write(destPort, 0, 2);
                ms.Write(destIP, 0, 4);
                ms.Write(userName, 0, userName.Length);
                ms.WriteByte(0);
                if(destAddress!=null)
                {
                    ms.Write(destAddress, 0, destAddress.Length);
                    ms.WriteByte(0);
                }
                return ms.ToArray();
            }
        }
    }
}
