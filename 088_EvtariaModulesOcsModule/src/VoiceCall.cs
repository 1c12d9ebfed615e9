using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Evtaria.Common.Logging;
using Evtaria.Modules.OcsModule.Common;
using Evtaria.Modules.OcsModule.Exceptions;
using Evtaria.Telephony;
using Evtaria.Telephony.Voice;
using Evtaria.Telephony.VoiceXml;
using Evtaria.Xml;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;
using Microsoft.Rtc.Signaling;

namespace Evtaria.Modules.OcsModule
{
    internal class VoiceCall : IDisposable
    {
        #region Private Classdata Members

        private readonly AutoResetEvent m_callCompletedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent m_callEstablishedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent m_callInputCompletedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent m_callSoundFilePlayedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent m_callSpeakCompletedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent m_callTerminateCompletedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent m_flowActiveEvent = new AutoResetEvent(false);

        private AudioVideoCall m_audioVideoCall;
        private AudioVideoFlow m_audioVideoFlow;
        private bool m_bDisposed;
        private bool m_bInitialized;
        private bool m_bTerminating;
        private Dictionary<string, string> m_dictPlaceholderValueCollection;
        private int m_nInputMaxCount;
        private string m_strAttachments;
        private string m_strDestination;
        private string m_strInputResult;
        private string m_strInputTerminator;
        private string m_strMessage;
        private string m_strVoiceXml;
        private OcsSubService m_subService;
        private VoiceManager m_voiceManager = VoiceManager.CreateManager();
        private CXMLMessage m_xmlMessage;
        private CTraceLogger m_logger = null;

        #endregion

        #region Properties

        private Dictionary<string, string> PlaceholderValueCollection
        {
            // The dictionary is created on first access, so it is never null.
            get { return (m_dictPlaceholderValueCollection ?? (m_dictPlaceholderValueCollection = new Dictionary<string, string>())); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method processes the appropriate voice call.
        /// </summary>
        public void HandleCall()
        {
            Logger.LogDebug("HANDLE CALL START");

            Logger.LogInfo("Establishing new call...");
            Logger.LogInfoFormat("Destination: {0}", m_strDestination);

            if (!m_bInitialized) throw new ServiceOperationException("VoiceCall not initialized.");

            try
            {
                try
                {
                    if ((m_audioVideoCall.State != CallState.Established))
                    {
                        // An inbound call is accepted and an outbound one is established. A call
                        // already in Establishing is only waited for, so a second establish is
                        // never started.
                        if (m_audioVideoCall.State == CallState.Incoming)
                            m_audioVideoCall.BeginAccept(null, (AudioVideoCall_EndAccept), m_audioVideoCall);
                        else if (m_audioVideoCall.State != CallState.Establishing)
                            m_audioVideoCall.BeginEstablish(m_strDestination, null, (AudioVideoCall_EstablishCompleted), m_audioVideoCall);

                        // Wait until there was a reply from the callee.
                        if (!m_callEstablishedEvent.WaitOne(m_subService.CallTimeout)) throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_NOT_PICKED_UP);
                    }

                    // This is false after a failed establish, because the callback signalled the
                    // event anyway. In that case nothing is processed and the finally block ends
                    // the call.
                    if ((m_audioVideoCall.State == CallState.Established))
                    {
                        // Wait until the flow is active so we can send media content.
                        m_flowActiveEvent.WaitOne(Constants.TIMEOUT_FLOW_ACTIVATE);

                        // process message
                        ProcessMessage();

                        if (m_subService != null) m_subService.ReportSuccessfulConnectionAccess();

                        /////////////////////////////////////////////
                        // do not replace this code with <AutoResetEvent>.StopWaiting();
                        // because it may processed through the returning code
                        // of the asyncCallback-Functions or his events!
                        /////////////////////////////////////////////
                        // Wait until the whole message has been sent.
                        if (!m_callCompletedEvent.WaitOne(10 * 60 * 1000)) throw new ServiceOperationException(StringTable.ERROR_CALL_GENERAL_TIMEOUT);
                    }
                }
                catch (ServiceException) { throw; }
                catch (Exception ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_GENERAL_HANDLE, ex), ex);
                }
            }
            catch (ServiceInfoException ex)
            {
                // Info exceptions describe callee outcomes such as busy or declined. They are
                // logged and answered with a failed status, but they are not counted as a failed
                // connection access.
                if (m_subService != null) m_subService.Logger.LogInfo(ex.Message);
                if (m_xmlMessage != null) OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, ex.Message);
            }
            catch (ServiceException ex)
            {
                if (m_subService != null) m_subService.ReportFailedConnectionAccess(ex);

                OcsMainModule.Instance.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage | ExceptionFlags.WriteEventLogEntry, -1, m_subService);

