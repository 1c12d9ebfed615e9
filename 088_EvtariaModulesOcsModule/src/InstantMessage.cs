using System;
using System.Linq;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Signaling;
using System.Threading;
using Evtaria.Xml;
using Evtaria.Common.Definitions;
using Evtaria.Common.Logging;
using Evtaria.Telephony;
using Evtaria.Modules.OcsModule.Exceptions;
using Evtaria.Modules.OcsModule.Common;

namespace Evtaria.Modules.OcsModule
{
	class InstantMessage : IDisposable
	{
		#region Fields
		bool m_bDisposed;
		bool m_bInitialized;
		bool m_bTerminating;
		InstantMessagingCall m_instantMessagingCall;
		InstantMessagingFlow m_instantMessagingFlow;
		readonly AutoResetEvent m_callAcceptedEvent = new AutoResetEvent(false);
		readonly AutoResetEvent m_callCompletedEvent = new AutoResetEvent(false);
		readonly AutoResetEvent m_callEstablishedEvent = new AutoResetEvent(false);
		readonly AutoResetEvent m_callSendCompletedEvent = new AutoResetEvent(false);
		readonly AutoResetEvent m_callTerminatedEvent = new AutoResetEvent(false);
		readonly AutoResetEvent m_flowActiveEvent = new AutoResetEvent(false);
		string m_strDestination;
		string m_strMessage;
		OcsSubService m_subService;
		CXMLMessage m_xmlMessage;
		CTraceLogger m_logger;
		#endregion
		#region Public member functions
		/// <summary>
		/// Initializes the object to process the given InstantMessagingCall in its Received state.
		/// </summary>
		/// <param name="instantMessagingCall">The InstantMessagingCall object to process</param>
		/// <param name="strMessage">The message to send</param>
		/// <param name="subService">The ActiveMediationService to be used</param>
		public void InitializeCall(InstantMessagingCall instantMessagingCall, string strMessage, OcsSubService subService)
		{
			if (instantMessagingCall == null)
			{
				// the code should never get here
				throw new ArgumentNullException("instantMessagingCall", "InstantMessagingCall must not be NULL.");
			}
			if (subService == null)
			{
				// the code should never get here
				throw new ArgumentNullException("subService", "SubService must not be NULL.");
			}

			// Incoming calls have no XML message, so m_xmlMessage stays null here and every status
			// report checks for null.
			Logger.LogDebug("Initializing received instant messaging call.");

			m_instantMessagingCall = instantMessagingCall;
			m_subService = subService;
			m_strMessage = strMessage;
			// Stored in internal form; OnActionSendMessage converts it again as the fallback
			// sender address.
			m_strDestination = SipAddressHelper.ToInternalAddress(m_instantMessagingCall.OriginalDestinationUri);
			
			// The extra diagnostic logging is best-effort; a missing remote endpoint must not stop
			// initialisation.
			try
			{
				Logger.LogDebug(String.Format("Call State: {0}", m_instantMessagingCall.State));
				Logger.LogDebug(String.Format("Participant Uri: {0}", m_instantMessagingCall.RemoteEndpoint.Participant.Uri));
				Logger.LogDebug(String.Format("Participant Name: {0}", m_instantMessagingCall.RemoteEndpoint.Participant.DisplayName));
			}
			catch
			{
			}

			InitializeCallEvents();

			m_bInitialized = true;
			m_bTerminating = false;
		}

