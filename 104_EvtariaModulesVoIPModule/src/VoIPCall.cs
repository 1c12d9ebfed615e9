/*
 * Runs a single voice call over a SIP session and its RTP audio stream. It places or answers the
 * call, then works through the current alert message. A VoiceXML document is interpreted with its
 * actions wired back into this class; otherwise plain text is spoken and wave attachments are
 * played. Prompts, recordings and digit input block on AutoResetEvents, which are set by the RTP
 * send callback, the DTMF handler, the remote hang-up handler and DropCall, so a hang-up always
 * wakes a waiting prompt. Connect, transfer and conference actions coordinate with other VoIPCall
 * instances through CallTransferInfo state changes and VoIPConference events. Several alert
 * messages can be combined into one call through CombinedMessages, a shared list that is pruned by
 * expiry and attempt limits and reported through status messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Xml;
using System.Text.RegularExpressions;
//
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Messaging.RTP;
using Evtaria.Messaging.SDP;
using Evtaria.Messaging.SIP;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.DTMF;
using Evtaria.Telephony;
using Evtaria.Telephony.Voice;
using Evtaria.Telephony.Multimedia;
using Evtaria.Telephony.VoiceXml;
using Evtaria.Xml;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.OnCall;
using Evtaria.Models.OnCall;
using Evtaria.Common.EnterpriseAlert;
using Evtaria.Modules.EA;
using Evtaria.Modules.VoIPModule.Common;
using Evtaria.Modules.VoIPModule.Conferencing;
using Evtaria.Modules.VoIPModule.CallTransfer;
using Evtaria.Modules.VoIPModule.Audio;

namespace Evtaria.Modules.VoIPModule
{
    /// <summary>
    /// One instance serves one call at a time. Dispose only calls Exit, which releases the voice
    /// manager and forgets the session without sending a BYE, so ending the SIP dialog is left to
    /// DropCall.
    /// </summary>
    internal class VoIPCall : IDisposable
    {
        #region ---- Class Members ----
        /// <summary>
        /// Backing list for Destinations; within this class it is only read, written and handed on
        /// by reference in Clone.
        /// </summary>
        private List<SIPUserAddress> _Destinations /* = null */;

        internal List<SIPUserAddress> Destinations
        {
#region Property Destinations.Get
            get
            {
                return _Destinations;
            }
#endregion
#region Property Destinations.Set
            set
            {
                _Destinations = value;
            }
#endregion
        }

        /// <summary>
        /// Reset before each prompt or sound is sent and awaited afterwards. It is set by the
        /// audio-sent callback, by a DTMF terminator or a full digit count, by remote hang-up and
        /// by DropCall, so any of these ends the wait for the current announcement.
        /// </summary>
        private readonly AutoResetEvent m_callSpeakCompletedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Awaited with a timeout by digit prompts and recordings. It is set by the same DTMF,
        /// hang-up and DropCall paths as the speak event, but never by the end of audio playback.
        /// </summary>
        private readonly AutoResetEvent m_callInputCompletedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Set true by each call-setup method and set false by DropCall or a remote hang-up.
        /// VerifyConnection turns false into a DisconnectedException, and that exception unwinds
        /// prompts and VoiceXML processing.
        /// </summary>
        private bool IsConnected
        {
#region Property Connected.Get
            get;
#endregion
#region Property Connected.Set
            set;
#endregion
        }

        /// <summary>
        /// Tone string that ends digit input early. It is compared case-insensitively with each
        /// received tone and is never appended to the collected digits.
        /// </summary>
        private string m_strInputTerminator;
        /// <summary>
        /// Digits collected so far. Each digit prompt or recording resets it to empty, and until
        /// the next reset every non-terminator tone is appended to it.
        /// </summary>
        private string m_strInputResult;
        /// <summary>
        /// Number of digits that completes input on its own. Negative values disable this check.
        /// Zero never matches, because the length is tested only after a non-empty tone has been
        /// appended.
        /// </summary>
        private int m_nInputMaxCount;
        /// <summary>
        /// When true, a session is put into send-only media state around announcements and then, in
        /// the conference and unattended-transfer paths, switched back to send-receive.
        /// </summary>
        private bool m_bUseOnHold;
        /// <summary>
        /// Null means the user has not been resolved yet, and the UserID getter then tries to
        /// resolve it. The value 0 marks a name found only through a subscription.
        /// </summary>
        private int? m_nUserID;

        private SIPVoIPSession _VoIPSession /* = null */;

        internal SIPVoIPSession VoIPSession
        {
#region Property VoIPSession.Get
            get
            {
                return _VoIPSession;
            }
#endregion
#region Property VoIPSession.Private_Set
            private set
            {
                _VoIPSession = value;
            }
#endregion
        }

        /// <summary>
        /// When non-empty, ProcessMessages interprets this document instead of the message text and
        /// attachments. InitVoiceManager also reads the voice language from it.
        /// </summary>
        private string m_strVoiceXml /* = null */;

        public string VoiceXml
        {
#region Property VoiceXml.Get
            get
            {
                return m_strVoiceXml;
            }
#endregion
#region Property VoiceXml.Set
            set
            {
                m_strVoiceXml = value;
            }
#endregion
        }

        /// <summary>
        /// Taken from the sub-service in the constructor. It is used for invites, BYE, transfers
        /// and media-state changes.
        /// </summary>
        private SIPVoIPClient VoIPClient
        {
#region Property VoIPClient.Get
            get;
#endregion
#region Property VoIPClient.Set
            set;
#endregion
        }

        /// <summary>
        /// Always resolves to the module singleton, so every call shares the same module,
        /// attachment path and message sending.
        /// </summary>
        private VoIPMainModule VoIPModuleMain
        {
#region Property VoIPModuleMain.Get
            get
            {
                return VoIPMainModule.Instance;
            }
#endregion
        }

        private VoIPSubService VoIPSubService
        {
#region Property VoIPSubService.Get
            get;
#endregion
#region Property VoIPSubService.Set
            set;
#endregion
        }

        /// <summary>
        /// Empty until a session is attached, then the session's call ID, so log lines never
        /// receive a null ID.
        /// </summary>
        public string CallID
        {
#region Property CallID.Get
            get;
#endregion
#region Property CallID.Private_Set
            private set;
#endregion
        }

        /// <summary>
        /// Voice chosen in InitVoiceManager. The conference and transfer helpers pass it on, while
        /// the prompt helpers choose a voice afresh for each utterance from the requested language.
        /// </summary>
        public VoiceInformation VoiceInformation
        {
#region Property VoiceInformation.Get
            get;
#endregion
#region Property VoiceInformation.Private_Set
            private set;
#endregion
        }

        public bool IsCallUpdate
        {
#region Property IsCallUpdate.Get
            get;
#endregion
#region Property IsCallUpdate.Private_Set
            private set;
#endregion
        }

        /// <summary>
        /// Delegates to the sub-service, so the logger is only available once the constructor has
        /// stored that service.
        /// </summary>
        internal CTraceLogger Logger
        {
#region Property Logger.Get
            get
            {
                return this.VoIPSubService.Logger;
            }
#endregion
        }

        /// <summary>
        /// Creates the manager on first use when InitVoiceManager has not run or ExitVoiceManager
        /// has cleared it. A manager created here skips the language lookup and the test synthesis.
        /// </summary>
        private VoiceManager VoiceManager
        {
#region Property VoiceManager.Get
            get
            {
                if (m_VoiceManager == null)
                    m_VoiceManager = VoiceManager.CreateManager();
                return m_VoiceManager;
            }
#endregion
        }

        private VoiceManager m_VoiceManager /* = null */;
        /// <summary>
        /// Returns early if a manager already exists, which is why Init calls ExitVoiceManager
        /// first to force a fresh one. It chooses a voice for the VoiceXML language or falls back
        /// to the engine default, applies the configured rate, and synthesizes a short sample into
        /// a discarded stream. An engine or voice failure therefore surfaces during call setup
        /// rather than at the first prompt.
        /// </summary>
        private void InitVoiceManager()
        {
            if (m_VoiceManager != null)
                return;

            m_VoiceManager = VoiceManager.CreateManager();

            string strLanguage = null;
            if (!string.IsNullOrEmpty(this.VoiceXml))
            {
                XmlDocument xdoc = new XmlDocument();
                // A malformed document throws XmlException here, and that exception is not caught,
                // so call setup fails before any session is created.
                xdoc.LoadXml(this.VoiceXml);
                // This relative XPath only finds a root element named vxml without a namespace. In
                // any other case the language stays null.
                XmlNode maintag = xdoc.SelectSingleNode("vxml");
                if (maintag != null)
                    strLanguage = VoiceXmlParserInterpreter.ParseLanguageInformation(maintag);
            }

            // A null result means no installed voice matches the culture, so the engine default
            // voice is used instead.
            VoiceInformation voiceInformation = m_VoiceManager.GetVoiceInformationByCulture(this.VoIPSubService.TTSEngine, strLanguage);
            if (voiceInformation == null)
                voiceInformation = m_VoiceManager.GetVoiceInformation(this.VoIPSubService.TTSEngine);
            voiceInformation.SpeachRate = this.VoIPSubService.TTSRate;

            using (MemoryStream m = new MemoryStream())
            {
                // The sample always uses the PCMA format, whatever codec the session negotiates
                // later.
                System.Speech.AudioFormat.SpeechAudioFormatInfo format = AudioFormatManager.GetSpeechAudioFormatFromRTPAudioFormat(RTPPayloadType.PCMA);
                m_VoiceManager.Speak(voiceInformation, m, format, "test");
                m.Close();
            }
            // Stored only after the sample synthesis has succeeded.
            this.VoiceInformation = voiceInformation;
        }

        /// <summary>
        /// Failures while disposing are logged and swallowed, so Init and Exit always continue. The
        /// field is left unchanged only when Dispose itself throws.
        /// </summary>
        private void ExitVoiceManager()
        {
            try
            {
                if (m_VoiceManager != null)
                {
                    Logger.LogDebug(this, "ExitVoiceManager", this.CallID, "Disposing VoiceManager...");
                    m_VoiceManager.Dispose();
                    m_VoiceManager = null;
                    Logger.LogDebug(this, "ExitVoiceManager", this.CallID, "VoiceManager disposed");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "ExitVoiceManager", this.CallID, "Error disposing VoiceManager: " + Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Guards RaiseOnCallDroped. Only InitiateCall clears it.
        /// </summary>
        private bool _OnCallDropedRaised /* = false */;
        /// <summary>
        /// Notifies the sub-service once. Both DropCall overload paths and the conference cleanup
        /// call this method, so later calls return immediately until InitiateCall resets the flag.
        /// </summary>
        internal void RaiseOnCallDroped()
        {
            if (_OnCallDropedRaised)
                return;
            _OnCallDropedRaised = true;

            this.VoIPSubService.OnCallDroped(this);
        }
        #endregion

        #region ---- Constructors ----
        /// <summary>
        /// The passed context, or a new empty one, becomes the default. ResetMessageContext later
        /// returns to this default after an item selection has switched MessageContext to another
        /// alert.
        /// </summary>
        public VoIPCall(VoIPSubService voipSubService, MessageContext messageContext = null)
        {
            CallID = ""; // to prevent nullpointers when CallID is displayed in a log string
            this.VoIPSubService = voipSubService;
            this.VoIPClient = voipSubService.VoIPClient;

            this._MessageContextDefault = messageContext ?? new MessageContext();
            MessageContext = this._MessageContextDefault;
        }
        #endregion

        #region ---- Disposing ----

        public void Dispose()
        {
            // Only releases local resources; no BYE is sent here.
            this.Exit();
        }
        #endregion

        #region ---- Call initiation methods ----
         public void Init()
        {
            // Disposing first makes InitVoiceManager build a new manager and pick the voice again,
            // since it does nothing while a manager exists.
            ExitVoiceManager();
            InitVoiceManager();
        }

        public void Exit()
        {
            ExitVoiceManager();

            // Only the reference is cleared. The session's event subscriptions and the SIP dialog
            // are not touched here.
            if (this.VoIPSession != null)
                this.VoIPSession = null;
        }

        /// <summary>
        /// Handles an incoming call. The whole call runs on the calling thread: a single
        /// ProcessMessages pass, then DropCall, so the method returns only after hang-up.
        /// </summary>
        public void HandleCall(SIPVoIPSession voipSession)
        {
            this.IsConnected = true;

            // connect the call
            this.VoIPSession = voipSession;
            this.CallID = this.VoIPSession.CallIDAsString;
            // Subscribing here routes remote hang-up and key presses to this call. DropCall and
            // VoIPSession_OnCallCompleted remove both handlers again.
            this.VoIPSession.OnCallCompleted += new SIPVoIPSession.CallCompletedDelegate(VoIPSession_OnCallCompleted);
            this.VoIPSession.OnDTMFTone += new SIPVoIPSession.DTMFHandlerDelegate(VoIPSession_OnDTMFTone);
            InitVoiceManager();

            ProcessMessages();

            DropCall();
        }

        /// <summary>
        /// Places an outgoing call and keeps running message passes while the call is connected. It
        /// stops once HasMessagesToProcess finds no combined message with Unknown status left. A
        /// remote hang-up clears IsConnected and also ends the loop.
        /// </summary>
        public void InitiateCall(SIPUserAddress recipient)
        {
            _OnCallDropedRaised = false;

            InitVoiceManager();

            // create media chain
            SIPVoIPMediaChain mediachain = CreateMatchingMediaChainByAttachments(this.Attachments);

            // make connection
            this.VoIPSession = this.VoIPClient.InviteVoipSession(recipient, mediachain);
            // Handlers are attached only after the invite returns, so events raised during call
            // setup do not reach this call.
            this.VoIPSession.OnCallCompleted += new SIPVoIPSession.CallCompletedDelegate(VoIPSession_OnCallCompleted);
            this.VoIPSession.OnDTMFTone += new SIPVoIPSession.DTMFHandlerDelegate(VoIPSession_OnDTMFTone);
            // Assigned after the invite, so log lines written while the invite runs carry an empty
            // ID.
            this.CallID = this.VoIPSession.CallIDAsString;

            this.IsConnected = true;

            while (this.IsConnected)
            {
                ProcessMessages();

                // Passing false prunes expired messages without counting another attempt.
                if (!HasMessagesToProcess(false))
                    break;
            }

            DropCall();
        }

        /// <summary>
        /// Starts a conference that has no leg of its own. Null is passed as the initial session,
        /// so only the destinations are invited.
        /// </summary>
        public void MakeConference(IEnumerable<SIPUserAddress> destinations)
        {
            this.IsConnected = true;

            InitVoiceManager();

            // create media chain
            SIPVoIPMediaChain mediachain = CreateMatchingMediaChainByAttachments(this.Attachments);

            // starting conference
            MakeConference(destinations, null, mediachain);
        }

        /// <summary>
        /// Calls the first recipient, then hands that session to the private overload, which
        /// announces the transfer and hands the call over to the second recipient. Only the hang-up
        /// handler is attached, so key presses are not collected on this path.
        /// </summary>
        public void TransferUnattended(SIPUserAddress recipient1, SIPUserAddress recipient2)
        {
            this.IsConnected = true;

            InitVoiceManager();

            // create media chain
            SIPVoIPMediaChain mediachain = CreateMatchingMediaChainByAttachments(this.Attachments);

            // make connection
            this.VoIPSession = this.VoIPClient.InviteVoipSession(recipient1, mediachain);
            this.VoIPSession.OnCallCompleted += new SIPVoIPSession.CallCompletedDelegate(VoIPSession_OnCallCompleted);
            this.CallID = this.VoIPSession.CallIDAsString;

            // starting call transfer
            TransferUnattended(recipient2);
        }

        /// <summary>
        /// Like TransferUnattended, but the second recipient is called first and the two legs are
        /// joined by an attended transfer.
        /// </summary>
        public void TransferAttended(SIPUserAddress recipient1, SIPUserAddress recipient2)
        {
            this.IsConnected = true;

            InitVoiceManager();

            // create media chain
            SIPVoIPMediaChain mediachain = CreateMatchingMediaChainByAttachments(this.Attachments);

            // make connection
            this.VoIPSession = this.VoIPClient.InviteVoipSession(recipient1, mediachain);
            this.VoIPSession.OnCallCompleted += new SIPVoIPSession.CallCompletedDelegate(VoIPSession_OnCallCompleted);
            this.CallID = this.VoIPSession.CallIDAsString;

            TransferAttended(recipient2);
        }
        #endregion

        #region ---- Conferencing methods ----
        /// <summary>
        /// Throws before creating anything when no destination is given. Each destination is
        /// invited on its own thread, and all threads are joined before waiting. The wait for
        /// completion is 10 seconds at a time, speaking a notice into the conference after each
        /// timeout, for at most six rounds. The conference therefore ends from this side roughly 60
        /// seconds after all invites return, unless it completes earlier.
        /// </summary>
        private void MakeConference(IEnumerable<SIPUserAddress> listDestinations, SIPVoIPSession sessionInitial, SIPVoIPMediaChain mediaChain)
        {
            if (listDestinations.Count() < 1)
                throw new InvalidOperationException("No valid destinations specified!");

            VoIPConference_Old conference = new VoIPConference_Old(this.VoIPClient, this.VoiceInformation);

            if (sessionInitial != null)
            {
                // The caller's existing session hears the waiting notice before it is added to the
                // conference.
                VoIPSessionWithTTS inicall = new VoIPSessionWithTTS(sessionInitial, this.VoiceInformation);

                if (m_bUseOnHold)
                    this.VoIPClient.SetSessionMediaState(sessionInitial, SDPMediaStates.SendOnly);
                inicall.SendTTS("Please wait, the conference will be created.");
                conference.AddSession(inicall);
                if (m_bUseOnHold)
                    this.VoIPClient.SetSessionMediaState(sessionInitial, SDPMediaStates.SendReceive);
            }
            AutoResetEvent evConferenceCompleted = new AutoResetEvent(false);
            // The callback only signals the wait loop below; the conference is stopped in the
            // finally block.
            conference.OnConferenceCompleted += (VoIPConference_Old conv) => { evConferenceCompleted.Set(); };

            // start conference
            conference.Start();

            // recording conference
            conference.AudioMixerSession.StartAudioRecording();

            try
            {
                // create sessions to destinations
                List<Thread> lthreads = new List<Thread>();
                foreach (SIPUserAddress adrDestination in listDestinations)
                {
                    // Each thread captures its own foreach variable, so every thread invites a
                    // different destination. Invite or announcement failures are logged as
                    // warnings and do not stop the other destinations.
                    Thread thread = new Thread(delegate(object o)
                    {
                        try
                        {
                            SIPVoIPSession voipsession = this.VoIPClient.InviteVoipSession(adrDestination, mediaChain, true);
                            VoIPSessionWithTTS ttscall = new VoIPSessionWithTTS(voipsession, this.VoiceInformation);
                            if (m_bUseOnHold)
                                this.VoIPClient.SetSessionMediaState(voipsession, SDPMediaStates.SendOnly);
                            ttscall.SendTTS("Please wait, you will be joined.");
                            conference.AddSession(ttscall);
                            if (m_bUseOnHold)
                                this.VoIPClient.SetSessionMediaState(voipsession, SDPMediaStates.SendReceive);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogWarn(this, "MakeConference", "", Logger.FormatExceptionLogString(ex));
                        }
                    });
                    lthreads.Add(thread);
                    thread.Start();
                }
                // Joining makes sure every invite has finished, succeeded or failed, before the
                // completion wait starts.
                foreach (Thread thread in lthreads)
                    thread.Join();

                // wait for conference stopping
                int nNotifyCount = 6;
                // Trace: nNotifyCount starts at 6, and each 10-second timeout speaks once and
                // decrements it. The sixth timeout brings it to 0 and breaks out of the loop, so
                // the wait lasts at most six timeouts.
                while (!evConferenceCompleted.WaitOne(10000))
                {
                    conference.SendTTS("Enterprise Alert is speaking.");
                    nNotifyCount--;
                    if (nNotifyCount == 0)
                        break;
                }

                // save recorded conference audio
                conference.AudioMixerSession.StopAudioRecording();
                conference.AudioMixerSession.WriteRecordedPCMAudioToWaveFile(@"C:\test\recaudio.wav");
            }
            catch (Exception ex)
            {
                Logger.LogWarn(this, "MakeConference", "", Logger.FormatExceptionLogString(ex));
            }
            finally
            {
                // Cleanup and the drop notification share one try block, and every exception from
                // either is discarded.
                try
                {
                    conference.StopAndCleanUp();
                    RaiseOnCallDroped();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region ---- Callout / Transfer functions ----
        /// <summary>
        /// Announces the destination's display name on the existing session, then asks the client
        /// to transfer that session. A failure is announced instead. The call is dropped in both
        /// cases, so this leg never returns to message processing.
        /// </summary>
        private void TransferUnattended(SIPUserAddress destination)
        {
            if (m_bUseOnHold)
                this.VoIPClient.SetSessionMediaState(this.VoIPSession, SDPMediaStates.SendOnly);

            VoIPSessionWithTTS ini_tts = new VoIPSessionWithTTS(this.VoIPSession, this.VoiceInformation);
            ini_tts.SendTTS(string.Format("Please wait, you will be transfered to {0}.", destination.DisplayName));

            try
            {
                this.VoIPClient.TransferUnattended(this.VoIPSession, destination);
            }
            catch
            {
                ini_tts.SendTTS("Transfering failed. Sorry!");
            }

            DropCall();
        }

        /// <summary>
        /// Calls the destination itself, announces the other party on each leg, then joins the legs
        /// with an attended transfer. If the callout fails, the caller hears a notice, the call is
        /// dropped and the method returns. Otherwise the helper leg and this call are both ended
        /// after the transfer attempt.
        /// </summary>
        private void TransferAttended(SIPUserAddress destination)
        {
            if (m_bUseOnHold)
                this.VoIPClient.SetSessionMediaState(this.VoIPSession, SDPMediaStates.SendOnly);

            VoIPSessionWithTTS voipsessioninitiator = new VoIPSessionWithTTS(this.VoIPSession, this.VoiceInformation);
            voipsessioninitiator.SendTTS(string.Format("Please wait, you will be transfered to {0}.", destination.DisplayName));

            VoIPSessionWithTTS voipsessiontransfer = null;
            SIPVoIPSession transfersession = null;
            try
            {
                // Reusing this session's media chain offers the same codec set on both legs.
                transfersession = this.VoIPClient.InviteVoipSession(destination, this.VoIPSession.MediaChain);
                voipsessiontransfer = new VoIPSessionWithTTS(transfersession, this.VoiceInformation);
                if (m_bUseOnHold)
                    this.VoIPClient.SetSessionMediaState(transfersession, SDPMediaStates.SendOnly);
                voipsessiontransfer.SendTTS(string.Format("Please wait, you will be transfered to {0}.", this.VoIPSession.RemoteUserAddress.DisplayName));
            }
            catch (Exception ex)
            {
                // callout failed
                voipsessioninitiator.SendTTS("Destination could not be called.");
                DropCall();
                Logger.LogWarn(this, "TransferAttended", "", Logger.FormatExceptionLogString(ex));
                return;
            }

            // A failed transfer is announced on both legs. The call still proceeds to hang up both
            // legs below.
            try
            {
                this.VoIPClient.TransferAttended(this.VoIPSession, transfersession);
            }
            catch
            {
                voipsessioninitiator.SendTTS("Transfering failed. Sorry!");
                voipsessiontransfer.SendTTS("Transfering failed. Sorry!");
            }
            try
            {
                // Errors here are ignored, so the own leg is still dropped afterwards.
                DropCall(transfersession);
            }
            catch
            {
            }

            DropCall();
        }

        /// <summary>
        /// Ends a session that is not this call's own leg. It neither changes IsConnected nor
        /// raises the drop notification. The audio drain wait plus the fixed pause last at most
        /// about two seconds before the BYE, and BYE errors are ignored.
        /// </summary>
        public void DropCall(SIPVoIPSession session)
        {
            // wait until all messages are played
            for (int i = 0; i < 10; i++)
            {
                // Ten rounds of 100 ms give queued audio about one second to drain.
                if (session.RTPSession.IsAudioBufferEmpty())
                    break;

                Thread.Sleep(100);
            }

            Thread.Sleep(1000);

            try        // maybe already disconnected by other thread
            {
                this.VoIPClient.Bye(session);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends this call; calling it again is harmless. The lock serializes it with the remote
        /// hang-up handler. Only the first caller clears IsConnected and updates the transfer and
        /// conference bookkeeping, while later callers only raise the guarded drop notification.
        /// The wait events are set outside the lock, which releases every prompt or recording
        /// blocked on them. BYE and handler removal follow, with their errors ignored.
        /// </summary>
        public void DropCall()
        {
            lock (this)
            {
                if (!this.IsConnected)
                {
                    // The call was already ended by a remote hang-up or an earlier DropCall, so
                    // only the once-only notification remains.
                    RaiseOnCallDroped();
                    return;
                }

                this.IsConnected = false;

                // wait until all messages are played
                for (int i = 0; i < 10; i++)
                {
                    if (this.VoIPSession.RTPSession.IsAudioBufferEmpty())
                        break;

                    Thread.Sleep(100);
                }

                // A fixed extra second after the drain check, before the BYE is sent.
                Thread.Sleep(1000);

                // The source leg removes the shared transfer record from the manager. The
                // destination leg only reports its state, and the record stays registered.
                if (this.CallTransferInfo != null)
                {
                    if (this.CallTransferInfo.SourceCall == this)
                    {
                        this.CallTransferInfo.SetCallState(CallStates.SourceDisconnected);
                        CallTransferManager.Instance.RemoveTransferInfo(this.CallTransferInfo);
                    }
                    else if (this.CallTransferInfo.DestinationCall == this)
                    {
                        this.CallTransferInfo.SetCallState(CallStates.DestinationDisconnected);
                    }
                }

                if (this.VoIPConference != null)
                {
                    lock (this.VoIPConference)
                    {
                        // Passing true reports that this side dropped the call; the remote hang-up
                        // handler passes false.
                        this.VoIPConference.RemoveVoIPCall(this, true);
                    }
                }
            }

            // Set after the lock is released, so waiting threads that take the same lock are not
            // blocked.
            this.m_callSpeakCompletedEvent.Set();
            this.m_callInputCompletedEvent.Set();

            // Marks processing as stopped for anyone waiting on it, such as
            // CancelProcessingAndWait.
            this._ProcessingStoppedEvent.Set();

            if (this.VoIPSession != null)
            {
                try        // maybe already disconnected by other thread
                {
                    this.VoIPClient.Bye(this.VoIPSession);
                }
                catch
                {
                }

                try
                {
                    if (this.VoIPSession != null)
                    {
                        // Removing a new delegate instance works because delegate removal matches
                        // on target and method.
                        this.VoIPSession.OnCallCompleted -= new SIPVoIPSession.CallCompletedDelegate(VoIPSession_OnCallCompleted);
                        this.VoIPSession.OnDTMFTone -= new SIPVoIPSession.DTMFHandlerDelegate(VoIPSession_OnDTMFTone);
                    }
                }
                catch
                {
                }
            }

            RaiseOnCallDroped();
        }
        #endregion

        #region ---- Events ----
        /// <summary>
        /// Trace with terminator "#" and digit count 4: tones "1" and "2" leave "12", then "#" sets
        /// both events and the result stays "12". Pressing "1234" instead sets both events after
        /// the fourth tone. Setting the speak event as well cuts the running prompt short. Tones
        /// arriving when no prompt is waiting keep accumulating until the next prompt resets the
        /// buffer.
        /// </summary>
        private void VoIPSession_OnDTMFTone(DTMFSignal dtmf)
        {
            string input = dtmf.StringValue;
            if (string.IsNullOrEmpty(input))
                return;

            if (input.Equals(this.m_strInputTerminator, StringComparison.InvariantCultureIgnoreCase))
            {
                this.m_callSpeakCompletedEvent.Set();
                this.m_callInputCompletedEvent.Set();
            }
            else
            {
                this.m_strInputResult += input;

                if (this.m_nInputMaxCount >= 0 && this.m_strInputResult.Length == this.m_nInputMaxCount)
                {
                    this.m_callSpeakCompletedEvent.Set();
                    this.m_callInputCompletedEvent.Set();
                }
            }
        }

        /// <summary>
        /// Runs when the remote party hangs up. It detaches from the reporting session, clears
        /// IsConnected and updates the transfer and conference bookkeeping under the same lock as
        /// DropCall. It sends no BYE and raises no drop notification; the woken prompt fails
        /// VerifyConnection, and a later DropCall sees the call as disconnected and only raises the
        /// notification.
        /// </summary>
        private void VoIPSession_OnCallCompleted(SIPVoIPSession session)
        {
            lock (this)
            {
                session.OnCallCompleted -= new SIPVoIPSession.CallCompletedDelegate(VoIPSession_OnCallCompleted);
                session.OnDTMFTone -= new SIPVoIPSession.DTMFHandlerDelegate(VoIPSession_OnDTMFTone);

                this.IsConnected = false;

                if (this.CallTransferInfo != null)
                {
                    if (this.CallTransferInfo.SourceCall == this)
                    {
                        this.CallTransferInfo.SetCallState(CallStates.SourceDisconnected);
                        CallTransferManager.Instance.RemoveTransferInfo(this.CallTransferInfo);
                    }
                    else if (this.CallTransferInfo.DestinationCall == this)
                    {
                        this.CallTransferInfo.SetCallState(CallStates.DestinationDisconnected);
                    }
                }

                if (this.VoIPConference != null)
                {
                    lock (this.VoIPConference)
                    {
                        // False, unlike DropCall, marks a leave caused by the remote side.
                        this.VoIPConference.RemoveVoIPCall(this, false);
                    }
                }
            }

            this.m_callSpeakCompletedEvent.Set();
            this.m_callInputCompletedEvent.Set();

            this._ProcessingStoppedEvent.Set();
        }

        /// <summary>
        /// Completion callback for asynchronous audio sends. It always ends the current speak wait,
        /// and a reported send error also drops the call.
        /// </summary>
        private void VoIPSession_OnAudioSent(Exception exPosibleError)
        {
            this.m_callSpeakCompletedEvent.Set();

            if (exPosibleError != null)
                DropCall();
        }
        #endregion

        #region ---- Common members ----
        /// <summary>
        /// Starts set, meaning no processing is running. ProcessMessages resets it at its start and
        /// sets it on every exit, and the hang-up paths set it as well.
        /// </summary>
        private readonly ManualResetEvent _ProcessingStoppedEvent = new ManualResetEvent(true);
        /// <summary>
        /// Asks a running VoiceXML pass to stop. ProcessVxmlMessage only tests it when creating its
        /// interpreter, and ProcessMessages resets it at the start of each pass.
        /// </summary>
        private readonly ManualResetEvent _ProcessingCancelEvent = new ManualResetEvent(false);
        /// <summary>
        /// Serializes CancelProcessingAndWait callers.
        /// </summary>
        private readonly object _ProcessMessageLock = new object();

        /// <summary>
        /// Replaced by each ProcessVxmlMessage run, so Cancel always reaches the interpreter that
        /// started most recently.
        /// </summary>
        private VoiceXmlParserInterpreter _VoiceXmlInterpreter;

        string m_strUserName = "";
        string m_strUserFullName = "";

        /// <summary>
        /// Empty means single-message mode. Otherwise it holds every alert context of a combined
        /// call, including the first one, and the list itself is the lock for all access. Clone
        /// hands the same list instance to the copy.
        /// </summary>
        private List<MessageContext> CombinedMessages { get; set; } = new List<MessageContext>();

        private void ResetMessageContext()
        {
            this.MessageContext = this._MessageContextDefault;
        }

        private MessageContext _MessageContextDefault = new MessageContext();

        /// <summary>
        /// Gets the current MessageContext.
        /// </summary>
        public MessageContext MessageContext { get; private set; }
                
        /// <summary>
        /// Item selection uses this so that prompts, placeholders and status messages apply to the
        /// selected alert until ResetMessageContext runs.
        /// </summary>
        private void ChangeMessageContext(MessageContext messageContext)
        {
            this.MessageContext = messageContext;
        }

        /// <summary>
        /// Gets alert notification information from the current MessageContext.
        /// </summary>
        public AlertNotificationInfo AlertNotificationInfo
        {
#region Property AlertNotificationInfo.Get
            get
            {
                return this.MessageContext?.AlertNotificationInfo;
            }
#endregion
        }

        /// <summary>
        /// Prompt and message actions set CallerNumber and CalledNumber or call Assign(this) on
        /// this placeholder set before ApplyAll expands text. The values therefore carry over
        /// between actions.
        /// </summary>
        private VXmlPlaceholders Placeholders
        {
#region Property Placeholders.Get
            get
            {
                return this.MessageContext?.Placeholders;
            }
#endregion
        }

        /// <summary>
        /// Gets message text information from the current MessageContext.
        /// </summary>
        public string MessageText
        {
#region Property MessageText.Get
            get
            {
                return this.MessageContext?.Text;
            }
#endregion
        }

        /// <summary>
        /// Gets XML message from the current MessageContext.
        /// </summary>
        public CXMLMessage XmlMessage
        {
#region Property XmlMessage.Get
            get
            {
                return this.MessageContext?.XmlMessage;
            }
#endregion
        }

        /// <summary>
        /// Gets attachments from the current MessageContext.
        /// </summary>
        public string Attachments
        {
#region Property Attachments.Get
            get
            {
                return this.MessageContext?.Attachments;
            }
#endregion
        }

        public int? UserID
        {
#region Property UserID.Get
            get
            {
                // Resolves lazily: by the known user name if there is one, otherwise by the
                // caller's address. The result can still be null when nothing matches.
                if (!m_nUserID.HasValue)
                    if (string.IsNullOrEmpty(m_strUserName))
                        ResolveUserInfosByCall();
                    else
                        ResolveUserInfos(m_strUserName);
                return m_nUserID;
            }
#endregion
#region Property UserID.Set
            set
            {
                m_nUserID = value;
            }
#endregion
        }


        public string UserName
        {
#region Property UserName.Get
            get
            {
                // Mirrors UserID: a known ID is looked up directly, otherwise the caller's address
                // is tried. An unresolved name stays empty.
                if (string.IsNullOrEmpty(m_strUserName))
                    if (!m_nUserID.HasValue)
                        ResolveUserInfosByCall();
                    else
                        ResolveUserInfos(m_nUserID.Value);
                return m_strUserName;
            }
#endregion
#region Property UserName.Set
            set
            {
                m_strUserName = value;
            }
#endregion
        }

        public string UserFullName
        {
#region Property UserFullName.Get
            get
            {
                // Falls back to UserName, which may trigger a lookup, and caches that value.
                if (string.IsNullOrEmpty(m_strUserFullName))
                    m_strUserFullName = this.UserName;
                return m_strUserFullName;
            }
#endregion
#region Property UserFullName.Set
            set
            {
                m_strUserFullName = value;
            }
#endregion
        }

        /// <summary>
        /// Tries the caller as "user@host" first, then only the user part, and stops at the first
        /// profile match. Without a session or remote address it returns false without looking
        /// anything up. Lookup exceptions go to the module's exception handler and count as no
        /// match.
        /// </summary>
        private bool ResolveUserInfosByCall()
        {
            if (this.VoIPSession == null || this.VoIPSession.RemoteUserAddress == null)
                return false;

            try
            {
                string strCallNumber = CreateAddressForMMMessage(this.VoIPSession.RemoteUserAddress);
                if (ResolveUserInfosByCallNumber(strCallNumber))
                    return true;

            // Second attempt with only the user part of the caller's SIP URI.
            if (ResolveUserInfosByCallNumber(this.VoIPSession.RemoteUserAddress.Address.UserName))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this.VoIPSubService);
                return false;
            }
        }

        /// <summary>
        /// Fills the caller and called placeholders and expands placeholders inside the number,
        /// then looks for a voice profile with that address. A profile match sets ID, name and, if
        /// present, full name, and returns true. Otherwise a profile or subscription name search
        /// runs; a hit sets UserID 0 and the names, but the method still returns false, so the
        /// caller goes on to its next attempt.
        /// </summary>
        private bool ResolveUserInfosByCallNumber(string strCallNumber)
        {
            try
            {
                if (!string.IsNullOrEmpty(strCallNumber))
                {
                    Placeholders.CalledNumber = CreateAddressForMMMessage(this.VoIPSession.LocalUserAddress);
                    Placeholders.CallerNumber = CreateAddressForMMMessage(this.VoIPSession.RemoteUserAddress);
                    Placeholders.ApplyAll(ref strCallNumber);

                    // try to get user via address by contact address
                    MMPROFILE profile = ProfileDataManager.GetFirstProfileByAddress(strCallNumber, MediaType.MediaTypes.VTS);
                    if (profile != null)
                    {
                        this.UserID = profile.ID;
                        this.UserName = profile.PROFNAME;
                        if (!string.IsNullOrEmpty(profile.ADRNAME))
                            this.UserFullName = profile.ADRNAME;
                        return true;
                    }

                    // try to get user name via address by subscription
                    string userFullName;
                    string userName = ProfileDataManager.GetProfileOrSubscriptionUserNameByAddress(strCallNumber, MediaType.MediaTypes.VTS, out userFullName);
                    if (!string.IsNullOrEmpty(userName))
                    {
                        // Zero marks a subscription-only match. OnActionSendMessage only writes a
                        // user ID into outgoing messages when it is above zero.
                        this.UserID = 0;
                        this.UserName = userName;
                        if (!string.IsNullOrEmpty(userFullName))
                            this.UserFullName = userFullName;
                    }
                }
            }
            catch (Exception ex)
            {
                this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this.VoIPSubService);
            }
            return false;
        }

        /// <summary>
        /// Loads a profile by ID and copies its ID, name and optional full name. Lookup errors are
        /// reported to the module and give false.
        /// </summary>
        private bool ResolveUserInfos(int nUserID)
        {
            try
            {
                MMPROFILE profile = ProfileDataManager.GetProfileById(nUserID);
                if (profile != null)
                {
                    this.UserID = profile.ID;
                    this.UserName = profile.PROFNAME;
                    if (!string.IsNullOrEmpty(profile.ADRNAME))
                        this.UserFullName = profile.ADRNAME;
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this.VoIPSubService);
            }
            return false;
        }

        /// <summary>
        /// Same as the ID overload, but the profile is looked up by profile name.
        /// </summary>
        private bool ResolveUserInfos(string strUserName)
        {
            try
            {
                MMPROFILE profile = ProfileDataManager.GetProfileByName(strUserName);
                if (profile != null)
                {
                    this.UserID = profile.ID;
                    this.UserName = profile.PROFNAME;
                    if (!string.IsNullOrEmpty(profile.ADRNAME))
                        this.UserFullName = profile.ADRNAME;
                    return true;
                }
            }
            catch (Exception ex)
            {
                this.VoIPModuleMain.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, this.VoIPSubService);
            }
            return false;
        }
        #endregion

        #region ---- Process Messages ----

        /// <summary>
        /// The copy shares the sub-service and the current MessageContext, which becomes its
        /// default context. It shares the Destinations and CombinedMessages lists by reference.
        /// Reading UserID and UserName here may first trigger lookups against this call's session.
        /// </summary>
        public VoIPCall Clone()
        {
            return new VoIPCall(this.VoIPSubService, this.MessageContext)
            {
                VoiceXml = this.VoiceXml,

                UserID = this.UserID,
                UserName = this.UserName,
                UserFullName = this.UserFullName,
                Destinations = this.Destinations,

                CombinedMessages = this.CombinedMessages
            };
        }

        private void VerifyConnection()
        {
            if (!this.IsConnected)
                throw new DisconnectedException("Call disconnected");
        }

        /// <summary>
        /// Only applies on the destination leg of a connect. When the source caller has already
        /// gone, the script receives a Disconnected event, which it can catch, instead of
        /// continuing its prompt.
        /// </summary>
        private void VerifyCallTransferSourceConnection()
        {
            if (this.CallTransferInfo != null && this.CallTransferInfo.DestinationCall == this && !this.CallTransferInfo.SourceConnected)
                throw new VoiceXmlEventException(CatchEvents.Disconnected);
        }

        public CallTransferInfo CallTransferInfo { get; set; }

        public VoIPConference VoIPConference { get; set; }

        /// <summary>
        /// Sets the cancel flag and cancels the active interpreter, then polls every 500 ms while
        /// IsConnected is true. It therefore returns only after the call is no longer connected.
        /// The flag is reset afterwards for the next pass.
        /// </summary>
        private void CancelProcessingAndWait()
        {
            lock (_ProcessMessageLock)
            {
                // set cancelation event
                this._ProcessingCancelEvent.Set();
                if (this._VoiceXmlInterpreter != null)
                {
                    this._VoiceXmlInterpreter.Cancel();
                }

                // wait for cancellation
                while (this.IsConnected)
                    this._ProcessingStoppedEvent.WaitOne(500);

                this._ProcessingCancelEvent.Reset();
            }
        }

        /// <summary>
        /// Invoked by reflection from ProcessMessages, with the last argument telling whether this
        /// is the final part. Text is spoken in the language given in the message header.
        /// Disconnect and cancel exceptions pass through unchanged so ProcessMessages can tell them
        /// apart, and anything else becomes a ModuleException.
        /// </summary>
        public void ProcessNormalTextMessage(string strText, bool bSendStatusMessage)
        {
            try
            {
                Logger.LogDebug(this, "ProcessNormalTextMessage", this.CallID, "Starting normal text message processing...");

                // get language
                string strLanguage = XmlMessage.GetNodeValue("mm_message/mm_header/@language");

                // speak text and send status message
                OnActionPrompt(strText, strLanguage, null);
                if (bSendStatusMessage)
                    this.MessageContext?.SendStatusMessage("delivered", 0, string.Empty, false);
            }
            catch (DisconnectedException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ModuleException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Plays every wave attachment in order. It uses the same final-part status rule and
        /// exception mapping as the text path.
        /// </summary>
        public void ProcessNormalAttachmentMessage(string strAttachments, bool bSendStatusMessage)
        {
            try
            {
                Logger.LogDebug(this, "ProcessNormalAttachmentMessage", this.CallID, "Starting message processing with attachments...");

                // play sound
                PlayAttachments(strAttachments);

                // send status message
                if (bSendStatusMessage)
                    this.MessageContext?.SendStatusMessage("delivered", 0, string.Empty, false);
            }
            catch (DisconnectedException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ModuleException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds a MessageContext to the list of messages to process and changes the VoiceXml to process the messages.
        /// </summary>
        /// <param name="messageContext">The MessageContext</param>
        /// <param name="voiceXmlForCombine">The VoiceXml to process the combined alerts</param>
        public void AddMessageToProcess(MessageContext messageContext, string voiceXmlForCombine)
        {
            // When the list is empty, the current context is added first, so the alert already on
            // the line is processed together with the new one. The combined VoiceXML replaces the
            // current document for the next pass. Only the cancel event is set; the running
            // interpreter's Cancel is not called.
            lock (CombinedMessages)
            {
                bool startedProcessing = false;
                if (!CombinedMessages.Any())
                {
                    // start processing when adding first message
                    startedProcessing = true;
                    CombinedMessages.Add(MessageContext);
                }
                CombinedMessages.Add(messageContext);

                this.VoiceXml = voiceXmlForCombine;

                if (startedProcessing)
                {
                    // just set cancellation flag
                    this._ProcessingCancelEvent.Set();
                }
            }
        }

        /// <summary>
        /// Starts going to process all combined alert messages.
        /// </summary>
        /// <param name="voiceXmlForCombine">The VoiceXml to process the combined alerts</param>
        public void StartCombinedProcessing(string voiceXmlForCombine)
        {
            // Restarts combined mode with only the current context and installs the combined
            // VoiceXML.
            lock (CombinedMessages)
            {
                // clear all message contexts
                CombinedMessages.Clear();

                // add first message context again
                CombinedMessages.Add(MessageContext);

                this.VoiceXml = voiceXmlForCombine;
            }
        }

        /// <summary>
        /// Return true if there are messages yet to be processed or false if there are not
        /// </summary>
        /// <param name="isRetry">True if HasMessagesToProcess in called after a process attempt, otherwise false</param>
        public bool HasMessagesToProcess(bool isRetry)
        {
            // Pruning runs first, so expired messages and messages over the attempt limit are
            // reported and removed before the check. A retry (isRetry true) also counts one more
            // attempt for every remaining message.
            HandleExpiredMessages(isRetry);

            lock (CombinedMessages)
            {
                return CombinedMessages.Any(c => c.AlertNotificationInfo.LastStatus == Constants.TicketMessageStatus.Unknown);
            }
        }

        /// <summary>
        /// Removes expired messages from list and increases the process counter if needed
        /// </summary>
        /// <param name="incrementProcessCount">True to increase the process count of all messages, otherwise false</param>
        private void HandleExpiredMessages(bool incrementProcessCount = false)
        {
            lock (CombinedMessages)
            {
                // The loop runs over a copy, so removing entries inside the loop does not break
                // the enumeration. A context without notification info never counts as expired,
                // because the lifted comparison with null is false.
                foreach (MessageContext messageContext in CombinedMessages.ToArray())
                {
                    if (incrementProcessCount)
                    {
                        messageContext.ProcessAttempts++;
                    }

                    if (messageContext.AlertNotificationInfo?.ValidUntil < DateTime.UtcNow)
                    {
                        Logger.LogWarn(this, "HandleExpiredMessages",  "", $"Removing expired unhandled message for alert {messageContext.AlertNotificationInfo.AlertID} from current call.");

                        messageContext.SendStatusMessage("failed_final", -10000, StringTable.ERROR_MESSAGE_EXPIRED, false);
                        CombinedMessages.Remove(messageContext);
                    }
                    else if (messageContext.ProcessAttempts > Math.Max(VoIPSubService.ReInviteAttempts, 1))
                    {
                        Logger.LogWarn(this, "HandleExpiredMessages", "", $"Removing unhandled message for alert {messageContext.AlertNotificationInfo.AlertID} from current call after {VoIPSubService.ReInviteAttempts + 1} delivery attempts.");

                        messageContext.SendStatusMessage("failed", -1, StringTable.ERROR_NO_ATTENTION, false);
                        CombinedMessages.Remove(messageContext);
                    }
                }
            }
        }

        /// <summary>
        /// Handle the processing result by sending a status message for the current (or all combined) alerts.
        /// </summary>
        /// <param name="stopMultiMessageProcessing">True to treat HandleProcessingResult() as final and remove all messages from the list, otherwise false</param>
        private void HandleProcessingResult(string errorMsg = null, int code = 0, bool stopMultiMessageProcessing = false)
        {
            // Sends nothing when there is neither an error nor a stop request. A missing error
            // text becomes the unknown-error status with code -1.
            lock (CombinedMessages)
            {
                if (!CombinedMessages.Any())
                {
                    // Without combined messages only the current context is reported, and only as
                    // failed. An error-free result without a stop request sends nothing.
                    if (string.IsNullOrEmpty(errorMsg) && !stopMultiMessageProcessing)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = StringTable.STATUS_ERROR_UNKNOWN;
                        code = -1;
                    }

                    MessageContext?.SendStatusMessage("failed", code, errorMsg, false);
                }
                else
                {
                    if (string.IsNullOrEmpty(errorMsg) && !stopMultiMessageProcessing)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = StringTable.STATUS_ERROR_UNKNOWN;
                        code = -1;
                    }

                    // Without a stop request, only contexts that are expired or over the attempt
                    // limit get the failure status. With a stop request, every context gets it and
                    // the list is cleared afterwards.
                    foreach (MessageContext messageContext in CombinedMessages)
                    {
                        if (!stopMultiMessageProcessing
                            && !(messageContext.AlertNotificationInfo?.ValidUntil < DateTime.UtcNow)
                            && messageContext.ProcessAttempts <= Math.Max(VoIPSubService.ReInviteAttempts, 1))
                        {
                            continue;
                        }

                        messageContext?.SendStatusMessage("failed", code, errorMsg, false);
                    }

                    if (stopMultiMessageProcessing)
                    {
                        CombinedMessages.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Runs one processing pass. VoiceXML, if present, is the only step. Otherwise the text and
        /// then the wave attachments each become a step, and each step is invoked through
        /// reflection. Cancellation ends the pass silently. A disconnect reports its message
        /// without stopping combined processing. Any other failure goes to the module with an info
        /// message and stops combined processing with a failure status for every message.
        /// </summary>
        private void ProcessMessages()
        {
            // Both events are reset so that waiters see this pass as running and not yet
            // cancelled.
            this._ProcessingCancelEvent.Reset();
            this._ProcessingStoppedEvent.Reset();

            List<IncomingMessageProcessInfo> processInfos = new List<IncomingMessageProcessInfo>();
            try
            {
                try
                {
                    // collect method info and arguments for message processing
                    if (!string.IsNullOrEmpty(this.VoiceXml))
                    {
                        var info = new IncomingMessageProcessInfo(typeof(VoIPCall).GetMethod(nameof(ProcessVxmlMessage)), IncomingMessageProcessInfo.MessageParts.VXML);
                        info.Arguments.Add(this.VoiceXml);
                        processInfos.Add(info);
                    }
                    else
                    {
                        bool hasBodyText = !string.IsNullOrEmpty(this.MessageText);
                        // Only .wav entries count, so a message whose attachments are all other
                        // file types behaves as if it had none.
                        bool hasAttachments = !string.IsNullOrEmpty(this.Attachments) && GetAudioAttachmentsFilePaths(this.Attachments).Any();

                        if (hasBodyText)
                        {
                            var info = new IncomingMessageProcessInfo(typeof(VoIPCall).GetMethod(nameof(ProcessNormalTextMessage)), IncomingMessageProcessInfo.MessageParts.BODY);
                            info.Arguments.Add(this.MessageText);
                            processInfos.Add(info);
                        }

                        if (hasAttachments)
                        {
                            var info = new IncomingMessageProcessInfo(typeof(VoIPCall).GetMethod(nameof(ProcessNormalAttachmentMessage)), IncomingMessageProcessInfo.MessageParts.ATTACHMENTS);
                            info.Arguments.Add(this.Attachments);
                            processInfos.Add(info);
                        }
                    }

                    // check count of processing steps
                    if (processInfos.Count == 0)
                    {
                        // Raised inside the inner try and wrapped again by the general catch, it
                        // ends up in the ModuleException handler below.
                        throw new ModuleException(StringTable.STATUS_ERROR_EMPTY_BODY_NO_VXML_OR_ATT, new ArgumentException("Missing message body, voice xml and attachments."));
                    }

                    // invoke processing methods
                    bool bodyPlayed = false;
                    bool isLastPart = false;
                    for (int i = 0; i < processInfos.Count; i++)
                    {
                        IncomingMessageProcessInfo processInfo = processInfos[i];

                        if (processInfo.MessagePart == IncomingMessageProcessInfo.MessageParts.BODY && bodyPlayed)
                        {
                            continue;
                        }

                        // Only the final step gets true as its status flag. Trace: text plus
                        // attachments runs the text step with false and the attachment step with
                        // true, so one "delivered" status is sent, after the audio.
                        isLastPart = i == processInfos.Count - 1;
                        processInfo.Arguments.Add(isLastPart);

                        try
                        {
                            // Arguments are the stored step payload plus the status flag, matching
                            // the two-parameter processing methods.
                            processInfo.Method.Invoke(this, processInfo.Arguments.ToArray());
                        }
                        catch (TargetInvocationException tie)
                        {
                            if (tie.InnerException != null)
                            {
                                // Unwrapping lets the catch blocks below match
                                // DisconnectedException and OperationCanceledException by their
                                // real types.
                                throw tie.InnerException; // rethrow for outer catch blocks
                            }
                            else
                            {
                                throw tie;
                            }
                        }

                        if (processInfo.MessagePart == IncomingMessageProcessInfo.MessageParts.VXML)
                        {
                            bodyPlayed = true;
                        }
                    }

                    // After success this sends nothing, because the steps themselves report
                    // "delivered".
                    HandleProcessingResult();
                }
                catch (DisconnectedException discoEx) // disconnect notification signals obsolete processing, cannot do anything
                {
                    HandleProcessingResult(discoEx.Message);

                    this.VoIPModuleMain.HandleException(discoEx, ExceptionLevel.Warning, ExceptionFlags.None, 11120, this.VoIPSubService);
                }
                catch (OperationCanceledException) // cancellation comes from a new message, therefore silently cancel (no text-to-speech)
                {
                    Logger.LogDebug(this, "ProcessMessage", this.CallID, "Vxml interpretation canceled.");
                    // The early return skips the final Set, so the stopped event is set here
                    // instead.
                    this._ProcessingStoppedEvent.Set();
                    return;
                }
                catch (Exception ex)
                {
                    throw new ModuleException(ex.Message, ex);
                }
            }
            catch (ModuleException moduleex)
            {
                // SendInfoMessage asks the module's exception handler to notify about the failure,
                // in addition to the status sent next.
                this.VoIPModuleMain.HandleException(moduleex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, -1, this.VoIPSubService);

                HandleProcessingResult(moduleex.Message, 0, true);
            }

            this._ProcessingStoppedEvent.Set();
        }

        /// <summary>
        /// Builds a new interpreter, pre-cancelled if a cancel request is pending. It parses the
        /// document and copies variables handed over by a call connect, then binds every VoiceXML
        /// action to a method of this call. Interpret blocks until the script ends, is cancelled or
        /// throws. Malformed XML, parse errors and interpretation errors are mapped to distinct
        /// ModuleException messages.
        /// </summary>
        public void ProcessVxmlMessage(string strVxml, bool bSendStatusMessage)
        {
            try
            {
                Logger.LogDebug(this, "ProcessVxmlMessage", this.CallID, "Starting vxml processing...");

                // create interpreter instance
                _VoiceXmlInterpreter = new VoiceXmlParserInterpreter();
                // WaitOne(0) only tests the event and never blocks.
                if (this._ProcessingCancelEvent.WaitOne(0))
                {
                    _VoiceXmlInterpreter.Cancel();
                }
                XmlDocument docVxml = new XmlDocument();
                docVxml.LoadXml(strVxml);
                _VoiceXmlInterpreter.Parse(docVxml);

                // On a destination leg, these are the variables the source call's connect action
                // passed along, so the destination script can use them.
                if (this.CallTransferInfo != null && this.CallTransferInfo.VXmlVariables != null)
                {
                    VoiceXmlParserInterpreter.SetVariables(_VoiceXmlInterpreter.GlobalVars, this.CallTransferInfo.VXmlVariables);
                }

                // define actions
                _VoiceXmlInterpreter.Actions.OnActionPrompt = new VoiceXmlParserActions.ActionPrompt(OnActionPrompt);
                _VoiceXmlInterpreter.Actions.OnActionPromptWithDTMF = new VoiceXmlParserActions.ActionPromptWithDTMF(OnActionPromptWithDTMF);
                _VoiceXmlInterpreter.Actions.OnActionSendMessage = new VoiceXmlParserActions.ActionSendMessage(OnActionSendMessage);
                _VoiceXmlInterpreter.Actions.OnActionSendStatusMessage = new VoiceXmlParserActions.ActionSendStatusMessage(OnActionSendStatusMessage);
                _VoiceXmlInterpreter.Actions.OnActionIfEvaluationFunction = new VoiceXmlParserActions.ActionIfEvaluationFunction(OnActionIfEvaluationFunction);
                _VoiceXmlInterpreter.Actions.OnActionPlaySound = new VoiceXmlParserActions.ActionPlaySound(OnActionPlaySound);
                _VoiceXmlInterpreter.Actions.OnActionPlaySystemSound = new VoiceXmlParserActions.ActionPlaySystemSound(OnActionPlaySystemSound);
                _VoiceXmlInterpreter.Actions.OnActionRecord = new VoiceXmlParserActions.ActionRecord(OnActionRecord);
                _VoiceXmlInterpreter.Actions.OnActionCallConnect = new Action<CallConnectArguments>(OnActionCallConnect);
                _VoiceXmlInterpreter.Actions.OnActionCallConnectAccept = new Action(OnActionCallConnectAccept);
                _VoiceXmlInterpreter.Actions.OnActionCallTransfer = new Action(OnActionCallTransfer);
                _VoiceXmlInterpreter.Actions.OnActionResolveUserName = new VoiceXmlParserActions.ActionResolveUserName(OnActionResolveUserName);
                _VoiceXmlInterpreter.Actions.OnActionCreateConference = new Action<CreateConferenceArguments>(OnActionCreateConference);
                _VoiceXmlInterpreter.Actions.OnActionJoinConference = new Action(OnActionJoinConference);
                _VoiceXmlInterpreter.Actions.CustomActionArgument = null;
                _VoiceXmlInterpreter.Actions.OnActionDisconnect = new VoiceXmlParserActions.ActionDisconnect(OnActionDisconnect);
                _VoiceXmlInterpreter.Actions.OnActionCanceled = new VoiceXmlParserActions.ActionCanceled(OnActionCanceled);

                // handle item selections
                _VoiceXmlInterpreter.Actions.OnActionSelectItems = new VoiceXmlParserActions.ActionSelectItems(OnActionSelectItems);
                _VoiceXmlInterpreter.Actions.OnActionGetItemCount = new VoiceXmlParserActions.ActionGetItemCount(OnActionGetItemCount);
                _VoiceXmlInterpreter.Actions.OnActionSelectItem = new VoiceXmlParserActions.ActionSelectItem(OnActionSelectItem);
                _VoiceXmlInterpreter.Actions.OnActionCleanupItemSelection = new Action(OnActionCleanupItemSelection);

                // start processing
                _VoiceXmlInterpreter.Interpret();

                // send status message
                if (bSendStatusMessage)
                    this.MessageContext?.SendStatusMessage("delivered", 0, string.Empty, false);

            }
            catch (DisconnectedException)
            {
                throw;
            }
            catch (XmlException xmlex)
            {
                throw new ModuleException(StringTable.LOG_ERROR_VXML_MALFORMED, xmlex);
            }
            catch (VoiceXmlParseException pex)
            {
                throw new ModuleException(StringTable.LOG_ERROR_VXML_PARSE, pex);
            }
            catch (VoiceXmlInterpretException iex)
            {
                throw new ModuleException(StringTable.LOG_ERROR_VXML_INTERPRET, iex);
            }
        }
        #endregion

        #region ---- VXML Actions ----
        #region -- Playing sounds and text to speech --
        /// <summary>
        /// Checks both this call and, on a destination leg, the source call, then waits half a
        /// second. It expands placeholders and word mappings, speaks the text and returns the
        /// digits collected. When the prompt asks for it, a status message is sent as soon as the
        /// audio has been queued, not after it has played.
        /// </summary>
        private string OnActionPromptWithDTMF(PromptWithDTMFOptions callOptions, string language, Object customArgument)
        {
            VerifyConnection();
            VerifyCallTransferSourceConnection();
            Thread.Sleep(500);

            string retValue = String.Empty;

            try
            {
                Logger.LogDebug(this, "OnActionPromptWithDTMF", this.CallID, $"START: {callOptions.Text}");
                Logger.LogDebug(this, "OnActionPromptWithDTMF", this.CallID, $"Passed language: {language}");

                Logger.LogDebug(this, "OnActionPromptWithDTMF", this.CallID, "Preparing text");

                Placeholders.Assign(this);
                string strText = Placeholders.ApplyAll(callOptions.Text);

                ApplyTTSWordMappings(ref strText);

                MethodInfo callbackmethod = null;
                Object[] callbackarguments = null;

                if (callOptions.SendStatusWhenPrompt)
                {
                    // The private status handler is found through reflection so it can be passed
                    // to the TTS helper as a generic callback.
                    callbackmethod = typeof(VoIPCall).GetMethod(nameof(OnActionSendStatusMessage), BindingFlags.Instance | BindingFlags.NonPublic);
                    callbackarguments = new object[] { callOptions.Status, callOptions.StatusDescription, customArgument };
                }

                retValue = CallActionTTSWithDTMFResult(strText, language, callOptions.DigitCount, this.VoIPSubService.InputTerminator, this.VoIPSubService.InputTimeout,
                                                       callbackmethod, callbackarguments,
                                                       this);


                Logger.LogDebug(this, "OnActionPrompt", this.CallID, $"Input: {retValue}");
                Logger.LogDebug(this, "OnActionPrompt", this.CallID, "STOP");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retValue;
        }

        /// <summary>
        /// Like the DTMF prompt, but without digit collection and without the source-leg check.
        /// </summary>
        private void OnActionPrompt(string strText, string language, object customArgument)
        {
            VerifyConnection();
            Thread.Sleep(500);

            try
            {
                Logger.LogDebug(this, "OnActionPrompt", this.CallID, $"START: {strText}");
                Logger.LogDebug(this, "OnActionPrompt", this.CallID, $"Passed language: {language}");

                Placeholders.Assign(this);

                string text = Placeholders.ApplyAll(strText);

                ApplyTTSWordMappings(ref text);

                CallActionTTS(text, language);

                Logger.LogDebug(this, "OnActionPrompt", this.CallID, $"STOP");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Records into record.wav under a folder named after the current UTC minute. A recording
        /// from the same minute is overwritten. Only DTMF-ended recording is supported; other
        /// options throw NotImplementedException.
        /// </summary>
        private string OnActionRecord(RecordWithDTMFOptions recordOptions, object customArgument)
        {
            VerifyConnection();
            Logger.LogDebug(this, "OnActionRecord", this.CallID, "START");

            string strRecordFolderName = GenerateRecordFolder();
            string strRecordFullPath = Path.Combine(VoIPModuleMain.AttachmentsPath, strRecordFolderName);
            if (!Directory.Exists(strRecordFullPath))
                Directory.CreateDirectory(strRecordFullPath);
            strRecordFullPath = Path.Combine(strRecordFullPath, "record.wav");
            if (File.Exists(strRecordFullPath))
                File.Delete(strRecordFullPath);

            if (recordOptions.DTMFTerminated)
            {
                // A digit count of 1 means any single key ends the recording, and so does the
                // terminator.
                CallActionRecordWithDTMFConfirm(strRecordFullPath, recordOptions.MaxRecordTime, 1, this.VoIPSubService.InputTerminator);
                // Trace with AttachmentsPath "X:\att\" (length 7): Substring(6) keeps
                // "\VoIPModule_...\record.wav". The leading backslash is what
                // GetAudioAttachmentsFilePaths strips before joining the path back onto
                // AttachmentsPath.
                Placeholders.RecordedFilePath = strRecordFullPath.Substring(VoIPModuleMain.AttachmentsPath.Length - 1);
                Logger.LogDebug(this, "OnActionRecord", this.CallID, $"STOP: {strRecordFullPath}");
                return strRecordFullPath;
            }
            else
                throw new NotImplementedException("Recording can only be terminated by DTMF input so far.");
        }

        /// <summary>
        /// Resolves the name in three ways: a relative name is tried under the module directory,
        /// then an existing path is played, and finally a name equal to a public XPaths constant is
        /// looked up in the current message and its attachments are played. Anything else throws a
        /// ModuleException.
        /// </summary>
        private void OnActionPlaySound(string strSoundFile, object customArgument)
        {
            VerifyConnection();

            Logger.LogDebug(this, "OnActionPlaySound", this.CallID, $"START: {strSoundFile}");

            if (string.IsNullOrEmpty(strSoundFile))
                throw new ModuleException(StringTable.LOG_ERROR_SOUND_INVALID, new ApplicationException($"The following sound file doesn't exist on the disk: {strSoundFile}"));

            // try to prepend module directory
            try
            {
                // The directory is prepended only when the file actually exists there; errors from
                // invalid path characters are ignored, and the name is left as it was.
                if (!Path.IsPathRooted(strSoundFile) && File.Exists(Path.Combine(VoIPMainModule.Instance.BaseDirectory, strSoundFile)))
                    strSoundFile = Path.Combine(VoIPMainModule.Instance.BaseDirectory, strSoundFile);
            }
            catch { }

            // try to resolve xpath
            if(!File.Exists(strSoundFile))
            {
                FieldInfo[] fi = typeof(XPaths).GetFields(BindingFlags.Public | BindingFlags.Static);
                foreach(FieldInfo f in fi)
                {
                    // GetRawConstantValue reads the value of each public constant, and the sound
                    // name is compared with that value.
                    if(f.GetRawConstantValue().ToString() == strSoundFile)
                    {
                        string path = this.XmlMessage?.GetNodeValue(strSoundFile);
                        // A missing node is treated as having no attachments and is not an error.
                        if(path == null)
                        {
                            Logger.LogDebug(this, "OnActionPlaySound", this.CallID, $"No attachments to play in message found.");
                            return;
                        }
                        Logger.LogDebug(this, "OnActionPlaySound", this.CallID, $"Playing attachmments of message: {path}...");
                        PlayAttachments(path);
                        return;
                    }
                }

                throw new ModuleException(StringTable.LOG_ERROR_SOUND_INVALID, new ApplicationException($"The following sound file doesn't exist on the disk: {strSoundFile}"));
            }

            Logger.LogDebug(this, "OnActionPlaySound", this.CallID, $"Playing Sound file: {strSoundFile}...");
            CallActionPlaySoundFile(strSoundFile);
            Logger.LogDebug(this, "OnActionPlaySound", this.CallID, $"STOP");
        }

        /// <summary>
        /// Builds Sounds\&lt;enum name&gt;.wav under the module directory and lets
        /// AudioFormatManager adjust the path to suit the session's codec before playing it.
        /// </summary>
        private void OnActionPlaySystemSound(SystemSounds systemSound, object customArgument)
        {
            VerifyConnection();

            Logger.LogDebug(this, "OnActionPlaySystemSound", this.CallID, $"START: {systemSound.ToString()}");

            // build file path depending on codec
            string path = Path.Combine(VoIPMainModule.Instance.BaseDirectory, "Sounds");
            path = Path.Combine(path, systemSound.ToString() + ".wav");
            AudioFormatManager.CorrectAudioFilePathByRTPMedia(ref path, this.VoIPSession.RTPSession.RTPAudioFormat);

            OnActionPlaySound(path, customArgument);

            Logger.LogDebug(this, "OnActionPlaySystemSound", this.CallID, $"STOP");
        }
        #endregion

        #region -- Transfer, Conferencing --
        /// <summary>
        /// For an on-call team destination, it finds the team or schedule by address and team code,
        /// posts an on-call alert to the kernel, and waits for the kernel's response through a
        /// CallTransferInfo registered with the transfer manager. Optional wait-loop audio plays
        /// while the call waits. Acceptance, a completed transfer or the source's own hang-up
        /// return normally; declines map to VoiceXML events, and every other outcome becomes
        /// TeamCallFailed.
        /// </summary>
        private void OnActionCallConnect(CallConnectArguments args)
        {
            VerifyConnection();

            CallConnectDestination connectTo = args.Destination;
            if (connectTo is CallConnectOnCallPersonOfTeam)
            {
                if (m_bUseOnHold)
                    this.VoIPClient.SetSessionMediaState(VoIPSession, SDPMediaStates.SendOnly);

                // create on-call alert
                Placeholders.CalledNumber = CreateAddressForMMMessage(this.VoIPSession.LocalUserAddress);
                Placeholders.CallerNumber = CreateAddressForMMMessage(this.VoIPSession.RemoteUserAddress);

                // Placeholders in the configured address are expanded with the caller and called
                // numbers in "user@host" form.
                string strAddress = Placeholders.ApplyAll(connectTo.Address);
                string alertText = Placeholders.ApplyAll(args.AlertText);
                OnCallContactAddressInfo contactInfo = OnCallDataManager.GetEntityContactAddress(MediaType.MediaTypes.VTS, null, OnCallContactAddressTypes.OnCallAddress, strAddress, ((CallConnectOnCallPersonOfTeam)connectTo).TeamCode);
                Logger.LogInfo(this, "OnActionCallConnect", this.CallID, "Searching for team by address={0} and code={1}...", strAddress, ((CallConnectOnCallPersonOfTeam)connectTo).TeamCode);
                if (contactInfo == null)
                {
                    // The retry uses the called number as the bare user part only. A second miss
                    // raises the TeamNotFound event.
                    Placeholders.CalledNumber = this.VoIPSession.LocalUserAddress.Address.UserName;
                    strAddress = Placeholders.ApplyAll(connectTo.Address);
                    Logger.LogInfo(this, "OnActionCallConnect", this.CallID, "Searching for team by address={0} and code={1}...", strAddress, ((CallConnectOnCallPersonOfTeam)connectTo).TeamCode);
                    contactInfo = OnCallDataManager.GetEntityContactAddress(MediaType.MediaTypes.VTS, null, OnCallContactAddressTypes.OnCallAddress, strAddress, ((CallConnectOnCallPersonOfTeam)connectTo).TeamCode);
                    if (contactInfo == null)
                        throw new VoiceXmlEventException(CatchEvents.TeamNotFound);
                }

                Logger.LogInfo(this, "OnActionCallConnect", this.CallID, "Team by address and code found. Creating on-call alert to call on-call person of team...");
                AlertCreatingMessageInfo alertinfo = new AlertCreatingMessageInfo();
                // A schedule is alerted as a schedule. Every other entity is
                // alerted as a team.
                alertinfo.RecipientType = contactInfo.EntityType == EntityTypes.Schedule ? EADestinationTypes.Schedule : EADestinationTypes.Team;
                alertinfo.TeamProcedure = EATeamProcedures.On_Call;
                alertinfo.AlertingTimes = EAAlertingTimes.AllDestinations;
                alertinfo.AlertDelay = EADelayAlertUntil.NoDelay;
                alertinfo.Recipient = contactInfo.EntityName;
                alertinfo.RecipientID = contactInfo.EntityID;
                alertinfo.AlertText = alertText;
                alertinfo.MediaType = new MediaType(MediaType.MediaTypes.VTS, "FF");
                alertinfo.NotificationPriority = NotificationPriorities.Low;
                alertinfo.Severity = EAAlertSeverities.Low;
                alertinfo.WorkflowAction = EAWorkflowActions.ManualAck;
                alertinfo.AlertStatusChangeNotifyOriginator = false;
                alertinfo.AlertStatusChangeNotifyManagers = false;
                alertinfo.AlertStatusChangeNotifyEscMembers = false;
                alertinfo.ReIterate = false;
                alertinfo.MaxReIterations = 0;

                // buffer connect info utils kernel responds
                this.CallTransferInfo = new CallTransferInfo(this, this.VoIPSubService);
                this.CallTransferInfo.VXmlVariables = args.Variables;
                ManualResetEvent eventDestinationCallStateChanged = new ManualResetEvent(false);
                CallStates callState = CallStates.Unknown; //  used to check how connectInfo was notified
                // Every state is recorded, but DestinationDisconnected does not end the wait, so a
                // destination leg dropping out does not stop this call from waiting.
                CallTransferInfo.OnCallStateChangedDelegate handler = (CallTransferInfo connectInfo2, CallStates state) => { callState = state; if (callState != CallStates.DestinationDisconnected) eventDestinationCallStateChanged.Set(); };
                this.CallTransferInfo.OnCallStateChanged += handler;
                CallTransferManager.Instance.BufferNewTransferInfo(this.CallTransferInfo);

                // create alert message
                string strVxml = Placeholders.ApplyAll(args.VXml.DocumentElement.OuterXml);
                CXMLMessage cxmlMessage = alertinfo.CreateAlertCreatingMessage();
                cxmlMessage.PutNode("mm_message/mm_header/@service_from", ((MainModule)VoIPModuleMain).GetServiceFrom(this.VoIPSubService));
                cxmlMessage.PutNode("mm_message/mm_header/@service_from_guid", this.VoIPSubService.ServiceID.ToString());
                cxmlMessage.PutMetaItem("VoiceTransfer", "1");
                cxmlMessage.PutMetaItem("ExternalTicketID", this.CallTransferInfo.ID.ToString());
                // let assignment group master send alert notification events back to this VoIP service
                cxmlMessage.PutMetaItem("EASendAlertEventsToServiceOn", 1.ToString());
                cxmlMessage.PutMetaItem("EASendAlertEventsToService", ((MainModule)VoIPModuleMain).GetServiceFrom(true));
                cxmlMessage.RemoveNode("mm_message/vxml");
                cxmlMessage.AddRawXml("mm_message", strVxml);
                // In attended-transfer mode, or when the same connection is configured, the alert
                // is addressed back to this service so the destination leg is placed here.
                if (this.VoIPSubService.CallTransferMode == VoIPSubService.CallTransferModes.TransferAttended || this.VoIPSubService.CallTransferUseSameConnection)
                {
                    cxmlMessage.PutNode("mm_message/mm_header/@service_to", ((MainModule)VoIPModuleMain).GetServiceFrom(this.VoIPSubService, true));
                    cxmlMessage.PutNode("mm_message/mm_header/@service_to_guid", this.VoIPSubService.ServiceID.ToString());
                }

                // post alert message to kernel
                VoIPModuleMain.SendMessage(cxmlMessage);

                // wait for on-call person accepting the alert
                Logger.LogInfo(this, "OnActionCallConnect", this.CallID, "Waiting for on-call person accepts the call...");
                // KernelResponseTimeout is in seconds; zero or less means wait without limit.
                TimeSpan timeout = VoIPMainModule.Instance.KernelResponseTimeout > 0 ? TimeSpan.FromSeconds(VoIPMainModule.Instance.KernelResponseTimeout) : Timeout.InfiniteTimeSpan;
                WaitLoop waitLoop = null;
                if (args.WaitLoops != null && args.WaitLoops.Count > 0)
                {
                    // if there is at least one wait loop, choose the autostart or the first loop
                    waitLoop = args.WaitLoops.FirstOrDefault(w => w.AutoStart);
                    if (waitLoop == null)
                        waitLoop = args.WaitLoops.First();
                }
                if (waitLoop != null)
                {
                    // The loop cycles until the call state changes: it plays the loop audio
                    // asynchronously, waits for the audio to finish or the state to change (never
                    // past the remaining timeout), cuts off any leftover audio, and pauses for the
                    // break time. The timeout is measured from the last kernel response, or from
                    // the start if there was none.
                    WaitHandle[] waits = new WaitHandle[] { this.m_callSpeakCompletedEvent, eventDestinationCallStateChanged };
                    TimeSpan breakTime = TimeSpan.FromMilliseconds(waitLoop.Break);
                    DateTime start = DateTime.UtcNow;
                    do
                    {
                        if (IsTimeout(this.CallTransferInfo.LastKernelResponseTime ?? start, timeout, out TimeSpan timeoutRemainingTimeSpan))
                            break;

                        if (waitLoop.Format == WaitLoop.Formats.Text)
                            CallActionTTS(waitLoop.Value, args.Language, true);
                        else
                            CallActionPlaySoundFile(waitLoop.Value, true);

                        if (IsTimeout(this.CallTransferInfo.LastKernelResponseTime ?? start, timeout, out timeoutRemainingTimeSpan))
                            break;

                        // With no time limit, the remaining time is InfiniteTimeSpan, so only the
                        // audio end or the state change ends this wait.
                        WaitHandle.WaitAny(waits, timeoutRemainingTimeSpan);
                        try 
                        { 
                            this.VoIPSession.RTPSession.CancelAudioSending(); 
                        } 
                        catch 
                        {
                        }

                        if (IsTimeout(this.CallTransferInfo.LastKernelResponseTime ?? start, timeout, out timeoutRemainingTimeSpan))
                            break;

                        // Trace: with 2 s remaining and a 5 s break, the break shrinks to 2 s, so
                        // the loop does not wait past the timeout.
                        if (timeoutRemainingTimeSpan > TimeSpan.Zero && timeoutRemainingTimeSpan < breakTime)
                            breakTime = timeoutRemainingTimeSpan;
                    }
                    while (!eventDestinationCallStateChanged.WaitOne(breakTime));
                }
                else
                {
                    eventDestinationCallStateChanged.WaitOne(timeout);
                }
                this.CallTransferInfo.OnCallStateChanged -= handler;

                // Unknown is left when nothing was reported before the timeout. Both Unknown and
                // DestinationDisconnected are logged as a kernel timeout and fall through to
                // TeamCallFailed.
                switch (callState)
                {
                    case CallStates.DestinationAccepted:
                    case CallStates.Transfered:
                    case CallStates.SourceDisconnected:
                        return;
                    case CallStates.TeamCallDeclined:
                        throw new VoiceXmlEventException(CatchEvents.TeamCallDeclined);
                    case CallStates.TeamNotOnCall:
                        throw new VoiceXmlEventException(CatchEvents.TeamNotOnCall);
                    case CallStates.Unknown:
                    case CallStates.DestinationDisconnected:
                        Logger.LogWarn(this, "OnActionCallConnect", this.CallID, $"Aborting Call Connect because Kernel has not responded for last {timeout.TotalSeconds} seconds.");
                        break;
                }

                throw new VoiceXmlEventException(CatchEvents.TeamCallFailed);
            }
        }

        /// <summary>
        /// A negative timeout, as with InfiniteTimeSpan, never expires. Trace: start at t, 30 s
        /// timeout, checked at t+20 s gives 10 s remaining and false; at t+31 s the remaining time
        /// is clamped to zero and the result is true.
        /// </summary>
        private bool IsTimeout(DateTime startTime, TimeSpan timeout, out TimeSpan remainingTime)
        {
            if (timeout.TotalMilliseconds < 0)
            {
                remainingTime = Timeout.InfiniteTimeSpan;
                return false;
            }

            DateTime timeoutTime = startTime + timeout;

            remainingTime = timeoutTime - DateTime.UtcNow;
            if (remainingTime.TotalMilliseconds <= 0)
            {
                remainingTime = TimeSpan.Zero;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on the destination leg when the called person accepts. It checks that a source call
        /// is still waiting and registers this call as the destination. DestinationAccepted then
        /// releases the source's wait. This call blocks until the call is transferred, the source
        /// hangs up or this leg disconnects, and then acts on that outcome.
        /// </summary>
        private void OnActionCallConnectAccept()
        {
            VerifyConnection();
            VerifyCallTransferSourceConnection();

            // check connect status
            if (this.CallTransferInfo == null)
                throw new VoiceXmlEventException(CatchEvents.Disconnected);
            else if (this.CallTransferInfo.SourceCall == this)
                throw new ApplicationException("Cannot connect to myself.");
            else if (!this.CallTransferInfo.SourceConnected)
                throw new VoiceXmlEventException(CatchEvents.Disconnected);

            // stop playing audio
            if (m_bUseOnHold)
                this.VoIPClient.SetSessionMediaState(this.VoIPSession, SDPMediaStates.SendOnly);

            // try to connect the calls
            AutoResetEvent eventSourceCallStateChanged = new AutoResetEvent(false);
            CallStates srcCallState = CallStates.Unknown; //  used to check how connectInfo was notified
            CallTransferInfo.OnCallStateChangedDelegate handler = new CallTransferInfo.OnCallStateChangedDelegate((transferInfo, state) =>
            {
                srcCallState = state;
                if (srcCallState == CallStates.SourceDisconnected
                    || srcCallState == CallStates.DestinationDisconnected
                    || srcCallState == CallStates.Transfered)
                {
                    eventSourceCallStateChanged.Set();
                }
            });
            this.CallTransferInfo.OnCallStateChanged += handler;
            // Checked again after subscribing, because a source hang-up raised before the
            // subscription would never reach the handler, and the wait below has no timeout.
            if (!this.CallTransferInfo.SourceConnected)
                throw new VoiceXmlEventException(CatchEvents.Disconnected);
            this.CallTransferInfo.SetDestinationCall(this);
            this.CallTransferInfo.SetCallState(CallStates.DestinationAccepted);
            // thread waits until transfer is completed und sources hung up

            Logger.LogInfo(this, "ConnectCalls", "", "User of destination has accepted the call transfer. Waiting for transfer...");
            // There is no timeout, so only one of the three states in the handler ends this wait.
            eventSourceCallStateChanged.WaitOne();

            this.CallTransferInfo.OnCallStateChanged -= handler;


            // When this leg disconnects, the method returns normally. A completed transfer drops
            // this leg. A source hang-up drops it in direct-streaming mode and otherwise gives the
            // script a Disconnected event.
            switch (srcCallState)
            {
                case CallStates.DestinationDisconnected:
                    break;
                case CallStates.Transfered:
                    DropCall();
                    break;
                default:
                    if (this.VoIPSubService.CallTransferMode == VoIPSubService.CallTransferModes.DirectStreaming)
                    {
                        DropCall();
                        break;
                    }
                    throw new VoiceXmlEventException(CatchEvents.Disconnected);
            }
        }

        /// <summary>
        /// Runs on the source leg once a destination has accepted. In attended mode the SIP
        /// transfer joins the legs; in any other mode the RTP streams are bridged until either side
        /// leaves. Either way, the transfer record is removed and this call is dropped, even after
        /// a logged failure.
        /// </summary>
        private void OnActionCallTransfer()
        {
            VerifyConnection();

            if (this.CallTransferInfo == null)
                throw new ApplicationException("CallTransferInfo is not set");
            else if (this.CallTransferInfo.SourceCall != this)
                throw new ApplicationException("Connect Call not initiated by this call.");
            else if (this.CallTransferInfo.DestinationCall == null)
                throw new ApplicationException("DestinationCall is not connected");

            try
            {
                if (this.VoIPSubService.CallTransferMode == VoIPSubService.CallTransferModes.TransferAttended)
                {
                    Logger.LogInfo(this, "ConnectCalls", "", "Starting attended Call transfer from Source to destination call...");
                    this.VoIPClient.TransferAttended(this.VoIPSession, this.CallTransferInfo.DestinationCall.VoIPSession);

                    this.CallTransferInfo.SetCallTransfered();
                    CallTransferManager.Instance.RemoveTransferInfo(this.CallTransferInfo);

                    Logger.LogInfo(this, "ConnectCalls", "", "Call transfered. Disconnecting source and destination call.");
                }
                else
                {
                    ConnectCalls(this.CallTransferInfo.DestinationCall);
                    CallTransferManager.Instance.RemoveTransferInfo(this.CallTransferInfo);
                }

                DropCall();
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "OnActionCallTransfer", "", Logger.FormatExceptionLogString(ex));

                DropCall();
            }
        }

        /// <summary>
        /// Bridges audio between the two RTP sessions and blocks until either leg reports a
        /// disconnect. It then marks the transfer as done and stops the bridge.
        /// </summary>
        private void ConnectCalls(VoIPCall voIPCallDestination)
        {
            AutoResetEvent eventSourceCallStateChanged = new AutoResetEvent(false);
            CallStates srcCallState = CallStates.Unknown; //  used to check how connectInfo was notified
            CallTransferInfo.OnCallStateChangedDelegate handler = new CallTransferInfo.OnCallStateChangedDelegate((transferInfo, state) => { srcCallState = state; if (srcCallState == CallStates.SourceDisconnected || srcCallState == CallStates.DestinationDisconnected) eventSourceCallStateChanged.Set(); });
            this.CallTransferInfo.OnCallStateChanged += handler;

            // start audio transfer
            RTPAudioTransferer audioTransferer = new RTPAudioTransferer(this.VoIPSession.RTPSession, voIPCallDestination.VoIPSession.RTPSession);
            Logger.LogInfo(this, "ConnectCalls", "", "Starting audio transfer between source and destination call...");
            audioTransferer.StartDirectStreaming();

            // thread waits until transfer is stopped
            eventSourceCallStateChanged.WaitOne();

            this.CallTransferInfo.OnCallStateChanged -= handler;

            this.CallTransferInfo.SetCallTransfered();

            Logger.LogInfo(this, "ConnectCalls", "", "One of the participants has leaved the transfer call. Stopping audio transfer and disconnecting the other participant.");
            audioTransferer.Stop();
        }

        /// <summary>
        /// Requires a conferencing license before checking the connection. It creates and registers
        /// a conference that runs the script's VoiceXML, joins this call to it, and posts an
        /// inbound alert-code message so the kernel can invite participants. It then blocks until
        /// the conference completes or this call leaves, and maps a declined, failed or cancelled
        /// team call to VoiceXML events.
        /// </summary>
        private void OnActionCreateConference(CreateConferenceArguments args)
        {
            if (!VoIPModuleMain.VoipConferenceLicensed)
            {
                throw new LicenseRestrictionException("Conferencing is not licensed");
            }

            VerifyConnection();

            if (m_bUseOnHold)
                this.VoIPClient.SetSessionMediaState(this.VoIPSession, SDPMediaStates.SendOnly);

            // The local (called) address goes into the message's @to and the remote caller into
            // @from, so the message appears to come from the caller.
            string fromAddress = CreateAddressForMMMessage(this.VoIPSession.LocalUserAddress);
            string toAddress = CreateAddressForMMMessage(this.VoIPSession.RemoteUserAddress);

            // resolve caller userinfo
            ResolveUserInfosByCall();

            string vxmlrawxml = Placeholders.ApplyAll(args.VXml.DocumentElement.OuterXml);

            // create conference and correlate
            Logger.LogInfo(this, "OnActionCreateConference", "", "Creating conference and sending Alert Code User message to call and invite participants...");
            // The conference ID is sent as ExternalTicketID, which ties the kernel's responses to
            // this conference.
            this.VoIPConference = new VoIPConference(this.VoIPClient);
            this.VoIPConference.InitiatorID = this.UserID;
            this.VoIPConference.LoadVoiceXml(args.VXml);
            Logger.LogInfo(this, "OnActionCreateConference", "", "New VoIP Conference with ID={0} created.", this.VoIPConference.ID.ToString());
            VoIPConferenceManager.Instance.BufferNewConference(this.VoIPConference);

            // wait for conference end
            AutoResetEvent eventConferenceLeaved = new AutoResetEvent(false);
            ConferenceCompletedStates confCompletedState = ConferenceCompletedStates.Normal;
            VoIPConference.ConferenceCompletedDelegate d_confCompleted = (conference, state) =>
            {
                confCompletedState = state;
                eventConferenceLeaved.Set();
            };
            VoIPConference.VoIPCallLeavedDelegate d_callLeaved = (voipCall) =>
            {
                if (voipCall == this)
                    eventConferenceLeaved.Set();
            };
            // Joining, subscribing and starting under the conference lock keeps DropCall and the
            // hang-up handler from removing this call in between.
            lock (this.VoIPConference)
            {
                this.VoIPConference.AddVoIPCall(this);
                this.VoIPConference.OnVoIPCallLeaved += d_callLeaved;
                this.VoIPConference.OnConferenceCompleted += d_confCompleted;

                this.VoIPConference.Start();
            }

            // create alert message
            string strServiceType = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS);
            CXMLMessage cxmlMessage = CXMLMessage.CreateUserMessage();
            cxmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
            cxmlMessage.PutNode("mm_message/mm_header/@to", fromAddress);
            cxmlMessage.PutNode("mm_message/mm_header/@from", toAddress);
            cxmlMessage.PutNode("mm_message/mm_header/@mediatype_from", strServiceType);
            cxmlMessage.PutNode("mm_message/mm_header/@service_from", ((MainModule)VoIPModuleMain).GetServiceFrom(this.VoIPSubService) + "/" + strServiceType);
            cxmlMessage.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow);
            cxmlMessage.PutNode("mm_message/mm_header/@service_from_guid", this.VoIPSubService.ServiceID.ToString());
            cxmlMessage.PutNode("mm_message/mm_body", args.AlertCode);
            cxmlMessage.PutMetaItem("EAVoiceConferenceInitiatedByVoice", "1");
            cxmlMessage.PutMetaItem("ExternalTicketID", this.VoIPConference.ID.ToString());
            // let assignment group master send alert notification events back to this VoIP service
            cxmlMessage.PutMetaItem("EASendAlertEventsToServiceOn", 1.ToString());
            cxmlMessage.PutMetaItem("EASendAlertEventsToService", ((MainModule)VoIPModuleMain).GetServiceFrom(true));
            cxmlMessage.RemoveNode("mm_message/vxml");
            cxmlMessage.AddRawXml("mm_message", vxmlrawxml);
            // Whatever an earlier record action left in the placeholders is attached; this may be
            // nothing.
            string recordFile = Placeholders.RecordedFilePath;
            cxmlMessage.AddNodeRecursive("mm_message/mm_attachments/item[@name=\"attachments\"]/value", recordFile);

            // post alert message to kernel
            VoIPModuleMain.SendMessage(cxmlMessage);

            // wait for conference stopped
            Logger.LogInfo(this, "OnActionCreateConference", "", "Waiting for participants joining the conference...");
            eventConferenceLeaved.WaitOne();

            this.VoIPConference.OnVoIPCallLeaved -= d_callLeaved;
            this.VoIPConference.OnConferenceCompleted -= d_confCompleted;

            switch (confCompletedState)
            {
                case ConferenceCompletedStates.Normal: break;
                case ConferenceCompletedStates.TeamCallDeclined: throw new VoiceXmlEventException(CatchEvents.TeamCallDeclined);
                case ConferenceCompletedStates.TeamCallFailed: throw new VoiceXmlEventException(CatchEvents.TeamCallFailed);
                // A cancelled team call is reported to the script the same way as a failed one.
                case ConferenceCompletedStates.TeamCallCancelled: throw new VoiceXmlEventException(CatchEvents.TeamCallFailed);
                default: break;
            }
        }

        /// <summary>
        /// Joins a conference that was already assigned to this call. Only this call's own leave
        /// event ends the wait; the completion event is not observed here.
        /// </summary>
        private void OnActionJoinConference()
        {
            if (this.VoIPConference == null)
                throw new NullReferenceException("No VoIP Conference object");
            if (!VoIPModuleMain.VoipConferenceLicensed)
            {
                throw new LicenseRestrictionException("Conferencing is not licensed");
            }

            AutoResetEvent eventConferenceLeaved = new AutoResetEvent(false);
            VoIPConference.VoIPCallLeavedDelegate d_callLeaved = (voipCall) =>
                {
                    if (voipCall == this)
                        eventConferenceLeaved.Set();
                };
            lock (this.VoIPConference)
            {
                this.VoIPConference.AddVoIPCall(this);
                this.VoIPConference.OnVoIPCallLeaved += d_callLeaved;
            }

            // wait for leaving conference
            eventConferenceLeaved.WaitOne();

            this.VoIPConference.OnVoIPCallLeaved -= d_callLeaved;
        }
        #endregion

        #region -- Multi message --
        /// <summary>
        /// Selects items of given type by applying a given filter.
        /// </summary>
        /// <param name="type">The type of item to select.</param>
        /// <param name="filter">Filter expression to apply when selecting items.</param>
        /// <return>An item collection as an IList.</return>
        private IList OnActionSelectItems(string type, string filter)
        {
            // Only the type "Alert" is supported, compared case-insensitively. ToList takes a
            // snapshot, so the script iterates over a fixed set.
            if ("Alert".Equals(type, StringComparison.CurrentCultureIgnoreCase))
            {
                return GetCombinedAlertMessagesQuery(filter).ToList();
            }
            else
            {
                throw new ArgumentException("Enumeration of type \"" + type + "\" not supported");
            }
        }

        /// <summary>
        /// Gets the count of items of a given type by applying a given filter.
        /// </summary>
        /// <param name="type">The type of item to select.</param>
        /// <param name="filter">Filter expression to apply when selecting items.</param>
        /// <return>The number of matching items.</return>
        private int OnActionGetItemCount(string type, string filter)
        {
            if ("Alert".Equals(type, StringComparison.CurrentCultureIgnoreCase))
            {
                return GetCombinedAlertMessagesQuery(filter).Count();
            }
            else
            {
                throw new ArgumentException("Enumeration of type \"" + type + "\" not supported");
            }
        }

        /// <summary>
        /// Select one the given item of a selection.
        /// </summary>
        /// <param name="item">The item of the current selection at given index.</param>
        /// <param name="index">The index of the given item.</param>
        /// <return>A collection of the selected item's values as a NameValueCollection.</return>
        private NameValueCollection OnActionSelectItem(object item, int index)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item), $"{nameof(item)} must not be null.");
            }

            if (item is MessageContext messageContext)
            {
                var returnCollection = new NameValueCollection();
                returnCollection["Index"] = (index + 1).ToString();
                returnCollection["Message"] = messageContext.Text;
                returnCollection["Status"] = messageContext.AlertNotificationInfo.LastStatus.ToString();

                ChangeMessageContext(messageContext);

                return returnCollection;
            }
            else
            {
                throw new ArgumentException($"Enumeration of type \"{item.GetType()}\" not supported");
            }
        }

        /// <summary>
        /// Cleans up after an item selection got processed.
        /// </summary>
        private void OnActionCleanupItemSelection()
        {
            ResetMessageContext();
        }

        /// <summary>
        /// Gets the selected alert notification messages by applying a given filter.
        /// </summary>
        /// <param name="filter">Filter expression to apply when selecting items.</param>
        /// <return>An item collection as an IEnumerable.</return>
        private IEnumerable<MessageContext> GetCombinedAlertMessagesQuery(string filter)
        {
            HandleExpiredMessages();

            if ("unhandled".Equals(filter, StringComparison.CurrentCultureIgnoreCase))
            {
                return CombinedMessages.Where(c =>
                {
                    AlertNotificationInfo notificationInfo = c.AlertNotificationInfo;
                    if (notificationInfo == null)
                    {
                        return false;
                    }

                    return notificationInfo.LastStatus == Constants.TicketMessageStatus.Unknown;
                });
            }

            return CombinedMessages.Where(c => c.AlertNotificationInfo != null);
        }
        #endregion
        #endregion

        #region ---- Vxml action helper methods ----
        private void CallActionPlaySoundFile(string strFileName)
        {
            CallActionPlaySoundFile(strFileName, false);
        }

        /// <summary>
        /// A relative name is resolved under the module directory. The wave is converted in place
        /// to the session's codec and sent asynchronously. The speak event is reset before the
        /// connection check, so an old signal cannot end the wait early. In synchronous mode the
        /// method waits for the send callback, a key press or a hang-up, and always cuts off
        /// leftover audio. Asynchronous callers, such as wait loops, must cancel the audio
        /// themselves.
        /// </summary>
        private void CallActionPlaySoundFile(string strFileName, bool bAsync)
        {
            // Null throws NullReferenceException and empty throws ArgumentException, both before
            // anything is sent.
            if (strFileName == null)
                throw new NullReferenceException("The file name must not be NULL.");
            if (strFileName.Length == 0)
                throw new ArgumentException("The file name must not be empty.");

            if (!Path.IsPathRooted(strFileName))
                strFileName = Path.Combine(VoIPMainModule.Instance.BaseDirectory, strFileName);

            this.m_callSpeakCompletedEvent.Reset();

            VerifyConnection();

            try
            {
                // load wav
                Wave wavToPlay = Wave.LoadFromFile(strFileName);

                // convert wav to media audiobuffer
                AudioFormatManager.ConvertWaveToRTPAudioFormat(wavToPlay, this.VoIPSession.RTPSession.RTPAudioFormat);

                // send buffer to media
                this.VoIPSession.RTPSession.SendAudioAsynch(wavToPlay.AudioData, new RTPSession.AudioSentDelegate(VoIPSession_OnAudioSent));

                if (bAsync)
                    return;

                // wait until buffer send
                this.m_callSpeakCompletedEvent.WaitOne();

                VerifyConnection();
            }
            finally
            {
                if (!bAsync)
                    try
                    {
                        this.VoIPSession.RTPSession.CancelAudioSending();
                    }
                    catch
                    {
                    }
            }
        }

        private void CallActionTTS(string strText, string language)
        {
            CallActionTTS(strText, language, false);
        }

        /// <summary>
        /// Chooses a voice for the requested language or the engine default and synthesizes the
        /// whole text into memory in the session's audio format, then sends it asynchronously. The
        /// synchronous path waits for completion, pauses, and rechecks the connection, so a hang-up
        /// during speech surfaces as DisconnectedException.
        /// </summary>
        private void CallActionTTS(string strText, string language, bool bAsync)
        {
            if (strText == null)
                throw new NullReferenceException("The text to be read must not be NULL.");
            if (strText.Length == 0)
                throw new ArgumentException("The text to be read must not be empty.");

            this.m_callSpeakCompletedEvent.Reset();

            VerifyConnection();

            try
            {
                System.Speech.AudioFormat.SpeechAudioFormatInfo format = AudioFormatManager.GetSpeechAudioFormatFromRTPAudioFormat(this.VoIPSession.RTPSession.RTPAudioFormat);

                // write into memory stream as raw audio
                MemoryStream audiomem = new MemoryStream();
                Logger.LogDebug(this, "CallActionTTS", this.CallID, "Selecting voice...");
                VoiceInformation voiceInformation = this.VoiceManager.GetVoiceInformationByCulture(this.VoIPSubService.TTSEngine, language);
                if (voiceInformation == null)
                    voiceInformation = this.VoiceManager.GetVoiceInformation(this.VoIPSubService.TTSEngine);
                voiceInformation.SpeachRate = this.VoIPSubService.TTSRate;
                Logger.LogDebug(this, "CallActionTTS", this.CallID, "Selected Voice is {0}.", voiceInformation.Description);
                Logger.LogDebug(this, "CallActionTTS", this.CallID, "Speaking text to buffer: {0}...", strText);
                this.VoiceManager.Speak(voiceInformation, audiomem, format, strText);
                Logger.LogDebug(this, "CallActionTTS", this.CallID, "Sending audio buffer to stream...");
                this.VoIPSession.RTPSession.SendAudioAsynch(audiomem.ToArray(), new RTPSession.AudioSentDelegate(VoIPSession_OnAudioSent));

                if (bAsync)
                    return;

                this.m_callSpeakCompletedEvent.WaitOne();

                //back off to haveing trouble with last sound played on some instances
                Thread.Sleep(500);

                VerifyConnection();

                Logger.LogDebug(this, "CallActionTTS", this.CallID, "Audio transmitted.");
            }
            finally
            {
                if (!bAsync)
                    try
                    {
                        this.VoIPSession.RTPSession.CancelAudioSending();
                    }
                    catch
                    {
                    }
            }
        }

        /// <summary>
        /// Input state is set before the audio starts, so keys pressed during the prompt count and
        /// also cut it short. The input timeout in milliseconds starts only after the speaking has
        /// finished. Trace with 4 digits, '#' and 5000 ms: pressing "12#" during the prompt ends
        /// the speech, the input wait returns at once and "12" is returned; silence after the
        /// prompt throws VoiceXmlInputTimeoutException after 5 s.
        /// </summary>
        private string CallActionTTSWithDTMFResult(string strText, string language, int nKeyCount, char chInputTerminator, int nInputTimeout, MethodInfo callbackOnSpeakStarted, object[] callbackParams, object objOwner)
        {
            if (strText == null)
                throw new NullReferenceException("The text to be read must not be NULL.");
            if (strText.Length == 0)
                throw new ArgumentException("The text to be read must not be empty.");

            this.m_strInputTerminator = chInputTerminator.ToString();
            this.m_strInputResult = string.Empty;
            this.m_nInputMaxCount = nKeyCount;

            this.m_callSpeakCompletedEvent.Reset();
            this.m_callInputCompletedEvent.Reset();

            VerifyConnection();

            try
            {
                System.Speech.AudioFormat.SpeechAudioFormatInfo format = AudioFormatManager.GetSpeechAudioFormatFromRTPAudioFormat(this.VoIPSession.RTPSession.RTPAudioFormat);

                // write into memory stream as raw audio
                MemoryStream audiomem = new MemoryStream();
                Logger.LogDebug(this, "CallActionTTSWithDTMFResult", this.CallID, "Selecting voice...");
                VoiceInformation voiceInformation = this.VoiceManager.GetVoiceInformationByCulture(this.VoIPSubService.TTSEngine, language);
                if (voiceInformation == null)
                    voiceInformation = this.VoiceManager.GetVoiceInformation(this.VoIPSubService.TTSEngine);
                voiceInformation.SpeachRate = this.VoIPSubService.TTSRate;
                Logger.LogDebug(this, "CallActionTTSWithDTMFResult", this.CallID, "Selected Voice is {0}.", voiceInformation.Description);
                Logger.LogDebug(this, "CallActionTTSWithDTMFResult", this.CallID, "Speaking text to buffer: {0}...", strText);
                this.VoiceManager.Speak(voiceInformation, audiomem, format, strText);
                Logger.LogDebug(this, "CallActionTTSWithDTMFResult", this.CallID, "Sending audio buffer to stream...");
                this.VoIPSession.RTPSession.SendAudioAsynch(audiomem.ToArray(), new RTPSession.AudioSentDelegate(VoIPSession_OnAudioSent));

                // The callback runs as soon as the audio is queued, not after it has played.
                if (callbackOnSpeakStarted != null)
                    callbackOnSpeakStarted.Invoke(objOwner, callbackParams);

                this.m_callSpeakCompletedEvent.WaitOne();

                VerifyConnection();

                Logger.LogDebug(this, "CallActionTTSWithDTMFResult", this.CallID, "Audio transmitted.");

                // If input already completed during the prompt, the event is still set and this
                // wait returns immediately.
                if (!this.m_callInputCompletedEvent.WaitOne(nInputTimeout))
                {
                    Logger.LogWarn(this, "CallActionTTSWithDTMFResult", this.CallID, "No DTMF input in time.");
                    throw new VoiceXmlInputTimeoutException();
                }

                Logger.LogDebug(this, "CallActionTTSWithDTMFResult", this.CallID, "DTMF received.");
                return this.m_strInputResult;
            }
            finally
            {
                try
                {
                    this.VoIPSession.RTPSession.CancelAudioSending();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Records from RecordAudioStart until a key press, and converts the result to PCM before
        /// saving. If no key arrives within nMaxRecordTime milliseconds, it throws, and the finally
        /// block stops recording without saving anything. A hang-up sets the input event, so the
        /// wait ends and VerifyConnection then throws before the file is written.
        /// </summary>
        private void CallActionRecordWithDTMFConfirm(string strFilePath, int nMaxRecordTime, int nKeyCount, char chInputTerminator)
        {
            this.m_strInputTerminator = chInputTerminator.ToString();
            this.m_strInputResult = string.Empty;
            this.m_nInputMaxCount = nKeyCount;

            this.m_callInputCompletedEvent.Reset();

            VerifyConnection();

            try
            {
                // create wave
                Wave recordedWave = AudioFormatManager.CreateWaveFromRTPAudioFormat(VoIPSession.RTPSession.RTPAudioFormat);

                // start recording
                VoIPSession.RTPSession.RecordAudioStart();

                // wait for input
                if (!m_callInputCompletedEvent.WaitOne(nMaxRecordTime))
                {
                    Logger.LogWarn(this, "CallActionRecordWithDTMFConfirm", this.CallID, "No DTMF input in time.");
                    throw new VoiceXmlInputTimeoutException();
                }

                // stop recording
                recordedWave.AudioData = VoIPSession.RTPSession.RecordAudioStop();
                AudioFormatManager.ConvertWave(recordedWave, Wave.Formats.PCM);

                VerifyConnection();

                // save record wave
                recordedWave.SaveToFile(strFilePath);
            }
            finally
            {
                try
                {
                    // Also runs after a successful stop; its result is ignored.
                    VoIPSession.RTPSession.RecordAudioStop();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Static Helpers
        /// <summary>
        /// With a number, expands placeholders in it and returns the full name, then the user name,
        /// then an empty string. Without a number, a positive user ID returns that profile's full
        /// name. Anything else returns an empty string.
        /// </summary>
        private string OnActionResolveUserName(string strCallNumber, int nUserID)
        {
            if (!string.IsNullOrEmpty(strCallNumber))
            {
                Placeholders.CalledNumber = CreateAddressForMMMessage(this.VoIPSession.LocalUserAddress);
                Placeholders.CallerNumber = CreateAddressForMMMessage(this.VoIPSession.RemoteUserAddress);
                Placeholders.ApplyAll(ref strCallNumber);

                string userFullName;
                string userName = ProfileDataManager.GetProfileOrSubscriptionUserNameByAddress(strCallNumber, MediaType.MediaTypes.VTS, out userFullName);
                if (!string.IsNullOrEmpty(userFullName))
                    return userFullName;
                if (!string.IsNullOrEmpty(userName))
                    return userName;
                return "";
            }
            if (nUserID > 0)
            {
                return ProfileDataManager.GetProfileFullname(nUserID);
            }
            return "";
        }

        /// <summary>
        /// Hangs up first, then throws, so the interpreter stops and ProcessMessages reports the
        /// disconnect.
        /// </summary>
        private void OnActionDisconnect(object customArgument)
        {
            Logger.LogDebug(this, "OnActionDisconnect", this.CallID, "START");

            DropCall();

            Logger.LogDebug(this, "OnActionDisconnect", this.CallID, "STOP");

            throw new DisconnectedException("Call disconnected");
        }

        private void OnActionCanceled(object customArgument)
        {
            // ProcessMessages treats this exception type as a silent stop, with no status message.
            throw new OperationCanceledException("Vxml Processing cancelled");
        }

        /// <summary>
        /// Parses the script's message, expands placeholders in a fixed set of header, body and
        /// attachment fields, and fills in the user and service header fields that are missing. The
        /// body is inspected for a reply to the current alert before the message is posted to the
        /// kernel.
        /// </summary>
        private void OnActionSendMessage(string strMessage, object customArgument)
        {
            Logger.LogDebug(this, "OnActionSendMessage", this.CallID, "START");

            // parse message
            CXMLMessage cxmlMessage = new CXMLMessage();
            if (!cxmlMessage.LoadFromString(strMessage))
                throw new ModuleException(StringTable.LOG_ERROR_MM_XML_MALFORMED, new ApplicationException(strMessage));

            // resolve addresses
            string fromAddress = string.Empty, toAddress = string.Empty;
            if (this.VoIPSession != null)
            {
                try
                {
                    fromAddress = VoIPCall.CreateAddressForMMMessage(this.VoIPSession.RemoteUserAddress);
                }
                catch (Exception)
                {
                    // If the caller address cannot be built, the original message's @to is used
                    // instead, and for the called side its @from.
                    fromAddress = this.XmlMessage?.GetNodeValue("mm_message/mm_header/@to");
                }
                try
                {
                    toAddress = VoIPCall.CreateAddressForMMMessage(this.VoIPSession.LocalUserAddress);
                }
                catch (Exception)
                {
                    toAddress = this.XmlMessage?.GetNodeValue("mm_message/mm_header/@from");
                }
            }
            Placeholders.CallerNumber = fromAddress;
            Placeholders.CalledNumber = toAddress;
            Placeholders.Assign(this);

            string[] xpaths = new string[] 
            { 
                "mm_message/mm_body", 
                "mm_message/mm_header/@subject", 
                "mm_message/mm_header/@from",
                "mm_message/mm_header/@to",
                "mm_message/mm_attachments/item[@name=\"attachments\"]/value",
                "mm_message/mm_header/@mediatype_to", 
                "mm_message/mm_header/@userid_to", 
                "mm_message/mm_header/@username_to", 
                "mm_message/mm_header/@usertype_to", 
                "mm_message/mm_header/@username",
                "mm_message/mm_header/@userid",
            };

            foreach (string xpath in xpaths)
            {
                string strValue = cxmlMessage.GetNodeValue(xpath);
                if (!string.IsNullOrEmpty(strValue))
                    cxmlMessage.PutNode(xpath, Placeholders.ApplyAll(strValue));
            }

            string userName = cxmlMessage.GetNodeValue("mm_message/mm_header/@username");
            string userID = cxmlMessage.GetNodeValue("mm_message/mm_header/@userid");
            if(string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(this.UserName))
                cxmlMessage.PutNode("mm_message/mm_header/@username", this.UserName);
            // Lifted comparison: a null UserID counts as not above zero, so no ID is written.
            if (string.IsNullOrEmpty(userID) && this.UserID > 0)
                cxmlMessage.PutNode("mm_message/mm_header/@userid", this.UserID.ToString());

            string strMediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.VTS);
            cxmlMessage.PutNode("mm_message/mm_header/@service_from", ((MainModule)VoIPModuleMain).GetServiceFrom(this.VoIPSubService) + "/" + strMediaType);
            cxmlMessage.PutNode("mm_message/mm_header/@service_from_guid", this.VoIPSubService.ServiceID.ToString());
            cxmlMessage.PutNode("mm_message/mm_header/@mediatype_from", strMediaType);
            cxmlMessage.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow);

            // analyze user input - could be meaningfull for approve/reject forwarding/delegating ...
            var strBody = cxmlMessage.GetNodeValue("mm_message/mm_body");
            // Reply trace: with ShortID 42, a body of "42: 2" gives the input "2" and sets
            // Acknowledged. "1" maps to NotAccepted and "3" to Answered. Any of these moves the
            // alert out of Unknown, so HasMessagesToProcess no longer counts it.
            string alertID = this.MessageContext?.AlertNotificationInfo?.ShortID.ToString();
            if (!string.IsNullOrEmpty(alertID))
                if(strBody.StartsWith(alertID + ":") || strBody.StartsWith(alertID + " "))
                {
                    string input = strBody.Substring(alertID.Length + 1).Trim();
                    if(input.StartsWith("1"))
                        this.MessageContext.AlertNotificationInfo.LastStatus = Constants.TicketMessageStatus.NotAccepted;
                    else if (input.StartsWith("2"))
                        this.MessageContext.AlertNotificationInfo.LastStatus = Constants.TicketMessageStatus.Acknowledged;
                    else if (input.StartsWith("3"))
                        this.MessageContext.AlertNotificationInfo.LastStatus = Constants.TicketMessageStatus.Answered;
                }

            // post message to kernel
            VoIPModuleMain.SendMessage(cxmlMessage);

            Logger.LogDebug(this, "OnActionSendMessage", this.CallID, "STOP");
        }
        
        /// <summary>
        /// Maps a status name to the constant of the same name in XMLStatusMessageStatus, using the
        /// upper-cased name; "delivered" reads the DELIVERED constant. Unknown names are sent as
        /// given, with a warning. All errors are logged and swallowed, so a failed status never
        /// aborts the script or the prompt that triggered it.
        /// </summary>
        private void OnActionSendStatusMessage(string strStatus, string strDescription, object customArgument)
        {
            try
            {
                Logger.LogDebug(this, "OnActionSendStatusMessage", this.CallID, "START: {0}, {1}", strStatus, strDescription);

                FieldInfo fi = typeof(XMLStatusMessageStatus).GetField(strStatus.ToUpper(), BindingFlags.Static | BindingFlags.Public);
                if (fi == null)
                    Logger.LogWarn(this, "OnActionSendStatusMessage", "", "Seems that a status message status was not defined in CXMLMessage.");
                else
                    strStatus = (string)fi.GetRawConstantValue();

                // send status
                this.MessageContext?.SendStatusMessage(strStatus, 0, strDescription, false);                

                Logger.LogDebug(this, "OnActionSendStatusMessage", this.CallID, "STOP");
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "OnActionSendStatusMessage", string.Empty, $"Following exception during send status message: {ex.Message}");
            }
        }

        /// <summary>
        /// Looks up a method on VXmlIfEvaluator by name and by the runtime types of the given
        /// arguments, and returns its boolean result. No matching method gives false. Exceptions
        /// from the evaluator are unwrapped so the interpreter sees their real type.
        /// </summary>
        private bool OnActionIfEvaluationFunction(string strFunctionName, object[] arrayParameters, object customArgument)
        {
            Logger.LogDebug(this, "OnActionIfEvaluationFunction", this.CallID, "START");

            object evaluator = new VXmlIfEvaluator(this);
            Type[] evaluatorTypes = new Type[] { evaluator.GetType() };
            object[] evaluatorInstances = new object[] { evaluator };

            for (int i = 0; i < evaluatorTypes.Length; i++)
            {
                MethodInfo method = evaluatorTypes[i].GetMethod(strFunctionName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, arrayParameters.Select(p => p.GetType()).ToArray(), null);
                if (method == null)
                    continue;

                try
                {
                    bool result = (bool)method.Invoke(evaluatorInstances[i], arrayParameters);
                    Logger.LogDebug(this, "OnActionIfEvaluationFunction", this.CallID, $"STOP: {result}");
                    return result;
                }
                catch (TargetInvocationException tie)
                {
                    if (tie.InnerException != null)
                        throw tie.InnerException;
                    throw tie;
                }
            }

            Logger.LogDebug(this, "OnActionIfEvaluationFunction", this.CallID, $"STOP: {false}");
            return false;
        }
        #endregion

        #region ---- Helper methods ----
        private void ApplyTTSWordMappings(ref string strText)
        {
            this.VoIPSubService.ApplyTTSWordMappings(ref strText);
        }

        /// <summary>
        /// Case-insensitive check: "user@host" becomes "sip:user@host", while "SIP:user@host" is
        /// left as it is.
        /// </summary>
        private static string AddSipPrefix(string strAddress)
        {
            if (!strAddress.StartsWith("sip:", StringComparison.InvariantCultureIgnoreCase))
                return string.Format("sip:{0}", strAddress);

            return strAddress;
        }

        /// <summary>
        /// Removes the four-character scheme regardless of case, so "SIP:user@host" becomes
        /// "user@host".
        /// </summary>
        private static string RemoveSipPrefix(string strAddress)
        {
            if (strAddress.StartsWith("sip:", StringComparison.InvariantCultureIgnoreCase))
                return strAddress.Substring(4);

            return strAddress;
        }

        /// <summary>
        /// The configured callback address wins; otherwise the client's own address is used in
        /// spoken form.
        /// </summary>
        public string PublicCallbackAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(this.VoIPSubService.PublicCallbackAddress))
                    return this.VoIPSubService.PublicCallbackAddress;
                return CreateAddressForTTS(this.VoIPClient.UserAddress);
            }
        }

        /// <summary>
        /// Trims quotes and spaces from the display name, so "\"Front Desk\"" becomes Front Desk.
        /// Without a display name, the user part of the URI is returned.
        /// </summary>
        public static string CreateAddressForTTS(SIPUserAddress userAddress)
        {
            string str = userAddress.DisplayName;
            if (string.IsNullOrEmpty(str))
                return userAddress.Address.UserName;
            else
                return str.Trim(new char[] { '"', ' ' });
        }

        /// <summary>
        /// Produces user@host without scheme or port. The resolution and alert paths use this same
        /// form for the caller and called placeholders.
        /// </summary>
        public static string CreateAddressForMMMessage(SIPUserAddress userAddress)
        {
            return string.Format("{0}@{1}", userAddress.Address.UserName, userAddress.Address.HostorIP);
        }

        /// <summary>
        /// The name joins the UTC time as yyyyMMddHHmm with the absolute hash of that text. All
        /// recordings within one minute therefore share a folder in a given process, and
        /// OnActionRecord deletes an earlier record.wav there.
        /// </summary>
        private string GenerateRecordFolder()
        {
            string folderName = "VoIPModule";
            DateTime now = DateTime.UtcNow;
            string date = string.Format("{0}{1}{2}{3}{4}", now.Year.ToString("0000"), now.Month.ToString("00"), now.Day.ToString("00"), now.Hour.ToString("00"), now.Minute.ToString("00"));
            string hash = Convert.ToString(Math.Abs(date.GetHashCode()));

            return string.Format("{0}_{1}_{2}", folderName, date, hash);
        }

        /// <summary>
        /// Plays each resolved wave attachment in turn through OnActionPlaySound, so the same path
        /// resolution and missing-file errors apply.
        /// </summary>
        private void PlayAttachments(string strAttachments)
        {
            IEnumerable<string> attachments = GetAudioAttachmentsFilePaths(strAttachments);
            foreach (string file in attachments)
            {
                OnActionPlaySound(file, null);
            }
        }

        /// <summary>
        /// Splits on ';' and keeps entries ending in ".wav", compared case-sensitively. A
        /// drive-rooted path of word-character folders is kept as it is. A path beginning with a
        /// backslash, or matching the local pattern, loses its leading backslash and is joined onto
        /// AttachmentsPath. For example, "\VoIPModule_x\record.wav" resolves under the attachments
        /// folder.
        /// </summary>
        private static string[] GetAudioAttachmentsFilePaths(string strAttachments)
        {
            if (string.IsNullOrEmpty(strAttachments))
                return new string[0];

            string absolutePath = "^[A-Za-z]{1,1}\\:\\\\(\\w{1,}\\\\)*(\\w{1,}\\.\\w{3,3})$";
            string localPath = @"^\\|(\w{1,}\\)*(\w{1,}\.\w{3,3})$";

            string[] strSplittedAttachments = strAttachments.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> attachmentFiles = new List<string>();

            foreach (string strFile in strSplittedAttachments)
            {
                if (strFile.EndsWith(".wav"))
                {
                    string fullpath = string.Empty;

                    if (Regex.IsMatch(strFile, absolutePath))
                    {
                        fullpath = strFile;
                    }
                    else if (Regex.IsMatch(strFile, localPath))
                    {
                        string strSubFile = Regex.Replace(strFile, @"^\\", "");
                        fullpath = Path.Combine(VoIPMainModule.Instance.AttachmentsPath, strSubFile);
                    }

                    attachmentFiles.Add(fullpath);
                }
            }
            return attachmentFiles.ToArray();
        }

        /// <summary>
        /// Loads every wave attachment and throws if any one cannot be converted to a supported RTP
        /// format. Otherwise it returns the client's configured chain, whatever the attachments
        /// contain.
        /// </summary>
        private SIPVoIPMediaChain CreateMatchingMediaChainByAttachments(string strAttachments)
        {
            foreach (string file in GetAudioAttachmentsFilePaths(strAttachments))
            {
                if (!AudioFormatManager.CanConvertWaveFormatToSupportedRTPAudioFormats(Wave.LoadFromFile(file)))
                {
                    throw new InvalidOperationException("Wave format of attachment not supported: " + file);
                }
            }

            // use installation mediachain
            return VoIPClient.MediaChain;
        }
        #endregion
    }
}
