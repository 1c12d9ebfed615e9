using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Messaging.RTP;
using Evtaria.Modules.VoIPModule.Audio.Codecs;

namespace Evtaria.Modules.VoIPModule.Audio
{
    /// <summary>
    /// The audio side of a conference that the module itself speaks into (announcements) and
    /// records from. Its audio is G.711 A-law, 8 kHz, 8 bit, mono.
    /// </summary>
    public interface IRTPAudioRecorderAndSenderSession
    {
        /// <summary>
        /// Mixes the audio into what every participant hears; without bAsync the call returns
        /// once all of it has been mixed.
        /// </summary>
        void SendPCMAudio(byte[] audio, bool bAsync);

        /// <summary>
        /// Raised when all audio sent so far has been mixed.
        /// </summary>
        event EventHandler OnAudioSent;

        /// <summary>
        /// Drops the audio not mixed yet.
        /// </summary>
        void CancelAudioSending();
        void StartAudioRecording();
        void StopAudioRecording();
        void WriteRecordedPCMAudioToWaveFile(string strFilePath);
    }

    /// <summary>
    /// Mixes the audio of the RTP sessions of a conference: every 20 ms each participant is sent
    /// the sum of what the others said in that time, and of what the module's own session speaks.
    /// Each session's audio is decoded and encoded in its own G.711 form (PCMU or PCMA).
    /// </summary>
    public class RTPAudioMixer
    {
        private const int SAMPLES_PER_FRAME = 160;

        private class Participant
        {
            public RTPSession Session;
            public Queue<short[]> Frames = new Queue<short[]>();
            public uint Timestamp;
        }

        private class MixerSession : IRTPAudioRecorderAndSenderSession
        {
            public readonly Queue<short[]> Frames = new Queue<short[]>();
            public MemoryStream Recording;
            public MemoryStream Recorded;

            public event EventHandler OnAudioSent;

            public void CancelAudioSending()
            {
                lock (Frames)
                {
                    Frames.Clear();
                }
            }

            /// <summary>
            /// The next frame to mix, null when there is none; taking the last one raises
            /// OnAudioSent.
            /// </summary>
            public short[] NextFrame()
            {
                short[] frame;
                lock (Frames)
                {
                    if (Frames.Count == 0)
                    {
                        return null;
                    }
                    frame = Frames.Dequeue();
                    if (Frames.Count > 0)
                    {
                        return frame;
                    }
                }
                OnAudioSent?.Invoke(this, EventArgs.Empty);
                return frame;
            }

            public void SendPCMAudio(byte[] audio, bool bAsync)
            {
                short[] samples = ALaw.DecodeToPCM(audio);
                lock (Frames)
                {
                    for (int i = 0; i < samples.Length; i += SAMPLES_PER_FRAME)
                    {
                        short[] frame = new short[SAMPLES_PER_FRAME];
                        Array.Copy(samples, i, frame, 0, Math.Min(SAMPLES_PER_FRAME, samples.Length - i));
                        Frames.Enqueue(frame);
                    }
                }
                while (!bAsync)
                {
                    lock (Frames)
                    {
                        if (Frames.Count == 0)
                        {
                            return;
                        }
                    }
                    Thread.Sleep(20);
                }
            }

            public void StartAudioRecording()
            {
                lock (Frames)
                {
                    Recording = new MemoryStream();
                }
            }

            public void StopAudioRecording()
            {
                lock (Frames)
                {
                    Recorded = Recording;
                    Recording = null;
                }
            }

            /// <summary>
            /// Writes what was recorded between start and stop as a 16-bit PCM wave file.
            /// </summary>
            public void WriteRecordedPCMAudioToWaveFile(string strFilePath)
            {
                byte[] data = Recorded == null ? new byte[0] : Recorded.ToArray();
                using (BinaryWriter writer = new BinaryWriter(File.Create(strFilePath)))
                {
                    writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                    writer.Write(36 + data.Length);
                    writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                    writer.Write(16);
                    writer.Write((short)1);
                    writer.Write((short)1);
                    writer.Write(8000);
                    writer.Write(16000);
                    writer.Write((short)2);
                    writer.Write((short)16);
                    writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                    writer.Write(data.Length);
                    writer.Write(data);
                }
            }
        }

        private readonly CTraceLogger m_Logger;
        private readonly List<Participant> m_listParticipants = new List<Participant>();
        private readonly MixerSession m_MixerSession = new MixerSession();
        private Thread m_threadMixer;
        private volatile bool m_bStop;
        private volatile bool m_bMuted;

