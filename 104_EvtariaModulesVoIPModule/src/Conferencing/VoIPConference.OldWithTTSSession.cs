/*
 * Runs a conference by feeding each SIP participant's RTP audio into one mixer, and announces
 * joins and leaves with synthesized speech sent through the mixer's own session. The participant
 * list is guarded by locking on the list, and announcements are serialized by locking on the
 * conference. When a participant's call completes, it is removed. If exactly one remains, the
 * conference is shut down on a separate thread. If none remain, OnConferenceCompleted is raised
 * directly. VoIPSessionWithTTS pairs a session with its own voice manager and sends speech to it
 * synchronously.
 */
using Evtaria.Messaging.SDP;
using Evtaria.Messaging.SIP;
using Evtaria.Modules.VoIPModule.Audio;
using Evtaria.Telephony.Voice;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Threading;
using Evtaria.Messaging.RTP;

namespace Evtaria.Modules.VoIPModule.Conferencing
{
    public class VoIPConference_Old
    {
        public delegate void ConferenceCompletedDelegate(VoIPConference_Old conference);
        
        /// <summary>
        /// Receives every participant's RTP session; its AudioMixerSession is the outgoing channel
        /// used for announcements.
        /// </summary>
        private RTPAudioMixer m_AudioMixer;
        private SIPVoIPClient m_VoipClient;

        public Guid ID { get; private set; }
        public VoiceManager VoiceManager { get; set; }
        public SpeechAudioFormatInfo AudioFormat { get; set; }
        public VoiceInformation VoiceInformation { get; set; }
        public event ConferenceCompletedDelegate OnConferenceCompleted;

        private List<VoIPSessionWithTTS> m_listSessions = new List<VoIPSessionWithTTS>();

        public VoIPConference_Old(SIPVoIPClient voipClient, VoiceInformation voiceInfo)
        {
            this.m_VoipClient = voipClient;
            this.VoiceManager = VoiceManager.CreateManager();
            // Announcements are synthesized at a fixed 8000 Hz, 16-bit, mono format, independent
            // of any participant's negotiated RTP format.
            this.AudioFormat = new SpeechAudioFormatInfo(8000, AudioBitsPerSample.Sixteen, System.Speech.AudioFormat.AudioChannel.Mono);
            this.VoiceInformation = voiceInfo;

            this.m_AudioMixer = new RTPAudioMixer(voipClient.Logger);
        }

        public IRTPAudioRecorderAndSenderSession AudioMixerSession
        {
            get
            {
                return this.m_AudioMixer.AudioMixerSession;
            }
        }

        public void MuteAllSessions(bool bMute)
        {
            m_AudioMixer.MuteAllSessions(bMute);
        }
        /// <summary>
        /// The list, the mixer and the call-completed subscription change together under the lock.
        /// The join announcement is sent after the lock is released, so speech synthesis does not
        /// hold up other list changes.
        /// </summary>
        public void AddSession(SIPVoIPSession session, VoiceInformation voiceInfo)
        {
            lock (m_listSessions)
            {
                this.m_listSessions.Add(new VoIPSessionWithTTS(session, voiceInfo));
                this.m_AudioMixer.AddRTPSession(session.RTPSession);
                session.OnCallCompleted += this.OnConferenceParticipantCallDroped;
            }
            this.SendTTS(string.Format("{0} has joined.", this.GetSessionUsername(session)), true);
        }
        public void AddSession(VoIPSessionWithTTS session)
        {
            lock (m_listSessions)
            {
                this.m_listSessions.Add(session);
                this.m_AudioMixer.AddRTPSession(session.RTPSession);
                session.VoIPSession.OnCallCompleted += this.OnConferenceParticipantCallDroped;
            }
            this.SendTTS(string.Format("{0} has joined.", this.GetSessionUsername(session.VoIPSession)), true);
        }
        public void RemoveSession(VoIPSessionWithTTS session)
        {
            lock (m_listSessions)
            {
                this.m_listSessions.Remove(session);
                this.m_AudioMixer.RemoveRTPSession(session.RTPSession);
                session.VoIPSession.OnCallCompleted -= OnConferenceParticipantCallDroped;
            }
        }
        /// <summary>
        /// Looks up the wrapper by its SIP session, and does nothing if it is not found. If the
        /// same session was added twice, SingleOrDefault throws InvalidOperationException.
        /// </summary>
        public void RemoveSession(SIPVoIPSession session)
        {
            lock (m_listSessions)
            {
                var sess = this.m_listSessions.SingleOrDefault(s => s.VoIPSession == session);
                if (sess != null)
                {
                    this.m_listSessions.Remove(sess);
                    this.m_AudioMixer.RemoveRTPSession(session.RTPSession);
                    session.OnCallCompleted -= this.OnConferenceParticipantCallDroped;
                }
            }
        }
        public void Start()
        {
            m_AudioMixer.Start();
        }
        /// <summary>
        /// Stops the mixer first, then hangs up and cleans up each participant in turn, which can
        /// take about two seconds per session. It raises OnConferenceCompleted once at the end.
        /// </summary>
        public void StopAndCleanUp()
        {
            this.m_AudioMixer.Stop();

            lock (m_listSessions)
            {
                foreach (VoIPSessionWithTTS session in this.m_listSessions)
                {
                    this.DropCall(session.VoIPSession);
                    this.m_VoipClient.CleanUpAfterVoipSession(session.VoIPSession);
                    session.VoIPSession.OnCallCompleted -= this.OnConferenceParticipantCallDroped;
                }
            }

            if (this.OnConferenceCompleted != null)
                this.OnConferenceCompleted(this);
        }
        /// <summary>
        /// All participants are muted while the announcement plays and unmuted afterwards. The lock
        /// keeps two announcements from interleaving their mute and unmute steps.
        /// </summary>
        public void SendTTS(string strText, bool bMuteOthers)
        {
            lock (this)
            {
                MemoryStream audioSamples = new MemoryStream();

                this.VoiceManager.Speak(this.VoiceInformation, audioSamples, this.AudioFormat, strText);
                if (bMuteOthers)
                    MuteAllSessions(true);
                this.AudioMixerSession.SendPCMAudio(audioSamples.ToArray(), false);

                if (bMuteOthers)
                    MuteAllSessions(false);
            }
        }
        public void SendTTS(string strText)
        {
            SendTTS(strText, false);
        }