                if (m_xmlMessage != null) OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, ex.Message);
            }
            finally
            {
                // This runs even after errors. It throws ModuleException if termination takes
                // longer than 30 s, and that exception replaces any exception thrown earlier in
                // the try.
                TerminateCall();

                Logger.LogInfo("Call finished.");
                Logger.LogDebug("HANDLE CALL END");
            }
        }

        /// <summary>
        /// This method terminates an ongoing voice call.
        /// </summary>
        public void TerminateCall()
        {
            // Returning early when the call is already terminating or terminated makes this safe
            // to call twice. ProcessMessage disconnects and HandleCall's finally block calls it
            // again.
            if (IsCallTerminated()) return;
            // Set before BeginTerminate, so that accept or establish failures caused by this
            // termination are only logged.
            m_bTerminating = true;
            m_audioVideoCall.BeginTerminate(AudioVideoCall_TerminateCompleted, null);
            // 30000 ms. The terminate callback sets this event in its finally block even when
            // EndTerminate fails, so a timeout means no callback arrived at all.
            if (!m_callTerminateCompletedEvent.WaitOne(Constants.TIMEOUT_CALL_TERMINATE)) throw new ModuleException(StringTable.ERROR_CALL_TERMINATE_TIMEOUT);
        }

        /// <summary>
        /// This method initializes the <see cref="VoiceCall"/> instance with a received voice call.
        /// </summary>
        /// <param name="audioVideoCall">The <see cref="AudioVideoCall"/> instance which represents the connection to be established with the remote endpoint.</param>
        /// <param name="strVoiceXml">Gets/sets the voice xml to be interpreted.</param>
        /// <param name="subService">The <see cref="OcsSubService"/> instance the voice call was created in.</param>
        /// <exception cref="ArgumentNullException">The audioVideoCall argument is a NULL reference (or Nothing in Visual Basic)</exception>
        public void InitializeCall(AudioVideoCall audioVideoCall, string strVoiceXml, OcsSubService subService)
        {
            // Only the inbound initializer validates its arguments. The outbound one assumes that
            // localEndpoint and subService are set.
            if (audioVideoCall == null) throw new ArgumentNullException("audioVideoCall", "AudioVideoCall must not be NULL.");
            if (subService == null) throw new ArgumentNullException("subService", "SubService must not be NULL.");

            Logger.LogDebug("Initializing received voice call.");

            m_audioVideoCall = audioVideoCall;
            m_subService = subService;
            m_strVoiceXml = strVoiceXml;

            InitializeCallEvents();
            InitializeVoiceManager();

            // HandleCall refuses to run until one of the initializers has set this flag.
            m_bInitialized = true;
            m_bTerminating = false;
        }

        /// <summary>
        /// This method initializes the <see cref="VoiceCall"/> instance with a new voice call.
        /// </summary>
        /// <param name="localEndpoint">Gets/sets the local endpoint.</param>
        /// <param name="strDestination">Gets/sets the callee (destination) to be called.</param>
        /// <param name="strPriority">Gets/sets call priority.</param>
        /// <param name="strSubject">Gets/sets call subject.</param>
        /// <param name="strMessage">Gets/sets message to be read out.</param>
        /// <param name="strVoiceXml">Gets/sets voice xml to be interpreted.</param>
        /// <param name="strAttachments">Gets/sets file paths of WMA attachment files to be played.</param>
        /// <param name="xmlMessage">Gets the xml message.</param>
        /// <param name="subService">The <see cref="OcsSubService"/> instance the voice call was created in.</param>
        public void InitializeCall(LocalEndpoint localEndpoint,
                                   string strDestination, string strPriority, string strSubject,
                                   string strMessage, string strVoiceXml, string strAttachments,
                                   CXMLMessage xmlMessage, OcsSubService subService)
        {
            Logger.LogDebug("Initializing new voice call.");

            m_strDestination = strDestination;
            m_strMessage = strMessage;
            m_strVoiceXml = strVoiceXml;
            m_strAttachments = strAttachments;
            m_xmlMessage = xmlMessage;
            m_subService = subService;

            // conversation settings
            ConversationSettings settings = new ConversationSettings();
            settings.Priority = strPriority;
            settings.Subject = strSubject;

            // conversation
            Conversation conversation = new Conversation(localEndpoint, settings);

            // create call
            m_audioVideoCall = new AudioVideoCall(conversation);

            InitializeCallEvents();
            InitializeVoiceManager();

            m_bInitialized = true;
            m_bTerminating = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method initializes the event handlers.
        /// </summary>
        private void InitializeCallEvents()
        {
            m_audioVideoCall.StateChanged += (AudioVideoCall_StateChanged);
            m_audioVideoCall.AudioVideoFlowConfigurationRequested += (AudioVideoCall_FlowConfigurationRequested);
        }

        /// <summary>
        /// This method initializes the voice manager.
        /// </summary>
        private void InitializeVoiceManager()
        {
            if (m_voiceManager != null) return;

            m_voiceManager = VoiceManager.CreateManager();

            string strLanguage = null;
            if (!string.IsNullOrEmpty(m_strVoiceXml))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(m_strVoiceXml);

                strLanguage = VoiceXmlParserInterpreter.ParseLanguageInformation(xmlDocument);
            }

            // The voice for the script's language is preferred, with the engine default as the
            // fallback.
            VoiceInformation voiceInformation = m_voiceManager.GetVoiceInformationByCulture(m_subService.TtsEngine, strLanguage);
            if (voiceInformation == null)
                voiceInformation = m_voiceManager.GetVoiceInformation(m_subService.TtsEngine);
            if (voiceInformation == null) voiceInformation = m_voiceManager.GetVoiceInformation(m_subService.TtsEngine);

            // warm up the TTS engine
            using (MemoryStream stream = new MemoryStream())
            {
                try
                {
                    voiceInformation.SpeachRate = m_subService.TtsRate;
                    m_voiceManager.Speak(voiceInformation, stream, Common.Convert.ToSpeechAudioFormatInfo(AudioFormat.Pcm8Khz), "Initializing");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// This method handles the call accept process.
        /// </summary>
        /// <param name="result"></param>
        private void AudioVideoCall_EndAccept(IAsyncResult result)
        {
            try
            {
                try
                {
                    m_audioVideoCall.EndAccept(result);

                    var participantUri = string.Empty;
                    if (m_audioVideoCall.RemoteEndpoint != null && m_audioVideoCall.RemoteEndpoint.Participant != null && !string.IsNullOrEmpty(m_audioVideoCall.RemoteEndpoint.Participant.Uri))
                        participantUri = m_audioVideoCall.RemoteEndpoint.Participant.Uri;

                    Logger.LogDebugFormat("Incoming call from '{0}' accepted.", participantUri);
                }
                catch (OperationFailureException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT_OPERATION, ex), ex);
                }
                catch (OperationTimeoutException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT_TIMEOUT, ex), ex);
                }
                catch (RealTimeException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT, ex), ex);
                }
                catch (Exception ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT, ex), ex);
                }
            }
            catch (ServiceException ex)
            {
                // Ending a call while the accept is still pending usually makes EndAccept throw.
                // While m_bTerminating is set, that exception is only logged, so no connection
                // failure is reported.
                if (!m_bTerminating)
                {
                    if (m_subService != null) m_subService.ReportFailedConnectionAccess(ex);
                    OcsMainModule.Instance.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage | ExceptionFlags.WriteEventLogEntry, -1, m_subService);
                }
                else
                {
                    Logger.LogWarnFormat("Error handling suppressed. The call is currently terminating, which is very likely the cause of this exception. Exception: {0}", Logger.FormatExceptionLogString(ex));
                }
            }
        }

        /// <summary>
        /// This method handles the call connection process.
        /// </summary>
        /// <param name="result"></param>
        private void AudioVideoCall_EstablishCompleted(IAsyncResult result)
        {
            try
            {
                try
                {
                    m_audioVideoCall.EndEstablish(result);

                    Logger.LogDebug("The call is now in the established state.");
                }
                catch (FailureResponseException ex)
                {
                    HandleFailureResponseException(ex, StringTable.ERROR_CALL_ESTABLISH);
                }
                catch (OperationFailureException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH_OPERATION, ex), ex);
                }
                catch (OperationTimeoutException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH_TIMEOUT, ex), ex);
                }
                catch (RealTimeException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH, ex), ex);
                }
                catch (Exception ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH, ex), ex);
                }
            }
            catch (ServiceInfoException ex)
            {
                if (m_subService != null) m_subService.Logger.LogInfo(ex.Message);
                if (m_xmlMessage != null) OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, ex.Message);

                // Set completed event in error case.
                SetAutoResetEvent(m_callCompletedEvent);
            }
            catch (ServiceException ex)
            {
                // Same suppression as in the accept path. The failed status below is still sent
                // either way.
                if (!m_bTerminating)
                {
                    if (m_subService != null) m_subService.ReportFailedConnectionAccess(ex);

                    // This handler also sends the failed status itself below. That is why the
                    // flags omit ExceptionFlagSendStatusFailed, which would send it twice.
                    OcsMainModule.Instance.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, m_subService);
                }
                else
                {
                    Logger.LogWarnFormat("Error handling suppressed. The call is currently terminating, which is very likely the cause of this exception. Exception: {0}", Logger.FormatExceptionLogString(ex));
                }

                if (m_xmlMessage != null) OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, ex.Message);

                // Set completed event in error case.
                SetAutoResetEvent(m_callCompletedEvent);
            }
            finally
            {
                // Set even after a failed establish so that the wait in HandleCall returns at once
                // instead of running into CallTimeout. HandleCall then sees a state other than
                // Established and skips processing.
                SetAutoResetEvent(m_callEstablishedEvent);
            }
        }

        /// <summary>
        /// This method is called when the remote endpoint wants to request a audio/video flow.
        /// The event is only fired when the action was initiated by the remote endpoint.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioVideoCall_FlowConfigurationRequested(object sender, AudioVideoFlowConfigurationRequestedEventArgs e)
        {
            // The remote side requested a flow. The flow is stored, and its state events drive
            // m_flowActiveEvent and m_callCompletedEvent.
            if (e.Flow == null) return;
            m_audioVideoFlow = e.Flow;
            m_audioVideoFlow.StateChanged += (AudioVideoFlow_StateChanged);
            Logger.LogDebug("Flow created.");
        }

        /// <summary>
        /// This method is called when the call state has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioVideoCall_StateChanged(object sender, CallStateChangedEventArgs e)
        {
            if (e.State == CallState.Established)
            {
                Logger.LogDebug("Call established.");

                // Set established event to signal the call has been etablished.
                SetAutoResetEvent(m_callEstablishedEvent);
            }
            else if (e.State == CallState.Terminated)
            {
                Logger.LogDebug("Call terminated.");
            }
        }

        /// <summary>
        /// This method is called when the call has to be terminated.
        /// </summary>
        /// <param name="result"></param>
        private void AudioVideoCall_TerminateCompleted(IAsyncResult result)
        {
            try
            {
                try
                {
                    m_audioVideoCall.EndTerminate(result);

                    Logger.LogDebug("The call is now terminated.");
                }
                catch (FailureResponseException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE, ex), ex);
                }
                catch (OperationFailureException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE_OPERATION, ex), ex);
                }
                catch (OperationTimeoutException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE_TIMEOUT, ex), ex);
                }
                catch (RealTimeException ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE, ex), ex);
                }
                catch (Exception ex)
                {
                    throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE, ex), ex);
                }
            }
            catch (ServiceException ex)
            {
                // Errors during termination are logged only. The finally block still releases the
                // waiter in TerminateCall.
                OcsMainModule.Instance.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, m_subService);
            }
            finally
            {
                SetAutoResetEvent(m_callTerminateCompletedEvent);
            }
        }

        /// <summary>
        /// This method is called when the flow state has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioVideoFlow_StateChanged(object sender, MediaFlowStateChangedEventArgs e)
        {
            if (e.State == MediaFlowState.Active)
            {
                Logger.LogDebug("Flow active.");

                // Set active event to signal the flow is active and media content can be transmit.
                SetAutoResetEvent(m_flowActiveEvent);
            }
            else if (e.State == MediaFlowState.Terminated)
            {
                Logger.LogDebug("Flow terminated.");

                // Terminate flow means no more voice call processing
                // and also no more media content transmission.
                SetAutoResetEvent(m_callCompletedEvent);
            }
        }

        /// <summary>
        /// This method sets an <see cref="AutoResetEvent"/> and catches all
        /// exception on changing the state of the event.
        /// </summary>
        /// <param name="autoResetEvent">A reference to the <see cref="AutoResetEvent"/>.</param>
        private void SetAutoResetEvent(AutoResetEvent autoResetEvent)
        {
            // All event signalling goes through this method, because callbacks can arrive after
            // Dispose has closed the handles. An ObjectDisposedException is logged and ignored.
            if (autoResetEvent == null) return;
            try
            {
                autoResetEvent.Set();
            }
            catch (ObjectDisposedException) { Logger.LogDebug("Event already disposed."); }
            catch (Exception) { Logger.LogDebug("Error while setting event."); }
        }

        /// <summary>
        /// This method plays attached WMA audio files content.
        /// </summary>
        /// <param name="strAttachments">The file paths to be played.</param>
        /// <param name="statusMessageProcessor">A reference to the status message processor.</param>
        /// <param name="bSendStatusMessage">Specifies whether a status message should be send or not.</param>
        public void ProcessNormalAttachmentMessage(string strAttachments, ref StatusMessageProcessor statusMessageProcessor, bool bSendStatusMessage)
        {
            try
            {
                object customArgument = statusMessageProcessor;
                PlayAttachments(strAttachments, ref customArgument);

                // The status processor may have been marked as sent by a script action. In that
                // case no second status is sent.
                if (bSendStatusMessage && statusMessageProcessor != null && !statusMessageProcessor.StatusMessageSent)
                {
                    OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "delivered", 0, string.Empty);
                }
            }
            catch (Exception ex)
            {
                throw new ModuleException(ex.Message, ex);
            }
        }

        /// <summary>
        /// This method reads out the normal message text.
        /// </summary>
        /// <param name="strText">The message text.</param>
        /// <param name="statusMessageProcessor">A reference to the status message processor.</param>
        /// <param name="bSendStatusMessage">Specifies whether a status message should be send or not.</param>
        public void ProcessNormalTextMessage(string strText, ref StatusMessageProcessor statusMessageProcessor, bool bSendStatusMessage)
        {
            try
            {
                // The header language selects the TTS voice for plain text messages.
                var language = (statusMessageProcessor != null) ? statusMessageProcessor.Message.GetNodeValue("mm_message/mm_header/@language") : null;
                object customArgument = statusMessageProcessor;
                OnActionPrompt(strText, language, customArgument);

                if (bSendStatusMessage && statusMessageProcessor != null && !statusMessageProcessor.StatusMessageSent)
                {
                    OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "delivered", 0, string.Empty);
                }
            }
            catch (Exception ex)
            {
                throw new ModuleException(ex.Message, ex);
            }
        }

        /// <summary>
        /// This method processes the voice xml content.
        /// </summary>
        /// <param name="strVxml">The voice xml content.</param>
        /// <param name="statusMessageProcessor">A reference to the status message processor.</param>
        /// <param name="bSendStatusMessage">Specifies whether a status message should be send or not.</param>
        public void ProcessVxmlMessage(string strVxml, ref StatusMessageProcessor statusMessageProcessor, bool bSendStatusMessage)
        {
            VoiceXmlParserInterpreter interpreter = new VoiceXmlParserInterpreter();
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(strVxml);
                interpreter.Parse(xmlDocument);

                interpreter.Actions.OnActionDisconnect = OnActionDisconnect;
                interpreter.Actions.OnActionPrompt = OnActionPrompt;
                interpreter.Actions.OnActionPromptWithDTMF = OnActionPromptWithDTMF;
                interpreter.Actions.OnActionSendMessage = OnActionSendMessage;
                interpreter.Actions.OnActionSendStatusMessage = OnActionSendStatusMessage;
                interpreter.Actions.OnActionIfEvaluationFunction = OnActionIfEvaluationFunction;
                interpreter.Actions.OnActionPlaySound = OnActionPlaySound;
                interpreter.Actions.OnActionPlaySystemSound = OnActionPlaySystemSound;
                interpreter.Actions.OnActionRecord = OnActionRecord;

                interpreter.Actions.CustomActionArgument = statusMessageProcessor;

                interpreter.Interpret();

                if (bSendStatusMessage && statusMessageProcessor != null && !statusMessageProcessor.StatusMessageSent)
                {
                    OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "delivered", 0, string.Empty);
                }
            }
            catch (VoiceCallDisconnectedException)
            {
                Logger.LogDebug("Call has been disconnected.");
            }
            catch (XmlException ex)
            {
                throw new ModuleException(StringTable.ERROR_VOICE_XML_MALFORMED, ex);
            }
            catch (VoiceXmlParseException ex)
            {
                throw new ModuleException(StringTable.ERROR_VOICE_XML_PARSE, ex);
            }
            catch (VoiceXmlInterpretException ex)
            {
                throw new ModuleException(StringTable.ERROR_VOICE_XML_INTERPRETE, ex);
            }
        }

        /// <summary>
        /// This method processes the complete message
        /// </summary>
        void ProcessMessage()
        {
            // Without a source XML message there is no status processor. No part then sends a
            // status, and neither does the fallback.
            StatusMessageProcessor statusMessageProcessor = null;

            if (m_xmlMessage != null)
            {
                statusMessageProcessor = new StatusMessageProcessor(m_xmlMessage);
            }

            List<IncomingMessageProcessInfo> incomingMessageProcessData = new List<IncomingMessageProcessInfo>();
            // Plain placeholder passed to OnActionDisconnect, which does not use it.
            object customArgument = new object();

            try
            {
                try
                {
                    if (!string.IsNullOrEmpty(m_strVoiceXml))
                    {
                        IncomingMessageProcessInfo entry = new IncomingMessageProcessInfo(
                            typeof(VoiceCall).GetMethod("ProcessVxmlMessage"),
                            MessagePart.VoiceXml);
                        entry.Arguments.Add(m_strVoiceXml);
                        entry.Arguments.Add(statusMessageProcessor);
                        incomingMessageProcessData.Add(entry);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(m_strMessage))
                        {
                            IncomingMessageProcessInfo entry = new IncomingMessageProcessInfo(
                                typeof(VoiceCall).GetMethod("ProcessNormalTextMessage"),
                                MessagePart.Body);
                            entry.Arguments.Add(m_strMessage);
                            entry.Arguments.Add(statusMessageProcessor);
                            incomingMessageProcessData.Add(entry);
                        }

                        // Attachments are queued only if at least one .wma path survives
                        // filtering.
                        if (!string.IsNullOrEmpty(m_strAttachments) && this.GetAudioAttachmentsFilePaths(m_strAttachments).Length > 0)
                        {
                            IncomingMessageProcessInfo entry = new IncomingMessageProcessInfo(
                                typeof(VoiceCall).GetMethod("ProcessNormalAttachmentMessage"),
                                MessagePart.Attachments);
                            entry.Arguments.Add(m_strAttachments);
                            entry.Arguments.Add(statusMessageProcessor);
                            incomingMessageProcessData.Add(entry);
                        }
                    }

                    if (incomingMessageProcessData.Count == 0)
                    {
                        // With no voice XML, body or playable attachment, the call is still
                        // established but ends with a failed status.
                        throw new ModuleException(StringTable.ERROR_CALL_GENERAL_NO_DATA_TO_PROCESS, new ArgumentException("Missing message body, voice xml and attachments."));
                    }

                    bool bModifiedBodyProcessed = false;
                    for (int i = 0; i < incomingMessageProcessData.Count; ++i)
                    {
                        // If the caller hangs up between parts, the remaining parts are not
                        // played. The failed-status fallback after the loop still applies.
                        if (!IsCallActive())
                            break;

                        var entry = incomingMessageProcessData[i];

                        // A body entry is skipped once a voice XML entry has run. In the list
                        // built above, the body and voice XML are never both present, so this only
                        // matters if the list order changes.
                        if (!((entry.MessagePart == MessagePart.Body) && bModifiedBodyProcessed))
                        {
                            // Only the last entry in the list is allowed to send "delivered", and
                            // only when there is a status processor. With a body plus attachments,
                            // the text entry gets false and the attachments entry gets true, so
                            // one "delivered" is sent once everything has played.
                            bool bSendStatusMessage = (statusMessageProcessor != null) ? (i == (incomingMessageProcessData.Count - 1)) : false;
                            // The flag goes last because each Process* method takes (content,
                            // statusMessageProcessor, bSendStatusMessage) in that order. Each
                            // entry is invoked at most once, so the list never gets a second flag.
                            entry.Arguments.Add(bSendStatusMessage);
                            try
                            {
                                entry.Method.Invoke(this, entry.Arguments.ToArray());
                            }
                            catch (TargetInvocationException ex)
                            {
                                // Reflection wraps whatever the invoked method throws. Rethrowing
                                // the inner exception lets the EndOfStreamException and
                                // ModuleException handlers below see the real type. This loses the
                                // inner stack trace.
                                if (ex.InnerException != null) throw ex.InnerException;
                                throw;
                            }
                            if (entry.MessagePart == MessagePart.VoiceXml)
                                bModifiedBodyProcessed = true;
                        }
                    }

                    // disconnect call
                    OnActionDisconnect(customArgument);

                    // send status message
                    if (statusMessageProcessor != null && !statusMessageProcessor.StatusMessageSent)
                    {
                        // The disconnect above has already run. If no part marked the status as
                        // sent by this point, a "failed" status with code -1 is reported so the
                        // sender always gets an outcome.
                        statusMessageProcessor.StatusMessageSent = OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", -1, StringTable.ERROR_UNKNOWN);
                    }
                }
                catch (System.IO.EndOfStreamException ex)
                {
                    // Catch this exception but just log a warning.
                    Logger.LogWarnFormat("Could not complete voice xml processing because the stream was closed. The user probably ended the call. Exception: {0}", Logger.FormatExceptionLogString(ex));
                }
                catch (Exception ex)
                {
                    // wrap it in module exception
                    throw new ModuleException(ex.Message, ex);
                }
            }
            catch (ModuleException ex)
            {
                OcsMainModule.Instance.HandleException(ex, ExceptionLevel.Error, ExceptionFlags.WriteEventLogEntry, -1, m_subService);

                if (m_xmlMessage != null) OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, ex.Message);
            }
            finally
            {
                // Set in every case so that the 10-minute wait in HandleCall returns as soon as
                // processing ends, whether it succeeded or failed.
                SetAutoResetEvent(m_callCompletedEvent);
            }
        }

        #region OnActionCallbacks

        /// <summary>
        /// This method is called when Disconnect is handled in voice xml
        /// </summary>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        void OnActionDisconnect(object customArgument)
        {
            if (IsCallTerminated()) return;

            Logger.LogDebug("ON ACTION DISCONNECT START");

            TerminateCall();

            Logger.LogDebug("ON ACTION DISCONNECT STOP");
        }

        /// <summary>
        /// This method is called when an evaluable function in an if- or a data-element should be evaluated.
        /// </summary>
        /// <param name="strFunctionName">The name of the evaluable function.</param>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        /// <returns>The result of the local defined function.</returns>
        private bool OnActionIfEvaluationFunction(string strFunctionName, object[] arrayParameters, object customArgument)
        {
            VerifyCall();
            Logger.LogDebug("ON ACTION IF EVALUATION FUNCTION START");

            // Only public methods of VoiceCall are looked up. A function that does not exist
            // evaluates to false instead of throwing.
            Type[] arrayTypes = new Type[] { typeof(VoiceCall) };
            object[] arrayInstances = new object[] { this };

            for (int i = 0; i < arrayTypes.Length; ++i)
            {
                MethodInfo methodInfo;
                if ((methodInfo = arrayTypes[i].GetMethod(strFunctionName)) != null)
                {
                    try
                    {
                        // The method must return bool and accept arrayParameters exactly.
                        // Otherwise Invoke or the cast throws out of the interpreter.
                        var bResult = (bool)methodInfo.Invoke(arrayInstances[i], arrayParameters);
                        Logger.LogDebugFormat("ON ACTION IF EVALUATION FUNCTION STOP: {0}", bResult);
                        return bResult;
                    }
                    catch (TargetInvocationException ex)
                    {
                        if (ex.InnerException != null) throw ex.InnerException;
                        throw;
                    }
                }
            }

            Logger.LogDebugFormat("ON ACTION IF EVALUATION FUNCTION STOP: {0}", false);
            return false;
        }

        /// <summary>
        /// This method is called when a prompt should be played from the sound file.
        /// </summary>
        /// <param name="strSoundFile">The file name which should be played.</param>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        private void OnActionPlaySound(string strSoundFile, object customArgument)
        {
            VerifyCall();

            Logger.LogDebug("ON ACTION PLAY SOUND START");
            Logger.LogDebugFormat("File: {0}", strSoundFile);

            if (string.IsNullOrEmpty(strSoundFile))
            {
                // Both null and empty names are rejected here. They never reach File.Exists.
                throw new ModuleException(StringTable.ERROR_SOUND_INVALID, new FileNotFoundException(string.Format("The following sound file doesn't exist on the disk: {0}", strSoundFile)));
            }

            if (!File.Exists(strSoundFile))
            {
                // special case, make a match against all XPaths constants
                // if there is a hit, try to resolve the value from the message
                if (!typeof(XPaths).GetFields(BindingFlags.Static | BindingFlags.Public).Any(info => info.GetRawConstantValue().ToString() == strSoundFile))
                {
                    throw new ModuleException(StringTable.ERROR_SOUND_INVALID, new FileNotFoundException(string.Format("The following sound file doesn't exist on the disk: {0}", strSoundFile)));
                }

                // resolve dynamic value from xml message
                StatusMessageProcessor statusMessageProcessor = (StatusMessageProcessor)customArgument;
                var strSoundFiles = statusMessageProcessor.Message.GetNodeValue(strSoundFile);
                // If the message has no node at that XPath, nothing is played and no error is
                // raised.
                if (strSoundFiles == null) return; // not found, do nothing

                // attachments path
                PlayAttachments(strSoundFiles, ref customArgument);
                // This path returns without the STOP debug line.
                return;
            }
            else
            {
                CallActionPlaySoundFile(strSoundFile);
            }

            Logger.LogDebug("ON ACTION PLAY SOUND STOP");
        }

        /// <summary>
        /// This method is called when a prompt should be played from the system sound file.
        /// </summary>
        /// <param name="systemSound">The system sound which should be played.</param>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        private void OnActionPlaySystemSound(SystemSounds systemSound, object customArgument)
        {
            VerifyCall();

            Logger.LogDebug("ON ACTION PLAY SYSTEM SOUND START");
            Logger.LogDebugFormat("Sound: {0}", systemSound.ToString());

            // System sounds are played from "<module dir>\Sounds\<enum name>.wma" through the same
            // checks as ordinary sound files.
            string strSoundFile = Path.Combine(OcsMainModule.ModuleDirectory, "Sounds");
            strSoundFile = Path.Combine(strSoundFile, string.Format("{0}.wma", systemSound.ToString()));

            OnActionPlaySound(strSoundFile, customArgument);

            Logger.LogDebug("ON ACTION PLAY SYSTEM SOUND STOP");
        }

        /// <summary>
        /// This method is called when a prompt should be played from TTS.
        /// </summary>
        /// <param name="strText">The text which should be played.</param>
        /// <param name="language">The language in which should be played.</param>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        private void OnActionPrompt(string strText, string language, object customArgument)
        {
            VerifyCall();

            Logger.LogDebug("ON ACTION PROMPT WITH DTMF START");
            Logger.LogDebugFormat("Text: {0}", strText);
            Logger.LogDebugFormat("Language: {0}", language);

            string strTextResolved = strText;
            // The callback placeholder is refreshed before every prompt, so it always reflects the
            // local endpoint's owner URI.
            AssignPlaceholder("%PHONE_NUMBER_FOR_CALLBACK", m_audioVideoCall.Conversation.Endpoint.OwnerUri);
            ApplyPlaceholderAssignment(ref strTextResolved);

            CallActionTTS(strTextResolved, language);

            Logger.LogDebug("ON ACTION PROMPT WITH DTMF STOP");
        }

        /// <summary>
        /// This method is called when a prompt with DTMF should be played from TTS.
        /// </summary>
        /// <param name="callOptions">The call options for playing out prompt text with DTMF result.</param>
        /// <param name="language">The language in which should be played.</param>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        /// <returns>The DTMF result.</returns>
        private string OnActionPromptWithDTMF(PromptWithDTMFOptions callOptions, string language, object customArgument)
        {
            VerifyCall();

            Logger.LogDebug("ON ACTION PROMPT WITH DTMF START");
            Logger.LogDebugFormat("Text: {0}", callOptions.Text);
            Logger.LogDebugFormat("Language: {0}", language);

            string strTextResolved = callOptions.Text;
            AssignPlaceholder("%PHONE_NUMBER_FOR_CALLBACK", m_audioVideoCall.Conversation.Endpoint.OwnerUri);
            ApplyPlaceholderAssignment(ref strTextResolved);

            // check for call backs
            MethodInfo methodOnSpeakStarted = null;
            object[] paramsToPassTo = null;
            if (callOptions.SendStatusWhenPrompt)
            {
                // The method is non-public, so BindingFlags.NonPublic is required. Without it,
                // GetMethod returns null and no status is sent while speaking.
                methodOnSpeakStarted = typeof(VoiceCall).GetMethod("OnActionSendStatusMessage", BindingFlags.Instance | BindingFlags.NonPublic);
                // The argument order matches OnActionSendStatusMessage(strStatus, strDescription,
                // customArgument).
                paramsToPassTo = new object[] { callOptions.Status, callOptions.StatusDescription, customArgument };
            }

            // The terminator and the input timeout come from the sub service settings, not from
            // the voice XML options.
            string strInput = CallActionTTSWithDTMFResult(strTextResolved, language, callOptions.DigitCount, m_subService.InputTerminator, m_subService.InputTimeout, methodOnSpeakStarted, paramsToPassTo, this);
            Logger.LogDebugFormat("Input: {0}", strInput);

            Logger.LogDebug("ON ACTION PROMPT WITH DTMF STOP");

            return strInput;
        }

        private string OnActionRecord(RecordWithDTMFOptions recordOptions, object customArgument)
        {
            VerifyCall();

            Logger.LogDebug("ON ACTION RECORD START");

            // The folder name has minute resolution. Two recordings in the same minute share a
            // folder, and the earlier record.wma is deleted below.
            string strPath = GenerateRecordFolder();

            var strFilePath = Path.Combine(OcsMainModule.Instance.AttachmentsPath, strPath);
            if (!Directory.Exists(strFilePath)) Directory.CreateDirectory(strFilePath);

            strFilePath = Path.Combine(strFilePath, "record.wma");
            if (File.Exists(strFilePath)) File.Delete(strFilePath);

            // Only DTMF-terminated recording is handled. Any other option ends the script with
            // NotImplementedException.
            if(recordOptions.DTMFTerminated)
            {
                CallActionRecordWithDTMFConfirm(strFilePath, recordOptions.MaxRecordTime, 1, m_subService.InputTerminator);
                // The recorded file is exposed to later actions such as OnActionSendMessage
                // through the "%RECORDED_FILE_PATH" placeholder.
                AssignPlaceholder("%RECORDED_FILE_PATH", strFilePath);

                Logger.LogDebug("ON ACTION RECORD STOP");
                Logger.LogDebugFormat("File: {0}", strFilePath);

                return strFilePath;
            }
            else
            {
                // return failure
                throw new NotImplementedException("Recording can only be terminated by DTMF input so far.");
            }
        }

        /// <summary>
        /// This method is called when a message should be send to a destinations.
        /// </summary>
        /// <param name="strMessage">The XML message.</param>
        /// <param name="customArgument">The interpreter custom argument object (optional).</param>
        private void OnActionSendMessage(string strMessage, object customArgument)
        {
            Logger.LogDebug("ON ACTION SEND MESSAGE START");

            CXMLMessage message = new CXMLMessage();
            if (!message.LoadFromString(strMessage))
            {
                throw new ModuleException(StringTable.ERROR_XML_MALFORMED, new InvalidDataException(strMessage));
            }

            // This is the fallback caller identity, replaced below by the URI authority or its
            // opaque part when the parser can read either.
            string phoneNumberCallingUser = SipAddressHelper.ToInternalAddress(m_audioVideoCall.RemoteEndpoint.Participant.Uri);
            try
            {
                var sipUriParser = new SipUriParser(m_audioVideoCall.RemoteEndpoint.Participant.Uri);
                if (!string.IsNullOrEmpty(sipUriParser.Authority)) phoneNumberCallingUser = sipUriParser.Authority;
                else if (!string.IsNullOrEmpty(sipUriParser.OpaquePart)) phoneNumberCallingUser = sipUriParser.OpaquePart;
            }
            catch { }


            // When the remote URI yields nothing, the "to" header of the message that triggered
            // this call is used instead.
            if (string.IsNullOrEmpty(phoneNumberCallingUser) && customArgument is StatusMessageProcessor)
            {
                phoneNumberCallingUser = (customArgument as StatusMessageProcessor).Message.GetNodeValue("mm_message/mm_header/@to"); // taken from to
            }

            // assignment
            AssignPlaceholder("%PHONE_NUMBER_CALLING_USER", phoneNumberCallingUser);

            // xml
            string strBody = message.GetNodeValue("mm_message/mm_body");

            // service from
            string strFrom = message.GetNodeValue("mm_message/mm_header/@from");

            // attachments
            string strAttachments = message.GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");

            string strMediaType = Evtaria.Common.Definitions.MediaType.MediaTypesToString(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS);

            // resolve placeholders
            ApplyPlaceholderAssignment(ref strBody);
            ApplyPlaceholderAssignment(ref strFrom);
            ApplyPlaceholderAssignment(ref strAttachments);

            message.PutNode("mm_message/mm_body", strBody);
            message.PutNode("mm_message/mm_header/@from", strFrom);
            message.PutNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments);
            // service_from is set to "<service from>/<voice media type>", so replies can be traced
            // to this voice service.
            message.PutNode("mm_message/mm_header/@service_from", OcsMainModule.Instance.GetServiceFrom(m_subService) + "/" + strMediaType);
            message.PutNode("mm_message/mm_header/@service_from_guid", m_subService.ServiceID.ToString());

            // The timestamp is set in UTC when the message is sent, not when it was written in the
            // script.
            message.SetTimestamp(DateTime.UtcNow);

            OcsMainModule.Instance.SendMessage(message);

            Logger.LogDebug("ON ACTION SEND MESSAGE STOP");
        }

        /// <summary>
        /// This method is called when a message should be sent to the sender.
        /// </summary>
        /// <param name="strStatus">The current status</param>
        /// <param name="strDescription">The status message description.</param>
        void OnActionSendStatusMessage(string strStatus, string strDescription, object customArgument)
        {
            try
            {
                var statusMessageProcessor = customArgument as StatusMessageProcessor;

                Logger.LogDebug("ON ACTION SEND STATUS MESSAGE START");
                Logger.LogDebugFormat("Status: {0}", strStatus);
                Logger.LogDebugFormat("Description: {0}", strDescription);

                // The status arrives in its short form. It is uppercased with the invariant
                // culture to match a public constant field name on XMLStatusMessageStatus, whose
                // value is then sent.
                string strStatusValue = strStatus; // status is already the short string, because it was already processed from the processor. so we have to typecast with the reverse. short string -> long string
                FieldInfo statusValueField = typeof(XMLStatusMessageStatus).GetField(strStatus.ToUpper(CultureInfo.InvariantCulture), BindingFlags.Static | BindingFlags.Public);
                // If no field matches, the short string is sent unchanged and a warning is logged.
                if (statusValueField == null)
                {
                  OcsMainModule.Instance.Logger.LogWarn("No status message status defined in CXMLMessage.");
                }
                else
                {
                    strStatusValue = (string)statusValueField.GetRawConstantValue();
                }

                if (statusMessageProcessor != null)
                {
                  OcsMainModule.Instance.SendStatusMessage(statusMessageProcessor.Message, strStatusValue, 0, strDescription);
                  // Marking the status as sent stops ProcessMessage and the Process* methods from
                  // sending "delivered" or the fallback "failed" afterwards.
                  statusMessageProcessor.StatusMessageSent = true;
                }

                Logger.LogDebug("ON ACTION SEND STATUS MESSAGE STOP");
            }
            catch (Exception ex)
            {
                // Catch the exception and just write to trace log.
                Logger.LogDebugFormat("Following exception occured while sending a status message: {0}", ex.Message);
            }
        }

        #endregion OnActionCallbacks

        #region Call Actions

        /// <summary>
        /// This method plays the sound from file.
        /// </summary>
        /// <param name="strFileName">The file path to be played.</param>
        private void CallActionPlaySoundFile(String strFileName)
        {
            if (!IsCallActive()) return;
            if (strFileName == null) throw new ArgumentNullException("strFileName", "The file name must not be NULL.");
            if (strFileName.Length == 0) throw new ArgumentException("The file name must not be empty.");

            Player audioVideoPlayer = null;
            WmaFileSource wmaFileSource = null;
            try
            {
                // Create a Player object.
                audioVideoPlayer = new Player();

                // Attach to the AVFlow.
                audioVideoPlayer.AttachFlow(m_audioVideoFlow);
                // The handler is subscribed before Start so that a Stopped state from a very short
                // file is not missed.
                audioVideoPlayer.StateChanged += (CallActionPlaySoundFile_StateChanged);

                // Create a low level file source.
                wmaFileSource = new WmaFileSource(strFileName);

                // Open file source (synchronously).
                wmaFileSource.EndPrepareSource(
                    wmaFileSource.BeginPrepareSource(
                    MediaSourceOpenMode.Buffered, null, null));

                // Set the audioVideoPlayer mode.
                audioVideoPlayer.SetMode(PlayerMode.Manual);

                // Set source to audioVideoPlayer.
                audioVideoPlayer.SetSource(wmaFileSource);

                // Start audioVideoPlayer.
                m_callSoundFilePlayedEvent.Reset();
                audioVideoPlayer.Start();

                // Wait until the audio file has been played (maximum wait time: 9.5 min).
                m_callSoundFilePlayedEvent.WaitOne(Constants.TIMEOUT_CALL_PLAY_SOUND);
            }
            finally
            {
                if (wmaFileSource != null)
                {
                    wmaFileSource.Close();
                }

                if (audioVideoPlayer != null)
                {
                    // Stop may raise Stopped again and set the played event. It is reset
                    // before the next play starts.
                    audioVideoPlayer.Stop();

                    audioVideoPlayer.StateChanged -= (CallActionPlaySoundFile_StateChanged);
                    audioVideoPlayer.DetachFlow(m_audioVideoFlow);
                }
            }
        }

        /// <summary>
        /// This method is called when the state of the audio/video audioVideoPlayer has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CallActionPlaySoundFile_StateChanged(object sender, PlayerStateChangedEventArgs e)
        {
            if (e.State == PlayerState.Stopped)
            {
                // Set event. The sound file has been played.
                SetAutoResetEvent(m_callSoundFilePlayedEvent);
            }
        }

        /// <summary>
        /// This method records incoming media content to a file.
        /// </summary>
        /// <param name="strFilePath">The path and file name where the content of the record should be saved.</param>
        /// <param name="nMaxRecordTime">The maximum record time in ms.</param>
        /// <param name="nKeyCount">The maximum count of keys to receive before terminating the recording.</param>
        /// <param name="chInputTerminator">The terminator key for the recording.</param>
        private void CallActionRecordWithDTMFConfirm(String strFilePath, int nMaxRecordTime, int nKeyCount, char chInputTerminator)
        {
            if (!IsCallActive()) return;

            ToneController toneController = null;
            Recorder recorder = null;

            // The same input fields are used as for prompts, so recording and prompting must never
            // overlap on one call.
            m_strInputTerminator = chInputTerminator.ToString();
            m_strInputResult = string.Empty;
            // OnActionRecord passes 1, so any single non-terminator key also ends the recording.
            m_nInputMaxCount = nKeyCount;
            m_callInputCompletedEvent.Reset();

            try
            {
                recorder = new Recorder();

                recorder.AttachFlow(m_audioVideoFlow);

                WmaFileSink wmaFileSink = new WmaFileSink(strFilePath);

                recorder.SetSink(wmaFileSink);

                // The recorder is started before the tone controller is attached. Keys pressed in
                // that window are not seen.
                recorder.Start();

                toneController = new ToneController();
                toneController.AttachFlow(m_audioVideoFlow);
                toneController.ToneReceived += (AudioVideoCall_ToneReceived);

                // If no key arrives within nMaxRecordTime ms, VoiceXmlInputTimeoutException
                // propagates after the finally block has stopped the recorder and detached it.
                if (!m_callInputCompletedEvent.WaitOne(nMaxRecordTime, false)) throw new VoiceXmlInputTimeoutException();
            }
            finally
            {
                if (recorder != null)
                {
                    recorder.Stop();
                    recorder.RemoveSink();
                    recorder.DetachFlow();
                }

                if (toneController != null)
                {
                    toneController.ToneReceived -= (AudioVideoCall_ToneReceived);
                    toneController.DetachFlow();
                }
            }
        }

        /// <summary>
        /// This method converts text to speach.
        /// </summary>
        /// <param name="strText">The text to be replayed.</param>
        /// <param name="language">The language in which the text should be played.</param>
        private void CallActionTTS(string strText, string language)
        {
            if (!IsCallActive()) return;
            if (strText == null) throw new ArgumentNullException("strText", "The text to be read must not be NULL.");
            if (strText.Length == 0) throw new ArgumentException("The text to be read must not be empty.");

            SpeechSynthesisConnector speechSynthesisConnector = null;
            try
            {
                // Create and attach to ts
                speechSynthesisConnector = new SpeechSynthesisConnector();
                speechSynthesisConnector.AttachFlow(m_audioVideoFlow);

                // start tts/conector
                speechSynthesisConnector.Start();

                // set to voice preference
                var voice = m_voiceManager.GetVoiceInformationByCulture(m_subService.TtsEngine, language);
                // The culture-specific voice is tried first, then the engine's default voice.
                if (voice == null)
                    voice = m_voiceManager.GetVoiceInformation(m_subService.TtsEngine);
                if (voice != null)
                {
                    voice.SpeachRate = m_subService.TtsRate;
                    // Speak blocks until the whole text has been synthesized into the connector
                    // stream. Only then is the connector stopped.
                    m_voiceManager.Speak(voice, speechSynthesisConnector.Stream, Common.Convert.ToSpeechAudioFormatInfo(speechSynthesisConnector.AudioFormat), strText);
                }
                else m_voiceManager.Speak(m_subService.TtsEngine, speechSynthesisConnector.Stream, Common.Convert.ToSpeechAudioFormatInfo(speechSynthesisConnector.AudioFormat), strText);

                // stop connector
                speechSynthesisConnector.Stop();
            }
            finally
            {
                if (speechSynthesisConnector != null)
                {
                    speechSynthesisConnector.DetachFlow();
                    speechSynthesisConnector.Dispose();
                }
            }
        }

        /// <summary>
        /// This method converts text to speach and returns any DTMF result.
        /// </summary>
        /// <param name="strText">The text to be replayed.</param>
        /// <param name="language">The language.</param>
        /// <param name="nKeyCount">The maximum count of keys to receive before terminating the query.</param>
        /// <param name="chInputTerminator">The terminator key for this query.</param>
        /// <param name="nInputTimeout">The maximum input wait time in ms.</param>
        /// <param name="callbackOnSpeakStarted">A <see cref="MethodInfo"/> instance of an callback method which is invoked in the mid of the the TTS processing.</param>
        /// <param name="callbackParams">A <see cref="object[]"/> instance of the parameter for this callback method invocation.</param>
        /// <param name="objOwner">The object the callback method is invoked on.</param>
        /// <returns>The DTMF result.</returns>
        private string CallActionTTSWithDTMFResult(string strText, string language, int nKeyCount, char chInputTerminator, int nInputTimeout, MethodInfo callbackOnSpeakStarted, object[] callbackParams, object objOwner)
        {
            if (!IsCallActive()) return string.Empty;
            if (strText == null) throw new ArgumentNullException("strText", "The text to be read must not be NULL.");
            if (strText.Length == 0) throw new ArgumentException("The text to be read must not be empty.");

            SpeechSynthesisConnector speechSynthesisConnector = null;
            ToneController toneController = null;

            m_strInputTerminator = chInputTerminator.ToString();
            m_strInputResult = string.Empty;
            m_nInputMaxCount = nKeyCount;
            // Both events are reset so that a signal left over from an earlier prompt or recording
            // cannot end this one immediately.
            m_callSpeakCompletedEvent.Reset();
            m_callInputCompletedEvent.Reset();

            try
            {
                // The tone controller is attached before speech starts so that keys pressed during
                // the prompt are captured. A caller may type ahead of the end of the prompt.
                toneController = new ToneController();
                toneController.AttachFlow(m_audioVideoFlow);
                toneController.ToneReceived += (AudioVideoCall_ToneReceived);

                // Create and attach to ts
                speechSynthesisConnector = new SpeechSynthesisConnector();
                speechSynthesisConnector.AttachFlow(m_audioVideoFlow);
                // start tts/conector
                speechSynthesisConnector.Start();

                // set to voice preference
                var voice = m_voiceManager.GetVoiceInformationByCulture(m_subService.TtsEngine, language);
                if (voice == null)
                    voice = m_voiceManager.GetVoiceInformation(m_subService.TtsEngine);
                if (voice != null)
                {
                    voice.SpeachRate = m_subService.TtsRate;
                    // The speech runs asynchronously and signals m_callSpeakCompletedEvent when it
                    // ends. A DTMF tone can also signal it early.
                    m_voiceManager.SpeakAsync(voice, speechSynthesisConnector.Stream, Common.Convert.ToSpeechAudioFormatInfo(speechSynthesisConnector.AudioFormat), strText, m_callSpeakCompletedEvent);
                }
                else m_voiceManager.SpeakAsync(m_subService.TtsEngine, speechSynthesisConnector.Stream, Common.Convert.ToSpeechAudioFormatInfo(speechSynthesisConnector.AudioFormat), strText, m_callSpeakCompletedEvent);

                // Callback for incomming speakbegin
                if (callbackOnSpeakStarted != null)
                {                  
                    // The callback runs while the prompt is playing. For
                    // OnActionSendStatusMessage, this means the status is sent as soon as speech
                    // starts, not after input.
                    callbackOnSpeakStarted.Invoke(objOwner, callbackParams);                                      
                }

                // 575000 ms is about 9.6 minutes. The result is ignored, so a prompt longer than
                // this continues into the input wait.
                m_callSpeakCompletedEvent.WaitOne(Constants.TIMEOUT_CALL_SPEAK);

                // stop connector
                speechSynthesisConnector.Stop();

                // nInputTimeout starts counting only after speech has ended or been cut off. If
                // input completed during the prompt, this event is already set and the wait
                // returns at once.
                if (!m_callInputCompletedEvent.WaitOne(nInputTimeout, false)) throw new VoiceXmlInputTimeoutException();

                // Returns the digits without the terminator key. If the call was not active at
                // entry, the method returns an empty string.
                return m_strInputResult;
            }
            finally
            {
                if (speechSynthesisConnector != null)
                {
                    speechSynthesisConnector.DetachFlow();
                    speechSynthesisConnector.Dispose();
                }

                if (toneController != null)
                {
                    toneController.ToneReceived -= (AudioVideoCall_ToneReceived);
                    toneController.DetachFlow();
                }
            }
        }

        #endregion Call Actions

        #region Helper Methods

        /// <summary>
        /// This method applies a placeholder assignment to the text.
        /// </summary>
        /// <param name="strText">The text where all placeholders should be replaced with their assignement.</param>
        private void ApplyPlaceholderAssignment(ref string strText)
        {
            if (string.IsNullOrEmpty(strText))
                return;

            // Every assigned placeholder is replaced by plain substring replacement, in the
            // dictionary's key order. A placeholder that is a prefix of another would corrupt the
            // longer one if it is replaced first.
            strText = PlaceholderValueCollection.Keys.Aggregate(strText, (current, strKey) => current.Replace(strKey, PlaceholderValueCollection[strKey]));
        }

        /// <summary>
        /// This method assigns values to (static or dynamic) placeholders.
        /// </summary>
        /// <param name="strPlaceholder">The placeholder to be resolved.</param>
        /// <param name="strReplacement">The static text or in the future dynamic text by an xpath.</param>
        private void AssignPlaceholder(string strPlaceholder, string strReplacement)
        {
            // A later assignment overwrites an earlier one, so placeholders always hold the most
            // recent value.
            if (PlaceholderValueCollection.ContainsKey(strPlaceholder))
            {
                PlaceholderValueCollection[strPlaceholder] = strReplacement;
            }
            else PlaceholderValueCollection.Add(strPlaceholder, strReplacement);
        }

        /// <summary>
        /// This method generates the directory name for a call recording.
        /// </summary>
        /// <returns>The record directory name.</returns>
        static string GenerateRecordFolder()
        {
            var dt = DateTime.UtcNow;
            // This produces the yyyyMMddHHmm format, twelve digits with four for the year and two
            // each for the other fields.
            var strPath = string.Format("{0}{1}{2}{3}{4}", dt.Year.ToString("0000"), dt.Month.ToString("00"), dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"));
            var strHash = System.Convert.ToString(Math.Abs(strPath.GetHashCode()));
            // The result has the form "OcsModule_<12 digits>_<hash>". It is combined with
            // AttachmentsPath, so the caller can address the file relative to that directory.
            return string.Format("{0}_{1}_{2}", "OcsModule", strPath, strHash);
        }

        /// <summary>
        /// This method checks whether the call is ongoing.
        /// </summary>
        /// <returns><c>True</c>if the call is active.</returns>
        private static bool IsCallActive(AudioVideoCall audioVideoCall)
        {
            // Active means established with a flow that is in the Active state. Every call action
            // checks this before touching media.
            return audioVideoCall != null &&
                   audioVideoCall.State == CallState.Established &&
                   audioVideoCall.Flow != null &&
                   audioVideoCall.Flow.State == MediaFlowState.Active;
        }

        private bool IsCallActive()
        {
            return IsCallActive(m_audioVideoCall);
        }

        /// <summary>
        /// This method checks whether the call is terminated.
        /// </summary>
        /// <returns><c>True</c> if the call is terminated.</returns>
        private static bool IsCallTerminated(AudioVideoCall audioVideoCall)
        {
            // Terminating counts as terminated, so that a termination in progress is never started
            // a second time.
            return audioVideoCall.State == CallState.Terminated ||
                   audioVideoCall.State == CallState.Terminating;
        }

        private bool IsCallTerminated()
        {
            return IsCallTerminated(m_audioVideoCall);
        }

        /// <summary>
        /// This method verifies if the current voice call should continue.
        /// If the call state has a critical state the call should terminate immediately.
        /// </summary>
        private static void VerifyCall(AudioVideoCall audioVideoCall)
        {
            // This throws VoiceCallDisconnectedException, which ProcessVxmlMessage treats as a
            // normal end of the script.
            if (!IsCallActive(audioVideoCall))
            {
                throw new VoiceCallDisconnectedException("Call disconnected.");
            }
        }

        private void VerifyCall()
        {
            VerifyCall(m_audioVideoCall);
        }

        /// <summary>
        /// Gets all audio attachment locations from a list of file names.
        /// </summary>
        /// <param name="strAttachments">The file paths to be filtered.</param>
        /// <returns>A <see cref="string[]"/> instance represented the audio attachment file paths.</returns>
        private String[] GetAudioAttachmentsFilePaths(String strAttachments)
        {
            if (string.IsNullOrEmpty(strAttachments))
            {
                return new string[0];
            }

            // Attachments are ';'-separated, and empty segments are dropped. "a.wma;;b.txt" gives
            // two candidates, and b.txt is then skipped.
            string[] arrayAttachments = strAttachments.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> listResult = new List<string>();
            int nSkipped = 0;

            foreach (string strAttachment in arrayAttachments)
            {
                // Only the file name ending is checked, case-insensitively. Content is not
                // inspected here.
                if (!strAttachment.EndsWith(".wma", StringComparison.OrdinalIgnoreCase))
                {
                    // invalid file
                    Logger.LogDebugFormat("Skipping attachment '{0}' because it not in an supported format.", strAttachment.Trim());
                    ++nSkipped;
                    continue;
                }

                string strFilePath = string.Empty;

                // The absolute form is drive letter, colon and backslash, then word-character
                // folders, then a name with a three-letter extension.
                if (Regex.IsMatch(strAttachment, @"^[A-Za-z]{1,1}\:\\(\w{1,}\\)*(\w{1,}\.\w{3,3})$"))
                {
                    // Absolute pathes
                    strFilePath = strAttachment;
                }
                else if (Regex.IsMatch(strAttachment, @"^\\|(\w{1,}\\)*(\w{1,}\.\w{3,3})$"))
                {
                    // Relative/local
                    String strLocalFilePath = Regex.Replace(strAttachment, @"^\\", "");

                    // Relative paths have any leading backslash removed and are resolved under
                    // AttachmentsPath.
                    strFilePath = Path.Combine(OcsMainModule.Instance.AttachmentsPath, strLocalFilePath);
                }

                // A path matching neither pattern is added as an empty string. OnActionPlaySound
                // then rejects it with ERROR_SOUND_INVALID, which stops the remaining attachments.
                listResult.Add(strFilePath);
            }

            if (nSkipped > 0)
            {
                Logger.LogInfoFormat("{0} attachment(s) skipped. Only WMA files are supported.", nSkipped);
            }

            return listResult.ToArray();
        }

        /// <summary>
        /// This method plays the attachment files specified.
        /// </summary>
        /// <param name="strAttachments"></param>
        /// <param name="customArgument"></param>
        private void PlayAttachments(string strAttachments, ref object customArgument)
        {
            string[] atts = GetAudioAttachmentsFilePaths(strAttachments);
            foreach (string strFilePath in atts)
            {
                OnActionPlaySound(strFilePath, customArgument);
            }
        }

        #region Call-Helper

        /// <summary>
        /// This method is called when the tone of a DTMF key is recognized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioVideoCall_ToneReceived(object sender, ToneControllerEventArgs e)
        {
            string strTone = Common.Convert.ToneIdToString(e.Tone);
            if (string.IsNullOrEmpty(strTone)) return;

            if (strTone.Equals(m_strInputTerminator, StringComparison.OrdinalIgnoreCase))
            {
                // The terminator key also releases the wait on speech, so the prompt stops being
                // waited for as soon as the caller finishes input.
                SetAutoResetEvent(m_callSpeakCompletedEvent);
                SetAutoResetEvent(m_callInputCompletedEvent);
            }
            else
            {
                // Every non-terminator tone is appended, including '*' and '#' when they are not
                // the terminator.
                m_strInputResult = string.Concat(m_strInputResult, strTone);

                // if the amount of digits has reached the key count
                // we do not need to reecieve more digits so we break further processing
                if (m_nInputMaxCount >= 0 && m_strInputResult.Length == m_nInputMaxCount)
                {
                    SetAutoResetEvent(m_callSpeakCompletedEvent);
                    SetAutoResetEvent(m_callInputCompletedEvent);
                }
            }
        }

        #endregion Call-Helper

        #endregion Helper Methods

        #endregion

        #region IDisposable Members

        /// <summary>
        /// This method releases all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method releases all resources.
        /// </summary>
        /// <param name="bDisposing">Specifies whether this method is called in an deterministic way or not.</param>
        private void Dispose(bool bDisposing)
        {
            // Disposing twice does nothing. Event handles are closed before the call events are
            // unhooked, so late callbacks hit closed handles, which SetAutoResetEvent tolerates.
            if (!m_bDisposed)
            {
                if (bDisposing)
                {
                    // cleanup managed resources
                    if (m_callCompletedEvent != null) m_callCompletedEvent.Close();
                    if (m_callEstablishedEvent != null) m_callEstablishedEvent.Close();
                    if (m_callSoundFilePlayedEvent != null) m_callSoundFilePlayedEvent.Close();
                    if (m_callSpeakCompletedEvent != null) m_callSpeakCompletedEvent.Close();
                    if (m_callInputCompletedEvent != null) m_callInputCompletedEvent.Close();
                    if (m_callTerminateCompletedEvent != null) m_callTerminateCompletedEvent.Close();
                    if (m_flowActiveEvent != null) m_flowActiveEvent.Close();

                    if (m_voiceManager != null) m_voiceManager.Dispose();
                }

                // call events
                if (m_audioVideoCall != null)
                {
                    m_audioVideoCall.StateChanged -= (AudioVideoCall_StateChanged);
                    m_audioVideoCall.AudioVideoFlowConfigurationRequested -= (AudioVideoCall_FlowConfigurationRequested);
                }

                // flow events
                if (m_audioVideoFlow != null)
                {
                    m_audioVideoFlow.StateChanged -= (AudioVideoFlow_StateChanged);
                }

                m_bDisposed = true;
            }
        }

        #endregion

        #region Logger

        public void SetLogger(CTraceLogger logger) { m_logger = logger; }

        private CTraceLogger Logger
        {
            get
            {
                // A default logger is created on first use when none was set, so SetLogger must be
                // called before any logging to take effect.
                if (m_logger == null) m_logger = CTraceLogger.CreateNewDefaultLogger();

                return m_logger;
            }
        }

        #endregion Logger

        /// <summary>
        /// This method handles the <see cref="FailureResponseException"/> exception
        /// of the call establishment.
        /// </summary>
        /// <param name="ex">The exception to be analyzed.</param>
        /// <param name="strErrorMessage">The exception error message.</param>
        private static void HandleFailureResponseException(FailureResponseException ex, string strErrorMessage)
        {
            // This always throws. Known SIP codes become ServiceInfoException, which is reported
            // as a callee outcome, and everything else becomes ServiceOperationException.
            if (ex != null && ex.ResponseData != null)
            {
                switch (ex.ResponseData.ResponseCode)
                {
                    // 402 - Payment Required - A payment is required by the callee.
                    case 402:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_ACCOUNT_PROBLEM);

                    // 404 - Not Found - Callee does not exist or can't be reached.
                    case 404:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_NOT_IN_SERVICE);

                    // 415 - Unsupported Media - Packet type not supported by client.
                    case 415:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_VOICE_NO_DEVICE_SUPPORT);

                    // 480/481 - Temporarily Unavailable / Call/Transaction Does Not Exist
                    case 480:
                    case 481:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_UNAVAILABLE);

                    // 484 - Address Incomplete - The phone number specified is incomplete or is an invalid format.
                    case 484:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_NUMBER_FORMAT);

                    // 485 - Ambiguous - The phone number specified matches more than one number; 
                    //                   the user is called at these numbers. (Synthesized for composed endpoints).
                    //                   This is the code that will be sent when an incoming account page URL 
                    //                   has a bizarre format.
                    case 485:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_MULTIPLE_CONTACTS);

                    // 501 - Not Implemented - The callee's user agent does not support PSTN connections and the call was composed.
                    case 501:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_SERVER_TYPE_NOT_SUPPORTED);

                    // 503 - Service Unavailable - The callee's network is busy.
                    case 503:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_SERVER_NETWORK_BUSY);

                    // 486/491/600 - Busy Here/Request Pending/Busy Everywhere
                    case 486:
                    case 491:
                    case 600:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_IN_ANOTHER_CALL);

                    // 603 - Decline - Call was declined by other party
                    case 603:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_DECLINED);

                    // 408/487/605 - Request Timeout/Request Terminated/Not Acceptable due to Timeout
                    case 408:
                    case 487:
                    case 605:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_NO_ANSWER);

                    // 606 - Not Acceptable - Do not disturb.
                    case 606:
                        throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_DND);

                    // An unlisted code can still map to declined or unavailable if its reason text
                    // contains those words, checked in lowercase.
                    default:
                        if (!string.IsNullOrEmpty(ex.ResponseData.ResponseText))
                        {
                            var err = ex.ResponseData.ResponseText.ToLower();
                            if (err.Contains("decline"))
                                throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_DECLINED);
                            if (err.Contains("unavailable"))
                                throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_UNAVAILABLE);
                        }
                        break;
                }
            }

            // Reached for unknown codes, unmatched text, or missing response data.
            throw new ServiceOperationException(Exceptions.ExceptionManager.GetExceptionInformation(strErrorMessage, ex), ex);
        }
    }
}
