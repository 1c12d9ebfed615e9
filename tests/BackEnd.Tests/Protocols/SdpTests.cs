using System.Linq;
using Evtaria.Messaging.RTP;
using Evtaria.Messaging.SDP;
using Evtaria.Messaging.SIP;
using Evtaria.Messaging.Transports;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class SdpTests
    {
        private const string OFFER =
            "v=0\r\n" +
            "o=alice 2890844526 2890844526 IN IP4 127.0.0.1\r\n" +
            "s=call\r\n" +
            "c=IN IP4 127.0.0.1\r\n" +
            "t=0 0\r\n" +
            "m=audio 49170 RTP/AVP 0 8 101\r\n" +
            "a=rtpmap:0 PCMU/8000\r\n" +
            "a=rtpmap:8 PCMA/8000\r\n" +
            "a=rtpmap:101 telephone-event/8000\r\n" +
            "a=fmtp:101 0-15\r\n" +
            "a=sendrecv\r\n";

        [Fact]
        public void OfferIsReadIntoItsMedia()
        {
            SDPParsingResult<SDPPacket> result = SDPPacket.Parse(OFFER);

            SDPPacket offer = result.ObjectParsed;
            Assert.NotNull(offer);
            Assert.Equal("127.0.0.1", offer.ConnectionData.ConnectionAddress);
            SDPMedia audio = Assert.Single(offer.Medias);
            Assert.Equal("audio", audio.MediaDescription.MediaType);
            Assert.Equal(49170, audio.MediaDescription.Port);
            Assert.Equal(new[] { 0, 8, 101 }, audio.GetMediaFormats());
            Assert.Equal("telephone-event", audio.FindRTPMap(101).EncodingName);
            Assert.Equal(8000, audio.FindRTPMap(8).ClockRate);
        }

        [Fact]
        public void AnswerTakesTheFirstLocalCodecTheOfferHasAndItsPort()
        {
            SDPMedia remote = SDPPacket.Parse(OFFER).ObjectParsed.Medias[0];
            SIPVoIPClient client = new SIPVoIPClient(new TransportUDP());
            client.MediaChain.AddMedia(RTPPayloadType.PCMA, 25000);
            client.MediaChain.AddMedia(RTPPayloadType.PCMU, 25000);
            SDPMedia local = client.MediaChain.CreateSDPMediaChain(false)[0];

            SDPMedia answer = client.CreateMatchingMedia(local, remote);

            Assert.Equal(8, answer.RTPMaps[0].PayloadType);
            Assert.Equal(49170, answer.RemotePort);
            Assert.Equal("RTP/AVP", answer.MediaDescription.Proto);
        }

        [Fact]
        public void SecureRtpWithoutCryptoInTheOfferFindsNoMatch()
        {
            SDPMedia remote = SDPPacket.Parse(OFFER).ObjectParsed.Medias[0];
            SIPVoIPClient client = new SIPVoIPClient(new TransportUDP()) { UseSecureRTP = true };
            client.MediaChain.AddMedia(RTPPayloadType.PCMA, 25000);
            SDPMedia local = client.MediaChain.CreateSDPMediaChain(true)[0];

            Assert.Null(client.CreateMatchingMedia(local, remote));
        }

        [Fact]
        public void OfferWithoutCommonCodecFindsNoMatch()
        {
            SDPMedia remote = SDPPacket.Parse(OFFER.Replace("RTP/AVP 0 8 101", "RTP/AVP 0 101").Replace("a=rtpmap:8 PCMA/8000\r\n", "")).ObjectParsed.Medias[0];
            SIPVoIPClient client = new SIPVoIPClient(new TransportUDP());
            client.MediaChain.AddMedia(RTPPayloadType.PCMA, 25000);

            Assert.Null(client.CreateMatchingMedia(client.MediaChain.CreateSDPMediaChain(false)[0], remote));
        }
    

        [Fact]
        public void FractionalAttributeIsReadWithItsDecimalPoint()
        {
            SDPPacket offer = SDPPacket.Parse(OFFER + "m=video 49172 RTP/AVP 34\r\na=rtpmap:34 H263/90000\r\na=framerate:29.97\r\n").ObjectParsed;

            Assert.Equal(29.97, offer.Medias[1].FindRTPMap(34).Framerate);
        }

        [Fact]
        public void OneCharacterLineIsReportedAndTheRestIsRead()
        {
            SDPParsingResult<SDPPacket> result = SDPPacket.Parse(OFFER.Replace("s=call\r\n", "s=call\r\nx\r\n"));

            Assert.Null(result.Error);
            Assert.Contains(result.ChildrenParsingResults, r => r.Error != null);
            Assert.Equal("127.0.0.1", result.ObjectParsed.ConnectionData.ConnectionAddress);
            Assert.Single(result.ObjectParsed.Medias);
        }
    }
}