		/// <summary>
		/// Initializes the object to call the given destination.
		/// </summary>
		/// <param name="subService">The ActiveMediationService to be used</param>
		/// <param name="strDestination">The destination to call</param>
		/// <param name="strMessage">The message to send as instant message</param>
		public void InitializeCall(LocalEndpoint localEndpoint, string strDestination, string strPriority, string strSubject, string strMessage, CXMLMessage xmlMessage, OcsSubService subService)
		{
			m_strDestination = strDestination;
			m_strMessage = strMessage;
			m_xmlMessage = xmlMessage;
			m_subService = subService;

			// Matching compares the whole participant URI with the destination, ignoring case.
			// Only an active conversation with an established IM call is reused.
			Conversation existingConversation = localEndpoint.GetConversations().Where(c => c.State == ConversationState.Active && c.RemoteParticipants.Where(p => String.Equals(p.Uri, strDestination, StringComparison.OrdinalIgnoreCase)).Count() > 0).FirstOrDefault();
			if (existingConversation != null)
			{
				InstantMessagingCall existingCall = existingConversation.Calls.Where(c => c is InstantMessagingCall && c.State == CallState.Established).Cast<InstantMessagingCall>().FirstOrDefault();
				if (existingCall != null)
				{
					m_instantMessagingCall = existingCall;
					m_instantMessagingFlow = existingCall.Flow;
					if (m_instantMessagingFlow != null)
						m_instantMessagingFlow.StateChanged += InstantMessagingFlow_StateChanged;
					Logger.LogDebug("Using already established conversation and call.");
				}
			}
			// Only the fallback below needs m_instantMessagingCall to be null. Calling this
			// overload again on the same instance keeps the old call, and InitializeCallEvents
			// then adds its handlers a second time.
			if (m_instantMessagingCall == null)
			{
				Logger.LogDebug("Initializing new conversation.");
				ConversationSettings conversationSettings = new ConversationSettings
				{
					Priority = strPriority
				,
					Subject = strSubject
				};
				m_instantMessagingCall = new InstantMessagingCall(new Conversation(localEndpoint, conversationSettings));
			}
			// A reused call already has a flow, so FlowConfigurationRequested will not fire for
			// it. Its flow StateChanged handler is attached above instead, so flow termination ends
			// the wait in HandleCall; replies are handed on by the object that owns the call.
			InitializeCallEvents();

			m_bInitialized = true;
			m_bTerminating = false;
		}
		#endregion
		#region Private member functions
		/// <summary>
		/// Add event handlers to the m_instantMessagingCall.
		/// </summary>
		private void InitializeCallEvents()
		{
			m_instantMessagingCall.StateChanged += InstantMessagingCall_StateChanged;
			m_instantMessagingCall.InstantMessagingFlowConfigurationRequested += InstantMessagingCall_FlowConfigurationRequested;
		}