        public RTPAudioMixer(CTraceLogger logger)
        {
            m_Logger = logger;
        }

        public IRTPAudioRecorderAndSenderSession AudioMixerSession
        {
            get { return m_MixerSession; }
        }

        /// <summary>
        /// Muted, the participants hear only the module's own session.
        /// </summary>
        public void MuteAllSessions(bool bMute)
        {
            m_bMuted = bMute;
        }

        public void AddRTPSession(RTPSession session)
        {
            Participant participant = new Participant() { Session = session };
            session.OnAudio = (rtpSession, audio) =>
            {
                short[] samples = IsMuLaw(rtpSession) ? MuLaw.DecodeToPCM(audio) : ALaw.DecodeToPCM(audio);
                lock (m_listParticipants)
                {
                    participant.Frames.Enqueue(samples);
                    // A participant whose audio is not taken keeps at most one second of it.
                    while (participant.Frames.Count > 50)
                    {
                        participant.Frames.Dequeue();
                    }
                }
            };
            lock (m_listParticipants)
            {
                m_listParticipants.Add(participant);
            }
        }

        public void RemoveRTPSession(RTPSession session)
        {
            lock (m_listParticipants)
            {
                m_listParticipants.RemoveAll(p => p.Session == session);
            }
            session.OnAudio = null;
        }

        public void Start()
        {
            m_bStop = false;
            m_threadMixer = new Thread(MixerThread) { IsBackground = true, Name = "RTPAudioMixer" };
            m_threadMixer.Start();
        }

        public void Stop()
        {
            m_bStop = true;
            if (m_threadMixer != null)
            {
                m_threadMixer.Join(1000);
                m_threadMixer = null;
            }
        }

        private static bool IsMuLaw(RTPSession session)
        {
            return session.RTPAudioFormat != null && session.RTPAudioFormat.TypeID == RTPPayloadType.TypeIDs.PCMU;
        }

        private void MixerThread()
        {
            DateTime dtNext = DateTime.UtcNow;
            while (!m_bStop)
            {
                dtNext = dtNext.AddMilliseconds(20);
                try
                {
                    MixFrame();
                }
                catch (Exception ex)
                {
                    m_Logger?.LogError(this, "MixerThread", "", m_Logger.FormatExceptionLogString(ex));
                }
                TimeSpan tsWait = dtNext - DateTime.UtcNow;
                if (tsWait > TimeSpan.Zero)
                {
                    Thread.Sleep(tsWait);
                }
            }
        }

        private void MixFrame()
        {
            short[] own = m_MixerSession.NextFrame();

            List<Participant> listParticipants;
            List<short[]> listSaid = new List<short[]>();
            lock (m_listParticipants)
            {
                listParticipants = new List<Participant>(m_listParticipants);
                foreach (Participant participant in listParticipants)
                {
                    short[] said = participant.Frames.Count > 0 ? participant.Frames.Dequeue() : null;
                    listSaid.Add(m_bMuted ? null : said);
                }
            }

            int[] total = new int[SAMPLES_PER_FRAME];
            Add(total, own, 1);
            foreach (short[] said in listSaid)
            {
                Add(total, said, 1);
            }

            lock (m_MixerSession.Frames)
            {
                if (m_MixerSession.Recording != null)
                {
                    foreach (short sample in Clamp(total))
                    {
                        m_MixerSession.Recording.WriteByte((byte)sample);
                        m_MixerSession.Recording.WriteByte((byte)(sample >> 8));
                    }
                }
            }

            for (int i = 0; i < listParticipants.Count; i++)
            {
                // Each participant hears everyone but itself.
                int[] heard = (int[])total.Clone();
                Add(heard, listSaid[i], -1);
                short[] samples = Clamp(heard);
                Participant participant = listParticipants[i];
                participant.Timestamp += SAMPLES_PER_FRAME;
                participant.Session.SendAudio(IsMuLaw(participant.Session) ? MuLaw.EncodeFromPCM(samples) : ALaw.EncodeFromPCM(samples), participant.Timestamp);
            }
        }

        private static void Add(int[] total, short[] samples, int nSign)
        {
            if (samples == null)
            {
                return;
            }
            for (int i = 0; i < total.Length && i < samples.Length; i++)
            {
                total[i] += nSign * samples[i];
            }
        }

        private static short[] Clamp(int[] total)
        {
            short[] samples = new short[total.Length];
            for (int i = 0; i < total.Length; i++)
            {
                samples[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, total[i]));
            }
            return samples;
        }
    }
}