        public void SetSessionMediaState(SDPMediaStates state)
        {
            lock (this.m_listSessions)
            {
                foreach (VoIPSessionWithTTS session in this.m_listSessions)
                {
                    this.m_VoipClient.SetSessionMediaState(session.VoIPSession, state);
                }
            }
        }

        /// <summary>
        /// Polls the RTP buffer up to 10 times at 100 ms (about 1 s), then waits a further fixed
        /// second, so a participant can wait up to about 2 s before BYE. Errors from Bye are
        /// swallowed so that cleanup of the other sessions continues.
        /// </summary>
        private void DropCall(SIPVoIPSession session)
        {
            // wait until rtp buffer is empty
            for (int i = 0; i < 10; i++)
            {
                if (session.RTPSession.IsAudioBufferEmpty())
                    break;
                Thread.Sleep(100);
            }

            Thread.Sleep(1000);

            try
            {
                m_VoipClient.Bye(session);
            } catch { }
        }
        /// <summary>
        /// Runs when any participant's call completes. The remaining count is read under the lock
        /// after removal.
        /// </summary>
        private void OnConferenceParticipantCallDroped(SIPVoIPSession session)
        {
            this.RemoveSession(session);

            int nNumSessions = 0;
            lock (this.m_listSessions)
            {
                nNumSessions = this.m_listSessions.Count;
            }

            // Example: with three participants, one leaving leaves two, so only the leave
            // announcement plays. When the next one leaves, the last participant hears both
            // messages and the conference stops. If the count is zero, completion is raised
            // instead.
            if (nNumSessions > 0)
            {
                this.SendTTS(string.Format("{0} has leaved.", this.GetSessionUsername(session)), true);

                if (nNumSessions == 1)
                {
                    this.SendTTS("You are the one and only participant in the conference. The call will be dropped.");
                    // Using another thread because we don't support probably another session termination will probably joins the finalization and
                    // terminates also the last session.
                    new Thread(delegate(object o)
                    {
                        this.StopAndCleanUp();
                    }).Start();
                }
            }
            // no more sessions left
            else if (this.OnConferenceCompleted != null)
                this.OnConferenceCompleted(this);
        }
        /// <summary>
        /// Uses the remote display name, falling back to the user part of the SIP address when the
        /// name is null or empty.
        /// </summary>
        private string GetSessionUsername(SIPVoIPSession session)
        {
            string strUserName = session.RemoteUserAddress.DisplayName;
            if (string.IsNullOrEmpty(strUserName)) strUserName = session.RemoteUserAddress.Address.UserName;
            return strUserName;
        }
    }

    /// <summary>
    /// Wraps one SIP session for direct speech. Unlike the conference's fixed format, its audio
    /// format is derived from the session's negotiated RTP audio format.
    /// </summary>
    public class VoIPSessionWithTTS
    {
        public SIPVoIPSession VoIPSession { get; private set; }
        public RTPSession RTPSession { get; private set; }
        public VoiceManager VoiceManager { get; set; }
        public SpeechAudioFormatInfo AudioFormat { get; set; }
        public VoiceInformation VoiceInformation { get; set; }

        public VoIPSessionWithTTS(SIPVoIPSession session, VoiceInformation voiceInfo)
        {
            this.VoIPSession = session;
            this.RTPSession = session.RTPSession;
            this.VoiceManager = VoiceManager.CreateManager();
            this.AudioFormat = AudioFormatManager.GetSpeechAudioFormatFromRTPAudioFormat(session.RTPSession.RTPAudioFormat);
            this.VoiceInformation = voiceInfo;
        }

        /// <summary>
        /// Blocks until the RTP layer reports that the audio was sent. A send error reported to the
        /// callback is rethrown on the calling thread once the event is set.
        /// </summary>
        public void SendTTS(string strText)
        {
            MemoryStream audioSamples = new MemoryStream();

            this.VoiceManager.Speak(this.VoiceInformation, audioSamples, this.AudioFormat, strText);

            AutoResetEvent evSpeakCompleted = new AutoResetEvent(false);
            Exception sendError = null;
            RTPSession.AudioSentDelegate fnSpeakCompleted = delegate(Exception ex)
            {
                sendError = ex;
                evSpeakCompleted.Set();
            };
            this.VoIPSession.RTPSession.SendAudioAsynch(audioSamples.ToArray(), fnSpeakCompleted);
            // WaitOne has no timeout, so this thread stays blocked until the RTP layer invokes the
            // callback.
            evSpeakCompleted.WaitOne();
            if (sendError != null) throw sendError;
        }

    }
}
