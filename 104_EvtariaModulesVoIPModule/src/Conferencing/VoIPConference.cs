/*
 * Runs one voice conference: calls are added and removed under a lock on the call list, their RTP
 * sessions are fed into one shared audio mixer, and join and leave events go to subscribers and to
 * a callback handed over by the VoiceXML script. LoadVoiceXml keeps only the conference element of
 * a script. Start launches a thread that interprets that script. The script's conference action
 * then blocks that thread, repeatedly playing wait-loop prompts (text-to-speech or sound files)
 * while exactly one participant is present, until the stop event is set. An empty conference stops
 * itself after one minute through a timer, and Stop signals the events, stops the mixer and raises
 * the completion event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Speech.AudioFormat;
using System.Xml;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.Timer;
using Evtaria.Telephony.Voice;
using Evtaria.Telephony.Multimedia;
using Evtaria.Telephony.VoiceXml;
using Evtaria.Messaging.SDP;
using Evtaria.Messaging.SIP.Messages;
using Evtaria.Messaging.SIP;
using Evtaria.Modules.VoIPModule.Audio;
using Evtaria.Modules.VoIPModule.Common;

namespace Evtaria.Modules.VoIPModule.Conferencing
{
	internal class VoIPConference
	{
		#region Delegates Definitions

		public delegate void VoIPCallJoinedDelegate (VoIPCall voipCall);
		public delegate void VoIPCallLeavedDelegate (VoIPCall voipCall);
		public delegate void ConferenceCompletedDelegate (VoIPConference conference, ConferenceCompletedStates state);
		
		#endregion
		#region Events



		public event VoIPCallJoinedDelegate OnVoIPCallJoined;
		public event VoIPCallLeavedDelegate OnVoIPCallLeaved;
		public event ConferenceCompletedDelegate OnConferenceCompleted;

		#endregion
		#region Eigenschaften

		public CTraceLogger Logger { get; set; }

		public String ID { get; private set; }
		
		public VoiceManager VoiceManager { get; set; }
		
		public SpeechAudioFormatInfo AudioFormat { get; set; }
		
		public VoiceInformation VoiceInformation { get; set; }

		RTPAudioMixer m_AudioMixer;
		SIPVoIPClient m_VoipClient;
		CallbackTimer m_timerStop;
		
		public int? InitiatorID { get; set; }
		
		public int MaxNumberOfCalls
		{
			get { return m_nMaxNumberOfCalls; }
		}

		/// <summary>
		/// Holds the participants and also serves as the lock for every read or change of them.
		/// </summary>
		List<VoIPCall> m_listVoIPCalls = new List<VoIPCall>();
		/// <summary>
		/// Set by Stop; it ends the loop in OnActionConference and so the VoiceXML thread.
		/// </summary>
		AutoResetEvent m_eventStop = new AutoResetEvent(false);
		/// <summary>
		/// Manual reset, so once set it stays signalled until StartWaitLoop resets it; this wakes a
		/// wait in progress and keeps later waits from blocking.
		/// </summary>
		ManualResetEvent m_eventStopWaitLoop = new ManualResetEvent(false);
		
		VoiceXmlParserInterpreter m_vXmlConference;
		ConferenceEventCallbackDelegate m_ConferenceEventCallback;
		
		/// <summary>
		/// Filled from the script's conference element in LoadVoiceXml; while null, no wait loop
		/// can become active.
		/// </summary>
		List<WaitLoop> m_listWaitLoops;
		/// <summary>
		/// Highest participant count ever reached; Stop uses it to tell a conference that never got
		/// past one call. Volatile because several threads touch it.
		/// </summary>
		volatile int m_nMaxNumberOfCalls = 0;
		volatile bool m_bWaitLoopActive = false;
		/// <summary>
		/// Loop ID requested by the script; when it matches no loop, the first AutoStart loop is
		/// used instead.
		/// </summary>
		String m_strWaitLoopIDActive;
		
		#endregion
		#region Allgemeine Methoden
		
		public VoIPConference(SIPVoIPClient voipClient)
			: this(voipClient, Guid.NewGuid().ToString())
		{
		}
		
		public VoIPConference(SIPVoIPClient voipClient, String strID)
		{
			this.ID = strID;
			this.m_VoipClient = voipClient;
			this.Logger = voipClient.Logger;

			this.VoiceManager = VoiceManager.CreateManager();
			
			// 8 kHz, 16-bit mono is the format SendTTS renders speech in.
			this.AudioFormat = new SpeechAudioFormatInfo(8000, AudioBitsPerSample.Sixteen, AudioChannel.Mono);
			// Fires StopTimerHandler one minute after being started; it is started only when the
			// conference is empty.
			this.m_timerStop = new CallbackTimer(this.StopTimerHandler, this, TimeSpan.FromMinutes(1), null);
			this.m_AudioMixer = new RTPAudioMixer(voipClient.Logger);
		}

		public void Start()
		{
			this.m_eventStop.Reset();
			
			this.m_AudioMixer.Start();
			// The script thread blocks inside OnActionConference until Stop, so it cannot run on
			// the caller's thread; without a loaded script it returns at once.
			Thread threadVxml = new Thread(this.ProcessVxmlMessage);
			threadVxml.Start();
			int nParticipants = 0;
			lock (this.m_listVoIPCalls)
			{
				nParticipants = this.m_listVoIPCalls.Count;
			}
			// Calls added before Start already count here, so the wait loop starts now instead of
			// the stop timer.
			if (nParticipants <= 0)
			{
				this.Logger.LogInfo(this, "Start", this.ID.ToString(), "Conference created without participants. Stopping conference in one minute...");
			
				this.m_timerStop.Start();
			}
			else
			{
				StartWaitLoop();
			}
		}
		
		
		
		/// <summary>
		/// Re-checks under the lock, so a participant who joined while the timer was pending keeps
		/// the conference alive.
		/// </summary>
		void StopTimerHandler(object state)
		{
			lock (this.m_listVoIPCalls)
			{
				if (this.m_listVoIPCalls.Count > 0)
					return;
			}
			this.Stop(ConferenceCompletedStates.Normal);
		}

		public void Stop(ConferenceCompletedStates state)
		{
			this.Logger.LogInfo(this, "Stop", this.ID.ToString(), "Stopping Conference processing with state={0}...", state.ToString());
			int nNumberOfCalls = GetCurrentNumberOfCalls();
			// Only a conference that has ever had exactly one call reports the failure to the
			// script. Declined and Failed both map to TeamCallFailed, and other states send
			// nothing. Callback errors are swallowed so shutdown continues.
			if (nNumberOfCalls == 1 && MaxNumberOfCalls == 1)
			{
				// Im m_ConferenceEventCallback werden keine Evaluation Callbacks mehr aufgerufen, nur noch ein Event...
				try
				{
					if (m_ConferenceEventCallback != null)
					{
						switch (state)
						{
							case ConferenceCompletedStates.TeamCallDeclined:
								{
									m_ConferenceEventCallback(CatchConferenceEventTypes.TeamCallFailed, null);
									break;
								}
							case ConferenceCompletedStates.TeamCallFailed:
								{
									m_ConferenceEventCallback(CatchConferenceEventTypes.TeamCallFailed, null);
									break;
								}
							case ConferenceCompletedStates.TeamCallCancelled:
								{
									m_ConferenceEventCallback(CatchConferenceEventTypes.TeamCallCancelled, null);
									break;
								}

						}
					}
				}
				catch
				{
				}
			}
			// Stop is signalled before the wait loop is stopped, so the playing loop in
			// OnActionConference sees both and exits.
			this.m_eventStop.Set();
			this.StopWaitLoop();
			this.m_AudioMixer.Stop();
			this.Logger.LogInfo(this, "Stop", this.ID.ToString(), "Conference processing stopped.");

			// Calls are dropped here only when no completion handler is attached and the
			// conference never had more than one call; otherwise they stay connected.
			if (this.OnConferenceCompleted != null)
				this.OnConferenceCompleted(this, state);
			else if (nNumberOfCalls == 1 && MaxNumberOfCalls == 1)
			{
				DropAllCalls();
			}
		}


		/// <summary>
		/// Holding the lock keeps the list stable; an exception from one DropCall is ignored so the
		/// remaining calls are still dropped.
		/// </summary>
		public void DropAllCalls()
		{
			lock (this.m_listVoIPCalls)
			{
				foreach (VoIPCall voipCall in this.m_listVoIPCalls)
				{
					try
					{
						voipCall.DropCall();
					}
					catch
					{
					}
				}
			}
		}


		public IRTPAudioRecorderAndSenderSession AudioMixerSession
		{
			get
			{
				return m_AudioMixer.AudioMixerSession;
			}
		}
		
		
		public void MuteAllSessions(Boolean bMute)
		{
			this.m_AudioMixer.MuteAllSessions(bMute);
		}
		
		public void SetSessionMediaState(SDPMediaStates state)
		{
			lock (this.m_listVoIPCalls)
			{
				foreach (VoIPCall voipCall in this.m_listVoIPCalls)
				{
					this.m_VoipClient.SetSessionMediaState(voipCall.VoIPSession, state);
				}
			}
		}
		
		/// <summary>
		/// Prefers the display name and falls back to the user part of the address when it is null
		/// or empty.
		/// </summary>
		string GetSessionUsername(SIPVoIPSession session)
		{
			string strUserName = session.RemoteUserAddress.DisplayName;
			if (string.IsNullOrEmpty(strUserName))
			{
				strUserName = session.RemoteUserAddress.Address.UserName;
			}
			return strUserName;
		}

		#endregion
		#region Call Management

		public void AddVoIPCall(VoIPCall voipCall)
		{
			// The first joiner's voice settings are used for all later speech unless set
			// beforehand.
			if (this.VoiceInformation == null)
				this.VoiceInformation = voipCall.VoiceInformation;
			int nParticipants = 0;
			lock (this.m_listVoIPCalls)
			{
				this.m_listVoIPCalls.Add(voipCall);
				nParticipants = this.m_listVoIPCalls.Count();
				// A first participant hears the wait loop; a second joiner silences it. For
				// example, counts 1 then 2 give start then stop. Dropping back from 2 to 1 through
				// RemoveVoIPCall does not restart it.
				if (nParticipants == 1)
				{
					this.StartWaitLoop();
				}
				else
				{
					this.StopWaitLoop();
				}
				this.m_AudioMixer.AddRTPSession(voipCall.VoIPSession.RTPSession);
			}
			m_nMaxNumberOfCalls = Math.Max(m_nMaxNumberOfCalls, nParticipants);
			
			this.Logger.LogInfo(this, "AddVoIPCall", this.ID.ToString(), "Participant {0} added to conference.", voipCall.UserName);
			
			if (this.OnVoIPCallJoined != null)
				this.OnVoIPCallJoined(voipCall);
			if (m_ConferenceEventCallback != null && nParticipants > 0)
			{
				CatchConferenceEventArgs conferenceEventArgs = new CatchConferenceEventArgs()
				{
					UserID = voipCall.UserID ?? 0,
					UserName = voipCall.UserFullName,
					Participants = nParticipants
				};
				m_ConferenceEventCallback(CatchConferenceEventTypes.UserJoined, conferenceEventArgs);
			}
			// Cancels a pending one-minute stop, since the conference is no longer empty.
			this.m_timerStop.Stop();
		}

		public void RemoveVoIPCall(VoIPCall voipCall, bool bStopConferenceImmediatelyIfEmpty)
		{
			int nParticipants = 0;
			lock (this.m_listVoIPCalls)
			{
				// Unknown or already removed calls are ignored, with no events and no stop.
				if (!this.m_listVoIPCalls.Contains(voipCall))
					return;

				this.m_listVoIPCalls.Remove(voipCall);
				nParticipants = this.m_listVoIPCalls.Count();
				this.m_AudioMixer.RemoveRTPSession(voipCall.VoIPSession.RTPSession);
			}
			this.Logger.LogInfo(this, "RemoveVoIPCall", this.ID.ToString(), "Participant {0} removed from conference.", voipCall.UserName);

			if (this.OnVoIPCallLeaved != null)
				this.OnVoIPCallLeaved(voipCall);
			// When the last participant leaves, the count is 0 and no UserLeft callback is sent.
			if (m_ConferenceEventCallback != null && nParticipants > 0)
			{
				CatchConferenceEventArgs conferenceEventArgs = new CatchConferenceEventArgs()
				{
					UserID = voipCall.UserID ?? 0,
					UserName = voipCall.UserFullName,
					Participants = nParticipants
				};
				m_ConferenceEventCallback(CatchConferenceEventTypes.UserLeft, conferenceEventArgs);
			}
			
			// An empty conference either stops right away with state Unknown or waits one minute
			// for someone to rejoin.
			if (nParticipants <= 0)
			{
				if (bStopConferenceImmediatelyIfEmpty)
				{
					this.Logger.LogInfo(this, "RemoveVoIPCall", this.ID.ToString(), "Last participant removed from conference. Stopping conference...");
					this.Stop(ConferenceCompletedStates.Unknown);
				}
				else
				{
					this.Logger.LogInfo(this, "RemoveVoIPCall", this.ID.ToString(), "Last participant removed from conference. Stopping conference in one minute...");
					this.m_timerStop.Start();
				}
				StopWaitLoop();
			}
		}

		public int GetCurrentNumberOfCalls()
		{
			lock (this.m_listVoIPCalls)
			{
				return m_listVoIPCalls.Count;
			}
		}

		public Boolean IsParticipant(SIPUserAddress destination)
		{
			lock (this.m_listVoIPCalls)
			{
				return (from vc in this.m_listVoIPCalls
						where vc.VoIPSession.RemoteUserAddress.Equals(destination, true)
						select vc).Any();
			}
		}

		#endregion

		#region TTS
		
		public void SendTTS(String strText)
		{
			SendTTS(strText, false);
		}
		
		public void SendTTS(String strText, Boolean bMuteOthers)
		{
			SendTTS(strText, bMuteOthers, false);
		}
		
		/// <summary>
		/// The lock on this serializes speech and file playback. Text is rendered into memory
		/// first. In synchronous mode, others are unmuted after the send call returns plus a 500 ms
		/// pause. In async mode, muted sessions stay muted, and the OnAudioSent event marks the end
		/// of playback.
		/// </summary>
		public void SendTTS(String strText, Boolean bMuteOthers, Boolean bAsync)
		{
			lock (this)
			{
				MemoryStream stream = new MemoryStream();
				this.VoiceManager.Speak(this.VoiceInformation, stream, this.AudioFormat, strText);
				
				if (bMuteOthers)
				{
					this.MuteAllSessions(true);
				}
				
				this.Logger.LogDebug(this, "SendTTS", this.ID, "Sending text as audio: {0}...", strText);
				this.AudioMixerSession.SendPCMAudio(stream.ToArray(), bAsync);
				if (bAsync)
				{
					// Wenn asynchron, dann nicht unmuten, Aufrufer erwartet das OnAudioSent Event...
					return;
				}
				Thread.Sleep(500);

				if (bMuteOthers)
				{
					this.MuteAllSessions(false);
				}
			}
		}

		#endregion
		#region File Playback

		private void PlaySoundFile(String strFileName, Boolean bMuteOthers)
		{
			PlaySoundFile(strFileName, bMuteOthers, false);
		}
		
		/// <summary>
		/// Paths that are not rooted are resolved against the module's base directory. The wave is
		/// converted to A-law before sending. Muting here happens after the send call rather than
		/// before it.
		/// </summary>
		private void PlaySoundFile(String strFileName, Boolean bMuteOthers, Boolean bAsync)
		{
			if (strFileName == null)
				throw new NullReferenceException("The file name must not be NULL.");
			if (strFileName.Length == 0)
				throw new ArgumentException("The file name must not be empty.");
			lock (this)
			{
				if (!Path.IsPathRooted(strFileName))
				{
					strFileName = Path.Combine(((MainModule)VoIPMainModule.Instance).BaseDirectory, strFileName);
				}
				this.Logger.LogDebug(this, "PlaySoundFile", this.ID, "Playing Sound file: {0}...", strFileName);
				Wave wave = Evtaria.Telephony.Multimedia.Wave.LoadFromFile(strFileName);
				AudioFormatManager.ConvertWave(wave, Wave.Formats.ALAW);
				
				this.AudioMixerSession.SendPCMAudio(wave.AudioData, bAsync);
				
				if (bMuteOthers)
				{
					this.MuteAllSessions(true);
				}
				
				if (bAsync)
				{
					// Wenn asynchron, dann nicht unmuten, Aufrufer erwartet das OnAudioSent Event...
					return;
				}

				if (bMuteOthers)
				{
					this.MuteAllSessions(false);
				}
			}
		}

		#endregion
		#region VXML
		
		/// <summary>
		/// Nodes are first copied to a list because removing children while enumerating ChildNodes
		/// would disturb the iteration. Every top-level element except "conference"
		/// (case-insensitive) is removed, while non-element nodes stay. Without a conference
		/// element no interpreter is created, and ProcessVxmlMessage does nothing.
		/// </summary>
		public void LoadVoiceXml(XmlDocument vxmlDoc)
		{
			List<XmlNode> nodesToRemove = new List<XmlNode>();
			foreach(XmlNode node in vxmlDoc.DocumentElement.ChildNodes)
			{
				nodesToRemove.Add(node);
			}
			bool bConferenceFound = false;
			foreach (XmlNode node in nodesToRemove)
			{
				if (node is XmlElement)
				{
					if (node.Name.Equals("conference", StringComparison.CurrentCultureIgnoreCase))
					{
						bConferenceFound = true;
					} else {
						vxmlDoc.DocumentElement.RemoveChild(node);
					}
				}
			}
			if (bConferenceFound)
			{
				m_vXmlConference = new VoiceXmlParserInterpreter();
				m_vXmlConference.Parse(vxmlDoc);
				ConferenceElement elemConference = m_vXmlConference.GetCommonElementByType<ConferenceElement>();
				m_listWaitLoops = elemConference.WaitLoops;
			}
		}

		
		/// <summary>
		/// Handlers are wired before Interpret, which invokes them on this thread. Each error type
		/// is wrapped in a ModuleException with its own message, then logged, and the thread ends
		/// without rethrowing.
		/// </summary>
		public void ProcessVxmlMessage()
		{
			if (null == this.m_vXmlConference)
				return;
			
			try
			{
				try
				{
					this.Logger.LogDebug(this, "ProcessVxmlMessage", this.ID, "Starting vxml processing...");
					
					m_vXmlConference.Actions.OnActionPrompt = OnActionPrompt;
					m_vXmlConference.Actions.OnActionConference = OnActionConference;
					m_vXmlConference.Actions.OnActionIfEvaluationFunction = OnActionIfEvaluationFunction;
					m_vXmlConference.Actions.OnActionWaitLoopStart = OnActionWaitLoopStart;
					m_vXmlConference.Actions.OnActionWaitLoopStop = OnActionWaitLoopStop;
					
					this.m_vXmlConference.Interpret();

				}
				catch (XmlException xe)
				{
					throw new ModuleException(StringTable.LOG_ERROR_VXML_MALFORMED, xe);
				}
				catch (VoiceXmlParseException pe)
				{
					throw new ModuleException(StringTable.LOG_ERROR_VXML_PARSE, pe);
				}
				catch (VoiceXmlInterpretException ie)
				{
					throw new ModuleException(StringTable.LOG_ERROR_VXML_INTERPRET, ie);
				}
				catch (System.Exception e)
				{
					throw new ModuleException(e.Message, e);
				}
			}
			catch (ModuleException e)
			{
				this.Logger.LogError(this, "ProcessVxmlMessage", this.ID, this.Logger.FormatExceptionLogString(e));
				return;
			}
		}

		/// <summary>
		/// Setting the event wakes a waiting OnActionConference, and clearing the flag keeps the
		/// next iteration from playing again.
		/// </summary>
		void StopWaitLoop()
		{
			this.m_eventStopWaitLoop.Set();
			this.m_bWaitLoopActive = false;
		}
		
		void StartWaitLoop()
		{
			// Active if any loop is AutoStart or matches the requested ID. With loops {A
			// AutoStart, B} and request "b", B is active; with request "c", it is still active and
			// falls back to A. With no loops, it is inactive.
			this.m_bWaitLoopActive = m_listWaitLoops != null && m_listWaitLoops.Exists(w => w.AutoStart || string.Equals(w.ID, m_strWaitLoopIDActive, StringComparison.CurrentCultureIgnoreCase));
			this.m_eventStopWaitLoop.Reset();
		}
		
		/// <summary>
		/// Stores the script callback, then blocks until Stop. Each active iteration picks a loop,
		/// subscribes to OnAudioSent, starts async playback, and waits for the wait loop to stop,
		/// for Stop, or for the audio to finish. Index 1 means WaitAny consumed the auto-reset stop
		/// event, so it is set again for the loop condition. The while wait then pauses Break
		/// milliseconds before repeating; for example, Break 3000 gives the prompt, a 3 s gap, then
		/// the prompt again. While inactive, the loop polls every 1000 ms.
		/// </summary>
		private void OnActionConference(ConferenceEventCallbackDelegate callback)
		{
			m_ConferenceEventCallback = callback;
			if (m_listWaitLoops != null && m_listWaitLoops.Count > 0)
			{
				ManualResetEvent eventAudioTransmitted = new ManualResetEvent(false);
				EventHandler fnOnAudioSent = (object o, EventArgs a) =>
				{
					eventAudioTransmitted.Set();
				};
				WaitHandle[] arrWaitLoopStopOrStop = { m_eventStopWaitLoop, m_eventStop, eventAudioTransmitted };
				int nTimeout = 1000;
				do
				{
					nTimeout = 1000;
					if (this.m_bWaitLoopActive)
					{
						WaitLoop wlActual = null;
						if (!string.IsNullOrEmpty(m_strWaitLoopIDActive))
						{
							wlActual = m_listWaitLoops.FirstOrDefault(w => m_strWaitLoopIDActive.Equals(w.ID, StringComparison.CurrentCultureIgnoreCase));
						}
						if (null == wlActual)
						{
							wlActual = m_listWaitLoops.FirstOrDefault(w => w.AutoStart);
						}
						
						if (null != wlActual)
						{
							nTimeout = wlActual.Break;
							if (wlActual.Format == WaitLoop.Formats.Text)
							{
								// Text
								this.m_AudioMixer.AudioMixerSession.OnAudioSent += fnOnAudioSent;
								eventAudioTransmitted.Reset();
								this.SendTTS(wlActual.Value, false, true);
							}
							else
							{
								// AudioFile
								this.m_AudioMixer.AudioMixerSession.OnAudioSent += fnOnAudioSent;
								eventAudioTransmitted.Reset();
								this.PlaySoundFile(wlActual.Value, false, true);
							}
							nTimeout = wlActual.Break;
							if (WaitHandle.WaitAny(arrWaitLoopStopOrStop) == 1)
								m_eventStop.Set();
							if (m_eventStopWaitLoop.WaitOne(0))
							{
								// The wait loop was stopped mid-prompt, so unfinished playback is
								// cancelled and the loop goes quiet until StartWaitLoop runs
								// again.
								m_AudioMixer.AudioMixerSession.CancelAudioSending();
								this.m_bWaitLoopActive = false;
								nTimeout = 1000;
							}
							// Unsubscribing after each wait keeps exactly one handler attached per
							// iteration.
							this.m_AudioMixer.AudioMixerSession.OnAudioSent -= fnOnAudioSent;
						}
					}
				}
				while (!m_eventStop.WaitOne(nTimeout));
			}
			else
			{
				// Without wait loops, the script thread simply blocks until Stop.
				m_eventStop.WaitOne();
			}
		}

		private void OnActionWaitLoopStart(String strID)
		{
			// A repeated start for the loop already playing is ignored, so its playback is not
			// interrupted.
			if (!this.m_bWaitLoopActive || !string.Equals(m_strWaitLoopIDActive, strID, StringComparison.CurrentCultureIgnoreCase))
			{
				StopWaitLoop();
				m_strWaitLoopIDActive = strID;
				StartWaitLoop();
			}
		}
		
		private void OnActionWaitLoopStop()
		{
			StopWaitLoop();
		}
		
		/// <summary>
		/// After a 500 ms delay, speaks the prompt synchronously with other sessions muted; the
		/// language is only logged.
		/// </summary>
		private void OnActionPrompt(String strText, String language, Object customArgument)
		{
			Thread.Sleep(500);
			try
			{
				this.Logger.LogDebug(this, "OnActionPrompt", this.ID, $"START: {strText}");
				this.Logger.LogDebug(this, "OnActionPrompt", this.ID, $"Passed language: {language}");
				String strMessage = strText;
				this.SendTTS(strMessage, true);

				this.Logger.LogDebug(this, "OnActionPrompt", this.ID, "STOP");
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		
		/// <summary>
		/// Looks up a method named by the script on a VXmlIfEvaluator bound to this conference,
		/// matching any visibility, instance or static, and casts its result to Boolean. The inner
		/// exception of a TargetInvocationException is rethrown so the script sees the evaluator's
		/// own error. An unknown name yields false.
		/// </summary>
		private Boolean OnActionIfEvaluationFunction(String strFunctionName, Object[] arrayParameters, Object customArgument)
		{
			this.Logger.LogDebug(this, "OnActionIfEvaluationFunction", this.ID, "START");
			
			System.Reflection.MethodInfo mi = null;
			var clrApi = new VXmlIfEvaluator(this);
			Type[] apiTypes = { clrApi.GetType() };
			var apiInstances = new Object[] { clrApi };
			for (Int32 i = 0; i < apiTypes.Length; i++)
			{
                if ((mi = apiTypes[i].GetMethod(strFunctionName, System.Reflection.BindingFlags.Instance
                                                                  | System.Reflection.BindingFlags.NonPublic
                                                                  | System.Reflection.BindingFlags.Public
                                                                  | System.Reflection.BindingFlags.Static)) != null)
				{
					try
					{
						Boolean bResult = (Boolean)mi.Invoke(apiInstances[i], arrayParameters);
						this.Logger.LogDebug(this, "OnActionIfEvaluationFunction", this.ID, $"STOP: {bResult}");
						return bResult;
					}
					catch (System.Reflection.TargetInvocationException e)
					{
						if (e.InnerException != null)
							throw e.InnerException;
						else
							throw e;
					}
				}
			}
			this.Logger.LogDebug(this, "OnActionIfEvaluationFunction", this.ID, $"STOP: {false}");
			return false; // keine der Funktionen passt, return false
		}
		#endregion
	}
}
