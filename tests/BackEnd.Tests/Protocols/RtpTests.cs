using System.Collections.Generic;
using Evtaria.Messaging.DTMF;
using Evtaria.Messaging.RTP;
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
    }
}
