using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Evtaria.Messaging.DTMF;
using Evtaria.Messaging.RTP;
using Evtaria.Messaging.Transports;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class RtpTests
    {
        [Fact]
        public void HeaderIsReadFromItsBigEndianBytes()
        {
            // V=2, marker set, payload type 8 (PCMA), sequence 0x1234, timestamp 0x00A0B0C0,
            // SSRC 0xDEADBEEF, then two payload bytes.
            byte[] bytes = { 0x80, 0x88, 0x12, 0x34, 0x00, 0xA0, 0xB0, 0xC0, 0xDE, 0xAD, 0xBE, 0xEF, 0xD5, 0xD5 };

            // Parse turns the byte order in the buffer it is given, so it gets a copy.
            RTPPacket packet = RTPPacket.Parse((byte[])bytes.Clone());

            Assert.Equal(2, packet.Header.Version);
            Assert.True(packet.Header.Marker);
            Assert.Equal(8, packet.Header.PayloadType);
            Assert.Equal(0x1234, packet.Header.SequenceNumber);
            Assert.Equal(0x00A0B0C0u, packet.Header.Timestamp);
            Assert.Equal(0xDEADBEEFu, packet.Header.SSRC);
            Assert.Equal(new byte[] { 0xD5, 0xD5 }, packet.Payload);
            Assert.Equal(bytes, packet.ToBytes());
        }

        [Fact]
        public void DtmfToneTravelsAsTelephoneEventPackets()
        {
            List<RTPPacket> packets = RTPEventPacket.CreateDTMFRTPEventPackets(new DTMFSignal(DTMFTones.Hash) { Duration = 160 }, false);

            RTPEventPacket last = RTPEventPacket.Parse(RTPPacket.Parse(packets[packets.Count - 1].ToBytes()));

            Assert.Equal(10, packets.Count);
            Assert.True(last.IsDTMF);
            Assert.True(last.EndOfEvent);
            Assert.Equal("#", last.GetDTMFSignal().StringValue);
            Assert.Equal(960, last.GetDTMFSignal().Duration);
            Assert.False(RTPEventPacket.Parse(packets[0]).EndOfEvent);
        }

        [Fact]
        public void SecurePacketCarriesItsKeyIndexToTheReceiver()
        {
            SRTPCryptoInfo info = new SRTPCryptoInfo(1, SRTPCryptoSuite.CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_80, true) { MKILength = 1 };
            byte[] audio = RTPPayloadType.PCMA.CreateRTPDefaultAudioPayload();
            SRTPPacket packet = (SRTPPacket)RTPPayloadType.PCMA.CreateRTPPacket((byte[])audio.Clone(), true);

            new SRTPCryptoSession(info).EncryptAndSign(packet);
            SRTPPacket received = SRTPPacket.Parse(packet.ToBytes(), info.MKILength);

            Assert.True(new SRTPCryptoSession(info).VerifyAndDecrypt(received));
            Assert.Equal(audio, received.Payload);
        }

        [Fact]
        public void PlainPacketQueuedBeforeTheCallTurnedSecureLeavesEncrypted()
        {
            SRTPCryptoInfo info = new SRTPCryptoInfo(1, SRTPCryptoSuite.CryptoSuiteIDs.AES_CM_128_HMAC_SHA1_80, true);
            byte[] audio = RTPPayloadType.PCMA.CreateRTPDefaultAudioPayload();
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                peer.Client.ReceiveTimeout = 5000;
                TransportUDP transport = new TransportUDP() { IPAddressFamily = AddressFamily.InterNetwork, LocalEndPoint = new IPEndPoint(IPAddress.Loopback, 0), RemoteEndPoint = (IPEndPoint)peer.Client.LocalEndPoint };
                transport.Bind();
                RTPSocket socket = new RTPSocket(transport, null, null);
                socket.InitSenderThread(RTPPayloadType.PCMA);
                socket.SetRTPDefaultPacketStreamingEnabled(false);
                socket.AddPacketForSending(RTPPayloadType.PCMA.CreateRTPPacket((byte[])audio.Clone(), false));
                socket.CryptoContext = new SRTPCryptoContext(info, info);
                socket.StartSenderThread();
                try
                {
                    IPEndPoint from = null;
                    SRTPPacket received = SRTPPacket.Parse(peer.Receive(ref from), info.MKILength);

                    Assert.True(new SRTPCryptoSession(info).VerifyAndDecrypt(received));
                    Assert.Equal(audio, received.Payload);
                }
                finally
                {
                    socket.StopSenderThread();
                    transport.Disconnect();
                }
            }
        }

        [Theory]
        [InlineData("5", DTMFTones.Five)]
        [InlineData("*", DTMFTones.Star)]
        [InlineData("d", DTMFTones.D)]
        [InlineData("11", DTMFTones.Hash)]
        [InlineData("x", DTMFTones.Unknown)]
        public void DtmfSignalIsReadFromKeyOrEventCode(string strSignal, DTMFTones expected)
        {
            Assert.Equal(expected, DTMFSignal.Parse(strSignal, true).Value);
        }

        [Fact]
        public void UnknownDtmfEventThrowsUnlessIgnored()
        {
            Assert.Throws<System.ArgumentException>(() => DTMFSignal.Parse(16, false));
            Assert.Equal(DTMFTones.Unknown, DTMFSignal.Parse(16, true).Value);
        }

        [Fact]
        public void ShortHeaderExtensionIsPaddedToWholeWords()
        {
            RTPHeader header = new RTPHeader() { Version = 2, ExtensionProfile = 0xBEDE, Extension = new byte[] { 1, 2, 3, 4, 5, 6 } };

            RTPPacket packet = RTPPacket.Parse(new RTPPacket(header, new byte[] { 0xD5, 0xD5 }).ToBytes());

            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 0, 0 }, packet.Header.Extension);
            Assert.Equal(new byte[] { 0xD5, 0xD5 }, packet.Payload);
        }

        [Fact]
        public void DefaultPcmaPayloadIsSilence()
        {
            Assert.All(RTPPayloadType.PCMA.CreateRTPDefaultAudioPayload(), b => Assert.Equal(0xD5, b));
        }

        [Fact]
        public void EachPacketKeyStreamStartsFromItsOwnCounter()
        {
            // SRTP sets a 14-byte IV for every packet and counts in the two bytes behind it.
            byte[] iv = new byte[14];
            using (AesCounterModeCipher cipher = new AesCounterModeCipher())
            {
                cipher.SetKey(new byte[16]);
                cipher.SetInitialVector(iv, 2);
                byte[] first = cipher.GetEncryptedCounterBytes(40);
                cipher.SetInitialVector(iv, 2);

                Assert.Equal(first, cipher.GetEncryptedCounterBytes(40));
            }
        }
    }
}
