using System;
using System.Net;
using System.Net.Sockets;
using Evtaria.Messaging.SIP;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.SIP.Transactions;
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
        /// <summary>
        /// Once Challenge is set, answers every REGISTER with a digest challenge, as a registrar
        /// does for wrong credentials.
        /// </summary>
        private class Registrar : SIPClient
        {
            public bool Challenge;
            public int Registers;

            public Registrar(Transport transport) : base(transport) { }

            public override bool HandleNonInviteRequest(ReceivedDataArgs args, SIPServerTransactionNonInvite serverTransaction)
            {
                if (!Challenge || serverTransaction.InitialRequest.Method != SIPMethods.REGISTER)
                    return base.HandleNonInviteRequest(args, serverTransaction);

                Registers++;
                serverTransaction.Start();
                SIPResponse response = SIPResponse.CreateResponse(serverTransaction.InitialRequest, new SIPStatus(SIPStatusCodes.Unauthorized, SIPStatusText.GetText(SIPStatusCodes.Unauthorized)));
                response.WWWAuthenticate = "Digest realm=\"ea\", nonce=\"n1\"";
                serverTransaction.SendFinalResponse(response);
                return true;
            }
        }

        private readonly Registrar m_Server;
        private readonly SIPClient m_Client;

        private static TransportUDP Loopback(IPEndPoint remote)
        {
            return new TransportUDP() { IPAddressFamily = AddressFamily.InterNetwork, LocalEndPoint = new IPEndPoint(IPAddress.Loopback, 0), RemoteEndPoint = remote };
        }

        public SipClientTests()
        {
            m_Server = new Registrar(Loopback(null)) { UserAddress = SIPUserAddress.Parse("sip:server@127.0.0.1") };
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

            // Credentials the registrar challenges again are refused after one answer.
            m_Server.Challenge = true;
            m_Client.Credential = new NetworkCredential("alice", "wrong");
            Assert.Equal("Unauthorized", Assert.Throws<UnauthorizedAccessException>(() => m_Client.Register()).Message);
            Assert.Equal(2, m_Server.Registers);
        }
    }
}
