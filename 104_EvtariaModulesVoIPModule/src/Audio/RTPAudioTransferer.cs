using Evtaria.Messaging.RTP;
using Evtaria.Modules.VoIPModule.Audio.Codecs;

namespace Evtaria.Modules.VoIPModule.Audio
{
    /// <summary>
    /// Connects two calls: what one side says is sent on to the other, decoded and encoded again
    /// when the two speak different G.711 forms.
    /// </summary>
    public class RTPAudioTransferer
    {
        private readonly RTPSession m_SessionA;
        private readonly RTPSession m_SessionB;
        private uint m_nTimestampA;
        private uint m_nTimestampB;

        public RTPAudioTransferer(RTPSession sessionA, RTPSession sessionB)
        {
            m_SessionA = sessionA;
            m_SessionB = sessionB;
        }

        public void StartDirectStreaming()
        {
            m_SessionA.OnAudio = (session, audio) => { m_nTimestampB += (uint)audio.Length; m_SessionB.SendAudio(Transcode(audio, m_SessionA, m_SessionB), m_nTimestampB); };
            m_SessionB.OnAudio = (session, audio) => { m_nTimestampA += (uint)audio.Length; m_SessionA.SendAudio(Transcode(audio, m_SessionB, m_SessionA), m_nTimestampA); };
        }

        public void Stop()
        {
            m_SessionA.OnAudio = null;
            m_SessionB.OnAudio = null;
        }

        private static byte[] Transcode(byte[] audio, RTPSession from, RTPSession to)
        {
            bool bFromMuLaw = from.RTPAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU;
            bool bToMuLaw = to.RTPAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU;
            if (bFromMuLaw == bToMuLaw)
            {
                return audio;
            }
            return bToMuLaw ? MuLaw.EncodeFromPCM(ALaw.DecodeToPCM(audio)) : ALaw.EncodeFromPCM(MuLaw.DecodeToPCM(audio));
        }
    }
}
