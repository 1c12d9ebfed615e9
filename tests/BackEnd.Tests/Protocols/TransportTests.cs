using System;
using System.Net;
using System.Net.Sockets;
using Evtaria.Messaging.Transports;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class TransportTests
    {
        [Fact]
        public void EachUdpReadGivesOneDatagram()
        {
            TransportUDP transport = new TransportUDP() { LocalEndPoint = new IPEndPoint(IPAddress.Loopback, 0), ReceiveDataBufferSize = 4, ReceiveTimeout = TimeSpan.FromSeconds(1) };
            transport.Bind();
            try
            {
                using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    // The first datagram fills the receive buffer exactly.
                    sender.Send(new byte[] { 1, 2, 3, 4 }, 4, transport.LocalEndPoint);
                    sender.Send(new byte[] { 5, 6 }, 2, transport.LocalEndPoint);

                    Assert.Equal(new byte[] { 1, 2, 3, 4 }, transport.ReceiveData().Data);
                    Assert.Equal(new byte[] { 5, 6 }, transport.ReceiveData().Data);
                }
            }
            finally
            {
                transport.Disconnect();
            }
        }
    }
}
