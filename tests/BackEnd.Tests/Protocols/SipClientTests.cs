using System;
using System.Net;
using System.Net.Sockets;
using Evtaria.Messaging.SIP;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    /// <summary>
    /// Two user agents on loopback, each with the other as its remote end: "server" only
    /// answers, "client" asks it.
    /// </summary>
    public class SipClientTests : IDisposable
    {
        private readonly SIPClient m_Server;
        private readonly SIPClient m_Client;

        private static TransportUDP Loopback(IPEndPoint remote)
        {
            return new TransportUDP() { IPAddressFamily = AddressFamily.InterNetwork, LocalEndPoint = new IPEndPoint(IPAddress.Loopback, 0), RemoteEndPoint = remote };
        }

        public SipClientTests()
        {
            m_Server = new SIPClient(Loopback(null)) { UserAddress = SIPUserAddress.Parse("sip:server@127.0.0.1") };
            m_Server.Start();
            m_Client = new SIPClient(Loopback(m_Server.SIPTransport.LocalEndPoint)) { UserAddress = SIPUserAddress.Parse("sip:alice@127.0.0.1") };
            m_Client.Start();
            m_Server.SIPTransport.RemoteEndPoint = m_Client.SIPTransport.LocalEndPoint;
        }

        public void Dispose()
        {
            m_Client.Stop();
            m_Server.Stop();
        }

        [Fact]
        public void ConnectionTestIsAnsweredByThePeer()
        {
            m_Client.TestConnection();

            Assert.True(m_Client.IsConnected);
        }

        [Fact]
        public void RefusedRegistrationIsKeptForLater()
        {
            // The peer is no registrar and answers 481.
            UnauthorizedAccessException e = Assert.Throws<UnauthorizedAccessException>(() => m_Client.Register());

            Assert.Equal("Call/Transaction Does Not Exist", e.Message);
            Assert.False(m_Client.IsRegistered);
            Assert.Same(e, Assert.Throws<UnauthorizedAccessException>(() => m_Client.ThrowLastRegisterException()));
        }
    }
}
