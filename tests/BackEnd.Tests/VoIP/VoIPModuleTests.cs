using System;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Threading;
using BackEnd.Tests.Modules;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Messaging.RTP;
using Evtaria.Messaging.SIP;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.Transports;
using Evtaria.Modules;
using Evtaria.Modules.VoIPModule;
using Evtaria.Modules.VoIPModule.Audio.Codecs;
using Evtaria.Modules.VoIPModule.Common;
using Evtaria.Telephony.Multimedia;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.VoIP
{
    [Collection("VoIPMainModule")]
    public class VoIPModuleTests
    {
        private static int FreeUdpPort()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        private static VoIPSubService Trunk(int nLocalPort, int nPeerPort)
        {
            return new VoIPSubService
            {
                MainModule = VoIPMainModule.Instance, Name = "SIP Trunk " + nLocalPort, IsActive = true,
                SIPUser = "sip:evtaria@127.0.0.1", Password = "", VoIPServer = "127.0.0.1:" + nPeerPort, LocalAddress = "127.0.0.1:" + nLocalPort,
                LocalPublicAddress = "", PublicCallbackAddress = "", TTSEngine = "Stand-in Voice", InputTimeout = 5000, InputTerminator = '#',
                VoiceXmlFile = "AlertCall.vxml", MappingFileName = "DefaultMapping.xml", CallTimeout = 20000, ProceedingTimeout = 10000,
                ConnectionType = VoIPSubService.ConnectionTypes.SIPTrunk, SIPTransport = VoIPSubService.SIPTransportProtocols.UDP,
                RTPPortRangeBegin = 41000, RTPPortRangeEnd = 41100, DontReInviteOnResponseStatusCodes = "", MaxParallelCalls = -1,
                InboundCallsEnabled = true, ReservedInboundLines = 0, CombineAlertCallsVoiceXmlFile = "",
                NumberTransforms = new NumberTransform[0], VoiceXmlPerDestination = new VoiceXmlMapping[0]
            };
        }

        private sealed class InitializedTrunk : VoIPSubService
        {
            public MessageHandlerCheckResults Check(CXMLMessage message)
            {
                ServiceInitializedAfterModuleStart = true;
                CanHandleMessages = true;
                return CheckReceivedMessage(message);
            }
        }

        [Fact]
        public void AVoiceMessageIsTakenWhileAlertCallsAreCombined()
        {
            var trunk = new InitializedTrunk { MainModule = VoIPMainModule.Instance, Name = "SIP Trunk combining", IsActive = true, MaxParallelCalls = -1, InboundCallsEnabled = true, CombineAlertCalls = true };
            var message = new CXMLMessage("<mm_message><mm_header type=\"user\" index=\"5202\" mediatype_to=\"VTS\" to=\"sip:alice@127.0.0.1\"/><mm_body>Disk full</mm_body></mm_message>");
            Assert.Equal(MessageHandlerCheckResults.CanHandleMessage, trunk.Check(message));
        }

        [Fact]
        public void An8BitPcmFileIsWidenedBeforeItIsCompanded()
        {
            var wave = new Wave { AudioFormat = Wave.Formats.PCM, BitsPerSample = 8, Channels = 1, ClockRate = 8000, AudioData = new byte[] { 0x80, 0xC0, 0x40, 0xFF } };
            typeof(VoIPSubService).Assembly.GetType("Evtaria.Modules.VoIPModule.Audio.AudioFormatManager")
                .GetMethod("ConvertWave", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { wave, Wave.Formats.ALAW });
            Assert.Equal(8, wave.BitsPerSample);
            Assert.Equal(ALaw.EncodeFromPCM(new short[] { 0, 0x4000, -0x4000, 0x7F00 }), wave.AudioData);
        }

        [Fact]
        public void AVoiceMessageIsCalledOutAndSpokenToThePeer()
        {
            int nModulePort = FreeUdpPort();
            int nPeerPort = FreeUdpPort();
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(VoIPMainModule.Instance);
            // The call script and word mappings are copied beside the tests.
            VoIPMainModule.Instance.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // The called phone: accepts every call and counts the audio it hears.
            var peer = new SIPVoIPClient(new TransportUDP { IPAddressFamily = AddressFamily.InterNetwork, LocalEndPoint = new IPEndPoint(IPAddress.Loopback, nPeerPort), RemoteEndPoint = new IPEndPoint(IPAddress.Loopback, nModulePort) })
            {
                UserAddress = SIPUserAddress.Parse("sip:alice@127.0.0.1:" + nPeerPort), RTPPortRangeBegin = 42000, RTPPortRangeEnd = 42100
            };
            peer.MediaChain.AddMedia(RTPPayloadType.PCMU, 20580);
            peer.MediaChain.AddMedia(RTPPayloadType.PCMA, 20580);
            int nAudioBytes = 0;
            var called = new ManualResetEvent(false);
            var hungUp = new ManualResetEvent(false);
            peer.OnIncomingInvite = transaction =>
            {
                SIPVoIPSession session = peer.AcceptIncommingCall(transaction);
                session.RTPSession.OnAudio = (rtp, audio) => Interlocked.Add(ref nAudioBytes, audio.Length);
                session.OnCallCompleted += completed => hungUp.Set();
                called.Set();
            };
            peer.Start();

            VoIPSubService trunk = Trunk(nModulePort, nPeerPort);
            trunk.StartService(true);
            try
            {
                for (int i = 0; i < 100 && trunk.ServiceStatus.ServiceHealth != ServiceHealths.OK; i++)
                    Thread.Sleep(100);
                Assert.Equal(ServiceHealths.OK, trunk.ServiceStatus.ServiceHealth);

                var message = new CXMLMessage("<mm_message><mm_header type=\"user\" service_from=\"//q:mmevents/Kernel\" service_to=\"//q:mmvoipmodule/VOIPModule/" + trunk.Name
                    + "\" index=\"5201\" sessionid=\"0\" mediatype_to=\"VTS\" to=\"sip:alice@127.0.0.1:" + nPeerPort + "\" subject=\"\" msg_options=\"0\"/>"
                    + "<mm_body>Disk full on srv1</mm_body></mm_message>");
                trunk.AddMessage(message);

                Assert.True(called.WaitOne(20000), "the peer was not called");
                CXMLMessage status = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_header/@index") == "5201"
                    && m.GetNodeValue("mm_message/mm_status/@status") != "buffered" && m.GetNodeValue("mm_message/mm_status/@status") != "transmitted", 30000);
                Assert.NotNull(status);
                Assert.Equal("delivered", status.GetNodeValue("mm_message/mm_status/@status"));
                Assert.True(nAudioBytes > 0, "no audio was heard");
                Assert.True(hungUp.WaitOne(5000), "the module did not hang up after its script");
            }
            finally
            {
                trunk.StopService(true);
                peer.Stop();
            }
        }

        [Fact]
        public void AnInboundCallIsAnsweredAndTheScriptSpoken()
        {
            int nModulePort = FreeUdpPort();
            int nPeerPort = FreeUdpPort();
            RecordingCommunicator.InstallInto(VoIPMainModule.Instance);
            VoIPMainModule.Instance.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // The calling phone.
            var peer = new SIPVoIPClient(new TransportUDP { IPAddressFamily = AddressFamily.InterNetwork, LocalEndPoint = new IPEndPoint(IPAddress.Loopback, nPeerPort), RemoteEndPoint = new IPEndPoint(IPAddress.Loopback, nModulePort) })
            {
                UserAddress = SIPUserAddress.Parse("sip:bob@127.0.0.1:" + nPeerPort), RTPPortRangeBegin = 43000, RTPPortRangeEnd = 43100
            };
            peer.MediaChain.AddMedia(RTPPayloadType.PCMA, 20580);
            peer.Start();

            VoIPSubService trunk = Trunk(nModulePort, nPeerPort);
            trunk.StartService(true);
            try
            {
                for (int i = 0; i < 100 && trunk.ServiceStatus.ServiceHealth != ServiceHealths.OK; i++)
                    Thread.Sleep(100);

                int nAudioBytes = 0;
                var hungUp = new ManualResetEvent(false);
                SIPVoIPSession session = peer.InviteVoipSession(SIPUserAddress.Parse("sip:evtaria@127.0.0.1:" + nModulePort));
                session.RTPSession.OnAudio = (rtp, audio) => Interlocked.Add(ref nAudioBytes, audio.Length);
                session.OnCallCompleted += completed => hungUp.Set();

                // The script speaks its prompt and then hangs up.
                Assert.True(hungUp.WaitOne(20000), "the module did not hang up after its script");
                Assert.True(nAudioBytes > 0, "the answered call was silent");
            }
            finally
            {
                trunk.StopService(true);
                peer.Stop();
            }
        }
    }
}
