using System.Text;
using Evtaria.Messaging.SIP.Constants;
using Evtaria.Messaging.SIP.Messages;
using Xunit;

namespace BackEnd.Tests.Protocols
{
    public class SipMessageTests
    {
        private const string SDP_BODY = "v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=call\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\nm=audio 25000 RTP/AVP 8\r\n";

        private static string Invite(string strBody, bool bCompact)
        {
            return "INVITE sip:bob@127.0.0.1:5060 SIP/2.0\r\n" +
                (bCompact ? "v" : "Via") + ": SIP/2.0/UDP 127.0.0.1:5070;branch=z9hG4bK776asdhds\r\n" +
                "Max-Forwards: 70\r\n" +
                (bCompact ? "t" : "To") + ": Bob <sip:bob@127.0.0.1>\r\n" +
                (bCompact ? "f" : "From") + ": Alice <sip:alice@127.0.0.1>;tag=1928301774\r\n" +
                (bCompact ? "i" : "Call-ID") + ": a84b4c76e66710@127.0.0.1\r\n" +
                "CSeq: 314159 INVITE\r\n" +
                (bCompact ? "m" : "Contact") + ": <sip:alice@127.0.0.1:5070>\r\n" +
                (bCompact ? "c" : "Content-Type") + ": application/sdp\r\n" +
                (bCompact ? "l" : "Content-Length") + ": " + strBody.Length + "\r\n\r\n" + strBody;
        }

        [Fact]
        public void InviteRequestSurvivesParseAndWrite()
        {
            SIPRequest request = SIPRequest.Parse(Encoding.ASCII.GetBytes(Invite(SDP_BODY, false)));

            SIPRequest again = SIPRequest.Parse(request.ToBytes());

            Assert.IsType<SIPRequestInvite>(again);
            Assert.Equal("INVITE", again.Method);
            Assert.Equal("bob", again.Uri.UserName);
            Assert.Equal(5060, again.Uri.Port);
            Assert.Equal(314159, again.CSeq.Sequence);
            Assert.Equal("a84b4c76e66710@127.0.0.1", again.CallID.ToString());
            Assert.Equal("1928301774", again.From.Tag);
            Assert.Equal("application/sdp", again.ContentType);
            Assert.Equal(SDP_BODY, Encoding.ASCII.GetString(again.Body));
        }

        [Fact]
        public void CompactHeaderNamesReadAsTheirLongForms()
        {
            SIPRequest full = SIPRequest.Parse(Encoding.ASCII.GetBytes(Invite(SDP_BODY, false)));
            SIPRequest compact = SIPRequest.Parse(Encoding.ASCII.GetBytes(Invite(SDP_BODY, true)));

            Assert.Equal(full.CallID.ToString(), compact.CallID.ToString());
            Assert.Equal(full.From.Tag, compact.From.Tag);
            Assert.Equal(full.ContentType, compact.ContentType);
            Assert.Equal(SDP_BODY, Encoding.ASCII.GetString(compact.Body));
        }

        [Fact]
        public void UnknownMethodGivesNoRequest()
        {
            Assert.Null(SIPRequest.Parse(Encoding.ASCII.GetBytes(Invite("", false).Replace("INVITE sip", "FETCH sip"))));
        }

        [Fact]
        public void ResponseToRequestKeepsDialogHeadersAndSurvivesParse()
        {
            SIPRequest request = SIPRequest.Parse(Encoding.ASCII.GetBytes(Invite(SDP_BODY, false)));

            SIPResponse response = SIPResponse.CreateResponse(request, new SIPStatus(SIPStatusCodes.Busy_Here, SIPStatusText.GetText(SIPStatusCodes.Busy_Here)));
            SIPResponse again = SIPResponse.Parse(response.ToBytes());

            Assert.Equal(486, again.Status.StatusCode);
            Assert.Equal(SIPStatusCodes.Busy_Here, again.Status.SIPStatusCode);
            Assert.Equal(request.CallID.ToString(), again.CallID.ToString());
            Assert.Equal(request.CSeq.Sequence, again.CSeq.Sequence);
            Assert.Equal(request.Via[0].ToString(), again.Via[0].ToString());
            Assert.Equal(request.From.Tag, again.From.Tag);
        }

        [Fact]
        public void AbsentTimestampStaysUnsetAndIsNotWritten()
        {
            SIPRequest request = SIPRequest.Parse(Encoding.ASCII.GetBytes(Invite(SDP_BODY, false)));

            Assert.Equal(-1, request.Timestamp);
            Assert.DoesNotContain("Timestamp", Encoding.ASCII.GetString(request.ToBytes()));
        }

        [Fact]
        public void UriKeepsSchemeTransportAndParametersThroughParseAndCopy()
        {
            Assert.Equal("sips:alice@127.0.0.1:5061", SIPUri.Parse("sips:alice@127.0.0.1:5061").ToString());
            Assert.Equal("sip:bob@127.0.0.1;transport=tcp;lr", new SIPUri(SIPUri.Parse("sip:bob@127.0.0.1;transport=tcp;lr")).ToString());
        }

        [Fact]
        public void HeaderParametersAfterTheBracketStayOutOfTheHost()
        {
            Assert.Equal("127.0.0.1", SIPUserAddress.Parse("Alice <sip:alice@127.0.0.1>;tag=5").Address.HostorIP);
        }

        [Fact]
        public void ReferToKeepsTheCallItReplaces()
        {
            string strRefer = "REFER sip:bob@127.0.0.1 SIP/2.0\r\n" +
                "Via: SIP/2.0/UDP 127.0.0.1:5070;branch=z9hG4bK77\r\n" +
                "Max-Forwards: 70\r\n" +
                "To: <sip:bob@127.0.0.1>\r\n" +
                "From: <sip:alice@127.0.0.1>;tag=1\r\n" +
                "Call-ID: refer1@127.0.0.1\r\n" +
                "CSeq: 1 REFER\r\n" +
                "Contact: <sip:alice@127.0.0.1:5070>\r\n" +
                "Refer-To: <sip:carol@127.0.0.1?Replaces=call7%40127.0.0.1%3Bto-tag%3D5%3Bfrom-tag%3D6>\r\n" +
                "Content-Length: 0\r\n\r\n";

            SIPRequestRefer refer = Assert.IsType<SIPRequestRefer>(SIPRequest.Parse(Encoding.ASCII.GetBytes(strRefer)));

            Assert.Equal("call7@127.0.0.1", refer.ReferTo.Replaces.CallID);
            Assert.Equal("5", refer.ReferTo.Replaces.ToTag);
        }
    }
}