		/// <summary>
		/// Accepts or establishes the call (depending on the call state) and sends an instant message if successful.
		/// </summary>
		public void HandleCall()
		{
			Logger.LogDebug("HANDLE CALL START");

			Logger.LogInfo("Sending new instant message...");
			Logger.LogInfoFormat("Destination: {0}", m_strDestination);
			// Check for call initialization
			if (!m_bInitialized)
			{
				throw new ServiceOperationException("InstantMessagingCall not initialized.");
			}

			try
			{
				try
				{
					// Check for call accepted request
					if (m_instantMessagingCall.State == CallState.Incoming)
					{
						// the AsyncResult will never be disposed, because the subsequent called Call.EndAccept() method does not dispose it
						m_instantMessagingCall.BeginAccept(null, InstantMessagingCall_EndAccept, m_instantMessagingCall);
						// 20000 ms, which is 20 seconds, for accepting. After that the call is
						// treated as an operation failure, not a recipient outcome.
						if (!m_callAcceptedEvent.WaitOne(Constants.TIMEOUT_CALL_ACCEPT))
						{
							throw new ServiceOperationException(StringTable.ERROR_CALL_ACCEPT_TIMEOUT);
						}
					}
					// Check for call established request
					if (m_instantMessagingCall.State != CallState.Established)
					{
						// the IAsyncResult will never be disposed, because the subsequent called Call.EndEstablish() method does not dispose it
						if (m_instantMessagingCall.State != CallState.Establishing)
						{
							m_instantMessagingCall.BeginEstablish(m_strDestination, null, InstantMessagingCall_EstablishCompleted, m_instantMessagingCall);
						}
						// Both EstablishCompleted and StateChanged(Established) set this event.
						// Because it is an AutoResetEvent, a second Set can stay signalled and
						// satisfy a later wait.
						if (!m_callEstablishedEvent.WaitOne(m_subService.CallTimeout))
						{
							throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_NOT_PICKED_UP);
						}
					}

					// If establishing failed but the event was still set by the completion
					// callback, the state is not Established here. The message is then skipped and
					// no exception is raised, because the failure was already reported in the
					// callback.
					if (m_instantMessagingCall.State == CallState.Established)
					{
						// Wait for a possibly currently processed request
						if (m_instantMessagingFlow.State != MediaFlowState.Active)
						{
							m_flowActiveEvent.WaitOne(Constants.TIMEOUT_FLOW_ACTIVATE);
						}
						// everything has been done to accept or establish the call, so send the instant message
						ProcessMessage();
						if (m_subService != null)
							m_subService.ReportSuccessfulConnectionAccess();
						// Allow a maximum incomming call time of 10 minutes
						// The instant messaging flow will close after all messages have been processed.
						m_callCompletedEvent.WaitOne(Constants.TIMEOUT_CALL_COMPLETED);
					}
				}
				catch (ServiceException)
				{
					throw;
				}
				catch (Exception e)
				{
					Logger.LogDebug(String.Format("Exception of type '{0}' occured.", e.GetType()));
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_GENERAL_HANDLE, e), e);
				}
			}
			catch (ServiceInfoException exc)
			{
				// If the call could not be established completly
				if (m_subService != null)
					m_subService.Logger.LogInfo(exc.Message);
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
			}
			catch (ServiceException exc)
			{
				// Report the service timeout to the watchdog thread
				if (m_subService != null)
					m_subService.ReportFailedConnectionAccess(exc);
				OcsMainModule.Instance.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, -1, m_subService);
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
			}
			finally
			{
				// Runs on every path, including after the 10-minute wait, so each handled call is
				// ended here.
				TerminateCall();

				Logger.LogDebug("HANDLE CALL END");
			}
		}

		/// <summary>
		/// Terminates the call gracefully.
		/// </summary>
		public void TerminateCall()
		{
			// Only an explicit terminate sets m_bTerminating. Callbacks use it to suppress error
			// handling for failures that terminating itself causes.
			if ((m_instantMessagingCall.State == CallState.Terminating) ||
                (m_instantMessagingCall.State == CallState.Terminated))
			{
				Logger.LogDebug("The call is already terminated.");
				return;
			}
			m_bTerminating = true;
			// the IAsyncResult will never be disposed, because the subsequent called Call.EndTerminate() method does not dispose it
			m_instantMessagingCall.BeginTerminate(InstantMessagingCall_TerminateCompleted, null);
			// Waits at most 30 seconds. The result is ignored, because HandleCall ends either way.
			m_callTerminatedEvent.WaitOne(Constants.TIMEOUT_CALL_TERMINATE);
		}
		#region Call event handlers
		/// <summary>
		/// Handles the completing of the call accept operation and sets the callAcceptedEvent.
		/// </summary>
		/// <param name="result">SYSTEM.</param>
		private void InstantMessagingCall_EndAccept(IAsyncResult result)
		{
			try
			{
				try
				{
					m_instantMessagingCall.EndAccept(result);
					Logger.LogDebug("Incoming call accepted.");
				}
				catch (OperationFailureException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT_OPERATION, exc), exc);
				}
				catch (OperationTimeoutException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT_TIMEOUT, exc), exc);
				}
				catch (RealTimeException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT, exc), exc);
				}
				catch (Exception exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ACCEPT, exc), exc);
				}
			}
			catch (ServiceException exc)
			{
				// While terminating, an aborted accept is expected, so it is only logged, not
				// escalated.
				if (!m_bTerminating)
				{
					if (m_subService != null)
						m_subService.ReportFailedConnectionAccess(exc);
					OcsMainModule.Instance.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.None, -1, m_subService);
				}
				else
				{
					Logger.LogWarnFormat("Error handling suppressed. The call is currently terminating, which is very likely the cause of this exception. Exception: {0}", Logger.FormatExceptionLogString(exc));
				}
			}
			finally
			{
				// Always signalled, even on failure, so the 20-second wait in HandleCall returns
				// at once and the state check decides what happens next.
				SetAutoResetEvent(m_callAcceptedEvent);
			}
		}

		/// <summary>
		/// Handles the completing of the call establish operation and sets the callEstablishedEvent.
		/// </summary>
		/// <param name="result">SYSTEM.</param>
		private void InstantMessagingCall_EstablishCompleted(IAsyncResult result)
		{
			try
			{
				try
				{
					m_instantMessagingCall.EndEstablish(result);
					Logger.LogDebug("The call is now in the established state.");
				}
				catch (FailureResponseException exc)
				{
					HandleFailureResponseException(exc, StringTable.ERROR_CALL_ESTABLISH);
				}
				catch (OperationFailureException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH_OPERATION, exc), exc);
				}
				catch (OperationTimeoutException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH_TIMEOUT, exc), exc);
				}
				catch (RealTimeException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH, exc), exc);
				}
				catch (Exception exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_ESTABLISH, exc), exc);
				}
			}
			catch (ServiceInfoException exc)
			{
				if (m_subService != null)
					m_subService.Logger.LogInfo(exc.Message);
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
				// Setting m_callCompletedEvent here releases the 10-minute wait in HandleCall if
				// it is already running. If nothing is waiting, the signal stays set.
				SetAutoResetEvent(m_callCompletedEvent);
			}
			catch (ServiceException exc)
			{
				if (!m_bTerminating)
				{
					if (m_subService != null)
						m_subService.ReportFailedConnectionAccess(exc);
					OcsMainModule.Instance.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, -1, m_subService);
				}
				else
				{
					Logger.LogWarnFormat("Error handling suppressed. The call is currently terminating, which is very likely the cause of this exception. Exception: {0}", Logger.FormatExceptionLogString(exc));
				}
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
				SetAutoResetEvent(m_callCompletedEvent);
			}
			finally
			{
				// Always signalled, so HandleCall stops waiting out CallTimeout even when
				// establishing failed.
				SetAutoResetEvent(m_callEstablishedEvent);
			}
		}

		/// <summary>
		/// Called when the flow is created.
		/// </summary>
		/// <param name="sender">SYSTEM.</param>
		/// <param name="e">SYSTEM.</param>
		void InstantMessagingCall_FlowConfigurationRequested(object sender, InstantMessagingFlowConfigurationRequestedEventArgs e)
		{
			Logger.LogDebug("Flow Created.");

			// Handlers are attached here, before the flow becomes active, so the first Active
			// state change and the first reply are not missed.
			m_instantMessagingFlow = e.Flow;
			m_instantMessagingFlow.StateChanged += InstantMessagingFlow_StateChanged;
			m_instantMessagingFlow.MessageReceived += InstantMessagingFlow_MessageReceived;
		}

		/// <summary>
		/// Handles the state change of the call and reports the call termination.
		/// </summary>
		/// <param name="sender">SYSTEM.</param>
		/// <param name="e">SYSTEM.</param>
		private void InstantMessagingCall_StateChanged(object sender, CallStateChangedEventArgs e)
		{
			if (e.State == CallState.Established)
			{
				Logger.LogDebug("Call established.");
				SetAutoResetEvent(m_callEstablishedEvent);
			}
			// Only Established and Terminated are logged. Termination itself signals no event
			// here; the flow's Terminated state releases HandleCall.
			if (e.State != CallState.Terminated)
			{
				return;
			}

			Logger.LogDebug("Call terminated.");
		}

		/// <summary>
		/// Handles the completing of the call terminate operation and sets the callTerminatedEvent.
		/// </summary>
		/// <param name="result">SYSTEM.</param>
		private void InstantMessagingCall_TerminateCompleted(IAsyncResult result)
		{
			try
			{
				try
				{
					m_instantMessagingCall.EndTerminate(result);
					Logger.LogDebug("The call is now terminated.");
				}
				catch (FailureResponseException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE, exc), exc);
				}
				catch (OperationFailureException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE_OPERATION, exc), exc);
				}
				catch (OperationTimeoutException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE_TIMEOUT, exc), exc);
				}
				catch (RealTimeException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE, exc), exc);
				}
				catch (Exception exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_TERMINATE, exc), exc);
				}
			}
			catch (ServiceException exc)
			{
				OcsMainModule.Instance.HandleException(exc, ExceptionLevel.Warning, ExceptionFlags.SendInfoMessage, -1, m_subService);	
			}
			finally
			{
				SetAutoResetEvent(m_callTerminatedEvent);
			}
		}
		#endregion

		/// <summary>
		/// Handles the MessageReceived event of the InstantMessagingFlow.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Microsoft.Rtc.Collaboration.InstantMessageReceivedEventArgs"/> instance containing the event data.</param>
		private void InstantMessagingFlow_MessageReceived(object sender, InstantMessageReceivedEventArgs e)
		{
			OnActionSendMessage(e.TextBody);
		}

		/// <summary>
		/// Handles the StateChanged event of the InstantMessagingFlow.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Microsoft.Rtc.Collaboration.MediaFlowStateChangedEventArgs"/> instance containing the event data.</param>
		private void InstantMessagingFlow_StateChanged(object sender, MediaFlowStateChangedEventArgs e)
		{
			if (e.State == MediaFlowState.Active)
			{
				Logger.LogDebug("Flow active.");
				SetAutoResetEvent(m_flowActiveEvent);
			}
			else if (e.State == MediaFlowState.Terminated)
			{
				Logger.LogDebug("Flow terminated.");
				// A terminated flow ends the conversation from this object's point of view and
				// ends the 10-minute wait in HandleCall.
				SetAutoResetEvent(m_callCompletedEvent);
			}
		}

		/// <summary>
		/// Sets the given AutoResetEvent silently
		/// </summary>
		/// <param name="autoResetEvent">The AutoResetEvent to set.</param>
		private void SetAutoResetEvent(AutoResetEvent autoResetEvent)
		{
			// Callbacks can fire after Dispose has closed the events. Exceptions are swallowed, so
			// a late callback never throws on the UCMA worker thread.
			if (autoResetEvent == null)
			{
				return;
			}

			try
			{
				autoResetEvent.Set();
			}
			catch (ObjectDisposedException)
			{
				Logger.LogDebug("Event already disposed.");
			}
			catch (Exception)
			{
				Logger.LogDebug("Error while setting event.");
			}
		}

		/// <summary>
		/// Sends the message to the instant messaging call flow.
		/// </summary>
		private void ProcessMessage()
		{
			try
			{
				if (!String.IsNullOrEmpty(m_strMessage))
				{
					try
					{
						OnActionPrompt(m_strMessage, null);
					}
					catch (Exception exc)
					{
						throw new ModuleException(exc.Message, exc);
					}
				}
			}
			catch (ModuleException exc)
			{
				OcsMainModule.Instance.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, -1, m_subService);
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
			}
		}

		/// <summary>
		/// Callback, that is called when a prompt action has to be executed. Performs the desired action and sends the result.
		/// </summary>
		/// <param name="strText">SYSTEM.</param>
		/// <param name="language">SYSTEM.</param>
		private void OnActionPrompt(string strText, string language)
		{
			Logger.LogDebug("ON ACTION PROMPT START");
			Logger.LogDebug(String.Format("Text: {0}", strText));
			Logger.LogDebug(String.Format("Language: {0}", language));

			CallActionSendIM(strText);
			// "buffered" goes out after the wait in CallActionSendIM, so it can arrive after
			// "delivered" from the send callback, or before it if the wait timed out.
			OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "buffered", 0, string.Empty);

			Logger.LogDebug("ON ACTION PROMPT STOP");
		}

		/// <summary>
		/// Callback, that is called when a send message action has to be executed. Performs the desired action and sends the result.
		/// </summary>
		/// <param name="strMessage">SYSTEM.</param>
		private void OnActionSendMessage(string strMessage)
		{
			Logger.LogDebug("ON ACTION SEND MESSAGE START");
			Logger.LogDebug(String.Format("Text: {0}", strMessage));

			CXMLMessage xmlMessage = CXMLMessage.CreateUserMessage();

			string strMediaType = MediaType.MediaTypesToString(MediaType.MediaTypes.IM);
			// This is the fallback sender address. The remote participant URI's authority or
			// opaque part takes its place when parsing works; parse errors are ignored so that the
			// reply is still forwarded.
			string strFromAddress = SipAddressHelper.ToInternalAddress(m_strDestination);
			try
			{
				SipUriParser uriParser = new SipUriParser(m_instantMessagingCall.RemoteEndpoint.Participant.Uri);
				if (!String.IsNullOrEmpty(uriParser.Authority))
				{
					strFromAddress = uriParser.Authority;
				}
				else if (!String.IsNullOrEmpty(uriParser.OpaquePart))
				{
					strFromAddress = uriParser.OpaquePart;
				}
			}
			catch
			{
			}
			// The cast assumes OcsMainModule.Instance is a MainModule; otherwise an
			// InvalidCastException reaches the UCMA event thread.
			string strSourceAddress = OcsMainModule.Instance.GetServiceFrom(m_subService);

			xmlMessage.PutNode("mm_message/mm_header/@subtype", "inbound");
			xmlMessage.PutNode("mm_message/mm_body", strMessage);
			xmlMessage.PutNode("mm_message/mm_header/@from", strFromAddress);
			// Set the node to determine which service should handle the message
			xmlMessage.PutNode("mm_message/mm_header/@service_from", String.Format("{0}/{1}", strSourceAddress, strMediaType));
			// Needs m_subService. The outgoing-call overload does not check it for null.
			xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", m_subService.ServiceID.ToString());

			xmlMessage.SetTimestamp(DateTime.UtcNow);

			OcsMainModule.Instance.SendMessage(xmlMessage);
			
			Logger.LogDebug("ON ACTION SEND MESSAGE STOP");
		}

		/// <summary>
		/// Sends the given text to the instant messaging call flow
		/// </summary>
		/// <param name="strText">The text to send via the instant messaging call flow.</param>
		private void CallActionSendIM(string strText)
		{
			// Both checks can only fail if the caller does not check the text first;
			// ProcessMessage skips null or empty text.
			if (strText == null)
			{
				// the code should never get here
				throw new ArgumentNullException("strText", "The text to be sent must not be NULL.");
			}

			if (strText.Length == 0)
			{
				// the code should never get here
				throw new ArgumentException("The text to be sent must not be empty.");
			}

			// the IAsyncResult will never be disposed, because the subsequent called InstantMessagingFlow.EndSendInstantMessage() method does not dispose it
			m_instantMessagingFlow.BeginSendInstantMessage(m_strMessage, CallActionSendIM_Completed, m_instantMessagingFlow);
			// The 60-second wait returns without any signal of a timeout. If it runs out, the
			// caller goes on as if the send had finished, and the completion callback may still
			// report "delivered" or "failed" later.
			m_callSendCompletedEvent.WaitOne(Constants.TIMEOUT_CALL_SEND_IM);
		}

		/// <summary>
		/// Handles the completing of the send instant message operation and sets the callSendCompletedEvent.
		/// </summary>
		/// <param name="result">SYSTEM.</param>
		private void CallActionSendIM_Completed(IAsyncResult result)
		{
			try
			{
				try
				{
					// AsyncState is the flow passed to BeginSendInstantMessage.
					InstantMessagingFlow instantMessagingFlow = result.AsyncState as InstantMessagingFlow;
					if (instantMessagingFlow != null)
					{
						instantMessagingFlow.EndSendInstantMessage(result);
					}
					Logger.LogDebug("The message has been sent.");
					// Reached even when AsyncState is not a flow and EndSendInstantMessage was
					// skipped, so "delivered" is then sent without any confirmation.
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "delivered", 0, string.Empty);
				}
				catch (FailureResponseException exc)
				{
					HandleFailureResponseException(exc, StringTable.ERROR_CALL_GENERAL);
				}
				catch (OperationTimeoutException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_GENERAL_TIMEOUT, exc), exc);
				}
				catch (RealTimeException exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_GENERAL, exc), exc);
				}
				catch (Exception exc)
				{
					throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(StringTable.ERROR_CALL_GENERAL, exc), exc);
				}
			}
			catch (ServiceInfoException exc)
			{
				if (m_subService != null)
					m_subService.Logger.LogInfo(exc.Message);
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
			}
			catch (ServiceOperationException exc)
			{
				OcsMainModule.Instance.HandleException(exc, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, -1, m_subService);
				if (m_xmlMessage != null)
					OcsMainModule.Instance.SendStatusMessage(m_xmlMessage, "failed", 0, exc.Message);
				if (m_subService != null)
					m_subService.ReportFailedConnectionAccess(exc);
			}
			finally
			{
				SetAutoResetEvent(m_callSendCompletedEvent);
			}
		}

		#endregion

		#region IDisposable memeber functions
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		#region IDisposable helper functions
		/// <summary>
		/// The events are closed only when disposing. Handlers are detached either way, but
		/// MessageReceived stays attached to the flow.
		/// </summary>
		private void Dispose(Boolean bDisposing)
		{
			// Makes repeated Dispose calls do nothing.
			if (m_bDisposed)
				return;

			if(bDisposing)
			{
				// Dispose managed resources
				if (m_callCompletedEvent != null)
					m_callCompletedEvent.Close();
				if (m_callEstablishedEvent != null)
					m_callEstablishedEvent.Close();
				if (m_callAcceptedEvent != null)
					m_callAcceptedEvent.Close();
				if (m_callSendCompletedEvent != null)
					m_callSendCompletedEvent.Close();
				if (m_callTerminatedEvent != null)
					m_callTerminatedEvent.Close();
				if (m_flowActiveEvent != null)
					m_flowActiveEvent.Close();
			}

			// Release unmanaged resources
			if (m_instantMessagingCall != null)
			{
				m_instantMessagingCall.StateChanged -= InstantMessagingCall_StateChanged;
				m_instantMessagingCall.InstantMessagingFlowConfigurationRequested -= InstantMessagingCall_FlowConfigurationRequested;
			}
			if (m_instantMessagingFlow != null)
			{
				m_instantMessagingFlow.StateChanged -= InstantMessagingFlow_StateChanged;
			}

			m_bDisposed = true;
		}
		#endregion

        private CTraceLogger Logger
        {
            get
            {
                // Created lazily, so callbacks that fire before SetLogger still log.
                if (m_logger == null)
                {
                    m_logger = CTraceLogger.CreateNewDefaultLogger();
                }
                return m_logger;
            }
        }

        public void SetLogger(CTraceLogger logger)
        {
            m_logger = logger;
        }

		/// <summary>
		/// Every path ends in a throw. Known SIP response codes, and response texts containing
		/// "decline" or "unavailable", become ServiceInfoException, which callers report as a plain
		/// "failed" status. Anything else becomes a ServiceOperationException built from
		/// strErrorMessage.
		/// </summary>
		private static void HandleFailureResponseException(FailureResponseException ex, string strErrorMessage)
		{
			if (ex != null && ex.ResponseData != null)
			{
				switch (ex.ResponseData.ResponseCode)
				{
					// destination vanished while in the queue
					case 408:
						// The SIP codes map to recipient or server outcomes; 488 is handled like
						// 415.
						throw new ServiceInfoException(StringTable.ERROR_CALL_IM_SERVER_TIMEOUT);
					// we cannot send the message in this session 
					case 415:
						throw new ServiceInfoException(StringTable.ERROR_CALL_IM_NO_DEVICE_SUPPORT);
					case 480:
					case 481:
						throw new ServiceInfoException(StringTable.ERROR_CALL_IM_NOT_AVAILABLE);
					case 485:
						throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_MULTIPLE_CONTACTS);
					// message is too large for non-file transfer
					case 488:
						throw new ServiceInfoException(StringTable.ERROR_CALL_IM_NO_DEVICE_SUPPORT); // this one's not in the specification
					// server internal error if you get this one you can retry later
					case 500:
						throw new ServiceInfoException(StringTable.ERROR_CALL_IM_SERVICE_NOT_AVAILABLE);
					// server cannot support the scenario
					case 501:
						throw new ServiceInfoException(StringTable.ERROR_CALL_SERVER_TYPE_NOT_SUPPORTED);
					// the server has a network problem and cannot handle the system queue timed out message
					case 503:
						throw new ServiceInfoException(StringTable.ERROR_CALL_SERVER_NETWORK_BUSY);
					// message is too large
					case 513:
						throw new ServiceInfoException(StringTable.ERROR_CALL_IM_MESSAGE_TOO_LARGE);
					// possibilites for busy based on the SIP RFC
					case 486:
					case 491:
					case 600:
						throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_IN_ANOTHER_CALL);
					// Decline
					case 603:
						throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_DECLINED);
					//  no answer
					case 605:
						throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_NO_ANSWER);
					// do not disturb
					case 606:
						throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_DND);
					// An unlisted code is still matched by its response text, lower-cased, so a
					// 4xx or 6xx that says "Decline" counts as declined. If the text is empty or
					// matches nothing, the code falls through to the ServiceOperationException
					// after the switch.
					default:
						if (!String.IsNullOrEmpty(ex.ResponseData.ResponseText))
						{
							string strTmpResponseText = ex.ResponseData.ResponseText.ToLower();
							if (strTmpResponseText.Contains("decline"))
							{
								throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_DECLINED);
							}
							else if (strTmpResponseText.Contains("unavailable"))
							{
								throw new ServiceInfoException(StringTable.ERROR_CALL_GENERAL_UNAVAILABLE);
							}
						}
						break;
				}
			}
			throw new ServiceOperationException(ExceptionManager.GetExceptionInformation(strErrorMessage, ex), ex);
		}
	}
}
